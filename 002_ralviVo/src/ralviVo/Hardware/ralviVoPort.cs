using System;
using System.Security.Permissions;

namespace ralviVo.Hardware
{
	/// <summary>
	/// Delegate for an ralviVoDevice event that reports an error.
	/// </summary>
	public delegate void ErrorReceivedEventHandler(ralviVoDevice sender, ErrorReceivedEventArgs e);
}

namespace ralviVo.Hardware
{
	/// <summary>
	/// A device's serial port. SendString writes one command line and arms Timer for the reply
	/// timeout; reading the reply calls UnlockPort, which disarms it, and
	/// ralviVoHardware.timer_Tick handles a port that never answers. Commands are not held back
	/// while a reply is due: the unit answers them in turn, and under Mono replies are read on the
	/// same thread that may send the next command.
	/// </summary>
	public class ralviVoPort
	{
		/// <summary>
		/// Longer than the port's 3000 ms read timeout, so a slow reply is read before the port
		/// counts as silent.
		/// </summary>
		public const int ReplyTimeout = 5000;

		public ralviVoPort(System.IO.Ports.SerialPort port)
		{
			ComPort = port;
			Name = port.PortName;
			State = ralviVoPortState.NotChecked;
		}

		/// <summary>
		/// A port with no SerialPort of its own, for a unit that is run through EPU452Manager.
		/// </summary>
		public ralviVoPort(string name, bool runByManager)
		{
			Name = name;
			State = ralviVoPortState.NotChecked;
		}

		public System.IO.Ports.SerialPort ComPort { get; set; }
		public ralviVoPortState State { get; set; }
		public System.Threading.Timer Timer { get; set; }
		public ralviVoDevice Device { get; set; }
		public string Name { get; private set; }
		public string Description { get; set; }
		/// <summary>
		/// Above 0, replies are read as blocks of this many bytes (binary streaming).
		/// </summary>
		public int UseReadBytes { get; set; }
		/// <summary>
		/// Replies are read line by line (text streaming) instead of up to the "> " prompt.
		/// </summary>
		public bool UseReadLine { get; set; }
		/// <summary>
		/// Environment.TickCount when the last command was sent.
		/// </summary>
		public int LastSend { get; private set; }

		/// <summary>
		/// Writes txtSend as one line; an empty line stops a stream. counter is only used by the
		/// four-channel unit's ports.
		/// </summary>
		public virtual void SendString(string txtSend, long counter = -1)
		{
			LastSend = Environment.TickCount;
			if (Timer != null)
				Timer.Change(ReplyTimeout, System.Threading.Timeout.Infinite);
			try
			{
				if (US2BApplication.Program.LoggingTurnedOn)
					Console.WriteLine("Send( {0} ) to port {1}", txtSend, Name);
				ComPort.WriteLine(txtSend);
			}
			catch (Exception e)
			{
				Console.WriteLine("SendString: '{0}' not sent to port {1}: {2}", txtSend, Name, e.Message);
				UnlockPort();
			}
		}

		/// <summary>
		/// The reply has come (or will not come): stop its timeout.
		/// </summary>
		public void UnlockPort()
		{
			if (Timer != null)
				Timer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
		}

		public void Close()
		{
			UnlockPort();
			if (ComPort != null && ComPort.IsOpen)
				ComPort.Close();
		}
	}

	public class ErrorReceivedEventArgs : EventArgs
	{
	}
}
