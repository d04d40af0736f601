using System.Windows.Forms;

namespace BeldaRia.ControlPanel.Win.Launcher
{
    /// <summary>
    /// Shown while an update of the control panel is fetched and installed.
    /// </summary>
    public partial class MainView : Form
    {
        public MainView()
        {
            InitializeComponent();
        }
    }
}
