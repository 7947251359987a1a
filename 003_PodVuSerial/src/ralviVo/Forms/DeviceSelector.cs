/*
 * A modal device picker that lists discovered devices in a read-only grid by name and COM port. It
 * reports either the chosen row index or one of the negative Quit and Analysis codes. Devices
 * arrive through AddDevices, which appends them to mDeviceList and rebuilds the grid. Rows keep
 * list order, so a selected row index maps straight back to mDeviceList. ReScan clears the list
 * and asks the parent to run discovery again into this same dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;
using System.Data.Common;

namespace ralviVo.Forms
{
	public partial class DeviceSelector : Form
	{
        /// <summary>
        /// Column headers; GetResultsTable makes one column per entry, in this order, and each
        /// table row supplies values in the same order.
        /// </summary>
        List<string> _names = new List<string>();
        /// <summary>
        /// Negative codes cannot clash with row indexes, which start at 0.
        /// </summary>
        public const int Quit = - 1;
        public const int Analysis = -2;

        /// <summary>
        /// Window class style bit that removes the close box, so the dialog is left only through
        /// its buttons.
        /// </summary>
        private const int CP_NOCLOSE_BUTTON = 0x200;

        List<List<object>> mTableData;
        /// <summary>
        /// Starts as Quit, so closing the dialog without a choice reads as Quit.
        /// </summary>
        private int selectionPicked = Quit;
        PodVu_Utility.Er8UtilityClass mParent;
        List<SerialSharedNS.SharedStruct> mDeviceList;

		public DeviceSelector(PodVu_Utility.Er8UtilityClass parent)
		{
            InitializeComponent();

            _names.Add("Name");
            _names.Add("COM port");
            mDeviceList = new List<SerialSharedNS.SharedStruct>();
            mParent = parent;
		}

        /// <summary>
        /// Appends rather than replaces, so a caller that wants a fresh list must clear it first,
        /// as ReScanButton_Click does. A null list is ignored.
        /// </summary>
        public void AddDevices(List<SerialSharedNS.SharedStruct> dev)
        {
            if (dev == null) return;
            foreach(SerialSharedNS.SharedStruct item in dev)
            {
                mDeviceList.Add(item);
            }
            RegenerateData();
        }
        public bool OnlyOneDevice() { return mDeviceList.Count == 1; }
        public bool AnyDevices() { return mDeviceList.Count >= 1; }

        public SerialSharedNS.SharedStruct ReturnFirstDevice()
        {
            if (0 >= mDeviceList.Count) return null;
            return mDeviceList[0];
        }

        /// <summary>
        /// Returns null for the Quit and Analysis codes and for any index outside mDeviceList.
        /// </summary>
        public SerialSharedNS.SharedStruct PickedDevice()
        {
            if (this.selectionPicked < 0 || 
                this.selectionPicked >= mDeviceList.Count) return null;
            return mDeviceList[selectionPicked];
        }

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// Needs mTableData, which RegenerateData sets. Each column is added and then filled down
        /// every row; with two devices the result is two rows under "Name" and "COM port".
        /// </summary>
        public DataTable GetResultsTable()
        {
            DataTable dt = new DataTable();
            for (int col = 0; col < _names.Count; col++)
            {
                String name = _names[col];
                dt.Columns.Add(name);
                // With no data rows the table keeps its headers and has no rows.
                if (mTableData.Count <= 0) continue;
                while (dt.Rows.Count < mTableData.Count)
                {
                    dt.Rows.Add();
                }
                for (int row = 0; row < mTableData.Count; row++)
                {
                    dt.Rows[row][col] = mTableData[row][col];
                }
            }
            return dt;
        }

        private void RegenerateData()
        {
            mTableData = new List<List<object>>();
            dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;

            if (this.mTableData != null)
            {

                for (int i = 0; i < mDeviceList.Count; i++)
                {
                    List<object> newRow = new List<object>();
                    newRow.Add(mDeviceList[i].Name());
                    newRow.Add(mDeviceList[i].ComPort());
                    this.mTableData.Add(newRow);
                }
                // Select is disabled when no devices were found, leaving only Exit, ReScan and
                // Analysis.
                SelectButton.Enabled = mDeviceList.Count > 0;
            }

            // Create a table with the right number of columns.
            dataGridView1.DataSource = GetResultsTable();

            // Fit the columns nicely
            foreach(DataGridViewColumn column in dataGridView1.Columns)
            {
                // Sorting is turned off so grid row order always matches mDeviceList, which
                // SelectButton_Click depends on.
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
            dataGridView1.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            dataGridView1.Refresh();
        }

        private void QuitButton_Click(object sender, EventArgs e)
        {
            this.selectionPicked = DeviceSelector.Quit;
            // Asks the whole application to exit as well as closing the dialog.
            Application.Exit();
            this.Close();
        }

        private void SelectButton_Click(object sender, EventArgs e)
        {
            DataGridViewCell sel = dataGridView1.CurrentCell;
            if (sel == null) return;

            // The current cell's row index becomes the selection, and PickedDevice turns it into a
            // device.
            this.selectionPicked = sel.RowIndex;            
            this.Close();
        }

        private void DeviceSelector_Load(object sender, EventArgs e)
        {
        }
        // http://www.codeproject.com/KB/books/hideclosebutton.aspx
        protected override CreateParams  CreateParams
        {
            get
            {
                CreateParams myCp = base.CreateParams;
                // Adds the no-close bit to the class style the base form would use.
                myCp.ClassStyle = myCp.ClassStyle | CP_NOCLOSE_BUTTON;
                return myCp;
            }
        }

        private void ReScanButton_Click(object sender, EventArgs e)
        {
            // AddDevices only appends, so the old entries are cleared before discovery fills the
            // list again.
            mDeviceList.Clear();   
            mParent.FindAllDevices(this);
            RegenerateData();
        }

        private void AnalysisButton_Click(object sender, EventArgs e)
        {
            // Analysis is chosen even when no devices are listed; the caller then switches to
            // analysis mode.
            this.selectionPicked = Analysis;
            this.Close();
        }

        public int SelectionPicked()
        {
            return this.selectionPicked;
        }
	}
}
