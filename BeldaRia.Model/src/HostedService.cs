/*
 * Keeps a hosted service and its deployments consistent as an object graph that records its own
 * changes. Setting Account, or adding to or removing from HostedServiceDeployments, runs a fixup
 * method. The fixup mirrors the link on the other side and copies the foreign key. While tracking
 * is on, it also records original values and collection additions or removals in ChangeTracker.
 * Primitive setters mark the object Modified unless it is Added or Deleted. Fixup is skipped while
 * deserializing, and tracking is switched on when deserialization ends, so restoring a graph is
 * not recorded as edits.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace BeldaRia.Model
{
    /// <summary>
    /// Self-tracking hosted service of the account, with its Production and Staging deployments.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(Account))]
    [KnownType(typeof(HostedServiceDeployment))]
    public class HostedService : IModelItemBase, IObjectWithChangeTracker, INotifyPropertyChanged
    {
        /// <summary>
        /// Reads only this object's own tracker and its pending deployment additions and removals.
        /// An edit inside a deployment's own properties shows in that deployment's IsDirty, not
        /// here.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return ChangeTracker.State != ObjectState.Unchanged ||
                    ChangeTracker.ObjectsAddedToCollectionProperties.Count > 0 ||
                    ChangeTracker.ObjectsRemovedFromCollectionProperties.Count > 0;
            }
        }

        /// <summary>
        /// Calls AcceptChanges on this object, then AcceptAllChanges on each deployment. That call
        /// goes on to the deployment's roles, so the whole subtree is accepted from here.
        /// </summary>
        public void AcceptAllChanges()
        {
            this.AcceptChanges();
            foreach (HostedServiceDeployment deployment in HostedServiceDeployments)
            {
                deployment.AcceptAllChanges();
            }
        }

        /// <summary>
        /// Leaves Account.HostedServices first, because marking Deleted clears Account.
        /// </summary>
        public void Delete()
        {
            // Each check guards a step. A service without an account, or one already missing from
            // the list, goes straight to MarkAsDeleted.
            if (this.Account != null && this.Account.HostedServices != null && this.Account.HostedServices.Contains(this))
            {
                this.Account.HostedServices.Remove(this);
            }
            // When the tracker moves to Deleted, HandleObjectStateChanging clears Account and
            // empties HostedServiceDeployments.
            this.MarkAsDeleted();
        }

        /// <summary>
        /// The hosted service as Azure reports it, linked by AzureContext.AzureSync; not a DataMember, so
        /// it is never serialized.
        /// </summary>
        [NonSerialized]
        private BeldaRia.WindowsAzure.ServiceManagement.HostedService _azureService;

        public BeldaRia.WindowsAzure.ServiceManagement.HostedService AzureService
        {
            get { return _azureService; }
            set { _azureService = value; }
        }

        public bool IsAzureConnectionSupported { get { return true; } }

        /// <summary>
        /// True exactly when an Azure service object has been linked. After deserialization this is
        /// false until the link is made again, because the field is not a data member.
        /// </summary>
        public bool IsAzureConnected { get { return AzureService != null; } }

        public bool IsEnabled { get { return Enabled; } }

        /// <summary>
        /// A new service with a new id and its Production and Staging deployments.
        /// </summary>
        public static HostedService Create()
        {
            HostedService service = new HostedService();
            // The id must be set before anything starts tracking, because a tracked service that
            // is not Added throws on a key change.
            service.HostedServiceID = Guid.NewGuid();
            // Each CreateDeployment adds to HostedServiceDeployments. The fixup then copies this
            // service's HostedServiceID into the deployment, so the id assigned above must already
            // be in place.
            service.CreateDeployment(HostedServiceDeployment.EnumDeploymentType.Production);
            service.CreateDeployment(HostedServiceDeployment.EnumDeploymentType.Staging);
            return service;
        }

        /// <summary>
        /// Adds a deployment named after its slot, e.g. "Production".
        /// </summary>
        public HostedServiceDeployment CreateDeployment(HostedServiceDeployment.EnumDeploymentType deploymentType)
        {
            HostedServiceDeployment deployment = new HostedServiceDeployment();
            deployment.HostedServiceDeploymentID = Guid.NewGuid();
            // Stored as the enum's int value: Production is 0 and Staging is 1.
            deployment.DeploymentType = (int)deploymentType;
            deployment.Name = deploymentType.ToString();
            // Adding runs FixupHostedServiceDeployments, which points the deployment back at this
            // service. If this service is tracking, the fixup also starts tracking the deployment
            // and records the addition.
            HostedServiceDeployments.Add(deployment);
            return deployment;
        }

        #region Primitive Properties

        [DataMember]
        public global::System.Guid HostedServiceID
        {
            get
            {
                return _hostedServiceID;
            }
            set
            {
                if (_hostedServiceID != value)
                {
                    // A key may change only while untracked or while Added. For example, a service
                    // built by Create can take a new id, but a tracked service in Unchanged or
                    // Modified state throws.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        throw new InvalidOperationException("The property 'HostedServiceID' is part of the object's key and cannot be changed. Changes to key properties can only be made when the object is not being tracked or is in the Added state.");
                    }
                    _hostedServiceID = value;
                    OnPropertyChanged("HostedServiceID");
                }
            }
        }
        private global::System.Guid _hostedServiceID;

        [DataMember]
        public global::System.Guid AccountID
        {
            get
            {
                return _accountID;
            }
            set
            {
                if (_accountID != value)
                {
                    // Passes the old key to the tracker before overwriting it.
                    ChangeTracker.RecordOriginalValue("AccountID", _accountID);
                    // Outside deserialization, a key that no longer matches detaches Account, so
                    // the navigation and the key never disagree. During deserialization, both are
                    // read from the stream and left alone.
                    if (!IsDeserializing)
                    {
                        if (this.Account != null && this.Account.AccountID != value)
                        {
                            // This runs FixupAccount, which removes this service from the old
                            // account's HostedServices.
                            this.Account = null;
                        }
                    }
                    _accountID = value;
                    OnPropertyChanged("AccountID");
                }
            }
        }
        private global::System.Guid _accountID;

        [DataMember]
        public global::System.String Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        private global::System.String _name;

        [DataMember]
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    OnPropertyChanged("Enabled");
                }
            }
        }
        private bool _enabled;

        #endregion

        #region Navigation Properties

        [DataMember]
        public Account Account
        {
            get
            {
                return _account;
            }
            set
            {
                // Compared by reference, so assigning an equal but distinct Account object still
                // counts as a change.
                if (!ReferenceEquals(_account, value))
                {
                    var previousValue = _account;
                    // The field is set before fixup, because FixupAccount reads Account as the new
                    // value and receives the old one as previousValue.
                    _account = value;
                    FixupAccount(previousValue);
                    // This leaves ChangeTracker.State alone. A non-null Account still marks the
                    // object Modified through the AccountID assignment in FixupAccount, when the
                    // id differs.
                    OnNavigationPropertyChanged("Account");
                }
            }
        }
        private Account _account;

        [DataMember]
        public TrackableCollection<HostedServiceDeployment> HostedServiceDeployments
        {
            get
            {
                // Created on first read and wired to FixupHostedServiceDeployments, so each add or
                // remove through this property runs fixup.
                if (_hostedServiceDeployments == null)
                {
                    _hostedServiceDeployments = new TrackableCollection<HostedServiceDeployment>();
                    _hostedServiceDeployments.CollectionChanged += FixupHostedServiceDeployments;
                }
                return _hostedServiceDeployments;
            }
            set
            {
                if (!ReferenceEquals(_hostedServiceDeployments, value))
                {
                    // Swapping the whole collection would bypass the per-item recording in
                    // FixupHostedServiceDeployments, so it is allowed only while not tracking,
                    // such as during deserialization.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("Cannot set the FixupChangeTrackingCollection when ChangeTracking is enabled");
                    }
                    // The handler moves from the old collection to the new one, so changes to a
                    // discarded collection no longer reach this object.
                    if (_hostedServiceDeployments != null)
                    {
                        _hostedServiceDeployments.CollectionChanged -= FixupHostedServiceDeployments;
                    }
                    _hostedServiceDeployments = value;
                    if (_hostedServiceDeployments != null)
                    {
                        _hostedServiceDeployments.CollectionChanged += FixupHostedServiceDeployments;
                    }
                    OnNavigationPropertyChanged("HostedServiceDeployments");
                }
            }
        }
        private TrackableCollection<HostedServiceDeployment> _hostedServiceDeployments;

        #endregion

        #region ChangeTracking
    
        #region INotifyPropertyChanged Members
    
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Added and Deleted states are kept, so an Added object stays Added after edits.
            // Unchanged or Modified becomes Modified.
            if (ChangeTracker.State != ObjectState.Added && ChangeTracker.State != ObjectState.Deleted)
            {
                ChangeTracker.State = ObjectState.Modified;
            }
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Implemented explicitly over the _propertyChanged delegate, which both raise methods
        /// invoke directly.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }
        public event PropertyChangedEventHandler _propertyChanged;
    
        #endregion
    
        #region Change Tracking
    
        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // A new object gets a default tracker on first read. The setter, used when a
                // tracker is deserialized, moves the ObjectStateChanging handler so only the
                // current tracker can clear navigation on delete.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                if(_changeTracker != null)
                {
                    _changeTracker.ObjectStateChanging -= HandleObjectStateChanging;
                }
                _changeTracker = value;
                if(_changeTracker != null)
                {
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
            }
        }
        private ObjectChangeTracker _changeTracker;

        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            // Moving to Deleted detaches the object from both of its relationships.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
    
        #endregion
    
        #region Serialization Methods
        /// <summary>
        /// Set between OnDeserializing and OnDeserialized. While it is set, the fixups return early
        /// and AccountID does not detach Account, because the serializer fills both ends of each
        /// link itself.
        /// </summary>
        protected bool IsDeserializing { get; private set; }

        [global::System.Runtime.Serialization.OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }

        [global::System.Runtime.Serialization.OnDeserializedAttribute()]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Tracking starts only after members are restored, so reading them is not recorded as
            // changes.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        #endregion
    
        #region Navigation Fixup
    
        protected virtual void ClearNavigationProperties()
        {
            // Setting Account to null removes this service from the account's HostedServices
            // through FixupAccount.
            this.Account = null;
            HostedServiceDeployments.Clear();
        }
    
        private void FixupAccount(Account previousValue)
        {
            // Both ends of the link are being read from the stream, so nothing is mirrored or
            // recorded.
            if (IsDeserializing)
            {
                return;
            }
    
            // The service leaves its previous account's list first. For example, moving from
            // account A to B removes it from A.HostedServices, adds it to B.HostedServices and
            // sets AccountID to B's id. The Contains checks keep the service in a list at most
            // once.
            if (previousValue != null && previousValue.HostedServices.Contains(this))
            {
                previousValue.HostedServices.Remove(this);
            }
    
            if (Account != null)
            {
                if (!Account.HostedServices.Contains(this))
                {
                    Account.HostedServices.Add(this);
                }
                // After this copy, AccountID equals Account.AccountID, so the AccountID setter
                // does not detach Account again.
                AccountID = Account.AccountID;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Returning to the recorded original drops the entry, since the link is no longer
                // changed. For example, A to B records A; then B back to A finds A and removes it.
                if (ChangeTracker.OriginalValues.ContainsKey("Account")
                    && ChangeTracker.OriginalValues["Account"] == Account)
                {
                    ChangeTracker.OriginalValues.Remove("Account");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Account", previousValue);
                }
                // Tracking spreads across the graph: a newly linked account that is not tracking
                // starts tracking.
                if (Account != null && !Account.ChangeTracker.ChangeTrackingEnabled)
                {
                    Account.StartTracking();
                }
            }
        }
    
        private void FixupHostedServiceDeployments(object sender, global::System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (e.NewItems != null)
            {
                foreach (HostedServiceDeployment item in e.NewItems)
                {
                    // Each added deployment points back here. Its own fixup copies HostedServiceID
                    // and, finding itself already in this list, does not add itself again.
                    item.HostedService = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("HostedServiceDeployments", item);
                    }
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (HostedServiceDeployment item in e.OldItems)
                {
                    // Only a deployment still pointing here is detached. A deployment moved by
                    // setting its HostedService to another service keeps its new parent, though it
                    // still leaves this list.
                    if (ReferenceEquals(item.HostedService, this))
                    {
                        item.HostedService = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        // The removal is recorded whether the deployment was moved or deleted.
                        ChangeTracker.RecordRemovalFromCollectionProperties("HostedServiceDeployments", item);
                    }
                }
            }
        }

        #endregion
    
        #endregion
    }
}
