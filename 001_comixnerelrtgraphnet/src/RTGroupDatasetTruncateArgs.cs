using System;
using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{
	/*
     * CLASS:           RTGroupDatasetTruncateArgs
     * 
     * DESCRIPTION:		This class represents an RTGroupDatasetTruncateArgs
	

     * PUBLIC FUNCTIONS:	
     * 		public RTGroupDatasetTruncateArgs()
     * 		public RTGroupDatasetTruncateArgs(int mode, int pointstoend )
     * 	
     * 
     */


    public partial class RTGroupDatasetTruncateArgs : EventArgs {
		int mode;
		int npoints;
		/// <summary>
		/// Constructor for event argument object used in response to RTGroupDatasetTruncatedEvent.
		/// </summary>

		public RTGroupDatasetTruncateArgs() { mode=0; npoints=0; }

		/// <summary>
		/// Constructor for event argument object used in response to RTGroupDatasetTruncatedEvent.
		/// </summary>
		/// <param name="mode">An integer value indicating the truncate mode</param>
		/// <param name="pointstoend">The number of points to the most recent time truncated. </param>
		public RTGroupDatasetTruncateArgs( int mode, int pointstoend ) { 
			// The mode and point count are kept privately in this class and have no accessors
			// here.
			this.mode = mode; npoints = pointstoend; 
		}
	}

	/// <summary>
	/// This is the handler signature for group dataset truncation notifications.
	/// </summary>
	public delegate void RTGroupDatasetTruncateDelegate(object sender, RTGroupDatasetTruncateArgs e);
}
