/*
 * Finds measurement devices on serial ports, identifies them and drives their sampling. StartScan
 * keeps only the COM ports that match two VID/PID pairs and hands each to NewComPort, which opens
 * it and sends "version". Replies come in on serial threads through port_DataReceived and go to
 * processString, which builds the matching device, adds it through AddDeviceX and calls
 * PortScanned to lower mPortsToScan; ScanStopped is raised when that count reaches zero. WndProc
 * adds and removes ports as Windows reports serial ports arriving and leaving, and timer_Tick
 * tears down ports that stop answering. mPorts, mDevices, mPortsToScan and mSampling are shared
 * between the UI thread, serial threads and timer threads.
 */
using ralviVo.Hardware.OSRelated;
using PodVu_Utility;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using US2BApplication;

namespace ralviVo.Hardware
{
    public class ralviVoHardware
    {
        /// <summary>
        /// Form that gets hardware messages and is shown to the user; it is returned by GetOwner
        /// and brought to the front by Show, and it may be null when the second constructor is
        /// given null.
        /// </summary>
        private Form mOwner;
        /// <summary>
        /// Port slots, indexed by the k passed to NewComPort. Slots can be null after a removal.
        /// StartScan rebuilds the array, WndProc grows or shrinks it, and Stop sets it to null.
        /// </summary>
        private ralviVoPort[] mPorts;
        /// <summary>
        /// Ports that were sent "version" and have not yet been settled. NewComPort, TryDevice and
        /// the "unrecognised" reply each add one; PortScanned and timer_Tick take one away. It is
        /// not reset between scans.
        /// </summary>
        private int mPortsToScan;

        /// <summary>
        /// Created on first use by AddDeviceX, which caps it at 8 entries, and set to null by Stop.
        /// A QuadpHDevice is one entry here even though DeviceCount counts it as four.
        /// </summary>
        private List<ralviVoDevice> mDevices;
        /// <summary>
        /// Set by StartSampling and cleared by StopSampling, but only when mDevices exists. While
        /// it is true, port_DataReceived drops replies from ports that are not Connected.
        /// </summary>
        private bool mSampling;

        /// <summary>
        /// Static, so every instance shares one table of EPU452 units. Its Count goes into the keys
        /// given to each EPU452 channel device.
        /// </summary>
        private static ER452Devices epu452DeviceG = new ER452Devices();

        public ralviVoHardware()
        {
            mOwner = new Form4(this);
            if (mOwner != null)
            {
                // make form visible it set in setting has it show
                bool hide = !US2BApplication.Properties.Settings.Default.HardwareVisible;
                // Show creates the form's window before the setting is applied, so the window
                // exists even when the form is then hidden straight away.
                mOwner.Show();
                if (hide)
                {
                    mOwner.Hide();
                }
            }
            // Defaults to true. When it is false, StartScan and device arrival in WndProc skip
            // serial ports, and only the ScanStopped check runs.
            LookSerial = true; // Serial Port per device
        }

        /// <summary>
        /// Uses the caller's form as the owner and neither shows nor creates one.
        /// </summary>
        public ralviVoHardware(Form owner)
        {
            mOwner = owner;
            LookSerial = true; // Serial Port per device
        }

        // Destructor, ensure we've cleaned up everything
        ~ralviVoHardware()
        {
            Console.WriteLine("~ralviVoHardware: Stop");
            Stop();
        }

        // indicates whether hardware scan includes serial (COM) ports
        public bool LookSerial { get; set; }

        /// <summary>
        /// All events are raised on the thread that causes them. PortAdded and DeviceAdded can come
        /// from the UI thread or a serial thread, and ScanStopped can also come from a timer
        /// thread, so handlers that touch controls must marshal to the UI thread.
        /// </summary>
        public event PortAddedEventHandler PortAdded;
        public event PortRemovedEventHandler PortRemoved;
        public event DeviceAddedEventHandler DeviceAdded;
        public event ScanStoppedEventHandler ScanStopped;
        public event SamplingStartedEventHandler SamplingStarted;
        public event SamplingStoppedEventHandler SamplingStopped;

        public Form GetOwner()
        {
            return mOwner;
        }

        /// <summary>
        /// Returns the live array, not a copy. It is null before the first scan and after Stop, and
        /// it may contain null slots.
        /// </summary>
        public ralviVoPort[] GetListOfPorts()
        {
            return mPorts;
        }

        /// <summary>
        /// Counts measurement channels rather than list entries: a QuadpHDevice counts as 4 and any
        /// other device as 1. For example, one QuadpHDevice and two other devices give 4 + 1 + 1 =
        /// 6. A null list gives 0.
        /// </summary>
        public int DeviceCount()
        {
            if (mDevices == null)
            {
                return 0;
            }
            int N = 0;
            foreach (ralviVoDevice device in mDevices)
            {
                if (device is QuadpHDevice)
                {
                    N = N + 4;
                }
                else
                {
                    N++;
                }
            }
            return N;
        }

        /// <summary>
        /// Returns the live list, which is null until a device is added and after Stop.
        /// </summary>
        public List<ralviVoDevice> GetListOfDevices()
        {
            return mDevices;
        }

        // get list of serial ports
        // This reads a list of serial ports from the windows registry
        // registry key is "HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\services\usbser\Enum"
        //
        // Even if all the serial port devices are removed, their corresponding values
        // are left in the registry.
        // The USB id of the device used to populate the registry is stored in the registry:
        // Driver = "USB\\VID_0403&PID_6001\\"+serialnumber, 
        // and the FriendlyName of "USB Serial Port (COM5)",
        // however this additional infomation is available under the following key:
        // "HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Enum\USB\\VID_0403&PID_6001\\"+serialnumber+"\Device Parameters"
        // as FriendlyName, Path and PortName
        // to limit the list to only currently active/valid serial port the FriendlyName, Path and PortName
        // should be used as part of the filter.
        public static string[] GetPortNames()
        {
            // For each index from 0 to Count-1, reads the value named by that index as a driver
            // path, opens that device's "Device Parameters" key and collects its PortName. Entries
            // whose parameters key cannot be opened are skipped, and a missing usbser Enum key
            // gives an empty array.
            List<string> names = new List<string>();
            Microsoft.Win32.RegistryKey rootKey = Microsoft.Win32.Registry.LocalMachine;
            Microsoft.Win32.RegistryKey enumKey = rootKey.OpenSubKey(@"SYSTEM\CurrentControlSet\services\usbser\Enum");
            if (enumKey != null)
            {
                int count = (int)enumKey.GetValue("Count");
                for (int i = 0; i < count; i++)
                {
                    // The value names are the plain index digits "0", "1" and so on, formatted
                    // with the invariant culture so no local digit style can change them.
                    string driver = enumKey.GetValue(i.ToString(System.Globalization.CultureInfo.InvariantCulture)) as string;
                    Microsoft.Win32.RegistryKey parametersKey = rootKey.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\" + driver + @"\Device Parameters");
                    if (parametersKey != null)
                    {
                        string portName = parametersKey.GetValue("PortName") as string;
                        names.Add(portName);
                    }
                }
            }
            return names.ToArray();
        }

