/*
 * Represents a password reset request that carries only its Guid key plus self-tracking state, for
 * transfer by a data contract serializer. Changing the key calls OnPropertyChanged, which marks
 * the lazily created ChangeTracker Modified unless it is Added or Deleted and then raises
 * PropertyChanged. After deserialization tracking is switched on, and from then on the key is
 * fixed unless the state is Added.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace BeldaRia.Model
{
    /// <summary>
    /// Self-tracking request of a user to reset the password.
    /// </summary>
    [DataContract(IsReference = true)]
    public class PasswordRequest : IObjectWithChangeTracker, INotifyPropertyChanged
    {
        #region Primitive Properties

        /// <summary>
        /// Assigning the current Guid is a no-op. A different Guid on a tracked request outside the
        /// Added state throws and leaves the field unchanged.
        /// </summary>
        [DataMember]
        public global::System.Guid PasswordRequestID
        {
            get
            {
                return _passwordRequestID;
            }
            set
            {
                if (_passwordRequestID != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        throw new InvalidOperationException("The property 'PasswordRequestID' is part of the object's key and cannot be changed. Changes to key properties can only be made when the object is not being tracked or is in the Added state.");
                    }
                    _passwordRequestID = value;
                    OnPropertyChanged("PasswordRequestID");
                }
            }
        }
        private global::System.Guid _passwordRequestID;

        #endregion

        #region ChangeTracking
    
        #region INotifyPropertyChanged Members
    
        /// <summary>
        /// The state moves to Modified only from states other than Added and Deleted.
        /// ChangeTrackingEnabled is not checked here, so untracked requests are marked as well.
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
    
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }
        public event PropertyChangedEventHandler _propertyChanged;
    
        #endregion
    
        #region Change Tracking
    
        /// <summary>
        /// Part of the contract, so the state crosses the wire. A null assigned here is replaced by
        /// a new tracker on the next read.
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
        /// Enables tracking once all members, including the received ChangeTracker, are in place.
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
