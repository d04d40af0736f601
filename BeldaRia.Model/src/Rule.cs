/*
 * Represents one rule tied to a Role, with a formula, an optional daily time window, and optional
 * scale and email actions, as a serializable entity that tracks its own changes. Setters feed
 * OnPropertyChanged, which marks the tracker Modified unless the entity is Added or Deleted.
 * Assigning Role runs FixupRole, which moves the rule between Role.Rules lists, copies RoleID and
 * records the original Role. ScaleText and ScheduleText format settings for display, and
 * ScheduleMatch tests a UTC time against the window in a given time zone. Fixups pause during
 * deserialization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using BeldaRia.WindowsAzure;
using Microsoft.WindowsAzure.StorageClient;

namespace BeldaRia.Model
{
    [DataContract(IsReference = true)]
    [KnownType(typeof(Role))]
    public class Rule : IModelItemBase, IObjectWithChangeTracker, INotifyPropertyChanged
    {
        /// <summary>
        /// EvaluatedFormula is not a DataMember, so Clone and Merge copy it but serialization does
        /// not carry it.
        /// </summary>
        [NonSerialized]
        private string _evaluatedFormula;

        public bool IsDirty
        {
            get
            {
                return ChangeTracker.State != ObjectState.Unchanged ||
                    ChangeTracker.ObjectsAddedToCollectionProperties.Count > 0 ||
                    ChangeTracker.ObjectsRemovedFromCollectionProperties.Count > 0;
            }
        }

        public void AcceptAllChanges()
        {
            this.AcceptChanges();
        }

        public void AssignSequence()
        {
            // A rule with no Role, or a Role with no list, keeps its current Sequence.
            if (this.Role == null || this.Role.Rules == null)
            {
                return;
            }

            if (this.Role.Rules.Count > 0)
            {
                // Places the rule after the highest Sequence in its Role, counting its own
                // Sequence if it is already listed. For example, sequences 1, 2.5 and 3 give 4,
                // and an empty list gives 1.
                this.Sequence = (from n in this.Role.Rules select n.Sequence).OrderByDescending(n => n).FirstOrDefault() + 1;
            }
            else
            {
                this.Sequence = 1;
            }
        }

        public void Delete()
        {
            // The rule leaves the Role's Rules list first; the Contains check skips the removal
            // when it is not listed.
            if (this.Role != null && this.Role.Rules != null && this.Role.Rules.Contains(this))
            {
                this.Role.Rules.Remove(this);
            }
            this.MarkAsDeleted();
        }

        public bool IsAzureConnectionSupported { get { return false; } }

        public bool IsAzureConnected { get { return false; } }

        public bool IsEnabled { get { return true; } }

        public InstanceScaleType.EnumInstanceScaleType ScaleActionType
        {
            get
            {
                // The value is stored and serialized as privateScaleActionType, and the cast has
                // no range check.
                return ((InstanceScaleType.EnumInstanceScaleType)(this.privateScaleActionType));
            }
            set
            {
                this.privateScaleActionType = ((int)(value));
            }
        }

        public Rule Clone()
        {
            // Only settings are copied. RuleID, RoleID, Role and the tracker are not, so the clone
            // keeps the default RuleID, has no Role, and gets a tracker of its own.
            return new Rule
            {
                Description = this.Description,
                EmailActionEnabled = this.EmailActionEnabled,
                Formula = this.Formula,
                Name = this.Name,
                ScaleActionType = this.ScaleActionType,
                ScaleActionEnabled = this.ScaleActionEnabled,
                ScaleActionValue = this.ScaleActionValue,
                ScheduleEnabled = this.ScheduleEnabled,
                TimeEnd = this.TimeEnd,
                TimeStart = this.TimeStart,
                Sequence = this.Sequence,
                EvaluatedFormula = this.EvaluatedFormula
            };
        }

        public void Merge(Rule rule)
        {

            // Copies the same settings as Clone onto this existing rule and leaves its keys, Role
            // and tracker alone. Setters skip equal values, so only real differences mark it
            // Modified; EvaluatedFormula raises no notification.
            this.Description = rule.Description;
            this.EmailActionEnabled = rule.EmailActionEnabled;
            this.Formula = rule.Formula;
            this.Name = rule.Name;
            this.ScaleActionType = rule.ScaleActionType;
            this.ScaleActionEnabled = rule.ScaleActionEnabled;
            this.ScaleActionValue = rule.ScaleActionValue;
            this.ScheduleEnabled = rule.ScheduleEnabled;
            this.TimeEnd = rule.TimeEnd;
            this.TimeStart = rule.TimeStart;
            this.Sequence = rule.Sequence;
            this.EvaluatedFormula = rule.EvaluatedFormula;
        }

        public string EvaluatedFormula
        {
            get
            {
                return _evaluatedFormula;
            }
            set
            {
                _evaluatedFormula = value;
            }
        }

        public string ScaleText
        {
            get
            {
                if (!ScaleActionEnabled)
                {
                    return "No";
                }
                else
                {
                    // With ScaleActionValue 2, this gives the matching entry's Description
                    // followed by - 2 instance(s). InstanceScaleType.List must hold an entry whose
                    // InstanceScale equals ScaleActionType, since Description is read from the
                    // found entry directly.
                    return string.Format("{0} - {1} instance(s)", InstanceScaleType.List.Find((n) => n.InstanceScale == this.ScaleActionType).Description, ScaleActionValue.ToString());
                }
            }
        }

        public string ScheduleText
        {
            get
            {
                if (!ScheduleEnabled)
                {
                    return "No";
                }
                else
                {
                    if (TimeStart != null && TimeEnd != null)
                    {
                        // The hh:mm tt format shows the time of day in 12-hour form, so 09:00 and
                        // 17:30 print as 09:00 AM - 05:30 PM under an English culture.
                        return string.Format("{0} - {1}", TimeStart.Value.ToString("hh:mm tt"), TimeEnd.Value.ToString("hh:mm tt"));
                    }
                    else
                    {
                        return "Invalid";
                    }
                }
            }

        }

        public bool ScheduleMatch(DateTime currentTime, string timeZoneId)
        {
            // A disabled schedule sets no limit and always matches; an enabled one with either
            // bound missing never matches.
            if (ScheduleEnabled)
            {
                if (TimeStart != null && TimeEnd != null)
                {
                    // An unknown id makes FindSystemTimeZoneById throw TimeZoneNotFoundException.
                    // currentTime is read as UTC, and ConvertTimeFromUtc throws ArgumentException
                    // when its Kind is Local.
                    var timeZone = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);

                    var ct = TimeZoneInfo.ConvertTimeFromUtc(currentTime, timeZone);

                    var currentTimeOfDay = ct.TimeOfDay;

                    // Only the time of day of each bound is compared, so the dates stored in
                    // TimeStart and TimeEnd play no part.
                    var startTime = TimeStart.Value.TimeOfDay;
                    var endTime = TimeEnd.Value.TimeOfDay;

                    // A same-day window includes both ends, so 09:00-17:00 matches at 17:00.
                    // Otherwise the window wraps past midnight, so 22:00-06:00 matches 23:00 and
                    // 05:00 but not 12:00. Equal bounds fail both tests and never match.
                    if (startTime < endTime)
                        return startTime <= currentTimeOfDay && currentTimeOfDay <= endTime;
                    else
                        return endTime < startTime && (startTime <= currentTimeOfDay || currentTimeOfDay <= endTime);
                }
                return false;
            }
            return true;
        }


        #region Primitive Properties

        [DataMember]
        public global::System.Guid RuleID
        {
            get
            {
                return _ruleID;
            }
            set
            {
                if (_ruleID != value)
                {
                    // Assigning a different key is refused while tracking is on, unless the rule
                    // is still Added.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        throw new InvalidOperationException("The property 'RuleID' is part of the object's key and cannot be changed. Changes to key properties can only be made when the object is not being tracked or is in the Added state.");
                    }
                    _ruleID = value;
                    OnPropertyChanged("RuleID");
                }
            }
        }
        private global::System.Guid _ruleID;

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
                    ChangeTracker.RecordOriginalValue("RoleID", _roleID);
                    // Outside deserialization, a loaded Role with another RoleID is detached, so
                    // Role and RoleID agree. During deserialization the check is skipped because
                    // Role may not be filled in yet.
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
        public global::System.String Formula
        {
            get
            {
                return _formula;
            }
            set
            {
                if (_formula != value)
                {
                    _formula = value;
                    OnPropertyChanged("Formula");
                }
            }
        }
        private global::System.String _formula;

        [DataMember]
        public global::System.Nullable<global::System.DateTime> TimeStart
        {
            get
            {
                return _timeStart;
            }
            set
            {
                // Nullable comparison counts a change between null and a value as a change. The
                // whole DateTime is compared, even though only its time of day is used.
                if (_timeStart != value)
                {
                    _timeStart = value;
                    OnPropertyChanged("TimeStart");
                }
            }
        }
        private global::System.Nullable<global::System.DateTime> _timeStart;

        [DataMember]
        public global::System.Nullable<global::System.DateTime> TimeEnd
        {
            get
            {
                return _timeEnd;
            }
            set
            {
                if (_timeEnd != value)
                {
                    _timeEnd = value;
                    OnPropertyChanged("TimeEnd");
                }
            }
        }
        private global::System.Nullable<global::System.DateTime> _timeEnd;

        [DataMember]
        public global::System.String Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    OnPropertyChanged("Description");
                }
            }
        }
        private global::System.String _description;

        [DataMember]
        public bool ScheduleEnabled
        {
            get
            {
                return _scheduleEnabled;
            }
            set
            {
                if (_scheduleEnabled != value)
                {
                    _scheduleEnabled = value;
                    OnPropertyChanged("ScheduleEnabled");
                }
            }
        }
        private bool _scheduleEnabled;

        [DataMember]
        public bool EmailActionEnabled
        {
            get
            {
                return _emailActionEnabled;
            }
            set
            {
                if (_emailActionEnabled != value)
                {
                    _emailActionEnabled = value;
                    OnPropertyChanged("EmailActionEnabled");
                }
            }
        }
        private bool _emailActionEnabled;

        [DataMember]
        public bool ScaleActionEnabled
        {
            get
            {
                return _scaleActionEnabled;
            }
            set
            {
                if (_scaleActionEnabled != value)
                {
                    _scaleActionEnabled = value;
                    OnPropertyChanged("ScaleActionEnabled");
                }
            }
        }
        private bool _scaleActionEnabled;

        [DataMember]
        private int privateScaleActionType
        {
            get
            {
                return _privateScaleActionType;
            }
            set
            {
                if (_privateScaleActionType != value)
                {
                    _privateScaleActionType = value;
                    OnPropertyChanged("privateScaleActionType");
                }
            }
        }
        private int _privateScaleActionType;

        [DataMember]
        public int ScaleActionValue
        {
            get
            {
                return _scaleActionValue;
            }
            set
            {
                if (_scaleActionValue != value)
                {
                    _scaleActionValue = value;
                    OnPropertyChanged("ScaleActionValue");
                }
            }
        }
        private int _scaleActionValue;

        [DataMember]
        public double Sequence
        {
            get
            {
                return _sequence;
            }
            set
            {
                if (_sequence != value)
                {
                    _sequence = value;
                    OnPropertyChanged("Sequence");
                }
            }
        }
        private double _sequence;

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
                // Reassigning the same Role object does nothing. FixupRole runs before listeners
                // are notified.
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

        #endregion

        #region ChangeTracking
    
        #region INotifyPropertyChanged Members
    
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Added and Deleted are kept as they are; every other state, Unchanged included,
            // becomes Modified.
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
            // Only listeners are notified; the Role change is tracked through OriginalValues in
            // FixupRole instead.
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
                // The Deleted handler moves along with an assigned tracker, such as one set during
                // deserialization.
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
            // While this flag is set, FixupRole and the RoleID detach check do nothing.
            IsDeserializing = true;
        }

        [global::System.Runtime.Serialization.OnDeserializedAttribute()]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Every deserialized rule starts out tracked.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        #endregion
    
        #region Navigation Fixup
    
        protected virtual void ClearNavigationProperties()
        {
            // Setting Role to null runs FixupRole, which also takes the rule out of the old Role's
            // Rules list.
            this.Role = null;
        }
    
        private void FixupRole(Role previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            // Takes the rule out of the Role it is leaving, then adds it to the new Role's list
            // only if absent, so it is never listed twice. If that add leads back to this setter
            // with the same Role, the ReferenceEquals check ends it.
            if (previousValue != null && previousValue.Rules.Contains(this))
            {
                previousValue.Rules.Remove(this);
            }
    
            if (this.Role != null)
            {
                if (!this.Role.Rules.Contains(this))
                {
                    this.Role.Rules.Add(this);
                }
                // RoleID follows the new Role; a null Role leaves RoleID as it was.
                RoleID = this.Role.RoleID;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Returning to the stored original Role drops the entry. Trace: moving from A to B
                // records A, and moving back to A removes it.
                if (ChangeTracker.OriginalValues.ContainsKey("Role")
                    && ChangeTracker.OriginalValues["Role"] == this.Role)
                {
                    ChangeTracker.OriginalValues.Remove("Role");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Role", previousValue);
                }
                if (this.Role != null && !this.Role.ChangeTracker.ChangeTrackingEnabled)
                {
                    this.Role.StartTracking();
                }
            }
        }

        #endregion
    
        #endregion
    }
}
