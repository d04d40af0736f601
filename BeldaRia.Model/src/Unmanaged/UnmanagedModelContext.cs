/*
 * Holds the names and key that identify a hosted service and uses a service-management client to
 * look it up. Results are mapped into the model's UnmanagedService and UnmanagedDeployment types.
 */
using System;
using BeldaRia.WindowsAzure.ServiceManagement;
using System.Collections.Generic;

namespace BeldaRia.Model.Unmanaged
{
	public class UnmanagedModelContext
	{
		public string AzureServiceName { get; set; }
		public string AzureSubscriptionId { get; set; }
		public string AzureStorageName { get; set; }
		public string AzureStorageKey { get; set; }

		public UnmanagedService GetService(IServiceManagement manager)
		{
			var service = manager.GetHostedService(AzureSubscriptionId, AzureServiceName);
			return new UnmanagedService
			{
				Name = service.ServiceName,
				Url = service.Url
			};
		}

		public List<UnmanagedDeployment> GetDeployment(IServiceManagement manager, string name)
		{
			try
			{
				// The slot name is lowercased before the lookup, so "Production" queries
				// "production".
				var availableSlot = manager.GetDeploymentBySlot(AzureSubscriptionId, AzureServiceName, name.ToLower());
				var deployment = new UnmanagedDeployment(){Name = availableSlot.Name};
				
				return null;
				
			}
			catch (Exception)
			{
				// Any exception here gives null, including the one ToLower throws when name is
				// null.
				return null;
			}
		}
	}
}
