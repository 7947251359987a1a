/*
 * Lists the ports the hardware reports, each as name, state and then either its device's name or
 * its description, rebuilding the list each time the window is shown or hidden. Every window
 * message goes to the hardware's WndProc before the form's own, so the window must stay alive for
 * the hardware to see them; a close by the user therefore becomes a Hide.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ralviVo.Hardware;

namespace US2BApplication
{
    /// <summary>
    /// The hardware window: lists the serial ports the hardware has found and their state. It
    /// receives the system's device-change messages for the hardware, so closing it only hides it.
    /// </summary>
    public class Form4 : Form
    {
        private ralviVoHardware mHardware;
        private ListBox mPortList;

        public Form4(ralviVoHardware hardware)
        {
            mHardware = hardware;
            Text = "Hardware";
            ClientSize = new Size(360, 160);
            ShowInTaskbar = false;
            mPortList = new ListBox();
            mPortList.Dock = DockStyle.Fill;
            Controls.Add(mPortList);
            // VisibleChanged fires on hide as well as show, so a port added while the window is
            // open appears only after it is shown again.
            VisibleChanged += delegate { ShowPorts(); };
            FormClosing += Form4_FormClosing;
        }

        private void ShowPorts()
        {
            mPortList.Items.Clear();
            ralviVoPort[] ports = mHardware.GetListOfPorts();
            if (ports == null)
            {
                mPortList.Items.Add("No ports found");
                return;
            }
            foreach (ralviVoPort port in ports)
            {
                if (port != null)
                {
                    // Example: "COM3: state, device name"; with neither a device nor a
                    // description, only "COM3: state".
                    mPortList.Items.Add(String.Format("{0}: {1}{2}", port.Name, port.State,
                        port.Device != null ? ", " + port.Device.Name : (port.Description != null ? ", " + port.Description : "")));
                }
            }
        }

        private void Form4_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a close by the user is cancelled; closes for other reasons proceed.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }

        protected override void WndProc(ref Message m)
        {
            if (mHardware != null)
            {
                // The hardware sees each message first, including those the form also handles.
                mHardware.WndProc(ref m);
            }
            base.WndProc(ref m);
        }
    }
}
