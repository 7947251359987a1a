using System;
using System.IO.Ports;

namespace ralviVo.Hardware
{
	/// <summary>
	/// Delegate for an ralviVoChannel event that sends the value.
	/// </summary>
	public delegate void ValueReceivedEventHandler(ralviVoChannel sender, ValueReceivedEventArgs e);
}

namespace ralviVo.Hardware
{
	/// <summary>
	/// One input of a device: its name, unit, gain and limits. Changes of name, unit, gain or
	/// enabled state and each new sample raise the matching event.
	/// </summary>
	public class ralviVoChannel
	{
		private string mName;
		private string mUnitName;
		private double mGain;
		private bool mIsEnabled;

		public ralviVoChannel(ralviVoDevice device)
		{
			Device = device;
		}

		public event ValueReceivedEventHandler ValueReceived;
		public event IsEnabledChangedEventHandler IsEnabledChanged;
		public event NameChangedEventHandler NameChanged;
		public event UnitNameChangedEventHandler UnitNameChanged;
		public event GainChangedEventHandler GainChanged;
		public event ChanSamplingStartedEventHandler SamplingStarted;
		public event ChanSamplingStoppedEventHandler SamplingStopped;

		public ralviVoDevice Device { get; private set; }
		public int Number { get; set; }
		public string GainUnit { get; set; }
		public int NumberOfGains { get; set; }
		public double[] AvailableGains { get; set; }
		public double UpperLimit { get; set; }
		public double LowerLimit { get; set; }
		public double UpperLimitMax { get; set; }
		public double LowerLimitMin { get; set; }
		public bool LimitMaxMinSet { get; set; }

		public string Name
		{
			get { return mName; }
			set
			{
				if (mName != value)
				{
					mName = value;
					if (NameChanged != null)
						NameChanged(this, EventArgs.Empty);
				}
			}
		}

		public string UnitName
		{
			get { return mUnitName; }
			set
			{
				if (mUnitName != value)
				{
					mUnitName = value;
					if (UnitNameChanged != null)
						UnitNameChanged(this, EventArgs.Empty);
				}
			}
		}

		public double Gain
		{
			get { return mGain; }
			set
			{
				if (mGain != value)
				{
					mGain = value;
					if (GainChanged != null)
						GainChanged(this, EventArgs.Empty);
				}
			}
		}

		public bool IsEnabled
		{
			get { return mIsEnabled; }
			set
			{
				if (mIsEnabled != value)
				{
					mIsEnabled = value;
					if (IsEnabledChanged != null)
						IsEnabledChanged(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// The latest value; setting it raises ValueReceived.
		/// </summary>
		public double Sample
		{
			set
			{
				if (ValueReceived != null)
					ValueReceived(this, new ValueReceivedEventArgs { Value = value });
			}
		}

		/// <summary>
		/// Called by the device when its sampling starts or stops.
		/// </summary>
		internal void OnSamplingChanged(bool sampling)
		{
			if (sampling && SamplingStarted != null)
				SamplingStarted(this, EventArgs.Empty);
			if (!sampling && SamplingStopped != null)
				SamplingStopped(this, EventArgs.Empty);
		}
	}

	public class ValueReceivedEventArgs : EventArgs
	{
		public double Value { get; set; }
	}
}
