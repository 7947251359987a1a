#region Using directives

using System;
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Text;
using System.Collections;
using System.ComponentModel;
using System.IO.IsolatedStorage;

using com.ixnerel.chart2dnet;

#endregion

namespace com.ixnerel.rtgraphnet
{    // namespace com.ixnerel.rtgraphnet
	/// <summary>
	/// This is a Digital display indicator. The value is continously updated. Several different 
	/// display modes are supported.
	/// </summary>
    public abstract class RTAutoIndicator : ChartView
	{                   // public class RTAutoIndicator

        #region Attributes
        // Virtual methods that must be immplemented - in a super class

        public abstract void BuildChart();
        /// <summary>
        /// Called from the GraphFormat setter each time a format is assigned, so implementations
        /// must tolerate repeated calls.
        /// </summary>
        public abstract void FormatOptions(int format);

        /// <summary>
        /// Read only when the static default fonts below are first built. Changing
        /// DefaultFontString later does not rebuild those fonts.
        /// </summary>
        internal static string defaultFontString = "Microsoft Sans Serif";

        /// <summary>
        /// The default data value font, set to 16 bold
        /// </summary>
        internal static Font defaultDataValueFont = new Font(defaultFontString, 16, FontStyle.Bold);
        /// <summary>
        /// The default axis labels font, set to 10 bold
        /// </summary>
        internal static Font defaultAxisLabelsFont = new Font(defaultFontString, 10, FontStyle.Bold);
        /// <summary>
        /// The default main title font, set to 14 bold
        /// </summary>
        internal static Font defaultMainTitleFont = new Font(defaultFontString, 14, FontStyle.Bold);
        /// <summary>
        /// The default tag font, set to 12 bold
        /// </summary>
        internal static Font defaultTagFont = new Font(defaultFontString, 12, FontStyle.Bold);
        /// <summary>
        /// The default alarm font, set to 10 bold
        /// </summary>
        internal static Font defaultAlarmFont = new Font(defaultFontString, 10, FontStyle.Bold);
        /// <summary>
        /// The default units font, set to 10 bold
        /// </summary>
        internal static Font defaultUnitsFont = new Font(defaultFontString, 10, FontStyle.Bold);
        #endregion

        #region Private variables

        /// <summary>
        /// This value is replaced in the constructor by a system built from the min and max
        /// indicator values.
        /// </summary>
        internal PhysicalCoordinates coordinateSystem = new CartesianCoordinates(0.0, 0.0, 1.0, 100.0);
             // The default coordinate system.

        internal Background graphBackground = new Background(null, 0, Color.White);
        internal Background plotBackground = new Background(null, 1, Color.White);

        internal ChartAttribute plotAttrib = new ChartAttribute(Color.Black, 0, System.Drawing.Drawing2D.DashStyle.Solid, Color.Black);

        internal double minIndicatorValue = 0;
        internal double maxIndicatorValue = 100;

        /// <summary>
        /// Normalised border values: left 0.3, top 0.2, width 0.4, height 0.5 of the view. The
        /// constructor gives the coordinate system a clone, so later edits to graphBorder do not
        /// move it.
        /// </summary>
        internal Rectangle2D graphBorder = new Rectangle2D(0.3, 0.2, 0.4, 0.5);

        internal bool buildFlag = false;
        internal bool resetOnDraw = true;
        internal bool defaultConstructor = false;

        /// <summary>
        /// Starts at 100x100, so the first Draw at any other size counts as a resize and forces a
        /// rebuild.
        /// </summary>
        private Size frameSize = new Size(100, 100);
        private int updateCount = 0; // count # of times value was updated.

        /// <summary>
        /// Null until InitRTProcessVar() runs. InitStrings(string, string) and
        /// UpdateIndicator(double, bool) dereference it.
        /// </summary>
        internal RTProcessVar processVariable;
        internal string unitsString = "Deg.";
        internal string tagString = "PV1";

        internal ChartTitle mainTitle = new ChartTitle();

        /// <summary>
        /// These alarms are added to every process variable by reference, so all channels share the
        /// same alarm objects.
        /// </summary>
        internal RTAlarm lowAlarm;
        internal RTAlarm highAlarm;
        internal RTAlarm setpointAlarm;

