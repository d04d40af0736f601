/*
 * A wizard page that lists the rules of a ServiceWizardModel as checkable rows showing name and
 * description. Each row's check box is kept in step with that rule's Selected flag. Populate must
 * run with a ServiceWizardModel before the rows exist.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BeldaRia.ControlPanel.Win.UI.WizardCore;

namespace BeldaRia.ControlPanel.Win.UI.ServiceWizard
{
    public partial class ServiceDefineRulesWizard : WizardControlBase
    {
        public ServiceDefineRulesWizard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The getter always returns fixed text; the value a setter passes to the base is never
        /// read back here.
        /// </summary>
        public override string Title
        {
            get
            {
                return "Register new Hosted Service";
            }
            set
            {
                base.Title = value;
            }
        }

        public override string Description
        {
            get
            {
                return "Select sample rules to execute";
            }
            set
            {
                base.Description = value;
            }
        }

        public override string Instructions
        {
            get
            {
                return "Rules can be customized/added/removed after wizard completes";
            }
            set
            {
                base.Instructions = value;
            }
        }

        internal ServiceWizardModel Model
        {
            get
            {
                // Null when Context is some other IWizardModel type, so Populate would then fail
                // at Model.Rules.
                return Context as ServiceWizardModel;
            }
        }


        public override void Populate(IWizardModel context)
        {
            base.Populate(context);
            serviceWizardModelBindingSource.DataSource = context;

            ListViewItem item;
            // Rows are added without clearing the list first, so each call appends a full set.
            foreach (var r in Model.Rules)
            {
                item = listViewRules.Items.Add(r.Rule.Name);
                item.SubItems.Add(r.Rule.Description);
                // The tag keeps the rule model so the ItemChecked handler can write the check
                // state back to it.
                item.Tag = r;
                // Setting Checked raises ItemChecked, which writes the same value back to
                // Selected.
                item.Checked = r.Selected;
            }
        }

        private void listViewRules_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            (e.Item.Tag as ServiceWizardModel.ServiceWizardRuleModel).Selected = e.Item.Checked;
        }
    }
}
