/*
 * Exercises the real-time chart library without any instrument: each test builds alarms, process
 * variables, meter frames or indicators, feeds them values, and checks the values, events or drawn
 * pixels that come back. Process variables are the hub: alarms are attached to them, indicators
 * and panel meters are bound to them, and a track bar writes into one. No state is shared between
 * tests, so they run in any order, and the drawing tests paint only into an in-memory bitmap.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using com.ixnerel.chart2dnet;
using com.ixnerel.rtgraphnet;
using Xunit;

namespace US2B.Tests
{
    public class GraphLibraryTests
    {
        [Fact]
        public void AlarmTripsAboveHighAndBelowLowNeverAtSetpointAndKeepsThePreviousState()
        {
            // A HIGH alarm trips strictly above its level: 80.5 trips and 80 itself does not.
            // After the second check the previous state still holds the first result, so
            // PrevAlarmState is true while AlarmState is false.
            var high = new RTAlarm(RTAlarm.HIGH, 80);
            Assert.True(high.CheckAlarm(80.5));
            Assert.False(high.CheckAlarm(80));
            Assert.True(high.PrevAlarmState);
            Assert.False(high.AlarmState);

            // LOW mirrors HIGH: 19.5 trips and 20 itself does not.
            var low = new RTAlarm(RTAlarm.LOW, 20);
            Assert.True(low.CheckAlarm(19.5));
            Assert.False(low.CheckAlarm(20));
            Assert.True(low.PrevAlarmState);

            // A SETPOINT alarm never trips, however far the value goes to either side.
            var setpoint = new RTAlarm(RTAlarm.SETPOINT, 50);
            Assert.False(setpoint.CheckAlarm(1000));
            Assert.False(setpoint.CheckAlarm(-1000));
        }

        [Fact]
        public void ProcessVarRaisesTransitionsOnEnteringAndLeavingAndStatesWhileInAlarm()
        {
            var pv = new RTProcessVar("T1", new ChartAttribute(Color.Green, 1, DashStyle.Solid, Color.Green));
            pv.AddAlarm(new RTAlarm(RTAlarm.HIGH, 80));
            pv.AddAlarm(new RTAlarm(RTAlarm.SETPOINT, 50));
            pv.AddAlarm(new RTAlarm(RTAlarm.LOW, 20));
            var transitions = new List<string>();
            var states = new List<int>();
            // Each transition is recorded as the alarm type plus whether it was entered or left,
            // so the order of entering and leaving can be compared.
            pv.AlarmTransitionEventHandler += (s, e) =>
                transitions.Add(e.EventAlarm.AlarmType + (e.EventAlarm.AlarmState ? " in" : " out"));
            pv.AlarmStateEventHandler += (s, e) => states.Add(e.EventAlarm.AlarmType);

            // Tracing the values: 50 is inside both limits; 90 enters HIGH, giving a transition
            // and a state event; 95 stays in HIGH, giving a state event only; 60 leaves HIGH,
            // giving a transition out and no state event. Then 10, 5 and 50 do the same with LOW.
            // The SETPOINT alarm raises nothing.
            foreach (double v in new[] { 50.0, 90, 95, 60, 10, 5, 50 })
                pv.SetCurrentValue(v);

            Assert.Equal(new[] { RTAlarm.HIGH + " in", RTAlarm.HIGH + " out", RTAlarm.LOW + " in", RTAlarm.LOW + " out" }, transitions);
            Assert.Equal(new[] { RTAlarm.HIGH, RTAlarm.HIGH, RTAlarm.LOW, RTAlarm.LOW }, states);
        }

        [Fact]
        public void ProcessVarKeepsItsHistoryTruncatedToTheNewestPointsAndRaisesAnUpdatePerValue()
        {
            var pv = new RTProcessVar("T1", new ChartAttribute(Color.Green, 1, DashStyle.Solid, Color.Green));
            pv.DatasetEnableUpdate = true;
            // With a maximum of four points, the fifth value causes exactly one truncation, and
            // three points are left afterwards.
            pv.AutoTruncateDataset = true;
            pv.AutoTruncateMaxCount = 4;
            pv.AutoTruncateMinCount = 2;
            var updates = new List<double>();
            int truncations = 0;
            pv.RTProcessVarUpdateEventHandler += (s, e) => updates.Add(e.CurrentValue);
            pv.RTDatasetTruncateEventHandler += (s, e) => truncations++;
            Assert.Equal(0, pv.GetHistoryValue(0));   // no point yet

            // Each call passes a timestamp of i × 1000 and a value of i × 10, so the last
            // timestamp is 5000 and the last value is 50.
            for (int i = 1; i <= 5; i++)
                pv.SetCurrentValue(i * 1000.0, i * 10.0);

            Assert.Equal(new[] { 10.0, 20, 30, 40, 50 }, updates);
            Assert.Equal(1, truncations);
            Assert.Equal(3, pv.ProcessVarDataset.NumberDatapoints);
            // History index 0 is the newest point, so the three survivors read back newest first.
            Assert.Equal(new[] { 50.0, 40, 30 }, Enumerable.Range(0, 3).Select(pv.GetHistoryValue));
            Assert.Equal(5000, pv.TimeStamp);
            // PrevCurrentValue is the value set just before the current one, which here is the
            // fourth value, 40.
            Assert.Equal(40, pv.PrevCurrentValue);

            // a bar indicator cloned from one bound to this variable shows the same value
            var bar = new RTBarIndicator(new CartesianCoordinates(0, 0, 1, 100), pv, 0.5, 0,
                new ChartAttribute(Color.Green, 1, DashStyle.Solid, Color.Green), 1, RTPlot.VBAR);
            // The clone still reads the bound process variable, so it shows its current value of
            // 50.
            Assert.Equal(50, ((RTBarIndicator)bar.Clone()).GetCurrentProcessValue());

            // a string panel meter's clone keeps its string type and width string
            var units = new RTStringPanelMeter(new CartesianCoordinates(0, 0, 1, 100), pv,
                new ChartAttribute(Color.Green, 1, DashStyle.Solid, Color.Green), RTStringPanelMeter.UNITS);
            units.FrameWidthString = "00000";
            var copy = (RTStringPanelMeter)units.Clone();
            Assert.Equal(RTStringPanelMeter.UNITS, copy.StringType);
            Assert.Equal("00000", copy.FrameWidthString);
        }

        [Fact]
        public void PIDControlOutputAddsTheLaggedIntegralAndIsClampedToItsLimitsWithoutWindingUp()
        {
            // Proportional 1, integral 0.5 per sample, limits 0..30.
            var pid = new RTPIDControl(50, 0, 1, 0.5, 0, 0, 30, 1000, 1, 0);

            // The first call gives the proportional term alone, 1 × (50 − 40) = 10. Each later
            // call adds half of the errors summed before it: 10 + 0.5 × 10 = 15, then 10 + 0.5 ×
            // 20 = 20.
            Assert.Equal(10, pid.RTCalcPID(40, 50));
            Assert.Equal(15, pid.RTCalcPID(40, 50));
            Assert.Equal(20, pid.RTCalcPID(40, 50));
            Assert.Equal(30, pid.RTCalcPID(0, 50));   // 50 + 0.5 * 30 = 65, clamped high
            Assert.Equal(0, pid.RTCalcPID(100, 50));  // -50 + 0.5 * 70 = -15, clamped low
        }

        [Fact]
        public void ComboProcessVarSplitsSecondsIntoHoursOfTwelveMinutesAndSeconds()
        {
            var time = new RTComboProcessVar("TIME", new ChartAttribute(Color.Black, 1, DashStyle.Solid));
            foreach (string tag in new[] { "H", "M", "S" })
                time.AddProcessVar(new RTProcessVar(tag, new ChartAttribute(Color.Black, 1, DashStyle.Solid)));

            // 15 × 3600 + 25 × 60 + 7 seconds; the hour child holds 3, not 15, so hours wrap at
            // twelve.
            time.SetCurrentValue(0, 15 * 3600 + 25 * 60 + 7);

            Assert.Equal(15 * 3600 + 25 * 60 + 7, time.CurrentValue);
            Assert.Equal(new[] { 3.0, 25, 7 }, Enumerable.Range(0, 3).Select(i => System.Math.Floor(time[i].CurrentValue)));
        }

        [Fact]
        public void MeterCoordinatesPutAValueAtItsAngleInEitherDirection()
        {
            // Starts at 225 degrees and sweeps 270 clockwise over 0..100, 2.7 degrees per unit: 50
            // lands at 225 − 135 = 90, and 100 lands at −45.
            var clockwise = new RTMeterCoordinates(225, 270, 0, 100, false, 0, 0, 1);
            Assert.Equal(225, clockwise.ValueToDegrees(0));
            Assert.Equal(90, clockwise.ValueToDegrees(50));
            Assert.Equal(-45, clockwise.ValueToDegrees(100));

            // Counterclockwise from 180 over 180 degrees for 0..10, so 5 lands at 180 + 90 = 270.
            var counterclockwise = new RTMeterCoordinates(180, 180, 0, 10, true, 0, 0, 1);
            Assert.Equal(270, counterclockwise.ValueToDegrees(5));
        }

        [Fact]
        public void MeterAxisWithItsOwnTickSpacingTicksAScaleThatStartsAboveZero()
        {
            var frame = new RTMeterCoordinates(225, 270, 20, 100, false, 0, 0, 0.8);
            var pv = new RTProcessVar("T1", new ChartAttribute(Color.Green, 1, DashStyle.Solid, Color.Green));
            var axis = new RTMeterAxis(frame, new RTMeterNeedleIndicator(frame, pv), 10, 5);
            using (var bitmap = new Bitmap(200, 200))
            using (var g = Graphics.FromImage(bitmap))
                axis.Draw(g);
            // 20 to 100 in tens; counted from the origin 0, five to a major, 50 and 100 are major
            var ticks = axis.AxisTicksArrayList.Cast<TickMark>().ToList();
            // 20, 30, …, 100 gives nine ticks.
            Assert.Equal(9, ticks.Count);
            Assert.Equal(2, ticks.Count(t => t.GetTickType() == ChartSupport.MAJORTICK));
        }

        [Fact]
        public void SymbolMeterLightsTheSymbolsUpToItsValueWhicheverWayItsScaleRuns()
        {
            var pv = new RTProcessVar("T1", new ChartAttribute(Color.Green, 1, DashStyle.Solid, Color.Green));
            pv.SetCurrentValue(63);
            // clockwise through a negative extent, then counterclockwise in the positive direction
            foreach (var frame in new[] { new RTMeterCoordinates(-35, -250, 0, 100, false, 0, 0, 0.8),
                                          new RTMeterCoordinates(215, 250, 0, 100, true, 0, 0, 0.8) })
            {
                // Eleven symbols over 0..100 sit ten units apart, at 0, 10, …, 100.
                var symbols = new RTMeterSymbolIndicator(frame, pv, 11, 20, new ChartAttribute(Color.Red, 1, DashStyle.Solid, Color.Red));
                symbols.IndicatorBackgroundEnable = false;   // only the lit symbols are drawn
                using (var bitmap = new Bitmap(300, 300))
                using (var g = Graphics.FromImage(bitmap))
                {
                    symbols.Draw(g);
                    System.Func<double, bool> lit = value =>
                    {
                        // The probe sits at the symbols' radius and at the angle of the tested
                        // value, and the frame converts it in place into bitmap pixels before the
                        // colour is read.
                        var p = new Point2D(0.8 * symbols.SymbolPosPercent, ChartSupport.ToRadians(frame.ValueToDegrees(value)));
                        frame.ConvertCoord(p, 0, p, 2);
                        return bitmap.GetPixel((int)p.GetX(), (int)p.GetY()).ToArgb() == Color.Red.ToArgb();
                    };
                    // A value of 63 lights the symbols up to 60, so the one at 80 stays dark in
                    // both scale directions.
                    Assert.Equal(new[] { true, true, true, false }, new[] { 0.0, 30, 60, 80 }.Select(lit));
                }
            }
        }

        [Fact]
        public void AutoIndicatorsProcessVariablesTakeTheValuesTheirUpdateCallsAreGiven()
        {
            using (var meter = new RTAutoMeterIndicator())
            {
                // The update value becomes the process variable's current value and is checked
                // against the meter's default high alarm, which 85 trips.
                meter.UpdateMeter(85, false);
                Assert.Equal(85, meter.ProcessVariable.CurrentValue);
                Assert.True(meter.HighAlarm.AlarmState);
            }
            using (var dial = new RTAutoDialIndicator())
            {
                // The default dial splits 0..99 over two needles: units and tens.
                dial.UpdateDial(57, false);
                // 57 puts 7 on the units needle and 5.7 on the tens needle, so the tens needle
                // rests between its marks. Both are compared to nine decimal places.
                Assert.Equal(7, dial.GetProcessVariable(0).CurrentValue, 9);
                Assert.Equal(5.7, dial.GetProcessVariable(1).CurrentValue, 9);
            }
        }

        [Fact]
        public void DialAndClockFacesMatchTheirDialOnAControlTwiceAsWideAsHigh()
        {
            using (var clock = new RTAutoClockIndicator())
            using (var dial = new RTAutoDialIndicator())
            {
                foreach (RTAutoIndicator indicator in new RTAutoIndicator[] { clock, dial })
                {
                    // Both controls are twice as wide as they are high before their charts are
                    // built, so the face width must follow the arc radius rather than the
                    // control's width.
                    indicator.SetBounds(0, 0, 400, 200);
                    indicator.BuildChart();
                }
                Assert.Equal(2 * ((RTMeterCoordinates)clock.MeterFrame).ArcRadius, clock.DialInterior.ShapeRect.GetWidth(), 9);
                Assert.Equal(2 * ((RTMeterCoordinates)dial.MeterFrame).ArcRadius, dial.DialInterior.ShapeRect.GetWidth(), 9);
            }
        }

        [Fact]
        public void FormControlPanelMeterWritesItsTrackBarsValueIntoItsProcessVariable()
        {
            var setpoint = new RTProcessVar("SP", new ChartAttribute(Color.Black, 1, DashStyle.Solid));
            using (var trackbar = new RTControlTrackBar(0, 100))
            {
                // The panel meter is not kept in a variable; the test depends on the link it makes
                // between the track bar and setpoint.
                new RTFormControlPanelMeter(new CartesianCoordinates(0, 0, 1, 1), setpoint, trackbar,
                    new ChartAttribute(Color.Black, 1, DashStyle.Solid, Color.LightGray));

                // Setting Value alone, with no user input, is enough to reach the process
                // variable.
                trackbar.Value = 30;

                Assert.Equal(30, setpoint.CurrentValue);
            }
        }
    }
}
