/*
 * Holds one capacity record that ties a container type to a component-in-order-step entry, as a
 * self-tracking entity serialized through DataContract. Scalar setters pass old values to the
 * ChangeTracker and drop a linked navigation object whose key values no longer match the new
 * value. Navigation setters run a fixup that keeps both sides' ContainerCapacity collections and
 * the copied key fields in step. OnPropertyChanged moves the tracker to Modified, a change to
 * Deleted clears both navigation properties, and all fixup is skipped while deserializing.
 * Validate checks the container type id and the capacity.
 */
namespace RENRILIO.Model.Shared {
    using System;
    using System.Data.Entity.Core;
    using System.ComponentModel;
    using System.Runtime;
    using System.Runtime.Serialization;
    using System.Collections.Generic;
    
    /// <summary>
    /// IsReference=true makes the DataContract serializer preserve object references, so this
    /// entity and the related objects whose ContainerCapacity collections point back at it can be
    /// written without duplicating them or looping.
    /// </summary>
    [DataContract(IsReference=true)]
    [KnownType(typeof(ContainerType))]
    [KnownType(typeof(Mapping_DefOrderStep_Component))]
    public class ContainerCapacity : IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated, IValidation
    {
        #region Primitive Properties
    
        /// <summary>
        /// UniqueKey is a plain field store with no change tracking or notification; the
        /// constructor fills it with an EntityKey whose EntitySetName is the class name.
        /// </summary>
        [DataMember]
        public EntityKey UniqueKey
        {
            get { return _uniqueKey;}
            set
            {
                _uniqueKey = value;
            }
        }
        private EntityKey _uniqueKey;
    
        [DataMember]
        public int ID
        {
            get { return _iD; }
            set
            {
                if (_iD != value)
               {
                  // Key edits are logged only while tracking is on and the entity is not Added.
                  // Example: tracked and Unchanged, setting ID 5, then 7, then 9 leaves one entry
                  // "ID" with OriginalValue 5 and NewValue 9.
                  if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                  {
                      // The dictionary is public and a DataMember, so its setter or
                      // deserialization can leave it null; it is recreated here before use.
                      if (PrimaryKeyChangeInfos == null)
                      {
                          PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                      }
                      PrimaryKeyChangeInfo changeInfo = null;
                      // An existing entry keeps its first OriginalValue and only NewValue moves;
                      // setting ID back to 5 leaves an entry with equal values, and
                      // IsPrimaryKeyUpdated still returns true.
                      if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                     {
                          changeInfo = this.PrimaryKeyChangeInfos["ID"];
                      }
                      else
                      {
                          changeInfo = new PrimaryKeyChangeInfo();
                          changeInfo.PropertyName = "ID";
                          changeInfo.OriginalValue = _iD;
                          this.PrimaryKeyChangeInfos.Add("ID", changeInfo);
                      }
                      changeInfo.NewValue = value;
                  }
                  // The field is written only after logging, so OriginalValue above captured the
                  // old _iD.
                  _iD = value;
                  OnPropertyChanged("ID");
               }
            }
        }
        private int _iD;
    
        [DataMember]
        public int ID_ContainerType
        {
            get { return _iD_ContainerType; }
            set
            {
                if (_iD_ContainerType != value)
                {
                    // The old value goes to the tracker before the field is overwritten, so the
                    // recorded value is the one being replaced.
                    ChangeTracker.RecordOriginalValue("ID_ContainerType", _iD_ContainerType);
                    if (!IsDeserializing)
                    {
                        // A ContainerType whose ID differs from the new value is dropped, and that
                        // assignment runs FixupContainerType to take this entity out of the old
                        // type's collection. When the value comes from FixupContainerType itself
                        // it equals ContainerType.ID, so the link is kept.
                        if (this.ContainerType != null && this.ContainerType.ID != value)
                        {
                            this.ContainerType = null;
                        }
                    }
                    _iD_ContainerType = value;
                    OnPropertyChanged("ID_ContainerType");
                }
            }
        }
        private int _iD_ContainerType;
    
