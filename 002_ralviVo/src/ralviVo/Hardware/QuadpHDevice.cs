/*
 * Drives a four-channel pH amplifier over a serial port: the constructor builds the channels, and
 * ProcessData parses each text or binary message into calibration state or readings raised through
 * OnDataReceived. Calibration replies fill one pHCalibration per channel, enable the device on
 * first arrival, raise IsCalibrationChanged and refresh the Calibrate links that AddCommands
 * places in the UI. StartSampling and StopSampling switch the port between polled readings and
 * streamed ASCII or binary data, and the stream parsers share fRate and fLines to timestamp
 * records. A channel in raw mV mode gets its readings rescaled before delivery; other channels get
 * values as received.
 */
using System.Diagnostics;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO.Ports;


namespace ralviVo.Hardware
{
   public class QuadpHDevice : ralviVoDevice
   {
      /// <summary>
      /// Per channel, true when the channel reports in mV with ±2000 limits, false for calibrated
      /// units with 0 to 14 limits; change it only through SetRaw_mV so the channel's unit and
      /// limits follow.
      /// </summary>
      bool[] fRaw_mV;
      /// <summary>
      /// One calibration per channel, all null until the first CalPointCount reply creates them;
      /// the parsers and AddCommands read Slope, Offset and CalPointCount from these entries.
      /// </summary>
      pHCalibration[] fCalibration;
      /// <summary>
      /// Calibrate links indexed by channel, created lazily by AddCommands; entries stay null for
      /// channels that got no link.
      /// </summary>
      LinkLabel[] fCalControl;

      /// <summary>
      /// Raised after each calibration reply that parses without an exception, on the thread that
      /// called ProcessData.
      /// </summary>
      public event EventHandler IsCalibrationChanged;

      public QuadpHDevice()
        : base()
		{
		}

      public QuadpHDevice(ralviVoHardware hardware, ralviVoPort port)
        : base(hardware, port, DeviceModeE.NotSelected)
		{
			Name = "Quad pH Amp" + PortString();

         NumberOfInputs = 4;
         InputChannels = new List<ralviVoChannel>(NumberOfInputs);
			for (int i = 0; i < NumberOfInputs; i++)
			{
            ralviVoChannel chan = new ralviVoChannel(this);
            chan.Number = i;
				chan.Name = "pH_" + (i + 1).ToString();
				chan.UnitName = "pH";
				chan.IsEnabled = true;
				chan.NumberOfGains = 1;
				chan.AvailableGains = new double[1] { 14 };
				chan.Gain = 14;
            chan.UpperLimit = 14;
            chan.LowerLimit = 0;
				InputChannels.Add(chan);
			}

         // The device stays disabled until the first calibration reply arrives and ProcessData
         // enables it.
         IsEnabled = false;
         CanSample = true;
         MinRate = 1;
         MaxRate = 100;
         IsSampling = false;

         // fRaw_mV starts all false, so each SetRaw_mV(i, true) is a real change and switches
         // every channel to mV with ±2000 limits, overriding the pH settings made above.
         fRaw_mV = new bool[NumberOfInputs];
         for (int i = 0; i < NumberOfInputs; i++) SetRaw_mV(i, true);
         fCalibration = new pHCalibration[NumberOfInputs];
      }

      public bool GetRaw_mV(int ch)
      {
         return fRaw_mV[ch];
      }

      /// <summary>
      /// Acts only on a change; leaving mV mode restores the unit "pH" and 0 to 14, not the
      /// calibration's unit, which the next units or calibration reply applies.
      /// </summary>
      public void SetRaw_mV(int ch, bool value)
      {
         if(fRaw_mV[ch] != value)
         {
            fRaw_mV[ch] = value;
            ralviVoChannel channel = InputChannels[ch];
            if(value)
            {
               channel.UnitName = "mV";
               channel.UpperLimit = 2000.0;
               channel.LowerLimit = -2000.0;
            }
            else
            {
               channel.UnitName = "pH";
               channel.UpperLimit = 14.0;
               channel.LowerLimit = 0.0;
            }
         }
      }

