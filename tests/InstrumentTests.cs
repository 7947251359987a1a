using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using PodVu_Utility;
using ralviVo.Hardware;
using SerialSharedNS;
using Xunit;
using DataReceivedEventArgs = ralviVo.Hardware.DataReceivedEventArgs;

namespace US2B.Tests
{
    /// <summary>
    /// Starts the four-channel stand-in (stubs/instrument) and ends it after a test class. Needs
    /// what ./run.sh test sets: the pty shim preloaded and MONO_REGISTRY_PATH. The classes that
    /// use it share a collection, so only one stand-in runs at a time.
    /// </summary>
    public class StandInFixture : IDisposable
    {
        public readonly Process Instrument;
        public readonly string PortName;

        public StandInFixture()
        {
            Assert.Contains("ptyshim", Environment.GetEnvironmentVariable("LD_PRELOAD") ?? "");
            string instrument = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Instrument.exe");
            Instrument = Process.Start(new ProcessStartInfo("mono", "\"" + instrument + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            });
            PortName = Regex.Match(Instrument.StandardOutput.ReadLine() ?? "", @"/dev/ttyUSB\d+").Value;
        }

        public string SerialNumber
        {
            get { return "45200" + PortName.Substring("/dev/ttyUSB".Length); }
        }

        /// <summary>
        /// Closing its input ends the stand-in, which removes its line and registration.
        /// </summary>
        public virtual void Dispose()
        {
            Instrument.StandardInput.Close();
            Instrument.WaitForExit(10000);
        }
    }

    /// <summary>
    /// A SerialInterface connected to the stand-in the way EPU452Manager connects it.
    /// </summary>
    public class InstrumentFixture : StandInFixture
    {
        public readonly SerialInterface Unit = new SerialInterface();
        public readonly bool SetUp;

        public InstrumentFixture()
        {
            ((Interface)Unit).DeviceSelected(new SharedStruct(PortName, PortName, false, "", "", ""));
            SetUp = Unit.SetUpComPort();
        }

        public override void Dispose()
        {
            ((Interface)Unit).DisConnectUSB();
            base.Dispose();
        }
    }

    /// <summary>
    /// The program's hardware object after StartScan has found the stand-in.
    /// </summary>
    public class ScannedFixture : StandInFixture
    {
        public readonly ralviVoHardware Hardware = new ralviVoHardware(null);
        public readonly List<ralviVoDevice> Added = new List<ralviVoDevice>();

        public ScannedFixture()
        {
            Hardware.DeviceAdded += (sender, e) => Added.Add(e.Device);
            Hardware.StartScan();
        }

        /// <summary>
        /// The hardware's finalizer would stop it again and log to the runner's closed console.
        /// </summary>
        public override void Dispose()
        {
            Hardware.Stop();
            GC.SuppressFinalize(Hardware);
            base.Dispose();
        }
    }

    [Collection("Instrument")]
    public class InstrumentTests : IClassFixture<InstrumentFixture>
    {
        readonly InstrumentFixture mFixture;
        readonly SerialInterface mUnit;

        public InstrumentTests(InstrumentFixture fixture)
        {
            mFixture = fixture;
            mUnit = fixture.Unit;
        }

        [Fact]
        public void TheSelectorListFindsTheRegisteredUnitAndItOpens()
        {
            List<SharedStruct> found = new SerialInterface().GetListOfDevices();
            SharedStruct unit = found.Single(d => d.ComPort() == mFixture.PortName);
            Assert.True(unit.mAvailable);
            Assert.Equal("USB Serial Device (" + mFixture.PortName + ")", unit.Name());
        }

        [Fact]
        public void SetUpComPortThenGetSamplesReadsFourChannels()
        {
            Assert.True(mFixture.SetUp);
            SampleArray samples = mUnit.GetSamples();
            Assert.Equal(new[] { "pH", "mS", "C", "nA" }, samples.MySample.Select(s => s.Units));
            Assert.All(samples.MySample, s => double.Parse(s.Value, CultureInfo.InvariantCulture));
            Assert.Equal("V", mUnit.GetRawSamples().MySample[0].Units);
            Assert.True(mUnit.NoErrorsDetected());
        }

        [Fact]
        public void GetDeviceListNamesEachChannelsFunction()
        {
            Assert.Equal(new[] { PodVuDevice.DeivceListE.pH, PodVuDevice.DeivceListE.Conductivity, PodVuDevice.DeivceListE.RTD, PodVuDevice.DeivceListE.Biosensor },
                mUnit.GetDeviceList().CurrentDevices.Select(d => d.DeivceType).ToArray());
            Assert.Equal(mFixture.SerialNumber, mUnit.Serial());
        }

