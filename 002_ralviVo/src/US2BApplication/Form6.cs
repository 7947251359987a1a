using System.Drawing;
using System.Windows.Forms;

namespace US2BApplication
{
    /// <summary>
    /// A properties window: shows the chosen object's properties in a PropertyGrid.
    /// </summary>
    public class Form6 : Form
    {
        private PropertyGrid mGrid;

        public Form6()
        {
            Text = "Properties";
            ClientSize = new Size(300, 400);
            mGrid = new PropertyGrid();
            mGrid.Dock = DockStyle.Fill;
            Controls.Add(mGrid);
        }

        /// <summary>
        /// The windows this one was opened from; the first is made its owner, so it stays in
        /// front of that window.
        /// </summary>
        public void SetForm(object[] forms)
        {
            if (forms != null && forms.Length > 0)
            {
                Owner = forms[0] as Form;
            }
        }

        public void SetObject(object obj)
        {
            mGrid.SelectedObject = obj;
            Text = "Properties: " + obj;
        }
    }
}
