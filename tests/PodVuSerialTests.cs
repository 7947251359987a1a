/*
 * Exercises the serial layer without an instrument. It checks the command strings built from
 * channel and value arguments, and parses reply lines that are set directly on a command. It also
 * tests device-name lookup, the shared log buffer and reply signalling between Controller
 * instances. The Instrument collection keeps these tests from running alongside the window tests.
 */
using System.Collections.Generic;
using PodVuSerial;
using SerialSharedNS;
using Xunit;

namespace US2B.Tests
{
    [Collection("Instrument")]
    public class PodVuSerialTests
    {
        /// <summary>
        /// Stores the given lines as the command's result, as if the device had replied with them,
        /// and returns the command so a parse call can follow.
        /// </summary>
        static SerialCommands Reply(SerialCommands c, params string[] lines)
        {
            c.SetResult(new List<string>(lines));
            return c;
        }

        [Fact]
        public void ChannelCommandsBuildEachForm()
        {
            var range = new RangeAtChannel(1, 2.5f);
            // Each command builds a get form from the channel alone and a set form with the value
            // appended, for example channel 1 and 2.5 giving "set channel 1 range 2.5".
            Assert.Equal("get channel 1 range", range.GetCommand());
            Assert.Equal("set channel 1 range 2.5", range.SetCommand());
            var calcK = new Conductivity_Calc_K(2, 1.5f);
            Assert.Equal("calc channel 2 k", calcK.GetCommand());
            Assert.Equal("calc channel 2 k 1.5", calcK.SetCommand());
            Assert.Equal("cal channel 3 get", new CalibrationPointsAtChannel(3, 4).GetCommand());
            Assert.Equal("cal channel 1 start 2 7 100", new SetCalibrationStartAtChannel(1, 2, 7f, 100f).SetCommand());
            Assert.Equal("cal channel 1 set 2 4.01", new SetCalibrationPointsAtChannel(1, 2, 4.01f).SetCommand());
            Assert.Equal("set channel 4 offset auto offset auto", new OffSetAuto(4).SetCommand());
            Assert.Equal("prompt off", new Prompt(false).SetCommand());
            Assert.Equal("get channel 2 function", new GetDeviceAtChannel(2).GetCommand());
        }

        [Fact]
        public void FloatRepliesReadTheLastLineAndBadTokensGiveInValid()
        {
            Assert.Equal(5.5f, Reply(new RangeAtChannel(1), "Channel 1 range 5.5").ProcessReplyFloat());
            // Two reply lines: the value is read from the second.
            Assert.Equal(3.5f, Reply(new SetCalibrationStartAtChannel(1, 1, 7f), "1.0 first", "3.5 second").ProcessReplyFloat());
            // A non-numeric value, or a reply missing its value, gives SerialTools.InValid rather
            // than an exception.
            Assert.Equal(SerialTools.InValid, Reply(new RangeAtChannel(1), "Channel 1 range abc").ProcessReplyFloat());
            Assert.Equal(SerialTools.InValid, Reply(new RangeAtChannel(1), "Channel 1").ProcessReplyFloat());
        }

        [Fact]
        public void AllChannelSampleNeedsTenTokensOfAKnownReading()
        {
            // Ten tokens: the name, the kind, then four value-and-unit pairs. The values stay as
            // strings.
            SampleArray s = Reply(new GetSampleForAllChannels(false), "EPU452 Readings 7.01 pH 1.2 mS 25.0 C 3.3 nA").ProcessReplyRecord();
            Assert.Equal(4, s.MySample.Length);
            Assert.Equal("7.01", s.MySample[0].Value);
            Assert.Equal("nA", s.MySample[3].Units);
            // The raw request accepts "Raw" where a normal reading needs "Readings".
            Assert.NotNull(Reply(new GetSampleForAllChannels(true), "EPU452 Raw 1 V 2 V 3 V 4 V").ProcessReplyRecord());
            // An unknown kind word gives null, and so do nine tokens, where the last unit is
            // missing.
            Assert.Null(Reply(new GetSampleForAllChannels(false), "EPU452 Values 1 V 2 V 3 V 4 V").ProcessReplyRecord());
            Assert.Null(Reply(new GetSampleForAllChannels(false), "EPU452 Readings 1 V 2 V 3 V 4").ProcessReplyRecord());
        }

        [Fact]
        public void DeviceListMatchesCurrentAndOldNamesInAnyCase()
        {
            var list = new DeviceListC();
            // Matching ignores case: "PH&ise" and "ph" both give pH.
            list.FindAndAddDevice(0, "PH&ise");
            list.FindAndAddDevice(1, "ph");
            list.FindAndAddDevice(2, "mv");
            list.FindAndAddDevice(3, "Toaster");
            Assert.Equal(PodVuDevice.DeivceListE.pH, list.CurrentDevices[0].DeivceType);
            Assert.Equal(PodVuDevice.DeivceListE.pH, list.CurrentDevices[1].DeivceType);
            Assert.Equal(PodVuDevice.DeivceListE.mV, list.CurrentDevices[2].DeivceType);
            // An unrecognised name leaves its slot null.
            Assert.Null(list.CurrentDevices[3]);
        }

        [Fact]
        public void GetBufferReturnsAllAndKeepsTheLastCharacter()
        {
            var log = new BufferLogger();
            // Nothing is buffered before the buffer is turned on.
            Assert.Equal("", log.GetBuffer());
            log.TurnBufferOn(true);
            log.AddToBuffer("abc");
            // An entry at the Threading level is not recorded at this logger's level.
            log.AddToBuffer("ignored", BufferLogger.DebugLevel.Threading);
            string first = log.GetBuffer();
            Assert.Equal("abc" + System.Environment.NewLine, first);
            // After a read, the buffer keeps only the last character it returned.
            Assert.Equal(first.Substring(first.Length - 1), log.GetBuffer());
            // another logger (each serial thread is one) empties the shared buffer
            new BufferLogger();
            log.AddToBuffer("d");
            // Creating a logger emptied the shared buffer, including the kept character, so only
            // "d" and its newline remain.
            Assert.Equal("d" + System.Environment.NewLine, log.GetBuffer());
        }

        [Fact]
        public void AReplySignalledOnOneControllerDoesNotWakeAnother()
        {
            var late = new Controller();
            late.SendSignal_ResultsReady("version");
            // A signal sent on one instance does not satisfy a wait on another. The wait returns
            // false once its 100 ms timeout has passed.
            Assert.False(new Controller().Wait_ForResults(System.TimeSpan.FromMilliseconds(100), "version"));
        }
    }
}
