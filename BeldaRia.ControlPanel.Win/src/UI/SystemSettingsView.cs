/*
 * Shows the monitor service's status and startup type and lets the user start, stop or restart it
 * or change its startup type, all through Controller. Each of these buttons calls its Controller
 * method and then Populate, so both labels show the state read after the action. The connection
 * and local-settings buttons only open other dialogs through Controller and do not refresh.
 */
using System;

namespace BeldaRia.ControlPanel.Win.UI
{
    /// <summary>
    /// The monitor service on this machine: its status and startup type, and the ways to the Azure
    /// connection and the local monitor settings.
    /// </summary>
    public partial class SystemSettingsView : BaseView
    {
        public SystemSettingsView()
        {
            InitializeComponent();
        }

        public override string InstructionsFileName
        {
            get { return "System Settings.rtf"; }
        }

        public override void Populate()
        {
            base.Populate();
            labelStatus.Text = "Monitor service status: " + Controller.GetBeldaRiaMonitorStatus();
            string startup = Controller.GetBeldaRiaMonitorStartupType();
            // A null or empty startup type shows as Unknown; the status line gets no such
            // substitution.
            labelStartup.Text = "Startup type: " + (string.IsNullOrEmpty(startup) ? "Unknown" : startup);
        }

        private void buttonStart_Click(object sender, EventArgs e)
        {
            Controller.StartBeldaRiaMonitor();
            Populate();
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            Controller.StopBeldaRiaMonitor();
            Populate();
        }

        private void buttonRestart_Click(object sender, EventArgs e)
        {
            Controller.RestartBeldaRiaMonitor();
            Populate();
        }

        private void buttonStartup_Click(object sender, EventArgs e)
        {
            // With nothing chosen in the drop-down list the click does nothing; otherwise the
            // item's text, Automatic, Manual or Disabled, is passed as it stands.
            if (comboStartup.SelectedItem != null)
            {
                Controller.SetStatusBeldaRiaMonitor(comboStartup.SelectedItem.ToString());
                Populate();
            }
        }

        private void buttonConnection_Click(object sender, EventArgs e)
        {
            Controller.ShowConnectionWizard();
        }

        private void buttonLocal_Click(object sender, EventArgs e)
        {
            Controller.ShowMonitorService();
        }
    }
}
