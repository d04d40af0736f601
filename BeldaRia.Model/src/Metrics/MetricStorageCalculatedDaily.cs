using System;
using Microsoft.WindowsAzure.StorageClient;
using BeldaRia.Core;

namespace BeldaRia.Model.Metrics
{
	/// <summary>
	/// Metrics designed to be saved to Azure storage must
	/// inherit from TableServiceEntity
	/// </summary>
	public class MetricStorageCalculatedDaily : TableServiceEntity, IMetricCalculated, IStorageItem
    {
        #region Members
        /// <summary>
        /// Daily aggregate of one metric for one role of a deployment, kept as minimum, maximum,
        /// running total, most recent value and sample count.
        /// </summary>
        public double MinimumEntityValue { get; set; }
        public double MaximumEntityValue { get; set; }
        public double TotalEntityValue { get; set; }
        public double LastEntityValue { get; set; }
        public int EntityCount { get; set; }
        #endregion

        #region Constructors
        public MetricStorageCalculatedDaily()
        {
            // pre-seed the timestamp date with lowest usable value, so even if other
            // aspects of the constructor fail, we always have a timestamp we can sort with
            TimestampDate = GenericUtils.SmallestDate;
        }
        #endregion

        #region Public methods
        /// <summary>
		/// Sets the properties used to sort the metrics by date.
		/// </summary>
		/// <param name="date"></param>
		public void SetTimestamps(DateTime date)
		{
            // Time of day is dropped, so every sample taken on the same calendar day maps to one
            // timestamp and one row.
            TimestampDate = new DateTime(date.Year, date.Month, date.Day);
            // Ticks are taken from the truncated date, so they always line up with the row key
            // built by CreateRowKey.
            TimestampTicks = TimestampDate.Ticks;
		}
        #endregion


        #region IEntityBasic Members

        public Guid DeploymentId { get; set; }
        public string AzureDeploymentId { get; set; }
        public string RoleName { get; set; }
        public string MetricName { get; set; }
        public DateTime TimestampDate { get; set; }
        public long TimestampTicks { get; set; }

        #endregion

        #region ITransactionItem Members

        public Guid TransactionId { get; set; }

        #endregion

        #region IStorageItem Members

        public string GetPartitionKey()
        {
            // partitioned by deployment, role and metric
            return CreatePartitionKey(DeploymentId, RoleName, MetricName);
        }

        public string GetRowKey()
        {
            // rows are sorted by clean date
            return CreateRowKey(TimestampDate);
        }

        #endregion


        /// <summary>
		/// Since we may use these two methods from elsewhere, they're available
		/// without having to create the object.
		/// </summary>
		/// <param name="deploymentId"></param>
		/// <param name="roleName"></param>
		/// <param name="metricName"></param>
		/// <returns></returns>
		public static string CreatePartitionKey(Guid deploymentId, string roleName, string metricName)
		{
            // Triple underscores separate the parts. A role or metric name that itself contains
            // "___" can make two different keys look alike before CleanupKey runs.
            return AzureUtilities.CleanupKey(string.Format("{0}___{1}___{2}", deploymentId.ToString(), roleName, metricName));
		}
		/// <summary>
		/// Since we may use these two methods from elsewhere, they're available
		/// without having to create the object.
		/// </summary>
		/// <param name="date"></param>
		/// <returns></returns>
		public static string CreateRowKey(DateTime date)
		{
            // Truncating here as well lets callers pass any time of day and still hit the same
            // daily row. For example, 14:30 and 02:00 on one date give identical keys.
            DateTime day = new DateTime(date.Year, date.Month, date.Day);
            // Tick counts since year 1 all have the same number of digits for modern dates, so the
            // rows sort by date when compared as strings.
            return AzureUtilities.CleanupKey(day.Ticks.ToString());
		}

        #region IStorageItem Members

        /// <summary>
        /// Explicit implementation that forwards to the table entity's own Timestamp, which the
        /// storage service sets when the row is written.
        /// </summary>
        DateTime IStorageItem.Timestamp
        {
            get
            {
                return Timestamp;
            }
            set
            {
                Timestamp = value;
            }
        }

        #endregion
    }
}
