/*
 * Runs a step-by-step dialog over the page types listed in IndividualTabs. Populate stores the
 * model and shows page 0. Each page is created the first time it is reached, populated once and
 * then only hidden, so its edits survive a trip back. Back, Next and Finish follow the current
 * page's CanMoveNext and CanFinish. Next and Finish run the page's own method through Run, and the
 * page then raises MovedNext or Finished, which advance the dialog or close it with OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BeldaRia.ControlPanel.Win.UI.WizardCore
{
    /// <summary>
    /// Shows the pages named in IndividualTabs one after another, each populated with the model
    /// when it is first shown.
    /// </summary>
    public partial class WizardContainerView : Form
    {
        /// <summary>
        /// Created pages, in the order of IndividualTabs, so a page's index here equals its index
        /// there.
        /// </summary>
        private readonly List<WizardControlBase> _pages = new List<WizardControlBase>();
        /// <summary>
        /// -1 means no page has been shown yet; ShowPage skips hiding in that case.
        /// </summary>
        private int _current = -1;

        public WizardContainerView()
        {
            InitializeComponent();
            IndividualTabs = new List<Type>();
            // Bound controls take their values only once shown, so the buttons are asked again.
            Shown += (sender, e) => UpdateButtons();
        }

        public List<Type> IndividualTabs { get; private set; }

        public IWizardModel Context { get; private set; }

        /// <summary>
        /// Valid only once ShowPage has set _current, so Populate must run before anything reads
        /// the current page.
        /// </summary>
        private WizardControlBase CurrentPage
        {
            get { return _pages[_current]; }
        }

        public void Populate(IWizardModel model)
        {
            Context = model;
            ShowPage(0);
        }

        private void ShowPage(int index)
        {
            if (_current >= 0)
            {
                CurrentPage.Visible = false;
            }
            _current = index;
            // Pages are only ever reached one step at a time from page 0, so a new index always
            // equals Count. For example, with pages 0 and 1 built, ShowPage(2) creates the third
            // page, while ShowPage(1) reuses the existing one.
            if (_pages.Count <= index)
            {
                var page = (WizardControlBase)Activator.CreateInstance(IndividualTabs[index]);
                page.Dock = DockStyle.Fill;
                page.DataChanged += Page_DataChanged;
                page.MovedNext += Page_MovedNext;
                page.Finished += Page_Finished;
                _pages.Add(page);
                panelPage.Controls.Add(page);
                // Populated only here, once per page, so going back shows the page as the user
                // left it rather than reloaded from the model.
                page.Populate(Context);
            }
            CurrentPage.Visible = true;
            labelTitle.Text = CurrentPage.Title;
            labelDescription.Text = CurrentPage.Description;
            labelInstructions.Text = CurrentPage.Instructions;
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            buttonBack.Enabled = _current > 0;
            // Next stays off on the last page: with 3 tabs and _current 2, the test 2 < 2 is false
            // whatever the page says.
            buttonNext.Enabled = _current < IndividualTabs.Count - 1 && CurrentPage.CanMoveNext();
            buttonFinish.Enabled = CurrentPage.CanFinish();
        }

        private void Page_DataChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        private void Page_MovedNext(object sender, EventArgs e)
        {
            ShowPage(_current + 1);
        }

        private void Page_Finished(object sender, EventArgs e)
        {
            // Setting DialogResult before Close lets a ShowDialog caller see OK; a page refusing
            // in Finish never reaches here.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            ShowPage(_current - 1);
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            Run(CurrentPage.Next);
        }

        private void buttonFinish_Click(object sender, EventArgs e)
        {
            Run(CurrentPage.Finish);
        }

        /// <summary>
        /// A page refuses by throwing; the refusal is shown and the page stays.
        /// </summary>
        private static void Run(Action step)
        {
            try
            {
                // Next and Finish raise the page events synchronously, so navigation or closing
                // happens inside this call; an exception stops it before that point.
                step();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Wizard", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
