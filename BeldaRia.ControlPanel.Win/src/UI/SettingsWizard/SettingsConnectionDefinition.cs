/*
 * A WinForms wizard page that collects the Azure subscription ID, a management certificate and the
 * storage account to read counters from. The page and its controls share one model: binding
 * sources tie the text boxes, check box and combo selection to its properties. Connect builds an
 * AzureContext from those values and fills the account list behind the combo. Any credential
 * change sets Model.IsValid to false and calls OnDataChanged, so CanMoveNext and CanFinish are
 * checked again until Connect succeeds. Next and Finish first confirm the chosen account through
 * ValidateStorageAccount and only then call the base implementation.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BeldaRia.ControlPanel.Win.UI.WizardCore;
using BeldaRia.Model.Azure;
using BeldaRia.WindowsAzure.ServiceManagement;

namespace BeldaRia.ControlPanel.Win.UI.SettingsWizard
{
    /// <summary>
    /// Wizard page for the subscription ID, the management certificate and the storage account that
    /// holds the counters table. The page only allows moving on after a successful Connect and with
    /// an account selected.
    /// </summary>
    public class SettingsConnectionDefinition : SettingsWizardBase
    {
        /// <summary>
        /// Owns both binding sources through InitializeComponent, so Dispose releases them
        /// together.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private TextBox textSubscriptionID;
        private TextBox certificateLocationTextBox;
        private Button browseButton;
        private Button buttonConnect;
        private ComboBox comboBoxStorageAccounts;
        private CheckBox checkBoxSSL;
        /// <summary>
        /// Item list behind the storage combo; it is null whenever no valid Connect has filled it.
        /// </summary>
        private BindingSource storageServiceBindingSource;
        /// <summary>
        /// Two-way link between the controls and the wizard model passed to Populate.
        /// </summary>
        private BindingSource settingsWizardModelBindingSource;
        private Button buttonCreateCertificate;

        /// <summary>
        /// base.Populate runs first, then the bindings are pointed at the same context, so the
        /// controls show its saved values.
        /// </summary>
        public override void Populate(IWizardModel context)
        {
            base.Populate(context);
            settingsWizardModelBindingSource.DataSource = context;
            // Connects at once, so saved settings fill the account list without a click.
            // OnDataChanged then lets the wizard re-check CanMoveNext.
            Connect();

            OnDataChanged(this, null);

        }

        public SettingsConnectionDefinition()
        {
            InitializeComponent();
        }

        private void browseButton_Click(object sender, EventArgs e)
        {

            // A null result leaves the model and page unchanged.
            var certificate = Controller.PickCertificate();
            if (certificate != null)
            {
                // A certificate without a private key is rejected before the model is touched.
                if (!certificate.HasPrivateKey)
                {
                    MessageBox.Show(@"Certificate must have private key",
                                    "Error",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                Model.CertificateSerialNumber = certificate.SerialNumber;
                // Pushes the new model value to the disabled certificate textbox.
                settingsWizardModelBindingSource.ResetBindings(false);
                // Another certificate invalidates the earlier Connect, as a changed subscription ID does.
                Model.IsValid = false;
                OnDataChanged(this, null);
            }
        }

        private void buttonCreateCertificate_Click(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog dlg = new SaveFileDialog();
                // DefaultExt adds ".cer" when the user types a name without an extension.
                dlg.DefaultExt = "cer";
                dlg.Filter = "Certificate files (*.cer)|*.cer";
                dlg.FileName = "BeldaRiaCertificate.cer";
                DialogResult result = dlg.ShowDialog();
                if (result == DialogResult.OK)
                {
                    string fileName = dlg.FileName;
                    // The returned string goes into CertificateSerialNumber, the same property the
                    // browse path fills from the picked certificate.
                    string thumbPrint = Controller.CreateCertificate(fileName);

                    // An empty result is turned into an exception, so it reaches the same
                    // DisplayError path as other failures.
                    if (!String.IsNullOrEmpty(thumbPrint))
                    {
                        Model.CertificateSerialNumber = thumbPrint;
                        settingsWizardModelBindingSource.ResetBindings(false);
                        Model.IsValid = false;
                        OnDataChanged(this, null);

                        MessageBox.Show(
                            "Certificate has been created.\nPlease upload it to your Windows Azure account",
                            "Certificate generated", MessageBoxButtons.OK, MessageBoxIcon.Information);

                        // Opens the portal page so the new certificate can be uploaded before
                        // Connect is pressed.
                        Controller.OpenHyperlink("https://windows.azure.com/Cloud/Provisioning/Default.aspx");
                    }
                    else
                    {
                        throw new ApplicationException("Error occured generating certificate");
                    }
                }
            }
            catch (Exception ex)
            {
                // Dialog errors, creation errors and the empty-result exception all end up here.
                Controller.DisplayError(ex);
            }
        }

        private void buttonConnect_Click(object sender, EventArgs e)
        {

            // Connect catches its own exceptions, so the default cursor is normally restored
            // below.
            Cursor = Cursors.WaitCursor;
            // Clears the old list and selection first, so accounts from earlier credentials do not
            // remain if the new Connect fails.
            storageServiceBindingSource.DataSource = null;
            comboBoxStorageAccounts.SelectedValue = "";
            Connect();

            OnDataChanged(this, null);
            Cursor = Cursors.Default;


        }

        private void textSubscriptionID_Validated(object sender, EventArgs e)
        {
            // Changed credentials invalidate the earlier Connect, so Next and Finish stay disabled
            // until Connect is pressed again.
            Model.IsValid = false;
            OnDataChanged(this, null);

        }

        /// <summary>
        /// Does the same as the subscription handler when the certificate field loses focus after
        /// an edit.
        /// </summary>
        private void certificateLocationTextBox_Validated(object sender, EventArgs e)
        {
            Model.IsValid = false;
            OnDataChanged(this, null);

        }

        /// <summary>
        /// A different account does not touch the credentials, so only a re-check is triggered and
        /// IsValid stays as it is.
        /// </summary>
        private void comboBoxStorageAccounts_Validated(object sender, EventArgs e)
        {
            OnDataChanged(this, null);
        }

        public override string Description
        {
            get { return "SubscriptionID, Account certificate, and Storage Account must be entered"; }
        }

        public override string Instructions
        {
            get { return "Press Connect after specifying SubscriptionID and Azure Management X509 certificate.\n" +
                    "If you do not have a certificate, you can let BeldaRia create the certificate for you.\n" +
                    "Pick storage account that contains your metrics\n"+
                    "Your Azure certificate is NOT transferred to BeldaRia"; }
        }

        public override string Title
        {
            get { return "Azure Account information"; }
        }


        private void Connect()
        {

            try
            {
                // A fresh context on each call, so it always uses the current model values.
                var azureContext = new AzureContext();
                azureContext.CertificateSerialNumber = Model.CertificateSerialNumber;
                azureContext.SubscriptionId = Model.SubscriptionId;

                // An invalid context clears the list and skips the remote call.
                Model.IsValid = azureContext.IsValid;

                // On success, a returned list such as "acct1", "acct2" becomes two StorageService
                // items, and the combo shows and stores those names.
                if (Model.IsValid)
                {
                    // The list shows and selects the accounts by ServiceName, as the combo box is bound.
                    storageServiceBindingSource.DataSource = azureContext.GetStorageAccountList().Select(name => new StorageService { ServiceName = name }).ToList();
                }
                else
                {
                     storageServiceBindingSource.DataSource = null;
                }

            }
            catch (Exception ex)
            {
                // If the list call throws after IsValid was set, IsValid stays true. The cleared
                // list leaves SelectedItem null, however, so CanMoveNext still returns false.
                storageServiceBindingSource.DataSource = null;
                MessageBox.Show(@"Error occured while connecting to your Azure account"
                 + "\n" + ex.Message, @"Connection Error");
            }
            finally
            {
                // Makes the combo read the new or cleared list again, then repaints it.
                storageServiceBindingSource.ResetBindings(false);
                comboBoxStorageAccounts.Invalidate();

                // Copies the combo's selection into the model only when the model has no name yet.
                // A value already in the model is kept, while an untouched combo still leaves a
                // name behind. This runs on success and on failure.
                if (string.IsNullOrEmpty(Model.StorageAccountName) && comboBoxStorageAccounts.SelectedValue != null
                    && !String.IsNullOrEmpty(comboBoxStorageAccounts.SelectedValue.ToString()))
                {
                    Model.StorageAccountName = comboBoxStorageAccounts.SelectedValue.ToString();
                }
            }
        }


        /// <summary>
        /// Needs both a successful Connect and a selected account. CanFinish applies the same rule.
        /// </summary>
        public override bool CanMoveNext()
        {
            // SelectedItem is null whenever the list is empty, for example after a failed Connect.
            return Model.IsValid && comboBoxStorageAccounts.SelectedItem != null;
        }

        public override bool CanFinish()
        {
            return Model.IsValid && comboBoxStorageAccounts.SelectedItem != null;
        }

        public override void Next()
        {
            try
            {
                // CanMoveNext has already required a selected item before this runs.
                Cursor = Cursors.WaitCursor;
                // Lets the wait cursor paint before the blocking storage check.
                Application.DoEvents();
                // Declining the prompt throws, so base.Next is skipped. The finally restores the
                // cursor either way.
                if (ValidateStorageAccount(comboBoxStorageAccounts.SelectedValue.ToString()))
                {
                    base.Next();
                }
                else
                {
                    throw new ApplicationException("Invalid storage account");
                }
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            
        }

        /// <summary>
        /// Follows the same steps as Next but ends in base.Finish. Declining the prompt throws here
        /// too.
        /// </summary>
        public override void Finish()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                Application.DoEvents();
                if (ValidateStorageAccount(comboBoxStorageAccounts.SelectedValue.ToString()))
                {
                    base.Finish();
                }
                else
                {
                    throw new ApplicationException("Invalid storage account");
                }
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }


        /// <summary>
        /// Returns false only when the counters table is missing and the user answers No. It
        /// returns true when the table exists or the user answers Yes. Errors from
        /// IsCountersTableExist are not caught here, so they leave Next or Finish after the cursor
        /// is reset.
        /// </summary>
        private bool ValidateStorageAccount(string storageAccount)
        {

            bool tableExist = new AzureContext {CertificateSerialNumber = Model.CertificateSerialNumber,
                SubscriptionId = Model.SubscriptionId}.IsCountersTableExist(storageAccount);
            // A missing counters table is only a warning. Answering Yes accepts the account
            // anyway.
            if (!tableExist)
            {
                // The prompt names the chosen account and the fixed table name that was checked.
                DialogResult result = MessageBox.Show(String.Format(
                    "'{0}' storage account does not contain '{1}'.  This can happen if:\n\n" +
                    "'{0}' is not the same as the storage account specified in [DiagnosticsConnectionString] of your Azure ServiceConfiguration.cscfg file\n" +
                    " OR\n" +
                    " if the table has not yet been created by Azure.\n\n" +
                    "Are you sure you have specified the correct storage account?",
                    storageAccount, "WADPerformanceCountersTable"), "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.No)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The binding sources are released before the base class disposes the control itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls and their layout and binds them to the model. Subscription ID and
        /// certificate are bound to Text, the storage name to the combo's SelectedValue, and UseSSL
        /// to Checked. BeginInit and EndInit wrap the error provider and both binding sources, so
        /// their settings are applied together.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.textSubscriptionID = new TextBox();
            this.settingsWizardModelBindingSource = new BindingSource(this.components);
            this.certificateLocationTextBox = new TextBox();
            this.browseButton = new Button();
            this.buttonConnect = new Button();
            this.comboBoxStorageAccounts = new ComboBox();
            this.storageServiceBindingSource = new BindingSource(this.components);
            this.checkBoxSSL = new CheckBox();
            this.buttonCreateCertificate = new Button();
            Label label4 = new Label();
            Label certificateLocationLabel = new Label();
            Label label1 = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.settingsWizardModelBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.storageServiceBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // label4
            // 
            label4.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(9, 24);
            label4.Name = "label4";
            label4.Padding = new Padding(0, 5, 0, 5);
            label4.Size = new System.Drawing.Size(79, 23);
            label4.TabIndex = 15;
            label4.Text = "Subscription ID";
            // 
            // certificateLocationLabel
            // 
            certificateLocationLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            certificateLocationLabel.AutoSize = true;
            certificateLocationLabel.Location = new System.Drawing.Point(9, 58);
            certificateLocationLabel.Name = "certificateLocationLabel";
            certificateLocationLabel.Padding = new Padding(0, 5, 0, 5);
            certificateLocationLabel.Size = new System.Drawing.Size(97, 23);
            certificateLocationLabel.TabIndex = 12;
            certificateLocationLabel.Text = "Account Certificate";
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(8, 203);
            label1.Name = "label1";
            label1.Padding = new Padding(0, 5, 0, 5);
            label1.Size = new System.Drawing.Size(121, 49);
            label1.TabIndex = 19;
            label1.Text = "Storage Account\r\n(containing performance\r\ncounter information)";
            // 
            // textSubscriptionID
            // 
            this.textSubscriptionID.DataBindings.Add(new Binding("Text", this.settingsWizardModelBindingSource, "SubscriptionId", true));
            this.textSubscriptionID.Location = new System.Drawing.Point(145, 27);
            this.textSubscriptionID.Name = "textSubscriptionID";
            this.textSubscriptionID.Size = new System.Drawing.Size(276, 20);
            this.textSubscriptionID.TabIndex = 16;
            this.textSubscriptionID.Validated += new EventHandler(this.textSubscriptionID_Validated);
            // 
            // settingsWizardModelBindingSource
            // 
            this.settingsWizardModelBindingSource.DataSource = typeof(SettingsWizardModel);
            // 
            // certificateLocationTextBox
            // 
            this.certificateLocationTextBox.DataBindings.Add(new Binding("Text", this.settingsWizardModelBindingSource, "CertificateSerialNumber", true));
            this.certificateLocationTextBox.Enabled = false;
            this.certificateLocationTextBox.Location = new System.Drawing.Point(145, 61);
            this.certificateLocationTextBox.Name = "certificateLocationTextBox";
            this.certificateLocationTextBox.Size = new System.Drawing.Size(276, 20);
            this.certificateLocationTextBox.TabIndex = 13;
            this.certificateLocationTextBox.Validated += new EventHandler(this.certificateLocationTextBox_Validated);
            // 
            // browseButton
            // 
            this.browseButton.Location = new System.Drawing.Point(427, 59);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(227, 23);
            this.browseButton.TabIndex = 14;
            this.browseButton.Text = "Browse \"LocalMachine\" Certificate Store";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new EventHandler(this.browseButton_Click);
            // 
            // buttonConnect
            // 
            this.buttonConnect.Location = new System.Drawing.Point(143, 186);
            this.buttonConnect.Name = "buttonConnect";
            this.buttonConnect.Size = new System.Drawing.Size(160, 23);
            this.buttonConnect.TabIndex = 17;
            this.buttonConnect.Text = "&Connect to Azure";
            this.buttonConnect.UseVisualStyleBackColor = true;
            this.buttonConnect.Click += new EventHandler(this.buttonConnect_Click);
            // 
            // comboBoxStorageAccounts
            // 
            this.comboBoxStorageAccounts.DataBindings.Add(new Binding("SelectedValue", this.settingsWizardModelBindingSource, "StorageAccountName", true));
            this.comboBoxStorageAccounts.DataSource = this.storageServiceBindingSource;
            this.comboBoxStorageAccounts.DisplayMember = "ServiceName";
            this.comboBoxStorageAccounts.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxStorageAccounts.FormattingEnabled = true;
            this.comboBoxStorageAccounts.Location = new System.Drawing.Point(143, 215);
            this.comboBoxStorageAccounts.Name = "comboBoxStorageAccounts";
            this.comboBoxStorageAccounts.Size = new System.Drawing.Size(278, 21);
            this.comboBoxStorageAccounts.TabIndex = 18;
            this.comboBoxStorageAccounts.ValueMember = "ServiceName";
            this.comboBoxStorageAccounts.Validated += new EventHandler(this.comboBoxStorageAccounts_Validated);
            // 
            // storageServiceBindingSource
            // 
            this.storageServiceBindingSource.DataSource = typeof(StorageService);
            // 
            // checkBoxSSL
            // 
            this.checkBoxSSL.AutoSize = true;
            this.checkBoxSSL.DataBindings.Add(new Binding("Checked", this.settingsWizardModelBindingSource, "UseSSL", true));
            this.checkBoxSSL.Location = new System.Drawing.Point(144, 242);
            this.checkBoxSSL.Name = "checkBoxSSL";
            this.checkBoxSSL.Size = new System.Drawing.Size(241, 17);
            this.checkBoxSSL.TabIndex = 20;
            this.checkBoxSSL.Text = "Use SSL to download performance counters?";
            this.checkBoxSSL.UseVisualStyleBackColor = true;
            // 
            // buttonCreateCertificate
            // 
            this.buttonCreateCertificate.Location = new System.Drawing.Point(427, 88);
            this.buttonCreateCertificate.Name = "buttonCreateCertificate";
            this.buttonCreateCertificate.Size = new System.Drawing.Size(227, 23);
            this.buttonCreateCertificate.TabIndex = 21;
            this.buttonCreateCertificate.Text = "Create && Upload Self Signed Certificate";
            this.buttonCreateCertificate.UseVisualStyleBackColor = true;
            this.buttonCreateCertificate.Click += new EventHandler(this.buttonCreateCertificate_Click);
            // 
            // SettingsConnectionDefinition
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.buttonCreateCertificate);
            this.Controls.Add(this.checkBoxSSL);
            this.Controls.Add(label1);
            this.Controls.Add(this.comboBoxStorageAccounts);
            this.Controls.Add(this.buttonConnect);
            this.Controls.Add(label4);
            this.Controls.Add(certificateLocationLabel);
            this.Controls.Add(this.textSubscriptionID);
            this.Controls.Add(this.certificateLocationTextBox);
            this.Controls.Add(this.browseButton);
            this.Name = "SettingsConnectionDefinition";
            this.Size = new System.Drawing.Size(674, 275);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.settingsWizardModelBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.storageServiceBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