        internal RTNumericPanelMeter numericPanelMeter;
        internal RTAlarmPanelMeter alarmPanelMeter;
        internal RTStringPanelMeter tagPanelMeter;
        internal RTStringPanelMeter unitsPanelMeter;
        internal int graphFormat;
        internal bool faceplateBackground = false;

        /// <summary>
        /// List of the process variables used by multi-channel indicators.
        /// </summary>
        internal ArrayList processVariableArray = new ArrayList();
        internal ChartAttribute panelMeterAttribute = new ChartAttribute(Color.SteelBlue, 2, System.Drawing.Drawing2D.DashStyle.Solid, Color.Black);
        internal ChartAttribute tagAttribute = new ChartAttribute(Color.Black, 2, System.Drawing.Drawing2D.DashStyle.Solid, Color.White);
        internal ChartAttribute unitsAttribute = new ChartAttribute(Color.Black, 1, System.Drawing.Drawing2D.DashStyle.Solid, Color.White);

        /// <summary>
        /// List of the object and their alarms.
        /// </summary>
        internal ArrayList alarmList = new ArrayList();

        #endregion
        // --------------- Initialization code ------------

        internal int chartObjType = 5460;



        #region Constructors

        private IContainer components = null;

        /// <summary>
        ///  Constructor
        /// </summary>
        public RTAutoIndicator()
			: base()
		{
			defaultConstructor = true;

			// Uses the field initial values 0 and 100. Setting MinIndicatorValue or
			// MaxIndicatorValue later does not rescale this system; use SetScale for that.
			coordinateSystem = new CartesianCoordinates(0.0, minIndicatorValue, 1.0, maxIndicatorValue);
			coordinateSystem.GraphBorderFrame = graphBorder.Clone() as Rectangle2D;

            this.InitDefaults();
        }
        #endregion

        #region Initialization methods
        /// <summary>
        /// sets the coordainte system to the dimensions that are passed in: 
        /// </summary>
        /// <param name="minx">min x coordinate</param>
        /// <param name="miny">min y coordinate</param>
        /// <param name="maxx">max x coordinate</param>
        /// <param name="maxy">max y coordinate</param>
        public void SetScale(double minx, double miny, double maxx, double maxy)
        {
            coordinateSystem.SetCoordinateBounds(minx, miny, maxx, maxy);
        }

        internal void BuildBackground(ChartView chartVu)
        {
            // The faceplate replaces the plain background rather than adding to it. Its frame
            // border is built from a copy of the graph background's attributes and covers the
            // whole 0..1 area.
            if (faceplateBackground)
            {
                Rectangle2D border = new Rectangle2D(0, 0, 1, 1);
                ChartAttribute borderAttribute = new ChartAttribute(graphBackground.ChartObjAttributes);
                RT3DFrame faceplate = new RT3DFrame(coordinateSystem, border,
                                           borderAttribute, 3);
                chartVu.AddChartObject(faceplate);

                return;
            }
    
            chartVu.AddChartObject(graphBackground);
        }
        #endregion

        /// <summary>
        /// Initialization routine, called it all different constructors.  
        /// Sets the chart object type of the indicator.
        /// </summary>
        private void InitDefaults()
        {
            chartObjType = 5460;
        } // InitDefaults

        internal void InitRTProcessVar()
        {
            // The alarm fields must be assigned before this runs, otherwise null alarms are added.
            processVariable = new RTProcessVar(tagString, new ChartAttribute(Color.Green, 1.0, System.Drawing.Drawing2D.DashStyle.Solid, Color.Green));
            processVariable.MinimumValue = 0.0;
            // The raw value range is 0..200 while the default display range is 0..100.
            processVariable.MaximumValue = 200.0;
            processVariable.DefaultMinimumDisplayValue = 0.0;
            processVariable.DefaultMaximumDisplayValue = 100.0;
            processVariable.AddAlarm(lowAlarm);
            processVariable.AddAlarm(highAlarm);
            processVariable.AddAlarm(setpointAlarm);
            processVariable.UnitsString = unitsString;
        }

