using System;
using com.ixnerel.chart2dnet;
using System.Drawing;
using System.Collections;

namespace com.ixnerel.rtgraphnet
{
    /// <summary>
    /// Represents a vertical container object that displays a collection of strings and numeric Indicators in an Analyzer/Recorder display.
    /// </summary>
    [Serializable]
    public class RTVerticalScrollFrame : RTMultiValueIndicator
	{
		/// <summary>Time stamp mode (0: the frame's time range) and the scroll modes of RTGlobals.</summary>
		public const int CURRENTTIMESTAMP = 0, NOAUTOSCALE = RTGlobals.NOAUTOSCALE, AUTOSCALEMINIMUM = RTGlobals.AUTOSCALEMINIMUM,
			AUTOSCALEMAXIMUM = RTGlobals.AUTOSCALEMAXIMUM, AUTOSCALESIGNAL = RTGlobals.AUTOSCALESIGNAL;
		/// <summary>
		/// Sets the object type, the Y-axis time-stamp mode, the draw order and a fresh coordinate
		/// system. The constructors that take a scale overwrite that coordinate system afterwards.
		/// </summary>
		private void InitDefaults()
		{
			ChartObjType = ChartConst.ChartObjRTDrawObjectVerticalScrollFrameType;
            timeStampMode = CURRENTTIMESTAMP;
			// set the default draw order priorityof this kind of indicator
			ZOrder = 20;

			this.ChartObjScale = new CartesianCoordinates();
		}

		#region copy
		/// <summary>
		/// Copies only what the base class copies. The scrolling fields declared here (modes,
		/// margins, extent, history limits) are left at the target's own values.
		/// </summary>
		public void Copy(RTVerticalScrollFrame source)
		{
			if (source != null)
			{
				base.Copy(source);
			}
		}
		/// <summary>
		/// The clone is built with the default constructor, so its scrolling settings are the
		/// defaults rather than this instance's values.
		/// </summary>
		public override System.Object Clone()
		{
			RTVerticalScrollFrame obj = new RTVerticalScrollFrame();
			obj.Copy(this);
			return obj;
		}
        #endregion

		#region scrolling object properties
		/// <summary>
		/// maxDisplayHistory caps how many recent samples per process variable feed the
		/// backcount-based autoscaling in RescaleFrame().
		/// </summary>
		internal int maxDisplayHistory = 300;
		internal int scrollScaleModeY;
        internal int scrollScaleModeX = AUTOSCALESIGNAL;
        internal int autoScaleRoundXMode;
        internal int autoScaleRoundYMode = 1;
        internal int timeStampMode = CURRENTTIMESTAMP;
        /// <summary>
        /// Compared against scrollFrameUpdateCount. The AUTOSCALEMINIMUM, AUTOSCALEMAXIMUM and
        /// AUTOSCALEMAXMIN modes do nothing until at least this many samples exist.
        /// </summary>
        internal int minSamplesForAutoScale = 100;
        /// <summary>
        /// Fraction of frameExtent added to the frame end when the signal passes it in
        /// AUTOSCALESIGNAL mode. With an extent of 100, 0.95 moves the end forward by 95.
        /// </summary>
        internal double scrollRescaleMargin = 0.95;
        /// <summary>
        /// Visible span of the Y (time) axis. Each constructor that takes a scale recomputes it
        /// from that scale.
        /// </summary>
        internal double frameExtent = 100;
        internal int scrollFrameUpdateCount = 0;
        internal bool autoRescaleFrame = true;
        /// <summary>
        /// timeMin and timeMax hold the Y range chosen by the last RescaleFrame() and are applied
        /// to the scale when a rescale happens.
        /// </summary>
        internal double timeMin = 0;
        internal double timeMax = 100;
		#endregion

