/*
 * Holds one raw sample, a value read from a named instance of a metric, for a role in a deployment
 * as a data contract, together with its timestamp and transaction. Every raw sample goes under one
 * fixed counter category and counter name and is told apart by an instance name built from the
 * role, instance, deployment and metric.
 */
using System;
using System.Runtime.Serialization;

namespace BeldaRia.Model.Metrics
{
    /// <summary>
    /// RAW metrics (this version is serializable and can be used on the compute instances) for saving the metrics
    /// in blobs.
    /// </summary>
	[DataContract(IsReference = true)]
    public class MetricSerializableRaw : IMetricRaw, ILocalCounterInfo
	{
		#region IEntityRaw Members
		
		[DataMember]
		public string InstanceName { get; set; }
		[DataMember]
		public double EntityValue { get; set; }
		
		#endregion

		#region IModelInformation Members

        [DataMember]
        public Guid DeploymentId { get; set; }
        [DataMember]
        public string AzureDeploymentId { get; set; }
		[DataMember]
		public string RoleName { get; set; }
		[DataMember]
		public string MetricName { get; set; }
        [DataMember]
        public DateTime TimestampDate { get; set; }
        [DataMember]
        public long TimestampTicks { get; set; }
		
		#endregion

		#region ITransactionItem Members
        [DataMember]
		public Guid TransactionId { get; set; }
		#endregion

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
            // Example: role Web, instance 0, deployment GUID G and metric Cpu give
            // "Web___0___G___Cpu".
            return RoleName + "___" + InstanceName + "___" + DeploymentId + "___" + MetricName;
        }


        #region Keys
        /// <summary>
        /// PartitionKey and RowKey have no DataMember attribute, so the data contract serializer
        /// leaves them out.
        /// </summary>
        public string PartitionKey { get; set; }
        public string RowKey { get; set; }
        #endregion
    }
}
