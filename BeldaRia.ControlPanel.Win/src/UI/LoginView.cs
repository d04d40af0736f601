/*
 * Login dialog over Controller.LocalClientData: the fields start from the stored values, OK copies
 * them back, and Cancel leaves the stored values as they were.
 */
using System;
using System.Windows.Forms;

namespace BeldaRia.ControlPanel.Win.UI
{
    /// <summary>
    /// Asks for the user name and password; OK writes them into Controller.LocalClientData.
    /// </summary>
    public partial class LoginView : Form
    {
        public LoginView()
        {
            InitializeComponent();
            textUsername.Text = Controller.LocalClientData.Username;
            textPassword.Text = Controller.LocalClientData.Password;
            checkRemember.Checked = Controller.LocalClientData.RememberLogin;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            Controller.LocalClientData.Username = textUsername.Text;
            Controller.LocalClientData.Password = textPassword.Text;
            Controller.LocalClientData.RememberLogin = checkRemember.Checked;
            // Setting DialogResult closes the modal dialog and tells the caller of ShowDialog that
            // the values were saved.
            DialogResult = DialogResult.OK;
        }
    }
}
