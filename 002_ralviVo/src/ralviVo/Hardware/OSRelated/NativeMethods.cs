/*
 * Windows declarations for two jobs: listing devices and decoding system messages. Listing takes a
 * device list from SetupDiGetClassDevs, walks it with SetupDiEnumDeviceInfo until
 * ERROR_NO_MORE_ITEMS, reads each entry's friendly name and device ID, then frees the list. For
 * WM_DEVICECHANGE, wParam is a DBT_ code and lParam points to a broadcast structure; that
 * structure's device-type field picks which struct below to read.
 */
using System;
using System.Runtime.InteropServices;

namespace ralviVo.Hardware.OSRelated
{
    /// <summary>
    /// Windows-only declarations (SetupAPI, cfgmgr32 and the device-change and power messages)
    /// that ralviVoHardware uses. Nothing here is called on other systems: no such messages arrive
    /// there, and the device-class scan is not used.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// The wParam of WM_POWERBROADCAST carries one of the PBT_ codes, and that of
        /// WM_DEVICECHANGE one of the DBT_ codes.
        /// </summary>
        public const int WM_POWERBROADCAST = 0x0218;
        public const int WM_DEVICECHANGE = 0x0219;

        public const int PBT_APMQUERYSUSPEND = 0x0000;
        public const int PBT_APMSUSPEND = 0x0004;
        public const int PBT_APMRESUMESUSPEND = 0x0007;
        public const int PBT_APMRESUMEAUTOMATIC = 0x0012;

        public const int DBT_DEVNODES_CHANGED = 0x0007;
        public const int DBT_CONFIGCHANGED = 0x0018;
        public const int DBT_DEVICEARRIVAL = 0x8000;
        public const int DBT_DEVICEQUERYREMOVE = 0x8001;
        public const int DBT_DEVICEQUERYREMOVEFAILED = 0x8002;
        public const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

        /// <summary>
        /// These are values of the device-type field, the second int in each DEV_BROADCAST_ struct,
        /// that tell which of those structs lParam points to.
        /// </summary>
        public const int DBT_DEVTYP_PORT = 0x0003;
        public const int DBT_DEVTYP_DEVICEINTERFACE = 0x0005;
        public const int DBT_DEVTYP_HANDLE = 0x0006;

        public const int DIGCF_PRESENT = 0x0002;
        public const int DIGCF_ALLCLASSES = 0x0004;
        public const uint SPDRP_FRIENDLYNAME = 0x000C;
        public const int CR_SUCCESS = 0;
        public const int ERROR_NO_MORE_ITEMS = 259;
        public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        /// <summary>
        /// Size must hold Marshal.SizeOf of this struct before SetupDiEnumDeviceInfo is called, or
        /// the call fails. Its value differs between 32- and 64-bit processes because of the IntPtr
        /// field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SP_DEVINFO_DATA
        {
            public int Size;
            public Guid ClassGuid;
            public uint DevInst;
            public IntPtr Reserved;
        }

        // The port name follows the structure.
        [StructLayout(LayoutKind.Sequential)]
        public struct DEV_BROADCAST_PORT
        {
            public int dbcp_size;
            public int dbcp_devicetype;
            public int dbcp_reserved;
        }

        // The interface name follows the structure.
        [StructLayout(LayoutKind.Sequential)]
        public struct DEV_BROADCAST_DEVICEINTERFACE
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            public Guid dbcc_classguid;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct DEV_BROADCAST_HANDLE
        {
            public int dbch_size;
            public int dbch_devicetype;
            public int dbch_reserved;
            public IntPtr dbch_handle;
            public IntPtr dbch_hdevnotify;
        }

        /// <summary>
        /// Returns INVALID_HANDLE_VALUE on failure; any list it returns must be freed with
        /// SetupDiDestroyDeviceInfoList.
        /// </summary>
        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr SetupDiGetClassDevs(IntPtr classGuid, string enumerator, IntPtr hwndParent, int flags);

        /// <summary>
        /// Returns false, with last error ERROR_NO_MORE_ITEMS, once memberIndex passes the last
        /// device, which is what ends an enumeration loop.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetupDiEnumDeviceInfo(IntPtr deviceInfoSet, int memberIndex, ref SP_DEVINFO_DATA deviceInfoData);

        /// <summary>
        /// Called with a zero buffer and size, this fails but sets requiredSize, so a caller can
        /// allocate that many bytes and call again.
        /// </summary>
        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetupDiGetDeviceRegistryProperty(IntPtr deviceInfoSet, ref SP_DEVINFO_DATA deviceInfoData,
            uint property, out uint propertyRegDataType, IntPtr propertyBuffer, uint propertyBufferSize, out uint requiredSize);

        [DllImport("setupapi.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet);

        /// <summary>
        /// Returns CR_SUCCESS when the ID was written; bufferLength counts characters, not bytes.
        /// </summary>
        [DllImport("cfgmgr32.dll", CharSet = CharSet.Auto)]
        public static extern int CM_Get_Device_ID(uint devInst, IntPtr buffer, uint bufferLength, int flags);
    }
}
