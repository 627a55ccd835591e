/*
 * Defines a change-tracked data-contract material entity keyed by Counter. It holds descriptive
 * strings and nullable decimals, plus a TrackableCollection of MaterialDia children. The
 * collection's CollectionChanged event drives FixupMaterialDia. It copies Counter onto each added
 * child, starts its tracking and records additions and removals on this entity's
 * ObjectChangeTracker. It also wires each child's HandleCascadeDelete to this entity's state
 * changes, so a delete here marks the children deleted. Scalar setters go through
 * OnPropertyChanged, which marks the tracker Modified, and Validate checks string lengths against
 * fixed limits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Data.Entity.Core;

namespace RENRILIO.Model.Shared
{
    [KnownType(typeof(MaterialDia))]
    [DataContract(IsReference = true)]
    public class Material : IValidation, IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        #region Primitive Properties
    
        /// <summary>
        /// Primary key. Children receive it as they are added to MaterialDia. Changing it later
        /// does not update children that are already present.
        /// </summary>
        [DataMember]
        public int Counter
        {
            get { return _counter; }
            set 
            { 
                if (_counter != value)
                {
                    // Only a tracked entity that is not Added logs key changes, so setting the key
                    // on a new material leaves PrimaryKeyChangeInfos empty.
                    if(ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
    
                        PrimaryKeyChangeInfo info = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("Counter"))
                        {
                            info = PrimaryKeyChangeInfos["Counter"];
                        }
                        else
                        {
                            info = new PrimaryKeyChangeInfo();
                            info.PropertyName = "Counter";
                            // The first change records the starting value; later changes only
                            // overwrite NewValue, so 3 → 4 → 8 gives OriginalValue 3 and NewValue
                            // 8.
                            info.OriginalValue = _counter;
    
                            PrimaryKeyChangeInfos.Add("Counter", info);
                        }
                        
                        info.NewValue = value;
                    }

                    _counter = value;
                    OnPropertyChanged("Counter");
                }
            }
        }
        private int _counter;
    
        [DataMember]
        public string Name
        {
            get { return _name; }
            set
            {
                // String comparison is by value, so assigning an equal string raises no event and
                // leaves the state unchanged.
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        private string _name;
    
        [DataMember]
        public string Nummer
        {
            get { return _nummer; }
            set
            {
                if (_nummer != value)
                {
                    _nummer = value;
                    OnPropertyChanged("Nummer");
                }
            }
        }
        private string _nummer;
    
        [DataMember]
        public string Quality
        {
            get { return _quality; }
            set
            {
                if (_quality != value)
                {
                    _quality = value;
                    OnPropertyChanged("Quality");
                }
            }
        }
        private string _quality;
    
        [DataMember]
        public string TensStrg
        {
            get { return _tensStrg; }
            set
            {
                if (_tensStrg != value)
                {
                    _tensStrg = value;
                    OnPropertyChanged("TensStrg");
                }
            }
        }
        private string _tensStrg;
    
        [DataMember]
        public Nullable<decimal> Specgravity
        {
            get { return _specgravity; }
            set
            {
                if (_specgravity != value)
                {
                    _specgravity = value;
                    OnPropertyChanged("Specgravity");
                }
            }
        }
        private Nullable<decimal> _specgravity;
    
        [DataMember]
        public Nullable<decimal> Price
        {
            get { return _price; }
            set
            {
                if (_price != value)
                {
                    _price = value;
                    OnPropertyChanged("Price");
                }
            }
        }
        private Nullable<decimal> _price;
    
        [DataMember]
        public Nullable<decimal> Basis4Price
        {
            get { return _basis4Price; }
            set
            {
                if (_basis4Price != value)
                {
                    _basis4Price = value;
                    OnPropertyChanged("Basis4Price");
                }
            }
        }
        private Nullable<decimal> _basis4Price;
    
        /// <summary>
        /// byte[] comparison is by reference, so assigning a new array with identical contents
        /// still counts as a change and marks the entity Modified.
        /// </summary>
        [DataMember]
        public byte[] upsize_ts
        {
            get { return _upsize_ts; }
            set
            {
                if (_upsize_ts != value)
                {
                    _upsize_ts = value;
                    OnPropertyChanged("upsize_ts");
                }
            }
        }
        private byte[] _upsize_ts;

        #endregion

        #region Navigation Properties
    
        [DataMember]
        public TrackableCollection<MaterialDia> MaterialDia
        {
            get
            {
                // Lazily created with FixupMaterialDia attached, so items added through this
                // getter always get the fixup.
                if (_materialDia == null)
                {
                    _materialDia = new TrackableCollection<MaterialDia>();
                    _materialDia.CollectionChanged += FixupMaterialDia;
                }
                return _materialDia;
            }
            set
            {
                if (!ReferenceEquals(_materialDia, value))
                {
                    // The collection can only be swapped while tracking is off, as during
                    // deserialization before OnDeserializedMethod enables it.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    // Detaches the fixup and each item's cascade-delete handler from the old
                    // collection so its items no longer follow this material's deletion.
                    if (_materialDia != null)
                    {
                        _materialDia.CollectionChanged -= FixupMaterialDia;
                        foreach (var item in _materialDia)
                        {
                            ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                        }
                    }
                    _materialDia = value;
                    // Attaches the same handlers to every item already in the new collection,
                    // because those items raise no CollectionChanged event of their own.
                    if (_materialDia != null)
                    {
                        _materialDia.CollectionChanged += FixupMaterialDia;
                        foreach (var item in _materialDia)
                        {
                            ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                        }
                    }
                    OnNavigationPropertyChanged("MaterialDia");
                }
            }
        }
        private TrackableCollection<MaterialDia> _materialDia;

        #endregion

        /// <summary>
        /// True once the Counter setter has logged at least one key change.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
        }

        #region ChangeTracking
    
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // New and deleted entities keep their state; any other state becomes Modified on a
            // scalar change.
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
        /// Navigation changes only notify listeners and leave the tracker state as it is.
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
        private event PropertyChangedEventHandler _propertyChanged;
        private ObjectChangeTracker _changeTracker;
    
        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // Lazy creation ensures HandleObjectStateChanging is subscribed before any state
                // change can occur.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // Moving the subscription with the tracker keeps exactly one tracker wired to this
                // entity's delete handling.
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
    
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            // A move to Deleted clears MaterialDia. The same state change also reaches each
            // child's HandleCascadeDelete, subscribed in FixupMaterialDia, which marks the child
            // deleted.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
    
        protected bool IsDeserializing { get; private set; }
    
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }
    
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Tracking is switched on here, which also blocks later replacement of the MaterialDia
            // collection.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    
        protected virtual void ClearNavigationProperties()
        {
            // Clearing goes through the collection, so any removal events it raises are handled by
            // FixupMaterialDia.
            MaterialDia.Clear();
        }

        #endregion
    
        #region Association Fixup
    
        /// <summary>
        /// Skipped during deserialization so loaded children are not recorded as additions and do
        /// not get their Counter overwritten.
        /// </summary>
        private void FixupMaterialDia(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (e.NewItems != null)
            {
                foreach (MaterialDia item in e.NewItems)
                {
                    // Copying the parent key keeps each child's foreign key equal to this
                    // material's Counter.
                    item.Counter = this.Counter;
        
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        // A child added to a tracked parent is tracked too, so its own later
                        // changes are recorded.
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("MaterialDia", item);
                    }
                    // Subscribed whether or not tracking is on, so a later delete of the material
                    // cascades to this child.
                    ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (MaterialDia item in e.OldItems)
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("MaterialDia", item);
                        // A removed child that was already stored is marked deleted. One that was
                        // added and never stored stays Added and is only dropped from the
                        // collection.
                        if(item.ChangeTracker.State != ObjectState.Added)
                        {
                            item.MarkAsDeleted();
                        }
                    }
                    // Unhooking stops a removed child from being deleted along with this material
                    // later.
                    ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                }
            }
        }

        #endregion

        /// <summary>
        /// Each check is independent, so several messages can accumulate, and any failure sets
        /// IsValidated to false.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult result = new ValidationResult();
            // Nummer is optional: null passes, and more than 32 characters gives M001.
            if (this.Nummer != null && this.Nummer.Length > 32)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("M001", "Nummer ist ungültig!"));
            }
            // Name is required: null or "" fails with M002, as does a 33-character name.
            if (string.IsNullOrEmpty(this.Name) || this.Name.Length > 32)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("M002", "Name ist ungültig!"));
            }
            // Quality and TensStrg are optional, each limited to 20 characters: a 21-character
            // Quality gives M003.
            if (this.Quality != null && this.Quality.Length > 20)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("M003", "Qualität ist ungültig!"));
            }
            if (this.TensStrg != null && this.TensStrg.Length > 20)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("M004", "Zugfestigkeit ist ungültig!"));
            }
            return result;
        }
    
        [DataMember]
        public EntityKey UniqueKey { get; set; }
    
        /// <summary>
        /// UniqueKey gets only the entity set name here. PrimaryKeyChangeInfos starts empty, so
        /// IsPrimaryKeyUpdated returns false until a key change is logged.
        /// </summary>
        public Material()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "Material";
        }

        /// <summary>
        /// Serialized with the entity so logged key changes survive a round trip. The Counter
        /// setter recreates it if it was set to null.
        /// </summary>
        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
    }
}
