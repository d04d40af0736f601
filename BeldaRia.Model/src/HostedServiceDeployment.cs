/*
 * Holds one deployment slot of a hosted service and its roles as an object graph that records its
 * own changes. Assigning HostedService, or changing Roles, runs a fixup method. The fixup mirrors
 * the link on the other side, copies HostedServiceID and starts tracking on newly linked objects.
 * While tracking is on, it also records original values and collection changes in ChangeTracker.
 * Primitive edits move the state to Modified unless it is Added or Deleted, and a move to Deleted
 * clears both relationships. Fixup is skipped while deserializing, and tracking begins when
 * deserialization ends.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace BeldaRia.Model
{
    /// <summary>
    /// Self-tracking deployment slot of a hosted service; DeploymentType holds an EnumDeploymentType as int.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(HostedService))]
    [KnownType(typeof(Role))]
    public class HostedServiceDeployment : IModelItemBase, IObjectWithChangeTracker, INotifyPropertyChanged
    {
        /// <summary>
        /// DeploymentType stores these as ints, so the numbers decide how a stored value reads
        /// back. HostedService.Create makes one deployment of each.
        /// </summary>
        public enum EnumDeploymentType
        {
            Production = 0,
            Staging = 1
        }

        /// <summary>
        /// Reads only this deployment's own tracker and its pending role additions and removals.
        /// Edits inside a role do not count here.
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
        /// Accepts this deployment, then each role through the role's own AcceptAllChanges.
        /// HostedService.AcceptAllChanges calls this for each of its deployments.
        /// </summary>
        public void AcceptAllChanges()
        {
            this.AcceptChanges();
            foreach (Role role in Roles)
            {
                role.AcceptAllChanges();
            }
        }

        /// <summary>
        /// Leaves HostedService.HostedServiceDeployments first, because marking Deleted clears HostedService.
        /// </summary>
        public void Delete()
        {
            // The checks let a detached deployment, or one already missing from the list, go
            // straight to MarkAsDeleted.
            if (this.HostedService != null && this.HostedService.HostedServiceDeployments != null && this.HostedService.HostedServiceDeployments.Contains(this))
            {
                this.HostedService.HostedServiceDeployments.Remove(this);
            }
            // When the tracker moves to Deleted, HandleObjectStateChanging clears HostedService
            // and empties Roles.
            this.MarkAsDeleted();
        }

        /// <summary>
        /// The deployment as Azure reports it, linked by AzureContext.AzureSync; not a DataMember, so
        /// it is never serialized.
        /// </summary>
        [NonSerialized]
        private BeldaRia.WindowsAzure.ServiceManagement.Deployment _azureDeployment;

        public BeldaRia.WindowsAzure.ServiceManagement.Deployment AzureDeployment
        {
            get { return _azureDeployment; }
            set { _azureDeployment = value; }
        }

        public bool IsAzureConnectionSupported { get { return true; } }

        /// <summary>
        /// True exactly when an Azure deployment has been linked. It is false after deserialization
        /// until the link is made again, because the field is not serialized.
        /// </summary>
        public bool IsAzureConnected { get { return AzureDeployment != null; } }

        public bool IsEnabled { get { return Enabled; } }

        /// <summary>
        /// The role gets a fresh key before it is added. The add runs FixupRoles, which sets
        /// role.HostedServiceDeployment to this deployment and, if this deployment is tracking,
        /// records the addition.
        /// </summary>
        public Role CreateRole()
        {
            Role role = new Role();
            role.RoleID = Guid.NewGuid();
            Roles.Add(role);
            return role;
        }

        public Role CreateRole(string name)
        {
            Role role = CreateRole();
            // The name is assigned after the role is already in Roles.
            role.Name = name;
            return role;
        }

        #region Primitive Properties

        [DataMember]
        public global::System.Guid HostedServiceDeploymentID
        {
            get
            {
                return _hostedServiceDeploymentID;
            }
            set
            {
                if (_hostedServiceDeploymentID != value)
                {
                    // The key may change only while untracked or Added. A tracked deployment in
                    // Unchanged or Modified state throws here.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        throw new InvalidOperationException("The property 'HostedServiceDeploymentID' is part of the object's key and cannot be changed. Changes to key properties can only be made when the object is not being tracked or is in the Added state.");
                    }
                    _hostedServiceDeploymentID = value;
                    OnPropertyChanged("HostedServiceDeploymentID");
                }
            }
        }
        private global::System.Guid _hostedServiceDeploymentID;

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
                    // Passes the old foreign key to the tracker before overwriting it.
                    ChangeTracker.RecordOriginalValue("HostedServiceID", _hostedServiceID);
                    // Outside deserialization, a key that differs from the linked service's id
                    // detaches HostedService. This removes the deployment from that service's list
                    // through FixupHostedService.
                    if (!IsDeserializing)
                    {
                        if (this.HostedService != null && this.HostedService.HostedServiceID != value)
                        {
                            this.HostedService = null;
                        }
                    }
                    _hostedServiceID = value;
                    OnPropertyChanged("HostedServiceID");
                }
            }
        }
        private global::System.Guid _hostedServiceID;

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
        public int DeploymentType
        {
            get
            {
                return _deploymentType;
            }
            set
            {
                if (_deploymentType != value)
                {
                    _deploymentType = value;
                    OnPropertyChanged("DeploymentType");
                }
            }
        }
        private int _deploymentType;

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
        public HostedService HostedService
        {
            get
            {
                return _hostedService;
            }
            set
            {
                // Compared by reference. The field is set before fixup so FixupHostedService sees
                // the new value and gets the old one as previousValue.
                if (!ReferenceEquals(_hostedService, value))
                {
                    var previousValue = _hostedService;
                    _hostedService = value;
                    FixupHostedService(previousValue);
                    // This leaves the state alone. A non-null service still marks this deployment
                    // Modified through the HostedServiceID copy in fixup, when the id differs.
                    OnNavigationPropertyChanged("HostedService");
                }
            }
        }
        private HostedService _hostedService;

        [DataMember]
        public TrackableCollection<Role> Roles
        {
            get
            {
                // Created on first read and wired to FixupRoles, so each add or remove through
                // Roles runs fixup.
                if (_roles == null)
                {
                    _roles = new TrackableCollection<Role>();
                    _roles.CollectionChanged += FixupRoles;
                }
                return _roles;
            }
            set
            {
                if (!ReferenceEquals(_roles, value))
                {
                    // Swapping the whole collection skips the per-role recording in FixupRoles, so
                    // it is allowed only while not tracking, such as during deserialization.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("Cannot set the FixupChangeTrackingCollection when ChangeTracking is enabled");
                    }
                    if (_roles != null)
                    {
                        _roles.CollectionChanged -= FixupRoles;
                    }
                    _roles = value;
                    if (_roles != null)
                    {
                        _roles.CollectionChanged += FixupRoles;
                    }
                    OnNavigationPropertyChanged("Roles");
                }
            }
        }
        private TrackableCollection<Role> _roles;

        #endregion

        #region ChangeTracking
    
        #region INotifyPropertyChanged Members
    
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Added and Deleted are kept. An Unchanged or Modified deployment becomes Modified on
            // any primitive edit.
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
                // A new deployment gets a default tracker on first read. The setter moves the
                // ObjectStateChanging handler to a replacing tracker, such as one read by
                // deserialization.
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
            // Moving to Deleted detaches this deployment from its service and its roles.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
    
        #endregion
    
        #region Serialization Methods
        /// <summary>
        /// Set between OnDeserializing and OnDeserialized. While it is set, FixupHostedService and
        /// FixupRoles return early, because the serializer fills both ends of each link itself.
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
            // Tracking starts only after the members are restored, so restoring them is not
            // recorded.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        #endregion
    
        #region Navigation Fixup
    
        protected virtual void ClearNavigationProperties()
        {
            // Setting HostedService to null removes this deployment from the service's list
            // through FixupHostedService.
            this.HostedService = null;
            Roles.Clear();
        }
    
        private void FixupHostedService(HostedService previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            // The deployment leaves its old service's list before joining the new one. For
            // example, moving from service S1 to S2 removes it from S1.HostedServiceDeployments
            // and adds it to S2's, unless it is already there.
            if (previousValue != null && previousValue.HostedServiceDeployments.Contains(this))
            {
                previousValue.HostedServiceDeployments.Remove(this);
            }
    
            if (HostedService != null)
            {
                if (!HostedService.HostedServiceDeployments.Contains(this))
                {
                    HostedService.HostedServiceDeployments.Add(this);
                }
                // After this copy, the ids match, so the HostedServiceID setter does not detach
                // HostedService.
                HostedServiceID = HostedService.HostedServiceID;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Setting HostedService back to the recorded original drops the entry; any other
                // change records the previous service. For example, S1 to S2 records S1, and S2
                // back to S1 removes it.
                if (ChangeTracker.OriginalValues.ContainsKey("HostedService")
                    && ChangeTracker.OriginalValues["HostedService"] == HostedService)
                {
                    ChangeTracker.OriginalValues.Remove("HostedService");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("HostedService", previousValue);
                }
                // A newly linked service that is not tracking starts tracking.
                if (HostedService != null && !HostedService.ChangeTracker.ChangeTrackingEnabled)
                {
                    HostedService.StartTracking();
                }
            }
        }
    
        private void FixupRoles(object sender, global::System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (e.NewItems != null)
            {
                foreach (Role item in e.NewItems)
                {
                    // Each added role points back at this deployment.
                    item.HostedServiceDeployment = this;
                    // With tracking on, an untracked role starts tracking and the addition is
                    // recorded under "Roles".
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Roles", item);
                    }
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Role item in e.OldItems)
                {
                    // Only a role still pointing here is detached, so a role that already moved to
                    // another deployment keeps its new parent.
                    if (ReferenceEquals(item.HostedServiceDeployment, this))
                    {
                        item.HostedServiceDeployment = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        // The removal is recorded whether the role was moved or deleted.
                        ChangeTracker.RecordRemovalFromCollectionProperties("Roles", item);
                    }
                }
            }
        }

        #endregion
    
        #endregion
    }
}
