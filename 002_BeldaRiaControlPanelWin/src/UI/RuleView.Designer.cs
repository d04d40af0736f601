namespace BeldaRia.ControlPanel.Win.UI
{
    partial class RuleView
    {
        private void InitializeComponent()
        {
            this.layout = new System.Windows.Forms.TableLayoutPanel();
            this.textName = new System.Windows.Forms.TextBox();
            this.textDescription = new System.Windows.Forms.TextBox();
            this.textFormula = new BeldaRia.ControlPanel.Win.UI.Controls.Intellisense();
            this.checkScale = new System.Windows.Forms.CheckBox();
            this.comboScaleType = new System.Windows.Forms.ComboBox();
            this.numericScaleValue = new System.Windows.Forms.NumericUpDown();
            this.checkEmail = new System.Windows.Forms.CheckBox();
            this.checkSchedule = new System.Windows.Forms.CheckBox();
            this.timeStart = new System.Windows.Forms.DateTimePicker();
            this.timeEnd = new System.Windows.Forms.DateTimePicker();
            this.labelTimeZone = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericScaleValue)).BeginInit();
            this.layout.SuspendLayout();
            this.SuspendLayout();
            // 
            // layout
            // 
            this.layout.ColumnCount = 2;
            this.layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.layout.Controls.Add(new System.Windows.Forms.Label { Text = "Name", AutoSize = true }, 0, 0);
            this.layout.Controls.Add(this.textName, 1, 0);
            this.layout.Controls.Add(new System.Windows.Forms.Label { Text = "Description", AutoSize = true }, 0, 1);
            this.layout.Controls.Add(this.textDescription, 1, 1);
            this.layout.Controls.Add(new System.Windows.Forms.Label { Text = "Formula", AutoSize = true }, 0, 2);
            this.layout.Controls.Add(this.textFormula, 1, 2);
            this.layout.Controls.Add(this.checkScale, 1, 3);
            this.layout.Controls.Add(new System.Windows.Forms.Label { Text = "Scale action", AutoSize = true }, 0, 4);
            this.layout.Controls.Add(this.comboScaleType, 1, 4);
            this.layout.Controls.Add(new System.Windows.Forms.Label { Text = "Instances", AutoSize = true }, 0, 5);
            this.layout.Controls.Add(this.numericScaleValue, 1, 5);
            this.layout.Controls.Add(this.checkEmail, 1, 6);
            this.layout.Controls.Add(this.checkSchedule, 1, 7);
            this.layout.Controls.Add(new System.Windows.Forms.Label { Text = "From", AutoSize = true }, 0, 8);
            this.layout.Controls.Add(this.timeStart, 1, 8);
            this.layout.Controls.Add(new System.Windows.Forms.Label { Text = "To", AutoSize = true }, 0, 9);
            this.layout.Controls.Add(this.timeEnd, 1, 9);
            this.layout.Controls.Add(this.labelTimeZone, 1, 10);
            this.layout.Controls.Add(this.buttonOK, 0, 11);
            this.layout.Controls.Add(this.buttonCancel, 1, 11);
            this.layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layout.Name = "layout";
            this.layout.Padding = new System.Windows.Forms.Padding(8);
            this.layout.RowCount = 12;
            // 
            // inputs
            // 
            this.textName.Name = "textName";
            this.textDescription.Name = "textDescription";
            this.checkScale.Name = "checkScale";
            this.comboScaleType.Name = "comboScaleType";
            this.numericScaleValue.Name = "numericScaleValue";
            this.checkEmail.Name = "checkEmail";
            this.checkSchedule.Name = "checkSchedule";
            this.timeStart.Name = "timeStart";
            this.timeEnd.Name = "timeEnd";
            this.labelTimeZone.Name = "labelTimeZone";
            this.buttonOK.Name = "buttonOK";
            this.buttonCancel.Name = "buttonCancel";
            this.textFormula.Name = "textFormula";
            this.textName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textFormula.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textFormula.Multiline = false;
            this.textFormula.Size = new System.Drawing.Size(400, 24);
            this.checkScale.AutoSize = true;
            this.checkScale.Text = "Scale the role when the rule fires";
            this.comboScaleType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboScaleType.Width = 200;
            this.numericScaleValue.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            this.checkEmail.AutoSize = true;
            this.checkEmail.Text = "Send an e-mail when the rule fires";
            this.checkSchedule.AutoSize = true;
            this.checkSchedule.Text = "Only between these times of day";
            this.timeStart.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.timeStart.ShowUpDown = true;
            this.timeEnd.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.timeEnd.ShowUpDown = true;
            this.labelTimeZone.AutoSize = true;
            // 
            // buttonOK, buttonCancel
            // 
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Text = "Cancel";
            // 
            // RuleView
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(560, 400);
            this.Controls.Add(this.layout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "RuleView";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Rule";
            ((System.ComponentModel.ISupportInitialize)(this.numericScaleValue)).EndInit();
            this.layout.ResumeLayout(false);
            this.layout.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel layout;
        private System.Windows.Forms.TextBox textName;
        private System.Windows.Forms.TextBox textDescription;
        private BeldaRia.ControlPanel.Win.UI.Controls.Intellisense textFormula;
        private System.Windows.Forms.CheckBox checkScale;
        private System.Windows.Forms.ComboBox comboScaleType;
        private System.Windows.Forms.NumericUpDown numericScaleValue;
        private System.Windows.Forms.CheckBox checkEmail;
        private System.Windows.Forms.CheckBox checkSchedule;
        private System.Windows.Forms.DateTimePicker timeStart;
        private System.Windows.Forms.DateTimePicker timeEnd;
        private System.Windows.Forms.Label labelTimeZone;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
    }
}
