using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace US2BApplication.Forms.LargerDisplay
{
    /// <summary>
    /// The large display window: one DVMDrawer filling the window. F5 and F6 in the drawer start
    /// and stop sampling through the callback.
    /// </summary>
    internal class DVM : Form
    {
        private DVMDrawer mDrawer;
        private StartClicked_callBack mCallBack;

        public DVM(List<DVMDrawer.Val> chans, Icon icon, StartClicked_callBack callBack)
        {
            mCallBack = callBack;
            Icon = icon;
            Text = "DVM";
            ClientSize = new Size(400, 300);
            UpdateChans(chans);
        }

        public void UpdateTitle(string title)
        {
            Text = title;
        }

        /// <summary>
        /// A drawer lays its tiles out for the channel count it was made with, so a new list
        /// gets a new drawer.
        /// </summary>
        public void UpdateChans(List<DVMDrawer.Val> chans)
        {
            if (mDrawer != null)
            {
                Controls.Remove(mDrawer);
                mDrawer.Dispose();
            }
            mDrawer = new DVMDrawer(chans, mCallBack);
            mDrawer.Dock = DockStyle.Fill;
            Controls.Add(mDrawer);
            ActiveControl = mDrawer;
        }

        public void ValuesUpdated()
        {
            mDrawer.ValuesUpdated();
        }
    }
}
