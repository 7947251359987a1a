/*
 * Builds a self-configuring real-time meter control: a round or arc-shaped dial with an axis, axis
 * labels, alarm, numeric, tag and units panel meters, and one of three value indicators (needle,
 * arc or symbol). All of these share one RTMeterCoordinates scale. The constructor creates every
 * object once in InitDefaults, then applies preset 0 of FormatOptions, which only writes arc
 * fields and panel meter layout. Draw calls BuildChart when no build has happened yet or the
 * control was resized. BuildChart re-initializes meterFrame from the arc fields, selects the
 * indicator named by indicatorType, reattaches the shared scale and adds the objects to the view,
 * so property setters and SetMeterFrame show only after the next build.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using com.ixnerel.chart2dnet;
// Casts below name the meter axis and indicator classes MeterAxis and MeterIndicator.
using MeterAxis = com.ixnerel.rtgraphnet.RTMeterAxis;
using MeterIndicator = com.ixnerel.rtgraphnet.RTMeterIndicator;


namespace com.ixnerel.rtgraphnet
{
	public class RTAutoMeterIndicator : RTAutoIndicator{
		#region Class Data
		
		
		/// <summary>
		/// Selects the drawn indicator in InitMeterNeedle: 0 is the needle, 1 the arc, 2 the
		/// symbol, and any other value falls back to the needle.
		/// </summary>
		internal int indicatorType;
		/// <summary>
		/// Presets 4 and 5 set this to true and presets 10 to 12 set it to false; the other presets
		/// leave whatever value was there before.
		/// </summary>
		internal bool arcDirection;
		
		/// <summary>
		/// Dial center handed to RTMeterCoordinates; the presets use values between -0.5 and 0.8.
		/// </summary>
		internal double centerX, centerY;
		/// <summary>
		/// Single scale object shared by the backgrounds, axis, labels, indicators and panel
		/// meters; UpdateMeterFrames re-initializes it in place, so every holder sees the new
		/// geometry.
		/// </summary>
		internal RTMeterCoordinates meterFrame;
		
		/// <summary>
		/// These initial instances are replaced in InitDefaults by objects obtained from
		/// meterFrame.
		/// </summary>
		internal RTMeterAxis meterAxis=new RTMeterAxis();
		internal RTMeterAxisLabels meterAxisLab=new RTMeterAxisLabels();
		
		/// <summary>
		/// All three indicators are created in InitDefaults on the same frame and process variable,
		/// so switching indicatorType needs no new objects.
		/// </summary>
		internal RTMeterArcIndicator meterArcIndicator;
		internal RTMeterNeedleIndicator meterNeedleIndicator;
		internal RTMeterSymbolIndicator meterSymbolIndicator;

		
		
		/// <summary>
		/// The indicator currently drawn; BuildChart gives it the panel meters and adds it to the
		/// view.
		/// </summary>
		internal RTMeterIndicator meterIndicator;
		
		/// <summary>
		/// Disposes the designer container before the base control.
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
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
	
		#endregion
		
		#region Constructors
		/// <summary>
		/// Initial arc geometry used by InitDefaults to construct meterFrame; FormatOptions(0) then
		/// overwrites these fields, and meterFrame takes the new values at the first BuildChart.
		/// </summary>
		internal double startArcAngle=220;
		internal double arcExtent=260;
		internal double arcRadius=0.75;
		
		/// <summary>
		/// Construction runs InitializeComponent before InitDefaults, so the designer container
		/// exists before any chart object is made.
		/// </summary>
		public RTAutoMeterIndicator()
		{
			
			
			//Required for Windows.Forms Class Composition Designer support
			InitializeComponent();
			//
			defaultConstructor=true;
			InitDefaults();
			
		}
		/// <summary>
		/// Only stores the arguments; nothing is redrawn here, and meterFrame is re-initialized
		/// from them when BuildChart calls UpdateMeterFrames. startarcscale and endarcscale become
		/// the indicator's min and max values.
		/// </summary>
		public void SetMeterFrame(double startarcangle, double arcextent,
		                          double startarcscale, double endarcscale, bool arcdirection, double x, double y,double arcradius){
			startArcAngle=startarcangle;
			arcExtent=arcextent;
			minIndicatorValue=startarcscale;
			maxIndicatorValue=endarcscale;
			arcDirection=arcdirection;
			centerX=x;
			centerY=y;
			arcRadius=arcradius;

		}
	
		/// <summary>
		/// Creates the frame, backgrounds, axis, labels, alarms, process variable, panel meters and
		/// indicators, in that order, then applies layout preset 0.
		/// </summary>
		void InitDefaults()
		{
			double absLineWidth=graphBackground.ChartObjAttributes.LineWidth;
			chartObjType=5465;
			
			// The 25 by 25 minimum is applied both through the base-class method and through the
			// Control property.
			SetMinimumSize(new Size(25,25));
			this.MinimumSize=new Size(25,25);
			meterFrame=new RTMeterCoordinates(startArcAngle, arcExtent,minIndicatorValue,maxIndicatorValue,
				arcDirection, centerX,centerY,arcRadius);
				
			
			// Border rectangle in normalized units; meterFrame receives it through Clone here and
			// again on every BuildChart.
			graphBorder=new Rectangle2D(0.1,0.2,0.8,0.6);
			
			meterFrame.GraphBorderFrame=(Rectangle2D)graphBorder.Clone();
			
			faceplateBackground=true;
			graphBackground=new Background(
			meterFrame,
			0,
			Color.White);
			((Background)graphBackground).ChartObjAttributes=
				new ChartAttribute(  //chart  background attributes
				Color.LightBlue,
				3,
				DashStyle.Solid,
				Color.LightBlue);
			
			// Re-read after the background is replaced, so the panel meter nudges below use the
			// new attributes' line width, not the one read at the start.
			absLineWidth=graphBackground.ChartObjAttributes.LineWidth;
			
			plotBackground=new Background(
			meterFrame,
			1,
			Color.White);
			
			// The axis comes from the frame's compatible-axis factory and is cast to RTMeterAxis
			// for the tick widths.
			meterAxis=(RTMeterAxis)meterFrame.GetCompatibleAxis(meterNeedleIndicator);
			((MeterAxis)meterAxis).LineWidth=2;
			((MeterAxis)meterAxis).MajorTickLineWidth=2;
			((MeterAxis)meterAxis).MinorTickLineWidth=1;
			meterAxis.ChartObjScale=meterFrame;//assign scale to be same as meterFrame
			meterAxisLab=(RTMeterAxisLabels)meterAxis.GetCompatibleAxisLabels();
			meterAxisLab.SetTextFont(defaultAxisLabelsFont);
			meterAxisLab.ChartObjScale=meterFrame;//assign scale to be same as meterFrame
		
			//create alarms
			lowAlarm=new RTAlarm(1,20);
			lowAlarm.AlarmMessage="Low Alarm";
			lowAlarm.AlarmSymbolColor=Color.Blue;
			lowAlarm.AlarmTextColor=Color.Blue;
			highAlarm=new RTAlarm(2,70);
			highAlarm.AlarmMessage="High Alarm";
			highAlarm.AlarmSymbolColor=Color.Red;
			highAlarm.AlarmTextColor=Color.Red;
			setpointAlarm=new RTAlarm(0,50);
			setpointAlarm.AlarmMessage="OK";
			setpointAlarm.AlarmSymbolColor=Color.Green;
			// alarm list
			alarmList.Add(lowAlarm);
			alarmList.Add(highAlarm);
			alarmList.Add(setpointAlarm);
			
			// The process variable must exist before the panel meters and indicators, since each
			// one is constructed with it.
			InitRTProcessVar(); //create the process variable
			
			//create the panel meters
			  defaultDataValueFont=new Font( defaultFontString,12,  FontStyle.Bold);			  alarmPanelMeter=new RTAlarmPanelMeter(meterFrame, processVariable,
					panelMeterAttribute);
			alarmPanelMeter.PanelMeterPosition=12;
			alarmPanelMeter.AlarmTemplate.TextBgMode=true;// set background mode to true to set background color
			alarmPanelMeter.AlarmTemplate.LineColor=Color.SpringGreen;//green background
			alarmPanelMeter.AlarmTemplate.TextFont=defaultAlarmFont;
			// Alarm and numeric meters reference each other as position anchors; the units meter
			// is anchored to the tag meter.
			alarmPanelMeter.SetPositionReference(numericPanelMeter);
			// The alarm meter is shifted down and the tag meter up by one background line width.
			alarmPanelMeter.PanelMeterNudge=new Point2D(0.0,-absLineWidth);
			alarmPanelMeter.AlarmIndicatorColorMode=2;
			
			
			numericPanelMeter=new RTNumericPanelMeter(meterFrame, processVariable,
				panelMeterAttribute);
			numericPanelMeter.PanelMeterPosition=36;
			numericPanelMeter.SetPositionReference(alarmPanelMeter);
			numericPanelMeter.NumericTemplate.TextBgMode=true;// set background mode to true to set background color
			numericPanelMeter.NumericTemplate.LineColor=Color.SpringGreen;//green background
			numericPanelMeter.NumericTemplate.TextFont=defaultDataValueFont;
			numericPanelMeter.NumericTemplate.DecimalPos=0;
			numericPanelMeter.AlarmIndicatorColorMode=2;

			tagPanelMeter=new RTStringPanelMeter(meterFrame, processVariable,tagAttribute,
				 2);
			tagPanelMeter.PanelMeterPosition=13;
			tagPanelMeter.StringTemplate.TextBgMode=true;// set background mode to true to set background color
			tagPanelMeter.StringTemplate.TextFont=defaultTagFont;
			tagPanelMeter.PanelMeterNudge=new Point2D(0.0,absLineWidth);
			tagPanelMeter.AlarmIndicatorColorMode=0;
			
			unitsPanelMeter=new RTStringPanelMeter(meterFrame, processVariable,tagAttribute,
				 3);
				 
			unitsPanelMeter.PanelMeterPosition=100;
			unitsPanelMeter.StringTemplate.XJust=1;//center justify center without depending on width of texture
			unitsPanelMeter.StringTemplate.YJust=0;//bottom justify center without depending on width of texture
			// Units text sits at a fixed location under the dial, centered horizontally and
			// bottom-justified; presets 4 and 5 move it above center with top justification.
			unitsPanelMeter.SetLocation(0.0,0.2);
			unitsPanelMeter.StringTemplate.TextBgMode=true;// set background mode to true to set background color
			unitsPanelMeter.SetPositionReference(tagPanelMeter);
			unitsPanelMeter.StringTemplate.TextFont=defaultUnitsFont;
			unitsPanelMeter.PanelMeterNudge=new Point2D(0,0);
			unitsPanelMeter.AlarmIndicatorColorMode=0;
			unitsPanelMeter.Frame3DEnable=false; // no highlight
			unitsPanelMeter.StringTemplate.TextBgMode=false;// no highlight

			
			// Indicators are built after the panel meters; the needle is the default selection
			// until BuildChart applies indicatorType.
			meterNeedleIndicator=new RTMeterNeedleIndicator(meterFrame,processVariable);
			meterArcIndicator=new RTMeterArcIndicator(meterFrame,processVariable);
			meterSymbolIndicator=new RTMeterSymbolIndicator(meterFrame,processVariable);
			
			meterIndicator=meterNeedleIndicator;
		
			FormatOptions(0);
		}
		/// <summary>
		/// Re-initializes meterFrame from the current arc fields and reassigns it as the scale of
		/// the backgrounds, axis, labels, needle and panel meters; called by BuildChart after
		/// InitMeterNeedle.
		/// </summary>
		private void UpdateMeterFrames()
		{
			meterFrame.InitMeterCoordinates(startArcAngle, arcExtent,minIndicatorValue,
				maxIndicatorValue,  arcDirection,  centerX,centerY,arcRadius);
			graphBackground.ChartObjScale=meterFrame;
			plotBackground.ChartObjScale=meterFrame;
			meterAxis.ChartObjScale=meterFrame;	
			meterAxisLab.ChartObjScale=meterFrame;
		
			meterNeedleIndicator.ChartObjScale=meterFrame;
		
			numericPanelMeter.ChartObjScale=meterFrame;
			alarmPanelMeter.ChartObjScale=meterFrame;
			tagPanelMeter.ChartObjScale=meterFrame;
			unitsPanelMeter.ChartObjScale=meterFrame;
		}
		/// <summary>
		/// Picks the indicator for the given type, lazily creating the process variable if needed,
		/// binds it to the frame and data source, links it to the axis, and sets its line and fill
		/// to colr.
		/// </summary>
		void InitMeterNeedle(int indicatortype, Color colr)
		{
			indicatorType=indicatortype;
			if(processVariable==null) InitRTProcessVar();
			switch(indicatorType){
				case 0: meterIndicator=(RTMeterIndicator)meterNeedleIndicator;break;
				case 1: meterIndicator=(RTMeterIndicator)meterArcIndicator;break;
				case 2: meterIndicator=(RTMeterIndicator)meterSymbolIndicator;break;
				default: meterIndicator=(RTMeterIndicator)meterNeedleIndicator;break;
			}
			((MeterIndicator)meterIndicator).SetChartObjScale(meterFrame);
			
			
			meterIndicator.SetRTDataSource(processVariable);
			meterAxis.MeterIndicator=meterIndicator;
			SetDefaultPlotAttributes(meterIndicator,colr);
		
		}
		
		
		
		/// <summary>
		/// Writes one of 13 layout presets into the arc fields and panel meter settings; it does
		/// not rebuild the frame, so changes appear at the next BuildChart. Any other format value
		/// changes nothing. Settings a case does not touch keep their previous values.
		/// </summary>
		public override void FormatOptions(int format)
		{
			double absLineWidth=graphBackground.ChartObjAttributes.LineWidth;
			double margin=4;
			
			// The radius of each preset is scaled by height over width; for example, a 400 by 200
			// control gives ar 0.5, so preset 0 yields radius 0.5.
			double ar= (double)this.Height/this.Width;
			// Margin and line width scale with the indicator's resize multiplier; a multiplier of
			// 2 gives a margin of 8.
			if(meterIndicator!=null){
				margin*=meterIndicator.ResizeMultiplier;
				absLineWidth*=meterIndicator.ResizeMultiplier;
			}
			switch(format){
			case 0:
				
				startArcAngle=215; //bottom
				arcExtent=250;
				centerX=0.00;centerY=-0.25;
				arcRadius=1.0*ar;
				break;
			case 1:
				//arc range
				startArcAngle=215; //bottom
				arcExtent=250;
				centerX=0;centerY=-0.5;
				arcRadius=0.8*ar;
				// Odd presets 1, 3, 5, 7 and 9 repeat the geometry of the preceding even preset
				// with a smaller radius, and switch ticks and labels to direction 2.
				meterAxis.SetAxisTickDir(2);
				meterAxisLab.SetAxisLabelsDir(meterAxis.GetAxisTickDir());
				meterAxisLab.OverlapLabelMode=0;
				meterAxisLab.AxisLabelsEnds=7;
				break;
			case 2:
				//arc range
				startArcAngle=180;
				arcExtent=180;
				centerX=0.00;centerY=-0.5;
				arcRadius=1.1*ar;
				break;
			case 3:
				startArcAngle=180;
				arcExtent=180;
				centerX=0.00;centerY=-0.5;
				arcRadius=0.8*ar;
				meterAxis.SetAxisTickDir(2);
				meterAxisLab.SetAxisLabelsDir(meterAxis.GetAxisTickDir());
				meterAxisLab.OverlapLabelMode=0;
				meterAxisLab.AxisLabelsEnds=7;
		
				break;
			case 4:
				//arc range
				arcDirection=true; //(- or + direction)  
				startArcAngle=180; //top
				arcExtent=180; 
				centerX=0;centerY=0.8;
				arcRadius=1.0*ar;
				
				unitsPanelMeter.SetLocation(0.0,-0.2);
				unitsPanelMeter.StringTemplate.YJust=2;
				break;
			case 5:
				//arc range
				arcDirection=true; //(- or + direction)  
				startArcAngle=180; //top
				arcExtent=180; 
				centerX=0;centerY=0.8;
				arcRadius=0.8*ar;
				
				unitsPanelMeter.SetLocation(0.0,-0.2);
				unitsPanelMeter.StringTemplate.YJust=2;
				meterAxis.SetAxisTickDir(2);
				meterAxisLab.SetAxisLabelsDir(meterAxis.GetAxisTickDir());
				meterAxisLab.OverlapLabelMode=0;
				meterAxisLab.AxisLabelsEnds=7;
		
				break;
			case 6:
				//arc range
				startArcAngle=90; //left
				arcExtent=180;
				centerX=0;centerY=-0.0;
				// Left-half dial: the numeric meter is placed right-justified with a nudge of
				// twice the margin to the left, and the units meter is anchored to it.
				numericPanelMeter.PanelMeterPosition=47;
				numericPanelMeter.NumericTemplate.XJust=2;
				numericPanelMeter.NumericTemplate.YJust=1;
				numericPanelMeter.PanelMeterNudge=new Point2D(-margin*2,0.0);
				arcRadius=.7*ar;
				
				
				unitsPanelMeter.PanelMeterPosition=35;
				unitsPanelMeter.SetPositionReference(numericPanelMeter);
				break;
			case 7:
				//arc range
				startArcAngle=90; //left
				arcExtent=180;
				centerX=0;centerY=-0.0;
				numericPanelMeter.PanelMeterPosition=47;
				numericPanelMeter.NumericTemplate.XJust=2;
				numericPanelMeter.NumericTemplate.YJust=1;
				numericPanelMeter.PanelMeterNudge=new Point2D(-margin*2,0.0);
				
				
				unitsPanelMeter.PanelMeterPosition=35;
				unitsPanelMeter.SetPositionReference(numericPanelMeter);
				
				
				arcRadius=0.4*ar;
				meterAxis.SetAxisTickDir(2);
				meterAxisLab.SetAxisLabelsDir(meterAxis.GetAxisTickDir());
				meterAxisLab.OverlapLabelMode=0;
				meterAxisLab.AxisLabelsEnds=7;
		
				
				
				break;
			case 8:
				//arc range
				startArcAngle=270;
				arcExtent=180;
				centerX=0;centerY=-0.0;
				numericPanelMeter.PanelMeterPosition=47;
				numericPanelMeter.NumericTemplate.XJust=0;
				numericPanelMeter.NumericTemplate.YJust=1;
				// Right-half dial: this mirrors presets 6 and 7, with the numeric meter
				// left-justified and nudged to the right.
				numericPanelMeter.PanelMeterNudge=new Point2D(margin*2,0.0);
				arcRadius=0.7*ar;
				
				unitsPanelMeter.PanelMeterPosition=35;
				unitsPanelMeter.SetPositionReference(numericPanelMeter);
				
				break;
			case 9:
				//arc range
				startArcAngle=270;
				arcExtent=180;
				centerX=0;centerY=-0.0;
				numericPanelMeter.PanelMeterPosition=47;
				numericPanelMeter.NumericTemplate.XJust=0;
				numericPanelMeter.NumericTemplate.YJust=1;
				numericPanelMeter.PanelMeterNudge=new Point2D(margin*2,0.0);
				
				unitsPanelMeter.PanelMeterPosition=35;
				unitsPanelMeter.SetPositionReference(numericPanelMeter);
				
				arcRadius=0.35*ar;
				meterAxis.SetAxisTickDir(2);
				meterAxisLab.SetAxisLabelsDir(meterAxis.GetAxisTickDir());
				meterAxisLab.OverlapLabelMode=0;
				meterAxisLab.AxisLabelsEnds=7;
				break;
			case 10:
				//arc range
				startArcAngle=(90); //left, counterclockwise
				// Presets 10 to 12 draw a full 360-degree dial starting at 90 degrees with
				// arcDirection false.
				arcExtent=360.0;  //full range
				arcDirection=false; //(- or + direction)  
				arcRadius=0.7*ar;
				
				centerX=0.0;centerY=0.15;
				break;
			case 11:
				numericPanelMeter.PanelMeterPosition=100;
				numericPanelMeter.NumericTemplate.XJust=2;
				numericPanelMeter.NumericTemplate.YJust=2;
				// Preset 11 pins the numeric meter near the bottom right and the alarm meter at
				// the top right, both pulled in by the line width; the alarm meter is also dropped
				// by twice the margin.
				numericPanelMeter.SetLocation(1.0,0.2,3);
				numericPanelMeter.PanelMeterNudge=new Point2D(-absLineWidth,0.0);
				
				
				alarmPanelMeter.PanelMeterPosition=100;
				alarmPanelMeter.AlarmTemplate.XJust=2;
				alarmPanelMeter.AlarmTemplate.YJust=0;
				alarmPanelMeter.SetLocation(1.0,1.0,3);
				alarmPanelMeter.PanelMeterNudge=new Point2D(-absLineWidth,-absLineWidth-2*margin);
				

				startArcAngle=(90.0); //left, counterclockwise
				arcExtent=360.0;  //full range
				arcDirection=false; //(- or + direction)  
				arcRadius=0.7*ar;
				centerX=-0.0;centerY=-0.0;
				break;
			case 12:
				//arc range
				numericPanelMeter.PanelMeterPosition=47;
				numericPanelMeter.NumericTemplate.XJust=1;
				numericPanelMeter.NumericTemplate.YJust=2;
				numericPanelMeter.PanelMeterNudge=new Point2D(0.0,2.0*margin);

				startArcAngle=(90.0); //left, counterclockwise
				arcExtent=360.0;  //full range
				arcDirection=false; //(- or + direction)  
				
				arcRadius=0.8*ar;
				
				centerX=0.0;centerY=-0.0;
				break;
			default: break;
			}
		
		}
		/// <summary>
		/// Applies colr to both the primary and fill colors, turns filling on and enables the
		/// indicator background.
		/// </summary>
		private void SetDefaultPlotAttributes(RTMeterIndicator plot, Color colr)
		{
			
			plot.ChartObjAttributes.PrimaryColor=colr;
			plot.ChartObjAttributes.FillColor=colr;
			plot.ChartObjAttributes.FillFlag=true;
			plot.IndicatorBackgroundEnable=true;
		}
		public override void BuildChart()
		{
			BuildChart(this);
		}
		/// <summary>
		/// buildFlag is held true only while PreRender runs and is left false afterwards.
		/// </summary>
		private void PreDrawGraphObjects()    
		{
			buildFlag=true;
			PreRender();
			buildFlag=false;
		}
		/// <summary>
		/// Order matters: the object list and the previous indicator's panel meter list are cleared
		/// first, the indicator is chosen before UpdateMeterFrames binds the scales, and the
		/// background is built before the indicator, axis and labels are added.
		/// </summary>
		public void BuildChart(ChartView chartVu)
		{
			double absLineWidth=graphBackground.ChartObjAttributes.LineWidth;
			double margin=4;
			SmoothingMode=SmoothingMode.HighQuality;
			if(meterIndicator!=null){
				margin*=meterIndicator.ResizeMultiplier;
				absLineWidth*=meterIndicator.ResizeMultiplier;
			}
			chartVu.ResetChartObjectList();
			// Resets the list of the indicator chosen by the previous build, before
			// InitMeterNeedle may switch to another one.
			meterIndicator.ResetPanelMeterList();
			InitMeterNeedle(indicatorType,plotAttrib.FillColor);
			
			UpdateMeterFrames();
			
			meterFrame.GraphBorderFrame=(Rectangle2D)graphBorder.Clone();
			BuildBackground(chartVu);
			
			double ar= (double)Height/Width;
			
			
			// Panel meters are attached to the selected indicator, not to the view.
			meterIndicator.AddPanelMeter(alarmPanelMeter);
			meterIndicator.AddPanelMeter(numericPanelMeter);
			meterIndicator.AddPanelMeter(tagPanelMeter);
			meterIndicator.AddPanelMeter(unitsPanelMeter);
			
			AddChartObject(meterIndicator); 
			
		
			// The needle length follows the arc radius, so the tip reaches the scale at every
			// preset.
			meterNeedleIndicator.NeedleLength=arcRadius;
			meterNeedleIndicator.NeedleOverhang=0.1;
			
			
			meterAxis.LineColor=Color.Black;
			// The axis range is computed after UpdateMeterFrames has given meterFrame the current
			// min and max values.
			meterAxis.CalcAutoAxis();
			chartVu.AddChartObject(meterAxis);	
			meterAxisLab.SetBaseAxis(meterAxis);
			chartVu.AddChartObject(meterAxisLab);
			
			
			PreDrawGraphObjects();
	
		}
		/// <summary>
		/// Forwards the value to the base indicator update; updatedraw is passed through unchanged.
		/// </summary>
		public void UpdateMeter(double value,bool updatedraw)
		{
			UpdateIndicator(value,updatedraw);
		}

		public override void Draw(Graphics g) //main drawing function
		{
			// A resize clears buildFlag so the meter rebuilds with the new aspect ratio. Because
			// PreDrawGraphObjects leaves buildFlag false, a BuildChart called from outside Draw
			// causes one more build at the next Draw.
			if(ObjectResized(DisplayRectangle.Width,DisplayRectangle.Height))buildFlag=false;  //redo everything if track frame is resized
			if(buildFlag==false)BuildChart(this);
			buildFlag=true;
			base.Draw(g);
		}
			
		#endregion
		#region Properties
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RTMeterCoordinates MeterFrame{
			get{
				return meterFrame;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Axis MeterAxis{
			get{ 
				return meterAxis;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AxisLabels MeterAxisLab{
			get{ 
				return  meterAxisLab;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RTMeterNeedleIndicator  MeterNeedleIndicator{
			get{ 
				return  meterNeedleIndicator;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RTMeterArcIndicator MeterArcIndicator{
			get{ 
				return meterArcIndicator;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RTMeterSymbolIndicator  MeterSymbolIndicator{
			get{ 
				return meterSymbolIndicator;
			}
		}
		/// <summary>
		/// The needle color and width properties always act on the needle, even while the arc or
		/// symbol indicator is selected.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color NeedleLineColor{
			get{
				return meterNeedleIndicator.ChartObjAttributes.GetLineColor();
			}
			set{
				meterNeedleIndicator.ChartObjAttributes.SetLineColor(value);
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color NeedleFillColor{
			get{
				return meterNeedleIndicator.ChartObjAttributes.GetFillColor();
			}
			set{
				meterNeedleIndicator.ChartObjAttributes.SetFillColor(value);
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double NeedleLineWidth{
			get{
				return meterNeedleIndicator.ChartObjAttributes.GetLineWidth();
			}
			set{
				meterNeedleIndicator.ChartObjAttributes.SetLineWidth(value);
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RTAlarm NoAlarm{ 
			get{
				return (setpointAlarm);
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int IndicatorType{
			get{
				return indicatorType;
			}
			set{
				indicatorType=value;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double StartArcAngle{
			get{
				return startArcAngle;
			}
			set{
				startArcAngle=value;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double ArcExtent{
			get{
				return arcExtent;
			}
			set{
				arcExtent=value;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ArcDirection{
			get{
				return arcDirection;
			}
			set{
				arcDirection=value;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double ArcRadius{
			get{
				return arcRadius;
			}
			set{
				arcRadius=value;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double CenterX{
			get{
				return centerX;
			}
			set{
				centerX=value;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double CenterY{
			get{
				return centerY;
			}
			set{
				centerY=value;
			}
		}
		#endregion
		
		
	}
}
