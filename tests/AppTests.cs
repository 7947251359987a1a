using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ralviVo.Hardware;
using US2BApplication;
using US2BApplication.Forms.LargerDisplay;
using Xunit;

namespace US2B.Tests
{
    /// <summary>
    /// The program's jobs that need no instrument. In the "Instrument" collection, so the scan
    /// never runs while the stand-in is registered.
    /// </summary>
    [Collection("Instrument")]
    public class AppTests
    {
        /// <summary>
        /// A port that keeps what the device sends instead of writing it to a serial line.
        /// </summary>
        class RecordingPort : ralviVoPort
        {
            public List<string> Sent = new List<string>();
            public List<long> Counters = new List<long>();
            public RecordingPort() : base("TEST", true) { }
            public override void SendString(string txtSend, long counter = -1)
            {
                Sent.Add(txtSend);
                Counters.Add(counter);
            }
        }

        /// <summary>
        /// A hardware object whose finalizer (which logs to the console) does not run after the
        /// runner has closed its output.
        /// </summary>
        static ralviVoHardware Hardware(Form owner)
        {
            var hardware = owner == null ? new ralviVoHardware() : new ralviVoHardware(owner);
            GC.SuppressFinalize(hardware);
            return hardware;
        }

        [Fact]
        public void ScanWithNoInstrumentStopsAndAddsNoDevice()
        {
            var hardware = Hardware(null);
            int stopped = 0, added = 0;
            hardware.ScanStopped += (s, e) => stopped++;
            hardware.DeviceAdded += (s, e) => added++;
            hardware.StartScan();
            Assert.Equal(1, stopped);
            Assert.Equal(0, added);
            Assert.Equal(0, hardware.DeviceCount());
            hardware.Stop();
            hardware.GetOwner().Dispose();
        }

        [Fact]
        public void DeviceStartsUpShowsDecimalPlacesAndPolls()
        {
            var port = new RecordingPort();
            var device = new VoltmeterDevice(Hardware(new Form()), port);
            Assert.Same(device, port.Device);
            // the gain reply ends the voltmeter's start-up: it asks for its decimal places
            device.ProcessData("epu300 gain 200\r");
            Assert.True(device.IsEnabled);
            Assert.Equal("get dp", port.Sent.Last());

            using (var form = new Form())
            {
                var panel = new FlowLayoutPanel { Width = 200 };
                form.Controls.Add(panel);
                form.Show();
                device.AddCommands(device.InputChannels[0], panel);
                device.ProcessData("dp 3\r");
                Assert.Equal(3, device.DecPlaces);
                Assert.Equal("3", panel.Controls.OfType<ComboBox>().Single().SelectedItem);
            }

            device.GetOneSample(7);
            Assert.Equal("r", port.Sent.Last());
            Assert.Equal(7, port.Counters.Last());
        }

        [Fact]
        public void LargeDisplayShowsThePacketsValues()
        {
            using (var main = new PodVuMainForm(true))
            {
                main.Show();
                var display = new LargeDisplayController(main);
                display.StartDisplay(2, SystemIcons.Application, null);
                var packet = new Update_packet(TimeSpan.Zero, true, false);
                packet.AddChannel(1, "pH", 7.125, "pH");
                display.UpdateValues(packet);

                Assert.True(display.Showing());
                Assert.Contains(Application.OpenForms.Cast<Form>(), f => f.Text == "DVM - Sampling");
                var chans = (System.Collections.IList)typeof(LargeDisplayController)
                    .GetField("Chans", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(display);
                object second = chans[1];
                Func<string, object> field = name => second.GetType().GetField(name).GetValue(second);
                Assert.Equal(7.125, field("Value"));
                Assert.Equal("pH", field("Units"));
                Assert.Equal(3, field("DP"));
                display.Close();
            }
        }

        [Fact]
        public void MainWindowOpensInAnalysisModeWithoutHardware()
        {
            using (var main = new PodVuMainForm(true))
            {
                main.Show();
                Application.DoEvents();
                Assert.True(main.Visible);
                Assert.Contains("Analysis", main.Text);
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is Form4);
                main.Close();
            }
        }

        [Fact]
        public void ConductivityDialogLaysOutAndClosesWhenItsDeviceIsRemoved()
        {
            var port = new RecordingPort();
            var device = new Conductivity(Hardware(new Form()), port);
            var dialog = new CondCalibration(device);
            dialog.Show();
            // every control is placed by CondCalibration.resx, none is left at the origin
            Assert.All(dialog.Controls.Cast<Control>(), c => Assert.NotEqual(Point.Empty, c.Location));
            Assert.Equal("Conductivity isoPod: Units", dialog.Text);

            device.Remove();
            Assert.True(dialog.IsDisposed);
        }
    }
}
