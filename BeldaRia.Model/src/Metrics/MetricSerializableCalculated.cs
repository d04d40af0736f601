/*
 * Holds an aggregated metric for one role and entity as a data contract: the minimum, maximum,
 * last and total values, a sample count, the aggregation type, and the deployment, service, role
 * and metric identifiers. CalculatedValue reduces those fields to a single number according to
 * CalculationType. The ILocalCounterInfo methods name a local performance-counter category,
 * counter and instance under which that number can be published.
 */
using System;
using System.Runtime.Serialization;

namespace BeldaRia.Model.Metrics
{
	[DataContract(IsReference = true)]
	public class MetricSerializableCalculated : IMetricCalculated, ILocalCounterInfo
	{
		#region IEntityCalculated Members

		[DataMember]
		public double MinimumEntityValue { get; set; }
		[DataMember]
		public double MaximumEntityValue { get; set; }
		[DataMember]
		public double LastEntityValue { get; set; }
		[DataMember]
		public double TotalEntityValue { get; set; }
		[DataMember]
		public int EntityCount { get; set; }
		[DataMember]
		public string EntityName { get; set; }
		[DataMember]
		public CalculationType.EnumCalculationType CalculationType { get; set; }
        [DataMember]
        public bool PerfmonOutput { get; set; }
		#endregion

		#region IModelInformation Members
		[DataMember]
        public Guid DeploymentId { get; set;}
        [DataMember]
        public string DeploymentName { get; set; }
        [DataMember]
        public string ServiceName { get; set; }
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

        #region IMetricCalculated Members
        /// <summary>
        /// Every case that throws, including Average with no entities and each unsupported type, is
        /// caught and yields 0, so callers cannot tell a real zero from a failed calculation.
        /// </summary>
        public double CalculatedValue
        {
            get
            {
                try
                {
                    switch (CalculationType)
                    {
                        case BeldaRia.Model.CalculationType.EnumCalculationType.Average:
                            // Example: TotalEntityValue 30 with EntityCount 4 gives 7.5. The
                            // explicit check is needed because dividing a double by zero returns
                            // infinity or NaN instead of throwing. With the check, the thrown
                            // exception ends in the catch and returns 0.
                            if (EntityCount == 0)
                                throw new DivideByZeroException();
                            else
                                return ((TotalEntityValue) / (EntityCount));
                        case BeldaRia.Model.CalculationType.EnumCalculationType.Derivative:
                            throw new ApplicationException("CalculationType of 'Derivative' is not yet supported");
                        case BeldaRia.Model.CalculationType.EnumCalculationType.DoNothing:
                            throw new ApplicationException("CalculationType of 'As Is' is not supported");
                        case BeldaRia.Model.CalculationType.EnumCalculationType.Maximum:
                            return MaximumEntityValue;
                        case BeldaRia.Model.CalculationType.EnumCalculationType.Minimum:
                            return MinimumEntityValue;
                        case BeldaRia.Model.CalculationType.EnumCalculationType.Total:
                            return TotalEntityValue;
                        case BeldaRia.Model.CalculationType.EnumCalculationType.Last:
                            return LastEntityValue;
                        default:
                            throw new ApplicationException("CalculationType of 'Unknown' is not supported");
                    }
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        #endregion


        #region ILocalCounterInfo Members

        /// <summary>
        /// The category and counter names are fixed, so all calculated metrics share one counter
        /// and are told apart only by instance name.
        /// </summary>
        public string GetLocalCategoryName()
        {
            return "BeldaRia";
        }

        public string GetLocalCounterName()
        {
            return "Aggregated Metrics";
        }

        public string GetLocalInstanceName()
        {
            // Example: role Web, service Svc, deployment Prod and entity Cpu give the instance
            // name "Web\Svc\Prod\Cpu".
            return String.Format("{0}\\{1}\\{2}\\{3}", RoleName, ServiceName, DeploymentName, EntityName);
        }

        #endregion
    }
}
