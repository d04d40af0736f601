namespace BeldaRia.ControlPanel.Win.UI
{
    partial class SystemErrorsView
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
            this.listLog = new System.Windows.Forms.ListView();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listLog
            // 
            this.listLog.Columns.Add("Date", 160);
            this.listLog.Columns.Add("Level", 70);
            this.listLog.Columns.Add("Source", 260);
            this.listLog.Columns.Add("Message", 600);
            this.listLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listLog.FullRowSelect = true;
            this.listLog.Name = "listLog";
            this.listLog.View = System.Windows.Forms.View.Details;
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Text = "&Refresh";
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // SystemErrorsView
            // 
            this.Controls.Add(this.listLog);
            this.Controls.Add(this.buttonRefresh);
            this.Name = "SystemErrorsView";
            this.Text = "System Log";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ListView listLog;
        private System.Windows.Forms.Button buttonRefresh;
    }
}
