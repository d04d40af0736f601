using BeldaRia.ControlPanel.Win.UI.WizardCore;

namespace BeldaRia.ControlPanel.Win.UI.SettingsWizard
{
    /// <summary>
    /// A page of the connection wizard; its model is a SettingsWizardModel.
    /// </summary>
    public class SettingsWizardBase : WizardControlBase
    {
        internal SettingsWizardModel Model
        {
            get { return Context as SettingsWizardModel; }
        }
    }
}