		#region constructors
		/// <summary>
		/// Constructor for RTVericalScrollFrame that initializes frame to default properties.
		/// </summary>
		public RTVerticalScrollFrame() 
		{
			InitDefaults();
		}
		/// <summary>
		/// Constructor for RTVericalScrollFrame for scrollable axes that size themselves automatically without requiring separate call to CalculateFrame().
		/// </summary>
		/// <param name="component">The associated top-level container for this chart indicator.</param>
		/// <param name="processvar">The initial process variable add to this indicator.</param>
		/// <param name="initialscale">The initial axes scaling for an axis which has been added to ChartView Object's component ArrayList.</param>
		/// <param name="scrollmode">One of the constants:AUTOSCALENONE, AUTOSCALEMAXIMUM, AUTOSCALEMINIMUM, AUTOSCALEMAXMIN, AUTOSCALEMINIMUMROUND, AUTOSCALEMAXIMUMROUND, AUTOSCALEMAXMINROUND.</param>
		public RTVerticalScrollFrame(ChartView component, RTProcessVar processvar, PhysicalCoordinates initialscale, int scrollmode)
		{
			InitDefaults();
			// The process variable is both set as the data source and added to the indicator's
			// list. RescaleFrame() only rescales when that list is non-empty.
			SetRTDataSource(processvar);
			this.ChartObjComponent = component;
			AddProcessVar(processvar);
			this.ChartObjScale = initialscale;
			// Must run after ChartObjScale is assigned, because the extent is read from the scale
			// passed in.
			frameExtent = CalcFrameExtent(ChartObjScale);
			scrollScaleModeY = scrollmode;
		}
        /// <summary>
        /// Constructor for RTVericalScrollFrame for scrollable axes that size themselves automatically without requiring separate call to CalculateFrame().
        /// </summary>
        /// <param name="component">The associated top-level container for this chart indicator.</param>
        /// <param name="processvar">The initial process variable add to this indicator.</param>
        /// <param name="initialscale">The initial axes scaling for an axis which has been added to ChartView Object's component ArrayList.</param>
        /// <param name="autoscalexmode">One of the constants:NOAUTOSCALE, AUTOSCALEMINIMUM, AUTOSCALEMAXIMUM.</param>
        /// <param name="scrollymode">One of the constants:NOAUTOSCALE, AUTOSCALEMINIMUM, AUTOSCALEMAXIMUM, AUTOSCALEALLDATA, AUTOSCALESIGNAL, AUTOSCALESIGNALROUND, AUTOSCALEMAXMIN.</param>
        public RTVerticalScrollFrame(ChartView component, RTProcessVar processvar, PhysicalCoordinates initialscale, int autoscalexmode, int scrollymode)
        {
            InitDefaults();
            SetRTDataSource(processvar);
            this.ChartObjComponent = component;
            AddProcessVar(processvar);
            this.ChartObjScale = initialscale;
            // Must run after ChartObjScale is assigned, because the extent is read from the scale
            // passed in.
            frameExtent = CalcFrameExtent(ChartObjScale);
            scrollScaleModeX = autoscalexmode;
            scrollScaleModeY = scrollymode;
        }
		/// <summary>
		/// Constructor for RTVericalScrollFrame for scrollable axes that do not have ProcessVars associated with them to trigger their automatic resizing. The frame must be sized using a call to RescaleFrame().
		/// </summary>
		/// <param name="component">The associated top-level container for this chart indicator.</param>
		/// <param name="initialscale">The initial axes scaling for an axis which has been added to ChartView Object's component ArrayList.</param>
		/// <param name="scrollmode">One of the constants:AUTOSCALENONE, AUTOSCALEMAXIMUM, AUTOSCALEMINIMUM, AUTOSCALEMAXMIN, AUTOSCALEMINIMUMROUND, AUTOSCALEMAXIMUMROUND, AUTOSCALEMAXMINROUND.</param>
		public RTVerticalScrollFrame(ChartView component, com.ixnerel.chart2dnet.PhysicalCoordinates initialscale, int scrollmode)
		{
			// This variant has no process variable, so RescaleFrame() with no arguments never
			// changes the scale. Callers size it with RescaleFrame(minx, miny, maxx, maxy).
			InitDefaults();
			this.ChartObjComponent = component;
			this.ChartObjScale = initialscale;
			frameExtent = CalcFrameExtent(ChartObjScale);
			scrollScaleModeY = scrollmode;
		}
        /// <summary>
        /// Constructor for RTVericalScrollFrame for scrollable axes that do not have ProcessVars associated with them to trigger their automatic resizing. The frame must be sized using a call to RescaleFrame().
        /// </summary>
        /// <param name="component">The associated top-level container for this chart indicator.</param>
        /// <param name="initialscale">The initial axes scaling for an axis which has been added to ChartView Object's component ArrayList.</param>
        /// <param name="autoscalexmode">One of the constants:NOAUTOSCALE, AUTOSCALEMINIMUM, AUTOSCALEMAXIMUM.</param>
        /// <param name="scrollymode">One of the constants:NOAUTOSCALE, AUTOSCALEMINIMUM, AUTOSCALEMAXIMUM, AUTOSCALEALLDATA, AUTOSCALESIGNAL, AUTOSCALESIGNALROUND, AUTOSCALEMAXMIN.</param>
        public RTVerticalScrollFrame(ChartView component, com.ixnerel.chart2dnet.PhysicalCoordinates initialscale, int autoscalexmode, int scrollymode)
        {
            InitDefaults();
            this.ChartObjComponent = component;
            this.ChartObjScale = initialscale;
            frameExtent = CalcFrameExtent(ChartObjScale);
            scrollScaleModeY = scrollymode;
            scrollScaleModeX = autoscalexmode;
        }
		#endregion
		/// <summary>
		/// Internal mehod.
		/// </summary>
		/// <param name="transform">Internal parameter.</param>
		/// <returns>Returns the value calculated.</returns>
		public double CalcFrameExtent(PhysicalCoordinates transform)
		{
            double framesize = 1;
            // currently assumes that the frame will beonly scrolled vertically
            framesize = transform.ScaleMaxY - transform.ScaleMinY;
            return framesize;
		}

