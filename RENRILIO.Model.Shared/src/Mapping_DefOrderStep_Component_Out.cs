/*
 * Self-tracking entity that links one DefOrderStep, identified by the composite key PartNum,
 * OrderStep and CallNum, to one Component, identified by ID_Component, and carries a PieceFactor.
 * The key setters record old and new values in PrimaryKeyChangeInfos when tracking is on and the
 * entity is not Added. Outside deserialization, they also drop a navigation reference whose key no
 * longer matches. The navigation setters refuse a different principal unless the entity is Added.
 * The Fixup methods then keep each principal's back-collection and the foreign-key fields in step
 * and record original references in the ChangeTracker. Deserialization callbacks suspend that
 * fixup work and switch tracking on at the end.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.ComponentModel;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;

namespace RENRILIO.Model.Shared
{
    //============================================================
    // Relationship: Mapping_DefOrderStep_Component_Out
    //============================================================

    [KnownType(typeof(Component))]
    [KnownType(typeof(DefOrderStep))]
    [DataContract(IsReference = true)]
    public class Mapping_DefOrderStep_Component_Out : IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated, IValidation
    {
        /// <summary>
        /// The key-change dictionary starts empty, so IsPrimaryKeyUpdated returns false until a key
        /// setter records something. UniqueKey gets only its entity set name here, with no key
        /// values.
        /// </summary>
        public Mapping_DefOrderStep_Component_Out()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "Mapping_DefOrderStep_Component_Out";
        }

        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey { get; set; }
    
        [DataMember]
        public string PartNum
        {
            get { return _partNum; }
            set
            {
                if (_partNum != value)
                {
                    // Key changes are recorded only while tracking is enabled and the state is not
                    // Added, so a newly added entity produces no key change entries.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        // The first change creates the entry with OriginalValue; later changes
                        // only overwrite NewValue. For example, "A" to "B" to "C" leaves Original
                        // "A" and New "C". Setting it back to "A" still leaves an entry, so
                        // IsPrimaryKeyUpdated stays true.
                        if (PrimaryKeyChangeInfos.ContainsKey("PartNum"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["PartNum"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "PartNum";
                            primaryKeyChangeInfo.OriginalValue = _partNum;
                            PrimaryKeyChangeInfos.Add("PartNum", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    // While deserializing, the reference is left alone so that members arriving in
                    // any order do not clear each other.
                    if (!IsDeserializing)
                    {
                        // Assigning null goes through the DefOrderStep setter, whose fixup removes
                        // this entity from the old DefOrderStep's collection and records the old
                        // reference as original.
                        if (DefOrderStep != null && DefOrderStep.PARTNUM != value)
                        {
                            DefOrderStep = null;
                        }
                    }
                    // OnPropertyChanged marks the entity Modified unless it is Added or Deleted.
                    _partNum = value;
                    OnPropertyChanged("PartNum");
                }
            }
        }
        private string _partNum;
    
        /// <summary>
        /// OrderStep is the second part of the composite key and follows the same pattern as
        /// PartNum, compared against DefOrderStep.OrderStep.
        /// </summary>
        [DataMember]
        public short OrderStep
        {
            get { return _orderStep; }
            set
            {
                if (_orderStep != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("OrderStep"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["OrderStep"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "OrderStep";
                            primaryKeyChangeInfo.OriginalValue = _orderStep;
                            PrimaryKeyChangeInfos.Add("OrderStep", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    if (!IsDeserializing)
                    {
                        if (DefOrderStep != null && DefOrderStep.OrderStep != value)
                        {
                            DefOrderStep = null;
                        }
                    }
                    _orderStep = value;
                    OnPropertyChanged("OrderStep");
                }
            }
        }
        private short _orderStep;
    
        /// <summary>
        /// CallNum is the third part of the composite key; a mismatch with DefOrderStep.CallNum
        /// drops that reference.
        /// </summary>
        [DataMember]
        public short CallNum
        {
            get { return _callNum; }
            set
            {
                if (_callNum != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("CallNum"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["CallNum"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "CallNum";
                            primaryKeyChangeInfo.OriginalValue = _callNum;
                            PrimaryKeyChangeInfos.Add("CallNum", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    if (!IsDeserializing)
                    {
                        if (DefOrderStep != null && DefOrderStep.CallNum != value)
                        {
                            DefOrderStep = null;
                        }
                    }
                    _callNum = value;
                    OnPropertyChanged("CallNum");
                }
            }
        }
        private short _callNum;
    
        /// <summary>
        /// ID_Component is the key shared with Component.ID; a mismatch outside deserialization
        /// drops the Component reference.
        /// </summary>
        [DataMember]
        public int ID_Component
        {
            get { return _iD_Component; }
            set
            {
                if (_iD_Component != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID_Component"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID_Component"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "ID_Component";
                            primaryKeyChangeInfo.OriginalValue = _iD_Component;
                            PrimaryKeyChangeInfos.Add("ID_Component", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    if (!IsDeserializing)
                    {
                        if (Component != null && Component.ID != value)
                        {
                            Component = null;
                        }
                    }
                    _iD_Component = value;
                    OnPropertyChanged("ID_Component");
                }
            }
        }
        private int _iD_Component;
    
        /// <summary>
        /// PieceFactor is not part of any key, so no change info is recorded and no reference is
        /// checked; a change only marks the entity Modified and raises the event.
        /// </summary>
        [DataMember]
        public decimal PieceFactor
        {
            get { return _pieceFactor; }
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
    
        [DataMember]
        public Component Component
        {
            get { return _component; }
            set
            {
                if (!ReferenceEquals(_component, value))
                {
                    // The check runs only for a non-null value, so clearing the reference is
                    // allowed in any state. ClearNavigationProperties relies on this when the
                    // entity is deleted. The exception text states that the principal of an
                    // identifying relationship can change only while the dependent is Added.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added && value != null)
                    {
                        // this is an FK relationship, so check that the principal is not changing if the state is Modified or Unchanged
                        if (ID_Component != value.ID)
                        {
                            throw new InvalidOperationException("Das Prinzipalende einer identifizierenden Beziehung kann nur geändert werden, wenn das abhängige Ende den Status Hinzugefügt aufweist.");
                        }
                    }
                    // The old reference is kept so FixupComponent can remove this entity from the
                    // previous Component's collection and record it as original.
                    var previousValue = _component;
                    _component = value;
                    FixupComponent(previousValue);
                    // Navigation changes raise the event without touching the state; the original
                    // reference is recorded by the fixup instead.
                    OnNavigationPropertyChanged("Component");
                }
            }
        }
        private Component _component;
    
        [DataMember]
        public DefOrderStep DefOrderStep
        {
            get { return _defOrderStep; }
            set
            {
                if (!ReferenceEquals(_defOrderStep, value))
                {
                    // All three key parts must equal the new DefOrderStep's values, or a tracked,
                    // non-Added entity throws before any field changes.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added && value != null)
                    {
                        // this is an FK relationship, so check that the principal is not changing if the state is Modified or Unchanged
                        if (PartNum != value.PARTNUM || OrderStep != value.OrderStep || CallNum != value.CallNum)
                        {
                            throw new InvalidOperationException("Das Prinzipalende einer identifizierenden Beziehung kann nur geändert werden, wenn das abhängige Ende den Status Hinzugefügt aufweist.");
                        }
                    }
                    var previousValue = _defOrderStep;
                    _defOrderStep = value;
                    FixupDefOrderStep(previousValue);
                    OnNavigationPropertyChanged("DefOrderStep");
                }
            }
        }
        private DefOrderStep _defOrderStep;

        /// <summary>
        /// Returns true once any key setter has recorded an entry, even if the key was later set
        /// back to its original value.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return (PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0);
        }

        /// <summary>
        /// The dictionary is keyed by property name and serialized with the entity; each key setter
        /// recreates it if it has been set to null.
        /// </summary>
        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
    
        /// <summary>
        /// The state moves to Modified from any state other than Added or Deleted, and this happens
        /// even when ChangeTrackingEnabled is false.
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
    
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    
        /// <summary>
        /// The event is implemented explicitly, so subscribers must go through the
        /// INotifyPropertyChanged interface.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }
        private event PropertyChangedEventHandler _propertyChanged;
        private ObjectChangeTracker _changeTracker;
    
        /// <summary>
        /// The getter creates a tracker on first use and subscribes to it. The setter moves the
        /// subscription from the old tracker to the new one, so only the current tracker's state
        /// changes reach HandleObjectStateChanging.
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
    
        /// <summary>
        /// When the tracker moves to Deleted, both references are cleared through their setters,
        /// and the fixups remove this entity from both principals' collections.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
    
        /// <summary>
        /// The signature matches ObjectStateChanging so it can be attached to another object's
        /// tracker; when that sender goes to Deleted, this entity is marked deleted as well.
        /// </summary>
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }
    
        /// <summary>
        /// The flag is true between the OnDeserializing and OnDeserialized callbacks. During that
        /// window the fixups return early and the key setters skip their reference checks.
        /// </summary>
        bool _isDeserializing;
        protected bool IsDeserializing
        {
            get { return _isDeserializing; }
            private set { _isDeserializing = value; }
        }
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }

        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // After deserialization, tracking is switched on, so later edits are recorded in
            // PrimaryKeyChangeInfos and the tracker's original values.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    
        /// <summary>
        /// Both references are cleared through their setters, Component first, so each fixup
        /// detaches this entity from its principal's collection.
        /// </summary>
        protected virtual void ClearNavigationProperties() {
            Component = null;
            DefOrderStep = null;
        }

        /// <summary>
        /// Keeps the Component side and ID_Component consistent with the reference just stored; it
        /// does nothing while deserializing.
        /// </summary>
        private void FixupComponent(Component previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            // The previous principal drops this entity only if its collection still contains it,
            // which avoids a second removal.
            if (previousValue != null && previousValue.Mapping_DefOrderStep_Component_Out.Contains(this))
            {
                previousValue.Mapping_DefOrderStep_Component_Out.Remove(this);
            }
    
            if (Component != null)
            {
                if (!Component.Mapping_DefOrderStep_Component_Out.Contains(this))
                {
                    Component.Mapping_DefOrderStep_Component_Out.Add(this);
                }
                // This line is reached with differing IDs only when the entity is Added or
                // tracking is off, because otherwise the setter would already have thrown. For
                // example, Component.ID 7 with ID_Component 3 sets ID_Component to 7; that setter
                // then finds Component.ID equal to 7 and keeps the reference.
                if (ID_Component != Component.ID)
                {
                    ID_Component = Component.ID;
                }
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // If the recorded original is the very object now assigned, the reference has
                // returned to its original, so the entry is removed. Otherwise the previous
                // reference is recorded as the original value.
                if (ChangeTracker.OriginalValues.ContainsKey("Component") 
                    && ReferenceEquals(ChangeTracker.OriginalValues["Component"], Component))
                {
                    ChangeTracker.OriginalValues.Remove("Component");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Component", previousValue);
                }
                // Tracking is started on a newly attached Component so that its own changes are
                // recorded too.
                if (Component != null && !Component.ChangeTracker.ChangeTrackingEnabled)
                {
                    Component.StartTracking();
                }
            }
        }

        /// <summary>
        /// Mirrors FixupComponent for the three-part key. It copies PARTNUM, OrderStep and CallNum
        /// one at a time, and each setter then finds DefOrderStep already matching its part, so the
        /// reference is not cleared.
        /// </summary>
        private void FixupDefOrderStep(DefOrderStep previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (previousValue != null && previousValue.Mapping_DefOrderStep_Component_Out.Contains(this))
            {
                previousValue.Mapping_DefOrderStep_Component_Out.Remove(this);
            }
    
            if (DefOrderStep != null)
            {
                if (!DefOrderStep.Mapping_DefOrderStep_Component_Out.Contains(this))
                {
                    DefOrderStep.Mapping_DefOrderStep_Component_Out.Add(this);
                }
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
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // The same original-value rule as for Component applies: reassigning the
                // originally recorded DefOrderStep removes the entry, and any other change records
                // the previous reference.
                if (ChangeTracker.OriginalValues.ContainsKey("DefOrderStep") 
                    && ReferenceEquals(ChangeTracker.OriginalValues["DefOrderStep"], DefOrderStep))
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
        /// Runs no checks on this entity's fields and returns a newly constructed ValidationResult.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult oValRes = new ValidationResult();
            return oValRes;
        }
    }
}
