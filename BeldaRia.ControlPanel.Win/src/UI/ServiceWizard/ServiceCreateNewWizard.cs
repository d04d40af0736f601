/*
 * Shows, read-only, the name of a hosted service and the states of its Production and Staging
 * deployments. Populate copies three strings from the ServiceWizardModel held in Context into the
 * designer's text boxes, while Title, Description and Instructions return fixed texts for the
 * page.
 */
using BeldaRia.ControlPanel.Win.UI.WizardCore;

namespace BeldaRia.ControlPanel.Win.UI.ServiceWizard
{
    /// <summary>
    /// First page of the new-service wizard: the hosted service found in Azure and the state of its
    /// Production and Staging deployments.
    /// </summary>
    public partial class ServiceCreateNewWizard : WizardControlBase
    {
        public ServiceCreateNewWizard()
        {
            InitializeComponent();
        }

        public override string Title
        {
            get { return "Register new Hosted Service"; }
        }

        public override string Description
        {
            get { return "A hosted service of your subscription is not monitored by BeldaRia yet"; }
        }

        public override string Instructions
        {
            get { return "Press Next to pick sample rules, or Cancel to leave the service out for now"; }
        }

        /// <summary>
        /// The cast uses as, so this is null rather than an exception when Context holds some other
        /// model type; Populate's three reads need a ServiceWizardModel.
        /// </summary>
        internal ServiceWizardModel Model
        {
            get { return Context as ServiceWizardModel; }
        }

        public override void Populate(IWizardModel context)
        {
            base.Populate(context);
            textServiceName.Text = Model.ServiceName;
            textProduction.Text = Model.ProductionStatus;
            textStaging.Text = Model.StagingStatus;
        }
    }
}
