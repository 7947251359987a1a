/*
 * Declares the option sets for gain ranges, thermocouple types and RTD modes, plus the delegate
 * types for channel and hardware events. ralviVoChannel raises its name, unit, gain and enabled
 * events only when a new value differs from the old one.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace ralviVo.Hardware
{
	#region general declaration
	public enum VlotageGainType
	{
		Normal_2V,
		High_200mV
	}

	/// <summary>
	/// Has the same two members as VlotageGainType but is a separate type, so a value of one needs
	/// an explicit cast to be used as the other.
	/// </summary>
	public enum pHGainType
	{
		Normal_2V,
		High_200mV
	}

	public enum ThermocoupleType
	{
		BType,
		EType,
		JType,
		KType,
		NType,
		RType,
		SType,
		TType,
		mVType,
		IPCType
	}

	public enum RTDMode
	{
		PT1k,
		Thermistor
	}
	#endregion


	/// <summary>
	/// Delegate for an ralviVoChannel event that does not require any arguments.
	/// </summary>
	public delegate void IsEnabledChangedEventHandler(ralviVoChannel sender, System.EventArgs e);
	public delegate void NameChangedEventHandler(ralviVoChannel sender, System.EventArgs e);
	public delegate void UnitNameChangedEventHandler(ralviVoChannel sender, System.EventArgs e);
	public delegate void GainChangedEventHandler(ralviVoChannel sender, System.EventArgs e);
	public delegate void PortAddedEventHandler(ralviVoHardware sender, PortAddedEventArgs e);
	public delegate void PortRemovedEventHandler(ralviVoHardware sender, PortRemovedEventArgs e);
	public delegate void ScanStoppedEventHandler(ralviVoHardware sender, System.EventArgs e);
	public delegate void SamplingStartedEventHandler(ralviVoHardware sender, System.EventArgs e);
	public delegate void SamplingStoppedEventHandler(ralviVoHardware sender, System.EventArgs e);
}
