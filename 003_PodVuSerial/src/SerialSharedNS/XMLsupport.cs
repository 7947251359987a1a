/*
 * Holds the device catalog and the per-channel sample containers used by the serial and utility
 * layers. The DeviceListC constructor builds one PodVuDevice per device type. FindAndAddDevice
 * compares a device's reply text, ignoring case, with each entry's current or older name and
 * stores a new PodVuDevice at that channel in CurrentDevices. Sample and SampleArray carry one
 * reading per channel, and ChannelOn tells a real reading from an empty slot. SharedStruct2 is a
 * plain record of a port, its display name, an ID and two flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SerialSharedNS
{
    public class PodVuDevice
    {
        /// <summary>
        /// OFF is the first member, so default(DeivceListE) is OFF.
        /// </summary>
        public enum DeivceListE { OFF, mV, pH, RTD, Thermistor, dO2, Biosensor, Conductivity };
        public string DeviceName { set; get; }
        /// <summary>
        /// Empty for types with only one name; FindAndCreateDevice skips the old-name match in that
        /// case.
        /// </summary>
        public string OldDeviceName { set; get; }//for backwards compatibility
        public DeivceListE DeivceType { set; get; }

        public PodVuDevice(string device, string oldName, DeivceListE listE)
        {
            DeviceName = device;
            OldDeviceName = oldName;
            DeivceType = listE;
        }
    }

    public class Sample
    {
        public string Value { get; set; }
        public string Units { get; set; }
        public bool ChannelOn { get; set; }

        public Sample(string value, string units)
        {
            Value = value;
            Units = units;
            ChannelOn = true; //default is true, to be false when off
        }

        public Sample()
        {
            ChannelOn = false; //default is false, to be true when valid
        }
    }

    public class SampleArray
    {
        public Sample[] MySample;

        public SampleArray(int samples)
        {
            // Every slot starts null. AddNewSample fills them, and its chan must be below samples
            // or the store throws IndexOutOfRangeException.
            MySample = new Sample[samples];
        }

        public void AddNewSample(int chan, Sample sample)
        {
            MySample[chan] = sample;
        }
    }

    public class DeviceListC
    {
        public const string pH_Name = "pH&ISE";
        public const string pH_Name_old = "pH";
        public const string Conductivity_Name = "Cond";
        public const string RTD_Name = "RTD";
        public const string Thermistor_Name = "Therm";
        public const string DO2_Name = "dO2";
        public const string Biosensor_Name = "Bio";
        public const string mV_Name_old = "mV";
        public const string mV_Name = "Volt";

        /// <summary>
        /// Sets the size of CurrentDevices and the number of channels SerialInterface.GetDeviceList
        /// queries.
        /// </summary>
        public const int MaxChannels = 4;
        public List<PodVuDevice> SuppotedDevices = new List<PodVuDevice>();
        /// <summary>
        /// Slots stay null until FindAndAddDevice matches a reply for that channel.
        /// </summary>
        public PodVuDevice[] CurrentDevices = new PodVuDevice[MaxChannels];

        PodVuDevice CreateDevice(PodVuDevice.DeivceListE deivcePick)
        {
            // Types with no older name keep string.Empty, which FindAndCreateDevice checks for. An
            // enum value outside the switch gets empty names for both.
            string name = string.Empty;
            string oldName = string.Empty;
            switch (deivcePick)
            {
                case PodVuDevice.DeivceListE.mV:
                    name = mV_Name; oldName = mV_Name_old;
                    break;
                case PodVuDevice.DeivceListE.pH:
                    name = pH_Name; oldName = pH_Name_old;
                    break;
                case PodVuDevice.DeivceListE.RTD:
                    name = RTD_Name;
                    break;
                case PodVuDevice.DeivceListE.Thermistor:
                    name = Thermistor_Name;
                    break;
                case PodVuDevice.DeivceListE.dO2:
                    name = DO2_Name;
                    break;
                case PodVuDevice.DeivceListE.Biosensor:
                    name = Biosensor_Name;
                    break;
                case PodVuDevice.DeivceListE.Conductivity:
                    name = Conductivity_Name;
                    break;
                case PodVuDevice.DeivceListE.OFF:
                    name = "Off";
                    break;
            }

            return new PodVuDevice(name, oldName, deivcePick);
        }

        public DeviceListC()
        {
            SuppotedDevices.Add(CreateDevice(PodVuDevice.DeivceListE.mV));
            SuppotedDevices.Add(CreateDevice(PodVuDevice.DeivceListE.pH));
            SuppotedDevices.Add(CreateDevice(PodVuDevice.DeivceListE.RTD));
            SuppotedDevices.Add(CreateDevice(PodVuDevice.DeivceListE.Thermistor));
            SuppotedDevices.Add(CreateDevice(PodVuDevice.DeivceListE.dO2));
            SuppotedDevices.Add(CreateDevice(PodVuDevice.DeivceListE.Biosensor));
            SuppotedDevices.Add(CreateDevice(PodVuDevice.DeivceListE.Conductivity));
            SuppotedDevices.Add(CreateDevice(PodVuDevice.DeivceListE.OFF));
        }

        PodVuDevice FindAndCreateDevice(string device)
        {
            if (SuppotedDevices.Count <= 0)
            {
                ralviVo.vellaNoErrorMessages.Assert0();//should not happen
                return null;
            }

            foreach (var pod in SuppotedDevices)
            {
                // Example: the reply "PH" fails the current name "pH&ISE" but matches the old name
                // "pH" ignoring case, so it produces a pH device named "pH&ISE". A null reply
                // matches nothing, since Equals with null returns false, so the result is null.
                if (pod.DeviceName.Equals(device, StringComparison.OrdinalIgnoreCase) ||
                    (pod.OldDeviceName != string.Empty && pod.OldDeviceName.Equals(device, StringComparison.OrdinalIgnoreCase)))
                {
                    // Builds a new instance on each call, so CurrentDevices never shares objects
                    // with SuppotedDevices.
                    return CreateDevice(pod.DeivceType);
                }
            }

            return null;
        }

        public void FindAndAddDevice(int channel, string device)
        {
            var newDevice = FindAndCreateDevice(device);
            // An unrecognised reply leaves the slot's earlier device, or null, in place.
            if (newDevice == null) { return; }

            CurrentDevices[channel] = newDevice;
        }
    }

    public class SharedStruct2
    {
        public string mID;
        public string mComPort;
        public string mFriendlyName;
        public bool mAvailable;
        public bool mUSB;

        public SharedStruct2(string port, string friendlyName, bool USB, string id)
        {
            mComPort = port;
            mFriendlyName = friendlyName;
            mUSB = USB;
            mID = id;
            // mAvailable starts false, and nothing in this class changes it.
            mAvailable = false;
        }

        public string ID()
        {
            return mID;
        }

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
