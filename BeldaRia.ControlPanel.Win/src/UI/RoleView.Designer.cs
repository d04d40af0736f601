namespace BeldaRia.ControlPanel.Win.UI
{
    partial class RoleView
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
            this.labelRole = new System.Windows.Forms.Label();
            this.checkEnabled = new System.Windows.Forms.CheckBox();
            this.numericLower = new System.Windows.Forms.NumericUpDown();
            this.numericUpper = new System.Windows.Forms.NumericUpDown();
            this.labelLowerInstanceLimit = new System.Windows.Forms.Label();
            this.labelUpperInstanceLimit = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericLower)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpper)).BeginInit();
            this.layout.SuspendLayout();
            this.SuspendLayout();
            // 
            // layout
            // 
            this.layout.ColumnCount = 2;
            this.layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 220F));
            this.layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.layout.Controls.Add(this.labelRole, 0, 0);
            this.layout.Controls.Add(this.checkEnabled, 0, 1);
            this.layout.Controls.Add(this.labelLowerInstanceLimit, 0, 2);
            this.layout.Controls.Add(this.numericLower, 1, 2);
            this.layout.Controls.Add(this.labelUpperInstanceLimit, 0, 3);
            this.layout.Controls.Add(this.numericUpper, 1, 3);
            this.layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layout.Name = "layout";
            this.layout.Padding = new System.Windows.Forms.Padding(8);
            this.layout.RowCount = 5;
            // 
            // labelRole
            // 
            this.labelRole.AutoSize = true;
            this.labelRole.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont, System.Drawing.FontStyle.Bold);
            this.labelRole.Name = "labelRole";
            // 
            // checkEnabled
            // 
            this.checkEnabled.AutoSize = true;
            this.checkEnabled.Name = "checkEnabled";
            this.checkEnabled.Text = "Monitored by BeldaRia";
            this.checkEnabled.CheckedChanged += new System.EventHandler(this.Value_Changed);
            // 
            // numericLower
            // 
            this.numericLower.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.numericLower.Name = "numericLower";
            this.numericLower.ValueChanged += new System.EventHandler(this.Value_Changed);
            // 
            // numericUpper
            // 
            this.numericUpper.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.numericUpper.Name = "numericUpper";
            this.numericUpper.ValueChanged += new System.EventHandler(this.Value_Changed);
            // 
            // labelLowerInstanceLimit
            // 
            this.labelLowerInstanceLimit.AutoSize = true;
            this.labelLowerInstanceLimit.Name = "labelLowerInstanceLimit";
            this.labelLowerInstanceLimit.Text = "Lower instance limit";
            // 
            // labelUpperInstanceLimit
            // 
            this.labelUpperInstanceLimit.AutoSize = true;
            this.labelUpperInstanceLimit.Name = "labelUpperInstanceLimit";
            this.labelUpperInstanceLimit.Text = "Upper instance limit";
            // 
            // RoleView
            // 
            this.Controls.Add(this.layout);
            this.Name = "RoleView";
            this.Text = "Role";
            ((System.ComponentModel.ISupportInitialize)(this.numericLower)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpper)).EndInit();
            this.layout.ResumeLayout(false);
            this.layout.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel layout;
        private System.Windows.Forms.Label labelRole;
        private System.Windows.Forms.CheckBox checkEnabled;
        private System.Windows.Forms.NumericUpDown numericLower;
        private System.Windows.Forms.NumericUpDown numericUpper;
        private System.Windows.Forms.Label labelLowerInstanceLimit;
        private System.Windows.Forms.Label labelUpperInstanceLimit;
    }
}