        // const string
        private const string VIDEPU452 = "230E";
        private const string VIDPod = "0403";
        private const string PIDPod = "6001";
        private const string PIDEPU452 = "0304";

        // Scan the hardware
        public void StartScan()
        {
            // Because ralviVoDevice.GetPortNames doesn't use device drivers
            // to get the list of associated ports it may provide a different
            // list of port from the working serial ports. To deal with this
            // a secondary test is used whenever the list of device drivers
            // change. This test confirms that the port we plan does is one of
            // the working serial ports.

            if (LookSerial)
            {
                // the list of valid ports is based on the serial number of the device
                // (by virtue of the FTDI driver) both the EPU452 and the Pod/pH
                // use the FTDI driver. Different versions of Windows may fail to
                // assign a sequential set of port names.
                // We'll loop through the list of ports and gather a list of ports that have
                // the correct VID/PID and PortName

                // perform normal scan for serial ports ...
                string[] listOfPorts = ralviVo.Devices.Serial.AllPorts() ?? new string[0];
                // filter the port list to include only those that are associated with a Pod/pH family device
                List<SerialSharedNS.SharedStruct> devicePortsAll =
                     PodVuSerial.COMPortTools.ComPortNames(VIDEPU452, PIDEPU452);
                // The Pod entries come first and the EPU452 entries are appended; the slot order
                // is set later by the two passes below.
                List<SerialSharedNS.SharedStruct> devicePorts =
                    PodVuSerial.COMPortTools.ComPortNames(VIDPod, PIDPod);
                devicePorts.AddRange(devicePortsAll);

                List<SerialSharedNS.SharedStruct> workingPorts = new List<SerialSharedNS.SharedStruct>();
                // Keeps a device entry only when its COM name also appears in the system's list of
                // ports. For example, with AllPorts = COM3, COM5 and device entries COM5 (Pod) and
                // COM7 (EPU452), only the COM5 entry is kept. If one name appears under two
                // entries, both are kept.
                foreach (string port in listOfPorts)
                {
                    foreach (SerialSharedNS.SharedStruct deviceport in devicePorts)
                    {
                        if (deviceport.ComPort() != null && deviceport.ComPort().Equals(port))
                        {
                            workingPorts.Add(deviceport);
                        }
                    }
                }

                // i is the next free slot in mPorts.
                int i = 0;
                // With no matching ports, mPorts is left unchanged and the code goes straight to
                // the ScanStopped check.
                if (0 < workingPorts.Count)
                {
                    // Replaces any earlier array with one slot for each working port.
                    mPorts = new ralviVoPort[workingPorts.Count];
                    // Two passes give EPU452 ports the lowest slots and all other ports the slots
                    // after them. For example, working ports [Pod COM5, EPU452 COM9] end up as
                    // mPorts[0] = COM9 and mPorts[1] = COM5. The isEPU452 argument is true in
                    // every call of this pass and false in every call of the next.
                    foreach (SerialSharedNS.SharedStruct workingPort in workingPorts)
                    {
                        if (workingPort.VID.Equals(VIDEPU452))
                        {
                            Console.WriteLine(" {0}", workingPort);
                            NewComPort(workingPort.ComPort(), i, (workingPort.VID.Equals(VIDEPU452)), false);
                            i++;
                        }
                    }
                    foreach (SerialSharedNS.SharedStruct workingPort in workingPorts)
                    {
                        if (!workingPort.VID.Equals(VIDEPU452))
                        {
                            Console.WriteLine(" {0}", workingPort);
                            NewComPort(workingPort.ComPort(), i, (workingPort.VID.Equals(VIDEPU452)), false);
                            i++;
                        }
                    }
                }

            }

            // Raises ScanStopped at once when no port is waiting for an answer. This happens when
            // nothing opened, or when only EPU452 ports were found, since those are identified at
            // once inside NewComPort without raising the count.
            if (mPortsToScan == 0)
            {
                // nothing found
                if (ScanStopped != null)
                {
                    ScanStopped(this, EventArgs.Empty);
                }
            }
        }

        // remove dev from device list and detach from serial port
        public void Remove(ralviVoDevice dev)
        {
            if (mDevices != null)
            {
                mDevices.Remove(dev);
            }
        }

        // stop scan, sampling (if started) and close all open serial port
        public void Stop()
        {
            if (mDevices != null)
            {
                foreach (ralviVoDevice device in mDevices)
                {
                    if (device.Port.State == ralviVoPortState.NotChecked || device.Port.State == ralviVoPortState.Connected)
                    {
                        if (device.IsSampling)
                        {
                            device.StopSampling();
                        }

                        device.Stop();
                    }

                    device.CleanUpStopSampling();
                }
            }
            mDevices = null;

            if (mPorts != null)
            {
                foreach (ralviVoPort port in mPorts)
                {
                    if (port != null)
                    {
                        port.Close(); // real close the port
                    }
                }
            }
            mPorts = null;
        }

        // Start an acquisition
        public void StartSampling(double rate, TimeSpan duration)
        {
            if (mDevices != null)
            {
                mSampling = true;
                foreach (ralviVoDevice device in mDevices)
                {
                    if (device.IsEnabled)
                    {
                        device.StartSampling(rate, duration);
                    }
                }
            }

            if (SamplingStarted != null)
            {
                SamplingStarted(this, EventArgs.Empty);
            }
        }

        // Stop an acquisition
        public void StopSampling()
        {
            if (mDevices != null)
            {
                foreach (ralviVoDevice device in mDevices)
                {
                    if (device.IsSampling)
                    {
                        device.StopSampling();
                    }
                }
                mSampling = false;
            }

            if (SamplingStopped != null)
            {
                SamplingStopped(this, EventArgs.Empty);
            }
        }

