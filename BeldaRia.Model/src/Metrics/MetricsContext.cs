/*
 * Maps Azure table storage tables to entity types for metrics, rule executions, instance counts,
 * deployments and transfer transactions. Most tables are split by month: a core name plus a yyyyMM
 * suffix. Before returning a query, each accessor registers its account-qualified table name and
 * CLR type in tableTypes. ResolveEntityType is hooked in as ResolveType and uses those entries to
 * map results back to their types. The two "Current" tables have fixed names.
 */
using System;
using System.Collections.Generic;
using System.Data.Services.Client;
using System.Linq;
using BeldaRia.Core;
using Microsoft.WindowsAzure.StorageClient;
using Microsoft.WindowsAzure;

namespace BeldaRia.Model.Metrics
{
    /// <summary>
    /// An account's transactions share one partition, and each transaction id is one row within it.
    /// </summary>
    public class TransferTransaction : TableServiceEntity, IStorageItem, ITransactionItem
    {
        #region Properties
        #region ITransactionItem Interface
        public Guid AccountId { get; set; }
        public Guid TransactionId { get; set; }
        public string Username { get; set; }
        #endregion
        public string Version { get; set; }
        public string Ip { get; set; }
        public DateTime TimestampDate { get; set; }
        public long TimestampTicks { get; set; }
        #endregion

        // Required for deserialiation
        public TransferTransaction()
        {
            // Gives a parameterless instance a fixed baseline date; TimestampTicks is left at its
            // default of 0 here.
            TimestampDate = GenericUtils.SmallestDate;
        }

        public TransferTransaction(AccountUser account, Guid transactionId)
        {
            AccountId = account.AccountID;
            Username = account.UserName;
            TransactionId = transactionId;
            // A single UTC reading feeds both TimestampDate and TimestampTicks, so the two agree
            // at construction.
            TimestampDate = DateTime.UtcNow;
            TimestampTicks = TimestampDate.Ticks;
        }

        public string GetPartitionKey()
        {
            // CleanupKey is applied to the Guid text before it is used as a key; GetRowKey does
            // the same for the transaction id.
            return AzureUtilities.CleanupKey(AccountId.ToString());
        }

        public string GetRowKey()
        {
            return AzureUtilities.CleanupKey(TransactionId.ToString());
        }

        #region IStorage implementation
        /// <summary>
        /// This explicit implementation routes IStorageItem's Timestamp to the Timestamp inherited
        /// from TableServiceEntity, so both names read and write one value.
        /// </summary>
        DateTime IStorageItem.Timestamp
        {
            get { return Timestamp; }
            set { Timestamp = value; }
        }
        #endregion
    }

    public class MetricsContext : TableServiceContext
    {
        #region TableName Constants
        /// <summary>
        /// Core names of month-partitioned tables, to which GetTableName appends the yyyyMM suffix;
        /// the two names without "Core" are used as they are.
        /// </summary>
        public const string DailyMetricsTableNameCore = @"DailyMetrics";
        public const string HourlyMetricsTableNameCore = @"HourlyMetrics";
        public const string RawMetricsTableNameCore = @"RawMetrics";
        public const string RuleExecutionHistoryTableNameCore = @"RuleExecutionHistory";
        public const string InstanceCountHistoryTableNameCore = @"InstanceCountsHistory";
        public const string InstanceCountHourlyTableNameCore = @"InstanceCountsHourly";
        public const string InstanceCountUniqueTableNameCore = @"InstanceCountsUnique";
        public const string TransferTransactionTableNameCore = @"TransferTransactions";
        public const string DeploymentsHistoryTableNameCore = @"DeploymentsHistory";
        public const string RuleExecutionCurrentTableName = @"RuleExecutionCurrent";
        public const string InstanceCountCurrentTableName = @"InstanceCountsCurrent";

        public static string GetTableSuffix(DateTime date)
        {
            // The year is padded to four digits and the month to two: year 987, month 3 gives
            // "098703", so a table's monthly suffixes sort in calendar order.
            return string.Format(@"{0}{1}", date.Year.ToString("0000"), date.Month.ToString("00"));
        }

        public static string GetTableSuffix(long ticks)
        {
            // The ticks are wrapped in a DateTime without conversion, so they must lie within
            // DateTime's range or the constructor throws ArgumentOutOfRangeException.
            return GetTableSuffix(new DateTime(ticks));
        }

