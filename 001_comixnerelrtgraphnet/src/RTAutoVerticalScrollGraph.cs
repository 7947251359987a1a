#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Windows.Forms;
using com.ixnerel.chart2dnet;

#endregion

namespace com.ixnerel.rtgraphnet
{
  /// <summary>
  ///   Summary description for RTAutoVerticalScrollGraph.
  /// </summary>
  public class RTAutoVerticalScrollGraph : RTAutoIndicator
    {
        /// <summary>
        ///   Required designer variable.
        /// </summary>
        private Container components = null;

        /// <summary>
        ///   Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        ///   Required method for Designer support - do not modify
        ///   the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }

        #endregion

        #region ClassMinMax

        /// <summary>
        ///   Chart base dataset for storing real-time data
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SimpleDataset ChartSimpleDataset
        {
            get { return (chartSimpleDataset); }
        }

        /// <summary>
        ///   Chart base dataset for storing real-time data
        /// </summary>
        internal SimpleDataset chartSimpleDataset = new SimpleDataset();

        /// <summary>
        ///   Base group dataset for storing real-time data
        /// </summary>
        internal GroupDataset chartGroupDataset = new GroupDataset();

        /// <summary>
        ///   List of base datasets used to create graph.
        /// </summary>
        internal ArrayList datasetList = new ArrayList();

        /// <summary>
        ///   Axis on bottom of graph, used for linear domain axis (X) axis classes
        /// </summary>
        internal Axis xAxis = new LinearAxis(null, 0);

        /// <summary>
        ///   Axis on top of graph, used for linear domain axis (X) axis classes
        /// </summary>
        internal Axis xAxis2 = new LinearAxis(null, 0);

        /// <summary>
        ///   Default Axis on left of graph for linear axis classes
        /// </summary>
        internal Axis yAxis = new LinearAxis(null, 1);

        /// <summary>
        ///   Default Axis on right of graph for linear axis classes
        /// </summary>
        internal Axis yAxis2 = new LinearAxis(null, 1);

        /// <summary>
        ///   Axis labels for bottom axis
        /// </summary>
        internal AxisLabels xAxisLab = new NumericAxisLabels();

        /// <summary>
        ///   Axis labels for top axis
        /// </summary>
        internal AxisLabels xAxisLab2 = new NumericAxisLabels();

        /// <summary>
        ///   Axis labels for left axis
        /// </summary>
        internal AxisLabels yAxisLab = new NumericAxisLabels();

        /// <summary>
        ///   Axis labels for right axis
        /// </summary>
        internal AxisLabels yAxisLab2 = new NumericAxisLabels();

        /// <summary>
        ///   Axis title for bottom axis
        /// </summary>
        internal AxisTitle xAxisTitle = new AxisTitle();

        /// <summary>
        ///   Axis title for left axis
        /// </summary>
        internal AxisTitle yAxisTitle = new AxisTitle();

        /// <summary>
        ///   Grid for the X axis
        /// </summary>
        internal Grid xGrid = new Grid();

        /// <summary>
        ///   Grid for the Y axis
        /// </summary>
        internal Grid yGrid = new Grid();

        /// <summary>
        ///   Default bar width fractional value
        /// </summary>
        internal double defaultBarWidthFraction = 0.5;

        /// <summary>
        ///   Numeric label used for bar data values
        /// </summary>
        internal NumericLabel barDataValue = new NumericLabel();

        /// <summary>
        ///   Sub headline coordinates for graph
        /// </summary>
        internal ChartTitle subHead = new ChartTitle();

        /// <summary>
        ///   Footer coordinates for graph
        /// </summary>
        internal ChartTitle footer = new ChartTitle();

        /// <summary>
        ///   Tooltip object for graph
        /// </summary>
        internal DataToolTip datatooltip = new DataToolTip(null);

        /// <summary>
        ///   Flag if TRUE then Automatically setup the margins around the graph borders to fit the axis
        ///   (and mainTitle if enabled).
        /// </summary>
        internal bool autoFitGraphBorder = true;

