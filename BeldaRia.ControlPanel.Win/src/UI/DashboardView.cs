/*
 * Shows a dashboard with two instance-count charts and a rule execution history list. Data loads
 * in three steps. RefreshData asks Controller for current counts, the count history and the rule
 * history, and passes each result to ReportProgress with a step number from 1 to 3. The
 * ProgressChanged override sends each step's payload to its own display by that number. The
 * Refresh button starts the inherited background worker, unless it is already running.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using BeldaRia.Model;
using System.ComponentModel;
using BeldaRia.Model.Metrics;

namespace BeldaRia.ControlPanel.Win.UI
{
    /// <summary>
    /// Uses the inherited backgroundWorker, refreshTimer, errorProvider and Controller from
    /// DashboardBaseView.
    /// </summary>
    internal class DashboardView : DashboardBaseView
    {
        private System.ComponentModel.IContainer components;

        #region Private TableLayoutPanel2 : TableLayoutPanel
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        #endregion

        #region Private Charts

        /// <summary>
        /// Filled by progress steps 1 and 2. Each chart takes an
        /// InstanceCountStatisticsSerializable array.
        /// </summary>
        private Controls.CurrentInstanceCountsChart currentInstanceCountsChart;
        private Controls.HistoricalInstanceCountsChart historicalInstanceCountsChart;
        #endregion

        #region Private ListView: listViewRuleExecutionHistory
        /// <summary>
        /// Filled by progress step 3. It shows one row per rule execution, in groups keyed by
        /// service, deployment and role.
        /// </summary>
        private System.Windows.Forms.ListView listViewRuleExecutionHistory;
        #endregion

        #region Private ColumnHeader
        private System.Windows.Forms.ColumnHeader columnHeaderDate;
        private System.Windows.Forms.ColumnHeader columnHeaderRule;
        private System.Windows.Forms.ColumnHeader columnHeaderScaleAction;
        private System.Windows.Forms.ColumnHeader columnHeaderRequestedCount;
        #endregion

        #region Private Panel: panel1
        private System.Windows.Forms.Panel panel1;
        #endregion

        #region Private Button: buttonRefresh
        private System.Windows.Forms.Button buttonRefresh;
        #endregion

        #region Private ColumnHeader
        private System.Windows.Forms.ColumnHeader columnHeaderRequest;
        private System.Windows.Forms.ColumnHeader columnHeaderCurrentInstanceCount;
        private System.Windows.Forms.ColumnHeader columnHeaderAdjustedCount;
        #endregion

        #region Private Panel: panel2
        private System.Windows.Forms.Panel panel2;
        #endregion

        #region Protected Methods
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.currentInstanceCountsChart = new BeldaRia.ControlPanel.Win.UI.Controls.CurrentInstanceCountsChart();
            this.historicalInstanceCountsChart = new BeldaRia.ControlPanel.Win.UI.Controls.HistoricalInstanceCountsChart();
            this.listViewRuleExecutionHistory = new System.Windows.Forms.ListView();
            this.columnHeaderDate = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderRequest = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderRule = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderScaleAction = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderRequestedCount = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderCurrentInstanceCount = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderAdjustedCount = new System.Windows.Forms.ColumnHeader();
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.refreshTimer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // refreshTimer
            // 
            this.refreshTimer.Enabled = false;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Controls.Add(this.currentInstanceCountsChart, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.historicalInstanceCountsChart, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.listViewRuleExecutionHistory, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.panel1, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.panel2, 0, 2);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 3;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(1073, 729);
            this.tableLayoutPanel2.TabIndex = 4;
            // 
            // currentInstanceCountsChart
            // 
            this.currentInstanceCountsChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.currentInstanceCountsChart.Location = new System.Drawing.Point(3, 3);
            this.currentInstanceCountsChart.Name = "currentInstanceCountsChart";
            this.currentInstanceCountsChart.Size = new System.Drawing.Size(530, 336);
            this.currentInstanceCountsChart.TabIndex = 1;
            // 
            // historicalInstanceCountsChart
            // 
            this.historicalInstanceCountsChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.historicalInstanceCountsChart.Location = new System.Drawing.Point(539, 3);
            this.historicalInstanceCountsChart.Name = "historicalInstanceCountsChart";
            this.historicalInstanceCountsChart.Size = new System.Drawing.Size(531, 336);
            this.historicalInstanceCountsChart.TabIndex = 2;
            // 
            // listViewRuleExecutionHistory
            // 
            this.listViewRuleExecutionHistory.Columns.Add(this.columnHeaderDate);
            this.listViewRuleExecutionHistory.Columns.Add(this.columnHeaderRequest);
            this.listViewRuleExecutionHistory.Columns.Add(this.columnHeaderRule);
            this.listViewRuleExecutionHistory.Columns.Add(this.columnHeaderScaleAction);
            this.listViewRuleExecutionHistory.Columns.Add(this.columnHeaderRequestedCount);
            this.listViewRuleExecutionHistory.Columns.Add(this.columnHeaderCurrentInstanceCount);
            this.listViewRuleExecutionHistory.Columns.Add(this.columnHeaderAdjustedCount);
            this.tableLayoutPanel2.SetColumnSpan(this.listViewRuleExecutionHistory, 2);
            this.listViewRuleExecutionHistory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewRuleExecutionHistory.Location = new System.Drawing.Point(3, 345);
            this.listViewRuleExecutionHistory.Name = "listViewRuleExecutionHistory";
            this.listViewRuleExecutionHistory.Size = new System.Drawing.Size(1067, 336);
            this.listViewRuleExecutionHistory.TabIndex = 3;
            this.listViewRuleExecutionHistory.UseCompatibleStateImageBehavior = false;
            this.listViewRuleExecutionHistory.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderDate
            // 
            this.columnHeaderDate.Text = "Date";
            this.columnHeaderDate.Width = 98;
            // 
            // columnHeaderRequest
            // 
            this.columnHeaderRequest.Text = "Request Type";
            this.columnHeaderRequest.Width = 105;
            // 
            // columnHeaderRule
            // 
            this.columnHeaderRule.Text = "Rule";
            this.columnHeaderRule.Width = 237;
            // 
            // columnHeaderScaleAction
            // 
            this.columnHeaderScaleAction.Text = "Action";
            this.columnHeaderScaleAction.Width = 120;
            // 
            // columnHeaderRequestedCount
            // 
            this.columnHeaderRequestedCount.Text = "By Count";
            this.columnHeaderRequestedCount.Width = 100;
            // 
            // columnHeaderCurrentInstanceCount
            // 
            this.columnHeaderCurrentInstanceCount.Text = "Current Count";
            this.columnHeaderCurrentInstanceCount.Width = 100;
            // 
            // columnHeaderAdjustedCount
            // 
            this.columnHeaderAdjustedCount.Text = "Adjusted Target Count";
            this.columnHeaderAdjustedCount.Width = 120;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.buttonRefresh);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(539, 687);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(531, 39);
            this.panel1.TabIndex = 5;
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.buttonRefresh.Location = new System.Drawing.Point(447, 7);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(75, 23);
            this.buttonRefresh.TabIndex = 4;
            this.buttonRefresh.Text = "&Refresh";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(3, 687);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(530, 39);
            this.panel2.TabIndex = 6;
            // 
            // DashboardView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1073, 729);
            this.Controls.Add(this.tableLayoutPanel2);
            this.Name = "DashboardView";
            this.Text = "Dashboard";
            ((System.ComponentModel.ISupportInitialize)(this.refreshTimer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region Public Constructors
        public DashboardView()
        {
            // InitializeComponent also disables the inherited refreshTimer.
            InitializeComponent();
        }
        #endregion

        #region Public Properties
        public override string InstructionsFileName
        {
            get { return "Dashboard.rtf"; }
        }
        #endregion

        #region Public Methods
        public override void Populate()
        {
            base.Populate();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Builds a key such as "svc\prod\web" from the service, deployment and role names. It
        /// searches the existing groups by Header and returns the first match. If none matches, it
        /// adds a group that uses the key as both name and header, so rows for the same role share
        /// one group.
        /// </summary>
        private ListViewGroup FindOrCreateGroup(RuleExecutionHistorySerializable ruleHistory)
        {
            string key = string.Format("{0}\\{1}\\{2}", new object[] { ruleHistory.ServiceName, ruleHistory.DeploymentName, ruleHistory.RoleName });

            foreach (object item in listViewRuleExecutionHistory.Groups)
            {
                ListViewGroup group = item as ListViewGroup;
                if (group.Header == key)
                {
                    return group;
                }
            }

            return listViewRuleExecutionHistory.Groups.Add(key, key); // add new one
        }

        /// <summary>
        /// Adds a row with seven cells, in the order of the column headers: date, request type,
        /// rule, action, by count, current count and adjusted target count.
        /// </summary>
        private void AddItem(RuleExecutionHistorySerializable ruleHistory)
        {
            ListViewGroup group = FindOrCreateGroup(ruleHistory);

            ListViewItem item = listViewRuleExecutionHistory.Items.Add(ruleHistory.TimestampDate.ToString());
            item.SubItems.Add(ruleHistory.Request);
            item.SubItems.Add(ruleHistory.RuleName);
            item.SubItems.Add(ruleHistory.ScaleActionName);
            item.SubItems.Add(ruleHistory.ActionInstanceCount.ToString());

            // A value of -1 means there is no count and shows as an empty cell. For example, -1
            // shows as blank and 3 shows as "3".
            if (ruleHistory.OriginalInstanceCount == -1)
            {
                item.SubItems.Add("");
            }
            else
            {
                item.SubItems.Add(ruleHistory.OriginalInstanceCount.ToString());
            }

            if (ruleHistory.TargetInstanceCount == -1)
            {
                item.SubItems.Add("");
            }
            else
            {
                item.SubItems.Add(ruleHistory.TargetInstanceCount.ToString());
            }

            // The item is assigned to its group after it is added to Items, so the row shows under
            // its service\deployment\role header.
            item.Group = group;
        }

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            RefreshScreen();
        }

        #endregion

        #region Protected Methods

        protected override void BackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            base.BackgroundWorker_ProgressChanged(sender, e);

            // These step numbers must match the ones RefreshData passes to ReportProgress. The
            // payload is cast with "as", so a payload of another type reaches Populate as null.
            switch (e.ProgressPercentage)
            {
                case 1:
                    this.currentInstanceCountsChart.Populate(e.UserState as InstanceCountStatisticsSerializable[]);
                    break;

                case 2:
                    this.historicalInstanceCountsChart.Populate(e.UserState as InstanceCountStatisticsSerializable[]);
                    break;

                case 3:
                    // Groups are cleared along with the items. Otherwise FindOrCreateGroup would
                    // reuse, and keep showing, groups left over from the previous load.
                    this.listViewRuleExecutionHistory.Items.Clear();
                    this.listViewRuleExecutionHistory.Groups.Clear();
                    RuleExecutionHistorySerializable[] history = e.UserState as RuleExecutionHistorySerializable[];
                    // Rows are added newest first. Groups are created the first time a key
                    // appears, so the group with the latest execution comes first.
                    foreach (var item in history.OrderByDescending(n => n.TimestampDate))
                    {
                        AddItem(item);
                    }
                    break;
            }
        }

        protected override void RefreshData()
        {
            // ReportProgress raises ProgressChanged on the synchronization context the worker was
            // started from, so the UI is updated there. It throws if WorkerReportsProgress is
            // false.
            backgroundWorker.ReportProgress(1, Controller.GetAzureCurrentInstanceCounts());
            // Both histories cover the last 24 hours, measured in UTC from the moment of the call.
            backgroundWorker.ReportProgress(2, Controller.GetAzureInstanceCountHistory(DateTime.UtcNow.Subtract(TimeSpan.FromDays(1))));
            backgroundWorker.ReportProgress(3, Controller.GetAzureRuleExecutionHistory(DateTime.UtcNow.Subtract(TimeSpan.FromDays(1))));
        }

        private void checkBoxCompleted_CheckedChanged(object sender, EventArgs e)
        {
            RefreshScreen();
        }

        private void checkBoxInitiated_CheckedChanged(object sender, EventArgs e)
        {
            RefreshScreen();
        }

        private void checkBoxIgnored_CheckedChanged(object sender, EventArgs e)
        {
            RefreshScreen();
        }

        /// <summary>
        /// Starts the background load and passes any exception from starting it to
        /// Controller.DisplayError.
        /// </summary>
        private void RefreshScreen()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                // RunWorkerAsync throws when the worker is busy, so a click during a load is
                // ignored rather than failing.
                if (!backgroundWorker.IsBusy)
                {
                    backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception e)
            {
                Controller.DisplayError(e);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
        #endregion
    }

}
