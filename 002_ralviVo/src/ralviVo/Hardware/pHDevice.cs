/*
 * Drives a single-channel pH/ISE sensor on a serial port and turns its text and binary replies
 * into channel settings, a calibration record and sample events. ProcessData(string) routes each
 * reply by keyword. A gain reply sets the channel's gain, unit and limits, and on the first pass
 * asks for the calibration with "cal show". The calibration listing then fills a pHCalibration and
 * enables the device. StartSampling resets fLines and stores fRate, which both sample parsers use
 * for timestamps. AddCommands reads fCalibration, so the listing must be parsed before it runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;
using ralviVo.Hardware;

namespace ralviVo.Hardware
{
    public class pHDevice : ralviVoDevice
    {
        /// <summary>
        /// Set from the device's gain reply in ProcessData; Raw_mV reads it to pick ±200 or ±2000
        /// mV limits.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(pHGainType.Normal_2V)]
        public pHGainType pHGain { get; set; }
        bool fRaw_mV;
        /// <summary>
        /// Acts only when the value changes, and only rewrites the channel's unit and limits;
        /// nothing is sent to the device. Switching back to pH always restores "pH" and 0..14, even
        /// when a calibration unit is known.
        /// </summary>
        public bool Raw_mV
        {
            get { return fRaw_mV; }
            set
            {
                if (fRaw_mV != value)
                {
                    fRaw_mV = value;
                    ralviVoChannel chan = InputChannels[0];
                    if (value)
                    {
                        chan.UnitName = "mV";
                        if (pHGain == pHGainType.High_200mV)
                        {
                            chan.UpperLimit = 200;
                            chan.LowerLimit = -200;
                        }
                        else
                        {
                            chan.UpperLimit = 2000;
                            chan.LowerLimit = -2000;
                        }
                    }
                    else
                    {
                        chan.UnitName = "pH";
                        chan.UpperLimit = 14;
                        chan.LowerLimit = 0;
                    }
                }
            }
        }
        /// <summary>
        /// Multiplier applied to pH-mode values in both sample parsers.
        /// </summary>
        double fMult = 1;
        /// <summary>
        /// Stays null until the first "calibration points" reply; while null, each gain reply
        /// requests the calibration again.
        /// </summary>
        pHCalibration fCalibration = null;
        public pHDevice()
            : base()
        {
        }

        /// <summary>
        /// Builds the one input channel with gains 2000 and 200 mV. The device starts disabled and
        /// is enabled only by the first parsed calibration listing.
        /// </summary>
        public pHDevice(ralviVoHardware hardware, ralviVoPort port)
            : base(hardware, port, DeviceModeE.NotSelected)
        {
            Name = "pH&ISE isoPod";
            Name += PortString();

            NumberOfInputs = 1;
            InputChannels = new List<ralviVoChannel>();

            ralviVoChannel chan = new ralviVoChannel(this);
            chan.Number = 0;
            chan.Name = "pH";
            chan.UnitName = "pH";
            chan.IsEnabled = true;
            chan.NumberOfGains = 2;
            chan.AvailableGains = new double[2];
            // These two values match SetGain: 200 sends "set gain 10", any other value sends "set
            // gain 1".
            chan.AvailableGains[0] = 2000;
            chan.AvailableGains[1] = 200;
            chan.GainUnit = "mV";
            chan.Gain = 2000;
            chan.UpperLimit = 14;
            chan.LowerLimit = 0;

            InputChannels.Add(chan);

            IsEnabled = false;
            CanSample = true;

            MinRate = 1;
            MaxRate = 100;
            IsSampling = false;

            pHGain = pHGainType.Normal_2V;
            fMult = 1;
            // Assigning the field directly bypasses the Raw_mV setter, so the channel keeps the
            // "pH" unit and 0..14 limits until a gain reply rewrites them.
            fRaw_mV = true;
            fCalibration = null;
        }

        public pHCalibration GetCalibration()
        {
            return fCalibration;
        }

        /// <summary>
        /// Branch order matters: "reading " is tested before "sample", and lines starting with a
        /// digit or minus are tested before "dp". Keywords are matched on the lower-cased copy, but
        /// values are cut from the original text at the same offsets. "ERROR" is matched
        /// case-sensitively.
        /// </summary>
        public override void ProcessData(string data)
        {
            string dataString = data.ToLower();
            if (data.Contains("ERROR"))
            {
                Console.WriteLine("pH: '{0}' received for port {1}", data.Replace("\r", "\\r").Replace("\n", "\\n"), Port.Name);
            }
            else if (dataString.Contains("epu353 gain") || dataString.Contains("ph gain"))
            {
                // "epu353 gain " is 12 characters, so start points just past it. When that text is
                // absent, IndexOf gives -1 and start is 11, which selects the "ph gain " form (8
                // characters). For "pH gain 10\r", start is 8 and the number runs to the next
                // '\r', giving 10.
                int start = dataString.IndexOf("epu353 gain") + 12;
                if (start < 12)
                    start = dataString.IndexOf("ph gain") + 8;
                int gainSetting = Convert.ToInt32(data.Substring(start, dataString.IndexOf('\r', (start + 1)) - start));

                ralviVoChannel chan = InputChannels[0];
                if (fRaw_mV)
                {
                    // Setting 10 means the 200 mV range; any other setting means 2000 mV.
                    if (gainSetting == 10)
                    {
                        chan.Gain = 200;
                        chan.UnitName = "mV";
                        chan.UpperLimit = 200;
                        chan.LowerLimit = -200;
                        pHGain = pHGainType.High_200mV;
                    }
                    else
                    {
                        chan.Gain = 2000;
                        chan.UnitName = "mV";
                        chan.UpperLimit = 2000;
                        chan.LowerLimit = -2000;
                        pHGain = pHGainType.Normal_2V;
                    }
                }
                else
                {
                    if (gainSetting == 10)
                    {
                        chan.Gain = 200;
                        chan.UnitName = "pH";
                        chan.UpperLimit = 14;
                        chan.LowerLimit = 0;
                        pHGain = pHGainType.High_200mV;
                    }
                    else
                    {
                        chan.Gain = 2000;
                        chan.UnitName = "pH";
                        chan.UpperLimit = 14;
                        chan.LowerLimit = 0;
                        pHGain = pHGainType.Normal_2V;
                        fMult = 1;
                    }
                }

                // Only while no calibration has been parsed, so a later gain reply does not
                // request it again.
                if (fCalibration == null)
                {
                    Port.SendString("cal show");
                    SetUpDP();
                }
            }
            else if (dataString.Contains("set units"))
            {
                // In the "set units" reply the unit is the sixth word. This branch and the next
                // write into fCalibration, so a calibration listing must have been parsed first.
                string[] words = data.Split(new char[] { ' ', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 5)
                {
                    fCalibration.Unit = words[5];
                    if (!fRaw_mV)
                        InputChannels[0].UnitName = fCalibration.Unit;
                }
            }
            else if (dataString.Contains("get units"))
            {
                // In the "get units" reply the unit is the fifth word.
                string[] words = data.Split(new char[] { ' ', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 4)
                {
                    fCalibration.Unit = words[4];
                    if (!fRaw_mV)
                        InputChannels[0].UnitName = fCalibration.Unit;
                }
            }
            else if (dataString.Contains("calibration points"))
            {
                // Remembers whether this is the first listing, because only that one enables the
                // device.
                bool first = fCalibration == null;
                if (fCalibration == null)
                    fCalibration = new pHCalibration();
                try
                {
                    string[] lines = data.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 1; i < lines.Length; i++)
                    {
                        string[] words = lines[i].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (i == 1)
                        {
                            words[1] = words[1].Replace("+", "");
                            words[1] = words[1].Replace(",", "");
                            fCalibration.CalPointCount = Convert.ToInt32(words[1]);
                            if (fCalibration.CalPointCount > 0)
                            {
                                fCalibration.v = new double[fCalibration.CalPointCount];
                                fCalibration.u = new double[fCalibration.CalPointCount];
                            }
                        }
                        else if (i > 1 && i <= 1 + fCalibration.CalPointCount)
                        {
                            // Each point line gives a voltage (word 3), a value (word 6) and the
                            // unit (word 7); v and u are parallel arrays.
                            fCalibration.v[i - 2] = Convert.ToDouble(words[3], NumberFormatInfo.InvariantInfo);
                            fCalibration.u[i - 2] = Convert.ToDouble(words[6], NumberFormatInfo.InvariantInfo);
                            fCalibration.Unit = words[7];
                        }
                        else if (i == fCalibration.CalPointCount + 2)
                        {
                            // The trailing character of word 3 is removed before it is parsed as
                            // an integer.
                            fCalibration.n = Convert.ToInt32(words[3].Remove(words[3].Length - 1));
                            fCalibration.E0 = Convert.ToDouble(words[6], NumberFormatInfo.InvariantInfo);
                            fCalibration.Slope = Convert.ToDouble(words[10], NumberFormatInfo.InvariantInfo);
                            // The unit is taken from the summary only when no point line supplied
                            // one; two leading characters and one trailing character are stripped.
                            if (fCalibration.Unit == null)
                                fCalibration.Unit = words[11].Substring(2, words[11].Length - 3);
                            fCalibration.Offset = Convert.ToDouble(words[14], NumberFormatInfo.InvariantInfo);
                            fCalibration.Temperature = Convert.ToDouble(words[19], NumberFormatInfo.InvariantInfo);
                        }
                        else if (i == fCalibration.CalPointCount + 3)
                        {
                            fCalibration.Response = Convert.ToDouble(words[4].Remove(words[4].Length - 1), NumberFormatInfo.InvariantInfo);
                        }
                        else if (i == fCalibration.CalPointCount + 4)
                        {
                            fCalibration.MTC_IsoPotV = Convert.ToDouble(words[3], NumberFormatInfo.InvariantInfo);
                            fCalibration.MTC_Slope = Convert.ToDouble(words[7], NumberFormatInfo.InvariantInfo);
                            fCalibration.MTC_Offset = Convert.ToDouble(words[11], NumberFormatInfo.InvariantInfo);
                            fCalibration.MTC_Temperature = Convert.ToDouble(words[16], NumberFormatInfo.InvariantInfo);
                        }
                    }
                    // The calibration unit is shown on the channel only in pH mode; mV mode keeps
                    // "mV".
                    if (!fRaw_mV && fCalibration.Unit != null)
                        InputChannels[0].UnitName = fCalibration.Unit;
                    Console.WriteLine(" pH: {0}", fCalibration.ToString());
                    if (first)
                        IsEnabled = true;
                    if (IsCalibrationChanged != null)
                        IsCalibrationChanged(this, EventArgs.Empty);
                    // Invoke runs the update on the link label's UI thread. A visited link marks
                    // that calibration points exist.
                    if (fCalControl != null)
                        fCalControl.Invoke(new EventHandler((a, b) =>
                        {
                            fCalControl.LinkVisited = fCalibration.CalPointCount > 0;
                        }));
                }
                catch (Exception e)
                {
                    // If parsing fails, the fields set before the failure stay in fCalibration.
                    Console.WriteLine("pH: '{0}' received for port {1}", data.Replace("\r\n", "\\r\\n"), Port.Name);
                    Console.WriteLine("  Exception {0}", e);
                }
            }
            else if (dataString.Contains("reading "))
            {
                try
                {
                    // This handles a single "reading" reply. During sampling its time is
                    // fLines/fRate in milliseconds, e.g. fLines 3 at 2 Hz gives 1500 ms. Outside
                    // sampling, TimeSpan.MinValue marks the time as unset.
                    DataReceivedEventArgs args = new DataReceivedEventArgs();
                    if (IsSampling)
                    {
                        args.Time = TimeSpan.FromMilliseconds(Math.Round(fLines * 1000.0 / fRate));
                        fLines++;
                    }
                    else
                    {
                        args.Time = TimeSpan.MinValue;
                    }

                    string[] words = dataString.Split(
                        new char[] { ' ' },
                        StringSplitOptions.RemoveEmptyEntries);
                    args.Chan = 0;
                    args.Values = new double[2];
                    double dv;
                    // Word 2 is volts and word 4 is the pH value. In mV mode the volts are scaled
                    // and rounded, e.g. "0.1234" gives 123. If the check fails, the value
                    // ConvertString4Double returned is used instead.
                    if (ConvertString4Double(fRaw_mV ? words[2] : words[4], out dv))
                    {
                        if (fRaw_mV)
                            args.Value = Math.Round(Double.Parse(words[2], NumberFormatInfo.InvariantInfo) * 1000, 0);
                        else
                            args.Value = Double.Parse(words[4], NumberFormatInfo.InvariantInfo);
                    }
                    else
                        args.Value = dv;
                    // Values[0] holds the displayed value and Values[1] the raw volts word.
                    args.Values[0] = args.Value;
                    ConvertString4Double(words[2], out dv);
                    args.Values[1] = dv;
                    // At 1.01 Hz or faster the device streams its own samples, so single readings
                    // are dropped. Below that rate StartSampling sends no command, and these
                    // readings are the samples.
                    if (IsSampling && fRate >= 1.01)
                        Console.WriteLine("pH.ProcessData: skip reading '{0}'", data.Replace("\r", "\\r").Replace("\n", "\\n"));
                    else
                        OnDataReceived(args);
                }
                catch (Exception e)
                {
                    Console.WriteLine("pH: '{0}' received for port {1}", data.Replace("\r", "\\r").Replace("\n", "\\n"), Port.Name);
                    Console.WriteLine("  Exception {0}", e);
                }
            }
            else if (dataString.Contains("sample") || dataString.Contains(" sampling"))
            {
                // The binary acknowledgement switches the port to 8-byte reads, which
                // ProcessData(byte[]) parses. fLines is reset so timestamps start at zero.
                if (dataString.Contains("binary mode"))
                    Port.UseReadBytes = 8;
                fLines = 0;
            }
            else if (IsSampling || data[0] == '-' || (data[0] >= '0' && data[0] <= '9'))
            {
                try
                {
                    DataReceivedEventArgs args = new DataReceivedEventArgs();
                    args.Chan = 0;
                    int datastart = 0;
                    // Each streamed line is "volts value\r\n". The timestamp is fLines/fRate
                    // seconds, e.g. sample 5 at 10 Hz is 0.5 s.
                    while (data[datastart] == '-' || (data[datastart] >= '0' && data[datastart] <= '9'))
                    {
                        args.Time = TimeSpan.FromSeconds(fLines / fRate);
                        fLines++;
                        if (fRaw_mV)
                        {
                            int end = data.IndexOf(' ', datastart + 1);
                            string value = data.Substring(datastart, end - datastart);
                            // Keeps three decimals by truncation: 0.1234567 V becomes 123456 and
                            // then 123.456 mV.
                            args.Value = (Int32)(Convert.ToDouble(value, NumberFormatInfo.InvariantInfo) * 1000000) / 1000.0;
                            datastart = data.IndexOf('\r', end + 1);
                        }
                        else
                        {
                            datastart = data.IndexOf(' ', datastart + 1);
                            int end = data.IndexOf('\r', datastart + 1);
                            string value = data.Substring(datastart, end - datastart);
                            args.Value = Convert.ToDouble(value, NumberFormatInfo.InvariantInfo) * fMult;
                            datastart = end;
                        }
                        OnDataReceived(args);
                        // See if we have more samples
                        if (data[datastart] == '\r')
                            datastart++;
                        if (datastart == data.Length)
                            break;
                        if (data[datastart] == '\n')
                            datastart++;
                        if (data[datastart] == '-' || (data[datastart] >= '0' && data[datastart] <= '9'))
                            ;
                        else
                            break;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("pH: '{0}' received for port {1}", data.Replace("\r", "\\r").Replace("\n", "\\n"), Port.Name);
                    Console.WriteLine("  Exception {0}", e);
                    // Pauses in the debugger when one is attached, so malformed streamed lines can
                    // be inspected.
                    if (System.Diagnostics.Debugger.IsAttached)
                        System.Diagnostics.Debugger.Break();
                }
            }
            else if (dataString.Contains("dp"))
            {
                try
                {
                    // The value starts three characters after "dp", skipping "dp ", and runs to
                    // the next '\r'. "auto" is stored as -1, and so is any value that fails to
                    // parse.
                    int find = dataString.IndexOf("dp") + 3;
                    string temp = data.Substring(find, dataString.IndexOf('\r', (find + 1)) - find);
                    if (temp.Equals("auto"))
                        DecPlaces = -1;
                    else
                        DecPlaces = Convert.ToInt32(temp);
                }
                catch (Exception e)
                {
                    DecPlaces = -1;
                    Console.WriteLine("Voltmeter: '{0}' received for port {1}", data.Replace("\r", "\\r").Replace("\n", "\\n"), Port.Name);
                    Console.WriteLine("  Exception {0}", e);
                }
                if (fDPControl != null)
                {
                    fDPControl.Invoke(new EventHandler((a, b) =>
                    {
                        // The selector index is DecPlaces+1, so index 0 is "auto" and 2 decimals
                        // is index 3.
                        if (fDPControl.SelectedIndex != DecPlaces + 1)
                            fDPControl.SelectedIndex = DecPlaces + 1;
                    }));
                }
            }
            else
            {
                base.ProcessData(data);
            }
        }

        /// <summary>
        /// The loop counts down in steps of 8, so o runs 0, 8, 16 and so on. A 20-byte buffer gives
        /// samples at 0 and 8, and the last 4 bytes are ignored. BitConverter reads in the
        /// machine's byte order. One args object is passed for every sample.
        /// </summary>
        public override void ProcessData(byte[] data)
        {
            DataReceivedEventArgs args = new DataReceivedEventArgs();
            args.Chan = 0;
            // Each sample is 8 bytes: a float at offset 0 (scaled value) and a float at offset 4
            // (volts). The offsets are relative to each sample, so every pass reads the next 8 bytes of the buffer.
            for (int i = data.Length; i >= 8; i -= 8)
            {
                int o = data.Length - i;
                args.Time = TimeSpan.FromSeconds(fLines / fRate);
                fLines++;
                if (fRaw_mV)
                {
                    args.Value = BitConverter.ToSingle(data, o + 4) * 1000;
                }
                else
                {
                    args.Value = BitConverter.ToSingle(data, o) * fMult;
                }
                // Out-of-range samples are logged as hex with their decoded floats, but are still
                // delivered.
                if (args.Value < InputChannels[0].LowerLimit || args.Value > InputChannels[0].UpperLimit)
                {
                    Console.Write("pH: {5}: 0x{0:x2}{1:x2}{2:x2}{3:x2} = {4}", data[o], data[o + 1], data[o + 2], data[o + 3], BitConverter.ToSingle(data, o), args.Time);
                    Console.WriteLine(", 0x{0:x2}{1:x2}{2:x2}{3:x2} = {4} V", data[o + 4], data[o + 5], data[o + 6], data[o + 7], BitConverter.ToSingle(data, o + 4));
                }
                OnDataReceived(args);
            }
        }
        /// <summary>
        /// The device answers with a gain reply, which ProcessData uses to update the channel's
        /// limits and pHGain.
        /// </summary>
        public override void SetGain(ralviVoChannel chan, double gain)
        {
            base.SetGain(chan, gain);
            if (gain == 200)
                Port.SendString("set gain 10");
            else
                Port.SendString("set gain 1");
        }

        /// <summary>
        /// At 1.01 Hz or faster the device streams, in binary above 50 Hz. Rate is truncated and
        /// the count is duration×rate+1, so 2 s at 10 Hz sends "sample ascii 10 21". A zero
        /// duration omits the count. Slower rates send nothing but still set IsSampling.
        /// </summary>
        public override void StartSampling(double rate, TimeSpan duration)
        {
            Console.WriteLine("  pH.StartSampling({0}, {1})", Math.Round(1 / rate, 3), (Int32)(duration.TotalSeconds * rate) + 1);
            fRate = rate;
            fLines = 0;
            if (rate >= 1.01)
            {
                // StopSampling checks this flag to tell whether a stream was started.
                Port.UseReadLine = true;
                if (duration > TimeSpan.Zero)
                {
                    Port.SendString(String.Format("sample {0} {1} {2}",
                        rate > 50.0 ? "binary" : "ascii",
                        (Int32)rate,
                        (Int32)(duration.TotalSeconds * rate) + 1));
                }
                else
                {
                    Port.SendString(String.Format("sample {0} {1}",
                        rate > 50.0 ? "binary" : "ascii",
                        (Int32)rate));
                }
            }
            IsSampling = true;
        }

        /// <summary>
        /// Port settings are restored only when StartSampling started a stream: line reading is
        /// turned off, an empty line is sent, and byte-count reads are reset to undo binary mode.
        /// </summary>
        public override void StopSampling()
        {
            IsSampling = false;
            if (Port.UseReadLine)
            {
                Port.UseReadLine = false;
                Port.SendString("");
                Port.UseReadBytes = 0;
            }
        }
        /// <summary>
        /// Raised after each calibration listing is parsed.
        /// </summary>
        public event EventHandler IsCalibrationChanged;
        /// <summary>
        /// Created by AddCommands; ProcessData and UpdateStrings skip it while it is null.
        /// </summary>
        LinkLabel fCalControl = null;

        /// <summary>
        /// Called to add controls for this sensor.
        /// </summary>
        /// <param name="chan">The channel that wishes to add controls.</param>
        /// <param name="panel">The panel that controls should be added to.</param>
        public override void AddCommands(ralviVoChannel chan, FlowLayoutPanel panel)
        {
            // Adds the decimal-place selector first, then the calibrate link. Reading
            // CalPointCount requires fCalibration to be set already.
            AddDecPlace(chan, panel);
            panel.SuspendLayout();
            fCalControl = new LinkLabel();
            if (fCalControl != null)
            {
                fCalControl.LinkVisited = fCalibration.CalPointCount > 0;
                fCalControl.Text = US2BApplication.PodLanguageSupport.GetString("Sensor_Calibrate", "Calibrate");
                fCalControl.LinkClicked += calibrate_LinkClicked;
                panel.Controls.Add(fCalControl);
            }
            panel.ResumeLayout(true);
        }


        /// <summary>
        /// Re-reads the localized link text, e.g. after a language change.
        /// </summary>
        public override void UpdateStrings()
        {
            if (fCalControl != null)
                fCalControl.Text = US2BApplication.PodLanguageSupport.GetString("Sensor_Calibrate", "Calibrate");
        }


        /// <summary>
        /// Click on graph label. Open calibration window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void calibrate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // A form whose Tag is this device is reused, so each device has at most one
            // calibration window opened from here.
            foreach (Form form in Application.OpenForms)
            {
                if (form is US2BApplication.pHCalibrationForm && form.Tag == this)
                {
                    form.Select();
                    return;
                }
            }
            Form f = new US2BApplication.pHCalibrationForm(this, 0);
            // The link's bottom-left corner, converted from parent to screen coordinates, and
            // moved left if the form would extend past the primary screen's right edge.
            Point p = new Point((sender as Control).Left, (sender as Control).Bottom);
            p = (sender as Control).Parent.PointToScreen(p);
            if ((p.X + f.Width) > Screen.PrimaryScreen.WorkingArea.Right)
                p.X = Screen.PrimaryScreen.WorkingArea.Right - f.Width;
            f.Location = p;
            f.StartPosition = FormStartPosition.Manual;
            // The Tag is set so later clicks find this window.
            f.Tag = this;
            f.Text = Name + ": Calibration";
            f.Show((sender as Control).FindForm());
        }
    }

    /// <summary>
    /// Holds the values parsed from the "calibration points" listing. v and u have CalPointCount
    /// entries and stay null when the count is 0.
    /// </summary>
    public class pHCalibration
    {
        public int CalPointCount;
        public int n;
        public double E0;
        public double Slope;
        public double Offset;
        public double Temperature;
        public double Response;
        public double MTC_IsoPotV;
        public double MTC_Slope;
        public double MTC_Offset;
        public double MTC_Temperature;
        public string Unit;
        public double[] v;
        public double[] u;

        /// <summary>
        /// Builds " (v=u,...)" from the points, e.g. " (0.1=7,0.2=4)". With no points calPoints
        /// stays null and prints as nothing. Unit appears as the denominator of both slopes.
        /// Numbers use the current culture's format.
        /// </summary>
        public override string ToString()
        {
            string calPoints = null;
            for (int i = 0; i < CalPointCount; i++)
                calPoints = String.Format("{0}{1}={2},", calPoints, v[i], u[i]);
            if (calPoints != null)
                calPoints = String.Format(" ({0})", calPoints.TrimEnd(new char[] { ',' }));
            return String.Format("{0} points{1}, n={2}, E0={3}V, {4}V/{12}, {5}V, {6}°C, {7}%, IsoPotV={8}V, {9}V/{12}, {10}V, {11}°C",
                CalPointCount,
                calPoints,
                n,
                E0,
                Slope,
                Offset,
                Temperature,
                Response,
                MTC_IsoPotV,
                MTC_Slope,
                MTC_Offset,
                MTC_Temperature,
                Unit
            );
        }
    }

    /// <summary>
    /// Adds nothing to ralviVoChannel; the constructor only passes the device on.
    /// </summary>
    public class QuadpHChannel : ralviVoChannel
    {
        public QuadpHChannel(ralviVoDevice device)
            : base(device)
        {
        }
    }
}