        /// <summary>
        /// Hidden so the Forms designer does not write these runtime objects into generated code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static Font DefaultToolTipFont
        {
            get { return defaultToolTipFont; }
            set { defaultToolTipFont = value; }
        }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Axis XAxis
        {
            get { return (xAxis); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Axis XAxis2
        {
            get { return (xAxis2); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Axis YAxis
        {
            get { return (yAxis); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Axis YAxis2
        {
            get { return (yAxis2); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AxisLabels XAxisLab
        {
            get { return (xAxisLab); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AxisLabels XAxisLab2
        {
            get { return (xAxisLab2); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AxisLabels YAxisLab
        {
            get { return (yAxisLab); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AxisLabels YAxisLab2
        {
            get { return (yAxisLab2); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AxisTitle XAxisTitle
        {
            get { return (xAxisTitle); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AxisTitle YAxisTitle
        {
            get { return (yAxisTitle); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Grid XGrid
        {
            get { return (xGrid); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Grid YGrid
        {
            get { return (yGrid); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SimpleVersaPlot SimplePlotObj
        {
            get { return (simplePlotObj); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GroupVersaPlot GroupPlotObj
        {
            get { return (groupPlotObj); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NumericLabel BarDataValue
        {
            get { return (barDataValue); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static Font DefaultLegendFont
        {
            get { return defaultLegendFont; }
            set
            {
                // Null is ignored. The new font applies to graphs initialized afterwards, because
                // InitDefaults reads the static default.
                if (value != null)
                {
                    defaultLegendFont = value;
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static Font DefaultSubHeadFont
        {
            get { return defaultSubHeadFont; }
            set
            {
                if (value != null)
                {
                    defaultSubHeadFont = value;
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ChartTitle SubHead
        {
            get { return (subHead); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static Font DefaultFooterFont
        {
            get { return defaultFooterFont; }
            set
            {
                if (value != null)
                {
                    defaultFooterFont = value;
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ChartTitle Footer
        {
            get { return (footer); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataToolTip Datatooltip
        {
            get { return (datatooltip); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AutoFitGraphBorder
        {
            get { return (autoFitGraphBorder); }
            set { autoFitGraphBorder = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BarLineColor
        {
            get { return ((simplePlotObj.ChartObjAttributes.GetLineColor())); }
            set { simplePlotObj.ChartObjAttributes.SetLineColor(value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BarFillColor
        {
            get { return ((simplePlotObj.ChartObjAttributes.GetFillColor())); }
            set { simplePlotObj.ChartObjAttributes.SetFillColor(value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double BarLineWidth
        {
            get { return ((simplePlotObj.ChartObjAttributes.GetLineWidth())); }
            set { simplePlotObj.ChartObjAttributes.SetLineWidth(value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static string DefaultChartFontString
        {
            get { return defaultChartFontString; }
            set
            {
                // The static fonts were already built from the old family name. Changing this
                // affects only fonts created afterwards.
                if (value != null)
                {
                    defaultChartFontString = value;
                }
            }
        }

        #region new stuff

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double BarWidth
        {
            get { return barWidth; }
            set
            {
                barWidth = value;
                // barWidth is stored in time-base units and passed to the plot in milliseconds.
                // For example, 0.5 × 1000 = 500. Any non-zero value turns off automatic bar width.
                simplePlotObj.BarWidth = barWidth * timeBaseMultiplier;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ArrayList PlotObjectList
        {
            get { return (plotObjectList); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ArrayList DatasetList
        {
            get { return (datasetList); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RTVerticalScrollFrame GraphScrollFrame
        {
            get { return graphScrollFrame; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RTSimpleSingleValuePlot SingleValuePlot
        {
            get { return singleValuePlot; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ArrayList ProcessVariableArray
        {
            get { return (processVariableArray); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ArrayList SingleValuePlotList
        {
            get { return singleValuePlotList; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime StartTime
        {
            get { return startTime; }
            // Elapsed time is measured from this value, so it should be set before the first
            // update.
            set { startTime = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public StandardLegend ChartLegend
        {
            get { return chartLegend; }
            set { chartLegend = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RTAlarmIndicator AlarmIndicator
        {
            get { return alarmIndicator; }
        }

        internal double barWidth;
        internal bool datasetInitFlag;
        internal static string defaultChartFontString = "Microsoft Sans Serif";

        /// <summary>
        ///   Default font for the sub head text.
        /// </summary>
        internal static Font defaultSubHeadFont = new Font(defaultChartFontString, 10, FontStyle.Bold);

        /// <summary>
        ///   Default font for the footer text.
        /// </summary>
        internal static Font defaultFooterFont = new Font(defaultChartFontString, 10, FontStyle.Bold);

        /// <summary>
        ///   Default font for the tooltip text.
        /// </summary>
        internal static Font defaultToolTipFont = new Font(defaultChartFontString, 10, FontStyle.Regular);

        /// <summary>
        ///   Default font for the legend item text
        /// </summary>
        internal static Font defaultLegendFont = new Font(defaultChartFontString, 10, FontStyle.Regular);

        /// <summary>
        ///   List of plot objects.
        /// </summary>
        internal ArrayList plotObjectList = new ArrayList();

        /// <summary>
        ///   Simple plot object.
        /// </summary>
        internal SimpleVersaPlot simplePlotObj = new SimpleVersaPlot();

        /// <summary>
        ///   Group plot object
        /// </summary>
        internal GroupVersaPlot groupPlotObj = new GroupVersaPlot();

        /// <summary>
        ///   Alarm indicator object
        /// </summary>
        internal RTAlarmIndicator alarmIndicator = new RTAlarmIndicator();

        /// <summary>
        ///   Flag used to indicate whether the graph is in the init phase - used for creating axes.
        /// </summary>
        internal bool initFlag = true;

        /// <summary>
        ///   Y scale type, elapsedTime (default), time, or cartesian
        /// </summary>
        internal int yScaleType = CoordinateScaleType.ELAPSEDTIME;

        /// <summary>
        ///   Scroll frame on which the bar chart is drawn.
        /// </summary>
        internal RTVerticalScrollFrame graphScrollFrame = new RTVerticalScrollFrame();

        /// <summary>
        ///   List of single values to be display on the Y axis. Normally used when the Y axis is providing
        ///   the time across the bottom axis.
        /// </summary>
        internal ArrayList singleValuePlotList = new ArrayList();

        /// <summary>
        ///   Single value to be display on the Y axis. Normally used when the Y axis is providing
        ///   the time across the bottom axis.
        /// </summary>
        internal RTSimpleSingleValuePlot singleValuePlot;

        /// <summary>
        ///   Start time for generating elapsed time value for Y axis
        /// </summary>
        private DateTime startTime = DateTime.Now;

        /// <summary>
        ///   Delta T sample interval, default 0.1
        /// </summary>
        private double sampleInterval = 0.1;

        /// <summary>
        ///   Time value for last update
        /// </summary>
        private double lastTime = 0;

        /// <summary>
        ///   Initial time span of the graph, in seconds.
        /// </summary>
        private int initialTimeSpanSeconds = 100;

        /// <summary>
        ///   Time base of the graph - the scaling of the time coordinates in either seconds, minutes, hours.
        /// </summary>
        internal int graphTimeBase = TimeCoordinates.SECONDS;

        /// <summary>
        ///   Multiplier used to adjust time coordinate to represented time base in use (ms, sec, min, hr)
        /// </summary>
        internal double timeBaseMultiplier = 1000;

        /// <summary>
        ///   Number of updates processed so far.
        /// </summary>
        private int updateCount = 0;

        /// <summary>
        ///   Font used for legend text.
        /// </summary>
        private Font legendFont = new Font(defaultChartFontString, 10, FontStyle.Bold);

        private StandardLegend chartLegend;

        /// <summary>
        ///   Default legend attribute plot label list.
        /// </summary>
        private ChartAttribute legendAttributes = new ChartAttribute(Color.White, 1.0, DashStyle.Solid);

        #endregion

        #endregion

        /// <summary>
        /// This returns milliseconds per unit of the time base. MINUTES gives 60,000, so 5 minutes
        /// is 300,000 ms. The calendar bases give 60,000 × 24 × 60 = 86,400,000 ms, one day.
        /// Unknown values fall back to seconds.
        /// </summary>
        private double CalcTimeBaseMutliplier(int timebase)
        {
            double multiplier = 1000;
            switch (timebase)
            {
                default:
                case TimeCoordinates.SECONDS:
                    multiplier = 1000.0; // same as ms
                    break;
                case TimeCoordinates.MILLISECONDS:
                    multiplier = 1.0;
                    break;
                case TimeCoordinates.MINUTES:
                    multiplier = 60000.0;
                    break; // milliseconds in a minute
                case TimeCoordinates.HOURS:
                    multiplier = 3600000.0;
                    break;
                case TimeCoordinates.CALENDARDAYSONLY:
                case TimeCoordinates.CALENDARDAYS:
                case TimeCoordinates.CALENDARWEEKDAYS:
                    multiplier = (double) 60000.0*24*60;
                    break;
            }
            return (multiplier);
        }

        public override void FormatOptions(int format)
        {
        }

        #region class0_2

        /// <summary>
        ///   Constructor.
        /// </summary>
        public RTAutoVerticalScrollGraph()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            double minx = 0, maxy = 10;

            InitCoordinateSystem(CoordinateScaleType.ELAPSEDTIME);

            timeBaseMultiplier = CalcTimeBaseMutliplier(graphTimeBase);

            // The default view spans X 0 to 10 and Y 0 to 100 s × 1000 = 100,000 ms of elapsed
            // time.
            CartesianCoordinates c = new CartesianCoordinates(minx, 0, maxy, initialTimeSpanSeconds*timeBaseMultiplier);

            // This carries the inherited graph border into the new scale. Without it the scale
            // would keep its own default frame.
            if (graphBorder != null)
            {
                c.GraphBorderFrame = (Rectangle2D) graphBorder.Clone();
            }
            // This copies the bounds into the ElapsedTimeCoordinates created just above rather
            // than replacing that object.
            coordinateSystem.Copy(c);
            InitDefaults();
        }

        /// <summary>
        ///   Constructor.
        /// </summary>
        /// <param name="minx"> </param>
        /// <param name="miny"> </param>
        /// <param name="maxx"> </param>
        /// <param name="maxy"> </param>
        public void InitRTAutoScrollGraph(double minx, double miny, double maxx, double maxy)
        {
            // The time base is forced to milliseconds, giving a multiplier of 1, so miny and maxy
            // are used as given.
            graphTimeBase = TimeCoordinates.MILLISECONDS;
            timeBaseMultiplier = CalcTimeBaseMutliplier(graphTimeBase);

            InitCoordinateSystem(CoordinateScaleType.CARTESIAN);

            coordinateSystem.SetCoordinateBounds(minx, miny*timeBaseMultiplier, maxx, timeBaseMultiplier*maxy);
            InitDefaults();
        }

        /// <summary>
        ///   Constructor.
        /// </summary>
        /// <param name="minx"> </param>
        /// <param name="miny"> </param>
        /// <param name="maxx"> </param>
        /// <param name="maxy"> </param>
        public void InitRTAutoScrollGraph(double minx, TimeSpan miny, double maxx, TimeSpan maxy)
        {
            graphTimeBase = TimeCoordinates.MILLISECONDS;
            timeBaseMultiplier = CalcTimeBaseMutliplier(graphTimeBase);

            InitCoordinateSystem(CoordinateScaleType.ELAPSEDTIME);

            // TotalMilliseconds matches the multiplier of 1 set above.
            coordinateSystem.SetCoordinateBounds(minx, miny.TotalMilliseconds, maxx, maxy.TotalMilliseconds);
            InitDefaults();
        }

        /// <summary>
        ///   Constructor.
        /// </summary>
        /// <param name="minx"> </param>
        /// <param name="miny"> </param>
        /// <param name="maxx"> </param>
        /// <param name="maxy"> </param>
        public void InitRTAutoScrollGraph(double minx, double miny, double maxx, double maxy, int scaletype)
        {
            graphTimeBase = TimeCoordinates.MILLISECONDS;
            timeBaseMultiplier = CalcTimeBaseMutliplier(graphTimeBase);
            InitCoordinateSystem(scaletype);
            coordinateSystem.SetCoordinateBounds(minx, timeBaseMultiplier*miny, maxx, timeBaseMultiplier*maxy);
            InitDefaults();
        }

        /// <summary>
        ///   Constructor.
        /// </summary>
        /// <param name="minx"> </param>
        /// <param name="miny"> </param>
        /// <param name="maxx"> </param>
        /// <param name="maxy"> </param>
        public void InitRTAutoScrollGraph(double minx, DateTime miny, double maxx, DateTime maxy)
        {
            ChartCalendar mincal = new ChartCalendar(miny);
            ChartCalendar maxcal = new ChartCalendar(maxy);
            // The cast to TimeCoordinates below depends on InitCoordinateSystem(TIME) having
            // created that type, so this call must come first.
            InitCoordinateSystem(CoordinateScaleType.TIME);
            graphTimeBase = TimeCoordinates.MILLISECONDS;
            timeBaseMultiplier = CalcTimeBaseMutliplier(graphTimeBase);
            ((TimeCoordinates) coordinateSystem).SetTimeCoordinateBounds(minx, mincal, maxx, maxcal);
            InitDefaults();
        }

        /// <summary>
        ///   Constructor.
        /// </summary>
        /// <param name="minx"> </param>
        /// <param name="miny"> </param>
        /// <param name="maxx"> </param>
        /// <param name="maxy"> </param>
        public void InitRTAutoScrollGraph(double minx, ChartCalendar miny, double maxx, ChartCalendar maxy)
        {
            InitCoordinateSystem(CoordinateScaleType.TIME);
            graphTimeBase = TimeCoordinates.MILLISECONDS;
            timeBaseMultiplier = CalcTimeBaseMutliplier(graphTimeBase);
            ((TimeCoordinates) coordinateSystem).SetTimeCoordinateBounds(minx, miny, maxx, maxy);
            InitDefaults();
        }

        /// <summary>
        ///   Constructor.
        /// </summary>
        /// <param name="minx"> </param>
        /// <param name="miny"> </param>
        /// <param name="maxx"> </param>
        /// <param name="maxy"> </param>
        public RTAutoVerticalScrollGraph(double minx, double miny, double maxx, double maxy)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            InitRTAutoScrollGraph(minx, miny, maxx, maxy, CoordinateScaleType.CARTESIAN);
        }

        /// <summary>
        ///   Constructor.
        /// </summary>
        /// <param name="minx"> </param>
        /// <param name="miny"> </param>
        /// <param name="maxx"> </param>
        /// <param name="maxy"> </param>
        public RTAutoVerticalScrollGraph(double minx, TimeSpan miny, double maxx, TimeSpan maxy)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            InitRTAutoScrollGraph(minx, miny, maxx, maxy);
        }

        /// <summary>
        ///   Constructor.
        /// </summary>
        /// <param name="minx"> </param>
        /// <param name="miny"> </param>
        /// <param name="maxx"> </param>
        /// <param name="maxy"> </param>
        public RTAutoVerticalScrollGraph(double minx, DateTime miny, double maxx, DateTime maxy)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            InitRTAutoScrollGraph(minx, miny, maxx, maxy);
        }

        /// <summary>
        ///   Constructor.
        /// </summary>
        /// <param name="minx"> </param>
        /// <param name="miny"> </param>
        /// <param name="maxx"> </param>
        /// <param name="maxy"> </param>
        public RTAutoVerticalScrollGraph(double minx, ChartCalendar miny, double maxx, ChartCalendar maxy)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            InitRTAutoScrollGraph(minx, miny, maxx, maxy);
        }

        /// <summary>
        /// </summary>
        /// <param name="minx"> </param>
        /// <param name="miny"> </param>
        /// <param name="maxx"> </param>
        /// <param name="maxy"> </param>
        public void SetInitialScale(double minx, double miny, double maxx, double maxy, int scaletype)
        {
            // This replaces the scale without calling InitDefaults. Existing axes, labels and
            // plots are kept and are re-pointed to the new scale by UpdateCoordinateSystems in
            // BuildChart.
            graphTimeBase = TimeCoordinates.MILLISECONDS;
            timeBaseMultiplier = CalcTimeBaseMutliplier(graphTimeBase);
            InitCoordinateSystem(scaletype);
            coordinateSystem.SetCoordinateBounds(minx, timeBaseMultiplier*miny, maxx, timeBaseMultiplier*maxy);
        }

        /// <summary>
        ///   Default attributes for the bar chart.
        /// </summary>
        private void InitDefaults()
        {
            // Axes, labels, titles, tooltip and legend are rebuilt only while initFlag is set.
            if (initFlag)
            {
                graphBackground = new Background(coordinateSystem, Background.GRAPH, Color.White);
                graphBackground.ChartObjAttributes = new ChartAttribute(Color.LightBlue, 3, DashStyle.Solid,
                                                                        Color.LightBlue);
                faceplateBackground = true; // set to false for no faceplate

                plotBackground = new Background(coordinateSystem, Background.PLOT, Color.White);

                xAxis = coordinateSystem.GetCompatibleAxis(0);
                xAxis.ChartObjScale = coordinateSystem;
                xAxis2 = coordinateSystem.GetCompatibleAxis(0);
                xAxis2.ChartObjScale = coordinateSystem;

                yAxis = coordinateSystem.GetCompatibleAxis(1);
                yAxis.ChartObjScale = coordinateSystem;
                yAxis2 = coordinateSystem.GetCompatibleAxis(1);
                yAxis2.ChartObjScale = coordinateSystem;

                xAxisLab = xAxis.GetCompatibleAxisLabels();
                xAxisLab.SetTextFont(defaultAxisLabelsFont);
                xAxisLab.ChartObjScale = coordinateSystem;
                xAxisLab2 = xAxis2.GetCompatibleAxisLabels();
                xAxisLab2.SetTextFont(defaultAxisLabelsFont);
                xAxisLab2.ChartObjEnable = GraphObj.OFF;
                xAxisLab2.ChartObjScale = coordinateSystem;
                yAxisLab = yAxis.GetCompatibleAxisLabels();
                // Under an elapsed-time scale the compatible labels are replaced by elapsed-time
                // labels on the same axis.
                if (yScaleType == CoordinateScaleType.ELAPSEDTIME)
                {
                    yAxisLab = new ElapsedTimeAxisLabels(yAxis);
                }
                yAxisLab.SetTextFont(defaultAxisLabelsFont);
                yAxisLab.ChartObjScale = coordinateSystem;

                yAxisLab2 = yAxis2.GetCompatibleAxisLabels();
                yAxisLab2.SetTextFont(defaultAxisLabelsFont);
                if (yScaleType == CoordinateScaleType.ELAPSEDTIME)
                {
                    yAxisLab2 = new ElapsedTimeAxisLabels(yAxis2);
                }
                yAxisLab2.ChartObjEnable = GraphObj.OFF;
                yAxisLab2.ChartObjScale = coordinateSystem;

                xAxisTitle = new AxisTitle(xAxis, defaultAxisLabelsFont, "");
                yAxisTitle = new AxisTitle(yAxis, defaultAxisLabelsFont, "");

                xGrid = new Grid(xAxis, yAxis, Grid.FIRST, Grid.MAJORGRID);
                yGrid = new Grid(xAxis, yAxis, Grid.SECOND, Grid.MAJORGRID);

                mainTitle = new ChartTitle(coordinateSystem, defaultMainTitleFont, "");
                subHead = new ChartTitle(coordinateSystem, defaultSubHeadFont, "", ChartTitle.SUBHEAD, 0);
                // The sub head and footer start hidden. BuildChart adds their height to the
                // margins only when they are enabled.
                subHead.ChartObjEnable = GraphObj.OFF;
                footer = new ChartTitle(coordinateSystem, defaultFooterFont, "", ChartTitle.FOOTER, 0);
                footer.ChartObjEnable = GraphObj.OFF;

                datatooltip = new DataToolTip(this);
                datatooltip.XValueTemplate.TextFont = defaultToolTipFont;
                datatooltip.YValueTemplate.TextFont = defaultToolTipFont;
                datatooltip.TextTemplate.TextFont = defaultToolTipFont;
                datatooltip.SetDataToolTipFormat(DataToolTip.STANDARDTOOLTIP);
                datatooltip.GetToolTipSymbol().SetSymbolNumber(0);

                datatooltip.SetEnable(true);

                legendFont = defaultLegendFont;
                // This position is provisional. BuildChart moves the legend below the plot with
                // SetLocation on every build.
                chartLegend = new StandardLegend(0.1, 0.9, 0.88, 0.075, legendAttributes, StandardLegend.BORDERCHART);
                // With line and fill off the legend has no visible box.
                ChartLegend.ChartObjAttributes.LineFlag = false;
                ChartLegend.ChartObjAttributes.FillFlag = false;
            }

            // The alarms are re-created and appended to alarmList on every call. Calling an
            // InitRTAutoScrollGraph overload again on an existing graph adds three more, and only
            // channels created afterwards use the new ones.
            lowAlarm = new RTAlarm(RTAlarm.LOWALARM, 0);
            lowAlarm.AlarmMessage = "Low Alarm"; // alarm label
            lowAlarm.AlarmSymbolColor = Color.Blue;
            lowAlarm.AlarmTextColor = Color.Blue;

            highAlarm = new RTAlarm(RTAlarm.HIGHALARM, 1000);
            highAlarm.AlarmMessage = "High Alarm"; // alarm label
            highAlarm.AlarmSymbolColor = Color.Red;
            highAlarm.AlarmTextColor = Color.Red;

            setpointAlarm = new RTAlarm(RTAlarm.SETPOINTALARM, 1000);
            setpointAlarm.AlarmMessage = ""; // alarm label
            setpointAlarm.AlarmSymbolColor = Color.Green;
            setpointAlarm.AlarmTextColor = Color.Green;

            alarmList.Add(lowAlarm);
            alarmList.Add(highAlarm);
            alarmList.Add(setpointAlarm);
        }

        /// <summary>
        ///   Sets the default coordinate systems
        /// </summary>
        private void UpdateCoordinateSystems()
        {
            // setup all the graph objects to use the same coordinate system.
            graphBackground.ChartObjScale = coordinateSystem;
            plotBackground.ChartObjScale = coordinateSystem;
            xAxis.ChartObjScale = coordinateSystem;
            xAxis2.ChartObjScale = coordinateSystem;
            yAxis.ChartObjScale = coordinateSystem;
            yAxis2.ChartObjScale = coordinateSystem;

            xAxisLab.ChartObjScale = coordinateSystem;
            yAxisLab.ChartObjScale = coordinateSystem;
            yAxisLab2.ChartObjScale = coordinateSystem;

            xAxisTitle.ChartObjScale = coordinateSystem;
            yAxisTitle.ChartObjScale = coordinateSystem;

            xGrid.ChartObjScale = coordinateSystem;
            yGrid.ChartObjScale = coordinateSystem;

            mainTitle.ChartObjScale = coordinateSystem;
            subHead.ChartObjScale = coordinateSystem;
            footer.ChartObjScale = coordinateSystem;

            datatooltip.ChartObjScale = coordinateSystem;

            for (int i = 0; i < plotObjectList.Count; i++)
            {
                ChartPlot bplot = (ChartPlot) plotObjectList[i];
                bplot.ChartObjScale = coordinateSystem;
            }

            for (int i = 0; i < singleValuePlotList.Count; i++)
            {
                RTSimpleSingleValuePlot plot = (RTSimpleSingleValuePlot) singleValuePlotList[i];
                plot.ChartObjScale = coordinateSystem;
            }
        }

        /// <summary>
        ///   Creates a process variable for a new channel and adds it to the process variable list.
        /// </summary>
        /// <param name="tag"> </param>
        private void InitRTProcessVar(string tag)
        {
            ChartAttribute frameAttr = new ChartAttribute(Color.Green, 1.0, DashStyle.Solid, Color.Green);

            // processVariable is overwritten with each new channel. The single-value update
            // overloads therefore target the last channel added.
            processVariable = new RTProcessVar(tag, frameAttr);
            // Each new channel starts with a value range of −500 to 1000 and a default display
            // range of 0 to 100.
            processVariable.MinimumValue = -500;
            processVariable.MaximumValue = 1000;
            processVariable.DefaultMinimumDisplayValue = 0;
            processVariable.DefaultMaximumDisplayValue = 100;
            // Every channel gets the same three alarm objects. Changing a limit or colour on
            // lowAlarm, highAlarm or setpointAlarm changes it for all channels.
            processVariable.AddAlarm(lowAlarm);
            processVariable.AddAlarm(highAlarm);
            processVariable.AddAlarm(setpointAlarm);
            processVariable.DatasetEnableUpdate = true;
            processVariableArray.Add(processVariable);
        }

        #endregion class0_2

        #region addrtplotobject

        /// <summary>
        ///   Creates a external object to graph valu
        /// </summary>
        /// <param name="plottype"> </param>
        /// <param name="colr"> </param>
        /// <param name="tag"> </param>
        public void InitSimpleRTPlotObject(int plottype, Color colr, string tag)
        {
            plotAttrib = new ChartAttribute(colr, 1, DashStyle.Solid, colr);

            // simplePlotObj is replaced per channel. BarLineColor, BarFillColor, BarLineWidth and
            // BarWidth act only on the most recently added plot.
            simplePlotObj = new SimpleVersaPlot(coordinateSystem, null, plotAttrib);
            simplePlotObj.PlotType = plottype;

            InitRTProcessVar(tag);
            // The first channel creates the scroll frame around its process variable, and later
            // channels are attached to that frame. InitRTProcessVar must run first because both
            // paths use processVariable.
            if (graphScrollFrame.RTDataSource.Count == 0)
            {
                graphScrollFrame = new RTVerticalScrollFrame(this, processVariable, coordinateSystem, PageScrolling.AUTOPAGE);
                    // swayed by points added - default behavior
                graphScrollFrame.ScrollRescaleMargin = 0.10;
            }
            else
            {
                graphScrollFrame.AddProcessVar(processVariable);
            }

            simplePlotObj.SetFastClipMode(SimplePlot.FASTXCLIP);
            // Swapping coordinates plots the value along X and time along Y, which gives the
            // vertical scroll.
            simplePlotObj.SetCoordinateSwap(true);

            singleValuePlot = new RTSimpleSingleValuePlot(coordinateSystem, simplePlotObj, processVariable);
            AddChartObject(singleValuePlot);
            // singleValuePlotList, plotObjectList, processVariableArray and the legend items grow
            // together, one entry per channel. EnableChannel relies on them sharing an index.
            singleValuePlotList.Add(singleValuePlot);
            plotObjectList.Add(simplePlotObj);

            SetDefaultPlotAttributes(simplePlotObj, colr);
            chartLegend.AddLegendItem(tag, simplePlotObj, legendFont);
        }

        // adds an area object 
        public void AddRTPlotObject(int plottype, Color colr, string tag)
        {
            InitSimpleRTPlotObject(plottype, colr, tag);
        }

        #endregion addrtplotobject

        #region newstuff

        /// <summary>
        ///   Returns the graph rectangle for an axis labels object - combines the rectangle of the axis
        ///   and the axis labels
        /// </summary>
        /// <param name="lab"> </param>
        /// <returns> </returns>
        internal Rectangle2D GetAxisRect(AxisLabels lab)
        {
            GraphicsPath valueRectPath, labRectPath;
            RectangleF valueRect, valueLabRect, union;
            // Bounding boxes come from the last render, so this returns meaningful sizes only
            // after PreRender. When the labels are disabled only the axis itself counts.
            valueRectPath = lab.BaseAxis.BoundingBox;
            labRectPath = lab.BoundingBox;
            valueRect = valueRectPath.GetBounds();
            valueLabRect = labRectPath.GetBounds();
            if (lab.ChartObjEnable == GraphObj.ON)
            {
                union = RectangleF.Union(valueRect, valueLabRect);
            }
            else
                union = valueRect;

            Rectangle2D rect = new Rectangle2D(union);
            return (rect);
        }

        /// <summary>
        ///   Sets the default attributes of a plot according to its plot type.
        /// </summary>
        /// <param name="plot"> </param>
        /// <param name="colr"> </param>
        public void SetDefaultPlotAttributes(SimpleVersaPlot plot, Color colr)
        {
            switch (plot.PlotType)
            {
                // Plot types not listed keep their attributes unchanged.
                default:
                    break;

                case SimpleVersaPlot.HISTOGRAM:
                    plot.ChartObjAttributes.FillFlag = true;
                    plot.ChartObjAttributes.PrimaryColor = colr;
                    plot.ChartObjAttributes.FillColor = colr;
                    // Colours are set on ChartObjAttributes first and then copied, so the line and
                    // symbol attributes follow them. The histogram outline is drawn unfilled.
                    plot.LineAttributes.Copy(plot.ChartObjAttributes);
                    plot.LineAttributes.FillFlag = false;
                    plot.SymbolAttributes.Copy(plot.ChartObjAttributes);
                    break;

                case SimpleVersaPlot.QCLINE:
                    plot.ChartObjAttributes.FillFlag = false;
                    plot.ChartObjAttributes.PrimaryColor = colr;
                    plot.LineWidth = 2.0;
                    plot.LineAttributes.Copy(plot.ChartObjAttributes);
                    break;

                case SimpleVersaPlot.QCAREA:
                    plot.ChartObjAttributes.FillFlag = true;
                    plot.ChartObjAttributes.PrimaryColor = colr;
                    plot.ChartObjAttributes.FillColor = colr;
                    break;

                case SimpleVersaPlot.QCSYMBOL:
                    plot.ChartObjAttributes.FillFlag = true;
                    plot.ChartObjAttributes.PrimaryColor = colr;
                    plot.ChartObjAttributes.FillColor = colr;
                    plot.SymbolAttributes.Copy(plot.ChartObjAttributes);
                    break;

                case SimpleVersaPlot.IMPULSE:
                    break;
            }
        }

        /// <summary>
        ///   Function to initialize the title, x-axes, y-axis strings for successive plotting of new data.
        /// </summary>
        /// <param name="title">main title - defaults to centered under the plot area</param>
        /// <param name="xtitle"> x axis title - horizontal axis (default, data time)</param>
        /// <param name="ytitle"> y axis title - vertical axis (default unused)</param>
        public void InitStrings(string title, string xtitle, string ytitle)
        {
            mainTitle.TextString = title;
            xAxisTitle.TextString = xtitle;
            yAxisTitle.TextString = ytitle;
        }

        /// <summary>
        ///   Function to initialize the title, x-axes, y-axis strings for successive plotting of new data.
        /// </summary>
        /// <param name="title">main title - defaults to centered under the plot area</param>
        public void InitStrings(string title)
        {
            mainTitle.TextString = title;
        }

        /// <summary>
        ///   Returns the average interval between the x values of a dataset.
        /// </summary>
        private double GetAverageInterval(ChartDataset ds)
        {
            // This divides the X range by the point count. For example, a range of 0 to 900 over
            // 10 points gives 90. With no points the division is by zero and yields infinity or
            // NaN.
            double avgInterval = (ds.GetDatasetMax(0) - ds.GetDatasetMin(0))/ds.NumberDatapoints;
            return avgInterval;
        }

        /// <summary>
        ///   Initializes the coordinate system the axis system.
        /// </summary>
        /// <param name="coords">the type of coordinate system.</param>
        public void InitCoordinateSystem(int coords)
        {
            yScaleType = coords;
            switch (coords)
            {
                case CoordinateScaleType.CARTESIAN:
                    coordinateSystem = new CartesianCoordinates(0, 0); // calls cartesian constructor
                    break;
                default:
                case CoordinateScaleType.ELAPSEDTIME:
                    coordinateSystem = new ElapsedTimeCoordinates(0, 4);
                    break;
                case CoordinateScaleType.TIME:
                    coordinateSystem = new TimeCoordinates(0, 2);
                    break;
            } // end switch          
            // Setting initFlag makes the next InitDefaults rebuild the axes, labels, titles and
            // legend to suit the new scale. This method does not rebuild them itself.
            initFlag = true;
        }

        public override void BuildChart()
        {
            BuildChart(this);
        }


        /// <summary>
        /// </summary>
        public void BuildChart(ChartView chartVu)
        {
            double bord = graphBackground.ChartObjAttributes.LineWidth;
            double minFrameHorz = 4;
            double minFrameVert = 16;

            if (resetOnDraw == true)
            {
                chartVu.ResetChartObjectList();
            }

            // InitCoordinateSystem and SetInitialScale replace the coordinateSystem object. Every
            // axis, label, grid, title and plot holds a reference and must be re-pointed before
            // building.
            UpdateCoordinateSystems();
            BuildBackground(chartVu);
            chartVu.AddChartObject(plotBackground);

            xAxis.CalcAutoAxis();
            chartVu.AddChartObject(xAxis);

            xAxis2.CalcAutoAxis();
            // Intercepting at the scale maximum places this axis on the far side of the plot.
            // Negative ticks then point into the plot area.
            xAxis2.AxisIntercept = coordinateSystem.ScaleMaxY;
            xAxis2.AxisTickDir = Axis.NEGATIVE;
            chartVu.AddChartObject(xAxis2);

            yAxis.CalcAutoAxis();
            chartVu.AddChartObject(yAxis);

            yAxis2.CalcAutoAxis();
            yAxis2.AxisIntercept = coordinateSystem.ScaleMaxX;
            yAxis2.AxisTickDir = Axis.NEGATIVE;
            chartVu.AddChartObject(yAxis2);

            xAxisLab.SetBaseAxis(xAxis);
            xAxisLab.CalcAutoAxisLabels();
            chartVu.AddChartObject(xAxisLab);

            xAxisLab2.SetBaseAxis(xAxis2);
            xAxisLab2.CalcAutoAxisLabels();
            xAxisLab2.AxisLabelsDir = AxisLabels.NEGAXISLABELS;
            chartVu.AddChartObject(xAxisLab2);

            yAxisLab.SetBaseAxis(yAxis);
            yAxisLab.CalcAutoAxisLabels();
            chartVu.AddChartObject(yAxisLab);

            yAxisLab2.SetBaseAxis(yAxis2);
            yAxisLab2.CalcAutoAxisLabels();
            yAxisLab2.AxisLabelsDir = AxisLabels.NEGAXISLABELS;
            chartVu.AddChartObject(yAxisLab2);

            chartVu.AddChartObject(yAxisTitle);
            chartVu.AddChartObject(xAxisTitle);

            xGrid.ChartObjClipping = GraphObj.BORDERCLIP;
            chartVu.AddChartObject(xGrid);
            yGrid.ChartObjClipping = GraphObj.BORDERCLIP;
            chartVu.AddChartObject(yGrid);

            // build the graph objects        
            for (int i = 0; i < plotObjectList.Count; i++)
            {
                ChartPlot bplot = (ChartPlot) plotObjectList[i];

                // Bar width is a fixed value of 1/2 the sample interval duration.
                if (barWidth == 0)
                {
                    // A barWidth of 0 means automatic: half the sample interval, in milliseconds.
                    // For example, the initial sampleInterval of 0.1 × 0.5 × 1000 gives 50.
                    bplot.BarWidth = sampleInterval*defaultBarWidthFraction*timeBaseMultiplier;
                }
            }

            // add the objects - here its ok to clear all and add all back in - graphics don't take much resource.
            for (int i = 0; i < singleValuePlotList.Count; i++)
            {
                chartVu.AddChartObject((RTPlot) singleValuePlotList[i]);
            }


            if (singleValuePlotList.Count > 0)
            {
                // The alarm indicator attaches to the left axis and tracks the first channel only.
                alarmIndicator.InitRTAlarmIndicator(this.YAxis, (RTPlot) singleValuePlotList[0]);
                alarmIndicator.AlarmIndicatorMode = RTAlarmIndicator.ATTACHED;
                alarmIndicator.ChartObjClipping = ChartObjs.AXISCLIP;
                chartVu.AddChartObject(alarmIndicator);
            }

            chartVu.AddChartObject(mainTitle);
            chartVu.AddChartObject(subHead);
            chartVu.AddChartObject(footer);

            datatooltip.SetChartObjComponent(chartVu);
            chartVu.AddChartObject(graphScrollFrame);
            chartVu.AddChartObject(chartLegend);

            // The objects must be pre-rendered before the margin code below. GetAxisRect and the
            // BoundingBoxRect/RenderedLegendRectangle sizes it reads come from that render.
            PreDrawGraphObjects();

            // draw the graph then calculate the margins, set the border, then redarw
            if (autoFitGraphBorder == false)
            {
                double legendDeltaY = 0;
                // Without auto-fit the frame comes straight from graphBorder, so graphBorder must
                // be set. The legend is then pinned under the frame.
                coordinateSystem.GraphBorderFrame = (Rectangle2D) graphBorder.Clone();
                // bord is in pixels and is normalized by the control height. For example, 3 px on
                // a 400 px control is 0.0075.
                legendDeltaY = chartLegend.LegendHeight + bord/this.DisplayRectangle.Height;
                chartLegend.SetLocation(coordinateSystem.GraphBorderFrame.X, 1.0 - legendDeltaY);
                return;
            }

            double yPos = minFrameHorz;

            Rectangle2D r;

            r = GetAxisRect(yAxisLab);
            // the X position is the lab width plus the tick marks plus the axis title         
            if (yAxisTitle.ChartObjEnable == GraphObj.ON)
            {
                // Pixel width is converted to a fraction of the control width. Example: labels 40
                // + border 3 + 1.5 × title font height 16 = 67 px, which on a 670 px control puts
                // the left edge at 0.1.
                yPos = r.Width + bord + 1.5*yAxisTitle.TextFont.Height;
            }
            else
            {
                yPos = r.Width + bord;
            }

            coordinateSystem.GraphBorderFrame.X = yPos/this.DisplayRectangle.Width;

            // The right margin reserves minFrameVert plus two borders around the right-axis
            // labels. Example: 16 + 3 + 30 + 3 = 52 px, so X2 = 1 − 52/Width.
            yPos = minFrameVert + bord;
            r = GetAxisRect(yAxisLab2);
            yPos += r.Width + bord;

            coordinateSystem.GraphBorderFrame.SetX2(1.0 - yPos/this.DisplayRectangle.Width);

            yPos = bord;
            // The top margin stacks the top-axis labels, then the main title (or minFrameHorz when
            // the title is off), then the sub head, each with a border.
            r = GetAxisRect(xAxisLab2);
            yPos += r.Height + bord;

            // Get the height of the string used for the main title 
            if (mainTitle.ChartObjEnable == GraphObj.ON)
            {
                yPos += mainTitle.BoundingBoxRect.Height + bord;
            }
            else
            {
                yPos += minFrameHorz;
            }
            // Get the height of the string used for the sub head 
            if (subHead.ChartObjEnable == GraphObj.ON)
            {
                yPos += subHead.BoundingBoxRect.Height + bord;
            }

            coordinateSystem.GraphBorderFrame.Y = yPos/this.DisplayRectangle.Height;

            if (subHead.ChartObjEnable == GraphObj.ON)
            {
                // r still holds the top-axis label rectangle here. Moving the xAxisLab measurement
                // above this block would change the sub-head nudge.
                yPos = r.Height;
                subHead.TextNudge.Y = -yPos;
            }

            // The bottom margin stacks the bottom-axis labels, the x title, the legend (with two
            // borders) and the footer.
            r = GetAxisRect(xAxisLab);
            yPos = r.Height + bord;

            if (xAxisTitle.ChartObjEnable == GraphObj.ON)
            {
                yPos += xAxisTitle.BoundingBoxRect.Height + bord;
            }

            if (chartLegend.ChartObjEnable == GraphObj.ON)
            {
                yPos += chartLegend.RenderedLegendRectangle.Height + 2*bord;
            }

            if (footer.ChartObjEnable == GraphObj.ON)
            {
                yPos += footer.BoundingBoxRect.Height + bord;
            }

            coordinateSystem.GraphBorderFrame.SetY2(1.0 - yPos/this.DisplayRectangle.Height);

            yPos = 0;

            if (footer.ChartObjEnable == GraphObj.ON)
            {
                yPos += footer.BoundingBoxRect.Height + bord;
            }
            yPos = yPos + bord;
            // This puts the legend just above the footer. Example: legend 30 + footer 20 + border
            // 3 + border 3 = 56 px; on a 560 px control yPos is 0.1, so the legend sits at 0.9.
            yPos = (chartLegend.RenderedLegendRectangle.Height + yPos) / this.DisplayRectangle.Height;
            chartLegend.SetLocation(coordinateSystem.GraphBorderFrame.X, 1.0 - yPos);
        }

        private void CalcAutoBarWidth()
        {
            for (int i = 0; i < plotObjectList.Count; i++)
            {
                ChartPlot bplot = (ChartPlot) plotObjectList[i];
                if (barWidth == 0)
                {
                    if (updateCount > 0)
                    {
                        // No timeBaseMultiplier is applied here, unlike in BuildChart, so the
                        // width stays in the units of sampleInterval. Example: 200 × 0.5 = 100.
                        bplot.BarWidth = sampleInterval*defaultBarWidthFraction;
                    }
                    else
                        bplot.BarWidth = 0.0; // use automatic scaling until sampling sample rate is known
                }
            }
        }

        public void UpdateScrollGraph(double[] values, bool updatedraw)
        {
            DateTime sampleTime = DateTime.Now;
            ChartCalendar cal = new ChartCalendar(sampleTime);

            // DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds since startTime.
            // For example, 2.5 s after start the difference is 25,000,000 ticks, which gives 2500
            // ms. Under a TIME scale the calendar milliseconds of the sample replace this value.
            double elapsedMsecTm = (sampleTime.Ticks - startTime.Ticks)/10000.0;
            if (yScaleType == CoordinateScaleType.TIME)
                elapsedMsecTm = cal.GetCalendarMsecs();

            // On the first call lastTime is still 0, so sampleInterval is the whole time since
            // startTime (or the full calendar milliseconds under TIME). A meaningful interval
            // needs at least two updates.
            sampleInterval = elapsedMsecTm - lastTime;
            lastTime = elapsedMsecTm;
            CalcAutoBarWidth();
           
            // Extra values beyond the number of channels are ignored, and extra channels beyond
            // values.Length keep their previous value. A null array throws here.
            int maxChannels = Math.Min(values.Length, processVariableArray.Count);

            for (int i = 0; i < maxChannels; i++)
            {
                RTProcessVar pvar = (RTProcessVar) processVariableArray[i];
                pvar.SetCurrentValue(elapsedMsecTm, values[i]);
            }

            if (updatedraw)
                UpdateDraw();
            // updateCount is incremented after CalcAutoBarWidth has run. So on the very first
            // update it still sees 0 and sets the bar width to 0, which leaves the bar width to
            // automatic scaling.
            updateCount++;
        }

        public void UpdateScrollGraph(double value, bool updatedraw)
        {
            DateTime sampleTime = DateTime.Now;

            // This overload uses elapsed time since startTime whatever yScaleType is. The array
            // overload switches to calendar milliseconds under TIME.
            double elapsedMsecTm = (sampleTime.Ticks - startTime.Ticks)/10000.0;

            sampleInterval = elapsedMsecTm - lastTime;
            lastTime = elapsedMsecTm;
            CalcAutoBarWidth();
           
            // processVariable is the most recently added channel, so this overload feeds only that
            // channel. It throws if no plot object has been added yet.
            processVariable.SetCurrentValue(elapsedMsecTm, value);
           
            if (updatedraw)
                UpdateDraw();
            updateCount++;
        }

        #endregion newstuff

        #region class1_6

        #region updatewithdouble

        /// <summary>
        ///   Update for when the y-axis is scaled in a time coordinates system
        /// </summary>
        /// <param name="timestamp">  </param>
        /// <param name="values"> the values</param>
        public void UpdateScrollGraph(double timestamp, double[] values, bool updatedraw)
        {
            // Update the sample interval only for the first value- assume all values share same sample interval
            sampleInterval = timestamp - lastTime;
            lastTime = timestamp;
            CalcAutoBarWidth();
                       
            int maxChannels = Math.Min(values.Length, processVariableArray.Count);

            for (int i = 0; i < maxChannels; i++)
            {
                RTProcessVar pvar = (RTProcessVar) processVariableArray[i];
                // This scales the timestamp to milliseconds. lastTime is shared with the
                // wall-clock overloads, so mixing the two kinds of update in one run makes
                // sampleInterval meaningless.
                pvar.SetCurrentValue(timestamp*timeBaseMultiplier, values[i]);
            }

            if (updatedraw)
                UpdateDraw();
            updateCount++;
        }

        public void UpdateScrollGraph(double timestamp, double value, bool updatedraw)
        {
            // Update the sample interval only for the first value- assume all values share same sample interval
            sampleInterval = timestamp - lastTime;
            lastTime = timestamp;
            CalcAutoBarWidth();

            // Only the last-added channel receives this value, and it is scaled to milliseconds
            // like the array overload.
            processVariable.SetCurrentValue(timestamp*timeBaseMultiplier, value);
             
            if (updatedraw)
                UpdateDraw();
            updateCount++;
        }

        /// <summary>
        ///   Wrapper - Takes a TimeSpan as a parameter bypassing the elapsed time in real-time.
        /// </summary>
        /// <param name="timestamp"> </param>
        /// <param name="values"> </param>
        public void UpdateScrollGraph(TimeSpan timestamp, double[] values, bool updatedraw)
        {
            // Graph updates itself, no need to call draw()
            UpdateScrollGraph(timestamp.TotalMilliseconds/timeBaseMultiplier, values, updatedraw);
        }

        /// <summary>
        ///   Wrapper - Takes a ChartCalendar as a parameter bypassing the elapsed time in real-time.
        /// </summary>
        /// <param name="timestamp"> time</param>
        /// <param name="values"> value to be graphed</param>
        public void UpdateScrollGraph(ChartCalendar timestamp, double[] values, bool updatedraw)
        {
            // Graph updates itself, no need to call draw()
            UpdateScrollGraph((double) timestamp.GetCalendarMsecs(), values, updatedraw);
        }

        /// <summary>
        ///   Wrapper -  Takes a DateTime as a parameter bypassing the elapsed time in real-time.
        /// </summary>
        /// <param name="timestamp"> time</param>
        /// <param name="values"> value to be graphed</param>
        public void UpdateScrollGraph(DateTime timestamp, double[] values, bool updatedraw)
        {
            // Graph updates itself, no need to call draw()
            ChartCalendar cal = new ChartCalendar(timestamp);
            UpdateScrollGraph(cal, values, updatedraw);
        }

        /// <summary>
        ///   Wrapper - Takes a TimeSpan as a parameter bypassing the elapsed time in real-time.
        /// </summary>
        /// <param name="timestamp"> </param>
        /// <param name="values"> </param>
        public void UpdateScrollGraph(TimeSpan timestamp, double values, bool updatedraw)
        {
            // Graph updates itself, no need to call draw()
            UpdateScrollGraph(timestamp.TotalMilliseconds/timeBaseMultiplier, values, updatedraw);
        }

        /// <summary>
        ///   Wrapper - Takes a ChartCalendar as a parameter bypassing the elapsed time in real-time.
        /// </summary>
        /// <param name="timestamp"> time</param>
        /// <param name="values"> value to be graphed</param>
        public void UpdateScrollGraph(ChartCalendar timestamp, double values, bool updatedraw)
        {
            // Graph updates itself, no need to call draw()
            UpdateScrollGraph((double) timestamp.GetCalendarMsecs(), values, updatedraw);
        }

        /// <summary>
        ///   Wrapper -  Takes a DateTime as a parameter bypassing the elapsed time in real-time.
        /// </summary>
        /// <param name="timestamp"> time</param>
        /// <param name="values"> value to be graphed</param>
        public void UpdateScrollGraph(DateTime timestamp, double values, bool updatedraw)
        {
            // Graph updates itself, no need to call draw()
            ChartCalendar cal = new ChartCalendar(timestamp);
            UpdateScrollGraph(cal, values, updatedraw);
        }

        #endregion updatewithdouble

        #region enableHide

        /// <summary>
        ///   Enable chanels
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="enable"></param>
        public void EnableChannel(int channel, bool enable)
        {
            // A negative channel throws. A channel at or above the count is ignored.
            if (channel < processVariableArray.Count)
            {
                GraphObj graphPlot = (GraphObj) singleValuePlotList[channel];
                if (graphPlot != null)
                {
                    graphPlot.ChartObjEnable = enable ? GraphObj.ON : GraphObj.OFF;
                }
                RTProcessVar var = (RTProcessVar) processVariableArray[channel];
                if (var != null)
                {
                    // A hidden channel is also excluded from auto-scaling, so it cannot stretch
                    // the visible scale.
                    var.AutoScaleFlag = enable; // if disabled, exclude from auto-scaling
                }
                LegendItem item = chartLegend[channel];
                if (item != null)
                {
                    item.ChartObjEnable = enable ? GraphObj.ON : GraphObj.OFF;
                }
            }
        }

        #endregion enableHide

        #endregion class1_6

        private void PreDrawGraphObjects()
        {
            // buildFlag is held true during the pre-render so only sizes are gathered. It is
            // cleared afterwards so the final draw uses them.
            buildFlag = true; // Pre-draw to get the size of the visible graph objects.
            PreRender();
            buildFlag = false; // draw the final graph based on the pre-sizing
        }

        #region graphicsrender

        /// <summary>
        ///   Draws the graph to the screen
        /// </summary>
        /// <param name="g"> graphics context</param>
        public override void Draw(Graphics g)
        {
            // A resize forces a rebuild so the margins, which are fractions of the pixel size, are
            // recalculated.
            if (ObjectResized(DisplayRectangle.Width, DisplayRectangle.Height))
            {
                buildFlag = false;
            }
            if (buildFlag == false)
            {
                BuildChart(this);
            }

            // After this, later draws skip BuildChart until the next resize or until buildFlag is
            // cleared. Objects added after the first draw need that to appear.
            buildFlag = true;
            base.Draw(g);
        }

        #endregion graphicsrender
    }
}
