namespace BeldaRia.ControlPanel.Win.UI.ServiceWizard
{
    partial class ServiceCreateNewWizard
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
            this.textServiceName = new System.Windows.Forms.TextBox();
            this.textProduction = new System.Windows.Forms.TextBox();
            this.textStaging = new System.Windows.Forms.TextBox();
            this.labelHostedService = new System.Windows.Forms.Label();
            this.labelProductionDeployment = new System.Windows.Forms.Label();
            this.labelStagingDeployment = new System.Windows.Forms.Label();
            this.layout.SuspendLayout();
            this.SuspendLayout();
            // 
            // layout
            // 
            this.layout.ColumnCount = 2;
            this.layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
            this.layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.layout.Controls.Add(this.labelHostedService, 0, 0);
            this.layout.Controls.Add(this.textServiceName, 1, 0);
            this.layout.Controls.Add(this.labelProductionDeployment, 0, 1);
            this.layout.Controls.Add(this.textProduction, 1, 1);
            this.layout.Controls.Add(this.labelStagingDeployment, 0, 2);
            this.layout.Controls.Add(this.textStaging, 1, 2);
            this.layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layout.Name = "layout";
            this.layout.RowCount = 4;
            // 
            // textServiceName
            // 
            this.textServiceName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textServiceName.ReadOnly = true;
            // 
            // textProduction
            // 
            this.textProduction.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textProduction.ReadOnly = true;
            // 
            // textStaging
            // 
            this.textStaging.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textStaging.ReadOnly = true;
            // 
            // labelHostedService
            // 
            this.labelHostedService.AutoSize = true;
            this.labelHostedService.Name = "labelHostedService";
            this.labelHostedService.Text = "Hosted Service";
            // 
            // labelProductionDeployment
            // 
            this.labelProductionDeployment.AutoSize = true;
            this.labelProductionDeployment.Name = "labelProductionDeployment";
            this.labelProductionDeployment.Text = "Production deployment";
            // 
            // labelStagingDeployment
            // 
            this.labelStagingDeployment.AutoSize = true;
            this.labelStagingDeployment.Name = "labelStagingDeployment";
            this.labelStagingDeployment.Text = "Staging deployment";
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
        private System.Windows.Forms.Label labelHostedService;
        private System.Windows.Forms.Label labelProductionDeployment;
        private System.Windows.Forms.Label labelStagingDeployment;
    }
}
