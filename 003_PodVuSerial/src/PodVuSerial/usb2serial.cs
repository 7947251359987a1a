/*
 * Finds USB serial devices by vendor and product ID in the Windows registry, checks that their COM
 * ports can be opened, and runs a command-and-reply exchange with the device. COMPortTools covers
 * discovery, opening, flushing and closing. SerialThread adds a writer loop and a DataReceived
 * handler that hand control back and forth through an AutoResetEvent. A command moves from the
 * controller signal to ComPortWriterThread, then SendData writes it and blocks.
 * spSerial_DataReceived collects the expected lines, passes them to mC4DCommands, and releases
 * both the writer and the controller. ComPortOpen is the shared flag: SerialOpenPort sets it,
 * Disconnect clears it, and clearing it ends the writer loop.
 */
using System;
using System.Collections.Generic;
using SerialSharedNS;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using System.Threading;
using System.IO.Ports;
using System.Windows.Forms;
using ralviVo;

namespace PodVuSerial
{
	/// <summary>
	/// Subclasses supply spSerial_DataReceived, which Open attaches to the port once the port is
	/// open and flushed.
	/// </summary>
	public abstract class COMPortTools : BufferLogger
    {
        /// <summary>
        /// ID strings in the hex form used inside registry key names; GetDeviceList scans with
        /// VIDEPU452 and PIDEPU452.
        /// </summary>
        public const String VIDEPU452 = "230E";
        protected const String VIDPod = "403E";
        protected const String PIDPod = "6001";
        protected const String PIDEPU452 = "0304";

        /// <summary>
        /// Null until Open runs, so ClearBuffer and the writer and reader paths all need a
        /// successful Open first.
        /// </summary>
        protected PortCommands mEcorderSerial;
        protected abstract void spSerial_DataReceived(object sender, SerialDataReceivedEventArgs e);

        public bool ComPortOpen { get; set; }

        public COMPortTools()
        {
            this.ComPortOpen = false;
        }
        // look through all the devices in the system and find all the available COM port numbers
        public List<SerialSharedNS.SharedStruct> GetDeviceList()
        {
            ralviVo.vellaNoDebug.DebugWriteLine("GetDeviceList");
            try
            {
                List<SharedStruct> k2 = ComPortNames(VIDEPU452, PIDEPU452);
                ralviVo.vellaNoDebug.DebugWriteLine("Try GetDeviceList");
                List<SharedStruct> retS = new List<SharedStruct>();
                if (k2.Count > 0)
                {
                    ralviVo.vellaNoDebug.DebugWriteLine("Count" + k2.Count.ToString());
                    String[] sp = SerialPort.GetPortNames();
                    foreach (String lP in sp)
                    {
                        foreach (SharedStruct pod in k2)
                        {
                            ralviVo.vellaNoDebug.DebugWriteLine("looking " + lP);
                            // Port names must match exactly, such as "COM5", for a registry entry
                            // to count as present.
                            if (pod.mComPort.Equals(lP))
                            {
								// dont allow the same COM port to show again
								ralviVo.vellaNoDebug.DebugWriteLine("Is IsPortAvailable " + lP);
								// Opening the port briefly is the test; a port that another
								// program already holds fails to open and is left out.
								if (IsPortAvailable(lP))
								{
									pod.mAvailable = true;
									ralviVo.vellaNoDebug.DebugWriteLine("Found " + lP);
									retS.Add(pod);
								}
								ralviVo.vellaNoDebug.DebugWriteLine("Was Found  " + pod.mAvailable);
                            }
                        }
                    }
                }
                ralviVo.vellaNoDebug.DebugWriteLine("Return GetDeviceList");
                return retS;
            }
            catch
            {
                // Exceptions are not passed to the calling function
                Console.WriteLine("GetDeviceList: try-catch ");
            }
            // Returns null after any exception but an empty list when nothing matches, so callers
            // have to handle both.
            return null;
        }

