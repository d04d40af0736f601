/*
 * Shows one role's managed metrics as a tree and lets the user add, edit and delete them. Populate
 * builds three root groups from Context.ManagedMetrics by MetricType. Each metric node has its ID
 * string as Name and the metric object as Tag. Context menus drive the changes. The group menu
 * creates a metric through a modal dialog. The metric menu, or a double-click, edits a copy that
 * is merged back only on OK. A delete removes both the metric and its node. The view subscribes to
 * Controller.OnAzureSyncCompleted in the constructor and unsubscribes in Dispose, and on each sync
 * it relabels the nodes with the synced metrics' error text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BeldaRia.Model;
using System.ComponentModel;

namespace BeldaRia.ControlPanel.Win.UI
{
    public class ManagedMetricListView : BaseView
    {
        #region Private TreeView: treeMetrics
        private System.Windows.Forms.TreeView treeMetrics;
        #endregion

        #region Private ContextMenuStrip: contextMenuStripGroup
        private System.Windows.Forms.ContextMenuStrip contextMenuStripGroup;
        #endregion

        #region Private ToolStripMenuItem: addNewToolStripMenuItem
        private System.Windows.Forms.ToolStripMenuItem addNewToolStripMenuItem;
        #endregion

        #region Private ContextMenuStrip: contextMenuStripMetric
        private System.Windows.Forms.ContextMenuStrip contextMenuStripMetric;
        #endregion

        #region Private ToolStripMenuItem: propertiesToolStripMenuItem
        private System.Windows.Forms.ToolStripMenuItem propertiesToolStripMenuItem;
        #endregion

        #region Private ToolStripMenuItem: deleteToolStripMenuItem
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        #endregion

        #region Public Constructors
        public ManagedMetricListView()
        {
            InitializeComponent();
            Controller.OnAzureSyncCompleted += new EventHandler(Controller_OnAzureSyncCompleted);
        }
        #endregion

        #region Public Properties
        public override string InstructionsFileName
        {
            get { return "Raw Metrics.rtf"; }
        }

        /// <summary>
        /// The role whose ManagedMetrics are shown and changed. It must be set before Populate and
        /// before any sync event fires, because both dereference it.
        /// </summary>
        public Role Context { get; set; }
        #endregion

        #region Public Methods
        public override void Populate()
        {
            base.Populate();

            // The tree is cleared first, so calling Populate again does not duplicate the groups.
            treeMetrics.Nodes.Clear();

            // The key "Managed" is what CreateItem reads to create a PerformanceCounter metric.
            var managedNode = treeMetrics.Nodes.Add("Managed", "Managed Performance Counters [right click to change]                    ");
            managedNode.NodeFont = new System.Drawing.Font(treeMetrics.Font, System.Drawing.FontStyle.Bold);
            // The group menu offers Add New. CreateItem works only when the selected node is a
            // root group node.
            managedNode.ContextMenuStrip = contextMenuStripGroup;

            foreach (var item in Context.ManagedMetrics.Where(n => n.MetricType == ManagedMetric.EnumMetricType.PerformanceCounter))
            {
                // Passing true gives each metric node the Properties and Delete menu.
                AddItem(managedNode, item, true);
            }

            var queueNode = treeMetrics.Nodes.Add("Queues", "Managed Queue Counters [right click to change]                    ");
            queueNode.NodeFont = new System.Drawing.Font(treeMetrics.Font, System.Drawing.FontStyle.Bold);
            queueNode.ContextMenuStrip = contextMenuStripGroup;

            foreach (var item in Context.ManagedMetrics.Where(n => n.MetricType == ManagedMetric.EnumMetricType.QueueLength))
            {
                AddItem(queueNode, item, true);
            }

            // This group has no context menu, and its items are added with addMenu false. System
            // variables therefore get no add, edit or delete menu.
            var sysvarsNode = treeMetrics.Nodes.Add("SysVars", "System Variables          ");
            sysvarsNode.NodeFont = new System.Drawing.Font(treeMetrics.Font, System.Drawing.FontStyle.Bold);

            foreach (var item in Context.ManagedMetrics.Where(n => n.MetricType == ManagedMetric.EnumMetricType.SystemVariable))
            {
                AddItem(sysvarsNode, item, false);
            }

            treeMetrics.ExpandAll();
        }
        #endregion

        #region Private Event Handlers
        /// <summary>
        /// A right-click does not change the TreeView's selection on its own. This handler selects
        /// the node under the cursor so the menu handlers act on it. GetNodeAt returns null over
        /// empty space.
        /// </summary>
        private void treeMetrics_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                treeMetrics.SelectedNode = treeMetrics.GetNodeAt(e.X, e.Y);
            }
        }

        private void addNewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateItem(treeMetrics.SelectedNode);
        }

        private void propertiesToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            EditItem(treeMetrics.SelectedNode);
        }

        private void treeMetrics_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Only metric nodes carry a ManagedMetric Tag. Double-clicking a group header
            // therefore does nothing.
            if (treeMetrics.SelectedNode.Tag is ManagedMetric)
                EditItem(treeMetrics.SelectedNode);
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var node = treeMetrics.SelectedNode;
            if (node.Tag is ManagedMetric)
            {
                // The metric is deleted only when the user answers Yes.
                if (MessageBox.Show("Are you sure?\nAny associated Aggregated Metrics will also be deleted", "Are you sure?",
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                    RemoveManagedItem(node, false);
            }
        }

        /// <summary>
        /// Searches every hosted service and deployment for a role with Context's RoleID.
        /// SingleOrDefault throws if one deployment holds two roles with that ID. Each match calls
        /// UpdateItems, so when several deployments contain the role, the last one's labels remain.
        /// </summary>
        private void Controller_OnAzureSyncCompleted(object sender, EventArgs e)
        {
            foreach (var service in Controller.ClientData.Account.HostedServices)
            {
                foreach (var deployment in service.HostedServiceDeployments)
                {
                    Role role = deployment.Roles.Where(r => r.RoleID == this.Context.RoleID).SingleOrDefault();
                    if (role != null)
                    {
                        UpdateItems(role);
                    }
                }
            }
        }

        /// <summary>
        /// Finds nodes in every group whose Name equals a metric's ID and resets their text. For
        /// example, a metric with Name "CPU" and ErrorDisplay "timeout" becomes "CPU [timeout]".
        /// Metrics with no node are ignored, and no nodes are added or removed.
        /// </summary>
        private void UpdateItems(Role role)
        {
            foreach (var item in role.ManagedMetrics)
            {
                foreach (TreeNode parent in treeMetrics.Nodes)
                {
                    foreach (TreeNode child in parent.Nodes)
                    {
                        if (child.Name == item.ManagedMetricID.ToString())
                        {
                            if (!string.IsNullOrEmpty(item.ErrorDisplay))
                                child.Text = string.Format("{0} [{1}]", item.Name, item.ErrorDisplay);
                            else
                                child.Text = item.Name;
                        }
                    }
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The node key is the metric ID string, which UpdateItems matches on. Tag holds the metric
        /// object itself, so EditItem and RemoveManagedItem act on the same instance held in
        /// Context.ManagedMetrics.
        /// </summary>
        private void AddItem(TreeNode parent, ManagedMetric metric, bool addMenu)
        {
            string display;
            if (!string.IsNullOrEmpty(metric.ErrorDisplay))
                display = string.Format("{0} [{1}]", metric.Name, metric.ErrorDisplay);
            else
                display = metric.Name;

            var node = parent.Nodes.Add(metric.ManagedMetricID.ToString(), display);
            if (addMenu)
                node.ContextMenuStrip = contextMenuStripMetric;

            node.Tag = metric;
            parent.Expand();
        }

        /// <summary>
        /// Rebuilds the node text from its Tag after an edit. A metric with no error text gets two
        /// trailing spaces.
        /// </summary>
        private void UpdateItem(TreeNode node)
        {
            var item = node.Tag as ManagedMetric;
            if (!string.IsNullOrEmpty(item.ErrorDisplay))
                node.Text = string.Format("{0} [{1}]", item.Name, item.ErrorDisplay);
            else
                node.Text = item.Name + "  ";
        }

        /// <summary>
        /// Merges the original into a new ManagedMetric, and the dialog edits that copy, so Cancel
        /// leaves the original untouched. On OK the copy is merged back and the node is relabeled.
        /// A metric type with no case here leaves result as None, so nothing changes.
        /// </summary>
        private void EditItem(TreeNode node)
        {
            Cursor = Cursors.WaitCursor;

            var original = node.Tag as ManagedMetric;
            var working = new ManagedMetric();
            working.Merge(original);
            DialogResult result = System.Windows.Forms.DialogResult.None;

            switch (working.MetricType)
            {
                case ManagedMetric.EnumMetricType.PerformanceCounter:

                    var counterView = new ManagedMetricView();
                    counterView.Context = working;
                    // The dialog gets a snapshot list of the role's metrics, separate from the
                    // collection it belongs to.
                    counterView.ManagedMetrics = Context.ManagedMetrics.ToList();
                    counterView.Populate();
                    result = counterView.ShowDialog();
                    // A form shown with ShowDialog is hidden, not disposed, when it closes, so it
                    // is disposed here.
                    counterView.Dispose();
                    break;

                case ManagedMetric.EnumMetricType.QueueLength:

                    var queueView = new MetricQueueView();
                    queueView.Context = working;
                    queueView.ManagedMetrics = Context.ManagedMetrics.ToList();
                    queueView.Populate();
                    result = queueView.ShowDialog();
                    queueView.Dispose();
                    break;
            }

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                original.Merge(working);
                UpdateItem(node);
            }

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Creates a metric with a new Guid and Context's RoleID, and picks its type from the root
        /// node that was clicked. It adds the metric to Context and to the tree only if the dialog
        /// returns OK. Thrown exceptions propagate to the caller after the finally block restores
        /// the cursor.
        /// </summary>
        private void CreateItem(TreeNode parent)
        {
            try
            {
                Cursor = Cursors.WaitCursor;

                var metric = new ManagedMetric();
                metric.ManagedMetricID = Guid.NewGuid();
                metric.RoleID = Context.RoleID;

                // For example, Add New on the "Queues" root node reaches the QueueLength branch. A
                // node that has a parent reaches the final throw.
                if (parent.Name == "Managed" && parent.Parent == null)
                {
                    metric.MetricType = ManagedMetric.EnumMetricType.PerformanceCounter;
                }
                else if (parent.Name == "Queues" && parent.Parent == null)
                {
                    metric.MetricType = ManagedMetric.EnumMetricType.QueueLength;
                }
                else if (parent.Name == "System Variables" && parent.Parent == null)
                {
                    throw new ApplicationException("Cannot create a custom System Variable");
                }
                else
                {
                    throw new ApplicationException("Unknown type of a metric!");
                }

                Form form = null;

                if (metric.MetricType == ManagedMetric.EnumMetricType.PerformanceCounter)
                {
                    form = new ManagedMetricView();
                    (form as ManagedMetricView).Context = metric;
                    (form as ManagedMetricView).ManagedMetrics = Context.ManagedMetrics.ToList();
                    (form as ManagedMetricView).Populate();
                }
                else if (metric.MetricType == ManagedMetric.EnumMetricType.QueueLength)
                {
                    form = new MetricQueueView();
                    (form as MetricQueueView).Context = metric;
                    (form as MetricQueueView).ManagedMetrics = Context.ManagedMetrics.ToList();
                    (form as MetricQueueView).Populate();
                }

                if (form != null)
                {
                    form.ShowDialog();
                    // ShowDialog's return value is ignored here. The form's DialogResult property
                    // carries the same outcome.
                    if (form.DialogResult == System.Windows.Forms.DialogResult.OK)
                    {
                        // The metric joins the role's collection before its node is created, so
                        // the node's Tag refers to the same object.
                        Context.ManagedMetrics.Add(metric);
                        AddItem(parent, metric, true);
                    }
                    form.Dispose();
                }
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Calls Delete on the metric held in the node's Tag, then removes the node from the tree.
        /// </summary>
        private void RemoveManagedItem(TreeNode node, bool stopOnly)
        {
            var managed = node.Tag as ManagedMetric;
            managed.Delete();
            node.Remove();
        }
        #endregion

        #region Protected Methods
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // A new delegate with the same target and method compares equal, so this removes the
            // handler added in the constructor. Without it, Controller would keep a reference to
            // this view and keep calling the handler after disposal.
            Controller.OnAzureSyncCompleted -= new EventHandler(Controller_OnAzureSyncCompleted);
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.treeMetrics = new System.Windows.Forms.TreeView();
            this.contextMenuStripGroup = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addNewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripMetric = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.contextMenuStripGroup.SuspendLayout();
            this.contextMenuStripMetric.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeMetrics
            // 
            this.treeMetrics.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeMetrics.Location = new System.Drawing.Point(0, 0);
            this.treeMetrics.Name = "treeMetrics";
            this.treeMetrics.Size = new System.Drawing.Size(780, 440);
            this.treeMetrics.TabIndex = 3;
            this.treeMetrics.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeMetrics_NodeMouseDoubleClick);
            this.treeMetrics.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeMetrics_MouseUp);
            // 
            // contextMenuStripGroup
            // 
            this.contextMenuStripGroup.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addNewToolStripMenuItem});
            this.contextMenuStripGroup.Name = "contextMenuStripGroup";
            this.contextMenuStripGroup.Size = new System.Drawing.Size(124, 26);
            // 
            // addNewToolStripMenuItem
            // 
            this.addNewToolStripMenuItem.Name = "addNewToolStripMenuItem";
            this.addNewToolStripMenuItem.Size = new System.Drawing.Size(123, 22);
            this.addNewToolStripMenuItem.Text = "&Add New";
            this.addNewToolStripMenuItem.Click += new System.EventHandler(this.addNewToolStripMenuItem_Click);
            // 
            // contextMenuStripMetric
            // 
            this.contextMenuStripMetric.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.propertiesToolStripMenuItem,
            this.deleteToolStripMenuItem});
            this.contextMenuStripMetric.Name = "contextMenuStripMetric";
            this.contextMenuStripMetric.Size = new System.Drawing.Size(156, 114);
            // 
            // propertiesToolStripMenuItem
            // 
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            this.propertiesToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.propertiesToolStripMenuItem.Text = "&Properties";
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click_1);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.deleteToolStripMenuItem.Text = "&Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // ManagedMetricListView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(780, 440);
            this.Controls.Add(this.treeMetrics);
            this.Name = "ManagedMetricListView";
            this.Text = "Performance Counter Management";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.contextMenuStripGroup.ResumeLayout(false);
            this.contextMenuStripMetric.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
