/*
 * Carries an instance-count statistic for one role as a data contract: the current and previous
 * instance counts, a flag saying whether the previous count is known, and the account, service,
 * deployment, role, transaction and time identifiers. The copy constructor takes every field from
 * any IInstanceCountStatistics, so any implementation, including the storage entity, can be turned
 * into this serializable form.
 */
using System;
using System.Runtime.Serialization;

namespace BeldaRia.Model.Metrics
{
	[DataContract(IsReference = true)]
    public class InstanceCountStatisticsSerializable : IInstanceCountStatistics
	{
		#region Constructors
		/// <summary>
		/// Default constructor
		/// </summary>
		public InstanceCountStatisticsSerializable()
		{
			
		}
		/// <summary>
		/// Will take the instance and import all the incoming properties.
		/// </summary>
		/// <param name="usageStatistic"></param>
		public InstanceCountStatisticsSerializable(IInstanceCountStatistics usageStatistic)
		{
            // A null usageStatistic throws NullReferenceException on the first property read.
            AccountId = usageStatistic.AccountId;
            ServiceName = usageStatistic.ServiceName;
            ServiceId = usageStatistic.ServiceId;
            DeploymentName = usageStatistic.DeploymentName;
            DeploymentId = usageStatistic.DeploymentId;	
			RoleName = usageStatistic.RoleName;
			RoleId = usageStatistic.RoleId;
			InstanceCount = usageStatistic.InstanceCount;
			// The previous count is copied even when PreviousInstanceCountKnown is false, so
			// readers need to check the flag before relying on it.
			PreviousInstanceCount = usageStatistic.PreviousInstanceCount;
			PreviousInstanceCountKnown = usageStatistic.PreviousInstanceCountKnown;
			TransactionId = usageStatistic.TransactionId;
			TimestampDate = usageStatistic.TimestampDate;
            TimestampTicks = usageStatistic.TimestampTicks;
		}
		#endregion


		#region IInstanceCountStatisticModel Members

		[DataMember]
		public int InstanceCount { get; set; }
		[DataMember]
		public int PreviousInstanceCount { get; set; }
		[DataMember]
		public bool PreviousInstanceCountKnown { get; set; }
		
		#endregion

		#region IModelInformation Members

		[DataMember]
		public Guid AccountId { get; set; }
		[DataMember]
		public string ServiceName { get; set; }
		[DataMember]
		public Guid ServiceId { get; set; }
		[DataMember]
		public string DeploymentName { get; set; }
		[DataMember]
		public Guid DeploymentId { get; set; }
		[DataMember]
		public string RoleName { get; set; }
		[DataMember]
		public Guid RoleId { get; set; }
        [DataMember]
        public Guid TransactionId { get; set; }
        [DataMember]
        public DateTime TimestampDate { get; set; }
        [DataMember]
        public long TimestampTicks { get; set; }
		#endregion
	}
}