		#region rescale chart frame
		/// <summary>
		/// Rescales ChartObj axes associated with this RTScrollingFrame if autoscaling is enabled. Called automatically by RescaleFrame() but can be called directly as well if no process variables are associated with this indicator.
		/// </summary>
        public void RescaleAxesToCurrentTransform()
        {
            // Same as RescaleAxesToTransform applied to this frame's own scale.
            RescaleAxesToTransform(ChartObjScale);
        }
		/// <summary>
		/// Rescales ChartObj axes associated with this RTScrollingFrame if autoscaling is enabled. Called automatically by RescaleFrame() but can be called directly as well if no process variables are associated with this indicator.
		/// </summary>
		public void RescaleAxesToTransform(PhysicalCoordinates transform)
		{
			int i;
			// The count is read once, so objects added to the chart during the loop are not
			// visited.
			int listcnt = this.ChartObjComponent.GetChartObjectsArrayList().Count;
			
			GraphObj obj;
			Point2D point1 = new Point2D();
			Point2D point2 = new Point2D();

			obj = null;
			// rescale axes
			for (i = 0; i < listcnt; i++)
			{
				obj = (GraphObj)(this.ChartObjComponent.GetChartObjectsArrayList()[i]);
				if (obj != null)
				{
                    // Only the listed axis kinds are cast to Axis. Every other chart object is
                    // skipped.
                    if (obj.GetChartObjType() == ChartConst.ChartObjAxisType
                            || obj.GetChartObjType() == ChartConst.ChartObjAxisWithCurvesType
                            || obj.GetChartObjType() == ChartConst.ChartObjAxisWith2ndScaleType
                            || obj.GetChartObjType() == ChartConst.ChartObjPolarAxisType
                            || obj.GetChartObjType() == ChartConst.ChartObjTernaryAxisType)
                    {
                        if (obj.GetChartObjScale() == transform)
                        {
                            Axis axis = (Axis)obj;
                            // Autoscaling is skipped for an axis of type 1 when the Y scroll mode
                            // is 0, and for an axis of type 0 when the X scroll mode is 0. Every
                            // other axis is recalculated.
                            if ((axis.AxisType != 1 || scrollScaleModeY != 0) && (axis.AxisType != 0 || scrollScaleModeX != 0) == true)
                           {
                               axis.CalcAutoAxis();
                            }
                            // Puts the axis back at the normalized intercept saved by
                            // SaveAxesIntercepts(), so the axis stays at the same place in the
                            // plot area after its scale changes.
                            axis.RestoreAxisNormIntercept();
                            // ChartObjEnable is set to 2 only for the Draw(null) call. The saved
                            // value must be restored afterwards, or the axis keeps the temporary
                            // setting.
                            int save = axis.ChartObjEnable;
                            axis.ChartObjEnable = 2;
                            axis.Draw(null);
                            axis.ChartObjEnable = save;
                        }
                    }
                }
			}
		}
		/// <summary>
		/// Saves all associated axes normalized figure coordinates. Internal Method.
		/// </summary>
		public void SaveAxesIntercepts(PhysicalCoordinates transform)
		{
			int i;
			int listcnt = this.ChartObjComponent.GetChartObjectsArrayList().Count;
			GraphObj obj;

			obj = null;
			// save axes normalized figure coordinates
			for (i = 0; i < listcnt; i++)
			{
				obj = (GraphObj)(this.ChartObjComponent.GetChartObjectsArrayList()[i]);
				if (obj != null)
				{
                    if (obj.GetChartObjType() == ChartConst.ChartObjAxisType
                            || obj.GetChartObjType() == ChartConst.ChartObjAxisWithCurvesType
                            || obj.GetChartObjType() == ChartConst.ChartObjAxisWith2ndScaleType
                            || obj.GetChartObjType() == ChartConst.ChartObjPolarAxisType
                            || obj.GetChartObjType() == ChartConst.ChartObjTernaryAxisType)
                    {
						// rescale axes
						if (obj.GetChartObjScale() == transform)
						{
							Axis axis = (Axis)obj;
							axis.CalcAxisNormIntercept();
						}
					}
				}
			}
		}
        #endregion

		#region ScrollFrame Scale Calculation methods
		/// <summary>
		/// Return an ArrayList of only those process variables which are Auto-scaled.
		/// </summary>
		/// <returns>Returns the value calculated.</returns>
        internal ArrayList GetProcessVarShortList()
        {
            RTProcessVar pv;
            ArrayList s = new ArrayList();
            int cnt = rtDataSource.Count;
            for (int i = 0; i < cnt; i++)
            {
                pv = (RTProcessVar)rtDataSource[i];
                if (pv != null && pv.AutoScaleFlag == true && pv.ProcessVarDataset != null)
                {
                    s.Add(pv);
                }
            }
            return (s);
        }

        /// <summary>
        /// Largest sample count among the autoscaled process variables, or 0 if there are none.
        /// RescaleFrame() uses it as the update count.
        /// </summary>
        internal int GetProcessVarMaxCount()
        {
            ArrayList shortlist;
            RTProcessVar pv;
            int maxcnt = 0;
            int m = 0;
            shortlist = GetProcessVarShortList();
            if (shortlist.Count > 0)
            {
                pv = (RTProcessVar)shortlist[0];
                m = maxcnt = pv.ProcessVarDataset.NumberDatapoints;
                for (int i = 1; i < shortlist.Count; i++)
                {
                    pv = (RTProcessVar)shortlist[i];
                    m = pv.ProcessVarDataset.NumberDatapoints;
                    if (m > maxcnt)
                    {
                        maxcnt = m;
                    }
                }
            }
            return (maxcnt);
        }

