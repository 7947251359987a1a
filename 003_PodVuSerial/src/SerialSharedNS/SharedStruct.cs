/*
 * Describes one serial port: its port name, friendly name, USB flag, ID and optional VID and PID.
 * mAvailable starts false in the constructor, and the accessors return the stored strings.
 */
namespace SerialSharedNS {
    public class SharedStruct {
        public string mID;
        public string mComPort;
        public string mFriendlyName;
        public bool mAvailable;
        public bool mUSB;

        public SharedStruct(string port, string friendlyName, bool USB, string id, string vid = "", string pid = "")
        {
            mComPort = port;
            mFriendlyName = friendlyName;
            mUSB = USB;
            mID = id;
            mAvailable = false;
            VID = vid;
            PID = pid;
        }

        /// <summary>
        /// VID and PID default to empty strings and can only be set by the constructor.
        /// </summary>
        public string VID { get; private set; }
        public string PID { get; private set; }
        public string ID() { return mID; }

        public string Name()
        {
            return mFriendlyName;
        }
        public string ComPort()
        {
            return mComPort;
        }
    }
}
