/*
 * Edits a performance counter metric in place. Populate fills the category list from the
 * Controller, then selects the Context's category, counter and instance. Selecting a category
 * rebuilds the counter and instance lists, so the category must be set before the other two. The
 * OK handler builds a candidate, refuses a missing choice or a Name already found in
 * ManagedMetrics, and only then writes to Context and closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BeldaRia.Model;

namespace BeldaRia.ControlPanel.Win.UI
{
    /// <summary>
    /// Dialog on a performance counter metric (Context): category, counter and instance from the
    /// service's catalogue, and the sampling frequency. A counter the role already has is refused.
    /// </summary>
    public partial class ManagedMetricView : BaseView
    {
        /// <summary>
        /// The Context's Name as Populate found it, so that keeping the metric's own counter is not
        /// refused as a duplicate.
        /// </summary>
        private string _originalName;

        public ManagedMetricView()
        {
            InitializeComponent();
        }

        public ManagedMetric Context { get; set; }

        public List<ManagedMetric> ManagedMetrics { get; set; }

        public override void Populate()
        {
            base.Populate();
            _originalName = Context.Name;
            comboCategory.DataSource = Controller.PerformanceCounterCategories;
            comboCategory.DisplayMember = "Name";
            var category = Controller.PerformanceCounterCategories.FirstOrDefault(c => c.Name == Context.PerformanceCounterCategoryName);
            if (category != null)
            {
                comboCategory.SelectedItem = category;
                // This must come after the category selection, because that selection rebuilds
                // comboCounter. A name that is not in the list leaves no counter selected.
                comboCounter.SelectedItem = comboCounter.Items.Cast<PerformanceCounter>().FirstOrDefault(c => c.Name == Context.PerformanceCounterName);
                // A null instance name maps to the empty entry that the category handler puts
                // first.
                comboInstance.SelectedItem = Context.PerformanceCounterInstanceName ?? "";
            }
            // Clamped into the spinner's range because an out-of-range Value throws: 0 becomes 1
            // and 7200 becomes 3600.
            numericFrequency.Value = Math.Max(numericFrequency.Minimum, Math.Min(numericFrequency.Maximum, Context.SamplingFrequency));
        }

        private void comboCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            var category = comboCategory.SelectedItem as PerformanceCounterCategory;
            // With no category selected, the counter list is empty.
            comboCounter.DataSource = category == null ? new PerformanceCounter[0] : Controller.GetPerformanceCounters(category.Name);
            comboCounter.DisplayMember = "Name";
            comboInstance.Items.Clear();
            comboInstance.Items.Add("");
            if (category != null)
            {
                comboInstance.Items.AddRange(category.PerformanceCounterInstances.Select(i => (object)i.Name).ToArray());
            }
            // Index 0 is the empty entry, so changing the category always clears the instance.
            comboInstance.SelectedIndex = 0;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            var category = comboCategory.SelectedItem as PerformanceCounterCategory;
            var counter = comboCounter.SelectedItem as PerformanceCounter;
            // Both checks put their error on comboCounter, and an empty message clears it.
            errorProvider.SetError(comboCounter, category == null || counter == null ? "Pick a category and a counter" : "");
            if (errorProvider.HasErrors()) return;

            // Built only to get the Name the edited metric would have; Context stays untouched
            // until both checks pass.
            var candidate = new ManagedMetric
            {
                MetricType = ManagedMetric.EnumMetricType.PerformanceCounter,
                PerformanceCounterCategoryName = category.Name,
                PerformanceCounterName = counter.Name,
                PerformanceCounterInstanceName = (string)comboInstance.SelectedItem
            };
            errorProvider.SetError(comboCounter, candidate.Name != _originalName && ManagedMetrics.Any(m => m.Name == candidate.Name) ? "The role already has this counter" : "");
            if (errorProvider.HasErrors()) return;

            Context.PerformanceCounterCategoryName = candidate.PerformanceCounterCategoryName;
            Context.PerformanceCounterName = candidate.PerformanceCounterName;
            Context.PerformanceCounterInstanceName = candidate.PerformanceCounterInstanceName;
            // The spinner holds values from 1 to 3600 seconds.
            Context.SamplingFrequency = (int)numericFrequency.Value;
            // Setting DialogResult closes the dialog. Cancel closes through buttonCancel's own
            // DialogResult and leaves Context unchanged.
            DialogResult = DialogResult.OK;
        }
    }
}
