/*
 * Self-tracking account entity with a key, plain settings and a collection of hosted services.
 * Every plain setter ignores an unchanged value; otherwise it stores the value and goes through
 * OnPropertyChanged, which marks the tracker Modified and raises PropertyChanged. The hosted
 * services collection keeps each service's Account back-reference in step through
 * FixupHostedServices and records additions and removals while tracking is on. Deserialization
 * suspends that fixup and turns tracking on once it ends. When the tracker moves to Deleted, the
 * collection is cleared.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace BeldaRia.Model
{
    /// <summary>
    /// Self-tracking customer account: the Azure subscription, certificate and storage it monitors with,
    /// its monitoring options and its hosted services. UpdatedOn is stamped by the service on each save.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(HostedService))]
    public class Account : IObjectWithChangeTracker, INotifyPropertyChanged
    {
        /// <summary>
        /// Accepts the changes of this account and of the whole graph below it.
        /// </summary>
        public void AcceptAllChanges()
        {
            // The account's own changes are accepted first, then the same call is made on each
            // hosted service so the whole graph below is accepted.
            this.AcceptChanges();
            // Reading HostedServices creates an empty collection if none exists, so an account
            // with no services simply skips the loop.
            foreach (HostedService service in HostedServices)
            {
                service.AcceptAllChanges();
            }
        }

        #region Primitive Properties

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
                    // The key is frozen only for an object that is tracked and not newly added. A
                    // tracked Unchanged or Modified account throws here, while an untracked
                    // account or one in the Added state may take a new key.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        throw new InvalidOperationException("The property 'AccountID' is part of the object's key and cannot be changed. Changes to key properties can only be made when the object is not being tracked or is in the Added state.");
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
                // String inequality compares values, so assigning an equal string, or null over
                // null, raises nothing and leaves the state alone.
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        private global::System.String _name;

        [DataMember]
        public global::System.String SubscriptionId
        {
            get
            {
                return _subscriptionId;
            }
            set
            {
                if (_subscriptionId != value)
                {
                    _subscriptionId = value;
                    OnPropertyChanged("SubscriptionId");
                }
            }
        }
        private global::System.String _subscriptionId;

        [DataMember]
        public global::System.String CertificateSerialNumber
        {
            get
            {
                return _certificateSerialNumber;
            }
            set
            {
                if (_certificateSerialNumber != value)
                {
                    _certificateSerialNumber = value;
                    OnPropertyChanged("CertificateSerialNumber");
                }
            }
        }
        private global::System.String _certificateSerialNumber;

        [DataMember]
        public global::System.String StorageName
        {
            get
            {
                return _storageName;
            }
            set
            {
                if (_storageName != value)
                {
                    _storageName = value;
                    OnPropertyChanged("StorageName");
                }
            }
        }
        private global::System.String _storageName;

        [DataMember]
        public bool UseSSL
        {
            get
            {
                return _useSSL;
            }
            set
            {
                if (_useSSL != value)
                {
                    _useSSL = value;
                    OnPropertyChanged("UseSSL");
                }
            }
        }
        private bool _useSSL;

        [DataMember]
        public int ScaleToScaleLag
        {
            get
            {
                return _scaleToScaleLag;
            }
            set
            {
                if (_scaleToScaleLag != value)
                {
                    _scaleToScaleLag = value;
                    OnPropertyChanged("ScaleToScaleLag");
                }
            }
        }
        private int _scaleToScaleLag;

        [DataMember]
        public global::System.String NotificationEmail
        {
            get
            {
                return _notificationEmail;
            }
            set
            {
                if (_notificationEmail != value)
                {
                    _notificationEmail = value;
                    OnPropertyChanged("NotificationEmail");
                }
            }
        }
        private global::System.String _notificationEmail;

        [DataMember]
        public bool KeepCountersInSync
        {
            get
            {
                return _keepCountersInSync;
            }
            set
            {
                if (_keepCountersInSync != value)
                {
                    _keepCountersInSync = value;
                    OnPropertyChanged("KeepCountersInSync");
                }
            }
        }
        private bool _keepCountersInSync;

        [DataMember]
        public bool DeleteCounterDataAfterTransfer
        {
            get
            {
                return _deleteCounterDataAfterTransfer;
            }
            set
            {
                if (_deleteCounterDataAfterTransfer != value)
                {
                    _deleteCounterDataAfterTransfer = value;
                    OnPropertyChanged("DeleteCounterDataAfterTransfer");
                }
            }
        }
        private bool _deleteCounterDataAfterTransfer;

        [DataMember]
        public global::System.String TimeZoneName
        {
            get
            {
                return _timeZoneName;
            }
            set
            {
                if (_timeZoneName != value)
                {
                    _timeZoneName = value;
                    OnPropertyChanged("TimeZoneName");
                }
            }
        }
        private global::System.String _timeZoneName;

        [DataMember]
        public global::System.DateTime UpdatedOn
        {
            get
            {
                return _updatedOn;
            }
            set
            {
                if (_updatedOn != value)
                {
                    _updatedOn = value;
                    OnPropertyChanged("UpdatedOn");
                }
            }
        }
        private global::System.DateTime _updatedOn;

        #endregion

        #region Navigation Properties

        [DataMember]
        public TrackableCollection<HostedService> HostedServices
        {
            get
            {
                // Created on first read and subscribed to FixupHostedServices, so even a lazily
                // created collection wires back-references for items added to it.
                if (_hostedServices == null)
                {
                    _hostedServices = new TrackableCollection<HostedService>();
                    _hostedServices.CollectionChanged += FixupHostedServices;
                }
                return _hostedServices;
            }
            set
            {
                if (!ReferenceEquals(_hostedServices, value))
                {
                    // Replacing the whole collection is refused while tracking is on, because the
                    // swap itself is not recorded as additions or removals.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("Cannot set the FixupChangeTrackingCollection when ChangeTracking is enabled");
                    }
                    // The handler moves from the old collection to the new one, so edits to a
                    // detached collection no longer touch this account.
                    if (_hostedServices != null)
                    {
                        _hostedServices.CollectionChanged -= FixupHostedServices;
                    }
                    _hostedServices = value;
                    if (_hostedServices != null)
                    {
                        _hostedServices.CollectionChanged += FixupHostedServices;
                    }
                    // A navigation change raises PropertyChanged without marking the account
                    // Modified.
                    OnNavigationPropertyChanged("HostedServices");
                }
            }
        }
        private TrackableCollection<HostedService> _hostedServices;

        #endregion

        #region ChangeTracking
    
        #region INotifyPropertyChanged Members
    
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Added and Deleted are kept as they are; any other state becomes Modified. For
            // example, Unchanged becomes Modified, while a new Added account stays Added so it is
            // still inserted rather than updated.
            if (ChangeTracker.State != ObjectState.Added && ChangeTracker.State != ObjectState.Deleted)
            {
                ChangeTracker.State = ObjectState.Modified;
            }
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    
        /// <summary>
        /// Used for references and collections, which are tracked through recorded original values
        /// and collection changes instead of the Modified state.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The interface event forwards to _propertyChanged, so both raise methods reach handlers
        /// attached through INotifyPropertyChanged.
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
                // A tracker is created on first read, so ChangeTracker is never null for callers,
                // and it is hooked to HandleObjectStateChanging straight away.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // A replacement tracker, such as one set by the serializer, takes over the delete
                // hook and the old one is unhooked.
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
            // Only a move to Deleted clears navigation; other state changes are ignored.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
    
        #endregion
    
        #region Serialization Methods
        /// <summary>
        /// True only between OnDeserializingMethod and OnDeserializedMethod, while the serializer
        /// fills in members.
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
            // An account that arrives through deserialization is tracked from then on, so its key
            // becomes frozen and its collection can no longer be replaced.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        #endregion
    
        #region Navigation Fixup
    
        protected virtual void ClearNavigationProperties()
        {
            // Empties the collection, which detaches the hosted services from a deleted account.
            HostedServices.Clear();
        }
    
        private void FixupHostedServices(object sender, global::System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // While members are still being filled in, the serializer supplies both ends of each
            // link itself, so no back-references are set or recorded.
            if (IsDeserializing)
            {
                return;
            }
    
            if (e.NewItems != null)
            {
                foreach (HostedService item in e.NewItems)
                {
                    // Each added service points back to this account.
                    item.Account = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        // A tracked account brings untracked services into tracking, so their
                        // later changes are recorded too.
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        // The addition is recorded only while the account is tracked; untracked
                        // edits leave no record.
                        ChangeTracker.RecordAdditionToCollectionProperties("HostedServices", item);
                    }
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (HostedService item in e.OldItems)
                {
                    // The back-reference is cleared only if it still points here, so a service
                    // already moved to another account keeps its new parent.
                    if (ReferenceEquals(item.Account, this))
                    {
                        item.Account = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        // Removals are recorded under the same collection name as additions.
                        ChangeTracker.RecordRemovalFromCollectionProperties("HostedServices", item);
                    }
                }
            }
        }

        #endregion
    
        #endregion
    }
}
