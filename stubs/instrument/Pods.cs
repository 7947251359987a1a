// Stand-ins for the single-channel instruments, not their firmware: each answers its own commands in
// the shapes its device class in 002_ralviVo/src/ralviVo/Hardware parses (framing, version,
// streaming and "unrecognised" are in Pod.cs). Readings are slow sines around typical values. No
// reply line holds "> ", the prompt the program reads up to.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace Instrument
{
    /// <summary>
    /// pH (ep353, epu353; pHDevice). Its id is epu353, or pH for the ep353.
    ///   get gain | set gain 10|1     &lt;id&gt; gain &lt;g&gt;   (10 is the 200 mV range)
    ///   get dp | set dp &lt;n&gt;      &lt;n&gt;   (the parser takes the text after the echo's "dp")
    ///   cal show                     CAL &lt;count&gt; calibration points, "Pt &lt;i&gt; : &lt;V&gt; V as &lt;pH&gt; pH"
    ///                                a point, then the fit, response and MTC lines
    ///   cal start|set|remove …       no lines (the signal in mV)
    ///   r                            &lt;id&gt; Reading &lt;V&gt; V &lt;pH&gt; pH
    ///   stream                       "&lt;V&gt; &lt;pH&gt;"; binary: float32 pH, float32 V
    /// </summary>
    class PhPod : Pod
    {
        const double NernstSlope = -0.05916;    // V per pH at 25 C
        const double NeutralVolts = 0.41412;    // V at pH 0, so pH 7 reads 0 V
        readonly SortedDictionary<int, double[]> mPoints = new SortedDictionary<int, double[]>();
        int mGain = 1;
        string mDp = "3";

        public PhPod(string model, int version, SerialLine line) : base(model, version, line) { }

        protected override string Id { get { return Model == "epu353" ? "epu353" : "pH"; } }

        double Volts { get { return NeutralVolts + NernstSlope * (7 + 0.5 * Wave(30, 0)); } }

        /// <summary>{ slope, intercept } of V against pH.</summary>
        double[] Electrode { get { return Fit(mPoints.Values.Select(p => new[] { p[1], p[0] }), NernstSlope, NeutralVolts, false); } }

        double[] VoltsAndPH()
        {
            double volts = Volts;
            double[] electrode = Electrode;
            return new[] { volts, (volts - electrode[1]) / electrode[0] };
        }

        protected override string Reply(string[] words)
        {
            string command = string.Join(" ", words);
            if (command == "get gain" || command == "set gain 10" || command == "set gain 1")
            {
                if (words[0] == "set")
                    mGain = int.Parse(words[2], Invariant);
                return Id + " gain " + mGain + "\r\n";
            }
            if ((command == "get dp" || (words[0] == "set" && words.Length == 3)) && words[1] == "dp")
            {
                if (words[0] == "set")
                    mDp = words[2].ToLowerInvariant();
                return mDp + "\r\n";
            }
            if (command == "cal show")
            {
                double[] electrode = Electrode;
                string reply = "CAL " + mPoints.Count + " calibration points\r\n";
                foreach (KeyValuePair<int, double[]> point in mPoints)
                    reply += string.Format(Invariant, "Pt {0} : {1:F5} V as {2:F3} pH\r\n", point.Key, point.Value[0], point.Value[1]);
                return reply + string.Format(Invariant, "Fit n = {0}, E0 = {1:F5} V slope = {2:F5} V/pH, offset = {3:F5} V at temperature = 25.0 C\r\n"
                    + "Response of slope is {4:F1}%\r\n"
                    + "MTC IsoPotV = {3:F5} V, Slope = {2:F5} V/pH, Offset = {3:F5} V, at temperature = 25.0 C\r\n",
                    mPoints.Count, electrode[1], electrode[0], electrode[1] + 7 * electrode[0], 100 * electrode[0] / NernstSlope);
            }
            if (words[0] == "cal" && Calibrate(mPoints, words, 1, Volts, 0.001, 10))
                return "";
            return null;
        }

        protected override string Reading()
        {
            double[] reading = VoltsAndPH();
            return string.Format(Invariant, "{0} Reading {1:F5} V {2:F3} pH\r\n", Id, reading[0], reading[1]);
        }

        protected override string StreamLine()
        {
            double[] reading = VoltsAndPH();
            return string.Format(Invariant, "{0:F5} {1:F3}", reading[0], reading[1]);
        }

        protected override byte[] StreamBlock()
        {
            double[] reading = VoltsAndPH();
            return BitConverter.GetBytes((float)reading[1]).Concat(BitConverter.GetBytes((float)reading[0])).ToArray();
        }
    }

    /// <summary>
    /// Four-channel pH amplifier (eu168; QuadpHDevice). Channels are 1 to 4, two points each.
    ///   calall show | cal N show     a line naming all channels (not 3 words) or "Channel N
    ///                                calibration", then rows "Key v1 [v2 v3 v4]": CalPointCount,
    ///                                CalV_0x, CalpH_0x ("-" for no point), n, units, E0, Slope,
    ///                                Offset (V = pH × Slope + Offset), Temperature, Response (%),
    ///                                MTC_IsoPotV, MTC_Slope, MTC_Offset, MTC_Temperature
    ///   cal N start|set|remove …     no lines (the signal in mV)
    ///   r | rv                       QuadPH p1 p2 p3 p4 (pH) | QuadPH v1 v2 v3 v4 (V)
    ///   stream                       " p1 p2 p3 p4 " (pH); binary: four big-endian float32 pH
    /// </summary>
    class QuadPhPod : Pod
    {
        const double NernstSlope = -0.05916;
        const double NeutralVolts = 0.41412;
        readonly SortedDictionary<int, double[]>[] mPoints = Enumerable.Range(0, 4).Select(i => new SortedDictionary<int, double[]>()).ToArray();

        public QuadPhPod(string model, int version, SerialLine line) : base(model, version, line) { }

        protected override string Id { get { return "QuadPH"; } }

        double Volts(int channel)
        {
            return NeutralVolts + NernstSlope * (7 + 0.5 * Wave(25 + 5 * channel, channel));
        }

        double[] Electrode(int channel)
        {
            return Fit(mPoints[channel].Values.Select(p => new[] { p[1], p[0] }), NernstSlope, NeutralVolts, false);
        }

        double PH(int channel)
        {
            double[] electrode = Electrode(channel);
            return (Volts(channel) - electrode[1]) / electrode[0];
        }

        string Row(string key, IEnumerable<int> channels, Func<int, string> value)
        {
            return key + string.Concat(channels.Select(c => " " + value(c))) + "\r\n";
        }

        string PointRow(string key, IEnumerable<int> channels, int point, int index)
        {
            return Row(key, channels, c => mPoints[c].ContainsKey(point) ? Text(mPoints[c][point][index], index == 0 ? "F5" : "F3") : "-");
        }

        string Calibration(IEnumerable<int> channels)
        {
            return Row("CalPointCount", channels, c => mPoints[c].Count.ToString())
                + PointRow("CalV_01", channels, 1, 0) + PointRow("CalpH_01", channels, 1, 1)
                + PointRow("CalV_02", channels, 2, 0) + PointRow("CalpH_02", channels, 2, 1)
                + Row("n", channels, c => mPoints[c].Count.ToString()) + Row("units", channels, c => "pH")
                + Row("E0", channels, c => Text(Electrode(c)[1], "F5")) + Row("Slope", channels, c => Text(Electrode(c)[0], "F5"))
                + Row("Offset", channels, c => Text(Electrode(c)[1], "F5")) + Row("Temperature", channels, c => "25.0")
                + Row("Response", channels, c => Text(100 * Electrode(c)[0] / NernstSlope, "F1") + "%")
                + Row("MTC_IsoPotV", channels, c => Text(Electrode(c)[1] + 7 * Electrode(c)[0], "F5"))
                + Row("MTC_Slope", channels, c => Text(Electrode(c)[0], "F5"))
                + Row("MTC_Offset", channels, c => Text(Electrode(c)[1], "F5")) + Row("MTC_Temperature", channels, c => "25.0");
        }

        protected override string Reply(string[] words)
        {
            int channel;
            if (string.Join(" ", words) == "calall show")
                return "Calibration of all channels\r\n" + Calibration(Enumerable.Range(0, 4));
            if (string.Join(" ", words) == "rv")
                return "QuadPH" + string.Concat(Enumerable.Range(0, 4).Select(c => " " + Text(Volts(c), "F5"))) + "\r\n";
            if (words[0] != "cal" || words.Length < 3 || !int.TryParse(words[1], out channel) || channel < 1 || channel > 4)
                return null;
            if (words.Length == 3 && words[2] == "show")
                return "Channel " + channel + " calibration\r\n" + Calibration(new[] { channel - 1 });
            return Calibrate(mPoints[channel - 1], words, 2, Volts(channel - 1), 0.001, 2) ? "" : null;
        }

        protected override string Reading()
        {
            return "QuadPH" + string.Concat(Enumerable.Range(0, 4).Select(c => " " + Text(PH(c), "F3"))) + "\r\n";
        }

        protected override string StreamLine()
        {
            return string.Concat(Enumerable.Range(0, 4).Select(c => " " + Text(PH(c), "F3"))) + " ";
        }

        protected override byte[] StreamBlock()
        {
            return Enumerable.Range(0, 4).SelectMany(c => BitConverter.GetBytes((float)PH(c)).Reverse()).ToArray();
        }
    }

    /// <summary>
    /// Conductivity (ep357, epu357; Conductivity). Its id is epu357, or Conductivity for the ep357.
    /// A cell constant k and a TDS factor exclude each other; readings are the raw mS times the
    /// one set, in mS/cm or ppm.
    ///   show range | set range &lt;g&gt; [auto]    &lt;id&gt; range &lt;g&gt; mS
    ///   show|set|calc k|tds [&lt;x&gt;]           &lt;id&gt; k|tds set to &lt;x&gt;, or &lt;id&gt; k|tds 0 when not set
    ///                                       (calc: x is a calibration solution's value)
    ///   get dp | set dp &lt;n&gt;                  &lt;id&gt; dp &lt;n&gt;
    ///   r                                   &lt;id&gt; Reading &lt;v&gt; &lt;unit&gt;
    ///   stream                              "&lt;v&gt; &lt;unit&gt;"; binary: float32
    /// </summary>
    class ConductivityPod : SingleValuePod
    {
        double mRange = 20;
        double mK;
        double mTds;
        string mDp = "auto";

        public ConductivityPod(string model, int version, SerialLine line) : base(model, version, line) { }

        protected override string Id { get { return Model == "epu357" ? "epu357" : "Conductivity"; } }

        double Raw { get { return mRange * 0.3 * (1 + 0.1 * Wave(35, 1)); } }
        protected override double Value { get { return Raw * (mK > 0 ? mK : mTds > 0 ? mTds : 1); } }
        protected override string Unit { get { return mK > 0 ? "mS/cm" : mTds > 0 ? "ppm" : "mS"; } }

        protected override string Reply(string[] words)
        {
            double x = 0;
            if (words.Length < 2 || (words.Length > 2 && !double.TryParse(words[2], NumberStyles.Float, Invariant, out x) && words[1] != "dp"))
                return null;
            bool set = words.Length > 2 && (words[0] == "set" || words[0] == "calc");
            switch (words[1])
            {
                case "range":
                    if (set) mRange = x;
                    return words[0] == "calc" ? null : Id + " range " + Text(mRange) + " mS\r\n";
                case "k":
                case "tds":
                    if (words[0] == "calc" && set)
                        x = Math.Round(x / Raw, 4);    // the solution's value over the raw mS
                    if (set && words[1] == "k") { mK = x; if (x > 0) mTds = 0; }
                    if (set && words[1] == "tds") { mTds = x; if (x > 0) mK = 0; }
                    double value = words[1] == "k" ? mK : mTds;
                    return Id + " " + words[1] + (value > 0 ? " set to " + Text(value) : " 0") + "\r\n";
                case "dp":
                    if (set) mDp = words[2].ToLowerInvariant();
                    return Id + " dp " + mDp + "\r\n";
            }
            return null;
        }
    }

    /// <summary>
    /// Thermocouple (ep356, epu356; Thermocouple), type K at first.
    ///   get mode | set mode B|E|J|K|N|R|S|T|mV|IPC    &lt;model&gt; mode &lt;type&gt;
    ///   get dp | set dp &lt;n&gt;                         &lt;model&gt; dp &lt;n&gt;
    ///   r                                          &lt;model&gt; Reading &lt;v&gt; °C|mV
    ///   stream                                     "&lt;v&gt; °C|mV"; binary: float32
    /// </summary>
    class ThermocouplePod : SingleValuePod
    {
        static readonly string[] Types = { "B", "E", "J", "K", "N", "R", "S", "T", "mV", "IPC" };
        string mType = "K";
        string mDp = "auto";

        public ThermocouplePod(string model, int version, SerialLine line) : base(model, version, line) { }

        protected override double Value { get { return mType == "mV" ? 1 + 0.1 * Wave(40, 2) : 25 + 2 * Wave(40, 2); } }
        protected override string Unit { get { return mType == "mV" ? "mV" : "°C"; } }
        protected override string ValueText { get { return Text(Value, "F2"); } }

        protected override string Reply(string[] words)
        {
            string command = string.Join(" ", words);
            if (command == "get mode" || (words.Length == 3 && command.StartsWith("set mode ") && Types.Contains(words[2])))
            {
                if (words[0] == "set") mType = words[2];
                return Id + " mode " + mType + "\r\n";
            }
            if (command == "get dp" || (words.Length == 3 && command.StartsWith("set dp ")))
            {
                if (words[0] == "set") mDp = words[2].ToLowerInvariant();
                return Id + " dp " + mDp + "\r\n";
            }
            return null;
        }
    }

    /// <summary>
    /// RTD or thermistor (epu358; RTDThermistor), Platinum 1k at first.
    ///   get mode | set mode pt1k|therm    epu358 mode pt1k|therm
    ///   get range | set range 125|75      epu358 range 125|75
    ///   get dp | set dp &lt;n&gt;             epu358 dp &lt;n&gt;
    ///   r                                 epu358 temperature &lt;v&gt; C
    ///   stream                            "&lt;v&gt; C"; binary: float32
    /// </summary>
    class RtdPod : SingleValuePod
    {
        string mMode = "pt1k";
        string mRange = "125";
        string mDp = "auto";

        public RtdPod(string model, int version, SerialLine line) : base(model, version, line) { }

        protected override double Value { get { return 25 + 2 * Wave(45, 3); } }
        protected override string Unit { get { return "C"; } }
        protected override string ValueText { get { return Text(Value, "F2"); } }

        protected override string Reply(string[] words)
        {
            string command = string.Join(" ", words);
            if (command == "get mode" || command == "set mode pt1k" || command == "set mode therm")
            {
                if (words[0] == "set") mMode = words[2];
                return Id + " mode " + mMode + "\r\n";
            }
            if (command == "get range" || command == "set range 125" || command == "set range 75")
            {
                if (words[0] == "set") mRange = words[2];
                return Id + " range " + mRange + "\r\n";
            }
            if (command == "get dp" || (words.Length == 3 && command.StartsWith("set dp ")))
            {
                if (words[0] == "set") mDp = words[2].ToLowerInvariant();
                return Id + " dp " + mDp + "\r\n";
            }
            return null;
        }

        protected override string Reading()
        {
            return Id + " temperature " + ValueText + " " + Unit + "\r\n";
        }
    }

    /// <summary>
    /// Biosensor (epu352, the dO2 epu354, the nitric oxide epu355; Biosensor). Readings are the
    /// signal less the offset in nA, or through the calibration's fit in its unit.
    ///   get range | set range &lt;g&gt;          &lt;model&gt; range &lt;g&gt; nA
    ///   get offset | set offset off        &lt;model&gt; offset &lt;nA&gt; nA
    ///   set offset auto                    the echo, then after ZeroTime the offset line
    ///   get vex | set vex &lt;V&gt;              &lt;model&gt; vex &lt;V&gt; V   (the program sends "Vex")
    ///   get units | set units &lt;unit&gt;     &lt;model&gt; units &lt;unit&gt;
    ///   cal show                           CAL &lt;count&gt; calibration points, "Pt &lt;i&gt; : &lt;nA&gt; nA as
    ///                                      &lt;value&gt; &lt;unit&gt;" a point, then Fit Y=A*X+B, A &lt;a&gt; per_nA, B = &lt;b&gt;
    ///   cal start|set|remove …             no lines (the signal in nA)
    ///   r                                  &lt;model&gt; Reading &lt;v&gt; &lt;unit&gt;
    ///   stream                             "&lt;v&gt; &lt;unit&gt;"; binary: float32
    /// </summary>
    class BiosensorPod : SingleValuePod
    {
        /// <summary>Auto zero takes this long (the instrument takes up to 20 s).</summary>
        public const int ZeroTime = 2000;
        readonly SortedDictionary<int, double[]> mPoints = new SortedDictionary<int, double[]>();
        string mUnits;
        double mRange = 2000;
        double mOffset;
        double mVex;

        public BiosensorPod(string model, int version, SerialLine line) : base(model, version, line)
        {
            mVex = model == "epu354" ? -0.6 : model == "epu355" ? 0.8 : 0.6;
            mUnits = model == "epu354" ? "%" : model == "epu355" ? "nM" : "mM";
        }

        /// <summary>The dO2 sensor's current is negative.</summary>
        double Signal { get { return (Model == "epu354" ? -1 : 1) * mRange / 20 * (1 + 0.2 * Wave(30, 4)); } }

        double[] Calibration { get { return Fit(mPoints.Values, 1, 0, true); } }

        protected override double Value
        {
            get
            {
                double[] fit = Calibration;
                return (Signal - mOffset) * fit[0] + fit[1];
            }
        }

        protected override string Unit { get { return mPoints.Count > 0 ? mUnits : "nA"; } }

        string Offset()
        {
            return Id + " offset " + Text(mOffset) + " nA\r\n";
        }

        public override string Answer(string command)
        {
            if (command.Trim() != "set offset auto" || Streaming)
                return base.Answer(command);
            new Thread(() =>
            {
                Thread.Sleep(ZeroTime);
                mOffset = Math.Round(Signal, 3);
                Line.Write(Offset() + "> ");
            }) { IsBackground = true }.Start();
            return command + "\r\n";
        }

        protected override string Reply(string[] words)
        {
            string command = string.Join(" ", words).ToLowerInvariant();
            double x = 0;
            if (words.Length == 3 && (command.StartsWith("set range ") || command.StartsWith("set vex ")) && !double.TryParse(words[2], NumberStyles.Float, Invariant, out x))
                return null;
            if (command == "get range" || (words.Length == 3 && command.StartsWith("set range ")))
            {
                if (words[0] == "set") mRange = x;
                return Id + " range " + Text(mRange) + " nA\r\n";
            }
            if (command == "get offset" || command == "set offset off")
            {
                if (words[0] == "set") mOffset = 0;
                return Offset();
            }
            if (command == "get vex" || (words.Length == 3 && command.StartsWith("set vex ")))
            {
                if (words[0] == "set") mVex = x;
                return Id + " vex " + Text(mVex) + " V\r\n";
            }
            if (command == "get units" || (words.Length > 2 && command.StartsWith("set units ")))
            {
                if (words[0] == "set") mUnits = string.Join(" ", words.Skip(2));
                return Id + " units " + mUnits + "\r\n";
            }
            if (command == "cal show")
            {
                string reply = "CAL " + mPoints.Count + " calibration points\r\n";
                foreach (KeyValuePair<int, double[]> point in mPoints)
                    reply += string.Format(Invariant, "Pt {0} : {1:F5} nA as {2:F3} {3}\r\n", point.Key, point.Value[0], point.Value[1], mUnits);
                return reply + string.Format(Invariant, "Fit Y=A*X+B, A {0:G6} per_nA, B = {1:G6}\r\n", Calibration[0], Calibration[1]);
            }
            if (words[0] == "cal" && Calibrate(mPoints, words, 1, Signal - mOffset, 1, 10))
                return "";
            return null;
        }
    }
}