        /// <summary>
        /// Smallest sample count among the autoscaled process variables, or 0 if there are none.
        /// Using the minimum keeps the backcount within the shortest history.
        /// </summary>
        internal int GetProcessVarMinCount()
        {
            ArrayList shortlist;
            RTProcessVar pv;
            int mincnt = 0;
            int m = 0;
            shortlist = GetProcessVarShortList();
            if (shortlist.Count > 0)
            {
                pv = (RTProcessVar)shortlist[0];
                m = mincnt = pv.ProcessVarDataset.NumberDatapoints;
                for (int i = 1; i < shortlist.Count; i++)
                {
                    pv = (RTProcessVar)shortlist[i];
                    m = pv.ProcessVarDataset.NumberDatapoints;
                    if (m < mincnt)
                    {
                        mincnt = m;
                    }
                }
            }
            return (mincnt);
        }
 
        /// <summary>
        /// Returns the earliest X value found at a position backcount samples from the end of each
        /// dataset. For example, with npts = 500 and backcount = 300 it reads index 199. The
        /// backcount is capped at each dataset's own length.
        /// </summary>
        internal double GetProcessVarTimeValue(int backcount)
        {
            ArrayList shortlist;
            RTProcessVar pv;
            double miny = 0.0;
            double maxy = 0;
            int npts = 0;
            int back;
            shortlist = GetProcessVarShortList();
            if (shortlist.Count > 0)
            {
                pv = (RTProcessVar)shortlist[0];
                npts = pv.ProcessVarDataset.NumberDatapoints;
                back = Math.Min(backcount + 1, npts);
                maxy = pv.ProcessVarDataset.GetXDataValue(npts - back);
                // find the smallest and largest value
                for (int i = 1; i < shortlist.Count; i++)
                {
                    pv = (RTProcessVar)shortlist[i];
                    npts = pv.ProcessVarDataset.NumberDatapoints;
                    back = Math.Min(backcount + 1, npts);
                    miny = pv.ProcessVarDataset.GetXDataValue(npts - back);
                    if (miny < maxy)
                    {
                        maxy = miny;
                    }
                }
            }
            return (maxy);
        }

        /// <summary>
        /// Latest time stamp within the last backcount samples across all autoscaled variables.
        /// </summary>
        internal double GetMaxProcessVarTimeValue(int backcount)
        {
            ArrayList shortlist;
            RTProcessVar pv;
            double miny = 0.0;
            double maxy = 0;
            shortlist = GetProcessVarShortList();
            if (shortlist.Count > 0)
            {
                pv = (RTProcessVar)shortlist[0];
                maxy = pv.GetMaxTimeStampValue(backcount);
                // find the smallest and largest value
                for (int i = 1; i < shortlist.Count; i++)
                {
                    pv = (RTProcessVar)shortlist[i];
                    miny = pv.GetMaxTimeStampValue(backcount);
                    if (miny > maxy)
                    {
                        maxy = miny;
                    }
                }
            }
            return (maxy);
        }
        /// <summary>
        /// Earliest time stamp within the last backcount samples across all autoscaled variables.
        /// </summary>
        internal double GetMinProcessVarTimeValue(int backcount)
        {
            ArrayList shortlist;
            RTProcessVar pv;
            double miny = 0.0;
            double maxy = 0;
            shortlist = GetProcessVarShortList();
            if (shortlist.Count > 0)
            {
                pv = (RTProcessVar)shortlist[0];
                maxy = pv.GetMinTimeStampValue(backcount);
                // find the smallest and largest value
                for (int i = 1; i < shortlist.Count; i++)
                {
                    pv = (RTProcessVar)shortlist[i];
                    miny = pv.GetMinTimeStampValue(backcount);
                    if (miny < maxy)
                    {
                        maxy = miny;
                    }
                }
            }
            return (maxy);
        }
        /// <summary>
        /// Latest current time stamp across the autoscaled variables. This is the value used in
        /// CURRENTTIMESTAMP mode.
        /// </summary>
        internal double GetMaxProcessVarTimeValue()
        {
            ArrayList shortlist;
            RTProcessVar pv;
            double maxy = 0;
            shortlist = GetProcessVarShortList();
            if (shortlist.Count > 0)
            {
                pv = (RTProcessVar)shortlist[0];
                maxy = pv.TimeStamp;
                // find the smallest and largest value
                for (int i = 1; i < shortlist.Count; i++)
                {
                    pv = (RTProcessVar)shortlist[i];
                    if (pv.TimeStamp > maxy)
                    {
                        maxy = pv.TimeStamp;
                    }
                }
            }
            return (maxy);
        }

