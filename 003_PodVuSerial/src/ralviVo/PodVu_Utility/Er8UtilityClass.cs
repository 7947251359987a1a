/*
 * Runs device discovery and the device selector dialog, then installs the matching
 * DeviceInterface. When exactly one device is found it is chosen without showing the dialog.
 * Otherwise the dialog's choice decides between quitting, analysis mode and a serial connection to
 * the picked device.
 */
using System.Collections.Generic;
using SerialSharedNS;
using ralviVo;
using PodVu_Utility;
using ralviVo.Forms;
using PodVuSerial;

namespace ralviVo.PodVu_Utility
{
    public class Er8UtilityClass
    {
        public Interface DeviceInterface { get; set; }

        // find all devices
        // returns a device picked
        public DeviceState FindAllDevicesDialog(out SharedStruct picked)
        {
            // The state becomes ComPort only when a device was picked; quitting and analysis
            // return earlier.
            DeviceState retS = DeviceState.AnalysisMode;
            Forms.DeviceSelector dialog = new Forms.DeviceSelector(this);

            this.FindAllDevices(dialog);
            picked = null;
            // With exactly one device the dialog is never shown, so its selection stays Quit while
            // picked is not null, and the code moves on to the serial path.
            if (dialog.OnlyOneDevice())
            {
                picked = dialog.ReturnFirstDevice();
            }
            else
            {
                dialog.ShowDialog();
                picked = dialog.PickedDevice();
            }
            // A null device with the Quit code comes from Exit, from closing the dialog or from
            // never choosing; in that case DeviceInterface is left as it was.
            if (picked == null && dialog.SelectionPicked() == DeviceSelector.Quit) return DeviceState.Quit;
            if (picked == null && dialog.SelectionPicked() == DeviceSelector.Analysis)
            {
                this.DeviceInterface = new AnalysisMode();
                return DeviceState.AnalysisMode;
            }

            // DeviceSelected receives the picked entry only after the new SerialInterface has been
            // installed as DeviceInterface.
            DeviceInterface = new SerialInterface();
            retS = DeviceState.ComPort;
            DeviceInterface.DeviceSelected(picked);
            return retS;
        }

        /// <summary>
        /// Fills the dialog with whatever GetListOfDevices returns; a null list leaves the dialog
        /// unchanged because AddDevices ignores null.
        /// </summary>
        public void FindAllDevices(DeviceSelector dialog)
        {
            SerialInterface si = new SerialInterface();
            vellaNoDebug.DebugWriteLine("FindAllDevices Getting list {0}", si == null);
            if (si != null)
            {
                vellaNoDebug.DebugWriteLine("Get list");
                List<SharedStruct> l = si.GetListOfDevices();
                vellaNoDebug.DebugWriteLine("Found list");
                dialog.AddDevices(l);
            }
            vellaNoDebug.DebugWriteLine("FindAllDevices going");
        }
    }
}