        public bool SerialOpenPort(String port)
        {
            // ComPortOpen mirrors Open's result, and the writer loop and Disconnect both read it.
            this.ComPortOpen = Open(port);
            return this.ComPortOpen;
        }
        /// <summary>
        /// Probes a port by opening a throwaway SerialPort at 115200 baud. It returns true only if
        /// Open succeeded, and any port it opened is flushed and closed before it returns.
        /// </summary>
        public Boolean IsPortAvailable(string comPort)
        {
            vellaNoDebug.DebugWriteLine("System.IO.Ports.SerialPort");
            System.IO.Ports.SerialPort slp = new System.IO.Ports.SerialPort();
			slp.BaudRate = 115200;
            slp.PortName = comPort;
            Boolean st = false;
            vellaNoDebug.DebugWriteLine("IsPortAvailable");
            try
            {
				
                slp.Open();
                st = true;
            }
            catch
            {
                st = false;
            }
            vellaNoDebug.DebugWriteLine("looking worked " + st.ToString());
            vellaNoDebug.DebugWriteLine("Open " + slp.IsOpen.ToString());
            if (slp.IsOpen)
            {
                try
                {
                    if ((slp != null) && (slp.IsOpen))
                    {
                        slp.DataReceived -= new SerialDataReceivedEventHandler(this.spSerial_DataReceived);
                        // Repeats until both queues report zero, because data can keep arriving
                        // while the buffers are being discarded.
                        while ((slp.BytesToRead != 0) ||
                            (slp.BytesToWrite != 0))
                        {
                            slp.DiscardInBuffer();
                            slp.DiscardOutBuffer();
                        }
                        // Pauses of 500 ms on each side of Close, so a full probe of an available
                        // port takes at least one second.
                        Thread.Sleep(500);
                        slp.Close();
                        slp.Dispose();
                        Thread.Sleep(500);
                    }
                }
                catch
                {
                }
            }
            vellaNoDebug.DebugWriteLine("Close port done");
            return st;
        }

        public void ClearBuffer()
        {
            if (mEcorderSerial.IsOpen)
            {
                // A short pause lets bytes still in transit arrive before draining. Drained text
                // is sent to UDP rather than dropped silently.
                Thread.Sleep(10);
                try
                {
                    while (mEcorderSerial.BytesToRead > 0)
                    {
                        String info = mEcorderSerial.ReadExisting();
                        UdpSender.SendMessage("EAT2--- " + info + " ---End Eat2\n");
                    }
                }
                catch (System.IO.IOException)
                {
                    // Lost the port, as when a command cannot be written
                    Disconnect();
                }
            }
        }
        /// <summary>
        /// Discards without reading and loops until both queues are empty; Open calls it right
        /// after the start character is written.
        /// </summary>
        private void ClearAllBuffers()
        {
            while ((mEcorderSerial.BytesToRead != 0) ||
                    (mEcorderSerial.BytesToWrite != 0))
            {
                mEcorderSerial.DiscardInBuffer();
                mEcorderSerial.DiscardOutBuffer();
            }
        }
        /// <summary>
        /// Builds a fresh SerialPortCommands at 115200 baud, no parity, one stop bit and 8 data
        /// bits, then opens it, writes ESC and flushes. It returns false for a null name, the pipe
        /// name or an expected open failure.
        /// </summary>
        public Boolean Open(String port)
        {
            if (port == null) return false;
            if (port.Equals(DebugPipeConnect.EPU452Pipe))
            {
                // We can not open a pipe with this class.
                return false;
            }

			mEcorderSerial = new SerialPortCommands();
			mEcorderSerial.BaudRate = 115200;
			mEcorderSerial.Parity = System.IO.Ports.Parity.None;
			mEcorderSerial.StopBits = System.IO.Ports.StopBits.One;
			mEcorderSerial.DataBits = 8;
			
			mEcorderSerial.PortName = port;
			try
			{
				mEcorderSerial.Open();
				// Need to send a character to start communications
				Char key = '\x1B';
				mEcorderSerial.Write(key.ToString());
				ClearAllBuffers();
			}
			catch (System.Exception ex)
			{
				// Only argument, I/O and access-denied errors become a false result; any other
				// exception type is rethrown to the caller.
				if ((ex is ArgumentException) ||
                    (ex is System.IO.IOException) ||
					(ex is System.UnauthorizedAccessException))
				{
					Disconnect();
					return false;
				}
				throw;
			}
			
			// The handler is attached only after the flush, so bytes already buffered at that
			// point never reach spSerial_DataReceived.
			mEcorderSerial.AddDataReceived(new SerialDataReceivedEventHandler(spSerial_DataReceived));
            return true;
        }

