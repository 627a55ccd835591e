/*
 * Kategorie is an entity that tracks its own changes. It records its state in an
 * ObjectChangeTracker, raises PropertyChanged and keeps its Kategorienaufbau collection linked in
 * both directions. Setting a scalar property marks the tracker Modified unless the entity is Added
 * or Deleted. Changing ID while tracking is on also records the original and new key in
 * PrimaryKeyChangeInfos. Adding or removing a child sets or clears the child's back-reference and
 * subscribes its HandleCascadeDelete to this tracker. Collection fixup is skipped while
 * deserializing, and tracking is switched on once deserialization completes.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    
    
    [DataContractAttribute(IsReference=true)]
    [KnownTypeAttribute(typeof(Kategorienaufbau))]
    public class Kategorie : IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated, IValidation
    {
        /// <summary>
        /// The key-change dictionary starts empty, and the EntityKey gets only its set name here.
        /// </summary>
        public Kategorie()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "Kategorie";
        }

        #region Primitive Properties
    
        [DataMemberAttribute()]
        public System.Data.Entity.Core.EntityKey UniqueKey
        {
            get;
            set;
        }

        [DataMemberAttribute()]
        public int ID
        {
            get
            {
                return _iD;
            }
            set
            {
                if(_iD != value)
                {
                    // Key changes are recorded only while tracking is enabled and the entity is
                    // not in the Added state; otherwise the value is simply assigned.
                    if(ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // PrimaryKeyChangeInfos has a public setter and is a data member, so it
                        // can be null here and is recreated before use.
                        if(PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo changeInfoPKID = null;
                        // Only the first change stores OriginalValue, and later changes just
                        // overwrite NewValue. For example, ID 5 set to 7 and then to 9 leaves
                        // OriginalValue 5 and NewValue 9.
                        if(PrimaryKeyChangeInfos.ContainsKey("ID"))
                        {
                            changeInfoPKID = PrimaryKeyChangeInfos["ID"];

                        }
                        else
                        {
                            changeInfoPKID = new PrimaryKeyChangeInfo();
                            changeInfoPKID.PropertyName = "ID";
                            changeInfoPKID.OriginalValue = _iD;
                            PrimaryKeyChangeInfos.Add("ID", changeInfoPKID);
                        }

                        changeInfoPKID.NewValue = value;

                    }
                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        [DataMemberAttribute()]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Strings compare by value, so assigning an equal name raises no event and does
                // not mark the entity Modified.
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        private string _name;
    
        [DataMemberAttribute()]
        public byte[] Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                // Arrays compare by reference, so a new array with identical bytes still counts as
                // a change and marks the entity Modified.
                if (_icon != value)
                {
                    _icon = value;
                    OnPropertyChanged("Icon");
                }
            }
        }
        private byte[] _icon;

        #endregion

        #region Navigation Properties
    
        [DataMemberAttribute()]
        public TrackableCollection<Kategorienaufbau> Kategorienaufbau
        {
            get
            {
                // The collection is created lazily with the fixup handler attached, so items added
                // to it later get their back-reference and tracking.
                if (_kategorienaufbau == null)
                {
                    _kategorienaufbau = new TrackableCollection<Kategorienaufbau>();
                    _kategorienaufbau.CollectionChanged += FixupKategorienaufbau;
                }
                return _kategorienaufbau;
            }
            set
            {
                if (!ReferenceEquals(_kategorienaufbau, value))
                {
                    // Replacing the whole collection is allowed only while tracking is off;
                    // otherwise this throws InvalidOperationException.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    // Fixup and cascade-delete subscriptions move from the old collection's items
                    // to the new ones, so only current children react to this entity's deletion.
                    if (_kategorienaufbau != null)
                    {
                        _kategorienaufbau.CollectionChanged -= FixupKategorienaufbau;
                        foreach (var item in _kategorienaufbau)
                        {
                            ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                        }
                    }
                    _kategorienaufbau = value;
                    if (_kategorienaufbau != null)
                    {
                        _kategorienaufbau.CollectionChanged += FixupKategorienaufbau;
                        foreach (var item in _kategorienaufbau)
                        {
                            ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                        }
                    }
                    // A navigation change raises PropertyChanged without altering the tracker
                    // state, unlike OnPropertyChanged.
                    OnNavigationPropertyChanged("Kategorienaufbau");
                }
            }
        }
        private TrackableCollection<Kategorienaufbau> _kategorienaufbau;
        public bool IsPrimaryKeyUpdated()
        {
            // Returns true once any key change was recorded under tracking; a null or empty
            // dictionary gives false.
            return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
        }

        [DataMemberAttribute()]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos
        {
            get;
            set;
        }
    

        #endregion

        #region ChangeTracking
    
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Added and Deleted keep their state; any other state becomes Modified, and then
            // listeners are notified.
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
        /// The event is implemented explicitly, so handlers must subscribe through an
        /// INotifyPropertyChanged reference.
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
    
        [DataMemberAttribute()]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // A tracker created on first access is immediately hooked to
                // HandleObjectStateChanging, so the deletion cleanup works even without an
                // explicit assignment.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // The state-change handler moves from the old tracker to the new one; assigning
                // null leaves no handler attached.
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
            // When this entity is about to become Deleted, its collection is cleared, and through
            // FixupKategorienaufbau each child loses its back-reference and the removal is
            // recorded.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
        [OnDeserializingAttribute()]
        public void OnDeserializingMethod(StreamingContext context)    
        {
            // While this flag is true, FixupKategorienaufbau ignores collection changes made by
            // the serializer.
            IsDeserializing = true;
        }
        
        [OnDeserializedAttribute()]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Every entity deserialized this way comes back with tracking enabled, regardless of
            // its state before serialization.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        protected Boolean IsDeserializing { get; private set; }
        protected virtual void ClearNavigationProperties()
        {
            Kategorienaufbau.Clear();
        }

        #endregion

        #region Association Fixup
    
        private void FixupKategorienaufbau(object sender, NotifyCollectionChangedEventArgs e)
        {
            // During deserialization, items are not given back-references, recorded or subscribed
            // here.
            if (IsDeserializing)
            {
                return;
            }


            if (e.NewItems != null)
            {
                foreach (Kategorienaufbau item in e.NewItems)
                {
                    // Setting the back-reference keeps both sides of the association consistent
                    // when a child is added only through the collection.
                    item.Kategorie = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        // A child added to a tracked parent starts tracking itself, so its later
                        // changes are recorded too.
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Kategorienaufbau", item);
                    }
                    // This subscription is made whether or not tracking is on, so the child is
                    // notified when this entity's state changes.
                    ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
    
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Kategorienaufbau item in e.OldItems)
                {
                    // The back-reference is cleared only if it still points here, so an item
                    // already moved to another Kategorie keeps its new parent.
                    if (ReferenceEquals(item.Kategorie, this))
                    {
                        item.Kategorie = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Kategorienaufbau", item);
                    }
                    ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
    
                }
            }
        }

        #endregion

        public ValidationResult Validate()
        {
            ValidationResult result = new ValidationResult();

            // Name must be non-null, non-empty and at most 50 characters. For example, a
            // 51-character name fails with code RC001, while a 50-character one passes.
            if (string.IsNullOrEmpty(this.Name) || this.Name.Length > 50)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("RC001", "Name ist ungülitg!"));
            }
            // When the name passes, the newly created result is returned without changes.
            return result;
        }
    }
}
