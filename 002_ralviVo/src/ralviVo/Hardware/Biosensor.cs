/*
 * Drives a single-channel, current-measuring isoPod over a text command port. The constructor
 * fixes the channel's name and current ranges from the device ID, and ProcessData parses each
 * reply the port hands back. While mFirstRun is set, a range reply starts a chain of requests for
 * offset, Vex, units and finally the calibration table, and the first calibration reply enables
 * the device. Readings arrive as single 'reading' replies, as ASCII sample lines or as 4-byte
 * floats; each is time-stamped from the shared fLines counter and fRate, negated when fInvert is
 * set, and passed to OnDataReceived. AddCommands builds the WinForms panel whose handlers send
 * polarization and offset commands, and an auto-zero run disables that panel behind a progress bar
 * until the offset reply restores it.
 */
using ralviVo.Hardware;
using System;
using System.ComponentModel;
using System.Timers;
using System.Windows.Forms;
using US2BApplication;
using System.Drawing;
using LanguageSupport;
using System.Globalization;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;

namespace ralviVo.Hardware
{
    public class Biosensor : ralviVoDevice
    {
        //#####################################################################
        // private variables

        // private to Biosensor
        string          fDeviceID;
        /// <summary>
        /// Stays null until the first calibration reply is parsed; once set, it drives the unit
        /// name and the channel limits.
        /// </summary>
        Calibration     fCalibration = null;
        /// <summary>
        /// When true, every reading and sample is negated before it is stored and raised; it is
        /// preset for epu354 and toggled by the Invert checkbox.
        /// </summary>
        bool            fInvert;
        Label           fVexLabel;
        NumericUpDown   fVexControl;
        ComboBox        fVexPopupControl;
        CheckBox        fZeroOnControl;
        CheckBox        fInvertControl;
        LinkLabel       fCalControl;
        /// <summary>
        /// True from the start of an auto-zero until the offset reply arrives; while it is set,
        /// GetOneSample sends nothing.
        /// </summary>
        bool            fZeroing = false;
        /// <summary>
        /// Exists only during an auto-zero run, and its Tag holds the timer that animates it so the
        /// offset reply can stop that timer.
        /// </summary>
        ProgressBar     fProgress;
        /// <summary>
        /// Static, so the last zero run of any Biosensor sets it for all instances.
        /// </summary>
        private static ThreadStart workerMethod;    // method called to make callback from worker function

        /// <summary>
        /// Set only when zeroing runs without a COM port; timer_Tick then polls zeroDone to learn
        /// when the worker thread has sent its command.
        /// </summary>
        private bool usingCallBack;
        private static ThreadStart mainMethod;    // the method called  
        /// <summary>
        /// Set on the worker thread by callbackFromWorker and cleared by timer_Tick after it asks
        /// for the offset.
        /// </summary>
        private bool zeroDone;

        //#####################################################################
        // Properties public to Biosensor

        public bool Invert
        {
            set { fInvert = value; }
            get { return fInvert; }
        }
        /// <summary>
        /// Offset most recently reported by the device; the Zero On checkbox shows checked whenever
        /// it is non-zero.
        /// </summary>
        [Browsable(true)]
        public double Offset { get; set; }

        /// <summary>
        /// Polarization in volts as reported by the device; the panel shows it in millivolts, so
        /// -0.6 appears as -600.
        /// </summary>
        [Browsable(true)]
        public double Vex { get; set; }

        //#####################################################################
        // Methods public to Biosensor
        public Biosensor()
        {
        }

