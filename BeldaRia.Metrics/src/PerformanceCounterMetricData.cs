/*
 * Represents one performance counter row read from the diagnostics table and turns it into a
 * serializable raw metric. The conversion finds the internal deployment id by matching the Azure
 * deployment id, then copies the values, the keys and a UTC time derived from the ticks. It also
 * supplies a local category, counter and instance name built from the reading.
 */
using System;
using System.Linq;
using Microsoft.WindowsAzure.Diagnostics;
using BeldaRia.Model.Metrics;
using BeldaRia.Model.Logging;
using System.Collections.Concurrent;

namespace BeldaRia.Metrics
{
    public class PerformanceCounterMetricData : IMetricData, ILocalCounterInfo
    {
        public long EventTickCount { get; set; }
        public string DeploymentId { get; set; }
        public string Role { get; set; }
        public string RoleInstance { get; set; }


        public string CounterName { get; set; }

        public double CounterValue { get; set; }


        #region IMetricData Members
        public System.DateTime Timestamp { get; set; }
        #endregion

        #region ITableStorageEntity Members

        public string PartitionKey{get;set;}
        public string RowKey { get; set; }
        #endregion

        #region IMetricData Members
        public MetricSerializableRaw CreateSerializableRawMetric(DeploymentHistorySerializable[] deploymentContext)
        {           
            // FirstOrDefault yields Guid.Empty when no history entry has a matching
            // AzureDeploymentId, and a null deploymentContext throws.
            Guid deploymentId = deploymentContext.Where(n=>n.AzureDeploymentId == this.DeploymentId).Select(n=>n.DeploymentId).FirstOrDefault();

            // A missing match is only logged, and the method still returns a metric whose
            // DeploymentId is Guid.Empty.
            if(deploymentId == Guid.Empty)
                Logger.Instance.WriteCritical<InstanceCountMetricData>("Expecting populated deploymentContext to contain DeploymentId", new { DeploymentId = this.DeploymentId });
           

            return new MetricSerializableRaw() { MetricName = CounterName, EntityValue = CounterValue, 
                AzureDeploymentId = DeploymentId, DeploymentId = deploymentId, TimestampTicks = EventTickCount, RoleName = this.Role, 
                InstanceName = this.RoleInstance, TimestampDate = new DateTime(EventTickCount, DateTimeKind.Utc), PartitionKey = this.PartitionKey, RowKey = this.RowKey };
        }
        #endregion

        #region ILocalCounterInfo Members

        public string GetLocalCategoryName()
        {
            return "BeldaRia";
        }

        public string GetLocalCounterName()
        {
            return "Raw Counters";
        }

        public string GetLocalInstanceName()
        {
            // For Role "Web", DeploymentId "d1", RoleInstance "Web_IN_0" and CounterName "cpu"
            // this yields Web\d1\Web_IN_0\cpu.
            return string.Format("{0}\\{1}\\{2}\\{3}", Role, DeploymentId, RoleInstance,CounterName);
        }

        #endregion
    
    }
   
}
