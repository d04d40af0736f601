/*
 * Records a deployment history entry in two shapes: a data-contract form built from a
 * service-management deployment and its matching hosted-service deployment, and a table-storage
 * entity that copies every field from that form. The serializable form captures the current UTC
 * time and its ticks when it is constructed. The storage form then uses the deployment id as the
 * partition key and those ticks as the row key, so the entries for one deployment are grouped
 * together and keyed by time.
 */
using System;
using System.Runtime.Serialization;

using Microsoft.WindowsAzure.StorageClient;

using BeldaRia.Core;
using System.Xml.Serialization;
using BeldaRia.Model;

namespace BeldaRia.Model.Metrics
{
	[DataContract(IsReference = true)]
	public class DeploymentHistorySerializable : IDeploymentHistory, ITransactionItem
	{
        /// <summary>
        /// Both arguments and beldaRiaDeployment.HostedService and its Account must be non-null,
        /// or this throws.
        /// </summary>
        public DeploymentHistorySerializable(BeldaRia.WindowsAzure.ServiceManagement.Deployment azureDeployment, HostedServiceDeployment beldaRiaDeployment)
        {
            AccountId = beldaRiaDeployment.HostedService.AccountID;
            AccountName = beldaRiaDeployment.HostedService.Account.Name;
            DeploymentId = beldaRiaDeployment.HostedServiceDeploymentID;
            DeploymentName = beldaRiaDeployment.Name;
            // AzureDeploymentId comes from the service-management deployment's PrivateID, while
            // every other identifier comes from the BeldaRia deployment record.
            AzureDeploymentId = azureDeployment.PrivateID;
            ServiceId = beldaRiaDeployment.HostedService.HostedServiceID;
            ServiceName = beldaRiaDeployment.HostedService.Name;

            // The ticks are read from the value just captured, so the date and the ticks always
            // agree, and the ticks later become the storage row key.
            TimestampDate = DateTime.UtcNow;
            TimestampTicks = TimestampDate.Ticks;
        }

        #region IDeploymentHistory Members

        [DataMember]
        public Guid AccountId { get; set; }
        [DataMember]
        public string AccountName { get; set; }
        [DataMember]
        public Guid ServiceId { get; set; }
        [DataMember]
        public string ServiceName { get; set; }
        [DataMember]
        public Guid DeploymentId { get; set; }
        [DataMember]
        public string DeploymentName { get; set; }
        [DataMember]
        public string AzureDeploymentId { get; set; }
        /// <summary>
        /// The constructor does not set TransactionId, so it stays Guid.Empty until a caller
        /// assigns it.
        /// </summary>
        [DataMember]
        public Guid TransactionId { get; set; }
        [DataMember]
        public DateTime TimestampDate { get; set; }
        [DataMember]
        public long TimestampTicks { get; set; }
        #endregion
    }

    public class DeploymentHistoryStorage : TableServiceEntity, IStorageItem, IDeploymentHistory, ITransactionItem
    {
        public DeploymentHistoryStorage()
        {
            // Seeds TimestampDate with GenericUtils.SmallestDate so an entity built without a
            // source still has a date, while TimestampTicks stays at zero.
            TimestampDate = GenericUtils.SmallestDate;
        }


        public DeploymentHistoryStorage(DeploymentHistorySerializable deploymentItem)
        {
            AccountId = deploymentItem.AccountId;
            AccountName = deploymentItem.AccountName;
            AzureDeploymentId = deploymentItem.AzureDeploymentId;
            DeploymentId = deploymentItem.DeploymentId;
            DeploymentName = deploymentItem.DeploymentName;
            ServiceId = deploymentItem.ServiceId;
            ServiceName = deploymentItem.ServiceName;
            TimestampDate = deploymentItem.TimestampDate;
            TimestampTicks = deploymentItem.TimestampTicks;
            TransactionId = deploymentItem.TransactionId;
        }

        #region IStorageItem Members

        public string GetPartitionKey()
        {
            // deployments grouped by deployment
            return AzureUtilities.CleanupKey(DeploymentId.ToString());
        }

        /// <summary>
        /// The row key comes only from the ticks, so two entries for one deployment with equal
        /// TimestampTicks map to the same row key.
        /// </summary>
        public string GetRowKey()
        {
            // and then by timestamp
            return AzureUtilities.CleanupKey(TimestampTicks.ToString());
        }


        #endregion
        #region IDeploymentHistory Members

        public Guid AccountId { get; set; }
        public string AccountName { get; set; }
        public Guid ServiceId { get; set; }
        public string ServiceName { get; set; }
        public Guid DeploymentId { get; set; }
        public string DeploymentName { get; set; }
        public string AzureDeploymentId { get; set; }
        public Guid TransactionId { get; set; }
        public DateTime TimestampDate { get; set; }
        public long TimestampTicks { get; set; }

        #endregion


        #region IStorageItem Members

        /// <summary>
        /// Forwards to the inherited table-entity Timestamp, so IStorageItem callers read and write
        /// the value that the table service maintains.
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
