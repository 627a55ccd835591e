/*
 * Defines a change-tracked data-contract entity that ties a Kategorie to a Position and can point
 * to another Kategorienaufbau as its base. Setting either navigation property runs a fixup. The
 * fixup keeps the matching foreign key (ID_Kategorie or ID_Base) and the Kategorie's own
 * Kategorienaufbau collection in step, and records original values on the lazily created
 * ObjectChangeTracker. Scalar setters raise PropertyChanged and move the tracker to Modified
 * unless it is Added or Deleted. While serialization fills the object, the fixups and key-driven
 * clearing are skipped, and tracking is switched on once it finishes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Data.Entity.Core;

namespace RENRILIO.Model.Shared
{
    [KnownType(typeof(Kategorie))]
    [KnownType(typeof(Kategorienaufbau))]
    [DataContract(IsReference = true)]
    public class Kategorienaufbau : IValidation, IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated
    {
        #region Primitive Properties
    
        /// <summary>
        /// Primary key. Once tracking is on and the entity is not Added, each change is logged in
        /// PrimaryKeyChangeInfos instead of RecordOriginalValue.
        /// </summary>
        [DataMember]
        public int ID
        {
            get { return _iD; }
            set 
            { 
                if (_iD != value)
                {
                    if(ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
    
                        PrimaryKeyChangeInfo info = null;
                        // Repeated changes reuse one entry, so OriginalValue keeps the first value
                        // and NewValue the latest: 5 → 7 → 9 leaves OriginalValue 5 and NewValue
                        // 9.
                        if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                        {
                            info = PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {
                            info = new PrimaryKeyChangeInfo();
                            info.PropertyName = "ID";
                            info.OriginalValue = _iD;
    
                            PrimaryKeyChangeInfos.Add("ID", info);
                        }
                        
                        info.NewValue = value;
                    }

                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        /// <summary>
        /// Nullable foreign key to the base Kategorienaufbau; null means no base.
        /// </summary>
        [DataMember]
        public Nullable<int> ID_Base
        {
            get { return _iD_Base; }
            set
            {
                if (_iD_Base != value)
                {
                    ChangeTracker.RecordOriginalValue("ID_Base", _iD_Base);
                    if (!IsDeserializing)
                    {
                        // A key that no longer matches the loaded base object drops that
                        // reference, which clears ID_Base through the base fixup before the new
                        // value is stored. When FixupKategorienaufbauBase itself sets ID_Base from
                        // the base's ID, the IDs match and nothing is cleared, so there is no
                        // loop.
                        if (KategorienaufbauBase != null && KategorienaufbauBase.ID != value)
                        {
                            KategorienaufbauBase = null;
                        }
                    }
                    _iD_Base = value;
                    OnPropertyChanged("ID_Base");
                }
            }
        }
        private Nullable<int> _iD_Base;
    
        /// <summary>
        /// Foreign key to Kategorie, kept consistent with the Kategorie navigation property in both
        /// directions.
        /// </summary>
        [DataMember]
        public int ID_Kategorie
        {
            get { return _iD_Kategorie; }
            set
            {
                if (_iD_Kategorie != value)
                {
                    ChangeTracker.RecordOriginalValue("ID_Kategorie", _iD_Kategorie);
                    if (!IsDeserializing)
                    {
                        // As with ID_Base, a mismatching key detaches the loaded Kategorie. The
                        // setter called from FixupKategorie passes Kategorie.ID, so this test
                        // fails and no recursion happens.
                        if (this.Kategorie != null && this.Kategorie.ID != value)
                        {
                            this.Kategorie = null;
                        }
                    }
                    _iD_Kategorie = value;
                    OnPropertyChanged("ID_Kategorie");
                }
            }
        }
        private int _iD_Kategorie;
    
        /// <summary>
        /// Ordering value; unlike the key properties it records no original value, it only marks
        /// the entity Modified.
        /// </summary>
        [DataMember]
        public int Position
        {
            get { return _position; }
            set
            {
                if (_position != value)
                {
                    _position = value;
                    OnPropertyChanged("Position");
                }
            }
        }
        private int _position;

        #endregion

        #region Navigation Properties
    
        [DataMember]
        public Kategorie Kategorie
        {
            get { return _kategorie; }
            set
            {
                // Reference comparison: assigning the same object again does nothing. A different
                // but equal object still runs the fixup.
                if (!ReferenceEquals(_kategorie, value))
                {
                    // The previous value is kept so the fixup can take this entity out of the old
                    // Kategorie's collection and record it as the original value.
                    var previousValue = _kategorie;
                    _kategorie = value;
                    FixupKategorie(previousValue);
                    OnNavigationPropertyChanged("Kategorie");
                }
            }
        }
        private Kategorie _kategorie;
    
        [DataMember]
        public Kategorienaufbau KategorienaufbauBase
        {
            get { return _kategorienaufbauBase; }
            set
            {
                if (!ReferenceEquals(_kategorienaufbauBase, value))
                {
                    var previousValue = _kategorienaufbauBase;
                    _kategorienaufbauBase = value;
                    FixupKategorienaufbauBase(previousValue);
                    // Navigation changes only raise PropertyChanged and do not mark the entity
                    // Modified; the foreign key set by the fixup does that.
                    OnNavigationPropertyChanged("KategorienaufbauBase");
                }
            }
        }
        private Kategorienaufbau _kategorienaufbauBase;

        #endregion

        #region ChangeTracking
    
        /// <summary>
        /// True once any primary key change has been logged in the ID setter.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
        }
    
        #region Primary Key
    
        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
    
        #endregion
    
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Added and Deleted are kept so that editing a new or removed entity does not turn it
            // into Modified.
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
        /// Explicit interface event backed by the private _propertyChanged, which OnPropertyChanged
        /// and OnNavigationPropertyChanged raise.
        /// </summary>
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
                // Created on first access and subscribed to HandleObjectStateChanging, so every
                // path through this getter has the delete handler wired.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // Unsubscribing from a replaced tracker stops it from still clearing this entity's
                // navigation properties when it changes state.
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
            // On deletion both references are cleared, which runs the fixups and takes this entity
            // out of its Kategorie's collection.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
    
        /// <summary>
        /// Meant to be attached to another entity's ObjectStateChanging event. It marks this entity
        /// deleted whenever that entity moves to Deleted.
        /// </summary>
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }
    
        protected bool IsDeserializing { get; private set; }
    
        /// <summary>
        /// Set before serialization fills fields so the setters skip fixups and key-driven clearing
        /// on a half-built object graph.
        /// </summary>
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }
    
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Tracking starts only after deserialization, so the values just loaded are not
            // recorded as changes.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    
        protected virtual void ClearNavigationProperties()
        {
            this.Kategorie = null;
            KategorienaufbauBase = null;
        }

        #endregion
    
        #region Association Fixup
    
        /// <summary>
        /// Keeps the two-way link: removes this entity from the old Kategorie's collection, adds it
        /// to the new one once, and copies the key.
        /// </summary>
        private void FixupKategorie(Kategorie previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (previousValue != null && previousValue.Kategorienaufbau.Contains(this))
            {
                previousValue.Kategorienaufbau.Remove(this);
            }
    
            if (Kategorie != null)
            {
                if (!Kategorie.Kategorienaufbau.Contains(this))
                {
                    Kategorie.Kategorienaufbau.Add(this);
                }
                ID_Kategorie = Kategorie.ID;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // If the new reference equals the recorded original, the change was reverted and
                // the entry is dropped. Otherwise the previous value is recorded. Example: A → B
                // records A; B → A then removes it.
                if (ChangeTracker.OriginalValues.ContainsKey("Kategorie")
                    && (ChangeTracker.OriginalValues["Kategorie"] == Kategorie))
                {
                    ChangeTracker.OriginalValues.Remove("Kategorie");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Kategorie", previousValue);
                }
                // A newly linked Kategorie that is not yet tracked is started, so changes on it
                // are recorded too.
                if (Kategorie != null && !Kategorie.ChangeTracker.ChangeTrackingEnabled)
                {
                    Kategorie.StartTracking();
                }
            }
        }
    
        /// <summary>
        /// With skipKeys true, a null base leaves ID_Base as is instead of clearing it. Unlike
        /// FixupKategorie, it touches no collection on the base object.
        /// </summary>
        private void FixupKategorienaufbauBase(Kategorienaufbau previousValue, bool skipKeys = false)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (KategorienaufbauBase != null)
            {
                ID_Base = KategorienaufbauBase.ID;
            }
            else if (!skipKeys)
            {
                ID_Base = null;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("KategorienaufbauBase")
                    && (ChangeTracker.OriginalValues["KategorienaufbauBase"] == KategorienaufbauBase))
                {
                    ChangeTracker.OriginalValues.Remove("KategorienaufbauBase");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("KategorienaufbauBase", previousValue);
                }
                // Starts tracking on a base object that is not yet tracked, as FixupKategorie does
                // for Kategorie.
                if (KategorienaufbauBase != null && !KategorienaufbauBase.ChangeTracker.ChangeTrackingEnabled)
                {
                    KategorienaufbauBase.StartTracking();
                }
            }
        }

        #endregion

        /// <summary>
        /// Adds no checks or messages; the result is returned as constructed.
        /// </summary>
        public ValidationResult Validate()
        {
            return new ValidationResult();
        }
    
        [DataMember]
        public EntityKey UniqueKey { get; set; }
    
        /// <summary>
        /// The key dictionary exists from construction, and UniqueKey gets only its entity set name
        /// here.
        /// </summary>
        public Kategorienaufbau()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "Kategorienaufbau";
        }
    }
}
