/*
 * Holds one Instandhaltung_Historie record as a change-tracked object that can be serialized by
 * data contract: scalar values, three foreign keys and the navigation references that match them.
 * Scalar setters raise PropertyChanged and move the ObjectChangeTracker to Modified. The key
 * setters also record original values and drop a loaded reference whose ID no longer matches.
 * Navigation setters run a Fixup method that keeps the foreign key, the inverse
 * Instandhaltung_Historie collection where one exists, and the tracker's original values in step.
 * Serialization callbacks suspend these fixups while a graph is rebuilt and then switch tracking
 * on, and a move to Deleted clears all three navigation references.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.Data.Entity.Core;
    using System.Runtime.Serialization;
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(Instandhaltungsauftrag))]
    [KnownType(typeof(Instandhaltungsmaßnahme))]
    [KnownType(typeof(InstandhaltungsauftragsStatus))]
    public class Instandhaltung_Historie : IObjectWithChangeTracker, System.ComponentModel.INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// Backing fields. The three reference fields at the end pair with the ID_ fields above
        /// them and are kept consistent by the key setters and the Fixup methods.
        /// </summary>
        private int _iD;
        private int _iD_Instandhaltungsauftrag;
        private int _iD_InstandhaltungsauftragsStatus;
        private Nullable<System.DateTime> _erstelltAm;
        private Nullable<short> _iD_User;
        private Nullable<int> _iD_Instandhaltungsmaßnahme;
        private Nullable<System.DateTime> _von;
        private Nullable<System.DateTime> _bis;
        private Nullable<double> _dauer;
        private Instandhaltungsauftrag _instandhaltungsauftrag;
        private InstandhaltungsauftragsStatus _instandhaltungsauftragsStatus;
        private Instandhaltungsmaßnahme _instandhaltungsmaßnahme;
    
        /// <summary>
        /// Initializes a new instance of the Instandhaltung_Historie class.
        /// </summary>
        public Instandhaltung_Historie()
        {
            // New instances get an empty dictionary here. Deserialization by data contract does
            // not run this constructor, so the ID setter re-creates the dictionary when it finds
            // null.
            this.PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
            // Only the entity set name is filled in; this constructor puts no key values into the
            // EntityKey.
            this.UniqueKey = new EntityKey();
            this.UniqueKey.EntitySetName = "Instandhaltung_Historie";
        }

        /// <summary>
        /// Gets or sets the UniqueKey value.
        /// </summary>
        [DataMember()]
        public EntityKey UniqueKey { get; set; }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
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
                    // Key changes are logged only while tracking is on and the entity is not in
                    // the Added state, so a key assigned to an Added entity leaves no entry.
                    if (this.ChangeTracker.ChangeTrackingEnabled && this.ChangeTracker.State != ObjectState.Added)
                    {
                        if (this.PrimaryKeyChangeInfos == null)
                        {
                            this.PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        // The first change stores the old value as OriginalValue, and later
                        // changes only overwrite NewValue. Example: 5 → 7 → 9 gives OriginalValue
                        // 5 and NewValue 9. Changing back to 5 keeps the entry with NewValue 5, so
                        // IsPrimaryKeyUpdated still returns true.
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
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        public int ID_Instandhaltungsauftrag
        {
            get
            {
                return _iD_Instandhaltungsauftrag;
            }
            set
            {
                if (_iD_Instandhaltungsauftrag != value)
                {
                    // The old key goes to the tracker on every real change, even while
                    // deserializing; only the reference check below is skipped then.
                    this.ChangeTracker.RecordOriginalValue("ID_Instandhaltungsauftrag", _iD_Instandhaltungsauftrag);
                    if (!IsDeserializing)
                    {
                        // A loaded reference with a different ID is dropped so that key and
                        // reference cannot disagree. When FixupInstandhaltungsauftrag itself
                        // writes the key, the field already holds the new object with the same ID,
                        // so the reference is kept.
                        if (this.Instandhaltungsauftrag != null && this.Instandhaltungsauftrag.ID != value)
                        {
                            this.Instandhaltungsauftrag = null;
                        }
                    }
                    _iD_Instandhaltungsauftrag = value;
                    OnPropertyChanged("ID_Instandhaltungsauftrag");
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        public int ID_InstandhaltungsauftragsStatus
        {
            get
            {
                return _iD_InstandhaltungsauftragsStatus;
            }
            set
            {
                if (_iD_InstandhaltungsauftragsStatus != value)
                {
                    // Same pattern as ID_Instandhaltungsauftrag: the old key is recorded, and a
                    // mismatching InstandhaltungsauftragsStatus is dropped unless deserializing.
                    this.ChangeTracker.RecordOriginalValue("ID_InstandhaltungsauftragsStatus", _iD_InstandhaltungsauftragsStatus);
                    if (!IsDeserializing)
                    {
                        if (this.InstandhaltungsauftragsStatus != null && this.InstandhaltungsauftragsStatus.ID != value)
                        {
                            this.InstandhaltungsauftragsStatus = null;
                        }
                    }
                    _iD_InstandhaltungsauftragsStatus = value;
                    OnPropertyChanged("ID_InstandhaltungsauftragsStatus");
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        public Nullable<System.DateTime> ErstelltAm
        {
            get
            {
                return _erstelltAm;
            }
            set
            {
                if (_erstelltAm != value)
                {
                    _erstelltAm = value;
                    OnPropertyChanged("ErstelltAm");
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        public Nullable<short> ID_User
        {
            get
            {
                return _iD_User;
            }
            set
            {
                // Like ErstelltAm, Von, Bis and Dauer, ID_User is not passed to
                // RecordOriginalValue. A change only marks the entity Modified and raises
                // PropertyChanged.
                if (_iD_User != value)
                {
                    _iD_User = value;
                    OnPropertyChanged("ID_User");
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        public Nullable<int> ID_Instandhaltungsmaßnahme
        {
            get
            {
                return _iD_Instandhaltungsmaßnahme;
            }
            set
            {
                if (_iD_Instandhaltungsmaßnahme != value)
                {
                    this.ChangeTracker.RecordOriginalValue("ID_Instandhaltungsmaßnahme", _iD_Instandhaltungsmaßnahme);
                    if (!IsDeserializing)
                    {
                        // The comparison is on Nullable<int>. If a reference with ID 12 is loaded
                        // and the key is set to null, 12 != null is true, so the reference is
                        // dropped as well.
                        if (this.Instandhaltungsmaßnahme != null && this.Instandhaltungsmaßnahme.ID != value)
                        {
                            this.Instandhaltungsmaßnahme = null;
                        }
                    }
                    _iD_Instandhaltungsmaßnahme = value;
                    OnPropertyChanged("ID_Instandhaltungsmaßnahme");
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        public Nullable<System.DateTime> Von
        {
            get
            {
                return _von;
            }
            set
            {
                if (_von != value)
                {
                    _von = value;
                    OnPropertyChanged("Von");
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        public Nullable<System.DateTime> Bis
        {
            get
            {
                return _bis;
            }
            set
            {
                if (_bis != value)
                {
                    _bis = value;
                    OnPropertyChanged("Bis");
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        public Nullable<double> Dauer
        {
            get
            {
                return _dauer;
            }
            set
            {
                if (_dauer != value)
                {
                    _dauer = value;
                    OnPropertyChanged("Dauer");
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        public Instandhaltungsauftrag Instandhaltungsauftrag
        {
            get
            {
                return _instandhaltungsauftrag;
            }
            set
            {
                // The comparison is by reference, so assigning the same object again triggers no
                // fixup and no event.
                if (!ReferenceEquals(_instandhaltungsauftrag, value))
                {
                    var previousValue = _instandhaltungsauftrag;
                    // The field is assigned before the fixup. When the fixup then writes
                    // ID_Instandhaltungsauftrag, that setter finds a reference with a matching ID
                    // and does not null it again.
                    _instandhaltungsauftrag = value;
                    FixupInstandhaltungsauftrag(previousValue);
                    // The navigation event leaves the tracker state alone. The key write inside
                    // the fixup marks the entity Modified only when the ID actually differs.
                    OnNavigationPropertyChanged("Instandhaltungsauftrag");
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        public InstandhaltungsauftragsStatus InstandhaltungsauftragsStatus
        {
            get
            {
                return _instandhaltungsauftragsStatus;
            }
            set
            {
                if (!ReferenceEquals(_instandhaltungsauftragsStatus, value))
                {
                    var previousValue = _instandhaltungsauftragsStatus;
                    _instandhaltungsauftragsStatus = value;
                    // Same order as the other navigation setters: field first, then fixup, then
                    // notification.
                    FixupInstandhaltungsauftragsStatus(previousValue);
                    OnNavigationPropertyChanged("InstandhaltungsauftragsStatus");
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        public Instandhaltungsmaßnahme Instandhaltungsmaßnahme
        {
            get
            {
                return _instandhaltungsmaßnahme;
            }
            set
            {
                if (!ReferenceEquals(_instandhaltungsmaßnahme, value))
                {
                    var previousValue = _instandhaltungsmaßnahme;
                    _instandhaltungsmaßnahme = value;
                    // The fixup is called without skipKeys, so clearing this reference also clears
                    // ID_Instandhaltungsmaßnahme.
                    FixupInstandhaltungsmaßnahme(previousValue);
                    OnNavigationPropertyChanged("Instandhaltungsmaßnahme");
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
            // Added and Deleted are left unchanged; any other state, Unchanged included, becomes
            // Modified. Reading ChangeTracker here creates a tracker on first use.
            if (this.ChangeTracker.State != ObjectState.Added && this.ChangeTracker.State != ObjectState.Deleted)
            {
                this.ChangeTracker.State = ObjectState.Modified;
            }
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    
        protected virtual void OnNavigationPropertyChanged(string propertyName)
        {
            // Navigation changes only notify listeners; the state change comes from the key setter
            // that the fixup calls.
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    
        /// <summary>
        /// Explicit interface implementation: subscribers reach the event only through an
        /// INotifyPropertyChanged reference, and their handlers are stored on the private
        /// _propertyChanged event.
        /// </summary>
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
    
        /// <summary>
        /// Gets or sets the ChangeTracker value.
        /// </summary>
        [DataMember()]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // The tracker is created lazily so that every access returns one, and
                // HandleObjectStateChanging is attached at creation.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // The handler is detached from the old tracker before the new one is attached, so
                // a replaced tracker no longer clears this entity's references.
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
            // Only a move to Deleted is acted on: the navigation references are cleared so that
            // this entity leaves the related collections.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
        #endregion
    
        #region Association Fixup
    
        /// <summary>
        /// Called after _instandhaltungsauftrag has been replaced; previousValue is the old
        /// reference and the property already returns the new one.
        /// </summary>
        private void FixupInstandhaltungsauftrag(Instandhaltungsauftrag previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            // Moves this entity from the old inverse collection to the new one. The Contains
            // checks stop a double add when the other side has already added it.
            if (previousValue != null && previousValue.Instandhaltung_Historie.Contains(this))
            {
                previousValue.Instandhaltung_Historie.Remove(this);
            }
    
            if (Instandhaltungsauftrag != null)
            {
                if (!Instandhaltungsauftrag.Instandhaltung_Historie.Contains(this))
                {
                    Instandhaltungsauftrag.Instandhaltung_Historie.Add(this);
                }
                // The key follows the reference only when a reference is set. Assigning null
                // leaves ID_Instandhaltungsauftrag at its last value.
                ID_Instandhaltungsauftrag = Instandhaltungsauftrag.ID;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Example: the reference starts as A with tracking on. Setting B records A as the
                // original. Setting A again finds the stored original equal to the current
                // reference and removes the entry, so the navigation no longer counts as changed.
                if (ChangeTracker.OriginalValues.ContainsKey("Instandhaltungsauftrag") && ((ChangeTracker.OriginalValues["Instandhaltungsauftrag"] == Instandhaltungsauftrag)))
                {
                    // Original value and the new value are the same, so don't flag the property as changed.
                    ChangeTracker.OriginalValues.Remove("Instandhaltungsauftrag");
                }
                else
                {
                    // Record the original value for concurrency checking.
                    ChangeTracker.RecordOriginalValue("Instandhaltungsauftrag", previousValue);
                }

                // A related entity attached while this one is tracked is put under tracking too,
                // so its later changes are recorded as well.
                if (Instandhaltungsauftrag != null && !Instandhaltungsauftrag.ChangeTracker.ChangeTrackingEnabled)
                {
                    Instandhaltungsauftrag.StartTracking();
                }
            }
        }
    
        /// <summary>
        /// Same steps as FixupInstandhaltungsauftrag, except that no inverse collection is kept on
        /// InstandhaltungsauftragsStatus. Only the key and the original value are updated, and a
        /// null reference leaves the key as it was.
        /// </summary>
        private void FixupInstandhaltungsauftragsStatus(InstandhaltungsauftragsStatus previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (InstandhaltungsauftragsStatus != null)
            {
                ID_InstandhaltungsauftragsStatus = InstandhaltungsauftragsStatus.ID;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("InstandhaltungsauftragsStatus") && ((ChangeTracker.OriginalValues["InstandhaltungsauftragsStatus"] == InstandhaltungsauftragsStatus)))
                {
                    // Original value and the new value are the same, so don't flag the property as changed.
                    ChangeTracker.OriginalValues.Remove("InstandhaltungsauftragsStatus");
                }
                else
                {
                    // Record the original value for concurrency checking.
                    ChangeTracker.RecordOriginalValue("InstandhaltungsauftragsStatus", previousValue);
                }

                if (InstandhaltungsauftragsStatus != null && !InstandhaltungsauftragsStatus.ChangeTracker.ChangeTrackingEnabled)
                {
                    InstandhaltungsauftragsStatus.StartTracking();
                }
            }
        }
    
        /// <summary>
        /// skipKeys is read only when the reference becomes null. With the default false,
        /// ID_Instandhaltungsmaßnahme is then set to null, which its nullable type allows.
        /// </summary>
        private void FixupInstandhaltungsmaßnahme(Instandhaltungsmaßnahme previousValue, bool skipKeys = false)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (previousValue != null && previousValue.Instandhaltung_Historie.Contains(this))
            {
                previousValue.Instandhaltung_Historie.Remove(this);
            }
    
            if (Instandhaltungsmaßnahme != null)
            {
                if (!Instandhaltungsmaßnahme.Instandhaltung_Historie.Contains(this))
                {
                    Instandhaltungsmaßnahme.Instandhaltung_Historie.Add(this);
                }
                // Writing the key here goes through the setter, which keeps the reference because
                // the IDs now match.
                ID_Instandhaltungsmaßnahme = Instandhaltungsmaßnahme.ID;
            }
            else if (!skipKeys)
            {
                ID_Instandhaltungsmaßnahme = null;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("Instandhaltungsmaßnahme") && ((ChangeTracker.OriginalValues["Instandhaltungsmaßnahme"] == Instandhaltungsmaßnahme)))
                {
                    // Original value and the new value are the same, so don't flag the property as changed.
                    ChangeTracker.OriginalValues.Remove("Instandhaltungsmaßnahme");
                }
                else
                {
                    // Record the original value for concurrency checking.
                    ChangeTracker.RecordOriginalValue("Instandhaltungsmaßnahme", previousValue);
                }
    
                if (Instandhaltungsmaßnahme != null && !Instandhaltungsmaßnahme.ChangeTracker.ChangeTrackingEnabled)
                {
                    Instandhaltungsmaßnahme.StartTracking();
                }
            }
        }
        #endregion
    
        #region Deserialization Methods
    
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            // While this is true, the key setters keep their references and every Fixup method
            // returns at once. Members can then arrive in any order without undoing each other or
            // editing inverse collections.
            IsDeserializing = true;
        }
    
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Whatever tracking flag came with the serialized tracker, tracking is switched on
            // once the object is complete.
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
            // Each assignment goes through its setter. The fixups detach this entity from the
            // Instandhaltung_Historie collections of the old Instandhaltungsauftrag and
            // Instandhaltungsmaßnahme. ID_Instandhaltungsmaßnahme becomes null, while
            // ID_Instandhaltungsauftrag and ID_InstandhaltungsauftragsStatus keep their values.
            this.Instandhaltungsauftrag = null;
            this.InstandhaltungsauftragsStatus = null;
            this.Instandhaltungsmaßnahme = null;
        }
        #endregion
    }
}
