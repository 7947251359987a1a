using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PodVu_Utility;
using ralviVo.PodVu_Utility;
using ralviVo.Hardware;
using SerialSharedNS;
using US2BApplication;
using Xunit;
using DataReceivedEventArgs = ralviVo.Hardware.DataReceivedEventArgs;

namespace US2B.Tests
{
    /// <summary>
    /// Starts the four-channel stand-in (stubs/instrument) and ends it after a test class. Needs
    /// what ./run.sh test sets: the pty shim preloaded and MONO_REGISTRY_PATH. The classes that
    /// use it share a collection, so only one stand-in runs at a time.
    /// </summary>
    public class StandInFixture : IDisposable
    {
        public readonly Process Instrument;
        public readonly string PortName;

        public StandInFixture()
        {
            Assert.Contains("ptyshim", Environment.GetEnvironmentVariable("LD_PRELOAD") ?? "");
            string instrument = Path.Combine(Path.GetDirectoryName(typeof(StandInFixture).Assembly.Location), "Instrument.exe");
            Instrument = Process.Start(new ProcessStartInfo("mono", "\"" + instrument + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            });
            PortName = Regex.Match(Instrument.StandardOutput.ReadLine() ?? "", @"/dev/ttyUSB\d+").Value;
        }

        public string SerialNumber
        {
            get { return "45200" + PortName.Substring("/dev/ttyUSB".Length); }
        }

        /// <summary>
        /// Closing its input ends the stand-in, which removes its line and registration.
        /// </summary>
        public virtual void Dispose()
        {
            Instrument.StandardInput.Close();
            Instrument.WaitForExit(10000);
        }
    }

    /// <summary>
    /// A SerialInterface connected to the stand-in the way EPU452Manager connects it.
    /// </summary>
    public class InstrumentFixture : StandInFixture
    {
        public readonly SerialInterface Unit = new SerialInterface();
        public readonly bool SetUp;

        public InstrumentFixture()
        {
            ((Interface)Unit).DeviceSelected(new SharedStruct(PortName, PortName, false, "", "", ""));
            SetUp = Unit.SetUpComPort();
        }

        public override void Dispose()
        {
            ((Interface)Unit).DisConnectUSB();
            base.Dispose();
        }
    }

    /// <summary>
    /// The program's hardware object after StartScan has found the stand-in.
    /// </summary>
    public class ScannedFixture : StandInFixture
    {
        public readonly ralviVoHardware Hardware = new ralviVoHardware(null);
        public readonly List<ralviVoDevice> Added = new List<ralviVoDevice>();

        public ScannedFixture()
        {
            Hardware.DeviceAdded += (sender, e) => Added.Add(e.Device);
            Hardware.StartScan();
        }

        /// <summary>
        /// The hardware's finalizer would stop it again and log to the runner's closed console.
        /// </summary>
        public override void Dispose()
        {
            Hardware.Stop();
            GC.SuppressFinalize(Hardware);
            base.Dispose();
        }
    }

    [Collection("Instrument")]
    public class InstrumentTests : IClassFixture<InstrumentFixture>
    {
        readonly InstrumentFixture mFixture;
        readonly SerialInterface mUnit;

        public InstrumentTests(InstrumentFixture fixture)
        {
            mFixture = fixture;
            mUnit = fixture.Unit;
        }

        /// <summary>
        /// With exactly one unit registered the selector picks it without showing its dialog.
        /// </summary>
        [Fact]
        public void TheSelectorPicksTheOnlyRegisteredUnitWithoutItsDialog()
        {
            SharedStruct unit;
            Er8UtilityClass selector = new Er8UtilityClass();
            Assert.Equal(DeviceState.ComPort, selector.FindAllDevicesDialog(out unit));
            Assert.Equal(mFixture.PortName, unit.ComPort());
            Assert.True(unit.mAvailable);
            Assert.Equal("USB Serial Device (" + mFixture.PortName + ")", unit.Name());
            Assert.True(selector.DeviceInterface.IsSerialSource());
        }

        [Fact]
        public void SetUpComPortThenGetSamplesReadsFourChannels()
        {
            Assert.True(mFixture.SetUp);
            SampleArray samples = mUnit.GetSamples();
            Assert.Equal(new[] { "pH", "mS", "C", "nA" }, samples.MySample.Select(s => s.Units));
            Assert.All(samples.MySample, s => double.Parse(s.Value, CultureInfo.InvariantCulture));
            Assert.Equal("V", mUnit.GetRawSamples().MySample[0].Units);
            Assert.True(mUnit.NoErrorsDetected());
        }
    }

