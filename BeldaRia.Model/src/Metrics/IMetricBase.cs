/*
 * Base metric record naming the deployment and role a metric belongs to, per transaction.
 */
using System;

namespace BeldaRia.Model.Metrics
{
	public interface IMetricBase : ITransactionItem
	{
		Guid DeploymentId { get; set; }

		string AzureDeploymentId { get; set; }

		string RoleName { get; set; }

		string MetricName { get; set; }
	}
}
