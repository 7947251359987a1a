/*
 * Finds serial devices by walking the Windows device registry under
 * HKLM\SYSTEM\CurrentControlSet\Enum, three key levels deep: enumerator, hardware ID and instance.
 * FindDevices turns each instance whose Service is FTSER2K or usbser into a FoundDevice carrying
 * its names, port and manufacturer strings, which the FoundDevice properties then classify and
 * name. AllPorts takes the same walk but keeps only port names of enabled devices that the owning
 * service's own Enum list also reports. usbser.GetPortNames reads port names straight from the
 * usbser service's list. Every call reads the registry afresh and nothing is cached between calls.
 */
using Microsoft.Win32;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;

namespace ralviVo.Devices
{
    public class Serial
    {
        /// <summary>
        /// One registry device instance as read by FindDevices; strings start empty and FindDevices
        /// replaces missing registry values with empty strings.
        /// </summary>
        public class FoundDevice
        {
            public bool IsSerial;
            public string FriendlyName = "";
            public string Service = "";
            public string PortName = "";
            public string ID1 = "";
            public string ID2 = "";
            public string Path = "";
            public string Mfg = "";
            public string DeviceDesc = "";

            /// <summary>
            /// Matches on the hardware ID's vendor prefix with any product ID.
            /// </summary>
            public bool IsPIC32USBSerial
            {
                get
                {
                    return ID1.StartsWith("VID_230E&PID_");
                }
            }

            const string ralviVoTag = "+ralviVo-";

            /// <summary>
            /// True when the manufacturer string is exactly ralviVo, the hardware ID contains the
            /// tag, or the vendor prefix matches.
            /// </summary>
            public bool IseDAQDevice
            {
                get
                {
                    if (!string.IsNullOrEmpty(Mfg) && Mfg == "ralviVo") return true;
                    return ID1.Contains(ralviVoTag) || IsPIC32USBSerial;
                }
            }

            /// <summary>
            /// Short device name, chosen by the same three tests as IseDAQDevice in order: vendor
            /// prefix, manufacturer, then hardware-ID tag.
            /// </summary>
            public string ralviVoWhat
            {
                get
                {
                    if (IsPIC32USBSerial)
                    {
                        string a = FriendlyName;
                        // Drops a trailing " (PortName)" suffix, e.g. "Meter (COM5)" with PortName
                        // COM5 becomes "Meter".
                        string trailer = " (" + PortName + ")";
                        if (a.EndsWith(trailer)) a = a.Substring(0, a.Length - trailer.Length);
                        if (a.StartsWith("ralviVo ")) a = a.Substring(5);
                        return a;
                    }
                    else if (!string.IsNullOrEmpty(Mfg) && Mfg == "ralviVo")
                    {
                        if (DeviceDesc.StartsWith("ralviVo ")) return DeviceDesc.Substring(5);
                        else return DeviceDesc;
                    }
                    else
                    {
                        // Drops the last character of the hardware ID and returns what follows the
                        // tag, e.g. "ABC+ralviVo-Meter_" gives "Meter".
                        string a = ID1.Substring(0, ID1.Length - 1);
                        int i = a.IndexOf(ralviVoTag) + ralviVoTag.Length;
                        return a.Substring(i);
                    }
                }
            }
        }

        /// <summary>
        /// Bit of the registry ConfigFlags value that AllPorts tests to skip devices.
        /// </summary>
        const int CONFIGFLAG_DISABLED = 0x0001; // Device is disabled.

        /// <summary>
        /// vidpid is a case-insensitive prefix of the hardware ID key name, e.g. "vid_0403" matches
        /// "VID_0403&amp;PID_6001".
        /// </summary>
        public static List<FoundDevice> FindSerialDevices(string vidpid)
        {
            return FindDevices(true, vidpid);
        }

        public static List<FoundDevice> FindSerialDevices()
        {
            return FindDevices(true, null);
        }

