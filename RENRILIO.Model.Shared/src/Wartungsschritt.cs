/*
 * Holds one maintenance step as a serializable self-tracking entity: scalar fields, a reference to
 * its parent Wartung, and two child collections, Wartungsabbildung and Wartungsdokument. Scalar
 * setters push the ChangeTracker into Modified, and changes to ID are logged in
 * PrimaryKeyChangeInfos. Fixup methods keep the foreign key, the parent reference and the parent's
 * collection consistent, and they set or clear back references on the children. While
 * deserializing, the fixups are skipped; once deserialization finishes, tracking is switched on.
 * Validate checks Position, Name and Beschreibung and collects every failure rather than stopping
 * at the first.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data.Entity;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Linq;
using System.Runtime.Serialization;


namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// KnownType lets the DataContractSerializer resolve the related entity types, and IsReference
    /// = true keeps object identity, so the cycle between step, parent and children serializes as
    /// references and does not recurse without end.
    /// </summary>
    [KnownType(typeof(Wartung))]
    [KnownType(typeof(Wartungsabbildung))]
    [KnownType(typeof(Wartungsdokument))]
    [DataContract(IsReference = true)]
    public class Wartungsschritt : INotifyPropertyChanged, IObjectWithChangeTracker, IRMEntity, IPrimaryKeyUpdated, IValidation
    {
        /// <summary>
        /// The dictionary is created here so IsPrimaryKeyUpdated starts from an empty set of
        /// changes, and UniqueKey is given the entity set name it belongs to.
        /// </summary>
        public Wartungsschritt()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "Wartungsschritt";
        }

        [DataMember()]
        public System.Data.Entity.Core.EntityKey UniqueKey { get; set; }

        private int _iD;

        [DataMember]
        public int ID
        {
            get { return _iD; }
            set
            {
                // Assigning the same value does nothing, so the entity is not marked Modified and
                // no key change is recorded.
                if (_iD != value)
                {
                    //PrimaryKey Update (ChangeTracking)
                    if (ChangeTracker.ChangeTrackingEnabled &&
                        ChangeTracker.State != ObjectState.Added)
                    {
                        // Key changes are only logged for entities that are tracked and not newly
                        // Added, since a new entity's key is simply assigned. The dictionary is
                        // rebuilt if it is null, because its setter is public and DataContract
                        // deserialization does not run the constructor.
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        // OriginalValue is captured only on the first change and later changes
                        // only overwrite NewValue. For example, 5 → 7 → 9 leaves Original 5 and
                        // New 9.
                        if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "ID";
                            primaryKeyChangeInfo.OriginalValue = _iD;
                            PrimaryKeyChangeInfos.Add("ID", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    //PrimaryKey Update End

                    _iD = value;
                    // Besides raising PropertyChanged, this moves the tracker to Modified unless
                    // the entity is Added or Deleted.
                    OnPropertyChanged("ID");
                }
            }
        }

        private int _iD_Wartung;

        [DataMember]
        public int ID_Wartung
        {
            get { return _iD_Wartung; }
            set
            {
                if (_iD_Wartung != value)
                {
                    // The old foreign key value is handed to the tracker before the field is
                    // overwritten.
                    ChangeTracker.RecordOriginalValue("ID_Wartung", _iD_Wartung);
                    // If the new foreign key no longer matches the loaded parent, the reference is
                    // dropped so the key and the navigation cannot disagree. Setting Wartung to
                    // null runs FixupWartung, which removes this step from the old parent's
                    // collection. This is skipped while deserializing, when the graph is still
                    // being rebuilt.
                    if (!IsDeserializing && Wartung != null && Wartung.ID != value)
                    {
                        Wartung = null;
                    }
                    _iD_Wartung = value;
                    OnPropertyChanged("ID_Wartung");
                }
            }
        }

        private string _beschreibung;

        [DataMember]
        public string Beschreibung
        {
            get { return _beschreibung; }
            set
            {
                if (_beschreibung != value)
                {
                    _beschreibung = value;
                    OnPropertyChanged("Beschreibung");
                }
            }
        }

        private Nullable<int> _vorgabezeit;

        [DataMember]
        public Nullable<int> Vorgabezeit
        {
            get { return _vorgabezeit; }
            set
            {
                // Nullable comparison treats null and a value as different, so clearing the time
                // counts as a change.
                if (_vorgabezeit != value)
                {
                    _vorgabezeit = value;
                    OnPropertyChanged("Vorgabezeit");
                }
            }
        }

        private string _material;

        [DataMember]
        public string Material
        {
            get { return _material; }
            set
            {
                if (_material != value)
                {
                    _material = value;
                    OnPropertyChanged("Material");
                }
            }
        }

        /// <summary>
        /// Validate rejects -1 here; no other value is checked.
        /// </summary>
        private int _position;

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

        private string _name;

        [DataMember]
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        private Wartung _wartung;

        [DataMember]
        public Wartung Wartung
        {
            get { return _wartung; }
            set
            {
                // Reference comparison, so assigning a different object with the same ID still
                // counts as a change. The old value is passed to FixupWartung so this step can be
                // detached from it. OnNavigationPropertyChanged raises the event without changing
                // the tracker state.
                if (!object.ReferenceEquals(_wartung, value))
                {
                    var previousValue = _wartung;
                    _wartung = value;
                    FixupWartung(previousValue);
                    OnNavigationPropertyChanged("Wartung");
                }
            }
        }

        private TrackableCollection<Wartungsabbildung> _wartungsabbildung;

        [DataMember]
        public TrackableCollection<Wartungsabbildung> Wartungsabbildung
        {
            get
            {
                // The collection is created lazily and wired to FixupWartungsabbildung, so adds
                // and removes through it keep each child's back reference in step.
                if (_wartungsabbildung == null)
                {
                    _wartungsabbildung = new TrackableCollection<Wartungsabbildung>();
                    _wartungsabbildung.CollectionChanged += FixupWartungsabbildung;
                }
                return _wartungsabbildung;
            }
            set
            {
                if (!object.ReferenceEquals(_wartungsabbildung, value))
                {
                    // Replacing the whole collection while tracking is on would bypass the
                    // per-item addition and removal records, so it is refused. Otherwise the
                    // handler is moved from the old collection to the new one, and the old
                    // collection stops updating this entity.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }

                    if (_wartungsabbildung != null)
                    {
                        _wartungsabbildung.CollectionChanged -= FixupWartungsabbildung;
                    }
                    _wartungsabbildung = value;
                    if (_wartungsabbildung != null)
                    {
                        _wartungsabbildung.CollectionChanged += FixupWartungsabbildung;
                    }
                    OnNavigationPropertyChanged("Wartungsabbildung");
                }
            }
        }

        private TrackableCollection<Wartungsdokument> _wartungsdokument;

        [DataMember]
        public TrackableCollection<Wartungsdokument> Wartungsdokument
        {
            get
            {
                // Same lazy creation and fixup wiring as Wartungsabbildung, here for document
                // children.
                if (_wartungsdokument == null)
                {
                    _wartungsdokument = new TrackableCollection<Wartungsdokument>();
                    _wartungsdokument.CollectionChanged += FixupWartungsdokument;
                }
                return _wartungsdokument;
            }
            set
            {
                if (!object.ReferenceEquals(_wartungsdokument, value))
                {
                    // Same rule as for Wartungsabbildung: no wholesale replacement while tracking
                    // is on.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }

                    if (_wartungsdokument != null)
                    {
                        _wartungsdokument.CollectionChanged -= FixupWartungsdokument;
                    }
                    _wartungsdokument = value;
                    if (_wartungsdokument != null)
                    {
                        _wartungsdokument.CollectionChanged += FixupWartungsdokument;
                    }
                    OnNavigationPropertyChanged("Wartungsdokument");
                }
            }
        }

        #region "IPrimaryKeyUpdated" Member

        /// <summary>
        /// True once at least one key property has been recorded as changed; false for a null or
        /// empty dictionary.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
        }

        /// <summary>
        /// Informationen über die geänderten PrimaryKey-Properties
        /// </summary>
        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

        #endregion

        #region "INotifyPropertyChanged" Member

        /// <summary>
        /// Added and Deleted are left as they are, so a new or deleted entity is not downgraded to
        /// Modified by a field edit.
        /// </summary>
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // EntityKeys werden nicht geänderte, während das Objekt neu erstellt bzw. gelöscht wird
            if (ChangeTracker.State != ObjectState.Added &&
                ChangeTracker.State != ObjectState.Deleted)
            {
                ChangeTracker.State = ObjectState.Modified;
            }
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Relationship changes do not touch the state. They are recorded through OriginalValues
        /// and the collection records in the fixup methods.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Explicit interface implementation: subscribers must go through INotifyPropertyChanged to
        /// attach handlers.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

        private event PropertyChangedEventHandler _propertyChanged;

        #endregion

        #region "IObjectWithChangeTracker" Member

        private ObjectChangeTracker _changeTracker;

        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // The tracker is created on first access and hooked up so that a change to Deleted
                // clears the navigation properties.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // The state-changing handler is moved from the old tracker to the new one, so a
                // replaced tracker no longer triggers this entity.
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

        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            // Only a change to Deleted matters. Clearing the navigations detaches this step from
            // its parent and releases the children before deletion.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        #endregion

        #region "Serialisierungsinformationen"

        protected bool IsDeserializing { get; private set; }

        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            // While this flag is set, every fixup method returns at once, so member-by-member
            // restoration does not rewire relationships.
            IsDeserializing = true;
        }

        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Deserialized entities leave here with tracking enabled, so every later edit is
            // recorded.
            ChangeTracker.ChangeTrackingEnabled = true;
        }

        #endregion

        #region "Navigationseigenschaften löschen"
        protected virtual void ClearNavigationProperties()
        {
            // Each reset goes through the property setter or the collection, so the same fixup
            // handlers that keep both sides consistent are run.
            Wartung = null;
            Wartungsabbildung.Clear();
            Wartungsdokument.Clear();
        }
        #endregion

        #region "FixUp-Methoden (Navigationsecorrection)"
        private void FixupWartung(Wartung previousValue)
        {
            // serialization have this code, don't need to execute
            if (IsDeserializing)
            {
                return;
            }

            // The Contains checks stop this step from being listed twice in a parent's collection.
            if (previousValue != null && previousValue.Wartungsschritt.Contains(this))
            {
                previousValue.Wartungsschritt.Remove(this);
            }

            if (Wartung != null)
            {
                if (!Wartung.Wartungsschritt.Contains(this))
                {
                    Wartung.Wartungsschritt.Add(this);
                }
                // Keeps the foreign key in step with the parent. For example, with parent ID 12
                // and ID_Wartung 3, ID_Wartung becomes 12. Because Wartung.ID then equals the new
                // value, the ID_Wartung setter leaves the reference in place.
                if (ID_Wartung != Wartung.ID)
                {
                    ID_Wartung = Wartung.ID;
                } 
            }

            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // If the parent is set back to its recorded original, the entry is removed so the
                // relationship no longer shows as changed. Otherwise the previous parent is
                // recorded. For example, A → B records A, and B → A removes the entry.
                if (ChangeTracker.OriginalValues.ContainsKey("Wartung")
                    && ChangeTracker.OriginalValues["Wartung"] == Wartung)
                {
                    ChangeTracker.OriginalValues.Remove("Wartung");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Wartung", previousValue);
                }
                // A parent attached to a tracked step is made to track as well, so its own changes
                // are not lost.
                if (Wartung != null && !Wartung.ChangeTracker.ChangeTrackingEnabled)
                {
                    Wartung.StartTracking();
                }
            }
        }

        private void FixupWartungsabbildung(object sender, NotifyCollectionChangedEventArgs e)
        {
            // serialization have this code, don't need to execute
            if (IsDeserializing)
            {
                return;
            }

            if (e.NewItems != null)
            {
                // Every added child gets its back reference set to this step. When this step is
                // tracked, the child starts tracking and the addition is recorded.
                foreach (Wartungsabbildung item in e.NewItems)
                {
                    item.Wartungsschritt = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Wartungsabbildung", item);
                    }
                }
            }

            if (e.OldItems != null)
            {
                foreach (Wartungsabbildung item in e.OldItems)
                {
                    // The back reference is only cleared if it still points here, so a child
                    // already moved to another step keeps its new owner.
                    if (ReferenceEquals(item.Wartungsschritt, this))
                    {
                        item.Wartungsschritt = null;
                    }
                    // A removal is recorded even when the back reference was not cleared.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Wartungsabbildung", item);
                    }
                }
            }
        }

        private void FixupWartungsdokument(object sender, NotifyCollectionChangedEventArgs e)
        {
            // serialization have this code, don't need to execute
            if (IsDeserializing)
            {
                return;
            }

            if (e.NewItems != null)
            {
                // Mirrors the Wartungsabbildung handling: set the back reference, start tracking
                // the child, and record the addition.
                foreach (Wartungsdokument item in e.NewItems)
                {
                    item.Wartungsschritt = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Wartungsdokument", item);
                    }
                }
            }

            if (e.OldItems != null)
            {
                foreach (Wartungsdokument item in e.OldItems)
                {
                    // As above, only a back reference that still points here is cleared.
                    if (ReferenceEquals(item.Wartungsschritt, this))
                    {
                        item.Wartungsschritt = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Wartungsdokument", item);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Initialisierung der Validierung
        /// </summary>
        /// <returns>Ergebnis der Validierung mit den gefundenen Fehlern</returns>
        public ValidationResult Validate()
        {
            // IsValidated is only ever set to false in this method; its starting value comes from
            // ValidationResult.
            ValidationResult result = new ValidationResult();

            // Only exactly -1 is rejected; other negative positions pass.
            if (Position == -1)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("MCS003", "Position ist ungülitg!"));
            }

            // Name must hold 1 to 50 characters. A 51-character name adds MCS001, while the other
            // checks still run.
            if (string.IsNullOrEmpty(Name) || Name.Length > 50)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("MCS001", "Name ist ungültig!"));
            }

            // Beschreibung must hold 1 to 300 characters, otherwise MCS002 is added.
            if (string.IsNullOrEmpty(Beschreibung) || Beschreibung.Length > 300)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("MCS002", "Beschreibung ist ungültig!"));
            }

            return result;
        }
    }
}
