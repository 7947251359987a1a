/*
 * Drives a single-channel thermocouple isoPod, turning its text and binary replies into
 * temperature or millivolt readings and keeping a type combo box and a decimal-place combo box in
 * step with it. ProcessData(string) matches each reply by keyword: type replies set Type and the
 * channel's unit and limits, decimal-place replies set DecPlaces, reading replies and streamed
 * lines go to OnDataReceived, and the rest goes to the base class. On first run the type reply
 * asks for the decimal places and enables the device. StartSampling sets fRate and resets fLines,
 * which both the text and binary paths use for timestamps. Above 1 Hz it starts device streaming.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace ralviVo.Hardware
{
    /// <summary>
    /// A class to provide capabilites unique to the EDA382 isoPod EPU356
    /// </summary>
    /// <remarks>
    /// Create a new instance via ralviVoHardware.NewDevice().
    /// </remarks>
    /// <seealso cref="ralviVoHardware.NewDevice(ralviVoPort port, ralviVoDevice.DeviceModeE mode)"/>
    public class Thermocouple : ralviVoDevice
    {
        /// <summary>
        /// DefaultValue only informs the property grid; the constructor sets TType itself. Type's
        /// numeric value is used as the type combo index.
        /// </summary>
        [Browsable(true), DefaultValue(ThermocoupleType.TType)]
        public ThermocoupleType Type { get; set; }

        public Thermocouple() : base()
        {
        }

        /// <summary>
        /// The channel starts at -200 to 350 °C, the same limits that a type reply gives T, which
        /// matches the TType default.
        /// </summary>
        public Thermocouple(ralviVoHardware hardware, ralviVoPort port)
            : base(hardware, port, DeviceModeE.NotSelected)
        {
            Name = "Thermocouple isoPod";
            Name += PortString();

            NumberOfInputs = 1;
            InputChannels = new List<ralviVoChannel>();
            ralviVoChannel c = new ralviVoChannel(this);
            c.Number = 0;
            c.Name = "Temperature";
            c.UnitName = "°C";
            c.IsEnabled = true;
            c.NumberOfGains = 0;
            c.UpperLimit = 350;
            c.LowerLimit = -200;
            c.UpperLimitMax = c.UpperLimit;
            c.LowerLimitMin = c.LowerLimit;
            c.LimitMaxMinSet = true;
            InputChannels.Add(c);

            // Disabled until the first type reply in ProcessData enables it.
            IsEnabled = false;

            CanSample = true;
            MinRate = 1;
            MaxRate = 100;
            IsSampling = false;

			Type = ThermocoupleType.TType;
            DecPlaces = -1;
        }

        public override void ProcessData(string data)
        {
            // Keywords are matched on a lowercase copy, with positions reused on the original
            // text; both the 'epu356' and 'ep356' prefixes are accepted.
            string data2 = data.ToLower();
            if (data.Contains("ERROR"))
                Console.WriteLine("Thermocouple: '{0}' received for port {1}", data.Replace("\r", "\\r").Replace("\n", "\\n"), Port.Name);
			else if (data2.Contains("epu356 mode") || data2.Contains("ep356 mode"))
			{
				int firstCharacter = data2.IndexOf("epu356 mode") + "epu356 mode ".Length;
				// When 'epu356 mode' is absent, IndexOf gives -1 and the start is 11, which is
				// less than 12, so the start is recomputed from 'ep356 mode ' (11 characters).
				if (firstCharacter < "epu356 mode ".Length)	// allow for empu on the uSB384
					firstCharacter = data2.IndexOf("ep356 mode") + "ep356 mode ".Length;
				string modeStr = data.Substring(firstCharacter, data2.IndexOf('\r', firstCharacter + 1) - firstCharacter);
				// Type letters are compared case-sensitively on the original text, so 'k' does not
				// match K; an unknown value keeps the old Type and is only logged.
				if (modeStr.Equals("B"))
					Type = ThermocoupleType.BType;
				else if (modeStr.Equals("E"))
					Type = ThermocoupleType.EType;
				else if (modeStr.Equals("J"))
					Type = ThermocoupleType.JType;
				else if (modeStr.Equals("K"))
					Type = ThermocoupleType.KType;
				else if (modeStr.Equals("N"))
					Type = ThermocoupleType.NType;
				else if (modeStr.Equals("R"))
					Type = ThermocoupleType.RType;
				else if (modeStr.Equals("S"))
					Type = ThermocoupleType.SType;
				else if (modeStr.Equals("T"))
					Type = ThermocoupleType.TType;
				else if (modeStr.Equals("mV"))
					Type = ThermocoupleType.mVType;
				else if (modeStr.Equals("IPC"))
					Type = ThermocoupleType.IPCType;
				else
                    Console.WriteLine("Thermocouple: '{0}' received for port {1}", data.Replace("\r\n", "\\r\\n"), Port.Name);

				// Each type reply resets the channel's unit and limits. mV gets -20 to 20 mV, the
				// listed °C types get their own spans, and any other type, T and IPC included,
				// falls to -200 to 350. Max and min copy the new limits each time.
				ralviVoChannel chan = InputChannels[0];
				if (Type == ThermocoupleType.mVType)
				{
					chan.UnitName = "mV";
					chan.UpperLimit = 20;
                    chan.LowerLimit = -20;
                    chan.UpperLimitMax = chan.UpperLimit;
            		chan.LowerLimitMin = chan.LowerLimit;
                    chan.LimitMaxMinSet = true;
				}
				else
				{
					chan.UnitName = "°C";
					if (Type == ThermocoupleType.BType)
					{
						chan.UpperLimit = 1700;
						chan.LowerLimit = 870;
					}
					else if ((Type == ThermocoupleType.EType) || (Type == ThermocoupleType.KType))
					{
						chan.UpperLimit = 900;
						chan.LowerLimit = -200;
					}
					else if (Type == ThermocoupleType.JType)
					{
						chan.UpperLimit = 750;
						chan.LowerLimit = 0;
					}
					else if (Type == ThermocoupleType.NType)
					{
						chan.UpperLimit = 1250;
						chan.LowerLimit = 0;
					}
					else if ((Type == ThermocoupleType.RType) || (Type == ThermocoupleType.SType))
					{
						chan.UpperLimit = 1450;
						chan.LowerLimit = 0;
					}
					else
					{
						chan.UpperLimit = 350;
						chan.LowerLimit = -200;
					}
                    chan.UpperLimitMax = chan.UpperLimit;
                    chan.LowerLimitMin = chan.LowerLimit;
                    chan.LimitMaxMinSet = true;
				}

				if (fTypeControl != null)
					fTypeControl.Invoke(new EventHandler(delegate
					{
						// The list has nine entries and no IPC entry; the bound check skips any
						// type whose value is past its end, since setting SelectedIndex out of
						// range throws.
						if (fTypeControl.SelectedIndex != (int)Type && (int)Type < fTypeControl.Items.Count)
							fTypeControl.SelectedIndex = (int)Type;
					}));

				// A single reply finishes startup here: it asks for the decimal places and enables
				// the device.
				if (mFirstRun)
                {
                    mFirstRun = false;

                    Port.SendString("get dp");

                    IsEnabled = true;
                }
            }
			else if (data2.Contains("epu356 dp") || data2.Contains("ep356 dp"))
            {
                try
                {
					int firstCharacter = data2.IndexOf("epu356 dp") + "epu356 dp ".Length;
					if (firstCharacter < "epu356 dp ".Length)	// allow for empu on the uSB384
						firstCharacter = data2.IndexOf("ep356 dp") + "ep356 dp ".Length;
					// The value is cut from the lowercase copy, so 'Auto' and 'AUTO' both match
					// 'auto'; an unparsable value falls back to -1 in the catch.
					string dpStr = data2.Substring(firstCharacter, data2.IndexOf('\r', firstCharacter + 1) - firstCharacter);
                    if (dpStr.Equals("auto"))
                        DecPlaces = -1;
                    else
                        DecPlaces = Convert.ToInt32(dpStr);
                }
                catch (Exception exc)
                {
                    DecPlaces = -1;
                    Console.WriteLine("Thermocouple: '{0}' received for port {1}", data.Replace("\r", "\\r").Replace("\n", "\\n"), Port.Name);
                    Console.WriteLine("  Exception {0}", exc);
                }

                if (fDPControl != null)
                    fDPControl.Invoke(new EventHandler(delegate
                    {
                        // DecPlaces + 1 is the combo index, with Auto at 0.
                        if (fDPControl.SelectedIndex != DecPlaces + 1)
                            fDPControl.SelectedIndex = DecPlaces + 1;
                    }));
            }
            else if (data2.Contains("reading "))
            {
                try
                {
                    DataReceivedEventArgs dataArgs = new DataReceivedEventArgs();
                    if (IsSampling)
                    {
                        // With fRate 4, the reading counted as fLines 2 is stamped 500 ms.
                        dataArgs.Time = TimeSpan.FromMilliseconds(Math.Round(fLines * 1000 / fRate));	// works fine, but tiny resolution is a pain
                        fLines++;
                    }
                    else
                        dataArgs.Time = TimeSpan.MinValue;    // -1 is valid
                    dataArgs.Chan = 0;
                    int firstCharacter = data2.IndexOf("reading") + "reading ".Length;
                    string temperatureStr = data.Substring(firstCharacter, data2.IndexOf(' ', firstCharacter + 1) - firstCharacter);
                    double temperatdouble;
                    ConvertString4Double(temperatureStr, out temperatdouble);
                    dataArgs.Value = temperatdouble;

                    // Above 1 Hz the streamed lines carry the samples, so these replies are logged
                    // and dropped; at 1 Hz they are passed on.
                    if (IsSampling && fRate >= 1.01)
                        Console.WriteLine("Thermocouple.ProcessData: skip reading '{0}'", data.Replace("\r", "\\r").Replace("\n", "\\n"));
                    else
                        OnDataReceived(dataArgs);
                }
                catch (Exception exc)
                {
                    Console.WriteLine("Thermocouple: '{0}' received for port {1}", data.Replace("\r", "\\r").Replace("\n", "\\n"), Port.Name);
                    Console.WriteLine("  Exception {0}", exc);
                }
            }
            else if (data2.Contains(" sampling"))
            {
                if (data2.Contains("binary mode"))
                    Port.UseReadBytes = 4;
                fLines = 0;
            }
            else if (IsSampling || data[0] == ' ' || data[0] == '-' || (data[0] >= '0' && data[0] <= '9'))
            {
                try
                {
                    DataReceivedEventArgs dataArgs = new DataReceivedEventArgs();
                    dataArgs.Chan = 0;
                    int i = 0;
                    while (data[i] == ' ' || data[i] == '-' || (data[i] >= '0' && data[i] <= '9'))
                    {
                        dataArgs.Time = TimeSpan.FromSeconds(fLines / fRate);
                        fLines++;
                        while (data[i] == ' ')
                            i++;
                        int j = data.IndexOf(' ', i + 1);
                        string dataStr = data.Substring(i, j - i);
                        double dataDbl;
                        ConvertString4Double(dataStr, out dataDbl);
                        dataArgs.Value = dataDbl;
                        OnDataReceived(dataArgs);
                        // Example: for '21.5 °K\r\n', j is 4 and i becomes 9, the length, so the
                        // loop stops.
                        i = j + 5;	// ' ' '°' 'K' \r' '\n'
                        if (i >= data.Length)
                            break;
                        if (data[i] == '\r')
                            i++;
                        if (i >= data.Length)
                            break;
                        if (data[i] == '\n')
                            i++;
                    }
                }
                catch (Exception exc)
                {
                    Console.WriteLine("Thermocouple: '{0}' received for port {1}", data.Replace("\r", "\\r").Replace("\n", "\\n"), Port.Name);
                    Console.WriteLine("  Exception {0}", exc);
                    // A parse error drops the rest of the line; when a debugger is attached,
                    // execution breaks here.
                    if (Debugger.IsAttached)
                        Debugger.Break();
                }
            }
            else  // not sampling - assume responding to command
                base.ProcessData(data);
        }

        /// <summary>
        /// Reads one sample from each four-byte block; a short buffer gives no sample.
        /// </summary>
        public override void ProcessData(byte[] data)
        {
            // One args object is reused and overwritten for each sample.
            DataReceivedEventArgs dataArgs = new DataReceivedEventArgs();
            dataArgs.Chan = 0;
            // Offsets step 0, 4, 8 and so on; a 10-byte buffer yields samples at 0 and 4 and drops
            // the last 2 bytes. BitConverter reads each float in the machine's byte order.
            for (int i = 0; i + 4 <= data.Length; i += 4)
            {
                dataArgs.Time = TimeSpan.FromSeconds(fLines / fRate);
                fLines++;
                dataArgs.Value = BitConverter.ToSingle(data, i);
                // Out-of-limit values are logged with their raw bytes and are still passed on; the
                // limits follow the current Type.
                if ((dataArgs.Value < InputChannels[0].LowerLimit)
                || (dataArgs.Value > InputChannels[0].UpperLimit))
                    Console.WriteLine("Thermocouple: {5}: 0x{0:x2}{1:x2}{2:x2}{3:x2} = {4}", data[i], data[i + 1], data[i + 2], data[i + 3], dataArgs.Value, dataArgs.Time);
                OnDataReceived(dataArgs);
            }
        }

        /// <summary>
        /// fRate and fLines are reset first so timestamps start at zero. Above 1 Hz the device is
        /// told to stream, in binary above 50 Hz; for example, rate 20 for 3 s sends 'sample ascii
        /// 20 61'. The rate is truncated to an integer.
        /// </summary>
        public override void StartSampling(double rate, TimeSpan duration)
        {
            Console.WriteLine("  Thermocouple.StartSampling({0}, {1})", Math.Round(1.0 / rate, 3), (int)(duration.TotalSeconds * rate) + 1);
            fRate = rate;
            fLines = 0;
            if (rate >= 1.01)    // not 1 Hz
            {
                Port.UseReadLine = true;
                if (duration > TimeSpan.Zero)
                    Port.SendString(String.Format("sample {0} {1} {2}", rate > 50 ? "binary" : "ascii", (int)rate, (int)(duration.TotalSeconds * rate) + 1));
                else
                    Port.SendString(String.Format("sample {0} {1}", rate > 50 ? "binary" : "ascii", (int)rate));
            }
            IsSampling = true;
        }

        /// <summary>
        /// Reverts the port changes only when StartSampling made them, using the same 1.01 test on
        /// the stored rate.
        /// </summary>
        public override void StopSampling()
        {
            IsSampling = false;
            if (fRate >= 1.01)    // not 1 Hz
            {
                Port.UseReadLine = false;
                Port.SendString("");
                Port.UseReadBytes = 0;
            }
        }

        /// <summary>
        /// Adds labelled type and decimal-place combo boxes to the channel panel and stores them in
        /// fTypeControl and fDPControl for ProcessData to update. The code uses Type's numeric
        /// value as the index into the B, E, J, K, N, R, S, T, mV list.
        /// </summary>
        public override void AddCommands(ralviVoChannel chan, FlowLayoutPanel panel)
        {
            panel.SuspendLayout();

            Label label1 = new Label();
            if (label1 != null)
            {
                label1.AutoSize = true;
                label1.Text = "Type";
                label1.TextAlign = ContentAlignment.BottomRight;
                panel.Controls.Add(label1);
            }

            fTypeControl = new ComboBox();
            if (fTypeControl != null)
            {
                fTypeControl.DropDownStyle = ComboBoxStyle.DropDownList;
                fTypeControl.Items.AddRange(new Object[] { "B", "E", "J", "K", "N", "R", "S", "T", "mV" });
				fTypeControl.MaxDropDownItems = 10;
				// A type whose value is past the end of the list leaves nothing selected.
				if ((int)Type < fTypeControl.Items.Count)
					fTypeControl.SelectedIndex = (int)Type;
                fTypeControl.SelectionChangeCommitted += comboBoxType_SelectionChangeCommitted;
                fTypeControl.SelectedIndexChanged += comboBoxType_SelectedIndexChanged;
                panel.Controls.Add(fTypeControl);
				label1.MinimumSize = new Size(label1.MinimumSize.Width, fTypeControl.PreferredSize.Height);
			}

			Label label2 = new Label();
			if (label2 != null)
			{
				label2.AutoSize = true;
				label2.Text = "Dec.Pl.";
                label2.TextAlign = ContentAlignment.BottomRight;
                panel.Controls.Add(label2);
            }

			fDPControl = new ComboBox();
            if (fDPControl != null)
            {
                fDPControl.DropDownStyle = ComboBoxStyle.DropDownList;
                if (Is452Device())
				{
					fDPControl.Items.AddRange(new Object[] { "Auto", "0", "1", "2", "3", "4", "5", "6" });
					fDPControl.MaxDropDownItems = 8;
				}
                else
				{
					fDPControl.Items.AddRange(new Object[] { "Auto", "0", "1", "2", "3" });
					fDPControl.MaxDropDownItems = 5;
				}
                // Auto is index 0, for DecPlaces -1; 452 devices offer up to 6 places, others up
                // to 3.
                fDPControl.SelectedIndex = DecPlaces + 1;
                fDPControl.SelectionChangeCommitted += comboBoxDP_SelectionChangeCommitted;
                panel.Controls.Add(fDPControl);
				label2.MinimumSize = new Size(label2.MinimumSize.Width, fDPControl.PreferredSize.Height);
			}
			// Layout resumes first so that the label widths and the client width are current when
			// the combo widths are set.
			panel.ResumeLayout(true);
			fTypeControl.Width = panel.ClientSize.Width - label1.Width - 15;		// the '-15' is made up
			fDPControl.Width = panel.ClientSize.Width - label2.Width - 15;
        }

        /// <summary>
        /// Only logs; it also fires when ProcessData sets SelectedIndex.
        /// </summary>
        private void comboBoxType_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            Console.WriteLine("  comboBoxType_SelectedIndexChanged: {0} {1}", cb.SelectedIndex, cb.SelectedItem );
        }

        /// <summary>
        /// Fires only for user choices, so updates made in ProcessData send nothing. The item text
        /// is the command argument, for example 'set mode K' or 'set mode mV'. These are the same
        /// strings that ProcessData maps back to Type.
        /// </summary>
        private void comboBoxType_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            Console.WriteLine("  comboBoxType_SelectionChangeCommitted: {0}, '{1}'", cb.SelectedIndex, cb.SelectedItem );
            Port.SendString(String.Format("set mode {0}", cb.SelectedItem));
        }

        /// <summary>
        /// Sends the item text, for example 'set dp Auto' or 'set dp 3'.
        /// </summary>
        private void comboBoxDP_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            Console.WriteLine("  comboBoxDP_SelectionChangeCommitted: {0}, '{1}'", cb.SelectedIndex, cb.SelectedItem );
            Port.SendString(String.Format("set dp {0}", cb.SelectedItem));
        }
    }
}
