using System;
using System.Security.Permissions;

namespace ralviVo.Hardware
{
	/// <summary>
	/// Delegate for an ralviVoDevice event that reports an error.
	/// </summary>
	public delegate void ErrorReceivedEventHandler(ralviVoDevice sender, ErrorReceivedEventArgs e);
}
