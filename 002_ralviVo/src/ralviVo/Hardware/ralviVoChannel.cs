using System;
using System.IO.Ports;

namespace ralviVo.Hardware
{
	/// <summary>
	/// Delegate for an ralviVoChannel event that sends the value.
	/// </summary>
	public delegate void ValueReceivedEventHandler(ralviVoChannel sender, ValueReceivedEventArgs e);
}