        internal void InitRTProcessVar(int num)
        {
            RTProcessVar tempvar = null;

            // Clearing first means repeated calls replace the channel list instead of growing it.
            processVariableArray.Clear();

            for (int i = 0; i < num; i++)
            {
                // Tags are numbered from zero, so three channels produce PV0, PV1 and PV2.
                tempvar = new RTProcessVar(@"PV" + i.ToString(), new ChartAttribute(Color.Green, 1.0, System.Drawing.Drawing2D.DashStyle.Solid, Color.Green));
                tempvar.MinimumValue = 0.0;
                tempvar.MaximumValue = 200.0;
                tempvar.DefaultMinimumDisplayValue = 0.0;
                tempvar.DefaultMaximumDisplayValue = 100.0;
                tempvar.AddAlarm(lowAlarm);
                tempvar.AddAlarm(highAlarm);
                tempvar.AddAlarm(setpointAlarm);
                tempvar.UnitsString = unitsString;

                processVariableArray.Add(tempvar);

            }
        }

        /// <summary>
        ///  Initialize title and units strings.
        /// </summary>
        public void InitStrings(string title, string units)
        {
            tagString = title;
            unitsString = units;
            // Requires processVariable to exist; call InitRTProcessVar() first.
            processVariable.TagName = title;
            processVariable.UnitsString = units;
        }

        /// <summary>
        ///  Initialize title and units strings.
        /// </summary>
        public void InitStrings(string title, string units, string[] tags)
        {
            mainTitle.TextString = title;
            unitsString = units;

            // Extra tags or extra channels are ignored. A null tags array throws.
            int num = Math.Min(tags.Length, processVariableArray.Count);

            for (int i = 0; i < num; i++)
            {
                RTProcessVar temp = (RTProcessVar)processVariableArray[i];
                temp.TagName = tags[i];
            }
        }

        internal bool ObjEnabled(GraphObj obj)
        {
            // Only the value 1 counts as enabled; any other value is treated as disabled.
            if (obj.ChartObjEnable == 1)
                return true;

            return false;
        }

        /// <summary>
        /// Updates the main process variable with a new value.
        /// </summary>
        /// <param name="value">The new value.</param>
        /// <param name="updatedraw">If true, the view is redrawn.</param>
        public void UpdateIndicator(double value, bool updatedraw)
        {
            processVariable.SetCurrentValue(value);
            if (updatedraw)
                UpdateDraw();
            // The update is counted whether or not a redraw was requested.
            updateCount++;
        }

        /// <summary>
        /// Updates the process variables with new values, one value per channel.
        /// </summary>
        /// <param name="values">The new values.</param>
        /// <param name="updatedraw">If true, the view is redrawn.</param>
        public void UpdateIndicator(double[] values, bool updatedraw)
        {
            // Values beyond the channel count are dropped, and channels without a value keep their
            // last one.
            int num = Math.Min(values.Length, processVariableArray.Count);

            for (int i = 0; i < num; i++)
            {
                RTProcessVar temp = (RTProcessVar)processVariableArray[i];
                temp.SetCurrentValue(values[i]);
            }
            if (updatedraw)
                UpdateDraw();
            updateCount++;
        }