    [Collection("Instrument")]
    public class HardwareScanTests : IClassFixture<ScannedFixture>
    {
        readonly ScannedFixture mFixture;

        public HardwareScanTests(ScannedFixture fixture)
        {
            mFixture = fixture;
        }

        [Fact]
        public void StartScanAddsOneEnabledDevicePerChannelFunction()
        {
            Assert.Equal(4, mFixture.Added.Count);
            Assert.IsAssignableFrom<pHDevice>(mFixture.Added[0]);
            Assert.IsAssignableFrom<Conductivity>(mFixture.Added[1]);
            Assert.IsAssignableFrom<RTDThermistor>(mFixture.Added[2]);
            Assert.IsAssignableFrom<Biosensor>(mFixture.Added[3]);
            Assert.All(mFixture.Added, device => Assert.StartsWith(mFixture.SerialNumber + ",", device.SerialNumber));
            Assert.All(mFixture.Added, device => Assert.True(device.IsEnabled));
        }

        [Fact]
        public void GetOneSampleGivesEachDeviceAReading()
        {
            Dictionary<ralviVoDevice, DataReceivedEventArgs> readings = new Dictionary<ralviVoDevice, DataReceivedEventArgs>();
            foreach (ralviVoDevice device in mFixture.Added)
                device.DataReceived += (sender, e) => readings[sender] = e;
            mFixture.Hardware.GetOneSample();
            Assert.Equal(4, readings.Count);
            Assert.InRange(readings[mFixture.Added[0]].Value, -100, 100);   // pH electrode in mV
            Assert.InRange(readings[mFixture.Added[2]].Value, 20, 30);      // C
        }

        /// <summary>
        /// What each device's controls send, through the unit's port, and the reply the device
        /// then reads: a range (the main window's range box calls SetGain), decimal places, the
        /// thermistor range, the biosensor's excitation, units and auto offset on and off.
        /// </summary>
        [Fact]
        public void EachDevicesSettingsReachTheUnitAndComeBack()
        {
            pHDevice pH = (pHDevice)mFixture.Added[0];
            RTDThermistor rtd = (RTDThermistor)mFixture.Added[2];
            Biosensor bio = (Biosensor)mFixture.Added[3];
            bio.SetGain(bio.InputChannels[0], 200);
            bio.Port.SendString("get range");
            Assert.Equal(200, bio.InputChannels[0].Gain);
            pH.Port.SendString("set dp 2");
            Assert.Equal(2, pH.DecPlaces);
            rtd.Port.SendString("set range 75");
            rtd.Port.SendString("get range");
            Assert.Equal(75, rtd.Range);
            bio.Port.SendString("set Vex 0.65");
            bio.Port.SendString("get vex");
            Assert.Equal(0.65, bio.Vex, 6);
            bio.Port.SendString("set units mM");
            Assert.Equal("mM", bio.GetCalibration().Unit.Trim());
            bio.Port.SendString("set offset auto");
            bio.Port.SendString("get offset");
            Assert.NotEqual(0, bio.Offset);
            bio.Port.SendString("set offset off");
            bio.Port.SendString("get offset");
            Assert.Equal(0, bio.Offset);
        }

        /// <summary>
        /// The form's Start takes the count of points and point 1, Set takes a point with its mV,
        /// Remove drops one; each reads the points back from the unit.
        /// </summary>
        [Fact]
        public void pHCalibrationFormAddsShowsAndRemovesPointsOnTheUnit()
        {
            using (pHCalibrationForm form = new pHCalibrationForm(mFixture.Added[0], 0))
            {
                form.Show();
                FlowLayoutPanel commands = form.Controls.OfType<FlowLayoutPanel>().Single();
                NumericUpDown point = commands.Controls.OfType<NumericUpDown>().Single();
                TextBox[] values = commands.Controls.OfType<TextBox>().ToArray();    // pH, mV
                Action<string> click = text => commands.Controls.OfType<Button>().Single(b => b.Text == text).PerformClick();
                ListView shown = form.Controls.OfType<ListView>().Single();

                point.Value = 2;
                values[0].Text = "7";
                click("Start");
                Assert.Equal(1, shown.Items.Count);
                values[0].Text = "4.01";
                values[1].Text = "177";
                click("Set");
                Assert.Equal(new[] { "2", "0.177", "4.01", "pH" }, shown.Items[1].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(i => i.Text));
                point.Value = 1;
                click("Remove");
                Assert.Equal("4.01", shown.Items.Cast<ListViewItem>().Single().SubItems[2].Text);
                point.Value = 2;
                click("Remove");
                Assert.Empty(shown.Items);
            }
        }

