/*
 * Self-tracking user entity with a key, an AccountID foreign key and an Account reference that are
 * kept consistent both ways. Setting Account copies its key into AccountID through FixupAccount.
 * Setting AccountID to a different key drops an Account that no longer matches. While tracking is
 * on, the previous Account is recorded as an original value and a newly attached untracked Account
 * is brought into tracking. Deserialization suspends these fixups, and moving to Deleted clears
 * the reference.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace BeldaRia.Model
{
    /// <summary>
    /// Self-tracking user who signs in; the account it belongs to travels with it.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(Account))]
    public class AccountUser : IObjectWithChangeTracker, INotifyPropertyChanged
    {
        #region Primitive Properties

        [DataMember]
        public global::System.Guid UserID
        {
            get
            {
                return _userID;
            }
            set
            {
                if (_userID != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        throw new InvalidOperationException("The property 'UserID' is part of the object's key and cannot be changed. Changes to key properties can only be made when the object is not being tracked or is in the Added state.");
                    }
                    _userID = value;
                    OnPropertyChanged("UserID");
                }
            }
        }
        private global::System.Guid _userID;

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
                    // The old key is passed to RecordOriginalValue before it is overwritten, so
                    // the tracker can see what it was.
                    ChangeTracker.RecordOriginalValue("AccountID", _accountID);
                    // Skipped while deserializing, because the Account reference may not be filled
                    // in yet and must not be dropped.
                    if (!IsDeserializing)
                    {
                        // A reference to a different account is dropped. For example, with
                        // Account.AccountID equal to A, setting AccountID to B clears Account,
                        // while setting it to A keeps it.
                        if (this.Account != null && this.Account.AccountID != value)
                        {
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
        public global::System.String UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                if (_userName != value)
                {
                    _userName = value;
                    OnPropertyChanged("UserName");
                }
            }
        }
        private global::System.String _userName;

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
                if (!ReferenceEquals(_account, value))
                {
                    // The old reference is kept so FixupAccount can record it as the original
                    // value after the new one is stored.
                    var previousValue = _account;
                    _account = value;
                    FixupAccount(previousValue);
                    OnNavigationPropertyChanged("Account");
                }
            }
        }
        private Account _account;

        #endregion

        #region ChangeTracking
    
        #region INotifyPropertyChanged Members
    
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Added and Deleted states are kept; any other state becomes Modified.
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
        /// Raises PropertyChanged without marking the user Modified; reference changes are tracked
        /// through original values instead.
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
    
        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // Created on first read and hooked for deletion, so ChangeTracker is never null
                // for callers.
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
            // Only a move to Deleted clears the Account reference.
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
            IsDeserializing = true;
        }

        [global::System.Runtime.Serialization.OnDeserializedAttribute()]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        #endregion
    
        #region Navigation Fixup
    
        protected virtual void ClearNavigationProperties()
        {
            this.Account = null;
        }
    
        private void FixupAccount(Account previousValue)
        {
            // While deserializing, the serializer supplies both AccountID and Account, so nothing
            // is copied or recorded.
            if (IsDeserializing)
            {
                return;
            }
    
            if (Account != null)
            {
                // Copies the key through the AccountID setter. Because the value already equals
                // Account.AccountID, the check there keeps the reference, so this does not loop
                // back and clear Account.
                AccountID = Account.AccountID;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // If the user is set back to the Account recorded as original, the record is
                // removed, because the change has been undone. Otherwise the previous Account is
                // recorded.
                if (ChangeTracker.OriginalValues.ContainsKey("Account")
                    && ChangeTracker.OriginalValues["Account"] == Account)
                {
                    ChangeTracker.OriginalValues.Remove("Account");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Account", previousValue);
                }
                // A tracked user brings a newly attached, untracked Account into tracking.
                if (Account != null && !Account.ChangeTracker.ChangeTrackingEnabled)
                {
                    Account.StartTracking();
                }
            }
        }

        #endregion
    
        #endregion
    }
}
