using System.Collections.Generic;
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
            var high = new RTAlarm(RTAlarm.HIGH, 80);
            Assert.True(high.CheckAlarm(80.5));
            Assert.False(high.CheckAlarm(80));
            Assert.True(high.PrevAlarmState);
            Assert.False(high.AlarmState);

            var low = new RTAlarm(RTAlarm.LOW, 20);
            Assert.True(low.CheckAlarm(19.5));
            Assert.False(low.CheckAlarm(20));
            Assert.True(low.PrevAlarmState);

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
            pv.AlarmTransitionEventHandler += (s, e) =>
                transitions.Add(e.EventAlarm.AlarmType + (e.EventAlarm.AlarmState ? " in" : " out"));
            pv.AlarmStateEventHandler += (s, e) => states.Add(e.EventAlarm.AlarmType);

            foreach (double v in new[] { 50.0, 90, 95, 60, 10, 5, 50 })
                pv.SetCurrentValue(v);

            Assert.Equal(new[] { RTAlarm.HIGH + " in", RTAlarm.HIGH + " out", RTAlarm.LOW + " in", RTAlarm.LOW + " out" }, transitions);
            Assert.Equal(new[] { RTAlarm.HIGH, RTAlarm.HIGH, RTAlarm.LOW, RTAlarm.LOW }, states);
        }
    }
}
