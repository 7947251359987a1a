using System;
using System.Drawing;
using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{
	/// <summary>
	/// Numeric labels at the major ticks of an RTMeterAxis, placed around the arc of its
	/// RTMeterCoordinates beyond the tick ends, on the side AxisLabelsDir gives (inside the arc for
	/// ChartSupport.OUTSIDE, as the ticks are).
	/// </summary>
	public class RTMeterAxisLabels : AxisLabels
	{
		internal int overlapLabelMode = 0;
		internal int axisLabelsEnds = 7;

		public RTMeterAxisLabels()
		{
		}

		public RTMeterAxisLabels(RTMeterAxis baseaxis)
		{
			SetBaseAxis(baseaxis);
			SetChartObjScale(baseaxis.GetChartObjScale());
			SetAxisLabelsDir(baseaxis.GetAxisTickDir());
		}

		public void Copy(RTMeterAxisLabels source)
		{
			if (source == null)
				return;
			base.Copy(source);
			overlapLabelMode = source.overlapLabelMode;
			axisLabelsEnds = source.axisLabelsEnds;
		}

		public override Object Clone()
		{
			RTMeterAxisLabels retval = new RTMeterAxisLabels();
			retval.Copy(this);
			return retval;
		}

		/// <summary>
		/// Draws one label per major tick, from the tick origin up and down across the scale. A
		/// label sits one font height beyond the major tick's end, centred on that point.
		/// </summary>
		public override void Draw(Graphics g2)
		{
			RTMeterAxis axis = BaseAxis as RTMeterAxis;
			if (GetChartObjEnable() != GraphObj.ENABLED || axis == null)
				return;
			if (ErrorCheck(GraphObj.DO_ERROR_EXIT) != 0)
				return;
			PrePlot(g2);
			RTMeterCoordinates frame = (RTMeterCoordinates)ChartObjScale;
			double step = axis.AxisTickSpace * axis.AxisMinorTicksPerMajor;
			double low = Math.Min(frame.StartArcScale, frame.EndArcScale), high = Math.Max(frame.StartArcScale, frame.EndArcScale);
			if (step <= 0)
				return;
			// As many decimals as the major step needs: 0 for 1.0, 1 for 0.5, 2 for 0.25.
			int decimals = 0;
			while (decimals < 6 && Math.Abs(step * Math.Pow(10, decimals) - Math.Round(step * Math.Pow(10, decimals))) > 1e-6)
				decimals++;
			Font font = TextFont != null ? TextFont : GraphObj.GetDefaultChartFont();
			double side = AxisLabelsDir == ChartSupport.OUTSIDE ? -1 : 1;
			double radius = frame.ConvertRadius(ChartSupport.COORD_DEVICE, frame.ArcRadius, ChartSupport.COORD_USER)
				+ side * (axis.GetAxisMajorTickLength() + font.Size) * ResizeMultiplier;
			Point2D centre = frame.ConvertCoord(ChartSupport.COORD_DEVICE, new Point2D(0, 0), ChartSupport.COORD_USER);
			double tolerance = step * 1e-6;
			double first = axis.AxisTickOrigin - Math.Floor((axis.AxisTickOrigin - low) / step + 1e-9) * step;
			for (double value = first; value <= high + tolerance; value += step)
			{
				if (Math.Abs(value - frame.StartArcScale) < tolerance && (axisLabelsEnds & 1) == 0)
					continue;
				if (Math.Abs(value - frame.EndArcScale) < tolerance && (axisLabelsEnds & 4) == 0)
					continue;
				double theta = ChartSupport.ToRadians(frame.ValueToDegrees(value));
				NumericLabel label = new NumericLabel();
				label.SetChartObjScale(frame);
				label.TextFont = font;
				label.LineColor = LineColor;
				label.DecimalPos = decimals;
				label.SetXJust(TextJust.CENTERXJUST);
				label.SetYJust(TextJust.CENTERYJUST);
				label.SetResizeMultiplier(ResizeMultiplier);
				label.NumericValue = Math.Abs(value) < tolerance ? 0.0 : value;
				// Device y grows downward, so the sine is subtracted.
				label.SetLocation(centre.GetX() + radius * Math.Cos(theta), centre.GetY() - radius * Math.Sin(theta), ChartSupport.COORD_DEVICE);
				label.Draw(g2);
			}
		}

		/// <summary>
		/// How overlapping labels are handled; 0, the only mode the library sets, draws them all.
		/// </summary>
		public int OverlapLabelMode
		{
			get { return overlapLabelMode; }
			set { overlapLabelMode = value; }
		}

		/// <summary>
		/// Which end labels are drawn: 1 the scale start, 4 the scale end (7, the default, both). The
		/// labels between are always drawn. A full circle puts the start under the end, so the
		/// dial and the clock pass 4.
		/// </summary>
		public int AxisLabelsEnds
		{
			get { return axisLabelsEnds; }
			set { axisLabelsEnds = value; }
		}
	}
}
