namespace BeldaRia.ControlPanel.Win.UI
{
    partial class RoleMetricView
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
            this.textName = new System.Windows.Forms.TextBox();
            this.comboMetric = new System.Windows.Forms.ComboBox();
            this.comboCalculation = new System.Windows.Forms.ComboBox();
            this.numericPeriod = new System.Windows.Forms.NumericUpDown();
            this.checkPerfmon = new System.Windows.Forms.CheckBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelName = new System.Windows.Forms.Label();
            this.labelRawMetric = new System.Windows.Forms.Label();
            this.labelCalculation = new System.Windows.Forms.Label();
            this.labelTimePeriod = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericPeriod)).BeginInit();
            this.layout.SuspendLayout();
            this.SuspendLayout();
            // 
            // layout
            // 
            this.layout.ColumnCount = 2;
            this.layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.layout.Controls.Add(this.labelName, 0, 0);
            this.layout.Controls.Add(this.textName, 1, 0);
            this.layout.Controls.Add(this.labelRawMetric, 0, 1);
            this.layout.Controls.Add(this.comboMetric, 1, 1);
            this.layout.Controls.Add(this.labelCalculation, 0, 2);
            this.layout.Controls.Add(this.comboCalculation, 1, 2);
            this.layout.Controls.Add(this.labelTimePeriod, 0, 3);
            this.layout.Controls.Add(this.numericPeriod, 1, 3);
            this.layout.Controls.Add(this.checkPerfmon, 1, 4);
            this.layout.Controls.Add(this.buttonOK, 0, 5);
            this.layout.Controls.Add(this.buttonCancel, 1, 5);
            this.layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layout.Name = "layout";
            this.layout.Padding = new System.Windows.Forms.Padding(8);
            this.layout.RowCount = 6;
            // 
            // textName
            // 
            this.textName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textName.Name = "textName";
            // 
            // comboMetric
            // 
            this.comboMetric.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboMetric.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboMetric.Name = "comboMetric";
            // 
            // comboCalculation
            // 
            this.comboCalculation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboCalculation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboCalculation.Name = "comboCalculation";
            // 
            // numericPeriod
            // 
            this.numericPeriod.Maximum = new decimal(new int[] { 1440, 0, 0, 0 });
            this.numericPeriod.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericPeriod.Name = "numericPeriod";
            this.numericPeriod.Value = new decimal(new int[] { 60, 0, 0, 0 });
            // 
            // checkPerfmon
            // 
            this.checkPerfmon.AutoSize = true;
            this.checkPerfmon.Name = "checkPerfmon";
            this.checkPerfmon.Text = "Publish as a local performance counter";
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
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Name = "labelName";
            this.labelName.Text = "Name";
            // 
            // labelRawMetric
            // 
            this.labelRawMetric.AutoSize = true;
            this.labelRawMetric.Name = "labelRawMetric";
            this.labelRawMetric.Text = "Raw metric";
            // 
            // labelCalculation
            // 
            this.labelCalculation.AutoSize = true;
            this.labelCalculation.Name = "labelCalculation";
            this.labelCalculation.Text = "Calculation";
            // 
            // labelTimePeriod
            // 
            this.labelTimePeriod.AutoSize = true;
            this.labelTimePeriod.Name = "labelTimePeriod";
            this.labelTimePeriod.Text = "Time period (minutes)";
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
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.Label labelRawMetric;
        private System.Windows.Forms.Label labelCalculation;
        private System.Windows.Forms.Label labelTimePeriod;
    }
}
