using System;
using System.Windows.Forms;
using ralviVo.PodVu_Utility;
using SerialSharedNS;

namespace US2BApplication
{
    static class Program
    {
        /// <summary>
        /// Writes every command sent and reply received to the console; turned on by "-log".
        /// </summary>
        public static bool LoggingTurnedOn;

        /// <summary>
        /// Asks for a device (or analysis mode) and runs the main window; Exit in the device
        /// selector ends the program.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            LoggingTurnedOn = Array.IndexOf(args, "-log") >= 0;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            SharedStruct picked;
            DeviceState state = new Er8UtilityClass().FindAllDevicesDialog(out picked);
            if (state == DeviceState.Quit)
            {
                return;
            }
            // The hardware scan finds the picked unit again by itself.
            Application.Run(new PodVuMainForm(state == DeviceState.AnalysisMode));
        }
    }
}
