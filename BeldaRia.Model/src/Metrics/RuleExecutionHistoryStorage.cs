using System;
using Microsoft.WindowsAzure.StorageClient;
using BeldaRia.Core;

namespace BeldaRia.Model.Metrics
{
    /// <summary>
    /// Contains information of changes applied to a given
    /// role during a specific moment in time.
    /// </summary>
	public class RuleExecutionHistoryStorage : TableServiceEntity, IRuleExecutionHistory, IStorageItem
	{
        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public RuleExecutionHistoryStorage()
        {
            // Seeds the date with the smallest usable value so rows that are never imported still
            // have a sortable timestamp.
            TimestampDate = GenericUtils.SmallestDate;
        }

        /// <summary>
        /// Constructor, imports the values of the given history
        /// </summary>
        /// <param name="roleHistory"></param>
        public RuleExecutionHistoryStorage(IRuleExecutionHistory roleHistory)
        {
            // Same field list as the serializable constructor. Keep the two in step.
            Import(roleHistory);
        }
        #endregion


        #region IRuleExecutionHistory Members

        public string RuleName { get; set; }
        public Guid RuleId { get; set; }
        public int ScaleAction { get; set; }
        public int OriginalInstanceCount { get; set; }
        public int TargetInstanceCount { get; set; }
        public string Formula { get; set; }
        public string Parameters { get; set; }
        public int ActionInstanceCount { get; set; }
        public string Request { get; set; }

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
            // One partition per account, so all history for an account lives together.
            return accountId.ToString();
        }

        /// <summary>
        /// Creates a row key to fit the History Role History table
        /// </summary>
        /// <param name="timestampDateTicks">The history timestamp</param>
        /// <param name="request">The state of the request:
        /// RequestCompleted, RequestIgnored or RequestError.</param>
        /// <returns></returns>
        public static string CreateRowKeyForHistoryTable(long timestampDateTicks, string request)
        {
            // The request state comes first, so rows group by state and then by time. For example,
            // "RequestError-634..." sorts among the other errors. Within a state, rows sort by
            // time only while the tick strings have equal length.
            return string.Format("{0}-{1}", request, timestampDateTicks.ToString());
        }

        /// <summary>
        /// Creates a row key to fit the Current Role History table
        /// </summary>
        /// <param name="roleId">The role</param>
        /// <param name="request">The state of the request</param>
        /// <returns></returns>
        public static string CreateRowKeyForCurrentTable(Guid roleId, string request)
        {
            // One row per role per request state, so writing the same role and state again
            // replaces the earlier current row instead of adding a new one.
            return string.Format("{0}-{1}", roleId, request);
        }

        /// <summary>
        /// Gets the row key to insert into the current table
        /// </summary>
        /// <returns></returns>
        public string GetRowKeyForCurrentTable()
        {
            return CreateRowKeyForCurrentTable(RoleId, Request);
        }

        /// <summary>
        /// Gets the row key to insert into the history table
        /// </summary>
        /// <returns></returns>
        public string GetRowKeyForHistoryTable()
        {
            return CreateRowKeyForHistoryTable(TimestampTicks, Request);
        }
        #endregion

        #region IStorageItem Members

        /// <summary>
        /// Always null. Callers must use GetRowKeyForCurrentTable or GetRowKeyForHistoryTable.
        /// </summary>
        public string GetRowKey()
        {
            // we are not using this now
            return null;
        }


        public string GetPartitionKey()
        {
            return CreatePartitionKey(AccountId);
        }

        #endregion

        #region IModelObject Members


        public void Import(IRuleExecutionHistory roleHistory)
        {
            AccountId = roleHistory.AccountId;
            ServiceName = roleHistory.ServiceName;
            ServiceId = roleHistory.ServiceId;
            DeploymentName = roleHistory.DeploymentName;
            DeploymentId = roleHistory.DeploymentId;
            RoleName = roleHistory.RoleName;
            RoleId = roleHistory.RoleId;
            RuleName = roleHistory.RuleName;
            RuleId = roleHistory.RuleId;
            Formula = roleHistory.Formula;
            Parameters = roleHistory.Parameters;
            ScaleAction = roleHistory.ScaleAction;
            ActionInstanceCount = roleHistory.ActionInstanceCount;
            OriginalInstanceCount = roleHistory.OriginalInstanceCount;
            TargetInstanceCount = roleHistory.TargetInstanceCount;
            Request = roleHistory.Request;
            TimestampDate = roleHistory.TimestampDate;
            TransactionId = roleHistory.TransactionId;
            TimestampTicks = roleHistory.TimestampTicks;
        }
        #endregion

        #region IStorageItem Members

        /// <summary>
        /// Forwards to the storage-assigned Timestamp of TableServiceEntity.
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
