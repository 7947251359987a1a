/*
 * Drives up to four measurement channels on one serial unit. It turns the text commands that
 * pod-style devices send into calls on a shared SerialInterface, then feeds formatted text replies
 * back to the channel's device through ProcessData. EPU452Manager sets up the COM port once and
 * holds one device per channel. Each EPU452 device subclass is built with an EPU452_ralviVoPort
 * tied to that manager and channel, and that port's SendString branches on the command text and on
 * the device's NameEq value. Readings for "r" pass through CacheResults, so channels polled with
 * one counter share a single hardware read. Channels must be added before their ports handle
 * commands, and ShutDown from any channel drops the SerialInterface for every channel of the unit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using ralviVo;
using ralviVo.Hardware;
using PodVu_Utility;
using SerialSharedNS;

namespace US2BApplication
{
    /// <summary>
    /// Lower-case names that the channel devices return from NameEq. SendString compares them
    /// case-insensitively through CheckString to choose each reply's wording and units.
    /// </summary>
    public class DeviceNames
    {
        public const string EPU300 = "epu300";
        public const string EPU352 = "epu352";
        public const string EPU353 = "epu353";
        public const string EPU354 = "epu354";
        public const string EPU355 = "epu355";
        public const string EPU356 = "epu356";
        public const string EPU357 = "epu357";
        public const string EPU358 = "epu358";
    }
}

namespace US2BApplication
{
    /// <summary>
    /// Owns the serial connection for one unit and a four-slot table of channel devices, addressed
    /// by 1-based channel numbers.
    /// </summary>
    public class EPU452Manager
    {
        public string      ComPort        { get; private set; }
        public bool        WasAble2Load   { get; private set; }
        public CacheResults CacheManagerResults { get; private set; }
        public SerialInterface SerialInterface { get; set; }

        /// <summary>
        /// Channels 1 to 4 map to indices 0 to 3; any other number throws IndexOutOfRangeException
        /// in AddChannel or GetChannel.
        /// </summary>
        private const int TOTALCHANNELS = 4;
        /// <summary>
        /// Allocated only when port setup succeeds. After a failed setup it stays null, so
        /// AddChannel and GetChannel throw NullReferenceException.
        /// </summary>
        private ralviVoDevice[]   ralviVoDeviceList;
        public string SerialNumber { get; set; }

        /// <summary>
        /// Hands the port details to DeviceSelected before calling SetUpComPort. The setup result
        /// is kept in WasAble2Load and decides whether the channel table exists at all.
        /// </summary>
        public EPU452Manager(string comPort)
        {
            SerialSharedNS.SharedStruct sharedStruct = new SerialSharedNS.SharedStruct(comPort, comPort,
                                                                                       false, "", "", "");
            CacheManagerResults =  new CacheResults();
            ComPort             = comPort;
            SerialInterface     = new SerialInterface();
            SerialInterface.DeviceSelected(sharedStruct);
            WasAble2Load        = SerialInterface.SetUpComPort();
            if (WasAble2Load)
            {
                ralviVoDeviceList = new ralviVoDevice[TOTALCHANNELS];
            }
            else
            {
                ralviVoDeviceList = null;
            }

        }


        /// <summary>
        /// Stores the device in slot channel - 1, so channel 3 goes to index 2. A second call for
        /// the same channel replaces the earlier device.
        /// </summary>
        public void AddChannel(ralviVoDevice device, int channel)
        {
            ralviVoDeviceList[channel - 1] = device;
            // the unit streams nothing: its channels take the polled readings, below 1.01 Hz
            device.MaxRate = 1;
        }
        /// <summary>
        /// Returns null for a channel never added. SendString calls NameEq on this result straight
        /// away, so each channel must be added before its port receives any command.
        /// </summary>
        public ralviVoDevice GetChannel(int channel)
        {
            return ralviVoDeviceList[channel - 1];
        }
        /// <summary>
        /// Disconnects only when setup succeeded, then drops SerialInterface. A repeat call,
        /// including the one from the finalizer, finds it null and does nothing more. Afterwards
        /// every channel sharing this manager sees a null SerialInterface.
        /// </summary>
        public void ShutDown()
        {
            if (SerialInterface != null && WasAble2Load)
            {
                SerialInterface.DisConnectUSB();
            }
            SerialInterface = null;
        }

        /// <summary>
        /// Calls ShutDown during finalization, so a manager that was never shut down explicitly
        /// still disconnects.
        /// </summary>
        ~EPU452Manager()
        {
            ShutDown();
        }
    }
    /// <summary>
    /// One-entry cache of the latest processed and raw sample arrays, keyed by the poll counter. It
    /// lets several channels polled with the same counter reuse one hardware read.
    /// </summary>
    public class CacheResults
    {
        /// <summary>
        /// Overwrites the single entry, so only the most recent counter is kept.
        /// </summary>
        public void AddData(long counter, SampleArray record, SampleArray rawRecord)
        {
            MyCounter   = counter;
            MyRecord    = record;
            MyRawRecord = rawRecord;
        }

        /// <summary>
        /// A counter of -1 marks the empty cache; CachedResults never matches it.
        /// </summary>
        public CacheResults()
        {
            MyRecord    = null;
            MyRawRecord = null;
            MyCounter   = -1;
        }

        private long        MyCounter { get; set; }
        private SampleArray MyRecord { get; set; }
        private SampleArray MyRawRecord { get; set; }

        /// <summary>
        /// Hits only when counter is not -1 and equals the stored one. For example, after
        /// AddData(7, ...) a call with 7 returns the stored arrays and true, while 8 or -1 returns
        /// nulls and false.
        /// </summary>
        public bool CachedResults(long counter, out SampleArray record, out SampleArray rawRecord)
        {
            if (counter == -1 || counter != MyCounter)
            {
                record    = null;
                rawRecord = null;
                return false;
            }
            record    = MyRecord;
            rawRecord = MyRawRecord;
            return true;
        }
    }



    /// <summary>
    /// pH channel that reports itself as epu353. With that name, "r" replies carry both the raw
    /// value and the converted value, and "get dp" uses the short reply form.
    /// </summary>
    class EPU452pHDevice : pHDevice
    {
        private EPU452Manager Epu452Manager;
        private int           Channel;

        /// <summary>
        /// The base receives a new EPU452_ralviVoPort built from this manager and channel, which
        /// binds the device to that channel's command handling. The serial number object is kept
        /// whole alongside its SerialNumber string.
        /// </summary>
        public EPU452pHDevice(EPU452Manager epu, int  channel, ralviVoHardware hardware, ralviVoPort port, SerialEPUKeys serialNumber)
                    : base(hardware, new EPU452_ralviVoPort(epu, channel))
        {
            Epu452Manager       = epu;
            Channel             = channel;
            SerialNumber        = serialNumber.SerialNumber;
            SerialNumberEPU     = serialNumber;

        }

        /// <summary>
        /// Maps the hardware range back to a pod gain: a range of 200 reads as gain 10 and any
        /// other value as gain 1. This is the inverse of the "set gain" mapping in SendString,
        /// which sends 200 for gain 10 and 2000 for gain 1.
        /// </summary>
        public string GetGain()
        {
            float range = Epu452Manager.SerialInterface.RangeAtChannel((PodVu_Utility.ActionE.Get),Channel, 0);
            return "epu353 Gain " + ((range == 200) ? "10" : "1") + "\r";
        }

        /// <summary>
        /// Shuts down the whole shared manager, not only this channel. The other channels on the
        /// unit then lose their SerialInterface as well; the same holds for every device class
        /// below.
        /// </summary>
        public override void CleanUpStopSampling()
        {
            if (Epu452Manager != null)
            {
                Epu452Manager.ShutDown();
            }
        }
        public override bool Is452Device()
        {
            return true;
        }
        public override string NameEq()
        {
            return DeviceNames.EPU353;
        }
    }
    /// <summary>
    /// Conductivity channel. NameEq returns "EPU357" in capitals, which still matches
    /// DeviceNames.EPU357 because CheckString and the range check ignore case. That gives "ms"
    /// readings, "mS" ranges and the four-token form of "set range".
    /// </summary>
    class EPU452ConductivityDevice : Conductivity
    {
        private EPU452Manager Epu452Manager;
        private int Channel;

        public EPU452ConductivityDevice(EPU452Manager epu, int channel, ralviVoHardware hardware, ralviVoPort port, SerialEPUKeys serialNumber)
                    : base(hardware, new EPU452_ralviVoPort(epu, channel))
        {
            Epu452Manager = epu;
            Channel = channel;
            SerialNumber        = serialNumber.SerialNumber;
            SerialNumberEPU     = serialNumber;
        }

        public override void CleanUpStopSampling()
        {
            if (Epu452Manager != null)
            {
                Epu452Manager.ShutDown();
            }
        }
        public override bool Is452Device()
        {
            return true;
        }
        public override string NameEq()
        {
            return "EPU357";
        }
    }
    /// <summary>
    /// Temperature channel reported as epu358. Its "r" reply is a temperature line built from the
    /// processed record's value and units, and "get range" replies with no unit.
    /// </summary>
    class EPU452RTDThermistorDevice : RTDThermistor
    {
        private EPU452Manager Epu452Manager;
        private int Channel;

        /// <summary>
        /// The mode goes straight to the RTDThermistor base together with the channel port.
        /// </summary>
        public EPU452RTDThermistorDevice(EPU452Manager epu, int channel, ralviVoHardware hardware, ralviVoPort port, ralviVoDevice.DeviceModeE mode, SerialEPUKeys serialNumber)
                    : base(hardware, new EPU452_ralviVoPort(epu, channel), mode)
        {
            Epu452Manager = epu;
            Channel = channel;
            SerialNumber        = serialNumber.SerialNumber;
            SerialNumberEPU     = serialNumber;
        }

        public override void CleanUpStopSampling()
        {
            if (Epu452Manager != null)
            {
                Epu452Manager.ShutDown();
            }
        }
        public override bool Is452Device()
        {
            return true;
        }
        public override string NameEq()
        {
            return DeviceNames.EPU358;
        }
    }
    /// <summary>
    /// Biosensor channel whose base and NameEq both use epu354. Readings are reported in nA, and
    /// "cal show" asks for two leading lines instead of four.
    /// </summary>
    class EPU452DO2Device : Biosensor
    {
        private EPU452Manager Epu452Manager;
        private int Channel;

        public EPU452DO2Device(EPU452Manager epu, int channel, ralviVoHardware hardware, ralviVoPort port, SerialEPUKeys serialNumber)
                    : base(hardware, new EPU452_ralviVoPort(epu, channel), DeviceNames.EPU354)
        {
            Epu452Manager    = epu;
            Channel          = channel;
            SerialNumber     = serialNumber.SerialNumber;
            SerialNumberEPU  = serialNumber;

        }

        public override void CleanUpStopSampling()
        {
            if (Epu452Manager != null)
            {
                Epu452Manager.ShutDown();
            }
        }
        public override bool Is452Device()
        {
            return true;
        }
        public override string NameEq()
        {
            return DeviceNames.EPU354;
        }
    }
    /// <summary>
    /// Biosensor channel reported as epu352, with the same nA readings and shorter "cal show"
    /// request as epu354.
    /// </summary>
    class EPU452BiosensorDevice : Biosensor
    {
        private EPU452Manager Epu452Manager;
        private int Channel;

        public EPU452BiosensorDevice(EPU452Manager epu, int channel, ralviVoHardware hardware, ralviVoPort port, SerialEPUKeys serialNumber)
                    : base(hardware, new EPU452_ralviVoPort(epu, channel), DeviceNames.EPU352)
        {
            Epu452Manager = epu;
            Channel = channel;
            SerialNumber        = serialNumber.SerialNumber;
            SerialNumberEPU     = serialNumber;
        }

        public override void CleanUpStopSampling()
        {
            if (Epu452Manager != null)
            {
                Epu452Manager.ShutDown();
            }
        }
        public override bool Is452Device()
        {
            return true;
        }
        public override string NameEq()
        {
            return DeviceNames.EPU352;
        }
    }

    /// <summary>
    /// Voltmeter channel reported as epu300. Readings come back in mV, and "get range" is worded as
    /// a gain.
    /// </summary>
    class EPU452VoltmeterDeviceDevice : VoltmeterDevice
    {
        private EPU452Manager Epu452Manager;
        private int Channel;

        public EPU452VoltmeterDeviceDevice(EPU452Manager epu, int channel, ralviVoHardware hardware, ralviVoPort port, SerialEPUKeys serialNumber)
                    : base(hardware, new EPU452_ralviVoPort(epu, channel))
        {
            Epu452Manager       = epu;
            Channel             = channel;
            SerialNumber        = serialNumber.SerialNumber;
            SerialNumberEPU     = serialNumber;

        }

        public override void CleanUpStopSampling()
        {
            if (Epu452Manager != null)
            {
                Epu452Manager.ShutDown();
            }
        }
        public override bool Is452Device()
        {
            return true;
        }
        public override string NameEq()
        {
            return DeviceNames.EPU300;
        }
    }

    /// <summary>
    /// Port for one channel of the unit. SendString interprets pod command text, calls the matching
    /// SerialInterface method for its channel, and answers by passing text to ProcessData on that
    /// channel's device.
    /// </summary>
    class EPU452_ralviVoPort : ralviVo.Hardware.ralviVoPort
    {
        private int Channel;
        private EPU452Manager Epu452Manager;

        /// <summary>
        /// The base gets the manager's COM port name and true, while this channel's commands go
        /// through the manager's SerialInterface.
        /// </summary>
        public EPU452_ralviVoPort(EPU452Manager epu, int channel) : base(epu.ComPort, true) 
        {
            Epu452Manager = epu;
            Channel = channel;
        }

        /// <summary>
        /// The unit this channel belongs to.
        /// </summary>
        public EPU452Manager Manager { get { return Epu452Manager; } }

        /// <summary>
        /// Tells ChannelStrip whether to cut the "(do2) " marker as well.
        /// </summary>
        enum RemoveExtraStrings { None, DO2 };

        private   char[] charSeparators = new char[] { ' ' };
        /// <summary>
        /// Cuts length characters starting at start; RemoveExtra("abcdef", 2, 2) gives "abef". A
        /// start of -1, as from a failed IndexOf, returns the text unchanged.
        /// </summary>
        private  string RemoveExtra(string data, int start, int length)
        {
            if (start == -1)
            {
                return data;
            }

            var first   = data.Substring(0, start);
            var last    = data.Substring(start + length);
            return first + last;
        }
        // Channel #3 DO2 temperature 25.9091 C
        private string ChannelStrip(string input, RemoveExtraStrings extra = RemoveExtraStrings.None)
        {
            // For channel 3 it tries " Channel 3", then " Channel #3", then "Channel #3", and
            // removes the first form found. "Reading Channel #3 4.1" becomes "Reading 4.1", and
            // text containing none of the forms comes back unchanged.
            var tem = " Channel " + Channel;
            var pos1 = input.IndexOf(tem);
            if (pos1 == -1)
            {
                tem = " Channel #" + Channel;
                pos1 = input.IndexOf(tem);
            }
            if(pos1 == -1)
            {
                tem = "Channel #" + Channel;
                pos1 = input.IndexOf(tem);
            }
            string str = RemoveExtra(input, pos1, tem.Length);

            if (extra == RemoveExtraStrings.DO2)
            {
                var tem2 = "(do2) ";
                pos1 = input.IndexOf(tem2);
                str = RemoveExtra(input, pos1, tem2.Length);
            }
            return str;
        }
        /// <summary>
        /// Compares device case-insensitively with B, then with C, D and E in turn, stopping at the
        /// first empty optional. CheckString("EPU357", "epu357") is true.
        /// </summary>
        private bool CheckString(string device, string B, string C = "", string D = "", string E = "")
        {
            if (device.ToLower().Equals(B.ToLower()))
            {
                return true;
            }
            if (C.Equals(""))
            {
                return false;
            }
            if (device.ToLower().Equals(C.ToLower()))
            {
                return true;
            }
            if (D.Equals(""))
            {
                return false;
            }
            if (device.ToLower().Equals(D.ToLower()))
            {
                return true;
            }
            if (E.Equals(""))
            {
                return false;
            }
            if (device.ToLower().Equals(E.ToLower()))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Branches are tested in a fixed order and the first match wins. "cal show", "r", "get
        /// range" and "get dp" must match exactly; the rest match by substring, so "cal start" is
        /// recognized anywhere in the text. Text matching no branch is ignored, and counter is used
        /// only by "r".
        /// </summary>
        public override void SendString(String txtSend, long counter = -1)
        {
            // Most branches choose their reply format from this name, and a channel that was never
            // added makes this line throw.
            var DeviceName = Epu452Manager.GetChannel(Channel).NameEq();
            if (txtSend == "cal show")
            {
                Int32   size1          = 0;
                var     boolcalsizepos = false;
                // First asks for three lines only to read the header, whose fourth token gives the
                // number of calibration points.
                List<string> calshow = Epu452Manager.SerialInterface.GetCalibrationPointsAtChannel(Channel, 3);
                if (calshow == null)
                {
                    System.Threading.Thread.Sleep(100);
                    calshow = Epu452Manager.SerialInterface.GetCalibrationPointsAtChannel(Channel, 3);
                }
                // One retry after 100 ms; a second null ends the command with no reply.
                if(calshow == null)
                {
                    return;
                }
                if (calshow.Count > 1)
                {
                    // The header must split on spaces into exactly six tokens, with "CAL" first
                    // and "calibration" fifth, before token 3 is parsed as the point count.
                    var data = calshow[0].Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);
                    if (data.Length == 6)
                    {
                        if (data[0].Equals("CAL") && data[4].Equals("calibration"))
                        {
                            boolcalsizepos = Int32.TryParse(data[3], out size1);
                        }
                    }
                }
                // Without a parsed point count the full request cannot be sized, so the command
                // stops after the assert.
                if (!boolcalsizepos)
                {
                    vellaNoErrorMessages.Assert(false);
                    return;
                }

                // The full request is the leading lines plus the point count plus one. For
                // example, epu353 with 3 points asks for 4 + 3 + 1 = 8 lines, and epu354 with 3
                // points asks for 2 + 3 + 1 = 6.
                int line = 4;
                if (CheckString(DeviceName, DeviceNames.EPU352, DeviceNames.EPU354, DeviceNames.EPU355))
                { // exclude temperature
                    line = 2;
                }
                calshow = Epu452Manager.SerialInterface.GetCalibrationPointsAtChannel(Channel, line + size1 + 1);
                // Each returned line is channel-stripped and followed by CRLF under a "Header "
                // line, and the device receives the result as one block.
                StringBuilder calcStemp = new StringBuilder("Header \r\n");
                if (calshow == null)
                {
                    return;
                }
                for (int i = 0; i < calshow.Count; i++)
                {
                    calshow[i] = ChannelStrip(calshow[i]);
                    calcStemp.Append(calshow[i] + "\r\n");
                }
                Epu452Manager.GetChannel(Channel).ProcessData(calcStemp.ToString());
            }
            else if (txtSend == "r")
            {
                SampleArray record          = null;
                SampleArray rawRecord       = null;
                string      returnString    = "";
                // Any exception while reading or formatting is caught and dropped, which leaves
                // the channel without a reply for this poll.
                try
                {
                    // A counter of -1 never hits the cache, so it always reads the hardware and
                    // replaces the cached entry.
                    if (!Epu452Manager.CacheManagerResults.CachedResults(counter, out record, out rawRecord))
                    {
                        // check cache first before talking to the hardware.
                        record      = Epu452Manager.SerialInterface.GetSamples();
                        rawRecord   = Epu452Manager.SerialInterface.GetRawSamples();
                        Epu452Manager.CacheManagerResults.AddData(counter, record, rawRecord);

                    }

                    returnString = "EPU353 Reading 0.074 V 5.742 pH"; // just in case!
                    // Proceeds when a processed record exists. For epu355 and epu353 a raw record
                    // is also required, because their reply is built from both.
                    if (record != null
                        && (rawRecord != null || !CheckString(DeviceName, DeviceNames.EPU355, DeviceNames.EPU353)))
                    {
                        if (CheckString(DeviceName, DeviceNames.EPU355, DeviceNames.EPU353))
                        {
                            // Index Channel - 1 picks this channel's sample; channel 2 reads
                            // MySample[1]. The reply is the raw value and units followed by the
                            // processed value and units.
                            returnString = DeviceName
                                         + " Reading "
                                         + rawRecord.MySample[Channel - 1].Value
                                         + " "
                                         + rawRecord.MySample[Channel - 1].Units
                                         + " "
                                         + record.MySample[Channel - 1].Value
                                         + " "
                                         + record.MySample[Channel - 1].Units;
                        }
                        else if (CheckString(DeviceName, DeviceNames.EPU358))
                        {
                            returnString = DeviceName + " temperature " + record.MySample[Channel - 1].Value + " " + record.MySample[Channel - 1].Units +"\r\n";
                        }
                        else if (CheckString(DeviceName, DeviceNames.EPU354, DeviceNames.EPU352))
                        {
                            returnString = DeviceName + " Reading " + record.MySample[Channel - 1].Value + " nA\r\n";
                        }
                        else if (CheckString(DeviceName, DeviceNames.EPU357))
                        {
                            returnString = DeviceName + " Reading " + record.MySample[Channel - 1].Value + " ms\r\n";
                        }
                        else if (CheckString(DeviceName, DeviceNames.EPU300))
                        {
                            returnString = DeviceName + " Reading " + record.MySample[Channel - 1].Value + " mV\r\n";
                        }
                        else
                        {
                            // An unrecognized device name keeps the fallback string set above,
                            // which is still delivered below.
                            vellaNoErrorMessages.Assert(false);
                        }

                        // Runs only when the record check passed; otherwise the channel gets no
                        // reply for this poll.
                        Epu452Manager.GetChannel(Channel).ProcessData(returnString);
                    }
                }
                catch
                {

                }
            }
            else if (txtSend.Contains("cal start") || txtSend.Contains("cal set"))
            {
                int size;
                float p1 = 0.0f;
                float p2 = 0.0f;

                // Expects "cal start <size> <p1> [<p2>]" or the same shape with "set": token 2 is
                // the point count, token 3 the first value and token 4 an optional second value.
                // Fewer than four or more than five tokens end the command silently.
                var splitted = txtSend.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);
                if (splitted == null || splitted.Length < 4 || splitted.Length > 5)
                {
                    return;
                }

                // hasP2 tells the serial call whether p2 carries a value; without a fifth token p2
                // is sent as 0.
                bool hasP2      = splitted.Length == 5;
                bool isValid    = Int32.TryParse(splitted[2], out size);
                isValid         = isValid && float.TryParse(splitted[3], out p1);
                if (hasP2)
                {
                    isValid = isValid && float.TryParse(splitted[4], out p2);
                }
                else
                {
                    p2 = 0;
                }

                if (isValid)
                {
                    if (txtSend.Contains("cal start"))
                    {
                        Epu452Manager.SerialInterface.SetCalibrationStartAtChannel(Channel, size, p1, hasP2, p2);
                    }
                    else if (txtSend.Contains("cal set"))
                    {
                        Epu452Manager.SerialInterface.SetCalibrationPointsAtChannel(Channel, size, p1, hasP2, p2);
                    }
                    else
                    {
                        vellaNoErrorMessages.Assert(false);
                    }
                }
                else
                {
                    vellaNoErrorMessages.Assert(false);
                }
                // Shows the calibration table again after every start or set, including one whose
                // numbers failed to parse, so the device receives the unit's current points.
                SendString("cal show", -1);
            }
            else if (txtSend.Contains("set gain"))
            {
                var splitted = txtSend.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);
                // Commands without exactly three tokens are ignored.
                if (splitted.Length == 3)
                {
                    int value = 0;

                    // A token that fails to parse leaves 0, which falls through to the assert and
                    // sends nothing, just like any gain other than 10 or 1.
                    Int32.TryParse(splitted[2], out value);
                    if (value == 10)
                    {
                        value = 200;
                    }
                    else if (value == 1)
                    {
                        value = 2000;
                    }
                    else
                    {
                        vellaNoErrorMessages.Assert(false);
                        return;
                    }
                    Epu452Manager.SerialInterface.RangeAtChannel(ActionE.Set, Channel, value);
                }
            }
            else if (txtSend == "get range")
            {
                // The range is read once and only the wording changes by device. The value is
                // printed with the invariant culture, so a fractional range always uses a dot.
                float value = Epu452Manager.SerialInterface.RangeAtChannel(ActionE.Get, Channel, 0);
                if (CheckString(DeviceName, DeviceNames.EPU358))
                {
                    Epu452Manager.GetChannel(Channel).ProcessData(
                        DeviceName
                        + " Range "
                        + value.ToString(CultureInfo.InvariantCulture)
                        + "\r");

                }
                else if (CheckString(DeviceName, DeviceNames.EPU357))
                {
                    Epu452Manager.GetChannel(Channel).ProcessData(
                          DeviceName
                          + " range "
                          + value.ToString(CultureInfo.InvariantCulture)
                          + " mS\r");
                }
                else if (CheckString(DeviceName, DeviceNames.EPU354, DeviceNames.EPU355, DeviceNames.EPU352))
                {
                    Epu452Manager.GetChannel(Channel).ProcessData(
                          DeviceName
                          + " Range "
                          + value.ToString(CultureInfo.InvariantCulture)
                          + " nA\r");
                }
                else if (CheckString(DeviceName, DeviceNames.EPU300))
                {
                    Epu452Manager.GetChannel(Channel).ProcessData(
                          DeviceName
                          + " gain "
                          + value.ToString(CultureInfo.InvariantCulture)
                          + "\r");
                }
                else
                {
                    vellaNoErrorMessages.Assert(false);
                }
            }
            else if (txtSend.Contains("set range"))
            {
                var splitted = txtSend.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);
                // Three tokens are accepted for any device, four only for epu357. Token 2 is
                // parsed with the invariant culture, so "set range 2.5" sends 2.5, and a value
                // that fails to parse sends nothing.
                if (splitted.Length == 3 || (splitted.Length == 4 && DeviceName.Equals(DeviceNames.EPU357, StringComparison.OrdinalIgnoreCase)))
                {
                    float value = 0.0f;
                    if(float.TryParse(splitted[2], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    {
                        Epu452Manager.SerialInterface.RangeAtChannel(ActionE.Set, Channel, value);
                        return;
                    }
                    
                }
                else
                {
                    vellaNoErrorMessages.Assert(false);
                    return;
                }
            }
            else if (txtSend == "get dp")
            {
                var decimalPlaces = Epu452Manager.SerialInterface.DecimalPlaces(ActionE.Get, Channel, "");
                // The reply is channel-stripped and its last space-separated token is taken as the
                // decimal places.
                var splitted      = ChannelStrip(decimalPlaces, RemoveExtraStrings.None).Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);
                var rData = splitted[splitted.Length - 1];
                var returnSStr = "get dp\r\nepu358 dp " + rData + "\r\nepu358";
                // The longer echo form above is the default; epu300, epu357, epu353 and epu358 get
                // the short "dp <n>" form instead.
                if (CheckString(DeviceName, DeviceNames.EPU300, DeviceNames.EPU357, DeviceNames.EPU353, DeviceNames.EPU358))
                {
                    returnSStr = "dp " + rData + "\r";
                }
                Epu452Manager.GetChannel(Channel).ProcessData(returnSStr);
            }
            else if (txtSend.Contains("set dp"))
            {
                var splitted = txtSend.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);
                // Token 2 is passed through as text, and commands without exactly three tokens are
                // ignored.
                if (splitted.Length == 3)
                {
                    Epu452Manager.SerialInterface.DecimalPlaces(ActionE.Set, Channel, splitted[2]);
                    SendString("get dp");    // the places the unit now uses, as a pod replies them
                }
            }
            else if (txtSend.Contains("set mod"))
            {
                var splitted = txtSend.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);
                if (splitted.Length == 3)
                {
                    // Passes token 2 to DecimalPlaces with a Get action and reports whatever text
                    // comes back.
                    var rData = Epu452Manager.SerialInterface.DecimalPlaces(ActionE.Get, Channel, splitted[2]);
                    Epu452Manager.GetChannel(Channel).ProcessData("EPU358 DP " + rData + "\r");
                }
            }
            else if (txtSend.Contains("get offset"))
            {
                var splitted = txtSend.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);
                // Only the bare two-token command is answered. The value is printed with the
                // current culture and always labelled nA.
                if (splitted.Length == 2)
                {
                    float value = Epu452Manager.SerialInterface.OffSet(ActionE.Get, Channel, 0);
                    Epu452Manager.GetChannel(Channel).ProcessData(
                        DeviceName + " Offset " + value.ToString() + " nA\r");
                }
                else
                {
                    return ;
                }
            }
            else if (txtSend.Contains("set offset auto"))
            {
                // This branch and "set offset off" take no value and send no reply.
                Epu452Manager.SerialInterface.AutoOffSet(Channel);

            }
            else if (txtSend.Contains("set offset off"))
            {
                Epu452Manager.SerialInterface.OffSetAutoOff(Channel);
            }
            else if (txtSend.Contains("get vex"))
            {
                var splitted = txtSend.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);
                if (splitted.Length == 2)
                {
                    // The unit's value is divided by 1000 for the reply, so 2500 becomes "2.5 V".
                    float value = Epu452Manager.SerialInterface.Vex(ActionE.Get, Channel, 0.0f);
                    value /= 1000;
                    Epu452Manager.GetChannel(Channel).ProcessData(
                        DeviceName + " Vex " + value.ToString(CultureInfo.InvariantCulture) + " V\r");
                }
                else
                {
                    return;
                }
            }
            else if (txtSend.ToLower().Contains("set vex"))
            {
                // Unlike the other branches, this command is matched case-insensitively. "set vex
                // 2.5" sends 2500, and a value that fails to parse sends nothing.
                var splitted = txtSend.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);
                if (splitted.Length == 3)
                {
                    float value = 0.0f;
                    var isFloat = float.TryParse(splitted[2], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                    value *= 1000;
                    if (isFloat)
                    {
                        Epu452Manager.SerialInterface.Vex(ActionE.Set, Channel, value);
                    }
                }
            }
            else if (txtSend.Contains("get units"))
            {
                var splitted = txtSend.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);
                if (splitted.Length == 2)
                {
                    // The reply repeats the command before the device name and units.
                    string value = Epu452Manager.SerialInterface.Units(ActionE.Get, Channel, "");
                    Epu452Manager.GetChannel(Channel).ProcessData(
                        "get units\r\n" + DeviceName + " Units " + value + "\r\n");
                }
            }
            else if (txtSend.Contains("set units"))
            {
                var splitted = txtSend.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);
                if (splitted.Length == 2 || splitted.Length == 3)
                {
                    // With only two tokens an empty unit string is sent. Either way, the text the
                    // unit returns is reported back.
                    var value = Epu452Manager.SerialInterface.Units(ActionE.Set, Channel, (splitted.Length == 3) ? splitted[2] : "");
                    Epu452Manager.GetChannel(Channel).ProcessData(DeviceName + " Units " + value + "\r");
                }
            }
            else if (txtSend.Contains("cal remove"))
            {
                var splitted = txtSend.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);
                if (splitted.Length == 3)
                {
                    // Token 2 is passed as text; other token counts are ignored.
                    Epu452Manager.SerialInterface.RemoveCalibrationAtChannel(Channel, splitted[2]);
                }
            }

            // conductivity stuff

            else if (CheckCommand(Commands_tds, txtSend) || CheckCommand(Commands_k, txtSend))
            {
                // Reached only when no earlier branch matched the text.
                SendMessageForConductivity(txtSend, DeviceName);
            }
        }

        /// <summary>
        /// True when input contains "set ", "get ", "show " or "calc " followed by command.
        /// Matching is by substring, so the pattern may appear anywhere in the text.
        /// </summary>
        private  bool CheckCommand(string command, string input)
        {
            string set  = "set " + command;
            string get  = "get " + command;
            string show = "show " + command;
            string calc = "calc " + command;
            if (input.Contains(set) 
                || input.Contains(get)
                || input.Contains(show)
                || input.Contains(calc))
            {
                return true;
            }
            return false;
        }

        private void SendMessageForConductivity(string txtSend, string DeviceName)
        {
            // Only a show command reads with ActionE.Get; set, get and calc all go out as
            // ActionE.Set. Token 2 is the value when there are exactly three tokens, and the value
            // is empty otherwise.
            var action      = ActionE.Get;
            var isShow      = txtSend.Contains("show");
            var isCalc      = txtSend.Contains("calc");
            string value    = "";
            if (!isShow)
            {
                action      = ActionE.Set;
                var splitted = txtSend.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);
                if(splitted.Length == 3)
                {
                    value = splitted[2];
                }
            }

            string returnStr    = "";
            string eString      = "";
            // tds is tested before k, so text containing both is handled as tds.
            if (txtSend.Contains(Commands_tds))
            {
                eString = Commands_tds;
                if (isCalc)
                {
                    // A calc value that fails to parse leaves returnStr empty, so no reply is
                    // sent.
                    float val = 0.0f;
                    if(float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out val))
                    {
                        returnStr = Epu452Manager.SerialInterface.Conductivity_Calc_TDS(action, Channel, val);
                    }
                }
                else
                {
                    returnStr = Epu452Manager.SerialInterface.Conductivity_TDS(action, Channel, value);
                }
            }
            else if (txtSend.Contains(Commands_k))
            {
                eString = Commands_k;
                if (isCalc)
                {
                    float val = 0.0f;
                    if(float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out val))
                    {
                        returnStr = Epu452Manager.SerialInterface.Conductivity_Calc_K(action, Channel, val);
                    }

                }
                else
                {
                    returnStr = Epu452Manager.SerialInterface.Conductivity_K(action, Channel, value);
                }
            }

            if(returnStr == "")
            {
                // not my device then!
                return;
            }
            // "disabled" or "0" is echoed as it is, for example "EPU357 k 0"; any other reply is
            // worded as "EPU357 k set to <reply>".
            if (returnStr.Contains("disabled") || returnStr.Equals("0"))
            {
                Epu452Manager.GetChannel(Channel).ProcessData(
                    DeviceName + " " + eString +" "+ returnStr + "\r");
            }
            else
            {
                Epu452Manager.GetChannel(Channel).ProcessData(
                    DeviceName + " " + eString + " set to " + returnStr + "\r");
            }
           
        }
        /// <summary>
        /// These words feed both CheckCommand and the reply text, so changing one changes the
        /// accepted commands and the wording together.
        /// </summary>
        const string Commands_tds = "tds";
        const string Commands_k = "k";
    }
}