        [DataMember]
        public string Partnum
        {
            get { return _partnum; }
            set
            {
                if (_partnum != value)
                {
                    ChangeTracker.RecordOriginalValue("Partnum", _partnum);
                    if (!IsDeserializing)
                    {
                        // Partnum, OrderStep, CallNum, ID_Component and ID_Component_Position
                        // together must match the linked mapping; a mismatch on any one drops the
                        // link. Example: the mapping has OrderStep 3, setting OrderStep to 4 nulls
                        // Mapping_DefOrderStep_Component, while the other copied fields keep their
                        // values.
                        if (this.Mapping_DefOrderStep_Component != null && this.Mapping_DefOrderStep_Component.PartNum != value)
                        {
                            this.Mapping_DefOrderStep_Component = null;
                        }
                    }
                    _partnum = value;
                    OnPropertyChanged("Partnum");
                }
            }
        }
        private string _partnum;
    
        [DataMember]
        public short OrderStep
        {
            get { return _orderStep; }
            set
            {
                if (_orderStep != value)
                {
                    ChangeTracker.RecordOriginalValue("OrderStep", _orderStep);
                    if (!IsDeserializing)
                    {
                        if (this.Mapping_DefOrderStep_Component != null && this.Mapping_DefOrderStep_Component.OrderStep != value)
                        {
                            this.Mapping_DefOrderStep_Component = null;
                        }
                    }
                    _orderStep = value;
                    OnPropertyChanged("OrderStep");
                }
            }
        }
        private short _orderStep;
    
        [DataMember]
        public short CallNum
        {
            get { return _callNum; }
            set
            {
                if (_callNum != value)
                {
                    ChangeTracker.RecordOriginalValue("CallNum", _callNum);
                    if (!IsDeserializing)
                    {
                        if (this.Mapping_DefOrderStep_Component != null && this.Mapping_DefOrderStep_Component.CallNum != value)
                        {
                            this.Mapping_DefOrderStep_Component = null;
                        }
                    }
                    _callNum = value;
                    OnPropertyChanged("CallNum");
                }
            }
        }
        private short _callNum;
    
        [DataMember]
        public decimal Capacity
        {
            get { return _capacity; }
            set
            {
                // No navigation depends on Capacity, so the setter only compares and notifies;
                // OnPropertyChanged still marks the entity Modified.
                if (_capacity != value)
                {
                    _capacity = value;
                    OnPropertyChanged("Capacity");
                }
            }
        }
        private decimal _capacity;
    
        [DataMember]
        public int ID_Component
        {
            get { return _iD_Component; }
            set
            {
                if (_iD_Component != value)
                {
                    ChangeTracker.RecordOriginalValue("ID_Component", _iD_Component);
                    if (!IsDeserializing)
                    {
                        if (this.Mapping_DefOrderStep_Component != null && this.Mapping_DefOrderStep_Component.ID_Component != value)
                        {
                            this.Mapping_DefOrderStep_Component = null;
                        }
                    }
                    _iD_Component = value;
                    OnPropertyChanged("ID_Component");
                }
            }
        }
        private int _iD_Component;
    
        [DataMember]
        public int ID_Component_Position
        {
            get { return _iD_Component_Position; }
            set
            {
                if (_iD_Component_Position != value)
                {
                    ChangeTracker.RecordOriginalValue("ID_Component_Position", _iD_Component_Position);
                    if (!IsDeserializing)
                    {
                        // ID_Component_Position is matched against the mapping's Position
                        // property, the same value FixupMapping_DefOrderStep_Component copies into
                        // it.
                        if (this.Mapping_DefOrderStep_Component != null && this.Mapping_DefOrderStep_Component.Position != value)
                        {
                            this.Mapping_DefOrderStep_Component = null;
                        }
                    }
                    _iD_Component_Position = value;
                    OnPropertyChanged("ID_Component_Position");
                }
            }
        }
        private int _iD_Component_Position;