        // Show hardware form
        public void Show()
        {
            if (mOwner != null)
            {
                mOwner.Show();
                // Select after Show gives the form focus, so it comes in front of other windows.
                mOwner.Select(); // bring to top
            }
        }

        // Test a device
        public void TryDevice(ralviVoPort port)
        {
            if (port.ComPort != null)
            {
                bool reopened = false;
                if (!port.ComPort.IsOpen)
                {
                    port.ComPort = OpenPort(port.ComPort.PortName);
                    reopened = true;
                }

                if (port.ComPort.IsOpen)
                {
                    port.State = ralviVoPortState.Open;
                    // Handlers are attached when the timer is first created or when a new serial
                    // port object was opened, so a retry on the same object does not subscribe
                    // DataReceived a second time.
                    if (port.Timer == null || reopened)
                    {
                        if (port.Timer == null)
                        {
                            // The timer is created stopped (due and period both -1) and carries
                            // the port as its state, so timer_Tick knows which port it belongs to.
                            port.Timer = new System.Threading.Timer(timer_Tick, port, -1, -1);
                        }

                        // Registers port_DataReceived for this SerialPort through
                        // PodVuSerial.MonoDataReceived. The handler finds its ralviVoPort by
                        // comparing the sender with each port's ComPort.
                        PodVuSerial.MonoDataReceived.Add(port.ComPort, new SerialDataReceivedEventHandler(port_DataReceived));
                        port.ComPort.ErrorReceived += new SerialErrorReceivedEventHandler(port_ErrorReceived);
                    }
                    // The reply to "version" decides the device type in processString.
                    port.SendString("version", -1);
                    mPortsToScan++;
                }
                else
                {
                    port.State = ralviVoPortState.Busy;
                }
            }
        }

        // Call at start of each sample interval
        private long sampleCounter;
        public void GetOneSample()
        {
            if (mDevices != null)
            {
                // Loops over a copy of the list, so the list can change during the pass (for
                // example when a device is removed from another thread) without breaking the loop.
                foreach (ralviVoDevice device in mDevices.ToArray())
                {
                    if (device.IsEnabled)
                    {
                        device.GetOneSample(sampleCounter);
                    }
                }
            }
            // The counter goes up once per call, even when there are no devices, so indices stay
            // in step with the calls.
            sampleCounter++;
        }