        /// <summary>
        /// Checks whether the size differs from the last recorded size, and records the new size.
        /// </summary>
        /// <param name="width">The current width.</param>
        /// <param name="height">The current height.</param>
        /// <returns>True if the size has changed.</returns>
        internal bool ObjectResized(int width, int height)
        {
            bool resized = false;
            if ((frameSize.Width != width) || (frameSize.Height != height))
                resized = true;

            // The new size is recorded even when unchanged, so a rebuild is reported only once per
            // size change.
            frameSize.Width = width;
            frameSize.Height = height;
            return resized;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the default data value font, set to 16 bold
        /// </summary>
        /// <value>The default font for data values</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static Font DefaultDataValueFont
        {
            get
            {
                return defaultDataValueFont;
            }
            set
            {
                // A null assignment is ignored, so the default fonts never become null through
                // these setters.
                if (value != null)
                    defaultDataValueFont = value;
            }
        }

        /// <summary>
        /// Gets or sets the default axis labels font, set to 10 bold
        /// </summary>
        /// <value>The default font for axis labels</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static Font DefaultAxisLabelsFont
        {
            get
            {
                return defaultAxisLabelsFont;
            }
            set
            {
                if (value != null)
                    defaultAxisLabelsFont = value;
            }
        }

        /// <summary>
        /// Gets the scheme.
        /// </summary>
        /// <value>The plot attrib.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ChartAttribute PlotAttrib
        {
            get
            {
                return plotAttrib;
            }
        }

        /// <summary>
        /// Returns the coordinate system of this view
        /// </summary>
        /// <value>PhysicalCoordinates</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PhysicalCoordinates CoordinateSystem
        {
            // Returns the coordinate system of this view
            get
            {
                return coordinateSystem;
            }
        }

        /// <summary>
        /// Gets the graph background.
        /// </summary>
        /// <value>The background of the graph.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Background GraphBackground
        {
            get
            {
                return graphBackground;
            }
        }

        /// <summary>
        /// Gets the plot background.
        /// </summary>
        /// <value>Background of the plot.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Background PlotBackground
        {
            get
            {
                return plotBackground;
            }
        }

        /// <summary>
        /// Gets or sets the default tag font, set to 12 bold
        /// </summary>
        /// <value>The default tag font </value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static Font DefaultTagFont
        {
            get
            {
                return defaultTagFont;
            }
            set
            {
                if (value != null)
                    defaultTagFont = value;
            }
        }

        /// <summary>
        /// Gets or sets the default alarm font, set to 10 bold
        /// </summary>
        /// <value>The default font for alarms</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static Font DefaultAlarmFont
        {
            get
            {
                return defaultAlarmFont;
            }
            set
            {
                if (value != null)
                    defaultAlarmFont = value;
            }
        }

        /// <summary>
        /// Gets or sets the tag string.
        /// </summary>
        /// <value>The tag string.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string TagString
        {
            get
            {
                return tagString;
            }
            set
            {
                tagString = value;
            }
        }

        /// <summary>
        /// Gets the main title.
        /// </summary>
        /// <value>The main title.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ChartTitle MainTitle
        {
            get
            {
                return mainTitle;
            }
        }

        /// <summary>
        /// Gets or sets the default units font, set to 10 bold
        /// </summary>
        /// <value>The default font for units</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static Font DefaultUnitsFont
        {
            get
            {
                return defaultUnitsFont;
            }
            set
            {
                if (value != null)
                    defaultUnitsFont = value;
            }
        }

        /// <summary>
        /// Gets or sets the graph border.
        /// </summary>
        /// <value>The graph border.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Rectangle2D GraphBorder
        {
            get
            {
                return graphBorder;
            }
            set
            {
                // Only later readers see the new rectangle. The coordinate system keeps the clone
                // it was given in the constructor.
                graphBorder = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [reset on draw].
        /// </summary>
        /// <value><c>true</c> if [reset on draw]; otherwise, <c>false</c>.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ResetOnDraw
        {
            get
            {
                return resetOnDraw;
            }
            set
            {
                resetOnDraw = value;
            }
        }

        /// <summary>
        /// Gets or sets the default font string.
        /// </summary>
        /// <value>The default font string.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static string DefaultFontString
        {
            get
            {
                return defaultFontString;
            }
            set
            {
                if (value != null)
                    defaultFontString = value;
            }
        }





        /// <summary>
        /// Gets or sets a value indicating whether [build flag].
        /// </summary>
        /// <value><c>true</c> if [build flag]; otherwise, <c>false</c>.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool BuildFlag
        {
            get
            {
                return buildFlag;
            }
            set
            {
                buildFlag = value;
            }
        }

        /// <summary>
        /// Gets the main process variable.
        /// </summary>
        /// <value>The process variable.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RTProcessVar ProcessVariable
        {
            get
            {
                return processVariable;
            }
        }

        public RTProcessVar GetProcessVariable(int index)
        {
            // Throws for an index outside the current channel list, including when
            // InitRTProcessVar(int) was never called.
            return (RTProcessVar)processVariableArray[index];
        }

        /// <summary>
        /// Gets the low alarm.
        /// </summary>
        /// <value>The low alarm.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RTAlarm LowAlarm
        {
            get
            {
                return lowAlarm;
            }
        }

        /// <summary>
        /// Gets the high alarm.
        /// </summary>
        /// <value>The high alarm.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RTAlarm HighAlarm
        {
            get
            {
                return highAlarm;
            }
        }

        /// <summary>
        /// Gets the setpoint alarm.
        /// </summary>
        /// <value>The setpoint alarm.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RTAlarm SetpointAlarm
        {
            get
            {
                return setpointAlarm;
            }
        }

        /// <summary>
        /// Gets the alarm list.
        /// </summary>
        /// <value>The alarm list.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ArrayList AlarmList
        {
            get
            {
                return alarmList;
            }
        }

        /// <summary>
        /// Gets or sets the format.
        /// </summary>
        /// <value>The format.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int GraphFormat
        {
            get { return graphFormat; }
            set
            {
                graphFormat = value;
                // The value is stored before FormatOptions runs, so the override can read
                // graphFormat.
                FormatOptions(value);
            }
        }

        /// <summary>
        /// Gets or sets the units string.
        /// </summary>
        /// <value>Where the text is placed.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string UnitsString
        {
            get { return unitsString; }
            set { unitsString = value; }
        }

        /// <summary>
        /// Gets or sets the default main title font, set to 14 bold
        /// </summary>
        /// <value>The default font for main title</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static Font DefaultMainTitleFont
        {
            get
            {
                return defaultMainTitleFont;
            }
            set
            {
                if (value != null)
                    defaultMainTitleFont = value;
            }
        }

        /// <summary>
        /// Gets the numeric panel meter.
        /// </summary>
        /// <value>The numeric panel meter.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RTNumericPanelMeter NumericPanelMeter
        {
            get
            {
                return numericPanelMeter;
            }
        }

        /// <summary>
        /// Gets the alarm panel meter.
        /// </summary>
        /// <value>The alarm panel meter.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RTAlarmPanelMeter AlarmPanelMeter
        {
            get
            {
                return alarmPanelMeter;
            }
        }

        /// <summary>
        /// Gets the units panel meter.
        /// </summary>
        /// <value>The units panel meter.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RTStringPanelMeter UnitsPanelMeter
        {
            get
            {
                return unitsPanelMeter;
            }
        }

        /// <summary>
        /// Gets the tag panel meter.
        /// </summary>
        /// <value>The tag panel meter.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RTStringPanelMeter TagPanelMeter
        {
            get
            {
                return tagPanelMeter;
            }
        }

        /// <summary>
        /// Gets or sets the minimum indicator value.
        /// </summary>
        /// <value>The minimum indicator value.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double MinIndicatorValue
        {
            get
            {
                return minIndicatorValue;
            }
            set
            {
                minIndicatorValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum indicator value.
        /// </summary>
        /// <value>The maximum indicator value.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double MaxIndicatorValue
        {
            get
            {
                return maxIndicatorValue;
            }
            set
            {
                maxIndicatorValue = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [faceplate background].
        /// </summary>
        /// <value><c>true</c> if [faceplate background]; otherwise, <c>false</c>.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool FaceplateBackground
        {
            get
            {
                return faceplateBackground;
            }
            set
            {
                faceplateBackground = value;
            }
        }

        #endregion

        /// <summary>
        /// Inverts the color.
        /// </summary>
        /// <param name="c">The color to invert.</param>
        /// <returns></returns>
        static public Color InvertColor(Color c)
        {
            // Each colour channel is inverted with bitwise complement while alpha is kept. For
            // example, R 200 becomes 55.
            Color result = CFSupportClasses.DefColor(c.A, (byte)~c.R, (byte)~c.G, (byte)~c.B);
            return result;
        }

        /// <summary>
        /// Gets the type of the chart obj.
        /// </summary>
        /// <returns></returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int GetChartObjType()
        {
            return chartObjType;
        }
        /// <summary>
        /// Gets or sets the type of the chart obj.
        /// </summary>
        /// <value>The type of the chart obj.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ChartObjType
        {
            get { return chartObjType; }
            set { chartObjType = value; }
        }

        /// <summary>
        /// Overrides the default ChartView paint method, which simply paints all GraphObjs in the view's list.
        /// Rebuilds the chart first when the view was resized or has not been built yet.
        /// </summary>
        /// <param name="g">The graphics object.</param>
        public override void Draw(Graphics g)
        {
            // A size change clears buildFlag so the chart is rebuilt for the new display
            // rectangle. BuildChart is expected to set buildFlag, otherwise the chart rebuilds on
            // every paint.
            if (ObjectResized(this.DisplayRectangle.Width, this.DisplayRectangle.Height))
            {
                buildFlag = false;
            }

            if (buildFlag == false)
                BuildChart();

            base.Draw(g);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }


	} // public class RTAutoIndicator		
} // namespace com.ixnerel.rtgraphnet
