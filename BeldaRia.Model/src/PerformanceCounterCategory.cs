/*
 * Models a category that owns two collections, its counters and its instances, and keeps each
 * member's back reference in step with membership. Both collections are created on first read with
 * a CollectionChanged handler. The handler sets a new member's PerformanceCounterCategory to this
 * category and clears it for a removed member that still points here. When tracking is on, it also
 * starts tracking members and records additions and removals with the ChangeTracker. Members that
 * change their own category reference add or remove themselves from these collections, and
 * Contains and reference checks on both sides end the loop. Deleting the category through its
 * tracker empties both collections.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace BeldaRia.Model
{
    /// <summary>
    /// Self-tracking performance counter category of the catalogue, with its counters and instances.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(PerformanceCounter))]
    [KnownType(typeof(PerformanceCounterInstance))]
    public class PerformanceCounterCategory : IObjectWithChangeTracker, INotifyPropertyChanged
    {
        #region Primitive Properties

        /// <summary>
        /// The key can only change while tracking is off or the state is Added. Members copy it
        /// into their own PerformanceCounterCategoryID only when their category reference is
        /// assigned, so a later key change does not update existing members.
        /// </summary>
        [DataMember]
        public global::System.Guid PerformanceCounterCategoryID
        {
            get
            {
                return _performanceCounterCategoryID;
            }
            set
            {
                if (_performanceCounterCategoryID != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        throw new InvalidOperationException("The property 'PerformanceCounterCategoryID' is part of the object's key and cannot be changed. Changes to key properties can only be made when the object is not being tracked or is in the Added state.");
                    }
                    _performanceCounterCategoryID = value;
                    OnPropertyChanged("PerformanceCounterCategoryID");
                }
            }
        }
        private global::System.Guid _performanceCounterCategoryID;

        /// <summary>
        /// Equal strings compare as unchanged, so reassigning one neither changes the state nor
        /// raises an event.
        /// </summary>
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

        #endregion

        #region Navigation Properties

        /// <summary>
        /// The getter never returns null: a missing collection is created on first read and wired
        /// to FixupPerformanceCounters. Replacing the collection is only allowed while tracking is
        /// off, which covers the serializer filling it before OnDeserializedMethod. The handler is
        /// moved from the old collection to the new one. Items already inside the new collection
        /// get no fixup, because no CollectionChanged is raised for them.
        /// </summary>
        [DataMember]
        public TrackableCollection<PerformanceCounter> PerformanceCounters
        {
            get
            {
                if (_performanceCounters == null)
                {
                    _performanceCounters = new TrackableCollection<PerformanceCounter>();
                    _performanceCounters.CollectionChanged += FixupPerformanceCounters;
                }
                return _performanceCounters;
            }
            set
            {
                if (!ReferenceEquals(_performanceCounters, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("Cannot set the FixupChangeTrackingCollection when ChangeTracking is enabled");
                    }
                    if (_performanceCounters != null)
                    {
                        _performanceCounters.CollectionChanged -= FixupPerformanceCounters;
                    }
                    _performanceCounters = value;
                    if (_performanceCounters != null)
                    {
                        _performanceCounters.CollectionChanged += FixupPerformanceCounters;
                    }
                    OnNavigationPropertyChanged("PerformanceCounters");
                }
            }
        }
        private TrackableCollection<PerformanceCounter> _performanceCounters;

        /// <summary>
        /// Same lifecycle and rules as PerformanceCounters, wired to
        /// FixupPerformanceCounterInstances instead.
        /// </summary>
        [DataMember]
        public TrackableCollection<PerformanceCounterInstance> PerformanceCounterInstances
        {
            get
            {
                if (_performanceCounterInstances == null)
                {
                    _performanceCounterInstances = new TrackableCollection<PerformanceCounterInstance>();
                    _performanceCounterInstances.CollectionChanged += FixupPerformanceCounterInstances;
                }
                return _performanceCounterInstances;
            }
            set
            {
                if (!ReferenceEquals(_performanceCounterInstances, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("Cannot set the FixupChangeTrackingCollection when ChangeTracking is enabled");
                    }
                    if (_performanceCounterInstances != null)
                    {
                        _performanceCounterInstances.CollectionChanged -= FixupPerformanceCounterInstances;
                    }
                    _performanceCounterInstances = value;
                    if (_performanceCounterInstances != null)
                    {
                        _performanceCounterInstances.CollectionChanged += FixupPerformanceCounterInstances;
                    }
                    OnNavigationPropertyChanged("PerformanceCounterInstances");
                }
            }
        }
        private TrackableCollection<PerformanceCounterInstance> _performanceCounterInstances;

        #endregion

        #region ChangeTracking
    
        #region INotifyPropertyChanged Members
    
        /// <summary>
        /// Unchanged and Modified categories become Modified; Added and Deleted stay. This does not
        /// depend on ChangeTrackingEnabled.
        /// </summary>
        protected virtual void OnPropertyChanged(String propertyName)
        {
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
        /// Replacing a whole collection only raises the event; the tracker state is not changed.
        /// </summary>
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
    
        /// <summary>
        /// A newly created tracker is subscribed for state changes. On replacement the subscription
        /// moves to the new tracker, so a discarded tracker no longer empties these collections.
        /// </summary>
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

        /// <summary>
        /// When the state is about to become Deleted, both collections are emptied through
        /// ClearNavigationProperties.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
    
        #endregion
    
        #region Serialization Methods
        /// <summary>
        /// Set only between the serializer callbacks. While it is true, both collection handlers
        /// return at once, so the serializer can fill the collections without back references being
        /// written or additions being recorded.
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
            // Cleared before tracking is enabled, so the next collection change is fixed up and
            // recorded.
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        #endregion
    
        #region Navigation Fixup
    
        protected virtual void ClearNavigationProperties()
        {
            PerformanceCounters.Clear();
            PerformanceCounterInstances.Clear();
        }
    
        /// <summary>
        /// Runs for every CollectionChanged on PerformanceCounters. Each added counter is assigned
        /// this category, which calls the counter's own fixup; that fixup finds the counter already
        /// in the collection and only copies the category key. A removed counter has its back
        /// reference nulled only while it still points here, so a counter already moved to another
        /// category keeps the new one.
        /// </summary>
        private void FixupPerformanceCounters(object sender, global::System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (e.NewItems != null)
            {
                foreach (PerformanceCounter item in e.NewItems)
                {
                    item.PerformanceCounterCategory = this;
                    // With tracking on, an untracked counter is put under tracking before its
                    // addition is recorded, for example a new local counter added to a received
                    // category.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("PerformanceCounters", item);
                    }
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (PerformanceCounter item in e.OldItems)
                {
                    if (ReferenceEquals(item.PerformanceCounterCategory, this))
                    {
                        item.PerformanceCounterCategory = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("PerformanceCounters", item);
                    }
                }
            }
        }
    
        /// <summary>
        /// Mirror of FixupPerformanceCounters for PerformanceCounterInstances. It passes its own
        /// property name to the tracker, so the two collections are recorded separately.
        /// </summary>
        private void FixupPerformanceCounterInstances(object sender, global::System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (e.NewItems != null)
            {
                foreach (PerformanceCounterInstance item in e.NewItems)
                {
                    item.PerformanceCounterCategory = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("PerformanceCounterInstances", item);
                    }
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (PerformanceCounterInstance item in e.OldItems)
                {
                    // Same guard as for counters: an instance already reassigned to another
                    // category keeps that category.
                    if (ReferenceEquals(item.PerformanceCounterCategory, this))
                    {
                        item.PerformanceCounterCategory = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("PerformanceCounterInstances", item);
                    }
                }
            }
        }

        #endregion
    
        #endregion
    }
}
