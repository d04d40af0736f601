/*
 * Data contracts that map the XML the service management API sends and accepts onto classes, all
 * in one shared XML namespace. Each list class is a collection contract that names both the list
 * element and the element of each item. DataMember Order fixes the element order, and
 * EmitDefaultValue = false leaves a null member out when writing. Role here is the service's view
 * of a role, distinct from the model's Role, which holds one as AzureRole.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BeldaRia.WindowsAzure.ServiceManagement
{
	/// <summary>
	/// The XML namespace that every contract here and IServiceManagement are declared in; elements
	/// are matched to members only within it.
	/// </summary>
	public static class Constants
	{
		public const string ServiceManagementNS = "http://schemas.microsoft.com/windowsazure";
	}

	[CollectionDataContract(Name = "HostedServices", ItemName = "HostedService", Namespace = Constants.ServiceManagementNS)]
	public class HostedServiceList : List<HostedService>
	{
	}

	[DataContract(Namespace = Constants.ServiceManagementNS)]
	public class HostedService
	{
		[DataMember(Order = 1, EmitDefaultValue = false)]
		public Uri Url { get; set; }

		[DataMember(Order = 2, EmitDefaultValue = false)]
		public string ServiceName { get; set; }

		/// <summary>
		/// Nests a DeploymentList, so one hosted service document can carry its deployments and,
		/// through them, roles and instances.
		/// </summary>
		[DataMember(Order = 3, EmitDefaultValue = false)]
		public DeploymentList Deployments { get; set; }
	}

	[CollectionDataContract(Name = "Deployments", ItemName = "Deployment", Namespace = Constants.ServiceManagementNS)]
	public class DeploymentList : List<Deployment>
	{
	}

	/// <summary>
	/// Configuration holds the service configuration XML as base64.
	/// </summary>
	[DataContract(Namespace = Constants.ServiceManagementNS)]
	public class Deployment
	{
		[DataMember(Order = 1, EmitDefaultValue = false)]
		public string Name { get; set; }

		[DataMember(Order = 2, EmitDefaultValue = false)]
		public string DeploymentSlot { get; set; }

		[DataMember(Order = 3, EmitDefaultValue = false)]
		public string PrivateID { get; set; }

		[DataMember(Order = 4, EmitDefaultValue = false)]
		public string Status { get; set; }

		[DataMember(Order = 6, EmitDefaultValue = false)]
		public string Configuration { get; set; }

		[DataMember(Order = 7, EmitDefaultValue = false)]
		public RoleInstanceList RoleInstanceList { get; set; }

		[DataMember(Order = 8, EmitDefaultValue = false)]
		public RoleList RoleList { get; set; }
	}

	[CollectionDataContract(Name = "RoleList", ItemName = "Role", Namespace = Constants.ServiceManagementNS)]
	public class RoleList : List<Role>
	{
	}

	/// <summary>
	/// Without EmitDefaultValue = false, a null RoleName is written as a nil element rather than
	/// left out; the same holds for the RoleInstance and StorageServiceKeys members.
	/// </summary>
	[DataContract(Namespace = Constants.ServiceManagementNS)]
	public class Role
	{
		[DataMember(Order = 1)]
		public string RoleName { get; set; }
	}

	[CollectionDataContract(Name = "RoleInstanceList", ItemName = "RoleInstance", Namespace = Constants.ServiceManagementNS)]
	public class RoleInstanceList : List<RoleInstance>
	{
	}

	[DataContract(Namespace = Constants.ServiceManagementNS)]
	public class RoleInstance
	{
		[DataMember(Order = 1)]
		public string RoleName { get; set; }

		[DataMember(Order = 2)]
		public string InstanceName { get; set; }

		[DataMember(Order = 3)]
		public string InstanceStatus { get; set; }
	}

	[CollectionDataContract(Name = "StorageServices", ItemName = "StorageService", Namespace = Constants.ServiceManagementNS)]
	public class StorageServiceList : List<StorageService>
	{
	}

	[DataContract(Namespace = Constants.ServiceManagementNS)]
	public class StorageService
	{
		[DataMember(Order = 2, EmitDefaultValue = false)]
		public string ServiceName { get; set; }

		[DataMember(Order = 3, EmitDefaultValue = false)]
		public StorageServiceKeys StorageServiceKeys { get; set; }
	}

	[DataContract(Namespace = Constants.ServiceManagementNS)]
	public class StorageServiceKeys
	{
		[DataMember(Order = 1)]
		public string Primary { get; set; }
	}

	/// <summary>
	/// Name makes the root element ChangeConfiguration; this is the body that
	/// ChangeConfigurationBySlot posts.
	/// </summary>
	[DataContract(Name = "ChangeConfiguration", Namespace = Constants.ServiceManagementNS)]
	public class ChangeConfigurationInput
	{
		[DataMember(Order = 1)]
		public string Configuration { get; set; }
	}
}
