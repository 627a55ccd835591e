    /*
     * Instandhaltungsmaßnahme is a self-tracking entity. It keeps scalar columns, three single
     * references and two child collections consistent with each other, and it logs edits in an
     * ObjectChangeTracker. Assigning a reference runs the matching Fixup method: this copies the
     * related ID into the foreign-key property, updates the other side of the link and records the
     * previous reference as an original value. Assigning a foreign key does the reverse: it drops
     * a loaded reference whose ID no longer matches. While the serializer is filling the object,
     * IsDeserializing turns off this fixup logic; when it finishes, OnDeserializedMethod switches
     * tracking on.
     */
    using System;
    using System.Data.Entity.Core;
    using System.Runtime.Serialization;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    
namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// IsReference = true keeps object identity in the serialized graph, so the back-links between
    /// this object and its children and parent do not loop. The KnownType list lets
    /// DataContractSerializer accept the related entity types.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(Instandhaltung_Historie))]
    [KnownType(typeof(Zuordnung_Ersatzteil_Instandhaltungsmaßnahme))]
    [KnownType(typeof(Reparaturtext))]
    [KnownType(typeof(Wartungsschritt))]
    [KnownType(typeof(Instandhaltungsauftrag))]
    public class Instandhaltungsmaßnahme : IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// The dictionary starts empty, so IsPrimaryKeyUpdated returns false until a tracked ID
        /// change happens. The EntityKey gets only its entity set name here.
        /// </summary>
        public Instandhaltungsmaßnahme()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "Instandhaltungsmaßnahme";
        }

        #region Primitive Properties
    
        [DataMember]
        public EntityKey UniqueKey
        {
            get;
            set;
        }
        [DataMember]
        public int ID
        {
            get
            {
                return _iD;
            }
            // A key change is logged only while tracking is enabled and the entity is not Added.
            // The first change creates the entry with the old value, and later changes only move
            // NewValue. For example, 5 → 7 → 9 leaves OriginalValue 5 and NewValue 9. Setting it
            // back to 5 keeps the entry, so IsPrimaryKeyUpdated stays true.
            set
            {
                if (_iD != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // PrimaryKeyChangeInfos is a public, serialized property, so it can be
                        // null here even though the constructor creates it.
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
    
                        PrimaryKeyChangeInfo primaryKeyChange = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                        {
                            primaryKeyChange = PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {
                            primaryKeyChange = new PrimaryKeyChangeInfo();
                            primaryKeyChange.PropertyName = "ID";
                            primaryKeyChange.OriginalValue = _iD;
                            PrimaryKeyChangeInfos.Add("ID", primaryKeyChange);
                        }
                        primaryKeyChange.NewValue = value;
                    }
                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        [DataMember]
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
                    // The old key is handed to the tracker before the field changes.
                    ChangeTracker.RecordOriginalValue("ID_Instandhaltungsauftrag", _iD_Instandhaltungsauftrag);
                    // A loaded parent with a different ID is detached so that the reference and
                    // the key cannot disagree. Setting it to null runs
                    // FixupInstandhaltungsauftrag, which removes this object from that parent's
                    // collection. That fixup does not touch this int key when the reference is
                    // null, so the assignment below wins.
                    if (!IsDeserializing)
                    {
                        if (Instandhaltungsauftrag != null && Instandhaltungsauftrag.ID != value)
                        {
                            Instandhaltungsauftrag = null;
                        }
                    }
                    _iD_Instandhaltungsauftrag = value;
                    OnPropertyChanged("ID_Instandhaltungsauftrag");
                }
            }
        }
        private int _iD_Instandhaltungsauftrag;
    
        /// <summary>
        /// ID_User has no navigation property and no original-value record. A change only marks the
        /// entity Modified through OnPropertyChanged.
        /// </summary>
        [DataMember]
        public Nullable<int> ID_User
        {
            get
            {
                return _iD_User;
            }
            set
            {
                if (_iD_User != value)
                {
                    _iD_User = value;
                    OnPropertyChanged("ID_User");
                }
            }
        }
        private Nullable<int> _iD_User;
    
        [DataMember]
        public Nullable<int> ID_Wartungsschritt
        {
            get
            {
                return _iD_Wartungsschritt;
            }
            set
            {
                if (_iD_Wartungsschritt != value)
                {
                    // The same reference check as for ID_Instandhaltungsauftrag applies. Clearing
                    // Wartungsschritt here runs FixupWartungsschritt, which first sets this key to
                    // null through a nested set. The assignment below then stores the requested
                    // value.
                    ChangeTracker.RecordOriginalValue("ID_Wartungsschritt", _iD_Wartungsschritt);
                    if (!IsDeserializing)
                    {
                        if (Wartungsschritt != null && Wartungsschritt.ID != value)
                        {
                            Wartungsschritt = null;
                        }
                    }
                    _iD_Wartungsschritt = value;
                    OnPropertyChanged("ID_Wartungsschritt");
                }
            }
        }
        private Nullable<int> _iD_Wartungsschritt;
    
        [DataMember]
        public string VerbrauchtesMaterial
        {
            get
            {
                return _verbrauchtesMaterial;
            }
            // Plain scalar setters raise PropertyChanged only when the value really differs.
            // String != compares content, so assigning an equal string does not mark the entity
            // Modified.
            set
            {
                if (_verbrauchtesMaterial != value)
                {
                    _verbrauchtesMaterial = value;
                    OnPropertyChanged("VerbrauchtesMaterial");
                }
            }
        }
        private string _verbrauchtesMaterial;
    
        [DataMember]
        public Nullable<int> Dauer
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
        private Nullable<int> _dauer;
    
        [DataMember]
        public string Freitext
        {
            get
            {
                return _freitext;
            }
            set
            {
                if (_freitext != value)
                {
                    _freitext = value;
                    OnPropertyChanged("Freitext");
                }
            }
        }
        private string _freitext;
    
        [DataMember]
        public Nullable<System.DateTime> AbgeschlossenAm
        {
            get
            {
                return _abgeschlossenAm;
            }
            set
            {
                if (_abgeschlossenAm != value)
                {
                    _abgeschlossenAm = value;
                    OnPropertyChanged("AbgeschlossenAm");
                }
            }
        }
        private Nullable<System.DateTime> _abgeschlossenAm;
    
        [DataMember]
        public Nullable<bool> Abgeschlossen
        {
            get
            {
                return _abgeschlossen;
            }
            set
            {
                if (_abgeschlossen != value)
                {
                    _abgeschlossen = value;
                    OnPropertyChanged("Abgeschlossen");
                }
            }
        }
        private Nullable<bool> _abgeschlossen;
    
        [DataMember]
        public Nullable<int> ID_Reparaturtext
        {
            get
            {
                return _iD_Reparaturtext;
            }
            set
            {
                if (_iD_Reparaturtext != value)
                {
                    ChangeTracker.RecordOriginalValue("ID_Reparaturtext", _iD_Reparaturtext);
                    // Trace for changing the key from 3 to 4 while Reparaturtext.ID is 3.
                    // Reparaturtext is set to null, and FixupReparaturtext then sets
                    // ID_Reparaturtext to null in a nested call. That nested call raises
                    // "ID_Reparaturtext" once. The outer set then stores 4 and raises it again.
                    if (!IsDeserializing)
                    {
                        if (Reparaturtext != null && Reparaturtext.ID != value)
                        {
                            Reparaturtext = null;
                        }
                    }
                    _iD_Reparaturtext = value;
                    OnPropertyChanged("ID_Reparaturtext");
                }
            }
        }
        private Nullable<int> _iD_Reparaturtext;
    
        [DataMember]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        private string _name;
    
        [DataMember]
        public string Beschreibung
        {
            get
            {
                return _beschreibung;
            }
            set
            {
                if (_beschreibung != value)
                {
                    _beschreibung = value;
                    OnPropertyChanged("Beschreibung");
                }
            }
        }
        private string _beschreibung;

        #endregion
        #region Navigation Properties
    
        [DataMember]
        public Instandhaltungsauftrag Instandhaltungsauftrag
        {
            get
            {
                return _instandhaltungsauftrag;
            }
            set
            {
                // The reference is compared, not the content, so assigning an equal but separate
                // object still runs the fixup.
                if (!ReferenceEquals(_instandhaltungsauftrag, value))
                {
                    var previousValue = _instandhaltungsauftrag;
                    _instandhaltungsauftrag = value;
                    // The fixup runs before the notification, so listeners already see the updated
                    // foreign key and parent collection.
                    FixupInstandhaltungsauftrag(previousValue);
                    OnNavigationPropertyChanged("Instandhaltungsauftrag");
                }
            }
        }
        private Instandhaltungsauftrag _instandhaltungsauftrag;
    
        [DataMember]
        public TrackableCollection<Instandhaltung_Historie> Instandhaltung_Historie
        {
            // The getter creates the collection on first access and hooks the fixup handler, so
            // callers such as ClearNavigationProperties never see null.
            get
            {
                if (_instandhaltung_Historie == null)
                {
                    _instandhaltung_Historie = new TrackableCollection<Instandhaltung_Historie>();
                    _instandhaltung_Historie.CollectionChanged += FixupInstandhaltung_Historie;
                }
                return _instandhaltung_Historie;
            }
            set
            {
                if (!ReferenceEquals(_instandhaltung_Historie, value))
                {
                    // Replacing the whole collection is refused while tracking is on, because the
                    // replacement would not be recorded as item additions and removals.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    // The handler moves from the old collection to the new one. Items that are
                    // already in the new collection do not raise CollectionChanged, so their
                    // back-references are not set by this assignment.
                    if (_instandhaltung_Historie != null)
                    {
                        _instandhaltung_Historie.CollectionChanged -= FixupInstandhaltung_Historie;
                    }
                    _instandhaltung_Historie = value;
                    if (_instandhaltung_Historie != null)
                    {
                        _instandhaltung_Historie.CollectionChanged += FixupInstandhaltung_Historie;
                    }
                    OnNavigationPropertyChanged("Instandhaltung_Historie");
                }
            }
        }
        private TrackableCollection<Instandhaltung_Historie> _instandhaltung_Historie;
    
        [DataMember]
        public TrackableCollection<Zuordnung_Ersatzteil_Instandhaltungsmaßnahme> Zuordnung_Ersatzteil_Instandhaltungsmaßnahme
        {
            get
            {
                if (_zuordnung_Ersatzteil_Instandhaltungsmaßnahme == null)
                {
                    _zuordnung_Ersatzteil_Instandhaltungsmaßnahme = new TrackableCollection<Zuordnung_Ersatzteil_Instandhaltungsmaßnahme>();
                    _zuordnung_Ersatzteil_Instandhaltungsmaßnahme.CollectionChanged += FixupZuordnung_Ersatzteil_Instandhaltungsmaßnahme;
                }
                return _zuordnung_Ersatzteil_Instandhaltungsmaßnahme;
            }
            set
            {
                // This follows the same replace rules as Instandhaltung_Historie: it is refused
                // while tracking, and the handler moves to the new collection.
                if (!ReferenceEquals(_zuordnung_Ersatzteil_Instandhaltungsmaßnahme, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    if (_zuordnung_Ersatzteil_Instandhaltungsmaßnahme != null)
                    {
                        _zuordnung_Ersatzteil_Instandhaltungsmaßnahme.CollectionChanged -= FixupZuordnung_Ersatzteil_Instandhaltungsmaßnahme;
                    }
                    _zuordnung_Ersatzteil_Instandhaltungsmaßnahme = value;
                    if (_zuordnung_Ersatzteil_Instandhaltungsmaßnahme != null)
                    {
                        _zuordnung_Ersatzteil_Instandhaltungsmaßnahme.CollectionChanged += FixupZuordnung_Ersatzteil_Instandhaltungsmaßnahme;
                    }
                    OnNavigationPropertyChanged("Zuordnung_Ersatzteil_Instandhaltungsmaßnahme");
                }
            }
        }
        private TrackableCollection<Zuordnung_Ersatzteil_Instandhaltungsmaßnahme> _zuordnung_Ersatzteil_Instandhaltungsmaßnahme;
    
        [DataMember]
        public Reparaturtext Reparaturtext
        {
            get
            {
                return _reparaturtext;
            }
            set
            {
                // FixupReparaturtext copies the new ID into ID_Reparaturtext, or sets the key to
                // null when the reference is cleared.
                if (!ReferenceEquals(_reparaturtext, value))
                {
                    var previousValue = _reparaturtext;
                    _reparaturtext = value;
                    FixupReparaturtext(previousValue);
                    OnNavigationPropertyChanged("Reparaturtext");
                }
            }
        }
        private Reparaturtext _reparaturtext;
    
        [DataMember]
        public Wartungsschritt Wartungsschritt
        {
            get
            {
                return _wartungsschritt;
            }
            set
            {
                // FixupWartungsschritt copies the new ID into ID_Wartungsschritt, or sets the key
                // to null when the reference is cleared.
                if (!ReferenceEquals(_wartungsschritt, value))
                {
                    var previousValue = _wartungsschritt;
                    _wartungsschritt = value;
                    FixupWartungsschritt(previousValue);
                    OnNavigationPropertyChanged("Wartungsschritt");
                }
            }
        }
        private Wartungsschritt _wartungsschritt;

        #endregion
        #region Primary Key Update
        /// <summary>
        /// A null dictionary counts as no key change. Any entry, even one whose new value equals
        /// the original, counts as a change.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return (PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0);
        }
    
        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos
        {
            get;
            set;
        }
        #endregion

        #region ChangeTracking
    
        /// <summary>
        /// Added and Deleted are kept as they are, because a new or deleted row is still only
        /// inserted or removed. Every other state becomes Modified. This check does not look at
        /// ChangeTrackingEnabled.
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

        /// <summary>
        /// Navigation changes raise the event but leave State alone. The Fixup methods record them
        /// in OriginalValues and the collection records instead.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// The event is implemented explicitly, so subscribers must go through the
        /// INotifyPropertyChanged interface. Handlers are kept in the private _propertyChanged
        /// field.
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
        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            // The getter creates a tracker on first use, so it never returns null. Even after null
            // was assigned, the next read builds a fresh tracker with the handler attached.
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
                // Moving the subscription keeps HandleObjectStateChanging attached to exactly the
                // current tracker. This matters when the serializer assigns a deserialized
                // tracker.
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
    
        /// <summary>
        /// When this entity is about to become Deleted, all links are cut. This detaches it from
        /// its parent and its children and resets the nullable foreign keys.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
    
        /// <summary>
        /// The signature matches ObjectStateChanging handlers. When the observed object moves to
        /// Deleted, this entity is marked deleted as well.
        /// </summary>
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }

        /// <summary>
        /// This flag is true only between OnDeserializingMethod and OnDeserializedMethod. During
        /// that time it stops Fixup methods and key setters from changing related objects while the
        /// graph is still being filled.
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
            IsDeserializing = false;
            // Tracking starts once the object is complete. From then on, edits are recorded and
            // the ID setter's key-change logging becomes active.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    
        /// <summary>
        /// Each step goes through its setter and fixup. Clearing Reparaturtext and Wartungsschritt
        /// also sets their keys to null. Clearing Instandhaltungsauftrag keeps
        /// ID_Instandhaltungsauftrag, because that int key is only written when a parent is
        /// present.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
            Instandhaltungsauftrag = null;
            Instandhaltung_Historie.Clear();
            Zuordnung_Ersatzteil_Instandhaltungsmaßnahme.Clear();
            Reparaturtext = null;
            Wartungsschritt = null;
        }

        #endregion

        #region Association Fixup
    
        private void FixupInstandhaltungsauftrag(Instandhaltungsauftrag previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            // The Contains checks keep the two sides from removing an absent entry or adding this
            // object a second time.
            if (previousValue != null && previousValue.Instandhaltungsmaßnahme.Contains(this))
            {
                previousValue.Instandhaltungsmaßnahme.Remove(this);
            }
    
            if (Instandhaltungsauftrag != null)
            {
                if (!Instandhaltungsauftrag.Instandhaltungsmaßnahme.Contains(this))
                {
                    Instandhaltungsauftrag.Instandhaltungsmaßnahme.Add(this);
                }
    
                // The key is copied only when a parent is set. It is also written after the
                // parent's collection is updated.
                ID_Instandhaltungsauftrag = Instandhaltungsauftrag.ID;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // If the reference returns to the recorded original, the entry is removed, so the
                // tracker sees no change. Example: A → B records A; then B → A finds A stored,
                // matches it and deletes the entry.
                if (ChangeTracker.OriginalValues.ContainsKey("Instandhaltungsauftrag")
                    && (ChangeTracker.OriginalValues["Instandhaltungsauftrag"] == Instandhaltungsauftrag))
                {
                    ChangeTracker.OriginalValues.Remove("Instandhaltungsauftrag");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Instandhaltungsauftrag", previousValue);
                }
                // A newly attached parent starts tracking too, so its later edits are recorded
                // alongside this entity's.
                if (Instandhaltungsauftrag != null && !Instandhaltungsauftrag.ChangeTracker.ChangeTrackingEnabled)
                {
                    Instandhaltungsauftrag.StartTracking();
                }
            }
        }
    
        /// <summary>
        /// Unlike the parent fixup, this one has no collection on the other side to update. It only
        /// syncs ID_Reparaturtext and records the original reference.
        /// </summary>
        private void FixupReparaturtext(Reparaturtext previousValue, bool skipKeys = false)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (Reparaturtext != null)
            {
                ID_Reparaturtext = Reparaturtext.ID;
            }
            else if (!skipKeys)
            {
                // Clearing the reference sets the nullable key to null, unless skipKeys is true.
                ID_Reparaturtext = default(Nullable<Int32>);
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("Reparaturtext")
                    && (ChangeTracker.OriginalValues["Reparaturtext"] == Reparaturtext))
                {
                    ChangeTracker.OriginalValues.Remove("Reparaturtext");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Reparaturtext", previousValue);
                }
                if (Reparaturtext != null && !Reparaturtext.ChangeTracker.ChangeTrackingEnabled)
                {
                    Reparaturtext.StartTracking();
                }
            }
        }
    
        /// <summary>
        /// This works like FixupReparaturtext, but for Wartungsschritt and ID_Wartungsschritt.
        /// </summary>
        private void FixupWartungsschritt(Wartungsschritt previousValue, bool skipKeys = false)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (Wartungsschritt != null)
            {
                ID_Wartungsschritt = Wartungsschritt.ID;
            }
            else if (!skipKeys)
            {
                ID_Wartungsschritt = default(Nullable<Int32>);
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("Wartungsschritt")
                    && (ChangeTracker.OriginalValues["Wartungsschritt"] == Wartungsschritt))
                {
                    ChangeTracker.OriginalValues.Remove("Wartungsschritt");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Wartungsschritt", previousValue);
                }
                if (Wartungsschritt != null && !Wartungsschritt.ChangeTracker.ChangeTrackingEnabled)
                {
                    Wartungsschritt.StartTracking();
                }
            }
        }
    
        /// <summary>
        /// This handles CollectionChanged for Instandhaltung_Historie. Added items get this object
        /// as their back-reference. When tracking is on, each added item starts tracking and the
        /// addition is recorded.
        /// </summary>
        private void FixupInstandhaltung_Historie(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (e.NewItems != null)
            {
                foreach (Instandhaltung_Historie item in e.NewItems)
                {
                    item.Instandhaltungsmaßnahme = this;
                
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Instandhaltung_Historie", item);
                    }
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Instandhaltung_Historie item in e.OldItems)
                {
                    // The back-reference is cleared only if it still points here. An item that was
                    // already moved to another Instandhaltungsmaßnahme keeps its new owner.
                    if (ReferenceEquals(item.Instandhaltungsmaßnahme, this))
                    {
                        item.Instandhaltungsmaßnahme = null;
                    }
                
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        // Removals are recorded whether or not the back-reference was cleared
                        // above.
                        ChangeTracker.RecordRemovalFromCollectionProperties("Instandhaltung_Historie", item);
                    }
                }
            }
        }
    
        /// <summary>
        /// This is the same add and remove handling as FixupInstandhaltung_Historie, applied to the
        /// Zuordnung_Ersatzteil_Instandhaltungsmaßnahme collection and recorded under that property
        /// name.
        /// </summary>
        private void FixupZuordnung_Ersatzteil_Instandhaltungsmaßnahme(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (e.NewItems != null)
            {
                foreach (Zuordnung_Ersatzteil_Instandhaltungsmaßnahme item in e.NewItems)
                {
                    item.Instandhaltungsmaßnahme = this;
                
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Zuordnung_Ersatzteil_Instandhaltungsmaßnahme", item);
                    }
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Zuordnung_Ersatzteil_Instandhaltungsmaßnahme item in e.OldItems)
                {
                    // Items already reassigned to a different owner keep that owner. Only links
                    // still pointing to this object are set to null.
                    if (ReferenceEquals(item.Instandhaltungsmaßnahme, this))
                    {
                        item.Instandhaltungsmaßnahme = null;
                    }
                
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Zuordnung_Ersatzteil_Instandhaltungsmaßnahme", item);
                    }
                }
            }
        }

        #endregion

    }
}
