// Stand-in for the Azure SDK 1.x account classes (Microsoft.WindowsAzure): the storage account and
// its credentials, handing on to WindowsAzure.Storage 9.3.3. Endpoints come from the program's
// config (appSettings StorageBlobEndpoint, StorageQueueEndpoint, StorageTableEndpoint, with
// {account} for the account name), so they point at Azurite on this machine.
using System;
using System.Configuration;
using System.Linq;

namespace Microsoft.WindowsAzure
{
    public abstract class StorageCredentials
    {
        // Each storage request goes on a connection of its own: under Mono a kept-alive connection
        // now and then fails a request that the server has carried out, and a retry of a delete
        // or an insert then fails on its own first attempt.
        static StorageCredentials()
        {
            Storage.OperationContext.GlobalSendingRequest += (sender, e) => e.Request.KeepAlive = false;
        }

        public abstract string AccountName { get; }

        internal abstract Storage.Auth.StorageCredentials ToStorage();
    }

    public class StorageCredentialsAccountAndKey : StorageCredentials
    {
        private readonly string _accountName;
        private readonly string _key;

        public StorageCredentialsAccountAndKey(string accountName, string key)
        {
            _accountName = accountName;
            _key = key;
        }

        public override string AccountName { get { return _accountName; } }

        internal override Storage.Auth.StorageCredentials ToStorage()
        {
            return new Storage.Auth.StorageCredentials(_accountName, _key);
        }
    }

    public class CloudStorageAccount
    {
        public CloudStorageAccount(StorageCredentialsAccountAndKey credentials, bool useHttps)
        {
            Credentials = credentials;
            BlobEndpoint = Endpoint("StorageBlobEndpoint", credentials.AccountName);
            QueueEndpoint = Endpoint("StorageQueueEndpoint", credentials.AccountName);
            TableEndpoint = Endpoint("StorageTableEndpoint", credentials.AccountName);
        }

        public StorageCredentials Credentials { get; private set; }
        public Uri BlobEndpoint { get; private set; }
        public Uri QueueEndpoint { get; private set; }
        public Uri TableEndpoint { get; private set; }

        private static Uri Endpoint(string setting, string accountName)
        {
            string pattern = ConfigurationManager.AppSettings[setting];
            if (string.IsNullOrEmpty(pattern))
            {
                throw new ConfigurationErrorsException("The setting " + setting + " is missing from the configuration file");
            }
            return new Uri(pattern.Replace("{account}", accountName).TrimEnd('/') + "/");
        }

        /// <summary>
        /// Reads AccountName and AccountKey from a connection string such as
        /// "AccountName=a;AccountKey=k;DefaultEndpointsProtocol=https".
        /// </summary>
        public static CloudStorageAccount Parse(string connectionString)
        {
            CloudStorageAccount account;
            if (!TryParse(connectionString, out account))
            {
                throw new FormatException("The storage connection string is not valid");
            }
            return account;
        }

        public static bool TryParse(string connectionString, out CloudStorageAccount account)
        {
            account = null;
            if (string.IsNullOrEmpty(connectionString)) return false;
            var parts = connectionString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split(new[] { '=' }, 2))
                .Where(p => p.Length == 2)
                .ToDictionary(p => p[0].Trim(), p => p[1].Trim(), StringComparer.OrdinalIgnoreCase);
            string name, key, protocol;
            if (!parts.TryGetValue("AccountName", out name) || !parts.TryGetValue("AccountKey", out key)) return false;
            parts.TryGetValue("DefaultEndpointsProtocol", out protocol);
            account = new CloudStorageAccount(new StorageCredentialsAccountAndKey(name, key), protocol == "https");
            return true;
        }

        public StorageClient.CloudTableClient CreateCloudTableClient()
        {
            return new StorageClient.CloudTableClient(TableEndpoint.AbsoluteUri, Credentials);
        }

        public StorageClient.CloudQueueClient CreateCloudQueueClient()
        {
            return new StorageClient.CloudQueueClient(QueueEndpoint.AbsoluteUri, Credentials);
        }
    }
}
