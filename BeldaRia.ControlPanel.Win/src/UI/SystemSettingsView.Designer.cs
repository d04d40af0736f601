namespace BeldaRia.ControlPanel.Win.UI
{
    partial class SystemSettingsView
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
            this.flow = new System.Windows.Forms.FlowLayoutPanel();
            this.labelStatus = new System.Windows.Forms.Label();
            this.buttonStart = new System.Windows.Forms.Button();
            this.buttonStop = new System.Windows.Forms.Button();
            this.buttonRestart = new System.Windows.Forms.Button();
            this.labelStartup = new System.Windows.Forms.Label();
            this.comboStartup = new System.Windows.Forms.ComboBox();
            this.buttonStartup = new System.Windows.Forms.Button();
            this.buttonConnection = new System.Windows.Forms.Button();
            this.buttonLocal = new System.Windows.Forms.Button();
            this.flow.SuspendLayout();
            this.SuspendLayout();
            // 
            // flow
            // 
            this.flow.Controls.AddRange(new System.Windows.Forms.Control[] { this.labelStatus, this.buttonStart, this.buttonStop, this.buttonRestart, this.labelStartup, this.comboStartup, this.buttonStartup, this.buttonConnection, this.buttonLocal });
            this.flow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flow.Name = "flow";
            this.flow.Padding = new System.Windows.Forms.Padding(8);
            this.flow.SetFlowBreak(this.labelStatus, true);
            this.flow.SetFlowBreak(this.buttonRestart, true);
            this.flow.SetFlowBreak(this.labelStartup, true);
            this.flow.SetFlowBreak(this.buttonStartup, true);
            // 
            // labelStatus
            // 
            this.labelStatus.Size = new System.Drawing.Size(600, 23);
            // 
            // buttonStart
            // 
            this.buttonStart.Text = "&Start";
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // buttonStop
            // 
            this.buttonStop.Text = "S&top";
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // buttonRestart
            // 
            this.buttonRestart.Text = "&Restart";
            this.buttonRestart.Click += new System.EventHandler(this.buttonRestart_Click);
            // 
            // labelStartup
            // 
            this.labelStartup.Size = new System.Drawing.Size(600, 23);
            // 
            // comboStartup
            // 
            this.comboStartup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboStartup.Items.AddRange(new object[] { "Automatic", "Manual", "Disabled" });
            // 
            // buttonStartup
            // 
            this.buttonStartup.AutoSize = true;
            this.buttonStartup.Text = "Set startup type";
            this.buttonStartup.Click += new System.EventHandler(this.buttonStartup_Click);
            // 
            // buttonConnection
            // 
            this.buttonConnection.AutoSize = true;
            this.buttonConnection.Text = "Azure &connection...";
            this.buttonConnection.Click += new System.EventHandler(this.buttonConnection_Click);
            // 
            // buttonLocal
            // 
            this.buttonLocal.AutoSize = true;
            this.buttonLocal.Text = "&Local monitor settings...";
            this.buttonLocal.Click += new System.EventHandler(this.buttonLocal_Click);
            // 
            // SystemSettingsView
            // 
            this.Controls.Add(this.flow);
            this.Name = "SystemSettingsView";
            this.Text = "System Settings";
            this.flow.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.FlowLayoutPanel flow;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.Button buttonStart;
        private System.Windows.Forms.Button buttonStop;
        private System.Windows.Forms.Button buttonRestart;
        private System.Windows.Forms.Label labelStartup;
        private System.Windows.Forms.ComboBox comboStartup;
        private System.Windows.Forms.Button buttonStartup;
        private System.Windows.Forms.Button buttonConnection;
        private System.Windows.Forms.Button buttonLocal;
    }
}