        /// <summary>
        /// Sets up one current channel in nA whose available gains depend on the device ID and on
        /// Is452Device; the channel starts at the largest gain, with symmetric limits of plus and
        /// minus that gain.
        /// </summary>
        public Biosensor(ralviVoHardware hardware, ralviVoPort port, string deviceID) : base(hardware, port, DeviceModeE.NotSelected)
        {
            fDeviceID = deviceID;
            if (deviceID.Equals("epu354"))
                Name = "dO2 isoPod";
            else if (deviceID.Equals("epu355"))
                Name = "Nitric Oxide isoPod";
            else
                Name = "Biosensor isoPod";

            Name += PortString();

            NumberOfInputs = 1;
            InputChannels = new List<ralviVoChannel>();
            ralviVoChannel chan = new ralviVoChannel(this);
            chan.Number = 0;
            if (deviceID.Equals("epu354"))
                chan.Name = "dO2";
            else if (deviceID.Equals("epu355"))
                chan.Name = "NO";
            else
                chan.Name = "Biosensor";
            chan.UnitName = "nA";
            chan.IsEnabled = true;
            chan.NumberOfGains = 4;
            chan.AvailableGains = new double[4];
            // Gains are ordered from largest to smallest, so index 0 is the widest range; for
            // example, an epu354 that is not a 452 device starts at 20000 nA with limits from
            // -20000 to 20000.
            if (!chan.Device.Is452Device())
            {
                if (deviceID.Equals("epu355"))    // filter 200nA for '355
                {
                    chan.AvailableGains[0] = 2000.0;
                    chan.AvailableGains[1] = 200.0;
                    chan.AvailableGains[2] = 20.0;
                    chan.AvailableGains[3] = 2.0;
                }
                else
                {
                    chan.AvailableGains[0] = 20000.0;
                    chan.AvailableGains[1] = 2000.0;
                    chan.AvailableGains[2] = 200.0;
                    chan.AvailableGains[3] = 20.0;
                }
            }
            else
            {
                // HACK this depends on the 452 model
                chan.NumberOfGains = 6;
                chan.AvailableGains = new double[6];
                chan.AvailableGains[0] = 2000000.0;
                chan.AvailableGains[1] = 200000.0;
                chan.AvailableGains[2] = 20000.0;
                chan.AvailableGains[3] = 2000.0;
                chan.AvailableGains[4] = 200.0;
                chan.AvailableGains[5] = 20.0;
            }
            chan.GainUnit = "nA";
            // The initial limits are plus and minus the gain until a calibration with points
            // replaces them with scaled values.
            chan.Gain = chan.AvailableGains[0];
            chan.UpperLimit = chan.Gain;
            chan.LowerLimit = -chan.Gain;
            InputChannels.Add(chan);

            IsEnabled = false;    // wait for Detect to return the Calibration structure, to set it to enable
            CanSample = true;
            MinRate = 1.0;
            MaxRate = 100.0;
            IsSampling = false;
            Offset = 0.0;
            Vex = 0.0;

            if (deviceID.Equals("epu354"))    // dO2 negative readings on its '354 sensor
                fInvert = true;
        }

        /// <summary>
        /// Raised at the end of each calibration reply that parses without an exception, on the
        /// thread that called ProcessData.
        /// </summary>
        public event EventHandler IsCalibrationChanged;

        /// <summary>
        /// Returns null until the device has answered the calibration request.
        /// </summary>
        public Calibration GetCalibration()
        {
            return fCalibration;
        }

