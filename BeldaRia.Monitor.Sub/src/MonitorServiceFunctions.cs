/*
 * Runs one monitoring pass for a locally configured account. Start loads stored credentials,
 * authenticates with the control-panel repository, refetches account configuration when its server
 * timestamp differs, and syncs metric configuration to Azure when the management date changed or
 * configuration was refetched. ProcessMetricsInBeldaRia then gathers live instance counts and
 * stored metrics since the last pass, sends them for rule evaluation, writes results to Perfmon,
 * applies scale actions for triggered rules and records their outcome. RunningState carries
 * account data and timestamps from one Start call to the next, and each repository call opens its
 * own client and closes it afterwards.
 */
namespace BeldaRia.Monitor.Sub
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Reflection;

    using BeldaRia.Metrics;
    using BeldaRia.Model;
    using BeldaRia.Model.Azure;
    using BeldaRia.Model.Local;
    using BeldaRia.Model.Logging;
    using BeldaRia.Model.Metrics;
    using BeldaRia.Monitor.Sub.Models;
    using BeldaRia.WcfProxy;
    using PerformanceCounter = System.Diagnostics.PerformanceCounter;
    using PerformanceCounterCategory = System.Diagnostics.PerformanceCounterCategory;

    public class MonitorServiceFunctions
    {
        /// <summary>
        /// Backing field for State, created lazily on first read.
        /// </summary>
        private RunningState _state;
        /// <summary>
        /// Backing list for InstanceCounts; GetUsageStatistics adds to it and GetClientMetrics
        /// appends its contents to the metrics it returns.
        /// </summary>
        private List<InstanceCountMetricData> _instanceCounts;

        /// <summary>
        /// Set from the transaction id returned by ProcessMetrics and attached to the log entries
        /// written while rules run and instance counts change.
        /// </summary>
        public Guid TransactionId { get; private set; }

        /// <summary>
        /// Opens a new repository client with the locally stored username and password, so
        /// State.LocalAccountInfo must already be loaded (Start does this first); every caller
        /// hands the client back to CloseClient.
        /// </summary>
        internal ServiceModelRepository.ControlPanelRepositoryClient GetDataServiceContext()
        {
            return ControlPanelModelRepository.GetClient(State.LocalAccountInfo.Username, State.LocalAccountInfo.Password);
        }

        /// <summary>
        /// Context object attached to log entries: an anonymous object holding the executing
        /// assembly's version.
        /// </summary>
        public object GetCommonContext() { return new { Version = Assembly.GetExecutingAssembly().GetName().Version }; }

        /// <summary>
        /// A read before any assignment yields a fresh RunningState whose LastDateTimeProcessed is
        /// DateTime.MinValue, the value Start treats as "never processed"; assigning null makes the
        /// next read create a new one.
        /// </summary>
        internal RunningState State
        {
            get
            {
                if (this._state == null)
                {
                    _state = new RunningState();
                    _state.LastDateTimeProcessed = DateTime.MinValue;
                }

                return _state;
            }
            set
            {
                this._state = value;
            }
        }

        /// <summary>
        /// Instance-count metrics gathered by GetUsageStatistics and later sent with the client
        /// metrics.
        /// </summary>
        private List<InstanceCountMetricData> InstanceCounts
        {
            get
            {
                if (this._instanceCounts == null)
                {
                    this._instanceCounts = new List<InstanceCountMetricData>();
                }

                return _instanceCounts;
            }
        }

        /// <summary>
        /// Builds a new Azure context from the current account user's subscription and certificate
        /// serial, so CurrentAccountUser must be loaded before any Azure call.
        /// </summary>
        internal AzureContext GetAzureContext()
        {
            var azureContext = new AzureContext
            {
                CertificateSerialNumber = State.CurrentAccountUser.Account.CertificateSerialNumber,
                SubscriptionId = State.CurrentAccountUser.Account.SubscriptionId
            };

            return azureContext;
        }

        /// <summary>
        /// Returns null when credentials are missing or authentication fails, returns State early
        /// when the account lacks Azure credentials or the Azure context is invalid, and otherwise
        /// syncs and processes metrics; the caller passes the returned state into the next call.
        /// </summary>
        public RunningState Start(RunningState pState)
        {
            State = pState;

            ModelProvider localStorage = new ModelProvider();
            // Reloads the local account on every pass, so credential or frequency changes made
            // locally take effect on the next Start.
            State.LocalAccountInfo = localStorage.Load(true);

            var repositoryClient = GetDataServiceContext();

            // Authenticate is reached only when both credentials are non-empty; the client is
            // closed on both the failure and success paths.
            if (String.IsNullOrEmpty(State.LocalAccountInfo.Username) || String.IsNullOrEmpty(State.LocalAccountInfo.Password) || !repositoryClient.Authenticate())
            {
                ControlPanelModelRepository.CloseClient(repositoryClient);
                return null;
            }

            ControlPanelModelRepository.CloseClient(repositoryClient);

            // The logger gets its repository and context providers only after authentication has
            // succeeded.
            Logger.Instance.GetDataServiceContext = GetDataServiceContext;
            Logger.Instance.GetCommonContext = GetCommonContext;

            // Server-side last-modified time of the account configuration, compared below with the
            // cached copy's UpdatedOn.
            DateTime lastDbUpdate;
            if (State.CurrentAccountUser != null)
            {
                try
                {
                    Logger.Instance.WriteVerbose<MonitorServiceFunctions>("Getting last modified date of client configuration data", new
                    {
                        AccountId = State.CurrentAccountUser.AccountID
                    });
                    repositoryClient = GetDataServiceContext();
                    lastDbUpdate = repositoryClient.GetAccountTimestamp(State.CurrentAccountUser.AccountID);
                    Logger.Instance.WriteVerbose<MonitorServiceFunctions>("Successfully retrieved last modified date of client configuration data", new
                    {
                        AccountId = State.CurrentAccountUser.AccountID,
                        UpdateDate = lastDbUpdate
                    });
                }
                catch (Exception ex)
                {
                    // Dropping the cached user forces a full refetch below; the UtcNow value only
                    // gives lastDbUpdate a value, because the null user already decides that
                    // comparison.
                    State.CurrentAccountUser = null;
                    lastDbUpdate = DateTime.UtcNow;
                    Logger.Instance.WriteError<MonitorServiceFunctions>(ex.Message, ex, null);
                }
                finally
                {
                    ControlPanelModelRepository.CloseClient(repositoryClient);
                }
            }
            else
            {
                // No cached user yet, so the configuration is fetched below whatever this value
                // is.
                lastDbUpdate = DateTime.UtcNow;
            }

            // Set when configuration is refetched so EnforceMetricGathering syncs even if the
            // Azure management date is unchanged.
            bool forceSync = false;
            // Example: cached UpdatedOn 10:00 and server timestamp 10:05 differ, so the
            // configuration is fetched again; equal times keep the cached copy.
            if (State.CurrentAccountUser == null || State.CurrentAccountUser.Account.UpdatedOn != lastDbUpdate)
            {
                Logger.Instance.WriteInformation<MonitorServiceFunctions>("Latest configuration data is needed", new
                    {
                        RequiredConfig = lastDbUpdate,
                    });
                try
                {
                    repositoryClient = GetDataServiceContext();
                    // A failure here propagates out of Start after the client is closed, leaving
                    // CurrentAccountUser as it was.
                    State.CurrentAccountUser = repositoryClient.GetClientData();
                }
                finally
                {
                    ControlPanelModelRepository.CloseClient(repositoryClient);
                }
                forceSync = true;
                Logger.Instance.WriteInformation<MonitorServiceFunctions>("Latest configuration data has been retrieved", new
                    {
                        Version = State.CurrentAccountUser.Account.UpdatedOn
                    });
            }

            // Without a subscription id or certificate serial no Azure work is possible; the
            // refreshed configuration is still kept in State.
            if (String.IsNullOrEmpty(State.CurrentAccountUser.Account.SubscriptionId) || String.IsNullOrEmpty(State.CurrentAccountUser.Account.CertificateSerialNumber))
            {
                return State;
            }

            // On the first pass the collection window starts one monitoring interval back; with
            // MonitoringFrequency 60 at 12:00:00 it starts at 11:59:00.
            if (DateTime.MinValue == State.LastDateTimeProcessed)
            {
                State.LastDateTimeProcessed = DateTime.UtcNow.Subtract(TimeSpan.FromSeconds(State.LocalAccountInfo.MonitoringFrequency));
            }

            if (!this.GetAzureContext().IsValid) { return State; }

            // A sync failure is held so metrics are still processed; if ProcessMetricsInBeldaRia
            // throws, its exception propagates and the held one is dropped.
            Exception exception = null;
            try
            {
                this.EnforceMetricGathering(forceSync);
            }
            catch (Exception ex)
            {
                exception = ex;
            }

            this.ProcessMetricsInBeldaRia();

            if (exception != null) { throw exception; }

            return State;
        }

        /// <summary>
        /// Syncs metric configuration to Azure only when the Azure management change date differs
        /// from the stored one or a sync is forced.
        /// </summary>
        private void EnforceMetricGathering(bool force)
        {
            var azureContext = GetAzureContext();
            azureContext.SubscriptionId = State.CurrentAccountUser.Account.SubscriptionId;
            azureContext.CertificateSerialNumber = State.CurrentAccountUser.Account.CertificateSerialNumber;

            // Management change date reported by Azure for this account, compared with the one
            // stored after the last successful sync.
            DateTime beldaRiaManagementDate = azureContext.GetLastManagementChangeDate(State.CurrentAccountUser);

            if (State.LastDateTimeConfigurationChanged != beldaRiaManagementDate || force)
            {
                Logger.Instance.WriteInformation<MonitorServiceFunctions>("Metric Synchronization is needed", new
                    {
                        CurrTimeStamp = State.LastDateTimeConfigurationChanged,
                        ReqTimeStamp = beldaRiaManagementDate
                    });
                azureContext.AzureSync(State.CurrentAccountUser, false);
                // Pushes metric settings to Azure using the local monitoring frequency.
                azureContext.AzurePushMetrics(State.CurrentAccountUser, State.LocalAccountInfo.MonitoringFrequency);
                Logger.Instance.WriteInformation<MonitorServiceFunctions>("Metric Synchronization has been completed", null);
                // Stored only after both sync calls succeed, so a failed sync leaves the dates
                // different and the next pass retries.
                State.LastDateTimeConfigurationChanged = beldaRiaManagementDate;
            }
        }

        /// <summary>
        /// Collects metrics for the window since the previous pass, has the server evaluate rules,
        /// then applies and records scale actions; GetUsageStatistics must run first because it
        /// fills the deployment context and InstanceCounts.
        /// </summary>
        public void ProcessMetricsInBeldaRia()
        {
            var deploymentContext = new List<DeploymentHistorySerializable>();
            var stats = GetUsageStatistics(deploymentContext);

            // The previous processing time becomes the window start, and the stored time moves to
            // now before the deployment check, so a pass with no deployments still advances the
            // window.
            var processDateTime = State.LastDateTimeProcessed;
            State.LastDateTimeProcessed = DateTime.UtcNow;

            // No enabled deployment with an Azure deployment means nothing is sent or scaled.
            if (0 == deploymentContext.Count) { return; }

            // The window end is read again here, a moment after the stored LastDateTimeProcessed,
            // and the next window starts from that stored time.
            var rawMetrics = GetClientMetrics(processDateTime, DateTime.UtcNow);

            MetricSerializableCalculated[] calculatedMetrics;
            Guid transactionId;
            // The server returns the ids of triggered rules plus the calculated metrics and a
            // transaction id through the out parameters.
            var ruleIdList = SendMetricsToBeldaRia(rawMetrics, deploymentContext.ToArray(), stats, out calculatedMetrics, out transactionId);
            TransactionId = transactionId;
            // Perfmon is updated before any scale action runs.
            SendMetricsToPerfmon(calculatedMetrics);

            Logger.Instance.WriteVerbose<MonitorServiceFunctions>("ExecuteActions begin", new
            {
                TransactionId = TransactionId
            });
            var executionHistory = ExecuteActions(State.CurrentAccountUser, ruleIdList, calculatedMetrics);
            Logger.Instance.WriteVerbose<MonitorServiceFunctions>("ExecuteActions end", new
            {
                TransactionId = TransactionId
            });
            // History is sent even when no rule ran, with an empty list.
            SendExecutionHistoryToBeldaRia(transactionId, executionHistory);

            // Raw data is purged only after the history has been recorded; an exception earlier in
            // the pass leaves it in storage.
            if (State.CurrentAccountUser.Account.DeleteCounterDataAfterTransfer)
            {
                PurgeTransferredMetrics(rawMetrics);
            }
        }

        /// <summary>
        /// Deletes the given metrics from the account's storage account, reached through a
        /// connection string built from the storage name and SSL flag.
        /// </summary>
        private void PurgeTransferredMetrics(IEnumerable<IMetricData> clientMetrics)
        {
            var storage = GetAzureContext().GetStorageConnectionString(State.CurrentAccountUser.Account.StorageName, State.CurrentAccountUser.Account.UseSSL);
            var dataSource = new PerformanceCounterMetricDataSource(storage);
            dataSource.DeleteData(clientMetrics);
        }

        /// <summary>
        /// Sends the outcome of every scale action under the transaction id returned by
        /// ProcessMetrics.
        /// </summary>
        private void SendExecutionHistoryToBeldaRia(Guid transactionId,IEnumerable<RuleExecutionHistorySerializable> historyList)
        {
            var repositoryClient = GetDataServiceContext();
            repositoryClient.RecordScalingEvents(historyList.ToArray(),transactionId);
            ControlPanelModelRepository.CloseClient(repositoryClient);
        }

        /// <summary>
        /// Walks enabled services, their enabled deployments that have an Azure deployment, and
        /// their enabled roles; each deployment adds an entry to the caller's list, and each role
        /// yields a statistics row keyed by control-panel ids plus an instance-count metric keyed
        /// by the Azure deployment's PrivateID.
        /// </summary>
        public InstanceCountStatisticsSerializable[] GetUsageStatistics(List<DeploymentHistorySerializable> deploymentContext)
        {
            var result = new List<InstanceCountStatisticsSerializable>();

            foreach (HostedService service in State.CurrentAccountUser.Account.HostedServices.Where(n => n.Enabled))
            {
                // Deployments without a cloud deployment are skipped here and in GetClientMetrics,
                // but ExecuteActions does not filter on it.
                foreach (HostedServiceDeployment deployment in service.HostedServiceDeployments.Where(n => n.Enabled && null != n.AzureDeployment))
                {
                    // A deployment is added to the context even when none of its roles is enabled.
                    deploymentContext.Add(new DeploymentHistorySerializable(deployment.AzureDeployment,deployment));

                    foreach (Role role in deployment.Roles.Where(n => n.Enabled))
                    {
                        // A live lookup that fails reports 0 here rather than throwing.
                        var instanceCount = GetInstanceCount(role);

                        var stat = new InstanceCountStatisticsSerializable();
                        stat.AccountId = service.AccountID;
                        stat.DeploymentId = deployment.HostedServiceDeploymentID;
                        stat.DeploymentName = deployment.Name;
                        stat.InstanceCount = instanceCount;
                        stat.RoleName = role.Name;
                        stat.ServiceId = service.HostedServiceID;
                        stat.RoleId = role.RoleID;
                        stat.ServiceName = service.Name;
                        stat.TimestampDate = DateTime.UtcNow;

                        result.Add(stat);

                        var instanceCountMetric = new InstanceCountMetricData();
                        instanceCountMetric.DeploymentId = deployment.AzureDeployment.PrivateID;
                        instanceCountMetric.Timestamp = DateTime.UtcNow;
                        // EventTickCount mirrors the timestamp in ticks.
                        instanceCountMetric.EventTickCount = instanceCountMetric.Timestamp.Ticks;
                        instanceCountMetric.Role = role.Name;
                        // The count describes the whole role, so no instance name is given.
                        instanceCountMetric.RoleInstance = "";
                        instanceCountMetric.CounterName = "CurrentInstanceCount";
                        instanceCountMetric.CounterValue = instanceCount;

                        InstanceCounts.Add(instanceCountMetric);
                    }
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Writes each calculated metric flagged for Perfmon to a local performance counter,
        /// creating the multi-instance category with its single counter when the category does not
        /// exist.
        /// </summary>
        private void SendMetricsToPerfmon(IEnumerable<MetricSerializableCalculated> calculatedMetrics)
        {
            const string Category = "BeldaRia";
            const string CounterName = "Aggregated Metrics";

            // An existing category is used as it stands; its counters are not changed here.
            if (!PerformanceCounterCategory.Exists(Category))
            {
                var counters = new CounterCreationDataCollection();

                var counter = new CounterCreationData();
                counter.CounterName = CounterName;
                counter.CounterHelp = "This counter represents values aggregated by BeldaRia based on the rules specified in BeldaRia Control Panel";
                counter.CounterType = PerformanceCounterType.NumberOfItems32;
                counters.Add(counter);

                PerformanceCounterCategory.Create(
                    Category,
                    "Metrics calculated by BeldaRia and redirected to Perfmon for easy monitoring",
                    PerformanceCounterCategoryType.MultiInstance,
                    counters);
            }

            foreach (MetricSerializableCalculated calculatedMetric in calculatedMetrics)
            {
                if (calculatedMetric.PerfmonOutput)
                {
                    try
                    {
                        // The category, counter and instance names come from the metric's
                        // ILocalCounterInfo members.
                        ILocalCounterInfo localCounterInfo = calculatedMetric;

                        // Opened writable (readOnly false) so RawValue can be set; the using block
                        // releases the counter after each write.
                        using (var counterRef = new PerformanceCounter(
                            localCounterInfo.GetLocalCategoryName(),
                            localCounterInfo.GetLocalCounterName(),
                            localCounterInfo.GetLocalInstanceName(),
                            false))
                        {
                            // The cast to long drops any fractional part, so 12.7 is written as
                            // 12.
                            counterRef.RawValue = (long)calculatedMetric.CalculatedValue;
                        }
                    }
                    catch (DivideByZeroException)
                    {
                        //ignore
                    }
                    catch (InvalidOperationException)
                    {
                        // A counter or instance that cannot be opened leaves this metric out of
                        // Perfmon; the pass goes on to its scale actions.
                    }
                }
            }
        }

        /// <summary>
        /// For every managed metric on enabled roles of enabled deployments with an Azure
        /// deployment, asks a manager chosen by metric type for data in the window, then appends
        /// the instance-count metrics held in InstanceCounts.
        /// </summary>
        public IEnumerable<IMetricData> GetClientMetrics(DateTime collectionBeginDateTime,
            DateTime collectionEndDateTime)
        {
            var azureContext = GetAzureContext();
            var clientMetrics = new List<IMetricData>();

            foreach (HostedService service in State.CurrentAccountUser.Account.HostedServices.Where(n => n.Enabled))
            {
                foreach (HostedServiceDeployment deployment in service.HostedServiceDeployments.Where(n => n.Enabled && null != n.AzureDeployment))
                {
                    foreach (Role role in deployment.Roles.Where(n => n.Enabled))
                    {
                        foreach (ManagedMetric metric in role.ManagedMetrics)
                        {
                            var metricManager = MetricManagerFactory.CreateMetricManager(metric.MetricType);

                            // The storage connection string is built again for each metric from
                            // the account's storage name and SSL flag.
                            clientMetrics.AddRange(
                                metricManager.GetMetrics(deployment.AzureDeployment.PrivateID,
                                                         role.Name,
                                                         azureContext
                                                            .GetStorageConnectionString(State.CurrentAccountUser.Account.StorageName, State.CurrentAccountUser.Account.UseSSL),
                                                         collectionBeginDateTime,
                                                         collectionEndDateTime,
                                                         metric));
                        }
                    }
                }
            }

            clientMetrics.AddRange(InstanceCounts);

            return clientMetrics;
        }

        /// <summary>
        /// Looks up the live deployment by service and deployment name and counts its role
        /// instances whose role name matches; with instances Web, Web and Worker, role Web gives 2.
        /// Any exception gives 0.
        /// </summary>
        private int GetInstanceCount(Role role)
        {
            try
            {
                var context = GetAzureContext();
                var deployment = context.GetDeployment(role.HostedServiceDeployment.HostedService.Name, role.HostedServiceDeployment.Name);
                var list = deployment.RoleInstanceList;
                return list.Count(n => n.RoleName == role.Name);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Sends performance counter data to BeldaRia and returns the ids of the triggered rules
        /// </summary>
        public Guid[] SendMetricsToBeldaRia(IEnumerable<IMetricData> clientMetrics, DeploymentHistorySerializable[] deploymentContext, InstanceCountStatisticsSerializable[] stats, out MetricSerializableCalculated[] calculatedMetrics, out Guid transactionId)
        {
            // Each metric is converted to its raw serializable form using the deployment context.
            var payload = new List<MetricSerializableRaw>();

            foreach (var metricData in clientMetrics)
            {
                payload.Add(metricData.CreateSerializableRawMetric(deploymentContext));
            }

            {
                // Declared before the try so the finally block can reach it.
                ServiceModelRepository.ControlPanelRepositoryClient repositoryClient = null;
                try
                {
                    repositoryClient = GetDataServiceContext();
                    // The agent's assembly version string is sent with the payload, statistics and
                    // deployment context.
                    var ruleIdList = repositoryClient.ProcessMetrics(out calculatedMetrics, out transactionId, payload.ToArray(), stats, deploymentContext, Assembly.GetExecutingAssembly().GetName().Version.ToString());
                    return ruleIdList;
                }
                finally
                {
                    ControlPanelModelRepository.CloseClient(repositoryClient);
                }
            }
        }

        /// <summary>
        /// Runs the scale action of every enabled rule on enabled roles whose id the server
        /// returned as triggered, and returns one history entry per rule run.
        /// </summary>
        private IEnumerable<RuleExecutionHistorySerializable> ExecuteActions(AccountUser user, Guid[] rules,
                                                                             MetricSerializableCalculated[] aggregatedMetrics)
        {
            var history = new List<RuleExecutionHistorySerializable>();

            foreach (HostedService service in user.Account.HostedServices.Where(n => n.Enabled))
            {
                foreach (HostedServiceDeployment deployment in service.HostedServiceDeployments.Where(n => n.Enabled))
                {
                    foreach (Role role in deployment.Roles.Where(n => n.Enabled))
                    {
                        // Each matching rule runs once per pass, in service, deployment and role
                        // order.
                        foreach (Rule rule in role.Rules.Where(n => n.ScaleActionEnabled && rules.Contains(n.RuleID)))
                        {
                            Logger.Instance.WriteVerbose<MonitorServiceFunctions>("ExecuteScaleAction begin", new
                            {
                                TransactionId = TransactionId,
                                RuleId = rule.RuleID
                            });
                            var ruleExecutionHistory = ExecuteScaleAction(rule, aggregatedMetrics);
                            Logger.Instance.WriteVerbose<MonitorServiceFunctions>("ExecuteScaleAction end", new
                            {
                                TransactionId = TransactionId,
                                RuleId = rule.RuleID
                            });
                            // ExecuteScaleAction always returns a history, so this check never
                            // skips one.
                            if (null != ruleExecutionHistory) { history.Add(ruleExecutionHistory); }
                        }
                    }
                }
            }

            return history;
        }

        /// <summary>
        /// Builds a history entry for the rule, computes a target instance count from the current
        /// count and the rule's action, and asks Azure to change the count only when the target
        /// differs.
        /// </summary>
        private RuleExecutionHistorySerializable ExecuteScaleAction(Rule rule,
                                                            MetricSerializableCalculated[] aggregatedMetrics)
        {
            var history = new RuleExecutionHistorySerializable();
            history.AccountId = rule.Role.HostedServiceDeployment.HostedService.AccountID;
            history.ActionInstanceCount = rule.ScaleActionValue;
            history.DeploymentId = rule.Role.HostedServiceDeploymentID;
            history.DeploymentName = rule.Role.HostedServiceDeployment.Name;
            history.Formula = rule.Formula;

            // When the live lookup fails the original count is 0 and the target is computed from
            // 0.
            history.OriginalInstanceCount = GetInstanceCount(rule.Role);
            // Unmatched scale types and rejected fixed amounts keep this default, so the count
            // stays as it is before the floor below.
            history.TargetInstanceCount = history.OriginalInstanceCount;

            history.RuleId = rule.RuleID;
            history.RuleName = rule.Name;
            history.RoleId = rule.RoleID;
            history.RoleName = rule.Role.Name;

            history.ScaleAction = (int)rule.ScaleActionType;
            history.ServiceId = rule.Role.HostedServiceDeployment.HostedServiceID;
            history.ServiceName = rule.Role.HostedServiceDeployment.HostedService.Name;
            history.TimestampDate = DateTime.UtcNow;
            // Parameters lists every aggregated metric of the pass, not only those used by this
            // rule; EntityName Cpu with value 75 adds "Cpu: 75;" and a newline.
            history.Parameters = String.Empty;
            foreach (MetricSerializableCalculated m in aggregatedMetrics)
            {
                history.Parameters += String.Format("{0}: {1};\n", m.EntityName, m.CalculatedValue);
            }

            switch (rule.ScaleActionType)
            {
                case InstanceScaleType.EnumInstanceScaleType.DecreaseCount:

                    // A lower limit of 0 means no limit; original 5, decrease 3, lower limit 3
                    // gives Max(2, 3) = 3, and with no limit it gives 2.
                    if (rule.Role.LowerInstanceLimit != 0)
                        history.TargetInstanceCount = Math.Max(history.OriginalInstanceCount - history.ActionInstanceCount, rule.Role.LowerInstanceLimit);
                    else
                        history.TargetInstanceCount = history.OriginalInstanceCount - history.ActionInstanceCount;

                    break;

                case InstanceScaleType.EnumInstanceScaleType.IncreaseCount:

                    // An upper limit of 0 means no limit; original 4, increase 3, upper limit 6
                    // gives Min(7, 6) = 6.
                    if (rule.Role.UpperInstanceLimit != 0)
                        history.TargetInstanceCount = Math.Min(history.OriginalInstanceCount + history.ActionInstanceCount, rule.Role.UpperInstanceLimit);
                    else
                        history.TargetInstanceCount = history.OriginalInstanceCount + history.ActionInstanceCount;

                    break;

                case InstanceScaleType.EnumInstanceScaleType.SetFixedAmount:

                    // The fixed amount applies only within both limits, 0 meaning unbounded;
                    // amount 10 with upper limit 8 leaves the count unchanged.
                    if ((history.ActionInstanceCount <= rule.Role.UpperInstanceLimit || rule.Role.UpperInstanceLimit == 0) &&
                        (history.ActionInstanceCount >= rule.Role.LowerInstanceLimit || rule.Role.LowerInstanceLimit == 0))
                        history.TargetInstanceCount = history.ActionInstanceCount;

                    break;
            }

            // The target never drops below 1; original 2, decrease 5, no lower limit gives -3 and
            // becomes 1.
            history.TargetInstanceCount = Math.Max(history.TargetInstanceCount, 1);

            // Equal counts skip the Azure call and mark the request as ignored.
            if (history.TargetInstanceCount != history.OriginalInstanceCount)
            {
                try
                {
                    Logger.Instance.WriteInformation<MonitorServiceFunctions>("Change Instance Count begin", new
                    {
                        TransactionId = TransactionId,
                        Service = rule.Role.HostedServiceDeployment.HostedService.Name,
                        Deployment = rule.Role.HostedServiceDeployment.Name,
                        Role = rule.Role.Name,
                        OriginalInstanceCount = history.OriginalInstanceCount,
                        TargetInstanceCount = history.TargetInstanceCount
                    });
                    // The original count is passed with the target to the Azure context.
                    GetAzureContext().ChangeInstanceCount(
                        rule.Role.HostedServiceDeployment.HostedService.Name,
                        rule.Role.HostedServiceDeployment.Name,
                        rule.Role.Name,
                        history.OriginalInstanceCount,
                        history.TargetInstanceCount);
                    history.Request = RuleExecutionHistorySerializable.RequestCompleted;
                    Logger.Instance.WriteInformation<MonitorServiceFunctions>("Change Instance Count end", new
                    {
                        TransactionId = TransactionId,
                        Service = rule.Role.HostedServiceDeployment.HostedService.Name,
                        Deployment = rule.Role.HostedServiceDeployment.Name,
                        Role = rule.Role.Name,
                        OriginalInstanceCount = history.OriginalInstanceCount,
                        TargetInstanceCount = history.TargetInstanceCount
                    });
                }
                catch (Exception ex)
                {
                    // A failed change is logged and recorded as an error but not rethrown, so the
                    // remaining rules still run.
                    history.Request = RuleExecutionHistorySerializable.RequestError;
                    Logger.Instance.WriteCritical<MonitorServiceFunctions>("Change Instance Count error: " + ex.Message, ex, new
                    {
                        TransactionId = TransactionId,
                        Service = rule.Role.HostedServiceDeployment.HostedService.Name,
                        Deployment = rule.Role.HostedServiceDeployment.Name,
                        Role = rule.Role.Name,
                        OriginalInstanceCount = history.OriginalInstanceCount,
                        TargetInstanceCount = history.TargetInstanceCount
                    });
                }
            }
            else
            {
                history.Request = RuleExecutionHistorySerializable.RequestIgnored;
            }

            return history;
        }
    }
}
