/*
 * Integration tests of one monitoring pass against the local Azure environment and the control
 * panel service, using the sample account demo. A test saves the local login with SaveLogin,
 * changes the stored account through EditAccount, writes CPU samples with
 * MetricsTests.WriteCounter, runs Pass and then checks the web role's instance count, the
 * execution history, the mail outbox, a published counter or the log. The tests share that stored
 * account and the web role's count of 2, so each finally block puts the settings and the count
 * back for the next test. Test order is set by StartBeforePasses, which puts the frequency test
 * first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using BeldaRia.LiveUpdate;
using BeldaRia.Model;
using BeldaRia.Model.Local;
using BeldaRia.Model.Logging;
using BeldaRia.Monitor.Sub;
using BeldaRia.WcfProxy;
using Microsoft.WindowsAzure.Diagnostics.Management;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace BeldaRia.Tests
{
    /// <summary>
    /// Runs the monitor's start first: it deletes the BeldaRia counter category before it reads the
    /// frequency, and under Mono a category that a pass in this process has published into cannot
    /// be deleted.
    /// </summary>
    public class StartBeforePasses : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            // OrderBy on a bool sorts false before true, so the one test with that name runs first
            // and the rest keep their relative order, as OrderBy is stable.
            return testCases.OrderBy(t => t.TestMethod.Method.Name != "MonitoringFrequencyIsClampedBetweenOneAndFiftyMinutes");
        }
    }

    /// <summary>
    /// The monitoring pass as the service runs it, against the stand-ins and Azurite, with the
    /// sample account "demo" (beldaria-web's WebRole: rules HighCPU "Average60CPUTime > 70" scaling
    /// up by one and LowCPU "Average60CPUTime &lt; 50" scaling down by one, limits 1 to 4).
    /// </summary>
    [TestCaseOrderer("BeldaRia.Tests.StartBeforePasses", "BeldaRia.Tests")]
    public class MonitorTests
    {
        internal const string User = "demo";
        internal const string Password = "demo123";
        /// <summary>
        /// Folder of the hosted services' files, two levels above the test binaries; the tests read
        /// the control panel's outbox, log and updates folders under it.
        /// </summary>
        internal static readonly string HostsFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", ".hosts");

        internal static void SaveLogin(string user, string password)
        {
            // Writes the local login that the monitor reads; a MonitoringFrequency of 60 lies
            // inside the clamp range, so the service's timer runs once a minute.
            new ModelProvider().Save(new AccountEx(null) { Username = user, Password = password, RememberLogin = true, MonitoringFrequency = 60 });
        }

        /// <summary>
        /// Changes the stored sample account through the service, as the control panel saves it.
        /// </summary>
        internal static void EditAccount(Action<AccountUser> edit)
        {
            // The whole client data is fetched, edited in memory and saved back in one call, and
            // the client is closed each time.
            var client = ControlPanelModelRepository.GetClient(User, Password);
            var data = client.GetClientData();
            edit(data);
            client.SaveClientData(data);
            ControlPanelModelRepository.CloseClient(client);
        }

        private static int WebInstances()
        {
            // Counts the WebRole instances of beldaria-web's production deployment as Azure
            // reports them; the sample starts at 2.
            return AzureContextTests.Context().GetDeployment("beldaria-web", "production").RoleInstanceList.Count(i => i.RoleName == "WebRole");
        }

        private static object Pass()
        {
            // Runs a single pass; the tests read a null result as a pass that stopped at the login
            // and a non-null one as a completed pass.
            return new MonitorServiceFunctions().Start(null);
        }

        private static void RestoreWebInstances()
        {
            int count = WebInstances();
            // Brings the web role back to the 2 instances the other tests start from, passing the
            // current and the wanted count.
            if (count != 2) AzureContextTests.Context().ChangeInstanceCount("beldaria-web", "production", "WebRole", count, 2);
        }

        private static Rule WebRule(AccountUser user, string name)
        {
            // Takes the first role of the first slot of the first service, which in the sample is
            // WebRole in Production, and finds the rule by name; Single fails if the name is
            // missing or repeated.
            return user.Account.HostedServices[0].HostedServiceDeployments[0].Roles[0].Rules.Single(r => r.Name == name);
        }

        [Fact]
        public void PassScalesTheRoleWhoseRuleFires()
        {
            SaveLogin(User, Password);
            // Beside it, an enabled staging slot that Azure does not have.
            EditAccount(u =>
            {
                // A lag of 0 lets this pass scale even when an earlier test scaled shortly before.
                u.Account.ScaleToScaleLag = 0;
                var staging = u.Account.HostedServices[0].HostedServiceDeployments[1];
                staging.Enabled = true;
                var role = staging.CreateRole("WebRole");
                role.Enabled = true;
                role.CreateManagedMetric().Name = AzureContextTests.Cpu;
            });
            // Samples of 80 and 90 average 85, above HighCPU's 70 and not below LowCPU's 50, so
            // only HighCPU fires and the count goes from 2 to 3.
            MetricsTests.WriteCounter(AzureContextTests.WebDeploymentId, "WebRole", "WebRole_IN_0", AzureContextTests.Cpu, 80);
            MetricsTests.WriteCounter(AzureContextTests.WebDeploymentId, "WebRole", "WebRole_IN_1", AzureContextTests.Cpu, 90);
            try
            {
                var pass = new MonitorServiceFunctions();
                Assert.NotNull(pass.Start(null));
                Assert.Equal(3, WebInstances());

                var client = ControlPanelModelRepository.GetClient(User, Password);
                // History is filtered by this pass's TransactionId so rows from other passes in
                // the last minute are not counted.
                var history = client.GetExecutionHistoryByRange(DateTime.UtcNow.AddMinutes(-1)).Where(h => h.TransactionId == pass.TransactionId).ToList();
                ControlPanelModelRepository.CloseClient(client);
                var scaled = history.Single(h => h.RuleName == "HighCPU");
                Assert.Equal("RequestCompleted", scaled.Request);
                Assert.Equal(2, scaled.OriginalInstanceCount);
                Assert.Equal(3, scaled.TargetInstanceCount);
                Assert.DoesNotContain(history, h => h.RuleName == "LowCPU");
            }
            finally
            {
                RestoreWebInstances();
                // Restores the lag of 10 and removes the staging role and slot setting so the
                // sample account is back as other tests expect.
                EditAccount(u =>
                {
                    u.Account.ScaleToScaleLag = 10;
                    u.Account.HostedServices[0].HostedServiceDeployments[1].Enabled = false;
                    u.Account.HostedServices[0].HostedServiceDeployments[1].Roles.Single().Delete();
                });
            }
        }

        [Fact]
        public void NoScalingWithinTheAccountsLagAfterTheLastOne()
        {
            SaveLogin(User, Password);
            EditAccount(u => u.Account.ScaleToScaleLag = 0);
            MetricsTests.WriteCounter(AzureContextTests.WebDeploymentId, "WebRole", "WebRole_IN_0", AzureContextTests.Cpu, 90);
            try
            {
                // The first pass scales 2 to 3 with no lag; with the lag back at 10 the second
                // pass, run right after, finds the last scaling within the lag and leaves 3.
                Pass();
                Assert.Equal(3, WebInstances());
                EditAccount(u => u.Account.ScaleToScaleLag = 10);
                Pass();
                Assert.Equal(3, WebInstances());
            }
            finally
            {
                RestoreWebInstances();
                EditAccount(u => u.Account.ScaleToScaleLag = 10);
            }
        }

        [Fact]
        public void FiredRuleWithEmailActionWritesToTheNotificationAddress()
        {
            SaveLogin(User, Password);
            EditAccount(u =>
            {
                // CurrentInstanceCount > 0 holds whenever the role has instances, so the rule
                // fires whatever the CPU; with scaling off and email on, its only effect is a
                // mail, and the count stays at 2.
                WebRule(u, "HighCPU").Formula = "CurrentInstanceCount > 0";
                WebRule(u, "HighCPU").ScaleActionEnabled = false;
                WebRule(u, "HighCPU").EmailActionEnabled = true;
            });
            MetricsTests.WriteCounter(AzureContextTests.WebDeploymentId, "WebRole", "WebRole_IN_0", AzureContextTests.Cpu, 80);
            try
            {
                Assert.NotNull(Pass());
                var outbox = Path.Combine(HostsFolder, "ControlPanel", "outbox");
                // The mail is picked by its subject among every file in the outbox; Single fails
                // if none or more than one matches.
                var mail = Directory.GetFiles(outbox).Select(File.ReadAllText).Single(m => m.Contains("Subject: BeldaRia rule HighCPU fired"));
                Assert.StartsWith("To: ops@example.com", mail);
                Assert.Contains("role WebRole of beldaria-web", mail);
                Assert.Contains("CurrentInstanceCount: 2", mail);
                Assert.Equal(2, WebInstances());
            }
            finally
            {
                EditAccount(u =>
                {
                    WebRule(u, "HighCPU").Formula = "Average60CPUTime > 70";
                    WebRule(u, "HighCPU").ScaleActionEnabled = true;
                    WebRule(u, "HighCPU").EmailActionEnabled = false;
                });
            }
        }

        /// <summary>
        /// Besides: the wanted counter reaches the role instances' diagnostics configuration, the
        /// aggregate is published as a local counter, the transferred rows are purged and the log
        /// reaches the service.
        /// </summary>
        [Fact]
        public void PassWithoutAFiringRuleLeavesTheCount()
        {
            SaveLogin(User, Password);
            EditAccount(u =>
            {
                // A threshold of 1000 is out of reach for a CPU percentage and 80 is not below
                // LowCPU's 50, so no rule fires; deleting transferred rows lets the test check the
                // purge.
                WebRule(u, "HighCPU").Formula = "Average60CPUTime > 1000";
                u.Account.DeleteCounterDataAfterTransfer = true;
            });
            // The appender is added to the root logger and the repository marked configured so the
            // pass's log lines go to the service, which writes them into the control panel's
            // log.txt checked below.
            var wcf = new WcfLogAppender();
            var hierarchy = (log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository();
            hierarchy.Root.AddAppender(wcf);
            hierarchy.Configured = true;
            try
            {
                MetricsTests.WriteCounter(AzureContextTests.WebDeploymentId, "WebRole", "WebRole_IN_0", AzureContextTests.Cpu, 80);
                Assert.NotNull(Pass());
                Assert.Equal(2, WebInstances());

                // The aggregate is read as the local BeldaRia counter whose instance name joins
                // role, service, slot and metric name, opened read-only.
                long published = new System.Diagnostics.PerformanceCounter("BeldaRia", "Aggregated Metrics", @"WebRole\beldaria-web\Production\Average60CPUTime", true).RawValue;
                Assert.InRange(published, 80, 95);
                // The diagnostics configuration of instance 0 holds exactly one data source, the
                // CPU counter the role's metric asks for.
                var config = Microsoft.WindowsAzure.CloudStorageAccount.Parse(MetricsTests.ConnectionString).CreateRoleInstanceDiagnosticManager(AzureContextTests.WebDeploymentId, "WebRole", "WebRole_IN_0").GetCurrentConfiguration();
                Assert.Equal(AzureContextTests.Cpu, config.PerformanceCounters.DataSources.Single().CounterSpecifier);
                // With DeleteCounterDataAfterTransfer on, no counter rows remain for the last five
                // minutes.
                Assert.Empty(new BeldaRia.Metrics.PerformanceCounterMetricDataSource(MetricsTests.ConnectionString).GetData(AzureContextTests.WebDeploymentId, "WebRole", DateTime.UtcNow.AddMinutes(-5), DateTime.UtcNow, new ManagedMetric { Name = AzureContextTests.Cpu }));
                Assert.Contains("Latest configuration data has been retrieved", File.ReadAllText(Path.Combine(HostsFolder, "ControlPanel", "logs", "log.txt")));
            }
            finally
            {
                // Removes the appender and clears the logger's service context set up for this
                // pass before restoring the rule and the purge setting.
                hierarchy.Root.RemoveAppender(wcf);
                Logger.Instance.GetDataServiceContext = null;
                EditAccount(u =>
                {
                    WebRule(u, "HighCPU").Formula = "Average60CPUTime > 70";
                    u.Account.DeleteCounterDataAfterTransfer = false;
                });
            }
        }

        [Fact]
        public void PassEndsWithoutCredentialsOrAzureSettings()
        {
            // An empty login and a wrong password both make the pass return null.
            SaveLogin("", "");
            Assert.Null(Pass());
            SaveLogin(User, "wrong");
            Assert.Null(Pass());

            SaveLogin(User, Password);
            // With an empty SubscriptionId the pass still completes but scales nothing, so a 95
            // sample leaves the count at 2.
            EditAccount(u => u.Account.SubscriptionId = "");
            try
            {
                MetricsTests.WriteCounter(AzureContextTests.WebDeploymentId, "WebRole", "WebRole_IN_0", AzureContextTests.Cpu, 95);
                Assert.NotNull(Pass());
                Assert.Equal(2, WebInstances());
            }
            finally
            {
                EditAccount(u => u.Account.SubscriptionId = AzureContextTests.SubscriptionId);
            }
        }

        [Fact]
        public void CycleWithNoSavedLoginIsRefusedLikeAWrongPassword()
        {
            SaveLogin(User, Password);
            // With the saved username and password removed from the registry, the update check
            // returns an empty string, the service client fails to authenticate and the pass
            // returns null, as with a wrong password.
            using (var saved = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Brironia\BeldaRia", true))
            {
                saved.DeleteValue("Username");
                saved.DeleteValue("Password");
            }
            Assert.Equal("", UpdateService.FindUpdates("BeldaRia.Monitor.Dll"));
            var client = (ServiceModelRepository.ControlPanelRepositoryClient)UpdateService.GetDataServiceContext();
            Assert.False(client.Authenticate());
            ControlPanelModelRepository.CloseClient(client);
            Assert.Null(Pass());
        }

        [Fact]
        public void NewerMonitorUpdateIsFoundAndInstalled()
        {
            SaveLogin(User, Password);
            Assert.Equal("", UpdateService.FindUpdates("BeldaRia.Monitor.Dll"));
            string folder = Path.Combine(HostsFolder, "ControlPanel", "updates", "BeldaRia.Monitor.Dll");
            Directory.CreateDirectory(folder);
            string installed = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BeldaRia.Monitor.Update.txt");
            try
            {
                using (var zip = ZipFile.Open(Path.Combine(folder, "9.0.0.0.zip"), ZipArchiveMode.Create))
                using (var writer = new StreamWriter(zip.CreateEntry("BeldaRia.Monitor.Update.txt").Open()))
                {
                    writer.Write("9.0");
                }
                string location = UpdateService.FindUpdates("BeldaRia.Monitor.Dll");
                Assert.EndsWith("9.0.0.0.zip", location);
                UpdateService.DownloadUpdates(location, "BeldaRia.Monitor", true);
                Assert.Equal("9.0", File.ReadAllText(installed));
            }
            finally
            {
                Directory.Delete(folder, true);
                File.Delete(installed);
            }
        }

        [Fact]
        public void MonitoringFrequencyIsClampedBetweenOneAndFiftyMinutes()
        {
            // Each pair is the saved frequency and the expected timer interval in milliseconds: 5
            // rises to 60000, 120 gives 120000 and 5000 is cut to 3000000, so the value is read as
            // seconds and clamped to one to fifty minutes.
            foreach (var frequency in new[] { new[] { 5, 60000 }, new[] { 120, 120000 }, new[] { 5000, 3000000 } })
            {
                new ModelProvider().Save(new AccountEx(null) { Username = User, Password = Password, MonitoringFrequency = frequency[0] });
                var service = new BeldaRia.Monitor.MonitorService();
                service.StartInteractive();
                // The timer is private, so it is read by reflection, and it is stopped at once so
                // no pass runs while the interval is checked.
                var timer = (System.Timers.Timer)typeof(BeldaRia.Monitor.MonitorService).GetField("heartBeatTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(service);
                timer.Stop();
                Assert.Equal(frequency[1], timer.Interval);
            }
        }

        /// <summary>
        /// Rows are action type, value, lower limit, upper limit and the expected target from a
        /// count of 1. Increase by 3 with upper 2 stops at 2; increase by 1 with upper 1 stays at
        /// 1; decrease by 3 stays at 1; a fixed 3 over an upper limit of 2 leaves 1; a fixed 2
        /// within 1 to 4 gives 2.
        /// </summary>
        [Theory]
        [InlineData(InstanceScaleType.EnumInstanceScaleType.IncreaseCount, 3, 0, 2, 2)]
        [InlineData(InstanceScaleType.EnumInstanceScaleType.IncreaseCount, 1, 0, 1, 1)]
        [InlineData(InstanceScaleType.EnumInstanceScaleType.DecreaseCount, 3, 0, 0, 1)]
        [InlineData(InstanceScaleType.EnumInstanceScaleType.SetFixedAmount, 3, 0, 2, 1)]
        [InlineData(InstanceScaleType.EnumInstanceScaleType.SetFixedAmount, 2, 1, 4, 2)]
        public void ScaleTargetKeepsWithinTheLimitsAndAboveOne(InstanceScaleType.EnumInstanceScaleType type, int value, int lower, int upper, int target)
        {
            var user = AzureContextTests.SampleUser();
            // The new WorkerRole starts at one instance, the OriginalInstanceCount checked below.
            var role = user.Account.HostedServices[0].HostedServiceDeployments[0].CreateRole("WorkerRole");
            role.LowerInstanceLimit = lower;
            role.UpperInstanceLimit = upper;
            var rule = role.CreateRule();
            rule.ScaleActionType = type;
            rule.ScaleActionValue = value;

            var functions = new MonitorServiceFunctions();
            // ExecuteScaleAction is private and reads the account from the running state, so
            // CurrentAccountUser is set on the State object by reflection before invoking it with
            // no metrics.
            var state = typeof(MonitorServiceFunctions).GetProperty("State", BindingFlags.NonPublic | BindingFlags.Instance);
            var running = state.GetValue(functions);
            running.GetType().GetProperty("CurrentAccountUser", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(running, user);
            var history = (BeldaRia.Model.Metrics.RuleExecutionHistorySerializable)typeof(MonitorServiceFunctions)
                .GetMethod("ExecuteScaleAction", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(functions, new object[] { rule, new BeldaRia.Model.Metrics.MetricSerializableCalculated[0] });
            try
            {
                Assert.Equal(1, history.OriginalInstanceCount);
                Assert.Equal(target, history.TargetInstanceCount);
                // A target of 1 leaves the count as it was, which the history records as
                // RequestIgnored; any other target is RequestCompleted.
                Assert.Equal(target == 1 ? "RequestIgnored" : "RequestCompleted", history.Request);
            }
            finally
            {
                // When the action scaled, WorkerRole is put back to 1 instance.
                if (target != 1) AzureContextTests.Context().ChangeInstanceCount("beldaria-web", "production", "WorkerRole", target, 1);
            }
        }
    }
}
