/*
 * Checks the metric readers and the metrics tables against local table and queue storage.
 * WriteCounter puts performance counter rows into WADPerformanceCountersTable, where the metric
 * managers and data sources read them back by deployment, role, counter and time window.
 * MetricsContext writes and reads the monthly raw metric tables. Each fact uses a fresh deployment
 * GUID or queue name, so rows from other runs do not match.
 */
using System;
using System.Linq;
using BeldaRia.Metrics;
using BeldaRia.Model;
using BeldaRia.Model.Metrics;
using Microsoft.WindowsAzure.Storage.Queue;
using Microsoft.WindowsAzure.Storage.Table;
using Xunit;

namespace BeldaRia.Tests
{
    /// <summary>
    /// Against Azurite, with rows written into WADPerformanceCountersTable as the diagnostics agent
    /// would write them.
    /// </summary>
    public class MetricsTests
    {
        internal const string StorageName = "beldariastore";
        internal const string StorageKey = "QmVsZGFSaWEgc2FtcGxlIHN0b3JhZ2UgYWNjb3VudCBrZXksIHNlcnZlZCBieSBBenVyaXRlIG9uIGxvb3BiYWNrLg==";
        internal const string ConnectionString = "AccountName=" + StorageName + ";AccountKey=" + StorageKey + ";DefaultEndpointsProtocol=http";

        /// <summary>
        /// The sample storage account at the endpoints that App.config names.
        /// </summary>
        internal static Microsoft.WindowsAzure.Storage.CloudStorageAccount Storage()
        {
            // The older parser supplies the endpoints, which are handed to the newer client's
            // account with the same name and key.
            var account = Microsoft.WindowsAzure.CloudStorageAccount.Parse(ConnectionString);
            return new Microsoft.WindowsAzure.Storage.CloudStorageAccount(new Microsoft.WindowsAzure.Storage.Auth.StorageCredentials(StorageName, StorageKey),
                account.BlobEndpoint, account.QueueEndpoint, account.TableEndpoint, null);
        }

        internal static void WriteCounter(string deploymentId, string role, string instance, string counter, double value)
        {
            var table = Storage().CreateCloudTableClient().GetTableReference("WADPerformanceCountersTable");
            table.CreateIfNotExists();
            // One tick value feeds both the partition key and EventTickCount, so the row's time
            // and its partition agree.
            long ticks = DateTime.UtcNow.Ticks;
            // The row key joins deployment, role, instance and a fresh GUID with triple
            // underscores, so repeated writes never replace each other.
            var row = new DynamicTableEntity("0" + ticks, string.Format("{0}___{1}___{2}___{3}", deploymentId, role, instance, Guid.NewGuid()));
            row.Properties["EventTickCount"] = new EntityProperty(ticks);
            row.Properties["DeploymentId"] = new EntityProperty(deploymentId);
            row.Properties["Role"] = new EntityProperty(role);
            row.Properties["RoleInstance"] = new EntityProperty(instance);
            row.Properties["CounterName"] = new EntityProperty(counter);
            row.Properties["CounterValue"] = new EntityProperty(value);
            table.Execute(TableOperation.InsertOrReplace(row));
        }

        private static ManagedMetric Cpu()
        {
            var metric = new ManagedMetric { MetricType = ManagedMetric.EnumMetricType.PerformanceCounter };
            metric.Name = @"\Processor(_Total)\% Processor Time";
            return metric;
        }

        [Fact]
        public void PerformanceCountersOfTheDeploymentRoleCounterAndWindowAreReturned()
        {
            string deployment = Guid.NewGuid().ToString("N");
            WriteCounter(deployment, "Web", "Web_IN_0", Cpu().Name, 80);
            WriteCounter(deployment, "Web", "Web_IN_1", Cpu().Name, 90);
            WriteCounter(deployment, "Worker", "Worker_IN_0", Cpu().Name, 10);
            WriteCounter(deployment, "Web", "Web_IN_0", @"\Memory\Available MBytes", 512);
            WriteCounter(Guid.NewGuid().ToString("N"), "Web", "Web_IN_0", Cpu().Name, 20);

            var manager = MetricManagerFactory.CreateMetricManager(ManagedMetric.EnumMetricType.PerformanceCounter);
            // Five minutes on either side of now covers the rows just written.
            var rows = manager.GetMetrics(deployment, "Web", ConnectionString, DateTime.UtcNow.AddMinutes(-5), DateTime.UtcNow.AddMinutes(5), Cpu()).ToList();
            // Only this deployment's two Web CPU rows come back. The Worker row, the memory row
            // and the other deployment's row are left out.
            Assert.Equal(new[] { 80.0, 90.0 }, rows.Select(r => r.CounterValue).OrderBy(v => v));
            Assert.All(rows, r => Assert.False(string.IsNullOrEmpty(r.RowKey)));

            // A window an hour in the past holds none of the rows.
            Assert.Empty(manager.GetMetrics(deployment, "Web", ConnectionString, DateTime.UtcNow.AddHours(-2), DateTime.UtcNow.AddHours(-1), Cpu()));

            // The history links the deployment's private ID to a model deployment, so the raw
            // metric takes that deployment's ID.
            var context = new[] { new DeploymentHistorySerializable(new BeldaRia.WindowsAzure.ServiceManagement.Deployment { PrivateID = deployment }, ModelTests.NewRole().HostedServiceDeployment) };
            var raw = rows[0].CreateSerializableRawMetric(context);
            Assert.Equal(context[0].DeploymentId, raw.DeploymentId);
            Assert.Equal(rows[0].PartitionKey, raw.PartitionKey);
            // With no matching history, the deployment ID is Guid.Empty.
            Assert.Equal(Guid.Empty, rows[0].CreateSerializableRawMetric(new DeploymentHistorySerializable[0]).DeploymentId);
        }

