/*
 * A deployment role as a self-tracking entity, with its rules, managed metrics and role metrics as
 * child collections and a back reference to its HostedServiceDeployment. Value setters report
 * through OnPropertyChanged, which marks the tracker Modified. The navigation setter and the three
 * CollectionChanged handlers keep both ends of each link in step and, once tracking is on, record
 * original values and collection additions and removals in the ChangeTracker. IsDeserializing
 * suppresses all fixup between the serializer callbacks, and OnDeserializedMethod then turns
 * tracking on. A move to Deleted clears every navigation property through
 * HandleObjectStateChanging, while AzureRole holds a link to the service's role outside that
 * tracking.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace BeldaRia.Model
{
    /// <summary>
    /// Self-tracking role of a deployment: its instance limits (0 means no limit), rules, managed
    /// metrics and aggregated metrics.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(HostedServiceDeployment))]
    [KnownType(typeof(Rule))]
    [KnownType(typeof(ManagedMetric))]
    [KnownType(typeof(RoleMetric))]
    public class Role : IModelItemBase, IObjectWithChangeTracker, INotifyPropertyChanged
    {
        /// <summary>
        /// Reads only this role's own tracker: any state other than Unchanged, or any pending
        /// addition to or removal from its collections, makes it dirty.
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
        /// Accepts this role's changes first, then goes one level down and calls AcceptAllChanges
        /// on every rule, managed metric and role metric; any deeper cascade is up to those
        /// children.
        /// </summary>
        public void AcceptAllChanges()
        {
            this.AcceptChanges();
            foreach (Rule rule in Rules)
            {
                rule.AcceptAllChanges();
            }
            foreach (ManagedMetric metric in ManagedMetrics)
            {
                metric.AcceptAllChanges();
            }
            foreach (RoleMetric metric in RoleMetrics)
            {
                metric.AcceptAllChanges();
            }
        }

        /// <summary>
        /// Leaves HostedServiceDeployment.Roles first, because marking Deleted clears HostedServiceDeployment.
        /// </summary>
        public void Delete()
        {
            // Each test guards one missing link, so a role with no deployment, a deployment with
            // no Roles list, or a role absent from that list goes straight to MarkAsDeleted.
            if (this.HostedServiceDeployment != null && this.HostedServiceDeployment.Roles != null && this.HostedServiceDeployment.Roles.Contains(this))
            {
                this.HostedServiceDeployment.Roles.Remove(this);
            }
            // When the state becomes Deleted, HandleObjectStateChanging runs
            // ClearNavigationProperties, which also empties Rules, ManagedMetrics and RoleMetrics.
            this.MarkAsDeleted();
        }

        /// <summary>
        /// The role as Azure reports it, linked by AzureContext.AzureSync; not a DataMember, so
        /// it is never serialized.
        /// </summary>
        [NonSerialized]
        private BeldaRia.WindowsAzure.ServiceManagement.Role _azureRole;

        /// <summary>
        /// Plain accessors with no change notification, so linking or unlinking the reported role
        /// never changes IsDirty or the tracker state.
        /// </summary>
        public BeldaRia.WindowsAzure.ServiceManagement.Role AzureRole
        {
            get { return _azureRole; }
            set { _azureRole = value; }
        }

        public bool IsAzureConnectionSupported { get { return true; } }

        /// <summary>
        /// False on a freshly deserialized role, since the link starts null until it is set again.
        /// </summary>
        public bool IsAzureConnected { get { return AzureRole != null; } }

        public bool IsEnabled { get { return Enabled; } }

        /// <summary>
        /// The new Guid is set before the add, while the rule is new; the add fires FixupRules,
        /// which points rule.Role at this role and, with tracking on, starts tracking the rule and
        /// records it as added to Rules.
        /// </summary>
        public Rule CreateRule()
        {
            Rule rule = new Rule();
            rule.RuleID = Guid.NewGuid();
            Rules.Add(rule);
            return rule;
        }

        /// <summary>
        /// Same pattern as CreateRule, with FixupManagedMetrics doing the link and tracking work.
        /// </summary>
        public ManagedMetric CreateManagedMetric()
        {
            ManagedMetric metric = new ManagedMetric();
            metric.ManagedMetricID = Guid.NewGuid();
            ManagedMetrics.Add(metric);
            return metric;
        }

        public RoleMetric CreateRoleMetric()
        {
            RoleMetric metric = new RoleMetric();
            metric.RoleMetricID = Guid.NewGuid();
            RoleMetrics.Add(metric);
            return metric;
        }

        /// <summary>
        /// Renumbers the rules 1..n in their Sequence order, e.g. 0, 2.5 and 7 become 1, 2 and 3.
        /// </summary>
        public void ResequenceRules()
        {
            // OrderBy is stable, so rules with equal Sequence keep their Rules order and get
            // consecutive numbers: values 3, 1, 3 in collection order become 2, 1, 3. ToList takes
            // the ordered snapshot before any Sequence is rewritten; an empty Rules leaves nothing
            // to do.
            int sequence = 1;
            foreach (Rule rule in Rules.OrderBy(n => n.Sequence).ToList())
            {
                rule.Sequence = sequence++;
            }
        }

        #region Primitive Properties

        /// <summary>
        /// A key change throws only when tracking is on and the role is not Added; an untracked or
        /// new role may take any id, and assigning the current value never throws.
        /// </summary>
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
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        throw new InvalidOperationException("The property 'RoleID' is part of the object's key and cannot be changed. Changes to key properties can only be made when the object is not being tracked or is in the Added state.");
                    }
                    _roleID = value;
                    OnPropertyChanged("RoleID");
                }
            }
        }
        private global::System.Guid _roleID;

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
                    // The original value is recorded before anything changes. Outside
                    // deserialization a deployment reference with a different id is dropped, which
                    // through FixupHostedServiceDeployment also removes this role from that
                    // deployment's Roles, so after the set the id and the reference do not name
                    // different deployments; while deserializing the reference is left alone
                    // because members arrive in the serializer's order.
                    ChangeTracker.RecordOriginalValue("HostedServiceDeploymentID", _hostedServiceDeploymentID);
                    if (!IsDeserializing)
                    {
                        if (this.HostedServiceDeployment != null && this.HostedServiceDeployment.HostedServiceDeploymentID != value)
                        {
                            this.HostedServiceDeployment = null;
                        }
                    }
                    _hostedServiceDeploymentID = value;
                    OnPropertyChanged("HostedServiceDeploymentID");
                }
            }
        }
        private global::System.Guid _hostedServiceDeploymentID;

        /// <summary>
        /// Name, Enabled and both instance limits share one setter shape: a real change goes
        /// through OnPropertyChanged and marks the role Modified, while assigning the current value
        /// raises nothing.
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

        [DataMember]
        public int LowerInstanceLimit
        {
            get
            {
                return _lowerInstanceLimit;
            }
            set
            {
                if (_lowerInstanceLimit != value)
                {
                    _lowerInstanceLimit = value;
                    OnPropertyChanged("LowerInstanceLimit");
                }
            }
        }
        private int _lowerInstanceLimit;

        [DataMember]
        public int UpperInstanceLimit
        {
            get
            {
                return _upperInstanceLimit;
            }
            set
            {
                if (_upperInstanceLimit != value)
                {
                    _upperInstanceLimit = value;
                    OnPropertyChanged("UpperInstanceLimit");
                }
            }
        }
        private int _upperInstanceLimit;

        #endregion

        #region Navigation Properties

        /// <summary>
        /// The new value is stored before FixupHostedServiceDeployment runs, so the fixup sees the
        /// new link and gets the old one as its argument. OnNavigationPropertyChanged leaves the
        /// tracker state alone; the move shows up in OriginalValues and through the id setter.
        /// </summary>
        [DataMember]
        public HostedServiceDeployment HostedServiceDeployment
        {
            get
            {
                return _hostedServiceDeployment;
            }
            set
            {
                if (!ReferenceEquals(_hostedServiceDeployment, value))
                {
                    var previousValue = _hostedServiceDeployment;
                    _hostedServiceDeployment = value;
                    FixupHostedServiceDeployment(previousValue);
                    OnNavigationPropertyChanged("HostedServiceDeployment");
                }
            }
        }
        private HostedServiceDeployment _hostedServiceDeployment;

        /// <summary>
        /// Reading Rules never yields null: the first read creates the collection and hooks
        /// FixupRules. Replacing it is refused once tracking is on; otherwise the handler moves
        /// from the old collection to the new one, and items already in the new collection are not
        /// fixed up because no CollectionChanged fires for them.
        /// </summary>
        [DataMember]
        public TrackableCollection<Rule> Rules
        {
            get
            {
                if (_rules == null)
                {
                    _rules = new TrackableCollection<Rule>();
                    _rules.CollectionChanged += FixupRules;
                }
                return _rules;
            }
            set
            {
                if (!ReferenceEquals(_rules, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("Cannot set the FixupChangeTrackingCollection when ChangeTracking is enabled");
                    }
                    if (_rules != null)
                    {
                        _rules.CollectionChanged -= FixupRules;
                    }
                    _rules = value;
                    if (_rules != null)
                    {
                        _rules.CollectionChanged += FixupRules;
                    }
                    OnNavigationPropertyChanged("Rules");
                }
            }
        }
        private TrackableCollection<Rule> _rules;

        /// <summary>
        /// Same lazy creation, tracking guard and handler swap as Rules, wired to
        /// FixupManagedMetrics.
        /// </summary>
        [DataMember]
        public TrackableCollection<ManagedMetric> ManagedMetrics
        {
            get
            {
                if (_managedMetrics == null)
                {
                    _managedMetrics = new TrackableCollection<ManagedMetric>();
                    _managedMetrics.CollectionChanged += FixupManagedMetrics;
                }
                return _managedMetrics;
            }
            set
            {
                if (!ReferenceEquals(_managedMetrics, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("Cannot set the FixupChangeTrackingCollection when ChangeTracking is enabled");
                    }
                    if (_managedMetrics != null)
                    {
                        _managedMetrics.CollectionChanged -= FixupManagedMetrics;
                    }
                    _managedMetrics = value;
                    if (_managedMetrics != null)
                    {
                        _managedMetrics.CollectionChanged += FixupManagedMetrics;
                    }
                    OnNavigationPropertyChanged("ManagedMetrics");
                }
            }
        }
        private TrackableCollection<ManagedMetric> _managedMetrics;

        /// <summary>
        /// Same as Rules, wired to FixupRoleMetrics.
        /// </summary>
        [DataMember]
        public TrackableCollection<RoleMetric> RoleMetrics
        {
            get
            {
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
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("Cannot set the FixupChangeTrackingCollection when ChangeTracking is enabled");
                    }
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
    
        /// <summary>
        /// Added and Deleted are left as they are, since turning either into Modified would lose
        /// that the role is new or going away; any other state becomes Modified whether or not
        /// tracking is enabled, and then listeners are told.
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
        /// Only notifies listeners: navigation changes do not move the tracker state.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The interface event forwards subscriptions to the _propertyChanged delegate, which both
        /// On methods invoke.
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
        /// Created on first read with HandleObjectStateChanging attached. The setter, also used
        /// when a serialized tracker is read back, moves that handler so only the current tracker
        /// can trigger the delete cleanup.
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
        /// Only a move into Deleted clears navigation properties; every other transition passes
        /// through untouched.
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
        /// True between the OnDeserializing and OnDeserialized callbacks; the three collection
        /// fixups, FixupHostedServiceDeployment and the id setter's link check all skip while it is
        /// set, since the serializer fills members in its own order and the other end of a link may
        /// not be read yet.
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
            // Tracking is switched on only after every member is read, so loading a role does not
            // record its data as changes.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        #endregion
    
        #region Navigation Fixup
    
        /// <summary>
        /// Setting HostedServiceDeployment to null runs FixupHostedServiceDeployment, which takes
        /// this role out of the former deployment's Roles before the child collections are cleared.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
            this.HostedServiceDeployment = null;
            Rules.Clear();
            ManagedMetrics.Clear();
            RoleMetrics.Clear();
        }
    
        /// <summary>
        /// Moving a role from deployment A to B removes it from A.Roles, adds it to B.Roles unless
        /// already there, and copies B's id into HostedServiceDeploymentID. The Contains checks
        /// stop a repeat add or remove when the other end already did it. Clearing the link keeps
        /// the old id.
        /// </summary>
        private void FixupHostedServiceDeployment(HostedServiceDeployment previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (previousValue != null && previousValue.Roles.Contains(this))
            {
                previousValue.Roles.Remove(this);
            }
    
            if (HostedServiceDeployment != null)
            {
                if (!HostedServiceDeployment.Roles.Contains(this))
                {
                    HostedServiceDeployment.Roles.Add(this);
                }
                HostedServiceDeploymentID = HostedServiceDeployment.HostedServiceDeploymentID;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // If the link returns to the deployment recorded as original, the entry is
                // removed, so A to B and back to A leaves nothing recorded; otherwise
                // previousValue is recorded. A newly linked deployment that is not yet tracked is
                // then started, so both ends are tracked.
                if (ChangeTracker.OriginalValues.ContainsKey("HostedServiceDeployment")
                    && ChangeTracker.OriginalValues["HostedServiceDeployment"] == HostedServiceDeployment)
                {
                    ChangeTracker.OriginalValues.Remove("HostedServiceDeployment");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("HostedServiceDeployment", previousValue);
                }
                if (HostedServiceDeployment != null && !HostedServiceDeployment.ChangeTracker.ChangeTrackingEnabled)
                {
                    HostedServiceDeployment.StartTracking();
                }
            }
        }
    
        /// <summary>
        /// Added rules are pointed at this role; with tracking on, an untracked rule starts
        /// tracking and the addition is recorded under Rules. A removed rule loses its Role only if
        /// it still points here, so a rule already moved to another role keeps that link; with
        /// tracking on the removal is recorded. Nothing runs while deserializing.
        /// </summary>
        private void FixupRules(object sender, global::System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (e.NewItems != null)
            {
                foreach (Rule item in e.NewItems)
                {
                    item.Role = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Rules", item);
                    }
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Rule item in e.OldItems)
                {
                    if (ReferenceEquals(item.Role, this))
                    {
                        item.Role = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Rules", item);
                    }
                }
            }
        }
    
        /// <summary>
        /// Same steps as FixupRules for ManagedMetrics, recorded under that name.
        /// </summary>
        private void FixupManagedMetrics(object sender, global::System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (e.NewItems != null)
            {
                foreach (ManagedMetric item in e.NewItems)
                {
                    item.Role = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("ManagedMetrics", item);
                    }
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (ManagedMetric item in e.OldItems)
                {
                    if (ReferenceEquals(item.Role, this))
                    {
                        item.Role = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("ManagedMetrics", item);
                    }
                }
            }
        }
    
        /// <summary>
        /// Same steps as FixupRules for RoleMetrics.
        /// </summary>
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
                    item.Role = this;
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
                    if (ReferenceEquals(item.Role, this))
                    {
                        item.Role = null;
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
