// Stand-in for an instrument's USB serial line, not part of any instrument: socat makes a pty
// linked at a free /dev/ttyUSBn for the program and gives its other end to this process on
// socat's stdio. The line is registered in Mono's registry as Windows' USB serial driver would
// register it, each command line is handed to the unit behind it, and its reply is written back.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Microsoft.Win32;

namespace Instrument
{
    /// <summary>
    /// What a serial line needs from the instrument behind it: how its driver registers it, and
    /// its answer to each command line.
    /// </summary>
    abstract class Unit
    {
        public abstract string Vid { get; }
        public abstract string Pid { get; }
        public abstract string Service { get; }
        public abstract string SerialNumber { get; }

        /// <summary>
        /// The text to send back for one command line (without its line end), or null for none.
        /// </summary>
        public abstract string Answer(string command);
    }

    class SerialLine
    {
        const string PortPrefix = "/dev/ttyUSB";
        Process mSocat;
        Unit mUnit;

        public string PortName { get; private set; }
        public int Number { get; private set; }

        string InstancePath
        {
            get { return @"USB\VID_" + mUnit.Vid + "&PID_" + mUnit.Pid + @"\" + mUnit.SerialNumber; }
        }

        /// <summary>
        /// Makes the line on the first /dev/ttyUSBn that does not exist yet.
        /// </summary>
        public SerialLine()
        {
            while (File.Exists(PortPrefix + Number))
                Number++;
            PortName = PortPrefix + Number;
            mSocat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + PortName + " STDIO")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            });
            for (int wait = 0; !File.Exists(PortName); wait++)
            {
                if (mSocat.HasExited || wait > 100)
                    throw new IOException("socat could not make " + PortName);
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Registers the unit on this line and starts answering its commands.
        /// </summary>
        public void Serve(Unit unit)
        {
            mUnit = unit;
            using (RegistryKey instance = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Enum\" + InstancePath))
            {
                instance.SetValue("Service", unit.Service);
                instance.SetValue("ConfigFlags", 0, RegistryValueKind.DWord);
                instance.SetValue("FriendlyName", "USB Serial Device (" + PortName + ")");
                instance.SetValue("Mfg", "Stand-in instrument");
                using (RegistryKey parameters = instance.CreateSubKey("Device Parameters"))
                    parameters.SetValue("PortName", PortName);
            }
            SetRunning(true);
            new Thread(ReadCommands) { IsBackground = true, Name = "SerialLine " + PortName }.Start();
        }

        /// <summary>
        /// Removes the registration and ends socat, which removes the /dev link.
        /// </summary>
        public void Close()
        {
            if (mUnit != null)
            {
                Registry.LocalMachine.DeleteSubKeyTree(@"SYSTEM\CurrentControlSet\Enum\" + InstancePath, false);
                SetRunning(false);
            }
            mSocat.StandardInput.Close();
            if (!mSocat.WaitForExit(3000))
                mSocat.Kill();
        }

        public void Write(string text)
        {
            Write(Encoding.ASCII.GetBytes(text));
        }

        public void Write(byte[] bytes)
        {
            lock (mSocat)
            {
                mSocat.StandardInput.BaseStream.Write(bytes, 0, bytes.Length);
                mSocat.StandardInput.BaseStream.Flush();
            }
        }

        /// <summary>
        /// The service's Enum key lists the running instances as "0", "1"… with their Count.
        /// </summary>
        void SetRunning(bool running)
        {
            using (RegistryKey serviceEnum = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\services\" + mUnit.Service + @"\Enum"))
            {
                List<string> instances = new List<string>();
                int count = (int)serviceEnum.GetValue("Count", 0);
                for (int i = 0; i < count; i++)
                {
                    string instance = serviceEnum.GetValue(i.ToString()) as string;
                    serviceEnum.DeleteValue(i.ToString(), false);
                    if (instance != null && instance != InstancePath)
                        instances.Add(instance);
                }
                if (running)
                    instances.Add(InstancePath);
                for (int i = 0; i < instances.Count; i++)
                    serviceEnum.SetValue(i.ToString(), instances[i]);
                serviceEnum.SetValue("Count", instances.Count, RegistryValueKind.DWord);
            }
        }

        /// <summary>
        /// A line ends at CR or LF. Control characters such as the ESC the program sends on
        /// opening the port are dropped.
        /// </summary>
        void ReadCommands()
        {
            Stream input = mSocat.StandardOutput.BaseStream;
            StringBuilder command = new StringBuilder();
            int b;
            while ((b = input.ReadByte()) >= 0)
            {
                if (b == '\n' || b == '\r')
                {
                    string reply = mUnit.Answer(command.ToString());
                    command.Clear();
                    if (reply != null)
                        Write(reply);
                }
                else if (b >= ' ')
                {
                    command.Append((char)b);
                }
            }
        }
    }
}