      public pHCalibration GetCalibration(int ch)
      {
         return fCalibration[ch];
      }

		public override void ProcessData(string data)
		{
         // Lower-cased copy for case-insensitive matching; the ERROR and CalPointCount tests still
         // use the original text. Branch order matters: the first match wins, and unmatched text
         // while sampling is treated as streamed ASCII data.
         string d = data.ToLower();

         if (data.Contains("ERROR"))
         {
            Console.WriteLine("QuadpH: '{0}' received for port {1}", data.Replace("\r", "\\r").Replace("\n", "\\n"), Port.Name);
         }
         else if (d.Contains("units1") || d.Contains("units2") || d.Contains("units3") || d.Contains("units4"))
         {
            // Splits on spaces and carriage returns; the channel token is the fourth piece and the
            // unit the fifth, so shorter replies are ignored.
            string[] pieces = data.Split(new char[] {' ', '\r'}, StringSplitOptions.RemoveEmptyEntries);
            if (pieces.Length > 4)
            {
               // The last character of the fourth token gives the channel, e.g. "units3" gives '3'
               // - '1' = 2; a token ending in anything else falls outside 0..3 and is ignored.
               int ch = pieces[3][pieces[3].Length - 1] - '1';
               if (ch >= 0 && ch < NumberOfInputs)
               {
                  fCalibration[ch].Unit = pieces[4];
                  if (!fRaw_mV[ch])
                  {
                     InputChannels[ch].UnitName = fCalibration[ch].Unit;
                  }
               }
            }
         }
         else if (data.Contains("CalPointCount"))
         {
            // The first calibration reply creates all four entries at once, and this flag later
            // enables the device.
            bool first = fCalibration[0] == null;

            if(first)
            {
               for(int i = 0; i < fCalibration.Length; i++) fCalibration[i] = new pHCalibration();
            }

            try
         {
               // The second line names the command; a three-token form carries a 1-based channel
               // in its middle token, otherwise spec_ch stays 0 for all channels. Data lines start
               // at index 2, each a key followed by value columns.
               string[] lines = data.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);;
               char[] delimiters = {' '};
               // For the case of the new modal commands, determine if any channel was specified to get its calibration.
               string[] items = lines[1].Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
               int spec_ch = 0;
               if (items.Length == 3)
               {
                  spec_ch = System.Convert.ToInt32(items[1]);
               }
               for (int i = 2; i < lines.Length; i++)
               {
                  items = lines[i].Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                  for(int j = 1; j < items.Length; j++)
                  {
                     // Process a channel specific response only if the channel corresponds
                     // Process other responses only once, and with the first number.
                     if ((spec_ch == 0 && j <= NumberOfInputs) || (spec_ch > 0 && j == 1))
                     {
                        // If it was a channel specific command, use that channel instead of the number of the data, minus 1.
                        int ch = spec_ch > 0 ? spec_ch - 1 : j - 1;
                        // Example: with spec_ch 0 the line "Slope a b c d" stores a..d in channels
                        // 0..3; with spec_ch 2 only a is read and stored in channel 1. Columns
                        // past the fourth are skipped.
                        if (items[0].Equals("CalPointCount"))
                        {
                           // CalPointCount must come before the CalV and CalpH lines, since only a
                           // positive count allocates v and u; a point index beyond the count
                           // throws into the catch below, keeping values already parsed.
                           fCalibration[ch].CalPointCount = Convert.ToInt32(items[j]);
                           if (fCalibration[ch].CalPointCount > 0)
                           {
                              fCalibration[ch].v = new double[fCalibration[ch].CalPointCount];
                              fCalibration[ch].u = new double[fCalibration[ch].CalPointCount];
                           }
                        }
                        else if (items[0].Equals("CalV_01"))
                        {
                           // A "-" leaves the stored point unchanged.
                           if (!items[j].Equals("-"))
                           { fCalibration[ch].v[0] = Convert.ToDouble(items[j], System.Globalization.NumberFormatInfo.InvariantInfo); }
                        }
                        else if (items[0].Equals("CalpH_01"))
                        {
                           if (!items[j].Equals("-"))
                           { fCalibration[ch].u[0] = Convert.ToDouble(items[j], System.Globalization.NumberFormatInfo.InvariantInfo); }
                        }
                        else if (items[0].Equals("CalV_02"))
                        {
                           if (!items[j].Equals("-"))
                           { fCalibration[ch].v[1] = Convert.ToDouble(items[j], System.Globalization.NumberFormatInfo.InvariantInfo); }
                        }
                        else if (items[0].Equals("CalpH_02"))
                        {
                           if (!items[j].Equals("-"))
                           { fCalibration[ch].u[1] = Convert.ToDouble(items[j], System.Globalization.NumberFormatInfo.InvariantInfo); }
                        }
                        else if (items[0].Equals("n"))
                        {
                           fCalibration[ch].n = Convert.ToInt32(items[j]);
                        }
                        else if (items[0].Equals("units"))
                        {
                           fCalibration[ch].Unit = items[j];
                        }
                        else if (items[0].Equals("E0"))
                        {
                           fCalibration[ch].E0 = Convert.ToDouble(items[j], System.Globalization.NumberFormatInfo.InvariantInfo);
                        }
                        else if (items[0].Equals("Slope"))
                        {
                           fCalibration[ch].Slope = Convert.ToDouble(items[j], System.Globalization.NumberFormatInfo.InvariantInfo);
                        }
                        else if (items[0].Equals("Offset"))
                        {
                           fCalibration[ch].Offset = Convert.ToDouble(items[j], System.Globalization.NumberFormatInfo.InvariantInfo);
                        }
                        else if (items[0].Equals("Temperature"))
                        {
                           fCalibration[ch].Temperature = Convert.ToDouble(items[j], System.Globalization.NumberFormatInfo.InvariantInfo);
                        }
                        else if (items[0].Equals("Response"))
                        {
                           // Response arrives with a trailing percent sign, stripped before
                           // parsing.
                           fCalibration[ch].Response = Convert.ToDouble(items[j].TrimEnd(new char[]{'%'}), System.Globalization.NumberFormatInfo.InvariantInfo);
                        }
                        else if (items[0].Equals("MTC_IsoPotV"))
                        {
                           fCalibration[ch].MTC_IsoPotV = Convert.ToDouble(items[j], System.Globalization.NumberFormatInfo.InvariantInfo);
                        }
                        else if (items[0].Equals("MTC_Slope"))
                        {
                           fCalibration[ch].MTC_Slope = Convert.ToDouble(items[j], System.Globalization.NumberFormatInfo.InvariantInfo);
                        }
                        else if (items[0].Equals("MTC_Offset"))
                        {
                           fCalibration[ch].MTC_Offset = Convert.ToDouble(items[j], System.Globalization.NumberFormatInfo.InvariantInfo);
                        }
                        else if (items[0].Equals("MTC_Temperature"))
                        {
                           fCalibration[ch].MTC_Temperature = Convert.ToDouble(items[j], System.Globalization.NumberFormatInfo.InvariantInfo);
                        }
                     }
                  }
               }
               for (int j = 0; j < fCalibration.Length; j++)
               {
                  // Only channels outside raw mV mode show the calibration unit; a null unit
                  // leaves the name as it was.
                  if (!fRaw_mV[j] && fCalibration[j].Unit != null)
                  {
                     InputChannels[j].UnitName = fCalibration[j].Unit;
                  }
               }
               // Print calibration info for all channels if no specific channel was asked for, otherwise just for the selected one.
               for (int j = 0; j < fCalibration.Length; j++)
               {
                  if (spec_ch == 0 || (spec_ch > 0 && (j + 1) == spec_ch))
                  {
                     Console.WriteLine(" QuadpH: Channel {0}: {1}", j + 1, fCalibration[j].ToString());
                  }
               }
               if(first)
               {
                  IsEnabled = true;
               }
               if (IsCalibrationChanged != null)
               {
                  IsCalibrationChanged(this, EventArgs.Empty);
               }
               if(fCalControl != null)
               {
                  for (int i = 0; i < fCalControl.Length; i++)
                  {
                     if (fCalControl[i] != null)
                     {
                        int index = i;
                        // Invoke runs the update on the thread that owns the link; index is copied
                        // so each delegate reads its own channel instead of the shared loop
                        // variable, which ends out of range.
                        fCalControl[i].Invoke(new EventHandler(delegate(object o, EventArgs e)
                        {
                           fCalControl[index].LinkVisited = fCalibration[index].CalPointCount > 0;
                        }));
                     }
                  }
               }
         }
         catch(Exception ex)
         {
               // A parse failure is logged and swallowed; the event and link refresh are skipped
               // then, but values stored before the failure remain.
               Console.WriteLine("QuadpH: '{0}' received for port {1}", data.Replace("\r\n", "\\r\\n"), Port.Name);
               Console.WriteLine("  Exception {0}", ex);
            }
         }
         else if(d.Contains("r\r\nquadph") || d.Contains("rv\r\nquadph"))
         {
            try
            {
               DataReceivedEventArgs e = new DataReceivedEventArgs();
               // Calculate time
               if(IsSampling)
               {
                  // Time comes from the readings counted so far, e.g. fLines 3 at fRate 2 gives
                  // 1500 ms; outside sampling TimeSpan.MinValue marks the reading as untimed.
                  e.Time = TimeSpan.FromMilliseconds(Math.Round(fLines * 1000.0 / fRate));
                  fLines++;
               }
               else
               {
                  e.Time = TimeSpan.MinValue;
               }

               // The four values are read from pieces 1 to 4, after the token carrying the reply
               // tag.
               string[] pieces = d.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

               bool voltage = d.Contains("rv\r\nquadph");
               e.Chan = -1;
               e.Values = new double[NumberOfInputs];
               for (int i = 0; i < NumberOfInputs; i++)
               {
                  e.Values[i] = Convert.ToDouble(pieces[i + 1], System.Globalization.NumberFormatInfo.InvariantInfo);
                  if(fRaw_mV[i])
                  {
                     if(voltage)
                     {
                        e.Values[i] *= 1000.0; // Convert from volts to mV
                     }
                     else
                     {
                        // In mV mode a non-voltage reading goes through the channel's slope and
                        // offset, is multiplied by 1e6, truncated toward zero and divided by 1e3,
                        // e.g. 2 with Slope 0.25 and Offset 0.5 gives 1.0, then 1000000, then
                        // 1000.
                        e.Values[i] = (int)((e.Values[i] * fCalibration[i].Slope + fCalibration[i].Offset) * 1e6) / 1e3;
                     }
                  }
               }
               // At rates of 1.01 and above StartSampling has started streaming, so a polled
               // reading arriving then is logged and dropped instead of raised.
               if (IsSampling && fRate >= 1.01)
               {
                  Console.WriteLine("QuadpH.ProcessData: skip reading '{0}'", data.Replace("\r", "\\r").Replace("\n", "\\n"));
               }
               else
               {
                  OnDataReceived(e);
               }

            }
            catch(Exception ex)
            {
               Console.WriteLine("QuadpH: '{0}' received for port {1}", data.Replace("\r", "\\r").Replace("\n", "\\n"), Port.Name);
               Console.WriteLine("  Exception {0}", ex);
            }
         }
         else if(d.Contains("sample") || d.Contains("quadph sampling"))
         {
            if(d.Contains("sampling") && d.Contains("binary mode"))
            {
               // Binary streaming delivers 16-byte records, four 4-byte floats, which the byte
               // overload of ProcessData parses.
               Port.UseReadBytes = 16;
            }
            // Restarts the record count that timestamps streamed data.
            fLines = 0;
         }
         else if (IsSampling || data[0] == ' ')
         {
            try
            {
               if (fFirstTime == 0)
               {
                  fFirstTime = Environment.TickCount;
               }

               DataReceivedEventArgs e = new DataReceivedEventArgs();
               e.Chan = -1;
               e.Values = new double[NumberOfInputs];
               int p = 0;
               // Each record starts with spaces and holds four space-separated numbers; every
               // number must be followed by a space, since its end is found with IndexOf, and a
               // missing one makes Substring throw into the catch.
               while (data[p] == ' ')
               {
                  fLastTime = Environment.TickCount;
                  // Timestamp is records so far divided by the rate, e.g. record 40 at 20 Hz lands
                  // at 2 s.
                  e.Time = TimeSpan.FromSeconds(fLines / fRate);
                  fLines++;
                  for (int i = 0; i < NumberOfInputs; i++)
                  {
                     while (data[p] == ' ') p++;
                     int j = data.IndexOf(" ", p + 1);
                     double num = Convert.ToDouble(data.Substring(p, j - p), System.Globalization.NumberFormatInfo.InvariantInfo);
                     // Same slope, offset and truncation as the polled branch; channels outside
                     // raw mV mode keep the number as received.
                     if(fRaw_mV[i])
                     {
                        e.Values[i] = (int)((num * fCalibration[i].Slope + fCalibration[i].Offset) * 1e6) / 1e3;
                     }
                     else
                     {
                        e.Values[i] = num;
                     }
                     p = j + 1;
                  }

                  OnDataReceived(e);
                  // After a record an optional CR, then end of text stops the loop; otherwise an
                  // LF is skipped and the loop goes on only if the next record begins with a
                  // space.
                  if(data[p] == '\r') p++;
                  if(p == data.Length) break;
                  if(data[p] == '\n') p++;
               }
            }
            catch (Exception ex)
            {
               Console.WriteLine("QuadpH: '{0}' received for port {1}", data.Replace("\r", "\\r").Replace("\n", "\\n"), Port.Name);
               Console.WriteLine("  Exception {0}", ex);
               // Under a debugger a parse failure also breaks into it.
               if (Debugger.IsAttached)
               {
                  Debugger.Break();
               }
            }
         }
         else
         {
            // Anything not matched above is left to the base device.
            base.ProcessData(data);
         }
		}

