using System.Windows.Forms;

namespace BeldaRia.ControlPanel.Win.UI
{
    /// <summary>
    /// Shown while the control panel starts, with what it is doing.
    /// </summary>
    public partial class SplashView : Form
    {
        public SplashView()
        {
            InitializeComponent();
        }

        public void SetStatus(string status)
        {
            labelStatus.Text = status;
            Refresh();
        }
    }
}
