// Stand-in for the instruments the program reads, not any instrument's firmware. It presents the
// four-channel unit and any single-channel instruments named, each on its own serial line, until
// its standard input closes or Ctrl-C, then removes the lines and their registrations. The program
// and this stand-in must see the same registry (MONO_REGISTRY_PATH).
//   mono Instrument.exe [function …] [model[=version] …]
// Functions, the four-channel unit's: Volt, mV, pH&ISE, pH, RTD, Therm, dO2, Bio, Cond, Off (default
// pH&ISE Cond RTD Bio; channels not named are Off); "none" presents no four-channel unit.
// Models, one single-channel instrument each (Pod.cs): ep353 epu353 (pH), eu168 (four-channel pH),
// ep357 epu357 (conductivity), ep356 epu356 (thermocouple), epu352 epu354 epu355 (biosensors),
// epu358 (RTD/thermistor); any other model, or a version given the program does not take, answers
// only its version. It prints one line naming what it presents and where once all are registered.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace Instrument
{
    static class Program
    {
        static int Main(string[] args)
        {
            bool none = args.Contains("none", StringComparer.OrdinalIgnoreCase);
            string[] functions = args.Where(a => FourChannelUnit.Functions.Contains(a, StringComparer.OrdinalIgnoreCase)).ToArray();
            string[] models = args.Where(a => !FourChannelUnit.Functions.Contains(a, StringComparer.OrdinalIgnoreCase) && !a.Equals("none", StringComparison.OrdinalIgnoreCase)).ToArray();
            if (functions.Length > 4 || models.Any(m => !Regex.IsMatch(m, @"^[A-Za-z]+\d+(=\d+)?$")))
            {
                Console.Error.WriteLine("usage: mono Instrument.exe [function …] [model[=version] …] (at most four functions of " + string.Join(", ", FourChannelUnit.Functions)
                    + ", or none; models such as " + string.Join(" ", Pod.Models) + ")");
                return 2;
            }
            if (functions.Length == 0)
                functions = new[] { "pH&ISE", "Cond", "RTD", "Bio" };
            functions = functions.Concat(Enumerable.Repeat("Off", 4 - functions.Length)).ToArray();

            List<SerialLine> lines = new List<SerialLine>();
            List<string> presented = new List<string>();
            ManualResetEvent done = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; done.Set(); };
            try
            {
                if (!none)
                {
                    SerialLine line = new SerialLine();
                    lines.Add(line);
                    line.Serve(new FourChannelUnit(functions, "45200" + line.Number));
                    presented.Add(string.Format("Four-channel unit on {0}, serial 45200{1}: {2}", line.PortName, line.Number, string.Join(" ", functions)));
                }
                foreach (string model in models)
                {
                    SerialLine line = new SerialLine();
                    lines.Add(line);
                    Pod pod = Pod.Create(model, line);
                    line.Serve(pod);
                    presented.Add(string.Format("{0} on {1}, serial {2}", model, line.PortName, pod.SerialNumber));
                }
                Console.WriteLine(string.Join("; ", presented));
                new Thread(() => { while (Console.In.ReadLine() != null) { } done.Set(); }) { IsBackground = true }.Start();
                done.WaitOne();
            }
            finally
            {
                foreach (SerialLine line in lines)
                    line.Close();
            }
            return 0;
        }
    }
}