        // try to open the port, returning on success or failure (serial)
        private SerialPort OpenPort(string s)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                try
                {
                    SerialPortFixer.Execute(s);
                }
                catch (Exception e)
                {
                    Console.WriteLine("OpenPort: SerialPortFixer for port {0}: {1}", s, e);
                }
            }
            SerialPort p = new SerialPort();
            p.PortName = s;
            p.BaudRate = 115200;
            p.DataBits = 8;
            p.DtrEnable = false;
            p.Handshake = Handshake.None;
            p.Parity = Parity.None;
            // After 3000 ms, ReadLine and ReadTo throw TimeoutException, which port_DataReceived
            // handles.
            p.ReadTimeout = 3000;
            p.RtsEnable = false;
            p.StopBits = StopBits.One;
            // Open failures are only logged and the unopened SerialPort is still returned, so
            // callers must check IsOpen.
            try
            {
                p.Open();
            }
            catch (UnauthorizedAccessException e)
            {
                Console.WriteLine("OpenPort: UnauthorizedAccessException for port {0}: {1}", p.PortName, e);
            }
            catch (Exception e)
            {
                Console.WriteLine("OpenPort: Exception for port {0}: {1}", p.PortName, e);
            }
            return p;
        }

        // Called for new Port
        private void NewComPort(string s, int k, bool isEPU452 = false, bool isPipe = false)
        {
            if (isEPU452)
            {
                mPorts[k] = new ralviVoPort(s, true);
                // Splits into the lines "version", "version epu452 4" and "epu452". The words of
                // the second line make deviceType "epu452" and versionNumber 4, which passes the 1
                // < versionNumber test of the EPU452 branch.
                processString("version\r\nVersion epu452 4\r\nEPU452", mPorts[k]);
                return;
            }

            SerialPort port = OpenPort(s);

            // If slot k already holds a port object, that object is kept.
            if (mPorts[k] == null)
            {
                mPorts[k] = new ralviVoPort(port);
            }

            if (port.IsOpen)
            {
                mPorts[k].State = ralviVoPortState.Open;
                // The timer is created stopped, and the port is its state object for timer_Tick.
                mPorts[k].Timer = new System.Threading.Timer(timer_Tick, mPorts[k], -1, -1);
                PodVuSerial.MonoDataReceived.Add(port, new SerialDataReceivedEventHandler(port_DataReceived));
                port.ErrorReceived += new SerialErrorReceivedEventHandler(port_ErrorReceived);
                mPorts[k].SendString("version", -1);
                // Only ports that were opened and sent "version" are counted, so PortScanned or
                // timer_Tick is expected to take each of them off again.
                mPortsToScan++;
            }
            else
            {
                mPorts[k].State = ralviVoPortState.Busy;
            }

            // Copies the handler to a local first, so a subscriber removed on another thread
            // between the check and the call cannot cause a null call.
            PortAddedEventHandler handler = PortAdded;
            if (handler != null)
            {
                PortAddedEventArgs args = new PortAddedEventArgs();
                args.Port = mPorts[k];
                handler(this, args);
            }
        }

        /// <summary>
        /// Lists every present device for the given enumerator across all classes and logs each
        /// one's instance ID and friendly name. The loop stops at the first failed
        /// SetupDiEnumDeviceInfo call; ERROR_NO_MORE_ITEMS is the normal end and is not logged. The
        /// finally block frees the device info list even if logging throws.
        /// </summary>
        private void ScanClass(string DevEnum)
        {
            // enumerate connected device classes
            IntPtr gDevsHandle = NativeMethods.SetupDiGetClassDevs(IntPtr.Zero, DevEnum, IntPtr.Zero, NativeMethods.DIGCF_PRESENT | NativeMethods.DIGCF_ALLCLASSES);
            if (gDevsHandle != NativeMethods.INVALID_HANDLE_VALUE)
            {
                try
                {
                    int index = 0;
                    bool result;
                    do
                    {
                        NativeMethods.SP_DEVINFO_DATA devInfoData = new NativeMethods.SP_DEVINFO_DATA();
                        // SetupDiEnumDeviceInfo requires Size to be set to the size of the
                        // structure before the call.
                        devInfoData.Size = Marshal.SizeOf(devInfoData);
                        result = NativeMethods.SetupDiEnumDeviceInfo(gDevsHandle, index, ref devInfoData);
                        if (!result)
                        {
                            if (Marshal.GetLastWin32Error() != NativeMethods.ERROR_NO_MORE_ITEMS)
                            {
                                Console.WriteLine("SetupDiEnumDeviceInfo({0}) failed {1}",
                                    DevEnum, Marshal.GetLastWin32Error());
                            }
                        }
                        else
                        {
                            uint bufferSize = 256;
                            // One 256-byte buffer is used for both queries and freed at the end of
                            // each pass.
                            IntPtr pBuffer = Marshal.AllocHGlobal((int)bufferSize);
                            if (NativeMethods.CM_Get_Device_ID(devInfoData.DevInst, pBuffer, bufferSize, 0)
                                == NativeMethods.CR_SUCCESS)
                            {
                                string DeviceInstanceID = Marshal.PtrToStringAuto(pBuffer);
                                Console.WriteLine("   Device Instance Id: {0}", DeviceInstanceID);
                            }

                            uint regproptype = 1;
                            uint requiredsize = 0;
                            if (NativeMethods.SetupDiGetDeviceRegistryProperty(gDevsHandle, ref devInfoData, NativeMethods.SPDRP_FRIENDLYNAME, out regproptype, pBuffer, bufferSize, out requiredsize))
                            {
                                string FriendlyName = Marshal.PtrToStringAuto(pBuffer);
                                Console.WriteLine("    SPDRP_FRIENDLYNAME: {0}", FriendlyName);
                            }
                            Marshal.FreeHGlobal(pBuffer);
                        }
                        index++;
                    } while (result);
                }
                finally
                {
                    NativeMethods.SetupDiDestroyDeviceInfoList(gDevsHandle);
                }
            }
        }

        /// <summary>
        /// Creates the list on first use. It returns false, without raising DeviceAdded, once 8
        /// entries are held, and callers then stop setting up that device. DeviceAdded runs on the
        /// caller's thread, often a serial thread.
        /// </summary>
        private bool AddDeviceX(ralviVoDevice device)
        {
            if (mDevices == null)
            {
                mDevices = new List<ralviVoDevice>();
            }
            if (mDevices.Count >= 8)
            {
                return false;
            }
            mDevices.Add(device);
            if (DeviceAdded != null)
            {
                DeviceAddedEventArgs args = new DeviceAddedEventArgs();
                args.Device = device;
                DeviceAdded(this, args);

            }
            return true;
        }

        // Windows callback - notified when a device is changed
        public void WndProc(ref Message m)
        {
            if (m.Msg == NativeMethods.WM_POWERBROADCAST)
            {
                switch (m.WParam.ToInt32())
                {
                    case NativeMethods.PBT_APMQUERYSUSPEND:
                        Console.WriteLine("WM_POWERBROADCAST PBT_APMQUERYSUSPEND");
                        break;
                    case NativeMethods.PBT_APMSUSPEND:
                        Console.WriteLine("WM_POWERBROADCAST PBT_APMSUSPEND");
                        break;
                    case NativeMethods.PBT_APMRESUMESUSPEND:
                        Console.WriteLine("WM_POWERBROADCAST PBT_APMRESUMESUSPEND");
                        break;
                    case NativeMethods.PBT_APMRESUMEAUTOMATIC:
                        Console.WriteLine("WM_POWERBROADCAST PBT_APMRESUMEAUTOMATIC");
                        break;
                    default:
                        Console.WriteLine("WM_POWERBROADCAST {0} {1}", m.WParam, m.LParam);
                        break;
                }
            }
            else if (m.Msg == NativeMethods.WM_DEVICECHANGE)
            {
                int type;
                switch (m.WParam.ToInt32())
                {
                    case NativeMethods.DBT_DEVNODES_CHANGED:
                        Console.WriteLine("DBT_DEVNODES_CHANGED");
                        break;
                    case NativeMethods.DBT_DEVICEARRIVAL:
                        // Offset 4 of the broadcast header is its device-type field, which comes
                        // after the 4-byte size field.
                        type = Marshal.ReadInt32(m.LParam, 4);
                        if (type == NativeMethods.DBT_DEVTYP_PORT)
                        {
                            NativeMethods.DEV_BROADCAST_PORT port = (NativeMethods.DEV_BROADCAST_PORT)Marshal.PtrToStructure(m.LParam,
                                typeof(NativeMethods.DEV_BROADCAST_PORT));
                            // The port name, such as COM5, is stored right after the fixed part of
                            // the structure, so reading at LParam plus the marshalled size gets
                            // it.
                            string p = Marshal.PtrToStringAuto((IntPtr)(m.LParam.ToInt64() + Marshal.SizeOf(port)));
                            Console.WriteLine("DBT_DEVICEARRIVAL port {0}", p);
                            if (LookSerial)
                            {
                                // find free port
                                int k = 0;
                                // Picks a slot before checking the port. The first null slot is
                                // reused; otherwise the array grows by one. For example, [A, null,
                                // B] gives k = 1, and [A, B] grows to length 3 with k = 2. If the
                                // port turns out not to be one of ours, that slot stays null.
                                if (mPorts == null)
                                {
                                    mPorts = new ralviVoPort[1];
                                }
                                else
                                {
                                    k = Array.IndexOf(mPorts, null);
                                    if (k < 0)
                                    {
                                        Array.Resize(ref mPorts, mPorts.Length + 1);
                                        k = mPorts.Length - 1;
                                    }
                                }

                                // serial port has arrived, check to see whether it's one of our devices
                                List<SerialSharedNS.SharedStruct> ourPortsAll =
                                     PodVuSerial.COMPortTools.ComPortNames(VIDEPU452, PIDEPU452);
                                List<SerialSharedNS.SharedStruct> ourPorts =
                                    PodVuSerial.COMPortTools.ComPortNames(VIDPod, PIDPod);
                                ourPorts.AddRange(ourPortsAll);

                                List<SerialSharedNS.SharedStruct> ourCOMPorts = new List<SerialSharedNS.SharedStruct>();
                                foreach (SerialSharedNS.SharedStruct ourPort in ourPorts)
                                {
                                    if (ourPort.ComPort() != null && ourPort.ComPort().Equals(p))
                                    {
                                        ourCOMPorts.Add(ourPort);
                                    }
                                }
                                // A port is added only when exactly one device entry has this COM
                                // name; no match or several matches are ignored.
                                if (ourCOMPorts.Count == 1)
                                {
                                    NewComPort(ourCOMPorts[0].ComPort(), k, (ourCOMPorts[0].VID.Equals(VIDEPU452)), false);
                                }
                            }
                        }
                        else if (type == NativeMethods.DBT_DEVTYP_DEVICEINTERFACE)
                        {
                            NativeMethods.DEV_BROADCAST_DEVICEINTERFACE inf = (NativeMethods.DEV_BROADCAST_DEVICEINTERFACE)Marshal.PtrToStructure(m.LParam,
                                typeof(NativeMethods.DEV_BROADCAST_DEVICEINTERFACE));
                            string p = Marshal.PtrToStringAuto((IntPtr)(m.LParam.ToInt64() + Marshal.SizeOf(inf)));
                            Console.WriteLine("DBT_DEVICEARRIVAL device {0}", p);
                        }
                        else
                        {
                            Console.WriteLine("DBT_DEVICEARRIVAL {0}", type);
                        }
                        break;
                    case NativeMethods.DBT_DEVICEQUERYREMOVE:
                        type = Marshal.ReadInt32(m.LParam, 4);
                        if (type == NativeMethods.DBT_DEVTYP_PORT)
                        {
                            NativeMethods.DEV_BROADCAST_PORT port = (NativeMethods.DEV_BROADCAST_PORT)Marshal.PtrToStructure(m.LParam,
                                typeof(NativeMethods.DEV_BROADCAST_PORT));
                            string p = Marshal.PtrToStringAuto((IntPtr)(m.LParam.ToInt64() + Marshal.SizeOf(port)));
                            Console.WriteLine("DBT_DEVICEQUERYREMOVE port {0}", p);
                        }
                        else
                        {
                            Console.WriteLine("DBT_DEVICEQUERYREMOVE {0}", type);
                        }
                        break;
                    case NativeMethods.DBT_DEVICEREMOVECOMPLETE:
                        type = Marshal.ReadInt32(m.LParam, 4);
                        if (type == NativeMethods.DBT_DEVTYP_PORT)
                        {
                            NativeMethods.DEV_BROADCAST_PORT port = (NativeMethods.DEV_BROADCAST_PORT)Marshal.PtrToStructure(m.LParam,
                                typeof(NativeMethods.DEV_BROADCAST_PORT));
                            string p = Marshal.PtrToStringAuto((IntPtr)(m.LParam.ToInt64() + Marshal.SizeOf(port)));
                            Console.WriteLine("DBT_DEVICEREMOVECOMPLETE port {0}", p);

                            // Finds the removed port by comparing PortName with the name in the
                            // message.
                            ralviVoPort ddaPort = null;
                            if (mPorts != null)
                            {
                                foreach (ralviVoPort dPort in mPorts)
                                {
                                    if (dPort != null && dPort.ComPort != null && dPort.ComPort.PortName.Equals(p))
                                    {
                                        ddaPort = dPort;
                                        break;
                                    }
                                }
                            }

                            // Order matters. The port is marked Closed and its device removed,
                            // then PortRemoved is raised while the port is still in mPorts, and
                            // only then is the port closed and its slot freed.
                            if (ddaPort != null)
                            {
                                ddaPort.State = ralviVoPortState.Closed;
                                if (ddaPort.Device != null)
                                {
                                    ddaPort.Device.Remove();
                                }

                                PortRemovedEventHandler handler = PortRemoved;
                                if (handler != null)
                                {
                                    PortRemovedEventArgs args = new PortRemovedEventArgs();
                                    args.Port = ddaPort;
                                    handler(this, args);
                                }

                                ddaPort.Close(); // real close the port
                                if (mPorts != null)
                                {
                                    // Removing the last slot shrinks the array; any other slot
                                    // becomes null, so other ports keep their indexes. For
                                    // example, with length 3, k = 2 leaves length 2, while k = 0
                                    // sets mPorts[0] to null.
                                    int k = Array.IndexOf(mPorts, ddaPort);
                                    if (k == mPorts.Length - 1)
                                    {
                                        Array.Resize(ref mPorts, mPorts.Length - 1);
                                    }
                                    else
                                    {
                                        mPorts[k] = null;
                                    }
                                }
                            }
                        }
                        else if (type == NativeMethods.DBT_DEVTYP_DEVICEINTERFACE)
                        {
                            NativeMethods.DEV_BROADCAST_DEVICEINTERFACE Inf = (NativeMethods.DEV_BROADCAST_DEVICEINTERFACE)Marshal.PtrToStructure(m.LParam,
                                typeof(NativeMethods.DEV_BROADCAST_DEVICEINTERFACE));
                            string p = Marshal.PtrToStringAuto((IntPtr)(m.LParam.ToInt64() + Marshal.SizeOf(Inf)));
                            Console.WriteLine("DBT_DEVICEREMOVECOMPLETE device {0}", p);
                        }
                        else if (type == NativeMethods.DBT_DEVTYP_HANDLE)
                        {
                            NativeMethods.DEV_BROADCAST_HANDLE Hand = (NativeMethods.DEV_BROADCAST_HANDLE)Marshal.PtrToStructure(m.LParam,
                                typeof(NativeMethods.DEV_BROADCAST_HANDLE));
                            Console.WriteLine("DBT_DEVICEREMOVECOMPLETE handle {0}", Hand.dbch_handle);
                        }
                        else
                        {
                            Console.WriteLine("DBT_DEVICEREMOVECOMPLETE {0}", type);
                        }
                        break;
                    // All the remaining device-change codes are only logged.
                    case NativeMethods.DBT_DEVICEQUERYREMOVEFAILED:
                    case NativeMethods.DBT_CONFIGCHANGED:
                    default:
                        Console.WriteLine("WM_DEVICECHANGE {0}", m.WParam);
                        break;
                }
            }
        }

        // called by SerialPort when data is received. This occurs on a separate thread
        // to the main application
        private void port_DataReceived(Object sender, SerialDataReceivedEventArgs e)
        {
            // find port associated with this thread
            ralviVoPort port = null;
            if (mPorts != null)
            {
                foreach (ralviVoPort p in mPorts)
                {
                    if (p != null)
                    {
                        if (p.ComPort == sender)
                        {
                            port = p;
                            break;
                        }
                    }
                }
            }

            if (port == null)
            {
                return;
            }

            string s = null;
            try
            {
                // There are three read modes. With UseReadBytes > 0, a fixed number of bytes goes
                // straight to the device and s stays null, so processing ends below. Otherwise the
                // code reads one line, or reads up to the "> " prompt; both wait at most the 3000
                // ms ReadTimeout.
                if (port.UseReadBytes > 0)
                {
                    byte[] b = new byte[port.UseReadBytes];
                    port.ComPort.Read(b, 0, port.UseReadBytes);
                    port.UnlockPort();
                    port.Device.ProcessData(b);
                }
                else if (port.UseReadLine)
                {
                    s = port.ComPort.ReadLine();
                }
                else
                {
                    s = port.ComPort.ReadTo("> ");
                }
                // The UDP copy is sent even when s is null; the message is then just "R:".
                PodVuSerial.UdpSender.SendMessage("R:" + s);
                // More than 20 bytes still waiting after a read is only logged.
                if (port.ComPort.BytesToRead > 20)
                {
                    Console.WriteLine("port_DataReceived: BytesToRead for port {0}: {1}", port.Name, port.ComPort.BytesToRead);
                }
            }
            catch (InvalidOperationException e2)
            {
                // port closed before received?
                //  eg BT disconnects, EPU452 shut off
                Console.WriteLine("port_DataReceived: InvalidOperationException for port {0}: {1}", port.Name, e2);
                // The port closed under the read, so it is marked Closed and its device is
                // removed.
                port.State = ralviVoPortState.Closed;
                if (port.Device != null)
                {
                    port.Device.Remove();
                }
            }
            catch (TimeoutException)
            {
                Console.WriteLine("port_DataReceived: TimeoutException for port {0}: '{1}' after {2} - {3}, thread {4}",
                    port.Name, (s == null) ? null : s.Replace("\r", "\\r").Replace("\n", "\\n"), port.LastSend, Environment.TickCount, Thread.CurrentThread.ManagedThreadId);
                // s is still null after a timed-out read. Any bytes that did arrive are drained
                // with ReadExisting, and that text then goes through the normal handling below.
                if (port.ComPort.IsOpen)
                {
                    if (port.ComPort.BytesToRead > 0)
                    {
                        s = port.ComPort.ReadExisting();
                        Console.WriteLine("  ReadExisting = '{0}'", (s == null) ? null : s.Replace("\r", "\\r").Replace("\n", "\\n"));
                    }
                }
            }
            catch (Exception e2)
            {
                Console.WriteLine("port_DataReceived: Exception for port {0}: {1}", port.Name, e2);
            }

            // Null here means binary data that was already passed on, or a failed read.
            if (s == null)
            {
                return;
            }
            // While sampling, replies from ports that are not Connected are dropped.
            if (port.State != ralviVoPortState.Connected && mSampling)
            {
                // Ignore complete responses while we
                // are sampling. Needed for the Mac
                return;
            }

            // UnlockPort runs before handing on the data, so the next command can be sent. Ports
            // that are not Connected are still being identified and go to processString; Connected
            // ports go to their device.
            if (port.State != ralviVoPortState.Connected)
            {
                port.UnlockPort(); // allow next command
                processString(s, port);
            }
            else
            {
                port.UnlockPort(); // allow next command
                if (Program.LoggingTurnedOn)
                    Console.WriteLine("Received( {0} )", s);
                port.Device.ProcessData(s);
            }
        }

        // process string, one at a time: each port's replies arrive on a thread of its own
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void processString(string data, ralviVoPort port)
        {
            // Matching uses the lowercase copy, and logs show the original text.
            string dataL = data.ToLower();
            if (dataL.Contains("unrecognised"))
            {
                // stray data sent from port - now fixed, leave code in just in case
                Console.WriteLine("port_DataReceived: '{0}' received for port {1}, thread {2}",
                    data.Replace("\r", "\\r").Replace("\n", "\\n"), port.Name, Thread.CurrentThread.ManagedThreadId);
                // Asks for the version again and raises the count once more.
                port.SendString("version", -1);
                mPortsToScan++;
            }
            else if (dataL.Contains("version"))
            {
                Console.WriteLine(" '{0}' received for port {1}, thread {2}",
                    data.Replace("\r", "\\r").Replace("\n", "\\n"), port.Name, Thread.CurrentThread.ManagedThreadId);
                string deviceType = null;
                int versionNumber = 0;
                // For example, "version\r\nVersion epu358 2 pt1k : Version 1.3" splits into two
                // lines. The second line's words give deviceType "epu358" and versionNumber 2, in
                // lowercase because dataL is split.
                string[] lines = dataL.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                if (1 < lines.Length)
                {
                    // replay: version\r\nVersion <model> <versionnumber> <deviceType>\r\n\r\n<devicename>
                    // epu358 push < start|stop>
                    // epu358 response format:
                    // version
                    // Version epu358 1 pt1k : Version 1.1
                    // Version epu358 2 pt1k : Version 1.3
                    // Pod behaviour:
                    // Version epu358 1 pt1k : Version 1.1
                    //
                    // Version epu358 2 pt1k : Version 1.3
                    string[] words = lines[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (1 < words.Length)
                    {
                        deviceType = words[1];
                    }

                    if (2 < words.Length)
                    {
                        try
                        {
                            // A non-numeric word throws, and the exception is caught and logged.
                            // versionNumber then stays 0, which fails every version test below, so
                            // the port ends as UnknownDevice.
                            versionNumber = Convert.ToInt32(words[2]);
                        }
                        catch (Exception e1)
                        {
                            Console.WriteLine("port_DataReceived: '{0}' is not a number: {1}", lines[1], e1);
                        }
                    }
                }

                // The model is matched as a substring anywhere in the reply, together with a
                // minimum version, and the first branch that matches wins. For example, "epu353"
                // with version 7 makes a pHDevice, while version 6 matches no branch and ends as
                // UnknownDevice.
                if ((dataL.Contains("ep353") || dataL.Contains("epu353")) && 6 < versionNumber)
                {
                    // Connected is set before the follow-up command, so that command's reply goes
                    // to the new device through ProcessData instead of coming back here.
                    port.State = ralviVoPortState.Connected;
                    ralviVoDevice dev = new pHDevice(this, port);
                    // When the device list is full, the port stays Connected but has no device,
                    // and the method lowers the scan count and returns.
                    if (!AddDeviceX(dev))
                    {
                        PortScanned();
                        return;
                    }

                    port.SendString("get gain", -1);
                }
                else if (dataL.Contains("eu168") && 5 < versionNumber)
                {
                    // Same pattern as the pH branch; the device added is a QuadpHDevice, which
                    // DeviceCount counts as four channels.
                    port.State = ralviVoPortState.Connected;

                    ralviVoDevice dev = new QuadpHDevice(this, port);
                    if (!AddDeviceX(dev))
                    {
                        PortScanned();
                        return;
                    }

                    port.SendString("calall show", -1);
                }
                else if ((dataL.Contains("ep357") || dataL.Contains("epu357")) && 3 < versionNumber)
                {
                    port.State = ralviVoPortState.Connected;
                    ralviVoDevice dev = new Conductivity(this, port);
                    if (!AddDeviceX(dev))
                    {
                        PortScanned();
                        return;
                    }

                    port.SendString("show range", -1);
                }
                else if ((dataL.Contains("ep356") || dataL.Contains("epu356")) && 2 < versionNumber)
                {
                    port.State = ralviVoPortState.Connected;
                    ralviVoDevice dev = new Thermocouple(this, port);
                    if (!AddDeviceX(dev))
                    {
                        PortScanned();
                        return;
                    }

                    port.SendString("get mode", -1);
                }
                else if ((dataL.Contains("epu352") && 6 < versionNumber) ||
                    (dataL.Contains("epu354") && 6 < versionNumber) ||
                    (dataL.Contains("epu355") && 6 < versionNumber))
                {
                    port.State = ralviVoPortState.Connected;
                    // deviceType is the lowercase model word from the reply, for example "epu354".
                    ralviVoDevice dev = new Biosensor(this, port,deviceType);
                    if (!AddDeviceX(dev))
                    {
                        PortScanned();
                        return;
                    }

                    port.SendString("get range", -1); // get ranges avaliable so can send set range
                }
                else if (dataL.Contains("epu358") && 1 < versionNumber)
                {
                    port.State = ralviVoPortState.Connected;

                    // The mode starts as NotSelected, and "get mode" is sent after the device is
                    // added.
                    ralviVoDevice dev = new RTDThermistor(this, port, ralviVoDevice.DeviceModeE.NotSelected);
                    if (!AddDeviceX(dev))
                    {
                        PortScanned();
                        return;
                    }

                    port.SendString("get mode", -1);
                }
                else if (dataL.Contains("epu452") && 1 < versionNumber)
                {
                    // The port is marked Closed; channel traffic goes through the EPU452Manager
                    // made from the port name.
                    port.State = ralviVoPortState.Closed;

                    EPU452Manager epu452Dev = new EPU452Manager(port.Name);
                    // Returning here skips PortScanned. The EPU452 path in NewComPort never raised
                    // the count, so nothing is left pending.
                    if (!epu452Dev.WasAble2Load)
                    {
                        return;
                    }
                    // The unit is added before the keys are built, so Count includes it. For the
                    // first unit, channel 1 gets keys ending ",Unit:1,CH1" and "CH:1Unit:1".
                    epu452DeviceG.AddUnit(epu452Dev);

                    if (epu452Dev == null || epu452Dev.SerialInterface == null)
                    {
                        return;
                    }
                    epu452Dev.SerialNumber = epu452Dev.SerialInterface.Serial();
                    SerialSharedNS.DeviceListC deviceList = epu452Dev.SerialInterface.GetDeviceList();
                    ralviVoDevice dev = null;
                    // for each of the 4 ports of an EPU452 we are possibly adding a device
                    for (int i = 1; i <= SerialSharedNS.DeviceListC.MaxChannels; i++)
                    {   // Serial number remains the same for all 4 but number of device changes
                        SerialEPUKeys key = new SerialEPUKeys(epu452Dev.SerialNumber + ",Unit:" + epu452DeviceG.Count 
                            + ",CH" + i.ToString(), "CH:" + i.ToString() + "Unit:" + epu452DeviceG.Count, i, epu452DeviceG.Count);

                        int ch = i - 1;
                        if (deviceList.CurrentDevices[ch] != null)
                        {
                            string devName = deviceList.CurrentDevices[ch].DeviceName;
                            if (devName == SerialSharedNS.DeviceListC.pH_Name || devName == SerialSharedNS.DeviceListC.pH_Name_old)
                            {
                                dev = new US2BApplication.EPU452pHDevice(epu452Dev, i, this, port, key);
                                epu452Dev.AddChannel(dev, i);
                                if (!AddDeviceX(dev))
                                {
                                    return;
                                }

                                // Reads the gain at once and passes the reply to the device as if
                                // it had come from the port.
                                string r = ((US2BApplication.EPU452pHDevice)dev).GetGain();
                                dev.ProcessData(r); // redraw button
                            }
                            else if (devName == SerialSharedNS.DeviceListC.Conductivity_Name)
                            {
                                dev = new US2BApplication.EPU452ConductivityDevice(epu452Dev, i, this, port, key);
                                epu452Dev.AddChannel(dev, i);
                                if (!AddDeviceX(dev))
                                {
                                    return;
                                }

                                dev.Port.SendString("get range", -1);
                            }
                            else if (devName == SerialSharedNS.DeviceListC.Thermistor_Name || devName == SerialSharedNS.DeviceListC.RTD_Name)
                            {
                                bool RTDMode = (devName == SerialSharedNS.DeviceListC.RTD_Name);
                                ralviVoDevice.DeviceModeE mode = (RTDMode) ? ralviVoDevice.DeviceModeE.RTDMode : ralviVoDevice.DeviceModeE.ThermistorMode;
                                dev = new US2BApplication.EPU452RTDThermistorDevice(epu452Dev, i, this, port, mode, key);
                                epu452Dev.AddChannel(dev, i);
                                if (!AddDeviceX(dev))
                                {
                                    return;
                                }
                                // Passes the device a built mode reply that matches the channel's
                                // device name, instead of asking the unit.
                                if (RTDMode)
                                {
                                    dev.ProcessData("EPU358 Mode pt1k\r");
                                }
                                else
                                {
                                    dev.ProcessData("EPU358 Mode therm\r");
                                }
                            }
                            else if (devName == SerialSharedNS.DeviceListC.DO2_Name || devName == SerialSharedNS.DeviceListC.Biosensor_Name)
                            {
                                if (devName == SerialSharedNS.DeviceListC.Biosensor_Name)
                                {
                                    dev = new US2BApplication.EPU452BiosensorDevice(epu452Dev, i, this, port, key);
                                }
                                else
                                {
                                    dev = new US2BApplication.EPU452DO2Device(epu452Dev, i, this, port, key);
                                }
                                epu452Dev.AddChannel(dev, i);
                                if (!AddDeviceX(dev))
                                {
                                    return;
                                }

                                dev.Port.SendString("get range", -1);
                            }
                            else if (devName == SerialSharedNS.DeviceListC.mV_Name || devName == SerialSharedNS.DeviceListC.mV_Name_old)
                            {
                                dev = new US2BApplication.EPU452VoltmeterDeviceDevice(epu452Dev, i, this, port, key);
                                epu452Dev.AddChannel(dev, i);
                                if (!AddDeviceX(dev))
                                {
                                    return;
                                }

                                dev.Port.SendString("get range", -1);
                            }
                        }
                    }
                }
                else
                {
                    // A reply with no known model or too low a version marks the port
                    // UnknownDevice and keeps the second line as its description.
                    port.State = ralviVoPortState.UnknownDevice;
                    if (1 < lines.Length)
                    {
                        port.Description = lines[1];
                    }
                }
                // Every version reply that does not return early settles its port once here.
                PortScanned();
            } // "version"
            else
            {
                // Text that is neither a version reply nor "unrecognised" is only logged.
                Console.WriteLine("port_DataReceived: '{0}' received for port {1} - {2}",
                    data.Replace("\r", "\\r").Replace("\n", "\\n"), port.Name, port.State);
            }
        }

        // lowers the scan count for a port that has answered, raising ScanStopped at zero
        private void PortScanned()
        {
            // Never takes the count below zero, and raises ScanStopped only when it falls from 1
            // to 0.
            if (0 < mPortsToScan)
            {
                mPortsToScan--;
                if (mPortsToScan == 0)
                {
                    if (ScanStopped != null)
                    {
                        ScanStopped(this, EventArgs.Empty);
                    }
                }
            }
        }

        // passes serial port errors on to the device attached to the port
        private void port_ErrorReceived(Object sender, SerialErrorReceivedEventArgs e)
        {
            // Finds the port by sender, like port_DataReceived, and passes the error type to its
            // device; with no device, the error is only logged.
            ralviVoPort port = null;
            if (mPorts != null)
            {
                foreach (ralviVoPort p in mPorts)
                {
                    if (p != null && p.ComPort == sender)
                    {
                        port = p;
                        break;
                    }
                }
            }

            if (port != null)
            {
                Console.WriteLine("Error {0} received for port {1}, thread {2}",
                    e.EventType, port.Name, Thread.CurrentThread.ManagedThreadId);
                if (port.Device != null)
                {
                    port.Device.ProcessError(e.EventType);
                }
            }
        }

        // normally use .Change to start timer but need to avoid overlapping timouts
        // so this is fired once to confirm port is no longer connecting.
        // called after port.SendString("version", -1);
        private void timer_Tick(Object sender)
        {
            // Runs on a thread-pool thread, with the port that was given as the timer's state.
            ralviVoPort port = sender as ralviVoPort;
            if (port != null)
            {
                // Stops the timer first, so this callback does not repeat for the same port.
                port.Timer.Change(Timeout.Infinite, Timeout.Infinite); // stop the timer

                Console.WriteLine("No response for port {0}: {1} - {2}, thread {3}", port.Name, port.LastSend, Environment.TickCount, Thread.CurrentThread.ManagedThreadId);
                port.UnlockPort(); // allow next command
                // Only NotChecked or Connected ports whose SerialPort is still open are torn down.
                // NoResponse is set after Close, so it replaces the Closed state set before the
                // device was removed.
                if (port.State == ralviVoPortState.NotChecked || port.State == ralviVoPortState.Connected)
                {
                    if (port.ComPort.IsOpen)
                    {
                        port.State = ralviVoPortState.Closed;
                        if (port.Device != null)
                        {
                            port.Device.Remove();
                        }

                        // close serial port, and trasfer the state info to port
                        port.Close();
                        port.State = ralviVoPortState.NoResponse;
                        // Takes one off the scan count; for example, going from 1 to 0 raises
                        // ScanStopped, while going from 2 to 1 does not.
                        mPortsToScan--;
                        if (mPortsToScan == 0)
                        {
                            if (ScanStopped != null)
                            {
                                ScanStopped(this, EventArgs.Empty);
                            }
                        }
                    }
                }
            }
        }

        // Windows callback - we're about to exit, close all serial ports to prevent Abnormal Termination Processing
        private void Application_ApplicationExit(object sender, EventArgs e)
        {
            // Calls Stop, which closes every port so none is left open when the application exits.
            Console.WriteLine("ralviVoHardware.ApplicationExit: Stop");
            Stop();
        }

        /// <summary>
        /// Table of up to 6 EPU452 units. The array is static, so building another ER452Devices
        /// replaces the table for everyone.
        /// </summary>
        private class ER452Devices
        {
            private const int MAX_EPU_452 = 6;
            private static EPU452Manager[] mEpu452Device;

            public ER452Devices()
            {
                mEpu452Device = new EPU452Manager[MAX_EPU_452];
                for (int i = 0; i < MAX_EPU_452; i++)
                {
                    mEpu452Device[i] = null;
                }
            }

            /// <summary>
            /// Puts the unit in the first free slot. When all 6 slots are full, the unit is not
            /// stored and Count stays 6.
            /// </summary>
            public void AddUnit(EPU452Manager unit)
            {
                for (int i = 0; i < MAX_EPU_452; i++)
                {
                    if (mEpu452Device[i] == null)
                    {
                        mEpu452Device[i] = unit;
                        return;
                    }
                }
            }

            /// <summary>
            /// The index is zero-based; an empty slot returns null, and an index outside 0 to 5
            /// throws IndexOutOfRangeException.
            /// </summary>
            public EPU452Manager GetUnit(int unit)
            {
                return mEpu452Device[unit];
            }

            /// <summary>
            /// Counts the filled slots. No slot is emptied in this class, so it equals the number
            /// of units stored, at most 6.
            /// </summary>
            public int Count
            {
                get
                {
                    int count = 0;
                    for (int i = 0; i < MAX_EPU_452; i++)
                    {
                        if (mEpu452Device[i] != null)
                        {
                            count++;
                        }
                    }
                    return count;
                }
            }
        }
    }
}
