/*
 * Holds one log record as a data contract and tracks its own edit state. Each setter compares the
 * new value with the stored one, stores it and calls OnPropertyChanged. OnPropertyChanged moves
 * the lazily created ChangeTracker to Modified unless it is Added or Deleted, then raises
 * PropertyChanged. The key LogID can only change while tracking is off or the state is Added.
 * After the serializer fills an instance, OnDeserializedMethod switches tracking on, so an entry
 * received over the wire rejects key changes unless its received state is Added.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace BeldaRia.Model
{
    /// <summary>
    /// Self-tracking log entry as the WcfLogAppender sends it to the service.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Log : IObjectWithChangeTracker, INotifyPropertyChanged
    {
        #region Primitive Properties

        /// <summary>
        /// Entity key. Assigning the Guid already stored does nothing. If a tracked entry in any
        /// state other than Added gets a different Guid, the setter throws before storing, so both
        /// the field and the state stay as they were.
        /// </summary>
        [DataMember]
        public global::System.Guid LogID
        {
            get
            {
                return _logID;
            }
            set
            {
                if (_logID != value)
                {
                    // Both conditions must hold for a rejection. An untracked entry, or one still
                    // in Added, accepts a new key, for example a locally built entry given
                    // Guid.NewGuid() before it is sent.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        throw new InvalidOperationException("The property 'LogID' is part of the object's key and cannot be changed. Changes to key properties can only be made when the object is not being tracked or is in the Added state.");
                    }
                    _logID = value;
                    OnPropertyChanged("LogID");
                }
            }
        }
        private global::System.Guid _logID;

        /// <summary>
        /// DateTime inequality compares ticks only. Assigning the same instant with a different
        /// Kind therefore counts as no change and raises nothing.
        /// </summary>
        [DataMember]
        public global::System.DateTime Timestamp
        {
            get
            {
                return _timestamp;
            }
            set
            {
                if (_timestamp != value)
                {
                    _timestamp = value;
                    OnPropertyChanged("Timestamp");
                }
            }
        }
        private global::System.DateTime _timestamp;

        /// <summary>
        /// String != is an ordinal value comparison. Assigning an equal string, or null over null,
        /// leaves the state untouched and raises no event; the same holds for every string property
        /// below.
        /// </summary>
        [DataMember]
        public global::System.String Username
        {
            get
            {
                return _username;
            }
            set
            {
                if (_username != value)
                {
                    _username = value;
                    OnPropertyChanged("Username");
                }
            }
        }
        private global::System.String _username;

        [DataMember]
        public global::System.String Level
        {
            get
            {
                return _level;
            }
            set
            {
                if (_level != value)
                {
                    _level = value;
                    OnPropertyChanged("Level");
                }
            }
        }
        private global::System.String _level;

        [DataMember]
        public global::System.String Message
        {
            get
            {
                return _message;
            }
            set
            {
                if (_message != value)
                {
                    _message = value;
                    OnPropertyChanged("Message");
                }
            }
        }
        private global::System.String _message;

        [DataMember]
        public global::System.String Source
        {
            get
            {
                return _source;
            }
            set
            {
                if (_source != value)
                {
                    _source = value;
                    OnPropertyChanged("Source");
                }
            }
        }
        private global::System.String _source;

        [DataMember]
        public global::System.String Data
        {
            get
            {
                return _data;
            }
            set
            {
                if (_data != value)
                {
                    _data = value;
                    OnPropertyChanged("Data");
                }
            }
        }
        private global::System.String _data;

        [DataMember]
        public global::System.String EventData
        {
            get
            {
                return _eventData;
            }
            set
            {
                if (_eventData != value)
                {
                    _eventData = value;
                    OnPropertyChanged("EventData");
                }
            }
        }
        private global::System.String _eventData;

        #endregion

        #region ChangeTracking
    
        #region INotifyPropertyChanged Members
    
        /// <summary>
        /// Called by every setter after the field is stored. An entry in any state other than Added
        /// or Deleted becomes Modified, so an edit never overrides those two. ChangeTrackingEnabled
        /// is not consulted, so the state moves even while tracking is off.
        /// </summary>
        protected virtual void OnPropertyChanged(String propertyName)
        {
            if (ChangeTracker.State != ObjectState.Added && ChangeTracker.State != ObjectState.Deleted)
            {
                ChangeTracker.State = ObjectState.Modified;
            }
            // The event fires after the state update, so a handler reading ChangeTracker.State
            // already sees Modified.
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    
        /// <summary>
        /// The interface event is implemented explicitly and forwards to the public
        /// _propertyChanged. Subscribing through INotifyPropertyChanged or directly on
        /// _propertyChanged reaches the same delegate list.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }
        public event PropertyChangedEventHandler _propertyChanged;
    
        #endregion
    
        #region Change Tracking
    
        /// <summary>
        /// Serialized with the entry, so its state travels across the service boundary. The getter
        /// creates a tracker on first access and never returns null. The setter accepts null, and
        /// the next read then creates a fresh tracker.
        /// </summary>
        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                }
                return _changeTracker;
            }
            set
            {
                _changeTracker = value;
            }
        }
        private ObjectChangeTracker _changeTracker;
    
        #endregion
    
        #region Serialization Methods

        /// <summary>
        /// Runs after the serializer has filled every member, including the received ChangeTracker.
        /// The received state is kept and tracking is switched on for it.
        /// </summary>
        [global::System.Runtime.Serialization.OnDeserializedAttribute()]
        public void OnDeserializedMethod(StreamingContext context)
        {
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        #endregion
    
        #endregion
    }
}
