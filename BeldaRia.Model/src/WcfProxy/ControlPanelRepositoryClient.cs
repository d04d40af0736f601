using System;
using System.ServiceModel;
using BeldaRia.Model;
using BeldaRia.Model.Metrics;

namespace BeldaRia.WcfProxy
{
    /// <summary>
    /// The service reference to the BeldaRia control panel service.
    /// </summary>
    public static class ServiceModelRepository
    {
        /// <summary>
        /// The client side of BeldaRia.Model.WcfContext.IControlPanelRepository as a service reference
        /// shapes it: lists travel as arrays, and ProcessMetrics returns its first out parameter.
        /// </summary>
        [ServiceContract(Name = "IControlPanelRepository", ConfigurationName = "ServiceModelRepository.IControlPanelRepository")]
        public interface IControlPanelRepository
        {
            [OperationContract]
            bool Authenticate();

            [OperationContract]
            AccountUser GetClientData();

            [OperationContract]
            AccountUser SaveClientData(AccountUser data);

            [OperationContract]
            PerformanceCounterCategory[] GetPerformanceCounterCategories();

            [OperationContract]
            PerformanceCounter[] GetPerformanceCounters(string categoryName);

            [OperationContract]
            DateTime GetAccountTimestamp(Guid accountId);

            [OperationContract]
            void SaveLog(Log log);

            [OperationContract]
            [return: MessageParameter(Name = "matchedRules")]
            Guid[] ProcessMetrics(out MetricSerializableCalculated[] aggregatedMetrics, out Guid transactionId, MetricSerializableRaw[] metrics, InstanceCountStatisticsSerializable[] instances, DeploymentHistorySerializable[] deploymentContext, string version);

            [OperationContract]
            void RecordScalingEvents(RuleExecutionHistorySerializable[] items, Guid transactionId);

            [OperationContract]
            InstanceCountStatisticsSerializable[] GetInstanceCountsByRange(DateTime startDate);

            [OperationContract]
            RuleExecutionHistorySerializable[] GetExecutionHistoryByRange(DateTime startDate);

            [OperationContract]
            InstanceCountStatisticsSerializable[] GetCurrentInstanceCounts();

            [OperationContract]
            void SendEmailToBeldaRia(string title, string text);

            [OperationContract]
            string GetUpdateLocation(string component, string version);
        }

        /// <summary>
        /// Its endpoint comes from the program's configuration.
        /// </summary>
        public class ControlPanelRepositoryClient : ClientBase<IControlPanelRepository>, IControlPanelRepository
        {
            private IControlPanelRepository _calls;

            /// <summary>
            /// The channel, called with no SynchronizationContext (see CallWithoutSynchronizationContext).
            /// </summary>
            private IControlPanelRepository Calls
            {
                get { return _calls ?? (_calls = CallWithoutSynchronizationContext.Wrap(Channel)); }
            }

            public bool Authenticate()
            {
                return Calls.Authenticate();
            }

            public AccountUser GetClientData()
            {
                return Calls.GetClientData();
            }

            public AccountUser SaveClientData(AccountUser data)
            {
                return Calls.SaveClientData(data);
            }

            public PerformanceCounterCategory[] GetPerformanceCounterCategories()
            {
                return Calls.GetPerformanceCounterCategories();
            }

            public PerformanceCounter[] GetPerformanceCounters(string categoryName)
            {
                return Calls.GetPerformanceCounters(categoryName);
            }

            public DateTime GetAccountTimestamp(Guid accountId)
            {
                return Calls.GetAccountTimestamp(accountId);
            }

            public void SaveLog(Log log)
            {
                Calls.SaveLog(log);
            }

            public Guid[] ProcessMetrics(out MetricSerializableCalculated[] aggregatedMetrics, out Guid transactionId, MetricSerializableRaw[] metrics, InstanceCountStatisticsSerializable[] instances, DeploymentHistorySerializable[] deploymentContext, string version)
            {
                return Calls.ProcessMetrics(out aggregatedMetrics, out transactionId, metrics, instances, deploymentContext, version);
            }

            public void RecordScalingEvents(RuleExecutionHistorySerializable[] items, Guid transactionId)
            {
                Calls.RecordScalingEvents(items, transactionId);
            }

            public InstanceCountStatisticsSerializable[] GetInstanceCountsByRange(DateTime startDate)
            {
                return Calls.GetInstanceCountsByRange(startDate);
            }

            public RuleExecutionHistorySerializable[] GetExecutionHistoryByRange(DateTime startDate)
            {
                return Calls.GetExecutionHistoryByRange(startDate);
            }

            public InstanceCountStatisticsSerializable[] GetCurrentInstanceCounts()
            {
                return Calls.GetCurrentInstanceCounts();
            }

            public void SendEmailToBeldaRia(string title, string text)
            {
                Calls.SendEmailToBeldaRia(title, text);
            }

            public string GetUpdateLocation(string component, string version)
            {
                return Calls.GetUpdateLocation(component, version);
            }
        }
    }
}
