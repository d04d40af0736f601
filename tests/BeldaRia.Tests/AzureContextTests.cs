using System;
using System.Linq;
using BeldaRia.Model;
using BeldaRia.Model.Azure;
using BeldaRia.Model.Unmanaged;
using ServiceManagementHelper = BeldaRia.WindowsAzure.ServiceManagement.ServiceManagementHelper;
using Microsoft.WindowsAzure.Diagnostics;
using Microsoft.WindowsAzure.Diagnostics.Management;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BeldaRia.Tests
{
    /// <summary>
    /// Against the Service Management stand-in with its sample data, and Azurite.
    /// </summary>
    public class AzureContextTests
    {
        internal const string SubscriptionId = "1f0e5a3c-6b7d-4e21-9a4f-2c8d7e6b5a40";
        internal const string CertificateSerial = "4BE1DA01";
        internal const string WebDeploymentId = "5d8b3a2f0c1e4f6a9b7c2d1e0f3a4b5c";
        internal const string Cpu = @"\Processor(_Total)\% Processor Time";

        internal static AzureContext Context()
        {
            return new AzureContext { SubscriptionId = SubscriptionId, CertificateSerialNumber = CertificateSerial };
        }

        /// <summary>
        /// The sample account: beldaria-web's WebRole monitored with the CPU counter.
        /// </summary>
        internal static AccountUser SampleUser()
        {
            // With KeepCountersInSync true, AzurePushMetrics replaces an instance's counters. The
            // last step of the push test turns it off and sees the counters merged instead.
            var account = new Account { AccountID = Guid.NewGuid(), Name = "demo", SubscriptionId = SubscriptionId, CertificateSerialNumber = CertificateSerial, StorageName = MetricsTests.StorageName, KeepCountersInSync = true, TimeZoneName = "UTC" };
            var service = HostedService.Create();
            service.Name = "beldaria-web";
            service.Enabled = true;
            account.HostedServices.Add(service);
            // Index 0 of the deployments that HostedService.Create gives is used as production
            // throughout. The sync test expects index 1 to stay unconnected.
            var production = service.HostedServiceDeployments[0];
            production.Enabled = true;
            var role = production.CreateRole("WebRole");
            role.Enabled = true;
            var metric = role.CreateManagedMetric();
            metric.Name = Cpu;
            // This matches the 30-second SampleRate that the push test expects to be written for
            // the counter.
            metric.SamplingFrequency = 30;
            return new AccountUser { UserID = Guid.NewGuid(), UserName = "demo", Account = account };
        }

        internal static void ClearDiagnostics()
        {
            // CreateIfNotExists lets a fresh emulator work; deleting the blobs makes each test
            // start with no instance configured.
            var container = MetricsTests.Storage().CreateCloudBlobClient().GetContainerReference("wad-control-container");
            container.CreateIfNotExists();
            // A flat listing (true) yields every blob under the deployment-id prefix, at any
            // depth; only block blobs are deleted.
            foreach (var blob in container.ListBlobs(WebDeploymentId, true).OfType<Microsoft.WindowsAzure.Storage.Blob.CloudBlockBlob>())
            {
                blob.Delete();
            }
        }

        private static RoleInstanceDiagnosticManager Instance(string role, string instance)
        {
            return Microsoft.WindowsAzure.CloudStorageAccount.Parse(MetricsTests.ConnectionString).CreateRoleInstanceDiagnosticManager(WebDeploymentId, role, instance);
        }

        [Fact]
        public void IsValidOnlyForAKnownSubscriptionWithTheCertificate()
        {
            Assert.True(Context().IsValid);
            // An unknown subscription, a wrong serial and a missing serial each make the context
            // invalid.
            Assert.False(new AzureContext { SubscriptionId = Guid.NewGuid().ToString(), CertificateSerialNumber = CertificateSerial }.IsValid);
            Assert.False(new AzureContext { SubscriptionId = SubscriptionId, CertificateSerialNumber = "0BADC0DE" }.IsValid);
            Assert.False(new AzureContext { SubscriptionId = SubscriptionId }.IsValid);

            // A certificate that only the current user's store holds is found there.
            var makecert = System.Diagnostics.Process.Start(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "makecert.exe"),
                "-r -n \"CN=BeldaRia User Certificate\" -sr CurrentUser -ss My -# 199350786 " + System.IO.Path.Combine(System.IO.Path.GetTempPath(), "BeldaRiaUser.cer"));
            // makecert puts a self-signed certificate into CurrentUser\My and writes a copy to the
            // temp folder. Exit code 0 is checked before IsValid looks for it.
            makecert.WaitForExit();
            Assert.Equal(0, makecert.ExitCode);
            // The serial differs from CertificateSerial, so this holds only if IsValid searches
            // the current user's store too.
            Assert.True(new AzureContext { SubscriptionId = SubscriptionId, CertificateSerialNumber = "0BE1DA02" }.IsValid);
        }

        [Fact]
        public void StorageAccountsQueuesAndCountersTable()
        {
            var context = Context();
            Assert.Equal(new[] { MetricsTests.StorageName }, context.GetStorageAccountList());
            // A random suffix keeps the queue new on each run against the same storage.
            string queue = "jobs" + Guid.NewGuid().ToString("N").Substring(0, 8);
            MetricsTests.Storage().CreateCloudQueueClient().GetQueueReference(queue).CreateIfNotExists();
            Assert.Contains(queue, context.GetQueueList(MetricsTests.StorageName));

            MetricsTests.Storage().CreateCloudTableClient().GetTableReference("WADPerformanceCountersTable").CreateIfNotExists();
            Assert.True(context.IsCountersTableExist(MetricsTests.StorageName));
            // An account the subscription lacks gives false rather than an exception.
            Assert.False(context.IsCountersTableExist("nostorage"));
            Assert.Equal(MetricsTests.ConnectionString, context.GetStorageConnectionString(MetricsTests.StorageName, false));
        }

        [Fact]
        public void NewAzureServicesAreThoseTheAccountLacks()
        {
            // The sample user already has beldaria-web, so only the other service in the sample
            // data is new.
            var services = Context().GetNewAzureServices(SampleUser()).ToList();
            var service = Assert.Single(services);
            Assert.Equal("beldaria-batch", service.ServiceName);
            Assert.Equal("BatchRole", service.Deployments.Single().RoleList.Single().RoleName);
        }

        [Fact]
        public void AzureSyncLinksClearsAndReportsCounterErrors()
        {
            ClearDiagnostics();
            var user = SampleUser();
            var gone = HostedService.Create();
            gone.Name = "gone-service";
            gone.AzureService = new WindowsAzure.ServiceManagement.HostedService();
            user.Account.HostedServices.Add(gone);
            var production = user.Account.HostedServices[0].HostedServiceDeployments[0];
            var oldRole = production.CreateRole("OldRole");
            oldRole.AzureRole = new WindowsAzure.ServiceManagement.Role();
            var cpu = production.Roles[0].ManagedMetrics[0];

            Context().AzureSync(user);
            Assert.True(user.Account.HostedServices[0].IsAzureConnected);
            Assert.True(production.IsAzureConnected);
            Assert.False(user.Account.HostedServices[0].HostedServiceDeployments[1].IsAzureConnected);
            Assert.False(gone.IsAzureConnected);
            Assert.False(oldRole.IsAzureConnected);
            // The sync adds WorkerRole from the deployment but leaves it disabled.
            var worker = production.Roles.Single(r => r.Name == "WorkerRole");
            Assert.True(worker.IsAzureConnected);
            Assert.False(worker.Enabled);
            // No instance has a configuration blob yet, after ClearDiagnostics.
            Assert.Equal("No instances are tracking this counter", cpu.ErrorDisplay);

            var config = new DiagnosticMonitorConfiguration { PerformanceCounters = new PerformanceCountersBufferConfiguration() };
            config.PerformanceCounters.DataSources.Add(new PerformanceCounterConfiguration { CounterSpecifier = Cpu, SampleRate = TimeSpan.FromSeconds(30) });
            // One of WebRole's two instances now tracks the counter, which gives "1 out of 2".
            Instance("WebRole", "WebRole_IN_0").SetCurrentConfiguration(config);
            Context().AzureSync(user);
            Assert.Equal("Only 1 instances out of 2 are tracking this counter", cpu.ErrorDisplay);

            // IN_0's stored configuration keeps 30 seconds, so IN_1 at 60 seconds gives mismatched
            // frequencies.
            config.PerformanceCounters.DataSources[0].SampleRate = TimeSpan.FromSeconds(60);
            Instance("WebRole", "WebRole_IN_1").SetCurrentConfiguration(config);
            Context().AzureSync(user);
            Assert.Equal("Instances that are tracking this metric are not tracking it at the same polling frequency", cpu.ErrorDisplay);

            // A role that the deployment lacks has nothing to sync.
            Context().AzureSync(oldRole);
            Assert.False(oldRole.IsAzureConnected);
        }

        [Fact]
        public void PushMetricsWritesEachReadyInstancesConfiguration()
        {
            ClearDiagnostics();
            // A quota and an extra counter at 5 seconds on IN_1 show what the push replaces and
            // what it keeps.
            var stale = new DiagnosticMonitorConfiguration { OverallQuotaInMB = 100, PerformanceCounters = new PerformanceCountersBufferConfiguration() };
            stale.PerformanceCounters.DataSources.Add(new PerformanceCounterConfiguration { CounterSpecifier = @"\Memory\Available MBytes", SampleRate = TimeSpan.FromSeconds(5) });
            Instance("WebRole", "WebRole_IN_1").SetCurrentConfiguration(stale);
            var user = SampleUser();
            var context = Context();
            context.AzureSync(user);

            // 120 is in seconds; it becomes the 2-minute ScheduledTransferPeriod checked below.
            context.AzurePushMetrics(user, 120);
            foreach (var instance in new[] { "WebRole_IN_0", "WebRole_IN_1" })
            {
                var config = Instance("WebRole", instance).GetCurrentConfiguration();
                var counter = Assert.Single(config.PerformanceCounters.DataSources);
                Assert.Equal(Cpu, counter.CounterSpecifier);
                Assert.Equal(TimeSpan.FromSeconds(30), counter.SampleRate);
                Assert.Equal(TimeSpan.FromMinutes(2), config.PerformanceCounters.ScheduledTransferPeriod);
            }
            // Settings outside the performance counters survive the push.
            Assert.Equal(100, Instance("WebRole", "WebRole_IN_1").GetCurrentConfiguration().OverallQuotaInMB);
            // WorkerRole is disabled, so the push writes nothing for its instance.
            Assert.Null(Instance("WorkerRole", "WorkerRole_IN_0").GetCurrentConfiguration());

            DateTime changed = context.GetLastManagementChangeDate(user);
            Assert.True(changed > DateTime.UtcNow.AddMinutes(-5));
            // Waiting over a second means a rewrite of unchanged configuration would give a later
            // date than changed.
            System.Threading.Thread.Sleep(1100);
            context.AzurePushMetrics(user, 120);
            Assert.Equal(changed, context.GetLastManagementChangeDate(user));
            // An enabled role with no configuration blobs leaves the others' date.
            var worker = user.Account.HostedServices[0].HostedServiceDeployments[0].Roles.Single(r => r.Name == "WorkerRole");
            worker.Enabled = true;
            Assert.Equal(changed, context.GetLastManagementChangeDate(user));
            worker.Enabled = false;

            user.Account.KeepCountersInSync = false;
            Instance("WebRole", "WebRole_IN_1").SetCurrentConfiguration(stale);
            context.AzurePushMetrics(user, 120);
            // With sync off, the CPU counter is added beside the stale memory counter, giving 2
            // instead of 1.
            Assert.Equal(2, Instance("WebRole", "WebRole_IN_1").GetCurrentConfiguration().PerformanceCounters.DataSources.Count);
        }

        [Fact]
        public void ChangeInstanceCountScalesTheRoleAndRefusesAStaleCount()
        {
            var context = Context();
            // The current count passed is 5 while the deployment holds 1 WorkerRole instance, so
            // the change is refused.
            Assert.Throws<ApplicationException>(() => context.ChangeInstanceCount("beldaria-web", "production", "WorkerRole", 5, 2));
            string request = context.ChangeInstanceCount("beldaria-web", "production", "WorkerRole", 1, 3);
            Assert.False(string.IsNullOrEmpty(request));
            var deployment = context.GetDeployment("beldaria-web", "production");
            Assert.Equal(3, deployment.RoleInstanceList.Count(i => i.RoleName == "WorkerRole"));
            Assert.Equal(2, deployment.RoleInstanceList.Count(i => i.RoleName == "WebRole"));
            context.ChangeInstanceCount("beldaria-web", "production", "WorkerRole", 3, 1);
            Assert.Equal(1, context.GetDeployment("beldaria-web", "production").RoleInstanceList.Count(i => i.RoleName == "WorkerRole"));
        }

        [Fact]
        public void UnmanagedContextReadsTheService()
        {
            var unmanaged = new UnmanagedModelContext { AzureSubscriptionId = SubscriptionId, AzureServiceName = "beldaria-batch" };
            // The channel is built from the endpoint configuration named WindowsAzureEndPoint.
            var service = unmanaged.GetService(ServiceManagementHelper.CreateServiceManagementChannel("WindowsAzureEndPoint", null));
            Assert.Equal("beldaria-batch", service.Name);
        }
    }
}