        /// <summary>
        /// Earliest current time stamp across the autoscaled variables.
        /// </summary>
        internal double GetMinProcessVarTimeValue()
        {
            ArrayList shortlist;
            RTProcessVar pv;
            double maxy = 0;
            shortlist = GetProcessVarShortList();
            if (shortlist.Count > 0)
            {
                pv = (RTProcessVar)shortlist[0];
                maxy = pv.TimeStamp;
                // find the smallest and largest value
                for (int i = 1; i < shortlist.Count; i++)
                {
                    pv = (RTProcessVar)shortlist[i];
                    if (pv.TimeStamp < maxy)
                    {
                        maxy = pv.TimeStamp;
                    }
                }
            }
            return (maxy);
        }
		/// <summary>
		/// Returns the value of the process variable with the maximum value. The starty parameter is the lower bound of the time history to be used for the autoscaling calculation.
		/// </summary>
		/// <param name="starty">Lower bound of the time history to be used for the autoscaling calculation.</param>
		/// <returns>Returns the value calculated.</returns>
        internal double GetMaxProcessVarValue(double starty)
        {
            ArrayList shortlist;
            RTProcessVar pv;
            double miny = 0.0;
            double maxy = 0;
            shortlist = GetProcessVarShortList();
            if (shortlist.Count > 0)
            {
                pv = (RTProcessVar)shortlist[0];
                maxy = pv.GetMaxHistoryValue(starty);
                // find the smallest and largest value
                for (int i = 1; i < shortlist.Count; i++)
                {
                    pv = (RTProcessVar)shortlist[i];
                    miny = pv.GetMaxHistoryValue(starty);
                    if (miny > maxy)
                    {
                        maxy = miny;
                    }
                }
            }
            return (maxy);
        }
        /// <summary>
        /// Returns the value of the process variable with the maximum value and present in the back count datapoints.
        /// </summary>
        /// <param name="backcount">Backcount</param>
        /// <returns>Returns the value calculated.</returns>
        internal double GetMaxProcessVarValue(int backcount)
        {
            ArrayList shortlist;
            RTProcessVar pv;
            double miny = 0.0;
            double maxy = 0;
            shortlist = GetProcessVarShortList();
            if (shortlist.Count > 0)
            {
                pv = (RTProcessVar)shortlist[0];
                maxy = pv.GetMaxHistoryValue(backcount);
                // find the smallest and largest value
                for (int i = 1; i < shortlist.Count; i++)
                {
                    pv = (RTProcessVar)shortlist[i];
                    miny = pv.GetMaxHistoryValue(backcount);
                    if (miny > maxy)
                    {
                        maxy = miny;
                    }
                }
            }
            return (maxy);
        }
		/// <summary>
		/// Returns the value of the process variable with the minimum value. The starty parameter is the lower bound of the time history to be used for the autoscaling calculation.
		/// </summary>
		/// <param name="starty">Lower bound of the time history to be used for the autoscaling calculation.</param>
		/// <returns>Returns the value calculated.</returns>
        internal double GetMinProcessVarValue(double starty)
        {
            ArrayList shortlist;
            RTProcessVar pv;
            double miny = 0.0;
            double maxy = 0;
            shortlist = GetProcessVarShortList();
            if (shortlist.Count > 0)
            {
                pv = (RTProcessVar)shortlist[0];
                maxy = pv.GetMinHistoryValue(starty);
                // find the smallest and largest value
                for (int i = 1; i < shortlist.Count; i++)
                {
                    pv = (RTProcessVar)shortlist[i];
                    miny = pv.GetMinHistoryValue(starty);
                    if (miny < maxy)
                    {
                        maxy = miny;
                    }
                }
            }
            return (maxy);
        }
        /// <summary>
        /// Returns the value of the process variable with the minimum value and present in the back count datapoints.
        /// </summary>
        /// <param name="backcount">Backcount</param>
        /// <returns>Returns the value calculated.</returns>
        internal double GetMinProcessVarValue(int backcount)
        {
            ArrayList shortlist;
            RTProcessVar pv;
            double miny = 0.0;
            double maxy = 0;
            shortlist = GetProcessVarShortList();
            if (shortlist.Count > 0)
            {
                pv = (RTProcessVar)shortlist[0];
                maxy = pv.GetMinHistoryValue(backcount);
                // find the smallest and largest value
                for (int i = 1; i < shortlist.Count; i++)
                {
                    pv = (RTProcessVar)shortlist[i];
                    miny = pv.GetMinHistoryValue(backcount);
                    if (miny < maxy)
                    {
                        maxy = miny;
                    }
                }
            }
            return (maxy);
        }

