/*
 * Drives the program's main window against a separately started Instrument.exe process that
 * presents serial instruments on /dev/ttyUSB ports. Each fixture starts that process, reads its
 * port list from the first line of its output and opens the window on its own STA thread, then
 * waits until the scan has built the expected panels. Every control access is marshalled through
 * OnWindow, and WaitFor polls a condition until a timeout fails the test. The tests act through
 * buttons, check boxes, combo boxes and links the way a user would, and read results back from the
 * devices and from the window's rows. Most tests restore the settings they change, because the
 * fixtures are shared across tests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using ralviVo.Hardware;
using US2BApplication;
using Xunit;
using DataReceivedEventArgs = ralviVo.Hardware.DataReceivedEventArgs;
using DataReceivedEventHandler = ralviVo.Hardware.DataReceivedEventHandler;

namespace US2B.Tests
{
    /// <summary>
    /// The stand-in presenting the single-channel instruments (no four-channel unit), two of them
    /// with a version reply the program does not take, and the program's main window on a thread
    /// of its own once its scan has enabled every instrument.
    /// </summary>
    public class PodFixture : IDisposable
    {
        /// <summary>
        /// Eight arguments give eight lines of output. The scan recognises six of them; the last
        /// two are the version replies that become UnknownDevice.
        /// </summary>
        public static readonly string[] Models = { "epu353", "eu168", "epu357", "epu356", "epu352", "epu358", "epu999", "epu353=6" };
        public readonly Process Instrument;
        /// <summary>
        /// Maps the model argument to the port the process printed for it, for example "epu353" to
        /// "/dev/ttyUSB0".
        /// </summary>
        public readonly Dictionary<string, string> Ports = new Dictionary<string, string>();
        /// <summary>
        /// Assigned on the window thread. The test thread reads it only after the Shown event has
        /// been waited for.
        /// </summary>
        public PodVuMainForm Main;
        readonly Thread mWindowThread;

        /// <summary>
        /// "none" comes first and the model list follows it. Nine panels is one for each channel of
        /// the six recognised devices.
        /// </summary>
        public PodFixture() : this("none " + string.Join(" ", Models), Models.Length, 9)
        {
        }

        /// <summary>
        /// The stand-in started with arguments presents lines (a unit or a pod each); the window
        /// then shows panels of controls, one per channel.
        /// </summary>
        protected PodFixture(string arguments, int lines, int panels)
        {
            // The test process must run with a library named ptyshim in LD_PRELOAD. Otherwise the
            // fixture fails before it starts anything.
            Assert.Contains("ptyshim", Environment.GetEnvironmentVariable("LD_PRELOAD") ?? "");
            string instrument = Path.Combine(Path.GetDirectoryName(typeof(StandInFixture).Assembly.Location), "Instrument.exe");
            Instrument = Process.Start(new ProcessStartInfo("mono", "\"" + instrument + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            });
            // Only the first output line is read. A model printed twice overwrites its earlier
            // port, so the count check below catches it.
            foreach (Match pod in Regex.Matches(Instrument.StandardOutput.ReadLine() ?? "", @"(\S+) on (/dev/ttyUSB\d+)"))
                Ports[pod.Groups[1].Value] = pod.Groups[2].Value;
            Assert.Equal(lines, Ports.Count);

            ManualResetEvent shown = new ManualResetEvent(false);
            // The form is created and run on this thread, so its handle and every control belong
            // to it. That is why every other access goes through Invoke.
            mWindowThread = new Thread(() =>
            {
                Main = new PodVuMainForm(false);
                Main.Shown += delegate { shown.Set(); };
                Application.Run(Main);
            }) { IsBackground = true };
            mWindowThread.SetApartmentState(ApartmentState.STA);
            mWindowThread.Start();
            // Shown only means the window is up. The scan may still be adding instruments, so the
            // panel count is polled next.
            Assert.True(shown.WaitOne(20000));
            WaitFor(() => OnWindow(() => Panels().Count()) == panels);
        }

        public T OnWindow<T>(Func<T> action)
        {
            // Invoke blocks until the delegate has run on the window thread. Its object result is
            // cast back to T.
            return (T)Main.Invoke(action);
        }

        public void OnWindow(Action action)
        {
            Main.Invoke(action);
        }

        /// <summary>
        /// Polls every 20 ms. The condition is checked before the time is, so a condition that is
        /// true on the last poll still passes. Past the limit, the assertion fails with "timed
        /// out".
        /// </summary>
        public static void WaitFor(Func<bool> condition, int milliseconds = 10000)
        {
            Stopwatch waited = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(waited.ElapsedMilliseconds < milliseconds, "timed out");
                Thread.Sleep(20);
            }
        }

        public static IEnumerable<Control> All(Control parent)
        {
            // Pre-order and depth-first: each control comes before its descendants. It reads the
            // Controls collections, so it must run on the window thread.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        /// <summary>The main window's panel of controls per channel (on the window's thread).</summary>
        public IEnumerable<FlowLayoutPanel> Panels()
        {
            return All(Main).OfType<FlowLayoutPanel>().Where(p => p.Tag is ralviVoChannel);
        }

        public FlowLayoutPanel Panel(ralviVoChannel chan)
        {
            // Single throws if the channel has no panel or has more than one.
            return Panels().Single(p => p.Tag == chan);
        }

        /// <summary>The devices of the main window's rows.</summary>
        public List<ralviVoDevice> Devices()
        {
            // Rows are tagged with channels. Distinct collapses the rows of a multi-channel device
            // into one entry, which keeps the order in which each device first appears.
            return OnWindow(() => All(Main).OfType<ListView>().Single().Items.Cast<ListViewItem>()
                .Select(row => (row.Tag as ralviVoChannel).Device).Distinct().ToList());
        }

        public T Device<T>() where T : ralviVoDevice
        {
            // Fails unless exactly one listed device is of type T.
            return Devices().OfType<T>().Single();
        }

        /// <summary>
        /// Ticks or clears chan's pH box, asks its device for one reading and returns the value
        /// its row then shows, once the row's unit is the one expected.
        /// </summary>
        public double ReadWithPhBox(ralviVoChannel chan, bool pH)
        {
            // Looks up the row once. Later reads of its sub-items still go through OnWindow.
            ListViewItem row = OnWindow(() => All(Main).OfType<ListView>().Single().Items.Cast<ListViewItem>().Single(r => r.Tag == chan));
            OnWindow(() =>
            {
                Panel(chan).Controls.OfType<CheckBox>().Single(c => c.Text == "pH").Checked = pH;
                // Clears the value column so that a value shown before this request cannot satisfy
                // the wait below.
                row.SubItems[2].Text = "";
            });
            // Called on the test thread. The reply reaches the row through the window's own
            // handling.
            chan.Device.GetOneSample(-1);
            // Sub-item 2 holds the value and sub-item 3 the unit. Waiting for the unit as well as
            // the value ensures the reading was taken after the box changed.
            WaitFor(() => OnWindow(() => row.SubItems[2].Text != "" && row.SubItems[3].Text == (pH ? "pH" : "mV")));
            // Parsed with the current culture, so the row's text must be in that culture's number
            // format.
            return double.Parse(OnWindow(() => row.SubItems[2].Text), CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// A user's choice in a combo box: the selection, then the event only the user raises.
        /// </summary>
        public void Choose(ComboBox box, int index)
        {
            OnWindow(() =>
            {
                box.SelectedIndex = index;
                // WinForms raises SelectionChangeCommitted only for user changes, not when
                // SelectedIndex is set in code. The protected raiser is therefore called through
                // reflection, so that handlers bound to that event run.
                typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { EventArgs.Empty });
            });
        }

        public void Dispose()
        {
            // Closing the form ends Application.Run, which lets the window thread finish.
            OnWindow(() => Main.Close());
            mWindowThread.Join(10000);
            // Closing standard input is the only signal sent to the instrument process. The wait
            // gives up after 10 s and does not kill it.
            Instrument.StandardInput.Close();
            Instrument.WaitForExit(10000);
        }
    }

    /// <summary>
    /// The main window with the four-channel unit alone (pH&amp;ISE, Cond, RTD, Bio): the test
    /// process's Mono registry keeps a key as it first read it, so no pod shares a key with the
    /// pods' fixture.
    /// </summary>
    public class UnitWindowFixture : PodFixture
    {
        /// <summary>
        /// An empty argument string gives one output line and four panels, one for each channel of
        /// the unit.
        /// </summary>
        public UnitWindowFixture() : base("", 1, 4)
        {
        }
    }

    /// <summary>
    /// Tests in the same xUnit collection never run in parallel, so the instrument processes of the
    /// two fixtures are not driven at the same time.
    /// </summary>
    [Collection("Instrument")]
    public class UnitWindowTests : IClassFixture<UnitWindowFixture>
    {
        readonly UnitWindowFixture mFixture;

        public UnitWindowTests(UnitWindowFixture fixture)
        {
            mFixture = fixture;
        }

        [Fact]
        public void UnitsPhChannelReadsPhWhileItsPhBoxIsTicked()
        {
            // Of the pH devices, only the one for which Is452Device returns true is used, and its
            // first channel is read.
            ralviVoChannel chan = mFixture.Devices().OfType<pHDevice>().Single(d => d.Is452Device()).InputChannels[0];
            Assert.InRange(mFixture.ReadWithPhBox(chan, true), 0, 14);
            // Clears the box again, so later tests in this class find the channel reading mV.
            mFixture.ReadWithPhBox(chan, false);
        }

        /// <summary>
        /// At the highest rate the window accepts with the unit, each of the unit's rows changes
        /// during a three-second run, which then ends by itself.
        /// </summary>
        [Fact]
        public void EveryRowChangesAtTheHighestRateAcceptedAndSamplingEnds()
        {
            Button start = null;
            ListView rows = null;
            mFixture.OnWindow(() =>
            {
                start = PodFixture.All(mFixture.Main).OfType<Button>().Single(b => b.Text == "Start");
                NumericUpDown[] numbers = start.Parent.Controls.OfType<NumericUpDown>().ToArray();    // rate, duration
                // Uses the rate box's own Maximum, so the test follows whatever highest rate the
                // window allows.
                numbers[0].Value = numbers[0].Maximum;
                numbers[1].Value = 3;
                rows = PodFixture.All(mFixture.Main).OfType<ListView>().Single();
                foreach (ListViewItem row in rows.Items)
                    row.SubItems[2].Text = "";
                start.PerformClick();
            });
            PodFixture.WaitFor(() => mFixture.OnWindow(() => rows.Items.Cast<ListViewItem>().All(row => row.SubItems[2].Text != "")));
            // Start being enabled again is how the window shows that the three-second run has
            // ended without a Stop.
            PodFixture.WaitFor(() => mFixture.OnWindow(() => start.Enabled));
        }
    }

    [Collection("Instrument")]
    public class PodTests : IClassFixture<PodFixture>
    {
        readonly PodFixture mFixture;

        public PodTests(PodFixture fixture)
        {
            mFixture = fixture;
        }

        [Fact]
        public void ScanAddsEachInstrumentAndMarksAnUnknownVersionReplyUnknown()
        {
            // Six recognised models. epu999 and epu353=6 are absent, so the count check also
            // proves that they added no device.
            Dictionary<string, Type> classes = new Dictionary<string, Type>
            {
                { "epu353", typeof(pHDevice) }, { "eu168", typeof(QuadpHDevice) }, { "epu357", typeof(Conductivity) },
                { "epu356", typeof(Thermocouple) }, { "epu352", typeof(Biosensor) }, { "epu358", typeof(RTDThermistor) },
            };
            List<ralviVoDevice> devices = mFixture.Devices();
            Assert.Equal(classes.Count, devices.Count);
            foreach (KeyValuePair<string, Type> pod in classes)
                Assert.IsType(pod.Value, devices.Single(d => d.Port.Name == mFixture.Ports[pod.Key]));

            // the hardware window lists each port with its state
            string[] ports = mFixture.OnWindow(() =>
            {
                PodFixture.All(mFixture.Main).OfType<Button>().Single(b => b.Text == "Hardware").PerformClick();
                // The Hardware button is expected to leave exactly one visible Form4.
                Form hardware = Application.OpenForms.OfType<Form4>().Single(f => f.Visible);
                string[] items = hardware.Controls.OfType<ListBox>().Single().Items.Cast<string>().ToArray();
                // Hidden rather than closed once its list has been copied.
                hardware.Hide();
                return items;
            });
            Assert.Contains(mFixture.Ports["epu999"] + ": UnknownDevice, version epu999 1", ports);
            // The "=6" argument appears in the list as version "epu353 6".
            Assert.Contains(mFixture.Ports["epu353=6"] + ": UnknownDevice, version epu353 6", ports);
            Assert.Contains(mFixture.Ports["epu358"] + ": Connected, " + mFixture.Device<RTDThermistor>().Name, ports);
        }

        /// <summary>
        /// From the main window's Start at three rates: below 1.01 Hz the devices are polled, from
        /// 1.01 Hz they stream lines (polled readings would be dropped), above 50 Hz binary blocks;
        /// every value is within its channel's limits and reaches the window's rows.
        /// </summary>
        [Fact]
        public void SamplingPollsThenStreamsTextThenBinaryAndTheValuesReachTheWindow()
        {
            List<ralviVoDevice> devices = mFixture.Devices();
            Dictionary<ralviVoDevice, List<DataReceivedEventArgs>> readings = devices.ToDictionary(d => d, d => new List<DataReceivedEventArgs>());
            // The lock guards the lists, which the handler fills while the test thread clears and
            // copies them.
            DataReceivedEventHandler received = (sender, e) => { lock (readings) readings[sender].Add(e); };
            Button start = null, stop = null;
            NumericUpDown rate = null;
            ListView rows = null;
            mFixture.OnWindow(() =>
            {
                start = PodFixture.All(mFixture.Main).OfType<Button>().Single(b => b.Text == "Start");
                stop = start.Parent.Controls.OfType<Button>().Single(b => b.Text == "Stop");
                rate = start.Parent.Controls.OfType<NumericUpDown>().First();
                rows = PodFixture.All(mFixture.Main).OfType<ListView>().Single();
                foreach (ListViewItem row in rows.Items)
                    row.SubItems[2].Text = "";
            });
            devices.ForEach(d => d.DataReceived += received);
            try
            {
                // The three rates are 0.5, 10 and 100 Hz.
                foreach (decimal hz in new[] { 0.5m, 10m, 100m })
                {
                    // Starts each rate with empty lists, so the counts and range checks cover only
                    // that rate.
                    lock (readings) readings.Values.ToList().ForEach(r => r.Clear());
                    mFixture.OnWindow(() => { rate.Value = hz; start.PerformClick(); });
                    // At least one reading per device below 1 Hz, otherwise half the rate: 5 at 10
                    // Hz and 50 at 100 Hz.
                    int least = hz < 1 ? 1 : (int)hz / 2;
                    PodFixture.WaitFor(() => { lock (readings) return readings.Values.All(r => r.Count >= least); });
                    List<KeyValuePair<ralviVoDevice, DataReceivedEventArgs>> read;
                    // Takes a snapshot under the lock before Stop, so the range checks run on a
                    // fixed list.
                    lock (readings) read = readings.SelectMany(r => r.Value.Select(e => new KeyValuePair<ralviVoDevice, DataReceivedEventArgs>(r.Key, e))).ToList();
                    mFixture.OnWindow(() => stop.PerformClick());
                    foreach (KeyValuePair<ralviVoDevice, DataReceivedEventArgs> reading in read)
                        foreach (ralviVoChannel chan in reading.Key.InputChannels)
                            Assert.InRange(reading.Value.Chan < 0 ? reading.Value.Values[chan.Number] : reading.Value.Value, chan.LowerLimit, chan.UpperLimit);
                }
                // Lets readings still in flight after the last Stop arrive before the count is
                // taken. An unchanged count 500 ms later shows that sampling has stopped.
                Thread.Sleep(300);
                int after;
                lock (readings) after = readings.Values.Sum(r => r.Count);
                Thread.Sleep(500);
                lock (readings) Assert.Equal(after, readings.Values.Sum(r => r.Count));    // the streams have stopped
                // Every row had its value cleared before the first Start, so a non-empty row shows
                // that a value reached the window.
                Assert.All(mFixture.OnWindow(() => rows.Items.Cast<ListViewItem>().Select(row => row.SubItems[2].Text).ToList()), Assert.NotEmpty);
            }
            finally
            {
                // Unsubscribes even after a failure, so the handler cannot keep collecting
                // readings during later tests.
                devices.ForEach(d => d.DataReceived -= received);
            }
        }

        [Fact]
        public void ThermocoupleTypeAndRtdModeSetFromTheirControlsAreReadBack()
        {
            Thermocouple thermocouple = mFixture.Device<Thermocouple>();
            ralviVoChannel chan = thermocouple.InputChannels[0];
            // The type box is taken as the first combo box in the channel's panel.
            ComboBox type = mFixture.OnWindow(() => mFixture.Panel(chan).Controls.OfType<ComboBox>().First());
            mFixture.Choose(type, 8);    // mV
            PodFixture.WaitFor(() => thermocouple.Type == ThermocoupleType.mVType);
            Assert.Equal("mV", chan.UnitName);
            // Index 8 selects mV: the channel's limits become ±20.
            Assert.Equal(new[] { -20.0, 20.0 }, new[] { chan.LowerLimit, chan.UpperLimit });
            mFixture.Choose(type, 2);    // J
            PodFixture.WaitFor(() => thermocouple.Type == ThermocoupleType.JType);
            Assert.Equal("°C", chan.UnitName);
            // Index 2 selects J: the unit becomes °C and the limits become 0 to 750.
            Assert.Equal(new[] { 0.0, 750.0 }, new[] { chan.LowerLimit, chan.UpperLimit });
            // Restores K, so the shared fixture keeps its thermocouple type.
            mFixture.Choose(type, 3);    // back to K
            PodFixture.WaitFor(() => thermocouple.Type == ThermocoupleType.KType);

            RTDThermistor rtd = mFixture.Device<RTDThermistor>();
            ComboBox mode = mFixture.OnWindow(() => mFixture.Panel(rtd.InputChannels[0]).Controls.OfType<ComboBox>().First());
            mFixture.Choose(mode, 2);    // Thermistor 75°C
            PodFixture.WaitFor(() => rtd.Mode == RTDMode.Thermistor && rtd.Range == 75);
            mFixture.Choose(mode, 0);    // Platinum 1k
            PodFixture.WaitFor(() => rtd.Mode == RTDMode.PT1k);
            // The box still shows index 0 after the mode has been read back from the device.
            Assert.Equal(0, mFixture.OnWindow(() => mode.SelectedIndex));
        }

        /// <summary>
        /// Channel 2's Calibrate link opens the calibration window on channel 2; its points reach
        /// that channel only; channel 3's link moves the same window to channel 3.
        /// </summary>
        [Fact]
        public void FourChannelPhIsCalibratedPerChannelThroughItsForm()
        {
            QuadpHDevice quad = mFixture.Device<QuadpHDevice>();
            // Indices are zero-based, so link(1) is channel 2 and link(2) is channel 3.
            Func<int, LinkLabel> link = channel => mFixture.OnWindow(() => mFixture.Panel(quad.InputChannels[channel]).Controls.OfType<LinkLabel>().Single());
            MethodInfo clicked = typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic);
            // Calls the protected OnLinkClicked with the label's first link, as a mouse click
            // would.
            Action<LinkLabel> click = label => mFixture.OnWindow(() => clicked.Invoke(label, new object[] { new LinkLabelLinkClickedEventArgs(label.Links[0]) }));

            click(link(1));
            // The calibration form is tagged with the device, not with a channel, so one form
            // serves all four channels.
            pHCalibrationForm form = mFixture.OnWindow(() => Application.OpenForms.OfType<pHCalibrationForm>().Single(f => f.Tag == quad));
            // Re-reads the form's command panel on every call, rather than holding on to its
            // controls.
            Func<Control[]> commands = () => form.Controls.OfType<FlowLayoutPanel>().Single().Controls.Cast<Control>().ToArray();
            // The point number, then the pH and mV text boxes in that order, then a click on the
            // named button.
            Action<int, string, string, string> send = (point, pH, mV, button) => mFixture.OnWindow(() =>
            {
                commands().OfType<NumericUpDown>().Single().Value = point;
                TextBox[] values = commands().OfType<TextBox>().ToArray();
                values[0].Text = pH;
                values[1].Text = mV;
                commands().OfType<Button>().Single(b => b.Text == button).PerformClick();
            });
            Func<int> shown = () => mFixture.OnWindow(() => form.Controls.OfType<ListView>().Single().Items.Count);

            // Starting point 1 at pH 7 with no mV leaves one point on channel 2.
            send(1, "7", "", "Start");
            PodFixture.WaitFor(() => quad.GetCalibration(1).CalPointCount == 1 && shown() == 1);
            send(2, "4.01", "177", "Set");
            PodFixture.WaitFor(() => quad.GetCalibration(1).CalPointCount == 2 && shown() == 2);
            // The 177 entered as mV is stored as 0.177, and pH 4.01 is stored in u.
            Assert.Equal(0.177, quad.GetCalibration(1).v[1]);
            Assert.Equal(4.01, quad.GetCalibration(1).u[1]);
            // Channels 1, 3 and 4 (indices 0, 2 and 3) have no points, so the points reached only
            // the channel whose link opened the form.
            Assert.All(new[] { 0, 2, 3 }, channel => Assert.Equal(0, quad.GetCalibration(channel).CalPointCount));

            click(link(2));
            // Moving the form to channel 3, which has no points, empties its list. Moving back to
            // channel 2 shows its two points again.
            PodFixture.WaitFor(() => shown() == 0);
            click(link(1));
            PodFixture.WaitFor(() => shown() == 2);
            // Removes point 2 before point 1, using empty value boxes, so channel 2 ends with no
            // calibration.
            send(2, "", "", "Remove");
            send(1, "", "", "Remove");
            PodFixture.WaitFor(() => quad.GetCalibration(1).CalPointCount == 0 && shown() == 0);
            mFixture.OnWindow(() => form.Close());
        }

        [Fact]
        public void PhPodReadsPhWhileItsPhBoxIsTicked()
        {
            ralviVoChannel chan = mFixture.Device<pHDevice>().InputChannels[0];
            Assert.InRange(mFixture.ReadWithPhBox(chan, true), 0, 14);
            // With the box cleared, the reading is in mV and must lie within ±2000.
            Assert.InRange(mFixture.ReadWithPhBox(chan, false), -2000, 2000);
        }

        [Fact]
        public void FourChannelPhChannelReadsPhWhileItsPhBoxIsTicked()
        {
            QuadpHDevice quad = mFixture.Device<QuadpHDevice>();
            Assert.InRange(mFixture.ReadWithPhBox(quad.InputChannels[2], true), 0, 14);
            // Only the ticked channel (index 2) leaves raw mV. Index 1 still reports raw.
            Assert.True(quad.GetRaw_mV(1) && !quad.GetRaw_mV(2));
            // Clears the box, so channel 3 reads mV again for later tests.
            mFixture.ReadWithPhBox(quad.InputChannels[2], false);
        }

        [Fact]
        public void PhGainIsSetFromTheRangeBox()
        {
            pHDevice pH = mFixture.Device<pHDevice>();
            ralviVoChannel chan = pH.InputChannels[0];
            ComboBox range = mFixture.OnWindow(() => mFixture.Panel(chan).Controls.OfType<ComboBox>().First());
            // Index 1 selects the 200 mV range: gain 200 and limits ±200.
            mFixture.Choose(range, 1);    // 200 mV
            PodFixture.WaitFor(() => pH.pHGain == pHGainType.High_200mV);
            Assert.Equal(200, chan.Gain);
            Assert.Equal(new[] { -200.0, 200.0 }, new[] { chan.LowerLimit, chan.UpperLimit });
            mFixture.Choose(range, 0);
            // Index 0 restores the 2 V range, and the wait also covers the upper limit returning
            // to 2000.
            PodFixture.WaitFor(() => pH.pHGain == pHGainType.Normal_2V && chan.UpperLimit == 2000);
        }

        /// <summary>
        /// Range from the range box, excitation from its (visible) box, Invert on a polled reading,
        /// the units, and Zero On: its progress bar runs until the instrument's offset comes back.
        /// </summary>
        [Fact]
        public void BiosensorRangeExcitationInvertAndAutoZero()
        {
            Biosensor bio = mFixture.Device<Biosensor>();
            ralviVoChannel chan = bio.InputChannels[0];
            FlowLayoutPanel panel = mFixture.OnWindow(() => mFixture.Panel(chan));
            Func<string, CheckBox> check = text => mFixture.OnWindow(() => panel.Controls.OfType<CheckBox>().Single(c => c.Text == text));

            ComboBox range = mFixture.OnWindow(() => panel.Controls.OfType<ComboBox>().First());
            // Index 2 gives gain 200 and limits ±200. Index 1 then returns the gain to 2000.
            mFixture.Choose(range, 2);    // 200 nA
            PodFixture.WaitFor(() => chan.Gain == 200);
            Assert.Equal(new[] { -200.0, 200.0 }, new[] { chan.LowerLimit, chan.UpperLimit });
            mFixture.Choose(range, 1);
            PodFixture.WaitFor(() => chan.Gain == 2000);

            NumericUpDown vex = mFixture.OnWindow(() => panel.Controls.OfType<NumericUpDown>().Single());
            // A width over 40 shows that the excitation box is laid out wide enough to be seen.
            Assert.True(mFixture.OnWindow(() => vex.Width) > 40);
            mFixture.OnWindow(() => vex.Value = 650);
            // The box value 650 reaches the device as Vex 0.65. It is compared within 1e-9, not
            // exactly.
            PodFixture.WaitFor(() => Math.Abs(bio.Vex - 0.65) < 1e-9);

            List<double> values = new List<double>();
            DataReceivedEventHandler received = (sender, e) => { lock (values) values.Add(e.Value); };
            bio.DataReceived += received;
            mFixture.OnWindow(() => check("Invert").Checked = true);
            // A single polled reading is taken with Invert ticked and another with it cleared. The
            // sign flips between them: negative, then positive.
            bio.GetOneSample(-1);
            PodFixture.WaitFor(() => { lock (values) return values.Count == 1; });
            mFixture.OnWindow(() => check("Invert").Checked = false);
            bio.GetOneSample(-1);
            PodFixture.WaitFor(() => { lock (values) return values.Count == 2; });
            bio.DataReceived -= received;
            Assert.True(values[0] < 0 && values[1] > 0);

            // Sends the raw command directly, without the calibration window, and waits until the
            // device's calibration reports the new unit.
            bio.Port.SendString("set units uM");    // as the calibration window's Set units
            PodFixture.WaitFor(() => bio.GetCalibration().Unit == "uM");

            mFixture.OnWindow(() => check("Zero On").Checked = true);
            // Right after the tick, a progress bar is showing and the range box is disabled.
            Assert.True(mFixture.OnWindow(() => panel.Controls.OfType<ProgressBar>().Any() && !range.Enabled));
            // Zeroing has finished once the device reports a non-zero offset, the bar has been
            // removed and the range box is enabled again.
            PodFixture.WaitFor(() => bio.Offset != 0 && mFixture.OnWindow(() => !panel.Controls.OfType<ProgressBar>().Any() && range.Enabled));
            Assert.True(check("Zero On").Checked);
            mFixture.OnWindow(() => check("Zero On").Checked = false);
            // Clearing Zero On returns the offset to 0.
            PodFixture.WaitFor(() => bio.Offset == 0);
        }
    }
}
