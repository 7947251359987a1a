/*
 * This holds the shared enums and constants: get/set mode, the command-type prefix choice,
 * sentinel values and on/off words.
 */
using System.IO.Ports;
using SerialSharedNS;

namespace PodVuSerial {
	public enum Mode {GetInfo, SetInfo};

	public enum TypeOfCommandE { Normal, Calibration, Calculate}

    public abstract class SerialTools {  
        public const int EchoReply = 0;
        /// <summary>
        /// Numeric reply methods return this value when parsing fails or the reply is missing.
        /// </summary>
        public const int InValid = -9999;
        public const int DonotCheck = -9998;
        public const string SP = " ";
        protected const string ON = "on";
        protected const string OFF = "off";

		/// <summary>
		/// The body is empty, so failures show up only as return values.
		/// </summary>
		protected void AssertError(string msg)
		{
		}
	}
}