        #endregion
        #region Navigation Properties
    
        [DataMember]
        public Mapping_DefOrderStep_Component Mapping_DefOrderStep_Component
        {
            get { return _mapping_DefOrderStep_Component; }
            set
            {
                // Reference comparison: assigning the same instance again does nothing, while any
                // other instance, even an equal one, runs the fixup.
                if (!ReferenceEquals(_mapping_DefOrderStep_Component, value))
                {
                    var previousValue = _mapping_DefOrderStep_Component;
                    _mapping_DefOrderStep_Component = value;
                    // The fixup runs before the notification, so listeners already see the key
                    // fields copied from the new mapping.
                    FixupMapping_DefOrderStep_Component(previousValue);
                    OnNavigationPropertyChanged("Mapping_DefOrderStep_Component");
                }
            }
        }
        private Mapping_DefOrderStep_Component _mapping_DefOrderStep_Component;
    
        [DataMember]
        public ContainerType ContainerType
        {
            get { return _containerType; }
            set
            {
                if (!ReferenceEquals(_containerType, value))
                {
                    var previousValue = _containerType;
                    _containerType = value;
                    // As with the mapping, the fixup moves this entity between ContainerCapacity
                    // collections and copies ContainerType.ID before listeners are told.
                    FixupContainerType(previousValue);
                    OnNavigationPropertyChanged("ContainerType");
                }
            }
        }
        private ContainerType _containerType;

        #endregion

        /// <summary>
        /// The dictionary starts empty so IsPrimaryKeyUpdated is false on a fresh object.
        /// </summary>
        public ContainerCapacity()
        {
            this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            this.UniqueKey = new EntityKey();
            this.UniqueKey.EntitySetName = "ContainerCapacity";
        }

        /// <summary>
        /// IPrimaryKeyUpdated interface requires implementation
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
              // True as soon as any key property has an entry, even one whose NewValue equals its
              // OriginalValue.
              return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
        }

