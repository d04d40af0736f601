/*
 * Checks that both the title and the text hold non-blank text, submits them through the Controller
 * and clears the fields on success. Failures go to Controller.DisplayError.
 */
using System;
using System.Windows.Forms;

namespace BeldaRia.ControlPanel.Win.UI
{
    /// <summary>
    /// Sends a title and a text to BeldaRia.
    /// </summary>
    public partial class FeedbackView : BaseView
    {
        public FeedbackView()
        {
            InitializeComponent();
        }

        public override string InstructionsFileName
        {
            get { return "Feedback.rtf"; }
        }

        private void buttonSend_Click(object sender, EventArgs e)
        {
            // Whitespace-only entries count as empty, and the error icon appears next to the Send
            // button.
            if (string.IsNullOrEmpty(textTitle.Text.Trim()) || string.IsNullOrEmpty(textBody.Text.Trim()))
            {
                errorProvider.SetError(buttonSend, "Enter a title and a text");
                return;
            }
            // Clears any earlier error before submitting.
            errorProvider.SetError(buttonSend, "");
            try
            {
                Controller.SubmitFeedback(textTitle.Text, textBody.Text);
                // The fields are cleared only after SubmitFeedback returns without throwing, so a
                // failed send keeps the text for another try.
                textTitle.Text = textBody.Text = "";
                MessageBox.Show("Thank you, your feedback has been sent.", "Feedback", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                Controller.DisplayError(ex);
            }
        }
    }
}
