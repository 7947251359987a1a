/*
 * Declares callback delegates and a sampling-events enum for the larger display. It also declares
 * an empty cell-drawing event-args type and its handler delegate.
 */
using System.Drawing.Printing;
using System.Windows.Forms;

using US2BApplication.Forms.LargerDisplay;

namespace US2BApplication.Forms.LargerDisplay
{
    public delegate void Event_callBack(events myEvent);
    public enum events { StartSampling, StopStampling }
    public delegate void StartClicked_callBack(bool start);
}

namespace DGVPrinterHelper
{
    public delegate void CellOwnerDrawEventHandler(object sender, DGVCellDrawingEventArgs e);
    public class DGVCellDrawingEventArgs : System.EventArgs { }
}