        /// <summary>
        /// Returns null rather than an empty list when the Enum key cannot be opened; otherwise
        /// returns the matches in registry order, possibly none.
        /// </summary>
        static List<FoundDevice> FindDevices(bool serialOnly, string vidpid)
        {
            List<FoundDevice> foundDevices = new List<FoundDevice>();
            // Each using disposes its key when that level of the walk finishes, so keys are closed
            // as the loops unwind.
            using (RegistryKey tenum = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum"))
            {
                if (tenum == null) return null;
                foreach (string a in tenum.GetSubKeyNames())         //USBSERIAL
                {
                    using (RegistryKey usbser = tenum.OpenSubKey(a))  //First instance of ralviVo
                    {
                        foreach (string id1 in usbser.GetSubKeyNames())  //VID_0403&PID_6001
                        {
                            // A null or empty vidpid matches every hardware ID.
                            if (string.IsNullOrEmpty(vidpid) || id1.ToLower().StartsWith(vidpid.ToLower()))         //Is it vid/pid
                            {
                                using (RegistryKey vidpid1 = usbser.OpenSubKey(id1))
                                {
                                    foreach (string id2 in vidpid1.GetSubKeyNames())       //FTSER2K or whatever
                                    {
                                        using (RegistryKey usbservice = vidpid1.OpenSubKey(id2))
                                        {
                                            string service = usbservice.GetValue("Service", null) as string;
                                            // Serial means the Service value is exactly FTSER2K or
                                            // usbser (case-sensitive), and a missing Service
                                            // counts as not serial. With serialOnly set, as both
                                            // public overloads pass, such entries are skipped.
                                            if (string.IsNullOrEmpty(service) || service != "FTSER2K" && service != "usbser") // Not a serial service, no port
                                            {
                                                if (serialOnly) continue;        //We only want serial
                                                foundDevices.Add(new FoundDevice
                                                {
                                                    IsSerial = false,
                                                    FriendlyName = usbservice.GetValue("FriendlyName", null) as string ?? "",
                                                    Service = usbservice.GetValue("Service", null) as string ?? "",
                                                    ID1 = id1,
                                                    ID2 = id2,
                                                    Path = a + "\\" + id1 + "\\" + id2
                                                });
                                            }
                                            else
                                            {
                                                // A missing Device Parameters key leaves PortName
                                                // empty rather than dropping the device.
                                                using (RegistryKey devparams = usbservice.OpenSubKey("Device Parameters"))
                                                {
                                                    foundDevices.Add(new FoundDevice
                                                    {
                                                        IsSerial = true,
                                                        FriendlyName = usbservice.GetValue("FriendlyName", null) as string ?? "",
                                                        Service = usbservice.GetValue("Service", null) as string ?? "",
                                                        ID1 = id1,
                                                        ID2 = id2,
                                                        Path = a + "\\" + id1 + "\\" + id2,
                                                        PortName = devparams == null ? "" : (devparams.GetValue("PortName", null) as string ?? ""),
                                                        Mfg = usbservice.GetValue("Mfg", null) as string ?? "",
                                                        DeviceDesc = usbservice.GetValue("DeviceDesc", null) as string ?? "",
                                                    });
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return foundDevices;
        }

        /// <summary>
        /// Returns null when the Enum key cannot be opened, else the accepted port names in
        /// registry order.
        /// </summary>
        public static string[] AllPorts()
        {
            List<string> a = new List<string>();
            using (RegistryKey tenum = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum"))
            {
                if (tenum == null) return null;
                foreach (string b in tenum.GetSubKeyNames())                  //USBSERIAL
                {
                    // Any exception while walking one enumerator key abandons the rest of that
                    // key, logs its name to the console and moves on to the next.
                    try
                    {
                        using (RegistryKey usbser = tenum.OpenSubKey(b))  //First instance of ralviVo
                        {
                            foreach (string c in usbser.GetSubKeyNames())  //VID_0403&PID_6001
                            {
                                using (RegistryKey vidpid = usbser.OpenSubKey(c))
                                {
                                    foreach (string d in vidpid.GetSubKeyNames())       //FTSER2K or whatever
                                    {
                                        using (RegistryKey usbservice = vidpid.OpenSubKey(d))
                                        {
                                            string service = usbservice.GetValue("Service", null) as string;
                                            // Devices without a Service value have no driver, so
                                            // they cannot own a port.
                                            if (service == null) continue;                  //Not a service driver, skip, but bail out now
                                            // Unboxes ConfigFlags as an int and skips the device
                                            // when the disabled bit is set.
                                            if (((int)usbservice.GetValue("ConfigFlags") & CONFIGFLAG_DISABLED) != 0) continue;
                                            using (RegistryKey devparams = usbservice.OpenSubKey("Device Parameters"))
                                            {
                                                if (devparams == null) continue;
                                                string port = devparams.GetValue("PortName", null) as string;
                                                if (port == null) continue;
                                                // Only names starting with COM, in any case, or
                                                // that SerialPort lists on this host are kept.
                                                if (!port.ToUpper().StartsWith("COM") && !SerialPort.GetPortNames().Contains(port)) continue;
                                                // Cross-checks the port against the service's own
                                                // Enum list. Its Count value says how many numbered
                                                // values ("0", "1", ...) follow, each naming a
                                                // device instance path under Enum whose Device
                                                // Parameters PortName is compared exactly. The port
                                                // is added on the first match, and a missing Count
                                                // means zero entries.
                                                RegistryKey serviceroot = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\services\" + service + @"\Enum");
                                                if (serviceroot == null) continue;
                                                int devcount = (int)serviceroot.GetValue("Count", 0);
                                                for (int devcounter = 0; devcounter < devcount; devcounter++)
                                                {
                                                    string dev = serviceroot.GetValue(devcounter.ToString("D", CultureInfo.InvariantCulture)) as string;
                                                    if (dev == null) continue;
                                                    RegistryKey devroot = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\" + dev + @"\Device Parameters");
                                                    if (devroot == null) continue;
                                                    string compareport = devroot.GetValue("PortName", null) as string;
                                                    if (compareport == null) continue;
                                                    if (port == compareport)
                                                    {
                                                        a.Add(port);
                                                        break;                      //Port found, no need to look for more
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                        Console.WriteLine("AllPorts: try-catch {0} ", b);        //This trap is fine, there could be bad entries or driver not installed
                    }
                }
            }
            return a.ToArray();
        }

        public static class usbser
        {
            /// <summary>
            /// Reads the usbser service's Enum list the same way AllPorts cross-checks it,
            /// collecting each listed device's PortName; an absent service key yields an empty
            /// array.
            /// </summary>
            public static string[] GetPortNames()
            {
                List<string> usbserList = new List<string>();
                RegistryKey usbserroot = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\services\usbser\Enum");
                if (usbserroot != null)
                {
                    int devcount = (int)usbserroot.GetValue("Count");
                    for (int devcounter = 0; devcounter < devcount; devcounter++)
                    {
                        string dev = usbserroot.GetValue(devcounter.ToString("D", CultureInfo.InvariantCulture)) as string;
                        RegistryKey devroot = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\" + dev + @"\Device Parameters");
                        if (devroot != null)
                        {
                            string portnum = devroot.GetValue("PortName") as string;
                            usbserList.Add(portnum);
                        }
                    }
                }
                return usbserList.ToArray();
            }
        }
    }
}
