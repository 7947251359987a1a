/*
 * Shows one real-time process value as a bar, with alarms, panel meters and axes placed around it,
 * in a Windows Forms control. InitDefaults creates the axes, labels, titles, grids, three alarms
 * and four panel meters once. Draw calls BuildChart whenever buildFlag is false or the control has
 * been resized. BuildChart clears the chart object list, points every object at coordinateSystem,
 * and adds the objects again. It then picks one of four layouts for the orientation and computes
 * the plot frame in pixels. Each layout renders once through PreDrawGraphObjects so panel meter
 * sizes are known, then stores the frame as fractions of DisplayRectangle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.ixnerel.chart2dnet;
using System.Drawing.Drawing2D;

namespace com.ixnerel.rtgraphnet
{
	/// <summary>
	/// A bar indicator control. Its bar, the RTBarIndicator in barPlot, is created lazily on the
	/// first build, and the whole layout is rebuilt from its fields on each rebuild.
	/// </summary>
	public class RTAutoBarIndicator : RTAutoIndicator
	{
		/// <summary>Orientation, the graph formats BuildChart lays out (a higher format takes the last
		/// layout), the object type, and the flags InitBargraph passes to RTBarIndicator.</summary>
		public const int VERTICAL = RTPlot.VBAR, DEFAULT = 0, FORMAT1 = 1, FORMAT2 = 2, RT_MAX_GRAPH_FORMAT = 3, RT_AUTO_BARINDICATOR = 5461, HIDEVALUE = 0, NOPANELMETER = 0;
		/// <summary>
		/// Designer container. It stays null unless designer code adds components, and Dispose
		/// releases it only when set.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// InitDefaults replaces these axes with ones taken from coordinateSystem. BuildChart
		/// replaces xAxis2 and yAxis2 again with clones on every build.
		/// </summary>
		internal Axis xAxis = new LinearAxis(null,0);
		internal Axis xAxis2 = new LinearAxis(null,0);
		internal Axis yAxis = new LinearAxis(null,1);
		internal Axis yAxis2 = new LinearAxis(null,1);

		/// <summary>
		/// InitDefaults replaces these labels with ones made from the x and y axes.
		/// </summary>
		internal AxisLabels xAxisLab = new NumericAxisLabels();
		internal AxisLabels yAxisLab = new NumericAxisLabels();

		/// <summary>
		/// InitDefaults replaces the titles and grids with ones bound to the x and y axes. The
		/// value axis title text is set from unitsString on each build.
		/// </summary>
		internal AxisTitle xAxisTitle = new AxisTitle();
		internal AxisTitle yAxisTitle = new AxisTitle();
		internal Grid xGrid = new Grid();
		internal Grid yGrid = new Grid();

		/// <summary>
		/// Passed to the RTBarIndicator constructor in InitBargraph. It is kept in step with
		/// barPlot through the BarWidth setter.
		/// </summary>
		internal double barWidth = 1;

		internal double defaultBarWidthFraction = 0.5;
		/// <summary>
		/// Share of the display used as the bar thickness in pixels: width when vertical, height
		/// when horizontal. For example, 0.3 × 404 gives 121.2 pixels. Zero leaves barWidthPixels
		/// as it was last set.
		/// </summary>
		internal double plotAreaViewportFraction = 0.3;

		/// <summary>
		/// Exposed through BarDataValue only; no build step in this class adds it to the chart.
		/// </summary>
		internal NumericLabel barDataValue = new NumericLabel();
		/// <summary>
		/// Read by UpdateCoordinateSystems and by BuildChart to choose between the vertical and
		/// horizontal layouts.
		/// </summary>
		internal int barOrientation = VERTICAL;
		/// <summary>
		/// Null until InitBargraph runs. BuildChart calls InitBargraph first when it is still null.
		/// </summary>
		internal RTBarIndicator barPlot;

		/// <summary>
		/// Replaced with a new indicator bound to the value axis and the bar on each build. The
		/// layouts read its SymbolSize for the horizontal frame offset.
		/// </summary>
		internal RTAlarmIndicator alarmIndicator = new RTAlarmIndicator();
		/// <summary>
		/// Copied to barPlot.BarEndBulb in UpdateCoordinateSystems. When set, the layouts reserve
		/// extra margin for the bulb.
		/// </summary>
		internal bool barEndBulb = false;
		/// <summary>
		/// When true, each layout enables the cloned interior axis (yAxis2 when vertical, xAxis2
		/// when horizontal) that is drawn across the bar.
		/// </summary>
		internal bool interiorAxis = true;

		/// <summary>
		/// Bar thickness in pixels. It is recomputed from plotAreaViewportFraction unless that
		/// fraction is zero. It sets the frame width along the bar's thin side and the tick lengths
		/// of the interior axes.
		/// </summary>
		internal double barWidthPixels = 30;

		/// <summary>
		/// Designer setup runs first so that InitDefaults can override the minimum size and build
		/// every chart object on the finished control.
		/// </summary>
		public RTAutoBarIndicator()
		{
			InitializeComponent();
			InitDefaults();
		}

		// Clean up any resources being used.
		protected override void Dispose(bool disposing)
		{
			// Disposes the designer container only on an explicit dispose, then lets the base
			// control release its own resources.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// RTAutoBarIndicator
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "RTAutoBarIndicator";
			this.Size = new System.Drawing.Size(404, 344);
			this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// Creates every chart object once, bound to coordinateSystem. The panel meters take
		/// processVariable, so InitRTProcessVar must run before they are constructed. The bar
		/// itself is not created here.
		/// </summary>
		void InitDefaults()
		{
			chartObjType = RT_AUTO_BARINDICATOR;
			graphFormat = DEFAULT;

			// Sets both the library's minimum and the Windows Forms MinimumSize, so the control
			// cannot shrink below 25 × 25 pixels.
			this.SetMinimumSize(new Size(25, 25));
			this.MinimumSize = new System.Drawing.Size(25, 25); // default

		  // The graph background uses a light blue 3.0-wide line. BuildChart reads this line width
		  // as lnw for every margin.
		  graphBackground = new Background(coordinateSystem, Background.GRAPH_BACKGROUND, Color.White);
		  graphBackground.ChartObjAttributes = new ChartAttribute(Color.LightBlue, 3.0, DashStyle.Solid, Color.LightBlue);

		  plotBackground = new Background(coordinateSystem, Background.PLOT_BACKGROUND, Color.White);

		  // The second axes start disabled. BuildChart re-creates them as clones, and the layouts
		  // re-enable one only when interiorAxis is true.
		  xAxis =  coordinateSystem.GetCompatibleAxis(Axis.XAXIS);
		  xAxis.ChartObjScale = coordinateSystem;
		  yAxis = coordinateSystem.GetCompatibleAxis(Axis.YAXIS);
		  yAxis.ChartObjScale = coordinateSystem;
		  xAxis2 =  coordinateSystem.GetCompatibleAxis(Axis.XAXIS); // second axis
		  xAxis2.ChartObjScale = coordinateSystem;
		  xAxis2.ChartObjEnable = RTGraphObj.DISABLE;
		  yAxis2 = coordinateSystem.GetCompatibleAxis(Axis.YAXIS); // second axis
		  yAxis2.ChartObjScale = coordinateSystem;
		  yAxis2.ChartObjEnable = RTGraphObj.DISABLE;


		  // Labels are obtained from their own axes, so label type matches axis type, and they
		  // share the default axis label font.
		  xAxisLab = xAxis.GetCompatibleAxisLabels();
		  xAxisLab.SetTextFont(RTAutoIndicator.defaultAxisLabelsFont);
		  xAxisLab.ChartObjScale = coordinateSystem;
		  yAxisLab = yAxis.GetCompatibleAxisLabels();
		  yAxisLab.SetTextFont(RTAutoIndicator.defaultAxisLabelsFont);
		  yAxisLab.ChartObjScale = coordinateSystem;

		  // Titles start with empty text. UpdateCoordinateSystems later gives the value axis title
		  // the units string.
		  xAxisTitle = new AxisTitle(xAxis, RTAutoIndicator.defaultAxisLabelsFont, "");
		  yAxisTitle = new AxisTitle(yAxis, RTAutoIndicator.defaultAxisLabelsFont, "");

		  // Major-tick grids, each bound to both axes. The layouts disable the grid along the
		  // bar's thin side.
		  xGrid = new Grid(xAxis, yAxis, Grid.XAXIS_GRID, Grid.MAJOR_GRID);
		  yGrid = new Grid(xAxis, yAxis, Grid.YAXIS_GRID, Grid.MAJOR_GRID);

		  // Thresholds are in indicator units: low 20, high 70, setpoint 50. The setpoint carries
		  // an empty message, so only its colour marks it.
		  lowAlarm = new RTAlarm(RTAlarm.LOW_LEVEL_ALARM, 20);
		  lowAlarm.AlarmMessage = "Low Alarm";
		  lowAlarm.AlarmSymbolColor = Color.Blue;
		  lowAlarm.AlarmTextColor = Color.Blue;

		  highAlarm = new RTAlarm(RTAlarm.HIGH_LEVEL_ALARM, 70);
		  highAlarm.AlarmMessage = "High Alarm";
		  highAlarm.AlarmSymbolColor = Color.Red;
		  highAlarm.AlarmTextColor = Color.Red;

		  setpointAlarm = new RTAlarm(RTAlarm.SETPOINT_ALARM, 50);
		  setpointAlarm.AlarmMessage = "";
		  setpointAlarm.AlarmSymbolColor = Color.Green;
		  setpointAlarm.AlarmTextColor = Color.Green;

		  // All three alarms go into alarmList in this order: low, high, setpoint.
		  alarmList.Add(lowAlarm);
		  alarmList.Add(highAlarm);
		  alarmList.Add(setpointAlarm);

		  // Must precede the panel meter constructors below, which all take processVariable.
		  InitRTProcessVar();

		  // The value readout, with one decimal place, a background and colouring by alarm state.
		  // The alarm meter is positioned against it.
		  numericPanelMeter = new RTNumericPanelMeter(coordinateSystem, processVariable, panelMeterAttribute);
		  numericPanelMeter.NumericTemplate.TextBgMode = true;
		  numericPanelMeter.NumericTemplate.LineColor = Color.SpringGreen;
		  numericPanelMeter.NumericTemplate.TextFont = RTAutoIndicator.defaultDataValueFont;
		  numericPanelMeter.NumericTemplate.DecimalPos = 1;
		  numericPanelMeter.AlarmIndicatorColorMode = RTPanelMeter.COLOR_BY_ALARM;
		  numericPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ABOVE;

		  // Placed relative to numericPanelMeter through its position reference. The layouts
		  // switch it off the reference when the numeric meter is disabled.
		  alarmPanelMeter = new RTAlarmPanelMeter(coordinateSystem, processVariable, panelMeterAttribute);
		  alarmPanelMeter.AlarmTemplate.TextBgMode = true;
		  alarmPanelMeter.AlarmTemplate.LineColor = Color.SpringGreen;
		  alarmPanelMeter.AlarmTemplate.TextFont = RTAutoIndicator.defaultAlarmFont;
		  alarmPanelMeter.SetPositionReference(numericPanelMeter);
		  alarmPanelMeter.AlarmIndicatorColorMode = RTPanelMeter.COLOR_BY_ALARM;
		  alarmPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ON_REF;

		  // Tag text meter. Its border shows alarm state, and the units meter uses it as its
		  // position reference here.
		  tagPanelMeter = new RTStringPanelMeter(coordinateSystem, processVariable, tagAttribute, RTStringPanelMeter.TAG);
		  tagPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ABOVE_LEFT;
		  tagPanelMeter.StringTemplate.TextBgMode = true;
		  tagPanelMeter.StringTemplate.TextFont = RTAutoIndicator.defaultTagFont;

		  tagPanelMeter.PanelMeterNudge = new Point2D(0,0);

		  tagPanelMeter.AlarmIndicatorColorMode = RTPanelMeter.COLOR_BY_BORDER;

		  // Units text meter placed on the tag meter. In the last vertical layout the reference is
		  // reversed and the tag sits on the units meter instead.
		  unitsPanelMeter = new RTStringPanelMeter(coordinateSystem, processVariable, unitsAttribute, RTStringPanelMeter.UNITS);
		  unitsPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ON_REF;
		  unitsPanelMeter.StringTemplate.TextBgMode = true;
		  unitsPanelMeter.SetPositionReference(tagPanelMeter);
		  unitsPanelMeter.StringTemplate.TextFont = RTAutoIndicator.defaultUnitsFont;
		  unitsPanelMeter.PanelMeterNudge = new Point2D(0,0);

		  unitsPanelMeter.AlarmIndicatorColorMode = RTPanelMeter.COLOR_BY_BORDER;
		}

		/// <summary>
		/// Sets the world bounds so that one axis spans minIndicatorValue to maxIndicatorValue and
		/// the other spans 0 to 1 across the bar's thickness. Every object is then rebound to
		/// coordinateSystem. For example, vertical with min 0 and max 100 gives bounds (0, 0) to
		/// (1, 100). The axis objects on the thin side are set to ENABLE_NOBUILD here; the layouts
		/// in BuildChart then disable them.
		/// </summary>
		internal void UpdateCoordinateSystems()
		{
		  if(barOrientation == VERTICAL)
		  {
			xAxis.ChartObjEnable = RTGraphObj.ENABLE_NOBUILD;
			xAxis2.ChartObjEnable = RTGraphObj.ENABLE_NOBUILD;
			xAxisLab.ChartObjEnable = RTGraphObj.ENABLE_NOBUILD;
			xGrid.ChartObjEnable = RTGraphObj.ENABLE_NOBUILD;
			xAxisTitle.ChartObjEnable = RTGraphObj.ENABLE_NOBUILD;
			// The units string becomes the title of the value axis, which is y when vertical and x
			// when horizontal.
			yAxisTitle.TextString = unitsString;
			coordinateSystem.SetCoordinateBounds(0, minIndicatorValue,1,maxIndicatorValue);
		  }
		  else
		  {
			yAxis.ChartObjEnable = RTGraphObj.ENABLE_NOBUILD;
			yAxis2.ChartObjEnable = RTGraphObj.ENABLE_NOBUILD;
			yAxisLab.ChartObjEnable = RTGraphObj.ENABLE_NOBUILD;
			yGrid.ChartObjEnable = RTGraphObj.ENABLE_NOBUILD;
			yAxisTitle.ChartObjEnable = RTGraphObj.ENABLE_NOBUILD;
			xAxisTitle.TextString = unitsString;
			coordinateSystem.SetCoordinateBounds(minIndicatorValue,0,maxIndicatorValue,1);
		  }
		  // Every object, the bar's gradient included, is pointed at the same scale so that all of
		  // them map through the bounds just set.
		  graphBackground.ChartObjScale = coordinateSystem;
		  plotBackground.ChartObjScale = coordinateSystem;
		  xAxis.ChartObjScale = coordinateSystem;
		  yAxis.ChartObjScale = coordinateSystem;
		  xAxis2.ChartObjScale = coordinateSystem;
		  yAxis2.ChartObjScale = coordinateSystem;
		  xAxisLab.ChartObjScale = coordinateSystem;
		  yAxisLab.ChartObjScale = coordinateSystem;
		  xAxisTitle.ChartObjScale = coordinateSystem;
		  yAxisTitle.ChartObjScale = coordinateSystem;
		  xGrid.ChartObjScale = coordinateSystem;
		  yGrid.ChartObjScale = coordinateSystem;
		  // Skipped when no bar exists yet. Otherwise it also carries the control's barEndBulb
		  // flag into the bar.
		  if(barPlot != null)
		  {
			barPlot.ChartObjScale = coordinateSystem;
			barPlot.BarEndBulb = barEndBulb;
			if(barPlot.ChartObjAttributes.Gradient != null)
				barPlot.ChartObjAttributes.Gradient.ChartObjScale = coordinateSystem;
		  }
		  // The panel meters are rebound as well, since they position themselves in the same
		  // coordinate system.
		  numericPanelMeter.ChartObjScale = coordinateSystem;
		  alarmPanelMeter.ChartObjScale = coordinateSystem;
		  tagPanelMeter.ChartObjScale = coordinateSystem;
		  unitsPanelMeter.ChartObjScale = coordinateSystem;

		}

		/// <summary>
		/// Creates a fresh bar for the given orientation and format in the given colour. A format
		/// above RT_MAX_GRAPH_FORMAT is lowered to it; for example, 7 becomes 3, which selects the
		/// last layout. A process variable is created first if there is none, because the bar is
		/// bound to it.
		/// </summary>
		public void InitBargraph(int orientation, int bargraphformat, Color colr)
		{
		  plotAttrib = new ChartAttribute(Color.Blue, 0.0, DashStyle.Solid, Color.Blue);
		  graphFormat = Math.Min(RT_MAX_GRAPH_FORMAT, bargraphformat);
		  barOrientation = orientation;
		  if(processVariable == null)
					InitRTProcessVar();
		  // The bar starts with value display and panel meter flags of 0. Panel meters are
		  // attached later, in BuildChart.
		  barPlot = new RTBarIndicator(coordinateSystem, processVariable, barWidth, 0.0, plotAttrib, HIDEVALUE, NOPANELMETER);

		  // barOrientation was assigned above, so SetDefaultPlotAttributes, which tests the field,
		  // sees the same orientation as the parameter.
		  SetDefaultPlotAttributes(orientation,graphFormat, barPlot, colr);
		  if(barPlot != null)
			barPlot.BarOrient = barOrientation;
		}

		/// <summary>
		/// Sets barWidthPixels to plotAreaViewportFraction times the display width (vertical) or
		/// height (horizontal). For example, 0.3 × a 344-pixel height gives 103.2 horizontally. A
		/// fraction of zero keeps the current value.
		/// </summary>
		void SetFormatSpecificParameters(int orientation, int format)
		{
		  if(plotAreaViewportFraction != 0)
		  {
			if(orientation == VERTICAL)
			  barWidthPixels = plotAreaViewportFraction * this.DisplayRectangle.Width;
			else
			  barWidthPixels = plotAreaViewportFraction * this.DisplayRectangle.Height;
		  }
		}

		/// <summary>
		/// Colours the bar and splits the value range into ten segments, each 70% as wide as its
		/// spacing. For example, a range of 0 to 100 gives a spacing of 10 and a width of 7. It
		/// reads the scale of coordinateSystem as it stands at the call, then recomputes
		/// barWidthPixels.
		/// </summary>
		void SetDefaultPlotAttributes(int orientation, int format, RTBarIndicator plot, Color colr)
		{
		  plot.ChartObjAttributes.PrimaryColor = colr;
		  plot.ChartObjAttributes.FillColor = colr;
		  if(barOrientation == VERTICAL)
			plot.SegmentSpacing = (coordinateSystem.ScaleMaxY - coordinateSystem.ScaleMinY) / 10.0;
		  else
			plot.SegmentSpacing = (coordinateSystem.ScaleMaxX - coordinateSystem.ScaleMinX) / 10.0;
		  plot.SegmentWidth = 0.7*plot.SegmentSpacing;
		  plot.SegmentValueRoundMode = RTPlot.ROUND_VALUE;
		  plot.SegmentCornerRadius = 0;
		  plot.IndicatorSubType = RTPlot.INDICATOR_BAR;
		  plot.IndicatorBackgroundEnable = true;
		  SetFormatSpecificParameters(orientation,format);
		}

		/// <summary>
		/// Returns, in pixels, the union of the bounding boxes of the labels' base axis and the
		/// labels themselves. These boxes reflect the last render, so callers run
		/// PreDrawGraphObjects first. The layouts use its Width as the left margin taken by the
		/// value axis.
		/// </summary>
		internal Rectangle2D GetAxisRect(AxisLabels lab)
		{
		  GraphicsPath axisGraphicsPath = lab.BaseAxis.BoundingBox;
		  GraphicsPath axisLabelsGraphicsPath = lab.BoundingBox;

		  RectangleF axisR = axisGraphicsPath.GetBounds();
		  RectangleF axisLabelR = axisLabelsGraphicsPath.GetBounds();
		  RectangleF rF = RectangleF.Union(axisR, axisLabelR);

		  Rectangle2D r2D = new Rectangle2D(rF);

		  return r2D;
		}

		/// <summary>
		/// Renders once so that panel meters and axis labels get real sizes before the frame is
		/// computed. buildFlag is held true during PreRender and cleared after; Draw sets it true
		/// again once BuildChart returns.
		/// </summary>
		void PreDrawGraphObjects()
		{
			buildFlag = true;
			this.PreRender();
			buildFlag = false;
		}

		/// <summary>
		/// Builds into this control itself.
		/// </summary>
		public override void BuildChart() 
		{ 
			BuildChart(this); 
		}

		// can override to handle different formats
		public override void FormatOptions(int format)
		{
		  graphFormat = format;
		  SetFormatSpecificParameters(barOrientation,format);
		}

		/// <summary>
		/// Rebuilds the chart object list of chartVu, then sets coordinateSystem.GraphBorderFrame
		/// for the chosen orientation and format. All margins are in pixels and are divided by the
		/// DisplayRectangle width or height to give frame fractions. In pixel terms, the frame's X
		/// and X2 edges hold the margin before and after the bar's extent, and Y and Y2 do the same
		/// vertically.
		/// </summary>
		public void BuildChart(ChartView chartVu)
		{
		  // lnw is the background line width and dev a 4-pixel spacing. Both are scaled by the
		  // bar's ResizeMultiplier before any margin is computed.
		  double lnw = graphBackground.ChartObjAttributes.LineWidth;
		  double dev = 4.0;

		  // The first build creates the bar in the current format, using the fill colour of
		  // plotAttrib.
		  if(barPlot == null)
			InitBargraph(barOrientation, graphFormat, plotAttrib.FillColor);

		  if(barPlot != null)
		  {
			dev *= barPlot.ResizeMultiplier;
			lnw *= barPlot.ResizeMultiplier;
		  }

		  // Both lists are cleared so that a rebuild re-adds each object and panel meter once, not
		  // once per build.
		  chartVu.ResetChartObjectList();
		  barPlot.ResetPanelMeterList();

		  // Bounds and scale bindings must be set before the axes auto-scale and are cloned below.
		  UpdateCoordinateSystems();

		  // The frame starts from a clone of graphBorder on each build; the layout below then
		  // edits only this frame.
		  coordinateSystem.GraphBorderFrame =  (Rectangle2D) graphBorder.Clone();

		  BuildBackground(chartVu);
		  chartVu.AddChartObject(plotBackground);

		  // Auto-scaling happens before the clone, so xAxis2 inherits the same range and ticks.
		  xAxis.LineColor = Color.Black;
		  xAxis.CalcAutoAxis();
		  chartVu.AddChartObject(xAxis);

		  xAxisLab.SetBaseAxis(xAxis);
		  chartVu.AddChartObject(xAxisLab);

		  chartVu.AddChartObject(xAxisTitle);

		  // The interior x axis crosses at the midpoint of the y range; for example, y from 0 to 1
		  // puts it at 0.5. Its major ticks are barWidthPixels long (30 gives 30 and 15 for minor
		  // ticks). It starts disabled, and because it is re-cloned on each build, settings made
		  // through XAxis2 do not survive a rebuild.
		  xAxis2 = (LinearAxis) xAxis.Clone();
		  xAxis2.AxisIntercept = yAxis.AxisMin + (yAxis.AxisMax - yAxis.AxisMin) / 2.0;
		  xAxis2.AxisTickDir = AxisLabels.DEFAULT;
		  xAxis2.AxisLineEnable = false;
		  xAxis2.LineColor = Color.White;
		  xAxis2.ChartObjEnable = RTGraphObj.DISABLE; // do not display, create interior axis for tags
		  xAxis2.AxisMajorTickLength = barWidthPixels;
		  xAxis2.AxisMinorTickLength = xAxis2.AxisMajorTickLength/2;
		  chartVu.AddChartObject(xAxis2);

		  // The y axis is auto-scaled before yAxis2 is cloned from it, for the same reason as the
		  // x axis.
		  yAxis.CalcAutoAxis();
		  yAxis.LineColor = Color.Black;
		  chartVu.AddChartObject(yAxis);

		  yAxisLab.SetBaseAxis(yAxis);
		  yAxisLab.SetAxisLabelsDecimalPos(0);
		  chartVu.AddChartObject(yAxisLab);

		  chartVu.AddChartObject(yAxisTitle);

		  // Mirror of xAxis2, crossing at the midpoint of the x range and spanning the bar
		  // thickness with its ticks.
		  yAxis2 = (LinearAxis) yAxis.Clone();
		  yAxis2.AxisIntercept = xAxis.AxisMin + (xAxis.AxisMax - xAxis.AxisMin) / 2.0;
		  yAxis2.AxisTickDir = AxisLabels.DEFAULT;
		  yAxis2.AxisLineEnable = false;
		  yAxis2.LineColor = Color.White;
		  yAxis2.ChartObjEnable = RTGraphObj.DISABLE;
		  yAxis2.AxisMajorTickLength = barWidthPixels;
		  yAxis2.AxisMinorTickLength = yAxis2.AxisMajorTickLength/2;
		  chartVu.AddChartObject(yAxis2);

		  // A new alarm indicator is made on every build and bound to the value axis and the current bar.
		  // It replaces the one made in the previous build.
		  alarmIndicator = new RTAlarmIndicator(barOrientation == VERTICAL ? yAxis : xAxis, barPlot);
		  chartVu.AddChartObject(alarmIndicator);

		  // Attaches all four panel meters to the bar, numeric first, after the list was cleared
		  // above.
		  barPlot.AddPanelMeter(numericPanelMeter);
		  barPlot.AddPanelMeter(alarmPanelMeter);
		  barPlot.AddPanelMeter(unitsPanelMeter);
		  barPlot.AddPanelMeter(tagPanelMeter);
		  chartVu.AddChartObject(barPlot);

		  // Clamped again because FormatOptions stores its argument unclamped.
		  graphFormat = Math.Min(RT_MAX_GRAPH_FORMAT, graphFormat);
		  // Recomputes barWidthPixels from the current display size before the layouts use it.
		  SetFormatSpecificParameters(barOrientation,graphFormat);

		  // Vertical layouts: X is the value axis width plus its title, X2 is X plus the bar
		  // thickness, Y is the top margin for the tag and labels, and Y2 is one minus the bottom
		  // margin.
		  if(barOrientation == VERTICAL)
		  {
			// Numeric and alarm meters are placed ABOVE, the units meter is off, and the bottom
			// margin is the larger of the bulb and the meter stack.
			if(graphFormat == DEFAULT)
			{
			  // no axis labels, no axis title
			  unitsPanelMeter.ChartObjEnable = RTGraphObj.DISABLE;
			  xAxis.ChartObjEnable = RTGraphObj.DISABLE;
			  xAxisLab.ChartObjEnable = RTGraphObj.DISABLE;
			  xAxisTitle.ChartObjEnable = RTGraphObj.DISABLE;
			  xGrid.ChartObjEnable = RTGraphObj.DISABLE;
			  if(interiorAxis == true)
				yAxis2.ChartObjEnable = RTGraphObj.ENABLE;


			  // panel meters on top, axis
			  numericPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ABOVE;
			  // The alarm meter rides on the numeric meter when that meter is enabled; otherwise
			  // it takes the numeric meter's place.
			  if(numericPanelMeter.ChartObjEnable == RTGraphObj.ENABLE)
				alarmPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ON_REF;
			  else
				alarmPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ABOVE;
			  alarmPanelMeter.SetPositionReference(numericPanelMeter);

			  // Must run before any PanelMeterRectangle or GetAxisRect is read below.
			  PreDrawGraphObjects();

			  // string panel meter is tag
			  tagPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ABOVE_LEFT;
			  // The negative nudge lifts the tag half the label font size, and the top margin
			  // subtracts the nudge to make room for it.
			  tagPanelMeter.PanelMeterNudge = new Point2D(0,-yAxisLab.TextFont.Size/2.0);

			  // bottom axis labels
			  Rectangle2D br = GetAxisRect(yAxisLab);
			  double ypos = 0;

			  //xposition of bottom axis labels
			  if(yAxisTitle.ChartObjEnable == RTGraphObj.ENABLE)
				ypos = br.Width + lnw + yAxisTitle.TextFont.Height * 1.5f;
			  else
				ypos = br.Width + lnw;
			  // xposition of bottom yaxis
			  coordinateSystem.GraphBorderFrame.X = (ypos / DisplayRectangle.Width);
			  coordinateSystem.GraphBorderFrame.SetX2((ypos + barWidthPixels) / DisplayRectangle.Width);

			  // need bottom of axis labels and tag, start top of plot area
			  // xpositionw
			  ypos = yAxisLab.TextFont.Size/2.0 + lnw + dev;
			  // yposition
			  if(ObjEnabled(tagPanelMeter))
				ypos += tagPanelMeter.PanelMeterRectangle.Height - tagPanelMeter.PanelMeterNudge.Y;
			  else
				ypos += dev;

			  coordinateSystem.GraphBorderFrame.Y = (ypos / DisplayRectangle.Height);

			  // need height of bargraph start bulb, or panelmeter height (whichever is height
			  // for bottom axis placement
			  ypos = dev + lnw;
			  // ypos1 is the margin for the bulb and ypos2 the margin for the stacked meters, each
			  // starting at dev plus lnw. For example, dev 4 and lnw 3 with two 20-pixel meters
			  // give ypos2 = 7 + 24 + 24 = 55, and a height of 344 then gives Y2 = 0.840.
			  double ypos1 = ypos, ypos2 = ypos;
			  if(barEndBulb == true)
				ypos1 += 3*dev + Math.Abs(barWidthPixels*(barPlot.barEndBulbScaleFactor - barPlot.BarEndBulbOffset));
			  if(ObjEnabled(numericPanelMeter))
				ypos2 += numericPanelMeter.PanelMeterRectangle.Height + dev;
			  if(ObjEnabled(alarmPanelMeter))
				ypos2 += alarmPanelMeter.PanelMeterRectangle.Height + dev;
			  ypos = Math.Max(ypos2, ypos1);

			  // need part of available space to place labels on bottom axis
			  ypos = Math.Max(ypos, dev + lnw + yAxisLab.TextFont.Size);
			  coordinateSystem.GraphBorderFrame.SetY2(1 -(ypos / DisplayRectangle.Height));
			}
			else if(graphFormat == FORMAT1)
			{
			  // no axis labels, no axis title
			  unitsPanelMeter.ChartObjEnable = RTGraphObj.DISABLE;
			  xAxis.ChartObjEnable = RTGraphObj.DISABLE;
			  xAxisLab.ChartObjEnable = RTGraphObj.DISABLE;
			  xAxisTitle.ChartObjEnable = RTGraphObj.DISABLE;
			  xGrid.ChartObjEnable = RTGraphObj.DISABLE;
			  if(interiorAxis == true)
				yAxis2.ChartObjEnable = RTGraphObj.ENABLE;

			  // panel meters on top, axis
			  numericPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_DOWN;
			  numericPanelMeter.PanelMeterNudge = new Point2D(-lnw*2,0);
			  if(numericPanelMeter.ChartObjEnable == RTGraphObj.ENABLE)
				alarmPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ON_REF;
			  else
				alarmPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_DOWN;

			  alarmPanelMeter.SetPositionReference(numericPanelMeter);


			  tagPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ABOVE_LEFT;
			  tagPanelMeter.PanelMeterNudge = new Point2D(0,-yAxisLab.TextFont.Size/2);

			  PreDrawGraphObjects();

			  // Set after the render so it can use both meter widths. For example, an alarm meter
			  // 80 wide and a numeric meter 50 wide give a nudge of −15, which takes effect at the
			  // next render.
			  alarmPanelMeter.PanelMeterNudge = new Point2D(-((alarmPanelMeter.PanelMeterRectangle.Width -
				numericPanelMeter.PanelMeterRectangle.Width)/2), 0);

			  // bottom axis labels
			  Rectangle2D br = GetAxisRect(yAxisLab);
			  double ypos = 0;

			  //xposition of bottom axis labels
			  if(yAxisTitle.ChartObjEnable == RTGraphObj.ENABLE)
				ypos = br.Width + lnw + yAxisTitle.TextFont.Height * 1.5f;
			  else
				ypos = br.Width + lnw;
			  // xposition of bottom yaxis
			  coordinateSystem.GraphBorderFrame.X = (ypos / DisplayRectangle.Width);
			  coordinateSystem.GraphBorderFrame.SetX2((ypos + barWidthPixels) / DisplayRectangle.Width);

			  // need bottom of axis labels and tag, start top of plot area
			  // xpositionw
			  ypos = yAxisLab.TextFont.Size/2.0 + lnw + dev;
			  // yposition
			  if(ObjEnabled(tagPanelMeter))
				ypos += tagPanelMeter.PanelMeterRectangle.Height - tagPanelMeter.PanelMeterNudge.Y;
			  else
				ypos += dev;

			  coordinateSystem.GraphBorderFrame.Y = (ypos / DisplayRectangle.Height);

			  // need height of bargraph start bulb, or panelmeter height (whichever is height
			  // for bottom axis placement
			  ypos = dev + lnw;
			  // This layout uses the bulb scale factor alone, without the offset the other layouts
			  // subtract.
			  if(barEndBulb == true)
				ypos += Math.Abs(barWidthPixels*barPlot.BarEndBulbScaleFactor);
			  ypos = Math.Max(ypos, dev + lnw + yAxisLab.TextFont.Size);
			  coordinateSystem.GraphBorderFrame.SetY2(1 -(ypos / DisplayRectangle.Height));
			}
			else if(graphFormat == FORMAT2)
			{
			  // no axis labels, no axis title
			  unitsPanelMeter.ChartObjEnable = RTGraphObj.DISABLE;
			  xAxis.ChartObjEnable = RTGraphObj.DISABLE;
			  xAxisLab.ChartObjEnable = RTGraphObj.DISABLE;
			  xAxisTitle.ChartObjEnable = RTGraphObj.DISABLE;
			  xGrid.ChartObjEnable = RTGraphObj.DISABLE;
			  if(interiorAxis == true)
				yAxis2.ChartObjEnable = RTGraphObj.ENABLE;

			  // panel meters on top, axis
			  numericPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ABOVE;
			  // The lift clears the bulb: for example, dev 4, a bar of 30 pixels and a factor
			  // difference of 1.5 give 8 + 45 = 53 pixels.
			  if(barPlot.BarEndBulb)
				  numericPanelMeter.PanelMeterNudge = new Point2D(0,2 * dev + barWidthPixels*(barPlot.BarEndBulbScaleFactor - barPlot.BarEndBulbOffset));
				else
				  numericPanelMeter.PanelMeterNudge = new Point2D(0,0);
			  if(numericPanelMeter.ChartObjEnable == RTGraphObj.ENABLE)
				alarmPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ON_REF;
			  else
			  {
				alarmPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ABOVE;
				if(barPlot.BarEndBulb)
					alarmPanelMeter.PanelMeterNudge = new Point2D(0,2 * dev + barWidthPixels*(barPlot.BarEndBulbScaleFactor - barPlot.BarEndBulbOffset));
				  else
					alarmPanelMeter.PanelMeterNudge = new Point2D(0,0);
			  }
			  alarmPanelMeter.SetPositionReference(numericPanelMeter);

			  // The units meter is placed above-left without a 3D frame. The tag stacks on it when
			  // units is enabled; otherwise it goes above-left itself.
			  unitsPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ABOVE_LEFT;
			  unitsPanelMeter.Frame3DEnable = false;
			  if(unitsPanelMeter.ChartObjEnable == RTGraphObj.ENABLE)
				tagPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ON_REF_ABOVE;
			  else
				tagPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ABOVE_LEFT;
			  tagPanelMeter.SetPositionReference(unitsPanelMeter);
			  tagPanelMeter.PanelMeterNudge = new Point2D(0,-yAxisLab.TextFont.Size/2);

			  PreDrawGraphObjects();

			  // bottom axis labels
			  Rectangle2D br = GetAxisRect(yAxisLab);
			  double ypos = 0;

			  //xposition of bottom axis labels
			  if(yAxisTitle.ChartObjEnable == RTGraphObj.ENABLE)
				ypos = br.Width + lnw + yAxisTitle.TextFont.Height * 1.5f;
			  else
				ypos = br.Width + lnw;
			  // xposition of bottom yaxis
			  coordinateSystem.GraphBorderFrame.X = (ypos / DisplayRectangle.Width);
			  coordinateSystem.GraphBorderFrame.SetX2((ypos + barWidthPixels) / DisplayRectangle.Width);

			  // need bottom of axis labels and tag, start top of plot area
			  // xpositionw
			  ypos = yAxisLab.TextFont.Size/2.0 + lnw + dev;
			  // yposition
			  if(ObjEnabled(tagPanelMeter))
				ypos += tagPanelMeter.PanelMeterRectangle.Height - tagPanelMeter.PanelMeterNudge.Y;
			  else
				ypos += dev;

			  coordinateSystem.GraphBorderFrame.Y = (ypos / DisplayRectangle.Height);

			  // need height of bargraph start bulb, or panelmeter height (whichever is height
			  // for bottom axis placement
			  ypos = dev + lnw;
			  // Bulb and both meter heights are summed here.
			  if(barPlot.BarEndBulb == true)
				ypos += 3*dev + Math.Abs(barWidthPixels*(barPlot.barEndBulbScaleFactor - barPlot.BarEndBulbOffset));
			  if(ObjEnabled(numericPanelMeter))
				ypos += numericPanelMeter.PanelMeterRectangle.Height + dev;
			  if(ObjEnabled(alarmPanelMeter))
				ypos += alarmPanelMeter.PanelMeterRectangle.Height + dev;
			  ypos = Math.Max(ypos, dev + lnw + yAxisLab.TextFont.Size);
			  coordinateSystem.GraphBorderFrame.SetY2(1 -(ypos / DisplayRectangle.Height));
			}
			else
			{
			  // The last vertical layout keeps the units meter enabled or not as set by the user,
			  // and disables the y axis title.
			  xAxis.ChartObjEnable = RTGraphObj.DISABLE;
			  xAxisLab.ChartObjEnable = RTGraphObj.DISABLE;
			  xAxisTitle.ChartObjEnable = RTGraphObj.DISABLE;
			  yAxisTitle.ChartObjEnable = RTGraphObj.DISABLE;
			  xGrid.ChartObjEnable = RTGraphObj.DISABLE;
			  if(interiorAxis == true)
				yAxis2.ChartObjEnable = RTGraphObj.ENABLE;

			  // panel meters on top, axis
			  numericPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ABOVE;

			  if(numericPanelMeter.ChartObjEnable == RTGraphObj.ENABLE)
				alarmPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ON_REF;
			  else
				alarmPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ABOVE;
			  alarmPanelMeter.SetPositionReference(numericPanelMeter);


			  unitsPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ABOVE_LEFT;
			  unitsPanelMeter.PanelMeterNudge = new Point2D(0,-yAxisLab.TextFont.Size/2);
			  unitsPanelMeter.Frame3DEnable = false;

			  // With units on, the tag stacks on the units meter; otherwise the tag is placed
			  // alone, lifted like the units meter.
			  if(unitsPanelMeter.ChartObjEnable == RTGraphObj.ENABLE)
			  {
				tagPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ON_REF_ABOVE;
				tagPanelMeter.SetPositionReference(unitsPanelMeter);

			  }
			  else
			  {
				tagPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ABOVE_LEFT;
				tagPanelMeter.PanelMeterNudge = new Point2D(0,-yAxisLab.TextFont.Size/2);
			  }

			  PreDrawGraphObjects();

			  // bottom axis labels
			  Rectangle2D br = GetAxisRect(yAxisLab);
			  double ypos = 0;



			  //xposition of bottom axis labels
			  if(yAxisTitle.ChartObjEnable == RTGraphObj.ENABLE)
				ypos = br.Width + lnw + yAxisTitle.TextFont.Height * 1.5f;
			  else
				ypos = br.Width + lnw;
			  // xposition of bottom yaxis
			  coordinateSystem.GraphBorderFrame.X = (ypos / DisplayRectangle.Width);
			  coordinateSystem.GraphBorderFrame.SetX2((ypos + barWidthPixels) / DisplayRectangle.Width);

			  // need bottom of axis labels and tag, start top of plot area (including the string pm)
			  // xpositionw
			  ypos = dev + lnw + yAxisLab.TextFont.Size/2;
			  // yposition
			  if(ObjEnabled(tagPanelMeter))
				ypos += tagPanelMeter.PanelMeterRectangle.Height - tagPanelMeter.PanelMeterNudge.Y + dev/2;
			  if(ObjEnabled(unitsPanelMeter))
				ypos += unitsPanelMeter.PanelMeterRectangle.Height - unitsPanelMeter.PanelMeterNudge.Y + dev;
			  if(!ObjEnabled(tagPanelMeter) && !ObjEnabled(unitsPanelMeter))
				ypos += dev;

			  coordinateSystem.GraphBorderFrame.Y = (ypos / DisplayRectangle.Height);

			  // need height of bargraph start bulb, or panelmeter heights (whichever is height)
			  // for bottom axis placement
			  ypos = dev + lnw;
			  // With a bulb, only the bulb reserves bottom space; without one, the meter heights
			  // do.
			  if(barPlot.BarEndBulb == true)
				ypos += 3*dev + Math.Abs(barWidthPixels*(barPlot.barEndBulbScaleFactor - barPlot.BarEndBulbOffset));
			  else
			  {
				if(ObjEnabled(numericPanelMeter))
				  ypos += numericPanelMeter.PanelMeterRectangle.Height + dev;
				if(ObjEnabled(alarmPanelMeter))
				  ypos += alarmPanelMeter.PanelMeterRectangle.Height + dev;
			  }
			  ypos = Math.Max(ypos, dev + lnw + yAxisLab.TextFont.Size);
			  coordinateSystem.GraphBorderFrame.SetY2(1 -(ypos / DisplayRectangle.Height));

			}
		  }
		  else // horizontal
		  {
			// Horizontal layouts: X is the left margin (tag or numeric meter, bulb), X2 is one
			// minus the right margin (meters), and Y2 is Y plus the bar thickness.
			if(graphFormat == DEFAULT)
			{
			  // no axis labels, no axis title
			  unitsPanelMeter.ChartObjEnable = RTGraphObj.DISABLE;
			  yAxis.ChartObjEnable = RTGraphObj.DISABLE;
			  yAxisLab.ChartObjEnable = RTGraphObj.DISABLE;
			  yAxisTitle.ChartObjEnable = RTGraphObj.DISABLE;
			  yGrid.ChartObjEnable = RTGraphObj.DISABLE;
			  if(interiorAxis == true)
				xAxis2.ChartObjEnable = RTGraphObj.ENABLE;

			  GetAxisRect(xAxisLab);

			  // panel meters on right, axis   (vertical is width, ways to go)
			  numericPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ABOVE_LEFT;
			  if(numericPanelMeter.ChartObjEnable == RTGraphObj.ENABLE)
				alarmPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ON_REF_RIGHT;
			  else
				alarmPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ABOVE_LEFT;
			  alarmPanelMeter.SetPositionReference(numericPanelMeter);

			  tagPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ABOVE;
			  PreDrawGraphObjects();

			  // The tag is pulled left past the bulb, by dev plus the bulb size, after the render
			  // that sized it.
			  if(barEndBulb == true)
				  tagPanelMeter.PanelMeterNudge = new Point2D(-(dev+barWidthPixels*(barPlot.BarEndBulbScaleFactor - barPlot.BarEndBulbOffset)),0);
			  else
				tagPanelMeter.PanelMeterNudge = new Point2D(0,0);

			  // need width of inside tags, put in back of right-hand axis labels, start top of plot area
			  // xposition
			  double xpos = dev + lnw;
			  // For example, dev 4, lnw 3 and a tag 40 pixels wide give 51, above the floor of 7 +
			  // 2 × 8.25 = 23.5, so X = 51 / 404 = 0.126.
			  if(ObjEnabled(tagPanelMeter))
				xpos += tagPanelMeter.PanelMeterRectangle.Width + dev;
			  if(barEndBulb == true)
				xpos += lnw + Math.Abs(barWidthPixels*(barPlot.BarEndBulbScaleFactor - barPlot.BarEndBulbOffset));
			  // The floor uses the y label font even though the y axis is disabled in this layout.
			  xpos = Math.Max(xpos, dev + lnw + 2.0f*yAxisLab.TextFont.Size);
			  coordinateSystem.GraphBorderFrame.X = xpos / DisplayRectangle.Width;
			  // need width of panelmeters, put in back of axis labels, end of bottom of plot area
			  // xposition
			  xpos = dev + lnw;

			  // Right margin: the widths of both meters plus spacing.
			  if(ObjEnabled(numericPanelMeter))
				xpos += numericPanelMeter.PanelMeterRectangle.Width + dev;
			  if(ObjEnabled(alarmPanelMeter))
				xpos += alarmPanelMeter.PanelMeterRectangle.Width + dev;
			  xpos = Math.Max(xpos, dev + lnw + 2.0f*yAxisLab.TextFont.Size);
			  coordinateSystem.GraphBorderFrame.SetX2(1 - (xpos / DisplayRectangle.Width));

			  // yposition
			  double ypos = dev + lnw + 2.0f*alarmIndicator.ChartObjAttributes.SymbolSize;
			  coordinateSystem.GraphBorderFrame.Y = ypos / DisplayRectangle.Height;
			  coordinateSystem.GraphBorderFrame.SetY2((ypos+barWidthPixels) / DisplayRectangle.Height);
			}
			else if(graphFormat == FORMAT1)
			{
			  // no axis labels, no axis title
			  unitsPanelMeter.ChartObjEnable = RTGraphObj.DISABLE;
			  yAxis.ChartObjEnable = RTGraphObj.DISABLE;
			  yAxisLab.ChartObjEnable = RTGraphObj.DISABLE;
			  yAxisTitle.ChartObjEnable = RTGraphObj.DISABLE;
			  yGrid.ChartObjEnable = RTGraphObj.DISABLE;
			  if(interiorAxis == true)
				xAxis2.ChartObjEnable = RTGraphObj.ENABLE;

			  GetAxisRect(xAxisLab);

			  // panel meters on right, axis   (vertical is width, ways to go)
			  numericPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ABOVE;
			  alarmPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ABOVE_LEFT;

			  tagPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_TOP;
			  tagPanelMeter.PanelMeterNudge = new Point2D(0, dev);
			  PreDrawGraphObjects();


			  // The numeric meter is shifted left past the bulb, after the render that sized it.
			  if(barEndBulb == true)
				  numericPanelMeter.PanelMeterNudge = new Point2D(-(dev+barWidthPixels*(barPlot.BarEndBulbScaleFactor - barPlot.BarEndBulbOffset)),0);
			  else
				numericPanelMeter.PanelMeterNudge = new Point2D(0,0);

			  // need width of inside tags, put in back of right-hand axis labels, start top of plot area
			  // xposition
			  double xpos = dev + lnw;
			  if(ObjEnabled(numericPanelMeter))
				xpos += numericPanelMeter.PanelMeterRectangle.Width + 2*dev;
			  if(barEndBulb == true)
				xpos += dev + Math.Abs(barWidthPixels*(barPlot.BarEndBulbScaleFactor - barPlot.BarEndBulbOffset));
			  xpos = Math.Max(xpos, dev + lnw + 2.0f*yAxisLab.TextFont.Size);
			  coordinateSystem.GraphBorderFrame.X = xpos / DisplayRectangle.Width;
			  // need width of panelmeters, put in back of axis labels, end of bottom of plot area
			  // xposition
			  xpos = dev + lnw;

			  if(ObjEnabled(alarmPanelMeter))
				xpos += alarmPanelMeter.PanelMeterRectangle.Width + 2*dev;
			  xpos = Math.Max(xpos, dev + lnw + 2.0f*yAxisLab.TextFont.Size);
			  coordinateSystem.GraphBorderFrame.SetX2(1 - (xpos / DisplayRectangle.Width));

			  // yposition
			  double ypos = alarmIndicator.ChartObjAttributes.SymbolSize + lnw + dev;
			  if(ObjEnabled(tagPanelMeter))
				ypos += tagPanelMeter.PanelMeterRectangle.Height + tagPanelMeter.PanelMeterNudge.Y + dev;
			  coordinateSystem.GraphBorderFrame.Y = ypos / DisplayRectangle.Height;
			  coordinateSystem.GraphBorderFrame.SetY2((barWidthPixels + ypos) / DisplayRectangle.Height);
			}
			else if(graphFormat == FORMAT2)
			{
			  // no axis labels, no axis title
			  unitsPanelMeter.ChartObjEnable = RTGraphObj.DISABLE;
			  yAxis.ChartObjEnable = RTGraphObj.DISABLE;
			  yAxisLab.ChartObjEnable = RTGraphObj.DISABLE;
			  yAxisTitle.ChartObjEnable = RTGraphObj.DISABLE;
			  yGrid.ChartObjEnable = RTGraphObj.DISABLE;
			  if(interiorAxis == true)
				xAxis2.ChartObjEnable = RTGraphObj.ENABLE;

			  GetAxisRect(xAxisLab);

			  // panel meters on right, axis   (vertical is width, ways to go)
			  numericPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_RIGHT2;
			  alarmPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ABOVE_LEFT;

			  tagPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_TOP;
			  tagPanelMeter.PanelMeterNudge = new Point2D(0, dev);
			  PreDrawGraphObjects();


			  // need width of inside tags, put in back of right-hand axis labels, start top of plot area
			  // xposition
			  double xpos = 2*dev + lnw;

			  if(barPlot.BarEndBulb)
				xpos += dev + Math.Abs(barWidthPixels*(barPlot.barEndBulbScaleFactor - barPlot.BarEndBulbOffset));
			  xpos = Math.Max(xpos, dev + lnw + 2.0f*yAxisLab.TextFont.Size);
			  coordinateSystem.GraphBorderFrame.X = xpos / DisplayRectangle.Width;
			  // need width of panelmeters, put in back of axis labels, end of bottom of plot area
			  // xposition
			  xpos = dev + lnw;

			  if(ObjEnabled(alarmPanelMeter))
				xpos += alarmPanelMeter.PanelMeterRectangle.Width + dev;
			  xpos = Math.Max(xpos, dev + lnw + 2.0f*yAxisLab.TextFont.Size);
			  coordinateSystem.GraphBorderFrame.SetX2(1 - (xpos / DisplayRectangle.Width));

			  // yposition
			  double ypos = alarmIndicator.ChartObjAttributes.SymbolSize + lnw + dev;
			  if(ObjEnabled(tagPanelMeter))
				ypos += tagPanelMeter.PanelMeterRectangle.Height + tagPanelMeter.PanelMeterNudge.Y + dev;
			  coordinateSystem.GraphBorderFrame.Y = ypos / DisplayRectangle.Height;
			  coordinateSystem.GraphBorderFrame.SetY2((barWidthPixels + ypos) / DisplayRectangle.Height);
			}
			else
			{
			  // no axis labels, no axis title
			  unitsPanelMeter.ChartObjEnable = RTGraphObj.DISABLE;
			  yAxis.ChartObjEnable = RTGraphObj.DISABLE;
			  yAxisLab.ChartObjEnable = RTGraphObj.DISABLE;
			  yAxisTitle.ChartObjEnable = RTGraphObj.DISABLE;
			  yGrid.ChartObjEnable = RTGraphObj.DISABLE;
			  if(interiorAxis == true)
				xAxis2.ChartObjEnable = RTGraphObj.ENABLE;

			  GetAxisRect(xAxisLab);

			  // panel meters on right, axis   (vertical is width, ways to go)
			  numericPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ABOVE;
			  alarmPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_ABOVE_LEFT;

			  tagPanelMeter.PanelMeterPosition = RTPanelMeter.PANEL_METER_TOP;
			  tagPanelMeter.PanelMeterNudge = new Point2D(0, dev);
			  PreDrawGraphObjects();


			  // need width of inside tags, put in back of right-hand axis labels, start top of plot area
			  // xposition
			  double xpos = dev + lnw;
			  if(ObjEnabled(numericPanelMeter))
				xpos += numericPanelMeter.PanelMeterRectangle.Width + dev;
			  if(barPlot.BarEndBulb == true)
				xpos = Math.Max(xpos, 3*dev + lnw + Math.Abs(barWidthPixels*(barPlot.barEndBulbScaleFactor - barPlot.BarEndBulbOffset)));
			  xpos = Math.Max(xpos, dev + lnw + 2.0f*yAxisLab.TextFont.Size);
			  coordinateSystem.GraphBorderFrame.X = xpos / DisplayRectangle.Width;
			  // need width of panelmeters, put in back of axis labels, end of bottom of plot area
			  // xposition
			  xpos = dev + lnw;

			  if(ObjEnabled(alarmPanelMeter))
				xpos += alarmPanelMeter.PanelMeterRectangle.Width + dev;
			  xpos = Math.Max(xpos, dev + lnw + 2.0f*yAxisLab.TextFont.Size);
			  coordinateSystem.GraphBorderFrame.SetX2(1 - (xpos / DisplayRectangle.Width));

			  // yposition
			  double ypos = alarmIndicator.ChartObjAttributes.SymbolSize + lnw + dev;
			  if(ObjEnabled(tagPanelMeter))
				ypos += tagPanelMeter.PanelMeterRectangle.Height + tagPanelMeter.PanelMeterNudge.Y + dev;
			  coordinateSystem.GraphBorderFrame.Y = ypos / DisplayRectangle.Height;
			  coordinateSystem.GraphBorderFrame.SetY2((barWidthPixels + ypos) / DisplayRectangle.Height);
			}
		  }
		}

		/// <summary>
		/// A resize clears buildFlag, so the layout is recomputed for the new DisplayRectangle.
		/// Setters that clear buildFlag also force a rebuild here. Once built, later draws skip
		/// BuildChart until the flag is cleared again.
		/// </summary>
		public override void Draw(Graphics g)
		{
			if(ObjectResized(DisplayRectangle.Width, DisplayRectangle.Height))
			{
				buildFlag = false;
			}

			if(!buildFlag)
			{ // determines axis and gutter based on vp size,titleframesize,controlframesizeand data
				BuildChart(this);
			}
		 
			buildFlag = true;

			base.Draw(g); // draw
		}

		/// <summary>
		/// Forwards the value and redraw flag to the base UpdateIndicator, which feeds the process
		/// variable shared by the bar and the panel meters.
		/// </summary>
		public void UpdateBarIndicator(double value, bool updatedraw)
		{
			UpdateIndicator(value, updatedraw);
		}

		//-----------------------------------------------------------
		// axis and grid properties
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Axis XAxis { get { return xAxis; } } 
		/// <summary>
		/// Returns the clone made by the last BuildChart; the next build replaces it.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Axis XAxis2 { get { return xAxis2; } } 
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Axis YAxis { get { return yAxis; } } 
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Axis YAxis2 { get { return yAxis2; } } 
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AxisLabels XAxisLab { get { return xAxisLab; } } 
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AxisLabels YAxisLab { get { return yAxisLab; } } 
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AxisTitle XAxisTitle { get { return xAxisTitle; } }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AxisTitle YAxisTitle { get { return yAxisTitle; } } 
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Grid XGrid { get { return xGrid; } }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Grid YGrid { get { return yGrid; } }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public NumericLabel BarDataValue { get { return barDataValue; } }
		/// <summary>
		/// Stored only; buildFlag is not cleared. The bar's own BarOrient is set in InitBargraph,
		/// and the layouts read this value at the next build.
		/// </summary>
		public int BarOrientation 
		{ 
		  get {return barOrientation;}
		  set {barOrientation = value;}
		}

		/// <summary>
		/// These bar properties read or write barPlot directly, so they need InitBargraph or a
		/// first build to have run.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ChartAttribute BarAttributes { get { return barPlot.ChartObjAttributes;} 
		  // Copies the given attributes into the bar's existing attribute object instead of
		  // replacing it.
		  set {barPlot.ChartObjAttributes.Copy(value);}}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color BarFillColor { get { return barPlot.ChartObjAttributes.GetFillColor();} 
		  set {barPlot.ChartObjAttributes.SetFillColor(value);}}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double BarLineWidth { get { return barPlot.ChartObjAttributes.GetLineWidth();} 
		set {barPlot.ChartObjAttributes.SetLineWidth(value);}}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double BarWidth { get { return barWidth;}
		set {barWidth = value; barPlot.BarWidth = barWidth;}}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RTBarIndicator BarPlot { get{return barPlot;}}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RTAlarmIndicator AlarmIndicator { get{return alarmIndicator;} }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double DefaultBarWidthFraction { get{return defaultBarWidthFraction;}
		set{defaultBarWidthFraction = value; buildFlag = false;}}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double PlotAreaViewportFraction { get{return plotAreaViewportFraction;}
		set{plotAreaViewportFraction = value; buildFlag = false;} }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool InteriorAxis { get{return interiorAxis;}
		set{interiorAxis = value; buildFlag = false;} }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double BarWidthPixels { get{return barWidthPixels;}
		set{barWidthPixels = value; buildFlag = false;} }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool BarEndBulb { get{return barEndBulb;}
		set{barEndBulb = value;  buildFlag = false;} }
	}
}
