/*
 * Shows, read-only, the instructions file named by the active document view and reloads it each
 * time the controller reports a change of active document.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace BeldaRia.ControlPanel.Win.UI
{
    public partial class InstructionsView : BaseView
    {
        public InstructionsView()
        {
            InitializeComponent();
            Controller.OnActiveDocumentChanged += new EventHandler(Controller_OnActiveDocumentChanged);
        }

        private void Controller_OnActiveDocumentChanged(object sender, EventArgs e)
        {
            BaseView view = Controller.GetActiveDocument();
            // With no active document, the current text stays as it is.
            if (view != null)
            {
                if (!string.IsNullOrEmpty(view.InstructionsFileName))
                {
                    // Loads as rich text format from an "Instructions" folder under the
                    // application start-up folder, for example StartupPath\Instructions\name.rtf.
                    instructions.LoadFile(Path.Combine(Application.StartupPath, "Instructions", view.InstructionsFileName));
                }
                else
                {
                    instructions.Text = "No instructions are available for this screen";
                }
            }
        }
    }
}
