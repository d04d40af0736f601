/*
 * Sets up WinForms rendering, runs Controller.Start on the STA thread, and exits the application
 * once that call returns.
 */
using System;
using System.Windows.Forms;
using BeldaRia.ControlPanel.Win.UI;

namespace BeldaRia.ControlPanel.Win
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Must run before any window is created, or WinForms throws InvalidOperationException.
            Application.SetCompatibleTextRenderingDefault(false);

            Controller.Start();

            Application.Exit();
            return;
        }
    }
}