        /// <summary>
        /// Rescales/resizes the frame using specified values. 
        /// </summary>
        /// <param name="minx">Minimum X axis value.</param>
        /// <param name="miny">Minimum Y axis value.</param>
        /// <param name="maxx">Maximum X axis value.</param>
        /// <param name="maxy">Maximum Y axis value.</param>
		public bool RescaleFrame(double minx, double miny, double maxx, double maxy)
		{
			// The round mode passed to AutoScale here is always 0.
			int er;
			int install;
			install = 0;
			er = 0;

			// save axes normalized figure coordinates
			SaveAxesIntercepts(ChartObjScale);

            ChartObjScale.SetScaleX(minx, maxx);
            ChartObjScale.SetScaleY(miny, maxy);
            ChartObjScale.AutoScale(install, er);
            RescaleAxesToTransform(ChartObjScale);

			// Only a counter here. The no-argument RescaleFrame() overwrites this count with the
			// largest sample count.
			scrollFrameUpdateCount++;
			return (true);

		}
        /// <summary>
        /// Rescales/resizes the frame using most recent process variable/Tag values. 
        ///  Frame rescaling depends upon on the values of the ScrollRescaleMargin, ScrollScaleMode, FrameExtent, MinSamplesForAutoScaling, and MaxDisplayHistory properties.
        /// </summary>
		public bool RescaleFrame()
		{
			int cnt;
            int roundmode;
			double t;
			double tmin = 0;
			double tmax = FrameExtent;
			double starty = 0;
			double endy;
			bool autoscalearrived = false;
			bool autoscaletimewindow = false;
			bool modeset;

			int backcount2;
			// Sample window used by the backcount-based modes: no more than MaxDisplayHistory and
			// no more than the shortest dataset. For example, with histories of 250 and 800 and a
			// MaxDisplayHistory of 300, the window is 250.
			backcount2 = Math.Min(maxDisplayHistory, GetProcessVarMinCount());

            lock (this)
            {
                // save axes normalized figure coordinates
                SaveAxesIntercepts(ChartObjScale);

                // Start from the current limits, so any axis a mode leaves alone keeps its present
                // range.
                starty = ChartObjScale.ScaleMinY;
                endy = t = ChartObjScale.ScaleMaxY;
                tmin = ChartObjScale.ScaleMinX;
                tmax = ChartObjScale.ScaleMaxX;
                timeMax = endy;
                timeMin = starty;

                // the number of times the frame has called rescale
                scrollFrameUpdateCount = GetProcessVarMaxCount();

                cnt = rtDataSource.Count;
                // if there are any added datasets , adjust the frame
                if (cnt > 0)
                {
                    // process the X direction
                    switch (scrollScaleModeX)
                    {
                        // do not scale X direction
                        case com.ixnerel.rtgraphnet.RTGlobals.NOAUTOSCALE:
                            break;
                        // Mode 16 only flags a rescale and keeps tmin and tmax at the current X
                        // limits.
                        case 16:
                            autoscalearrived = true;
                            break;
                        case com.ixnerel.rtgraphnet.RTGlobals.AUTOSCALEMINIMUM:
                            if (scrollFrameUpdateCount >= minSamplesForAutoScale)
                            {
                                // In CURRENTTIMESTAMP mode the history is limited by the frame's
                                // lower time bound. Otherwise it is limited by backcount2 samples.
                                if (timeStampMode == CURRENTTIMESTAMP)
                                {
                                    tmin = GetMinProcessVarValue(timeMin);
                                }
                                else
                                {
                                    tmin = GetMinProcessVarValue(backcount2);
                                }
                                autoscalearrived = true;
                            }
                            break;
                        case com.ixnerel.rtgraphnet.RTGlobals.AUTOSCALEMAXIMUM:
                            if (scrollFrameUpdateCount >= minSamplesForAutoScale)
                            {
                                if (timeStampMode == CURRENTTIMESTAMP)
                                {
                                    tmax = GetMaxProcessVarValue(timeMin);
                                }
                                else
                                {
                                    tmax = GetMaxProcessVarValue(backcount2);
                                }
                                autoscalearrived = true;
                            }
                            break;
                        case com.ixnerel.rtgraphnet.RTGlobals.AUTOSCALEMAXMIN:
                            if (scrollFrameUpdateCount >= minSamplesForAutoScale)
                            {
                                if (timeStampMode == CURRENTTIMESTAMP)
                                {
                                    tmin = GetMinProcessVarValue(timeMin);
                                    tmax = GetMaxProcessVarValue(timeMin);
                                }
                                else
                                {
                                    tmin = GetMinProcessVarValue(backcount2);
                                    tmax = GetMaxProcessVarValue(backcount2);
                                }
                                autoscalearrived = true;
                            }
                            break;
                    }
                    // process the Y direction
                    switch (scrollScaleModeY)
                    {
                        // do not scale Y direction
                        case com.ixnerel.rtgraphnet.RTGlobals.NOAUTOSCALE:
                            break;
                        // Mode 16 only flags a rescale and keeps the current Y limits.
                        case 16:
                            autoscaletimewindow = true;
                            break;
                        // scale Y - direction using minimum Y value
                        case com.ixnerel.rtgraphnet.RTGlobals.AUTOSCALEMINIMUM:
                            if (scrollFrameUpdateCount >= minSamplesForAutoScale)
                            {
                                starty = GetMinProcessVarTimeValue(backcount2);
                                autoscaletimewindow = true;
                            }
                            break;
                        // scale Y - direction using maximum Y value
                        case com.ixnerel.rtgraphnet.RTGlobals.AUTOSCALEMAXIMUM:
                            if (scrollFrameUpdateCount >= minSamplesForAutoScale)
                            {
                                endy = GetMaxProcessVarTimeValue(backcount2);
                                autoscaletimewindow = true;
                            }
                            break;
                        // scale Y - direction using max/min Y values
                        case com.ixnerel.rtgraphnet.RTGlobals.AUTOSCALEMAXMIN:
                            if (scrollFrameUpdateCount >= minSamplesForAutoScale)
                            {
                                starty = GetMinProcessVarTimeValue(backcount2);
                                endy = GetMaxProcessVarTimeValue(backcount2);
                                autoscaletimewindow = true;
                            }
                            break;
                        // scale Y - direction with the ability to expand frame
                        case com.ixnerel.rtgraphnet.RTGlobals.AUTOSCALESIGNAL:
                            // The frame grows only once the newest time stamp passes the top of
                            // the frame. It jumps by at least frameExtent × scrollRescaleMargin so
                            // it does not rescale on every sample. Example: with extent 100,
                            // margin 0.95, a top of 100 and a new time of 101, the top becomes 195
                            // and the bottom 95.
                            if (timeStampMode == CURRENTTIMESTAMP)
                            {
                                t = GetMaxProcessVarTimeValue();
                            }
                            else
                            {
                                t = GetMaxProcessVarTimeValue(backcount2);
                            }
                            if (t > endy)
                            {
                                endy = Math.Max(t, endy + (frameExtent * scrollRescaleMargin));
                                autoscaletimewindow = true;
                            }
                            // The bottom is always kept one frame extent below the top, whether or
                            // not the frame moved, so the visible span stays fixed.
                            starty = endy - frameExtent;
                            break;
                        // scale Y - direction with the ability to expand frame
                        case com.ixnerel.rtgraphnet.RTGlobals.AUTOSCALEMAXIMUMROUND:
                            if (timeStampMode == CURRENTTIMESTAMP)
                            {
                                endy = GetMaxProcessVarTimeValue();
                            }
                            else
                            {
                                endy = GetMaxProcessVarTimeValue(backcount2);
                            }
                            autoscaletimewindow = true;
                            break;
                        // scale Y - direction with the ability to expand frame
                        case com.ixnerel.rtgraphnet.RTGlobals.AUTOSCALEMAXMINROUND:
                            if (timeStampMode == CURRENTTIMESTAMP)
                            {
                                t = GetMaxProcessVarTimeValue();
                                // In this branch the top comes from the newest time stamp or the
                                // frame extent, whichever is larger, and the bottom from
                                // GetProcessVarTimeValue.
                                endy = Math.Max(t, frameExtent);
                                starty = GetProcessVarTimeValue(backcount2);
                            }
                            else
                            {
                                endy = GetMaxProcessVarTimeValue(backcount2);
                                starty = GetMinProcessVarTimeValue(backcount2);
                            }
                            autoscaletimewindow = true;
                            break;
                    }
                    // Written back even when no mode fired. In that case the values equal the
                    // current Y limits.
                    timeMax = endy;
                    timeMin = starty;
                }

                modeset = (autoscalearrived || autoscaletimewindow) ? true : false;
                if (modeset)
                {
                    bool xinvert = false;
                    bool yinvert = false;
                    int roundreturn;
                    roundreturn = 0;

                    // The inversion state is read before AutoScale and reapplied after it, so a
                    // reversed axis stays reversed after the rescale.
                    xinvert = ChartObjScale.ScaleInverted(0);
                    yinvert = ChartObjScale.ScaleInverted(1);
                    // The Y range is applied on every rescale, but the X range only when an X mode
                    // fired.
                    ChartObjScale.SetScaleY(timeMin, timeMax);
                    // AutoScale is given autoScaleRoundXMode on both paths. autoScaleRoundYMode is
                    // not used here.
                    roundmode = autoScaleRoundXMode;
                    if (autoscalearrived && (scrollScaleModeX != NOAUTOSCALE))
                    {
                        ChartObjScale.SetScaleX(tmin, tmax);
                        roundmode = autoScaleRoundXMode;
                    }
                    ChartObjScale.AutoScale(roundmode, roundreturn);

                    if (xinvert)
                    {
                        ChartObjScale.InvertScaleX();
                    }
                    if (yinvert)
                    {
                        ChartObjScale.InvertScaleY();
                    }
                    // After rounding, the unrounded end is pinned: AUTOSCALEMAXIMUM keeps the
                    // start at tmin and AUTOSCALEMINIMUM keeps the stop at tmax. Only the
                    // autoscaled end is widened by rounding.
                    if (scrollScaleModeX == AUTOSCALEMAXIMUM)
                    {
                        ChartObjScale.ScaleStartX = tmin;
                    }
                    else if (scrollScaleModeX == AUTOSCALEMINIMUM)
                    {
                        ChartObjScale.ScaleStopX = tmax;
                    }
                    // Axes are recalculated and put back at their saved intercepts only after the
                    // scale holds its final limits.
                    RescaleAxesToTransform(ChartObjScale);
                } // end of autoscalemodearrived

                scrollFrameUpdateCount++;
                return (modeset);
            }
		}