        /// <summary>
        /// Picks the first branch whose marker occurs in the lower-cased reply, so the order of the
        /// tests matters. The generic numeric branch comes last so that replies carrying a known
        /// marker are never read as samples. Positions are found in rData but cut from data, so
        /// values keep their original case.
        /// </summary>
        public override void ProcessData(string data)
        {
            string rData = data.ToLower();

            // Checked case-sensitively on the raw reply and before any parsing, so a reply
            // containing ERROR is only logged.
            if (data.Contains("ERROR"))
            {
                Console.WriteLine("Biosensor: '{0}' received for port {1}", data.Replace("\r", "\\r").Replace("\n", "\\n"), Port.Name);
                return;
            }
            if (rData.Contains(fDeviceID + " range"))    // "epu354 range 20000" or "epu355 range 2000"
            {
                // With a six-character ID such as epu354, +12 lands on the space just before the
                // value. The value runs to the next space, so in "epu354 range 20000 " the string
                // " 20000" is parsed as 20000.
                int index = rData.IndexOf(fDeviceID + " range") + 12;
                double gain = Convert.ToDouble(data.Substring(index, rData.IndexOf(' ', index + 1) - index), NumberFormatInfo.InvariantInfo);
                ralviVoChannel chan = InputChannels[0];
                chan.Gain = gain;
                // With a calibration, limits become the gain mapped through the linear fit,
                // ordered so that upper stays above lower. For example, gain 2000, slope -0.5 and
                // offset 10 give an upper limit of 1010 and a lower limit of -990.
                if (fCalibration != null && fCalibration.CalPointCount > 0)
                {
                    if (fCalibration.Slope < 0.0)
                    {
                        chan.UpperLimit = -chan.Gain * fCalibration.Slope + fCalibration.Offset;
                        chan.LowerLimit =  chan.Gain * fCalibration.Slope + fCalibration.Offset;
                    }
                    else
                    {
                        chan.UpperLimit =  chan.Gain * fCalibration.Slope + fCalibration.Offset;
                        chan.LowerLimit = -chan.Gain * fCalibration.Slope + fCalibration.Offset;
                    }
                }
                else
                {
                    chan.UpperLimit = chan.Gain;
                    chan.LowerLimit = -chan.Gain;
                }
                // HACK this depends on the 452 model name
                if (fDeviceID.Equals("epu355") && !chan.Device.Is452Device())    // filter 20nA for '355
                    gain *= 10.0;

                // Continues the start-up chain: range, then offset, Vex, units and calibration.
                if (mFirstRun)
                    Port.SendString("get offset");
            }
            else if (rData.Contains(fDeviceID + " offset"))    // "epu354 offset -0.0000099858" or "epu355 offset 0.0000099858"
            {
                // With a six-character ID, +13 points at the space before the value, which again
                // must be followed by a space.
                int index = rData.IndexOf(fDeviceID + " offset") + 13;
                string str = data.Substring(index, rData.IndexOf(' ', index + 1) - index);
                Offset = Convert.ToDouble(str, NumberFormatInfo.InvariantInfo);

                // The offset reply is what ends an auto-zero; the read timeout raised to 20 s for
                // zeroing goes back to 3 s here.
                if (fZeroing)
                {
                    Console.WriteLine("Biosensor: stop zeroing {0}", DateTime.Now);
                    fZeroing = false;
                    if (Port.ComPort != null)
                        Port.ComPort.ReadTimeout = 3000;
                }

                if (fProgress != null)
                {
                    // Invoke marshals the clean-up onto the control's UI thread. It stops the
                    // progress timer found through Tag, removes the bar, re-enables every control
                    // in the panel that zero_Click disabled, shows the calibrate link again and
                    // clears IsSampling.
                    fProgress.Invoke(new EventHandler(delegate (object a, EventArgs b)
                    {
                        System.Windows.Forms.Timer timer = fProgress.Tag as System.Windows.Forms.Timer;
                        if (timer != null)
                            timer.Stop();
                        fProgress.Value = fProgress.Maximum;

                        Control parent = fProgress.Parent;
                        parent.Controls.Remove(fProgress);
                        fProgress = null;
                        foreach (Control control in parent.Controls)
                            control.Enabled = true;
                        fCalControl.Visible = true;

                        IsSampling = false;
                    }));
                }

                // set the zero checkbox
                if (fZeroOnControl != null)
                {
                    // Keeps the checkbox in step with the device, checked whenever the reported
                    // offset is non-zero.
                    fZeroOnControl.Invoke(new EventHandler(delegate (object a, EventArgs b)
                    {
                        fZeroOnControl.Checked = (Offset != 0.0);
                    }));
                }

                if (mFirstRun)
                    Port.SendString("get vex");
            }
            else if (rData.Contains(fDeviceID + " vex"))    // e.g. "epu354 VEX -1.1231"
            {
                // +10 covers a six-character ID plus " vex" and lands on the space before the
                // value.
                int index = rData.IndexOf(fDeviceID + " vex") + 10;
                string str = data.Substring(index, rData.IndexOf(' ', index + 1) - index);
                Vex = Convert.ToDouble(str, NumberFormatInfo.InvariantInfo);

                if (mFirstRun)
                    Port.SendString("get units");
            }
            else if (rData.Contains(fDeviceID + " units"))    // e.g. "epu354  units <None>"
            {
                // +12 lands on the space before the unit text, which runs to the carriage return
                // and is trimmed, because unit names can contain spaces.
                int index = rData.IndexOf(fDeviceID + " units") + 12;
                string str = data.Substring(index, rData.IndexOf('\r', index + 1) - index).Trim();

                // A reply of <None> leaves any unit already taken from the calibration table
                // unchanged.
                if (fCalibration != null && !str.Equals("<None>"))    // HACK: fix this for calibration not already calibrated
                    fCalibration.Unit = str;

                // The units reply is the last step of the start-up chain; clearing mFirstRun here
                // stops later replies from re-issuing the requests.
                if (mFirstRun)
                {
                    mFirstRun = false;
                    Port.SendString("cal show");
                }
            }
            else if (rData.Contains("calibration points"))
            {
                // Only the first calibration reply may enable the device and take the unit from
                // the point lines.
                bool isFirstCalibration = (fCalibration == null) ? true : false;

                if (fCalibration == null)
                    fCalibration = new Calibration();
                try
                {
                    string[] lines = data.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    for (int n = 1; n < lines.Length; n++)
                    {
                        string[] parts = lines[n].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (n == 1)    // "Calibration Points 0"
                        {
                            fCalibration.CalPointCount = Convert.ToInt32(parts[1]);
                            if (fCalibration.CalPointCount > 0)
                            {
                                fCalibration.V = new double[fCalibration.CalPointCount];
                                fCalibration.U = new double[fCalibration.CalPointCount];
                            }
                        }
                        else if (n > 1 && n <= 1 + fCalibration.CalPointCount)    // "Pt 0 Next 0.00000 V -> 0.00000 Nitric Oxide (nM)"
                        {
                            // Token 3 is read as the sensor value and token 6 as the calibrated
                            // value, and V and U are filled by point index n - 2.
                            fCalibration.V[n - 2] = Convert.ToDouble(parts[3], NumberFormatInfo.InvariantInfo);
                            fCalibration.U[n - 2] = Convert.ToDouble(parts[6], NumberFormatInfo.InvariantInfo);
                            if (isFirstCalibration && parts.Length > 7)    // for some reason the unit in the calibration is the only thing that can change for the sensor...
                                fCalibration.Unit = parts[7];              // ...and we aren't picking it up on first detect for 658 isoPods, e.g. dO2 ???
                        }
                        else if (n == fCalibration.CalPointCount + 2)    // "Fit Type          Linear        Y = A*X + B             A = 0.00000       B = 0.00000"
                        {
                            // Tokens 3 and 7 of the fit line are read as slope and offset; on any
                            // parse failure the catch below logs the reply and keeps what was
                            // already stored.
                            fCalibration.Slope = Convert.ToDouble(parts[3], NumberFormatInfo.InvariantInfo);
                            fCalibration.Offset = Convert.ToDouble(parts[7], NumberFormatInfo.InvariantInfo);
                        }
                    }
                    // Limits are rescaled only when points exist and a unit is known; otherwise
                    // the channel keeps its nA unit and plus-or-minus-gain limits.
                    if (fCalibration.CalPointCount > 0 && fCalibration.Unit != null)
                    {
                        InputChannels[0].UnitName = fCalibration.Unit;
                        if (fCalibration.Slope < 0.0)
                        {
                            InputChannels[0].UpperLimit = -InputChannels[0].Gain * fCalibration.Slope + fCalibration.Offset;
                            InputChannels[0].LowerLimit =  InputChannels[0].Gain * fCalibration.Slope + fCalibration.Offset;
                        }
                        else
                        {
                            InputChannels[0].UpperLimit =  InputChannels[0].Gain * fCalibration.Slope + fCalibration.Offset;
                            InputChannels[0].LowerLimit = -InputChannels[0].Gain * fCalibration.Slope + fCalibration.Offset;
                        }
                    }
                    Console.WriteLine(" Biosensor: {0}", fCalibration.ToString());
                    // The device stays disabled from construction until this first successful
                    // parse.
                    if (isFirstCalibration)
                        IsEnabled = true;
                    if (IsCalibrationChanged != null)
                        IsCalibrationChanged(this, EventArgs.Empty);
                    if (fCalControl != null)
                    {
                        fCalControl.Invoke(new EventHandler(delegate (object a, EventArgs b)
                        {
                            // LinkVisited is used as a marker that the sensor has calibration
                            // points.
                            fCalControl.LinkVisited = (fCalibration.CalPointCount > 0);
                        }));
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Biosensor: '{0}' received for port {1}", data.Replace("\r\n", "\\r\\n"), Port.Name);
                    Console.WriteLine("  Exception {0}", ex);
                }
            }
            else if (rData.Contains(fDeviceID + " reading")) // for commands executed - dumps the data to the console and converts the string to a double
            {
                try
                {
                    // "reading" is 7 characters, so +8 lands on the first character after the
                    // space that follows it, and the value runs to the next space.
                    int readingIndex = rData.IndexOf("reading") + 8;
                    string valueStr = data.Substring(readingIndex, rData.IndexOf(' ', readingIndex + 1) - readingIndex);

                    DataReceivedEventArgs args = new DataReceivedEventArgs();
                    if (IsSampling)
                    {
                        // While sampling, the timestamp is the reading count divided by the rate;
                        // for example, the fourth reading at 1 Hz (fLines 3) is stamped 3000 ms.
                        args.Time = TimeSpan.FromMilliseconds(Math.Round(fLines * 1000.0 / fRate));
                        fLines++;
                    }
                    else
                    {
                        // MinValue marks a reading taken outside a sampling run, which has no
                        // position in time.
                        args.Time = TimeSpan.MinValue;
                    }
                    args.Chan = 0;
                    double value;
                    ConvertString4Double(valueStr, out value);
                    args.Value = value;
                    if (fInvert)
                        args.Value = -args.Value;

                    InputChannels[0].Sample = args.Value;
                    // At rates that make the device stream samples, a stray single reading updates
                    // Sample but is not raised, so it cannot add an extra point to the stream.
                    if (IsSampling && fRate >= 1.01)
                    {
                        Console.WriteLine("Biosensor.ProcessData: skip reading '{0}'", data.Replace("\r", "\\r").Replace("\n", "\\n"));
                    }
                    else
                    {
                        base.OnDataReceived(args);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Biosensor: '{0}' received for port {1}", data.Replace("\r\n", "\\r\\n"), Port.Name);
                    Console.WriteLine("  Exception {0}", ex);
                }
            }
            else if (rData.Contains("sampling"))    // "Continuous Sampling Mode ON" or "Binary Continuous Sampling on"
            {
                // Switches the port to fixed 4-byte reads so that binary samples reach the byte
                // overload of ProcessData.
                if (rData.Contains("binary mode"))    // HACK: Binary Continuous Sampling on...
                    Port.UseReadBytes = 4;
                // Each new sampling run restarts the timestamps at zero.
                fLines = 0;
            }
            else if (IsSampling || data[0] == ' ' || data[0] == '-' || (data[0] >= '0' && data[0] <= '9'))    // sampled readings
            {
                // A chunk may hold several sample lines; each is parsed in turn, with leading
                // spaces skipped and the value ending at the next space.
                try
                {
                    DataReceivedEventArgs args = new DataReceivedEventArgs();
                    args.Chan = 0;
                    int next = 0;
                    while (data[next] == ' ' || data[next] == '-' || (data[next] >= '0' && data[next] <= '9'))
                    {
                        // Timestamps advance by one sample period per value; for example, at 10 Hz
                        // the 26th value (fLines 25) is stamped 2.5 s.
                        args.Time = TimeSpan.FromSeconds(fLines / fRate);
                        fLines++;
                        while (data[next] == ' ')
                            next++;
                        int cr = data.IndexOf(' ', next + 1);
                        string valueStr = data.Substring(next, cr - next);
                        double value;
                        ConvertString4Double(valueStr, out value);
                        args.Value = value;
                        if (fInvert)
                            args.Value = -args.Value;

                        InputChannels[0].Sample = args.Value;
                        base.OnDataReceived(args);
                        // Moves to the carriage return after the value and past CR and LF; the
                        // loop ends when no further line starts with a space, a minus sign or a
                        // digit.
                        next = data.IndexOf('\r', cr + 1);
                        if (next < 0 || next >= data.Length) break;
                        if (data[next] == '\r')
                            next++;
                        if (next >= data.Length) break;
                        if (data[next] == '\n')
                            next++;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Biosensor: '{0}' received for port {1}", data.Replace("\r", "\\r").Replace("\n", "\\n"), Port.Name);
                    Console.WriteLine("  Exception {0}", ex);
                    // Breaks into an attached debugger after logging, so malformed sample data
                    // stops a debugging session.
                    if (Debugger.IsAttached)
                        Debugger.Break();
                }
            }
            else
            {
                base.ProcessData(data);
            }
        }

        /// <summary>
        /// Each 4-byte group becomes one float sample; leftover bytes fewer than four are ignored.
        /// </summary>
        public override void ProcessData(byte[] data)
        {
            DataReceivedEventArgs args = new DataReceivedEventArgs();
            args.Chan = 0;
            // seems that the new pod sends data in reverse order now
            for (int n = data.Length; n >= 4; n -= 4)
            {
                args.Time = TimeSpan.FromSeconds(fLines / fRate);
                fLines++;
                // Since n counts down from the length, o counts up from 0. For a 12-byte buffer, o
                // is 0, 4 and 8, so samples are taken in buffer order. BitConverter uses the
                // machine's byte order.
                int o = data.Length - n;
                args.Value = BitConverter.ToSingle(data, o);
                if (fInvert)
                    args.Value = -args.Value;

                // sometimes we get garbage data, not sure why :(
                if (args.Value < InputChannels[0].LowerLimit || args.Value > InputChannels[0].UpperLimit)
                {
                    // Out-of-range values are only logged with their raw bytes; the sample is
                    // still raised below.
                    Console.WriteLine("Biosensor: {5}: 0x{0:x2}{1:x2}{2:x2}{3:x2} = {4}", data[o], data[o + 1], data[o + 2], data[o + 3], args.Value, args.Time);
                }

                base.OnDataReceived(args);
            }
        }

        public override void GetOneSample(long sampleCounter)
        {
            // During auto-zero the device is busy, so no sample request is sent.
            if (!fZeroing)
                base.GetOneSample(sampleCounter);
        }

        //#########################################################################

        public override void SetGain(ralviVoChannel chan, double gain)
        {
            // Sends the requested range only; the channel's Gain and limits change when the
            // device's range reply reaches ProcessData.
            Port.SendString(String.Format("set range {0}", gain));
        }

        /// <summary>
        /// At rates of 1.01 Hz and above the device streams samples itself, in binary above 50 Hz
        /// and in ASCII otherwise. A finite run asks for duration times rate plus one samples; for
        /// example, 10 s at 20 Hz sends "sample ascii 20 201". Below that rate only IsSampling is
        /// set.
        /// </summary>
        public override void StartSampling(double rate, TimeSpan duration)
        {
            Console.WriteLine("  Biosensor.StartSampling({0}, {1})", Math.Round(1.0 / rate, 3), (int)(duration.TotalSeconds * rate) + 1);
            fRate = rate;
            fLines = 0;
            if (rate >= 1.01)
            {
                Port.UseReadLine = true;
                if (duration > TimeSpan.Zero)    // finite sampling
                    Port.SendString(String.Format("sample {0} {1} {2}", (rate > 50) ? "binary" : "ascii", (int)rate, (int)(duration.TotalSeconds * rate) + 1));
                else
                    Port.SendString(String.Format("sample {0} {1}", (rate > 50) ? "binary" : "ascii", (int)rate));
            }
            IsSampling = true;
        }

        /// <summary>
        /// Undoes the port read settings used for streaming, sending an empty command; the same
        /// 1.01 Hz threshold as StartSampling decides whether this is needed.
        /// </summary>
        public override void StopSampling()
        {
            IsSampling = false;
            if (fRate >= 1.01)
            {
                Port.UseReadLine = false;
                Port.SendString("");
                Port.UseReadBytes = 0;
            }
        }

        /// <summary>
        /// Requires the panel to already hold at least two controls, because the polarization
        /// control copies the width of the control at index 1.
        /// </summary>
        public override void AddCommands(ralviVoChannel chan, FlowLayoutPanel panel)
        {
            panel.SuspendLayout();

            fVexLabel = new Label();
            if (fVexLabel != null)
            {
                fVexLabel.AutoSize = true;
                fVexLabel.Text = "Polarization (mV)";
                panel.Controls.Add(fVexLabel);
            }

            if (fDeviceID.Equals("epu354") || fDeviceID.Equals("epu355"))
            {
                fVexPopupControl = new ComboBox();
                if (fVexPopupControl != null)
                {
                    // epu354 offers only negative polarizations and epu355 only positive ones,
                    // listed in mV; the current Vex is converted from volts to select the matching
                    // entry.
                    if (fDeviceID.Equals("epu354"))
                        fVexPopupControl.Items.AddRange(new object[] { "0", "-500", "-550", "-600", "-650", "-700", "-750", "-800", "-850", "-900", "-950", "-1000" });
                    else
                        fVexPopupControl.Items.AddRange(new object[] { "0", "500", "550", "600", "650", "700", "750", "800", "850", "900", "950", "1000" });

                    fVexPopupControl.MaxDropDownItems = fVexPopupControl.Items.Count;
                    fVexPopupControl.SelectedItem = (Vex * 1000.0).ToString(CultureInfo.InvariantCulture);
                    if (String.IsNullOrEmpty(fVexPopupControl.Text))
                        fVexPopupControl.Text = (Vex * 1000.0).ToString(CultureInfo.InvariantCulture);
                    fVexPopupControl.Width = panel.Controls[1].Width;
                    fVexPopupControl.DropDownStyle = ComboBoxStyle.DropDownList;
                    // The handler is attached after the initial selection is made, so building the
                    // panel sends no Vex command.
                    fVexPopupControl.SelectionChangeCommitted += new EventHandler(comboBoxVex_SelectionChangeCommitted);
                    panel.Controls.Add(fVexPopupControl);
                }
            }
            else
            {
                fVexControl = new NumericUpDown();
                if (fVexControl != null)
                {
                    fVexControl.BeginInit();
                    // After 2 seconds of holding a spin button, the value steps by 10 mV at a
                    // time.
                    fVexControl.Accelerations.Add(new NumericUpDownAcceleration(2, 10));
                    if (fDeviceID.Equals("epu354"))
                    {
                        fVexControl.Maximum = 0;
                        fVexControl.Minimum = -1000;
                    }
                    else if (fDeviceID.Equals("epu355"))
                    {
                        fVexControl.Maximum = 1000;
                        fVexControl.Minimum = 0;
                    }
                    else
                    {
                        fVexControl.Maximum = 2000;
                        fVexControl.Minimum = -2000;
                    }
                    // The value is set before ValueChanged is attached, so loading the current Vex
                    // does not send it back to the device.
                    fVexControl.Value = (decimal)(Vex * 1000.0);
                    fVexControl.ValueChanged += new EventHandler(vex_ValueChanged);
                    fVexControl.Width = panel.Controls[1].Width;
                    panel.Controls.Add(fVexControl);
                    fVexControl.EndInit();
                }
            }

            fZeroOnControl = new CheckBox();
            if (fZeroOnControl != null)
            {
                fZeroOnControl.AutoSize = true;
                // Checked is set before CheckedChanged is attached, so showing an existing offset
                // does not start a zero run.
                fZeroOnControl.Checked = (Offset != 0.0);
                fZeroOnControl.Text = PodLanguageSupport.GetString("Sensor_ZeroOn", "Zero On");
                fZeroOnControl.CheckedChanged += new EventHandler(zeroOn_CheckedChanged);
                panel.Controls.Add(fZeroOnControl);
                // Invert stays on the same row as Zero On, and the flow break after Invert puts
                // the calibrate link on the next row.
                panel.SetFlowBreak(fZeroOnControl, false);
            }

            fInvertControl = new CheckBox();
            if (fInvertControl != null)
            {
                fInvertControl.AutoSize = true;
                fInvertControl.Checked = fInvert;
                fInvertControl.Text = PodLanguageSupport.GetString("Sensor_Invert", "Invert");
                fInvertControl.CheckedChanged += new EventHandler(invert_CheckedChanged);
                panel.Controls.Add(fInvertControl);
                panel.SetFlowBreak(fInvertControl, true);
            }

            fCalControl = new LinkLabel();
            if (fCalControl != null)
            {
                fCalControl.AutoSize = true;
                // Marked visited when a calibration with points already exists, matching the
                // marker set when a calibration reply arrives.
                fCalControl.LinkVisited = (fCalibration != null && fCalibration.CalPointCount > 0);
                fCalControl.Text = PodLanguageSupport.GetString("Sensor_Calibrate", "Calibrate");
                fCalControl.LinkClicked += new LinkLabelLinkClickedEventHandler(calibrate_LinkClicked);
                panel.Controls.Add(fCalControl);
            }

            panel.ResumeLayout(true);
        }

        /// <summary>
        /// Re-reads the localized texts for the controls that AddCommands created; controls not yet
        /// built are skipped.
        /// </summary>
        public override void UpdateStrings()
        {
            if (fCalControl != null)
                fCalControl.Text = PodLanguageSupport.GetString("Sensor_Calibrate", "Calibrate");
            if (fZeroOnControl != null)
                fZeroOnControl.Text = PodLanguageSupport.GetString("Sensor_ZeroOn", "Zero On");
            if (fInvertControl != null)
                fInvertControl.Text = PodLanguageSupport.GetString("Sensor_Invert", "Invert");
        }

        //#####################################################################
        // Methods private to Biosensor

        private void vex_ValueChanged(Object sender, EventArgs e)
        {
            // Converts the control's millivolts to volts for the device, with invariant formatting
            // so the decimal point does not depend on the user's culture.
            Port.SendString(String.Format(CultureInfo.InvariantCulture, "set Vex {0}", (double)fVexControl.Value / 1000.0));
        }

        private void comboBoxVex_SelectionChangeCommitted(Object sender, EventArgs e)
        {
            ComboBox ctrl = sender as ComboBox;
            Console.WriteLine("  comboBoxVex_SelectionChangeCommitted: {0}, '{1}'", ctrl.SelectedIndex, ctrl.SelectedItem);
            // The list items are millivolt strings, so "-600" is sent as "set Vex -0.6".
            Port.SendString(String.Format(CultureInfo.InvariantCulture, "set Vex {0}", Convert.ToDouble(ctrl.SelectedItem, CultureInfo.InvariantCulture) / 1000.0));
        }

        private void zeroOn_CheckedChanged(Object sender, EventArgs e)
        {
            // Checking starts an auto-zero run; unchecking turns the device offset off, which
            // takes effect without a progress display.
            if ((sender as CheckBox).Checked)
            {
                zero_Click(sender, e);
            }
            else
            {
                Port.SendString("set offset off");
            }
        }

        /// <summary>
        /// The read timeout is raised to 20 s because auto-zero is slow, and the port timer is
        /// pushed to 21 s so it does not fire first. The sibling controls are disabled and the
        /// progress bar shown until the offset reply in ProcessData undoes both.
        /// </summary>
        private void zero_Click(Object sender, EventArgs e)
        {
            Console.WriteLine(" Biosensor: start zeroing {0}", DateTime.Now);
            fZeroing = true;
            if (Port.ComPort != null)
            {
                Port.ComPort.ReadTimeout = 20000;    // zero is slow
                Port.SendString("set offset auto");
            }
            if (Port.ComPort != null)
                Port.Timer.Change(21000, Timeout.Infinite);
            fProgress = new ProgressBar();
            fProgress.Maximum = 20;
            fProgress.Minimum = 0;
            fProgress.Step = 1;
            fProgress.Style = ProgressBarStyle.Continuous;
            fProgress.Value = 0;

            // Works with the panel that holds the sender, which must be a FlowLayoutPanel for the
            // scroll call.
            Control parent = (sender as Control).Parent;
            foreach (Control control in parent.Controls)
                control.Enabled = false;
            fCalControl.Visible = false;
            parent.Controls.Add(fProgress);
            (parent as FlowLayoutPanel).ScrollControlIntoView(fProgress);
            // IsSampling stays true during zeroing; the offset reply clears it again.
            IsSampling = true;

            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 10;    // mSec
            // The timer and the bar refer to each other through Tag, so the offset reply can find
            // and stop the timer from the bar alone.
            timer.Tag = fProgress;
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();
            fProgress.Tag = timer;

            // for testing on Linux :(
            if (Port.ComPort == null)
            {
                // Without a COM port, a worker thread sends the zero command and signals
                // completion through zeroDone. timer_Tick then requests the offset, whose reply
                // finishes the run.
                usingCallBack = true;
                workerMethod = new ThreadStart(doWork);
                mainMethod = new ThreadStart(callbackFromWorker);
                // set up thread and start calling function in a parallel thread
                var t = new Thread(workerMethod) { Name = "WorkerThread" };
                t.Start();
            }
        }

        /// <summary>
        /// Runs on the worker thread, not the UI thread; it only raises the flag that timer_Tick
        /// polls.
        /// </summary>
        private void callbackFromWorker()
        {
            Console.WriteLine("callbackFromWorker -> Running on: {0}", System.Threading.Thread.CurrentThread.Name);
            zeroDone = true;
        }

        private void doWork()
        {
            Port.SendString("set offset auto");    // zero is slow
            mainMethod();
        }

        /// <summary>
        /// Runs on the UI thread every 10 ms. When the bar is full, its maximum grows by 10 instead
        /// of stopping, so the bar keeps moving until the offset reply arrives.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (fProgress.Value >= fProgress.Maximum)
                fProgress.Maximum += 10;
            else
                fProgress.Value++;

            // check the response
            if (usingCallBack && zeroDone)
            {
                Port.SendString("get offset");
                usingCallBack = false;
                zeroDone = false;
            }
        }



        /// <summary>
        /// Affects only readings parsed after the change; samples already raised keep their sign.
        /// </summary>
        private void invert_CheckedChanged(Object sender, EventArgs e)
        {
            CheckBox ctrl = sender as CheckBox;
            fInvert = ctrl.Checked;
        }

        /// <summary>
        /// Each device gets at most one calibration form, found through its Tag. A new form opens
        /// just below the link and is shifted left to stay on screen; for example, with a
        /// working-area right edge of 1920, a form 400 wide and a point at 1700, the form's left
        /// edge becomes 1520.
        /// </summary>
        private void calibrate_LinkClicked(Object sender, LinkLabelLinkClickedEventArgs e)
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form is CalibrationForm && form.Tag == this)
                {
                    form.Activate();
                    return;
                }
            }

            CalibrationForm ctrl = new CalibrationForm(this);
            Control cont = sender as Control;
            if (cont != null)
            {
                Point pt = new Point(cont.Left, cont.Bottom);
                pt = cont.Parent.PointToScreen(pt);
                if (pt.X + ctrl.Width > SystemInformation.WorkingArea.Right)
                    pt.X = SystemInformation.WorkingArea.Right - ctrl.Width;
                ctrl.Location = pt;
            }
            ctrl.StartPosition = FormStartPosition.Manual;
            ctrl.Tag = this;
            ctrl.Text = Name + ": Units";
            ctrl.Show((sender as Control).FindForm());
        }
    }

    /// <summary>
    /// Adds nothing to ralviVoChannel; its only constructor passes the device to the base class.
    /// </summary>
    public class ConductivityChannel : ralviVoChannel
    {
        public ConductivityChannel(ralviVoDevice device) : base(device)
        {
        }
    }
}
