using System;

namespace ralviVo.Hardware
{

    /// <summary>
    /// Carries one sample: channel, time and value.
    /// </summary>
    public delegate void DataReceivedEventHandler(ralviVoDevice sender, DataReceivedEventArgs e);
    public delegate void DeviceSamplingStartedEventHandler(ralviVoDevice sender, EventArgs e);
    public delegate void DeviceSamplingStoppedEventHandler(ralviVoDevice sender, EventArgs e);
	public delegate void ChanSamplingStartedEventHandler(ralviVoChannel sender, EventArgs e);
	public delegate void ChanSamplingStoppedEventHandler(ralviVoChannel sender, EventArgs e);
	public delegate void DeviceAddedEventHandler(ralviVoHardware sender, DeviceAddedEventArgs e);
	/// <summary>
	/// Added events come from the hardware object; removed events come from the device itself.
	/// </summary>
	public delegate void DeviceRemovedEventHandler(ralviVoDevice sender, DeviceRemovedEventArgs e);
}

namespace ralviVo.Hardware
{
    /// <summary>
    /// Chan is the channel number, or -1 when Values holds one value per channel. Time is the
    /// time since sampling started, or TimeSpan.MinValue for a reading taken outside sampling.
    /// </summary>
    public class DataReceivedEventArgs : EventArgs
    {
        public int Chan { get; set; }
        public TimeSpan Time { get; set; }
        public double Value { get; set; }
        public double[] Values { get; set; }
    }

    public class DeviceAddedEventArgs : EventArgs
    {
        public ralviVoDevice Device { get; set; }
    }

    public class DeviceRemovedEventArgs : EventArgs
    {
    }

    public class PortAddedEventArgs : EventArgs
    {
        public ralviVoPort Port { get; set; }
    }

    public class PortRemovedEventArgs : EventArgs
    {
        public ralviVoPort Port { get; set; }
    }
}
