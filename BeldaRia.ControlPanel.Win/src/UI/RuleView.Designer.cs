namespace BeldaRia.ControlPanel.Win.UI
{
    partial class RuleView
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
            this.labelName = new System.Windows.Forms.Label();
            this.textName = new System.Windows.Forms.TextBox();
            this.labelDescription = new System.Windows.Forms.Label();
            this.textDescription = new System.Windows.Forms.TextBox();
            this.labelFormula = new System.Windows.Forms.Label();
            this.textFormula = new BeldaRia.ControlPanel.Win.UI.Controls.Intellisense();
            this.checkScale = new System.Windows.Forms.CheckBox();
            this.labelScaleType = new System.Windows.Forms.Label();
            this.comboScaleType = new System.Windows.Forms.ComboBox();
            this.labelScaleValue = new System.Windows.Forms.Label();
            this.numericScaleValue = new System.Windows.Forms.NumericUpDown();
            this.checkEmail = new System.Windows.Forms.CheckBox();
            this.checkSchedule = new System.Windows.Forms.CheckBox();
            this.labelTimeStart = new System.Windows.Forms.Label();
            this.timeStart = new System.Windows.Forms.DateTimePicker();
            this.labelTimeEnd = new System.Windows.Forms.Label();
            this.timeEnd = new System.Windows.Forms.DateTimePicker();
            this.labelTimeZone = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericScaleValue)).BeginInit();
            this.layout.SuspendLayout();
            this.SuspendLayout();
            // 
            // layout
            // 
            this.layout.ColumnCount = 2;
            this.layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.layout.Controls.Add(this.labelName, 0, 0);
            this.layout.Controls.Add(this.textName, 1, 0);
            this.layout.Controls.Add(this.labelDescription, 0, 1);
            this.layout.Controls.Add(this.textDescription, 1, 1);
            this.layout.Controls.Add(this.labelFormula, 0, 2);
            this.layout.Controls.Add(this.textFormula, 1, 2);
            this.layout.Controls.Add(this.checkScale, 1, 3);
            this.layout.Controls.Add(this.labelScaleType, 0, 4);
            this.layout.Controls.Add(this.comboScaleType, 1, 4);
            this.layout.Controls.Add(this.labelScaleValue, 0, 5);
            this.layout.Controls.Add(this.numericScaleValue, 1, 5);
            this.layout.Controls.Add(this.checkEmail, 1, 6);
            this.layout.Controls.Add(this.checkSchedule, 1, 7);
            this.layout.Controls.Add(this.labelTimeStart, 0, 8);
            this.layout.Controls.Add(this.timeStart, 1, 8);
            this.layout.Controls.Add(this.labelTimeEnd, 0, 9);
            this.layout.Controls.Add(this.timeEnd, 1, 9);
            this.layout.Controls.Add(this.labelTimeZone, 1, 10);
            this.layout.Controls.Add(this.buttonOK, 0, 11);
            this.layout.Controls.Add(this.buttonCancel, 1, 11);
            this.layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layout.Name = "layout";
            this.layout.Padding = new System.Windows.Forms.Padding(8);
            this.layout.RowCount = 12;
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Name = "labelName";
            this.labelName.Text = "Name";
            // 
            // textName
            // 
            this.textName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textName.Name = "textName";
            // 
            // labelDescription
            // 
            this.labelDescription.AutoSize = true;
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Text = "Description";
            // 
            // textDescription
            // 
            this.textDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textDescription.Name = "textDescription";
            // 
            // labelFormula
            // 
            this.labelFormula.AutoSize = true;
            this.labelFormula.Name = "labelFormula";
            this.labelFormula.Text = "Formula";
            // 
            // textFormula
            // 
            // Tall enough for the list of names that a space opens under the caret.
            this.textFormula.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textFormula.Name = "textFormula";
            this.textFormula.Size = new System.Drawing.Size(400, 125);
            // 
            // checkScale
            // 
            this.checkScale.AutoSize = true;
            this.checkScale.Name = "checkScale";
            this.checkScale.Text = "Scale the role when the rule fires";
            // 
            // labelScaleType
            // 
            this.labelScaleType.AutoSize = true;
            this.labelScaleType.Name = "labelScaleType";
            this.labelScaleType.Text = "Scale action";
            // 
            // comboScaleType
            // 
            this.comboScaleType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboScaleType.Name = "comboScaleType";
            this.comboScaleType.Width = 200;
            // 
            // labelScaleValue
            // 
            this.labelScaleValue.AutoSize = true;
            this.labelScaleValue.Name = "labelScaleValue";
            this.labelScaleValue.Text = "Instances";
            // 
            // numericScaleValue
            // 
            this.numericScaleValue.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            this.numericScaleValue.Name = "numericScaleValue";
            // 
            // checkEmail
            // 
            this.checkEmail.AutoSize = true;
            this.checkEmail.Name = "checkEmail";
            this.checkEmail.Text = "Send an e-mail when the rule fires";
            // 
            // checkSchedule
            // 
            this.checkSchedule.AutoSize = true;
            this.checkSchedule.Name = "checkSchedule";
            this.checkSchedule.Text = "Only between these times of day";
            // 
            // labelTimeStart
            // 
            this.labelTimeStart.AutoSize = true;
            this.labelTimeStart.Name = "labelTimeStart";
            this.labelTimeStart.Text = "From";
            // 
            // timeStart
            // 
            this.timeStart.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.timeStart.Name = "timeStart";
            this.timeStart.ShowUpDown = true;
            // 
            // labelTimeEnd
            // 
            this.labelTimeEnd.AutoSize = true;
            this.labelTimeEnd.Name = "labelTimeEnd";
            this.labelTimeEnd.Text = "To";
            // 
            // timeEnd
            // 
            this.timeEnd.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.timeEnd.Name = "timeEnd";
            this.timeEnd.ShowUpDown = true;
            // 
            // labelTimeZone
            // 
            this.labelTimeZone.AutoSize = true;
            this.labelTimeZone.Name = "labelTimeZone";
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
            // RuleView
            // 
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(560, 440);
            this.Controls.Add(this.layout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "RuleView";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Rule";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericScaleValue)).EndInit();
            this.layout.ResumeLayout(false);
            this.layout.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel layout;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox textName;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.TextBox textDescription;
        private System.Windows.Forms.Label labelFormula;
        private BeldaRia.ControlPanel.Win.UI.Controls.Intellisense textFormula;
        private System.Windows.Forms.CheckBox checkScale;
        private System.Windows.Forms.Label labelScaleType;
        private System.Windows.Forms.ComboBox comboScaleType;
        private System.Windows.Forms.Label labelScaleValue;
        private System.Windows.Forms.NumericUpDown numericScaleValue;
        private System.Windows.Forms.CheckBox checkEmail;
        private System.Windows.Forms.CheckBox checkSchedule;
        private System.Windows.Forms.Label labelTimeStart;
        private System.Windows.Forms.DateTimePicker timeStart;
        private System.Windows.Forms.Label labelTimeEnd;
        private System.Windows.Forms.DateTimePicker timeEnd;
        private System.Windows.Forms.Label labelTimeZone;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
    }
}
