/*
 * Drives a single-channel voltmeter on a serial port with 2000 mV and 200 mV ranges. A gain reply
 * sets the range, the mV unit and symmetric limits, and the first one also sets up decimal places
 * and enables the device. Reading replies become DataReceived events, and SetGain sends the
 * matching range command. Sampling sends no command: below 1.01 per second, readings are
 * timestamped from the line count, while faster rates make them logged and skipped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace ralviVo.Hardware
{
	public class VoltmeterDevice : ralviVoDevice
	{
		private string DeviceName = "epu300";
		
		/// <summary>
		/// Gets or sets the range of the Voltmeter Sensor.
		/// </summary>
		/// <value> The range of the Voltmeter sensor voltage </value> 
		[Browsable(true)]
		[DefaultValue(VlotageGainType.Normal_2V)]
		public VlotageGainType VoltageGain { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the voltage readings are to be multiplied by 1000 for presentation in millivolts.
		/// </summary>
		/// <value><c>true</c> if the measured voltage is to be multiplied; otherwise, <c>false</c>.</value>
		private bool fRaw_mV
		{
			// Always true, so Raw_mV reports millivolts whatever value is assigned.
			get { return true; }
		}

		public bool Raw_mV
		{
			get { return fRaw_mV; }
			// Any assignment, true or false, sets the mV unit and the limits for the current
			// VoltageGain: ±200 on the high gain, ±2000 otherwise.
			set
			{
				ralviVoChannel chan = InputChannels[0];
				chan.UnitName = "mV";
				if (VoltageGain == VlotageGainType.High_200mV)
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
		}

		public VoltmeterDevice()
		{
		}

		public VoltmeterDevice(ralviVoHardware hardware, ralviVoPort port) : base(hardware, port, ralviVoDevice.DeviceModeE.NotSelected)
		{
			Name = "Voltmeter isoPod";
			Name += this.PortString();
			NumberOfInputs = 1;
			InputChannels = new List<ralviVoChannel>();
			ralviVoChannel chanel = new ralviVoChannel(this)
			{
				Number = 0,
				Name = "Voltmeter",
				UnitName = "Volts",
				IsEnabled = true,
				NumberOfGains = 2,
				AvailableGains = new double[2]
			};
			chanel.AvailableGains[0] = 2000;
			chanel.AvailableGains[1] = 200;
			chanel.GainUnit = "mV";
			chanel.Gain = 2000;
			chanel.UpperLimit = 2000;
			chanel.LowerLimit = -2000;
			InputChannels.Add(chanel);
			IsEnabled = false;
			CanSample = true;
			MinRate = 1;
			MaxRate = 100;
			IsSampling = false;
			VoltageGain = VlotageGainType.Normal_2V;
			this.DecPlaces = -1;
		}

		public override void AddCommands(ralviVoChannel chan, FlowLayoutPanel panel)
		{
			AddDecPlace(chan, panel);
		}

		public override void ProcessData(string data)
		{
			string lowerCaseData = data.ToLower();
			if (data.Contains("ERROR"))
			{
				System.Console.WriteLine("pH: '{0}' received for port {1}", data.Replace("\r", "\\r").Replace("\n", "\\n"), Port.Name);
				return;
			}
			if (lowerCaseData.Contains(DeviceName + " gain"))
			{
				// The value starts after the device name plus " gain " (6 characters) and runs to
				// the carriage return, so "epu300 gain 200\r" gives 200.
				int offset = lowerCaseData.IndexOf(DeviceName + " gain") + DeviceName.Length + 6;
				int gain = Convert.ToInt32(data.Substring(offset, lowerCaseData.IndexOf('\r', offset + 1) - offset));
				ralviVoChannel chan = InputChannels[0];
				// Only 200 selects the high range; every other value falls back to 2000 mV.
				if (gain == 200)
				{
					chan.Gain = 200;
					chan.UnitName = "mV";
					chan.UpperLimit = 200;
					chan.LowerLimit = -200;
					VoltageGain = VlotageGainType.High_200mV;
				}
				else
				{
					chan.Gain = 2000;
					chan.UnitName = "mV";
					chan.UpperLimit = 2000;
					chan.LowerLimit = -2000;
					VoltageGain = VlotageGainType.Normal_2V;
				}
				// mFirstRun limits decimal-place setup and enabling to the first gain reply.
				if (mFirstRun)
				{
					mFirstRun = false;
					this.SetUpDP();
					this.IsEnabled = true;
				}
				return;
			}
			if (lowerCaseData.Contains("reading "))
			{
				try
				{
					DataReceivedEventArgs args = new DataReceivedEventArgs();
					if (IsSampling)
					{
						// Time comes from the line count: the third line at 4 per second is 500
						// ms.
						args.Time = TimeSpan.FromMilliseconds(Math.Round(fLines * 1000 / fRate));
						++fLines;
					}
					else
						args.Time = TimeSpan.MinValue;
					// The value is the third space-separated token of the lower-cased reply.
					string[] bits = lowerCaseData.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					args.Chan = 0;
					args.Values = new double[2];
					double dataValue;
					ConvertString4Double(bits[2], out dataValue);
					args.Value = dataValue;
					// At 1.01 per second or more these readings are only logged, never raised as
					// data.
					if (IsSampling && fRate >= 1.01)
					{
						// Sampling data. calculated elsewhere
						Console.WriteLine("pH.ProcessData: skip reading '{0}'", data.Replace("\r", "\\r").Replace("\n", "\\n"));
					}
					else
						OnDataReceived(args);
				}
				catch (Exception ex)
				{
					System.Console.WriteLine("pH: '{0}' received for port {1}", data.Replace("\r", "\\r").Replace("\n", "\\n"), Port.Name);
					System.Console.WriteLine("  Exception {0}", ex);
				}
				return;
			}
			base.ProcessData(data);
		}
		
		/// <summary>
		/// Any gain other than 200 sends the 2000 range command.
		/// </summary>
		public override void SetGain(ralviVoChannel chan, double gain)
		{
			base.SetGain(chan, gain);
			if (gain == 200)
			{
				Port.SendString("set range 200");
			}
			else
			{
				Port.SendString("set range 2000");
			}
		}

		public override void StartSampling(double rate, TimeSpan duration)
		{
			System.Console.WriteLine($"  pH.StartSampling({Math.Round(1/rate, 3)}, {(int)(duration.TotalSeconds * rate) + 1})");
			fRate = rate;
			fLines = 0;
			IsSampling = true;
		}

		/// <summary>
		/// The port settings are restored only when line reading is on.
		/// </summary>
		public override void StopSampling()
		{
			IsSampling = false;
			if (Port.UseReadLine)
			{
				Port.UseReadLine = false;
				Port.SendString("");  // Ensure command gets processed
				Port.UseReadBytes = 0;
			}
		}
	}
}