        public static string GetTableName(string tableCoreName, DateTime date)
        {
            // For example, "RawMetrics" with year 987, month 3 gives "RawMetrics098703".
            return string.Format(@"{0}{1}", tableCoreName, GetTableSuffix(date));
        }

        public static string GetTableName(string tableCoreName, long ticks)
        {
            return string.Format(@"{0}{1}", tableCoreName, GetTableSuffix(ticks));
        }
        #endregion

        public Type ResolveEntityType(string name)
        {
            // Throws KeyNotFoundException for any name that no accessor of this instance has
            // registered, so a table's accessor must have been called on this context before
            // results of that type are materialized.
            return tableTypes[name];
        }

        public IQueryable<DeploymentHistoryStorage> DeploymentsHistoryTable(DateTime date)
        {
            var coreTableName = GetTableName(DeploymentsHistoryTableNameCore, date);
            // The registration key puts the storage account name and a dot before the dated table
            // name; every accessor below repeats this pattern.
            var tableName = string.Format(@"{0}.{1}", base.StorageCredentials.AccountName, coreTableName);
            // Registration happens once per distinct table name; later calls for the same month
            // find the key and skip Add, which would throw on a duplicate.
            if (!tableTypes.ContainsKey(tableName))
                tableTypes.Add(tableName, typeof(DeploymentHistoryStorage));

            return CreateQuery<DeploymentHistoryStorage>(coreTableName).AsTableServiceQuery();
        }

        public IQueryable<TransferTransaction> TransferTransactionTable(DateTime date)
        {
            var coreTableName = GetTableName(TransferTransactionTableNameCore, date);
            var tableName = string.Format(@"{0}.{1}", base.StorageCredentials.AccountName, coreTableName);
            if (!tableTypes.ContainsKey(tableName))
                tableTypes.Add(tableName, typeof(TransferTransaction));

            return CreateQuery<TransferTransaction>(coreTableName).AsTableServiceQuery();
        }


        /// <summary>
        /// Instance-count tables take ticks rather than a DateTime, and the month comes from new
        /// DateTime(ticks). The hourly, history and unique tables all map to
        /// InstanceCountStatisticsStorage.
        /// </summary>
        public IQueryable<InstanceCountStatisticsStorage> InstanceCountHourlyTable(long ticks)
        {
            var coreTableName = GetTableName(InstanceCountHourlyTableNameCore, ticks);
            var tableName = string.Format(@"{0}.{1}", base.StorageCredentials.AccountName, coreTableName);
            if (!tableTypes.ContainsKey(tableName))
                tableTypes.Add(tableName, typeof(InstanceCountStatisticsStorage));

            return CreateQuery<InstanceCountStatisticsStorage>(coreTableName).AsTableServiceQuery();
        }

        public IQueryable<InstanceCountStatisticsStorage> InstanceCountHistoryTable(long ticks)
        {
            var coreTableName = GetTableName(InstanceCountHistoryTableNameCore, ticks);
            var tableName = string.Format(@"{0}.{1}", base.StorageCredentials.AccountName, coreTableName);
            if (!tableTypes.ContainsKey(tableName))
                tableTypes.Add(tableName, typeof(InstanceCountStatisticsStorage));

            return CreateQuery<InstanceCountStatisticsStorage>(coreTableName).AsTableServiceQuery();
        }

        public IQueryable<InstanceCountStatisticsStorage> InstanceCountsUniqueTable(long ticks)
        {
            var coreTableName = GetTableName(InstanceCountUniqueTableNameCore, ticks);
            var tableName = string.Format(@"{0}.{1}", base.StorageCredentials.AccountName, coreTableName);
            if (!tableTypes.ContainsKey(tableName))
                tableTypes.Add(tableName, typeof(InstanceCountStatisticsStorage));

            return CreateQuery<InstanceCountStatisticsStorage>(coreTableName).AsTableServiceQuery();
        }

