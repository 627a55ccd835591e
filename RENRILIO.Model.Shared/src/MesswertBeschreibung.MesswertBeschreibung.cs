/*
 * Holds a MesswertBeschreibung record as a change-tracked object that can be serialized by data
 * contract: scalar values plus one foreign key, ID_Einheit, paired with the Einheit reference.
 * Scalar setters mark the tracker Modified and raise PropertyChanged, and the ID setter logs key
 * changes in PrimaryKeyChangeInfos. Setting Einheit runs FixupEinheit, which copies its ID into
 * ID_Einheit and updates the tracker's original values. Deserialization callbacks suspend that
 * fixup until the object is rebuilt. Validate checks Name and ID_Einheit and returns all failures
 * together.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.Data.Entity.Core;
    using System.Runtime.Serialization;
    
    [DataContract(IsReference=true)]
    [KnownType(typeof(Einheit))]
    public class MesswertBeschreibung : IObjectWithChangeTracker, System.ComponentModel.INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated, IValidation
    {
        /// <summary>
        /// _einheit and _iD_Einheit describe the same relation and are kept in step by FixupEinheit
        /// and the ID_Einheit setter.
        /// </summary>
        private int _iD;
        private int _iD_Einheit;
        private string _name;
        private string _typ;
        private Nullable<bool> _einzelwert;
        private Nullable<int> _sortierindex;
        private Einheit _einheit;
    
        public MesswertBeschreibung()
        {
            // Deserialization does not run this constructor, so PrimaryKeyChangeInfos can be null
            // afterwards; the ID setter handles that case.
            this.PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
            this.UniqueKey = new EntityKey();
            this.UniqueKey.EntitySetName = "MesswertBeschreibung";
        }

        [DataMember()]
        public EntityKey UniqueKey { get; set; }
    
        [DataMember()]
        public int ID
        {
            get
            {
                return _iD;
            }
            set
            {
                if (_iD != value)
                {
                    // Logged only with tracking on and a state other than Added. The first change
                    // keeps the old ID as OriginalValue and later ones replace only NewValue; e.g.
                    // 3 → 4 → 8 yields 3 and 8.
                    if (this.ChangeTracker.ChangeTrackingEnabled && this.ChangeTracker.State != ObjectState.Added)
                    {
                        if (this.PrimaryKeyChangeInfos == null)
                        {
                            this.PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "ID";
                            primaryKeyChangeInfo.OriginalValue = _iD;
                            this.PrimaryKeyChangeInfos.Add("ID", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
    
        [DataMember()]
        public int ID_Einheit
        {
            get
            {
                return _iD_Einheit;
            }
            set
            {
                if (_iD_Einheit != value)
                {
                    // The old key is recorded before the reference check. Outside deserialization,
                    // an Einheit whose ID differs from the new value is dropped; the write made by
                    // FixupEinheit matches and keeps it.
                    this.ChangeTracker.RecordOriginalValue("ID_Einheit", _iD_Einheit);
                    if (!IsDeserializing)
                    {
                        if (this.Einheit != null && this.Einheit.ID != value)
                        {
                            this.Einheit = null;
                        }
                    }
                    _iD_Einheit = value;
                    OnPropertyChanged("ID_Einheit");
                }
            }
        }
    
        [DataMember()]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Strings compare by value, so assigning an equal string raises no event and
                // leaves the state alone.
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
    
        [DataMember()]
        public string Typ
        {
            get
            {
                return _typ;
            }
            set
            {
                if (_typ != value)
                {
                    _typ = value;
                    OnPropertyChanged("Typ");
                }
            }
        }
    
        [DataMember()]
        public Nullable<bool> Einzelwert
        {
            get
            {
                return _einzelwert;
            }
            set
            {
                if (_einzelwert != value)
                {
                    _einzelwert = value;
                    OnPropertyChanged("Einzelwert");
                }
            }
        }
    
        [DataMember()]
        public Nullable<int> Sortierindex
        {
            get
            {
                return _sortierindex;
            }
            set
            {
                if (_sortierindex != value)
                {
                    _sortierindex = value;
                    OnPropertyChanged("Sortierindex");
                }
            }
        }
    
        [DataMember()]
        public Einheit Einheit
        {
            get
            {
                return _einheit;
            }
            set
            {
                if (!ReferenceEquals(_einheit, value))
                {
                    var previousValue = _einheit;
                    // The field is set before the fixup, so the ID_Einheit write inside
                    // FixupEinheit sees the new Einheit and does not clear it.
                    _einheit = value;
                    FixupEinheit(previousValue);
                    OnNavigationPropertyChanged("Einheit");
                }
            }
        }

        /// <summary>
        /// Die Methode gibt den Status der Primärschlüssel-Eigenschaften zurück.
        /// PrimaryKeyChangeInfos != null und mindestens ein Eintrag vorhanden
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return this.PrimaryKeyChangeInfos != null && this.PrimaryKeyChangeInfos.Count > 0;
        }

        /// <summary>
        /// Enthält die Infos zu geänderten Primärschlüssel-Eigenschaften
        /// </summary>
        [DataMember()]
        public System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

        #region INotifyPropertyChanged
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Added and Deleted stay as they are; every other state becomes Modified.
            if (this.ChangeTracker.State != ObjectState.Added && this.ChangeTracker.State != ObjectState.Deleted)
            {
                this.ChangeTracker.State = ObjectState.Modified;
            }
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    
        /// <summary>
        /// Navigation changes only notify listeners; the state change comes from the ID_Einheit
        /// write in FixupEinheit.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(string propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    
        event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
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
        private event System.ComponentModel.PropertyChangedEventHandler _propertyChanged;
        #endregion
    
        #region ChangeTracking
    
        [DataMember()]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // Created on first read with the Deleted handler attached. The setter moves the
                // subscription when another tracker is assigned, such as one from serialized data.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                if (_changeTracker != null)
                {
                    _changeTracker.ObjectStateChanging -= HandleObjectStateChanging;
                }
                _changeTracker = value;
                if (_changeTracker != null)
                {
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
            }
        }
        private ObjectChangeTracker _changeTracker;
    
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            // On a move to Deleted the Einheit reference is dropped. ID_Einheit keeps its value
            // because FixupEinheit writes the key only when a reference is set.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
        #endregion
    
        #region Association Fixup
    
        private void FixupEinheit(Einheit previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            // No inverse collection on Einheit is touched; only the key is copied.
            if (Einheit != null)
            {
                ID_Einheit = Einheit.ID;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // An entry equal to the current reference means the change was undone, so it is
                // removed; otherwise the previous reference is recorded as the original.
                if (ChangeTracker.OriginalValues.ContainsKey("Einheit") && ((ChangeTracker.OriginalValues["Einheit"] == Einheit)))
                {
                    // Original value and the new value are the same, so don't flag the property as changed.
                    ChangeTracker.OriginalValues.Remove("Einheit");
                }
                else
                {
                    // Record the original value for concurrency checking.
                    ChangeTracker.RecordOriginalValue("Einheit", previousValue);
                }

                // A newly attached Einheit is put under tracking so that its own changes are
                // recorded too.
                if (Einheit != null && !Einheit.ChangeTracker.ChangeTrackingEnabled)
                {
                    Einheit.StartTracking();
                }
            }
        }
        #endregion
    
        #region Deserialization Methods
    
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            // Suppresses the fixup and the reference clearing in the ID_Einheit setter while
            // members are being filled in.
            IsDeserializing = true;
        }
    
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Tracking is forced on once the object is complete, whatever flag the serialized
            // tracker carried.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    
        protected bool IsDeserializing { get; private set; }
        #endregion
    
        #region Extension Methods
        /// <summary>
        /// Clear all non-FK navigation properties
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
            // This goes through the setter, so FixupEinheit runs and records the previous Einheit
            // as the original value.
            Einheit = null;
        }
        #endregion

        #region Validate
        public ValidationResult Validate()
        {
            // Both checks always run, so one result can carry MB001 and MB002 together.
            // IsValidated is only ever set to false here; otherwise it keeps the value the
            // ValidationResult starts with.
            ValidationResult result = new ValidationResult();

            // Name must have 1 to 50 characters. Null, empty and a 51-character string fail, while
            // a 50-character or whitespace-only string passes.
            if (string.IsNullOrEmpty(this.Name) || this.Name.Length > 50)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("MB001", "Name ist ungültig!"));
            }
            
            // Only negative values fail; 0 passes, and the check does not test whether a matching
            // Einheit exists.
            if (this.ID_Einheit < 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("MB002", "Einheit ist ungültig!"));
            }

            return result;
        }
        #endregion
    }
}