      /// <summary>
      /// Parses binary stream data in records of NumberOfInputs × 4 = 16 bytes; bytes after the
      /// last full record are ignored, e.g. a 40-byte buffer yields records at offsets 0 and 16.
      /// </summary>
      public override void ProcessData(byte[] data)
      {
         if (fFirstTime == 0)
         {
            fFirstTime = Environment.TickCount;
         }
         DataReceivedEventArgs e = new DataReceivedEventArgs();
         e.Chan = -1;
         int l = data.Length;
         e.Values = new double[NumberOfInputs];
         while (l >= NumberOfInputs * 4)
         {
            fLastTime = Environment.TickCount;
            e.Time = TimeSpan.FromSeconds(fLines / fRate);
            fLines++;
            // Offset of the current record, found from how many bytes remain.
            int o = data.Length - l;
            for (int i = 0; i < NumberOfInputs; i++)
            {
               // Reverses each float's bytes in place before BitConverter reads them, so the
               // caller's buffer changes and the hex logged below shows the reversed order.
               Array.Reverse(data, o + i * 4, 4);
               e.Values[i] = BitConverter.ToSingle(data, o + i * 4);
               if(fRaw_mV[i])
               {
                  e.Values[i] = (int)((e.Values[i] * fCalibration[i].Slope + fCalibration[i].Offset) * 1e6) / 1e3;
               }
               // Values outside the channel's limits are still delivered; they are only logged
               // with their bytes and time.
               if (e.Values[i] < InputChannels[i].LowerLimit || e.Values[i] > InputChannels[i].UpperLimit)
               {
                  Console.WriteLine("QuadpH: {5}: 0x{0:x2}{1:x2}{2:x2}{3:x2} = {4}", data[o + i * 4 + 0], data[o + i * 4 + 1], data[o + i * 4 + 2], data[o + i * 4 + 3], e.Values[i], e.Time);
               }
            }

            OnDataReceived(e);
            l -= NumberOfInputs * 4;
         }
      }

