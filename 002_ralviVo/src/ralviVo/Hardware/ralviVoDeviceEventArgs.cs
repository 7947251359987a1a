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
