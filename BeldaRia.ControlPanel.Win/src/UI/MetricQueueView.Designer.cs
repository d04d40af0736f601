namespace BeldaRia.ControlPanel.Win.UI
{
    partial class MetricQueueView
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
            this.comboStorage = new System.Windows.Forms.ComboBox();
            this.comboQueue = new System.Windows.Forms.ComboBox();
            this.numericFrequency = new System.Windows.Forms.NumericUpDown();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelStorageAccount = new System.Windows.Forms.Label();
            this.labelQueue = new System.Windows.Forms.Label();
            this.labelSamplingFrequency = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericFrequency)).BeginInit();
            this.layout.SuspendLayout();
            this.SuspendLayout();
            // 
            // layout
            // 
            this.layout.ColumnCount = 2;
            this.layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 170F));
            this.layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.layout.Controls.Add(this.labelStorageAccount, 0, 0);
            this.layout.Controls.Add(this.comboStorage, 1, 0);
            this.layout.Controls.Add(this.labelQueue, 0, 1);
            this.layout.Controls.Add(this.comboQueue, 1, 1);
            this.layout.Controls.Add(this.labelSamplingFrequency, 0, 2);
            this.layout.Controls.Add(this.numericFrequency, 1, 2);
            this.layout.Controls.Add(this.buttonOK, 0, 3);
            this.layout.Controls.Add(this.buttonCancel, 1, 3);
            this.layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layout.Name = "layout";
            this.layout.Padding = new System.Windows.Forms.Padding(8);
            this.layout.RowCount = 4;
            // 
            // comboStorage
            // 
            this.comboStorage.Name = "comboStorage";
            this.comboStorage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboStorage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboStorage.SelectedIndexChanged += new System.EventHandler(this.comboStorage_SelectedIndexChanged);
            // 
            // comboQueue
            // 
            this.comboQueue.Name = "comboQueue";
            this.comboQueue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboQueue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            // 
            // numericFrequency
            // 
            this.numericFrequency.Name = "numericFrequency";
            this.numericFrequency.Maximum = new decimal(new int[] { 3600, 0, 0, 0 });
            this.numericFrequency.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // buttonOK
            // 
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Text = "Cancel";
            // 
            // labelStorageAccount
            // 
            this.labelStorageAccount.AutoSize = true;
            this.labelStorageAccount.Name = "labelStorageAccount";
            this.labelStorageAccount.Text = "Storage account";
            // 
            // labelQueue
            // 
            this.labelQueue.AutoSize = true;
            this.labelQueue.Name = "labelQueue";
            this.labelQueue.Text = "Queue";
            // 
            // labelSamplingFrequency
            // 
            this.labelSamplingFrequency.AutoSize = true;
            this.labelSamplingFrequency.Name = "labelSamplingFrequency";
            this.labelSamplingFrequency.Text = "Sampling frequency (s)";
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
        private System.Windows.Forms.Label labelStorageAccount;
        private System.Windows.Forms.Label labelQueue;
        private System.Windows.Forms.Label labelSamplingFrequency;
    }
}
