/*
 * A Windows Forms dial gauge that draws three needles of different lengths over one full-circle
 * meter scale. The needles take their values from three process variables, which are also grouped
 * into a combo process variable with a divisor and modulo per item; the numeric readout is built
 * on that combo. The constructor builds every drawing object once in InitDefaults and ends with
 * FormatOptions(0), which fixes the geometry, the scale and the combo item list. Draw calls
 * BuildChart on the first paint and after a resize. BuildChart rebinds the needles, rescales the
 * shared meterFrame to the control's height/width ratio and re-adds all objects. UpdateDial pushes
 * new data into the combo and can redraw at once.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

using com.ixnerel.chart2dnet;
namespace com.ixnerel.rtgraphnet
{
	// CLASS: RTAutoDialIndicator - make an Auto format dial indicator
	public class RTAutoDialIndicator : RTAutoIndicator
	{
		/// <summary>
		/// Container created in InitializeComponent and disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Built by InitRTProcessVar, read by numericPanelMeter, written by UpdateDial;
		/// FormatOptions clears and refills its item list for each format.
		/// </summary>
		private RTComboProcessVar dialComboProcessVar = null;

		/// <summary>
		/// Counts UpdateDial calls; nothing else in this class changes it.
		/// </summary>
		int updateCount = 0;
		/// <summary>
		/// Passed as the direction argument only by UpdateMeterFrames; FormatOptions resets it to
		/// false and passes a literal false to every InitMeterCoordinates call it makes.
		/// </summary>
		internal bool arcDirection = false;
		internal double centerX = 0.0, centerY = 0.0; // center of first arc
		/// <summary>
		/// One coordinate frame shared by every drawn object; UpdateMeterFrames reinitializes it in
		/// place and then reassigns it as the scale of each object.
		/// </summary>
		internal RTMeterCoordinates meterFrame;
		internal RTMeterAxis meterAxis = new RTMeterAxis();
		internal RTMeterAxisLabels meterAxisLab = new RTMeterAxisLabels();
		internal double startArcAngle = 90.0;
		/// <summary>
		/// Start angle 90 with extent 360 gives a full circle; FormatOptions sets these same values
		/// again.
		/// </summary>
		internal double arcExtent = 360.0;
		/// <summary>
		/// Base radius before the height/width scaling in UpdateMeterFrames; FormatOptions sets it
		/// to 0.8 after building the scale.
		/// </summary>
		internal double arcRadius = 0.9;
		/// <summary>
		/// Three needles: the first has length 0.8 × radius, carries the axis and the tag and units
		/// panel meters, and reads process variable 0; the second (0.6) and third (0.4) read
		/// variables 1 and 2.
		/// </summary>
		internal RTMeterNeedleIndicator meterNeedleIndicator1 = new RTMeterNeedleIndicator();
		internal RTMeterNeedleIndicator meterNeedleIndicator2 = new RTMeterNeedleIndicator();
		internal RTMeterNeedleIndicator meterNeedleIndicator3 = new RTMeterNeedleIndicator();
		/// <summary>
		/// Shape sized to the dial radius and drawn one z-level above the plot background.
		/// </summary>
		RTGenShape dialInterior = new RTGenShape();

		public RTAutoDialIndicator() : base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// InitializeComponent must run first so the form settings exist before InitDefaults
			// builds the chart objects.
			defaultConstructor = true;
			InitDefaults();
		}
		/// <summary>
		/// Only stores the values; they reach meterFrame at the next UpdateMeterFrames, that is,
		/// the next BuildChart. A later FormatOptions call overwrites the angle, extent, direction,
		/// radius, center and maximum value set here.
		/// </summary>
		public void SetMeterFrame(double startarcangle, double arcextent, double startarcscale, double endarcscale, bool arcdirection, double x, double y, double arcradius)
		{
			startArcAngle = startarcangle;
			arcExtent = arcextent;
			minIndicatorValue = startarcscale;
			maxIndicatorValue = endarcscale;
			arcDirection = arcdirection;
			centerX = x; centerY = y; arcRadius = arcradius;
		}
		//*******************************************************************************************
		// FUNCTION: InitDefaults()
		//
		// PURPOSE:  Initialize the dial indicator control with all the necessary objects.
		//
		//*******************************************************************************************
		private void InitDefaults()
		{
			chartObjType = 5463;

			// The 25×25 floor keeps Width and Height nonzero, so the height/width ratio in
			// UpdateMeterFrames and FormatOptions never divides by zero.
			this.SetMinimumSize(new Size(25, 25));

			//don't allow the panel meter to get too small or unreadable, also prevents numerical error
			this.MinimumSize = new System.Drawing.Size(25, 25);


			// The 0..100 range exists only until FormatOptions(0) at the end of this method sets
			// the maximum to 10.
			minIndicatorValue = 0.0;
			maxIndicatorValue = 100.0;

			// Create the graph borders
			graphBorder.SetFrame(.05, .05, .90, .90);

			// Create the X scales
			meterFrame = new RTMeterCoordinates(startArcAngle, arcExtent, minIndicatorValue, maxIndicatorValue, arcDirection, centerX, centerY, arcRadius);
			// The frame gets a clone of graphBorder, so later border changes reach it only when
			// BuildChart clones the border again.
			meterFrame.GraphBorderFrame = (Rectangle2D)(this.graphBorder.Clone());

			// Create background object
			graphBackground = new Background(meterFrame, 0, System.Drawing.Color.White);
			graphBackground.ChartObjAttributes = new ChartAttribute(Color.LightBlue, 3.0, DashStyle.Solid, Color.LightBlue);
			faceplateBackground = true;
			plotBackground = new Background(meterFrame, 1, System.Drawing.Color.White);

			// Build the meter axis
			meterAxis = meterFrame.GetCompatibleAxis(meterNeedleIndicator1);
			meterAxis.SetAxisTickDir(0);
			meterAxis.LineWidth = 1;
			meterAxis.LineColor = Color.Black;
			meterAxis.SetAxisTickSpace(.2);

			meterAxis.SetAxisMinorTicksPerMajor(5);

			meterAxis.ShowAlarms = false;
			meterAxis.ChartObjScale = meterFrame;

			meterAxisLab = meterAxis.GetCompatibleAxisLabels();
			meterAxisLab.SetTextFont(defaultAxisLabelsFont);
			meterAxisLab.SetAxisLabelsDir(meterAxis.GetAxisTickDir());
			meterAxisLab.OverlapLabelMode = 0;
			meterAxisLab.AxisLabelsEnds = 4;
	
			// Square spanning -arcRadius to +arcRadius on both axes in frame units;
			// UpdateMeterFrames resizes it with the scaled radius.
			Rectangle2D rect = new Rectangle2D(-arcRadius, -arcRadius, 2.0 * arcRadius, 2.0 * arcRadius);
			dialInterior = new RTGenShape(meterFrame, rect, 0.0, 3, 1);
			// Placing it right above the plot background keeps it drawn over that background.
			dialInterior.ZOrder = this.plotBackground.ZOrder + 1;
			dialInterior.ChartObjAttributes = new ChartAttribute(Color.Black, 0.0, DashStyle.Solid, Color.White);

			// Initialize the panel meters
			this.InitRTProcessVar();

			numericPanelMeter = new RTNumericPanelMeter(meterFrame, dialComboProcessVar, panelMeterAttribute);
			// InitRTProcessVar has just added three entries, so the first variable is normally
			// used; the fresh RTProcessVar covers an empty list.
			if (this.processVariableArray.Count > 0)
				processVariable = (RTProcessVar)processVariableArray[0];
			else
				processVariable = new RTProcessVar();
			alarmPanelMeter = new RTAlarmPanelMeter(meterFrame, processVariable, panelMeterAttribute);
			alarmPanelMeter.ChartObjEnable = 0;
			tagPanelMeter = new RTStringPanelMeter(meterFrame, processVariable, tagAttribute, 2);
			unitsPanelMeter = new RTStringPanelMeter(meterFrame, processVariable, tagAttribute, 3);

			// With the initial radius 0.9 the lengths are 0.72, 0.54 and 0.36; UpdateMeterFrames
			// later recomputes them from the scaled radius.
			this.meterNeedleIndicator1.NeedleLength = arcRadius * .8;
			this.meterNeedleIndicator1.NeedleOverhang = .1;
			this.meterNeedleIndicator2.NeedleLength = arcRadius * .6;
			this.meterNeedleIndicator2.NeedleOverhang = .1;
			this.meterNeedleIndicator3.NeedleLength = arcRadius * .4;
			this.meterNeedleIndicator3.NeedleOverhang = .1;
			this.SetDefaultPlotAttributes(meterNeedleIndicator1,Color.Black);
			this.SetDefaultPlotAttributes(meterNeedleIndicator2,Color.Black);
			this.SetDefaultPlotAttributes(meterNeedleIndicator3,Color.Black);


			// Runs last because it configures the panel meters created above and replaces the
			// combo's item list.
			this.FormatOptions(0);
		}

		//*******************************************************************************************
		// FUNCTION: UpdateMeterFrames()
		//
		// PURPOSE: Updates all pertinent coordinate frames
		//
		//*******************************************************************************************
		private void UpdateMeterFrames()
		{
			// The ratio scales the radius: for a 200×100 control it is 0.5, so a radius of 0.8
			// becomes 0.4 in frame units and needle 1 becomes 0.32 long.
			double widthHeightRatio = this.Height / (double)this.Width;
			double heightWidthRatio = (double)this.Width / (double)this.Height;
			double maxRatio = widthHeightRatio;

			// Uses the current field values, so changes from SetMeterFrame or FormatOptions take
			// effect here.
			meterFrame.InitMeterCoordinates(startArcAngle, arcExtent, minIndicatorValue, maxIndicatorValue, arcDirection, centerX, centerY, arcRadius * maxRatio);

			meterNeedleIndicator1.NeedleLength = maxRatio * arcRadius * 0.8;
			meterNeedleIndicator1.NeedleOverhang = 0.1;
			meterNeedleIndicator2.NeedleLength = maxRatio * arcRadius * 0.6;
			meterNeedleIndicator2.NeedleOverhang = 0.1;
			meterNeedleIndicator3.NeedleLength = maxRatio * arcRadius * 0.4;
			meterNeedleIndicator3.NeedleOverhang = 0.10;

			// Every object is pointed at the rebuilt frame so they all draw in the same scaled
			// coordinates.
			graphBackground.ChartObjScale = meterFrame;
			plotBackground.ChartObjScale = meterFrame;
			meterAxis.ChartObjScale = meterFrame;
			meterAxisLab.ChartObjScale = meterFrame;
			// Only the first needle is linked to the axis.
			this.meterNeedleIndicator1.MeterAxis = meterAxis;
			meterNeedleIndicator1.ChartObjScale = meterFrame;
			meterNeedleIndicator2.ChartObjScale = meterFrame;
			meterNeedleIndicator3.ChartObjScale = meterFrame;

			numericPanelMeter.ChartObjScale = meterFrame;
			alarmPanelMeter.ChartObjScale = meterFrame;
			tagPanelMeter.ChartObjScale = meterFrame;
			unitsPanelMeter.ChartObjScale = meterFrame;

			// Keeps the dial interior the same size as the scaled radius used for the frame and
			// the needles.
			this.dialInterior.ShapeRect.SetFrame(-arcRadius * maxRatio, -arcRadius * maxRatio, arcRadius * maxRatio * 2, arcRadius * maxRatio * 2);

			return;
		}

		/// <summary>
		/// Appends three variables to processVariableArray without clearing it, so InitDial calls
		/// it only when the list is empty. All three share the tag, a raw range of 0..100000 and a
		/// display range of 0..100, and differ only in units text.
		/// </summary>
		private void InitRTProcessVar()
		{
			RTProcessVar tempback;

			tempback = new RTProcessVar(tagString, new ChartAttribute(Color.Green, 1.0, DashStyle.Solid, Color.Green));
			RTProcessVar processVariable1 = new RTProcessVar(tagString, new ChartAttribute(Color.Green, 1.0, DashStyle.Solid, Color.Green));
			RTProcessVar processVariable2 = new RTProcessVar(tagString, new ChartAttribute(Color.Green, 1.0, DashStyle.Solid, Color.Green));

			processVariableArray.Add(tempback);
			processVariableArray.Add(processVariable1);
			processVariableArray.Add(processVariable2);

			tempback.MinimumValue = 0.0;
			tempback.MaximumValue = 100000.0;
			tempback.DefaultMinimumDisplayValue = 0.0;
			tempback.DefaultMaximumDisplayValue = 100.0;
			tempback.UnitsString = "Feet";

			processVariable1.MinimumValue = 0.0;
			processVariable1.MaximumValue = 100000.0;
			processVariable1.DefaultMinimumDisplayValue = 0.0;
			processVariable1.DefaultMaximumDisplayValue = 100.0;
			processVariable1.UnitsString = "100 Ft.";

			processVariable2.MinimumValue = 0.0;
			processVariable2.MaximumValue = 100000.0;
			processVariable2.DefaultMinimumDisplayValue = 0.0;
			processVariable2.DefaultMaximumDisplayValue = 100.0;
			processVariable2.UnitsString = "1000 Ft.";


			// The combo takes the first variable's attribute. Its initial divisors 1, 100 and 1000
			// with modulo 100 equal the format 2 setup in FormatOptions, which replaces them.
			dialComboProcessVar = new RTComboProcessVar("Dial", tempback.DefaultAttribute);
			dialComboProcessVar.MinimumValue = 0.0;
			dialComboProcessVar.MaximumValue = 100000.0;
			dialComboProcessVar.DefaultMinimumDisplayValue = 0.0;
			dialComboProcessVar.DefaultMaximumDisplayValue = 100000.0;
			dialComboProcessVar.UnitsString = "Feet";

			dialComboProcessVar.AddProcessVar(tempback);
			dialComboProcessVar.AddProcessVar(processVariable1);
			dialComboProcessVar.AddProcessVar(processVariable2);
			dialComboProcessVar.SetDivisorItem(0, 1.0);
			dialComboProcessVar.SetDivisorItem(1, 100.0);
			dialComboProcessVar.SetDivisorItem(2, 1000.0);
			dialComboProcessVar.SetModuloItem(0, 100.0);
			dialComboProcessVar.SetModuloItem(1, 100.0);
			dialComboProcessVar.SetModuloItem(2, 100.0);
		}

		//************************************************************************
		//	FUNCTION:	InitDial
		//	PURPOSE:	Inits the dial indicators
		//	ARGUMENTS:	colr -  Color of indicators
		//	RETURNS:	nothing
		//************************************************************************
		private void InitDial(Color colr)
		{
			// Initialize the process variable list


			if (this.processVariableArray.Count == 0)
				InitRTProcessVar();


			// Binds needles to variables by index (longest needle to 0, shortest to 2), so
			// processVariableArray must hold at least three entries.
			this.meterNeedleIndicator1.SetChartObjScale(meterFrame);
			meterNeedleIndicator1.SetRTDataSource(this.GetProcessVariable(0));
			this.meterNeedleIndicator2.SetChartObjScale(meterFrame);
			meterNeedleIndicator2.SetRTDataSource(this.GetProcessVariable(1));
			this.meterNeedleIndicator3.SetChartObjScale(meterFrame);
			meterNeedleIndicator3.SetRTDataSource(this.GetProcessVariable(2));

			// All three needles get the same color; BuildChart passes PlotAttrib.FillColor.
			this.SetDefaultPlotAttributes(this.meterNeedleIndicator1, colr);
			this.SetDefaultPlotAttributes(this.meterNeedleIndicator2, colr);
			this.SetDefaultPlotAttributes(this.meterNeedleIndicator3, colr);
		}
		private void SetDefaultPlotAttributes(RTMeterIndicator plot, Color colr)
		{
			// Line and fill are both set to one color, with filling on, so each needle draws as a
			// solid shape.
			plot.ChartObjAttributes.PrimaryColor = colr;
			plot.ChartObjAttributes.FillColor = colr;
			plot.ChartObjAttributes.FillFlag = true;
			plot.IndicatorBackgroundEnable = true;
		}

		//*******************************************************************
		// FUNCTION: InitStrings()
		//
		// PURPOSE:	Set the strings that are displayed on the panel meter.
		//
		// ARGUMENTS:
		//			TitleString - String to be displayed at top of panel meter.
		//			UnitsString - The units of the data displayed on the panel meter.
		//
		//*******************************************************************
		public void InitStrings(string title, string units)
		{
			// Only process variable 0 receives the new tag and units; variables 1 and 2 keep their
			// own units text.
			tagString = title;
			unitsString = units;
			this.GetProcessVariable(0).TagName = title;
			this.GetProcessVariable(0).UnitsString = units;
		}

		//*******************************************************************
		// FUNCTION: FormatOptions()
		//
		// PURPOSE:	Set the format of the auto panel meter preset format
		// specify plot output and range setting directives based
		// on different sensor specification schemes.
		// ARGUMENTS: 
		//	format - 0 - Dial gauge format using 2 arcs for calibration values 0 ... 99
		//				1 - Dial gauge format using 3 arcs for calibration values 0 ... 999
		//				2 - Dial gauge format using 3 arcs for calibration values 0 ... 99900
		//*******************************************************************
		public override void FormatOptions(int format)
		{
			// The background line width, scaled by the first needle's resize multiplier, becomes
			// the upward nudge of the tag panel meter.
			Double lineWidth = graphBackground.ChartObjAttributes.LineWidth;
			Double delTextOffset = 4.0;

			if (meterNeedleIndicator1 != null)
				delTextOffset *= meterNeedleIndicator1.ResizeMultiplier;

			if (meterNeedleIndicator1 != null)
				lineWidth *= meterNeedleIndicator1.ResizeMultiplier;

			// Same height/width ratio as UpdateMeterFrames, so the scales built here match what a
			// later BuildChart produces for the same control size.
			double widthHeightRatio = this.Height / (double)this.Width;
			double heightWidthRatio = (double)this.Width / (double)this.Height;
			double maxRatio = widthHeightRatio;


			tagPanelMeter.PanelMeterPosition = 13;
			tagPanelMeter.StringTemplate.SetXJust(1);
			tagPanelMeter.StringTemplate.SetYJust(0);
			tagPanelMeter.StringTemplate.TextBgMode = true;
			tagPanelMeter.StringTemplate.TextFont = defaultTagFont;
			tagPanelMeter.AlarmIndicatorColorMode = 0;
			tagPanelMeter.PanelMeterNudge = new Point2D(0.0, lineWidth);

			// The units text sits 0.15 below the frame origin and the numeric readout 0.15 above
			// it.
			unitsPanelMeter.PanelMeterPosition = 100;
			unitsPanelMeter.SetLocation(0.0, -0.15);
			unitsPanelMeter.StringTemplate.SetXJust(1);
			unitsPanelMeter.StringTemplate.SetYJust(2);
			unitsPanelMeter.StringTemplate.TextBgMode = true;
			unitsPanelMeter.StringTemplate.TextBgMode = true;
			unitsPanelMeter.StringTemplate.TextFont = defaultUnitsFont;
			unitsPanelMeter.PanelMeterNudge = new Point2D(0.0, 0.0);
			unitsPanelMeter.AlarmIndicatorColorMode = 0;
			unitsPanelMeter.Frame3DEnable = false;
			unitsPanelMeter.StringTemplate.TextBgMode = false;

			// Meter numeric display
			numericPanelMeter.PanelMeterPosition = 100;
			numericPanelMeter.NumericTemplate.SetXJust(1);
			numericPanelMeter.NumericTemplate.SetYJust(0);
			numericPanelMeter.SetLocation(0.0, 0.15);
			numericPanelMeter.NumericTemplate.TextBgMode = true;
			numericPanelMeter.NumericTemplate.LineColor = Color.SpringGreen;
			numericPanelMeter.NumericTemplate.TextFont = RTAutoIndicator.defaultDataValueFont;
			// With zero decimal places the combo value shows as a whole number.
			numericPanelMeter.NumericTemplate.DecimalPos = 0;
			numericPanelMeter.AlarmIndicatorColorMode = 2;

			// Update the meter frames and do scaling of objects using the new frame.
			this.startArcAngle = 90;
			this.arcExtent = 360.0;
			this.arcDirection = false;
			this.arcRadius = 1.0;
			this.centerX = 0;
			this.centerY = -0.1;

			switch (format)
				{
				// Any unrecognized format number falls through to format 0.
				default:
				case 0:		// Dial gauge format using 2 arcs for calibration values 0 ... 99
					{
					// Scale 0..10 with ticks every 0.2. The combo gets two items: divisor 1 with
					// modulo 10, and divisor 10 with modulo 10.
					this.maxIndicatorValue = 10.0;
					meterFrame.InitMeterCoordinates(startArcAngle, arcExtent, minIndicatorValue, maxIndicatorValue, false, centerX, centerY, arcRadius * maxRatio);
					meterAxis.CalcAutoAxis();
					meterAxis.AxisTickSpace = .20;


					meterAxis.AxisMinorTicksPerMajor = 5;
					meterAxis.ShowAlarms = false;
					meterAxis.ChartObjScale = meterFrame;
					numericPanelMeter.ChartObjEnable = 1;
					alarmPanelMeter.ChartObjEnable = 0;

					// Set after the scale is built from a radius of 1.0, so CalcAutoAxis above ran
					// on that frame; the final InitMeterCoordinates after the switch rebuilds the
					// frame with 0.8.
					this.arcRadius = .8;

					dialComboProcessVar.ResetProcessVarsList();
					dialComboProcessVar.AddProcessVar(this.GetProcessVariable(0));
					dialComboProcessVar.AddProcessVar(this.GetProcessVariable(1));
					dialComboProcessVar.SetDivisorItem(0, 1.0);
					dialComboProcessVar.SetDivisorItem(1, 10.0);
					dialComboProcessVar.SetModuloItem(0, 10.0);
					dialComboProcessVar.SetModuloItem(1, 10.0);
					break;
					}
				case 1:		// Dial gauge format using 3 arcs for calibration values 0 ... 999
					{
					// Same 0..10 scale as format 0, with a third combo item: divisors 1, 10 and
					// 100, each with modulo 10.
					this.maxIndicatorValue = 10.0;
					meterFrame.InitMeterCoordinates(startArcAngle, arcExtent, minIndicatorValue, maxIndicatorValue, false, centerX, centerY, arcRadius * maxRatio);
					meterAxis.CalcAutoAxis();
					meterAxis.AxisTickSpace =  .20;
 
					meterAxis.AxisMinorTicksPerMajor = 5;
					meterAxis.ShowAlarms = false;
					meterAxis.ChartObjScale = meterFrame;
					numericPanelMeter.ChartObjEnable = 1;
					alarmPanelMeter.ChartObjEnable = 0;

					this.arcRadius = .8;

					dialComboProcessVar.ResetProcessVarsList();
					dialComboProcessVar.AddProcessVar(this.GetProcessVariable(0));
					dialComboProcessVar.AddProcessVar(this.GetProcessVariable(1));
					dialComboProcessVar.AddProcessVar(this.GetProcessVariable(2));
					dialComboProcessVar.SetDivisorItem(0, 1.0);
					dialComboProcessVar.SetDivisorItem(1, 10.0);
					dialComboProcessVar.SetDivisorItem(2, 100.0);
					dialComboProcessVar.SetModuloItem(0, 10.0);
					dialComboProcessVar.SetModuloItem(1, 10.0);
					dialComboProcessVar.SetModuloItem(2, 10.0);
					break;
					}
				case 2:		// Dial gauge format using 3 arcs for calibration values 0 ... 99900
					{
					// Scale 0..100 with a major tick every 1 and 10 minor ticks; divisors 1, 100
					// and 1000, each with modulo 100.
					this.maxIndicatorValue = 100.0;
					meterFrame.InitMeterCoordinates(startArcAngle, arcExtent, minIndicatorValue, maxIndicatorValue, false, centerX, centerY, arcRadius * maxRatio);
					meterAxis.CalcAutoAxis();
					meterAxis.AxisTickSpace = 1.0;

					meterAxis.AxisMinorTicksPerMajor = 10;
					meterAxis.ShowAlarms = false;
					meterAxis.ChartObjScale = meterFrame;
					numericPanelMeter.ChartObjEnable = 1;
					alarmPanelMeter.ChartObjEnable = 0;

					this.arcRadius = .8;

					dialComboProcessVar.ResetProcessVarsList();
					dialComboProcessVar.AddProcessVar(this.GetProcessVariable(0));
					dialComboProcessVar.AddProcessVar(this.GetProcessVariable(1));
					dialComboProcessVar.AddProcessVar(this.GetProcessVariable(2));
					dialComboProcessVar.SetDivisorItem(0, 1.0);
					dialComboProcessVar.SetDivisorItem(1, 100.0);
					dialComboProcessVar.SetDivisorItem(2, 1000.0);
					dialComboProcessVar.SetModuloItem(0, 100.0);
					dialComboProcessVar.SetModuloItem(1, 100.0);
					dialComboProcessVar.SetModuloItem(2, 100.0);
					break;
					}

				}
				// Rebuilds the frame with the reduced radius 0.8 × ratio chosen in every case.
				meterFrame.InitMeterCoordinates(startArcAngle, arcExtent, minIndicatorValue, maxIndicatorValue, false, centerX, centerY, arcRadius * maxRatio);
				return;
		}
		//*******************************************************************************************
		// FUNCTION: BuildChart()
		//
		// PURPOSE: Initializes the visual chart components, and the data component if necessary
		//
		//*******************************************************************************************
		public override void BuildChart()
		{
		   // The control acts as its own chart view.
		   this.BuildChart(this);
		}
		//*******************************************************************************************
		// FUNCTION: PreDrawGraphObjects()
		//
		// PURPOSE: Does a preliminary drawing of chart objects for things like
		//  autoscaling.
		//*******************************************************************************************
		private void PreDrawGraphObjects()
		{
			// buildFlag is held true while base.PreRender runs and is cleared afterwards; Draw
			// sets it true again once BuildChart returns.
			this.buildFlag = true;
			base.PreRender();
			this.buildFlag = false;
		}
//*******************************************************************************************
// FUNCTION: BuildChart(ChartView chartVu)
//
// PURPOSE: Initializes the visual chart components, and the data component if necessary
//
//*******************************************************************************************
		public void BuildChart(ChartView chartVu)
		{
			// The object list and the first needle's panel meter list are cleared before anything
			// is added, so repeated builds do not add duplicates.
			Double lineWidth = graphBackground.ChartObjAttributes.LineWidth;

			this.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			chartVu.ResetChartObjectList();
			this.meterNeedleIndicator1.ResetPanelMeterList();

			// Needles are rebound and recolored on every build, so color changes from InvertColors
			// show up here.
			this.InitDial(PlotAttrib.FillColor);

			// The frame must be rescaled before the background is built and the objects are added,
			// so they all use the current control size.
			this.UpdateMeterFrames();

			this.BuildBackground(chartVu);
			this.meterFrame.GraphBorderFrame = (Rectangle2D)(this.graphBorder.Clone());

			// The tag and units meters hang off the first needle; the numeric readout is added to
			// the chart on its own.
			this.meterNeedleIndicator1.AddPanelMeter(tagPanelMeter);
			this.meterNeedleIndicator1.AddPanelMeter(unitsPanelMeter);

			chartVu.AddChartObject(this.numericPanelMeter);

			chartVu.AddChartObject(this.meterNeedleIndicator1);
			chartVu.AddChartObject(this.meterNeedleIndicator2);
			chartVu.AddChartObject(this.meterNeedleIndicator3);
			// Format 0 feeds the combo only two items, so the third needle is hidden. Other
			// formats show it again.
			if (this.graphFormat == 0)
				this.meterNeedleIndicator3.ChartObjEnable = 0;
			else
				this.meterNeedleIndicator3.ChartObjEnable = 1;

			chartVu.AddChartObject(this.dialInterior);
			chartVu.AddChartObject(this.meterAxis);
			chartVu.AddChartObject(this.meterAxisLab);
			
			// Ends with a preliminary render so the newly added objects are prepared before the
			// first real draw.
			PreDrawGraphObjects();
		}
		//*******************************************************************************************
		// FUNCTION: UpdateDial(Double value,bool updatedraw)
		//
		// PURPOSE: Update the auto panel meter dial's data.
		//
		//*******************************************************************************************
		public void UpdateDial(double value, bool updatedraw)
		{
			// Only the combo receives the value. Passing false for updatedraw lets callers set
			// several values and redraw once.
			this.dialComboProcessVar.SetCurrentValue(value);
			if (updatedraw)
				this.UpdateDraw();
			// Incremented whether or not a redraw happened.
			updateCount++;
		}
		//*******************************************************************************************
		// FUNCTION: Draw(Graphics g)
		//
		// PURPOSE: Draws chart on the forms grap
		//
		//*******************************************************************************************
		override public void Draw(Graphics g)
		{
			//check if need to redraw entire object
			if (this.ObjectResized(this.DisplayRectangle.Width, this.DisplayRectangle.Height))
				buildFlag = false;

			// A resize, or a first draw with buildFlag still false, forces a full BuildChart;
			// otherwise the existing objects are redrawn as they are.
			if (buildFlag != true)
				this.BuildChart(this);

			buildFlag = true;

			base.Draw(g);
		}
		/// <summary>
		/// These getters return the live objects, not copies; meterFrame is reinitialized in place,
		/// so a held reference stays valid across rebuilds. The attribute keeps them out of
		/// designer serialization.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PhysicalCoordinates MeterFrame
		{
			get { return meterFrame; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Axis MeterAxis
		{
			get { return meterAxis; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AxisLabels MeterAxisLab
		{
			get { return meterAxisLab; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RTGenShape DialInterior
		{
			get { return dialInterior; }
		}
		/// <summary>
		/// Color Inversion that replaces black with white
		/// </summary>
		public void InvertColors()
		{
			// PlotAttrib's fill color reaches the needles only at the next BuildChart, through
			// InitDial.
			dialInterior.FillColor = InvertColor(dialInterior.FillColor);
			meterAxis.LineColor = InvertColor(meterAxis.LineColor);
			meterAxisLab.LineColor = InvertColor(meterAxisLab.LineColor);
			graphBackground.FillColor = InvertColor(graphBackground.FillColor);
			graphBackground.LineColor = InvertColor(graphBackground.LineColor);
			PlotAttrib.FillColor = InvertColor(PlotAttrib.FillColor);
		}
		protected override void Dispose(bool disposing)
		{
			// Managed components are released only on an explicit dispose; the base class is
			// disposed in every case.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#region Windows.Forms Designer generated code
		/// <summary>
		/// Creates the container that Dispose releases and sets form scaling by font.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		#endregion
	}
}