        /// <summary>
        /// A cell constant from a calibration solution, a TDS factor, then raw mS, each set on the
        /// unit from the dialog; an entry that is not a positive number does not validate.
        /// </summary>
        [Fact]
        public void CondCalibrationSetsCellConstantTdsFactorAndRawOnTheUnit()
        {
            Conductivity cond = (Conductivity)mFixture.Added[1];
            using (CondCalibration dialog = new CondCalibration(cond))
            {
                dialog.Show();
                Func<string, object> control = name => typeof(CondCalibration).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                ((RadioButton)control("specificConductivityRadioButton")).Checked = true;
                TextBox k = (TextBox)control("textBox1");
                k.Text = "0";
                Assert.False(dialog.ValidateChildren());
                k.Text = "";
                // typed on a comma culture, the solution reaches the unit as 12.88 (k near 2, not 200)
                AppTests.InGerman(() =>
                {
                    ((TextBox)control("textBox2")).Text = "12,88";
                    Assert.True(dialog.ValidateChildren());
                    ((Button)control("ButtonApply1")).PerformClick();
                });
                Assert.InRange(cond.kValue, 1, 5);
                Assert.Equal("mS/cm", cond.InputChannels[0].UnitName);

                ((RadioButton)control("totalDissolvedRadioButton")).Checked = true;
                ((TextBox)control("textBox3")).Text = "0.65";
                ((Button)control("ButtonApply2")).PerformClick();
                Assert.Equal(0.65, cond.tds);
                Assert.Equal(0, cond.kValue);
                Assert.Equal("ppm", cond.InputChannels[0].UnitName);

                ((RadioButton)control("rawConductivityRadioButton")).Checked = true;
                Assert.Equal(0, cond.tds);
                Assert.Equal("mS", cond.InputChannels[0].UnitName);
            }
        }
    }

    /// <summary>
    /// The program as a user runs it: the main window finds the stand-in and samples it; stopping
    /// the stand-in meanwhile raises the "Detector has been disconnected" alert and ends sampling.
    /// </summary>
    [Collection("Instrument")]
    public class DisconnectTests
    {
        static void WaitFor(Func<bool> done, int seconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!done() && clock.Elapsed.TotalSeconds < seconds)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        [Fact]
        public void StoppingTheUnitWhileSamplingRaisesTheDisconnectAlertAndStopsSampling()
        {
            StandInFixture standIn = new StandInFixture();
            string alert = null;
            Timer alertCloser = new Timer { Interval = 100 };
            alertCloser.Tick += delegate
            {
                Form shown = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Detector has been disconnected");
                if (shown != null)
                {
                    alert = shown.Text;
                    shown.Close();
                }
            };
            try
            {
                using (PodVuMainForm main = new PodVuMainForm(false))
                {
                    alertCloser.Start();
                    main.Show();
                    Label status = main.Controls.OfType<Label>().Single();
                    ListView channels = main.Controls.OfType<ListView>().Single();
                    WaitFor(() => status.Text.StartsWith("Scan finished"), 30);
                    Assert.Equal("Scan finished: 4 device(s)", status.Text);
                    main.Controls.OfType<FlowLayoutPanel>().SelectMany(p => p.Controls.OfType<Button>()).Single(b => b.Text == "Start").PerformClick();
                    WaitFor(() => channels.Items.Cast<ListViewItem>().All(row => row.SubItems[2].Text != ""), 10);
                    Assert.Equal("Sampling", status.Text);

                    standIn.Dispose();
                    WaitFor(() => status.Text != "Sampling", 40);
                    Assert.Equal("Detector has been disconnected", status.Text);
                    Assert.Equal("Detector has been disconnected", alert);
                    main.Close();
                }
            }
            finally
            {
                alertCloser.Dispose();
                standIn.Dispose();
            }
        }
    }
}
