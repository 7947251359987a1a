/*
 * Defines the device-access surface the utility uses, with one serial implementation and one with
 * no device. SerialInterface turns each call into a PodVuSerial command object and runs it through
 * a Controller under one static lock. It then parses the reply and records the command's success
 * in mCommandsWorking, which NoErrorsDetected reports. SetUpComPort opens the selected device's
 * port, starts the writer thread and turns the device prompt off; DisConnectUSB turns the prompt
 * back on and disconnects. Most channel methods call CheckThreads before and after the exchange,
 * so a lost port can raise the disconnect alert. AnalysisMode answers every data query with null,
 * 0 or an empty string.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PodVuSerial;
using SerialSharedNS;

namespace PodVu_Utility
{
    /// <summary>
    /// For the action-style members in SerialInterface, ActionE.Get reads from the device and any
    /// other action goes out through SetCommand with the passed value.
    /// </summary>
    public abstract class Interface
    {
        protected enum Source { USB, Serial, AnalysisMode };
        /// <summary>
        /// Set by each subclass constructor: Serial for SerialInterface and AnalysisMode for
        /// AnalysisMode. IsUsbSource and IsSerialSource read it.
        /// </summary>
        protected Source mSource;
        /// <summary>
        /// SetUpComPort opens the port named by its mComPort, so DeviceSelected has to be called
        /// before it.
        /// </summary>
        protected SharedStruct mDevice;

        public abstract List<SharedStruct> GetListOfDevices();
        public abstract void ConnectUSB();
        public abstract DeviceListC GetDeviceList();
        public abstract SampleArray GetSamples();
        public abstract SampleArray GetRawSamples();
        public abstract float RangeAtChannel(ActionE action, int channel, float range = 0);
        public abstract List<string> GetCalibrationPointsAtChannel(int channel, int replyLineCount);
        public abstract string DecimalPlaces(ActionE action, int channel, string places = "");
        public abstract float OffSet(ActionE action, int channel, float offSet = 0);
        public abstract float Vex(ActionE action, int channel, float vex = 0);
        public abstract string Units(ActionE action, int channel, string units = "");
        public abstract float AutoOffSet(int channel);
        public abstract void OffSetAutoOff(int channel);
        public abstract string Conductivity_K(ActionE action, int channel, string k = "");
        public abstract string Conductivity_TDS(ActionE action, int channel, string mTds = "");
        public abstract string Conductivity_Calc_TDS(ActionE action, int channel, float mTds);
        public abstract string Conductivity_Calc_K(ActionE action, int channel, float k);

        /// <summary>
        /// Defaults for subclasses with no error tracking; SerialInterface overrides both.
        /// </summary>
        public virtual bool NoErrorsDetected() { return true;}
        public virtual void ResetErrors() { }

        public bool IsUsbSource(){return mSource == Source.USB;}
        public bool IsSerialSource(){return mSource == Source.Serial;}

        protected void TraceString(string debug)
        {
            ralviVo.vellaNoDebug.DebugWriteLine(debug);
        }

        public virtual bool IsThereADevice (int channel) { return true; }
        /// <summary>
        /// The base version only traces debugString and returns 0.
        /// </summary>
        public virtual double Zero(int chan, string debugString) { TraceString(debugString); return 0; }
        public virtual void StopSampling(){}

        public virtual void ResetPowerLab() { }
        public virtual void DisConnectUSB() { }

        public void DeviceSelected(SharedStruct dev)
        {
            mDevice = dev;
        }
    }

    public class SerialInterface : Interface
    {
        /// <summary>
        /// Static, so every SerialInterface instance shares it. Only one command exchange runs at a
        /// time, and the thread holding the lock also owns mCommand and mCommandsWorking.
        /// </summary>
        private static readonly object mSerialBlocker = new object();
        /// <summary>
        /// Every command's out argument overwrites this, so it reflects only the most recent
        /// command. A failure is cleared by ResetErrors and also by any later command that works.
        /// </summary>
        protected bool mCommandsWorking = true;
        private PodVuSerial.SerialCommands mCommand;
        private PodVuSerial.Controller controller;
        bool mShowAlertOnError = false;
        /// <summary>
        /// Set on the first alert and never cleared in this class, so the disconnect box appears at
        /// most once per instance.
        /// </summary>
        bool mCurrentlyShowingAlert = false;
        Form mParent = null;

        public SerialInterface()
        {
            mSource = Source.Serial;
            controller = new PodVuSerial.Controller();
        }

        /// <summary>
        /// Reads the controller status directly, without the alert that CheckstatusOK can raise.
        /// </summary>
        public bool HasErrorHappend() { return !controller.Checkstatus(); }

        /// <summary>
        /// Alerts appear only once this has run with a non-null parent.
        /// </summary>
        public void TuneOnErrorMessage(Form parent)
        {
            mParent = parent;
            mShowAlertOnError = true;
        }

        public override void ResetErrors() { mCommandsWorking = true; }

        public override bool NoErrorsDetected()
        {
            return mCommandsWorking;
        }

        private int chanPlus(int c) { return c + 1; }

        public double Version()
        {
            double logresults;
            lock (mSerialBlocker)
            {
                mCommand = new PodVuSerial.Version();
                // The reply is parsed whether or not the exchange worked; mCommandsWorking carries
                // the outcome.
                logresults = controller.GetCommand(ref mCommand, out mCommandsWorking).ProcessReplyDouble();
            }
            return logresults;
        }
        public string Serial()
        {
            string results;
            lock (mSerialBlocker)
            {
                mCommand = new PodVuSerial.Serial();
                List<string> data = controller.GetCommand(ref mCommand, out mCommandsWorking).GetRawString();
                string msg = "";

                try
                {
                    // Only the first reply line is used, with every occurrence of the fixed prefix
                    // removed. An empty list gives "", and a null list throws inside the try,
                    // which also ends with "".
                    if (data.Count >= 1)
                    {
                        msg = data[0].Replace("EPU452 ", "");
                    }
                }
                catch { }

                results = msg;
            }

            return results;
        }

        public string DeviceName()
        {
            string logresults;
            lock (mSerialBlocker)
            {
                mCommand = new PodVuSerial.DeviceName();
                logresults = controller.GetCommand(ref mCommand, out mCommandsWorking).ProcessReplyString();
            }
            return logresults;
        }

        public bool SetUpComPort()
        {
            lock (mSerialBlocker)
            {
                try
                {
                    if (controller == null) { return false; }

                    // Up to two attempts. A failed StartComDevice returns false at once without
                    // retrying. A failed status check or command disconnects the controller and
                    // builds a new one for the second pass.
                    for (int retry = 0; retry < 2; retry++)
                    {
                        if (!controller.StartComDevice(mDevice.mComPort)){ return false; }
                        controller.AddToBuffer("DEBUG: clear buffer\n");
                        mCommand = new PodVuSerial.ClearER_Buffer();
                        // Its outcome is overwritten by the Prompt command's out argument, so only
                        // the Prompt result feeds the check below.
                        controller.GetCommand(ref mCommand, out mCommandsWorking);
                        System.Threading.Thread.Sleep(50);

                        controller.AddToBuffer("DEBUG:Prompt false\n");
                        mCommand = new PodVuSerial.Prompt(false);//turn the prompt off
                        controller.SetCommand(ref mCommand, out mCommandsWorking); //dont wait for a reply as we are turning off
                        System.Threading.Thread.Sleep(50);

                        controller.AddToBuffer("DEBUG:Read ChanInfo\n");
                        if (CheckstatusOK() && mCommandsWorking)
                        {
                            break;
                        }
                        else
                        {   //try one more time
                            controller.AddToBuffer("Try again....................n");
                            controller.Disconnect();
                            // If the second pass also fails, this new controller is left unstarted
                            // when the loop ends, and the final check runs against it.
                            controller = new PodVuSerial.Controller();
                        }

                    }

                    return (CheckstatusOK() && mCommandsWorking);
                }
                catch
                {
                    // Any exception during setup is written to the debug writer and ends as false.
                    ralviVo.vellaNoDebug.DebugWriteLine("SetUpComPort catch :(");
                }

                return false;
            }
        }

        bool CheckstatusOK()
        {
            bool retVal = controller.Checkstatus();

            if (!retVal)
            {
                // Needs TuneOnErrorMessage to have supplied a parent and turned alerts on; false
                // is returned whether or not the box appears.
                if (mShowAlertOnError && mParent != null && !mCurrentlyShowingAlert)
                {
                    mCurrentlyShowingAlert = true;
                    // MessageBox.Show is modal and blocks this thread until dismissed. The callers
                    // here hold mSerialBlocker, so other commands wait for the user.
                    MessageBox.Show(mParent, "Please restart the application to continue.", "Detector has been disconnected", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                return false;
            }


            return true;
        }

        public override List<SharedStruct> GetListOfDevices()
        {
            if (controller == null) { return null; }

            return controller.GetDeviceList();
        }

        public override void ConnectUSB()
        {

        }

        public override void DisConnectUSB()
        {
            // Turns the prompt back on before disconnecting, which undoes SetUpComPort. This runs
            // inside mSerialBlocker.
            lock (mSerialBlocker)
            {
                mCommand = new PodVuSerial.Prompt(true);//turn the prompt back on
                controller.SetCommand(ref mCommand, out mCommandsWorking);
                System.Threading.Thread.Sleep(50);

                controller.Disconnect();
            }
        }

        public bool TurnBufferOn(bool buffOn)
        {
            return controller.TurnBufferOn(buffOn);
        }

        public string GetBuffer()
        {
            return controller.GetBuffer();
        }

        public override DeviceListC GetDeviceList()
        {
            DeviceListC devlist = new DeviceListC();

            // Channels are 0-based here and 1-based on the device: chan 0 to 3 query device
            // channels 1 to 4, and each reply is stored at index chan. A reply matching no known
            // device leaves that slot null. The lock is taken per channel, so other commands can
            // run between queries.
            for (int chan = 0; chan < DeviceListC.MaxChannels; chan++)
            {
                lock (mSerialBlocker)
                {
                    SerialCommands sCommand = null;
                    sCommand = new PodVuSerial.GetDeviceAtChannel(chan + 1);
                    string reply = controller.GetCommand(ref sCommand, out mCommandsWorking).ProcessReplyString();
                    devlist.FindAndAddDevice(chan, reply);
                }
            }


            return devlist;
        }

        /// <summary>
        /// Runs before and after every command, so a port lost meanwhile raises the disconnect
        /// alert once TuneOnErrorMessage has turned it on.
        /// </summary>
        void CheckThreads()
        {
            controller.CheckState();
            CheckstatusOK();
        }

        public override SampleArray GetSamples()
        {
            SampleArray retVal = null;

            lock (mSerialBlocker)
            {
                CheckThreads();

                SerialCommands sCommand;
                sCommand = null;
                // The flag is false here and true in GetRawSamples; otherwise the two methods are
                // identical.
                sCommand = new PodVuSerial.GetSampleForAllChannels(false);
                retVal = controller.GetCommand(ref sCommand, out mCommandsWorking).ProcessReplyRecord();

                CheckThreads();
            }

            return retVal;
        }

        public override SampleArray GetRawSamples()
        {
            SampleArray retVal = null;

            lock (mSerialBlocker)
            {
                CheckThreads();
                SerialCommands sCommand;
                sCommand = null;
                sCommand = new PodVuSerial.GetSampleForAllChannels(true);
                retVal = controller.GetCommand(ref sCommand, out mCommandsWorking).ProcessReplyRecord();

                CheckThreads();
            }

            return retVal;
        }

        public override float RangeAtChannel(ActionE action, int channel, float range = 0)
        {
            lock (mSerialBlocker)
            {
                CheckThreads();

                SerialCommands sCommand;
                sCommand = new PodVuSerial.RangeAtChannel(channel, range);
                // Get returns the device's reply as a float, while a set returns the range that
                // was passed in. OffSet, Vex, Conductivity_K and Conductivity_TDS follow the same
                // pattern.
                if (action == ActionE.Get)
                {
                    range = controller.GetCommand(ref sCommand, out mCommandsWorking).ProcessReplyFloat();
                }
                else
                {
                    controller.SetCommand(ref sCommand, out mCommandsWorking);
                }

                CheckThreads();
            }
            return range;
        }

        public override List<string> GetCalibrationPointsAtChannel(int channel, int replyLineCount)
        {
            List<string> retVal;

            lock (mSerialBlocker)
            {
                CheckThreads();

                SerialCommands sCommand;
                sCommand = new PodVuSerial.CalibrationPointsAtChannel(channel, replyLineCount);
                // The reply comes back as raw lines, one list entry per line, with no parsing.
                retVal = controller.GetCommand(ref sCommand, out mCommandsWorking).GetRawString();

                CheckThreads();
            }


            return retVal;
        }

        public void SetCalibrationPointsAtChannel(int channel, int N, float ph, bool threePoints, float mV = 0)
        {
            lock (mSerialBlocker)
            {
                CheckThreads();

                SerialCommands sCommand;
                // Only the threePoints overload receives mV; otherwise the mV argument is ignored.
                if (threePoints)
                {
                    sCommand = new PodVuSerial.SetCalibrationPointsAtChannel(channel, N, ph, mV);
                }
                else
                {
                    sCommand = new PodVuSerial.SetCalibrationPointsAtChannel(channel, N, ph);
                }
                controller.SetCommand(ref sCommand, out mCommandsWorking);

                CheckThreads();
            }
        }

        public void SetCalibrationStartAtChannel(int channel, int N, float ph, bool threePoints, float mV = 0)
        {
            lock (mSerialBlocker)
            {
                CheckThreads();

                SerialCommands sCommand;
                // Same overload choice as SetCalibrationPointsAtChannel: mV is passed only for
                // three points.
                if (threePoints)
                {
                    sCommand = new PodVuSerial.SetCalibrationStartAtChannel(channel, N, ph, mV);
                }
                else
                {
                    sCommand = new PodVuSerial.SetCalibrationStartAtChannel(channel, N, ph);
                }
                controller.SetCommand(ref sCommand, out mCommandsWorking);

                CheckThreads();
            }
        }

        public void RemoveCalibrationAtChannel(int channel, string item2Remove)
        {
            lock (mSerialBlocker)
            {
                CheckThreads();

                SerialCommands sCommand;
                sCommand = new PodVuSerial.RemoveCalibrationAtChannel(channel, item2Remove);
                controller.SetCommand(ref sCommand, out mCommandsWorking);

                CheckThreads();
            }
        }


        public override string DecimalPlaces(ActionE action, int channel, string places = "")
        {
            string retVal = "";
            lock (mSerialBlocker)
            {
                CheckThreads();

                SerialCommands sCommand;
                sCommand = new PodVuSerial.DecimalPlaces(channel, places);
                if (action == ActionE.Get)
                {
                    List<string> retVals = controller.GetCommand(ref sCommand, out mCommandsWorking).GetRawString();
                    // Get yields a value only for exactly one reply line. Zero lines, several
                    // lines and every set all return "".
                    if (retVals.Count == 1)
                    {
                        retVal = retVals[0];
                    }
                }
                else
                {
                    controller.SetCommand(ref sCommand, out mCommandsWorking);
                }

                CheckThreads();
            }
            return retVal;
        }

        public override float OffSet(ActionE action, int channel, float offSet = 0)
        {
            lock (mSerialBlocker)
            {
                CheckThreads();

                SerialCommands sCommand;
                sCommand = new PodVuSerial.OffSet(channel, offSet);
                if (action == ActionE.Get)
                {
                    offSet = controller.GetCommand(ref sCommand, out mCommandsWorking).ProcessReplyFloat();
                }
                else
                {
                    controller.SetCommand(ref sCommand, out mCommandsWorking);
                }

                CheckThreads();
            }
            return offSet;
        }

        public override float AutoOffSet(int channel)
        {
            float retVal;
            lock (mSerialBlocker)
            {
                CheckThreads();

                SerialCommands sCommand;
                sCommand = new PodVuSerial.OffSetAuto(channel);
                // Sent as a set command, but the reply is still parsed as a float and returned.
                retVal = controller.SetCommand(ref sCommand, out mCommandsWorking).ProcessReplyFloat();

                CheckThreads();
            }
            return retVal;
        }

        public override void OffSetAutoOff(int channel)
        {
            lock (mSerialBlocker)
            {
                CheckThreads();

                SerialCommands sCommand;
                sCommand = new PodVuSerial.OffSetAutoOff(channel);
                controller.SetCommand(ref sCommand, out mCommandsWorking);

                CheckThreads();
            }
        }

        public override float Vex(ActionE action, int channel, float vex = 0)
        {
            lock (mSerialBlocker)
            {
                CheckThreads();

                SerialCommands sCommand;
                sCommand = new PodVuSerial.Vex(channel, vex);
                if (action == ActionE.Get)
                {
                    vex = controller.GetCommand(ref sCommand, out mCommandsWorking).ProcessReplyFloat();
                }
                else
                {
                    controller.SetCommand(ref sCommand, out mCommandsWorking);
                }

                CheckThreads();
            }
            return vex;
        }

        public override string Units(ActionE action, int channel, string units = "")
        {
            lock (mSerialBlocker)
            {
                CheckThreads();

                SerialCommands sCommand;
                sCommand = new PodVuSerial.Units(channel, units);
                if (action == ActionE.Get)
                {
                    units = controller.GetCommand(ref sCommand, out mCommandsWorking).ProcessReplyString();
                }
                else
                {
                    // Unlike the other setters, a set here also returns the device's reply string
                    // rather than the units that were passed in.
                    units = controller.SetCommand(ref sCommand, out mCommandsWorking).ProcessReplyString();
                }

                CheckThreads();
            }
            return units;
        }

        public override string Conductivity_K(ActionE action, int channel, string k = "")
        {
            lock (mSerialBlocker)
            {
                CheckThreads();

                SerialCommands sCommand;
                sCommand = new PodVuSerial.Conductivity_K(channel, k);
                if (action == ActionE.Get)
                {
                    k = controller.GetCommand(ref sCommand, out mCommandsWorking).ProcessReplyString();
                }
                else
                {
                    controller.SetCommand(ref sCommand, out mCommandsWorking);
                }

                CheckThreads();
            }
            return k;
        }

        public override string Conductivity_Calc_K(ActionE action, int channel, float tds)
        {
            string retVal = "";
            lock (mSerialBlocker)
            {
                CheckThreads();

                SerialCommands sCommand;
                sCommand = new PodVuSerial.Conductivity_Calc_K(channel, tds);
                // action is not consulted: the call always goes out as a set, and the reply string
                // is returned.
                retVal = controller.SetCommand(ref sCommand, out mCommandsWorking).ProcessReplyString();

                CheckThreads();
            }
            return retVal;
        }

        public override string Conductivity_TDS(ActionE action, int channel, string mTds = "")
        {
            lock (mSerialBlocker)
            {
                CheckThreads();

                SerialCommands sCommand;
                sCommand = new PodVuSerial.Conductivity_TDS(channel, mTds);
                if (action == ActionE.Get)
                {
                    mTds = controller.GetCommand(ref sCommand, out mCommandsWorking).ProcessReplyString();
                }
                else
                {
                    controller.SetCommand(ref sCommand, out mCommandsWorking);
                }

                CheckThreads();
            }
            return mTds;
        }

        public override string Conductivity_Calc_TDS(ActionE action, int channel, float tds)
        {
            string retVal = "";
            lock (mSerialBlocker)
            {
                CheckThreads();

                SerialCommands sCommand;
                sCommand = new PodVuSerial.Conductivity_Calc_TDS(channel, tds);
                // As in Conductivity_Calc_K, action is ignored and the set command's reply is
                // returned.
                retVal = controller.SetCommand(ref sCommand, out mCommandsWorking).ProcessReplyString();

                CheckThreads();
            }
            return retVal;
        }
    }

    /// <summary>
    /// Used when no device is attached. IsThereADevice is false, and callers must handle null
    /// device lists, calibration lists and sample arrays.
    /// </summary>
    public class AnalysisMode : Interface
    {
        public AnalysisMode()
        {
            mSource = Source.AnalysisMode;
        }

        public override bool IsThereADevice(int channel) { return false; }

        public override void ConnectUSB() { }
        public override List<SharedStruct> GetListOfDevices() { return null; }
        public override DeviceListC GetDeviceList() { return null; }
        public override SampleArray GetSamples() { return null; }
        public override SampleArray GetRawSamples() { return null; }
        public override float RangeAtChannel(ActionE action, int channel, float range = 0) { return 0; }
        public override List<string> GetCalibrationPointsAtChannel(int channel, int replyLineCount) { return null; }
        public override string DecimalPlaces(ActionE action, int channel, string places = "") { return ""; }
        public override float OffSet(ActionE action, int channel, float offSet = 0) { return 0; }
        public override float AutoOffSet(int channel) { return 0; }
        public override void OffSetAutoOff(int channel) { }
        public override float Vex(ActionE action, int channel, float vex = 0) { return 0; }
        public override string Units(ActionE action, int channel, string units = "") { return ""; }
        public override string Conductivity_K(ActionE action, int channel, string k = "") { return ""; }
        public override string Conductivity_TDS(ActionE action, int channel, string mTds = "") { return ""; }
        public override string Conductivity_Calc_K(ActionE action, int channel, float k) { return ""; }
        public override string Conductivity_Calc_TDS(ActionE action, int channel, float mTds) { return ""; }
    }
}
