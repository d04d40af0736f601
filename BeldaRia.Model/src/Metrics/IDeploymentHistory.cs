/*
 * Transaction record identifying a deployment, its service and its account by Guid and name, plus
 * an Azure id.
 */
using System;

namespace BeldaRia.Model.Metrics
{
	public interface IDeploymentHistory : ITransactionItem
	{
		Guid AccountId { get; set; }
		string AccountName { get; set; }
		Guid ServiceId { get; set; }
		string ServiceName { get; set; }
		Guid DeploymentId { get; set; }
		string DeploymentName { get; set; }
		string AzureDeploymentId { get; set; }
	}
}
