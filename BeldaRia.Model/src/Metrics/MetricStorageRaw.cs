/*
 * Stores one raw metric reading from a single role instance as an Azure table entity. The copying
 * constructor takes every field from an IMetricRaw and derives TimestampTicks from its
 * TimestampDate; the parameterless one sets only the date. The keys put readings for one
 * deployment, role and metric in one partition, with rows keyed by tick count and told apart by
 * instance name.
 */
using System;
using Microsoft.WindowsAzure.StorageClient;
using BeldaRia.Core;

namespace BeldaRia.Model.Metrics
{
    public class MetricStorageRaw : TableServiceEntity, IMetricRaw, IMetricBase, IStorageItem, ITransactionItem
    {

        #region Constructors

        public MetricStorageRaw(IMetricRaw rawMetric)
        {
            this.DeploymentId = rawMetric.DeploymentId;
            this.AzureDeploymentId = rawMetric.AzureDeploymentId;
            this.MetricName = rawMetric.MetricName;
            this.EntityValue = rawMetric.EntityValue;
            this.InstanceName = rawMetric.InstanceName;
            this.RoleName = rawMetric.RoleName;
            this.TransactionId = rawMetric.TransactionId;

            this.TimestampDate = rawMetric.TimestampDate;
            // Ticks are copied only at construction. Later changes to TimestampDate do not update
            // them, and the row key reads TimestampTicks.
            this.TimestampTicks = rawMetric.TimestampDate.Ticks;
        }

        public MetricStorageRaw()
        {
            this.TimestampDate = GenericUtils.SmallestDate;
        }
        #endregion

        #region IMetricRaw

        public string InstanceName { get; set; }
        public double EntityValue { get; set; }
        public Guid DeploymentId { get; set; }
        public string AzureDeploymentId { get; set; }
        public string RoleName { get; set; }
        public string MetricName { get; set; }
        public Guid TransactionId { get; set; }
        public DateTime TimestampDate { get; set; }
        public Int64 TimestampTicks { get; set; }

        #endregion

        #region TableServiceEntity

        public string GetPartitionKey()
        {
            return CreatePartitionKey(DeploymentId, RoleName, MetricName);
        }

        public string GetRowKey()
        {
            return CreateRowKey(TimestampTicks, InstanceName);
        }

        public static string CreatePartitionKey(Guid deploymentId, string roleName, string metricName)
        {
            return AzureUtilities.CleanupKey(String.Format("{0}___{1}___{2}", deploymentId.ToString(), roleName, metricName));
        }

        /// <summary>
        /// Unlike the hourly row key, the ticks are not truncated. With ticks 634000000000000000
        /// and instance IN_0, the text before CleanupKey is 634000000000000000___IN_0.
        /// </summary>
        public static string CreateRowKey(Int64 timestampTicks, string instanceName)
        {
            return AzureUtilities.CleanupKey(String.Format("{0}___{1}", timestampTicks, instanceName));
        }
        #endregion

        #region IStorageItem

        DateTime IStorageItem.Timestamp
        {
            get { return base.Timestamp; }
            set { base.Timestamp = value; }
        }

        #endregion
    }
}
