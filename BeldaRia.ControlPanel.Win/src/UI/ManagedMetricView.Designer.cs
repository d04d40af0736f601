namespace BeldaRia.ControlPanel.Win.UI
{
    partial class ManagedMetricView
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
            this.comboCategory = new System.Windows.Forms.ComboBox();
            this.comboCounter = new System.Windows.Forms.ComboBox();
            this.comboInstance = new System.Windows.Forms.ComboBox();
            this.numericFrequency = new System.Windows.Forms.NumericUpDown();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelCategory = new System.Windows.Forms.Label();
            this.labelCounter = new System.Windows.Forms.Label();
            this.labelInstance = new System.Windows.Forms.Label();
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
            this.layout.Controls.Add(this.labelCategory, 0, 0);
            this.layout.Controls.Add(this.comboCategory, 1, 0);
            this.layout.Controls.Add(this.labelCounter, 0, 1);
            this.layout.Controls.Add(this.comboCounter, 1, 1);
            this.layout.Controls.Add(this.labelInstance, 0, 2);
            this.layout.Controls.Add(this.comboInstance, 1, 2);
            this.layout.Controls.Add(this.labelSamplingFrequency, 0, 3);
            this.layout.Controls.Add(this.numericFrequency, 1, 3);
            this.layout.Controls.Add(this.buttonOK, 0, 4);
            this.layout.Controls.Add(this.buttonCancel, 1, 4);
            this.layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layout.Name = "layout";
            this.layout.Padding = new System.Windows.Forms.Padding(8);
            this.layout.RowCount = 5;
            // 
            // comboCategory
            // 
            this.comboCategory.Name = "comboCategory";
            this.comboCategory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboCategory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboCategory.SelectedIndexChanged += new System.EventHandler(this.comboCategory_SelectedIndexChanged);
            // 
            // comboCounter
            // 
            this.comboCounter.Name = "comboCounter";
            this.comboCounter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboCounter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // comboInstance
            // 
            this.comboInstance.Name = "comboInstance";
            this.comboInstance.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboInstance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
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
            // labelCategory
            // 
            this.labelCategory.AutoSize = true;
            this.labelCategory.Name = "labelCategory";
            this.labelCategory.Text = "Category";
            // 
            // labelCounter
            // 
            this.labelCounter.AutoSize = true;
            this.labelCounter.Name = "labelCounter";
            this.labelCounter.Text = "Counter";
            // 
            // labelInstance
            // 
            this.labelInstance.AutoSize = true;
            this.labelInstance.Name = "labelInstance";
            this.labelInstance.Text = "Instance";
            // 
            // labelSamplingFrequency
            // 
            this.labelSamplingFrequency.AutoSize = true;
            this.labelSamplingFrequency.Name = "labelSamplingFrequency";
            this.labelSamplingFrequency.Text = "Sampling frequency (s)";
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
        private System.Windows.Forms.Label labelCategory;
        private System.Windows.Forms.Label labelCounter;
        private System.Windows.Forms.Label labelInstance;
        private System.Windows.Forms.Label labelSamplingFrequency;
    }
}
