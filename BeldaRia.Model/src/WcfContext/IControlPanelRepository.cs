/*
 * WCF service contract through which a client authenticates, loads and saves its account data, and
 * browses performance counter categories and counters. It also fetches plans, submits metrics,
 * instance counts and deployment context, and records and queries scaling history. Every operation
 * except Authenticate and GetUpdateLocation is marked with a PrincipalPermission demand for an
 * authenticated caller. ProcessMetrics hands back a transaction Guid together with matched rule
 * ids and aggregated metrics, and RecordScalingEvents also takes a transaction Guid.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.ServiceModel;
using BeldaRia.Model;
using BeldaRia.Model.Metrics;

namespace BeldaRia.Model.WcfContext
{
	[ServiceContract()]
	public interface IControlPanelRepository
	{
        [OperationContract]
        bool Authenticate();

		[OperationContract]
		[PrincipalPermission(SecurityAction.Demand, Authenticated = true)]
		AccountUser GetClientData();

        [OperationContract]
        [PrincipalPermission(SecurityAction.Demand, Authenticated = true)]
        AccountUser SaveClientData(AccountUser data);

		[OperationContract]
		[PrincipalPermission(SecurityAction.Demand, Authenticated = true)]
		List<PerformanceCounterCategory> GetPerformanceCounterCategories();

		[OperationContract]
		[PrincipalPermission(SecurityAction.Demand, Authenticated = true)]
		List<PerformanceCounter> GetPerformanceCounters(string categoryName);

		[OperationContract]
		[PrincipalPermission(SecurityAction.Demand, Authenticated = true)]
		List<AccountPlan> GetAccountPlans();

		[OperationContract]
		[PrincipalPermission(SecurityAction.Demand, Authenticated = true)]
		DateTime GetAccountTimestamp(Guid accountId);

        [OperationContract]
        [PrincipalPermission(SecurityAction.Demand, Authenticated = true)]
        void SaveLog(Log log);

        /// <summary>
        /// Several results come back as out parameters, which WCF returns in the reply message
        /// alongside the void result. The version string travels with the metric batch.
        /// </summary>
        [OperationContract]
        [PrincipalPermission(SecurityAction.Demand, Authenticated = true)]
        void ProcessMetrics(List<MetricSerializableRaw> metrics, List<InstanceCountStatisticsSerializable> instances, List<DeploymentHistorySerializable> deploymentContext, out IEnumerable<Guid> matchedRules, out IEnumerable<MetricSerializableCalculated> aggregatedMetrics, string version, out Guid transactionId);

        /// <summary>
        /// Takes rule execution rows plus a transaction Guid. The two range queries below take only
        /// a start date, with no end date.
        /// </summary>
        [OperationContract]
        [PrincipalPermission(SecurityAction.Demand, Authenticated = true)]
        void RecordScalingEvents(List<RuleExecutionHistorySerializable> items, Guid transactionId);

        [OperationContract]
        [PrincipalPermission(SecurityAction.Demand, Authenticated = true)]
        IEnumerable<InstanceCountStatisticsSerializable> GetInstanceCountsByRange(DateTime startDate);

        [OperationContract]
        [PrincipalPermission(SecurityAction.Demand, Authenticated = true)]
        IEnumerable<RuleExecutionHistorySerializable> GetExecutionHistoryByRange(DateTime startDate);

		[OperationContract]
		[PrincipalPermission(SecurityAction.Demand, Authenticated = true)]
		IEnumerable<InstanceCountStatisticsSerializable> GetCurrentInstanceCounts();

		[OperationContract]
		[PrincipalPermission(SecurityAction.Demand, Authenticated = true)]
		void SendEmailToBeldaRia(string title, string text);

		[OperationContract]
		string GetUpdateLocation(string component, string version);
	}
}
