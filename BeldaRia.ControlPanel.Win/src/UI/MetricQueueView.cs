/*
 * Edits a queue length metric in place. Populate lists the storage accounts of the Controller's
 * default Azure context, then restores the Context's account, queue name and frequency. Choosing
 * an account reloads the queue drop-down, where a name can also be typed. OK refuses an empty
 * choice, or a Name already in ManagedMetrics other than the metric's own, and only then writes to
 * Context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BeldaRia.Model;

namespace BeldaRia.ControlPanel.Win.UI
{
    /// <summary>
    /// Dialog on a queue length metric (Context): a storage account of the subscription and one
    /// of its queues. A queue the role already has is refused.
    /// </summary>
    public partial class MetricQueueView : BaseView
    {
        private string _originalName;

        public MetricQueueView()
        {
            InitializeComponent();
        }

        public ManagedMetric Context { get; set; }

        public List<ManagedMetric> ManagedMetrics { get; set; }

        public override void Populate()
        {
            base.Populate();
            _originalName = Context.Name;
            comboStorage.DataSource = Controller.DefaultAzureContext.GetStorageAccountList().ToList();
            if (Context.StorageAccount != null)
            {
                // Selecting the account raises the handler that loads that account's queues.
                comboStorage.SelectedItem = Context.StorageAccount;
            }
            // Set after the queue list is loaded, so the stored name shows even when it is not
            // among the loaded queues.
            comboQueue.Text = Context.QueueName;
            numericFrequency.Value = Math.Max(numericFrequency.Minimum, Math.Min(numericFrequency.Maximum, Context.SamplingFrequency));
        }

        private void comboStorage_SelectedIndexChanged(object sender, EventArgs e)
        {
            comboQueue.Items.Clear();
            if (comboStorage.SelectedItem != null)
            {
                comboQueue.Items.AddRange(Controller.DefaultAzureContext.GetQueueList(comboStorage.SelectedItem.ToString()).Cast<object>().ToArray());
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The storage value is null when nothing is selected or the item is not a string, and
            // the first check refuses either case.
            string storage = comboStorage.SelectedItem as string, queue = comboQueue.Text.Trim();
            var candidate = new ManagedMetric { MetricType = ManagedMetric.EnumMetricType.QueueLength, StorageAccount = storage, QueueName = queue };
            // A single message covers both checks. The empty check wins, and the duplicate check
            // runs only when both values are present.
            errorProvider.SetError(comboQueue, storage == null || queue.Length == 0 ? "Pick a storage account and a queue" :
                candidate.Name != _originalName && ManagedMetrics.Any(m => m.Name == candidate.Name) ? "The role already has this queue" : "");
            if (errorProvider.HasErrors()) return;

            Context.StorageAccount = storage;
            Context.QueueName = queue;
            Context.SamplingFrequency = (int)numericFrequency.Value;
            DialogResult = DialogResult.OK;
        }
    }
}
