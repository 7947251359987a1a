using System;
using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{
	/*
     * CLASS:           RTAlarmEventArgs
     * 
     * DESCRIPTION:		This class represents an RTAlarmEventArgs
	

     * PUBLIC FUNCTIONS:	
     * 		public RTAlarmEventArgs(int mode, int alarmstate, double yvalue )
     * 		
     * 	
     * 
     */


    public partial class RTAlarmEventArgs : EventArgs {
		/// <summary>
		/// The alarm mode, state and value are held privately and have no accessors in this class.
		/// </summary>
		int mode;
		int alarmstate;
		double yvalue;
		/// <summary>
		/// A constructor for the arguments in response to the RTAlarmEvent
		/// </summary>
		/// <param name="m">An integer value indicating the alarm mode, either detect either an OK -> ALARM transition or an ALARM -> OK transition</param>
		/// <param name="ys">An interger indicating the alarm state. </param>
		/// <param name="yv">The value causing the alarm response.</param>

		public RTAlarmEventArgs( int m, int ys, double yv) { mode= m; alarmstate = ys; yvalue = yv; }
	}

	/// <summary>
	/// This is the handler signature for alarm transition notifications.
	/// </summary>
	public delegate void RTAlarmEventDelegate(object sender, RTAlarmEventArgs e);
}
