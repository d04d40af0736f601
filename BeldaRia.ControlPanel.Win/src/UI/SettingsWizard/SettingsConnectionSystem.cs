/*
 * Provides one settings wizard page with a fixed title, description and instructions; the setters
 * pass values on to the base class. Populate hands the wizard context to the base first, then
 * makes it the binding source's data, so the bound scaling lag, email and checkbox controls read
 * and write that model.
 */
using System.ComponentModel;
using BeldaRia.ControlPanel.Win.UI.WizardCore;


namespace BeldaRia.ControlPanel.Win.UI.SettingsWizard
{
    public partial class SettingsConnectionSystem : SettingsWizardBase
    {

        public SettingsConnectionSystem()
        {
            InitializeComponent();
        }

        #region "   Properties   "

        public override string Title
        {
            get { return "System settings"; }
            set { base.Title = value; }
        }

        public override string Description
        {
            get { return "Scaling threshholds and settings"; }
            set { base.Description = value; }
        }

        public override string Instructions
        {
            get { return "Fine-tune the scaling engine by changing threshholds.\nSpecify a valid email to receive notifications of scaling events"; }
            set { base.Instructions = value; }
        }
        #endregion

        #region "   Public   "
        public override void Populate(IWizardModel context)
        {
            base.Populate(context);
            // The designer binds the controls to the SettingsWizardModel type; assigning the
            // context instance here gives them live values to edit.
            settingsWizardModelBindingSource.DataSource = context;
        }
        #endregion

    }
}
