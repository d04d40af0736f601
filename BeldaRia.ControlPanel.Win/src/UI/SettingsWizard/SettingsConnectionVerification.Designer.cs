namespace BeldaRia.ControlPanel.Win.UI.SettingsWizard
{
    partial class SettingsConnectionVerification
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
            this.textResult = new System.Windows.Forms.TextBox();
            this.buttonVerify = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textResult
            // 
            this.textResult.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textResult.Multiline = true;
            this.textResult.Name = "textResult";
            this.textResult.ReadOnly = true;
            // 
            // buttonVerify
            // 
            this.buttonVerify.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonVerify.Name = "buttonVerify";
            this.buttonVerify.Text = "&Verify again";
            this.buttonVerify.Click += new System.EventHandler(this.buttonVerify_Click);
            // 
            // SettingsConnectionVerification
            // 
            this.Controls.Add(this.textResult);
            this.Controls.Add(this.buttonVerify);
            this.Name = "SettingsConnectionVerification";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox textResult;
        private System.Windows.Forms.Button buttonVerify;
    }
}
