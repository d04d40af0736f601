/*
 * Models one instance belonging to a category and keeps it consistent with that category's
 * PerformanceCounterInstances collection. Assigning PerformanceCounterCategory stores the
 * reference and runs FixupPerformanceCounterCategory. That method leaves the old category's
 * collection, joins the new one and copies the category key into PerformanceCounterCategoryID;
 * when tracking is on, it also records the original reference. Changing the foreign key to a value
 * that no longer matches the loaded category drops that reference. IsDeserializing disables all of
 * this while the serializer fills the object, and a tracker move to Deleted clears the category.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace BeldaRia.Model
{
    /// <summary>
    /// Self-tracking instance of a category in the catalogue.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(PerformanceCounterCategory))]
    public class PerformanceCounterInstance : IObjectWithChangeTracker, INotifyPropertyChanged
    {
        #region Primitive Properties

        /// <summary>
        /// A different Guid on a tracked instance outside the Added state throws before the field
        /// changes. Reassigning the same Guid is a no-op.
        /// </summary>
        [DataMember]
        public global::System.Guid PerformanceCounterInstanceID
        {
            get
            {
                return _performanceCounterInstanceID;
            }
            set
            {
                if (_performanceCounterInstanceID != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        throw new InvalidOperationException("The property 'PerformanceCounterInstanceID' is part of the object's key and cannot be changed. Changes to key properties can only be made when the object is not being tracked or is in the Added state.");
                    }
                    _performanceCounterInstanceID = value;
                    OnPropertyChanged("PerformanceCounterInstanceID");
                }
            }
        }
        private global::System.Guid _performanceCounterInstanceID;

        /// <summary>
        /// On every real change, RecordOriginalValue receives the old key first. Outside
        /// deserialization, a mismatching category is detached. For example, with category A loaded
        /// and key B assigned, the reference is cleared and this instance leaves A's
        /// PerformanceCounterInstances. The key is then stored and the state marked.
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
                    ChangeTracker.RecordOriginalValue("PerformanceCounterCategoryID", _performanceCounterCategoryID);
                    if (!IsDeserializing)
                    {
                        if (this.PerformanceCounterCategory != null && this.PerformanceCounterCategory.PerformanceCounterCategoryID != value)
                        {
                            // The reference is nulled before the new key is stored. The fixup for
                            // a null reference writes no key, so this setter is not re-entered.
                            this.PerformanceCounterCategory = null;
                        }
                    }
                    _performanceCounterCategoryID = value;
                    OnPropertyChanged("PerformanceCounterCategoryID");
                }
            }
        }
        private global::System.Guid _performanceCounterCategoryID;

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
        /// The new reference is stored before the fixup, so handlers triggered by it already see
        /// it. When the category's collection handler assigns this same category back, the
        /// ReferenceEquals guard ends the call.
        /// </summary>
        [DataMember]
        public PerformanceCounterCategory PerformanceCounterCategory
        {
            get
            {
                return _performanceCounterCategory;
            }
            set
            {
                if (!ReferenceEquals(_performanceCounterCategory, value))
                {
                    var previousValue = _performanceCounterCategory;
                    _performanceCounterCategory = value;
                    FixupPerformanceCounterCategory(previousValue);
                    OnNavigationPropertyChanged("PerformanceCounterCategory");
                }
            }
        }
        private PerformanceCounterCategory _performanceCounterCategory;

        #endregion

        #region ChangeTracking
    
        #region INotifyPropertyChanged Members
    
        /// <summary>
        /// Any state other than Added or Deleted becomes Modified, even while tracking is off, and
        /// then PropertyChanged is raised.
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
        /// Raises the event only; the navigation change is recorded through OriginalValues in the
        /// fixup, not through the state.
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
        /// The getter subscribes the delete handler to a new tracker, and the setter moves that
        /// subscription when the tracker is replaced, so only the current tracker triggers the
        /// cleanup.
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
        /// A move to Deleted clears the category reference, which also takes the instance out of
        /// that category's collection.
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
        /// True only while the serializer is filling the object. During that window the fixup and
        /// the detach step in the key setter are skipped.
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
            // Reset before tracking is enabled, so later reference changes are fixed up and
            // recorded.
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        #endregion
    
        #region Navigation Fixup
    
        protected virtual void ClearNavigationProperties()
        {
            this.PerformanceCounterCategory = null;
        }
    
        /// <summary>
        /// Example of moving from category A to B. The instance is removed from A's collection and
        /// added to B's; B's handler then reassigns B, which the reference check turns into a
        /// no-op. The key is set to B's key, and with tracking on, A is recorded as the original
        /// reference.
        /// </summary>
        private void FixupPerformanceCounterCategory(PerformanceCounterCategory previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (previousValue != null && previousValue.PerformanceCounterInstances.Contains(this))
            {
                previousValue.PerformanceCounterInstances.Remove(this);
            }
    
            if (PerformanceCounterCategory != null)
            {
                if (!PerformanceCounterCategory.PerformanceCounterInstances.Contains(this))
                {
                    PerformanceCounterCategory.PerformanceCounterInstances.Add(this);
                }
                // The key setter finds the keys matching and keeps the category just assigned.
                PerformanceCounterCategoryID = PerformanceCounterCategory.PerformanceCounterCategoryID;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Returning to the recorded original cancels the record; otherwise the previous
                // category is recorded as the original.
                if (ChangeTracker.OriginalValues.ContainsKey("PerformanceCounterCategory")
                    && ChangeTracker.OriginalValues["PerformanceCounterCategory"] == PerformanceCounterCategory)
                {
                    ChangeTracker.OriginalValues.Remove("PerformanceCounterCategory");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("PerformanceCounterCategory", previousValue);
                }
                // A tracked instance puts its newly attached category under tracking as well.
                if (PerformanceCounterCategory != null && !PerformanceCounterCategory.ChangeTracker.ChangeTrackingEnabled)
                {
                    PerformanceCounterCategory.StartTracking();
                }
            }
        }

        #endregion
    
        #endregion
    }
}
