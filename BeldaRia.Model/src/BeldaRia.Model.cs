namespace BeldaRia.Model {
    using System;
    using System.Data;
    using System.Data.Objects;
    using System.Data.EntityClient;
    using System.Linq;
    using System.Xml.Serialization;
    using Microsoft.WindowsAzure.StorageClient;

    /// <summary>
    /// There are no comments for RolesModelEntities in the schema.
    /// </summary>
    public class RolesModelEntities : global::System.Data.Objects.ObjectContext {
        /// <summary>
        /// The connection string found in the 'RolesModelEntities' section of the application configuration file.
        /// </summary>
        public const string ConnectionString = "name=RolesModelEntities";

        /// <summary>
        /// Initialize a new RolesModelEntities object.
        /// </summary>
        public RolesModelEntities() : 
                base(ConnectionString, ContainerName) {
            this.Initialize();
        }
        
        /// <summary>
        /// Initialize a new RolesModelEntities object.
        /// </summary>
        public RolesModelEntities(string connectionString) : 
                base(connectionString, ContainerName) {
            this.Initialize();
        }
        
        /// <summary>
        /// Initialize a new RolesModelEntities object.
        /// </summary>
        public RolesModelEntities(global::System.Data.EntityClient.EntityConnection connection) : 
                base(connection, ContainerName) {
            this.Initialize();
        }

		/// <summary>
		/// Configures the context and hooks up entity materialization.
		/// </summary>
        private void Initialize() {
            // Without proxy creation, loaded entities are the plain generated types, which is what
            // the change-tracking handler below relies on.
            this.ContextOptions.ProxyCreationEnabled = false;
            // Every entity read through this context passes through HandleObjectMaterialized, so
            // each constructor must call Initialize.
            this.ObjectMaterialized += new ObjectMaterializedEventHandler(this.HandleObjectMaterialized);
        }

        /// <summary>
        /// The name of the container for this context.
        /// </summary>
        public const string ContainerName = "RolesModelEntities";

        /// <summary>
        /// Handler for the ObjectMaterialized event of the context.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments for the ObjectMaterialized event.</param>
        private void HandleObjectMaterialized(object sender, ObjectMaterializedEventArgs e) {
            // Entities that do not implement IObjectWithChangeTracker are left as the context
            // loaded them.
            IObjectWithChangeTracker objectWithChangeTracker = (e.Entity as IObjectWithChangeTracker);
            if (objectWithChangeTracker != null) {
                // Saved before MarkAsUnchanged, which may switch tracking on; the finally block
                // restores it so a freshly loaded entity keeps the tracking state it had, even
                // when MarkAsUnchanged throws.
                bool changeTrackingEnabled = objectWithChangeTracker.ChangeTracker.ChangeTrackingEnabled;
                try {
                    // A freshly loaded entity matches the store, so its tracked state starts as
                    // Unchanged rather than Added or Modified.
                    objectWithChangeTracker.MarkAsUnchanged();
                }
                finally {
                    objectWithChangeTracker.ChangeTracker.ChangeTrackingEnabled = changeTrackingEnabled;
                }
                // Runs only after the entity is marked unchanged, so the stored key values
                // describe the entity as loaded.
                this.StoreReferenceKeyValues(objectWithChangeTracker);
            }
        }
        
		/// <summary>
		/// Fetch AccountUser for specified Username
		/// </summary>
        public AccountUser GetAccountUser(string username)
        {
            // Matches on exact equality as the database compares it; with duplicate user names
            // only the first row is returned, and with no match the result is null.
            var q = from p in AccountUsers
                    where p.UserName == username
                    select p;

            return q.FirstOrDefault();
        }

		/// <summary>
		/// Fetches an account user from the database
		/// </summary>
        public AccountUser GetAccountUser(Guid userID)
        {
            // Left null when no user has this id, so callers receive null rather than an
            // exception.
            AccountUser au;
            this.TryGetAccountUser(userID, out au);
            return au;
        }
		
		/// <summary>
		/// Determines if an account user exists in the system.
		/// </summary>
        public bool ExistsAccountUser(Guid userID)
        {
            AccountUser au;
            // Runs the same query as GetAccountUser and discards the entity; use TryGetAccountUser
            // when the user is needed as well.
            return this.TryGetAccountUser(userID, out au);
        }
		
		/// <summary>
		/// Attempts to retrieve an account user from the database
		/// </summary>
        public bool TryGetAccountUser(Guid userID, out AccountUser AccountUser)
        {
			var q = from p in AccountUsers
                    where p.UserID == userID
                    select p;

            // Null when no row matches; the out parameter is always assigned, so callers may read
            // it whatever the return value.
            AccountUser = q.FirstOrDefault();
            return (AccountUser != null);
        }

        #region ObjectSet Properties
        
        /// <summary>
        /// There are no comments for Accounts in the schema.
        /// </summary>
        private ObjectSet<Account> _accounts;
        public ObjectSet<Account> Accounts
        {
            // Each set is created on first access and reused for the life of this context; the
            // string must match the entity set name in the model or the call fails.
            get { return _accounts  ?? (_accounts = CreateObjectSet<Account>("Accounts")); }
        }
        /// <summary>
        /// There are no comments for RoleMetrics in the schema.
        /// </summary>
        private ObjectSet<RoleMetric> _roleMetrics;
        public ObjectSet<RoleMetric> RoleMetrics
        {
            get { return _roleMetrics  ?? (_roleMetrics = CreateObjectSet<RoleMetric>("RoleMetrics")); }
        }
        /// <summary>
        /// There are no comments for Rules in the schema.
        /// </summary>
        private ObjectSet<Rule> _rules;
        public ObjectSet<Rule> Rules
        {
            get { return _rules  ?? (_rules = CreateObjectSet<Rule>("Rules")); }
        }
        /// <summary>
        /// There are no comments for AccountUsers in the schema.
        /// </summary>
        private ObjectSet<AccountUser> _accountUsers;
        public ObjectSet<AccountUser> AccountUsers
        {
            get { return _accountUsers  ?? (_accountUsers = CreateObjectSet<AccountUser>("AccountUsers")); }
        }
        /// <summary>
        /// There are no comments for PerformanceCounterCategories in the schema.
        /// </summary>
        private ObjectSet<PerformanceCounterCategory> _performanceCounterCategories;
        public ObjectSet<PerformanceCounterCategory> PerformanceCounterCategories
        {
            get { return _performanceCounterCategories  ?? (_performanceCounterCategories = CreateObjectSet<PerformanceCounterCategory>("PerformanceCounterCategories")); }
        }
        /// <summary>
        /// There are no comments for PerformanceCounterInstances in the schema.
        /// </summary>
        private ObjectSet<PerformanceCounterInstance> _performanceCounterInstances;
        public ObjectSet<PerformanceCounterInstance> PerformanceCounterInstances
        {
            get { return _performanceCounterInstances  ?? (_performanceCounterInstances = CreateObjectSet<PerformanceCounterInstance>("PerformanceCounterInstances")); }
        }
        /// <summary>
        /// There are no comments for PerformanceCounters in the schema.
        /// </summary>
        private ObjectSet<PerformanceCounter> _performanceCounters;
        public ObjectSet<PerformanceCounter> PerformanceCounters
        {
            get { return _performanceCounters  ?? (_performanceCounters = CreateObjectSet<PerformanceCounter>("PerformanceCounters")); }
        }
        /// <summary>
        /// There are no comments for HostedServices in the schema.
        /// </summary>
        private ObjectSet<HostedService> _hostedServices;
        public ObjectSet<HostedService> HostedServices
        {
            get { return _hostedServices  ?? (_hostedServices = CreateObjectSet<HostedService>("HostedServices")); }
        }
        /// <summary>
        /// There are no comments for HostedServiceDeployments in the schema.
        /// </summary>
        private ObjectSet<HostedServiceDeployment> _hostedServiceDeployments;
        public ObjectSet<HostedServiceDeployment> HostedServiceDeployments
        {
            get { return _hostedServiceDeployments  ?? (_hostedServiceDeployments = CreateObjectSet<HostedServiceDeployment>("HostedServiceDeployments")); }
        }
        /// <summary>
        /// There are no comments for Roles in the schema.
        /// </summary>
        private ObjectSet<Role> _roles;
        public ObjectSet<Role> Roles
        {
            get { return _roles  ?? (_roles = CreateObjectSet<Role>("Roles")); }
        }
        /// <summary>
        /// There are no comments for AccountPlans in the schema.
        /// </summary>
        private ObjectSet<AccountPlan> _accountPlans;
        public ObjectSet<AccountPlan> AccountPlans
        {
            get { return _accountPlans  ?? (_accountPlans = CreateObjectSet<AccountPlan>("AccountPlans")); }
        }
        /// <summary>
        /// There are no comments for ManagedMetrics in the schema.
        /// </summary>
        private ObjectSet<ManagedMetric> _managedMetrics;
        public ObjectSet<ManagedMetric> ManagedMetrics
        {
            get { return _managedMetrics  ?? (_managedMetrics = CreateObjectSet<ManagedMetric>("ManagedMetrics")); }
        }
        /// <summary>
        /// There are no comments for Logs in the schema.
        /// </summary>
        private ObjectSet<Log> _logs;
        public ObjectSet<Log> Logs
        {
            get { return _logs  ?? (_logs = CreateObjectSet<Log>("Logs")); }
        }
        /// <summary>
        /// There are no comments for PasswordRequests in the schema.
        /// </summary>
        private ObjectSet<PasswordRequest> _passwordRequests;
        public ObjectSet<PasswordRequest> PasswordRequests
        {
            get { return _passwordRequests  ?? (_passwordRequests = CreateObjectSet<PasswordRequest>("PasswordRequests")); }
        }

        #endregion

    }
}
