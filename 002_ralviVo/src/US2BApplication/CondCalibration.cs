/*
 * Lets the user choose how a conductivity device reports its readings: raw, specific conductivity
 * using a cell constant k, or total dissolved solids using a TDS factor. The three radio buttons
 * pick the mode. Each value mode has a pair of boxes, one for a direct value and one for a
 * calibration-solution value, and only one box of a pair is kept filled. Apply turns the filled
 * box into a "set" or "calc" text command on the device port, with the decimal separator changed
 * to a point; choosing raw sends both values as 0 at once. The form reloads its controls whenever
 * the device reports a calibration change, closes when the device is removed or disabled, and
 * locks mode changes while sampling runs; the constructor attaches the device handlers and
 * FormClosing detaches them.
 */
using ralviVo.Hardware;
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Media;
using System.Resources;
using System.Text;
using System.Windows.Forms;

namespace US2BApplication
{
    public partial class CondCalibration : Form
    {
        /// <summary>
        /// The device this form edits. It must also be a Conductivity, because every read of kValue
        /// and tds, and the calibration event, go through that as-cast; any other type gives null
        /// there and the access throws.
        /// </summary>
        ralviVoDevice mDevice;

        public CondCalibration(ralviVoDevice device)
        {
            mDevice = device;
            InitializeComponent();
            // Controls are filled from the device before the device events are attached, so no
            // device handler runs on a half-filled form. Setting the radio buttons here already
            // runs their CheckedChanged handlers, which InitializeComponent wired.
            InitializeControls();
            mDevice.DeviceRemoved += device_DeviceRemoved;
            mDevice.IsEnabledChanged += device_IsEnabledChanged;
            mDevice.SamplingStarted += device_SamplingStarted;
            mDevice.SamplingStopped += device_SamplingStopped;

            ((mDevice as Conductivity).IsCalibrationChanged) += mDevice_IsCalibrationChanged;

            // These captions overwrite the texts that InitializeComponent applied from the form's
            // resources.
            rawConductivityRadioButton.Text = PodLanguageSupport.GetString("CondCalibration_Raw_Conductivity", "Raw Conductivity (mS)");
            specificConductivityRadioButton.Text = PodLanguageSupport.GetString("CondCalibration_Specific_Conductivity", "Specific Conductivity (mS/cm)");
            cellConstantLabel.Text = PodLanguageSupport.GetString("CondCalibration_Specific_CellConstant", "Cell constant, k =");
            balibrationLabel.Text = PodLanguageSupport.GetString("CondCalibration_Specific_CalibrationSolution", "calibration solution =");
            unitsCM_label.Text = PodLanguageSupport.GetString("CondCalibration_Specific_Units_CM", "/cm");
            unitsMS_label.Text = PodLanguageSupport.GetString("CondCalibration_Specific_Units_mS", "mS/cm");
            ButtonApply1.Text = PodLanguageSupport.GetString("Button_Apply", "Apply");
            ButtonApply2.Text = PodLanguageSupport.GetString("Button_Apply", "Apply");
            orLabel.Text = PodLanguageSupport.GetString("CondCalibration_Specific_Or_Label", "or");
            totalDissolvedRadioButton.Text = PodLanguageSupport.GetString("CondCalibration_Toal_Dissolved", "Total Dissolved Solids (ppm)");
            tbsFactorLabel.Text = PodLanguageSupport.GetString("CondCalibration_Toal_Dissolved_TDS", "TDS factor =");
            orLabel2.Text = PodLanguageSupport.GetString("CondCalibration_Specific_Or_Label", "or");
            calibrationLabel.Text = PodLanguageSupport.GetString("CondCalibration_Toal_Dissolved_Calibration", "calibration solution =");
            ppmlabel.Text = PodLanguageSupport.GetString("CondCalibration_Toal_Dissolved_Units_ppm", "ppm");
            this.Text = PodLanguageSupport.GetString("CondCalibration_Dialog_Title", "Conductivity isoPod: Units");
        }

