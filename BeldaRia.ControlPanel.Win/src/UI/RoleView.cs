/*
 * Shows a role's monitoring flag and instance limits and writes each control change straight into
 * the Role, with no OK step.
 */
using System;
using BeldaRia.Model;

namespace BeldaRia.ControlPanel.Win.UI
{
    /// <summary>
    /// The role's monitoring state and the instance counts its scale actions keep within
    /// (0 means no limit).
    /// </summary>
    public partial class RoleView : BaseView
    {
        /// <summary>
        /// Set during Populate so that Value_Changed, which each assignment there raises, does not
        /// write back half-loaded controls, such as an old upper limit that has not been reloaded
        /// yet.
        /// </summary>
        private bool _populating;

        public RoleView()
        {
            InitializeComponent();
        }

        public Role Context { get; set; }

        public override string InstructionsFileName
        {
            get { return "Role.rtf"; }
        }

        public override void Populate()
        {
            base.Populate();
            _populating = true;
            labelRole.Text = Context.Name + (Context.IsAzureConnected ? "" : " (not found in Azure)");
            checkEnabled.Checked = Context.Enabled;
            numericLower.Value = Context.LowerInstanceLimit;
            numericUpper.Value = Context.UpperInstanceLimit;
            _populating = false;
        }

        private void Value_Changed(object sender, EventArgs e)
        {
            if (_populating) return;
            Context.Enabled = checkEnabled.Checked;
            Context.LowerInstanceLimit = (int)numericLower.Value;
            Context.UpperInstanceLimit = (int)numericUpper.Value;
            // A zero upper limit means no limit, so it is never flagged; e.g. lower 5 with upper 3
            // is flagged, and upper 0 is not.
            errorProvider.SetError(numericUpper, Context.UpperInstanceLimit != 0 && Context.UpperInstanceLimit < Context.LowerInstanceLimit ? "The upper limit is below the lower limit" : "");
        }
    }
}