        #endregion
        #region draw/pick/zoom stuff

		/// <summary>
		/// Draws object's representation on a Graphics pane.
		/// </summary>
		/// <param name="g2">The drawing surface.</param>
		public override void Draw(Graphics g2)
		{
			if (this.GetChartObjEnable() != ChartDrawWindow)
			{
				return;
			}

			if (this.ErrorCheck(0) != 0)
			{
				return;
			}

			if (autoRescaleFrame)
			{
                RescaleFrame();
			}

		}
        /// <summary>
        /// Returns the coordinates of the closest point on the ChartObj to the specified location. Not implemented for this class.
        /// </summary>
        /// <param name="testpoint">The point to test against.</param>
        /// <param name="nmode">One of the values: NEARESTVALUE, NEARESTINTERCEPT, NEARESTATINTERCEPT, NEARESTDATAPOINT.</param>
        /// <param name="nearestpoint">The returned coordinates and information about the closest point.</param>
        public override bool CalcNearestPoint(Point2D testpoint, int nmode, NearestPointData nearestpoint)
        {
            bool bPick = false;
            return (bPick);
        }
        /// <summary>
        /// Determines if the physical coordinates of the mouse button click event are inside the boundaries of the object. Always returns false for this class.
        /// </summary>
        /// <param name="testpoint">The point to test against in physical coordinates.</param>
        /// <param name="np">The NearestPointData structure holding the returned information about the intersected object.</param>
        /// <returns>Returns true if the testpoint lies within the boundaries of this object.</returns>
        public override bool CheckIntersection(Point2D testpoint, NearestPointData np)
        {
            bool bPick = false;
            return (bPick);
        }
#endregion