        [Fact]
        public void DeleteDataRemovesOnlyTheRowsItIsGiven()
        {
            string deployment = Guid.NewGuid().ToString("N");
            WriteCounter(deployment, "Web", "Web_IN_0", Cpu().Name, 1);
            WriteCounter(deployment, "Web", "Web_IN_1", Cpu().Name, 2);
            var source = new PerformanceCounterMetricDataSource(ConnectionString);
            var rows = source.GetData(deployment, "Web", DateTime.UtcNow.AddMinutes(-5), DateTime.UtcNow.AddMinutes(5), Cpu()).ToList();
            Assert.Equal(2, rows.Count);

            // A QueueLengthMetricData is passed in along with the row, and only the counter row
            // with value 1 is removed.
            new PerformanceCounterMetricDataSource(ConnectionString).DeleteData(rows.Where(r => r.CounterValue == 1).Concat(new IMetricData[] { new QueueLengthMetricData() }));
            var left = new PerformanceCounterMetricDataSource(ConnectionString).GetData(deployment, "Web", DateTime.UtcNow.AddMinutes(-5), DateTime.UtcNow.AddMinutes(5), Cpu()).ToList();
            Assert.Equal(2.0, left.Single().CounterValue);
        }

        [Fact]
        public void QueueLengthIsTheQueuesMessageCount()
        {
            string name = "orders" + Guid.NewGuid().ToString("N").Substring(0, 8);
            CloudQueue queue = Storage().CreateCloudQueueClient().GetQueueReference(name);
            queue.CreateIfNotExists();
            for (int i = 0; i < 3; i++) queue.AddMessage(new CloudQueueMessage("job " + i));

            var metric = new ManagedMetric { MetricType = ManagedMetric.EnumMetricType.QueueLength, StorageAccount = StorageName, QueueName = name };
            // Queue length yields a single row that holds the message count, labelled with the
            // deployment and role it was given.
            var rows = MetricManagerFactory.CreateMetricManager(metric.MetricType).GetMetrics("dep1", "Worker", ConnectionString, DateTime.UtcNow, DateTime.UtcNow, metric).ToList();
            var row = Assert.Single(rows);
            Assert.Equal(3, row.CounterValue);
            Assert.Equal("dep1", row.DeploymentId);
            Assert.Equal("Worker", row.Role);
            Assert.Equal(metric.Name, row.CounterName);
        }

        [Fact]
        public void MetricsContextReadsBackTheMonthlyTablesItWrites()
        {
            var account = Microsoft.WindowsAzure.CloudStorageAccount.Parse(ConnectionString);
            var date = new DateTime(2026, 3, 7, 10, 0, 0, DateTimeKind.Utc);
            // The table name is the core name followed by the year and two-digit month of the
            // date.
            string table = MetricsContext.GetTableName(MetricsContext.RawMetricsTableNameCore, date);
            Assert.Equal("RawMetrics202603", table);
            account.CreateCloudTableClient().CreateTableIfNotExist(table);

            var raw = new MetricStorageRaw(new MetricSerializableRaw { DeploymentId = Guid.NewGuid(), RoleName = "Web", MetricName = "cpu", InstanceName = "Web_IN_0", EntityValue = 42, TimestampDate = date });
            // The keys are derived from the row's own values before it is attached and written.
            raw.PartitionKey = raw.GetPartitionKey();
            raw.RowKey = raw.GetRowKey();
            var writer = new MetricsContext(account.TableEndpoint.AbsoluteUri, account.Credentials);
            writer.AttachTo(table, raw);
            writer.UpdateObject(raw);
            writer.SaveChanges();

            var reader = new MetricsContext(account.TableEndpoint.AbsoluteUri, account.Credentials);
            var read = reader.RawMetricsTable(date).Where(n => n.PartitionKey == raw.PartitionKey).ToList();
            Assert.Equal(42, Assert.Single(read).EntityValue);
            Assert.Equal(date.Ticks, read[0].TimestampTicks);
            // A month whose table was never created reads back empty.
            Assert.Empty(reader.RawMetricsTable(new DateTime(1999, 1, 1)));

            read[0].EntityValue = 43;
            reader.UpdateObject(read[0]);
            reader.SaveChanges();
            // A third context reads the new value, which shows the update reached storage.
            Assert.Equal(43, new MetricsContext(account.TableEndpoint.AbsoluteUri, account.Credentials).RawMetricsTable(date).Where(n => n.PartitionKey == raw.PartitionKey).Single().EntityValue);
        }
    }
}
