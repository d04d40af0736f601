using System;
using Microsoft.WindowsAzure.StorageClient;
using BeldaRia.Core;

namespace BeldaRia.Model.Metrics
{
	public class InstanceCountStatisticsStorage : TableServiceEntity, IInstanceCountStatistics, IStorageItem
	{
		#region Constructors
		/// <summary>
		/// Default constructor
		/// </summary>
		public InstanceCountStatisticsStorage()
		{
            // Gives a sortable timestamp even for empty rows.
            TimestampDate = GenericUtils.SmallestDate;
			// by default, the previous instance count is not known
			PreviousInstanceCountKnown = false;
		}
		/// <summary>
		/// Will take the instance and import all the incoming properties.
		/// </summary>
		/// <param name="source"></param>
		public InstanceCountStatisticsStorage(IInstanceCountStatistics source)
		{
			// This path does not set PreviousInstanceCountKnown itself; it takes it from the
			// source.
			Import(source);
		}
		#endregion
		#region IInstanceCountStatisticModel Members

		public int InstanceCount { get; set; }
		public int PreviousInstanceCount { get; set; }
		public bool PreviousInstanceCountKnown { get; set; }
		
		#endregion

		#region IModelInformation Members

		public Guid AccountId { get; set; }
		public string ServiceName { get; set; }
		public Guid ServiceId { get; set; }
		public string DeploymentName { get; set; }
		public Guid DeploymentId { get; set; }
		public string RoleName { get; set; }
		public Guid RoleId { get; set; }
		public Guid TransactionId { get; set; }
        public DateTime TimestampDate { get; set; }
        public long TimestampTicks { get; set; }
		#endregion

		#region Row key / Partition key methods
		/// <summary>
		/// Creates a partition key given the parameters
		/// </summary>
		/// <param name="accountId"></param>
		/// <returns></returns>
		public static string CreatePartitionKey(Guid accountId)
		{
			return accountId.ToString();
		}
		/// <summary>
		/// Creates a row key with the given parameters
		/// </summary>
		/// <param name="timestampTicks"></param>
		/// <param name="serviceName"></param>
		/// <param name="deploymentName"></param>
		/// <param name="roleName"></param>
		/// <returns></returns>
		public static string CreateRowKeyForHistoryTable(long timestampTicks, string serviceName, string deploymentName, string roleName)
		{
			// Ticks come first, so history rows for an account sort by time, then service,
			// deployment and role.
			return string.Format("{0}-{1}-{2}-{3}", timestampTicks.ToString(), serviceName, deploymentName, roleName);
		}

		/// <summary>
		/// Used when searching for hourly counts, you only have the ticks, 
		/// so appending a '-' will make you get all roles in that tick window.
		/// </summary>
		/// <param name="timestampTicks"></param>
		/// <returns></returns>
		public static string CreateSearchRowKeyForHistoryTable(long timestampTicks)
		{
			// Searching on this prefix matches every row key that starts with the given ticks
			// followed by a dash, which means all roles recorded at that exact tick.
			return string.Format("{0}-", timestampTicks);
		}

		/// <summary>
		/// Creates a row key with the given parameters
		/// </summary>
		/// <param name="roleId"></param>
		/// <returns></returns>
		public static string CreateRowKeyForCurrentTable(Guid roleId)
		{
			// One current row per role, so each write replaces the last count.
			return roleId.ToString();
		}

		/// <summary>
		/// Creates a row key with the given parameters
		/// </summary>
		/// <param name="hourlyTimestampTicks"></param>
		/// <param name="serviceName"></param>
		/// <param name="deploymentName"></param>
		/// <param name="roleName"></param>
		/// <returns></returns>
		public static string CreateRowKeyForHourlyTable(long hourlyTimestampTicks, string serviceName, string deploymentName, string roleName)
		{
			// Same layout as the history key. Callers are expected to pass ticks already rounded
			// to the hour.
			return string.Format("{0}-{1}-{2}-{3}", hourlyTimestampTicks.ToString(), serviceName, deploymentName, roleName);
		}

		public string GetPartitionKey()
		{
			// Gives the same value as CreatePartitionKey(AccountId).
			return AccountId.ToString();
		}

		public string GetRowKeyForHistoryTable()
		{
			return CreateRowKeyForHistoryTable(TimestampTicks, ServiceName, DeploymentName, RoleName);
		}

		public string GetRowKeyForCurrentTable()
		{
			return CreateRowKeyForCurrentTable(RoleId);
		}

		public string GetRowKeyForHourlyTable()
		{
			// Passes TimestampTicks unrounded, so the caller must set hour-aligned ticks before
			// using the hourly table.
			return CreateRowKeyForHourlyTable(TimestampTicks, ServiceName, DeploymentName, RoleName);
		}

		#endregion

        #region IStorageItem Members

        /// <summary>
        /// Always null. Use one of the table-specific row key methods instead.
        /// </summary>
        public string GetRowKey()
        {
            // we are not using this now
            return null;
        }

        #endregion

		#region IModelObject Members
		public void Import(IInstanceCountStatistics source)
		{
			AccountId = source.AccountId;
			ServiceName = source.ServiceName;
            ServiceId = source.ServiceId;
			DeploymentName = source.DeploymentName;
			DeploymentId = source.DeploymentId;
			RoleName = source.RoleName;
			RoleId = source.RoleId;
			InstanceCount = source.InstanceCount;
			// only copy the previous count when it is known
			PreviousInstanceCountKnown = source.PreviousInstanceCountKnown;
			// When the previous count is unknown, PreviousInstanceCount keeps whatever value it
			// already had, which is 0 on a new object.
			if (PreviousInstanceCountKnown)
			{
				PreviousInstanceCount = source.PreviousInstanceCount;
			}
			TransactionId = source.TransactionId;
			TimestampDate = source.TimestampDate;
            TimestampTicks = source.TimestampTicks;
		}
		#endregion

        #region IStorageItem Members

        /// <summary>
        /// Forwards to the storage-assigned Timestamp.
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
