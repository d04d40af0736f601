/*
 * A tracked entity that ties one Role to one ManagedMetric and stores a name, a time period, a
 * calculation type and a perfmon flag, serialized as a data contract by reference. Scalar setters
 * notify listeners and move the ChangeTracker to Modified, and foreign-key setters also record
 * their old value. Navigation setters run a fixup that keeps the related object's RoleMetrics
 * collection and the matching ID property in step. Deserialization sets IsDeserializing so that
 * fixups and key checks stay idle until OnDeserializedMethod turns tracking on. The class also
 * gives a performance counter category, counter and instance name built from its Role's hierarchy.
 */
namespace BeldaRia.Model
{
    using System;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;

    [DataContract(IsReference = true)]
    [KnownType(typeof(Role))]
    [KnownType(typeof(ManagedMetric))]
    public class RoleMetric: IObjectWithChangeTracker, System.ComponentModel.INotifyPropertyChanged, IModelItemBase, BeldaRia.Model.Metrics.ILocalCounterInfo
    {
        #region Primitive Properties
    
        [DataMember]
        public global::System.Guid RoleMetricID
        {
            get
            {
                return _roleMetricID;
            }
            set
            {
                if (_roleMetricID != value)
                {
                    // The ID is the entity key, so it may change only while tracking is off or the
                    // entity is still Added; otherwise the setter throws before any field changes.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        throw new InvalidOperationException("The property 'RoleMetricID' is part of the object's key and cannot be changed. Changes to key properties can only be made when the object is not being tracked or is in the Added state.");
                    }
                    _roleMetricID = value;
                    OnPropertyChanged("RoleMetricID");
                }
            }
        }
        private global::System.Guid _roleMetricID;
    
        [DataMember]
        public global::System.Guid RoleID
        {
            get
            {
                return _roleID;
            }
            set
            {
                if (_roleID != value)
                {
                    // The old key is recorded before it is overwritten so the tracker keeps the
                    // value first seen. If a loaded Role points at a different RoleID, the
                    // navigation is dropped so the two never disagree. During deserialization the
                    // check is skipped because Role may not have arrived yet.
                    ChangeTracker.RecordOriginalValue("RoleID", _roleID);
                    if (!IsDeserializing)
                    {
                        if (Role != null && Role.RoleID != value)
                        {
                            Role = null;
                        }
                    }
                    _roleID = value;
                    OnPropertyChanged("RoleID");
                }
            }
        }
        private global::System.Guid _roleID;
    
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
    
        /// <summary>
        /// Kept private and serialized as a plain int so the data contract carries a number;
        /// CalculationType below is the typed view of this same value.
        /// </summary>
        [DataMember]
        private int privateCalculationType
        {
            get { return _privateCalculationType; }
            set
            {
                if (_privateCalculationType != value)
                {
                    _privateCalculationType = value;
                    OnPropertyChanged("privateCalculationType");
                }
            }
        }
        private int _privateCalculationType;
    
        [DataMember]
        public global::System.Int32 TimePeriod
        {
            get
            {
                return _timePeriod;
            }
            set
            {
                if (_timePeriod != value)
                {
                    _timePeriod = value;
                    OnPropertyChanged("TimePeriod");
                }
            }
        }
        private global::System.Int32 _timePeriod;
    
        [DataMember]
        public global::System.Guid ManagedMetricID
        {
            get
            {
                return _managedMetricID;
            }
            set
            {
                if (_managedMetricID != value)
                {
                    // Works like RoleID: the old key is recorded, and a ManagedMetric with a
                    // different ID is detached unless deserialization is in progress.
                    ChangeTracker.RecordOriginalValue("ManagedMetricID", _managedMetricID);
                    if (!IsDeserializing)
                    {
                        if (ManagedMetric != null && ManagedMetric.ManagedMetricID != value)
                        {
                            ManagedMetric = null;
                        }
                    }
                    _managedMetricID = value;
                    OnPropertyChanged("ManagedMetricID");
                }
            }
        }
        private global::System.Guid _managedMetricID;
    
        [DataMember]
        public global::System.Boolean PerfmonOutput
        {
            get
            {
                return _perfmonOutput;
            }
            set
            {
                if (_perfmonOutput != value)
                {
                    _perfmonOutput = value;
                    OnPropertyChanged("PerfmonOutput");
                }
            }
        }
        private global::System.Boolean _perfmonOutput;

        #endregion

        #region Navigation Properties
    