      /// <summary>
      /// Start sampling
      /// </summary>
      public override void StartSampling(double rate, TimeSpan duration)
      {
         // Logs the sample period and count, e.g. rate 20 for 10 s prints 0.05 and 201.
         Console.WriteLine("  QuadpH.StartSampling({0}, {1})", Math.Round(1/rate, 3), (int)(duration.TotalSeconds * rate) + 1);

         fRate = rate;
         fLines = 0;
         // Only rates of 1.01 and above start streaming: above 50 in binary, otherwise ASCII, with
         // count duration × rate + 1 when a duration is given, e.g. 10 s at 20 sends "sample ascii
         // 20 201". The rate is truncated, so 20.5 is sent as 20; slower rates send nothing and
         // only set IsSampling.
         if(rate >= 1.01)
         {
            Port.UseReadLine = true;
            if(duration > TimeSpan.Zero)
            {
               Port.SendString(String.Format("sample {0} {1} {2}", rate > 50 ? "binary" : "ascii", (int)rate, (int)(duration.TotalSeconds * rate) + 1), -1);
            }
            else
            {
               Port.SendString(String.Format("sample {0} {1}", rate > 50 ? "binary" : "ascii", (int)rate), -1);
            }
         }

         IsSampling = true;
      }

      /// <summary>
      /// Stop sampling
      /// </summary>
      public override void StopSampling()
      {
         IsSampling = false;
         // Undoes what StartSampling set up for streaming rates: line reading off, an empty send,
         // and byte-chunk reading off so text parsing resumes.
         if(fRate >= 1.01)
         {
            Port.UseReadLine = false;
            Port.SendString("", -1);
            Port.UseReadBytes = 0;
         }
      }

