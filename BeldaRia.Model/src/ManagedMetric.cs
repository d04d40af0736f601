/*
 * Represents one metric, chosen by MetricType as a performance counter path, a queue within a
 * storage account, or a system variable, as a serializable entity that tracks its own changes.
 * Scalar setters call OnPropertyChanged, which marks the ObjectChangeTracker Modified unless the
 * entity is Added or Deleted. The Role and RoleMetrics navigation members run fixup methods that
 * copy RoleID, set back-references, and record original values and collection edits. Fixups are
 * skipped between OnDeserializing and OnDeserialized, and OnDeserialized turns tracking on. Name
 * is composed from the separate name fields and can be partly parsed back into them.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using BeldaRia.WindowsAzure;
using log4net;
using Microsoft.WindowsAzure.StorageClient;
using System.Diagnostics;

namespace BeldaRia.Model
{
    [DataContract(IsReference = true)]
    [KnownType(typeof(Role))]
    [KnownType(typeof(RoleMetric))]
    public class ManagedMetric : IModelItemBase, IObjectWithChangeTracker, INotifyPropertyChanged
    {
        // metric type enum
        public enum EnumMetricType
        {
            /// <summary>
            /// These numbers matter because MetricType is stored and serialized as this int through
            /// privateMetricType; 0 is the value a new instance starts with.
            /// </summary>
            PerformanceCounter = 0,
            QueueLength = 1,
            SystemVariable = 2
        }

        #region Simple Properties

        /// <summary>
        /// Applies to instances built with new. DataContractSerializer does not run field
        /// initializers, so a deserialized metric takes whatever SamplingFrequency value the
        /// payload carries.
        /// </summary>
        private int _samplingFrequency = 60;
        /// <summary>
        /// ErrorDisplay has no DataMember, so this text stays with the local instance and is not
        /// carried by serialized copies.
        /// </summary>
        [NonSerialized]
        private string _errorDisplay;

        public bool IsDirty
        {
            get
            {
                // True when State is anything but Unchanged, or when RoleMetrics has recorded
                // additions or removals not yet accepted. Collection edits therefore count as
                // changes even while State stays Unchanged.
                return ChangeTracker.State != ObjectState.Unchanged ||
                    ChangeTracker.ObjectsAddedToCollectionProperties.Count > 0 ||
                    ChangeTracker.ObjectsRemovedFromCollectionProperties.Count > 0;
            }
        }

        public void AcceptAllChanges()
        {
            this.AcceptChanges();
        }

        public void Delete()
        {
            // Deletes the child RoleMetric items first. The loop always takes index 0, and it ends
            // only once each RoleMetric.Delete call has removed that item from this collection,
            // either directly or through its own fixup.
            while (RoleMetrics.Count > 0)
            {
                RoleMetrics[0].Delete();
            }

            if (this.Role != null && this.Role.ManagedMetrics != null && this.Role.ManagedMetrics.Contains(this))
            {
                this.Role.ManagedMetrics.Remove(this);
            }

            // Marking comes last, after children and the parent list are gone. If the tracker
            // raises ObjectStateChanging with Deleted, HandleObjectStateChanging also clears Role
            // and RoleMetrics.
            this.MarkAsDeleted<ManagedMetric>();
        }

        public bool IsAzureConnectionSupported { get { return true; } }

        public bool IsAzureConnected { get { return false; } }

        public bool IsEnabled { get { return true; } }

        public void Merge(ManagedMetric fromMetric)
        {
            // Copies the metric definition, setting MetricType first. Keys, Role, RoleMetrics and
            // ErrorDisplay are left alone. Each setter skips equal values, so only fields that
            // really differ mark this entity Modified.
            this.MetricType = fromMetric.MetricType;
            this.PerformanceCounterCategoryName = fromMetric.PerformanceCounterCategoryName;
            this.PerformanceCounterInstanceName = fromMetric.PerformanceCounterInstanceName;
            this.PerformanceCounterName = fromMetric.PerformanceCounterName;
            this.QueueName = fromMetric.QueueName;
            this.SamplingFrequency = fromMetric.SamplingFrequency;
            this.StorageAccount = fromMetric.StorageAccount;
            this.SystemVariableName = fromMetric.SystemVariableName;
        }

        public string Name
        {
            get
            {
                // For counters, category Processor, instance _Total and counter % Processor Time
                // give \Processor(_Total)\% Processor Time. An empty or null instance drops the
                // parentheses, as in \Memory\Available MBytes. Queue metrics give account\queue,
                // system variables give their own name, and an undefined MetricType value gives an
                // empty string.
                switch (this.MetricType)
                {
                    case EnumMetricType.PerformanceCounter:
                        if (string.IsNullOrEmpty(PerformanceCounterInstanceName))
                        {
                            return @"\" + PerformanceCounterCategoryName + @"\" + PerformanceCounterName;
                        }
                        else
                        {
                            return @"\" + PerformanceCounterCategoryName +
                                @"(" + PerformanceCounterInstanceName + @")\" + PerformanceCounterName;
                        }
                    case EnumMetricType.QueueLength:
                        return StorageAccount + @"\" + QueueName;
                    case EnumMetricType.SystemVariable:
                        return SystemVariableName;
                    default:
                        return "";
                }
            }
            set
            {
                // parse name
                switch (this.MetricType)
                {
                    case EnumMetricType.PerformanceCounter:
                        string lefts = value;
                        // Parsing runs only when the path holds exactly two backslashes; otherwise
                        // no counter field changes. Trace for \Processor(_Total)\% Processor Time:
                        // the counter name becomes % Processor Time, and lefts shrinks to
                        // \Processor(_Total).
                        if (lefts.Where((n) => n == '\\').Count() == 2)
                        {
                            PerformanceCounterName = lefts.Substring(lefts.LastIndexOf('\\') + 1);
                            lefts = lefts.Substring(0, lefts.Length - PerformanceCounterName.Length - 1);

                            // Two parenthesis characters mark an instance part. Continuing the
                            // trace, the category slice is \Processor. The remainder (_Total)
                            // loses its first and last characters to give _Total, and the category
                            // then drops its leading backslash to give Processor.
                            if (lefts.Where((n) => (n == '(' || n == ')')).Count() == 2)
                            {
                                PerformanceCounterCategoryName = lefts.Substring(0, lefts.IndexOf('('));
                                PerformanceCounterInstanceName = lefts.Substring(PerformanceCounterCategoryName.Length);
                                PerformanceCounterInstanceName = PerformanceCounterInstanceName.Substring(1, PerformanceCounterInstanceName.Length - 2);
                                PerformanceCounterCategoryName = PerformanceCounterCategoryName.Substring(1);
                            }
                            else
                            {
                                // A path without an instance clears the earlier instance.
                                PerformanceCounterCategoryName = lefts.Substring(1);
                                PerformanceCounterInstanceName = null;
                            }
                        }

                        break;
                    case EnumMetricType.QueueLength:
                        break;
                    case EnumMetricType.SystemVariable:
                        SystemVariableName = value;
                        break;
                }
            }
        }

        public string ErrorDisplay
        {
            get { return _errorDisplay; }
            set { _errorDisplay = value; }
        }

        public ManagedMetric Self { get { return this; } }

        public ManagedMetric.EnumMetricType MetricType
        {
            get
            {
                // The cast has no range check, so values outside the enum reach the default
                // branches in Name.
                return ((ManagedMetric.EnumMetricType)(this.privateMetricType));
            }
            set
            {
                this.privateMetricType = ((int)(value));
            }
        }

        #endregion

        #region Primitive Properties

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
                    // Assigning the same Guid does nothing. A different Guid is refused with
                    // InvalidOperationException while tracking is on, unless the entity is still
                    // Added, because this ID is the entity's key.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        throw new InvalidOperationException("The property 'ManagedMetricID' is part of the object's key and cannot be changed. Changes to key properties can only be made when the object is not being tracked or is in the Added state.");
                    }
                    _managedMetricID = value;
                    OnPropertyChanged("ManagedMetricID");
                }
            }
        }
        private global::System.Guid _managedMetricID;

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
                    // The pre-edit ID is passed to the tracker as an original value before
                    // anything else changes.
                    ChangeTracker.RecordOriginalValue("RoleID", _roleID);
                    // Outside deserialization, a loaded Role whose RoleID disagrees with the new
                    // value is detached, so Role and RoleID never name different roles. During
                    // deserialization, Role and RoleID are filled in separately, so the check is
                    // skipped.
                    if (!IsDeserializing)
                    {
                        if (this.Role != null && this.Role.RoleID != value)
                        {
                            this.Role = null;
                        }
                    }
                    _roleID = value;
                    OnPropertyChanged("RoleID");
                }
            }
        }
        private global::System.Guid _roleID;

        [DataMember]
        public global::System.String PerformanceCounterCategoryName
        {
            get
            {
                return _performanceCounterCategoryName;
            }
            set
            {
                // Setters like this one compare before assigning. Writing an equal string
                // therefore neither marks the entity Modified nor raises PropertyChanged, and
                // string inequality compares contents.
                if (_performanceCounterCategoryName != value)
                {
                    _performanceCounterCategoryName = value;
                    OnPropertyChanged("PerformanceCounterCategoryName");
                }
            }
        }
        private global::System.String _performanceCounterCategoryName;

        [DataMember]
        public global::System.String PerformanceCounterName
        {
            get
            {
                return _performanceCounterName;
            }
            set
            {
                if (_performanceCounterName != value)
                {
                    _performanceCounterName = value;
                    OnPropertyChanged("PerformanceCounterName");
                }
            }
        }
        private global::System.String _performanceCounterName;

        [DataMember]
        public global::System.String PerformanceCounterInstanceName
        {
            get
            {
                return _performanceCounterInstanceName;
            }
            set
            {
                if (_performanceCounterInstanceName != value)
                {
                    _performanceCounterInstanceName = value;
                    OnPropertyChanged("PerformanceCounterInstanceName");
                }
            }
        }
        private global::System.String _performanceCounterInstanceName;

        [DataMember]
        public int SamplingFrequency
        {
            get
            {
                return _samplingFrequency;
            }
            set
            {
                if (_samplingFrequency != value)
                {
                    _samplingFrequency = value;
                    OnPropertyChanged("SamplingFrequency");
                }
            }
        }

        /// <summary>
        /// This is the serialized form of MetricType. It is not public but still carries
        /// DataMember, so the enum travels as its int value.
        /// </summary>
        [DataMember]
        protected int privateMetricType
        {
            get
            {
                return _privateMetricType;
            }
            set
            {
                if (_privateMetricType != value)
                {
                    _privateMetricType = value;
                    OnPropertyChanged("privateMetricType");
                }
            }
        }
        private int _privateMetricType;

        [DataMember]
        public global::System.String StorageAccount
        {
            get
            {
                return _storageAccount;
            }
            set
            {
                if (_storageAccount != value)
                {
                    _storageAccount = value;
                    OnPropertyChanged("StorageAccount");
                }
            }
        }
        private global::System.String _storageAccount;

        [DataMember]
        public global::System.String QueueName
        {
            get
            {
                return _queueName;
            }
            set
            {
                if (_queueName != value)
                {
                    _queueName = value;
                    OnPropertyChanged("QueueName");
                }
            }
        }
        private global::System.String _queueName;

        [DataMember]
        public global::System.String SystemVariableName
        {
            get
            {
                return _systemVariableName;
            }
            set
            {
                if (_systemVariableName != value)
                {
                    _systemVariableName = value;
                    OnPropertyChanged("SystemVariableName");
                }
            }
        }
        private global::System.String _systemVariableName;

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
                // Reference comparison means that reassigning the same Role object does nothing.
                // The fixup runs before the notification, so Role listeners already see the
                // updated RoleID.
                if (!ReferenceEquals(_role, value))
                {
                    var previousValue = _role;
                    _role = value;
                    FixupRole(previousValue);
                    OnNavigationPropertyChanged("Role");
                }
            }
        }
        private Role _role;

        [DataMember]
        public TrackableCollection<RoleMetric> RoleMetrics
        {
            get
            {
                // The collection is created lazily with FixupRoleMetrics attached, so reading it
                // never returns null, and later adds and removes it reports keep back-references
                // and tracking in step.
                if (_roleMetrics == null)
                {
                    _roleMetrics = new TrackableCollection<RoleMetric>();
                    _roleMetrics.CollectionChanged += FixupRoleMetrics;
                }
                return _roleMetrics;
            }
            set
            {
                if (!ReferenceEquals(_roleMetrics, value))
                {
                    // Swapping the whole collection is refused while tracking is on, because a
                    // swap records no per-item additions or removals.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("Cannot set the FixupChangeTrackingCollection when ChangeTracking is enabled");
                    }

                    // The handler moves from the old collection to the new one. Items already
                    // inside the new collection are not fixed up; only changes it reports
                    // afterwards reach FixupRoleMetrics.
                    if (_roleMetrics != null)
                    {
                        _roleMetrics.CollectionChanged -= FixupRoleMetrics;
                    }
                    _roleMetrics = value;
                    if (_roleMetrics != null)
                    {
                        _roleMetrics.CollectionChanged += FixupRoleMetrics;
                    }
                    OnNavigationPropertyChanged("RoleMetrics");
                }
            }
        }
        private TrackableCollection<RoleMetric> _roleMetrics;

        #endregion

        #region ChangeTracking
    
        #region INotifyPropertyChanged Members
    
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Added and Deleted are kept, so editing a new or deleted entity never turns it into
            // an update. Any other state, including Unchanged, becomes Modified, whether or not
            // ChangeTrackingEnabled is set.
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
            // Navigation changes only notify listeners and leave State alone. They are tracked
            // through OriginalValues and through the collection records the fixups write.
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
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // When another tracker instance is assigned, for example by deserialization, the
                // handler moves to it, so a Deleted transition on the new tracker still clears the
                // navigation properties.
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
            // Only a transition to Deleted acts; Role and RoleMetrics are cleared while the
            // tracker reports that change.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
    
        #endregion
    
        #region Serialization Methods
        protected bool IsDeserializing { get; private set; }

        [global::System.Runtime.Serialization.OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            // Set before members are populated. The fixups and the RoleID detach check read this
            // flag and stay idle, since related objects may be only partly built.
            IsDeserializing = true;
        }

        [global::System.Runtime.Serialization.OnDeserializedAttribute()]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // After deserialization every metric starts out tracked, so further edits are
            // recorded.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        #endregion
    
        #region Navigation Fixup
    
        protected virtual void ClearNavigationProperties()
        {
            // Setting Role to null goes through FixupRole, so with tracking on the removed Role is
            // recorded as an original value, while RoleID keeps its value.
            this.Role = null;
            RoleMetrics.Clear();
        }
    
        private void FixupRole(Role previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (this.Role != null)
            {
                RoleID = this.Role.RoleID;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // If the current Role equals the stored original, the edit has been undone and the
                // entry is dropped; otherwise the previous Role is recorded. Trace: moving from A
                // to B records A, and moving back to A finds A stored and removes it.
                if (ChangeTracker.OriginalValues.ContainsKey("Role")
                    && ChangeTracker.OriginalValues["Role"] == this.Role)
                {
                    ChangeTracker.OriginalValues.Remove("Role");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Role", previousValue);
                }
                // A Role joined to a tracked metric starts tracking too, so its own later changes
                // are recorded.
                if (this.Role != null && !this.Role.ChangeTracker.ChangeTrackingEnabled)
                {
                    this.Role.StartTracking();
                }
            }
        }
    
        private void FixupRoleMetrics(object sender, global::System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (e.NewItems != null)
            {
                foreach (RoleMetric item in e.NewItems)
                {
                    item.ManagedMetric = this;
    
                    // With tracking on, an untracked item starts tracking first, and then the
                    // addition is logged under RoleMetrics, where IsDirty counts it.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("RoleMetrics", item);
                    }
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (RoleMetric item in e.OldItems)
                {
                    // The back-reference is cleared only if it still names this metric, so an item
                    // already moved to another ManagedMetric keeps its new link.
                    if (ReferenceEquals(item.ManagedMetric, this))
                    {
                        item.ManagedMetric = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("RoleMetrics", item);
                    }
                }
            }
        }

        #endregion
    
        #endregion
    }
}