        /// <summary>
        /// Mirrors the device state into the controls. A positive kValue selects specific
        /// conductivity and a positive tds selects TDS; raw is chosen only when neither is
        /// positive. If both are positive, TDS wins, because checking it runs
        /// radioButton3_CheckedChanged, which unchecks the specific button before the later lines
        /// read it. For example, kValue 1 and tds 0.65 leave only textBox3 and textBox4 enabled,
        /// with textBox3 showing 0.65.
        /// </summary>
        private void InitializeControls()
        {
            specificConductivityRadioButton.Checked = (mDevice as Conductivity).kValue > 0;
            totalDissolvedRadioButton.Checked = (mDevice as Conductivity).tds > 0;
            // Raw is already checked from InitializeComponent, so during construction this line
            // never turns it from unchecked to checked, and the two zero commands in
            // radioButton1_CheckedChanged are not sent.
            rawConductivityRadioButton.Checked = !specificConductivityRadioButton.Checked && !totalDissolvedRadioButton.Checked;

            textBox1.Enabled = specificConductivityRadioButton.Checked;
            // Writing textBox1 runs textBox1_TextChanged, which empties textBox2 and sets
            // ButtonApply1. The following lines set textBox2 and both Apply buttons again in any
            // case.
            textBox1.Text = specificConductivityRadioButton.Checked ? (mDevice as Conductivity).kValue.ToString(CultureInfo.InvariantCulture) : "";
            textBox2.Enabled = specificConductivityRadioButton.Checked;
            textBox2.Text = "";

            textBox3.Enabled = totalDissolvedRadioButton.Checked;
            textBox3.Text = totalDissolvedRadioButton.Checked ? (mDevice as Conductivity).tds.ToString(CultureInfo.InvariantCulture) : "";
            textBox4.Enabled = totalDissolvedRadioButton.Checked;
            textBox4.Text = "";

            // Apply is enabled only for the checked mode and only when one box of its pair has
            // text. device_SamplingStopped and mDevice_IsCalibrationChanged use the same rule.
            ButtonApply1.Enabled = specificConductivityRadioButton.Checked && (!string.IsNullOrEmpty(textBox1.Text) || !string.IsNullOrEmpty(textBox2.Text));
            ButtonApply2.Enabled = totalDissolvedRadioButton.Checked && (!string.IsNullOrEmpty(textBox3.Text) || !string.IsNullOrEmpty(textBox4.Text));
        }

        /// <summary>
        /// Detaches every handler the constructor attached, so the device stops calling into this
        /// form once it closes. Several of those handlers call Invoke on the form, and without this
        /// they would still be called after the window is gone.
        /// </summary>
        private void CondCalibration_FormClosing(object sender, FormClosingEventArgs e)
        {
            System.Console.WriteLine(" CondCalibration_FormClosing({0})", e.CloseReason.ToString());
            (mDevice as Conductivity).IsCalibrationChanged -= mDevice_IsCalibrationChanged;            
            mDevice.DeviceRemoved -= device_DeviceRemoved;
            mDevice.IsEnabledChanged -= device_IsEnabledChanged;
            mDevice.SamplingStarted -= device_SamplingStarted;
            mDevice.SamplingStopped -= device_SamplingStopped;
        }


        /// <summary>
        /// CheckedChanged fires on both check and uncheck, so the body runs only for the newly
        /// checked button. Choosing raw sends k and tds as 0, one command each, with no Apply step.
        /// </summary>
        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            if (rawConductivityRadioButton.Checked == true)
            {
                mDevice.Port.SendString("set k 0");
                mDevice.Port.SendString("set tds 0");

                textBox1.Enabled = false;
                textBox2.Enabled = false;
                textBox3.Enabled = false;
                textBox4.Enabled = false;
                ButtonApply1.Enabled = false;
                ButtonApply2.Enabled = false;

                // Raw mode has no values to apply, so Enter applies nothing.
                AcceptButton = null;
            }
        }

