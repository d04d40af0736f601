using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using log4net.Appender;

namespace BeldaRia.ControlPanel.Win.UI
{
    /// <summary>
    /// The entries of the local log file that the log4net configuration writes, newest first.
    /// </summary>
    public partial class SystemErrorsView : BaseView
    {
        public SystemErrorsView()
        {
            InitializeComponent();
        }

        public override string InstructionsFileName
        {
            get { return "System Log.rtf"; }
        }

        /// <summary>
        /// Lines look like "date|level|logger|message"; a line without the separators continues the
        /// entry above it (an exception's text).
        /// </summary>
        public override void Populate()
        {
            base.Populate();
            listLog.Items.Clear();
            var file = log4net.LogManager.GetRepository(typeof(BeldaRia.Model.Logging.Logger).Assembly).GetAppenders().OfType<FileAppender>().Select(a => a.File).FirstOrDefault();
            if (file == null || !File.Exists(file)) return;
            string[] lines;
            using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                lines = reader.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            }
            foreach (var entry in lines.Select(l => l.TrimEnd('\r').Split(new[] { '|' }, 4)).Where(p => p.Length == 4).Reverse())
            {
                listLog.Items.Add(new ListViewItem(entry));
            }
        }

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            Populate();
        }
    }
}
