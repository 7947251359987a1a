using System;
using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{
 
    /*
     * CLASS:           RTProcessVarUpdateArgs
     * 
     * DESCRIPTION:		This class represents an RTProcessVarUpdateArgs
	

     * PUBLIC FUNCTIONS:	
     * 		public RTProcessVarUpdateArgs()
     * 		public RTProcessVarUpdateArgs(int mode, int alarmstate, double yvalue )
     * 	
     * 
     */



    public partial class RTProcessVarUpdateArgs:EventArgs
    {
        /// <summary>
        /// Update mode, alarm state and value are held privately and have no accessors in this
        /// class.
        /// </summary>
        int mode;
        int alarmstate;
        double yvalue;
        /// <summary>
        /// The default constructor.
        /// </summary>
        public RTProcessVarUpdateArgs() { mode = 0; alarmstate = 0; yvalue = 0.0; }

        /// <summary>
        /// Constructor for event argument object used in response to RTProcessVarUpdateEvent.
        /// </summary>
        /// <param name="m">An integer value indicating the update mode</param>
        /// <param name="ys">An integer indicating the alarm state</param>
        /// <param name="yv">The updated process value</param>
        public RTProcessVarUpdateArgs(int m, int ys, double yv) { mode = m; alarmstate = ys; yvalue = yv; }
    }

    /// <summary>
    /// This is the handler signature for process variable update notifications.
    /// </summary>
    public delegate void RTProcessVarUpdateDelegate(object sender, RTProcessVarUpdateArgs e);
}
