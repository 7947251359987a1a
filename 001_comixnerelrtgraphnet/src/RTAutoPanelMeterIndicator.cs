/*
 * Builds a numeric panel-meter indicator control: a numeric readout centred in a unit coordinate
 * system, with a tag string above it and units and alarm text stacked below it. The constructor
 * creates the coordinate system and calls InitDefaults, which creates the backgrounds, three
 * alarms (low 20, high 70, setpoint 50) and four panel meters positioned relative to the numeric
 * meter. Draw calls BuildChart when buildFlag is false or the control was resized, then sets
 * buildFlag so later draws skip the rebuild. BuildChart re-applies the coordinate system, re-adds
 * the meters and re-chains the units and alarm positions according to which meters are enabled.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Printing;
using com.ixnerel.chart2dnet;
using com.ixnerel.rtchart2dnet;

namespace com.ixnerel.rtgraphnet
{
	public class RTAutoPanelMeterIndicator : RTAutoIndicator
	{
		#region Auto-Generated Variables
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion
//-------------------------------------------------------------------------
		#region  Constructors
		public RTAutoPanelMeterIndicator()
		{
			// Required for Windows Form Designer support
			InitializeComponent();
			defaultConstructor= true;
			// The scale runs from 0 to 1 on both axes, so meter positions and nudges are fractions
			// of the plot area rather than pixels.
			coordinateSystem= new CartesianCoordinates(0, 0, 1, 1);
			coordinateSystem.GraphBorderFrame=(Rectangle2D)graphBorder.Clone();
			InitDefaults();
		}

		#endregion
//-------------------------------------------------------------------------
		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
//-------------------------------------------------------------------------
		#region  Methods
		#region getter/setter methods
		#endregion
		
		public override void FormatOptions(int format)
		{
		}
//-------------------------------------------------------------------------
		#region sync Methods
		#region  Common Methods
		private void InitDefaults()
		{
			double wd= graphBackground.ChartObjAttributes.LineWidth;


			chartObjType= RTChartObjType.RTAUTOPANELMETERINDICATOR;
			// The minimum size is set both through the chart library and on the WinForms control,
			// giving a 25 by 25 floor in both places.
			SetMinimumSize(new Size(25,25));
           	this.MinimumSize= new Size(25,25);
           	// Create graphics objects:
			graphBackground= new Background( coordinateSystem, Background.EXTERIOR, Color.White );
			graphBackground.ChartObjAttributes = new ChartAttribute( Color.LightBlue, 3, DashStyle.Solid, Color.LightBlue);

			faceplateBackground= true;

			// Here wd is the line width of the attribute just assigned, and it is used below to
			// push the alarm meter down by that width.
			wd= graphBackground.ChartObjAttributes.LineWidth;
			plotBackground= new Background( coordinateSystem, Background.INTERIOR, Color.White );

			lowAlarm= new RTAlarm(RTAlarm.LOW, 20);
			lowAlarm.AlarmMessage= "Low Alarm";
			lowAlarm.AlarmSymbolColor=Color.Blue;
			lowAlarm.AlarmTextColor=Color.Blue;

			highAlarm= new RTAlarm(RTAlarm.HIGH, 70);
			highAlarm.AlarmMessage= "High Alarm";
			highAlarm.AlarmSymbolColor=Color.Red;
			highAlarm.AlarmTextColor=Color.Red;

			setpointAlarm= new RTAlarm(RTAlarm.SETPOINT, 50);
			setpointAlarm.AlarmMessage= "";
			setpointAlarm.AlarmSymbolColor=Color.Green;
			setpointAlarm.AlarmTextColor=Color.Green;

        	// InitRTProcessVar must run before the meters are created, because each meter
        	// constructor receives processVariable.
        	alarmList.Add(lowAlarm);
        	alarmList.Add(highAlarm);
			alarmList.Add(setpointAlarm);

        	InitRTProcessVar();

 			// The numeric meter is the anchor: the tag, units and alarm meters all take it as
 			// their position reference.
 			numericPanelMeter= new RTNumericPanelMeter( coordinateSystem, processVariable, panelMeterAttribute);
  			numericPanelMeter.PanelMeterPosition= RTPanelMeter.METER_CENTER;
  			((ChartText) numericPanelMeter.NumericTemplate).TextBgMode = ChartText.SOLIDTEXT;
 			((GraphObj) numericPanelMeter.NumericTemplate).LineColor= Color.SpringGreen;
 			((ChartText) numericPanelMeter.NumericTemplate).TextFont= RTAutoIndicator.defaultDataValueFont;;
 			// With zero decimal places the readout shows whole numbers, so 42.7 is displayed as an
 			// integer.
 			numericPanelMeter.NumericTemplate.DecimalPos=0;
			numericPanelMeter.AlarmIndicatorColorMode= RTPanelMeter.COLOR_CYCLING;
			numericPanelMeter.PanelMeterNudge= new Point2D(0, 0);

			alarmPanelMeter= new RTAlarmPanelMeter( coordinateSystem, processVariable, panelMeterAttribute);
  			alarmPanelMeter.PanelMeterPosition= RTPanelMeter.METER_BELOW;
  			((ChartText) alarmPanelMeter.AlarmTemplate).TextBgMode = ChartText.SOLIDTEXT;
 			((GraphObj) alarmPanelMeter.AlarmTemplate).LineColor= Color.SpringGreen;
 			((ChartText) alarmPanelMeter.AlarmTemplate).TextFont= RTAutoIndicator.defaultAlarmFont;;
 			alarmPanelMeter.SetPositionReference(numericPanelMeter);
			alarmPanelMeter.AlarmIndicatorColorMode= RTPanelMeter.COLOR_CYCLING;
			// A negative y nudge moves the alarm text down by the background line width, so it
			// does not sit on the border.
			alarmPanelMeter.PanelMeterNudge= new Point2D(0, -wd);

 			// The tag meter sits above the numeric readout with a 3D frame and never changes
 			// colour on alarm.
 			tagPanelMeter= new RTStringPanelMeter( coordinateSystem, processVariable, tagAttribute, RTPanelMeter.TAG_STRING);
			tagPanelMeter.PanelMeterPosition= RTPanelMeter.METER_ABOVE;
  			((ChartText) tagPanelMeter.StringTemplate).TextBgMode = ChartText.SOLIDTEXT;
  			((ChartText) tagPanelMeter.StringTemplate).TextFont= RTAutoIndicator.defaultTagFont;;
			tagPanelMeter.PanelMeterNudge= new Point2D(0, 0);
			tagPanelMeter.AlarmIndicatorColorMode= RTPanelMeter.NO_COLOR_CHANGE;
			tagPanelMeter.SetPositionReference(numericPanelMeter);
			tagPanelMeter.Frame3DEnable= true;

 			// The units meter sits below the numeric readout with a transparent background and no
 			// frame.
 			unitsPanelMeter= new RTStringPanelMeter( coordinateSystem, processVariable, tagAttribute, RTPanelMeter.UNITS_STRING);
			unitsPanelMeter.PanelMeterPosition= RTPanelMeter.METER_BELOW;
			unitsPanelMeter.SetPositionReference(numericPanelMeter);
  			((ChartText) unitsPanelMeter.StringTemplate).TextBgMode = ChartText.TRANSPARENT;
   			((ChartText) unitsPanelMeter.StringTemplate).TextFont= RTAutoIndicator.defaultUnitsFont;;
			unitsPanelMeter.PanelMeterNudge= new Point2D(0, 0);
			unitsPanelMeter.AlarmIndicatorColorMode= RTPanelMeter.NO_COLOR_CHANGE;
			unitsPanelMeter.Frame3DEnable= false;
		}
		/// <summary>
		/// Runs the base pre-render with buildFlag set, then clears buildFlag, so the next Draw
		/// call rebuilds the chart.
		/// </summary>
		internal void PreDrawGraphObjects()
		{
			buildFlag= true;
		    base.PreRender();
			buildFlag= false;
		}
 		/// <summary>
 		/// Every graphics object is pointed at the current coordinateSystem, so a replaced
 		/// coordinate system reaches all six objects before they are added back to the chart.
 		/// </summary>
 		private void UpdateCoordinateSystems()
		{
            graphBackground.ChartObjScale= coordinateSystem;
 			plotBackground.ChartObjScale= coordinateSystem;
			numericPanelMeter.ChartObjScale= coordinateSystem;
			alarmPanelMeter.ChartObjScale= coordinateSystem;
			tagPanelMeter.ChartObjScale= coordinateSystem;
			unitsPanelMeter.ChartObjScale= coordinateSystem;
		}

       	/// <summary>
       	/// Only creates the process variable when none exists; otherwise the call does nothing.
       	/// </summary>
       	public void InitSimpleRTPlotObject(int plottype, Color colr)
       	{
           	if(processVariable == null)   InitRTProcessVar();
       	} //End InitSimpleRTPlotObject
		#endregion
		#region  Common Methods
       public override void BuildChart()
       {
                 BuildChart(this);
       }//End BuildChart

       /// <summary>
       /// Draws the numeric meter first, then the three meters positioned relative to it.
       /// </summary>
       private void PreDrawGraphObjects(Graphics g)
       {
       		numericPanelMeter.Draw(g);
       		alarmPanelMeter.Draw(g);
       		tagPanelMeter.Draw(g);
       		unitsPanelMeter.Draw(g);
       }
       public  void BuildChart(ChartView chartVu)
       {
           // Clearing the list first keeps repeated builds from adding the same meters again.
           chartVu.ResetChartObjectList();
           UpdateCoordinateSystems();
           coordinateSystem.GraphBorderFrame= (Rectangle2D) graphBorder.Clone();
           BuildBackground(chartVu);
           chartVu.AddChartObject(numericPanelMeter);
           chartVu.AddChartObject(tagPanelMeter);
           chartVu.AddChartObject(unitsPanelMeter);
           chartVu.AddChartObject(alarmPanelMeter);
			// With the tag meter off, the units meter switches to absolute placement; the units
			// block below can override this choice.
			if( tagPanelMeter.ChartObjEnable == ChartObjState.ON )
				unitsPanelMeter.PanelMeterPosition= RTPanelMeter.METER_BELOW;
			else
				unitsPanelMeter.PanelMeterPosition= RTPanelMeter.METER_ABSOLUTE;

			// When units are shown, the chain becomes numeric, then units below it, then alarm
			// below units, so alarm and units text do not overlap; with units off, the alarm meter
			// keeps its current reference and position.
			if( unitsPanelMeter.ChartObjEnable == ChartObjState.ON )
  			{
				unitsPanelMeter.PanelMeterPosition= RTPanelMeter.METER_BELOW;
				unitsPanelMeter.SetPositionReference(numericPanelMeter);
				alarmPanelMeter.PanelMeterPosition= RTPanelMeter.METER_BELOW;
				alarmPanelMeter.SetPositionReference(unitsPanelMeter);
			}

		   // The meters are drawn once onto a fresh Graphics from this control at the end of every
		   // build.
		   PreDrawGraphObjects(this.CreateGraphics());
       } //End BuildChart

		public override void Draw(Graphics g)
        {
        	// A size change forces a rebuild even when buildFlag is already set.
        	if( ObjectResized(this.DisplayRectangle.Width,this.DisplayRectangle.Height) )
				buildFlag= false;
        	if(buildFlag == false)
            {
					BuildChart(this);
            }
            // Once set, later draws at the same size skip BuildChart until PreDrawGraphObjects
            // clears the flag or a resize occurs.
            buildFlag= true;
			base.Draw(g);
        }
        #endregion
        #region Update Methods
        /// <summary>
        /// Forwards the new value to the base indicator's update path; updatedraw is passed through
        /// unchanged.
        /// </summary>
        public void UpdatePanelMeter(double value, bool updatedraw)
		{
			UpdateIndicator(value, updatedraw);
		}
		#endregion
		#endregion sync Methods
		#endregion  Methods
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		#endregion
	}//end class RTAutoPanelMeterIndicator
}//End namespace
