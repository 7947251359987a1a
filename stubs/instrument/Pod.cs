// Stand-in for the single-channel instruments (USB serial VID 0403, PID 6001, service FTSER2K),
// not their firmware: written from the program's device classes (002_ralviVo/src/ralviVo/Hardware)
// and ralviVoHardware's scan and read loop. Each command line is echoed, reply lines end in CR LF
// and every reply ends with the prompt "> ", up to which the program reads. Common to every pod:
//   version                            Version <model> <n>
//   r                                  the pod's reading (see each pod)
//   sample ascii|binary <Hz> [count]   "<id> sampling, sample rate <Hz> Hz[, binary mode]" (each
//                                      parser looks for one of "sample", " sampling", "<id>
//                                      sampling", and "binary mode"), then one line (ascii) or
//                                      block (binary) per sample and no prompt, until
//                                      count samples or an empty line ("\r\n> "); other lines are
//                                      not answered while it streams
//   anything else                      unrecognised command
// A model the program does not know, or a version it does not take, answers only these.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace Instrument
{
    class Pod : Unit
    {
        protected static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
        /// <summary>The models with a pod of their own and the version each answers by default.</summary>
        public static readonly string[] Models = { "ep353", "epu353", "eu168", "ep357", "epu357", "ep356", "epu356", "epu352", "epu354", "epu355", "epu358" };
        static readonly int[] Versions = { 7, 7, 6, 4, 4, 3, 3, 7, 7, 7, 2 };

        readonly int mVersion;
        readonly string mSerialNumber;
        readonly Stopwatch mClock = Stopwatch.StartNew();
        readonly object mStreamLock = new object();
        // the stream running now; a stop or a new start makes any older stream thread end
        int mStream;
        bool mStreaming;

        protected readonly SerialLine Line;
        public string Model { get; private set; }

        protected bool Streaming
        {
            get { lock (mStreamLock) return mStreaming; }
        }

        public override string Vid { get { return "0403"; } }
        public override string Pid { get { return "6001"; } }
        public override string Service { get { return "FTSER2K"; } }
        public override string SerialNumber { get { return mSerialNumber; } }

        protected Pod(string model, int version, SerialLine line)
        {
            Model = model;
            mVersion = version;
            Line = line;
            mSerialNumber = "FTPOD" + line.Number.ToString("D3");
        }

        /// <summary>
        /// name: a model, optionally with "=version".
        /// </summary>
        public static Pod Create(string name, SerialLine line)
        {
            string[] parts = name.ToLowerInvariant().Split('=');
            int known = Array.IndexOf(Models, parts[0]);
            int version = parts.Length > 1 ? int.Parse(parts[1], Invariant) : known < 0 ? 1 : Versions[known];
            switch (parts[0])
            {
                case "ep353": case "epu353": return new PhPod(parts[0], version, line);
                case "eu168": return new QuadPhPod(parts[0], version, line);
                case "ep357": case "epu357": return new ConductivityPod(parts[0], version, line);
                case "ep356": case "epu356": return new ThermocouplePod(parts[0], version, line);
                case "epu352": case "epu354": case "epu355": return new BiosensorPod(parts[0], version, line);
                case "epu358": return new RtdPod(parts[0], version, line);
            }
            return new Pod(parts[0], version, line);
        }

        /// <summary>The name the pod's replies start with.</summary>
        protected virtual string Id { get { return Model; } }

        /// <summary>The reply lines to a command of the pod's own, or null if it has none.</summary>
        protected virtual string Reply(string[] words)
        {
            return null;
        }

        /// <summary>The reply to "r", or null if the pod does not read.</summary>
        protected virtual string Reading()
        {
            return null;
        }

        protected virtual string StreamLine()
        {
            return null;
        }

        protected virtual byte[] StreamBlock()
        {
            return null;
        }

        public override string Answer(string command)
        {
            lock (mStreamLock)
            {
                if (mStreaming && command.Length > 0)
                    return null;
                if (mStreaming)
                {
                    mStreaming = false;
                    mStream++;
                }
            }
            string[] words = command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string reply = null;
            if (words.Length == 0)
                reply = "";
            else if (command.Trim() == "version")
                reply = "Version " + Model + " " + mVersion + "\r\n";
            else if (command.Trim() == "r")
                reply = Reading();
            else if (words[0] == "sample" && StartStream(command, words))
                return null;
            else
                reply = Reply(words);
            return command + "\r\n" + (reply ?? "unrecognised command\r\n") + "> ";
        }

        /// <summary>
        /// The acknowledgement is written before the stream thread starts, so it comes first.
        /// </summary>
        bool StartStream(string command, string[] words)
        {
            int hz, count = -1;
            if (words.Length < 3 || (words[1] != "ascii" && words[1] != "binary") || Reading() == null
                || !int.TryParse(words[2], out hz) || hz < 1 || (words.Length > 3 && !int.TryParse(words[3], out count)))
                return false;
            bool binary = words[1] == "binary";
            int stream;
            lock (mStreamLock)
            {
                Line.Write(command + "\r\n" + Id + " sampling, sample rate " + hz + " Hz" + (binary ? ", binary mode" : "") + "\r\n");
                mStreaming = true;
                stream = ++mStream;
            }
            new Thread(() => Stream(stream, hz, count, binary)) { IsBackground = true }.Start();
            return true;
        }

        void Stream(int stream, int hz, int count, bool binary)
        {
            Stopwatch clock = Stopwatch.StartNew();
            for (int i = 0; count < 0 || i < count; i++)
            {
                int wait = (int)(i * 1000L / hz - clock.ElapsedMilliseconds);
                if (wait > 0)
                    Thread.Sleep(wait);
                lock (mStreamLock)
                {
                    if (stream != mStream)
                        return;
                    if (binary)
                        Line.Write(StreamBlock());
                    else
                        Line.Write(StreamLine() + "\r\n");
                }
            }
            lock (mStreamLock)
                if (stream == mStream)
                    mStreaming = false;
        }

        /// <summary>
        /// A slow sine, -1 to 1, so readings move over time.
        /// </summary>
        protected double Wave(double period, double phase)
        {
            return Math.Sin(2 * Math.PI * mClock.Elapsed.TotalSeconds / period + phase);
        }

        protected static string Text(double value, string format = "G6")
        {
            return value.ToString(format, Invariant);
        }

        /// <summary>
        /// The calibration commands from words[at] on, as the program's calibration windows send
        /// them: start &lt;n&gt; &lt;value&gt; [&lt;signal&gt;] begins a new calibration with its
        /// point 1, set &lt;n&gt; &lt;value&gt; [&lt;signal&gt;] sets point n, remove &lt;n&gt;|all.
        /// A point keeps { signal, value }: the signal given (times scale) or the present one.
        /// Points above most are refused.
        /// </summary>
        protected static bool Calibrate(SortedDictionary<int, double[]> points, string[] words, int at, double present, double scale, int most)
        {
            int point;
            double value = 0, signal = present;
            if (words.Length == at + 2 && words[at] == "remove" && words[at + 1] == "all")
            {
                points.Clear();
                return true;
            }
            if (words.Length < at + 2 || !int.TryParse(words[at + 1], out point) || point < 1 || point > most
                || (words[at] != "remove" && (words.Length < at + 3 || !double.TryParse(words[at + 2], NumberStyles.Float, Invariant, out value)))
                || (words.Length > at + 3 && !double.TryParse(words[at + 3], NumberStyles.Float, Invariant, out signal)))
                return false;
            if (words.Length > at + 3)
                signal *= scale;
            switch (words[at])
            {
                case "start": points.Clear(); points[1] = new[] { signal, value }; return true;
                case "set": points[point] = new[] { signal, value }; return true;
                case "remove": points.Remove(point); return true;
            }
            return false;
        }

        /// <summary>
        /// { slope, intercept } of y against x: least squares through two or more points; one
        /// point keeps the slope (or, throughZero, puts the line through zero); none gives the
        /// defaults.
        /// </summary>
        internal static double[] Fit(IEnumerable<double[]> points, double slope, double intercept, bool throughZero)
        {
            List<double[]> xy = points.ToList();
            if (xy.Count == 1)
                return throughZero ? new[] { xy[0][1] / xy[0][0], 0.0 } : new[] { slope, xy[0][1] - slope * xy[0][0] };
            if (xy.Count > 1)
            {
                double meanX = xy.Average(p => p[0]), meanY = xy.Average(p => p[1]);
                double sxx = xy.Sum(p => (p[0] - meanX) * (p[0] - meanX));
                if (sxx > 0)
                    slope = xy.Sum(p => (p[0] - meanX) * (p[1] - meanY)) / sxx;
                intercept = meanY - slope * meanX;
            }
            return new[] { slope, intercept };
        }
    }

    /// <summary>
    /// A pod with one value: "r" gives "&lt;id&gt; Reading &lt;v&gt; &lt;unit&gt;", the text stream
    /// "&lt;v&gt; &lt;unit&gt;" and the binary stream float32 blocks.
    /// </summary>
    abstract class SingleValuePod : Pod
    {
        protected SingleValuePod(string model, int version, SerialLine line) : base(model, version, line) { }

        protected abstract double Value { get; }
        protected abstract string Unit { get; }
        protected virtual string ValueText { get { return Text(Value); } }

        protected override string Reading()
        {
            return Id + " Reading " + ValueText + " " + Unit + "\r\n";
        }

        protected override string StreamLine()
        {
            return ValueText + " " + Unit;
        }

        protected override byte[] StreamBlock()
        {
            return BitConverter.GetBytes((float)Value);
        }
    }
}