        [DataMember]
        public Role Role
        {
            get
            {
                return _role;
            }
            set
            {
                if (!ReferenceEquals(_role, value))
                {
                    var previousValue = _role;
                    _role = value;
                    // Fixup runs after the field is assigned because it reads Role to add this
                    // entity to the new collection and to copy RoleID.
                    FixupRole(previousValue);
                    OnNavigationPropertyChanged("Role");
                }
            }
        }
        private Role _role;
    
        [DataMember]
        public ManagedMetric ManagedMetric
        {
            get
            {
                return _managedMetric;
            }
            set
            {
                if (!ReferenceEquals(_managedMetric, value))
                {
                    var previousValue = _managedMetric;
                    _managedMetric = value;
                    FixupManagedMetric(previousValue);
                    OnNavigationPropertyChanged("ManagedMetric");
                }
            }
        }
        private ManagedMetric _managedMetric;

        #endregion

        #region Change Tracking
    
        /// <summary>
        /// Any scalar change moves an Unchanged or Modified entity to Modified; Added and Deleted
        /// are left alone so a new or removed row keeps its pending operation.
        /// </summary>
        protected virtual void OnPropertyChanged(String propertyName)
        {
            if (ChangeTracker.State != ObjectState.Added && ChangeTracker.State != ObjectState.Deleted)
            {
                ChangeTracker.State = ObjectState.Modified;
            }
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    
        /// <summary>
        /// Navigation changes only raise the event and never touch State; their effect on State
        /// comes through the ID setter that the fixup calls.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    
        event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                _propertyChanged += value;
            }
            remove
            {
                _propertyChanged -= value;
            }
        }
        /// <summary>
        /// The explicit interface event stores its handlers here, so subscribers added through
        /// INotifyPropertyChanged and through this field share one invocation list.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler _propertyChanged;
    
        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // Created lazily on first access, so any setter that reads ChangeTracker can bring
                // a tracker into being; the handler is hooked to each new instance.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // The handler is moved from the old tracker to the new one so a replaced tracker
                // no longer clears this entity's navigation properties.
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
            // When the entity is marked Deleted, both navigation references are cleared, which
            // through the fixups removes it from the related RoleMetrics collections.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        #endregion

        #region Association Fixup
    
        protected bool IsDeserializing { get; private set; }
    
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }
    
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Tracking is switched on only after every member has been read, so the setters run
            // during deserialization neither record original values nor throw on the key.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    
        protected virtual void ClearNavigationProperties()
        {
            Role = null;
            ManagedMetric = null;
        }
    
        private void FixupRole(Role previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            // The entity is first removed from the old Role's collection, then added to the new
            // one; the Contains checks stop it from being added twice when both sides were already
            // linked.
            if (previousValue != null && previousValue.RoleMetrics.Contains(this))
            {
                previousValue.RoleMetrics.Remove(this);
            }
    
            if (Role != null)
            {
                if (!Role.RoleMetrics.Contains(this))
                {
                    Role.RoleMetrics.Add(this);
                }
                // Copying the key makes RoleID match the new Role; because the IDs then agree, the
                // RoleID setter does not null Role again. Setting Role to null leaves RoleID as it
                // was.
                RoleID = Role.RoleID;
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // If the new Role equals the recorded original, the entry is removed because the
                // change has been undone. Example: Role A to B records A; setting B back to A
                // finds A stored and removes it. In other cases previousValue is passed to
                // RecordOriginalValue.
                if (ChangeTracker.OriginalValues.ContainsKey("Role")
                        && ChangeTracker.OriginalValues["Role"] == Role)
                {
                    ChangeTracker.OriginalValues.Remove("Role");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Role", previousValue);
                }
                // A newly attached Role that is not yet tracking is started so changes on both
                // ends of the link are followed.
                if (Role != null && !Role.ChangeTracker.ChangeTrackingEnabled)
                {
                    Role.StartTracking();
                }
            }
        }
    
        private void FixupManagedMetric(ManagedMetric previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (previousValue != null && previousValue.RoleMetrics.Contains(this))
            {
                previousValue.RoleMetrics.Remove(this);
            }
    
            if (ManagedMetric != null)
            {
                if (!ManagedMetric.RoleMetrics.Contains(this))
                {
                    ManagedMetric.RoleMetrics.Add(this);
                }
                ManagedMetricID = ManagedMetric.ManagedMetricID;
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("ManagedMetric")
                        && ChangeTracker.OriginalValues["ManagedMetric"] == ManagedMetric)
                {
                    ChangeTracker.OriginalValues.Remove("ManagedMetric");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("ManagedMetric", previousValue);
                }
                if (ManagedMetric != null && !ManagedMetric.ChangeTracker.ChangeTrackingEnabled)
                {
                    ManagedMetric.StartTracking();
                }
            }
        }

        #endregion


        public CalculationType.EnumCalculationType CalculationType
        {
            get 
            { 
                return (CalculationType.EnumCalculationType) privateCalculationType; 
            }
            set 
            { 
                privateCalculationType = (int)value;
            }
        }

        public static RoleMetric Create()
        {
            RoleMetric item = new RoleMetric();

            return item;
        }

        public RoleMetric()
        {
            // Every new instance starts with DoNothing as its calculation type, so Create and the
            // constructor give the same result.
            this.CalculationType = Model.CalculationType.EnumCalculationType.DoNothing;
        }

        public void Delete()
        {
            // The entity is taken out of its Role's collection before being marked deleted;
            // ManagedMetric's collection is cleared later by the state-change handler.
            if ((Role != null) && (Role.RoleMetrics != null) && (Role.RoleMetrics.Contains(this)))
            {
                Role.RoleMetrics.Remove(this);
            }

            this.MarkAsDeleted();
        }

        public bool IsDirty
        {
            get
            {
                // Dirty means the State is not Unchanged, or any object was added to or removed
                // from a collection property, even if the scalar values are unchanged.
                return (((ChangeTracker.State != ObjectState.Unchanged) || 
                         ( ChangeTracker.ObjectsAddedToCollectionProperties.Count > 0 ) ||
                           (ChangeTracker.ObjectsRemovedFromCollectionProperties.Count > 0 )) );
            }
        }

        public void AcceptAllChanges()
        {
            this.AcceptChanges();
        }

        public override string ToString()
        {
            return Name;
        }


        public bool IsAzureConnectionSupported
        {
            get { return false; }
        }

        public bool IsEnabled
        {
            get { return true; }
        }

        [NonSerialized]
        private Boolean _isAzureConnected;

        public bool IsAzureConnected
        {
            get { return _isAzureConnected; }
            set { _isAzureConnected = value; }
        }

        /// <summary>
        /// Fields are copied directly, bypassing the setters, so the copy raises no events, runs no
        /// fixup and is not added to Role.RoleMetrics. It shares the same Role and ManagedMetric
        /// references and gets its own fresh ChangeTracker on first access.
        /// </summary>
        public RoleMetric Clone()
        {
            return new RoleMetric()
            {
                _isAzureConnected = IsAzureConnected,
                _managedMetric = _managedMetric,
                _managedMetricID = _managedMetricID,
                _name = _name,
                _perfmonOutput = _perfmonOutput,
                _privateCalculationType = _privateCalculationType,
                _roleID = _roleID,
                _role = _role,
                _roleMetricID = _roleMetricID,
                _timePeriod = _timePeriod,
            };
        }

        /// <summary>
        /// Unlike Clone, Merge goes through the setters, so each change fires events, records
        /// original values and runs fixups. The order matters: setting ManagedMetric copies its ID,
        /// and the ManagedMetricID set that follows detaches it again if item's ID field differs.
        /// RoleID is set before Role, so Role's fixup decides the final RoleID. Setting
        /// RoleMetricID throws if tracking is on, the entity is not Added and the keys differ.
        /// </summary>
        public void Merge(RoleMetric item)
        {
            IsAzureConnected = item.IsAzureConnected;
            ManagedMetric = item._managedMetric;
            ManagedMetricID = item._managedMetricID;
            Name = item._name;
            PerfmonOutput = item._perfmonOutput;
            privateCalculationType = item._privateCalculationType;
            RoleID = item._roleID;
            Role = item._role;
            RoleMetricID = item._roleMetricID;
            TimePeriod = item._timePeriod;
        }

        /// <summary>
        /// The category and counter names are fixed, so every RoleMetric reports under one counter
        /// and is told apart only by its instance name.
        /// </summary>
        public string GetLocalCategoryName()
        {
            return "BeldaRia";
        }

        public string GetLocalCounterName()
        {
            return "Aggregated Metrics";
        }

        public string GetLocalInstanceName()
        {
            // Joins hosted service, deployment, role and metric names with backslashes, for
            // example Svc\Prod\Web\Cpu. Role, its HostedServiceDeployment and that deployment's
            // HostedService must all be set, or a NullReferenceException is thrown.
            return string.Format("{0}\\{1}\\{2}\\{3}", new object[] { Role.HostedServiceDeployment.HostedService.Name, Role.HostedServiceDeployment.Name, Role.Name, Name });
        }
    }
}
