// Stand-in for the four-channel instrument (USB VID 230E, PID 0304, service usbser), not its
// firmware: written from the program's PodVuSerial command classes. Each command is one line;
// the reply has no echo and no prompt, one line unless said below, lines end in CR LF.
//   version / name / get serial      EPU452 Version 4.0 / Name EPU452 / EPU452 <serial>
//   r / raw                          EPU452 Readings|Raw v1 u1 v2 u2 v3 u3 v4 u4
//   get channel N function           Channel N function is <function>
//   get|set channel N <setting> [x]  Channel N <setting> <value>   (range offset vex units dp k tds)
//   set channel N offset auto|off …  Channel N offset <value>
//   calc channel N k|tds <solution>  Channel N k|tds <value>
//   cal channel N get                CAL Channel N <count> calibration points, a line a point,
//                                    then the fit (pH: fit, response and MTC lines)
//   cal channel N start <count> <value> [<raw>]   two lines; starts a new calibration, point 1
//   cal channel N set <i> <value> [<raw>]         no reply; point i (from 1)
//   cal channel N remove <i>|all                  no reply
//   ESC, prompt on|off, empty lines               no reply
// A point's raw value is the channel's present one (pH in V, biosensor in nA) unless given (pH
// in mV). Anything else is answered with an ERROR line.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Instrument
{
    class FourChannelUnit : Unit
    {
        public static readonly string[] Functions = { "Volt", "mV", "pH&ISE", "pH", "RTD", "Therm", "dO2", "Bio", "Cond", "Off" };
        const double NernstSlope = -0.05916;    // V per pH at 25 C
        const double NeutralVolts = 0.41412;    // V at pH 0, so pH 7 reads 0 V

        class Channel
        {
            public string Function;
            public double Range;
            public double Offset;
            public double Vex;
            public string Units;
            public string Dp = "auto";
            public double K;
            public double Tds;
            /// <summary>Point number → { raw value, calibrated value }.</summary>
            public SortedDictionary<int, double[]> Points = new SortedDictionary<int, double[]>();
        }

        readonly Channel[] mChannels;
        readonly string mSerialNumber;
        readonly Stopwatch mClock = Stopwatch.StartNew();
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        public override string Vid { get { return "230E"; } }
        public override string Pid { get { return "0304"; } }
        public override string Service { get { return "usbser"; } }
        public override string SerialNumber { get { return mSerialNumber; } }

        /// <summary>
        /// functions: one name from Functions per channel, in any case.
        /// </summary>
        public FourChannelUnit(string[] functions, string serialNumber)
        {
            mSerialNumber = serialNumber;
            mChannels = new Channel[4];
            for (int i = 0; i < 4; i++)
            {
                string function = Functions.First(f => f.Equals(functions[i], StringComparison.OrdinalIgnoreCase));
                Channel channel = new Channel { Function = function };
                switch (Kind(channel))
                {
                    case "pH": channel.Range = 2000; channel.Units = "pH"; break;
                    case "Cond": channel.Range = 20; channel.Units = "mS"; break;
                    case "RTD": channel.Range = 125; channel.Units = "C"; break;
                    case "Bio": channel.Range = 2000; channel.Units = "<None>"; channel.Vex = 600; break;
                    case "Volt": channel.Range = 2000; channel.Units = "mV"; break;
                    default: channel.Units = "off"; break;
                }
                mChannels[i] = channel;
            }
        }

        /// <summary>
        /// The behaviour a function shares with its other name: pH, Cond, RTD, Bio, Volt or Off.
        /// </summary>
        static string Kind(Channel channel)
        {
            switch (channel.Function)
            {
                case "pH&ISE": case "pH": return "pH";
                case "RTD": case "Therm": return "RTD";
                case "Bio": case "dO2": return "Bio";
                case "Volt": case "mV": return "Volt";
                default: return channel.Function;
            }
        }

        static string Text(double value)
        {
            return value.ToString(Invariant);
        }

        public override string Answer(string command)
        {
            string[] words = command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0] == "prompt")
                return null;
            switch (command.Trim())
            {
                case "version": return "EPU452 Version 4.0\r\n";
                case "name": return "Name EPU452\r\n";
                case "get serial": return "EPU452 " + mSerialNumber + "\r\n";
                case "r": return Readings("Readings", false);
                case "raw": return Readings("Raw", true);
            }
            int number;
            if (words.Length < 4 || words[1] != "channel" || !int.TryParse(words[2], out number) || number < 1 || number > 4)
                return "ERROR unrecognised command: " + command + "\r\n";
            Channel channel = mChannels[number - 1];
            string prefix = "Channel " + number + " ";
            string value = words.Length > 4 ? words[4] : null;
            double x = 0;
            if (words[0] == "cal")
                return Calibration(channel, number, words);
            if (words[0] == "get" && words[3] == "function")
                return prefix + "function is " + channel.Function + "\r\n";
            if (words[0] == "set" && words[3] == "offset" && (value == "auto" || value == "off"))
            {
                channel.Offset = value == "auto" ? Math.Round(Raw(channel, number), 3) : 0;
                return prefix + "offset " + Text(channel.Offset) + " nA\r\n";
            }
            if (value != null && words[3] != "units" && words[3] != "dp" && !double.TryParse(value, NumberStyles.Float, Invariant, out x))
                return "ERROR not a number: " + command + "\r\n";
            if (words[0] == "calc" && value != null && (words[3] == "k" || words[3] == "tds"))
            {
                double factor = x / Raw(channel, number);    // the solution's value over the raw mS
                SetK(channel, words[3], Math.Round(factor, 4));
                return prefix + words[3] + " " + Text(words[3] == "k" ? channel.K : channel.Tds) + "\r\n";
            }
            if (words[0] == "set" && value != null)
            {
                switch (words[3])
                {
                    case "range": channel.Range = x; break;
                    case "offset": channel.Offset = x; break;
                    case "vex": channel.Vex = x; break;
                    case "units": channel.Units = value; break;
                    case "dp": channel.Dp = value.ToLowerInvariant(); break;
                    case "k": case "tds": SetK(channel, words[3], x); break;
                    default: return "ERROR unrecognised command: " + command + "\r\n";
                }
            }
            else if (words[0] != "get" && words[0] != "set")
            {
                return "ERROR unrecognised command: " + command + "\r\n";
            }
            switch (words[3])
            {
                case "range": return prefix + "range " + Text(channel.Range) + "\r\n";
                case "offset": return prefix + "offset " + Text(channel.Offset) + "\r\n";
                case "vex": return prefix + "vex " + Text(channel.Vex) + " mV\r\n";
                case "units": return prefix + "units " + channel.Units + "\r\n";
                case "dp": return prefix + "dp " + channel.Dp + "\r\n";
                case "k": return prefix + "k " + Text(channel.K) + "\r\n";
                case "tds": return prefix + "tds " + Text(channel.Tds) + "\r\n";
            }
            return "ERROR unrecognised command: " + command + "\r\n";
        }

        /// <summary>
        /// A cell constant and a TDS factor exclude each other: setting one clears the other.
        /// </summary>
        static void SetK(Channel channel, string which, double value)
        {
            if (which == "k")
            {
                channel.K = value;
                if (value > 0) channel.Tds = 0;
            }
            else
            {
                channel.Tds = value;
                if (value > 0) channel.K = 0;
            }
        }

        string Readings(string kind, bool raw)
        {
            StringBuilder line = new StringBuilder("EPU452 " + kind);
            for (int i = 0; i < 4; i++)
            {
                Channel channel = mChannels[i];
                double value = raw ? Raw(channel, i + 1) : Reading(channel, i + 1);
                line.Append(" " + (raw ? value.ToString("F5", Invariant) + " " + RawUnits(channel) : Format(channel, value) + " " + ReadingUnits(channel)));
            }
            return line + "\r\n";
        }

        static string Format(Channel channel, double value)
        {
            int places;
            return value.ToString("F" + (int.TryParse(channel.Dp, out places) ? places : 3), Invariant);
        }

        /// <summary>
        /// The sensor's own signal: a slow sine per channel around a value typical of the function.
        /// </summary>
        double Raw(Channel channel, int number)
        {
            double wave = Math.Sin(2 * Math.PI * mClock.Elapsed.TotalSeconds / (20 + 5 * number) + number);
            switch (Kind(channel))
            {
                case "pH": return NeutralVolts + NernstSlope * (7 + 0.5 * wave);                   // V
                case "Cond": return channel.Range * 0.3 * (1 + 0.1 * wave);                        // mS
                case "RTD":
                    double celsius = 25 + 2 * wave;
                    return channel.Function == "RTD" ? 1000 * (1 + 0.00385 * celsius)             // ohm
                        : 10000 * Math.Exp(3950 * (1 / (celsius + 273.15) - 1 / 298.15));
                case "Bio": return channel.Range / 20 * (1 + 0.2 * wave);                          // nA
                case "Volt": return 0.1 * wave;                                                    // V
            }
            return 0;
        }

        double Reading(Channel channel, int number)
        {
            double raw = Raw(channel, number);
            double[] fit;
            switch (Kind(channel))
            {
                case "pH":
                    fit = Fit(channel, NernstSlope, NeutralVolts);
                    return (raw - fit[1]) / fit[0];
                case "Cond": return raw * (channel.K > 0 ? channel.K : channel.Tds > 0 ? channel.Tds : 1);
                case "RTD": return 25 + 2 * Math.Sin(2 * Math.PI * mClock.Elapsed.TotalSeconds / (20 + 5 * number) + number);
                case "Bio":
                    fit = Fit(channel, 1, 0);
                    return (raw - channel.Offset) * fit[0] + fit[1];
                case "Volt": return raw * 1000;
            }
            return 0;
        }

        static string RawUnits(Channel channel)
        {
            switch (Kind(channel))
            {
                case "pH": case "Volt": return "V";
                case "Cond": return "mS";
                case "RTD": return "ohm";
                case "Bio": return "nA";
            }
            return "off";
        }

        static string ReadingUnits(Channel channel)
        {
            switch (Kind(channel))
            {
                case "Cond": return channel.K > 0 ? "mS/cm" : channel.Tds > 0 ? "ppm" : "mS";
                case "Bio": return channel.Points.Count > 0 ? channel.Units : "nA";
            }
            return channel.Units;
        }

        /// <summary>
        /// { slope, intercept } of raw against value (pH) or value against raw (biosensor): a least
        /// squares line through two or more points; one point keeps the pH slope or puts the
        /// biosensor line through zero; none gives the defaults.
        /// </summary>
        static double[] Fit(Channel channel, double slope, double intercept)
        {
            bool pH = Kind(channel) == "pH";
            return Pod.Fit(channel.Points.Values.Select(p => pH ? new[] { p[1], p[0] } : p), slope, intercept, !pH);
        }

        string Calibration(Channel channel, int number, string[] words)
        {
            bool pH = Kind(channel) == "pH";
            int point;
            double value = 0, raw = 0;
            if (words[3] == "get")
                return CalibrationPoints(channel, number, pH);
            if (words[3] == "remove" && words.Length == 5 && words[4] == "all")
            {
                channel.Points.Clear();
                return null;
            }
            if (words.Length < 5 || !int.TryParse(words[4], out point)
                || (words[3] != "remove" && (words.Length < 6 || !double.TryParse(words[5], NumberStyles.Float, Invariant, out value)))
                || (words.Length > 6 && !double.TryParse(words[6], NumberStyles.Float, Invariant, out raw)))
                return "ERROR unrecognised command: " + string.Join(" ", words) + "\r\n";
            if (words.Length > 6)
                raw = pH ? raw / 1000 : raw;
            else
                raw = pH ? Raw(channel, number) : Raw(channel, number) - channel.Offset;
            switch (words[3])
            {
                case "start":
                    channel.Points.Clear();
                    channel.Points[1] = new[] { raw, value };
                    return "CAL Channel " + number + " start " + point + " points\r\n" + PointLine(channel, 1, pH);
                case "set":
                    channel.Points[point] = new[] { raw, value };
                    return null;
                case "remove":
                    channel.Points.Remove(point);
                    return null;
            }
            return "ERROR unrecognised command: " + string.Join(" ", words) + "\r\n";
        }

        string PointLine(Channel channel, int point, bool pH)
        {
            double[] p = channel.Points[point];
            return string.Format(Invariant, "Pt {0} : {1:F5} {2} -> {3:F3} {4}\r\n", point, p[0], pH ? "V" : "nA", p[1], channel.Units);
        }

        /// <summary>
        /// The pH fit lines carry n, E0, slope, unit, offset and temperature, then the response and
        /// the MTC values, at the token positions the program's pH parser reads.
        /// </summary>
        string CalibrationPoints(Channel channel, int number, bool pH)
        {
            StringBuilder reply = new StringBuilder("CAL Channel " + number + " " + channel.Points.Count + " calibration points\r\n");
            foreach (int point in channel.Points.Keys)
                reply.Append(PointLine(channel, point, pH));
            if (pH)
            {
                double[] fit = Fit(channel, NernstSlope, NeutralVolts);
                reply.AppendFormat(Invariant, "Fit n = {0}, E0 = {1:F5} V slope = {2:F5} V/pH, offset = {3:F5} V at temperature = 25.0 C\r\n",
                    channel.Points.Count, fit[1], fit[0], fit[1] + 7 * fit[0]);
                reply.AppendFormat(Invariant, "Response of slope is {0:F1}%\r\n", 100 * fit[0] / NernstSlope);
                reply.AppendFormat(Invariant, "MTC IsoPotV = {0:F5} V, Slope = {1:F5} V/pH, Offset = {0:F5} V, at temperature = 25.0 C\r\n",
                    fit[1] + 7 * fit[0], fit[0]);
            }
            else
            {
                double[] fit = Fit(channel, 1, 0);
                reply.AppendFormat(Invariant, "Fit Y=A*X+B, A {0:G6} per_nA, B = {1:G6}\r\n", fit[0], fit[1]);
            }
            return reply.ToString();
        }
    }
}
