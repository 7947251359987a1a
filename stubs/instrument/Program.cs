// Stand-in for the instruments the program reads, not any instrument's firmware. It presents the
// four-channel unit on a serial line until its standard input closes or Ctrl-C, then removes the
// line and its registration. The program and this stand-in must see the same registry
// (MONO_REGISTRY_PATH).
//   mono Instrument.exe [function1 [function2 [function3 [function4]]]]
// Functions: Volt, mV, pH&ISE, pH, RTD, Therm, dO2, Bio, Cond, Off (default pH&ISE Cond RTD Bio;
// channels not named are Off).
using System;
using System.Linq;
using System.Threading;

namespace Instrument
{
    static class Program
    {
        static int Main(string[] args)
        {
            string[] functions = args.Length > 0 ? args : new[] { "pH&ISE", "Cond", "RTD", "Bio" };
            if (functions.Length > 4 || functions.Any(f => !FourChannelUnit.Functions.Contains(f, StringComparer.OrdinalIgnoreCase)))
            {
                Console.Error.WriteLine("usage: mono Instrument.exe [function …] (at most four of " + string.Join(", ", FourChannelUnit.Functions) + ")");
                return 2;
            }
            functions = functions.Concat(Enumerable.Repeat("Off", 4 - functions.Length)).ToArray();

            SerialLine line = new SerialLine();
            ManualResetEvent done = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; done.Set(); };
            try
            {
                line.Serve(new FourChannelUnit(functions, "45200" + line.Number));
                Console.WriteLine("Four-channel unit on {0}, serial 45200{1}: {2}", line.PortName, line.Number, string.Join(" ", functions));
                new Thread(() => { while (Console.In.ReadLine() != null) { } done.Set(); }) { IsBackground = true }.Start();
                done.WaitOne();
            }
            finally
            {
                line.Close();
            }
            return 0;
        }
    }
}
