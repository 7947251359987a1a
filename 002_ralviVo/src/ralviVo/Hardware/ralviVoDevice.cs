using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO.Ports;
using System.Windows.Forms;

namespace ralviVo.Hardware
{
    /// <summary>
    /// Base of every sensor device. A device talks to its unit through Port, whose replies reach
    /// it through ProcessData; readings go out through DataReceived. The virtual members have
    /// default bodies because some devices do not override them.
    /// </summary>
    public class ralviVoDevice
    {
        /// <summary>
        /// RTDMode and ThermistorMode are the probe kinds of a four-channel unit's temperature
        /// channel; other devices are NotSelected.
        /// </summary>
        public enum DeviceModeE
        {
            NotSelected,
            RTDMode,
            ThermistorMode
        }

        private ralviVoHardware mHardware;
        private bool mIsEnabled;
        private bool mIsSampling;

        // sample count since sampling started, used for the time of each sample
        protected int fLines;
        protected double fRate;
        protected ComboBox fDPControl;
        protected ComboBox fTypeControl;
        // true until the device's start-up chain of replies has completed
        protected bool mFirstRun = true;
        protected int fFirstTime;
        protected int fLastTime;

        public ralviVoDevice()
        {
            DecPlaces = -1;
        }

        public ralviVoDevice(ralviVoHardware hardware, ralviVoPort port, DeviceModeE mode)
            : this()
        {
            mHardware = hardware;
            Port = port;
            DeviceMode = mode;
            // replies reach the device through its port
            port.Device = this;
        }

        public event DataReceivedEventHandler DataReceived;
        public event ErrorReceivedEventHandler ErrorReceived;
        public event EventHandler IsEnabledChanged;
        public event DeviceSamplingStartedEventHandler SamplingStarted;
        public event DeviceSamplingStoppedEventHandler SamplingStopped;
        public event DeviceRemovedEventHandler DeviceRemoved;

        public ralviVoPort Port { get; private set; }
        public string Name { get; set; }
        public int NumberOfInputs { get; set; }
        public List<ralviVoChannel> InputChannels { get; set; }
        public bool CanSample { get; set; }
        public double MinRate { get; set; }
        public double MaxRate { get; set; }
        public DeviceModeE DeviceMode { get; private set; }
        public string SerialNumber { get; set; }
        public SerialEPUKeys SerialNumberEPU { get; set; }

        /// <summary>
        /// Decimal places shown for the readings; -1 means automatic.
        /// </summary>
        public int DecPlaces { get; set; }

