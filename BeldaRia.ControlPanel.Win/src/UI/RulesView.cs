/*
 * Shows the Rules of the Role in Context as rows of a details ListView, keyed by each rule's
 * RuleID string in the item Name. Populate fills the list and subscribes to the collection's
 * CollectionChanged, and PopulateRow subscribes to each rule's _propertyChanged, so later changes
 * refresh single rows or rebuild the list. Editing opens a RuleView dialog on a clone and merges
 * the result back only on OK. Reordering swaps Sequence values between neighbours and rebuilds the
 * list, which is sorted by Sequence.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;

using BeldaRia.Model;

namespace BeldaRia.ControlPanel.Win.UI
{
    public partial class RulesView : BaseView
    {
        /// <summary>
        /// The Role whose Rules are listed; it must be set before Populate, which reads its Rules
        /// and RoleMetrics and subscribes to Rules.CollectionChanged.
        /// </summary>
        public Role Context { get; set; }

        public RulesView()
        {
            InitializeComponent();
        }

        public override string InstructionsFileName
        {
            get { return "Rules.rtf"; }
        }

        public override void Populate()
        {
            base.Populate();
            // Resequencing runs before the fill so the list is built from the normalised Sequence
            // values.
            ReSequence();
            PopulateList();

            Context.Rules.CollectionChanged += new NotifyCollectionChangedEventHandler(Rules_CollectionChanged);
            ResizeListView();
        }

        private void ReSequence()
        {
            Context.ResequenceRules();
        }

        private void ResizeListView()
        {
            // The first three columns share the width less a 40 pixel margin; the others keep
            // their designer widths. For a width of 956, 916 is left, giving Name 152, Formula 305
            // and Description 458 after integer division.
            int width = listRules.Width - 40;
            columnName.Width = width / 6;
            columnFormula.Width = width / 3;
            columnDescription.Width = width / 2;
        }

        private void PopulateList()
        {
            // Rows are added in Sequence order, so a row's Index matches the rule's rank by
            // Sequence; the move handlers depend on this.
            listRules.Items.Clear();
            foreach (var rule in this.Context.Rules.OrderBy(n => n.Sequence))
            {
                PopulateRow(rule);
            }
        }

        private void PopulateRow(Rule rule)
        {
            // Rules marked Deleted or without a Role get no row and no property change
            // subscription.
            if (rule.ChangeTracker.State == ObjectState.Deleted || rule.Role == null) return;

            ListViewItem item = null;
            // Find matches on the item Name, the RuleID string. With exactly one match the row is
            // reused and its sub-items rebuilt, so refreshing never adds a duplicate row.
            var items = listRules.Items.Find(rule.RuleID.ToString(), false);
            if (items.Count() == 1)
            {
                item = items[0];
                item.SubItems.Clear();
                item.Name = rule.RuleID.ToString();
                item.Text = rule.Name;
            }
            else
            {
                item = listRules.Items.Add(rule.RuleID.ToString(), rule.Name, 0);
            }
            // Sub-items must be added in the designer's column order: Formula, Description,
            // Scale?, Email?, Schedule?.
            item.SubItems.Add(rule.Formula);
            item.SubItems.Add(rule.Description);
            item.SubItems.Add(rule.ScaleText);
            item.SubItems.Add(rule.EmailActionEnabled.ToString());
            item.SubItems.Add(rule.ScheduleText);

            // Removing before adding keeps one handler per rule however many times the row is
            // refreshed.
            rule._propertyChanged -= new PropertyChangedEventHandler(Rule_PropertyChanged);
            rule._propertyChanged += new PropertyChangedEventHandler(Rule_PropertyChanged);
        }

        private void EditRule(ListViewItem listItem)
        {
            this.Cursor = Cursors.WaitCursor;
            // The row's Name holds the RuleID, which is parsed back to find the rule; if none
            // matches, nothing is edited.
            Guid id = Guid.Parse(listItem.Name);
            Rule item = (from n in Context.Rules
                         where n.RuleID == id
                         select n).FirstOrDefault();
            if (item != null)
            {
                EditRule(item);
            }
            this.Cursor = Cursors.Default;
        }

        private void EditRule(Rule item)
        {
            // The dialog edits a clone, so a cancelled dialog leaves the listed rule unchanged;
            // only an OK result is merged into the original.
            Rule clonedItem = item.Clone();
            Rule Rule = this.ShowDetailView(clonedItem);
            if (Rule != null)
            {
                item.Merge(Rule);
            }
        }

        private Rule ShowDetailView(Rule item)
        {
            if (item == null) return null;

            // The dialog gets the role's metrics and the time zone of the owning account, and must
            // be populated before it is shown. The method returns the same object it was given on
            // OK, otherwise null.
            var ruleView = new RuleView();
            ruleView.ObjectContext = item;
            ruleView.RoleMetrics = Context.RoleMetrics;
            ruleView.TimeZoneName = Context.HostedServiceDeployment.HostedService.Account.TimeZoneName;
            ruleView.Populate();
            ruleView.ShowDialog();
            ruleView.Dispose();
            if (ruleView.DialogResult == DialogResult.OK)
            {
                return item;
            }
            return null;
        }

        #region Event Handlers

        void Rules_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Add and Remove touch single rows by RuleID key, and Remove also drops the rule's
            // property change handler. Move, Replace and Reset rebuild the whole list. Other
            // actions are ignored.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                    {
                        Rule rule = (Rule)item;
                        PopulateRow(rule);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                    {
                        Rule rule = (Rule)item;
                        rule._propertyChanged -= Rule_PropertyChanged;
                        var items = listRules.Items.Find(rule.RuleID.ToString(), false);
                        if (items.Count() == 1)
                        {
                            var listItem = items[0];
                            listRules.Items.Remove(listItem);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    this.PopulateList();
                    break;
                case NotifyCollectionChangedAction.Replace:
                    this.PopulateList();
                    break;
                case NotifyCollectionChangedAction.Reset:
                    this.PopulateList();
                    break;
                default:
                    return;
            }
        }

        private void Rule_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var rule = sender as Rule;
            PopulateRow(rule);
        }

        private void listRules_MouseUp(object sender, MouseEventArgs e)
        {
            // The per-item menu opens only when the right-click lands on the single selected row.
            // Anywhere else the general menu, which only offers Add New, opens.
            if (e.Button == MouseButtons.Right)
            {
                ListViewHitTestInfo info = listRules.HitTest(e.Location);
                if (info.Item != null && listRules.SelectedItems.Count == 1 &&
                    listRules.SelectedItems[0] == info.Item)
                {
                    contextMenuStripRuleItem.Show(listRules, e.Location);
                }
                else
                {
                    contextMenuStripRules.Show(listRules, e.Location);
                }
            }
        }

        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (listRules.SelectedItems.Count == 1)
            {
                EditRule(listRules.SelectedItems[0]);
            }
        }
        private void listMetrics_DoubleClick(object sender, EventArgs e)
        {
            ListViewHitTestInfo info = listRules.HitTest(listRules.PointToClient(Cursor.Position));
            if (info.Item != null)
            {
                EditRule(info.Item);
            }
        }

        private void removeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (listRules.SelectedItems.Count == 1)
            {
                // After confirmation the rule is found by RuleID and marked with Delete; the list
                // is not edited here.
                if (MessageBox.Show("Are you sure?", "Deletion Prompt", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    var item = listRules.SelectedItems[0];
                    var rule = (from n in Context.Rules
                                  where n.RuleID == Guid.Parse(item.Name)
                                  select n).FirstOrDefault();
                    if (rule != null)
                    {
                        rule.Delete();
                    }
                }
            }
        }

        private void addNewToolStripMenuItem_Click(object sender, EventArgs e)
        {
                // A new rule gets a fresh RuleID before the dialog so its row can be keyed. Adding
                // it to Rules raises CollectionChanged, which already creates the row. The later
                // PopulateRow finds that row by key and refreshes it after AssignSequence.
                Rule rule = new Rule();
                rule.RuleID = Guid.NewGuid();
                var newRule = this.ShowDetailView(rule);
                if (newRule != null)
                {
                    Context.Rules.Add(newRule);
                    newRule.AssignSequence();
                    PopulateRow(newRule);
                }
        }

        private void moveUpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (listRules.SelectedItems.Count == 1)
            {
                ListViewItem row = listRules.SelectedItems[0];
                // The top row cannot move up. Otherwise the selected rule swaps Sequence with the
                // rule that has the next lower Sequence. For example, with Sequences 1, 2, 3 and
                // the row at index 2 selected, the rules holding 3 and 2 swap values, and after
                // the rebuild the selection is set on index 1.
                if (row.Index > 0)
                {
                    var rule = (from n in Context.Rules
                                where n.RuleID == Guid.Parse(row.Name)
                                select n).FirstOrDefault();
                    var move = (from n in Context.Rules
                                where n.Sequence < rule.Sequence
                                orderby n.Sequence descending
                                select n).FirstOrDefault();
                    if (move == null)
                    {
                        return;
                    }
                    int index = row.Index - 1;
                    var currSeq = move.Sequence;
                    move.Sequence = rule.Sequence;
                    rule.Sequence = currSeq;

                    PopulateList();
                    listRules.Items[index].Selected = true;
                }
            }
        }

        private void moveDownToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (listRules.SelectedItems.Count == 1)
            {
                ListViewItem row = listRules.SelectedItems[0];
                // This mirrors Move Up: the bottom row cannot move down, and the swap is with the
                // rule that has the next higher Sequence. The row at index index+1 is selected
                // after the rebuild.
                if (row.Index < listRules.Items.Count - 1)
                {
                    var rule = (from n in Context.Rules
                                where n.RuleID == Guid.Parse(row.Name)
                                select n).FirstOrDefault();
                    var move = (from n in Context.Rules
                                where n.Sequence > rule.Sequence
                                orderby n.Sequence
                                select n).FirstOrDefault();
                    if (move == null)
                    {
                        return;
                    }
                    int index = row.Index + 1;
                    var currSeq = move.Sequence;
                    move.Sequence = rule.Sequence;
                    rule.Sequence = currSeq;

                    PopulateList();
                    listRules.Items[index].Selected = true;
                }
            }
        }

        private void listRules_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Only a left double-click that hits a row opens it for editing.
            if (e.Button == MouseButtons.Left)
            {
                var info = listRules.HitTest(e.Location);
                if (info.Item != null)
                {
                    EditRule(info.Item);
                }
            }
        }


        #endregion


    }
}