		/// <summary>
		/// The fraction of the frame extent by which the frame is expanded when the signal passes the end of the frame.
		/// </summary>
		public double ScrollRescaleMargin
		{
			get
			{
				return (scrollRescaleMargin);
			}
			set
			{
				scrollRescaleMargin = value;
			}
		}
		/// <summary>
		/// The autoscaling mode to be used for X-axes when the frame is updated. Valid values are defined in RTGlobals generic class:NOAUTOSCALE, AUTOSCALEMINIMUM, AUTOSCALEMAXIMUM, AUTOSCALEMAXMIN.
		/// </summary>
		public int ScrollScaleModeX
		{
			get
			{
				return (scrollScaleModeX);
			}
			set
			{
				scrollScaleModeX = value;
			}
		}
		/// <summary>
		/// The autoscaling mode to be used for Y-axes when the frame is updated. Valid values are defined in RTGlobals generic class:NOAUTOSCALE, AUTOSCALEMINIMUM, AUTOSCALEMAXIMUM, AUTOSCALEMAXMIN.
		/// </summary>
		public int ScrollScaleModeY
		{
			get
			{
				return (scrollScaleModeY);
			}
			set
			{
				scrollScaleModeY = value;
			}
		}

		/// <summary>
		/// The round mode that the X Axis will use in autoscaling, if enabled. Valid values are defined in RTGlobals generic class:ROUNDAUTOSCALE, ROUNDNOAUTOSCALE, ROUNDAUTOSCALEFIRST,  
		/// ROUNDNOAUTOSCALEFIRST,ROUNDAUTOSCALELAST, ROUNDNOAUTOSCALELAST, ROUNDAUTOSCALEFIRSTLAST, ROUNDNOAUTOSCALEFIRSTLAST.
		/// </summary>
		public int AutoScaleRoundXMode
		{
			get
			{
				return (autoScaleRoundXMode);
			}
			set
			{
				autoScaleRoundXMode = value;
			}
		}

		/// <summary>
		/// The round mode that the Y axes will use in autoscaling, if enabled. Valid values are defined in RTGlobals generic class:ROUNDAUTOSCALE, ROUNDNOAUTOSCALE, ROUNDAUTOSCALEFIRST,  
		/// ROUNDNOAUTOSCALEFIRST,ROUNDAUTOSCALELAST, ROUNDNOAUTOSCALELAST, ROUNDAUTOSCALEFIRSTLAST, ROUNDNOAUTOSCALEFIRSTLAST.
		/// </summary>
		public int AutoScaleRoundYMode
		{
			get
			{
				return (autoScaleRoundYMode);
			}
			set
			{
				autoScaleRoundYMode = value;
			}
		}
		/// <summary>
		/// If TimeStampMode = 0, then the time range of each data buffer of data displayed will be the difference between the timestamp for the last entered process variable and the timestamp for the first entered process variable; otherwise, the time range will be defined as the difference between the timestamps of the MaxDisplayHistory points. Valid values are defined in RTGlobals generic class:AUTOTIMESTAMPRANGE, CURRENTTIMESTAMP.
		/// </summary>
		public int TimeStampMode
		{
			get
			{
				return (timeStampMode);
			}
			set
			{
				timeStampMode = value;
			}
		}
		/// <summary>
		/// The minimum number of data points that need to have been saved before the chart will be autoscaled.
		/// </summary>
		public int MinSamplesForAutoScale
		{
			get
			{
				return (minSamplesForAutoScale);
			}
			set
			{
				minSamplesForAutoScale = value;
			}
		}
		/// <summary>
		/// The maximum number of data points that the chart will display and use for autoscaling each update.
		/// </summary>
		public int MaxDisplayHistory
		{
			get
			{
				return (maxDisplayHistory);
			}
			set
			{
				maxDisplayHistory = value;
			}
		}
		/// <summary>
		/// Enable changing the frame's Y scale automatically, if ScrollScaleMode is enabled for autoscaling.
		/// </summary>
		public bool AutoRecaleFrame
		{
			get
			{
				return (autoRescaleFrame);
			}
			set
			{
				autoRescaleFrame = value;
			}
		}
		/// <summary>
		/// The maximum possible Y value range measured between minimum and maximum ranges.
		/// </summary>
		public double FrameExtent
		{
			get
			{
				return (frameExtent);
			}
			set
			{
				frameExtent = value;
			}
		}
    }
}