        [Fact]
        public void SettingsAreReadBack()
        {
            mUnit.RangeAtChannel(ActionE.Set, 2, 2f);
            Assert.Equal(2f, mUnit.RangeAtChannel(ActionE.Get, 2));
            mUnit.DecimalPlaces(ActionE.Set, 1, "2");
            Assert.Equal("Channel 1 dp 2", mUnit.DecimalPlaces(ActionE.Get, 1));
            Assert.Equal("mM", mUnit.Units(ActionE.Set, 4, "mM"));
            float offset = mUnit.AutoOffSet(4);
            Assert.True(offset > 0);
            Assert.Equal(offset, mUnit.OffSet(ActionE.Get, 4));
            mUnit.OffSetAutoOff(4);
            Assert.Equal(0f, mUnit.OffSet(ActionE.Get, 4));
            Assert.True(mUnit.NoErrorsDetected());
        }

        /// <summary>
        /// The program asks for the header with two lines, then for count + 4 lines (pH).
        /// </summary>
        [Fact]
        public void CalibrationPointsAreAddedShownAndRemoved()
        {
            mUnit.SetCalibrationStartAtChannel(1, 2, 7f, false);
            mUnit.SetCalibrationPointsAtChannel(1, 2, 4.01f, true, 177f);
            Assert.Equal("CAL Channel 1 2 calibration points", mUnit.GetCalibrationPointsAtChannel(1, 3)[0]);
            List<string> shown = mUnit.GetCalibrationPointsAtChannel(1, 4 + 2 + 1);
            Assert.Equal(6, shown.Count);
            Assert.Equal("Pt 2 : 0.17700 V -> 4.010 pH", shown[2]);
            mUnit.RemoveCalibrationAtChannel(1, "all");
            Assert.Equal("CAL Channel 1 0 calibration points", mUnit.GetCalibrationPointsAtChannel(1, 3)[0]);
        }

        /// <summary>
        /// As CondCalibration does: a cell constant from a calibration solution, a TDS factor, then
        /// raw mS with both set to 0.
        /// </summary>
        [Fact]
        public void ConductivityCellConstantTdsFactorAndRaw()
        {
            string k = mUnit.Conductivity_Calc_K(ActionE.Set, 2, 12.88f);
            Assert.True(double.Parse(k, CultureInfo.InvariantCulture) > 0);
            Assert.Equal(k, mUnit.Conductivity_K(ActionE.Get, 2));
            mUnit.Conductivity_TDS(ActionE.Set, 2, "0.65");
            Assert.Equal("0.65", mUnit.Conductivity_TDS(ActionE.Get, 2));
            Assert.Equal("0", mUnit.Conductivity_K(ActionE.Get, 2));
            mUnit.Conductivity_K(ActionE.Set, 2, "0");
            mUnit.Conductivity_TDS(ActionE.Set, 2, "0");
            Assert.Equal("mS", mUnit.GetSamples().MySample[1].Units);
        }
    }

    [Collection("Instrument")]
    public class HardwareScanTests : IClassFixture<ScannedFixture>
    {
        readonly ScannedFixture mFixture;

        public HardwareScanTests(ScannedFixture fixture)
        {
            mFixture = fixture;
        }

        [Fact]
        public void StartScanAddsOneEnabledDevicePerChannelFunction()
        {
            Assert.Equal(4, mFixture.Added.Count);
            Assert.IsAssignableFrom<pHDevice>(mFixture.Added[0]);
            Assert.IsAssignableFrom<Conductivity>(mFixture.Added[1]);
            Assert.IsAssignableFrom<RTDThermistor>(mFixture.Added[2]);
            Assert.IsAssignableFrom<Biosensor>(mFixture.Added[3]);
            Assert.All(mFixture.Added, device => Assert.StartsWith(mFixture.SerialNumber + ",", device.SerialNumber));
            Assert.All(mFixture.Added, device => Assert.True(device.IsEnabled));
        }

        [Fact]
        public void GetOneSampleGivesEachDeviceAReading()
        {
            Dictionary<ralviVoDevice, DataReceivedEventArgs> readings = new Dictionary<ralviVoDevice, DataReceivedEventArgs>();
            foreach (ralviVoDevice device in mFixture.Added)
                device.DataReceived += (sender, e) => readings[sender] = e;
            mFixture.Hardware.GetOneSample();
            Assert.Equal(4, readings.Count);
            Assert.InRange(readings[mFixture.Added[0]].Value, -100, 100);   // pH electrode in mV
            Assert.InRange(readings[mFixture.Added[2]].Value, 20, 30);      // C
        }
    }
}