        /// <summary>
        /// PrimaryKey changes on bdeEntity
        /// </summary>
        [DataMember()]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get;set; }

        #region INotifyPropertyChanged Members
    
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add{ _propertyChanged += value; }
            remove{ _propertyChanged -= value; }
        }
        private event PropertyChangedEventHandler _propertyChanged;
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Edits never move an entity out of Added or Deleted; any other state becomes
            // Modified, even with no listeners attached.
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
        /// Navigation changes notify listeners without touching the state; the key fields the
        /// fixups copy go through OnPropertyChanged and can still mark the entity Modified.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region ChangeTracking

        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            // Creating the tracker lazily also covers deserialization leaving the field null; each
            // new tracker gets HandleObjectStateChanging attached once.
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
                // The handler moves from the old tracker to the new one, so a replaced tracker no
                // longer clears this entity's navigations.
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

        #region ChangeTracking Methods
        
        /// <summary>
        /// On a change to Deleted, clearing the navigations runs both fixups, which remove this
        /// entity from the mapping's and the container type's ContainerCapacity collections.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        #endregion

        #endregion

        #region Deserialize
    
        /// <summary>
        /// While true, fixups return at once and scalar setters keep navigation references, so
        /// restoring key fields cannot drop a navigation that was already restored.
        /// </summary>
        protected bool IsDeserializing { get; private set; }

        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }
    
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            // Tracking is switched on after every deserialization, so later edits are recorded
            // regardless of the tracker's state before serialization.
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }

        #endregion

        #region ClearNavigationProperties

        /// <summary>
        /// Each assignment runs its own fixup; the two navigations are independent, so their order
        /// does not change the result.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
            this.Mapping_DefOrderStep_Component = null;
            this.ContainerType = null;
        }

        #endregion

        #region Association Fixup
    
        private void FixupMapping_DefOrderStep_Component(Mapping_DefOrderStep_Component previousValue)
        {
            // During deserialization no collection is edited, no key is copied and no original
            // value is recorded.
            if (IsDeserializing)
            {
                return;
            }
    
            // The old mapping loses this entity from its collection before the new one gains it,
            // so the entity is never listed under both.
            if (previousValue != null && previousValue.ContainerCapacity.Contains(this))
            {
                previousValue.ContainerCapacity.Remove(this);
            }
    
            if (Mapping_DefOrderStep_Component != null)
            {
                if (!Mapping_DefOrderStep_Component.ContainerCapacity.Contains(this))
                {
                    Mapping_DefOrderStep_Component.ContainerCapacity.Add(this);
                }
                // Each copy goes through a setter that compares with this same mapping, so the
                // link survives. Example: mapping with PartNum "A" and OrderStep 3 sets Partnum
                // "A" and OrderStep 3; neither setter finds a mismatch.
                this.Partnum = Mapping_DefOrderStep_Component.PartNum;
                this.OrderStep = Mapping_DefOrderStep_Component.OrderStep;
                this.CallNum = Mapping_DefOrderStep_Component.CallNum;
                this.ID_Component = Mapping_DefOrderStep_Component.ID_Component;
                this.ID_Component_Position = Mapping_DefOrderStep_Component.Position;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // If the recorded original equals the new value, the link is back where tracking
                // began and the record is removed. Example: original A, assigning B records A;
                // assigning A again removes it.
                if (ChangeTracker.OriginalValues.ContainsKey("Mapping_DefOrderStep_Component") 
                    && ChangeTracker.OriginalValues["Mapping_DefOrderStep_Component"] == Mapping_DefOrderStep_Component)
                {
                    ChangeTracker.OriginalValues.Remove("Mapping_DefOrderStep_Component");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Mapping_DefOrderStep_Component", previousValue);
                }
                // A newly linked mapping is started on tracking, so its own later edits are
                // recorded too.
                if (Mapping_DefOrderStep_Component != null && !Mapping_DefOrderStep_Component.ChangeTracker.ChangeTrackingEnabled)
                {
                    Mapping_DefOrderStep_Component.StartTracking();
                }
            }
        }
    
        private void FixupContainerType(ContainerType previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (previousValue != null && previousValue.ContainerCapacity.Contains(this))
            {
                previousValue.ContainerCapacity.Remove(this);
            }
    
            if (ContainerType != null)
            {
                if (!ContainerType.ContainerCapacity.Contains(this))
                {
                    ContainerType.ContainerCapacity.Add(this);
                }
                // The ID_ContainerType setter sees a matching ContainerType.ID, so this copy keeps
                // the link.
                this.ID_ContainerType = ContainerType.ID;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("ContainerType") 
                    && ChangeTracker.OriginalValues["ContainerType"] == ContainerType)
                {
                    ChangeTracker.OriginalValues.Remove("ContainerType");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("ContainerType", previousValue);
                }
                if (ContainerType != null && !ContainerType.ChangeTracker.ChangeTrackingEnabled)
                {
                    ContainerType.StartTracking();
                }
            }
        }

        #endregion

        #region validate
        /// <summary>
        /// Each failing check sets IsValidated false and adds its own error, so both errors can
        /// come back together. ID_ContainerType 0 fails; Capacity 0 or -1.5 fails, 0.01 passes.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult result = new ValidationResult();
    
            if (this.ID_ContainerType == 0)
            {
                result.IsValidated = false;
                ValidationError error = new ValidationError("CONC001", "Der Behältertyp ist ungültig!");
                result.ValidationMessages.Add(error);
            }

            if (this.Capacity <= 0)
            {
                result.IsValidated = false;
                ValidationError error = new ValidationError("CONC00", "Die Kapazität ist ungültig!");
                result.ValidationMessages.Add(error);
            }

            return result;
        }
        #endregion

    }
}
