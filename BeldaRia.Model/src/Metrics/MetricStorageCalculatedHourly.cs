/*
 * Holds one hourly aggregate of a metric as an Azure table entity: minimum, maximum, total, last
 * value and sample count. The partition key groups rows by deployment, role and metric name. The
 * row key is the tick count of the start of the hour, so every time within one hour maps to the
 * same row. SetTimestamps should run before GetRowKey, because the row key is built from
 * TimestampDate.
 */
using System;
using Microsoft.WindowsAzure.StorageClient;
using BeldaRia.Core;

namespace BeldaRia.Model.Metrics
{
    //BeldaRia.Model.Metrics.MetricStorageCalculatedHourly
    public class MetricStorageCalculatedHourly : TableServiceEntity, IMetricCalculated, IMetricBase, IStorageItem, ITransactionItem
    {

        #region IMetricCalculated

        public double MinimumEntityValue { get; set; }
        public double MaximumEntityValue { get; set; }
        public double TotalEntityValue { get; set; }
        public double LastEntityValue { get; set; }
        public int EntityCount { get; set; }

        #endregion

        #region Constructors

        public MetricStorageCalculatedHourly()
        {
            this.TimestampDate = GenericUtils.SmallestDate;
        }

        #endregion

        #region IMetricBase

        public Guid DeploymentId { get; set; }
        public string AzureDeploymentId { get; set; }
        public string RoleName { get; set; }
        public string MetricName { get; set; }
        public DateTime TimestampDate { get; set; }
        public Int64 TimestampTicks { get; set; }
        public Guid TransactionId { get; set; }

        #endregion

        #region MetricStorageCalculatedHourly Members

        public void SetTimestamps(DateTime date)
        {
            // Drops minutes, seconds and fractions, so 14:37:12.5 becomes 14:00:00 on the same
            // day. The new DateTime has Unspecified kind whatever the input's kind was.
            this.TimestampDate = new DateTime(date.Year, date.Month, date.Day, date.Hour, 0, 0);
            this.TimestampTicks = TimestampDate.Ticks;
        }

        #endregion

        #region TableServiceEntity

        public string GetPartitionKey()
        {
            return CreatePartitionKey(DeploymentId, RoleName, MetricName);
        }

        public string GetRowKey()
        {
            return CreateRowKey(TimestampDate);
        }

        /// <summary>
        /// Uses the same ___-joined layout as MetricStorageRaw.CreatePartitionKey, so raw and
        /// hourly rows for one metric get the same partition key text.
        /// </summary>
        public static string CreatePartitionKey(Guid deploymentId, string roleName, string metricName)
        {
            return AzureUtilities.CleanupKey(String.Format("{0}___{1}___{2}", deploymentId.ToString(), roleName, metricName));
        }

        public static string CreateRowKey(DateTime date)
        {
            Int64 ticks = new DateTime(date.Year, date.Month, date.Day, date.Hour, 0, 0).Ticks;
            return AzureUtilities.CleanupKey(String.Format("{0}", ticks));
        }

        #endregion

        #region IStorageItem

        /// <summary>
        /// Explicit implementation that forwards to TableServiceEntity.Timestamp.
        /// </summary>
        DateTime IStorageItem.Timestamp
        {
            get { return base.Timestamp; }
            set { base.Timestamp = value; }
        }

        #endregion
    }
}
