/*
 * Drives a single-channel temperature isoPod that can run as a platinum 1k RTD or as a thermistor,
 * turning its text and binary replies into readings and keeping two combo boxes in step with it.
 * ProcessData(string) sorts each reply by keyword: mode, range and decimal-place replies update
 * Mode, Range and DecPlaces and the combo boxes, while temperature replies and streamed lines go
 * to OnDataReceived, and the rest goes to the base class. On first run the mode reply asks for the
 * range, and the range reply asks for the decimal places and enables the device. StartSampling
 * sets fRate and resets fLines, which both the text and binary paths use for timestamps. Above 1
 * Hz it starts device streaming, in binary above 50 Hz.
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
    /// A class to provide capabilites unique to the EDA392 isoPod EPU392
    /// </summary>
    /// <remarks>
    /// Create a new instance via ralviVoHardware.NewDevice().
    /// </remarks>
    /// <seealso cref="ralviVoHardware.NewDevice(ralviVoPort port, ralviVoDevice.DeviceModeE mode)"/>
    public class RTDThermistor : ralviVoDevice
    {
        /// <summary>
        /// DefaultValue only informs the property grid and does not assign the property, so the
        /// constructor sets PT1k itself.
        /// </summary>
        [Browsable(true), DefaultValue(RTDMode.PT1k)]
        public RTDMode Mode { get; set; }
        /// <summary>
        /// Range as last reported by the device; the commands this class sends use 125 or 75, and
        /// an unparsable range reply sets -1.
        /// </summary>
        [Browsable(true)]
        public int Range { get; set; }

        public RTDThermistor() : base()
        {
        }

        /// <summary>
        /// Builds the one temperature channel with limits of -25 to 125 °C and leaves the device
        /// disabled until the startup replies in ProcessData have been handled.
        /// </summary>
        public RTDThermistor(ralviVoHardware hardware, ralviVoPort port, DeviceModeE mode)
            : base(hardware, port, mode)
        {
            // Devices that fail Is452Device get the combined name; the others are named by
            // DeviceMode, and only RTDMode gives the RTD name.
            if (!Is452Device())
                Name = "RTD/Thermistor isoPod";
            else if (DeviceMode == DeviceModeE.RTDMode)
                Name = "RTD isoPod";
            else
                Name = "Thermistor isoPod";
            Name += PortString();
            NumberOfInputs = 1;
            InputChannels = new List<ralviVoChannel>();
            ralviVoChannel c = new ralviVoChannel(this);
            c.Number = 0;
            c.Name = "Temperature";
            c.UnitName = "°C";
            c.IsEnabled = true;
            c.NumberOfGains = 0;
            c.UpperLimit = 125;
            c.LowerLimit = -25;
            c.UpperLimitMax = c.UpperLimit;
            c.LowerLimitMin = c.LowerLimit;
            c.LimitMaxMinSet = true;
            InputChannels.Add(c);

            // Stays disabled until the first-run range reply sets IsEnabled.
            IsEnabled = false;

            CanSample = true;
            // Rates run from 1 to 100; StartSampling streams ASCII up to 50 and binary above that.
            MinRate = 1;
            MaxRate = 100;
            IsSampling = false;

			Mode = RTDMode.PT1k;
            Range = 125;
			// -1 means automatic decimal places, shown as the Auto entry at index 0 of the
			// decimal-place combo box.
			DecPlaces = -1;
        }

        public override void ProcessData(string data)
        {
            // Keywords are matched on a lowercase copy, but substrings are cut from the original
            // text at the same positions, which line up because lowercasing these ASCII replies
            // keeps their length.
            string data2 = data.ToLower();
            // This error check is case-sensitive, on the original text.
            if (data.Contains("ERROR"))
                Console.WriteLine("RTDThermistor: '{0}' received for port {1}", data.Replace("\r", "\\r").Replace("\n", "\\n"), Port.Name);
            else if (data2.Contains("epu358 mode"))
            {
                // Example: for 'EPU358 mode pt1k\r\n' the start is 12 and the next carriage return
                // is at 16, which gives 'pt1k'.
                int firstCharacter = data2.IndexOf("epu358 mode") + "epu358 mode ".Length;
                string modeStr = data.Substring(firstCharacter, data2.IndexOf('\r', firstCharacter + 1) - firstCharacter);
                // The comparison is case-sensitive on the original text; an unknown word leaves
                // Mode unchanged and is only logged.
                if (modeStr.Equals("pt1k"))
                    Mode = RTDMode.PT1k;
                else if (modeStr.Equals("therm"))
                    Mode = RTDMode.Thermistor;
                else
                    Console.WriteLine("RTDThermistor: '{0}' received for port {1}", data.Replace("\r\n", "\\r\\n"), Port.Name);

                // Invoke runs the update on the combo box's UI thread. The index is Mode's numeric
                // value plus one for a thermistor on the 75 range, matching the three-entry list
                // from AddCommands. Comparing first avoids needless SelectedIndexChanged events.
                if (fTypeControl != null)
                    fTypeControl.Invoke(new EventHandler(delegate
                    {
                        if (fTypeControl.SelectedIndex != (int)Mode + ((Mode == RTDMode.Thermistor && Range == 75) ? 1 : 0))
                            fTypeControl.SelectedIndex = (int)Mode + ((Mode == RTDMode.Thermistor && Range == 75) ? 1 : 0);
                    }));

                // First step of the startup sequence: asking for the range here leads to the range
                // reply, which finishes startup.
                if (mFirstRun)
                    Port.SendString("get range");
            }
            else if (data2.Contains("epu358 dp"))
            {
                try
                {
                    // Same parse as the mode reply: 'auto' maps to -1, a number is taken as is,
                    // and anything unparsable falls back to -1 in the catch.
                    int firstCharacter = data2.IndexOf("epu358 dp") + "epu358 dp ".Length;
                    string dpStr = data.Substring(firstCharacter, data2.IndexOf('\r', firstCharacter + 1) - firstCharacter);
                    if (dpStr.Equals("auto"))
                        DecPlaces = -1;
                    else
                        DecPlaces = Convert.ToInt32(dpStr);
                }
                catch (Exception exc)
                {
                    DecPlaces = -1;
                    Console.WriteLine("RTDThermistor: '{0}' received for port {1}", data.Replace("\r", "\\r").Replace("\n", "\\n"), Port.Name);
                    Console.WriteLine("  Exception {0}", exc);
                }

                // DecPlaces + 1 is the combo index: -1 (Auto) is 0, and 2 is 3.
                if (fDPControl != null)
                    fDPControl.Invoke(new EventHandler(delegate
                    {
                        if (fDPControl.SelectedIndex != DecPlaces + 1)
                            fDPControl.SelectedIndex = DecPlaces + 1;
                    }));
            }
            else if (data2.Contains("epu358 range"))
            {
                try
                {
                    // A range reply can change which thermistor entry applies, so the type combo
                    // is refreshed below as well; an unparsable value leaves Range at -1, which
                    // never selects the 75 entry.
                    int firstCharacter = data2.IndexOf("epu358 range") + "epu358 range ".Length;
                    string rangeStr = data.Substring(firstCharacter, data2.IndexOf('\r', firstCharacter + 1) - firstCharacter);
                    Range = Convert.ToInt32(rangeStr);
                }
                catch (Exception exc)
                {
                    Range = -1;
                    Console.WriteLine("RTDThermistor: '{0}' received for port {1}", data.Replace("\r", "\\r").Replace("\n", "\\n"), Port.Name);
                    Console.WriteLine("  Exception {0}", exc);
                }

                if (fTypeControl != null)
                    fTypeControl.Invoke(new EventHandler(delegate
                    {
                        if (fTypeControl.SelectedIndex != (int)Mode + ((Mode == RTDMode.Thermistor && Range == 75) ? 1 : 0))
                            fTypeControl.SelectedIndex = (int)Mode + ((Mode == RTDMode.Thermistor && Range == 75) ? 1 : 0);
                    }));

                // Clearing the flag here ends startup, so later mode replies no longer ask for the
                // range.
                if (mFirstRun)
                {
                    mFirstRun = false;

                    Port.SendString("get dp");

                    IsEnabled = true;
                }
            }
            else if (data2.Contains("epu358 temperature"))
            {
                try
                {
                    // The search is for 'temperature' alone, and the value ends at the next space;
                    // for example, '... temperature 23.45 ...' gives '23.45'. If no space follows,
                    // the exception is logged by the catch.
                    int firstCharacter = data2.IndexOf("temperature") + "temperature ".Length;
					string tempStr = data.Substring(firstCharacter, data2.IndexOf(' ', firstCharacter + 1) - firstCharacter);
                    DataReceivedEventArgs dataArgs = new DataReceivedEventArgs();
                    if (IsSampling)
                    {
                        // Time comes from the sample count and the rate: with fRate 2, the reading
                        // counted as fLines 3 is stamped 1500 ms.
                        dataArgs.Time = TimeSpan.FromMilliseconds(Math.Round(fLines * 1000 / fRate));	// works fine, but tiny resolution is a pain
                        fLines++;
                    }
                    else
                        dataArgs.Time = TimeSpan.MinValue;    // -1 is valid
                    dataArgs.Chan = 0;

                    // A 'nan' reading is replaced by a channel limit: UpperLimit (125 initially)
                    // in PT1k mode, LowerLimit (-25) otherwise. Text shorter than three characters
                    // throws into the catch.
                    if (((tempStr[0] == 'n') && (tempStr[1] == 'a')) && (tempStr[2] == 'n'))
                    {
                        ralviVoChannel chan = InputChannels[0];
                        dataArgs.Value = (Mode == RTDMode.PT1k) ? chan.UpperLimit : chan.LowerLimit;
                    }
                    else
                    {
                        double tempDbl;
                        ConvertString4Double(tempStr, out tempDbl);
                        dataArgs.Value = tempDbl;
                    }

                    // Above 1 Hz the device streams its own samples, so these replies are logged
                    // and dropped; at 1 Hz no sample command was sent and they are passed on as
                    // samples.
                    if (IsSampling && fRate >= 1.01)
                        Console.WriteLine("RTDThermistor.ProcessData: skip reading '{0}'", data.Replace("\r", "\\r").Replace("\n", "\\n"));
					else
						OnDataReceived(dataArgs);
                }
                catch (Exception exc)
                {
                    Console.WriteLine("RTDThermistor: '{0}' received for port {1}", data.Replace("\r\n", "\\r\\n"), Port.Name);
                    Console.WriteLine("  Exception {0}", exc);
                }
            }
            else if (data2.Contains("epu358 sampling"))
            {
                // Four bytes per read matches the single float that ProcessData(byte[]) decodes
                // per sample. fLines is reset so streamed timestamps start at zero.
                if (data2.Contains("binary mode"))
                    Port.UseReadBytes = 4;
                fLines = 0;
            }
            else if (IsSampling || data[0] == '-' || (data[0] >= '0' && data[0] <= '9') || (data[0] == 'n'))
            {
                try
                {
					DataReceivedEventArgs dataArgs = new DataReceivedEventArgs();
					dataArgs.Chan = 0;
					int i = 0;
					while (data[i] == '-' || (data[i] >= '0' && data[i] <= '9') || (data[0] == 'n'))
					{
						dataArgs.Time = TimeSpan.FromSeconds(fLines / fRate);
						fLines++;
						// Leading spaces are skipped; the value runs up to the next space.
						while (data[i] == ' ')
							i++;
						int j = data.IndexOf(' ', i + 1);
						string dataStr = data.Substring(i, j - i);
						// 'nan' is replaced by a limit, as in the temperature branch.
						if (((dataStr[0] == 'n') && (dataStr[1] == 'a')) && (dataStr[2] == 'n'))
						{
							ralviVoChannel chan = InputChannels[0];
							dataArgs.Value = (Mode == RTDMode.PT1k) ? chan.UpperLimit : chan.LowerLimit;
						}
						else
						{
							double dataDbl;
							ConvertString4Double(dataStr, out dataDbl);
							dataArgs.Value = dataDbl;
						}
						OnDataReceived(dataArgs);
						// Skips the separating space and one more character, then an optional
						// space, an eight-character block starting with 'O', and a CR LF pair,
						// checking the length between steps. For '23.50 C' the value is 23.50 and
						// i becomes 7, the length, so the loop ends.
						i = j + 2;
						if (i >= data.Length)
							break;
						if (data[i] == ' ')
							i++;
						if (data[i] == 'O')		// no mAmps connected
							i += 8;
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
                    Console.WriteLine("RTDThermistor: '{0}' received for port {1}", data.Replace("\r", "\\r").Replace("\n", "\\n"), Port.Name);
                    Console.WriteLine("  Exception {0}", exc);
					// A parse error drops the rest of the line; when a debugger is attached,
					// execution breaks here.
					if (Debugger.IsAttached)
						Debugger.Break();
				}
            }
            else  // not sampling
                base.ProcessData(data);
        }

        /// <summary>
        /// Each 4-byte block is decoded as one sample, in order from the start of the buffer.
        /// </summary>
        public override void ProcessData(byte[] data)
        {
            // One args object is reused and overwritten for every sample in the buffer.
            DataReceivedEventArgs dataArgs = new DataReceivedEventArgs();
            dataArgs.Chan = 0;
            // i counts the bytes still unread, so o = Length - i walks forward: for 10 bytes, o is
            // 0 and then 4, and the last 2 bytes are dropped. BitConverter reads each float in the
            // machine's byte order.
            for (int i = data.Length; i >= 4; i -= 4)
            {
                dataArgs.Time = TimeSpan.FromSeconds(fLines / fRate);
                fLines++;
                int o = data.Length - i;
                dataArgs.Value = BitConverter.ToSingle(data, o);
                // Values outside the channel limits are logged with their four raw bytes but are
                // still passed on.
                if ((dataArgs.Value < InputChannels[0].LowerLimit)
                || (dataArgs.Value > InputChannels[0].UpperLimit))
                    Console.WriteLine("RTDThermistor: {5}: 0x{0:x2}{1:x2}{2:x2}{3:x2} = {4}", data[o], data[o + 1], data[o + 2], data[o + 3], dataArgs.Value, dataArgs.Time);
                OnDataReceived(dataArgs);
            }
        }

        /// <summary>
        /// The log shows the sample period and the count. fRate and fLines are reset first so text
        /// and binary timestamps both start at zero.
        /// </summary>
        public override void StartSampling(double rate, TimeSpan duration)
        {
            Console.WriteLine("  RTDThermistor.StartSampling({0}, {1})", Math.Round(1.0 / rate, 3), (int)(duration.TotalSeconds * rate) + 1);
            fRate = rate;
            fLines = 0;
            // At 1 Hz (below 1.01) no sample command is sent and the port read mode is left alone.
            // For example, rate 10 for 5 s sends 'sample ascii 10 51', and rate 100 with no
            // duration sends 'sample binary 100'. The rate is truncated, so 2.5 Hz is sent as 2.
            if (rate >= 1.01)
            {	// not 1 Hz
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
            if (fRate >= 1.01)
            {	// not 1 Hz
                Port.UseReadLine = false;
                Port.UseReadBytes = 0;
                Port.SendString("");
            }
        }

        /// <summary>
        /// Builds the type and decimal-place combo boxes and stores them in fTypeControl and
        /// fDPControl for ProcessData to update. The type list shape depends on the device: three
        /// entries for non-452 devices, and for 452 devices either one PT1k entry or two thermistor
        /// entries. The commit handler tells these lists apart by item count. A 452 device is also
        /// renamed by its current Mode here.
        /// </summary>
        public override void AddCommands(ralviVoChannel chan, FlowLayoutPanel panel)
        {
            panel.SuspendLayout();

            fTypeControl = new ComboBox();
            if (fTypeControl != null)
            {
                fTypeControl.DropDownStyle = ComboBoxStyle.DropDownList;
				fTypeControl.MaxDropDownItems = 10;
                if (!chan.Device.Is452Device())
                {
					fTypeControl.Items.AddRange(new Object[] { "Platinum 1k", "Thermistor 125°C", "Thermistor 75°C" });
					fTypeControl.SelectedIndex = (int)Mode +
						   ((Mode == RTDMode.Thermistor && Range == 75) ? 1 : 0);
                }
                else if (Mode == RTDMode.PT1k)
                {
                    Name = "RTD isoPod";
                    fTypeControl.Items.AddRange(new Object[] { "Platinum 1k" });
                    fTypeControl.SelectedIndex = 0;
                }
                else
                {
                    Name = "Thermistor isoPod";
                    fTypeControl.Items.AddRange(new Object[] { "Thermistor 125°C", "Thermistor 75°C" });
                    fTypeControl.SelectedIndex = (Range == 75) ? 1 : 0;
                }
                fTypeControl.SelectionChangeCommitted += comboBoxType_SelectionChangeCommitted;
                fTypeControl.SelectedIndexChanged += comboBoxType_SelectedIndexChanged;
                panel.Controls.Add(fTypeControl);
            }

            Label label1 = new Label();
            label1.AutoSize = true;
            label1.Text = "Dec.Pl.";
            label1.TextAlign = ContentAlignment.BottomRight;
            panel.Controls.Add(label1);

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
                // DecPlaces + 1 selects the entry, with Auto for -1. A 452 device offers up to 6
                // places, others up to 3.
                fDPControl.SelectedIndex = DecPlaces + 1;
                fDPControl.SelectionChangeCommitted += comboBoxDP_SelectionChangeCommitted;
                panel.Controls.Add(fDPControl);
				label1.MinimumSize = new Size(label1.MinimumSize.Width, fDPControl.PreferredSize.Height);
			}
			// Layout must resume before the widths are set, because the widths use the panel's
			// client width and the label's autosized width.
			panel.ResumeLayout(true);		// SuspendLayout() disablesd PerformLayout()
            fTypeControl.Width = panel.ClientSize.Width - 15; // the '-15' is made up
			fDPControl.Width = panel.ClientSize.Width - label1.Width - 15;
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
        /// SelectionChangeCommitted fires only for user choices, not for SelectedIndex set in code,
        /// so ProcessData's updates send nothing back. With three items, index 0 sets PT1k, while 1
        /// or 2 set thermistor mode with range 125 or 75. With two items only the range is set, and
        /// a one-item list sends nothing.
        /// </summary>
        private void comboBoxType_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            Console.WriteLine("  comboBoxType_SelectionChangeCommitted: {0}, '{1}'", cb.SelectedIndex, cb.SelectedItem );
			if (cb.Items.Count == 3)
			{
				if (cb.SelectedIndex == 0)
					Port.SendString("set mode pt1k");
				else
				{
					Port.SendString("set mode therm");
					if ((cb.SelectedIndex == 1) && (cb.Items.Count > 2))
						Port.SendString("set range 125");
					else
						Port.SendString("set range 75");
				}
			}
			else if (cb.Items.Count == 2)
			{
				if (cb.SelectedIndex == 0)
					Port.SendString("set range 125");
				else
					Port.SendString("set range 75");
			}
        }

        /// <summary>
        /// The item text is sent as is, for example 'set dp Auto' or 'set dp 2'.
        /// </summary>
        private void comboBoxDP_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            Console.WriteLine("  comboBoxDP_SelectionChangeCommitted: {0}, '{1}'", cb.SelectedIndex, cb.SelectedItem );
            Port.SendString(String.Format("set dp {0}", cb.SelectedItem));
        }
    }
}
