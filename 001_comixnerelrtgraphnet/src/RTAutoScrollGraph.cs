using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{
    /// <summary>
    /// RTAutoScrollGraph is a 2D XY plotting component that automatically scrolls, rescales, and updates its plot elements based on the new data posted to it.  
    /// </summary>
    public class RTAutoScrollGraph : RTAutoIndicator
    {
        #region ComponentDesignerGenerated

        internal static String defaultChartFontString = "Microsoft Sans Serif";
        internal static Font defaultSubHeadFont = new Font(defaultChartFontString, (float)10.0, FontStyle.Bold);
        internal static Font defaultFooterFont = new Font(defaultChartFontString, (float)10.0, FontStyle.Bold);
        internal static Font defaultToolTipFont = new Font(defaultChartFontString, (float)10.0, FontStyle.Regular);
        internal static Font defaultLegendFont = new Font(defaultChartFontString, (float)10.0, FontStyle.Regular);

        /// <summary>
        /// Default constructor for the RTAutoScrollGraph class.
        /// </summary>
        public RTAutoScrollGraph()
        {
            InitializeComponent();

            // Default window: x runs from 0 to initialTimeSpanSeconds in milliseconds (100 × 1000
            // = 100,000 with the SECOND base), and y from 0 to 10.
            double axisoffset = 0.0;
            double timespan = 10.0;

            // The elapsed-time coordinate system must exist first. The bounds built below are
            // copied into it, and InitDefaults then binds every chart element to it.
            InitCoordinateSystem(CoordinateScaleType.ELAPSEDTIME);
            timeBaseMultiplier = CalcTimeBaseMutliplier(graphTimeBase);
            CartesianCoordinates newcoord = new CartesianCoordinates(0.0, axisoffset, initialTimeSpanSeconds * timeBaseMultiplier, timespan);
            // A clone is assigned so the new coordinates hold their own frame object rather than
            // graphBorder itself.
            if(graphBorder != null)
                newcoord.GraphBorderFrame = (Rectangle2D)graphBorder.Clone();
            this.coordinateSystem.Copy((PhysicalCoordinates)newcoord);

            InitDefaults();

        }

        /// <summary>
        /// Converts a time base constant into the number of milliseconds it represents.
        /// </summary>
        private double CalcTimeBaseMutliplier(int timebase)
        {
            // Returns milliseconds per unit of the time base, because the coordinate systems hold
            // time in milliseconds. MINUTE gives 60 × 1000 = 60,000, and every day constant gives
            // 24 × 3,600,000 = 86,400,000. An unknown constant is treated as SECOND.
            double multiplier = 1000.0;
            switch (timebase)
            {
                case ChartObj.MILLISECOND:
                    multiplier = 1.0;
                    break;
                case ChartObj.SECOND:
                    multiplier = 1000.0;
                    break;
                case ChartObj.MINUTE:
                    multiplier = 60000.0;
                    break;
                case ChartObj.HOUR:
                    multiplier = 3600000.0;
                    break;
                case ChartObj.DAY_OF_MONTH:
                case ChartObj.DAY_OF_YEAR:
                case ChartObj.DAY_OF_WEEK:
                    multiplier = 86400000.0;
                    break;
                default:
                    multiplier = 1000.0;
                    break;
            }
            return multiplier;
        }

        /// <summary>
        /// Format options are not used by this graph.
        /// </summary>
        public override void FormatOptions(int format)
        {
        }

        /// <summary>
        /// Default RTAutoScrollGraph constructor - After it is created, InitRTScrollGraph must be called to initialize the class and provide the needed parameters.
        /// </summary>
        public void InitRTAutoScrollGraph(double minx, double miny, double maxx, double maxy)
        {
            // A millisecond base means the x bounds are used as given, and scale type 0 gives
            // plain linear coordinates.
            graphTimeBase = ChartObj.MILLISECOND;
            timeBaseMultiplier = CalcTimeBaseMutliplier(graphTimeBase);
            InitCoordinateSystem(CoordinateScaleType.CARTESIAN);
            this.coordinateSystem.SetCoordinateBounds(minx * timeBaseMultiplier, miny, maxx * timeBaseMultiplier, maxy);

            InitDefaults();
        }
        /// <summary>
        /// Default RTAutoScrollGraph constructor - After it is created, InitRTScrollGraph must be called to initialize the class and provide the needed parameters.
        /// </summary>
        public void InitRTAutoScrollGraph(TimeSpan minx, double miny, TimeSpan maxx, double maxy)
        {
            graphTimeBase = ChartObj.MILLISECOND;
            timeBaseMultiplier = CalcTimeBaseMutliplier(graphTimeBase);

            // Elapsed-time coordinates, with the bounds taken from TotalMilliseconds.
            InitCoordinateSystem(CoordinateScaleType.ELAPSEDTIME);
            this.coordinateSystem.SetCoordinateBounds(minx.TotalMilliseconds, miny, maxx.TotalMilliseconds, maxy);

            InitDefaults();
        }
        /// <summary>
        /// Same as RTAutoScrollGraph(double minx, double miny, double maxx, double maxy), except for scaletype which selects the coordinate system.
        /// </summary>
        public void InitRTAutoScrollGraph(double minx, double miny, double maxx, double maxy, int scaletype)
        {
            graphTimeBase = ChartObj.MILLISECOND;
            timeBaseMultiplier = CalcTimeBaseMutliplier(graphTimeBase);
            InitCoordinateSystem(scaletype);
            this.coordinateSystem.SetCoordinateBounds(minx * timeBaseMultiplier, miny, maxx * timeBaseMultiplier, maxy);

            InitDefaults();
        }
        /// <summary>
        /// Default RTAutoScrollGraph constructor - After it is created, InitRTScrollGraph must be called to initialize the class and provide the needed parameters.
        /// </summary>
        public void InitRTAutoScrollGraph(DateTime minx, double miny, DateTime maxx, double maxy)
        {
            ChartCalendar t1 = new ChartCalendar(minx);
            ChartCalendar t2 = new ChartCalendar(maxx);

            // This must come before the cast below, because only scale type 2 creates
            // TimeCoordinates.
            InitCoordinateSystem(CoordinateScaleType.TIME);
            graphTimeBase = ChartObj.MILLISECOND;
            timeBaseMultiplier = CalcTimeBaseMutliplier(graphTimeBase);
            ((TimeCoordinates)this.coordinateSystem).SetTimeCoordinateBounds(t1, miny, t2, maxy);

            InitDefaults();
        }
        /// <summary>
        /// Same as RTAutoScrollGraph(double minx, double miny, double maxx, double maxy), except that minx and maxx are of type ChartCalendar.
        /// </summary>
        public void InitRTAutoScrollGraph(ChartCalendar minx, double miny, ChartCalendar maxx, double maxy)
        {
            // This must come before the cast below, because only scale type 2 creates
            // TimeCoordinates.
            InitCoordinateSystem(CoordinateScaleType.TIME);
            graphTimeBase = ChartObj.MILLISECOND;
            timeBaseMultiplier = CalcTimeBaseMutliplier(graphTimeBase);
            ((TimeCoordinates)this.coordinateSystem).SetTimeCoordinateBounds(minx, miny, maxx, maxy);

            InitDefaults();
        }
        /// <summary>
        /// RTAutoScrollGraph constructor where the data domain, minimum/maximum bounds, are specified in the constructor.
        /// </summary>
        public RTAutoScrollGraph(double minx, double miny, double maxx, double maxy)
        {
            InitializeComponent();
            InitRTAutoScrollGraph(minx, miny, maxx, maxy, CoordinateScaleType.CARTESIAN);
        }
        /// <summary>
        /// Same as RTAutoScrollGraph(double minx, double miny, double maxx, double maxy), except for the minx and maxx arguments are of type TimeSpan 
        /// </summary>
        public RTAutoScrollGraph(TimeSpan minx, double miny, TimeSpan maxx, double maxy)
        {
            InitializeComponent();
            InitRTAutoScrollGraph(minx, miny, maxx, maxy);
        }
        /// <summary>
        /// Same as RTAutoScrollGraph(double minx, double miny, double maxx, double maxy), except for the minx and maxx arguments are of type DateTime
        /// </summary>
        public RTAutoScrollGraph(DateTime minx, double miny, DateTime maxx, double maxy)
        {
            InitializeComponent();
            InitRTAutoScrollGraph(minx, miny, maxx, maxy);
        }
        /// <summary>
        /// Same as RTAutoScrollGraph(double minx, double miny, double maxx, double maxy), except for the minx and maxx arguments are of type ChartCalendar
        /// </summary>
        public RTAutoScrollGraph(ChartCalendar minx, double miny, ChartCalendar maxx, double maxy)
        {
            InitializeComponent();
            InitRTAutoScrollGraph(minx, miny, maxx, maxy);
        }

        /// <summary>
        /// Same as RTAutoScrollGraph(double minx, double miny, double maxx, double maxy, int scaletype), but can be used to set the initial graph limits.
        /// </summary>
        public void SetInitialScale(double minx, double miny, double maxx, double maxy, int scaletype)
        {
            // Unlike the Init overloads, this does not call InitDefaults. Existing elements keep
            // their settings and label types, and the next BuildChart rebinds them to the new
            // coordinates. Bounds are scaled by 1.0 because the base is set to MILLISECOND.
            graphTimeBase = ChartObj.MILLISECOND;
            timeBaseMultiplier = CalcTimeBaseMutliplier(graphTimeBase);
            InitCoordinateSystem(scaletype);
            this.coordinateSystem.SetCoordinateBounds(minx * timeBaseMultiplier, miny, maxx * timeBaseMultiplier, maxy);
        }

        /// <summary>
        /// Initializes that properties of the graph elements, such as graph borders, axis labels, axis titles, etc.
        /// </summary>
        private void InitDefaults()
        {
            // InitCoordinateSystem sets initFlag, so each Init overload recreates the backgrounds,
            // axes, labels, titles, grids, tooltip and legend. Settings made on the previous
            // objects are lost.
            if (initFlag)
            {
                graphBackground = new Background(this.coordinateSystem, ChartObj.GRAPH_BACKGROUND, Color.White);
                // BuildChart reads this 3.0 border width back and uses it as the spacing unit
                // between layout elements.
                graphBackground.ChartObjAttributes = new ChartAttribute(Color.LightBlue, 3.0, System.Drawing.Drawing2D.DashStyle.Solid, Color.LightBlue);
                faceplateBackground = true;

                plotBackground = new Background(this.coordinateSystem, ChartObj.PLOT_BACKGROUND, Color.White);

                xAxis = this.coordinateSystem.GetCompatibleAxis(Axis.X_AXIS);
                xAxis.ChartObjScale = this.coordinateSystem;
                xAxis2 = this.coordinateSystem.GetCompatibleAxis(Axis.X_AXIS);
                xAxis2.ChartObjScale = this.coordinateSystem;

                yAxis = this.coordinateSystem.GetCompatibleAxis(Axis.Y_AXIS);
                yAxis.ChartObjScale = this.coordinateSystem;
                yAxis2 = this.coordinateSystem.GetCompatibleAxis(Axis.Y_AXIS);
                yAxis2.ChartObjScale = this.coordinateSystem;


                xAxisLab = xAxis.GetCompatibleAxisLabels();
                // decide if the xaxis labels should be elapsed time
                if (xScaleType == CoordinateScaleType.ELAPSEDTIME)
                {
                    // Elapsed-time labels replace the compatible labels only for scale type 1. The
                    // assignment above still runs, so types 0 and 2 keep the labels that match
                    // their axis.
                    xAxisLab = new ElapsedTimeAxisLabels(this.xAxis);
                }
                xAxisLab.SetTextFont(defaultAxisLabelsFont);
                xAxisLab.ChartObjScale = this.coordinateSystem;
                xAxisLab2 = xAxis2.GetCompatibleAxisLabels();
                // decide if the xaxis labels should be elapsed time
                if (xScaleType == CoordinateScaleType.ELAPSEDTIME)
                {
                    xAxisLab2 = new ElapsedTimeAxisLabels(this.xAxis2);
                }
                xAxisLab2.SetTextFont(defaultAxisLabelsFont);
                // The top and right axes start with their labels hidden. BuildChart still reserves
                // room for the axis lines themselves.
                xAxisLab2.ChartObjEnable = ChartObj.NO;
                xAxisLab2.ChartObjScale = this.coordinateSystem;

                yAxisLab = yAxis.GetCompatibleAxisLabels();
                yAxisLab.SetTextFont(defaultAxisLabelsFont);
                yAxisLab.ChartObjScale = this.coordinateSystem;
                yAxisLab2 = yAxis2.GetCompatibleAxisLabels();
                yAxisLab2.SetTextFont(defaultAxisLabelsFont);
                yAxisLab2.ChartObjEnable = ChartObj.NO;
                yAxisLab2.ChartObjScale = this.coordinateSystem;

                xAxisTitle = new AxisTitle(this.xAxis, defaultAxisLabelsFont, "");
                yAxisTitle = new AxisTitle(this.yAxis, defaultAxisLabelsFont, "");

                xGrid = new Grid(xAxis, yAxis, ChartObj.X_AXIS, ChartObj.GRID_MAJOR);
                yGrid = new Grid(xAxis, yAxis, ChartObj.Y_AXIS, ChartObj.GRID_MAJOR);

                mainTitle = new ChartTitle(this.coordinateSystem, defaultMainTitleFont, "");
                subHead = new ChartTitle(this.coordinateSystem, defaultSubHeadFont, "", ChartObj.CHART_SUBHEAD, ChartObj.CENTER);
                subHead.ChartObjEnable = ChartObj.NO;
                footer = new ChartTitle(this.coordinateSystem, defaultFooterFont, "", ChartObj.CHART_FOOTER, ChartObj.CENTER);
                footer.ChartObjEnable = ChartObj.NO;
                datatooltip = new DataToolTip(this);
                datatooltip.XValueTemplate.TextFont = defaultToolTipFont;
                datatooltip.YValueTemplate.TextFont = defaultToolTipFont;
                datatooltip.TextTemplate.TextFont = defaultToolTipFont;
                datatooltip.SetDataToolTipFormat(ChartObj.DATA_TOOLTIP_XY_ONELINE);
                datatooltip.GetToolTipSymbol().SetSymbolNumber(ChartObj.NOSYMBOL);
                datatooltip.SetEnable(true);

                legendFont = defaultLegendFont;
                // Position and size are fractions of the control. When AutoFitGraphBorder is on,
                // BuildChart moves the legend to sit below the plot area.
                chartLegend = new StandardLegend(0.10, 0.90, 0.88, 0.075, legendAttributes, ChartObj.HORIZ_DIR);
                ChartLegend.ChartObjAttributes.LineFlag = false;
                ChartLegend.ChartObjAttributes.FillFlag = false;

            }

            // The graph itself has three alarms, lowalarm, highalarm, and setpointalarm.
            // This is separate from from any individual alarms that may be connected to
            // plot objects.
            lowAlarm = new RTAlarm(RTProcessVar.LOW_ALARM, 0.0);
            lowAlarm.AlarmMessage = "Low Alarm";
            lowAlarm.AlarmSymbolColor = Color.Blue;
            lowAlarm.AlarmTextColor = Color.Blue;

            highAlarm = new RTAlarm(RTProcessVar.HIGH_ALARM, 1000.0);
            highAlarm.AlarmMessage = "High Alarm";
            highAlarm.AlarmSymbolColor = Color.Red;
            highAlarm.AlarmTextColor = Color.Red;

            setpointAlarm = new RTAlarm(RTProcessVar.SETPOINT_ALARM, 1000.0);
            setpointAlarm.AlarmMessage = "";
            setpointAlarm.AlarmSymbolColor = Color.Green;
            setpointAlarm.AlarmTextColor = Color.Green;

            // put the alarms in the global alarm list.
            alarmList.Add(lowAlarm);
            // These alarms are created on every InitDefaults call, outside the initFlag block.
            // Each call appends three new objects, and alarms from earlier calls stay in
            // alarmList. Process variables share whichever three objects exist when they are
            // created.
            alarmList.Add(highAlarm);
            alarmList.Add(setpointAlarm);
        }

        #endregion
        //
        // All the chart objects have to be assigned the correct physical coordinate system interface
        // otherwise, the draw methods will have the wrong coords.  This code just reach for each
        // chart objects based on it's local name and reassigns the coordinate system interface.
        //
        private void UpdateCoordinateSystems()
        {
            graphBackground.ChartObjScale = this.coordinateSystem;
            plotBackground.ChartObjScale = this.coordinateSystem;
            xAxis.ChartObjScale = this.coordinateSystem;
            xAxis2.ChartObjScale = this.coordinateSystem;
            yAxis.ChartObjScale = this.coordinateSystem;
            yAxis2.ChartObjScale = this.coordinateSystem;
            xAxisLab.ChartObjScale = this.coordinateSystem;
            yAxisLab.ChartObjScale = this.coordinateSystem;
            yAxisLab2.ChartObjScale = this.coordinateSystem;
            xAxisTitle.ChartObjScale = this.coordinateSystem;
            yAxisTitle.ChartObjScale = this.coordinateSystem;
            xGrid.ChartObjScale = this.coordinateSystem;
            yGrid.ChartObjScale = this.coordinateSystem;
            this.mainTitle.ChartObjScale = this.coordinateSystem;
            this.subHead.ChartObjScale = this.coordinateSystem;
            this.footer.ChartObjScale = this.coordinateSystem;
            datatooltip.ChartObjScale = this.coordinateSystem;
            for (int i = 0; i < plotObjectList.Count; i++)
            {
                ChartPlot pobj = (ChartPlot)plotObjectList[i];
                pobj.ChartObjScale = this.coordinateSystem;
            }
            for (int i = 0; i < singleValuePlotList.Count; i++)
            {
                RTSimpleSingleValuePlot pobj = (RTSimpleSingleValuePlot)singleValuePlotList[i];
                pobj.ChartObjScale = this.coordinateSystem;
            }
        }

        internal SimpleDataset chartSimpleDataset = new SimpleDataset();
        internal GroupDataset chartGroupDataset = new GroupDataset();
        internal ArrayList datasetList = new ArrayList();
        /// <summary>
        /// The SimpleDataset object that holds the x and y data values for the current plot.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SimpleDataset ChartSimpleDataset
        {
            get
            {
                return chartSimpleDataset;
            }
        }

        internal Axis xAxis = new LinearAxis(null, Axis.X_AXIS);
        /// <summary>
        /// The X axis object for the current plot.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Axis XAxis
        {
            get
            {
                return xAxis;
            }
        }
        internal Axis xAxis2 = new LinearAxis(null, Axis.X_AXIS);
        /// <summary>
        /// The X2 axis object for the current plot.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Axis XAxis2
        {
            get
            {
                return xAxis2;
            }
        }

        internal Axis yAxis = new LinearAxis(null, Axis.Y_AXIS);
        /// <summary>
        /// The Y axis object for the current plot.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Axis YAxis
        {
            get
            {
                return yAxis;
            }
        }
        internal Axis yAxis2 = new LinearAxis(null, Axis.Y_AXIS);
        /// <summary>
        /// The Y2 axis object for the current plot.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Axis YAxis2
        {
            get
            {
                return yAxis2;
            }
        }

        internal AxisLabels xAxisLab = new NumericAxisLabels();
        /// <summary>
        /// The X axis labels object for the current plot.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AxisLabels XAxisLab
        {
            get
            {
                return xAxisLab;
            }
        }
        internal AxisLabels xAxisLab2 = new NumericAxisLabels();
        /// <summary>
        /// The X2 axis labels object for the current plot.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AxisLabels XAxisLab2
        {
            get
            {
                return xAxisLab2;
            }
        }

        internal AxisLabels yAxisLab = new NumericAxisLabels();
        /// <summary>
        /// The Y axis labels object for the current plot.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AxisLabels YAxisLab
        {
            get
            {
                return yAxisLab;
            }
        }
        internal AxisLabels yAxisLab2 = new NumericAxisLabels();
        /// <summary>
        /// The Y2 axis labels object for the current plot.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AxisLabels YAxisLab2
        {
            get
            {
                return yAxisLab2;
            }
        }

        internal AxisTitle xAxisTitle = new AxisTitle();
        /// <summary>
        /// The X axis title object for the current plot.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AxisTitle XAxisTitle
        {
            get
            {
                return xAxisTitle;
            }
        }
        internal AxisTitle yAxisTitle = new AxisTitle();
        /// <summary>
        /// The Y axis title object for the current plot.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AxisTitle YAxisTitle
        {
            get
            {
                return yAxisTitle;
            }
        }

        internal Grid xGrid = new Grid();
        /// <summary>
        /// The X grid object for the current plot.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Grid XGrid
        {
            get
            {
                return xGrid;
            }
        }
        internal Grid yGrid = new Grid();
        /// <summary>
        /// The Y grid object for the current plot.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Grid YGrid
        {
            get
            {
                return yGrid;
            }
        }

        internal double defaultBarWidthFraction = 0.5;

        /// <summary>
        /// The SimpleVersaPlot object for the current plot.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SimpleVersaPlot SimplePlotObj
        {
            get
            {
                return simplePlotObj;
            }
        }
        /// <summary>
        /// The GroupVersaPlot object for the current plot.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        
        public GroupVersaPlot GroupPlotObj
        {
            get
            {
                return groupPlotObj;
            }
        }
        internal NumericLabel barDataValue = new NumericLabel();
        /// <summary>
        /// The NumericLabel object for the current plot.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NumericLabel BarDataValue
        {
            get
            {
                return barDataValue;
            }
        }

        internal ChartTitle subHead = new ChartTitle();
        /// <summary>
        /// The ChartTitle object for the current plot.  It represents the subheading of the chart/graph.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ChartTitle SubHead
        {
            get
            {
                return subHead;
            }
        }
        internal ChartTitle footer = new ChartTitle();
        /// <summary>
        /// The ChartTitle object for the current plot.  It represents the footer of the chart/graph.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ChartTitle Footer
        {
            get
            {
                return footer;
            }
        }

        /// <summary>
        /// Data tool tip object for the current plot.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataToolTip Datatooltip
        {
            get
            {
                return datatooltip;
            }
        }

        private System.Drawing.Font legendFont = new System.Drawing.Font(defaultChartFontString, (float)10.0, FontStyle.Bold);
        private ChartAttribute legendAttributes = new ChartAttribute(Color.White, 1.0, System.Drawing.Drawing2D.DashStyle.Solid);
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static Font DefaultToolTipFont
        {
            get
            {
                return defaultToolTipFont;
            }
            set
            {
                defaultToolTipFont = value;
            }
        }

        /// <summary>
        /// Default legend font.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static Font DefaultLegendFont
        {
            get
            {
                return defaultLegendFont;
            }
            set
            {
                if (value != null)
                    defaultLegendFont = value;
            }
        }
        /// <summary>
        /// Default font to be used by the sub heading text.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static Font DefaultSubHeadFont
        {
            get
            {
                return defaultSubHeadFont;
            }
            set
            {
                if (value != null)
                    defaultSubHeadFont = value;
            }
        }

        /// <summary>
        /// Default font to be used by the footer heading text.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static Font DefaultFooterFont
        {
            get
            {
                return defaultFooterFont;
            }
            set
            {
                if (value != null)
                    defaultFooterFont = value;
            }
        }

        internal bool autoFitGraphBorder = true;
        /// <summary>
        /// Specify whether the graph window fits own the graph border and need to be autoresized.  In this case, the graphborder attributes
        /// will be ignored.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AutoFitGraphBorder
        {
	        get 
            { 
                return autoFitGraphBorder; 
            }
	        set 
            { 
                autoFitGraphBorder = value; 
            }
        }
        
        /// <summary>
        /// The line color of the top of the bar plot.  
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BarLineColor
        {
            get
            {
                return simplePlotObj.ChartObjAttributes.GetLineColor();
            }
            set
            {
                simplePlotObj.ChartObjAttributes.SetLineColor(value);
            }
        }
        /// <summary>
        /// The fill color of the bar plot.  
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BarFillColor
        {
            get
            {
                return simplePlotObj.ChartObjAttributes.GetFillColor();
            }
            set
            {
                simplePlotObj.ChartObjAttributes.SetFillColor(value);
            }
        }
        /// <summary>
        /// The line width of the top of the bar plot.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double BarLineWidth
        {
            get
            {
                return simplePlotObj.ChartObjAttributes.GetLineWidth();
            }
            set
            {
                simplePlotObj.ChartObjAttributes.SetLineWidth(value);
            }
        }

        /// <summary>
        /// The All the chart text objects are created using the this chart font.  If this
        /// defaultChartFontString field is set to something before the RTAutoScrollGraph object
        /// is created, all the chart text object will use that font.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static String DefaultChartFontString
        {
            get
            {
                return defaultChartFontString;
            }
            set
            {
                if(value != null)
                    defaultChartFontString = value;
            }
        }

        internal double barWidth = 0.0;

        /// <summary>
        /// The bar width of the bar plot.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double BarWidth
        {
            get
            {
                return barWidth;
            }
            set
            {
                barWidth = value;
                // The stored width is in time-base units and is scaled for the plot, so 0.5 with
                // the SECOND base gives 500. A nonzero width stops the automatic bar width, both
                // in BuildChart and on each update.
                simplePlotObj.BarWidth = barWidth * timeBaseMultiplier;
            }
        }
        internal ArrayList plotObjectList = new ArrayList();
        /// <summary>
        /// List of all the plot objects in the current plot.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ArrayList PlotObjectList
        {
            get
            {
                return plotObjectList;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ArrayList DatasetList
        {
            get
            {
                return datasetList;
            }
        }
       
        internal SimpleVersaPlot simplePlotObj = new SimpleVersaPlot();
        internal GroupVersaPlot groupPlotObj = new GroupVersaPlot();

        private StandardLegend chartLegend;
        internal DataToolTip datatooltip = new DataToolTip(null);
        internal RTScrollFrame graphScrollFrame = new RTScrollFrame();

        /// <summary>
        /// A RTScrollFrame object that contains the initial RTProcessVar (data).  It is recommended
        /// that the scroll frame be initialized to start with all the process variables that are
        /// eventually going to be displayed in the graph window.  The RTScrollFrame object uses 
        /// this intitial RTProcessVar object it to reset the initial time of the ElapsedTimeCoordinates
        /// class.  This is use  both for elapsed time displays and for time displays, were the elapsed 
        /// time is used to position the items on the horizontal position of the plot.  Typically, the
        /// graphScrollFrame is initialized in the InitSimpleRTPlotObject() call.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RTScrollFrame GraphScrollFrame
        {
            get
            {
                return graphScrollFrame;
            }
        }

        internal RTAlarmIndicator alarmIndicator = new RTAlarmIndicator();
        /// <summary>
        /// The alarm indicator for the the most recent processvariable and plot object added to the graph.
        /// <para>
        /// Most of the time, the alarm indicator should not be accessed directly.  
        /// The alarm indicator symbol that is shown
        /// on the graph depends on the RTAlarm parameters for each alarm.
        /// </para>
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RTAlarmIndicator AlarmIndicator
        {
            get
            {
                return alarmIndicator;
            }
        }

        internal RTSimpleSingleValuePlot singleValuePlot;
        internal ArrayList singleValuePlotList = new ArrayList();

        /// <summary>
        /// The most recent RTSimpleSingleValuePlot object added to the graph.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RTSimpleSingleValuePlot SingleValuePlot
        {
            get
            {
                return singleValuePlot;
            }
        }

        /// <summary>
        /// Containers for the process variable objects (real time data) for the
        /// each each plot type. In most cases the processVariableArray should only contain 
        /// either processVariable[0], or the processVariableArray, but not both.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ArrayList ProcessVariableArray
        {
            get
            {
                return processVariableArray;
            }
        }
        /// <summary>
        /// Container for the RTSimpleSingleValuePlot (a single value plot) object.
        /// The data values to be plotted are part of the ProcessVariableArray.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ArrayList SingleValuePlotList
        {
            get
            {
                return singleValuePlotList;
            }
        }
        /// <summary>
        /// The beginning system time of the of the graph scale.  The user can
        /// set this at creation time to to override the default time.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime StartTime
        {
            get
            {
                return startTime;
            }
            set
            {
                startTime = value;
            }
        }
        /// <summary>
        /// The chart legend object. Contains both the legend axis object and the data
        /// that is plotted inside the legend border.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public StandardLegend ChartLegend
        {
            get
            {
                return chartLegend;
            }
            set
            {
                chartLegend = value;
            }
        }

        internal bool initFlag = true;

        internal bool datasetInitFlag;

        internal int xScaleType = 1;

        private DateTime startTime = DateTime.Now;
        /// <summary>
        /// The calculated sample interval between process variable updates.
        /// </summary>
        private double sampleInterval = 0.1;
        /// <summary>
        /// The initial time span of the graph window.  This overrides the minimum/maximum 
        /// bounds that were set for the physical coordinates.
        /// </summary>
        private int initialTimeSpanSeconds = 100;

        internal int graphTimeBase = ChartObj.SECOND;
        internal double timeBaseMultiplier = 1000.0;

        private double lastTime = 0.0;

        private int updateCount = 0;

        // internally manage dispose
        private System.ComponentModel.IContainer components = null;

        // clean up any resources being used.
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components  != null ) )
                components.Dispose();
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

             AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

        }

        /// <summary>
        /// Set up the process variable for the graph.  It has the plot color, processvariable tag,
        /// and scale limits, and specifies how the alarms work to control the graph symbol colors.
        /// </summary>
        /// <param name="tag">data tag for process variable.</param>
        private void InitRTProcessVar(String tag)
        {
            // Each call creates a new process variable and makes it the current processVariable.
            // Because of this, the single-value UpdateScrollGraph overloads feed only the latest
            // channel.
            processVariable = new RTProcessVar(tag, new ChartAttribute(Color.Green, 1.0, System.Drawing.Drawing2D.DashStyle.Solid, Color.Green));

            // min/max limits for the process variable are infinite, but the default display values are used for the
            // y axis scale.
            processVariable.MinimumValue = -500.0;
            processVariable.MaximumValue = 1000.0;
            processVariable.DefaultMinimumDisplayValue = 0.0;
            processVariable.DefaultMaximumDisplayValue = 100.0;

            // add all the alarms to this process variable.
             processVariable.AddAlarm(lowAlarm);
             // The same three graph alarms are attached to every channel, so changing one limit
             // affects all channels.
             processVariable.AddAlarm(highAlarm);
             processVariable.AddAlarm(setpointAlarm);

            // Needed by the strip chart graph - the dataset should be updated with the
            // new value of the process variable.
            processVariable.DatasetEnableUpdate = true;

            // The array index becomes the channel number used by the array update overloads and by
            // EnableChannel.
            processVariableArray.Add(processVariable);
        }

        /// <summary>
        /// Calls the initial constructor to set up the plot object. Key parameters are the plot type, the color of the plot, and the data tag.
        /// </summary>
        public void InitSimpleRTPlotObject(int plottype, Color colr, String tag)
        {
            // Needs a constructor or Init overload to have run first, since the legend, alarms and
            // coordinate system used here are created there. Each call replaces simplePlotObj, so
            // SimplePlotObj, BarLineColor, BarFillColor and BarWidth apply to the latest channel
            // only.
            plotAttrib = new ChartAttribute(colr, 1.0, System.Drawing.Drawing2D.DashStyle.Solid, colr);

            // The new plot object is an empty dataset
           simplePlotObj = new SimpleVersaPlot(this.coordinateSystem, null, plotAttrib);
            simplePlotObj.PlotType = plottype;

            // Load the data into the plot object - there is only one process variable,
            // but multiple realtime plot objects could use the this process variable to get
            // the data to plot.
            InitRTProcessVar(tag);
            // Setup the graph to scroll the window when displaying realtime data.


            if (graphScrollFrame.RTDataSource.Count == 0)
            {
                // The first channel creates the scroll frame around its process variable, with a
                // MINUTE unit and a 10% rescale margin. Later channels join that frame so all
                // channels scroll together. The process variable must already be created at this
                // point.
                graphScrollFrame = new RTScrollFrame(this, processVariable, this.coordinateSystem,
                    ChartObj.MINUTE);
                graphScrollFrame.ScrollRescaleMargin = 0.10;
            }
            else
            {
                // add the new process variable to the scroll frame
                graphScrollFrame.AddProcessVar(processVariable);
            }
            simplePlotObj.SetFastClipMode(ChartObj.FASTCLIP_NONE);

            // The single-value plot ties the new plot object to its process variable. BuildChart
            // adds this object to the view, not simplePlotObj.
            singleValuePlot = new RTSimpleSingleValuePlot(this.coordinateSystem, 
                                (SimplePlot)simplePlotObj, processVariable);
            AddChartObject(singleValuePlot);
            singleValuePlotList.Add(singleValuePlot);
            // plotObjectList, singleValuePlotList, processVariableArray and the legend items each
            // gain one entry per call, so one index names the same channel in all four.
            plotObjectList.Add(simplePlotObj);
            SetDefaultPlotAttributes(simplePlotObj, colr);

            chartLegend.AddLegendItem(tag, (GraphObj)simplePlotObj, legendFont);

        }
        /// <summary>
        /// Add an RTplot object to an empty RTAutoScrollGraph.  The intial call must be
        /// to InitRTScrollGraph.  Simple plot of x data vs y data.
        /// </summary>
        /// <param name="plottype">the type of plot</param>
        /// <param name="colr">color of the plot</param>
        /// <param name="tag">data tag for process variable</param>
        public void AddRTPlotObject(int plottype, Color colr, String tag)
        {
            InitSimpleRTPlotObject(plottype, colr, tag);
        }

        internal Rectangle2D GetAxisRect(AxisLabels lab)
        {
            // Pixel bounds of an axis plus its labels, used by BuildChart to size the margins.
            // When the labels are disabled, only the axis box counts.
            System.Drawing.Drawing2D.GraphicsPath arect1 = lab.BaseAxis.BoundingBox;
            System.Drawing.Drawing2D.GraphicsPath arect2 = lab.BoundingBox;
            RectangleF ari1 = arect1.GetBounds();
            RectangleF ari2 = arect2.GetBounds();
            RectangleF agf;
            if(lab.ChartObjEnable == ChartObj.YES)
                agf = RectangleF.Union(ari1, ari2);
            else
                agf = ari1;
            Rectangle2D r2d = new Rectangle2D(agf);
            return r2d;
        }

        /// <summary>
        /// Sets up the default plot attributes for the various plot types.
        /// </summary>
        public void SetDefaultPlotAttributes(SimpleVersaPlot plot, Color colr)
        {
            // The casts rely on SimpleVersaPlot being a SimpleLineMarkerPlot. Financial and
            // unknown plot types are left unchanged.
            switch (plot.PlotType)
            {
                // Bars are filled. Their line attributes copy the colour without fill, and the
                // symbol attributes copy the fill.
                case ChartPlot.BAR_PLOT:
                    plot.ChartObjAttributes.FillFlag = true;
                    plot.ChartObjAttributes.PrimaryColor = colr;
                    plot.ChartObjAttributes.FillColor = colr;
                    ((SimpleLineMarkerPlot)plot).LineAttributes.Copy(plot.ChartObjAttributes);
                    ((SimpleLineMarkerPlot)plot).LineAttributes.FillFlag = false;
                    ((SimpleLineMarkerPlot)plot).SymbolAttributes.Copy(plot.ChartObjAttributes);
                    break;
                case ChartPlot.LINE_PLOT:
                    plot.ChartObjAttributes.FillFlag = false;
                    plot.ChartObjAttributes.PrimaryColor = colr;
                    // The width is set before the copy below, so the line attributes pick it up.
                    plot.LineWidth = 2.0;
                    ((SimpleLineMarkerPlot)plot).LineAttributes.Copy(plot.ChartObjAttributes);
                    break;
                case ChartPlot.SCATTER_PLOT:
                    plot.ChartObjAttributes.FillFlag = true;
                    plot.ChartObjAttributes.PrimaryColor = colr;
                    plot.ChartObjAttributes.FillColor = colr;
                    break;
                case ChartPlot.STICK_PLOT:
                    plot.ChartObjAttributes.FillFlag = true;
                    plot.ChartObjAttributes.PrimaryColor = colr;
                    plot.ChartObjAttributes.FillColor = colr;
                    ((SimpleLineMarkerPlot)plot).SymbolAttributes.Copy(plot.ChartObjAttributes);
                    break;
                case ChartPlot.FINANCIAL_PLOT:
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Set the main title, and the physical axis titles.
        /// </summary>
        public void InitStrings(String title, String xtitle, String ytitle)
        {
            mainTitle.TextString = title;
            xAxisTitle.TextString = xtitle;
            yAxisTitle.TextString = ytitle;
        }
        /// <summary>
        /// Set the main title.
        /// </summary>
        public void InitStrings(String title)
        {
            mainTitle.TextString = title;

        }

        /// <summary>
        /// Calculate the average x interval between data samples.
        /// </summary>
        private double GetAverageInterval(ChartDataset ds)
        {
            // The x span is divided by the point count, not by the number of gaps. Points at 0,
            // 100 and 200 give 200 / 3 ≈ 66.7.
            double totaltime = (ds.GetDatasetMax(Axis.X_AXIS) - ds.GetDatasetMin(Axis.X_AXIS)) / ((double)ds.NumberDatapoints);

            return totaltime;
        }
 
        /// <summary>
        /// Initialize the coordinate system to a particular scaletype.
        /// </summary>
        /// <param name="coords">scaletype</param>
        public void InitCoordinateSystem(int coords)
        {
            // xScaleType is read by InitDefaults to choose elapsed-time axis labels (type 1) and
            // by the wall-clock update to choose calendar milliseconds (type 2). Any value other
            // than 0, 1 or 2 gets TimeCoordinates with an elapsed-time scale.
            xScaleType = coords;
            switch (coords)
            {
                case CoordinateScaleType.CARTESIAN:
                    coordinateSystem = new CartesianCoordinates(ChartObj.LINEAR_SCALE, ChartObj.LINEAR_SCALE);
                    break;
                case CoordinateScaleType.ELAPSEDTIME:
                    coordinateSystem = new ElapsedTimeCoordinates(ChartObj.ELAPSED_TIME_SCALE, ChartObj.LINEAR_SCALE);
                    break;
                case CoordinateScaleType.TIME:
                    coordinateSystem = new TimeCoordinates(ChartObj.TIME_SCALE, ChartObj.LINEAR_SCALE);
                    break;
                default:
                    coordinateSystem = new TimeCoordinates(ChartObj.ELAPSED_TIME_SCALE, ChartObj.LINEAR_SCALE);
                    break;
            }
            // Replacing coordinateSystem leaves existing chart elements bound to the old one, so
            // the flag makes InitDefaults rebuild them against the new system.
            initFlag = true;
        }
        /// <summary>
        /// Initializes and builds all the chart objects to be displayed in the RTAutoScrollGraph.  The standard method has to be called prior to drawing the actual data series.
        /// </summary>
        public override void BuildChart()
        {
            BuildChart(this);
          }
        /// <summary>
        /// Initializes and builds all the chart objects to be displayed in the RTAutoScrollGraph.  The standard method has to be called prior to drawing the actual data series.
        /// This allows the method  to be used when extending the control. It is not used in the standard control.
        /// </summary>
        public void BuildChart(ChartView chartVu)
        {
            // glw2 is the graph border line width (3.0 by default) and serves as the spacing unit.
            // aoffset is a minimum gap, and rtoffset is a fixed 16-pixel reserve on the right.
            double glw2 = graphBackground.ChartObjAttributes.LineWidth;
            double aoffset = 4;
            double rtoffset = 4.0 * 4.0;

            // When resetOnDraw is set, the view's object list is cleared first, so this build does
            // not add its objects on top of the previous build's.
            if (resetOnDraw)
                chartVu.ResetChartObjectList();

            // This must come before the axis calculations. After an Init or SetInitialScale call,
            // the elements may still be bound to the replaced coordinate system.
            UpdateCoordinateSystems();

            BuildBackground(chartVu);

            chartVu.AddChartObject(plotBackground);

            // x axis1
            xAxis.CalcAutoAxis();
            chartVu.AddChartObject(xAxis);
            // x axis2 (top)
            xAxis2.CalcAutoAxis();
            // The top axis is pinned to the current y maximum on each build, so it follows the
            // scale after the scroll frame rescales.
            xAxis2.AxisIntercept = coordinateSystem.ScaleMaxY;
            xAxis2.AxisTickDir = ChartObj.AXIS_MAX;
            chartVu.AddChartObject(xAxis2);

            //y axis1
            yAxis.CalcAutoAxis();
            chartVu.AddChartObject(yAxis);
            //y axis2 (right)
            yAxis2.CalcAutoAxis();
            // The right axis is pinned to the current x maximum, which moves as the window
            // scrolls.
            yAxis2.AxisIntercept = coordinateSystem.ScaleMaxX;
            yAxis2.AxisTickDir = ChartObj.AXIS_MAX;
            chartVu.AddChartObject(yAxis2);

            xAxisLab.SetBaseAxis(xAxis);
            xAxisLab.CalcAutoAxisLabels();
            chartVu.AddChartObject(xAxisLab);
            xAxisLab2.SetBaseAxis(xAxis2);
            xAxisLab2.CalcAutoAxisLabels();
            xAxisLab2.AxisLabelsDir = ChartObj.AXIS_MAX;
            chartVu.AddChartObject(xAxisLab2);

            yAxisLab.SetBaseAxis(yAxis);
            yAxisLab.CalcAutoAxisLabels();
            chartVu.AddChartObject(yAxisLab);
            yAxisLab2.SetBaseAxis(yAxis2);
            yAxisLab2.CalcAutoAxisLabels();
            yAxisLab2.AxisLabelsDir = ChartObj.AXIS_MAX;
            chartVu.AddChartObject(yAxisLab2);

            chartVu.AddChartObject(yAxisTitle);
            chartVu.AddChartObject(xAxisTitle);
            xGrid.ChartObjClipping = ChartObj.GRAPH_AREA_CLIPPING;
            chartVu.AddChartObject(xGrid);
            yGrid.ChartObjClipping = ChartObj.GRAPH_AREA_CLIPPING;
            chartVu.AddChartObject(yGrid);

            for (int i = 0; i < plotObjectList.Count; i++)
            {
                ChartPlot pobj = (ChartPlot)plotObjectList[i];
                // Until data arrives, the automatic width uses the default sampleInterval of 0.1.
                // With the SECOND base this gives 0.1 × 0.5 × 1000 = 50.
                if (barWidth == 0.0)
                    pobj.BarWidth = sampleInterval * defaultBarWidthFraction * timeBaseMultiplier;
            }
            for (int i = 0; i < singleValuePlotList.Count; i++)
            {
                chartVu.AddChartObject((RTPlot)(singleValuePlotList[i]));
            }

            // The alarm background follows only the first channel and is drawn against the left y
            // axis.
            if (singleValuePlotList.Count > 0)
            {
                alarmIndicator.InitRTAlarmIndicator(yAxis, (RTPlot)singleValuePlotList[0]);
                alarmIndicator.AlarmIndicatorMode = RTAlarmIndicator.ALARM_SHOW_ALARM_BACKGROUND;
                alarmIndicator.ChartObjClipping = ChartObj.PLOT_AREA_CLIPPING;
                chartVu.AddChartObject(alarmIndicator);
            }

            chartVu.AddChartObject(mainTitle);
            chartVu.AddChartObject(subHead);
            chartVu.AddChartObject(footer);

            // The tooltip attaches to the view being built, which may be another view when an
            // extending class calls this overload.
            datatooltip.SetChartObjComponent(chartVu);
            chartVu.AddChartObject(graphScrollFrame);

            chartVu.AddChartObject(chartLegend);

            // The margins below read rendered sizes: label boxes, title boxes and the rendered
            // legend rectangle. So this pre-render pass must run after every object is added and
            // before the border is fitted.
            PreDrawGraphObjects();

            // build the graph such that the graph borders fit
            // around all the graph elements.
            if (!autoFitGraphBorder)
            {
                // With auto-fit off, the fixed graphBorder is used and the legend keeps its own
                // position.
                coordinateSystem.GraphBorderFrame = (Rectangle2D)graphBorder.Clone();
                return;
            }

            double totalwidth = aoffset;
            Rectangle2D arect = GetAxisRect(yAxisLab);
            // The left margin is computed in pixels and stored as a fraction of the width. Labels
            // 40 wide, a border of 3 and a 13-pixel title font give 40 + 3 + 19.5 = 62.5, which is
            // 0.125 of a 500-pixel control.
            if (yAxisTitle.ChartObjEnable == ChartObj.YES)
                totalwidth = arect.Width + glw2 + 1.5 * yAxisTitle.TextFont.Height;
            else
                totalwidth = arect.Width + glw2;
            coordinateSystem.GraphBorderFrame.X = totalwidth / DisplayRectangle.Width;



            // Right margin: the 16-pixel reserve plus the right axis box and two border widths. A
            // 20-pixel box gives 16 + 3 + 20 + 3 = 42, so the plot ends at 1 − 42/500 ≈ 0.916.
            totalwidth = rtoffset + glw2;
            arect = GetAxisRect(yAxisLab2);
            totalwidth += arect.Width + glw2;
            coordinateSystem.GraphBorderFrame.SetX2(1.0 - totalwidth / DisplayRectangle.Width);


            // Setting the Y position of the top borderline
            double Ypos = 0.0;
            // The top margin stacks the border, the top axis box, then the main title (or the
            // minimum gap if the title is off), then the subheading.
            Ypos = glw2;
            arect = GetAxisRect(xAxisLab2);
            Ypos += arect.Height + glw2;
            if (this.mainTitle.ChartObjEnable == ChartObj.YES)
                Ypos += this.mainTitle.BoundingBoxRect.Height + glw2;
            else
                Ypos += aoffset;
            if (subHead.ChartObjEnable == ChartObj.YES)
                Ypos += subHead.BoundingBoxRect.Height + glw2;
            coordinateSystem.GraphBorderFrame.Y = Ypos / DisplayRectangle.Height;
            if (subHead.ChartObjEnable == ChartObj.YES)
            {
                // The subheading is nudged up by the height of the top axis box.
                double tpos = arect.Height;
                this.subHead.TextNudge.Y = -tpos;
            }

            // Setting the Y lower position of the border
            arect = GetAxisRect(xAxisLab);
            // The bottom margin stacks the bottom axis and its labels, the x title, the legend
            // with a border width on each side, and the footer.
            Ypos = arect.Height + glw2;
            if (this.xAxisTitle.ChartObjEnable == ChartObj.YES)
                Ypos += this.xAxisTitle.BoundingBoxRect.Height + glw2;
            if (this.chartLegend.ChartObjEnable == ChartObj.YES)
                Ypos += this.chartLegend.RenderedLegendRectangle.Height + 2.0 * glw2;
            if (footer.ChartObjEnable == ChartObj.YES)
                Ypos += footer.BoundingBoxRect.Height + glw2;

            coordinateSystem.GraphBorderFrame.SetY2(1.0 - Ypos / DisplayRectangle.Height);

            // The legend's top sits above the footer. A legend 20 high, the footer off and a
            // border of 3 give (20 + 3) / 500 = 0.046, so it is placed at y = 0.954, aligned with
            // the plot's left edge.
            Ypos = 0.0;
            if (footer.ChartObjEnable == ChartObj.YES)
                Ypos += footer.BoundingBoxRect.Height + glw2;
            Ypos = (chartLegend.RenderedLegendRectangle.Height + (Ypos + glw2)) / DisplayRectangle.Height;
            chartLegend.SetLocation(this.coordinateSystem.GraphBorderFrame.X, 1.0 - Ypos);
        }

        private void CalcAutoBarWidth()
        {
            // Runs on every update. A nonzero BarWidth set by the caller always wins; otherwise
            // every plot's width follows the latest sample interval.
            for (int i = 0; i < plotObjectList.Count; i++)
            {
                ChartPlot pobj = (ChartPlot)plotObjectList[i];
                if (barWidth == 0.0)
                {
                    // sampleInterval is in the units of the last update: milliseconds for the
                    // wall-clock overloads, the caller's timestamp units for the timestamp
                    // overloads. Half of it is used, so samples 200 ms apart give bars 100 wide.
                    if (updateCount > 0)
                        pobj.BarWidth = sampleInterval * defaultBarWidthFraction;
                    else
                        pobj.BarWidth = 0.0;
                }
            }
        }

        /// <summary>
        /// Adds a new data point to an open RTAutoScrollGraph. This call is used to add data time point paris for strip charts.
        /// </summary>
        public void UpdateScrollGraph(Double[] values, bool updatedraw)
        {
            // Get wall time
            DateTime tnow = DateTime.Now;
            ChartCalendar cc = new ChartCalendar(tnow);
            // DateTime ticks are 100 ns, so 10,000 ticks make one millisecond. An update 2.5 s
            // after startTime gives 25,000,000 ticks and a curtime of 2500. Elapsed time counts
            // from startTime, so set StartTime before the first update.
            double curtime = ((tnow.Ticks - startTime.Ticks) / 10000.0); //milliseconds
            // Calendar coordinates (scale type 2) plot against absolute calendar milliseconds, not
            // the elapsed offset from startTime.
            if (xScaleType == CoordinateScaleType.TIME)
                curtime = cc.GetCalendarMsecs();

            // The interval is the gap since the previous update. On the first update lastTime is
            // still 0, so the interval is the whole time since the origin. CalcAutoBarWidth avoids
            // using it by setting a zero width while updateCount is 0.
            sampleInterval = curtime - lastTime;
            lastTime = curtime;
            CalcAutoBarWidth();

            // Values pair with channels by index, in the order the plot objects were added. Extra
            // values are ignored, and a channel without a value keeps its last one. An empty array
            // updates no channel but still advances the interval and the update count.
            int minvalue = System.Math.Min(values.Length, processVariableArray.Count);
            for (int i = 0; i < minvalue; i++)
            {
                RTProcessVar aref = (RTProcessVar)processVariableArray[i];
                aref.SetCurrentValue(curtime, values[i]);
            }

            if (updatedraw)
                this.UpdateDraw();

            updateCount++;

        }

        /// <summary>
        /// Adds a new data point to an open RTAutoScrollGraph. This call is used to add data time point paris for strip charts.
        /// </summary>
        public void UpdateScrollGraph(Double value, bool updatedraw)
        {
            // Get wall time
            DateTime tnow = DateTime.Now;
            double curtime = ((tnow.Ticks - startTime.Ticks) / 10000.0); //milliseconds
            if (xScaleType == CoordinateScaleType.TIME)
                curtime = new ChartCalendar(tnow).GetCalendarMsecs();

            sampleInterval = curtime - lastTime;
            lastTime = curtime;
            CalcAutoBarWidth();

            // Only the most recently added process variable receives the value; use the array
            // overloads to feed several channels.
            processVariable.SetCurrentValue(curtime, value);

            if (updatedraw)
                this.UpdateDraw();

            updateCount++;
        }

        /// <summary>
        /// Adds a new data point to an open RTAutoScrollGraph. This call is used to add data time point pairs for strip charts.  With this call the time is the strip chart time, not the current wall time.
        /// </summary>
        public void UpdateScrollGraph(Double timestamp, Double[] values, bool updatedraw)
        {
            // The timestamp is in time-base units and is scaled only when it is stored. With the
            // SECOND base left by the default constructor, 2.5 becomes 2500. After any
            // InitRTAutoScrollGraph overload the multiplier is 1.0.
            sampleInterval = timestamp - lastTime;
            lastTime = timestamp;
            CalcAutoBarWidth();

            int minvalue = System.Math.Min(values.Length, processVariableArray.Count);
            for (int i = 0; i < minvalue; i++)
            {
                RTProcessVar aref = (RTProcessVar)processVariableArray[i];
                aref.SetCurrentValue(timestamp * timeBaseMultiplier, values[i]);
            }

            if (updatedraw)
                this.UpdateDraw();

            updateCount++;
        }

        /// <summary>
        /// Adds a new data point to an open RTAutoScrollGraph. This call is used to add data time point pairs for strip charts.  With this call the time is the strip chart time, not the current wall time.
        /// </summary>
        public void UpdateScrollGraph(TimeSpan timestamp, Double[] values, bool updatedraw)
        {
            // TotalMilliseconds is turned into time-base units, which the double overload scales
            // back to milliseconds.
            UpdateScrollGraph(timestamp.TotalMilliseconds / timeBaseMultiplier, values, updatedraw);
        }

        /// <summary>
        /// Adds a new data point to an open RTAutoScrollGraph. This call is used to add data time point pairs for strip charts.  With this call the time is the strip chart time, not the current wall time.
        /// </summary>
        public void UpdateScrollGraph(ChartCalendar timestamp, Double[] values, bool updatedraw)
        {
            // Calendar milliseconds are passed on and scaled by timeBaseMultiplier like a plain
            // double timestamp.
            UpdateScrollGraph((double)timestamp.GetCalendarMsecs(), values, updatedraw);
        }

        public void UpdateScrollGraph(DateTime timestamp, Double[] values, bool updatedraw)
        {
            ChartCalendar cc = new ChartCalendar(timestamp);
            UpdateScrollGraph(cc, values, updatedraw);
        }

        /// <summary>
        /// Same as UpdateScrollGraph except time is part of parameter  list.
        /// </summary>
        public void UpdateScrollGraph(Double timestamp, Double value, bool updatedraw)
        {
            sampleInterval = timestamp - lastTime;
            lastTime = timestamp;
            CalcAutoBarWidth();

            // Only the most recently added channel is updated, after scaling the timestamp by
            // timeBaseMultiplier.
            processVariable.SetCurrentValue(timestamp * timeBaseMultiplier, value);

            if (updatedraw)
                this.UpdateDraw();

            updateCount++;
        }

        /// <summary>
        /// Same as UpdateScrollGraph except time is part of parameter  list.
        /// </summary>
        public void UpdateScrollGraph(TimeSpan timestamp, Double values, bool updatedraw)
        {
            UpdateScrollGraph(timestamp.TotalMilliseconds / timeBaseMultiplier, values, updatedraw);
        }

        /// <summary>
        /// Same as UpdateScrollGraph except time is part of parameter  list.
        /// </summary>
        public void UpdateScrollGraph(ChartCalendar timestamp, Double values, bool updatedraw)
        {
            UpdateScrollGraph((double)timestamp.GetCalendarMsecs(), values, updatedraw);
        }

        /// <summary>
        /// Same as UpdateScrollGraph except time is part of parameter  list.
        /// </summary>
        public void UpdateScrollGraph(DateTime timestamp, Double values, bool updatedraw)
        {
            ChartCalendar cc = new ChartCalendar(timestamp);
            UpdateScrollGraph(cc, values, updatedraw);
        }
        /// <summary>
        /// Turn off a graphing channel.
        /// </summary>
        public void EnableChannel(int channel, bool enable)
        {
            // The channel indexes the four parallel lists filled by InitSimpleRTPlotObject. A
            // negative channel passes this check and makes ArrayList throw.
            if (channel < processVariableArray.Count)
            {
                GraphObj obj1 = (GraphObj)singleValuePlotList[channel];
                if(obj1 != null)
                    obj1.ChartObjEnable = enable ? ChartObj.YES : ChartObj.NO;
                RTProcessVar rpv = (RTProcessVar)
                this.processVariableArray[channel];
                // Disabling a channel hides its plot and legend item and also clears the
                // AutoScaleFlag of its process variable.
                if (rpv != null)
                    rpv.AutoScaleFlag = enable;
                LegendItem li = (LegendItem)this.chartLegend[channel];
                if (li != null)
                    li.ChartObjEnable = enable ? ChartObj.YES : ChartObj.NO;
            }
        }

        void PreDrawGraphObjects()
        {
            this.buildFlag = true;
            this.PreRender();
            this.buildFlag = false;
        }

        /// <summary>
        /// Draw the graph in the GDI surface provided by the Graphics argument.
        /// </summary>
        public override void Draw(Graphics g)
        {
            // A size change forces a rebuild, so the fitted margins are recomputed for the new
            // pixel size.
            if (ObjectResized(DisplayRectangle.Width, DisplayRectangle.Height) == true)
            {
                buildFlag = false;
            }

            if (buildFlag == false)
            {
                BuildChart(this);
            }
            // BuildChart returns with buildFlag false from PreDrawGraphObjects, so the flag is set
            // here. Later draws skip the rebuild until the next resize or until the flag is
            // cleared.
            buildFlag = true;
  
            base.Draw(g);
        }
    }
}
