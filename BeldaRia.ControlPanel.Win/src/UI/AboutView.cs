/*
 * Shows the product name and the running assembly's version in a fixed dialog closed by OK.
 */
using System.Reflection;
using System.Windows.Forms;

namespace BeldaRia.ControlPanel.Win.UI
{
    public partial class AboutView : Form
    {
        public AboutView()
        {
            InitializeComponent();
            labelVersion.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version;
        }
    }
}
