namespace BeldaRia.ControlPanel.Win.UI.ServiceWizard
{
    partial class ServiceCreateNewWizard
    {
        private void InitializeComponent()
        {
            this.layout = new System.Windows.Forms.TableLayoutPanel();
            this.textServiceName = new System.Windows.Forms.TextBox();
            this.textProduction = new System.Windows.Forms.TextBox();
            this.textStaging = new System.Windows.Forms.TextBox();
            this.layout.SuspendLayout();
            this.SuspendLayout();
            // 
            // layout
            // 
            this.layout.ColumnCount = 2;
            this.layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
            this.layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.layout.Controls.Add(new System.Windows.Forms.Label { Text = "Hosted Service", AutoSize = true }, 0, 0);
            this.layout.Controls.Add(this.textServiceName, 1, 0);
            this.layout.Controls.Add(new System.Windows.Forms.Label { Text = "Production deployment", AutoSize = true }, 0, 1);
            this.layout.Controls.Add(this.textProduction, 1, 1);
            this.layout.Controls.Add(new System.Windows.Forms.Label { Text = "Staging deployment", AutoSize = true }, 0, 2);
            this.layout.Controls.Add(this.textStaging, 1, 2);
            this.layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layout.Name = "layout";
            this.layout.RowCount = 4;
            // 
            // textServiceName, textProduction, textStaging
            // 
            this.textServiceName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textServiceName.ReadOnly = true;
            this.textProduction.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textProduction.ReadOnly = true;
            this.textStaging.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textStaging.ReadOnly = true;
            // 
            // ServiceCreateNewWizard
            // 
            this.Controls.Add(this.layout);
            this.Name = "ServiceCreateNewWizard";
            this.layout.ResumeLayout(false);
            this.layout.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel layout;
        private System.Windows.Forms.TextBox textServiceName;
        private System.Windows.Forms.TextBox textProduction;
        private System.Windows.Forms.TextBox textStaging;
    }
}
