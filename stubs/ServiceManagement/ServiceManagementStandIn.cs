// Stand-in for the Windows Azure Service Management REST API: a WebServiceHost on loopback that
// implements the project's own IServiceManagement contract over a data file of subscriptions,
// hosted services, deployments, roles, role instances and storage accounts. Changing a
// deployment's configuration really changes its roles' instance counts.
// Usage: mono ServiceManagementStandIn.exe http://127.0.0.1:10010/ data.xml
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading;
using System.Xml.Linq;
using BeldaRia.WindowsAzure.ServiceManagement;

namespace BeldaRia.Stubs
{
    /// <summary>
    /// New instances are Ready at once, and the whole change is made before the 202 is sent. In the
    /// Service Management API, a configuration change instead runs as an asynchronous operation,
    /// and added instances go through starting states before they are ready.
    /// </summary>
    [DataContract(Namespace = Constants.ServiceManagementNS)]
    public class Subscription
    {
        [DataMember(Order = 1)]
        public string SubscriptionId { get; set; }

        [DataMember(Order = 2)]
        public HostedServiceList HostedServices { get; set; }

        [DataMember(Order = 3)]
        public StorageServiceList StorageServices { get; set; }
    }

    [CollectionDataContract(Name = "Subscriptions", ItemName = "Subscription", Namespace = Constants.ServiceManagementNS)]
    public class SubscriptionList : List<Subscription>
    {
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single, IncludeExceptionDetailInFaults = true)]
    public class ServiceManagementStandIn : IServiceManagement
    {
        private const string ConfigurationNS = "http://schemas.microsoft.com/ServiceHosting/2008/10/ServiceConfiguration";
        private readonly string _dataFile;
        private readonly SubscriptionList _data;

        public ServiceManagementStandIn(string dataFile)
        {
            _dataFile = dataFile;
            using (var stream = File.OpenRead(dataFile))
            {
                _data = (SubscriptionList)new DataContractSerializer(typeof(SubscriptionList)).ReadObject(stream);
            }
        }

        public static void Main(string[] args)
        {
            var host = new WebServiceHost(new ServiceManagementStandIn(args[1]), new Uri(args[0]));
            host.Open();
            Console.WriteLine("Service Management stand-in listening at " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        private void Save()
        {
            using (var stream = File.Create(_dataFile))
            {
                new DataContractSerializer(typeof(SubscriptionList)).WriteObject(stream, _data);
            }
        }

        /// <summary>
        /// The API answers 403 for a subscription the caller may not manage, and 404 for what the
        /// subscription does not hold. (Mono has no WebFaultException, so the status is set here
        /// and the operation answers with no body.)
        /// </summary>
        private static T Fail<T>(HttpStatusCode status) where T : class
        {
            WebOperationContext.Current.OutgoingResponse.StatusCode = status;
            return null;
        }

        private Subscription Find(string subscriptionId)
        {
            return _data.FirstOrDefault(s => s.SubscriptionId == subscriptionId) ?? Fail<Subscription>(HttpStatusCode.Forbidden);
        }

        private HostedService FindService(string subscriptionId, string serviceName)
        {
            var subscription = Find(subscriptionId);
            if (subscription == null) return null;
            return subscription.HostedServices.FirstOrDefault(s => s.ServiceName == serviceName) ?? Fail<HostedService>(HttpStatusCode.NotFound);
        }

        /// <summary>
        /// The service without its deployments.
        /// </summary>
        private static HostedService Summary(HostedService service)
        {
            return new HostedService { ServiceName = service.ServiceName, Url = service.Url };
        }

        public HostedServiceList ListHostedServices(string subscriptionId)
        {
            var subscription = Find(subscriptionId);
            if (subscription == null) return null;
            var list = new HostedServiceList();
            list.AddRange(subscription.HostedServices.Select(Summary));
            return list;
        }

        /// <summary>
        /// Mono dispatches the ?embed-detail=true form here too, so the query decides.
        /// </summary>
        public HostedService GetHostedService(string subscriptionId, string serviceName)
        {
            var service = FindService(subscriptionId, serviceName);
            if (service == null) return null;
            var match = WebOperationContext.Current.IncomingRequest.UriTemplateMatch;
            if (match != null && string.Equals(match.QueryParameters["embed-detail"], "true", StringComparison.OrdinalIgnoreCase)) return service;
            return new HostedService { ServiceName = service.ServiceName, Url = service.Url };
        }

        public HostedService GetHostedServiceWithDetails(string subscriptionId, string serviceName, bool embedDetail)
        {
            return embedDetail ? FindService(subscriptionId, serviceName) : GetHostedService(subscriptionId, serviceName);
        }

        public Deployment GetDeploymentBySlot(string subscriptionId, string serviceName, string deploymentSlot)
        {
            var service = FindService(subscriptionId, serviceName);
            if (service == null) return null;
            return (service.Deployments ?? new DeploymentList())
                .FirstOrDefault(d => string.Equals(d.DeploymentSlot, deploymentSlot, StringComparison.OrdinalIgnoreCase)) ?? Fail<Deployment>(HttpStatusCode.NotFound);
        }

        /// <summary>
        /// Stores the configuration and adds or removes role instances until each role has the
        /// count its Instances element names; answers 202 Accepted with a request id.
        /// </summary>
        public void ChangeConfigurationBySlot(string subscriptionId, string serviceName, string deploymentSlot, ChangeConfigurationInput input)
        {
            var deployment = GetDeploymentBySlot(subscriptionId, serviceName, deploymentSlot);
            if (deployment == null) return;
            XElement configuration;
            try
            {
                configuration = XElement.Parse(ServiceManagementHelper.DecodeFromBase64String(input.Configuration));
            }
            catch (Exception)
            {
                Fail<object>(HttpStatusCode.BadRequest);
                return;
            }
            XNamespace ns = ConfigurationNS;
            foreach (var role in configuration.Elements(ns + "Role"))
            {
                string roleName = (string)role.Attribute("name");
                int count = (int)role.Element(ns + "Instances").Attribute("count");
                var instances = deployment.RoleInstanceList.Where(i => i.RoleName == roleName).ToList();
                for (int n = instances.Count; n < count; n++)
                {
                    deployment.RoleInstanceList.Add(new RoleInstance { RoleName = roleName, InstanceName = roleName + "_IN_" + n, InstanceStatus = "Ready" });
                }
                foreach (var instance in instances.Skip(count))
                {
                    deployment.RoleInstanceList.Remove(instance);
                }
            }
            deployment.Configuration = input.Configuration;
            Save();
            WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.Accepted;
            WebOperationContext.Current.OutgoingResponse.Headers.Add("x-ms-request-id", Guid.NewGuid().ToString("N"));
        }

        public StorageServiceList ListStorageServices(string subscriptionId)
        {
            var subscription = Find(subscriptionId);
            if (subscription == null) return null;
            var list = new StorageServiceList();
            list.AddRange(subscription.StorageServices.Select(s => new StorageService { ServiceName = s.ServiceName }));
            return list;
        }

        public StorageService GetStorageKeys(string subscriptionId, string serviceName)
        {
            var subscription = Find(subscriptionId);
            if (subscription == null) return null;
            return subscription.StorageServices.FirstOrDefault(s => s.ServiceName == serviceName) ?? Fail<StorageService>(HttpStatusCode.NotFound);
        }
    }
}
