/*
 * Wraps one role-level counter sample and turns it into a MetricSerializableRaw by mapping the
 * Azure deployment id string to the matching deployment Guid from the supplied history. It also
 * names a local performance counter under a fixed category and counter shared with
 * PerformanceCounterMetricData.
 */
using System;
using System.Linq;
using Microsoft.WindowsAzure.Diagnostics;
using BeldaRia.Model.Metrics;
using System.Collections.Concurrent;
using BeldaRia.Model.Logging;

namespace BeldaRia.Metrics
{
    /// <summary>
    /// Unlike the performance counter record, its raw record leaves PartitionKey and RowKey unset.
    /// </summary>
    public class InstanceCountMetricData : IMetricData, ILocalCounterInfo
    {
        /// <summary>
        /// Read as UTC ticks, so it feeds both TimestampTicks and TimestampDate in the raw record.
        /// </summary>
        public long EventTickCount { get; set; }
        public string DeploymentId { get; set; }
        public string Role { get; set; }
        public string RoleInstance { get; set; }


        public string CounterName { get; set; }

        public double CounterValue { get; set; }


        #region IMetricData Members
        /// <summary>
        /// Not copied into the raw record; the record's time comes only from EventTickCount.
        /// </summary>
        public DateTime Timestamp { get; set; }
        #endregion

        #region ITableStorageEntity Members

        public string PartitionKey { get; set; }
        public string RowKey { get; set; }
        #endregion

        #region IMetricData Members
        /// <summary>
        /// A null deploymentContext makes Where throw ArgumentNullException. If several entries
        /// share the same AzureDeploymentId, the first one's Guid is used.
        /// </summary>
        public MetricSerializableRaw CreateSerializableRawMetric(DeploymentHistorySerializable[] deploymentContext)
        {
            // A missing match yields Guid.Empty, which is logged but still written to the record.
            Guid deploymentId = deploymentContext.Where(n=>n.AzureDeploymentId == this.DeploymentId).Select(n=>n.DeploymentId).FirstOrDefault();

            if(deploymentId == Guid.Empty)
                Logger.Instance.WriteCritical<InstanceCountMetricData>("Expecting populated deploymentContext to contain DeploymentId", new { DeploymentId = this.DeploymentId });
           
            // PartitionKey and RowKey are left unset here, so records of this type are skipped by
            // DeleteData.
            return new MetricSerializableRaw()
            {
                MetricName = CounterName,
                EntityValue = CounterValue,
                AzureDeploymentId = DeploymentId,
                DeploymentId = deploymentId,
                TimestampTicks = EventTickCount,
                RoleName = this.Role,
                InstanceName = this.RoleInstance,
                TimestampDate = new DateTime(EventTickCount, DateTimeKind.Utc),
            };
        }
        #endregion

        #region ILocalCounterInfo Members

        /// <summary>
        /// Returns the same category as PerformanceCounterMetricData, so both types write under one
        /// local category.
        /// </summary>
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
            // RoleInstance is left out, so all instances of a role share one local counter
            // instance.
            return string.Format("{0}\\{1}\\{2}", Role, DeploymentId, CounterName);
        }
        #endregion


    }
}
