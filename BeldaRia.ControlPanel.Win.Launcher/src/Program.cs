using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using BeldaRia.LiveUpdate;
using System.IO;

namespace BeldaRia.ControlPanel.Win.Launcher
{
    static class Program
    {
        private static MainView view = null;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            bool updating = false;

            BackgroundWorker bgWorker = new BackgroundWorker();
            bgWorker.WorkerReportsProgress = true;
            bgWorker.WorkerSupportsCancellation = true;
            bgWorker.DoWork += new DoWorkEventHandler(BackgroundWorker_DoWork);
            bgWorker.ProgressChanged += new ProgressChangedEventHandler(BackgroundWorker_ProgressChanged);

            try
            {

                string folder = UpdateService.FindUpdates("BeldaRia.ControlPanel.Win.Exe");
                if (!string.IsNullOrEmpty(folder))
                {
                    updating = true;
                    // The window is made first: it installs the UI thread's synchronization
                    // context, which the worker takes for its progress.
                    view = new MainView();
                    // Must start before Application.Run blocks; the folder is passed on as
                    // e.Argument.
                    bgWorker.RunWorkerAsync(folder);

                    Application.Run(view);
                }

            }
            catch { }
            finally
            {
                // Runs only when no update window was shown: no update folder was found, or the
                // lookup threw before the worker was started. After an update, the worker's
                // progress handler starts the programs instead.
                if (!updating)
                    StartPrograms();
            }
        }

        private static void BackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ReportProgress from DoWork is raised on the UI thread, inside its message loop, so
            // StartPrograms and Application.Exit run there and end the message loop started for
            // the update window.
            if (e.ProgressPercentage == 100)
            {
                StartPrograms();

                Application.Exit();
            }
        }

        private static void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                UpdateService.DownloadUpdates(e.Argument.ToString(), "BeldaRia.ControlPanel.Win", false);
            }
            finally
            {
                // Reported after a failed download as well, so the window closes and the
                // programs start as they are installed.
                BackgroundWorker worker = sender as BackgroundWorker;
                worker.ReportProgress(100);
            }
        }

        private static void StartPrograms()
        {
            string path = Path.GetDirectoryName(Application.ExecutablePath);
            try
            {
                Process[] agents = Process.GetProcessesByName("BeldaRia.ControlPanel.Agent");
                // Starts the agent only when no process by that name is running, so it is never
                // started twice.
                if (agents.Count() == 0)
                    Process.Start(Path.Combine(path, "BeldaRia.ControlPanel.Agent.Exe"));
            }
            catch { }
            // Outside the try, so a failure to start the console is not swallowed here.
            Process.Start(Path.Combine(path, "BeldaRia.ControlPanel.Win.Exe"));
        }
    }
}