      public override void AddCommands(ralviVoChannel chan, FlowLayoutPanel panel)
      {
         // Showing the link forces the channel into raw mV mode.
         SetRaw_mV(chan.Number, true);

         panel.SuspendLayout();

         if (fCalControl == null)
         {
            fCalControl = new LinkLabel[NumberOfInputs];
         }
         fCalControl[chan.Number] = new LinkLabel();
         // A visited link marks a channel with calibration points; this reads fCalibration, so a
         // calibration reply must already have created the entries.
         fCalControl[chan.Number].LinkVisited = fCalibration[chan.Number].CalPointCount > 0;
         // The Tag carries the channel index that the click handler reads.
         fCalControl[chan.Number].Tag = chan.Number;
         fCalControl[chan.Number].Text = US2BApplication.PodLanguageSupport.GetString("Sensor_Calibrate", "Calibrate");
         fCalControl[chan.Number].LinkClicked += new LinkLabelLinkClickedEventHandler(calibrate_LinkClicked);

         panel.Controls.Add(fCalControl[chan.Number]);

         panel.ResumeLayout(true);
      }

      void calibrate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
      {
         // An open calibration form tagged with this device is reused and switched to the clicked
         // channel instead of opening another.
         foreach (Form f in Application.OpenForms)
         {
            if (f is US2BApplication.pHCalibrationForm && f.Tag == this)
            {
               (f as US2BApplication.pHCalibrationForm).SetChannel((int)(sender as Control).Tag);
               f.Select();
               return;
            }
         }

         var window = new US2BApplication.pHCalibrationForm(this, (int)(sender as Control).Tag);

         Point location = new Point((sender as Control).Left, (sender as Control).Bottom);
         location = (sender as Control).Parent.PointToScreen(location);
         // Places the window under the link, shifted left to stay inside the working area, e.g. a
         // link at X 1800 with a 400-wide window and right edge 1920 gives X 1520.
         if (location.X + window.Width > SystemInformation.WorkingArea.Right)
         {
            location.X = SystemInformation.WorkingArea.Right - window.Width;
         }
         window.Location = location;
         window.StartPosition = FormStartPosition.Manual;
         // Tag ties the window to this device for the lookup above; it is shown owned by the
         // link's form.
         window.Tag = this;
         window.Text = Name + ": " + US2BApplication.PodLanguageSupport.GetString("Sensor_Calibrate", "Calibrate");
         window.Show((sender as Control).FindForm());
      }
	}
}
