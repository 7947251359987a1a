namespace US2BApplication
{
    partial class CondCalibration
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CondCalibration));
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rawConductivityRadioButton = new System.Windows.Forms.RadioButton();
            this.specificConductivityRadioButton = new System.Windows.Forms.RadioButton();
            this.totalDissolvedRadioButton = new System.Windows.Forms.RadioButton();
            this.orLabel = new System.Windows.Forms.Label();
            this.orLabel2 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.ButtonApply1 = new System.Windows.Forms.Button();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.textBox4 = new System.Windows.Forms.TextBox();
            this.ButtonApply2 = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cellConstantLabel = new System.Windows.Forms.Label();
            this.balibrationLabel = new System.Windows.Forms.Label();
            this.unitsMS_label = new System.Windows.Forms.Label();
            this.tbsFactorLabel = new System.Windows.Forms.Label();
            this.calibrationLabel = new System.Windows.Forms.Label();
            this.ppmlabel = new System.Windows.Forms.Label();
            this.unitsCM_label = new System.Windows.Forms.Label();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.propertiesToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // propertiesToolStripMenuItem
            // 
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            resources.ApplyResources(this.propertiesToolStripMenuItem, "propertiesToolStripMenuItem");
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
            // 
            // rawConductivityRadioButton
            // 
            resources.ApplyResources(this.rawConductivityRadioButton, "rawConductivityRadioButton");
            this.rawConductivityRadioButton.Checked = true;
            this.rawConductivityRadioButton.Name = "rawConductivityRadioButton";
            this.rawConductivityRadioButton.TabStop = true;
            this.rawConductivityRadioButton.UseVisualStyleBackColor = true;
            this.rawConductivityRadioButton.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // specificConductivityRadioButton
            // 
            resources.ApplyResources(this.specificConductivityRadioButton, "specificConductivityRadioButton");
            this.specificConductivityRadioButton.Name = "specificConductivityRadioButton";
            this.specificConductivityRadioButton.UseVisualStyleBackColor = true;
            this.specificConductivityRadioButton.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged);
            // 
            // totalDissolvedRadioButton
            // 
            resources.ApplyResources(this.totalDissolvedRadioButton, "totalDissolvedRadioButton");
            this.totalDissolvedRadioButton.Name = "totalDissolvedRadioButton";
            this.totalDissolvedRadioButton.UseVisualStyleBackColor = true;
            this.totalDissolvedRadioButton.CheckedChanged += new System.EventHandler(this.radioButton3_CheckedChanged);
            // 
            // orLabel
            // 
            resources.ApplyResources(this.orLabel, "orLabel");
            this.orLabel.Name = "orLabel";
            // 
            // orLabel2
            // 
            resources.ApplyResources(this.orLabel2, "orLabel2");
            this.orLabel2.Name = "orLabel2";
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            this.textBox1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textControl_KeyPress);
            this.textBox1.Validating += new System.ComponentModel.CancelEventHandler(this.textControl_Validating);
            // 
            // textBox2
            // 
            resources.ApplyResources(this.textBox2, "textBox2");
            this.textBox2.Name = "textBox2";
            this.textBox2.TextChanged += new System.EventHandler(this.textBox2_TextChanged);
            this.textBox2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textControl_KeyPress);
            this.textBox2.Validating += new System.ComponentModel.CancelEventHandler(this.textControl_Validating);
            // 
            // ButtonApply1
            // 
            resources.ApplyResources(this.ButtonApply1, "ButtonApply1");
            this.ButtonApply1.Name = "ButtonApply1";
            this.ButtonApply1.UseVisualStyleBackColor = true;
            this.ButtonApply1.Click += new System.EventHandler(this.button2_Click);
            // 
            // textBox3
            // 
            resources.ApplyResources(this.textBox3, "textBox3");
            this.textBox3.Name = "textBox3";
            this.textBox3.TextChanged += new System.EventHandler(this.textBox3_TextChanged);
            this.textBox3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textControl_KeyPress);
            this.textBox3.Validating += new System.ComponentModel.CancelEventHandler(this.textControl_Validating);
            // 
            // textBox4
            // 
            resources.ApplyResources(this.textBox4, "textBox4");
            this.textBox4.Name = "textBox4";
            this.textBox4.TextChanged += new System.EventHandler(this.textBox4_TextChanged);
            this.textBox4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textControl_KeyPress);
            this.textBox4.Validating += new System.ComponentModel.CancelEventHandler(this.textControl_Validating);
            // 
            // ButtonApply2
            // 
            resources.ApplyResources(this.ButtonApply2, "ButtonApply2");
            this.ButtonApply2.Name = "ButtonApply2";
            this.ButtonApply2.UseVisualStyleBackColor = true;
            this.ButtonApply2.Click += new System.EventHandler(this.button4_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutomaticDelay = 0;
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ShowAlways = true;
            this.toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Error;
            // 
            // cellConstantLabel
            // 
            resources.ApplyResources(this.cellConstantLabel, "cellConstantLabel");
            this.cellConstantLabel.Name = "cellConstantLabel";
            // 
            // balibrationLabel
            // 
            resources.ApplyResources(this.balibrationLabel, "balibrationLabel");
            this.balibrationLabel.Name = "balibrationLabel";
            // 
            // unitsMS_label
            // 
            resources.ApplyResources(this.unitsMS_label, "unitsMS_label");
            this.unitsMS_label.Name = "unitsMS_label";
            // 
            // tbsFactorLabel
            // 
            resources.ApplyResources(this.tbsFactorLabel, "tbsFactorLabel");
            this.tbsFactorLabel.Name = "tbsFactorLabel";
            // 
            // calibrationLabel
            // 
            resources.ApplyResources(this.calibrationLabel, "calibrationLabel");
            this.calibrationLabel.Name = "calibrationLabel";
            // 
            // ppmlabel
            // 
            resources.ApplyResources(this.ppmlabel, "ppmlabel");
            this.ppmlabel.Name = "ppmlabel";
            // 
            // unitsCM_label
            // 
            resources.ApplyResources(this.unitsCM_label, "unitsCM_label");
            this.unitsCM_label.Name = "unitsCM_label";
            // 
            // CondCalibration
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ContextMenuStrip = this.contextMenuStrip1;
            this.Controls.Add(this.unitsCM_label);
            this.Controls.Add(this.ppmlabel);
            this.Controls.Add(this.calibrationLabel);
            this.Controls.Add(this.tbsFactorLabel);
            this.Controls.Add(this.unitsMS_label);
            this.Controls.Add(this.balibrationLabel);
            this.Controls.Add(this.ButtonApply2);
            this.Controls.Add(this.cellConstantLabel);
            this.Controls.Add(this.textBox4);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.orLabel2);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.ButtonApply1);
            this.Controls.Add(this.totalDissolvedRadioButton);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.specificConductivityRadioButton);
            this.Controls.Add(this.rawConductivityRadioButton);
            this.Controls.Add(this.orLabel);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "CondCalibration";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CondCalibration_FormClosing);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem propertiesToolStripMenuItem;
        private System.Windows.Forms.RadioButton rawConductivityRadioButton;
        private System.Windows.Forms.RadioButton specificConductivityRadioButton;
        private System.Windows.Forms.RadioButton totalDissolvedRadioButton;
        private System.Windows.Forms.Label orLabel;
        private System.Windows.Forms.Label orLabel2;
        private System.Windows.Forms.Label cellConstantLabel;
        private System.Windows.Forms.Label balibrationLabel;
        private System.Windows.Forms.Label unitsMS_label;
        private System.Windows.Forms.Label tbsFactorLabel;
        private System.Windows.Forms.Label calibrationLabel;
        private System.Windows.Forms.Label ppmlabel;
        private System.Windows.Forms.Label unitsCM_label;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Button ButtonApply1;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.TextBox textBox4;
        private System.Windows.Forms.Button ButtonApply2;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
