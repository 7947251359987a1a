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

        /// <summary>
        /// Runs action under de-DE, whose decimal separator is a comma, then puts the culture back.
        /// </summary>
        internal static void InGerman(Action action)
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                action();
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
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
                packet.AddChannel(0, "mV", double.NaN, "mV");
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
                Assert.Equal(2, chans[0].GetType().GetField("DP").GetValue(chans[0]));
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

        /// <summary>
        /// A zero typed into the cell constant with the pointer over its box, then Tab: the
        /// dialog's validation keeps the focus there and shows its balloon, and the program goes
        /// on; a positive constant is then sent by Apply.
        /// </summary>
        [Fact]
        public void ConductivityDialogRefusesZeroAndGoesOn()
        {
            var port = new RecordingPort();
            using (var dialog = new CondCalibration(new Conductivity(Hardware(new Form()), port)))
            {
                dialog.Show();
                Func<string, Control> control = name => (Control)typeof(CondCalibration).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                ((RadioButton)control("specificConductivityRadioButton")).Checked = true;
                TextBox k = (TextBox)control("textBox1");
                Cursor.Position = k.PointToScreen(new Point(k.Width / 2, k.Height / 2));
                k.Text = "0";
                dialog.SelectNextControl(k, true, true, true, true);
                var pumped = System.Diagnostics.Stopwatch.StartNew();
                while (pumped.ElapsedMilliseconds < 1500)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
                Assert.True(k.Focused);
                k.Text = "1.5";
                control("ButtonApply1").Select();
                ((Button)control("ButtonApply1")).PerformClick();
                Assert.Equal("set k 1.5", port.Sent.Last());

                // a comma culture's decimal separator goes out as a point
                InGerman(() =>
                {
                    ((TextBox)control("textBox2")).Text = "0,7";
                    ((Button)control("ButtonApply1")).PerformClick();
                });
                Assert.Equal("calc k 0.7", port.Sent.Last());

                // a calibration solution instead of the constant keeps Apply on; raw turns it off
                ((TextBox)control("textBox2")).Text = "5";
                Assert.True(control("ButtonApply1").Enabled);
                ((RadioButton)control("rawConductivityRadioButton")).Checked = true;
                Assert.False(control("ButtonApply1").Enabled);
                Assert.Null(dialog.AcceptButton);
            }
        }

        /// <summary>
        /// The range goes out with a point whatever the culture, and the limits follow k as soon
        /// as k arrives, before the TDS factor has been read.
        /// </summary>
        [Fact]
        public void ConductivityRangeGoesOutWithAPointAndItsLimitsFollowK()
        {
            var port = new RecordingPort();
            var device = new Conductivity(Hardware(new Form()), port);
            ralviVoChannel chan = device.InputChannels[0];
            device.ProcessData("epu357 range 20 mS\r\n");
            device.ProcessData("epu357 k set to 2\r\n");
            Assert.Equal(40, chan.UpperLimit);

            InGerman(() => device.SetGain(chan, 0.2));
            Assert.Equal("set range 0.2 auto", port.Sent.Last());
        }

        /// <summary>
        /// A thermocouple module in IPC mode, which its type box does not list, before and after
        /// the box is made.
        /// </summary>
        [Fact]
        public void ThermocoupleTypeBoxShowsTheModesItListsAndLeavesIPCOut()
        {
            var device = new Thermocouple(Hardware(new Form()), new RecordingPort());
            using (var form = new Form())
            {
                var panel = new FlowLayoutPanel { Width = 200 };
                form.Controls.Add(panel);
                form.Show();
                device.ProcessData("epu356 mode IPC\r\n");
                device.AddCommands(device.InputChannels[0], panel);
                ComboBox type = panel.Controls.OfType<ComboBox>().Single(c => c.Items.Contains("K"));
                device.ProcessData("epu356 mode K\r\n");
                Assert.Equal("K", type.SelectedItem);
                device.ProcessData("epu356 mode IPC\r\n");
                Assert.Equal(ThermocoupleType.IPCType, device.Type);
                Assert.Equal("K", type.SelectedItem);
            }
        }

        /// <summary>
        /// Properties from the dialog's own menu opens the properties window on the control the
        /// menu was opened on; a second time fills the same window.
        /// </summary>
        [Fact]
        public void ConductivityDialogMenuShowsPropertiesInOneWindow()
        {
            using (var dialog = new CondCalibration(new Conductivity(Hardware(new Form()), new RecordingPort())))
            {
                dialog.Show();
                // what a right-click on the dialog sends it
                object[] rightClick = { Message.Create(dialog.Handle, 0x007B, dialog.Handle, (IntPtr)(-1)) };
                for (int i = 0; i < 2; i++)
                {
                    typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, rightClick);
                    dialog.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(item => item.Text == "Properties").PerformClick();
                }
                Form6 properties = Application.OpenForms.OfType<Form6>().Single();
                Assert.Same(dialog, properties.Controls.OfType<PropertyGrid>().Single().SelectedObject);
                properties.Close();
            }
        }
    }
}
