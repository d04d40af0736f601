namespace BeldaRia.ControlPanel.Win.UI
{
    partial class RoleMetricView
    {
        private void InitializeComponent()
        {
            this.layout = new System.Windows.Forms.TableLayoutPanel();
            this.textName = new System.Windows.Forms.TextBox();
            this.comboMetric = new System.Windows.Forms.ComboBox();
            this.comboCalculation = new System.Windows.Forms.ComboBox();
            this.numericPeriod = new System.Windows.Forms.NumericUpDown();
            this.checkPerfmon = new System.Windows.Forms.CheckBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericPeriod)).BeginInit();
            this.layout.SuspendLayout();
            this.SuspendLayout();
            // 
            // layout
            // 
            this.layout.ColumnCount = 2;
            this.layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.layout.Controls.Add(new System.Windows.Forms.Label { Text = "Name", AutoSize = true }, 0, 0);
            this.layout.Controls.Add(this.textName, 1, 0);
            this.layout.Controls.Add(new System.Windows.Forms.Label { Text = "Raw metric", AutoSize = true }, 0, 1);
            this.layout.Controls.Add(this.comboMetric, 1, 1);
            this.layout.Controls.Add(new System.Windows.Forms.Label { Text = "Calculation", AutoSize = true }, 0, 2);
            this.layout.Controls.Add(this.comboCalculation, 1, 2);
            this.layout.Controls.Add(new System.Windows.Forms.Label { Text = "Time period (minutes)", AutoSize = true }, 0, 3);
            this.layout.Controls.Add(this.numericPeriod, 1, 3);
            this.layout.Controls.Add(this.checkPerfmon, 1, 4);
            this.layout.Controls.Add(this.buttonOK, 0, 5);
            this.layout.Controls.Add(this.buttonCancel, 1, 5);
            this.layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layout.Name = "layout";
            this.layout.Padding = new System.Windows.Forms.Padding(8);
            this.layout.RowCount = 6;
            // 
            // inputs
            // 
            this.textName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textName.Name = "textName";
            this.comboMetric.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboMetric.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboMetric.Name = "comboMetric";
            this.comboCalculation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboCalculation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboCalculation.Name = "comboCalculation";
            this.numericPeriod.Maximum = new decimal(new int[] { 1440, 0, 0, 0 });
            this.numericPeriod.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericPeriod.Name = "numericPeriod";
            this.numericPeriod.Value = new decimal(new int[] { 60, 0, 0, 0 });
            this.checkPerfmon.AutoSize = true;
            this.checkPerfmon.Name = "checkPerfmon";
            this.checkPerfmon.Text = "Publish as a local performance counter";
            // 
            // buttonOK, buttonCancel
            // 
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Text = "Cancel";
            // 
            // RoleMetricView
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(520, 230);
            this.Controls.Add(this.layout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "RoleMetricView";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Aggregated Metric";
            ((System.ComponentModel.ISupportInitialize)(this.numericPeriod)).EndInit();
            this.layout.ResumeLayout(false);
            this.layout.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel layout;
        private System.Windows.Forms.TextBox textName;
        private System.Windows.Forms.ComboBox comboMetric;
        private System.Windows.Forms.ComboBox comboCalculation;
        private System.Windows.Forms.NumericUpDown numericPeriod;
        private System.Windows.Forms.CheckBox checkPerfmon;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
    }
}
