// Stand-in for the Azure SDK 1.x diagnostics configuration (Microsoft.WindowsAzure.Diagnostics and
// .Diagnostics.Management): each role instance's configuration is kept as a blob under
// wad-control-container/<deployment>/<role>/<instance>, as the diagnostics agent reads it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Microsoft.WindowsAzure.Diagnostics.Management;

namespace Microsoft.WindowsAzure.Diagnostics
{
    public class PerformanceCounterConfiguration
    {
        public string CounterSpecifier { get; set; }
        public TimeSpan SampleRate { get; set; }
    }

    public class PerformanceCountersBufferConfiguration
    {
        public PerformanceCountersBufferConfiguration()
        {
            DataSources = new List<PerformanceCounterConfiguration>();
        }

        public IList<PerformanceCounterConfiguration> DataSources { get; private set; }
        public TimeSpan ScheduledTransferPeriod { get; set; }
    }

    public class DiagnosticMonitorConfiguration
    {
        public int OverallQuotaInMB { get; set; }
        public PerformanceCountersBufferConfiguration PerformanceCounters { get; set; }

        internal string ToXml()
        {
            var root = new XElement("ConfigRequest", new XElement("OverallQuotaInMB", OverallQuotaInMB));
            if (PerformanceCounters != null)
            {
                root.Add(new XElement("PerformanceCounters",
                    new XElement("ScheduledTransferPeriod", XmlConvert.ToString(PerformanceCounters.ScheduledTransferPeriod)),
                    PerformanceCounters.DataSources.Select(c => new XElement("PerformanceCounterConfiguration",
                        new XElement("CounterSpecifier", c.CounterSpecifier),
                        new XElement("SampleRate", XmlConvert.ToString(c.SampleRate))))));
            }
            return root.ToString();
        }

        internal static DiagnosticMonitorConfiguration FromXml(string xml)
        {
            var root = XElement.Parse(xml);
            var config = new DiagnosticMonitorConfiguration { OverallQuotaInMB = (int)root.Element("OverallQuotaInMB") };
            var counters = root.Element("PerformanceCounters");
            if (counters != null)
            {
                config.PerformanceCounters = new PerformanceCountersBufferConfiguration { ScheduledTransferPeriod = (TimeSpan)counters.Element("ScheduledTransferPeriod") };
                foreach (var c in counters.Elements("PerformanceCounterConfiguration"))
                {
                    config.PerformanceCounters.DataSources.Add(new PerformanceCounterConfiguration { CounterSpecifier = (string)c.Element("CounterSpecifier"), SampleRate = (TimeSpan)c.Element("SampleRate") });
                }
            }
            return config;
        }
    }
}

namespace Microsoft.WindowsAzure.Diagnostics.Management
{
    public class RoleInstanceDiagnosticManager
    {
        internal const string ControlContainer = "wad-control-container";
        private readonly Storage.Blob.CloudBlockBlob _blob;

        internal RoleInstanceDiagnosticManager(CloudStorageAccount account, string deploymentId, string roleName, string roleInstanceId)
        {
            var client = new Storage.Blob.CloudBlobClient(account.BlobEndpoint, account.Credentials.ToStorage());
            _blob = client.GetContainerReference(ControlContainer).GetBlockBlobReference(deploymentId + "/" + roleName + "/" + roleInstanceId);
        }

        /// <summary>
        /// Null when the instance has no configuration yet.
        /// </summary>
        public DiagnosticMonitorConfiguration GetCurrentConfiguration()
        {
            if (!_blob.Container.Exists() || !_blob.Exists()) return null;
            return DiagnosticMonitorConfiguration.FromXml(_blob.DownloadText());
        }

        public void SetCurrentConfiguration(DiagnosticMonitorConfiguration newConfiguration)
        {
            _blob.Container.CreateIfNotExists();
            _blob.UploadText(newConfiguration.ToXml());
        }
    }

    public class DeploymentDiagnosticManager
    {
        private readonly CloudStorageAccount _account;
        private readonly string _deploymentId;

        public DeploymentDiagnosticManager(CloudStorageAccount storageAccount, string deploymentId)
        {
            _account = storageAccount;
            _deploymentId = deploymentId;
        }

        public RoleInstanceDiagnosticManager GetRoleInstanceDiagnosticManager(string roleName, string roleInstanceId)
        {
            return new RoleInstanceDiagnosticManager(_account, _deploymentId, roleName, roleInstanceId);
        }
    }

    public static class CloudAccountDiagnosticMonitorExtensions
    {
        public static RoleInstanceDiagnosticManager CreateRoleInstanceDiagnosticManager(this CloudStorageAccount storageAccount, string deploymentId, string roleName, string roleInstanceId)
        {
            return new RoleInstanceDiagnosticManager(storageAccount, deploymentId, roleName, roleInstanceId);
        }
    }
}
