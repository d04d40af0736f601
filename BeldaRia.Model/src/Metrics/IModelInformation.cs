/*
 * Account, service, deployment and role that a record belongs to; all are given by Guid, and all
 * but the account also by name.
 */
using System;

namespace BeldaRia.Model.Metrics
{
	public interface IModelInformation : ITransactionItem
	{
		Guid AccountId { get; set; }

		string ServiceName { get; set; }

		Guid ServiceId { get; set; }

		string DeploymentName { get; set; }

		Guid DeploymentId { get; set; }

		string RoleName { get; set; }

		Guid RoleId { get; set; }
	}
}