        public void Disconnect()
        {
            // Clearing the flag first makes a second call return at once and also stops the
            // ComPortWriterThread loop on its next check.
            if (!this.ComPortOpen) return;
            this.ComPortOpen = false;
            try
            {
                System.Threading.Thread.Sleep(50); // give the EPU452 time to respond
                // A new delegate instance still removes the earlier subscription, because
                // delegates compare equal by target and method.
                mEcorderSerial.RemoveDataReceived(new SerialDataReceivedEventHandler(this.spSerial_DataReceived));
                while ((mEcorderSerial.BytesToRead != 0) ||
                    (mEcorderSerial.BytesToWrite != 0))
                {
                    mEcorderSerial.DiscardInBuffer();
                    mEcorderSerial.DiscardOutBuffer();
                }
                Thread.Sleep(100);
                // Any exception from closing or disposing is swallowed, so Disconnect never
                // throws.
                mEcorderSerial.Close();
                mEcorderSerial.Dispose();
                System.Threading.Thread.Sleep(100);
            }
            catch
            {
            }
        }
        public Boolean Checkstatus()
        {
            return this.ComPortOpen;
        }
        // Scan all the device that have this VID PID
        static public List<SharedStruct> ComPortNames(String VID, String PID)
        {
            List<SharedStruct> lisS = new List<SharedStruct>();
            try
            {
                // With VID "230E" and PID "0304" the pattern is "^VID_230E.PID_0304"; the dot
                // matches any single character, so "VID_230E&PID_0304" matches, and case is
                // ignored.
                String pattern = String.Format("^VID_{0}.PID_{1}", VID, PID);
                Regex _rx = new Regex(pattern, RegexOptions.IgnoreCase);
                RegistryKey localMachine = Registry.LocalMachine;
                RegistryKey rkEnum = localMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum");
                foreach(String s in rkEnum.GetSubKeyNames())
                {
                    RegistryKey rkSubEnum = rkEnum.OpenSubKey(s);
                    foreach(String s1 in rkSubEnum.GetSubKeyNames())
                    {
                        if (_rx.Match(s1).Success)
                        {
                            RegistryKey rkSubEnum1 = rkSubEnum.OpenSubKey(s1);
                            foreach(String s2 in rkSubEnum1.GetSubKeyNames())
                            {
                                RegistryKey rkSubEnum2 = rkSubEnum1.OpenSubKey(s2);
                                if (rkSubEnum2 != null)
                                {
                                    String frName = (String)rkSubEnum2.GetValue("FriendlyName");
                                    RegistryKey key = rkSubEnum2.OpenSubKey("Device Parameters");
                                    if (key != null)
                                    {
                                        lisS.Add(new SharedStruct((String)key.GetValue("PortName"), frName, false, (String)key.GetValue("PortName"),VID, PID));
                                    }
                                }
							}
                        }
                    }
                }
            }
            catch
            {
                // Exceptions are not passed to the calling function
                Console.WriteLine("ComPortNames: try-catch ");
            }
            // After an exception the list still holds the entries found before the failure, so a
            // partial result looks like a successful one.
            return lisS;
        }
	}

    
    public class SerialThread : COMPortTools
    {
        public SerialThread(Controller controller)
        {
            // Buffering starts off; the controller is kept so completion can be signalled back to
            // it.
            this.EnabledBuffer = false;
            this.mController = controller;   // Save the controller so we can send the results back
        }  
        /*******************************************************
         * It is assumed that all commands are passed into
         * this thread from the calling function. It is also 
         * assumed that a command comes back. 
         * 
         * Once a command is received is is pushed back up to 
         * the calling function.
         * 
         * *******************************************************/
        // Keep a lock state
        private System.Threading.EventWaitHandle mResultsLock = new System.Threading.AutoResetEvent(false);
        /// <summary>
        /// Rises on each Set and falls on each completed wait. It feeds only the UDP trace, because
        /// an AutoResetEvent folds repeated Sets into a single release.
        /// </summary>
        public int lockCounter = 0;
        public static readonly Object SerialThreadLock = new Object();

