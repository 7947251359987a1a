/*
 * An interface with members like a serial port's, so command code can read, write and configure a
 * port without depending on a concrete type.
 */
using System.IO.Ports;


namespace PodVuSerial { 
    public interface PortCommands {
	 	bool IsOpen {get; }
		int BytesToRead { get; }
		string ReadExisting();
		int BytesToWrite { get; }
		void DiscardInBuffer();
		void DiscardOutBuffer();

		/// <summary>
		/// Port settings have setters only. They are meant to be set before Open().
		/// </summary>
		int BaudRate { set; }
		Parity Parity { set; }
		StopBits StopBits { set; }
		int DataBits { set; }
		string PortName { set; }
		void Open();
		void Write(string data);
		void WriteLine(string data);
		string ReadLine();
		/// <summary>
		/// These add and remove handlers in place of a DataReceived event.
		/// </summary>
		void AddDataReceived(SerialDataReceivedEventHandler handle);
		void RemoveDataReceived(SerialDataReceivedEventHandler handle);
		
		void Close();
        void Dispose();


    }
}
