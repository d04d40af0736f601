using System;
using System.Linq;
using System.Windows.Forms;
using BeldaRia.ControlPanel.Win;
using BeldaRia.ControlPanel.Win.UI;
using BeldaRia.ControlPanel.Win.UI.Controls;
using BeldaRia.ControlPanel.Win.UI.ServiceWizard;
using BeldaRia.ControlPanel.Win.UI.SettingsWizard;
using BeldaRia.Model;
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
            MonitorTests.SaveLogin(MonitorTests.User, MonitorTests.Password);
            Controller.LocalClientData.Username = MonitorTests.User;
            Controller.LocalClientData.Password = MonitorTests.Password;
            if (!Controller.ClientData.Account.HostedServices.Any(s => s.Name == "beldaria-batch"))
            {
                var batch = new ServiceWizardModel { AzureService = Controller.DefaultAzureContext.GetNewAzureServices(Controller.ClientData).Single() }.GetNewService();
                batch.Enabled = false;
                Controller.ClientData.Account.HostedServices.Add(batch);
            }
        }

        private static Role WebRole()
        {
            return Controller.ClientData.Account.HostedServices.Single(s => s.Name == "beldaria-web").HostedServiceDeployments[0].Roles.Single(r => r.Name == "WebRole");
        }

        [Fact]
        public void SignInChecksTheCredentialsAndSavesThem()
        {
            MonitorTests.SaveLogin("nobody", "");
            Controller.LocalClientData.Username = MonitorTests.User;
            Controller.LocalClientData.Password = "wrong";
            Assert.False(Controller.DoLogin());
            Controller.LocalClientData.Password = MonitorTests.Password;
            Assert.True(Controller.DoLogin());
            Assert.Equal(MonitorTests.User, new BeldaRia.Model.Local.ModelProvider().Load(true).Username);
        }

        [Fact]
        public void ConnectionSettingsGoBackIntoTheAccount()
        {
            var account = new Account { SubscriptionId = "sub", CertificateSerialNumber = "01", StorageName = "store", ScaleToScaleLag = 10, KeepCountersInSync = true };
            var model = new SettingsWizardModel();
            model.Import(account);
            model.StorageAccountName = "other";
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
            var model = new ServiceWizardModel { AzureService = AzureContextTests.Context().GetNewAzureServices(AzureContextTests.SampleUser()).Single() };
            Assert.Equal("Running", model.ProductionStatus);
            Assert.Equal("Missing", model.StagingStatus);
            model.Rules.Single(r => r.Rule.Name == "HighCPU").Selected = true;

            var service = model.GetNewService();
            var production = service.HostedServiceDeployments.Single(d => d.Name == "Production");
            Assert.True(production.Enabled);
            Assert.False(service.HostedServiceDeployments.Single(d => d.Name == "Staging").Enabled);
            var role = production.Roles.Single();
            Assert.Equal("BatchRole", role.Name);
            Assert.Equal("Average60CPUTime > 70", role.Rules.Single().Formula);
            Assert.Same(role.ManagedMetrics.Single(), role.RoleMetrics.Single().ManagedMetric);
        }

        [Fact]
        public void MainWindowOpensTheScreensOfTheExplorerNodes()
        {
            SignIn();
            Controller.RescanAzure();
            var main = new MainView();
            Controller.MainScreen = main;
            main.Show();
            try
            {
                var role = WebRole();
                Assert.True(role.IsAzureConnected);
                var rules = Controller.ShowRules(role);
                Assert.IsType<RulesView>(rules);
                Assert.Same(rules, Controller.ShowRules(role));
                Assert.Same(rules, Controller.GetActiveDocument());
                Assert.IsType<ManagedMetricListView>(Controller.ShowMetricManagement(role));
                Assert.IsType<RoleMetricsView>(Controller.ShowRoleMetrics(role));
                Assert.IsType<RoleView>(Controller.ShowRole(role));
                Assert.IsType<SystemSettingsView>(Controller.ShowDashboardSystemSettings());
                Assert.IsType<DashboardPerfmonView>(Controller.ShowDashboardPerfmon());
                Assert.IsType<FeedbackView>(Controller.ShowFeedbackView());
                Assert.IsType<SystemErrorsView>(Controller.ShowSystemErrors());
                Assert.IsType<DashboardView>(Controller.ShowSystemDashboard());

                Controller.SubmitFeedback("Scaling", "Works for us");
                var outbox = System.IO.Path.Combine(MonitorTests.HostsFolder, "ControlPanel", "outbox");
                Assert.Contains(System.IO.Directory.GetFiles(outbox).Select(System.IO.File.ReadAllText), m => m.Contains("Subject: Scaling") && m.Contains("Works for us"));
            }
            finally
            {
                main.Close();
            }
        }

        [Fact]
        public void SaveSendsTheAccountAndAcceptsTheChanges()
        {
            SignIn();
            var role = WebRole();
            int upper = role.UpperInstanceLimit;
            role.UpperInstanceLimit = upper + 1;
            try
            {
                Controller.SaveData();
                Assert.False(role.IsDirty);
                var client = ControlPanelModelRepository.GetClient(MonitorTests.User, MonitorTests.Password);
                var stored = client.GetClientData();
                ControlPanelModelRepository.CloseClient(client);
                Assert.Equal(upper + 1, stored.Account.HostedServices.Single(s => s.Name == "beldaria-web").HostedServiceDeployments[0].Roles.Single(r => r.Name == "WebRole").UpperInstanceLimit);
            }
            finally
            {
                MonitorTests.EditAccount(u => u.Account.HostedServices.Single(s => s.Name == "beldaria-web").HostedServiceDeployments[0].Roles.Single(r => r.Name == "WebRole").UpperInstanceLimit = upper);
            }
        }

        [Fact]
        public void DuplicateRawMetricIsRefused()
        {
            SignIn();
            var role = WebRole();
            var working = new ManagedMetric { MetricType = ManagedMetric.EnumMetricType.PerformanceCounter };
            var view = new ManagedMetricView { Context = working, ManagedMetrics = role.ManagedMetrics.ToList() };
            view.Populate();
            view.Show();
            var category = (ComboBox)view.Controls.Find("comboCategory", true)[0];
            var counter = (ComboBox)view.Controls.Find("comboCounter", true)[0];
            var instance = (ComboBox)view.Controls.Find("comboInstance", true)[0];
            category.SelectedItem = Controller.PerformanceCounterCategories.Single(c => c.Name == "Processor");
            counter.SelectedItem = counter.Items.Cast<PerformanceCounter>().Single(c => c.Name == "% Processor Time");
            instance.SelectedItem = "_Total";
            ((Button)view.Controls.Find("buttonOK", true)[0]).PerformClick();
            Assert.NotEqual(DialogResult.OK, view.DialogResult);

            instance.SelectedItem = "0";
            ((Button)view.Controls.Find("buttonOK", true)[0]).PerformClick();
            Assert.Equal(DialogResult.OK, view.DialogResult);
            Assert.Equal(@"\Processor(0)\% Processor Time", working.Name);
            view.Close();
        }

        [Fact]
        public void ChartsGroupTheCountsPerRole()
        {
            var counts = new[]
            {
                new InstanceCountStatisticsSerializable { RoleId = Guid.Empty, ServiceName = "svc", DeploymentName = "Production", RoleName = "Web", InstanceCount = 2, TimestampTicks = 1, TimestampDate = new DateTime(2026, 1, 1, 10, 0, 0) },
                new InstanceCountStatisticsSerializable { RoleId = Guid.Empty, ServiceName = "svc", DeploymentName = "Production", RoleName = "Web", InstanceCount = 3, TimestampTicks = 2, TimestampDate = new DateTime(2026, 1, 1, 11, 0, 0) },
                new InstanceCountStatisticsSerializable { RoleId = Guid.NewGuid(), ServiceName = "svc", DeploymentName = "Production", RoleName = "Worker", InstanceCount = 1, TimestampTicks = 1, TimestampDate = new DateTime(2026, 1, 1, 10, 0, 0) }
            };
            var current = new CurrentInstanceCountsChart();
            current.Populate(counts);
            Assert.Equal(new[] { @"svc\Production\Web=3", @"svc\Production\Worker=1" }, current.Counts.Select(c => c.Key + "=" + c.Value));
            var history = new HistoricalInstanceCountsChart();
            history.Populate(counts);
            Assert.Equal(new[] { 2, 3 }, history.Series[@"svc\Production\Web"].Select(p => p.Value));
        }
    }
}