        /// <summary>
        /// Called from the receive handler to release the writer blocked in Wait_OperationComplete.
        /// A Set that comes before the wait leaves the event signalled, so the next wait returns at
        /// once.
        /// </summary>
        public void SendSignal_OperationComplete(String comandAtStart)
        {
            lock (SerialThreadLock)
            {
                this.mResultsLock.Set();
                lockCounter++;
		        UdpSender.SendMessage("Lock:SendSignal_OperationComplete:   " 
                    + lockCounter + "     " + comandAtStart + "\n");
            }
        }
        /// <summary>
        /// The wait takes place outside SerialThreadLock, so the receive thread can still get the
        /// lock and call Set.
        /// </summary>
        public void Wait_OperationComplete(String comandAtStart)
        {
            mResultsLock.WaitOne();
            lock (SerialThreadLock)
            {
                lockCounter--;
                UdpSender.SendMessage("Lock:Wait_OperationComplete:     " + 
                    lockCounter + "      " + comandAtStart + "\n");
            }
        }
        // Wait for a command, send the command to the serial port
        //      then wait for the results to come back.
        public SerialCommands mC4DCommands;
        Controller mController;

        /// <summary>
        /// Runs until ComPortOpen is cleared. Each pass waits for the controller to publish a
        /// command and sends its get or set form according to mMode. It blocks inside SendData
        /// until the reply has been processed.
        /// </summary>
        public void ComPortWriterThread()
        {
            Boolean retV=true;
            while (this.ComPortOpen)
            {
                try
                {
                    // A null command or a closed port after the wake-up skips the send, and the
                    // loop goes back to waiting.
                    mController.Wait_4Command2BeSet("Waiting for Command to be set....");
                    if ((mC4DCommands != null) && (this.ComPortOpen))
                    {
                        if (mC4DCommands.mMode == Mode.GetInfo)
                        {
                            retV = SendData(mC4DCommands.GetCommand());
                        }
                        else if (mC4DCommands.mMode == Mode.SetInfo)
                        {
                            retV = SendData(mC4DCommands.SetCommand());
                        }
                        // SendData returns false only when writing or waiting threw, which is
                        // treated as a lost port.
                        if (retV == false)
                        {
                            // Lost the port
                            Disconnect();
                        }
                    }
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// WriteLine appends the port's NewLine to the command. Waiting on the event before
        /// returning makes the writer and reader strictly take turns, one command at a time.
        /// </summary>
        private Boolean SendData(String data)
        {
            try
            {
				mEcorderSerial.WriteLine(data);
                UdpSender.SendMessage("+++Command+++: " + data + "\n");
                Wait_OperationComplete(data);  // WaitOne will return true when the serial completes.
                return true;
            }
            catch
            {
                return false;
            }
        }
         
        ///*****************************************
        // This might be easier with regular expressions
        // But, is it necessary????
        protected override void spSerial_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {   // Data from the serial port comes in here
            // when data has been processed then
            // a mReadyLock.Set();
            System.Threading.Thread.Sleep(10); // give the EPU452 time to respond
            
            // Runs on the SerialPort event thread. It collects exactly LineCount() reply lines for
            // the current command, drops noise lines, stores the result and signals completion
            // once per command.
            List<string> allparts = new List<string>();
            String localStr = "";

            // When there is no command, its results are to be thrown away, or no lines are
            // expected, everything pending is read and sent to UDP. The method returns without
            // storing a result or signalling.
            if ((mC4DCommands == null) || (mC4DCommands.ThrowAwayResults()) ||
                (mC4DCommands.LineCount() == 0))
            {
                while(mEcorderSerial.BytesToRead > 0)
                {
                    String info = mEcorderSerial.ReadExisting();
                    UdpSender.SendMessage("EAT:" + info + "\n");
					System.Threading.Thread.Sleep(50);
                }
                try
                {
                    // Logged at Threading level, so AddToBuffer sends it to UDP but never appends
                    // it to the shared buffer.
                    this.AddToBuffer("mReadyLock.Set:" + (mC4DCommands != null ? mC4DCommands.GetCommand() : ""), DebugLevel.Threading);
                }
                catch
                {
                }

                return;
            }
			// Target number of useful lines; the loop below keeps polling every 10 ms until that
			// many are gathered or the port fails.
			int count = mC4DCommands.LineCount();

			// line terminator is  \r\n
			while (allparts.Count < count)
            {
                try
                {
                    if (mEcorderSerial.IsOpen)
                    {
                        while (mEcorderSerial.BytesToRead > 0)
                        {
                            // ReadLine splits on the port's NewLine, which is "\n" by default, so
                            // a trailing "\r" can remain; the replacements remove any CR or LF
                            // left over.
                            String lineStr = mEcorderSerial.ReadLine();
                            lineStr = lineStr.Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                            // Blank and one-character lines are dropped; for example "OK" is kept
                            // but a lone "0" or ">" is not.
                            if (lineStr.Length > 1)
                            {
                                allparts.Add(lineStr);
                            }
                        }
                        // Filtering on every pass keeps warnings from counting toward the target.
                        // Reading "OK", "Warning x" and "12" with a count of 2 leaves ["OK","12"],
                        // which ends the loop.
                        CleanUpData(ref allparts);
                    }
                }
                catch (System.InvalidOperationException)
                {
                }
                catch (System.IO.IOException)
                {
                    // The port has gone (unit unplugged or switched off): no more lines will come.
                    Disconnect();
                    // Leaves the loop with fewer lines than expected, so SetResult is skipped
                    // below.
                    break;
                }
                if (allparts.Count < count)
                {
                    Thread.Sleep(10); // give the EPU452 time to respond
                }
            }
            for (int i = 0; i < allparts.Count; i++)
            {
                UdpSender.SendMessage(allparts[i] + "\n");
            }
            // Warnings are already filtered while reading, so they do not count toward count.
            CleanUpData(ref allparts);
            // A result is stored only when the full count arrived; a short reply after a
            // disconnect leaves the command without a result.
            if (allparts.Count >= count)
            {
                mC4DCommands.SetResult(allparts); // this could error out in a weird way
            }
            if ((EnabledBuffer) && (allparts.Count >= 1) && (mC4DCommands.LogMe()))
            {
                // I do not know what is going on but we get an error when we just call the AddToBuffer
                // So I have to copy the code to send the data to the debug buffer
                // I supect there is multi threading problem
                lock (BufferLogger._BufferLocker)
                {
                    // The logged command text follows the mode, so set commands record
                    // SetCommand() and every other mode records GetCommand().
                    if (mC4DCommands.mMode == Mode.SetInfo)
                    {
                        BufferLogger.BufferString.AppendLine("Command:" + mC4DCommands.SetCommand());
                    }
                    else
                    {
                        BufferLogger.BufferString.AppendLine("Command:" + mC4DCommands.GetCommand());
                    }

                    for (int i = 0; i < allparts.Count; i++)
                    {
                        BufferLogger.BufferString.AppendLine("Reply:" + allparts[i]);
                    }
                    BufferLogger.BufferString.AppendLine("");
                }
            }
			// The HasCompleted guard makes completion fire at most once per command, even if
			// another DataReceived event comes in for the same reply.
			if(!mC4DCommands.HasCompleted()) 
			{
				mC4DCommands.Completed();

                // The writer thread is released first, then the controller is told the results are
                // ready.
                this.SendSignal_OperationComplete(localStr);
				mController.SendSignal_ResultsReady(localStr);
			}
        }
        /// <summary>
        /// Walks from the end so that RemoveAt does not shift entries that have not been checked
        /// yet.
        /// </summary>
        private void CleanUpData(ref List<string> inputData)
        {
            int count = inputData.Count;
            for (int i = count - 1; i >= 0; i--)
            {
                if ((inputData[i].Contains("Warning")) ||
                    (inputData[i].Contains("NV Data")))
                {
                    inputData.RemoveAt(i);
                }
            }
        }
    }
}
