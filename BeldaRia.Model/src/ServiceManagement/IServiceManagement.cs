using System.ServiceModel;
using System.ServiceModel.Web;

namespace BeldaRia.WindowsAzure.ServiceManagement
{
	/// <summary>
	/// The calls of the Windows Azure Service Management REST API that BeldaRia makes, on the paths
	/// the API serves under the subscription id.
	/// </summary>
	[ServiceContract(Namespace = Constants.ServiceManagementNS)]
	public interface IServiceManagement
	{
		[OperationContract]
		[WebGet(UriTemplate = @"{subscriptionId}/services/hostedservices")]
		HostedServiceList ListHostedServices(string subscriptionId);

		[OperationContract]
		[WebGet(UriTemplate = @"{subscriptionId}/services/hostedservices/{serviceName}")]
		HostedService GetHostedService(string subscriptionId, string serviceName);

		[OperationContract]
		[WebGet(UriTemplate = @"{subscriptionId}/services/hostedservices/{serviceName}?embed-detail={embedDetail}")]
		HostedService GetHostedServiceWithDetails(string subscriptionId, string serviceName, bool embedDetail);

		[OperationContract]
		[WebGet(UriTemplate = @"{subscriptionId}/services/hostedservices/{serviceName}/deploymentslots/{deploymentSlot}")]
		Deployment GetDeploymentBySlot(string subscriptionId, string serviceName, string deploymentSlot);

		/// <summary>
		/// Asynchronous on the server: it answers 202 Accepted with the x-ms-request-id header.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", UriTemplate = @"{subscriptionId}/services/hostedservices/{serviceName}/deploymentslots/{deploymentSlot}/?comp=config")]
		void ChangeConfigurationBySlot(string subscriptionId, string serviceName, string deploymentSlot, ChangeConfigurationInput input);

		[OperationContract]
		[WebGet(UriTemplate = @"{subscriptionId}/services/storageservices")]
		StorageServiceList ListStorageServices(string subscriptionId);

		[OperationContract]
		[WebGet(UriTemplate = @"{subscriptionId}/services/storageservices/{serviceName}/keys")]
		StorageService GetStorageKeys(string subscriptionId, string serviceName);
	}
}
