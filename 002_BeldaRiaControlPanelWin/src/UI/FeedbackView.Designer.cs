namespace BeldaRia.ControlPanel.Win.UI
{
    partial class FeedbackView
    {
        private void InitializeComponent()
        {
            this.textTitle = new System.Windows.Forms.TextBox();
            this.textBody = new System.Windows.Forms.TextBox();
            this.buttonSend = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textTitle
            // 
            this.textTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.textTitle.Name = "textTitle";
            // 
            // textBody
            // 
            this.textBody.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBody.Multiline = true;
            this.textBody.Name = "textBody";
            this.textBody.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // buttonSend
            // 
            this.buttonSend.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonSend.Name = "buttonSend";
            this.buttonSend.Text = "&Send";
            this.buttonSend.Click += new System.EventHandler(this.buttonSend_Click);
            // 
            // FeedbackView
            // 
            this.Controls.Add(this.textBody);
            this.Controls.Add(new System.Windows.Forms.Label { Text = "Text", Dock = System.Windows.Forms.DockStyle.Top });
            this.Controls.Add(this.textTitle);
            this.Controls.Add(new System.Windows.Forms.Label { Text = "Title", Dock = System.Windows.Forms.DockStyle.Top });
            this.Controls.Add(this.buttonSend);
            this.Name = "FeedbackView";
            this.Text = "Feedback";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox textTitle;
        private System.Windows.Forms.TextBox textBody;
        private System.Windows.Forms.Button buttonSend;
    }
}
