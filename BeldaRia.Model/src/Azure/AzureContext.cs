using System;
using System.Collections.Generic;
using System.Linq;
using BeldaRia.WindowsAzure.ServiceManagement;
using Microsoft.WindowsAzure.Diagnostics.Management;
using System.ServiceModel;
using Microsoft.WindowsAzure.StorageClient;
using Microsoft.WindowsAzure.Diagnostics;
using BeldaRia.Model.Logging;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Security;
using Microsoft.WindowsAzure;
using System.Xml.Linq;
using System.Net;
using System.ServiceModel.Web;

namespace BeldaRia.Model.Azure
{
    public class AzureContext
    {
        #region Version 1.1.0
        internal const string namespaceServiceConfiguration = "http://schemas.microsoft.com/ServiceHosting/2008/10/ServiceConfiguration";

        private string _certificateSerialNumber;
        /// <summary>
        /// Serial Number of the certificate
        /// </summary>
        public string CertificateSerialNumber
        {
            get
            {
                return _certificateSerialNumber;
            }
            set
            {
                // A new serial number resets both cached values, so the certificate is searched
                // for again and validity is tested again on next use.
                _isValid = null;
                _certificate = null;
                _certificateSerialNumber = value;
            }
        }

        private string _subscriptionId;
        /// <summary>
        /// Id of the Azure subscription
        /// </summary>
        public string SubscriptionId
        {
            get
            {
                return (_subscriptionId == null) ? string.Empty : _subscriptionId.Trim();
            }
            set
            {
                // Cached validity is cleared only when the value really changes; a null value is
                // stored as an empty string.
                if (_subscriptionId != value)
                {
                    _isValid = null;
                    _subscriptionId = (value != null) ? value.Trim() : string.Empty;
                }
            }
        }

        private X509Certificate2 _certificate;
        /// <summary>
        /// X509 Certificate found on the machine
        /// </summary>
        internal X509Certificate2 Certificate
        {
            get
            {
                // The lookup runs once and the result is cached; a null result is not cached, so
                // each access with no match searches again.
                if (_certificate == null && !string.IsNullOrEmpty(CertificateSerialNumber))
                {
                    //look in certificate store LocalMachine for the Certificate
                    X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
                    store.Open(OpenFlags.ReadOnly);
                    X509Certificate2 cert = FindCert(store, CertificateSerialNumber);
                    if (cert == null)
                    {
                        //if not found there look for it in the CurrentUser store
                        store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                        store.Open(OpenFlags.ReadOnly);
                        cert = FindCert(store, CertificateSerialNumber);
                    }
                    _certificate = cert;
                }
                return _certificate;
            }
        }

        /// <summary>
        /// find the X509 certificate from the specified X509 Certificate Store
        /// assuming it has the specified serial number
        /// </summary>
        /// <param name="store">X509Store to look into</param>
        /// <param name="serialNumber">Certificate Serial Number</param>
        /// <returns>certificate found or null</returns>
        private X509Certificate2 FindCert(X509Store store, string serialNumber)
        {
            //look for specified serialnumber
            X509Certificate2Collection certs = store.Certificates.Find(X509FindType.FindBySerialNumber, serialNumber, false);

            //if we have certificate with such serialnumber
            if (certs.Count == 1)
            {
                //return it ONLY if it contains private key
                if (certs[0].HasPrivateKey)
                {
                    return certs[0];
                }
                else
                {
                    // A certificate without a private key cannot authenticate management calls, so
                    // a match without one throws rather than returning null.
                    throw new SecurityException("Certificate does not contain a private key");
                }
            }
            else
            {
                //no certificate with such serial number
                return null;
            }
        }

        /// <summary>
        /// Get's the name of the certificate in the format of CN=,OU=
        /// </summary>
        public string CertificateName
        {
            get
            {
                return (Certificate != null) ? Certificate.Subject : string.Empty;
            }
        }

        /// <summary>
        /// Test to see if we have everything we need to potentially connect to Azure
        /// </summary>
        public bool CanConnect
        {
            get
            {
                return (!string.IsNullOrEmpty(SubscriptionId) && Certificate != null);
            }
        }