        /// <summary>
        /// Shares RuleExecutionHistoryStorage with RuleExecutionCurrentTable.
        /// </summary>
        public IQueryable<RuleExecutionHistoryStorage> RuleExecutionHistoryTable(DateTime date)
        {
            var coreTableName = GetTableName(RuleExecutionHistoryTableNameCore, date);
            var tableName = string.Format(@"{0}.{1}", base.StorageCredentials.AccountName, coreTableName);
            if (!tableTypes.ContainsKey(tableName))
                tableTypes.Add(tableName, typeof(RuleExecutionHistoryStorage));

            return CreateQuery<RuleExecutionHistoryStorage>(coreTableName).AsTableServiceQuery();
        }

        public IQueryable<MetricStorageCalculatedDaily> DailyMetricsTable(DateTime date)
        {
            var coreTableName = GetTableName(DailyMetricsTableNameCore, date);
            var tableName = string.Format(@"{0}.{1}", base.StorageCredentials.AccountName, coreTableName);
            if (!tableTypes.ContainsKey(tableName))
                tableTypes.Add(tableName, typeof(MetricStorageCalculatedDaily));

            return CreateQuery<MetricStorageCalculatedDaily>(coreTableName).AsTableServiceQuery();
        }

        public IQueryable<MetricStorageCalculatedHourly> HourlyMetricsTable(DateTime date)
        {
            var coreTableName = GetTableName(HourlyMetricsTableNameCore, date);
            var tableName = string.Format(@"{0}.{1}", base.StorageCredentials.AccountName, coreTableName);
            if (!tableTypes.ContainsKey(tableName))
                tableTypes.Add(tableName, typeof(MetricStorageCalculatedHourly));

            return CreateQuery<MetricStorageCalculatedHourly>(coreTableName).AsTableServiceQuery();
        }

        public IQueryable<MetricStorageRaw> RawMetricsTable(DateTime date)
        {
            var coreTableName = GetTableName(RawMetricsTableNameCore, date);
            var tableName = string.Format(@"{0}.{1}", base.StorageCredentials.AccountName, coreTableName);
            if (!tableTypes.ContainsKey(tableName))
                tableTypes.Add(tableName, typeof(MetricStorageRaw));

            return CreateQuery<MetricStorageRaw>(coreTableName).AsTableServiceQuery();
        }

        /// <summary>
        /// Builds a new query on each get; the fixed table name is registered on the first get.
        /// </summary>
        public IQueryable<RuleExecutionHistoryStorage> RuleExecutionCurrentTable
        {
            get
            {
                var coreTableName = RuleExecutionCurrentTableName;
                var tableName = string.Format(@"{0}.{1}", base.StorageCredentials.AccountName, coreTableName);
                if (!tableTypes.ContainsKey(tableName))
                    tableTypes.Add(tableName, typeof(RuleExecutionHistoryStorage));

                return CreateQuery<RuleExecutionHistoryStorage>(coreTableName).AsTableServiceQuery();
            }
        }

        public IQueryable<InstanceCountStatisticsStorage> InstanceCountCurrentTable
        {
            get
            {
                var coreTableName = InstanceCountCurrentTableName;
                var tableName = string.Format(@"{0}.{1}", base.StorageCredentials.AccountName, coreTableName);
                if (!tableTypes.ContainsKey(tableName))
                    tableTypes.Add(tableName, typeof(InstanceCountStatisticsStorage));

                return CreateQuery<InstanceCountStatisticsStorage>(coreTableName).AsTableServiceQuery();
            }
        }

        /// <summary>
        /// Grows by one entry for each distinct table touched through this instance; no entries are
        /// removed in this class.
        /// </summary>
        private Dictionary<string, Type> tableTypes = new Dictionary<string, Type>();

        public MetricsContext(string baseAddress, StorageCredentials credentials)
            : base(baseAddress, credentials)
        {
            // Entity types come from tableTypes rather than from default name matching.
            this.ResolveType = ResolveEntityType;
            // Failed storage calls are not retried.
            this.RetryPolicy = RetryPolicies.NoRetry();
            // Stored properties with no matching member on the entity class are skipped instead of
            // failing materialization.
            this.IgnoreMissingProperties = true;
            // Updates replace the whole stored entity rather than merging properties.
            this.SaveChangesDefaultOptions = SaveChangesOptions.ReplaceOnUpdate;
            // A query against a missing table or entity yields no results instead of throwing.
            this.IgnoreResourceNotFoundException = true;
        }
    }
}
