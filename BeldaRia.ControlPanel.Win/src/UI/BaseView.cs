using System.Windows.Forms;

namespace BeldaRia.ControlPanel.Win.UI
{
    /// <summary>
    /// Base of every screen: a Form that the main window hosts in a tab (or shows as a dialog).
    /// </summary>
    public partial class BaseView : Form
    {
        public BaseView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The .rtf file in the Instructions folder that explains this screen.
        /// </summary>
        public virtual string InstructionsFileName
        {
            get { return null; }
        }

        /// <summary>
        /// Fills the screen from its context.
        /// </summary>
        public virtual void Populate()
        {
        }

        /// <summary>
        /// Caption of the screen's tab; empty means its Text.
        /// </summary>
        public string TabText { get; set; }

        public string ToolTipText { get; set; }

        /// <summary>
        /// The model item the screen shows.
        /// </summary>
        public object ObjectContext { get; set; }
    }
}
