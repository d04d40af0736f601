namespace BeldaRia.ControlPanel.Win.UI
{
    partial class ManagedMetricView
    {
        private void InitializeComponent()
        {
            this.layout = new System.Windows.Forms.TableLayoutPanel();
            this.comboCategory = new System.Windows.Forms.ComboBox();
            this.comboCounter = new System.Windows.Forms.ComboBox();
            this.comboInstance = new System.Windows.Forms.ComboBox();
            this.numericFrequency = new System.Windows.Forms.NumericUpDown();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericFrequency)).BeginInit();
            this.layout.SuspendLayout();
            this.SuspendLayout();
            // 
            // layout
            // 
            this.layout.ColumnCount = 2;
            this.layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 170F));
            this.layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.layout.Controls.Add(new System.Windows.Forms.Label { Text = "Category", AutoSize = true }, 0, 0);
            this.layout.Controls.Add(this.comboCategory, 1, 0);
            this.layout.Controls.Add(new System.Windows.Forms.Label { Text = "Counter", AutoSize = true }, 0, 1);
            this.layout.Controls.Add(this.comboCounter, 1, 1);
            this.layout.Controls.Add(new System.Windows.Forms.Label { Text = "Instance", AutoSize = true }, 0, 2);
            this.layout.Controls.Add(this.comboInstance, 1, 2);
            this.layout.Controls.Add(new System.Windows.Forms.Label { Text = "Sampling frequency (s)", AutoSize = true }, 0, 3);
            this.layout.Controls.Add(this.numericFrequency, 1, 3);
            this.layout.Controls.Add(this.buttonOK, 0, 4);
            this.layout.Controls.Add(this.buttonCancel, 1, 4);
            this.layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layout.Name = "layout";
            this.layout.Padding = new System.Windows.Forms.Padding(8);
            this.layout.RowCount = 5;
            // 
            // inputs
            // 
            this.comboCategory.Name = "comboCategory";
            this.comboCounter.Name = "comboCounter";
            this.comboInstance.Name = "comboInstance";
            this.numericFrequency.Name = "numericFrequency";
            this.buttonOK.Name = "buttonOK";
            this.buttonCancel.Name = "buttonCancel";
            this.comboCategory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboCategory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboCategory.SelectedIndexChanged += new System.EventHandler(this.comboCategory_SelectedIndexChanged);
            this.comboCounter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboCounter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboInstance.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboInstance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.numericFrequency.Maximum = new decimal(new int[] { 3600, 0, 0, 0 });
            this.numericFrequency.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // buttonOK, buttonCancel
            // 
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Text = "Cancel";
            // 
            // ManagedMetricView
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(520, 200);
            this.Controls.Add(this.layout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ManagedMetricView";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Performance Counter";
            ((System.ComponentModel.ISupportInitialize)(this.numericFrequency)).EndInit();
            this.layout.ResumeLayout(false);
            this.layout.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel layout;
        private System.Windows.Forms.ComboBox comboCategory;
        private System.Windows.Forms.ComboBox comboCounter;
        private System.Windows.Forms.ComboBox comboInstance;
        private System.Windows.Forms.NumericUpDown numericFrequency;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
    }
}
