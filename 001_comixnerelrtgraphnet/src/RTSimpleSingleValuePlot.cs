using System;
using System.Drawing;
using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{
	/// <summary>
	/// Draws the history of one process variable with a SimplePlot (line, bar, scatter...) as the
	/// template: at each draw the template is handed the variable's dataset.
	/// </summary>
	public class RTSimpleSingleValuePlot : RTSingleValueIndicator
	{
		SimplePlot simplePlotTemplate;

		public RTSimpleSingleValuePlot()
		{
		}

		public RTSimpleSingleValuePlot(PhysicalCoordinates transform, SimplePlot template, RTProcessVar datasource)
		{
			SetChartObjScale(transform);
			simplePlotTemplate = template;
			SetRTDataSource(datasource);
			// A template with swapped coordinates (the vertical scroll graph) plots the value along
			// x; the alarm indicator reads that from BarOrient.
			BarOrient = template.GetCoordinateSwap() ? ChartConstants.XORIENT : OrientationConstants.VERTICAL;
		}

		/// <summary>
		/// The template is shared, not copied.
		/// </summary>
		public void Copy(RTSimpleSingleValuePlot source)
		{
			if (source == null)
				return;
			base.Copy(source);
			simplePlotTemplate = source.simplePlotTemplate;
		}

		public override Object Clone()
		{
			RTSimpleSingleValuePlot retval = new RTSimpleSingleValuePlot();
			retval.Copy(this);
			return retval;
		}

		public override void Draw(Graphics g2)
		{
			if (GetChartObjEnable() != ChartObj.ENABLED)
				return;
			if (ErrorCheck(0) != 0 || simplePlotTemplate == null)
				return;
			simplePlotTemplate.SetChartObjScale(ChartObjScale);
			simplePlotTemplate.SetDataset(GetDataset());
			simplePlotTemplate.SetResizeMultiplier(ResizeMultiplier);
			simplePlotTemplate.Draw(g2);
		}

		public SimplePlot SimplePlotTemplate
		{
			get { return simplePlotTemplate; }
			set { simplePlotTemplate = value; }
		}
	}
}
