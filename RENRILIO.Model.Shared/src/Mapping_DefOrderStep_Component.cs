/*
 * Represents one row that links a DefOrderStep, identified by PartNum, OrderStep and CallNum, to a
 * Component. The row carries a Position, a PieceFactor and an optional ID_ImportProtocol, and owns
 * ContainerCapacity rows that point back to it. Scalar setters log changes to key columns in
 * PrimaryKeyChangeInfos and mark the ObjectChangeTracker as Modified; a key change that no longer
 * matches a loaded principal detaches that principal. Navigation setters call Fixup methods that
 * keep both ends of each association in step and record original values. During data contract
 * deserialization, IsDeserializing suppresses all fixups, and tracking is switched on once
 * deserialization ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Core;
using System.Runtime.Serialization;

namespace RENRILIO.Model.Shared
{
    
    /// <summary>
    /// IsReference=true makes the serializer keep object identity, which the two-way links between
    /// this row, its principals and its ContainerCapacity items rely on. The KnownType entries let
    /// the serializer resolve the entity types reached through the navigation properties.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [KnownType(typeof(ContainerCapacity))]
    [KnownType(typeof(Component))]
    [KnownType(typeof(DefOrderStep))]
    public class Mapping_DefOrderStep_Component : IValidation, IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// Runs every check instead of stopping at the first, so a row with both PieceFactor and
        /// Position at int.MinValue returns two errors, MDC002 and MDC003. int.MinValue is the
        /// marker for an unset value. For the decimal PieceFactor it is converted to decimal, so
        /// only exactly -2147483648 fails that check.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult result = new ValidationResult();
    
            
            if (PieceFactor == int.MinValue)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("MDC002", "Mengenfaktor ist ungültig!"));
            }
                       
            if (Position == int.MinValue)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("MDC003", "Position ist ungültig!"));
            }
    
            return result;
        }

        /// <summary>
        /// Data contract deserialization does not run this constructor, so the fields it sets can
        /// be null on an object that arrived through the serializer. For that reason the key
        /// setters below recreate PrimaryKeyChangeInfos when needed.
        /// </summary>
        public Mapping_DefOrderStep_Component()
        {
            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
            // The key gets only its entity set name here; no key values are filled in.
            UniqueKey = new global::System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "Mapping_DefOrderStep_Component";
        }

        #region Primitive Properties
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Entity.Core.EntityKey UniqueKey { get; set; }


        /// <summary>
        /// First of the three columns that identify the related DefOrderStep. As in every key
        /// setter, assigning an equal value does nothing: no change is logged and no event fires.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PartNum
        {
            get
            {
                return _partNum;
            }
            set
            {
                if (_partNum != value)
                {
                    // Key changes are logged only while tracking is on and the row is not Added,
                    // so an Added row can change its key without creating entries. The first
                    // change stores the original value, and later ones only overwrite NewValue.
                    // Setting "A" then "B" then "C" leaves OriginalValue "A" and NewValue "C".
                    // Setting it back to "A" keeps the entry with NewValue "A", so
                    // IsPrimaryKeyUpdated still returns true.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // The dictionary can be null after deserialization, because the
                        // constructor did not run.
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }
    
                        
                        PrimaryKeyChangeInfo pkci = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("PartNum"))
                        {
                            pkci = PrimaryKeyChangeInfos["PartNum"];
                        }
                        else
                        {
                            pkci = new PrimaryKeyChangeInfo();
                            pkci.PropertyName = "PartNum";
                            pkci.OriginalValue = _partNum;
                            PrimaryKeyChangeInfos.Add("PartNum", pkci);
                        }
                        pkci.NewValue = value;
                    }
                    // While deserializing, this check is skipped so that a partly filled object
                    // keeps its DefOrderStep. Otherwise, a PartNum that no longer equals the
                    // loaded DefOrderStep's PARTNUM detaches that DefOrderStep.
                    if (!IsDeserializing)
                    {
                        if (this.DefOrderStep != null && this.DefOrderStep.PARTNUM != value)
                        {
                            // Setting the navigation property to null runs FixupDefOrderStep,
                            // which removes this row from the old principal's
                            // Mapping_DefOrderStep_Component collection. This happens before
                            // _partNum changes. When the new value comes from FixupDefOrderStep
                            // itself, the new principal already matches, so nothing is cleared.
                            this.DefOrderStep = null;
                        }
                    }
                    _partNum = value;
                    // Raises PropertyChanged and turns an Unchanged row into Modified.
                    OnPropertyChanged("PartNum");
                }
            }
        }
        private string _partNum;
    
        /// <summary>
        /// Second key column shared with DefOrderStep; its setter follows the same steps as
        /// PartNum.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public short OrderStep
        {
            get
            {
                return _orderStep;
            }
            set
            {
                if (_orderStep != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }
    
                        
                        PrimaryKeyChangeInfo pkci = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("OrderStep"))
                        {
                            pkci = PrimaryKeyChangeInfos["OrderStep"];
                        }
                        else
                        {
                            pkci = new PrimaryKeyChangeInfo();
                            pkci.PropertyName = "OrderStep";
                            pkci.OriginalValue = _orderStep;
                            PrimaryKeyChangeInfos.Add("OrderStep", pkci);
                        }
                        pkci.NewValue = value;
                    }
                    if (!IsDeserializing)
                    {
                        // Compared with DefOrderStep.OrderStep. Moving a row from step 10 to step
                        // 20 while it is attached to step 10 drops that link.
                        if (this.DefOrderStep != null && this.DefOrderStep.OrderStep != value)
                        {
                            this.DefOrderStep = null;
                        }
                    }
                    _orderStep = value;
                    OnPropertyChanged("OrderStep");
                }
            }
        }
        private short _orderStep;
    
        /// <summary>
        /// Third column of the DefOrderStep key, handled like PartNum and OrderStep.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public short CallNum
        {
            get
            {
                return _callNum;
            }
            set
            {
                if (_callNum != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }
    
                        
                        PrimaryKeyChangeInfo pkci = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("CallNum"))
                        {
                            pkci = PrimaryKeyChangeInfos["CallNum"];
                        }
                        else
                        {
                            pkci = new PrimaryKeyChangeInfo();
                            pkci.PropertyName = "CallNum";
                            pkci.OriginalValue = _callNum;
                            PrimaryKeyChangeInfos.Add("CallNum", pkci);
                        }
                        pkci.NewValue = value;
                    }
                    if (!IsDeserializing)
                    {
                        if (this.DefOrderStep != null && this.DefOrderStep.CallNum != value)
                        {
                            this.DefOrderStep = null;
                        }
                    }
                    _callNum = value;
                    OnPropertyChanged("CallNum");
                }
            }
        }
        private short _callNum;
    
        /// <summary>
        /// Foreign key to Component, and also logged as a key column.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int ID_Component
        {
            get
            {
                return _iD_Component;
            }
            set
            {
                if (_iD_Component != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }
    
                        
                        PrimaryKeyChangeInfo pkci = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID_Component"))
                        {
                            pkci = PrimaryKeyChangeInfos["ID_Component"];
                        }
                        else
                        {
                            pkci = new PrimaryKeyChangeInfo();
                            pkci.PropertyName = "ID_Component";
                            pkci.OriginalValue = _iD_Component;
                            PrimaryKeyChangeInfos.Add("ID_Component", pkci);
                        }
                        pkci.NewValue = value;
                    }
                    if (!IsDeserializing)
                    {
                        // A mismatch with Component.ID detaches the Component, which is how a
                        // tracked row moves to another Component. Set ID_Component to 7 first,
                        // which clears Component; assigning a Component with ID 7 afterwards
                        // passes the check in the Component setter.
                        if (this.Component != null && this.Component.ID != value)
                        {
                            this.Component = null;
                        }
                    }
                    _iD_Component = value;
                    OnPropertyChanged("ID_Component");
                }
            }
        }
        private int _iD_Component;
    
        /// <summary>
        /// Logged in PrimaryKeyChangeInfos like the key columns, but tied to no navigation
        /// property, so changing it never detaches anything.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Position
        {
            get
            {
                return _position;
            }
            set
            {
                if (_position != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }
    
                        
                        PrimaryKeyChangeInfo pkci = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("Position"))
                        {
                            pkci = PrimaryKeyChangeInfos["Position"];
                        }
                        else
                        {
                            pkci = new PrimaryKeyChangeInfo();
                            pkci.PropertyName = "Position";
                            pkci.OriginalValue = _position;
                            PrimaryKeyChangeInfos.Add("Position", pkci);
                        }
                        pkci.NewValue = value;
                    }
                    _position = value;
                    OnPropertyChanged("Position");
                }
            }
        }
        private int _position;
    
        /// <summary>
        /// Changes mark the row Modified but are never logged in PrimaryKeyChangeInfos.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public decimal PieceFactor
        {
            get
            {
                return _pieceFactor;
            }
            set
            {
                if (_pieceFactor != value)
                {
                    _pieceFactor = value;
                    OnPropertyChanged("PieceFactor");
                }
            }
        }
        private decimal _pieceFactor;
    
        /// <summary>
        /// Optional value with no navigation property here. A null value and a number compare
        /// unequal, so switching between them raises the event.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<int> ID_ImportProtocol
        {
            get
            {
                return _iD_ImportProtocol;
            }
            set
            {
                if (_iD_ImportProtocol != value)
                {
                    _iD_ImportProtocol = value;
                    OnPropertyChanged("ID_ImportProtocol");
                }
            }
        }
        private Nullable<int> _iD_ImportProtocol;

        #endregion
        #region Navigation Properties
    
        /// <summary>
        /// Principal end of the Component association, kept in step with ID_Component by
        /// FixupComponent.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Component Component
        {
            get
            {
                return _component;
            }
            set
            {
                if (!ReferenceEquals(_component, value))
                {
                    // For a tracked row that is not Added, only a Component whose ID already
                    // equals ID_Component may be assigned; null may always be assigned. With
                    // ID_Component 5, assigning a Component with ID 8 throws
                    // InvalidOperationException.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added && value != null)
                    {
                        if (ID_Component != value.ID)
                        {
                            throw new InvalidOperationException("Das Prinzipalende einer identifizierenden Beziehung kann nur geändert werden, wenn das abhängige Ende den Status Hinzugefügt aufweist.");
                        }
                    }
                    // The field is updated before FixupComponent runs, so the fixup reads the new
                    // value through the property and receives the old one as its argument.
                    var previousValue = _component;
                    _component = value;
                    FixupComponent(previousValue);
                    // Navigation changes raise the event but leave the tracker's state alone.
                    OnNavigationPropertyChanged("Component");
                }
            }
        }
        private Component _component;
    
        /// <summary>
        /// Principal end of the DefOrderStep association, matched on PartNum, OrderStep and CallNum
        /// together.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public DefOrderStep DefOrderStep
        {
            get
            {
                return _defOrderStep;
            }
            set
            {
                if (!ReferenceEquals(_defOrderStep, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added && value != null)
                    {
                        // All three parts must match. For example, equal PartNum and OrderStep
                        // with CallNum 2 against 3 still throws.
                        if (PartNum != value.PARTNUM || OrderStep != value.OrderStep || CallNum != value.CallNum)
                        {
                            throw new InvalidOperationException("Das Prinzipalende einer identifizierenden Beziehung kann nur geändert werden, wenn das abhängige Ende den Status Hinzugefügt aufweist.");
                        }
                    }
                    var previousValue = _defOrderStep;
                    // Assigning the field first matters. When FixupDefOrderStep copies the key
                    // columns, their setters see a DefOrderStep that already matches and do not
                    // clear it again.
                    _defOrderStep = value;
                    FixupDefOrderStep(previousValue);
                    OnNavigationPropertyChanged("DefOrderStep");
                }
            }
        }
        private DefOrderStep _defOrderStep;
    
        /// <summary>
        /// Dependent rows that point at this mapping. The getter creates the collection on first
        /// read and hooks FixupContainerCapacity, so even a deserialized object gets a working,
        /// hooked collection.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public TrackableCollection<ContainerCapacity> ContainerCapacity
        {
            get
            {
                if (_containerCapacity == null)
                {
                    _containerCapacity = new TrackableCollection<ContainerCapacity>();
                    _containerCapacity.CollectionChanged += FixupContainerCapacity;
                }
                return _containerCapacity;
            }
            set
            {
                if (!ReferenceEquals(_containerCapacity, value))
                {
                    // Replacing the whole collection is refused while tracking is on; items must
                    // be added or removed one by one so each change is recorded.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                
                    // Moving the handler from the old collection to the new one stops the old
                    // collection from still pushing changes into this row.
                    if (_containerCapacity != null)
                    {
                        _containerCapacity.CollectionChanged -= FixupContainerCapacity;
                    }
                    _containerCapacity = value;
                    if (_containerCapacity != null)
                    {
                        _containerCapacity.CollectionChanged += FixupContainerCapacity;
                    }
                    OnNavigationPropertyChanged("ContainerCapacity");
                }
            }
        }
        private TrackableCollection<ContainerCapacity> _containerCapacity;

        #endregion
        #region ChangeTracking
    
        #region IPrimaryKeyUpdated Members
        
        /// <summary>
        /// Returns true when at least one key or Position change has been logged; a null dictionary
        /// counts as no change.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            if (PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0)
                return true;
            else
                return false;
        }
    
        /// <summary>
        /// Serialized, so the logged original and new key values travel with the object.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public  System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
        #endregion
        /// <summary>
        /// States other than Added and Deleted become Modified, while Added and Deleted rows keep
        /// their state. Reading ChangeTracker here creates a tracker if none exists yet.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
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
        /// Used by the navigation setters, which raise the event without touching the state; their
        /// original values are recorded in the fixups instead.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region INotifyPropertyChanged Members
    
        /// <summary>
        /// Backing event behind the explicit interface implementation; handlers can only be
        /// attached through an INotifyPropertyChanged reference.
        /// </summary>
        private event PropertyChangedEventHandler _propertyChanged;
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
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

        #endregion

        #region IObjectWithChangeTracker Members

        /// <summary>
        /// Created on first read, so a deserialized object without a tracker still gets one.
        /// Whichever tracker is current has HandleObjectStateChanging attached.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
                // Detaching from the old tracker stops its state changes from clearing this row's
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

        #endregion
        #region ChangeTracking Methods
        /// <summary>
        /// When the row moves to Deleted, its links to Component, DefOrderStep and its
        /// ContainerCapacity items are dropped.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
    
        // This entity type is the dependent end in at least one association that performs cascade deletes.
        // This event handler will process notifications that occur when the principal end is deleted.
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            // Follows the principal into Deleted; any other state change of the principal is
            // ignored.
            if (e.NewState == ObjectState.Deleted)
                this.MarkAsDeleted();
        }
    
        /// <summary>
        /// True only between the OnDeserializing and OnDeserialized callbacks. While true, it
        /// suppresses navigation clearing in the key setters and all three fixup methods.
        /// </summary>
        protected bool IsDeserializing {get; private set;}

        // This method is called before deserialization begins
        [global::System.Runtime.Serialization.OnDeserializingAttribute()]
        public void OnDeserializingMethod(global::System.Runtime.Serialization.StreamingContext context)
        {
            IsDeserializing = true;
        }

        // This method is called after deserialization
        [global::System.Runtime.Serialization.OnDeserializedAttribute()]
        public void OnDeserializedMethod(global::System.Runtime.Serialization.StreamingContext context)
        {
            IsDeserializing = false;
            // A deserialized object therefore starts with tracking on, and later key changes are
            // logged unless the row is Added.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        // This method is called by the Entity Framework when MergeOption.OverwriteChanges is used to reset navigation properties to their original values.
        protected virtual void ClearNavigationProperties()
        {
            // Assigning null passes the guard in both navigation setters, and each fixup removes
            // this row from its former principal's collection.
            Component = null;
            DefOrderStep = null;
            // Clears the hooked collection in place instead of replacing it, which the setter
            // would refuse while tracking is on.
            ContainerCapacity.Clear();
        }

        #endregion

        #region Association Fixup

        /// <summary>
        /// Unlinks this row from the previous Component, links it into the new one and copies the
        /// new Component's ID, then updates the tracker's original values.
        /// </summary>
        private void FixupComponent(Component previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
            if (previousValue != null && previousValue.Mapping_DefOrderStep_Component.Contains(this))
            {
                previousValue.Mapping_DefOrderStep_Component.Remove(this);
            }
    
            if (Component != null)
            {
                if (!Component.Mapping_DefOrderStep_Component.Contains(this))
                {
                    Component.Mapping_DefOrderStep_Component.Add(this);
                }
                // This copy only changes a value when the row is Added or untracked. Otherwise,
                // the setter has already required ID_Component to equal Component.ID.
                if (ID_Component != Component.ID)
                {
                    ID_Component = Component.ID;
                }
            }
            // If the property returns to its recorded original, the record is removed. Switching
            // from A to B records A; switching back to A removes the record, leaving no original
            // value. Any other change records the previous value.
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("Component")
                    && ChangeTracker.OriginalValues["Component"] == Component)
                {
                    ChangeTracker.OriginalValues.Remove("Component");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Component", previousValue);
                }
                // A newly attached Component that is not yet tracked starts tracking, so its own
                // changes are recorded too.
                if (Component != null && !Component.ChangeTracker.ChangeTrackingEnabled)
                {
                    Component.StartTracking();
                }
            }
        }
    
        /// <summary>
        /// Same steps as FixupComponent for the DefOrderStep association, with three key columns
        /// copied instead of one.
        /// </summary>
        private void FixupDefOrderStep(DefOrderStep previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
            if (previousValue != null && previousValue.Mapping_DefOrderStep_Component.Contains(this))
            {
                previousValue.Mapping_DefOrderStep_Component.Remove(this);
            }
    
            if (DefOrderStep != null)
            {
                if (!DefOrderStep.Mapping_DefOrderStep_Component.Contains(this))
                {
                    DefOrderStep.Mapping_DefOrderStep_Component.Add(this);
                }
                // Copies only happen when the guard in the DefOrderStep setter did not apply,
                // meaning the row is Added or untracked, so they never add entries to
                // PrimaryKeyChangeInfos.
                if (PartNum != DefOrderStep.PARTNUM)
                {
                    PartNum = DefOrderStep.PARTNUM;
                }
                if (OrderStep != DefOrderStep.OrderStep)
                {
                    OrderStep = DefOrderStep.OrderStep;
                }
                if (CallNum != DefOrderStep.CallNum)
                {
                    CallNum = DefOrderStep.CallNum;
                }
            }
            // Original-value bookkeeping as in FixupComponent: returning to the recorded
            // DefOrderStep removes its record.
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("DefOrderStep")
                    && ChangeTracker.OriginalValues["DefOrderStep"] == DefOrderStep)
                {
                    ChangeTracker.OriginalValues.Remove("DefOrderStep");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("DefOrderStep", previousValue);
                }
                if (DefOrderStep != null && !DefOrderStep.ChangeTracker.ChangeTrackingEnabled)
                {
                    DefOrderStep.StartTracking();
                }
            }
        }
    
        /// <summary>
        /// Runs on every change to the ContainerCapacity collection and repairs the back-reference
        /// of each added or removed item.
        /// </summary>
        private void FixupContainerCapacity(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
            if (e.NewItems != null)
            {
                foreach (ContainerCapacity item in e.NewItems)
                {
                    // Points each added item at this row, even if it pointed at another mapping
                    // before.
                    item.Mapping_DefOrderStep_Component = this;
                    // With tracking on, new items start tracking if needed and are recorded as
                    // additions to the ContainerCapacity collection.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("ContainerCapacity", item);
                    }
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (ContainerCapacity item in e.OldItems)
                {
                    // An item that has already moved to another mapping keeps its new reference;
                    // only items still pointing here are cleared.
                    if (ReferenceEquals(item.Mapping_DefOrderStep_Component, this))
                    {
                        item.Mapping_DefOrderStep_Component = null;
                    }
                    // With tracking on, removals are recorded even for items whose reference now
                    // points at another mapping.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("ContainerCapacity", item);
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
