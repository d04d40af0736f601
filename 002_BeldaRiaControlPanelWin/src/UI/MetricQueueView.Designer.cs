namespace BeldaRia.ControlPanel.Win.UI
{
    partial class MetricQueueView
    {
        private void InitializeComponent()
        {
            this.layout = new System.Windows.Forms.TableLayoutPanel();
            this.comboStorage = new System.Windows.Forms.ComboBox();
            this.comboQueue = new System.Windows.Forms.ComboBox();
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
            this.layout.Controls.Add(new System.Windows.Forms.Label { Text = "Storage account", AutoSize = true }, 0, 0);
            this.layout.Controls.Add(this.comboStorage, 1, 0);
            this.layout.Controls.Add(new System.Windows.Forms.Label { Text = "Queue", AutoSize = true }, 0, 1);
            this.layout.Controls.Add(this.comboQueue, 1, 1);
            this.layout.Controls.Add(new System.Windows.Forms.Label { Text = "Sampling frequency (s)", AutoSize = true }, 0, 2);
            this.layout.Controls.Add(this.numericFrequency, 1, 2);
            this.layout.Controls.Add(this.buttonOK, 0, 3);
            this.layout.Controls.Add(this.buttonCancel, 1, 3);
            this.layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layout.Name = "layout";
            this.layout.Padding = new System.Windows.Forms.Padding(8);
            this.layout.RowCount = 4;
            // 
            // inputs
            // 
            this.comboStorage.Name = "comboStorage";
            this.comboQueue.Name = "comboQueue";
            this.numericFrequency.Name = "numericFrequency";
            this.buttonOK.Name = "buttonOK";
            this.buttonCancel.Name = "buttonCancel";
            this.comboStorage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboStorage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboStorage.SelectedIndexChanged += new System.EventHandler(this.comboStorage_SelectedIndexChanged);
            this.comboQueue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboQueue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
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
            // MetricQueueView
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(520, 200);
            this.Controls.Add(this.layout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "MetricQueueView";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Queue Length";
            ((System.ComponentModel.ISupportInitialize)(this.numericFrequency)).EndInit();
            this.layout.ResumeLayout(false);
            this.layout.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel layout;
        private System.Windows.Forms.ComboBox comboStorage;
        private System.Windows.Forms.ComboBox comboQueue;
        private System.Windows.Forms.NumericUpDown numericFrequency;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
    }
}
