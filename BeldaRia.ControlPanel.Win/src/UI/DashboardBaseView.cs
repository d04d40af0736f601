using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BeldaRia.ControlPanel.Win.UI
{
    /// <summary>
    /// A screen that loads its data in the background: RefreshData runs on the worker and hands
    /// each part to the screen through ReportProgress, which BackgroundWorker_ProgressChanged
    /// receives on the UI thread.
    /// </summary>
    public partial class DashboardBaseView : BaseView
    {
        public DashboardBaseView()
        {
            InitializeComponent();
        }

        public override void Populate()
        {
            base.Populate();
            if (!backgroundWorker.IsBusy)
            {
                backgroundWorker.RunWorkerAsync();
            }
        }

        protected virtual void RefreshData()
        {
        }

        protected virtual void BackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            RefreshData();
        }

        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Controller.DisplayError(e.Error);
            }
        }
    }
}
