using System;
using System.Windows.Forms;

namespace BeldaRia.ControlPanel.Win.UI.WizardCore
{
    /// <summary>
    /// One page of a wizard. The container asks CanMoveNext and CanFinish for its buttons and calls
    /// Next or Finish; a page that refuses throws instead of calling the base.
    /// </summary>
    public partial class WizardControlBase : UserControl
    {
        public event EventHandler DataChanged;
        internal event EventHandler MovedNext;
        internal event EventHandler Finished;

        public WizardControlBase()
        {
            InitializeComponent();
        }

        public virtual string Title { get; set; }

        public virtual string Description { get; set; }

        public virtual string Instructions { get; set; }

        public IWizardModel Context { get; private set; }

        public virtual void Populate(IWizardModel context)
        {
            Context = context;
        }

        public virtual bool CanMoveNext()
        {
            return true;
        }

        public virtual bool CanFinish()
        {
            return true;
        }

        public virtual void Next()
        {
            if (MovedNext != null) MovedNext(this, EventArgs.Empty);
        }

        public virtual void Finish()
        {
            if (Finished != null) Finished(this, EventArgs.Empty);
        }

        /// <summary>
        /// Tells the container that the page's data changed, so it asks again which buttons apply.
        /// </summary>
        protected void OnDataChanged(object sender, EventArgs e)
        {
            if (DataChanged != null) DataChanged(sender, e);
        }
    }
}
