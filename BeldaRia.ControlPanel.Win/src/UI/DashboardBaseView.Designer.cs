namespace BeldaRia.ControlPanel.Win.UI
{
    partial class DashboardBaseView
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
            this.components = new System.ComponentModel.Container();
            this.refreshTimer = new System.Timers.Timer();
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.components.Add(this.refreshTimer);
            this.components.Add(this.backgroundWorker);
            ((System.ComponentModel.ISupportInitialize)(this.refreshTimer)).BeginInit();
            this.SuspendLayout();
            // 
            // backgroundWorker
            // 
            this.backgroundWorker.WorkerReportsProgress = true;
            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BackgroundWorker_DoWork);
            this.backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.BackgroundWorker_ProgressChanged);
            this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BackgroundWorker_RunWorkerCompleted);
            // 
            // DashboardBaseView
            // 
            this.Name = "DashboardBaseView";
            ((System.ComponentModel.ISupportInitialize)(this.refreshTimer)).EndInit();
            this.ResumeLayout(false);
        }

        protected System.Timers.Timer refreshTimer;
        protected System.ComponentModel.BackgroundWorker backgroundWorker;
    }
}
