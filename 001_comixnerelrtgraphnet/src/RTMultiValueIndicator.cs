using System;
using System.Drawing;


using System.IO.IsolatedStorage;

using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{
	/// <summary>
	/// Abstract base class for a value indicator that has more than one channel of value #(floating point) type.
	/// Does not refer to a dataset, but optionally stores an array of references to RTProcessVar types.
	/// Allow to display different colors bassed on the relative value of the value in the given channel.
	/// </summary>
	public abstract class RTMultiValueIndicator : RTPlot
	{             // public class RTMultiValueIndicator

		internal int alarmIndicatorColorMode = 0;    // 0=Fixed, non-alarm based color (use basic Plotline or Fillstyle attributes)
		// 1=Color change, based on - value of indicator
		// 2=Color change, flashing mode - value of indicator

		internal RTMultiProcessVar rtDataSource = new RTMultiProcessVar();  // Object that points to indivdual RTProcessVar

		/// <summary>
		/// Initialization routine, called it all different constructors.
		/// </summary>
		private void InitDefaults()
		{
			this.ChartObjType = 5130;
		}

		/// <summary>
		/// Check to see if there are obvious errors.
		///	</summary>
		/// <param name="nerror">Error Flag on input, error code >0 on output</param>
		/// <returns>Error code >0, 0 = no errors</returns>
		public override int ErrorCheck(int nerror)
		{
			int iret = 0;

			// An error code passed in by a derived class wins. 530 is raised only when no earlier
			// error was set, and the base check then receives whichever code applies.
			if (nerror == 0)
				if (this.rtDataSource == null)
					nerror = 530;

			iret = base.ErrorCheck(nerror);

			return (iret);
		} // ErrorCheck

		/// <summary>
		///  Copy Method
		///	</summary>
		/// <param name="source">source object to be copied</param>
		public void Copy(RTMultiValueIndicator source)
		{
			if (source != null)
			{
				// The base state is copied first, then this class's colour mode. rtDataSource is
				// not copied, so the copy keeps its own process variables.
				base.Copy(source);

				this.alarmIndicatorColorMode = source.alarmIndicatorColorMode;
			}
		}


		/// <summary>
		///  Returns the latest value for each of the channels subscribed to the RTValueIndicator object.
		///	</summary>
		public double[] GetCurrentProcessValues()
		{
			// The array is sized from numChannels, not from the data source count. Each slot is
			// filled by GetCurrentProcessValue for that index.
			double[] temp = new double[this.numChannels];

			// The return value is discarded; the loop below reads every channel by index.
			this.GetRTProcessVar();
			int ncount = 0;

			for (int i = 0; i < this.numChannels; i++)
			{
				temp[ncount] = this.GetCurrentProcessValue(i);
				ncount++;
			}
			return (temp);
		}

		// ------------------ Constructors

		/// <summary>
		///  Constructor
		/// </summary>
		public RTMultiValueIndicator()
		{
			this.InitDefaults();
		}

		// ------------------- Properties ------------------

		/// <summary>
		/// RT Graph Global Data source.
		/// </summary>
		public RTMultiProcessVar RTDataSource
		{
			get
			{
				return (this.rtDataSource);
			}
			set
			{
				this.rtDataSource = value;
			}
		}

		/// <summary>
		/// Returns the latest value assigned to the RTProcessVar class subscribed to the primaryChannel in the RTMultiValueIndicator object.
		/// </summary>
		/// <returns>double value</returns>
		public double CurrentProcessValue
		{
			get
			{
				return (this.GetCurrentProcessValue(this.primaryChannel));
			}
		}

		public int AlarmIndicatorColorMode
		{
			get
			{
				return (this.alarmIndicatorColorMode);
			}
			set
			{
				this.alarmIndicatorColorMode = value;
			}
		}

		// --------------- Methods --------------

		/// <summary>
		/// Checks whether the given point is a valid point in the Cartesian Coordinate system. 
		/// If the point is not valid, a false is returned; otherwise true is returned. In contrast to most 
		/// any other chart object, the axes must be valid points in order to successfully draw.
		/// </summary>
		/// <param name="x">X world coordinate value to check.</param>
		/// <param name="y">Y world coordinate value to check.</param>
		/// <param name="valid">flag to pass in.</param>
		/// <returns>True/false of point is checked.</returns>
		public override bool CheckValidPoint(double x, double y, bool valid)
		{
			// A point passes only if the caller's flag is already true and the chart scale also
			// accepts it. A false flag short-circuits the scale check.
			bool validit = valid && this.ChartObjScale.CheckValidPoint(x, y);
			return validit;
		}

		/// <summary>
		/// Adds a given pv to the RTMultiValueIndicator object.
		/// </summary>
		/// <param name="pv">RTProcessVar that is to be subscribed to RTMultiValueIndicator object.</param>
		public void AddProcessVar(RTProcessVar pv)
		{
			this.rtDataSource.AddProcessVar(pv);
		}

		/// <summary>
		/// Removes all of the the RTProcessVar data subscribed to the RTMultiValueIndicator object.
		/// </summary>
		public void ResetProcessVar()
		{
			this.rtDataSource.ResetProcessVar();
		}

		/// <summary>
		/// Places a given RTProcessVar into a specified cell in the RTMultiProcessVar array subscribed to the RTMultiValueIndicator object.
		/// </summary>
		/// <param name="pv">The RTProcessVar that is to be subscribed to the RTMultiValueIndicator object.</param>
		public void SetRTDataSource(RTProcessVar pv)
		{
			// The assignment is skipped when the data source is null. Missing cells up to
			// primaryChannel are added first. numChannels is still forced to 1 either way.
			if (this.rtDataSource != null)
			{
				while (this.rtDataSource.Count <= this.primaryChannel)
					this.rtDataSource.AddProcessVar(null);
				this.rtDataSource[this.primaryChannel] = pv;
			}
			this.numChannels = 1; // make the RTlineandvalueindicator only display one channel
		}


		/// <summary>
		/// Removes the data contained in the RTMultiProcessVar subscribed to the RTMultiValueIndicator object.
		/// Then, the RTProcessVar array is filled with the values contained in the pv RTProcessVar array.
		/// </summary>
		/// <param name="pv">RTProcessVar array that is to be subscribed to the RTMultiValueIndicator object.</param>
		public void SetRTDataSource(RTProcessVar[] pv)
		{
			// Existing channels are dropped before adding, so the new array fully replaces them. A
			// null pv array throws on pv.Length after the reset has already happened.
			this.rtDataSource.ResetProcessVar();
			for (int i = 0; i < pv.Length; i++)
			{
				this.rtDataSource.AddProcessVar(pv[i]);
			}
			// The channel count follows the array length, including null entries, which are added
			// as they stand.
			this.numChannels = pv.Length;
		}

		/// <summary>
		/// Returns the ChartDataset pointed to by RTProcessVar, which is subscribed to a position in the 
		/// the RTMultiProcessVar array that is within the RTMultiValueIndicator object.
		/// </summary>
		/// <param name="channel">Int specifies the subscribed RTProcessVar position to return.</param>
		/// <returns>ChartDataset</returns>
		public ChartDataset GetDataset(int channel)
		{
			ChartDataset temp = null;
			RTProcessVar temp2 = null;

			// Only the upper bound is checked, so a negative channel reaches the indexer. A
			// missing cell or a null process variable yields a null dataset.
			if ((this.rtDataSource != null) && (channel < this.rtDataSource.Count))
				if (this.rtDataSource[channel] != null)
				{
					temp2 = this.rtDataSource[channel];
					if (temp2 != null)
						temp = temp2.ProcessVarDataset;
				}

			return (temp);
		}

		/// <summary>
		/// Builds one attribute per channel and hands them to InitSegmentAttributes. A
		/// caller-supplied attribute is cloned, so later edits to attribs do not reach the
		/// segments. Otherwise the channel's process variable default is used, and then solid green
		/// width 1.
		/// </summary>
		internal void MakeMultiValueAttribArray(ChartAttribute[] attribs, int nchannels)
		{

			// Gather the ChartAttributes from all of the different RTProcessVar classes
			ChartAttribute[] tempattrib = new ChartAttribute[nchannels];

			RTProcessVar tempProc = null;

			for (int i = 0; i < nchannels; i++)
			{
				if ((attribs != null) && (i < attribs.Length) && (attribs[i] != null))
				{
					tempattrib[i] = (attribs[i]).Clone() as ChartAttribute;
				}

				if (tempattrib[i] == null)
				{
					// The index is not checked against the data source count, so nchannels must
					// not exceed the number of subscribed channels.
					tempProc = (this.rtDataSource)[i];
					if (tempProc != null)
						tempattrib[i] = (tempProc).DefaultAttribute;
					else
						tempattrib[i] = new ChartAttribute(Color.Green, 1.0, System.Drawing.Drawing2D.DashStyle.Solid, Color.Green);
				}
			}

			this.InitSegmentAttributes(tempattrib, nchannels);

		} // public void MakeMultiValueAttribArray





		/// <summary>
		/// Returns the ChartDataset pointed to by the primarychannel. The datatset contains the raw data.
		/// </summary>
		/// <returns>ChartDataset</returns>
		public override ChartDataset GetDataset()
		{
			RTProcessVar temp = null;
			ChartDataset temp2 = null;

			// Returns null when the primary channel is out of range or unsubscribed. Callers must
			// handle a null dataset.
			if ((this.rtDataSource != null) && (this.primaryChannel < this.rtDataSource.Count))
				if (this.rtDataSource[this.primaryChannel] != null)
				{
					temp = this.rtDataSource[this.primaryChannel];
					if (temp != null)
						temp2 = temp.ProcessVarDataset;
				}

			return (temp2);
		}

		/// <summary>
		///  Access the RTProcessVar class subscribed to the primary channel in the RTMultiValueIndicator object.
		/// </summary>
		/// <returns>RTProcessVar subscribed to priamary channel, contains a pointer to all data attributes.</returns>
		public override RTProcessVar GetRTProcessVar()
		{
			RTProcessVar temp = null;

			if ((this.rtDataSource != null) && (this.primaryChannel < this.rtDataSource.Count))
				temp = this.rtDataSource[this.primaryChannel];

			return (temp);
		}

		/// <summary>
		///  Access the RTProcessVar array subscribed to the RTMultiValueIndicator object.
		/// </summary>
		/// <returns>RTProcessVar cell in array as specified by the int argument.</returns>
		public override RTProcessVar GetRTProcessVar(int channel)
		{
			RTProcessVar temp = null;

			// Only the upper bound is guarded; a negative channel is passed to the indexer
			// unchanged.
			if ((this.rtDataSource != null) && (channel < this.rtDataSource.Count))
				temp = this.rtDataSource[channel];

			return (temp);
		}

		/// <summary>
		/// Creates a rectangle to be used for painting bars. Variables on this function are 
		/// barWidth, barOrient, barJust, and coordinatesystem. The coordinate system determines
		/// whether the X coordinate represents the magnitude of the point or the Y coordinate represents
		/// the magnitude of the point. The orientation defines which coordinate represents the magnitude of the point.
		/// The coordinatesystem defines whether or not it is a clustered bar chart based on if there was a 
		/// series of orientations. The justification indicates how the bars are justified in
		/// relation to the point along the X or Y axis ( i.e. right of the X, Y, or on top of the X, Y).
		/// </summary>
		/// <param name="x">The X point to obatin the barwidth for.</param>
		/// <param name="y">The Y point to obatin the barwidth for.</param>
		/// <param name="rect">The result
		/// </param>
		protected void CalcBarRect(double x, double y, Rectangle2D rect)
		{
			double barx = 0.0;
			double bary = 0.0;
			double barw = 0.0;
			double barh = 0.0;
			double tempbuffer;

			// figure out where to put the bars
			if (this.BarJust == 1)
				tempbuffer = this.BarWidth / 2.0;
			else if (this.BarJust == 2)
				tempbuffer = this.BarWidth;
			else
				tempbuffer = 0.0;

			// Orientation 0 draws bars along x from FillBaseValue, with the width spread along y.
			// Otherwise bars rise along y from FillBaseValue. For example, FillBaseValue 0, y 40
			// and BarJust 0 give a bar height of 40 starting at 0.
			if (this.BarOrient == 0)
			{
				// position the bar
				barx = this.FillBaseValue;
				bary = y - tempbuffer;

				barw = this.BarWidth;
				// This is negative when x is below FillBaseValue. No normalisation is applied
				// here.
				barh = x - this.FillBaseValue;
			}
			else
			{
				// position the bar
				bary = this.FillBaseValue;
				barx = x - tempbuffer;

				barw = y - this.FillBaseValue;
				barh = this.BarWidth;
			}
			// Height is passed before width, matching the frame argument order used here for both
			// orientations.
			rect.SetFrame(barx, bary, barh, barw);
		} // protected void CalcBarRect

	} // public class RTMultiValueIndicator

} // namespace com.ixnerel.rtgraphnet
