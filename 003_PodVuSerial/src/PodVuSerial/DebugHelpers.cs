/*
 * Holds debug-output settings and the shared BufferLogger text buffer, and declares two
 * PortCommands classes that forward each call to a System.IO.Ports.SerialPort they create in their
 * constructor. BufferLogger keeps one static StringBuilder for every instance, guarded by a static
 * lock object. A per-instance EnabledBuffer flag decides whether that instance writes to the
 * buffer and reads from it. Every note is forwarded to UdpSender and vellaNoDebug whether or not
 * buffering is on.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace PodVuSerial
{
    public class DebugPipeConnect
    {
        /// <summary>
        /// Reserved port name that COMPortTools.Open checks for and refuses, returning false
        /// instead of trying to open it as a COM port.
        /// </summary>
        public const String EPU452Pipe = "EPU452Pipe";
    }

    public class DebugGlobals
    {
        /// <summary>
        /// Debug endpoint settings: UDP is on and TCP off by default, and both point at the
        /// loopback address on port 8001.
        /// </summary>
        static public Boolean UDPEnabled = true;
        static public String UDP_IP_Address = "127.0.0.1";
        static public Int32 UDP_IP_Port = 8001;
        
        static public Boolean TCPEnabled = false;
        static public String TCP_IP_Address = "127.0.0.1";
        static public Int32 TCP_IP_Port = 8001;
    }

    public class UdpSender
    {
        static public void SendMessage(String message)
        {
        }
        static public void SendMessage(String hostname, Int32 port, String message)
        {
        }
    }
    
    public class BufferLogger
    {
        /// <summary>
        /// Only Normal notes reach the shared buffer; AddToBuffer returns before buffering any
        /// other level, so Threading notes go only to UdpSender and the debug writer.
        /// </summary>
        public enum DebugLevel
        {
            Normal = 0,
            Threading = 2,
        };

        /// <summary>
        /// Static, so one lock covers the single shared BufferString across all instances;
        /// SerialThread.spSerial_DataReceived takes this same lock when it appends to the buffer
        /// directly.
        /// </summary>
        protected static readonly object _BufferLocker = new object();
        public BufferLogger()
        {
            lock (_BufferLocker)
            {
                if (BufferString != null) BufferString.Clear();
            }
        }
        /// <summary>
        /// All loggers share this buffer. Constructing any BufferLogger empties it and drops
        /// whatever it held.
        /// </summary>
        public static System.Text.StringBuilder BufferString { get; set; }
        /// <summary>
        /// Per-instance switch over a static buffer, so two loggers can disagree about whether the
        /// one shared buffer is in use.
        /// </summary>
        public Boolean EnabledBuffer { get; set; }


        /// <summary>
        /// Returns the previous EnabledBuffer value so a caller can restore it later. The
        /// 16000-character buffer is created only the first time buffering is turned on; turning it
        /// off keeps the existing buffer and its text.
        /// </summary>
        public Boolean TurnBufferOn(Boolean buffOn)
        {

            Boolean retV = EnabledBuffer;

            EnabledBuffer = buffOn;
            if (this.EnabledBuffer)
            {
                if (BufferString == null) BufferString = new System.Text.StringBuilder(16000);
            }
            return retV;
        }


        /// <summary>
        /// UDP and the debug writer get the note before any filtering. A note is appended only when
        /// its level is Normal and this instance has buffering enabled, so a disabled logger never
        /// touches BufferString.
        /// </summary>
        public void AddToBuffer(String note, DebugLevel level = DebugLevel.Normal)
        {
            UdpSender.SendMessage("Message:" + note + "\n");
            ralviVo.vellaNoDebug.DebugWriteLine(note);
            if (level != DebugLevel.Normal) return;
            if (EnabledBuffer != true) return;
            lock (_BufferLocker)
            {
                BufferString.AppendLine(note);
            }
        }
        /// <summary>
        /// Returns an empty string when this instance has buffering off, even if other loggers
        /// filled the buffer. The snapshot and the Remove run under one lock, so no append from
        /// another thread can land between them.
        /// </summary>
        public string GetBuffer()
        {
            if (EnabledBuffer != true) return "";
            string outP;
            lock ((_BufferLocker))
            {
                outP = BufferString.ToString();
                BufferString.Remove(0, Math.Max(0, BufferString.Length - 1));
            }
            return outP;
        }
    }

    /// <summary>
    /// Adapter over a real SerialPort; the line settings are write-only, so callers cannot read
    /// back what they set.
    /// </summary>
    class SerialPortCommands : PortCommands
    {
        protected System.IO.Ports.SerialPort mEcorderSerial;

        public SerialPortCommands()
        {
            this.mEcorderSerial = new System.IO.Ports.SerialPort();
        }

        public bool IsOpen
        {
            get { return this.mEcorderSerial.IsOpen; }
        }
        
        public int BytesToRead
        {
            get { return this.mEcorderSerial.BytesToRead; }
        }
        
        public string ReadExisting()
        {
            return this.mEcorderSerial.ReadExisting();
        }

        public string ReadLine()
        {
            return this.mEcorderSerial.ReadLine();
        }

        public int BytesToWrite
        {
            get { return this.mEcorderSerial.BytesToWrite; }
        }

        public void DiscardInBuffer()
        {
            this.mEcorderSerial.DiscardInBuffer();
        }

        public void DiscardOutBuffer()
        {
            this.mEcorderSerial.DiscardOutBuffer();
        }

        public int BaudRate
        {
            set { this.mEcorderSerial.BaudRate = value; }
        }

        public System.IO.Ports.Parity Parity
        {
            set { this.mEcorderSerial.Parity = value; }
        }

        public System.IO.Ports.StopBits StopBits
        {
            set { this.mEcorderSerial.StopBits = value; }
        }

        public int DataBits
        {
            set { this.mEcorderSerial.DataBits = value; }
        }

        public String PortName
        {
            set { this.mEcorderSerial.PortName = value; }
        }

        public void Open()
        {
            this.mEcorderSerial.Open();
        }

        public void Write(string data)
        {
            this.mEcorderSerial.Write(data);
        }

        public void Close()
        {
            this.mEcorderSerial.Close();
        }
        public void Dispose()
        {
            this.mEcorderSerial.Dispose();
        }
        public void WriteLine(string data)
        {
            this.mEcorderSerial.WriteLine(data);
        }
        /// <summary>
        /// Handler registration goes through MonoDataReceived with the port passed in, rather than
        /// through the port's DataReceived event as PipeCommands does.
        /// </summary>
        public void AddDataReceived(System.IO.Ports.SerialDataReceivedEventHandler handle)
        {
            MonoDataReceived.Add(this.mEcorderSerial, handle);
        }

        public void RemoveDataReceived(System.IO.Ports.SerialDataReceivedEventHandler handle)
        {
            MonoDataReceived.Remove(this.mEcorderSerial, handle);
        }
    }

    /// <summary>
    /// Same forwarding as SerialPortCommands, and it is also backed by a SerialPort.
    /// </summary>
    class PipeCommands : PortCommands
    {
        protected System.IO.Ports.SerialPort mEcorderSerial;

        public PipeCommands()
        {
            this.mEcorderSerial = new System.IO.Ports.SerialPort();
        }

        public bool IsOpen
        {
            get { return this.mEcorderSerial.IsOpen; }
        }

        public int BytesToRead
        {
            get { return this.mEcorderSerial.BytesToRead; }
        }

        public string ReadExisting()
        {
            return this.mEcorderSerial.ReadExisting();
        }

        public string ReadLine()
        {
            return this.mEcorderSerial.ReadLine();
        }

        public int BytesToWrite
        {
            get { return this.mEcorderSerial.BytesToWrite; }
        }

        public void DiscardInBuffer()
        {
            this.mEcorderSerial.DiscardInBuffer();
        }

        public void DiscardOutBuffer()
        {
            this.mEcorderSerial.DiscardOutBuffer();
        }

        public int BaudRate
        {
            set { this.mEcorderSerial.BaudRate = value; }
        }

        public System.IO.Ports.Parity Parity
        {
            set { this.mEcorderSerial.Parity = value; }
        }

        public System.IO.Ports.StopBits StopBits
        {
            set { this.mEcorderSerial.StopBits = value; }
        }

        public int DataBits
        {
            set { this.mEcorderSerial.DataBits = value; }
        }

        public String PortName
        {
            set { this.mEcorderSerial.PortName = value; }
        }

        public void Open()
        {
            this.mEcorderSerial.Open();
        }

        public void Write(string data)
        {
            this.mEcorderSerial.Write(data);
        }

        public void Close()
        {
            this.mEcorderSerial.Close();
        }
        public void Dispose()
        {
            this.mEcorderSerial.Dispose();
        }
        public void WriteLine(string data)
        {
            this.mEcorderSerial.WriteLine(data);
        }
        public void AddDataReceived(System.IO.Ports.SerialDataReceivedEventHandler handle)
        {
            // Subscribes straight to the SerialPort event; RemoveDataReceived detaches a handler
            // that compares equal to the one given here.
            this.mEcorderSerial.DataReceived += handle;
        }

        public void RemoveDataReceived(System.IO.Ports.SerialDataReceivedEventHandler handle)
        {
            this.mEcorderSerial.DataReceived -= handle;
        }


    }
}