        /// <summary>
        /// Clears the other two buttons itself and opens textBox1 and textBox2 for entry; Apply
        /// stays off until one of them has text. Making ButtonApply1 the AcceptButton lets Enter
        /// apply the specific-conductivity values.
        /// </summary>
        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            if (specificConductivityRadioButton.Checked == true)
            {
                rawConductivityRadioButton.Checked = false;
                totalDissolvedRadioButton.Checked = false;

                textBox1.Enabled = true;
                textBox2.Enabled = true;
                textBox3.Enabled = false;
                textBox4.Enabled = false;

                ButtonApply1.Enabled = !string.IsNullOrEmpty(textBox1.Text) || !string.IsNullOrEmpty(textBox2.Text);
                ButtonApply2.Enabled = false;
                textBox1.Focus();

                this.AcceptButton = ButtonApply1;
            }
        }

        /// <summary>
        /// Same pattern for TDS: only textBox3 and textBox4 are open, and Enter goes to
        /// ButtonApply2.
        /// </summary>
        private void radioButton3_CheckedChanged(object sender, EventArgs e)
        {
            if (totalDissolvedRadioButton.Checked == true)
            {
                rawConductivityRadioButton.Checked = false;
                specificConductivityRadioButton.Checked = false;

                textBox1.Enabled = false;
                textBox2.Enabled = false;
                textBox3.Enabled = true;
                textBox4.Enabled = true;
                ButtonApply1.Enabled = false;
                ButtonApply2.Enabled = !string.IsNullOrEmpty(textBox3.Text) || !string.IsNullOrEmpty(textBox4.Text);

                textBox3.Focus();

                AcceptButton = ButtonApply2;
            }
        }

        /// <summary>
        /// textBox1 and textBox2 exclude each other, so text in one empties the other. Emptying
        /// textBox2 runs textBox2_TextChanged, which sees an empty box and leaves textBox1 alone,
        /// so the pair does not loop.
        /// </summary>
        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            ButtonApply1.Enabled = !string.IsNullOrEmpty(textBox1.Text) || !string.IsNullOrEmpty(textBox2.Text);
            if (!string.IsNullOrEmpty(textBox1.Text))
            {
                textBox2.Text = "";
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            mDevice.Port.SendString(string.Format("set k {0}", WithPoint(textBox1)));
        }

        /// <summary>
        /// Mirror of textBox1_TextChanged: a calibration-solution value empties the cell-constant
        /// box, so button2_Click takes its calc branch.
        /// </summary>
        private void textBox2_TextChanged(object sender, EventArgs e)
        {
            ButtonApply1.Enabled = !string.IsNullOrEmpty(textBox1.Text) || !string.IsNullOrEmpty(textBox2.Text);
            if (!string.IsNullOrEmpty(textBox2.Text))
            {
                textBox1.Text = "";
            }
        }

        /// <summary>
        /// Wired to ButtonApply1. A typed cell constant is sent as "set k", otherwise the
        /// calibration-solution value as "calc k". The text goes out with a point for the culture's
        /// decimal separator, e.g. 1,2 typed in textBox1 on a comma culture sends "set k 1.2".
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            // textBox1 is tested first. Because the TextChanged handlers keep at most one box of
            // the pair filled, whichever box is filled decides the command.
            if (!string.IsNullOrEmpty(textBox1.Text))
            {
                mDevice.Port.SendString(string.Format("set k {0}", WithPoint(textBox1)));
            }
            else
            {
                mDevice.Port.SendString(string.Format("calc k {0}", WithPoint(textBox2)));
            }
        }

        /// <summary>
        /// Same exclusive pairing for the TDS factor in textBox3 and its calibration-solution value
        /// in textBox4.
        /// </summary>
        private void textBox3_TextChanged(object sender, EventArgs e)
        {
            ButtonApply2.Enabled = !string.IsNullOrEmpty(textBox3.Text) || !string.IsNullOrEmpty(textBox4.Text);
            if (!string.IsNullOrEmpty(textBox3.Text))
            {
                textBox4.Text = "";
            }
        }

        private void button3_Click(object sender, EventArgs e)
        {
            mDevice.Port.SendString(string.Format("set tds {0}", WithPoint(textBox3)));
        }

        private void textBox4_TextChanged(object sender, EventArgs e)
        {
            ButtonApply2.Enabled = !string.IsNullOrEmpty(textBox3.Text) || !string.IsNullOrEmpty(textBox4.Text);
            if (!string.IsNullOrEmpty(textBox4.Text))
            {
                textBox3.Text = "";
            }
        }

        /// <summary>
        /// Wired to ButtonApply2. A TDS factor in textBox3 goes out as set tds, otherwise textBox4
        /// goes out as calc tds; for example, 500 typed in textBox4 sends calc tds 500.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(textBox3.Text))
            {
                mDevice.Port.SendString(string.Format("set tds {0}", WithPoint(textBox3)));
            }
            else
            {
                mDevice.Port.SendString(string.Format("calc tds {0}", WithPoint(textBox4)));
            }
        }

        private void textControl_Validating(object sender, CancelEventArgs e)
        {
            TextBox textBox = (sender as TextBox);
            if (string.IsNullOrEmpty(textBox.Text))
            {
                toolTip1.RemoveAll();
                toolTip1.Hide(textBox);
            }
            else
            {
                double value;
                try
                {
                    value = Convert.ToDouble(textBox.Text);
                    if (value <= 0)
                    {
                        System.Console.WriteLine(" CondCalibration: textControl_Validating: {0} <= 0", textBox.Text);
                        toolTip1.Show("", textBox);
                        toolTip1.Show(PodLanguageSupport.GetString("Calibration_Conductivity_PostiveNumber_Error", "This field must be positive number"), textBox);
                        e.Cancel = true;
                    }

                    // Only the check above sets e.Cancel in this path, so the balloon is cleared
                    // once a positive number is in the box.
                    if (!e.Cancel)
                    {
                        toolTip1.RemoveAll();
                        toolTip1.Hide(textBox);
                    }

                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(" CondCalibration: textControl_Validating({0}): {1}", textBox.Text, ex);
                    toolTip1.Show("", textBox);
                    toolTip1.Show(PodLanguageSupport.GetString("CalibrationForm_SetValue_Format_Error", "This field must be number"), textBox);
 
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// The box's text with the culture's decimal separator, the one textControl_KeyPress lets
        /// through, as the point the device reads.
        /// </summary>
        private static string WithPoint(TextBox textBox)
        {
            // On a culture that already uses a point this changes nothing; on a comma culture,
            // 0,65 becomes 0.65.
            return textBox.Text.Replace(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
        }

        /// <summary>
        /// Blocks any key that is not a control character such as Backspace, a digit or number
        /// character, or the first character of the culture's decimal separator, and beeps for each
        /// blocked key. A minus sign is blocked, so negatives can't be typed. A second separator
        /// can still be typed, and textControl_Validating then refuses it.
        /// </summary>
        private void textControl_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && !char.IsNumber(e.KeyChar) && e.KeyChar != NumberFormatInfo.CurrentInfo.NumberDecimalSeparator[0])
            {
                SystemSounds.Beep.Play();
                e.Handled = true;
            }
        }

        #region Show object properties

        /// <summary>
        /// Reuses the first open Form6 by handing it the object and selecting it. Only when none is
        /// open is a new one created, with this form passed in the array given to SetForm.
        /// </summary>
        void ShowProperties(object obj)
        {
            bool found = false;

            foreach (Form form in Application.OpenForms)
            {
                if (form is Form6)
                {
                    (form as Form6).SetObject(obj);
                    form.Select();
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                Form6 form = new Form6();
                form.SetForm(new object[] { this, null, null });
                form.SetObject(obj);
                form.Show();
            }
        }

        /// <summary>
        /// The item's Tag takes precedence. Without one, the control the context menu was opened on
        /// is shown. The cast of GetCurrentParent holds because the item sits in contextMenuStrip1.
        /// </summary>
        private void propertiesToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            ContextMenuStrip contextMenuStrip = (ContextMenuStrip)menuItem.GetCurrentParent();
            if (menuItem.Tag != null)
            {
                ShowProperties(menuItem.Tag);
            }
            else
            {
                ShowProperties(contextMenuStrip.SourceControl);
            }
        }

        #endregion

        #region - device events -

        /// <summary>
        /// Only a change to disabled closes the form. Close is marshalled to the form's thread with
        /// Invoke, which waits until it has run.
        /// </summary>
        private void device_IsEnabledChanged(object sender, EventArgs e)
        {
            ralviVoDevice device = sender as ralviVoDevice;
            System.Console.WriteLine(" CondCalibration: device_IsEnabledChanged: {0}, {1}", device.Name, device.IsEnabled);
            if (device.IsEnabled == false)
            {
                this.Invoke(new EventHandler(delegate (object o, EventArgs a)
                {
                    Close();
                }));
            }
        }

        private void device_DataReceived(ralviVoDevice sender, DataReceivedEventArgs e)
        {
            this.Invoke(new EventHandler(delegate (object o, EventArgs a)
            {
            }));
        }

        /// <summary>
        /// While sampling runs, the mode buttons and both Apply buttons are locked; the text boxes
        /// keep their state.
        /// </summary>
        private void device_SamplingStarted(ralviVoDevice sender, EventArgs e)
        {
            rawConductivityRadioButton.Enabled = false;
            specificConductivityRadioButton.Enabled = false;
            totalDissolvedRadioButton.Enabled = false;
            ButtonApply1.Enabled = false;
            ButtonApply2.Enabled = false;
        }

        /// <summary>
        /// Unlocks the mode buttons and recomputes Apply with the same rule as InitializeControls,
        /// so Apply comes back on only for the checked mode with a filled box.
        /// </summary>
        private void device_SamplingStopped(ralviVoDevice sender, EventArgs e)
        {
            rawConductivityRadioButton.Enabled = true;
            specificConductivityRadioButton.Enabled = true;
            totalDissolvedRadioButton.Enabled = true;
            ButtonApply1.Enabled = specificConductivityRadioButton.Checked && (!string.IsNullOrEmpty(textBox1.Text) || !string.IsNullOrEmpty(textBox2.Text));
            ButtonApply2.Enabled = totalDissolvedRadioButton.Checked && (!string.IsNullOrEmpty(textBox3.Text) || !string.IsNullOrEmpty(textBox4.Text));
        }

        /// <summary>
        /// Logs the port and device name, then closes the form through Invoke; FormClosing then
        /// detaches the handlers.
        /// </summary>
        private void device_DeviceRemoved(ralviVoDevice sender, DeviceRemovedEventArgs e)
        {
            System.Console.WriteLine(" CondCalibration: device_DeviceRemoved: {0}, {1}", sender.Port.Name, sender.Name);
            this.Invoke(new EventHandler(delegate (object o, EventArgs a)
            {
                Close();
            }));
        }

        /// <summary>
        /// Reloads the controls from the device the same way InitializeControls does, run on the
        /// form's thread through Invoke.
        /// </summary>
        void mDevice_IsCalibrationChanged(object sender, EventArgs e)
        {
            this.Invoke(new EventHandler(delegate (object o, EventArgs a)
            {
                specificConductivityRadioButton.Checked = (mDevice as Conductivity).kValue > 0;
                totalDissolvedRadioButton.Checked = (mDevice as Conductivity).tds > 0;
                // Unlike during construction, this can turn raw from unchecked to checked, for
                // example when the device drops both values to zero while TDS was shown. That runs
                // radioButton1_CheckedChanged, which sends set k 0 and set tds 0.
                rawConductivityRadioButton.Checked = !specificConductivityRadioButton.Checked && !totalDissolvedRadioButton.Checked;

                textBox1.Enabled = specificConductivityRadioButton.Checked;
                // The device value replaces whatever the user had typed in this box.
                textBox1.Text = specificConductivityRadioButton.Checked ? (mDevice as Conductivity).kValue.ToString(CultureInfo.InvariantCulture) : "";
                textBox2.Enabled = specificConductivityRadioButton.Checked;
                textBox2.Text = "";

                textBox3.Enabled = totalDissolvedRadioButton.Checked;
                textBox3.Text = totalDissolvedRadioButton.Checked ? (mDevice as Conductivity).tds.ToString(CultureInfo.InvariantCulture) : "";
                textBox4.Enabled = totalDissolvedRadioButton.Checked;
                textBox4.Text = "";

                ButtonApply1.Enabled = specificConductivityRadioButton.Checked && (!string.IsNullOrEmpty(textBox1.Text) || !string.IsNullOrEmpty(textBox2.Text));
                ButtonApply2.Enabled = totalDissolvedRadioButton.Checked && (!string.IsNullOrEmpty(textBox3.Text) || !string.IsNullOrEmpty(textBox4.Text));
            }));
        }

        #endregion

    }
}
