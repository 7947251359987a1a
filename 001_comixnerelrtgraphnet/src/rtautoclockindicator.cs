/*
 * Draws an analog 12-hour clock as a circular meter, with one dial scaled 0 to 12 over a full
 * 360-degree arc and hour, minute and second needles. A time is turned into seconds since midnight
 * and handed to one combo process variable, which holds three child variables, one per needle.
 * InitDefaults creates every drawn object once. BuildChart then rescales those objects to the
 * control's current height-to-width ratio and registers them with the view, and Draw calls
 * BuildChart on first paint or after a resize. A small event-args class at the end carries a multi
 * process variable with its current and discarded group datasets.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{
	public class RTAutoClockIndicator : RTAutoIndicator
	{
		/// <summary>
		/// Indexes into processVariableArray and the combo variable's items. They line up because
		/// InitRTProcessVar adds hours, minutes and seconds in this order as the array's first
		/// three entries.
		/// </summary>
		const Int32 HRPV = 0;
		const Int32 MINPV = 1;
		const Int32 SECPV = 2;
		private System.ComponentModel.IContainer components;
		private RTComboProcessVar clockComboProcessVar;
		internal RTMeterAxis meterAxis = new RTMeterAxis();
		internal RTMeterAxisLabels meterAxisLab = new RTMeterAxisLabels();
		/// <summary>
		/// Inputs that meterFrame is rebuilt from: start at 90 degrees and sweep a full 360, with
		/// arcRadius before the height-to-width scaling applied in UpdateMeterFrames. FormatOptions
		/// resets all of these except arcRadius.
		/// </summary>
		internal double startArcAngle = 90.0;
		internal double arcExtent = 360.0;
		internal bool arcDirection = false;
		internal double centerX = 0.0;
		internal double centerY = 0.0;
		internal double arcRadius = 0.8;
		internal RTMeterCoordinates meterFrame;
		/// <summary>
		/// Hour, minute and second needles, in that order. BuildChart gives needle 1 the tag, date
		/// and time panel meters as well.
		/// </summary>
		internal RTMeterNeedleIndicator meterNeedleIndicator1 = new RTMeterNeedleIndicator();
		internal RTMeterNeedleIndicator meterNeedleIndicator2 = new RTMeterNeedleIndicator();
		internal RTMeterNeedleIndicator meterNeedleIndicator3 = new RTMeterNeedleIndicator();
		private RTTimePanelMeter timePanelMeter;
		private RTTimePanelMeter datePanelMeter;
		private RTGenShape clockInterior = new RTGenShape();
		private int updateCount = 0;

		public RTAutoClockIndicator()
			: base()
		{
			InitializeComponent();
			defaultConstructor = true;				// must be set before InitDefaults is called
			InitDefaults();
		}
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

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		/// <summary>
		/// Only stores the settings, and meterFrame is not rebuilt until UpdateMeterFrames runs in
		/// the next BuildChart. A later FormatOptions call overwrites the start angle, extent,
		/// direction and center again, keeping only the scale range and radius set here.
		/// </summary>
		public void SetMeterFrame(double startarcangle, double arcextent, double startarcscale,
									double endarcscale, bool arcdirection,
									double x, double y, double arcradius)
		{
			startArcAngle = startarcangle;
			arcExtent = arcextent;
			minIndicatorValue = startarcscale;
			maxIndicatorValue = endarcscale;
			arcDirection = arcdirection;
			centerX = x;
			centerY = y;
			arcRadius = arcradius;
		}

		private void InitDefaults()
		{
			chartObjType = 5462;

			base.SetMinimumSize(new Size(25, 25));
			this.MinimumSize = new System.Drawing.Size(25, 25);

			defaultDataValueFont = new Font(defaultFontString, 10, FontStyle.Bold);

			// All three needles share this single 0-to-12 scale, and the combo variable's divisors
			// bring hours, minutes and seconds onto it.
			minIndicatorValue = 0.0;
			maxIndicatorValue = 12.0;
			graphBorder.SetFrame(0.05, 0.05, 0.9, 0.9);
			meterFrame = new RTMeterCoordinates(startArcAngle, arcExtent, minIndicatorValue,
												maxIndicatorValue, arcDirection, centerX, centerY, arcRadius);
			// BuildChart assigns a fresh clone of graphBorder again on each build.
			meterFrame.GraphBorderFrame = (Rectangle2D)graphBorder.Clone();
			graphBackground = new Background(meterFrame, 0, Color.White);
			graphBackground.ChartObjAttributes = new ChartAttribute(Color.LightBlue, 3.0,
				DashStyle.Solid, Color.LightBlue);
			faceplateBackground = true;
			plotBackground = new Background(meterFrame, 1, Color.White);

			// The axis comes from the frame so it follows the dial's arc. Tick spacing 0.2 over
			// the 0-to-12 range gives 60 small marks, and five minor ticks per major puts a major
			// mark at every 1.0.
			meterAxis = (RTMeterAxis)meterFrame.GetCompatibleAxis(meterNeedleIndicator1);
			meterAxis.SetAxisTickDir(0);
			meterAxis.LineWidth = 1.0;
			meterAxis.LineColor = Color.Black;
			meterAxis.SetAxisTickSpace(0.2);
			meterAxis.SetAxisMinorTicksPerMajor(5);
			meterAxis.ShowAlarms = false;
			meterAxis.ChartObjScale = meterFrame;
			meterAxisLab = (RTMeterAxisLabels)meterAxis.GetCompatibleAxisLabels();
			meterAxisLab.SetTextFont(defaultAxisLabelsFont);
			meterAxisLab.SetAxisLabelsDir(meterAxis.GetAxisTickDir());
			meterAxisLab.OverlapLabelMode = 0;
			meterAxisLab.AxisLabelsEnds = 4;

			// Create background for clock inetrior
			Rectangle2D r = new Rectangle2D(-arcRadius, -arcRadius, 2.0 * arcRadius, 2.0 * arcRadius);
			// Drawn one z-level above plotBackground so it sits over it.
			clockInterior = new RTGenShape(meterFrame, r, 0.0, 3, 1);
			clockInterior.ZOrder = plotBackground.ZOrder + 1;
			clockInterior.ChartObjAttributes = new ChartAttribute(Color.Black, 0.0,
				DashStyle.Solid, Color.White);

			// InitRTProcessVar must run before InitClock so the needles find their three
			// variables. InitClock then sees a non-empty array and does not add them again.
			InitRTProcessVar();
			InitClock(Color.Black);

			// processVariable becomes the hours variable, and the panel meters created below are
			// bound to it.
			if (processVariableArray.Count > 0)
				processVariable = (RTProcessVar)processVariableArray[0];
			else processVariable = new RTProcessVar();
			// The numeric and alarm meters are created but disabled, and every case of
			// FormatOptions keeps them off.
			numericPanelMeter = new RTNumericPanelMeter(meterFrame, processVariable, panelMeterAttribute);
			numericPanelMeter.ChartObjEnable = 0;
			alarmPanelMeter = new RTAlarmPanelMeter(meterFrame, processVariable, panelMeterAttribute);
			alarmPanelMeter.ChartObjEnable = 0;
			timePanelMeter = new RTTimePanelMeter(meterFrame, processVariable, panelMeterAttribute);
			datePanelMeter = new RTTimePanelMeter(meterFrame, processVariable, panelMeterAttribute);
			tagPanelMeter = new RTStringPanelMeter(meterFrame, processVariable, tagAttribute, 2);
			unitsPanelMeter = new RTStringPanelMeter(meterFrame, processVariable, tagAttribute, 3);

			// The hour needle is half the radius and the minute and second needles three-quarters
			// of it, so radius 0.8 gives 0.4 and 0.6. UpdateMeterFrames recomputes these with the
			// size factor on every build.
			meterNeedleIndicator1.NeedleLength = arcRadius * 0.5;
			meterNeedleIndicator1.NeedleOverhang = 0.1;
			meterNeedleIndicator2.NeedleLength = arcRadius * 0.75;
			meterNeedleIndicator2.NeedleOverhang = 0.1;
			meterNeedleIndicator3.NeedleLength = arcRadius * 0.75;
			meterNeedleIndicator3.NeedleOverhang = 0.1;
			meterNeedleIndicator3.NeedleBaseWidth = 1.0;
			// Format 0 falls to the default case, which hides the digital time and date.
			FormatOptions(0);
		}

		/// <summary>
		/// Reinitializes meterFrame in place from the arc fields, with the radius multiplied by
		/// Height/Width. The needle lengths and the interior square are scaled by the same factor,
		/// and every drawn object is rebound to the frame. For a control 300 wide and 150 high the
		/// factor is 0.5, so radius 0.8 becomes 0.4 and the hour needle becomes 0.2.
		/// </summary>
		private void UpdateMeterFrames()
		{
			double heightscale = (double)this.Height / (double)this.Width;
			double scalefactor = heightscale;
			meterFrame.InitMeterCoordinates(startArcAngle, arcExtent,
											   minIndicatorValue, maxIndicatorValue,
											   arcDirection, centerX, centerY,
											   arcRadius * scalefactor);

			meterNeedleIndicator1.NeedleLength = scalefactor * arcRadius * 0.5;
			meterNeedleIndicator1.NeedleOverhang = 0.1;
			meterNeedleIndicator2.NeedleLength = scalefactor * arcRadius * 0.75;
			meterNeedleIndicator2.NeedleOverhang = 0.1;
			meterNeedleIndicator3.NeedleLength = scalefactor * arcRadius * 0.75;
			meterNeedleIndicator3.NeedleOverhang = 0.1;
			meterNeedleIndicator3.NeedleBaseWidth = 1.0;

			graphBackground.ChartObjScale = meterFrame;
			plotBackground.ChartObjScale = meterFrame;
			meterAxis.ChartObjScale = meterFrame;
			meterAxisLab.ChartObjScale = meterFrame;

			// Only the hour needle is given the axis.
			meterNeedleIndicator1.MeterAxis = meterAxis;
			meterNeedleIndicator1.ChartObjScale = meterFrame;
			meterNeedleIndicator2.ChartObjScale = meterFrame;
			meterNeedleIndicator3.ChartObjScale = meterFrame;

			numericPanelMeter.ChartObjScale = meterFrame;
			alarmPanelMeter.ChartObjScale = meterFrame;
			timePanelMeter.ChartObjScale = meterFrame;
			datePanelMeter.ChartObjScale = meterFrame;
			tagPanelMeter.ChartObjScale = meterFrame;
			unitsPanelMeter.ChartObjScale = meterFrame;

			// The interior shape follows the scaled radius, as the dial and the needle lengths do.
			clockInterior.ShapeRect.SetFrame(-arcRadius * scalefactor, -arcRadius * scalefactor,
											arcRadius * scalefactor * 2.0, arcRadius * scalefactor * 2.0);
		}

		/// <summary>
		/// Adds the hours, minutes and seconds variables to processVariableArray and registers
		/// them, in the same order, as items of one combo variable. A single SetCurrentValue on the
		/// combo, in seconds since midnight, is then the one input for all three.
		/// </summary>
		private void InitRTProcessVar()
		{
			RTProcessVar hrProcessVar = new RTProcessVar(tagString,
					new ChartAttribute(Color.Green, 1, DashStyle.Solid, Color.Green));
			RTProcessVar minProcessVar = new RTProcessVar(tagString,
					new ChartAttribute(Color.Green, 1, DashStyle.Solid, Color.Green));
			RTProcessVar secProcessVar = new RTProcessVar(tagString,
					new ChartAttribute(Color.Green, 1, DashStyle.Solid, Color.Green));
			processVariableArray.Add(hrProcessVar);
			processVariableArray.Add(minProcessVar);
			processVariableArray.Add(secProcessVar);
			hrProcessVar.MinimumValue = 0.0;
			hrProcessVar.MaximumValue = 12.0;
			hrProcessVar.DefaultMinimumDisplayValue = 0.0;
			hrProcessVar.DefaultMaximumDisplayValue = 12.0;
			hrProcessVar.UnitsString = "Hours";

			minProcessVar.MinimumValue = 0.0;
			minProcessVar.MaximumValue = 60.0;
			minProcessVar.DefaultMinimumDisplayValue = 0.0;
			minProcessVar.DefaultMaximumDisplayValue = 60.0;
			minProcessVar.UnitsString = "Minutes";

			secProcessVar.MinimumValue = 0.0;
			secProcessVar.MaximumValue = 60.0;
			secProcessVar.DefaultMinimumDisplayValue = 0.0;
			secProcessVar.DefaultMaximumDisplayValue = 60.0;
			secProcessVar.UnitsString = "Seconds";
			clockComboProcessVar = new RTComboProcessVar("12-Hour Clock", hrProcessVar.DefaultAttribute);
			clockComboProcessVar.AddProcessVar(hrProcessVar);
			clockComboProcessVar.AddProcessVar(minProcessVar);
			clockComboProcessVar.AddProcessVar(secProcessVar);
			// Each divisor, followed by modulo 12, maps a unit onto the 12-step dial: 3600 seconds
			// per hour, 300 seconds per five-minute mark and 5 seconds per second mark. For
			// 3:30:15, or 12615 seconds, the quotients are about 3.50, 42.05 and 2523. Taken
			// modulo 12 these give 3.50, 6.05 and 3.
			clockComboProcessVar.SetDivisorItem(HRPV, 3600.0);
			clockComboProcessVar.SetDivisorItem(MINPV, 60.0 * 5.0);
			clockComboProcessVar.SetDivisorItem(SECPV, 60.0 / 12.0);

			clockComboProcessVar.SetModuloItem(HRPV, 12.0);
			clockComboProcessVar.SetModuloItem(MINPV, 12.0);
			clockComboProcessVar.SetModuloItem(SECPV, 12.0);

		}

		/// <summary>
		/// Binds each needle to its variable by index and colors all three with colr, adding the
		/// variables first if the array is empty. BuildChart calls this on every build with
		/// PlotAttrib.FillColor, so a color set there reaches the needles at the next build.
		/// </summary>
		public void InitClock(Color colr)
		{
			if (processVariableArray.Count == 0)
				InitRTProcessVar();
			meterNeedleIndicator1.SetChartObjScale(meterFrame);
			meterNeedleIndicator1.SetRTDataSource(GetProcessVariable(HRPV));

			meterNeedleIndicator2.SetChartObjScale(meterFrame);
			meterNeedleIndicator2.SetRTDataSource(GetProcessVariable(MINPV));

			meterNeedleIndicator3.SetChartObjScale(meterFrame);
			meterNeedleIndicator3.SetRTDataSource(GetProcessVariable(SECPV));

			this.SetDefaultPlotAttributes(meterNeedleIndicator1, colr);
			this.SetDefaultPlotAttributes(meterNeedleIndicator2, colr);
			this.SetDefaultPlotAttributes(meterNeedleIndicator3, colr);
		}

		/// <summary>
		/// Line and fill share one color, and the indicator background is switched on.
		/// </summary>
		private void SetDefaultPlotAttributes(RTMeterIndicator plot, Color colr)
		{
			plot.ChartObjAttributes.PrimaryColor = colr;
			plot.ChartObjAttributes.FillColor = colr;
			plot.ChartObjAttributes.FillFlag = true;
			plot.IndicatorBackgroundEnable = true;
		}

		/// <summary>
		/// Only the hours variable receives the title and units. The minutes and seconds variables
		/// keep their own units strings.
		/// </summary>
		public void InitStrings(String title, String units)
		{
			tagString = title;
			unitsString = units;

			GetProcessVariable(HRPV).TagName = title;
			GetProcessVariable(HRPV).UnitsString = units;
		}


		/// <summary>
		/// Lays out the time, date, tag and units panel meters, then resets the arc to a full
		/// circle starting at 90 degrees with its center lowered by 0.1. It then chooses which
		/// meters show according to format, and any value other than 1 or 2 takes the default case.
		/// It reads graphBackground and the panel meters, so it can only run after InitDefaults has
		/// created them.
		/// </summary>
		public override void FormatOptions(Int32 format)
		{
			double borderwidth = graphBackground.ChartObjAttributes.LineWidth;

			double heightscale = (double)this.Height / (double)this.Width;

			if (meterNeedleIndicator1 != null)
			{
				// The tag's vertical nudge is the background border width, 3.0 by default,
				// multiplied by the needle's resize multiplier.
				borderwidth *= meterNeedleIndicator1.ResizeMultiplier;
			}

			timePanelMeter.PanelMeterPosition = 100;
			// Time sits 0.2 of the scaled radius below the center and the date 0.2 above it. With
			// radius 0.8 on a square control that offset is 0.16.
			timePanelMeter.SetLocation(0.0, -0.2 * heightscale * arcRadius);
			timePanelMeter.TimeTemplate.SetXJust(1);
			timePanelMeter.TimeTemplate.SetYJust(2);
			timePanelMeter.TimeTemplate.TextBgMode = true;
			timePanelMeter.TimeTemplate.LineColor = Color.SpringGreen;
			timePanelMeter.TimeTemplate.TextFont = defaultDataValueFont;
			timePanelMeter.TimeTemplate.TimeFormat = 5;
			timePanelMeter.AlarmIndicatorColorMode = 2;


			datePanelMeter.PanelMeterPosition = 100;
			datePanelMeter.SetLocation(0.0, 0.2 * heightscale * arcRadius);
			datePanelMeter.TimeTemplate.SetXJust(1);
			datePanelMeter.TimeTemplate.SetYJust(0);
			datePanelMeter.TimeTemplate.TextBgMode = true;
			datePanelMeter.TimeTemplate.LineColor = Color.SpringGreen;
			datePanelMeter.TimeTemplate.TextFont = defaultDataValueFont;
			// The date is placed relative to the time meter and the tag relative to the date, so
			// moving the time meter moves the whole chain.
			datePanelMeter.SetPositionReference(timePanelMeter);
			datePanelMeter.PanelMeterNudge = new Point2D(0.0, -3.0);
			datePanelMeter.AlarmIndicatorColorMode = 2;
			datePanelMeter.TimeTemplate.TimeFormat = 21;


			tagPanelMeter.PanelMeterPosition = 13;
			tagPanelMeter.SetPositionReference(datePanelMeter);
			tagPanelMeter.StringTemplate.SetXJust(1);
			tagPanelMeter.StringTemplate.SetYJust(0);
			tagPanelMeter.StringTemplate.TextBgMode = true;
			tagPanelMeter.StringTemplate.TextFont = defaultTagFont;
			tagPanelMeter.AlarmIndicatorColorMode = 0;
			tagPanelMeter.PanelMeterNudge = new Point2D(0.0, borderwidth);

			unitsPanelMeter.PanelMeterPosition = 43;
			unitsPanelMeter.StringTemplate.SetXJust(1);
			unitsPanelMeter.StringTemplate.SetYJust(0);
			unitsPanelMeter.StringTemplate.TextBgMode = true;
			unitsPanelMeter.SetPositionReference(timePanelMeter);
			unitsPanelMeter.StringTemplate.TextBgMode = true;
			unitsPanelMeter.StringTemplate.TextFont = defaultUnitsFont;
			unitsPanelMeter.PanelMeterNudge = new Point2D(0.0, 0.0);
			unitsPanelMeter.AlarmIndicatorColorMode = 0;
			unitsPanelMeter.Frame3DEnable = false;
			// Of the three TextBgMode assignments on this meter, only this last one, false,
			// remains in effect.
			unitsPanelMeter.StringTemplate.TextBgMode = false;

			// offset the center for clocks look nicer when the font text is at the bottom
			startArcAngle = 90;
			arcExtent = 360;
			arcDirection = false;
			centerX = 0.0;
			centerY = -0.1;
			switch (format)
			{
				// Taken for format 0 and for every value not listed below.
				default:
					numericPanelMeter.ChartObjEnable = 0;
					alarmPanelMeter.ChartObjEnable = 0;
					timePanelMeter.ChartObjEnable = 0;
					datePanelMeter.ChartObjEnable = 0;
					unitsPanelMeter.PanelMeterPosition = 43;
					break;

				case 1:
					timePanelMeter.ChartObjEnable = 1;
					datePanelMeter.ChartObjEnable = 1;
					numericPanelMeter.ChartObjEnable = 0;
					alarmPanelMeter.ChartObjEnable = 0;
					unitsPanelMeter.PanelMeterPosition = 36;
					unitsPanelMeter.SetPositionReference(timePanelMeter);
					break;

				// The time and date enable flags are left as they were. arcRadius stays 0.7 for
				// later calls until SetMeterFrame changes it, because no other case resets it.
				case 2:
					numericPanelMeter.ChartObjEnable = 0;
					alarmPanelMeter.ChartObjEnable = 0;
					timePanelMeter.PanelMeterPosition = 12;
					meterNeedleIndicator3.NeedleOverhang = 0.0;
					unitsPanelMeter.PanelMeterPosition = 43;
					arcRadius = 0.7;
					break;
			}
			// The direction is passed as false whatever arcDirection holds. The next BuildChart
			// reinitializes the frame again through UpdateMeterFrames.
			meterFrame.InitMeterCoordinates(startArcAngle, arcExtent, minIndicatorValue,
				maxIndicatorValue, false, centerX, centerY, arcRadius * heightscale);
		}


		public override void BuildChart()
		{
			BuildChart(this);
		}

		/// <summary>
		/// buildFlag is true only while PreRender runs and is false afterwards, so the Draw that
		/// follows an explicit BuildChart builds once more.
		/// </summary>
		private void PreDrawGraphObjects()
		{
			buildFlag = true;
			this.PreRender();
			buildFlag = false;
		}

		/// <summary>
		/// Resets the view's object list and the hour needle's panel-meter list first, so repeated
		/// builds do not attach the meters twice. It then rescales to the current size, builds the
		/// background and rebinds and recolors the needles. Last, it adds the needles, interior,
		/// axis and labels to the view.
		/// </summary>
		public void BuildChart(ChartView chartVu)
		{
			this.SmoothingMode = SmoothingMode.HighQuality;
			chartVu.ResetChartObjectList();
			meterNeedleIndicator1.ResetPanelMeterList();
			UpdateMeterFrames();
			BuildBackground(chartVu);
			InitClock(PlotAttrib.FillColor);
			meterFrame.GraphBorderFrame = (Rectangle2D)graphBorder.Clone();
			// The tag, date and time meters are attached to the hour needle rather than added to
			// the view directly.
			meterNeedleIndicator1.AddPanelMeter(tagPanelMeter);
			meterNeedleIndicator1.AddPanelMeter(datePanelMeter);
			meterNeedleIndicator1.AddPanelMeter(timePanelMeter);
			chartVu.AddChartObject(meterNeedleIndicator1);
			chartVu.AddChartObject(meterNeedleIndicator2);
			chartVu.AddChartObject(meterNeedleIndicator3);
			chartVu.AddChartObject(clockInterior);
			chartVu.AddChartObject(meterAxis);
			chartVu.AddChartObject(meterAxisLab);
			PreDrawGraphObjects();

		}


		/// <summary>
		/// Converts the time of day to whole seconds since midnight, dropping milliseconds and the
		/// date, so 15:45:30 gives 30 + 2700 + 54000 = 56730. UpdateDraw runs only when updatedraw
		/// is true, so several updates can share a single redraw.
		/// </summary>
		public void UpdateClock(DateTime time, Boolean updatedraw)
		{
			double dataval = (double)time.Second + (double)time.Minute * 60.0 +
				(double)time.Hour * 60.0 * 60.0;

			clockComboProcessVar.SetCurrentValue(dataval);
			if (updatedraw)
				UpdateDraw();
			updateCount++;
		}

		/// <summary>
		/// Same as the DateTime overload, with the time read from ctime.DateTimeValue.
		/// </summary>
		public void UpdateClock(ChartCalendar ctime, Boolean updatedraw)
		{
			DateTime time = ctime.DateTimeValue;
			double dataval = (double)time.Second + (double)time.Minute * 60.0 +
				(double)time.Hour * 60.0 * 60.0;

			clockComboProcessVar.SetCurrentValue(dataval);
			if (updatedraw)
				UpdateDraw();
			updateCount++;
		}


		/// <summary>
		/// Builds on the first draw, after ObjectResized reports a size change, or when a
		/// BuildChart call left buildFlag false. Otherwise the objects already built are reused.
		/// </summary>
		public override void Draw(Graphics g)
		{
			if (ObjectResized(this.DisplayRectangle.Width, this.DisplayRectangle.Height))
				buildFlag = false;
			if (!buildFlag)
				BuildChart(this);
			buildFlag = true;
			base.Draw(g);
		}


		#region ----------- Public Property Set/Get routines----------------

		/// <summary>
		/// Hidden keeps the designer from serializing these properties, and each one returns the
		/// clock's own object. meterFrame is reinitialized in place rather than replaced, so a
		/// reference taken here stays current.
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
		/// <summary>
		/// Looked up by index in processVariableArray on each call.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RTProcessVar ProcessVariableHours
		{
			get { return GetProcessVariable(HRPV); }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RTProcessVar ProcessVariableMinutes
		{
			get { return GetProcessVariable(MINPV); }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RTProcessVar ProcessVariableSeconds
		{
			get { return GetProcessVariable(SECPV); }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RTTimePanelMeter TimePanelMeter
		{
			get { return timePanelMeter; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RTTimePanelMeter DatePanelMeter
		{
			get { return datePanelMeter; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RTGenShape DialInterior
		{
			get { return clockInterior; }
		}
		#endregion
		#region ----------- Public method -----------------------
		/// <summary>
		/// Inverts the interior, axis, label and background colors directly. The needle color goes
		/// through PlotAttrib.FillColor and only shows after InitClock runs in the next BuildChart.
		/// </summary>
		public void InvertColors()
		{
			clockInterior.FillColor = InvertColor(clockInterior.FillColor);
			meterAxis.LineColor = InvertColor(meterAxis.LineColor);
			meterAxisLab.LineColor = InvertColor(meterAxisLab.LineColor);

			graphBackground.FillColor = InvertColor(graphBackground.FillColor);
			graphBackground.LineColor = InvertColor(graphBackground.LineColor);

			PlotAttrib.FillColor = InvertColor(PlotAttrib.FillColor);
		}
		#endregion
	}

	#region -------------------------RTGroupDatasetTruncateArgs--------------------------
	public partial class RTGroupDatasetTruncateArgs : EventArgs
	{
		/// <summary>
		/// References handed to truncation handlers: the multi process variable, its current group
		/// dataset and the discarded data.
		/// </summary>
		internal RTMultiProcessVar processVar;
		internal TimeGroupDataset processVarGroupDataset;
		internal TimeGroupDataset discardedData;

		private void InitDefaults()
		{
		}


		/// <summary>
		/// A non-zero nerror is returned unchanged. With zero, the result is 2020 if any of the
		/// three references is null and 0 otherwise, so the result of an earlier check can be
		/// passed in.
		/// </summary>
		public Int32 ErrorCheck(Int32 nerror)
		{
			Int32 nerrorloc = 0;
			if (nerror == 0)
			{
				if (processVarGroupDataset == null)
				{
					nerror = 2020;
				}
				else if (processVar == null)
				{
					nerror = 2020;
				}
				else if (discardedData == null)
				{
					nerror = 2020;
				}
			}
			return nerror;
		}
		/// <summary>
		/// Copies the three references, so both objects then share the same variable and datasets.
		/// A null source leaves this object unchanged.
		/// </summary>
		public void Copy(RTGroupDatasetTruncateArgs source)
		{
			if (source != null)
			{
				processVar = source.processVar;
				processVarGroupDataset = source.processVarGroupDataset;
				discardedData = source.discardedData;
			}
		}
		#region -------------------------Constructors-------------------------------
		/// <summary>
		/// Any argument may be null, and ErrorCheck reports that case.
		/// </summary>
		public RTGroupDatasetTruncateArgs(RTMultiProcessVar pv,
			TimeGroupDataset currentdataset, TimeGroupDataset discardeddata)
		{
			this.processVarGroupDataset = currentdataset;
			this.processVar = pv;
			this.discardedData = discardeddata;
		}

		#endregion
		#region ----------- Public Property Set/Get routines----------------

		public RTMultiProcessVar ProcessVar
		{
			get { return processVar; }
			set { processVar = value; }
		}
		public TimeGroupDataset ProcessVarGroupDataset
		{
			get { return processVarGroupDataset; }
			set { processVarGroupDataset = value; }
		}
		public TimeGroupDataset DiscardedData
		{
			get { return discardedData; }
			set { discardedData = value; }
		}
		#endregion
	}
	#endregion
}
