// Stands in for the Windows certificate dialog (System.Security's X509Certificate2UI), which Mono
// does not have: a modal WinForms list of the collection's certificates (subject, serial number,
// expiry, whether it has a private key) under the given title and message, with OK and Cancel.
// Only what Controller.PickCertificate calls.
using System.Windows.Forms;

namespace System.Security.Cryptography.X509Certificates
{
    public enum X509SelectionFlag
    {
        SingleSelection = 0
    }

    public static class X509Certificate2UI
    {
        /// <summary>
        /// The picked certificate, or an empty collection on Cancel.
        /// </summary>
        public static X509Certificate2Collection SelectFromCollection(X509Certificate2Collection certificates, string title, string message, X509SelectionFlag selectionFlag)
        {
            var picked = new X509Certificate2Collection();
            using (var dialog = new Form { Text = title, Size = new Drawing.Size(640, 360), StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false })
            {
                var list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };
                list.Columns.Add("Issued to", 300);
                list.Columns.Add("Serial number", 120);
                list.Columns.Add("Expires", 90);
                list.Columns.Add("Private key", 80);
                foreach (X509Certificate2 certificate in certificates)
                {
                    list.Items.Add(new ListViewItem(new[] { certificate.GetNameInfo(X509NameType.SimpleName, false), certificate.SerialNumber, certificate.NotAfter.ToShortDateString(), certificate.HasPrivateKey ? "Yes" : "No" }) { Tag = certificate });
                }
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
                buttons.Controls.AddRange(new Control[] { cancel, ok });
                var label = new Label { Dock = DockStyle.Top, Height = 44, Padding = new Padding(4), Text = message };
                dialog.Controls.AddRange(new Control[] { list, buttons, label });
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    foreach (ListViewItem item in list.SelectedItems)
                    {
                        picked.Add((X509Certificate2)item.Tag);
                    }
                }
            }
            return picked;
        }
    }
}
