/*
 * Implements a self-tracking model entity. Every primitive setter stores its value only when it
 * differs and then calls OnPropertyChanged, which moves the tracker to Modified unless the entity
 * is Added or Deleted. While tracking is on, ID_Model changes are also kept in
 * PrimaryKeyChangeInfos. The AZModell_Change collection is watched by FixupAZModell_Change, which
 * keeps each item's back-reference and the tracker's collection records in step. The
 * deserialization callbacks mute that fixup while data is read and then enable tracking. A switch
 * to Deleted empties the collection.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.ComponentModel;
    using System.Data.Entity.Core;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [DataContract(IsReference=true)]
    [KnownType(typeof(AZModell_Change))]
    public class Kal_Modelle: IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated, IValidation
    {
        #region Primitive Properties
    
        [DataMember()]
        public int ID_Model
        {
            get
            {
                return _iD_Model;
            }
            set
            {
                if (_iD_Model != value)
                {
                    // Key changes are recorded only for a tracked entity that is not Added,
                    // because a new row has no stored key whose original value must be kept.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // The dictionary can still be null, for example after null is assigned
                        // through its public setter, so it is created here on demand.
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        // A repeated change reuses the existing entry, so OriginalValue keeps the
                        // first value. For example, 5 → 7 → 9 records Original 5 and New 9.
                        if (PrimaryKeyChangeInfos.ContainsKey("ID_Model"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID_Model"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "ID_Model";
                            primaryKeyChangeInfo.OriginalValue = _iD_Model;
                            PrimaryKeyChangeInfos.Add("ID_Model", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    // The field is overwritten only after the entry above has captured the old
                    // value.
                    _iD_Model = value;
                    OnPropertyChanged("ID_Model");
                }
            }
        }
        private int _iD_Model;
    
        [DataMember()]
        public string AZ_ModelName
        {
            get
            {
                return _aZ_ModelName;
            }
            set
            {
                // Strings are compared by value, so assigning the same text raises no notification
                // and does not mark the entity Modified.
                if (_aZ_ModelName != value)
                {
                    _aZ_ModelName = value;
                    OnPropertyChanged("AZ_ModelName");
                }
            }
        }
        private string _aZ_ModelName;
    
        [DataMember()]
        public Nullable<bool> Standart_Dauer
        {
            get
            {
                return _standart_Dauer;
            }
            set
            {
                // The comparison is on the nullable value, so null and false count as different
                // and a change between them is reported.
                if (_standart_Dauer != value)
                {
                    _standart_Dauer = value;
                    OnPropertyChanged("Standart_Dauer");
                }
            }
        }
        private Nullable<bool> _standart_Dauer;
    
        [DataMember()]
        public string BeginAuswerteTag
        {
            get
            {
                return _beginAuswerteTag;
            }
            set
            {
                if (_beginAuswerteTag != value)
                {
                    _beginAuswerteTag = value;
                    OnPropertyChanged("BeginAuswerteTag");
                }
            }
        }
        private string _beginAuswerteTag;
    
        [DataMember()]
        public Nullable<int> Standart_Model
        {
            get
            {
                return _standart_Model;
            }
            set
            {
                if (_standart_Model != value)
                {
                    _standart_Model = value;
                    OnPropertyChanged("Standart_Model");
                }
            }
        }
        private Nullable<int> _standart_Model;
    
        [DataMember()]
        public Nullable<int> Ende_folgetag
        {
            get
            {
                return _ende_folgetag;
            }
            set
            {
                if (_ende_folgetag != value)
                {
                    _ende_folgetag = value;
                    OnPropertyChanged("Ende_folgetag");
                }
            }
        }
        private Nullable<int> _ende_folgetag;
    
        [DataMember()]
        public Nullable<int> Begin_Vortag
        {
            get
            {
                return _begin_Vortag;
            }
            set
            {
                if (_begin_Vortag != value)
                {
                    _begin_Vortag = value;
                    OnPropertyChanged("Begin_Vortag");
                }
            }
        }
        private Nullable<int> _begin_Vortag;

        #endregion
    
        #region Navigation Properties
    
        /// <summary>
        /// The collection is created on first read, and its fixup handler is attached right away.
        /// Items added through this getter therefore always get their back-reference set.
        /// </summary>
        [DataMember()]
        public TrackableCollection<AZModell_Change> AZModell_Change
        {
            get
            {
                if (_aZModell_Change == null)
                {
                    _aZModell_Change = new TrackableCollection<AZModell_Change>();
                    _aZModell_Change.CollectionChanged += FixupAZModell_Change;
                }
                return _aZModell_Change;
            }
            set
            {
                if (!ReferenceEquals(_aZModell_Change, value))
                {
                    // Swapping the whole collection raises no CollectionChanged, so no additions
                    // or removals would be recorded. That is why the swap is refused once tracking
                    // is on.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    // The handler moves from the old collection to the new one, so later edits to
                    // the discarded collection no longer touch this entity.
                    if (_aZModell_Change != null)
                    {
                        _aZModell_Change.CollectionChanged -= FixupAZModell_Change;
                    }
                    _aZModell_Change = value;
                    if (_aZModell_Change != null)
                    {
                        _aZModell_Change.CollectionChanged += FixupAZModell_Change;
                    }
                    // A navigation change only notifies listeners. It leaves the tracker state
                    // alone, because membership is recorded per item in the fixup.
                    OnNavigationPropertyChanged("AZModell_Change");
                }
            }
        }
        private TrackableCollection<AZModell_Change> _aZModell_Change;

        #endregion
        #region Foreign Keys

        /// <summary>
        /// Starts with an empty key-change dictionary, so IsPrimaryKeyUpdated is false until
        /// ID_Model changes under tracking. The EntityKey carries only the set name.
        /// </summary>
        public Kal_Modelle()
        {
            this.PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
            this.UniqueKey = new System.Data.Entity.Core.EntityKey() { EntitySetName = "Kal_Modelle" };
        }
        
        /// <summary>
        /// True once at least one key change has been recorded. It is false if the dictionary has
        /// been set to null.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return this.PrimaryKeyChangeInfos != null && this.PrimaryKeyChangeInfos.Count > 0;
        }
        
        [DataMember()]
        public System.Data.Entity.Core.EntityKey UniqueKey { get; set; }

        [DataMember()]
        public System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

        #endregion

        #region ChangeTracking
    
        /// <summary>
        /// Unchanged or Modified becomes Modified. Added and Deleted are kept, because they already
        /// decide whether the row is inserted or removed.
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
            add
            {
                _propertyChanged += value;
            }
            remove
            {
                _propertyChanged -= value;
            }
        }
        private event PropertyChangedEventHandler _propertyChanged;
        private ObjectChangeTracker _changeTracker;
    
        [DataMember()]
        public ObjectChangeTracker ChangeTracker
        {
            // Any setter that reads ChangeTracker creates the tracker here. The deletion handler
            // is wired at creation, so a fresh tracker still clears navigations on delete.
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
                // The handler is moved to the new tracker. If null is assigned, the next read
                // creates a fresh tracker.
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
            // Clearing the collection raises removals. The fixup turns these into cleared
            // back-references and, under tracking, recorded removals.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
        #endregion

        #region Serialization Methods
    
        [OnDeserializing()]
        public void OnDeserializingMethod(StreamingContext context)
        {
            // While this flag is set, the fixup returns at once, so the serializer filling the
            // collection does not rewrite back-references or log additions.
            IsDeserializing = true;
        }
    
        [OnDeserialized()]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Tracking starts only after the whole object has been read, so only edits made after
            // deserialization are recorded.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    
        protected bool IsDeserializing { get; private set; }

        #endregion
    
        #region Fixup Methods

        private void FixupAZModell_Change(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
            // Each added item is pointed at this parent. When the parent is tracked, tracking is
            // started on the item and the addition is logged under "AZModell_Change".
            if (e.NewItems != null)
            {
                foreach (AZModell_Change item in e.NewItems)
                {
                    item.Kal_Modelle = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("AZModell_Change", item);
                    }
                }
            }
            if (e.OldItems != null)
            {
                foreach (AZModell_Change item in e.OldItems)
                {
                    // The back-reference is cleared only if it still names this parent. An item
                    // that has already been given another parent keeps it.
                    if (ReferenceEquals(item.Kal_Modelle, this))
                    {
                        item.Kal_Modelle = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("AZModell_Change", item);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets the validation error information.
        /// </summary>
        /// <returns></returns>
        public ValidationResult Validate()
        {
            // Only the name is checked. A null or empty AZ_ModelName sets IsValidated to false and
            // adds error WHM001. Otherwise the result is returned as constructed.
            ValidationResult validator = new ValidationResult();
            if (string.IsNullOrEmpty(AZ_ModelName))
            {
                validator.IsValidated = false;
                validator.ValidationMessages.Add(new ValidationError("WHM001", "Name ist ungültig!"));
            }
            return validator;
        }

        protected virtual void ClearNavigationProperties()
        {
            // Reading through the getter creates an empty collection if none exists yet, so Clear
            // never meets null.
            AZModell_Change.Clear();
        }
    }
}
