/*
 * Drives a single-channel conductivity sensor on a serial port. It sets up a channel with six
 * ranges and parses the device's text replies: range, k and TDS calibration, single readings,
 * sampling acknowledgements and ASCII sample lines. It also decodes binary float samples, and each
 * value it reads is raised as a DataReceived event. A range reply, SetGain, and the k and TDS
 * replies all rebuild the channel limits from the gain, multiplied by k when k is positive,
 * otherwise by the TDS factor when that is positive. tds starts as NaN: a range reply while it is
 * still NaN requests k and TDS, and the first TDS reply enables the device.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace ralviVo.Hardware
{
	/// <summary>
	/// kValue and tds select the channel unit: a k set by the device gives mS/cm, a TDS set gives
	/// ppm, and clearing either returns to mS. NaN in tds means no TDS reply has arrived yet.
	/// </summary>
	public class Conductivity : ralviVoDevice
	{
		// A GUI element for the conductivity sensor
		private LinkLabel fTDSControl;
		/// <summary>
		/// Gets or sets the range of the Conductivity Sensor.
		/// </summary>
		/// <value> The range of the Conductivity Sensor </value> 
		[Browsable(true)]
		[DefaultValue(CondRangeType.R200MS)]
		public CondRangeType Range { get; set; }

		/// <summary>
		/// Gets or sets the k calibration value for the conductivity sensor.
		/// </summary>
		[Browsable(true)]
		public double kValue { get; set; }

		/// <summary>
		/// Gets or sets the reading in ppm for the conductivity sensor.
		/// </summary>
		[Browsable(true)]
		public double tds { get; set; }

		/// <summary>
		/// Builds no channel; only the hardware and port constructor below sets up the input
		/// channel and the calibration defaults.
		/// </summary>
		public Conductivity()
		{
		}

		public Conductivity(ralviVoHardware hardware, ralviVoPort port) : base(hardware, port, ralviVoDevice.DeviceModeE.NotSelected)
		{
			Name = "Conductivity isoPod";
			Name += this.PortString();
			NumberOfInputs = 1;
			InputChannels = new List<ralviVoChannel>();
			ralviVoChannel chanel = new ralviVoChannel(this)
			{
				Number = 0,
				Name = "Conductivity",
				UnitName = "mS",
				IsEnabled = true,
				NumberOfGains = 6,
				AvailableGains = new double[6]
			};
			// The gains are full-scale values in mS, falling by factors of ten from 200 to 0.002,
			// and they are the exact values the Range mapping compares against.
			chanel.AvailableGains[0] = 200;
			chanel.AvailableGains[1] = 20;
			chanel.AvailableGains[2] = 2;
			chanel.AvailableGains[3] = 0.2;
			chanel.AvailableGains[4] = 0.02;
			chanel.AvailableGains[5] = 0.002;
			chanel.GainUnit = "mS";
			chanel.Gain = 200;
			chanel.UpperLimit = 200;
			// The lower limit is one twentieth of the range below zero, the same rule the
			// rescaling code applies: 200 gives -10.
			chanel.LowerLimit = -10;
			InputChannels.Add(chanel);
			IsEnabled = false;
			CanSample = true;
			MinRate = 1;
			MaxRate = 100;
			IsSampling = false;
			Range = CondRangeType.R200MS;
			kValue = 0;
			// NaN marks that the TDS factor has not been received, which ProcessData uses to
			// request k and TDS and to enable the device on the first TDS reply.
			tds = double.NaN;
		}

		/// <summary>
		/// Occurs when the calibration value changes.
		/// </summary>
		public event EventHandler IsCalibrationChanged;

		/// <summary>
		/// Uses the same text precedence as the other label updates: k if positive, else the TDS
		/// factor if positive, else the localised calibrate prompt.
		/// </summary>
		public override void UpdateStrings()
		{
			if (fTDSControl != null)
			{
				fTDSControl.Text = (kValue > 0 ? string.Format("k = {0}", kValue) : (tds > 0 ? string.Format("TDS factor = {0}", tds) : US2BApplication.PodLanguageSupport.GetString("Sensor_Calibrate", "Calibrate")));
			}
		}

		/// <summary>
		/// Checks one reply in a fixed order: error, range, k, TDS, single reading, sampling
		/// acknowledgement, then numeric sample lines, and anything else goes to the base class.
		/// Matching uses the lower-case copy, while most values are cut from the original text.
		/// </summary>
		public override void ProcessData(string data)
		{
			string lowerCaseData = data.ToLower();
			if (data.Contains("ERROR"))
			{
				System.Console.WriteLine("Conductivity: '{0}' received for port {1}", data.Replace("\r", "\\r").Replace("\n", "\\n"), Port.Name);
				return;
			}
			if (lowerCaseData.Contains(@"epu357 range") || lowerCaseData.Contains(@"conductivity range"))
			{
				// The offset lands just after " range " (7 characters) and the value runs to the
				// next space, so a reply containing " range 20 ..." gives "20".
				int offset = lowerCaseData.IndexOf(@" range ") + 7;
				string gainStr = data.Substring(offset, lowerCaseData.IndexOf(' ', offset + 1) - offset);
				double gain;
				ConvertString4Double(gainStr, out gain);
				ralviVoChannel chan = InputChannels[0];
				chan.Gain = gain;
				chan.UpperLimit = chan.Gain;
				// Limits follow the reported range: gain 20 gives 20 and -1, and with k = 1.5 they
				// become 30 and -1.5.
				chan.LowerLimit = -chan.Gain / 20;
				if (kValue > 0)
				{
					chan.UpperLimit = chan.UpperLimit * kValue;
					chan.LowerLimit = chan.LowerLimit * kValue;
				}
				else if (tds > 0)
				{
					chan.UpperLimit = chan.UpperLimit * tds;
					chan.LowerLimit = chan.LowerLimit * tds;
				}
				// Exact comparisons against the six available gains; any other value leaves Range
				// unchanged and only logs the reply.
				if (gain == 200)
					Range = CondRangeType.R200MS;
				else if (gain == 20)
					Range = CondRangeType.R20MS;
				else if (gain == 2)
					Range = CondRangeType.R2MS;
				else if (gain == 0.2)
					Range = CondRangeType.R200US;
				else if (gain == 0.02)
					Range = CondRangeType.R20US;
				else if (gain == 0.002)
					Range = CondRangeType.R2US;
				else
					System.Console.WriteLine("Conductivity: '{0}' received for port {1}", data.Replace("\r\n", "\\r\\n"), Port.Name);
				if (IsCalibrationChanged != null)
				{
					IsCalibrationChanged(this, EventArgs.Empty);
				}
				// tds still NaN means no TDS reply has been seen, so both calibration values are
				// requested and decimal places are set up again.
				if (double.IsNaN(tds))
				{
					// We lost k & TDS values.
					Port.SendString("show k");
					Port.SendString("show tds");
					this.SetUpDP();
				}
			}
			else if (lowerCaseData.Contains(@"epu357 k") || lowerCaseData.Contains(@"conductivity k"))
			{
				// "conductivity k " is 15 characters; when it is absent IndexOf returns -1, giving
				// 14, which switches to the "epu357 k " prefix of 9 characters.
				int offset = lowerCaseData.IndexOf(@"conductivity k") + 15;
				if (offset < 15)
					offset = lowerCaseData.IndexOf(@"epu357 k") + 9;
				int endOffset = lowerCaseData.IndexOf(' ', offset + 1);
				// Without a space after the word there is no "set" token, and k is treated as
				// cleared.
				if (endOffset > offset)
				{
					String kType = lowerCaseData.Substring(offset, endOffset - offset);
					// After "set", the next token up to the carriage return is k; "inf" or text
					// that fails to parse makes kValue NaN, which fails every > 0 test and leaves
					// the limits unscaled.
					if (kType.Equals("set"))
					{
						System.Console.WriteLine(" Conductivity: '{0}' received for port {1}", data.Replace("\r", "\\r").Replace("\n", "\\n"), Port.Name);
						offset = lowerCaseData.IndexOf(' ', endOffset + 1);
						endOffset = data.IndexOf('\r', offset + 1);
						kType = data.Substring(offset, endOffset - offset);
						if (kType.Trim().Equals("inf", StringComparison.InvariantCultureIgnoreCase))
						{
							kValue = double.NaN;
						}
						else
						{
							try
							{
								kValue = Convert.ToDouble(kType, System.Globalization.NumberFormatInfo.InvariantInfo);
							}
							catch
							{
								kValue = double.NaN;
							}
						}
						InputChannels[0].UnitName = "mS/cm";
						// Limits are rescaled whenever k is a positive number.
						if (kValue > 0)
						{
							InputChannels[0].UpperLimit = InputChannels[0].Gain * kValue;
							InputChannels[0].LowerLimit = -InputChannels[0].Gain * kValue / 20;
						}
						// A known TDS factor is reset to 0 when k is set, while NaN is kept so the
						// first TDS reply still enables the device.
						if (!double.IsNaN(tds))
							tds = 0;
					}
					else
					{
						// Any other word clears k and restores plain mS limits, but only if k was
						// nonzero, so repeated clears leave the channel untouched.
						if (kValue != 0)
						{
							kValue = 0;
							InputChannels[0].UnitName = "mS";
							InputChannels[0].UpperLimit = InputChannels[0].Gain;
							InputChannels[0].LowerLimit = -InputChannels[0].Gain / 20;
						}
					}
				}
				else
				{
					if (kValue != 0)
					{
						kValue = 0;
						InputChannels[0].UnitName = "mS";
						InputChannels[0].UpperLimit = InputChannels[0].Gain;
						InputChannels[0].LowerLimit = -InputChannels[0].Gain / 20;
					}
				}
				if (IsCalibrationChanged != null)
				{
					IsCalibrationChanged(this, EventArgs.Empty);
				}
				if (fTDSControl != null)
				{
					// Invoke runs the label update on the thread that owns the control.
					fTDSControl.Invoke(new EventHandler(delegate {
						fTDSControl.LinkVisited = kValue > 0 || tds > 0;
						fTDSControl.Text = (kValue > 0 ? string.Format("k = {0}", kValue) : (tds > 0 ? string.Format("TDS factor = {0}", tds) : US2BApplication.PodLanguageSupport.GetString("Sensor_Calibrate", "Calibrate")));
					}));
				}
			}
			else if (lowerCaseData.Contains(@"epu357 tds") || lowerCaseData.Contains(@"conductivity tds"))
			{
				// True only for the first TDS reply; it skips the limit reset below and enables
				// the device at the end.
				bool tdsChanged = double.IsNaN(tds);
				// "epu357 tds " is 11 characters and "conductivity tds " is 17; a missing first
				// match gives 10, which falls back to the second prefix.
				int offset = lowerCaseData.IndexOf(@"epu357 tds") + 11;
				if (offset < 11)
					offset = lowerCaseData.IndexOf(@"conductivity tds") + 17;
				int endOffset = lowerCaseData.IndexOf(' ', offset + 1);
				if (endOffset > offset)
				{
					String tdsType = data.Substring(offset, endOffset - offset);
					if (tdsType.Equals("set"))
					{
						System.Console.WriteLine(" Conductivity: '{0}' received for port {1}", data.Replace("\r", "\\r").Replace("\n", "\\n"), Port.Name);
						offset = lowerCaseData.IndexOf(' ', endOffset + 1);
						endOffset = data.IndexOf('\r', offset + 1);
						tdsType = data.Substring(offset, endOffset - offset);
						try
						{
							double newTDS;
							// On a failed parse tds still takes the out value, but the limits are
							// not rescaled.
							if (ConvertString4Double(tdsType, out newTDS))
							{
								tds = newTDS;
								InputChannels[0].UpperLimit = InputChannels[0].Gain * tds;
								InputChannels[0].LowerLimit = -InputChannels[0].Gain * tds / 20;
							}
							else
							{
								tds = newTDS;
							}
						}
						catch
						{
							tds = 0;
						}
						InputChannels[0].UnitName = "ppm";
						// Setting TDS zeroes k, mirroring the k branch that zeroes a known TDS
						// factor.
						kValue = 0;
					}
					else
					{
						// Limits and unit are restored only when an earlier reply had set a
						// nonzero factor; the first reply just records 0.
						if (!tdsChanged && tds != 0)
						{
							InputChannels[0].UnitName = "mS";
							InputChannels[0].UpperLimit = InputChannels[0].Gain;
							InputChannels[0].LowerLimit = -InputChannels[0].Gain / 20;
						}
						tds = 0;
					}
				}
				else
				{
					if (!tdsChanged && tds != 0)
					{
						InputChannels[0].UnitName = "mS";
						InputChannels[0].UpperLimit = InputChannels[0].Gain;
						InputChannels[0].LowerLimit = -InputChannels[0].Gain / 20;
					}
					tds = 0;
				}
				if (IsCalibrationChanged != null)
				{
					IsCalibrationChanged(this, EventArgs.Empty);
				}
				if (fTDSControl != null)
				{
					fTDSControl.Invoke(new EventHandler(delegate {
						fTDSControl.LinkVisited = kValue > 0 || tds > 0;
						fTDSControl.Text = (kValue > 0 ? string.Format("k = {0}", kValue) : (tds > 0 ? string.Format("TDS factor = {0}", tds) : US2BApplication.PodLanguageSupport.GetString("Sensor_Calibrate", "Calibrate")));
					}));
				}
				if (tdsChanged)
				{
					// The device has been identified
					IsEnabled = true;
				}
			}
			else if (lowerCaseData.Contains(" reading"))
			{
				try
				{
					// "reading" is 7 characters plus a space, so the value starts 8 characters on
					// and ends at the next space.
					int offset = lowerCaseData.IndexOf("reading") + 8;
					string voltStr = data.Substring(offset, lowerCaseData.IndexOf(' ', offset + 1) - offset);
					DataReceivedEventArgs eventData = new DataReceivedEventArgs();
					if (IsSampling)
					{
						// The time comes from the line count at fRate: the fourth line at 2 per
						// second is 1500 ms.
						eventData.Time = TimeSpan.FromMilliseconds(Math.Round(fLines * 1000 / fRate));
						++fLines;
					}
					else
						eventData.Time = TimeSpan.MinValue;
					eventData.Chan = 0;
					double param;
					ConvertString4Double(voltStr, out param);
					eventData.Value = param;
					// At 1.01 per second or more the device streams its own sample lines, handled
					// by the numeric branch, so single readings are only logged; below that no
					// sample command is sent, and these readings are what gets reported.
					if (IsSampling && fRate >= 1.01)
					{
						// Sampling data. calculated elsewhere
						System.Console.WriteLine("Conductivity.ProcessData: skip reading '{0}'", data.Replace("\r", "\\r").Replace("\n", "\\n"));
					}
					else
						OnDataReceived(eventData);
				}
				catch (Exception ex)
				{
					System.Console.WriteLine("Conductivity.ProcessData: '{0}' received for port {1}", data.Replace("\r", "\\r").Replace("\n", "\\n"), Port.Name);
					System.Console.WriteLine("  Exception {0}", ex);
					if (System.Diagnostics.Debugger.IsAttached)
						System.Diagnostics.Debugger.Break();
				}
			}
			else if (lowerCaseData.Contains(@"sample") || lowerCaseData.Contains(@"conductivity sampling"))
			{
				// In binary mode the port reads 4-byte blocks, one float each, which is the size
				// ProcessData(byte[]) decodes.
				if (lowerCaseData.Contains(@"sampling") && lowerCaseData.Contains(@"binary mode"))
				{
					Port.UseReadBytes = 1 * sizeof(float);
				}
				// Each sampling acknowledgement restarts the sample count that the timestamps are
				// derived from.
				fLines = 0;
			}
			else if (IsSampling || data[0] == '-' || (data[0] >= '0' && data[0] <= '9'))
			{
				try
				{
					DataReceivedEventArgs eventData = new DataReceivedEventArgs();
					eventData.Chan = 0;
					int offset = 0;
					// Decodes values while the cursor sits on a digit or minus sign. After each
					// value it skips the unit field sized by the active calibration, then an
					// optional 8-character field starting with 'O', then any CR and LF.
					while ((data[offset] == '-' || (data[offset] >= '0' && data[offset] <= '9')))
					{
						// Time in seconds is fLines / fRate: the tenth value at 5 per second gets
						// 1.8 s.
						eventData.Time = TimeSpan.FromSeconds(fLines / fRate);
						++fLines;
						int endOffset = data.IndexOf(' ', offset + 1);
						string voltStr = data.Substring(offset, endOffset - offset);
						double param;
						ConvertString4Double(voltStr, out param);
						eventData.Value = param;
						OnDataReceived(eventData);
						if (!double.IsNaN(tds) && tds > 0)
						{
							offset = endOffset + 3 + 1;	// 3 byte ID + 1 space
						}
						else if (kValue > 0)
						{
							offset = endOffset + 3 + 3;	// 3 byte ID + 3 space
						}
						else
						{
							offset = endOffset + 2 + 1;	// 2 byte ID + 1 space
						}
						// Each check stops the walk as soon as the cursor runs past the end of the
						// line.
						if (offset >= data.Length)
							break;
						if (data[offset] == 'O')
							offset += 7 + 1;
						if (offset >= data.Length)
							break;
						if (data[offset] == '\r')
							++offset;
						if (offset >= data.Length)
							break;
						if (data[offset] == '\n')
							++offset;
					};
				}
				catch (Exception ex)
				{
					System.Console.WriteLine("Conductivity: '{0}' received for port {1}", data.Replace("\r", "\\r").Replace("\n", "\\n"), Port.Name);
					System.Console.WriteLine("  Exception {0}", ex);
					if (System.Diagnostics.Debugger.IsAttached)
						System.Diagnostics.Debugger.Break();
				}
			}
			else
				base.ProcessData(data);
		}

		public override void ProcessData(byte[] data)
		{
			// A single event-args object is refilled and raised once per decoded float.
			DataReceivedEventArgs eventData = new DataReceivedEventArgs();
			eventData.Chan = 0;
			// Runs once per whole 4-byte group, and each pass decodes its own group.
			for (int offset = 0; offset + 4 <= data.Length; offset += 4)
			{
				eventData.Time = TimeSpan.FromSeconds(fLines / fRate);
				++fLines;
				// BitConverter reads the float in machine byte order; values outside the channel
				// limits are logged with their four bytes but are still raised.
				eventData.Value = BitConverter.ToSingle(data, offset);
				if (eventData.Value < InputChannels[0].LowerLimit || eventData.Value > InputChannels[0].UpperLimit)
					System.Console.WriteLine("Conductivity: {5}: 0x{0:x2}{1:x2}{2:x2}{3:x2} = {4}", data[offset], data[offset + 1], data[offset + 2], data[offset + 3], eventData.Value, eventData.Time);
				OnDataReceived(eventData);
			}
		}
		
		/// <summary>
		/// Applies the same limit rule as a range reply, then sends the range command. For gain 0.2
		/// with tds 500, the limits become 100 and -5.
		/// </summary>
		public override void SetGain(ralviVoChannel chan, double gain)
		{
			base.SetGain(chan, gain);
			chan.UpperLimit = chan.Gain;
			chan.LowerLimit = -chan.Gain / 20;
			if (kValue > 0)
			{
				chan.UpperLimit = chan.UpperLimit * kValue;
				chan.LowerLimit = chan.LowerLimit * kValue;
			}
			else if (tds > 0)
			{
				chan.UpperLimit = chan.UpperLimit * tds;
				chan.LowerLimit = chan.LowerLimit * tds;
			}
			if (gain == 200)
				Range = CondRangeType.R200MS;
			else if (gain == 20)
				Range = CondRangeType.R20MS;
			else if (gain == 2)
				Range = CondRangeType.R2MS;
			else if (gain == 0.2)
				Range = CondRangeType.R200US;
			else if (gain == 0.02)
				Range = CondRangeType.R20US;
			else if (gain == 0.002)
				Range = CondRangeType.R2US;
			// The gain is formatted with the invariant culture, so the device always receives a
			// dot decimal separator.
			Port.SendString(string.Format(CultureInfo.InvariantCulture, "set range {0} auto", gain));
		}

		/// <summary>
		/// Below 1.01 per second only the sampling flag is set, and values come from reading
		/// replies. Faster rates make the device stream, in binary above 50 per second and ASCII
		/// otherwise, with a count of duration times rate plus one when a duration is given: 10 per
		/// second over 3 s sends "sample ascii 10 31".
		/// </summary>
		public override void StartSampling(double rate, TimeSpan duration)
		{
			Console.WriteLine($"  Conductivity.StartSampling({Math.Round(1/rate, 3)}, {(int)(duration.TotalSeconds * rate) + 1})");
			fRate = rate;
			fLines = 0;
			if (fRate < 1.01)
				IsSampling = true;
			else
			{
				Port.UseReadLine = true;
				if (duration > TimeSpan.Zero)
					Port.SendString(string.Format("sample {0} {1} {2}", (rate > 50) ? "binary" : "ascii", (int)rate, (int)(duration.TotalSeconds * rate + 1)));
				else
					Port.SendString(string.Format("sample {0} {1}", (rate > 50) ? "binary" : "ascii", (int)rate));
				IsSampling = true;
			}
		}

		/// <summary>
		/// Only the streaming mode changed the port settings, so only that mode switches line and
		/// byte reading back and sends the empty string.
		/// </summary>
		public override void StopSampling()
		{
			IsSampling = false;
			if (fRate >= 1.01)
			{
				Port.UseReadLine = false;
				Port.SendString("");  // Ensure command gets processed
				Port.UseReadBytes = 0;
			}
		}

		/// <summary>
		/// A new link label is created and stored on each call, so later text updates reach only
		/// the most recent one; a blank spacer label follows it.
		/// </summary>
		public override void AddCommands(ralviVoChannel chan, FlowLayoutPanel panel)
		{
			AddDecPlace(chan, panel);
			panel.SuspendLayout();
			fTDSControl = new LinkLabel();
			if (fTDSControl != null)
			{
				fTDSControl.AutoSize = true;
				fTDSControl.LinkVisited = kValue > 0 || tds > 0;
				fTDSControl.Text = (kValue > 0 ? string.Format("k = {0}", kValue) : (tds > 0 ? string.Format("TDS factor = {0}", tds) : US2BApplication.PodLanguageSupport.GetString("Sensor_Calibrate", "Calibrate")));
				fTDSControl.LinkClicked += setTDS_LinkClicked;
				panel.Controls.Add(fTDSControl);
			}
			Label newLabel = new Label();
			newLabel.Visible = true;
			newLabel.Text = " ";
			panel.Controls.Add(newLabel);
			panel.ResumeLayout(true);
		}

		/// <summary>
		/// Brings forward an open calibration window tagged with this device; otherwise opens one
		/// below the link, shifted left to stay inside the working area.
		/// </summary>
		private void setTDS_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			foreach (Form frm in Application.OpenForms)
			{
				if (frm is US2BApplication.CondCalibration && frm.Tag == this)
				{
					frm.Select();
					return;
				}
			}
			Form newWin = new US2BApplication.CondCalibration(this);
			Point pos = new Point((sender as Control).Left, (sender as Control).Bottom);
			pos = (sender as Control).Parent.PointToScreen(pos);
			if (pos.X + newWin.Width > SystemInformation.WorkingArea.Right)
			{
				pos.X = SystemInformation.WorkingArea.Right - newWin.Width;
			}
			newWin.Location = pos;
			newWin.StartPosition = FormStartPosition.Manual;
			newWin.Tag = this;
			newWin.Text = Name + ": Units";
			newWin.Show((sender as Control).FindForm());
		}
	}
}
