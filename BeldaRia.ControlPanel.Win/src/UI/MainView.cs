/*
 * Hosts the explorer and the instructions view as borderless child forms inside the split panels,
 * and hosts every other screen as a form inside a tab page whose Tag holds that screen. ShowView
 * finds a tab by screen type and a match on it, or creates one. It then populates the screen
 * again, selects the tab and tells the Controller that the active screen changed.
 * GetActiveDocument reads the screen back from the selected tab's Tag. The menu handlers pass
 * their work to the Controller, and after a save or a rescan they fill the explorer again.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BeldaRia.Model;

namespace BeldaRia.ControlPanel.Win.UI
{
    /// <summary>
    /// The main window: the explorer on the left, the open screens as tabs, the instructions for
    /// the active screen on the right.
    /// </summary>
    public partial class MainView : Form
    {
        /// <summary>
        /// Both views are created with the window and stay hosted for its whole life; the
        /// constructor hands the explorer to the Controller.
        /// </summary>
        private readonly ExplorerView explorer = new ExplorerView();
        private readonly InstructionsView instructions = new InstructionsView();

        public MainView()
        {
            InitializeComponent();
            Host(explorer, splitMain.Panel1);
            Host(instructions, splitDocuments.Panel2);
            Controller.Explorer = explorer;
        }

        /// <summary>
        /// A Form cannot be added to another control's Controls while it is top-level, so TopLevel
        /// is cleared first. Show is still needed because a new form starts hidden.
        /// </summary>
        private static void Host(Form view, Control parent)
        {
            view.TopLevel = false;
            view.FormBorderStyle = FormBorderStyle.None;
            view.Dock = DockStyle.Fill;
            parent.Controls.Add(view);
            view.Show();
        }

        private void MainView_Load(object sender, EventArgs e)
        {
            // The tree is filled before the first screen opens, and the system dashboard is that
            // first screen.
            explorer.Populate();
            ShowSystemDashboard();
            // The tree takes the focus now, so that the first click on a node selects that node.
            // Mono opens a node's menu before the click selects the node, so a right button press
            // selects it first: the menus work on the selected node.
            var tree = (TreeView)explorer.Controls[0];
            tree.Focus();
            tree.MouseDown += (s, a) =>
            {
                // Only a press over a node changes the selection, so a press on empty space keeps
                // the current node selected.
                if (a.Button == MouseButtons.Right && tree.GetNodeAt(a.X, a.Y) != null)
                    tree.SelectedNode = tree.GetNodeAt(a.X, a.Y);
            };
        }

        /// <summary>
        /// Brings forward the open screen that match accepts, or opens the one create makes; either
        /// way it is populated again.
        /// </summary>
        private T ShowView<T>(Func<T, bool> match, Func<T> create) where T : BaseView
        {
            // The type test comes before match, so a RoleView and a RoleMetricsView for the same
            // role get separate tabs.
            var page = tabDocuments.TabPages.Cast<TabPage>().FirstOrDefault(p => p.Tag is T && match((T)p.Tag));
            if (page == null)
            {
                T created = create();
                page = new TabPage(created.Text) { Tag = created };
                // Each time the screen's Text changes, the caption is set to TabText when that is
                // not empty, and to Text otherwise.
                created.TextChanged += (s, a) => page.Text = string.IsNullOrEmpty(created.TabText) ? created.Text : created.TabText;
                Host(created, page);
                tabDocuments.TabPages.Add(page);
            }
            T view = (T)page.Tag;
            // This runs for found screens as well as new ones, so bringing an open tab forward
            // refreshes it.
            view.Populate();
            tabDocuments.SelectedTab = page;
            // Called explicitly because selecting the tab that is already selected raises no
            // SelectedIndexChanged.
            Controller.ActiveDocumentChanged();
            return view;
        }

        public BaseView ShowRole(Role role)
        {
            // Role screens match on Context == role, so each role gets its own tab of each screen
            // type.
            return ShowView(v => v.Context == role, () => new RoleView { Context = role });
        }

        public BaseView ShowRoleMetrics(Role role)
        {
            return ShowView(v => v.Context == role, () => new RoleMetricsView { Context = role });
        }

        public BaseView ShowRules(Role role)
        {
            return ShowView(v => v.Context == role, () => new RulesView { Context = role });
        }

        public BaseView ShowMetricManagement(Role role)
        {
            return ShowView(v => v.Context == role, () => new ManagedMetricListView { Context = role });
        }

        public BaseView ShowSystemSettings()
        {
            // The match is always true, so there is at most one tab of this type, and it is reused
            // on every later call.
            return ShowView(v => true, () => new SystemSettingsView());
        }

        public BaseView ShowDashboardPerfmon()
        {
            return ShowView(v => true, () => new DashboardPerfmonView());
        }

        public BaseView ShowSystemDashboard()
        {
            return ShowView(v => true, () => new DashboardView());
        }

        public BaseView ShowFeedback()
        {
            return ShowView(v => true, () => new FeedbackView());
        }

        public BaseView ShowSystemErrorsView()
        {
            return ShowView(v => true, () => new SystemErrorsView());
        }

        public BaseView ShowInstructions()
        {
            // The instructions view is not a tab: this only expands the right-hand panel and
            // returns the hosted view without populating it.
            splitDocuments.Panel2Collapsed = false;
            return instructions;
        }

        public BaseView GetActiveDocument()
        {
            // Null when no tab is open or when the selected tab's Tag is not a BaseView.
            return tabDocuments.SelectedTab == null ? null : tabDocuments.SelectedTab.Tag as BaseView;
        }

        private void tabDocuments_SelectedIndexChanged(object sender, EventArgs e)
        {
            Controller.ActiveDocumentChanged();
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The finally block restores the cursor whether the save succeeds or fails. On a
            // failure the Controller shows the error and the explorer is not filled again.
            Cursor = Cursors.WaitCursor;
            try
            {
                Controller.SaveData();
                explorer.Populate();
            }
            catch (Exception ex)
            {
                Controller.DisplayError(ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void rescanToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Controller.RescanAzure();
            // The explorer is filled again only after the rescan returns.
            explorer.Populate();
        }

        private void closeTabToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (tabDocuments.SelectedTab != null)
            {
                // Removing the page does not dispose the hosted screen. A later Show call finds no
                // tab for it and creates a new screen.
                tabDocuments.TabPages.Remove(tabDocuments.SelectedTab);
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void connectionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Controller.ShowConnectionWizard();
        }

        private void monitorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Controller.ShowMonitorService();
        }

        private void instructionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Controller.ShowInstructionsView();
        }

        private void feedbackToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Controller.ShowFeedbackView();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Controller.ShowAbout();
        }
    }
}
