/*
 * Runs request and reply exchanges with a serial device, shared between the caller's thread and a
 * background writer thread that StartComDevice starts. PushCommand holds a lock shared by every
 * Controller while it loads the command into the SerialThread and sets mCommandEvent. It then
 * waits on mResultsReady in two-second slices until a reply is signalled, the port closes or the
 * tries run out. The two AutoResetEvents form a handshake: SendSignal_CommandSet2Send pairs with
 * Wait_4Command2BeSet, and SendSignal_ResultsReady pairs with Wait_ForResults. Each of these
 * adjusts a counter under _object and emits a trace line. The remaining public methods hand
 * straight through to the SerialThread.
 */
using System.Collections.Generic;
using System.Threading;
using ralviVo;
using SerialSharedNS;

namespace PodVuSerial
{
    public class Controller
    {
        /// <summary>
        /// Per controller, so a reply signalled for one controller cannot wake a waiter on another.
        /// This matters when SetUpComPort replaces the controller.
        /// </summary>
        EventWaitHandle mResultsReady = new AutoResetEvent(false);
        EventWaitHandle mCommandEvent = new AutoResetEvent(false);//start of with OFF, anounces that a command has been set
        readonly object _object = new object();
        /// <summary>
        /// Static, so PushCommand runs one exchange at a time across all Controller instances, not
        /// just within one.
        /// </summary>
        static object mCommandControlBlocker = new object();
        /// <summary>
        /// Counts command signals not yet consumed by Wait_4Command2BeSet and is read only in trace
        /// lines. Two Sets before one wait leave it at 1 after that wait, because the
        /// AutoResetEvent releases only one waiter per signal.
        /// </summary>
        int counter_CommandSent = 0;
        /// <summary>
        /// Same bookkeeping for result signals. Wait_ForResults decrements it only when its wait
        /// succeeded, so timeouts leave the count unchanged.
        /// </summary>
        int counter_StartTask = 0;
        SerialThread mSerialThread;
        Thread mSerialThreadController;

        public void SendSignal_CommandSet2Send(string comandAtStart)
        {
            lock (_object)
            {
                mCommandEvent.Set();
                counter_CommandSent++;

                UdpSender.SendMessage("Lock:SendSignal_CommandSet2Send: " + counter_CommandSent + "     " + comandAtStart + "\n");
            }
        }

        public void Wait_4Command2BeSet(string comandAtStart)
        {
            // Blocks with no timeout until SendSignal_CommandSet2Send or Disconnect sets the
            // event; the AutoResetEvent resets itself as it releases this waiter.
            mCommandEvent.WaitOne();

            lock (_object)
            {
                counter_CommandSent--;
                UdpSender.SendMessage("Lock:Wait_4Command2BeSet:    " + counter_CommandSent + "     " + comandAtStart + "\n");
            }
        }

        public void CheckState()
        {
        }

        public void SendSignal_ResultsReady(string comandAtStart)
        {
            lock (_object)
            {
                mResultsReady.Set();
                counter_StartTask++;
                UdpSender.SendMessage(("Lock:SendSignal_ResultsReady:    " + counter_StartTask + "   " + comandAtStart + "\n"));
            }
        }

        public bool Wait_ForResults(System.TimeSpan wait, string comandAtStart)
        {
            bool retVal = false;

            // False means the timeout passed with no SendSignal_ResultsReady.
            retVal = mResultsReady.WaitOne(wait);

            lock (_object)
            {
                if (retVal)
                {
                    counter_StartTask--;
                }
                UdpSender.SendMessage(("Lock:Wait_ForResults:    " + counter_StartTask + "   " + comandAtStart +  "\n"));
            }

            return retVal;
        }

       public Controller()
        {
            mSerialThread     = new SerialThread(this);
        }
        public bool StartComDevice(string port)
        {
            mSerialThread.SerialOpenPort(port);
            if (!mSerialThread.ComPortOpen) { return false; }

            // Background, so this thread does not keep the process alive on exit. Each successful
            // call on the same instance starts one more writer thread.
            mSerialThreadController = new Thread(mSerialThread.ComPortWriterThread) {IsBackground = true, Name = "ComPortWriterThread"};
            mSerialThreadController.Start();

            return true;
        }

        public void Disconnect()
        {
            mSerialThread.Disconnect();

            // Sets the command event so a thread blocked in Wait_4Command2BeSet is released.
            SendSignal_CommandSet2Send("Going...");
        }

        public bool Checkstatus()
        {
            return mSerialThread.Checkstatus();
        }

        public void ClearBuffer()
        {
            Thread.Sleep(50);
            mSerialThread.ClearBuffer();
        }

        public SerialCommands GetCommand(ref SerialCommands newCommand, out bool worked)
        {
            return PushCommand(ref newCommand, out worked, false);
        }

        public SerialCommands SetCommand(ref SerialCommands newCommand, out bool worked)
        {
            return PushCommand(ref newCommand, out worked, true);
        }

        SerialCommands PushCommand(ref SerialCommands newCommand, out bool worked, bool setCommand)
        {
            // With numberOfTries 2 and a 2-second timeout the loop waits at most three times,
            // about 6 s. On the third pass trys is 3, which ends the loop with worked = false.
            int numberOfTries = 2;
            int trys = 0;
            bool gotResult = false;
            worked = true;
            int replyLineTimeOut = 2;

            lock (mCommandControlBlocker)
            {
                mSerialThread.ClearBuffer();
                // Stored before the command event is set; this same field is what PushCommand
                // returns to the caller.
                mSerialThread.mC4DCommands = newCommand;

                if (setCommand)
                {
                    newCommand.SetValue();
                }
                else
                {
                    newCommand.GetValue();
                }

                string comandAtStart ="";//For debugging
                if (newCommand.mMode == Mode.GetInfo)
                {
                    comandAtStart = newCommand.GetCommand();
                }
                else
                {
                    comandAtStart = newCommand.SetCommand();
                }

                // Clears a result signal left from an earlier exchange, so it cannot satisfy this
                // command's wait.
                mResultsReady.Reset();
                SendSignal_CommandSet2Send(comandAtStart);

                // Commands whose replies are discarded, or that expect no lines, skip the wait.
                // After 20 ms the serial thread is told the operation is complete, and worked
                // stays true.
                if (newCommand.ThrowAwayResults() || newCommand.LineCount() == 0)
                {
                    Thread.Sleep(20);
                    mSerialThread.SendSignal_OperationComplete("ThrowAwayResults");
                    return mSerialThread.mC4DCommands;
                }

                while (true)
                {
                    trys++;

                    gotResult = Wait_ForResults(System.TimeSpan.FromSeconds(replyLineTimeOut), comandAtStart);

                    // Checked before gotResult, so a closed port or an exhausted try count reports
                    // failure even when a reply arrived on this pass.
                    if (!mSerialThread.ComPortOpen || trys > numberOfTries)
                    {
                        worked = false;
                        break;
                    }
                    if (gotResult) { break; }
                }
                // The caller parses its reply from this returned object.
                return mSerialThread.mC4DCommands;
            }
        }

        public List<SharedStruct> GetDeviceList()
        {
            return mSerialThread.GetDeviceList();
        }

        public bool TurnBufferOn(bool buff)
        {
            return mSerialThread.TurnBufferOn(buff);
        }

        public string GetBuffer()
        {
            return mSerialThread.GetBuffer();
        }

        public void AddToBuffer(string note, BufferLogger.DebugLevel level = BufferLogger.DebugLevel.Normal)
        {
            mSerialThread.AddToBuffer(note, level);
        }
    }
}
