/*
 * Exercises the control panel end to end. Each fact drives Controller's static members, its views
 * or its wizard models, then checks the account, the service's stored data, files, the monitor
 * service or the log. Controller's client data is static and carries over between facts, so SignIn
 * loads the sample login and adds the batch service if it is absent, and WebRole then looks up the
 * web role in that data. Views are shown before their controls are driven so that their handles
 * exist. The fact that saves the account puts the changed limit back in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BeldaRia.ControlPanel.Win;
using BeldaRia.ControlPanel.Win.UI;
using BeldaRia.ControlPanel.Win.UI.Controls;
using BeldaRia.ControlPanel.Win.UI.ServiceWizard;
using BeldaRia.ControlPanel.Win.UI.SettingsWizard;
using BeldaRia.Model;
using BeldaRia.Model.Logging;
using BeldaRia.Model.Metrics;
using BeldaRia.WcfProxy;
using Xunit;

namespace BeldaRia.Tests
{
    /// <summary>
    /// The control panel's jobs through Controller and its screens, under Xvfb, against the
    /// stand-ins with the sample account.
    /// </summary>
    public class ControlPanelTests
    {
        /// <summary>
        /// Signs in as the sample user and registers beldaria-batch (disabled) as the new-service
        /// wizard would, so that rescans open no wizard.
        /// </summary>
        private static void SignIn()
        {
            // Both the saved settings and Controller's local data get the sample credentials, so
            // calls that read either one see the same user.
            MonitorTests.SaveLogin(MonitorTests.User, MonitorTests.Password);
            Controller.LocalClientData.Username = MonitorTests.User;
            Controller.LocalClientData.Password = MonitorTests.Password;
            // The check keeps repeated sign-ins from adding the service twice, because
            // Controller.ClientData lives on across facts.
            if (!Controller.ClientData.Account.HostedServices.Any(s => s.Name == "beldaria-batch"))
            {
                // The wizard model gets the one new Azure service that the default context
                // reports, and Single throws if there are none or several. It then builds the
                // service as the wizard would.
                var batch = new ServiceWizardModel { AzureService = Controller.DefaultAzureContext.GetNewAzureServices(Controller.ClientData).Single() }.GetNewService();
                batch.Enabled = false;
                Controller.ClientData.Account.HostedServices.Add(batch);
            }
        }

        private static Role WebRole()
        {
            // Takes the first deployment of beldaria-web. Single throws if the service or its
            // WebRole is missing or duplicated, which fails the calling fact early.
            return Controller.ClientData.Account.HostedServices.Single(s => s.Name == "beldaria-web").HostedServiceDeployments[0].Roles.Single(r => r.Name == "WebRole");
        }

        [Fact]
        public void SignInChecksTheCredentialsAndSavesThem()
        {
            // A different saved login is written first, so the final check shows that DoLogin
            // itself saved the user name.
            MonitorTests.SaveLogin("nobody", "");
            Controller.LocalClientData.Username = MonitorTests.User;
            Controller.LocalClientData.Password = "wrong";
            // A wrong password must make DoLogin return false before the correct one succeeds.
            Assert.False(Controller.DoLogin());
            Controller.LocalClientData.Password = MonitorTests.Password;
            Assert.True(Controller.DoLogin());
            // Load(true) reads the saved settings back with the password decrypted; only the user
            // name is compared.
            Assert.Equal(MonitorTests.User, new BeldaRia.Model.Local.ModelProvider().Load(true).Username);
        }

        [Fact]
        public void ConnectionSettingsGoBackIntoTheAccount()
        {
            // ScaleToScaleLag and KeepCountersInSync are never touched on the model, so the last
            // two asserts show that Export keeps values the wizard did not change.
            var account = new Account { SubscriptionId = "sub", CertificateSerialNumber = "01", StorageName = "store", ScaleToScaleLag = 10, KeepCountersInSync = true };
            var model = new SettingsWizardModel();
            model.Import(account);
            model.StorageAccountName = "other";
            // PurgeTransferredMetrics is the model's side of what Export writes to
            // DeleteCounterDataAfterTransfer.
            model.PurgeTransferredMetrics = true;
            model.Export(account);
            Assert.Equal("other", account.StorageName);
            Assert.True(account.DeleteCounterDataAfterTransfer);
            Assert.True(account.KeepCountersInSync);
            Assert.Equal(10, account.ScaleToScaleLag);
        }

        [Fact]
        public void NewServiceWizardBuildsTheServiceWithTheChosenSamples()
        {
            // A fresh context and the sample user are used instead of Controller's, so this fact
            // needs no sign-in. Single requires exactly one new service.
            var model = new ServiceWizardModel { AzureService = AzureContextTests.Context().GetNewAzureServices(AzureContextTests.SampleUser()).Single() };
            Assert.Equal("Running", model.ProductionStatus);
            Assert.Equal("Missing", model.StagingStatus);
            // Only the HighCPU sample is selected, so the built role has exactly one rule.
            model.Rules.Single(r => r.Rule.Name == "HighCPU").Selected = true;

            var service = model.GetNewService();
            var production = service.HostedServiceDeployments.Single(d => d.Name == "Production");
            Assert.True(production.Enabled);
            Assert.False(service.HostedServiceDeployments.Single(d => d.Name == "Staging").Enabled);
            var role = production.Roles.Single();
            Assert.Equal("BatchRole", role.Name);
            Assert.Equal("Average60CPUTime > 70", role.Rules.Single().Formula);
            // The role metric must point at the same ManagedMetric instance that the role holds,
            // not at an equal copy.
            Assert.Same(role.ManagedMetrics.Single(), role.RoleMetrics.Single().ManagedMetric);

            // The low CPU rule alone brings the aggregated metric its formula names.
            model = new ServiceWizardModel { AzureService = model.AzureService };
            // A new model over the same Azure service is used so that LowCPU is the only
            // selection.
            model.Rules.Single(r => r.Rule.Name == "LowCPU").Selected = true;
            role = model.GetNewService().HostedServiceDeployments.Single(d => d.Name == "Production").Roles.Single();
            Assert.Equal("Average60CPUTime < 50", role.Rules.Single().Formula);
            // The aggregated metric is named after the identifier that the formula uses.
            Assert.Equal("Average60CPUTime", role.RoleMetrics.Single().Name);
            Assert.Same(role.ManagedMetrics.Single(), role.RoleMetrics.Single().ManagedMetric);
        }

        [Fact]
        public void MainWindowOpensTheScreensOfTheExplorerNodes()
        {
            SignIn();
            // RescanAzure runs after SignIn, so the account it scans already holds beldaria-batch.
            Controller.RescanAzure();
            var main = new MainView();
            // Controller.MainScreen is assigned and shown before any Show call below, because
            // those calls and GetActiveDocument work through it.
            Controller.MainScreen = main;
            main.Show();
            try
            {
                var role = WebRole();
                // The rescan must have matched the role to its live Azure counterpart.
                Assert.True(role.IsAzureConnected);
                var rules = Controller.ShowRules(role);
                Assert.IsType<RulesView>(rules);
                // A second ShowRules for the same role returns the view that is already open, and
                // that view is the active document.
                Assert.Same(rules, Controller.ShowRules(role));
                Assert.Same(rules, Controller.GetActiveDocument());
                Assert.IsType<ManagedMetricListView>(Controller.ShowMetricManagement(role));
            }
            finally
            {
                // Closing in finally keeps a failed assert from leaving the main window open for
                // later facts.
                main.Close();
            }
        }

        [Fact]
        public void SaveSendsTheAccountAndAcceptsTheChanges()
        {
            SignIn();
            var role = WebRole();
            // The old limit is kept so the finally block can restore it in the service's stored
            // account.
            int upper = role.UpperInstanceLimit;
            role.UpperInstanceLimit = upper + 1;
            try
            {
                // SaveData sends the account and clears the dirty flag that the change above set.
                Controller.SaveData();
                Assert.False(role.IsDirty);
                // A separate client reads what the service stored, apart from Controller's cached
                // data, and is closed once the data is read.
                var client = ControlPanelModelRepository.GetClient(MonitorTests.User, MonitorTests.Password);
                var stored = client.GetClientData();
                ControlPanelModelRepository.CloseClient(client);
                var storedRole = stored.Account.HostedServices.Single(s => s.Name == "beldaria-web").HostedServiceDeployments[0].Roles.Single(r => r.Name == "WebRole");
                Assert.Equal(upper + 1, storedRole.UpperInstanceLimit);
                // The read-back rule's Role must be the very role it sits under, so the returned
                // object graph keeps its back references.
                Assert.Same(storedRole, storedRole.Rules[0].Role);
            }
            finally
            {
                // EditAccount changes the stored account directly, which undoes the raised limit
                // even when an assert failed.
                MonitorTests.EditAccount(u => u.Account.HostedServices.Single(s => s.Name == "beldaria-web").HostedServiceDeployments[0].Roles.Single(r => r.Name == "WebRole").UpperInstanceLimit = upper);
            }
        }

        [Fact]
        public void DuplicateRawMetricIsRefused()
        {
            SignIn();
            var role = WebRole();
            // Only the metric type is set, so the dialog builds the name from the chosen category,
            // counter and instance.
            var working = new ManagedMetric { MetricType = ManagedMetric.EnumMetricType.PerformanceCounter };
            // The view checks against a copy of the role's metrics. The refused first OK shows
            // that this list already holds the _Total processor counter.
            var view = new ManagedMetricView { Context = working, ManagedMetrics = role.ManagedMetrics.ToList() };
            view.Populate();
            view.Show();
            var category = (ComboBox)view.Controls.Find("comboCategory", true)[0];
            var counter = (ComboBox)view.Controls.Find("comboCounter", true)[0];
            var instance = (ComboBox)view.Controls.Find("comboInstance", true)[0];
            // The counter list is read after the category is chosen, so the order of these
            // selections matters.
            category.SelectedItem = Controller.PerformanceCounterCategories.Single(c => c.Name == "Processor");
            counter.SelectedItem = counter.Items.Cast<PerformanceCounter>().Single(c => c.Name == "% Processor Time");
            instance.SelectedItem = "_Total";
            ((Button)view.Controls.Find("buttonOK", true)[0]).PerformClick();
            // Any DialogResult other than OK means the dialog refused and stayed open.
            Assert.NotEqual(DialogResult.OK, view.DialogResult);

            instance.SelectedItem = "0";
            ((Button)view.Controls.Find("buttonOK", true)[0]).PerformClick();
            Assert.Equal(DialogResult.OK, view.DialogResult);
            // The name takes the counter path form \Category(instance)\Counter, here with instance
            // 0.
            Assert.Equal(@"\Processor(0)\% Processor Time", working.Name);
            view.Close();
        }

        [Fact]
        public void FeedbackReachesTheService()
        {
            SignIn();
            Controller.SubmitFeedback("Scaling", "Works for us");
            // Feedback is expected as a mail file in the control panel's outbox under the hosts
            // folder. Any file that holds both the subject header and the body text passes.
            var outbox = Path.Combine(MonitorTests.HostsFolder, "ControlPanel", "outbox");
            Assert.Contains(Directory.GetFiles(outbox).Select(File.ReadAllText), m => m.Contains("Subject: Scaling") && m.Contains("Works for us"));
        }

        private static void Handle(Control control, string handler, EventArgs e)
        {
            // Calls a private instance handler by name, with the control as sender, so events can
            // be fed without a real keyboard. GetMethod returns null for an unknown name, and
            // Invoke then throws.
            control.GetType().GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(control, new object[] { control, e });
        }

        [Fact]
        public void RuleDialogWritesTheRule()
        {
            // The role gets one metric named Average60CPUTime, which the formula list later
            // offers.
            var role = ModelTests.NewRole();
            role.CreateRoleMetric().Name = "Average60CPUTime";
            var rule = role.CreateRule();
            var view = new RuleView { ObjectContext = rule, RoleMetrics = role.RoleMetrics, TimeZoneName = "UTC" };
            view.Populate();
            view.Show();
            var ok = (Button)view.Controls.Find("buttonOK", true)[0];
            // The new rule has no name yet, so OK must be refused.
            ok.PerformClick();
            Assert.NotEqual(DialogResult.OK, view.DialogResult);

            view.Controls.Find("textName", true)[0].Text = "HighCPU";
            // Typed into the formula box: a space opens the list, "av" picks Average60CPUTime,
            // Backspace takes the "v" back and Return puts the name in place of the "a".
            var formula = (Intellisense)view.Controls.Find("textFormula", true)[0];
            // SelectionStart 28 sits just after "and". The typed space and letter land there,
            // which gives "and a > 70" once Backspace has run.
            formula.Text = "CurrentInstanceCount < 4 and > 70";
            formula.SelectionStart = 28;
            // A space in PreviewKeyDown opens the suggestion list before the keys below are fed to
            // it.
            Handle(formula, "Intellisense_PreviewKeyDown", new PreviewKeyDownEventArgs(Keys.Space));
            foreach (var key in new[] { Keys.Space, Keys.A, Keys.V, Keys.Back, Keys.Return })
            {
                if (key == Keys.Return)
                {
                    // Return reaches the dialog's key handling first, as the message loop sends it
                    // (WM_KEYDOWN); the dialog leaves it to the list.
                    var list = formula.Controls.Find("lbIntelli", true)[0];
                    // The message is built for the list's handle, so PreProcessMessage runs the
                    // dialog's key handling as a real Return would.
                    var keyDown = Message.Create(list.Handle, 0x100, (IntPtr)Keys.Return, IntPtr.Zero);
                    // False means no parent consumed Return, and the unchanged DialogResult shows
                    // that OK did not fire.
                    Assert.False(list.PreProcessMessage(ref keyDown));
                    Assert.NotEqual(DialogResult.OK, view.DialogResult);
                }
                // Each key goes through KeyPress and then KeyUp. Letters are sent in lower case,
                // Backspace as '\b' and Return as '\r'.
                Handle(formula, "lbIntelli_KeyPress", new KeyPressEventArgs(key == Keys.Back ? '\b' : key == Keys.Return ? '\r' : char.ToLower((char)key)));
                Handle(formula, "lbIntelli_KeyUp", new KeyEventArgs(key));
                // After Backspace only the "a" remains; this is checked before Return replaces it.
                if (key == Keys.Back) Assert.Equal("CurrentInstanceCount < 4 and a > 70", formula.Text);
            }
            ((CheckBox)view.Controls.Find("checkScale", true)[0]).Checked = true;
            ((ComboBox)view.Controls.Find("comboScaleType", true)[0]).SelectedItem = InstanceScaleType.List.First(t => t.InstanceScale == InstanceScaleType.EnumInstanceScaleType.IncreaseCount);
            ((NumericUpDown)view.Controls.Find("numericScaleValue", true)[0]).Value = 2;
            ((CheckBox)view.Controls.Find("checkEmail", true)[0]).Checked = true;
            // OK is clicked before Close, so the result and the rule's fields come from the
            // accepted dialog.
            ok.PerformClick();
            view.Close();
            Assert.Equal(DialogResult.OK, view.DialogResult);
            Assert.Equal("HighCPU", rule.Name);
            // Return put the full metric name in place of the typed "a".
            Assert.Equal("CurrentInstanceCount < 4 and Average60CPUTime > 70", rule.Formula);
            Assert.True(rule.ScaleActionEnabled);
            Assert.Equal(InstanceScaleType.EnumInstanceScaleType.IncreaseCount, rule.ScaleActionType);
            Assert.Equal(2, rule.ScaleActionValue);
            Assert.True(rule.EmailActionEnabled);
        }

        /// <summary>
        /// The counts and the history are recorded through the service as the monitor records them.
        /// </summary>
        [Fact]
        public void DashboardLoadsTheCountsAndTheRuleHistoryFromTheService()
        {
            SignIn();
            var role = WebRole();
            var client = ControlPanelModelRepository.GetClient(MonitorTests.User, MonitorTests.Password);
            MetricSerializableCalculated[] aggregated;
            Guid transaction;
            // The count carries the web role's deployment and role IDs, so the dashboard can tie
            // it to the signed-in account.
            var count = new InstanceCountStatisticsSerializable { AccountId = Controller.ClientData.AccountID, ServiceName = "beldaria-web", DeploymentName = "Production", DeploymentId = role.HostedServiceDeploymentID, RoleName = "WebRole", RoleId = role.RoleID, InstanceCount = 2, TimestampDate = DateTime.UtcNow };
            // ProcessMetrics returns the transaction ID that RecordScalingEvents needs, so the two
            // calls must run in this order.
            client.ProcessMetrics(out aggregated, out transaction, new MetricSerializableRaw[0], new[] { count }, new DeploymentHistorySerializable[0], "1.0");
            var history = new RuleExecutionHistorySerializable { ServiceName = "beldaria-web", DeploymentName = "Production", DeploymentId = role.HostedServiceDeploymentID, RoleName = "WebRole", RoleId = role.RoleID, RuleName = "DashboardRule", Request = "RequestIgnored", OriginalInstanceCount = 2, TargetInstanceCount = 2, TimestampDate = DateTime.UtcNow };
            client.RecordScalingEvents(new[] { history }, transaction);
            ControlPanelModelRepository.CloseClient(client);

            var view = new DashboardView();
            view.Show();
            // The history list fills in after Populate returns, so the loop below pumps messages
            // while it waits.
            view.Populate();
            var list = (ListView)view.Controls.Find("listViewRuleExecutionHistory", true)[0];
            var chart = (CurrentInstanceCountsChart)view.Controls.Find("currentInstanceCountsChart", true)[0];
            // Up to 300 rounds of 50 ms, about 15 seconds. Messages are pumped until some row's
            // third column names the recorded rule, and the assert below fails if none ever does.
            for (int i = 0; i < 300 && list.Items.Cast<ListViewItem>().All(n => n.SubItems[2].Text != "DashboardRule"); i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
            view.Close();
            Assert.Contains(list.Items.Cast<ListViewItem>(), n => n.SubItems[2].Text == "DashboardRule");
            // Chart counts are keyed by service, deployment and role joined with backslashes.
            Assert.Contains(chart.Counts, c => c.Key == @"beldaria-web\Production\WebRole" && c.Value == 2);
        }

        /// <summary>
        /// A certificate made by Create, then picked with Browse on the connection page (a timer on
        /// this thread answers the modal dialog as the user would), keeps the page's storage account.
        /// </summary>
        [Fact]
        public void CreatedCertificateConnectsAndIsPickedOnTheConnectionPage()
        {
            string file = Path.Combine(Path.GetTempPath(), "BeldaRiaCertificate.cer");
            // CreateCertificate writes the certificate to the file and returns its serial. That
            // serial must match the file's serial and validate against the sample subscription.
            string serial = Controller.CreateCertificate(file);
            Assert.Equal(serial, new System.Security.Cryptography.X509Certificates.X509Certificate2(file).SerialNumber);
            Assert.True(new BeldaRia.Model.Azure.AzureContext { SubscriptionId = AzureContextTests.SubscriptionId, CertificateSerialNumber = serial }.IsValid);

            var model = new SettingsWizardModel();
            // The imported storage name lets the later assert show that Browse changes only the
            // certificate.
            model.Import(new Account { SubscriptionId = AzureContextTests.SubscriptionId, CertificateSerialNumber = AzureContextTests.CertificateSerial, StorageName = MetricsTests.StorageName });
            var page = new SettingsConnectionDefinition();
            // The page sits in a shown form, so its controls have handles before Populate and the
            // modal dialog.
            new Form { Controls = { page } }.Show();
            page.Populate(model);
            // A Windows Forms timer ticks on this thread's message loop. That loop keeps running
            // inside the modal dialog Browse opens, so a tick can answer it.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                // The dialog is answered once its list is up and holds the selection; until then the
                // next tick tries again.
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Text == "Pick Certificate");
                var list = dialog == null ? null : dialog.Controls.OfType<ListView>().Single();
                if (list == null || !list.IsHandleCreated) return;
                // Selects the row whose second column holds the new serial; Single throws if that
                // row is missing.
                list.Items.Cast<ListViewItem>().Single(item => item.SubItems[1].Text == serial).Selected = true;
                if (list.SelectedItems.Count != 1) return;
                // The timer stops before OK is clicked, so no later tick acts on a closed dialog.
                timer.Stop();
                ((Button)dialog.AcceptButton).PerformClick();
            };
            timer.Start();
            // Browse is reached through its private click handler, which returns once the timer
            // has accepted the dialog.
            typeof(SettingsConnectionDefinition).GetMethod("browseButton_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(page, new object[] { null, EventArgs.Empty });
            Assert.Equal(serial, model.CertificateSerialNumber);
            Assert.Equal(MetricsTests.StorageName, model.StorageAccountName);

            // With the account's counters table there, Next moves on with no question box; a box
            // that comes up is answered No, which keeps the page.
            MetricsTests.Storage().CreateCloudTableClient().GetTableReference("WADPerformanceCountersTable").CreateIfNotExists();
            var question = new Timer { Interval = 200 };
            question.Tick += (sender, e) =>
            {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Text == "Confirmation");
                // Setting DialogResult on the modal box closes it with No.
                if (box != null) box.DialogResult = DialogResult.No;
            };
            question.Start();
            bool movedNext = false;
            // The MovedNext event is the only sign that Next went forward, so a flag records it.
            page.MovedNext += (sender, e) => movedNext = true;
            try
            {
                page.Next();
            }
            finally
            {
                // The question timer stops even if Next throws.
                question.Stop();
            }
            Assert.True(movedNext);
        }

        [Fact]
        public void SystemSettingsStartAndStopTheMonitorServiceAndSetItsStartupType()
        {
            Controller.SetStatusBeldaRiaMonitor("Manual");
            Assert.Equal("Manual", Controller.GetBeldaRiaMonitorStartupType());
            Controller.SetStatusBeldaRiaMonitor("Automatic");
            // Setting Automatic reads back as "Auto", the name the startup type query returns.
            Assert.Equal("Auto", Controller.GetBeldaRiaMonitorStartupType());

            // Start, restart and stop run in this order, with the status read after each. The
            // monitor is left stopped.
            Controller.StartBeldaRiaMonitor();
            Assert.Equal("Running", Controller.GetBeldaRiaMonitorStatus());
            Controller.RestartBeldaRiaMonitor();
            Assert.Equal("Running", Controller.GetBeldaRiaMonitorStatus());
            Controller.StopBeldaRiaMonitor();
            Assert.Equal("Stopped", Controller.GetBeldaRiaMonitorStatus());
        }

        [Fact]
        public void SystemLogShowsTheEntriesOfTheLogFile()
        {
            var hierarchy = (log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository();
            // Uses the control panel's own config, so the logger writes to the log file that
            // SystemErrorsView reads.
            log4net.Config.XmlConfigurator.Configure(hierarchy, new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BeldaRia.ControlPanel.Win.exe.config")));
            try
            {
                // A fresh GUID makes the message unique, so entries from earlier runs cannot match
                // it.
                string message = "Connection check " + Guid.NewGuid();
                Logger.Instance.WriteError<ControlPanelTests>(message);
                var view = new SystemErrorsView();
                view.Populate();
                // The first row must be the newest entry, with the level in the second column and
                // the message in the fourth.
                var entry = ((ListView)view.Controls.Find("listLog", true)[0]).Items[0];
                Assert.Equal("ERROR", entry.SubItems[1].Text);
                Assert.Equal(message, entry.SubItems[3].Text);
            }
            finally
            {
                // Resetting the configuration keeps this file setup from reaching later facts.
                hierarchy.ResetConfiguration();
            }
        }
    }
}
