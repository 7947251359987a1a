/*
 * Edits a sensor's calibration points by sending text commands on the device's port. Each button
 * builds a command with CommandPrefix, sends it, then sends the matching "show" so the device
 * reports its points again. The list is never filled from what was sent, only from GetCalibration,
 * once the device raises IsCalibrationChanged. The constructor subscribes to that event and
 * FormClosed unsubscribes, so a closed form stops refreshing. pHCalibrationForm changes only the
 * prefix and the channel read, which lets one form serve each channel of a four-channel amplifier.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ralviVo.Hardware;

namespace US2BApplication
{
    /// <summary>
    /// A sensor's calibration points. Start, Set and Remove send the device's own commands
    /// ("cal start N value [signal]", "cal set N value [signal]", "cal remove N"), then "cal show"
    /// reads the points back; the list follows the device's IsCalibrationChanged. A biosensor's
    /// calibrated units are set here too ("set units u").
    /// </summary>
    public class CalibrationForm : Form
    {
        protected ralviVoDevice mDevice;
        /// <summary>
        /// Zero-based channel. Only a QuadpHDevice reads it, through GetCalibration(mChannel) and,
        /// in pHCalibrationForm, the one-based prefix, so channel 1 gives "cal 2 ".
        /// </summary>
        protected int mChannel;
        private ListView mPoints;
        private Label mFit;
        private NumericUpDown mPointNumber;
        private TextBox mValue;
        private TextBox mSignal;
        private TextBox mUnits;

        /// <summary>
        /// A biosensor always uses channel 0, heads the value column "Value" and labels the
        /// optional signal in nA.
        /// </summary>
        public CalibrationForm(Biosensor device)
            : this(device, 0, "Value", "nA")
        {
        }

        /// <summary>
        /// valueName heads the third list column and labels the value box; signalUnit labels the
        /// optional signal box.
        /// </summary>
        protected CalibrationForm(ralviVoDevice device, int channel, string valueName, string signalUnit)
        {
            mDevice = device;
            mChannel = channel;
            Text = "Calibration";
            ClientSize = new Size(420, 260);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;

            mPoints = new ListView();
            mPoints.View = View.Details;
            mPoints.FullRowSelect = true;
            mPoints.Columns.Add("Point", 50);
            mPoints.Columns.Add("V", 90);
            // The second and third columns show the reply's v and u arrays, in that order.
            mPoints.Columns.Add(valueName, 90);
            mPoints.Columns.Add("Unit", 90);
            mPoints.Dock = DockStyle.Fill;

            mFit = new Label();
            mFit.Dock = DockStyle.Bottom;
            mFit.Height = 40;

            FlowLayoutPanel commands = new FlowLayoutPanel();
            commands.Dock = DockStyle.Bottom;
            commands.Height = 64;
            mPointNumber = new NumericUpDown();
            // The point number is sent as shown, from 1 to 10, not converted to a zero-based
            // index.
            mPointNumber.Minimum = 1;
            mPointNumber.Maximum = 10;
            mPointNumber.Width = 45;
            mValue = new TextBox();
            mValue.Width = 60;
            mSignal = new TextBox();
            mSignal.Width = 60;
            commands.Controls.Add(PodVuMainForm.NewLabel("Point"));
            commands.Controls.Add(mPointNumber);
            commands.Controls.Add(PodVuMainForm.NewLabel(valueName));
            commands.Controls.Add(mValue);
            commands.Controls.Add(PodVuMainForm.NewLabel(signalUnit + " (optional)"));
            commands.Controls.Add(mSignal);
            commands.Controls.Add(PodVuMainForm.NewButton("Start", delegate { SendPoint("start"); }));
            commands.Controls.Add(PodVuMainForm.NewButton("Set", delegate { SendPoint("set"); }));
            // Remove sends only "remove N", with no value, so the value and signal boxes are not
            // checked.
            commands.Controls.Add(PodVuMainForm.NewButton("Remove", delegate { SendCommand("remove " + mPointNumber.Value); }));
            if (device is Biosensor)
            {
                // mUnits exists only for a biosensor and is read only by this button's handler.
                mUnits = new TextBox();
                mUnits.Width = 60;
                commands.Controls.Add(PodVuMainForm.NewLabel("Units"));
                commands.Controls.Add(mUnits);
                commands.Controls.Add(PodVuMainForm.NewButton("Set units", delegate
                {
                    // The units command has no "cal" prefix; the following show makes the reply
                    // carry the new unit.
                    mDevice.Port.SendString("set units " + mUnits.Text.Trim());
                    mDevice.Port.SendString(CommandPrefix() + "show");
                }));
            }

            // The filling list is added first, so docking lays out the two bottom-docked controls
            // before it and the list takes only the space they leave.
            Controls.Add(mPoints);
            Controls.Add(mFit);
            Controls.Add(commands);

            SubscribeCalibrationChanged(true);
            FormClosed += delegate { SubscribeCalibrationChanged(false); };
            // Shows whatever the device already holds, or "No calibration read yet" before any
            // reply.
            ShowPoints();
        }

        /// <summary>
        /// The calibration commands of this channel, e.g. "cal " or, for one channel of a
        /// four-channel pH amplifier, "cal 2 ".
        /// </summary>
        protected virtual string CommandPrefix()
        {
            // The trailing space lets each command be appended directly.
            return "cal ";
        }

        /// <summary>
        /// Example: point 2, value "7" and an empty signal box send "cal start 2 7"; a signal of
        /// "-12.5" sends "cal start 2 7 -12.5".
        /// </summary>
        private void SendPoint(string command)
        {
            // signal starts at 0 because it is parsed only when its box is not blank.
            double value, signal = 0;
            bool hasSignal = mSignal.Text.Trim().Length > 0;
            // Both boxes are parsed with the invariant culture, so "7.5" is accepted and "7,5" is
            // rejected whatever the user's locale.
            if (!double.TryParse(mValue.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value)
                || (hasSignal && !double.TryParse(mSignal.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out signal)))
            {
                // Any field that fails to parse shows this message, and nothing is sent.
                MessageBox.Show(this, PodLanguageSupport.GetString("CalibrationForm_SetValue_Format_Error", "This field must be number"), Text);
                return;
            }
            // The invariant culture keeps a decimal point in the command, matching the parsing
            // above.
            SendCommand(String.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", command, mPointNumber.Value, value)
                + (hasSignal ? " " + signal.ToString(CultureInfo.InvariantCulture) : ""));
        }

        private void SendCommand(string command)
        {
            mDevice.Port.SendString(CommandPrefix() + command);
            mDevice.Port.SendString(CommandPrefix() + "show");
        }

        /// <summary>
        /// Each device type declares its own IsCalibrationChanged, so the handler must be attached
        /// through the concrete type; a device of any other type is never subscribed.
        /// </summary>
        private void SubscribeCalibrationChanged(bool subscribe)
        {
            EventHandler handler = device_IsCalibrationChanged;
            if (mDevice is pHDevice)
            {
                if (subscribe) (mDevice as pHDevice).IsCalibrationChanged += handler;
                else (mDevice as pHDevice).IsCalibrationChanged -= handler;
            }
            else if (mDevice is QuadpHDevice)
            {
                if (subscribe) (mDevice as QuadpHDevice).IsCalibrationChanged += handler;
                else (mDevice as QuadpHDevice).IsCalibrationChanged -= handler;
            }
            else if (mDevice is Biosensor)
            {
                if (subscribe) (mDevice as Biosensor).IsCalibrationChanged += handler;
                else (mDevice as Biosensor).IsCalibrationChanged -= handler;
            }
        }

        private void device_IsCalibrationChanged(object sender, EventArgs e)
        {
            // The event can arrive off the window's thread; BeginInvoke queues ShowPoints there
            // without blocking the sender.
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(ShowPoints));
            else
                ShowPoints();
        }

        /// <summary>
        /// Fills the list from the device's latest calibration reply.
        /// </summary>
        protected void ShowPoints()
        {
            // These defaults empty the list and set the "not read yet" text when no calibration
            // has been received.
            int count = 0;
            double[] v = null, u = null;
            string unit = null;
            object calibration = null;
            if (mDevice is Biosensor)
            {
                Calibration c = (mDevice as Biosensor).GetCalibration();
                if (c != null) { count = c.CalPointCount; v = c.V; u = c.U; unit = c.Unit; calibration = c; }
            }
            else
            {
                // Any device that is not a biosensor is read as a QuadpHDevice, for the current
                // channel, or else as a pHDevice.
                pHCalibration c = (mDevice is QuadpHDevice) ? (mDevice as QuadpHDevice).GetCalibration(mChannel) : (mDevice as pHDevice).GetCalibration();
                if (c != null) { count = c.CalPointCount; v = c.v; u = c.u; unit = c.Unit; calibration = c; }
            }
            mPoints.Items.Clear();
            // Bounded by both count and the length of v, so a count larger than the array shows
            // only the points stored.
            for (int i = 0; i < count && v != null && i < v.Length; i++)
            {
                mPoints.Items.Add(new ListViewItem(new string[] { (i + 1).ToString(), v[i].ToString(), u[i].ToString(), unit }));
            }
            mFit.Text = calibration == null ? "No calibration read yet" : calibration.ToString();
        }
    }

    /// <summary>
    /// The calibration points of a pH device, or of one channel of a four-channel pH amplifier.
    /// </summary>
    public class pHCalibrationForm : CalibrationForm
    {
        /// <summary>
        /// The value column reads pH and the signal is in mV.
        /// </summary>
        public pHCalibrationForm(ralviVoDevice device, int channel)
            : base(device, channel, "pH", "mV")
        {
        }

        /// <summary>
        /// Shows another channel of the same four-channel pH amplifier.
        /// </summary>
        public void SetChannel(int channel)
        {
            // Later commands also follow the new channel, since CommandPrefix reads mChannel.
            mChannel = channel;
            ShowPoints();
        }

        protected override string CommandPrefix()
        {
            // Example: channel 0 of a QuadpHDevice gives "cal 1 "; a single pH device gives "cal
            // ".
            return (mDevice is QuadpHDevice) ? "cal " + (mChannel + 1) + " " : "cal ";
        }
    }
}