        private bool? _isValid = null;
        /// <summary>
        /// Test if the Azure Context is Valid by trying to list all the hosted services
        /// If can connect
        /// </summary>
        public bool IsValid
        {
            get
            {
                // Validity is tested against the service once and cached until SubscriptionId or
                // CertificateSerialNumber changes; a SecurityException from the certificate lookup
                // would escape here rather than give false.
                if (!_isValid.HasValue)
                {
                    //check to see if we have all the pieces we need to try and connect to Azure
                    if (string.IsNullOrEmpty(SubscriptionId) || string.IsNullOrEmpty(CertificateSerialNumber) || Certificate == null)
                    {
                        _isValid = false;
                    }
                    else
                    {
                        try
                        {
                            //try calling an Azure Service Managment method to see if the connection is valid
                            GetContext().ListHostedServices(SubscriptionId);
                            _isValid = true;
                        }
                        catch (Exception e)
                        {
                            //any exception equals not valid
                            _isValid = false;
                        }
                    }
                }
                return _isValid.Value;
            }
        }

        /// <summary>
        /// See if the WADPerformanceCounters exist for the specified storage account
        /// </summary>
        /// <param name="storageAccount"></param>
        /// <returns></returns>
        public bool IsCountersTableExist(string storageAccount)
        {
            try
            {
                CloudTableClient tableClient = GetStorageAccount(storageAccount).CreateCloudTableClient();
                // Any failure, including failing to fetch the storage key, is reported as the
                // table not existing.
                return tableClient.DoesTableExist("WADPerformanceCountersTable");
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Get/Create Azure Service Management Channel
        /// </summary>
        /// <returns>Azure Channel</returns>
        private IServiceManagement GetContext()
        {
            // A new channel is created on every call; callers that make several requests reuse one
            // by passing it along.
            return ServiceManagementHelper.CreateServiceManagementChannel("WindowsAzureEndPoint", this.Certificate);
        }

        /// <summary>
        /// Get the Storage Key from Azure
        /// </summary>
        private string GetStorageKey(string storageAccountName)
        {
            StorageService service = GetContext().GetStorageKeys(this.SubscriptionId, storageAccountName);
            // Only the primary key is used.
            return service.StorageServiceKeys.Primary;
        }

        /// <summary>
        /// Get a reference to a specified Azure CloudStorageAccount
        /// </summary>
        /// <param name="storageAccountName">Name of the Storage Account</param> 
        private CloudStorageAccount GetStorageAccount(string storageAccountName)
        {
            // The second argument selects HTTPS endpoints.
            return new CloudStorageAccount(new StorageCredentialsAccountAndKey(storageAccountName, GetStorageKey(storageAccountName)), true);
        }

        /// <summary>
        /// Gets the available queues in storage account
        /// </summary>
        /// <param name="storageAccountName">Storage Account Name</param>
        /// <returns>list of queue names</returns>
        public IList<string> GetQueueList(string storageAccountName)
        {
            List<string> queueNames = new List<string>();
            CloudStorageAccount account = GetStorageAccount(storageAccountName);

            // The storage key is fetched again here, so this method makes two key requests to the
            // management service.
            CloudQueueClient qClient = new CloudQueueClient(account.QueueEndpoint.AbsoluteUri, new StorageCredentialsAccountAndKey(storageAccountName, GetStorageKey(storageAccountName)));
            var list = qClient.ListQueues();
            foreach (var queue in list)
            {
                queueNames.Add(queue.Name);
            }
            return queueNames;
        }

        /// <summary>
        /// Gets the available storage accounts
        /// </summary>
        /// <returns>list of storage accounts</returns>
        public IList<string> GetStorageAccountList()
        {
            StorageServiceList list = GetContext().ListStorageServices(this.SubscriptionId);

            return list.Select(n => n.ServiceName).ToList();
        }

        /// <summary>
        /// Get Azure HostedServiceList
        /// </summary>
        public HostedServiceList HostedServiceList
        {
            get
            {
                // The list is fetched once and cached for the life of this object; later changes
                // in the subscription are not seen.
                if (_hostedServiceList == null) _hostedServiceList = GetContext().ListHostedServices(this.SubscriptionId);
                return _hostedServiceList;
            }
        }
        HostedServiceList _hostedServiceList = null;

        /// <summary>
        /// Gets a deployment object from Azure 
        /// </summary>
        public Deployment GetDeployment(string serviceName, string deploymentName)
        {
            return GetContext().GetDeploymentBySlot(this.SubscriptionId, serviceName, deploymentName);
        }

        /// <summary>
        /// Gets the last time we found a change in a Deployment\Role folder related to this account user
        /// </summary>
        /// <param name="accountUser">Account User</param>
        /// <returns>DateTime value representing last change date or DateTime.MinValue if we encounter a serious error</returns>
        public DateTime GetLastManagementChangeDate(AccountUser accountUser)
        {
            try
            {
                //make sure the data portion is synced with Azure
                AzureSync(accountUser, true);

                //Get the Storage Account
                CloudStorageAccount account = GetStorageAccount(accountUser.Account.StorageName);
                CloudBlobClient client = new CloudBlobClient(account.BlobEndpoint.AbsoluteUri, new StorageCredentialsAccountAndKey(accountUser.Account.StorageName, GetStorageKey(accountUser.Account.StorageName)));
                CloudBlobContainer container = client.GetContainerReference("wad-control-container");

                //Go through all the Enable items in the Account User where we have a valid link to the Azure Hosted Service
                long largestTicks = DateTime.MinValue.Ticks;
                foreach (HostedService service in accountUser.Account.HostedServices.Where(n => n.Enabled && n.AzureService != null))
                {
                    foreach (HostedServiceDeployment dep in service.HostedServiceDeployments.Where(n => n.Enabled && n.AzureDeployment != null))
                    {
                        //get a reference to the folder for the deployment
                        CloudBlobDirectory deploymentFolder = null;
                        try
                        {
                            deploymentFolder = container.GetDirectoryReference(dep.AzureDeployment.PrivateID);
                        }
                        catch
                        {
                            deploymentFolder = null;
                            // The deployment's PrivateID names its folder in
                            // wad-control-container.
                            Logger.Instance.WriteWarning<AzureContext>(string.Format("GetLastManagementChangeDate did not find the folder for deployment {0} with a deploymentId {1}", dep.Name, dep.AzureDeployment.PrivateID), null);
                        }

                        //once we have a valid deployment folder
                        if (deploymentFolder != null)
                        {
                            //Go through all Enabled Roles tied to this deployment
                            foreach (Role role in dep.Roles.Where(n => n.Enabled))
                            {
                                //get a reference to the role folder
                                CloudBlobDirectory roleFolder = null;
                                try
                                {
                                    roleFolder = deploymentFolder.GetSubdirectory(role.Name);
                                }
                                catch
                                {
                                    roleFolder = null;
                                }

                                //if we have a reference to a valid role folder within the blob storage
                                if (roleFolder != null)
                                {
                                    //get the max modified date of all the items in that folder
                                    DateTime largest = roleFolder.ListBlobs().Select(n => (n is CloudBlob) ? ((CloudBlob)n).Properties.LastModifiedUtc : DateTime.MinValue).DefaultIfEmpty(DateTime.MinValue).Max();

                                    //compare where this role's modified date is larger then whatever is the current to set the largest date
                                    largestTicks = Math.Max(largestTicks, largest.Ticks);
                                }
                            }
                        }
                    }
                }
                return new DateTime(largestTicks);
            }
            catch (Exception e)
            {
                //Log any exceptions
                Logger.Instance.WriteError<AzureContext>(e.Message, e, null);

                //if we hit an exception we need to return some default value
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Get Connection string to the specifed storage account
        /// </summary>
        /// <param name="storageAccountName">Name of the Storage Account</param> 
        /// <param name="ssl">True=protocol will be https, False=protocol will be http</param> 
        /// <returns></returns>
        public string GetStorageConnectionString(string storageAccountName, bool ssl)
        {
            // The key is fetched on every call; ssl only changes the protocol field, giving for
            // example "AccountName=a;AccountKey=k;DefaultEndpointsProtocol=https".
            string result = "AccountName=" + storageAccountName + ";AccountKey=" + GetStorageKey(storageAccountName) + ";DefaultEndpointsProtocol=";
            if (ssl) result += "https";
            else result += "http";
            return result;
        }

        /// <summary>
        /// Gets a list of Hosted Services from Azure that are not currently on the client data object
        /// </summary>
        /// <param name="clientData">Client Object</param>
        /// <returns>list of hosted services</returns>
        public IEnumerable<BeldaRia.WindowsAzure.ServiceManagement.HostedService> GetNewAzureServices(AccountUser clientData)
        {
            //create a list of new azure services to return
            List<BeldaRia.WindowsAzure.ServiceManagement.HostedService> newServices = new List<BeldaRia.WindowsAzure.ServiceManagement.HostedService>();

            //Get the Azure Context
            IServiceManagement azure = GetContext();

            //Get the current list of Hosted Services from Azure
            HostedServiceList serviceList = azure.ListHostedServices(this.SubscriptionId);

            //Go through all the Current Azure Hosted Services
            foreach (BeldaRia.WindowsAzure.ServiceManagement.HostedService service in serviceList)
            {
                //Look in the client object for a matching hosted service
                if (!(clientData.Account.HostedServices.Any(n => n.Name == service.ServiceName)))
                {
                    //If there is no matching hosted service we add it to the new services collection
                    BeldaRia.WindowsAzure.ServiceManagement.HostedService detailService = azure.GetHostedServiceWithDetails(this.SubscriptionId, service.ServiceName, true);
                    newServices.Add(detailService);
                }
            }

            return newServices;
        }

        public void AzureSync(Role role)
        {
            IServiceManagement azure = GetContext();
            // The local deployment name is lowercased to pass as the slot; if no role matches by
            // name, azureRole is null and there is nothing to sync.
            Deployment azureDeployment = azure.GetDeploymentBySlot(this.SubscriptionId, role.HostedServiceDeployment.HostedService.Name, role.HostedServiceDeployment.Name.ToLower());
            BeldaRia.WindowsAzure.ServiceManagement.Role azureRole = azureDeployment.RoleList.Where(n => n.RoleName == role.Name).FirstOrDefault();

            if (azureRole != null) AzureSync(azureDeployment.PrivateID, azureRole, role);
        }

        /// <summary>
        /// Syncs the Azure Portion of the Client Side Objects from Azure 
        /// </summary>
        public void AzureSync(AccountUser clientData, bool skipMetrics = false)
        {
            //Get the Azure Context
            IServiceManagement azure = GetContext();

            //Get the current list of Hosted Services from Azure
            var hostedServices = azure.ListHostedServices(SubscriptionId);

            //cleanup hosted services no longer in Azure
            foreach (var service in clientData.Account.HostedServices)
            {
                // All links are cleared first so that services no longer listed by the service
                // stay unlinked after the sync.
                service.AzureService = null;
            }

            //For each hosted service we have from Azure 
            foreach (BeldaRia.WindowsAzure.ServiceManagement.HostedService service in hostedServices)
            {
                //Find the corresponding Hosted Service in Account User
                AzureSync(azure, clientData.Account.HostedServices.Where(n => n.Name == service.ServiceName).FirstOrDefault(), skipMetrics);
            }
        }

        /// <summary>
        /// Sync the Azure component of the specified HostedService object
        /// </summary>
        /// <param name="azure">A reference to the Azure IServiceManagement Channel</param>
        /// <param name="svc">The HostedService to Sync</param>
        internal void AzureSync(IServiceManagement azure, HostedService svc, bool skipMetrics = false)
        {
            //skip null objects
            if (svc == null) return;

            //Load the detail HostedService from Azure
            try
            {
                // A failed lookup is logged and leaves the service unlinked, but its deployments
                // are still synced.
                svc.AzureService = azure.GetHostedServiceWithDetails(SubscriptionId, svc.Name, true);
            }
            catch (Exception e)
            {
                //Tracing
                Logger.Instance.WriteWarning<AzureContext>(e.Message, e, new { SubscriptionId, hostedService = svc });

                //clear out the azure side
                svc.AzureService = null;
            }

            //for each of the hosted service deployments, sync them as well
            foreach (HostedServiceDeployment dep in svc.HostedServiceDeployments)
            {
                AzureSync(azure, dep, skipMetrics);
            }
        }

        /// <summary>
        /// Sync the Azure component of the specified HostedServiceDeployment object
        /// </summary>
        /// <param name="azure">A reference to the Azure IServiceManagement Channel</param>
        /// <param name="dep">The HostedServiceDeployment to Sync</param>
        internal void AzureSync(IServiceManagement azure, HostedServiceDeployment dep, bool skipMetrics = false)
        {
            //load the detail Deployment from Azure
            try
            {
                // The lowercased deployment name is used as the slot; any failure leaves the
                // deployment unlinked instead of stopping the sync.
                dep.AzureDeployment = azure.GetDeploymentBySlot(SubscriptionId, dep.HostedService.Name, dep.Name.ToLower());
            }
            catch (Exception)
            {
                //never fail on exception, just return an empty item
                dep.AzureDeployment = null;
            }

            //cleanup roles on the azure side
            foreach (Role role in dep.Roles)
            {
                // Links are cleared first so roles missing from the deployment end up unlinked.
                role.AzureRole = null;
            }

            if (dep.AzureDeployment != null)
            {
                //link up or create Role objects for the client side
                foreach (BeldaRia.WindowsAzure.ServiceManagement.Role azureRole in dep.AzureDeployment.RoleList)
                {
                    //try and find the matching role on the client side
                    Role role = dep.Roles.Where(n => n.Name == azureRole.RoleName).FirstOrDefault();
                    if (role != null)
                    {
                        //found a match, add reference to azure role
                        role.AzureRole = azureRole;
                    }
                    else
                    {
                        //if we don't find a client side object, we need to create a blank shell of a client side role
                        role = dep.CreateRole();
                        role.AzureRole = azureRole;
                        role.Name = azureRole.RoleName;
                        role.Enabled = false;
                    }

                    //These values are not available from ServiceManagement so we need to load them seperately from Diagnostic Manager
                    if (!skipMetrics) AzureSync(dep.AzureDeployment.PrivateID, azureRole, role);
                }
            }
        }

        /// <summary>
        /// Sync the Azure component of the specified Role object
        /// </summary>
        /// <param name="deploymentIdFromAzure">Deployment id as known by Azure</param>
        /// <param name="azureRole">The Azure side of the Role</param>
        /// <param name="role">The Role to Sync</param>
        internal void AzureSync(string deploymentIdFromAzure, BeldaRia.WindowsAzure.ServiceManagement.Role azureRole, Role role)
        {
            //Get the deployment
            HostedServiceDeployment deployment = role.HostedServiceDeployment;
            // Each entry holds one instance's setting for one counter, so a counter tracked by
            // three instances appears three times.
            var metrics = new List<MetricInstance>();

            //Get the Deployment Manager
            DeploymentDiagnosticManager manager = new DeploymentDiagnosticManager(GetStorageAccount(deployment.HostedService.Account.StorageName), deploymentIdFromAzure);

            //Go through each role instance in existance for this role
            foreach (var instance in deployment.AzureDeployment.RoleInstanceList.Where(n => n.RoleName == azureRole.RoleName))
            {
                //find role instance matching this one and get it's configuration
                RoleInstanceDiagnosticManager instanceManager = manager.GetRoleInstanceDiagnosticManager(role.Name, instance.InstanceName);
                // Instances with no stored configuration add nothing, so they are counted as not
                // tracking any counter.
                DiagnosticMonitorConfiguration config = instanceManager.GetCurrentConfiguration();
                if (config != null)
                {
                    //if we find a config, then go look through counters for each
                    foreach (var counter in config.PerformanceCounters.DataSources)
                    {
                        // The sample rate is truncated to whole seconds.
                        metrics.Add(new MetricInstance() { InstanceName = instance.InstanceName, MetricName = counter.CounterSpecifier, SamplingFrequency = (int)counter.SampleRate.TotalSeconds });
                    }
                }
            }

            //finally, go through the managed metrics list and see if all those metrics are in the metrics list already
            //find the number of instances that we should expect for those metrics
            int expectedCount = deployment.AzureDeployment.RoleInstanceList.Count(n => n.RoleName == azureRole.RoleName);
            foreach (var metric in role.ManagedMetrics.Where(n => n.MetricType == ManagedMetric.EnumMetricType.PerformanceCounter))
            {
                //start off by clearing on each pass
                metric.ErrorDisplay = "";

                //search the list of defined metrics that match the name and count them
                int instanceCount = metrics.Where(n => n.MetricName == metric.Name).Count();
                if (instanceCount != expectedCount)
                {
                    // A count above the expected number, as when one instance lists a counter
                    // twice, sets no message here.
                    if (instanceCount > 0 && instanceCount < expectedCount)
                    {
                        metric.ErrorDisplay = "Only " + instanceCount.ToString() + " instances out of " + expectedCount.ToString() + " are tracking this counter";
                    }
                    else if (instanceCount == 0)
                    {
                        metric.ErrorDisplay = "No instances are tracking this counter";
                    }
                }

                //if we have some instances tracking this counter, lets the make sure that they are all tracking it at the same frequency
                if (instanceCount > 0)
                {
                    // The first entry's rate is the reference; every other entry for this counter
                    // must equal it.
                    int rate = metrics.Where(n => n.MetricName == metric.Name).FirstOrDefault().SamplingFrequency;
                    bool allTracking = (metrics.Where(n => n.MetricName == metric.Name && n.SamplingFrequency == rate).Count() == instanceCount);
                    if (!allTracking)
                    {
                        //add whatever error\message may already be there
                        if (!string.IsNullOrEmpty(metric.ErrorDisplay)) metric.ErrorDisplay += "\n";
                        metric.ErrorDisplay += "Instances that are tracking this metric are not tracking it at the same polling frequency";
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Change the number of instances in the specified Azure Role
        /// </summary>
        /// <param name="serviceName">Name of the hosted service</param>
        /// <param name="deploymentName">Slot</param>
        /// <param name="roleName">Name of the Role</param>
        /// <param name="expectedInstanceCount">Current number of instances we expect to be running</param>
        /// <param name="targetInstanceCount">Target number of instances we want to end up with</param>
        /// <returns>Status Link</returns>
        public string ChangeInstanceCount(string serviceName, string deploymentName, string roleName, int expectedInstanceCount, int targetInstanceCount)
        {
            // result stays null unless the change call returns a 202 response with a request id;
            // every failure path throws.
            string result = null;
            HttpStatusCode? status = null;
            string description = null;

            try
            {
                //Get Channel
                IServiceManagement channel = GetContext();

                //Get Deployment by Slot (this contains the service configuration)
                Deployment dep = channel.GetDeploymentBySlot(SubscriptionId, serviceName, deploymentName);

                //Confirm we found Configuration
                if (string.IsNullOrEmpty(dep.Configuration)) throw new InvalidOperationException(string.Format("Cannot change Instance Count for Role {0}. Service Configuration is null or empty", roleName));

                //Decode base 64 to get Configuration
                string config = ServiceManagementHelper.DecodeFromBase64String(dep.Configuration);

                //Confirm we found Configuration
                if (string.IsNullOrEmpty(config)) throw new InvalidOperationException(string.Format("Cannot change Instance Count for Role {0}. Failed to Decode Service Configuration.", roleName));

                //Let LINQ parse Config file
                var root = XElement.Parse(config, LoadOptions.SetBaseUri);

                //Find Current Instance Count (to confirm Expected) Notice we will throw if the value doesn't match 
                XNamespace ns = namespaceServiceConfiguration;
                // The role name is matched ignoring case, and if several Role elements match, only
                // the first one's count is read; a Role without an Instances element or count
                // attribute throws a NullReferenceException here.
                string strExpected = root.Elements(ns + "Role").Where(c => string.Compare(c.Attribute("name").Value, roleName, true) == 0).Select(c => c.Element(ns + "Instances").Attribute("count").Value).FirstOrDefault();

                if (strExpected == null) throw new WebException(string.Format("Failed to read Role Information for Role {0} from Service Configuration", roleName));
                // int.Parse throws FormatException on a non-numeric count, and that is not caught
                // inside this method.
                int expected = int.Parse(strExpected);
                // This guards against scaling from a stale view: if the configuration no longer
                // holds the count the caller believed, nothing is sent.
                if (expected != expectedInstanceCount) throw new ApplicationException(string.Format("Count of {0} instances in Service Configuration does not match actual instance count deployed.", roleName));

                //'down' the instances in the Service Configuration for Role
                //notice we don't 'up' the number instead we manipulate the source XML because only 'down'...
                //...operation of 1 is allowed at this time (I think).
                foreach (XElement c in root.Elements(ns + "Role"))
                {
                    if (string.Compare((string)c.Attribute("name"), roleName, true) == 0)
                    {
                        c.Element(ns + "Instances").Attribute("count").SetValue(targetInstanceCount.ToString());
                    }
                }

                //Encode xml to base64 to pass to Azure (notice Decode Overload used to get string)
                string serviceConfiguration = ServiceManagementHelper.EncodeToBase64String(root.ToString());

                //This is a workaround to Microsoft.WindowsAzure.ServiceManagement factory
                //It doesn't always return the x-ms header we need because it doesn't always...
                //...use Microsoft.WindowsAzure.ServiceManagement.ServiceManagementRestProxy (I think)
                System.ServiceModel.OperationContextScope scope = new System.ServiceModel.OperationContextScope((IContextChannel)channel);

                try
                {
                    //Change Configuration
                    var changeInput = new ChangeConfigurationInput { Configuration = serviceConfiguration };

                    channel.ChangeConfigurationBySlot(SubscriptionId, serviceName, deploymentName, changeInput);

                    //Get Response Headers from OperationContextScope
                    if (System.ServiceModel.Web.WebOperationContext.Current.IncomingResponse == null)
                    {
                        throw new ApplicationException("No status returned from scaling operation");
                    }

                    // The x-ms-request-id header is what the method returns, so the caller can
                    // track the asynchronous operation.
                    result = System.ServiceModel.Web.WebOperationContext.Current.IncomingResponse.Headers["x-ms-request-id"];
                    status = System.ServiceModel.Web.WebOperationContext.Current.IncomingResponse.StatusCode;
                    description = System.ServiceModel.Web.WebOperationContext.Current.IncomingResponse.StatusDescription;
                    // Only 202 Accepted counts as success, since the configuration change runs
                    // asynchronously; any other status throws after the values above have been
                    // captured for the finally log.
                    if (status.Value != HttpStatusCode.Accepted) throw new ApplicationException(string.Format("Scaling operation failed with status of '{0}' and description of '{1}", status.Value, description));
                }
                catch (Exception e)
                {
                    //Trace Exception (notice no String.Format required here)
                    Logger.Instance.WriteCritical<AzureContext>(e.Message, e, new { serviceName, deploymentName, roleName, expectedInstanceCount, targetInstanceCount });
                    // The error is logged here and rethrown; a TimeoutException is logged again as
                    // a warning by the outer catch.
                    throw;
                }
                finally
                {
                    //Trace Operation
                    if (status != null)
                        Logger.Instance.WriteInformation<AzureContext>(string.Format("ChanegInstanceCount completed with statusCode of {0}", status), new { serviceName, deploymentName, roleName, expectedInstanceCount, targetInstanceCount });
                    else
                        Logger.Instance.WriteInformation<AzureContext>("ChanegInstanceCount completed with no statusCode", new { serviceName, deploymentName, roleName, expectedInstanceCount, targetInstanceCount });
                    //Dispose of OperationContextScope
                    if (scope != null)
                        scope.Dispose();
                }
            }
            catch (TimeoutException timeout)
            {
                //Trace Timeout
                Logger.Instance.WriteWarning<AzureContext>(timeout.Message, timeout, new { serviceName, deploymentName, roleName, expectedInstanceCount, targetInstanceCount });
                throw;
            }

            return result;
        }

        /// <summary>
        /// Stop's the Diagnostics and Creates new one with the specified configuration on each element in the clientData collection
        /// </summary>
        /// <remarks>New methods need to be called out rather then overloads in order for ASMX to work properly</remarks>
        public void AzurePushMetrics(AccountUser clientData, int frequency)
        {
            // Only items that are connected to the service and enabled at every level are pushed
            // to.
            foreach (HostedService svc in clientData.Account.HostedServices.Where(n => n.IsAzureConnected && n.Enabled))
            {
                foreach (HostedServiceDeployment dep in svc.HostedServiceDeployments.Where(n => n.IsAzureConnected && n.Enabled))
                {
                    Deployment azureDeployment = GetContext().GetDeploymentBySlot(SubscriptionId, svc.Name, dep.Name.ToLower());
                    foreach (var role in dep.Roles.Where(n => n.IsAzureConnected && n.Enabled))
                    {
                        //Go through all the instances for the role
                        foreach (var instance in azureDeployment.RoleInstanceList.Where(n => n.RoleName == role.Name && n.InstanceStatus == "Ready"))
                        {
                            //See if we have any changes that need to be made
                            bool anyChanges = false;

                            //Find role instance matching this one and get it's configuration
                            RoleInstanceDiagnosticManager instanceManager = GetStorageAccount(clientData.Account.StorageName).CreateRoleInstanceDiagnosticManager(azureDeployment.PrivateID, role.Name, instance.InstanceName);
                            var config = instanceManager.GetCurrentConfiguration();

                            //if no config found for role instance just create one
                            if (config == null)
                            {
                                anyChanges = true;
                                config = new DiagnosticMonitorConfiguration();
                            }

                            //if no counters specified in config, create some
                            if (config.PerformanceCounters == null)
                            {
                                anyChanges = true;
                                config.PerformanceCounters = new PerformanceCountersBufferConfiguration();
                            }

                            //if no buffer quota specified, set some as default
                            if (config.OverallQuotaInMB == 0)
                            {
                                anyChanges = true;
                                config.OverallQuotaInMB = 4096;
                            }

                            //if we should ensure we are keeping the counters in sync with the managed metrics
                            if (clientData.Account.KeepCountersInSync)
                            {
                                //removing counters that should be gone
                                List<PerformanceCounterConfiguration> azureCounters = config.PerformanceCounters.DataSources.ToList();
                                foreach (PerformanceCounterConfiguration azureCounter in azureCounters)
                                {
                                    // When syncing is on, counters are kept only if some managed
                                    // metric of any type has the same name.
                                    if (!(role.ManagedMetrics.Any(n => n.Name == azureCounter.CounterSpecifier)))
                                    {
                                        anyChanges = true;
                                        IList<PerformanceCounterConfiguration> dataSources = config.PerformanceCounters.DataSources;
                                        // The entry is looked up again in the live list by
                                        // specifier, and the first match is removed, so each pass
                                        // removes one entry.
                                        PerformanceCounterConfiguration liveCounter = dataSources.Where(n => n.CounterSpecifier == azureCounter.CounterSpecifier).FirstOrDefault();
                                        config.PerformanceCounters.DataSources.Remove(liveCounter);
                                    }
                                }
                            }

                            //add new counters
                            if (AzureAddNewMetrics(role.ManagedMetrics.Where(n => n.MetricType == ManagedMetric.EnumMetricType.PerformanceCounter), config))
                            {
                                anyChanges = true;
                            }

                            //Set Sample Frequency
                            if (config.PerformanceCounters.ScheduledTransferPeriod != TimeSpan.FromSeconds(frequency))
                            {
                                anyChanges = true;
                                config.PerformanceCounters.ScheduledTransferPeriod = TimeSpan.FromSeconds(frequency);
                            }

                            //if we had any changes, start and auto update the diagnostics
                            if (anyChanges) instanceManager.SetCurrentConfiguration(config);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cleanup deleted metrics from the querying array
        /// </summary>
        /// <param name="metrics">Metrics to cleanup</param>
        /// <param name="instance">Role instance we are working on cleaning up</param>
        /// <param name="config">Configuration for instance</param>
        private static void AzureCleanupDeletedMetrics(List<MetricInstance> metrics, BeldaRia.WindowsAzure.ServiceManagement.RoleInstance instance, DiagnosticMonitorConfiguration config)
        {
            foreach (var metric in metrics)
            {
                PerformanceCounterConfiguration counter = config.PerformanceCounters.DataSources.Where(n => n.CounterSpecifier == metric.MetricName).FirstOrDefault();
                if (counter != null)
                    config.PerformanceCounters.DataSources.Remove(counter);
            }
            // The caller's list is emptied after its counters are removed from the configuration;
            // the instance argument is not used.
            metrics.Clear();
        }

        /// <summary>
        /// If the Client Counter does not exist add it to Azure else do nothing
        /// </summary>
        private static bool AzureAddNewMetrics(IEnumerable<ManagedMetric> metrics, DiagnosticMonitorConfiguration config)
        {
            bool anyChanges = false;
            foreach (var metric in metrics)
            {
                //Go through and remove any counters with the same name but different sample rates
                var samples = config.PerformanceCounters.DataSources.Where(n => n.CounterSpecifier == metric.Name && n.SampleRate.TotalSeconds != metric.SamplingFrequency);
                // samples is a lazy query, so each FirstOrDefault re-runs it over the current
                // list; the loop ends only once no entry with this name and a different rate is
                // left.
                while (samples.FirstOrDefault() != null)
                {
                    anyChanges = true;
                    // Removing through the live query is what lets the loop advance; enumerating
                    // samples with foreach while removing would modify the list being enumerated.
                    config.PerformanceCounters.DataSources.Remove(samples.FirstOrDefault());
                }

                //if no metric with the same name exists add the new one
                if (!(config.PerformanceCounters.DataSources.Where(n => n.CounterSpecifier == metric.Name).Any()))
                {
                    anyChanges = true;
                    // Example: a SamplingFrequency of 30 gives a SampleRate of 00:00:30, matching
                    // the TotalSeconds test used above.
                    config.PerformanceCounters.DataSources.Add(new PerformanceCounterConfiguration() { CounterSpecifier = metric.Name, SampleRate = TimeSpan.FromSeconds(metric.SamplingFrequency) });
                }
            }

            return anyChanges;
        }
    }
}
