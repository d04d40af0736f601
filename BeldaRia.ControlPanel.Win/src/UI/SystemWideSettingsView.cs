/*
 * Edits the monitoring frequency, error reporting and remember-login flags of an AccountEx it
 * keeps a reference to, writing them back only when OK is pressed.
 */
using System;
using System.Windows.Forms;
using BeldaRia.Model.Local;

namespace BeldaRia.ControlPanel.Win.UI
{
    /// <summary>
    /// The settings of this machine that the monitor service reads; OK writes them into the copy
    /// it was given.
    /// </summary>
    public partial class SystemWideSettingsView : BaseView
    {
        private AccountEx _settings;

        public SystemWideSettingsView()
        {
            InitializeComponent();
        }

        public void Populate(AccountEx settings)
        {
            _settings = settings;
            // Setting Value outside Minimum..Maximum throws, so the stored frequency is clamped
            // first: 30 shows as 60, and 5000 as 3000.
            numericFrequency.Value = Math.Max(numericFrequency.Minimum, Math.Min(numericFrequency.Maximum, settings.MonitoringFrequency));
            checkDisableErrorReporting.Checked = settings.DisableErrorReporting;
            checkRemember.Checked = settings.RememberLogin;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // _settings is only set in Populate, so it must run first. Cancel closes through its
            // DialogResult and leaves the object unchanged.
            _settings.MonitoringFrequency = (int)numericFrequency.Value;
            _settings.DisableErrorReporting = checkDisableErrorReporting.Checked;
            _settings.RememberLogin = checkRemember.Checked;
            DialogResult = DialogResult.OK;
        }
    }
}