        /// <summary>
        /// A device is enabled once its start-up replies have been read; a change raises
        /// IsEnabledChanged.
        /// </summary>
        public bool IsEnabled
        {
            get { return mIsEnabled; }
            set
            {
                if (mIsEnabled != value)
                {
                    mIsEnabled = value;
                    if (IsEnabledChanged != null)
                    {
                        IsEnabledChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Every device sets this in its own StartSampling and StopSampling, so a change raises
        /// SamplingStarted or SamplingStopped here, for the device and for each of its channels.
        /// </summary>
        public bool IsSampling
        {
            get { return mIsSampling; }
            set
            {
                if (mIsSampling != value)
                {
                    mIsSampling = value;
                    if (value && SamplingStarted != null)
                    {
                        SamplingStarted(this, EventArgs.Empty);
                    }
                    if (!value && SamplingStopped != null)
                    {
                        SamplingStopped(this, EventArgs.Empty);
                    }
                    if (InputChannels != null)
                    {
                        foreach (ralviVoChannel chan in InputChannels)
                        {
                            chan.OnSamplingChanged(value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the replies no device class parses itself: a bare "dp N" (the four-channel
        /// unit sends it to its voltmeter, conductivity and RTD channels) sets DecPlaces; anything
        /// else is only logged.
        /// </summary>
        public virtual void ProcessData(string data)
        {
            string lower = data.ToLower();
            if (lower.StartsWith("dp "))
            {
                int end = lower.IndexOf('\r');
                string dpStr = (end < 0 ? data.Substring(3) : data.Substring(3, end - 3)).Trim();
                int dp;
                // "auto" and anything that is not a number give automatic decimal places
                DecPlaces = int.TryParse(dpStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out dp) ? dp : -1;
                if (fDPControl != null)
                {
                    fDPControl.Invoke(new EventHandler(delegate
                    {
                        if (fDPControl.SelectedIndex != DecPlaces + 1 && DecPlaces + 1 < fDPControl.Items.Count)
                            fDPControl.SelectedIndex = DecPlaces + 1;
                    }));
                }
            }
            else
            {
                Console.WriteLine("{0}: '{1}' received for port {2}", Name, data.Replace("\r", "\\r").Replace("\n", "\\n"), Port.Name);
            }
        }

        public virtual void ProcessData(byte[] data)
        {
            Console.WriteLine("{0}: {1} bytes received for port {2}", Name, data.Length, Port.Name);
        }

        public virtual void ProcessError(SerialError error)
        {
            Console.WriteLine("{0}: serial error {1} for port {2}", Name, error, Port.Name);
            if (ErrorReceived != null)
            {
                ErrorReceived(this, new ErrorReceivedEventArgs());
            }
        }

        public virtual void SetGain(ralviVoChannel chan, double gain)
        {
            chan.Gain = gain;
        }

        public virtual void StartSampling(double rate, TimeSpan duration)
        {
            fRate = rate;
            fLines = 0;
            IsSampling = true;
        }

        public virtual void StopSampling()
        {
            IsSampling = false;
        }

        /// <summary>
        /// Asks for one reading; counter is the hardware's sample interval, by which the
        /// four-channel unit caches one reading of all its channels.
        /// </summary>
        public virtual void GetOneSample(long counter)
        {
            Port.SendString("r", counter);
        }

        /// <summary>
        /// Adds the device's own controls for chan to panel.
        /// </summary>
        public virtual void AddCommands(ralviVoChannel chan, FlowLayoutPanel panel)
        {
        }

        /// <summary>
        /// Sets the texts of the device's controls again after a change of language.
        /// </summary>
        public virtual void UpdateStrings()
        {
        }

        /// <summary>
        /// Called for every device when the hardware stops; the four-channel unit's devices shut
        /// their unit down here.
        /// </summary>
        public virtual void CleanUpStopSampling()
        {
        }

        public virtual bool Is452Device()
        {
            return false;
        }

        /// <summary>
        /// The model name a four-channel unit's channel answers as (e.g. "epu353"); other devices
        /// have none.
        /// </summary>
        public virtual string NameEq()
        {
            return null;
        }

        /// <summary>
        /// Stops waiting for a reply, so no timeout removes the device after the hardware has
        /// stopped.
        /// </summary>
        public void Stop()
        {
            Port.UnlockPort();
        }

        /// <summary>
        /// Takes the device out of the hardware's list and tells its listeners.
        /// </summary>
        public void Remove()
        {
            mHardware.Remove(this);
            if (DeviceRemoved != null)
            {
                DeviceRemoved(this, new DeviceRemovedEventArgs());
            }
        }

        protected void OnDataReceived(DataReceivedEventArgs e)
        {
            if (DataReceived != null)
            {
                DataReceived(this, e);
            }
        }

        /// <summary>
        /// The port name in brackets, appended to the device name.
        /// </summary>
        protected string PortString()
        {
            return " (" + Port.Name + ")";
        }

        /// <summary>
        /// Reads a number written with a period; on failure value is NaN and false is returned.
        /// </summary>
        protected bool ConvertString4Double(string text, out double value)
        {
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return true;
            }
            value = double.NaN;
            return false;
        }

        /// <summary>
        /// Adds the "Dec.Pl." selector; its entries start at "Auto", so the index is DecPlaces + 1,
        /// and a choice sends "set dp X".
        /// </summary>
        protected void AddDecPlace(ralviVoChannel chan, FlowLayoutPanel panel)
        {
            panel.SuspendLayout();
            Label label = new Label();
            label.AutoSize = true;
            label.Text = "Dec.Pl.";
            label.TextAlign = ContentAlignment.BottomRight;
            panel.Controls.Add(label);

            fDPControl = new ComboBox();
            fDPControl.DropDownStyle = ComboBoxStyle.DropDownList;
            if (Is452Device())
            {
                fDPControl.Items.AddRange(new Object[] { "Auto", "0", "1", "2", "3", "4", "5", "6" });
            }
            else
            {
                fDPControl.Items.AddRange(new Object[] { "Auto", "0", "1", "2", "3" });
            }
            fDPControl.MaxDropDownItems = fDPControl.Items.Count;
            fDPControl.SelectedIndex = Math.Min(DecPlaces + 1, fDPControl.Items.Count - 1);
            fDPControl.SelectionChangeCommitted += comboBoxDP_SelectionChangeCommitted;
            panel.Controls.Add(fDPControl);
            label.MinimumSize = new Size(label.MinimumSize.Width, fDPControl.PreferredSize.Height);
            panel.ResumeLayout(true);
            fDPControl.Width = panel.ClientSize.Width - label.Width - 15;
        }

        /// <summary>
        /// Asks the unit for its decimal places; the reply comes back through ProcessData.
        /// </summary>
        protected void SetUpDP()
        {
            Port.SendString("get dp");
        }

        private void comboBoxDP_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            Console.WriteLine("  comboBoxDP_SelectionChangeCommitted: {0}, '{1}'", cb.SelectedIndex, cb.SelectedItem);
            Port.SendString(String.Format("set dp {0}", cb.SelectedItem));
        }
    }
}
