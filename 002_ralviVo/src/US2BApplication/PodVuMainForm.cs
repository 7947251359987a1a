/*
 * Runs the acquisition window. Outside analysis mode a ralviVoHardware is created once the window
 * is shown and starts scanning; its events come from port threads and go through OnUIThread before
 * touching any control. Each added device gets one list row per input channel, tagged with that
 * channel, and, once enabled, one control panel per channel; on removal, rows and panels are found
 * by their tag's device. Data events write the latest values into the rows and pass a packet to
 * the large display, while the timer requests samples and ends sampling when the duration passes
 * or a unit fails. mRate's maximum follows the slowest listed device.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using PodVu_Utility;
using ralviVo.Hardware;
using US2BApplication.Forms.LargerDisplay;

namespace US2BApplication
{
    /// <summary>
    /// The main window. Unless in analysis mode it starts the hardware and its scan, shows one row
    /// per device channel (name, port, latest value) with the device's own controls beside it,
    /// samples at the chosen rate and duration, and opens the large display and the hardware
    /// window.
    /// </summary>
    public class PodVuMainForm : Form
    {
        /// <summary>
        /// Upper bound of the rate box in Hz before any device lowers it.
        /// </summary>
        private const decimal MaximumRate = 100;
        private bool mAnalysisMode;
        private ralviVoHardware mHardware;
        private LargeDisplayController mLargeDisplay;
        private ListView mChannels;
        private FlowLayoutPanel mCommandsArea;
        private Label mStatus;
        private NumericUpDown mRate;
        private NumericUpDown mDuration;
        private Button mStartButton;
        private Button mStopButton;
        private Timer mSampleTimer;
        private DateTime mSampleStart;
        /// <summary>
        /// Makes StartSampling and StopSampling do nothing when repeated.
        /// </summary>
        private bool mSampling;
        /// <summary>
        /// Set while GetOneSample runs, so a tick arriving during it returns at once.
        /// </summary>
        private bool mGettingSample;
        // the device's controls are added once the device is enabled
        private List<ralviVoDevice> mCommandsAdded = new List<ralviVoDevice>();
        // the four-channel units found, whose loss ends sampling
        private List<SerialInterface> mUnits = new List<SerialInterface>();

        public PodVuMainForm(bool analysisMode)
        {
            mAnalysisMode = analysisMode;
            Text = analysisMode ? "PodVu - Analysis" : "PodVu";
            ClientSize = new Size(900, 480);
            mLargeDisplay = new LargeDisplayController(this);

            FlowLayoutPanel toolBar = new FlowLayoutPanel();
            toolBar.Dock = DockStyle.Top;
            toolBar.AutoSize = true;
            mStartButton = NewButton("Start", delegate { StartSampling(); });
            mStopButton = NewButton("Stop", delegate { StopSampling(); });
            mStopButton.Enabled = false;
            // Rate box: one decimal, 0.1 to 100 Hz, starting at 1.
            mRate = NewNumber(1, 0.1m, MaximumRate, 1);
            // Duration box: whole seconds up to 86400, starting at 0.
            mDuration = NewNumber(0, 0, 86400, 0);
            // Disabled in analysis mode, where mHardware is never created.
            Button hardwareButton = NewButton("Hardware", delegate { mHardware.Show(); });
            // Start is also disabled in analysis mode; F5 in the large display still reaches
            // StartSampling, which returns while mHardware is null.
            mStartButton.Enabled = hardwareButton.Enabled = !analysisMode;
            toolBar.Controls.AddRange(new Control[] { mStartButton, mStopButton, NewLabel("Rate (Hz)"), mRate,
                NewLabel("Duration (s, 0 = until Stop)"), mDuration,
                NewButton("Large display", delegate { mLargeDisplay.StartDisplay(mChannels.Items.Count, SystemIcons.Application, largeDisplay_StartClicked); }),
                hardwareButton });

            mChannels = new ListView();
            mChannels.View = View.Details;
            mChannels.FullRowSelect = true;
            mChannels.Dock = DockStyle.Fill;
            mChannels.Columns.Add("Channel", 240);
            mChannels.Columns.Add("Port", 100);
            mChannels.Columns.Add("Value", 100);
            mChannels.Columns.Add("Unit", 60);

            mCommandsArea = new FlowLayoutPanel();
            mCommandsArea.Dock = DockStyle.Right;
            mCommandsArea.Width = 230;
            mCommandsArea.FlowDirection = FlowDirection.TopDown;
            mCommandsArea.WrapContents = false;
            mCommandsArea.AutoScroll = true;

            mStatus = new Label();
            mStatus.Dock = DockStyle.Bottom;
            mStatus.Text = analysisMode ? "Analysis mode: no hardware" : "Scanning...";

            // The filling list is added first, so docking places the right, top and bottom
            // controls before it and the list takes the space left.
            Controls.Add(mChannels);
            Controls.Add(mCommandsArea);
            Controls.Add(toolBar);
            Controls.Add(mStatus);

            mSampleTimer = new Timer();
            mSampleTimer.Tick += sampleTimer_Tick;
            // The hardware is created on Shown, after the window has a handle; without one
            // InvokeRequired reports false and OnUIThread would run actions on the port thread.
            Shown += PodVuMainForm_Shown;
            FormClosing += PodVuMainForm_FormClosing;
        }

        /// <summary>
        /// Shared with CalibrationForm.
        /// </summary>
        internal static Button NewButton(string text, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            button.AutoSize = true;
            button.Click += click;
            return button;
        }

        internal static Label NewLabel(string text)
        {
            Label label = new Label();
            label.AutoSize = true;
            label.Text = text;
            // Moves the text 6 pixels down within its flow row.
            label.Padding = new Padding(0, 6, 0, 0);
            return label;
        }

        private static NumericUpDown NewNumber(int decimalPlaces, decimal minimum, decimal maximum, decimal value)
        {
            NumericUpDown number = new NumericUpDown();
            number.DecimalPlaces = decimalPlaces;
            // A box with decimals steps by 0.1, one without steps by 1.
            number.Increment = decimalPlaces > 0 ? 0.1m : 1;
            number.Minimum = minimum;
            number.Maximum = maximum;
            // Value is set after the limits because a value outside the current range throws
            // ArgumentOutOfRangeException.
            number.Value = value;
            number.Width = 70;
            return number;
        }

        /// <summary>
        /// Runs action on the window's thread; hardware events come from the serial ports'
        /// threads. With wait, the calling thread goes on only once action has run.
        /// </summary>
        private void OnUIThread(MethodInvoker action, bool wait = false)
        {
            if (!InvokeRequired)
            {
                // Already on the window's thread, so the action runs at once, before OnUIThread
                // returns.
                action();
            }
            else if (!IsDisposed)
            {
                if (wait)
                    Invoke(action);
                else
                    BeginInvoke(action);
            }
        }

        /// <summary>
        /// In analysis mode nothing is scanned and mHardware stays null, which StartSampling and
        /// closing both check.
        /// </summary>
        private void PodVuMainForm_Shown(object sender, EventArgs e)
        {
            if (mAnalysisMode)
            {
                return;
            }
            mHardware = new ralviVoHardware();
            // Handlers are attached before StartScan, so no device found by the scan is missed.
            mHardware.DeviceAdded += hardware_DeviceAdded;
            mHardware.ScanStopped += hardware_ScanStopped;
            mHardware.PortAdded += hardware_PortAdded;
            mHardware.StartScan();
        }

        private void hardware_PortAdded(ralviVoHardware sender, PortAddedEventArgs e)
        {
            OnUIThread(delegate { mStatus.Text = String.Format("Port {0}: {1}", e.Port.Name, e.Port.State); });
        }

        private void hardware_ScanStopped(ralviVoHardware sender, EventArgs e)
        {
            // Reports the number of devices the hardware holds when the scan ends.
            OnUIThread(delegate { mStatus.Text = String.Format("Scan finished: {0} device(s)", mHardware.DeviceCount()); });
        }

        private void hardware_DeviceAdded(ralviVoHardware sender, DeviceAddedEventArgs e)
        {
            ralviVoDevice device = e.Device;
            // subscribed at once, since a device may be enabled before the window's thread runs
            device.DataReceived += device_DataReceived;
            device.IsEnabledChanged += device_IsEnabledChanged;
            device.DeviceRemoved += device_DeviceRemoved;
            EPU452_ralviVoPort unitPort = device.Port as EPU452_ralviVoPort;
            // Several devices may share one serial interface; Contains keeps each interface in
            // mUnits only once.
            if (unitPort != null && !mUnits.Contains(unitPort.Manager.SerialInterface))
            {
                unitPort.Manager.SerialInterface.TuneOnErrorMessage(this);
                mUnits.Add(unitPort.Manager.SerialInterface);
            }
            OnUIThread(delegate
            {
                foreach (ralviVoChannel chan in device.InputChannels)
                {
                    // The value column stays blank until the first data event; the row's tag is
                    // the channel every later lookup uses.
                    ListViewItem row = new ListViewItem(new string[] { device.Name + ": " + chan.Name, device.Port.Name, "", chan.UnitName });
                    row.Tag = chan;
                    mChannels.Items.Add(row);
                }
                // Covers devices that are already enabled; device_IsEnabledChanged covers those
                // enabled later, and mCommandsAdded prevents doubles.
                AddCommands(device);
                // A new device can lower the rate limit, and the large display gets the new row
                // count.
                BoundRate();
                mLargeDisplay.UpdateDisplay(mChannels.Items.Count);
            });
        }

        private void device_IsEnabledChanged(object sender, EventArgs e)
        {
            // waited for: the device's next reply may update the controls this adds
            OnUIThread(delegate { AddCommands(sender as ralviVoDevice); }, true);
        }

        /// <summary>
        /// One panel per channel, headed by the channel's name and its range (when it has a choice
        /// of gains), holding the device's controls and, for a pH channel, its pH box.
        /// </summary>
        private void AddCommands(ralviVoDevice device)
        {
            // A disabled device gets no panels; when a device becomes disabled, its existing
            // panels stay.
            if (!device.IsEnabled || mCommandsAdded.Contains(device))
            {
                return;
            }
            mCommandsAdded.Add(device);
            foreach (ralviVoChannel chan in device.InputChannels)
            {
                FlowLayoutPanel panel = new FlowLayoutPanel();
                panel.AutoSize = true;
                // Minimum and maximum width are equal, fixing each panel at 25 pixels narrower
                // than the area; a maximum height of 0 means no limit, so AutoSize grows it only
                // downward.
                panel.MinimumSize = panel.MaximumSize = new Size(mCommandsArea.ClientSize.Width - 25, 0);
                panel.BorderStyle = BorderStyle.FixedSingle;
                panel.Tag = chan;
                Label title = new Label();
                title.AutoSize = true;
                // An '&' in a device or channel name is shown as typed instead of marking an
                // access key.
                title.UseMnemonic = false;
                title.Text = device.Name + ": " + chan.Name;
                panel.Controls.Add(title);
                // The flow break starts the next control on a new line.
                panel.SetFlowBreak(title, true);
                if (chan.NumberOfGains > 0)
                {
                    ComboBox range = new ComboBox();
                    range.DropDownStyle = ComboBoxStyle.DropDownList;
                    foreach (double gain in chan.AvailableGains)
                        range.Items.Add(gain.ToString(CultureInfo.CurrentCulture) + " " + chan.GainUnit);
                    // The current gain is found by exact match; if it is not in AvailableGains the
                    // index is -1 and nothing is selected.
                    range.SelectedIndex = Array.IndexOf(chan.AvailableGains, chan.Gain);
                    range.Width = panel.MinimumSize.Width - 10;
                    // SelectionChangeCommitted fires only on the user's choice, not on the
                    // SelectedIndex set above, so building the box sends no gain.
                    range.SelectionChangeCommitted += delegate { device.SetGain(chan, chan.AvailableGains[range.SelectedIndex]); };
                    panel.Controls.Add(range);
                    panel.SetFlowBreak(range, true);
                }
                mCommandsArea.Controls.Add(panel);
                // The device's own controls follow the title and range box in the same panel.
                device.AddCommands(chan, panel);
                // a pH channel reads mV until its pH box is ticked
                pHDevice pH = device as pHDevice;
                QuadpHDevice quad = device as QuadpHDevice;
                if (pH != null || quad != null)
                {
                    CheckBox pHMode = new CheckBox();
                    pHMode.AutoSize = true;
                    pHMode.Text = "pH";
                    // Ticked sends raw mV off, untick turns it back on; a four-channel unit is
                    // switched only for this channel's number.
                    pHMode.CheckedChanged += delegate
                    {
                        if (quad != null)
                            quad.SetRaw_mV(chan.Number, !pHMode.Checked);
                        else
                            pH.Raw_mV = !pHMode.Checked;
                    };
                    panel.Controls.Add(pHMode);
                }
            }
        }

        private void device_DeviceRemoved(ralviVoDevice sender, DeviceRemovedEventArgs e)
        {
            OnUIThread(delegate
            {
                // The items are copied first, because removing from a collection while enumerating
                // it throws.
                foreach (ListViewItem row in new System.Collections.ArrayList(mChannels.Items))
                {
                    if ((row.Tag as ralviVoChannel).Device == sender)
                        mChannels.Items.Remove(row);
                }
                foreach (Control panel in new System.Collections.ArrayList(mCommandsArea.Controls))
                {
                    if ((panel.Tag as ralviVoChannel).Device == sender)
                        mCommandsArea.Controls.Remove(panel);
                }
                // Forgetting the device lets it get panels again if it is added back.
                mCommandsAdded.Remove(sender);
                BoundRate();
                mLargeDisplay.UpdateDisplay(mChannels.Items.Count);
            });
        }

        /// <summary>
        /// The rate goes no higher than the slowest listed device delivers.
        /// </summary>
        private void BoundRate()
        {
            // Example: listed devices with MaxRate 10 and 50 give a maximum of 10; with no rows it
            // returns to 100. Lowering Maximum below the current Value also lowers Value.
            decimal maximum = MaximumRate;
            foreach (ListViewItem row in mChannels.Items)
                maximum = Math.Min(maximum, (decimal)(row.Tag as ralviVoChannel).Device.MaxRate);
            mRate.Maximum = maximum;
        }

        private void device_DataReceived(ralviVoDevice sender, DataReceivedEventArgs e)
        {
            OnUIThread(delegate
            {
                Update_packet packet = new Update_packet(e.Time, mSampling, false);
                foreach (ListViewItem row in mChannels.Items)
                {
                    ralviVoChannel chan = row.Tag as ralviVoChannel;
                    // A negative e.Chan means the event carries every channel in e.Values, indexed
                    // by channel number; otherwise it carries e.Value for channel e.Chan only, and
                    // other rows are skipped.
                    if (chan.Device != sender || (e.Chan >= 0 && e.Chan != chan.Number))
                    {
                        continue;
                    }
                    double value = e.Chan < 0 ? e.Values[chan.Number] : e.Value;
                    // A negative DecPlaces uses default formatting; otherwise DecPlaces 3 gives
                    // "F3", so 1.23456 shows as "1.235".
                    row.SubItems[2].Text = sender.DecPlaces < 0 ? value.ToString(CultureInfo.CurrentCulture)
                        : value.ToString("F" + sender.DecPlaces, CultureInfo.CurrentCulture);
                    row.SubItems[3].Text = chan.UnitName;
                    // The row index identifies the channel's place in the large display.
                    packet.AddChannel(row.Index, chan.UnitName, value, chan.Name);
                }
                // The packet is built every time but is passed on only while the large display is
                // showing.
                if (mLargeDisplay.Showing())
                {
                    mLargeDisplay.UpdateValues(packet);
                }
            });
        }

        /// <summary>
        /// F5 and F6 in the large display start and stop sampling.
        /// </summary>
        private void largeDisplay_StartClicked(bool start)
        {
            if (start)
                StartSampling();
            else
                StopSampling();
        }

        /// <summary>
        /// The devices are told the rate and duration; the timer then asks for one sample per
        /// interval and stops sampling when the duration (if any) has passed.
        /// </summary>
        private void StartSampling()
        {
            // With no hardware (analysis mode) or while already sampling, nothing happens.
            if (mHardware == null || mSampling)
            {
                return;
            }
            double rate = (double)mRate.Value;
            // The hardware is also given the duration; the timer below enforces it as well.
            mHardware.StartSampling(rate, TimeSpan.FromSeconds((double)mDuration.Value));
            mSampling = true;
            mSampleStart = DateTime.Now;
            // Example: 1 Hz gives a 1000 ms interval, 0.1 Hz 10000 ms and 100 Hz 10 ms.
            mSampleTimer.Interval = Math.Max(1, (int)Math.Round(1000 / rate));
            mSampleTimer.Start();
            mStartButton.Enabled = false;
            mStopButton.Enabled = true;
            mStatus.Text = "Sampling";
        }

        private void StopSampling()
        {
            if (!mSampling)
            {
                return;
            }
            // The timer stops first so no tick runs after the hardware has stopped.
            mSampleTimer.Stop();
            mSampling = false;
            mHardware.StopSampling();
            mStartButton.Enabled = true;
            mStopButton.Enabled = false;
            mStatus.Text = "Stopped";
        }

        private void sampleTimer_Tick(object sender, EventArgs e)
        {
            // Elapsed time counts from StartSampling; with a 60 s duration, the first tick at or
            // past 60 s stops sampling instead of taking a sample.
            if (mDuration.Value > 0 && (DateTime.Now - mSampleStart).TotalSeconds >= (double)mDuration.Value)
            {
                StopSampling();
                return;
            }
            // the disconnect alert, shown while a sample is read, lets the timer tick again
            if (mGettingSample)
            {
                return;
            }
            mGettingSample = true;
            // The sample is read on the window's thread, inside this tick.
            mHardware.GetOneSample();
            mGettingSample = false;
            // Any unit reporting an error ends sampling, and the status says why.
            if (mUnits.Exists(unit => unit.HasErrorHappend()))
            {
                StopSampling();
                mStatus.Text = "Detector has been disconnected";
            }
        }

        private void PodVuMainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // StopSampling does nothing when not sampling, as in analysis mode where mHardware is
            // null.
            StopSampling();
            mLargeDisplay.Close();
            if (mHardware != null)
            {
                mHardware.Stop();
                // the hardware's finalizer would only stop it again, after Mono has closed the
                // console it logs to
                GC.SuppressFinalize(mHardware);
            }
        }
    }
}
