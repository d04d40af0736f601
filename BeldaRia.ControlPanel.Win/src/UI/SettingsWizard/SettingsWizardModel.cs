/*
 * Holds the settings wizard's values and copies eight of them between itself and an Account, with
 * Import filling the model and Export writing it back.
 */
using BeldaRia.ControlPanel.Win.UI.WizardCore;
using BeldaRia.Model;

namespace BeldaRia.ControlPanel.Win.UI.SettingsWizard
{
  internal class SettingsWizardModel : IWizardModel
  {
    public string CertificateSerialNumber { get; set; }
    public string SubscriptionId { get; set; }
    public string StorageAccountName { get; set; }
    public bool UseSSL { get; set; }
    /// <summary>
    /// Neither Import nor Export touches this or SendTestEmail, so both keep whatever the wizard
    /// sets.
    /// </summary>
    public bool IsValid { get; set; }
    public int ScalingLag { get; set; }
    public string NotificationEmail { get; set; }
    public bool SendTestEmail { get; set; }
    public bool EnforceManagedMetrics { get; set; }
    public bool PurgeTransferredMetrics { get; set; }

    /// <summary>
    /// Overwrites every mapped property, so values set on the model before importing are lost.
    /// </summary>
    public void Import(Account account)
    {
      this.CertificateSerialNumber = account.CertificateSerialNumber;
      this.SubscriptionId = account.SubscriptionId;
      this.StorageAccountName = account.StorageName;
      this.UseSSL = account.UseSSL;
      // The model's names differ from the Account's, for example ScalingLag pairs with
      // ScaleToScaleLag.
      this.ScalingLag = account.ScaleToScaleLag;
      this.NotificationEmail = account.NotificationEmail;
      this.EnforceManagedMetrics = account.KeepCountersInSync;
      this.PurgeTransferredMetrics = account.DeleteCounterDataAfterTransfer;
    }

    /// <summary>
    /// Writes onto the given account in place, so the caller sees changes on that same object.
    /// </summary>
    public void Export(Account account)
    {
      account.CertificateSerialNumber = this.CertificateSerialNumber;
      account.SubscriptionId = this.SubscriptionId;
      account.StorageName = this.StorageAccountName;
      account.UseSSL = this.UseSSL;
      account.ScaleToScaleLag = this.ScalingLag;
      account.NotificationEmail = this.NotificationEmail;
      // Export mirrors the mapping in Import, so editing one pairing means editing both.
      account.KeepCountersInSync = this.EnforceManagedMetrics;
      account.DeleteCounterDataAfterTransfer = this.PurgeTransferredMetrics;
    }
  }
}
