namespace BeldaRia.ControlPanel.Win.UI.WizardCore
{
    /// <summary>
    /// The data a wizard's pages edit together.
    /// </summary>
    public interface IWizardModel
    {
    }
}
