using System;

namespace ralviVo.Hardware.OSRelated
{
    /// <summary>
    /// Stand-in: the Windows-only step ralviVoHardware.OpenPort runs on Windows before it opens a
    /// serial port (a driver-state repair of the port). Here it does nothing; the port is then
    /// opened as usual, which is also what OpenPort does when this step fails.
    /// </summary>
    public static class SerialPortFixer
    {
        public static void Execute(string portName)
        {
        }
    }
}
