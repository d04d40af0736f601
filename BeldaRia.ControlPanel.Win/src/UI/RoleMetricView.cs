/*
 * Edits one aggregated metric in a modal dialog: the caller sets Context and Role, calls Populate
 * to fill the controls, then shows the dialog. OK validates every field first and writes into
 * Context only when all checks pass, so Cancel leaves the metric untouched.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BeldaRia.Model;

namespace BeldaRia.ControlPanel.Win.UI
{
    /// <summary>
    /// Dialog on one aggregated metric of the role; OK writes the edits into it.
    /// </summary>
    public partial class RoleMetricView : BaseView
    {
        public RoleMetricView()
        {
            InitializeComponent();
        }

        public RoleMetric Context { get; set; }

        public Role Role { get; set; }

        public override void Populate()
        {
            base.Populate();
            textName.Text = Context.Name;
            comboMetric.DataSource = Role.ManagedMetrics.ToList();
            comboMetric.DisplayMember = "Name";
            comboMetric.SelectedItem = Context.ManagedMetric;
            comboCalculation.DataSource = CalculationType.List;
            comboCalculation.DisplayMember = "Description";
            // If the stored calculation has no list entry, the combo is left empty and OK refuses
            // until one is picked.
            comboCalculation.SelectedItem = CalculationType.List.FirstOrDefault(c => c.Calculation == Context.CalculationType);
            // Clamped because a Value outside Minimum..Maximum throws; a stored period above
            // Maximum shows, and is saved, as Maximum.
            numericPeriod.Value = Math.Max(numericPeriod.Minimum, Math.Min(numericPeriod.Maximum, Context.TimePeriod));
            checkPerfmon.Checked = Context.PerfmonOutput;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            string name = textName.Text.Trim();
            // Context is skipped by reference, so an edited metric may keep its own name, but a
            // new one, not yet in RoleMetrics, clashes with any existing name.
            errorProvider.SetError(textName, string.IsNullOrEmpty(name) ? "Enter a name" :
                Role.RoleMetrics.Any(m => m != Context && m.Name == name) ? "The role already has an aggregated metric with this name" : "");
            errorProvider.SetError(comboMetric, comboMetric.SelectedItem == null ? "Pick a raw metric" : "");
            errorProvider.SetError(comboCalculation, comboCalculation.SelectedItem == null ? "Pick a calculation" : "");
            if (errorProvider.HasErrors()) return;

            Context.Name = name;
            Context.ManagedMetric = (ManagedMetric)comboMetric.SelectedItem;
            Context.CalculationType = ((CalculationType)comboCalculation.SelectedItem).Calculation;
            Context.TimePeriod = (int)numericPeriod.Value;
            Context.PerfmonOutput = checkPerfmon.Checked;
            DialogResult = DialogResult.OK;
        }
    }
}
