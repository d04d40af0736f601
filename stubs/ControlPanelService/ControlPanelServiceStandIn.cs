// Small working replacement of the BeldaRia control panel service: a WCF ServiceHost on loopback
// implementing IControlPanelRepository over a data folder (users.txt with user names and passwords,
// accounts/<user>.xml with each user's account graph, counters.xml, plans.xml, updates/<component>/
// <version>.zip, outbox/ for e-mails, logs/). Metrics, instance counts and rule history are kept
// through the Model's MetricsContext storage classes in Azurite. ProcessMetrics aggregates each
// enabled role's aggregated metrics and evaluates its rules, keeping the account's scaling lag and
// writing the e-mail of a matched rule into outbox/.
// Usage: mono ControlPanelServiceStandIn.exe http://127.0.0.1:10020/ControlPanelRepository datafolder
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using BeldaRia.Model;
using BeldaRia.Model.Metrics;
using BeldaRia.Model.WcfContext;
using BeldaRia.WcfProxy;
using Microsoft.WindowsAzure;

namespace BeldaRia.Stubs
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single, IncludeExceptionDetailInFaults = true)]
    public class ControlPanelServiceStandIn : IControlPanelRepository
    {
        private readonly string _folder;
        private readonly CloudStorageAccount _storage;
        private readonly HashSet<string> _tables = new HashSet<string>();

        public ControlPanelServiceStandIn(string folder)
        {
            _folder = folder;
            _storage = CloudStorageAccount.Parse(ConfigurationManager.AppSettings["MetricsStorage"]);
        }

        public static void Main(string[] args)
        {
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = 16 * 1024 * 1024 };
            binding.ReaderQuotas.MaxStringContentLength = 16 * 1024 * 1024;
            binding.ReaderQuotas.MaxArrayLength = 16 * 1024 * 1024;
            var host = new ServiceHost(new ControlPanelServiceStandIn(args[1]));
            host.AddServiceEndpoint(typeof(IControlPanelRepository), binding, args[0]);
            host.Open();
            Console.WriteLine("Control panel service stand-in listening at " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        #region Users and accounts

        private static string Header(string name)
        {
            var headers = OperationContext.Current.IncomingMessageHeaders;
            int index = headers.FindHeader(name, ControlPanelModelRepository.CredentialsNamespace);
            return index < 0 ? null : headers.GetHeader<string>(index);
        }

        /// <summary>
        /// The user whose name and password the request carries, or null.
        /// </summary>
        private string SignedInUser()
        {
            string user = Header("UserName"), password = Header("Password");
            bool known = File.ReadAllLines(Path.Combine(_folder, "users.txt"))
                .Where(l => !l.StartsWith("#"))
                .Select(l => l.Split(new[] { ' ' }, 2))
                .Any(p => p.Length == 2 && p[0] == user && p[1] == password);
            return known ? user : null;
        }

        private string AccountFile()
        {
            string user = SignedInUser();
            if (user == null) throw new FaultException("Access is denied.");
            return Path.Combine(_folder, "accounts", user + ".xml");
        }

        private static T Read<T>(string file)
        {
            using (var stream = File.OpenRead(file))
            {
                return (T)new DataContractSerializer(typeof(T)).ReadObject(stream);
            }
        }

        private static void Write<T>(string file, T value)
        {
            using (var stream = File.Create(file))
            {
                new DataContractSerializer(typeof(T)).WriteObject(stream, value);
            }
        }

        public bool Authenticate()
        {
            return SignedInUser() != null;
        }

        public AccountUser GetClientData()
        {
            return Read<AccountUser>(AccountFile());
        }

        /// <summary>
        /// Deleted objects are dropped, UpdatedOn is stamped and the changes are accepted before
        /// the graph is stored and handed back.
        /// </summary>
        public AccountUser SaveClientData(AccountUser data)
        {
            string file = AccountFile();
            var account = data.Account;
            foreach (var service in account.HostedServices.Where(s => s.ChangeTracker.State == ObjectState.Deleted).ToList()) account.HostedServices.Remove(service);
            foreach (var deployment in account.HostedServices.SelectMany(s => s.HostedServiceDeployments))
            {
                foreach (var role in deployment.Roles.Where(r => r.ChangeTracker.State == ObjectState.Deleted).ToList()) deployment.Roles.Remove(role);
                foreach (var role in deployment.Roles)
                {
                    foreach (var rule in role.Rules.Where(r => r.ChangeTracker.State == ObjectState.Deleted).ToList()) role.Rules.Remove(rule);
                    foreach (var metric in role.ManagedMetrics.Where(m => m.ChangeTracker.State == ObjectState.Deleted).ToList()) role.ManagedMetrics.Remove(metric);
                    foreach (var metric in role.RoleMetrics.Where(m => m.ChangeTracker.State == ObjectState.Deleted).ToList()) role.RoleMetrics.Remove(metric);
                }
            }
            account.UpdatedOn = DateTime.UtcNow;
            data.AcceptChanges();
            account.AcceptAllChanges();
            Write(file, data);
            return Read<AccountUser>(file);
        }

        public DateTime GetAccountTimestamp(Guid accountId)
        {
            var user = GetClientData();
            if (user.AccountID != accountId) throw new FaultException("Access is denied.");
            return user.Account.UpdatedOn;
        }

        public List<PerformanceCounterCategory> GetPerformanceCounterCategories()
        {
            AccountFile();
            return Read<List<PerformanceCounterCategory>>(Path.Combine(_folder, "counters.xml"));
        }

        public List<PerformanceCounter> GetPerformanceCounters(string categoryName)
        {
            return GetPerformanceCounterCategories().Where(c => c.Name == categoryName).SelectMany(c => c.PerformanceCounters).ToList();
        }

        public List<AccountPlan> GetAccountPlans()
        {
            AccountFile();
            return Read<List<AccountPlan>>(Path.Combine(_folder, "plans.xml"));
        }

        public void SaveLog(Log log)
        {
            AccountFile();
            Directory.CreateDirectory(Path.Combine(_folder, "logs"));
            File.AppendAllText(Path.Combine(_folder, "logs", "log.txt"), string.Format("{0:o} {1} {2} {3}: {4}{5}", log.Timestamp, log.Level, log.Username, log.Source, log.Message, Environment.NewLine));
        }

        public void SendEmailToBeldaRia(string title, string text)
        {
            string user = SignedInUser();
            if (user == null) throw new FaultException("Access is denied.");
            WriteEmail("From: " + user, title, text);
        }

        /// <summary>
        /// Puts a message into outbox/, one file a message.
        /// </summary>
        private void WriteEmail(string addressLine, string title, string text)
        {
            Directory.CreateDirectory(Path.Combine(_folder, "outbox"));
            File.WriteAllText(Path.Combine(_folder, "outbox", Guid.NewGuid().ToString("N") + ".txt"), string.Format("{0}\nSubject: {1}\n\n{2}\n", addressLine, title, text));
        }

        /// <summary>
        /// The newest updates/component/version.zip above the given version, as a file URI; empty
        /// when there is none.
        /// </summary>
        public string GetUpdateLocation(string component, string version)
        {
            string folder = Path.Combine(_folder, "updates", component);
            if (!Directory.Exists(folder)) return string.Empty;
            Version installed = new Version(version);
            var newest = Directory.GetFiles(folder, "*.zip")
                .Select(f => new { File = f, Version = new Version(Path.GetFileNameWithoutExtension(f)) })
                .Where(u => u.Version > installed)
                .OrderByDescending(u => u.Version)
                .FirstOrDefault();
            return newest == null ? string.Empty : new Uri(newest.File).AbsoluteUri;
        }

        #endregion

        #region Metrics

        private MetricsContext Context()
        {
            return new MetricsContext(_storage.TableEndpoint.AbsoluteUri, _storage.Credentials);
        }

        /// <summary>
        /// Queues an insert-or-replace of the entity under its partition key and the given row key,
        /// making its table first.
        /// </summary>
        private void Upsert(MetricsContext context, string table, IStorageItem entity, string rowKey)
        {
            if (_tables.Add(table)) _storage.CreateCloudTableClient().CreateTableIfNotExist(table);
            entity.PartitionKey = entity.GetPartitionKey();
            entity.RowKey = rowKey;
            context.AttachTo(table, entity);
            context.UpdateObject(entity);
        }

        private static IEnumerable<DateTime> Months(DateTime from)
        {
            for (var month = new DateTime(from.Year, from.Month, 1); month <= DateTime.UtcNow; month = month.AddMonths(1)) yield return month;
        }

        public void ProcessMetrics(List<MetricSerializableRaw> metrics, List<InstanceCountStatisticsSerializable> instances, List<DeploymentHistorySerializable> deploymentContext, out IEnumerable<Guid> matchedRules, out IEnumerable<MetricSerializableCalculated> aggregatedMetrics, string version, out Guid transactionId)
        {
            var user = GetClientData();
            DateTime now = DateTime.UtcNow;
            Guid transaction = transactionId = Guid.NewGuid();
            var context = Context();
            // While the account's last completed scaling is less than ScaleToScaleLag minutes old,
            // no scale rule is handed back.
            bool lagging = GetExecutionHistoryByRange(now.AddMinutes(-user.Account.ScaleToScaleLag)).Any(h => h.Request == "RequestCompleted");

            var transfer = new TransferTransaction(user, transaction) { Version = version };
            Upsert(context, MetricsContext.GetTableName(MetricsContext.TransferTransactionTableNameCore, now), transfer, transfer.GetRowKey());
            foreach (var raw in metrics)
            {
                var row = new MetricStorageRaw(raw) { TransactionId = transaction };
                Upsert(context, MetricsContext.GetTableName(MetricsContext.RawMetricsTableNameCore, raw.TimestampDate), row, row.GetRowKey());
            }
            foreach (var count in instances)
            {
                count.TransactionId = transaction;
                count.TimestampTicks = count.TimestampDate.Ticks;
                var current = new InstanceCountStatisticsStorage(count);
                Upsert(context, MetricsContext.InstanceCountCurrentTableName, current, current.GetRowKeyForCurrentTable());
                var history = new InstanceCountStatisticsStorage(count);
                Upsert(context, MetricsContext.GetTableName(MetricsContext.InstanceCountHistoryTableNameCore, count.TimestampDate), history, history.GetRowKeyForHistoryTable());
            }
            foreach (var deployment in deploymentContext)
            {
                deployment.TransactionId = transaction;
                var row = new DeploymentHistoryStorage(deployment);
                Upsert(context, MetricsContext.GetTableName(MetricsContext.DeploymentsHistoryTableNameCore, deployment.TimestampDate), row, row.GetRowKey());
            }
            context.SaveChanges();

            var aggregated = new List<MetricSerializableCalculated>();
            var matched = new List<Guid>();
            foreach (var service in user.Account.HostedServices.Where(s => s.Enabled))
            {
                foreach (var deployment in service.HostedServiceDeployments.Where(d => d.Enabled))
                {
                    var azure = deploymentContext.FirstOrDefault(d => d.DeploymentId == deployment.HostedServiceDeploymentID);
                    if (azure == null) continue;
                    foreach (var role in deployment.Roles.Where(r => r.Enabled))
                    {
                        var roleMetrics = role.RoleMetrics.Where(m => m.ManagedMetric != null)
                            .Select(m => Aggregate(m, azure, now, transaction)).ToList();
                        aggregated.AddRange(roleMetrics);
                        var count = instances.FirstOrDefault(i => i.RoleId == role.RoleID);
                        int? instanceCount = count == null ? (int?)null : count.InstanceCount;
                        foreach (var rule in role.Rules.Where(r => !(lagging && r.ScaleActionEnabled)).OrderBy(r => r.Sequence))
                        {
                            if (!rule.ScheduleMatch(now, user.Account.TimeZoneName) || !FormulaMatch(rule.Formula, roleMetrics, instanceCount)) continue;
                            matched.Add(rule.RuleID);
                            if (rule.EmailActionEnabled) SendRuleEmail(user.Account, rule, roleMetrics, instanceCount);
                        }
                    }
                }
            }
            matchedRules = matched;
            aggregatedMetrics = aggregated;
        }

        /// <summary>
        /// The managed metric's raw values of the last TimePeriod minutes, summed up for the
        /// aggregated metric's calculation.
        /// </summary>
        private MetricSerializableCalculated Aggregate(RoleMetric metric, DeploymentHistorySerializable deployment, DateTime now, Guid transactionId)
        {
            DateTime from = now.AddMinutes(-metric.TimePeriod);
            string partition = MetricStorageRaw.CreatePartitionKey(deployment.DeploymentId, metric.Role.Name, metric.ManagedMetric.Name);
            var context = Context();
            var values = Months(from)
                .SelectMany(month => context.RawMetricsTable(month).Where(r => r.PartitionKey == partition && r.TimestampTicks >= from.Ticks).ToList())
                .OrderBy(r => r.TimestampTicks)
                .Select(r => r.EntityValue)
                .ToList();
            return new MetricSerializableCalculated
            {
                EntityName = metric.Name,
                CalculationType = metric.CalculationType,
                PerfmonOutput = metric.PerfmonOutput,
                EntityCount = values.Count,
                TotalEntityValue = values.Sum(),
                MinimumEntityValue = values.DefaultIfEmpty().Min(),
                MaximumEntityValue = values.DefaultIfEmpty().Max(),
                LastEntityValue = values.LastOrDefault(),
                DeploymentId = deployment.DeploymentId,
                DeploymentName = deployment.DeploymentName,
                ServiceName = deployment.ServiceName,
                AzureDeploymentId = deployment.AzureDeploymentId,
                RoleName = metric.Role.Name,
                MetricName = metric.ManagedMetric.Name,
                TransactionId = transactionId,
                TimestampDate = now,
                TimestampTicks = now.Ticks
            };
        }

        /// <summary>
        /// Replaces the aggregated metrics' names and CurrentInstanceCount by their values and
        /// evaluates the comparison, e.g. "Average60CPUTime > 70" becomes "85.5 > 70". A formula
        /// naming a metric that has no samples, or that does not evaluate to true, does not match.
        /// </summary>
        internal static bool FormulaMatch(string formula, IList<MetricSerializableCalculated> metrics, int? instanceCount)
        {
            if (string.IsNullOrEmpty(formula)) return false;
            var values = metrics.ToDictionary(m => m.EntityName, m => m.EntityCount > 0 ? (double?)m.CalculatedValue : null);
            values["CurrentInstanceCount"] = instanceCount;
            string expression = formula;
            foreach (var value in values.OrderByDescending(v => v.Key.Length))
            {
                string replaced = Regex.Replace(expression, @"\b" + Regex.Escape(value.Key) + @"\b", value.Value.HasValue ? value.Value.Value.ToString("R", CultureInfo.InvariantCulture) : "#");
                if (replaced.Contains("#")) return false;
                expression = replaced;
            }
            try
            {
                return Convert.ToBoolean(new DataTable().Compute(expression, string.Empty));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Tells the account's NotificationEmail that the rule fired, with the values its formula saw.
        /// </summary>
        private void SendRuleEmail(Account account, BeldaRia.Model.Rule rule, IEnumerable<MetricSerializableCalculated> metrics, int? instanceCount)
        {
            var text = new StringBuilder();
            text.AppendFormat("The rule {0} ({1}) fired for the role {2} of {3} ({4}).\n\n", rule.Name, rule.Formula, rule.Role.Name, rule.Role.HostedServiceDeployment.HostedService.Name, rule.Role.HostedServiceDeployment.Name);
            foreach (var metric in metrics) text.AppendFormat(CultureInfo.InvariantCulture, "{0}: {1}\n", metric.EntityName, metric.CalculatedValue);
            text.AppendFormat("CurrentInstanceCount: {0}", instanceCount);
            WriteEmail("To: " + account.NotificationEmail, "BeldaRia rule " + rule.Name + " fired", text.ToString());
        }

        public void RecordScalingEvents(List<RuleExecutionHistorySerializable> items, Guid transactionId)
        {
            var user = GetClientData();
            var context = Context();
            foreach (var item in items)
            {
                item.AccountId = user.AccountID;
                item.TransactionId = transactionId;
                item.TimestampTicks = item.TimestampDate.Ticks;
                var history = new RuleExecutionHistoryStorage(item);
                Upsert(context, MetricsContext.GetTableName(MetricsContext.RuleExecutionHistoryTableNameCore, item.TimestampDate), history, history.GetRowKeyForHistoryTable());
                var current = new RuleExecutionHistoryStorage(item);
                Upsert(context, MetricsContext.RuleExecutionCurrentTableName, current, current.GetRowKeyForCurrentTable());
            }
            context.SaveChanges();
        }

        public IEnumerable<InstanceCountStatisticsSerializable> GetCurrentInstanceCounts()
        {
            string partition = InstanceCountStatisticsStorage.CreatePartitionKey(GetClientData().AccountID);
            return Context().InstanceCountCurrentTable.Where(r => r.PartitionKey == partition).ToList()
                .Select(r => new InstanceCountStatisticsSerializable(r)).ToList();
        }

        public IEnumerable<InstanceCountStatisticsSerializable> GetInstanceCountsByRange(DateTime startDate)
        {
            string partition = InstanceCountStatisticsStorage.CreatePartitionKey(GetClientData().AccountID);
            var context = Context();
            return Months(startDate.ToUniversalTime())
                .SelectMany(month => context.InstanceCountHistoryTable(month.Ticks).Where(r => r.PartitionKey == partition && r.TimestampTicks >= startDate.ToUniversalTime().Ticks).ToList())
                .OrderBy(r => r.TimestampTicks)
                .Select(r => new InstanceCountStatisticsSerializable(r)).ToList();
        }

        public IEnumerable<RuleExecutionHistorySerializable> GetExecutionHistoryByRange(DateTime startDate)
        {
            string partition = RuleExecutionHistoryStorage.CreatePartitionKey(GetClientData().AccountID);
            var context = Context();
            return Months(startDate.ToUniversalTime())
                .SelectMany(month => context.RuleExecutionHistoryTable(month).Where(r => r.PartitionKey == partition && r.TimestampTicks >= startDate.ToUniversalTime().Ticks).ToList())
                .OrderBy(r => r.TimestampTicks)
                .Select(r => new RuleExecutionHistorySerializable(r)).ToList();
        }

        #endregion
    }
}
