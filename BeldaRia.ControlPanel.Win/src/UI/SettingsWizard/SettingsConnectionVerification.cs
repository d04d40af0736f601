/*
 * Checks the entered connection settings against Azure and writes one report line per check into a
 * read-only text box. Populate and the Verify again button both run Verify. Verify builds an
 * AzureContext from the model's certificate serial number and subscription id, stores its validity
 * in Model.IsValid, and checks the storage account and counters table only while the earlier
 * checks pass. CanFinish returns that stored flag, so Finish follows the latest run.
 */
using System;
using System.Linq;
using System.Text;
using BeldaRia.ControlPanel.Win.UI.WizardCore;
using BeldaRia.Model.Azure;

namespace BeldaRia.ControlPanel.Win.UI.SettingsWizard
{
    /// <summary>
    /// Last page of the connection wizard: tries the entered subscription, certificate and
    /// storage account and says what it found.
    /// </summary>
    public partial class SettingsConnectionVerification : SettingsWizardBase
    {
        public SettingsConnectionVerification()
        {
            InitializeComponent();
        }

        public override string Title
        {
            get { return "Verify the connection"; }
        }

        public override string Description
        {
            get { return "BeldaRia tries the settings you entered"; }
        }

        public override string Instructions
        {
            get { return "Press Finish to keep these settings, or go back to change them."; }
        }

        public override void Populate(IWizardModel context)
        {
            base.Populate(context);
            Verify();
        }

        private void Verify()
        {
            var report = new StringBuilder();
            // A fresh context is built on each run, so values changed on earlier pages are used.
            var azureContext = new AzureContext { CertificateSerialNumber = Model.CertificateSerialNumber, SubscriptionId = Model.SubscriptionId };
            try
            {
                report.AppendLine("Certificate: " + (string.IsNullOrEmpty(azureContext.CertificateName) ? "not found in LocalMachine\\My" : azureContext.CertificateName));
                // The flag comes from the context alone. An exception in the storage checks below
                // leaves it as set here, while one thrown before this line keeps the previous
                // run's value.
                Model.IsValid = azureContext.IsValid;
                report.AppendLine("Subscription " + Model.SubscriptionId + ": " + (Model.IsValid ? "connected" : "cannot connect"));
                if (Model.IsValid)
                {
                    // Contains uses default string equality, so the name must match exactly,
                    // including case. The counters table is looked up only in a listed account.
                    bool listed = azureContext.GetStorageAccountList().Contains(Model.StorageAccountName);
                    report.AppendLine("Storage account " + Model.StorageAccountName + ": " + (listed ? "found" : "not in this subscription"));
                    if (listed)
                    {
                        report.AppendLine("WADPerformanceCountersTable: " + (azureContext.IsCountersTableExist(Model.StorageAccountName) ? "found" : "not created yet"));
                    }
                }
            }
            catch (Exception ex)
            {
                // Lines appended before the exception stay in the report, and the message ends it.
                report.AppendLine("Error: " + ex.Message);
            }
            textResult.Text = report.ToString();
            // Raised after every run, including one that failed, with a null event argument.
            OnDataChanged(this, null);
        }

        private void buttonVerify_Click(object sender, EventArgs e)
        {
            Verify();
        }

        public override bool CanFinish()
        {
            return Model.IsValid;
        }
    }
}
