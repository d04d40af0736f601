/*
 * Lists a role's aggregated metrics and lets the user add, edit or delete them through
 * RoleMetricView. Each change goes straight into the Role held in Context, and then Populate
 * rebuilds the whole list. Each row's Tag holds its RoleMetric, which Selected reads back for the
 * edit and delete handlers.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BeldaRia.Model;

namespace BeldaRia.ControlPanel.Win.UI
{
    /// <summary>
    /// The role's aggregated metrics: each aggregates one raw metric over a time period.
    /// </summary>
    public partial class RoleMetricsView : BaseView
    {
        public RoleMetricsView()
        {
            InitializeComponent();
        }

        public Role Context { get; set; }

        public override string InstructionsFileName
        {
            get { return "Aggregated Metrics.rtf"; }
        }

        public override void Populate()
        {
            base.Populate();
            listMetrics.Items.Clear();
            // Rows are rebuilt from scratch in name order, so a change to the collection only
            // shows after another Populate.
            foreach (var metric in Context.RoleMetrics.OrderBy(m => m.Name))
            {
                var calculation = CalculationType.List.FirstOrDefault(c => c.Calculation == metric.CalculationType);
                var item = listMetrics.Items.Add(metric.Name);
                item.SubItems.Add(metric.ManagedMetric == null ? "" : metric.ManagedMetric.Name);
                // Falls back to the enum's own text when CalculationType.List has no matching
                // entry.
                item.SubItems.Add(calculation == null ? metric.CalculationType.ToString() : calculation.Description);
                item.SubItems.Add(metric.TimePeriod + " min");
                item.SubItems.Add(metric.PerfmonOutput ? "Yes" : "No");
                item.Tag = metric;
            }
        }

        private RoleMetric Selected
        {
            // Null unless exactly one row is selected, which the handlers take as nothing to act
            // on.
            get { return listMetrics.SelectedItems.Count == 1 ? listMetrics.SelectedItems[0].Tag as RoleMetric : null; }
        }

        private bool Edit(RoleMetric metric)
        {
            var dialog = new RoleMetricView { Context = metric, Role = Context };
            dialog.Populate();
            return dialog.ShowDialog() == DialogResult.OK;
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            // The new metric defaults to a 60-minute average and joins RoleMetrics only after OK,
            // so a cancelled dialog leaves nothing behind.
            var metric = new RoleMetric { RoleMetricID = Guid.NewGuid(), TimePeriod = 60, CalculationType = CalculationType.EnumCalculationType.Average };
            if (Edit(metric))
            {
                Context.RoleMetrics.Add(metric);
                Populate();
            }
        }

        /// <summary>
        /// Also runs on a double-click in the list; the dialog edits the selected metric in place.
        /// </summary>
        private void buttonEdit_Click(object sender, EventArgs e)
        {
            if (Selected != null && Edit(Selected))
            {
                Populate();
            }
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            if (Selected != null && MessageBox.Show("Are you sure?", "Deletion Prompt", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                Selected.Delete();
                Populate();
            }
        }
    }
}
