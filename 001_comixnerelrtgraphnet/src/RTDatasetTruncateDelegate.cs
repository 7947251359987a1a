using System;
using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{

    /*
     * CLASS:           RTDatasetTruncateArgs
     * 
     * DESCRIPTION:		This class represents an RTDatasetTruncateArgs
	

     * PUBLIC FUNCTIONS:	
     * 		public RTDatasetTruncateArgs()
     * 		public RTDatasetTruncateArgs(int mode, int pointstoend )
     * 	
     * 
     */

	public partial class RTDatasetTruncateArgs : EventArgs {
		int mode;
		int npoints;
		/// <summary>
		/// Constructor for event argument object used in response to RTDatasetTruncatedEvent.
		/// </summary>
		public RTDatasetTruncateArgs() { mode=0; npoints=0; }

		/// <summary>
		/// Constructor for event argument object used in response to RTDatasetTruncatedEvent.
		/// </summary>
		/// <param name="mode">An integer value indicating the truncate mode</param>
		/// <param name="pointstoend">The number of points to the most recent time truncated. </param>
		public RTDatasetTruncateArgs( int mode, int pointstoend ) { 
			// The mode and point count are stored privately and have no accessors in this class.
			this.mode = mode; npoints = pointstoend; 
		}
	}

	/// <summary>
	/// This is the handler signature for dataset truncation notifications.
	/// </summary>
	public delegate void RTDatasetTruncateDelegate(object sender, RTDatasetTruncateArgs e);
}
