namespace BeldaRia.ControlPanel.Win.UI
{
    partial class SystemWideSettingsView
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

        private void InitializeComponent()
        {
            this.layout = new System.Windows.Forms.TableLayoutPanel();
            this.numericFrequency = new System.Windows.Forms.NumericUpDown();
            this.checkDisableErrorReporting = new System.Windows.Forms.CheckBox();
            this.checkRemember = new System.Windows.Forms.CheckBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelMonitoringFrequency = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericFrequency)).BeginInit();
            this.layout.SuspendLayout();
            this.SuspendLayout();
            // 
            // layout
            // 
            this.layout.ColumnCount = 2;
            this.layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 240F));
            this.layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.layout.Controls.Add(this.labelMonitoringFrequency, 0, 0);
            this.layout.Controls.Add(this.numericFrequency, 1, 0);
            this.layout.Controls.Add(this.checkDisableErrorReporting, 0, 1);
            this.layout.Controls.Add(this.checkRemember, 0, 2);
            this.layout.Controls.Add(this.buttonOK, 0, 3);
            this.layout.Controls.Add(this.buttonCancel, 1, 3);
            this.layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layout.Name = "layout";
            this.layout.Padding = new System.Windows.Forms.Padding(8);
            this.layout.RowCount = 4;
            // 
            // numericFrequency
            // 
            this.numericFrequency.Maximum = new decimal(new int[] { 3000, 0, 0, 0 });
            this.numericFrequency.Minimum = new decimal(new int[] { 60, 0, 0, 0 });
            this.numericFrequency.Name = "numericFrequency";
            this.numericFrequency.Value = new decimal(new int[] { 60, 0, 0, 0 });
            // 
            // checkDisableErrorReporting
            // 
            this.checkDisableErrorReporting.AutoSize = true;
            this.checkDisableErrorReporting.Name = "checkDisableErrorReporting";
            this.checkDisableErrorReporting.Text = "Do not report errors to BeldaRia";
            // 
            // checkRemember
            // 
            this.checkRemember.AutoSize = true;
            this.checkRemember.Name = "checkRemember";
            this.checkRemember.Text = "Remember my login";
            // 
            // buttonOK
            // 
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Text = "Cancel";
            // 
            // labelMonitoringFrequency
            // 
            this.labelMonitoringFrequency.AutoSize = true;
            this.labelMonitoringFrequency.Name = "labelMonitoringFrequency";
            this.labelMonitoringFrequency.Text = "Monitoring frequency (seconds, 60 to 3000)";
            // 
            // SystemWideSettingsView
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(420, 150);
            this.Controls.Add(this.layout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "SystemWideSettingsView";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Local Monitor Settings";
            ((System.ComponentModel.ISupportInitialize)(this.numericFrequency)).EndInit();
            this.layout.ResumeLayout(false);
            this.layout.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel layout;
        private System.Windows.Forms.NumericUpDown numericFrequency;
        private System.Windows.Forms.CheckBox checkDisableErrorReporting;
        private System.Windows.Forms.CheckBox checkRemember;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label labelMonitoringFrequency;
    }
}
