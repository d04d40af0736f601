namespace BeldaRia.ControlPanel.Win.UI
{
    partial class DashboardBaseView
    {
        private void InitializeComponent()
        {
            this.refreshTimer = new System.Timers.Timer();
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.refreshTimer)).BeginInit();
            this.SuspendLayout();
            // 
            // refreshTimer
            // 
            this.refreshTimer.Interval = 60000D;
            this.refreshTimer.SynchronizingObject = this;
            this.refreshTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.RefreshTimer_Elapsed);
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
