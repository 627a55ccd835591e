/*
 * Holds one production booking row as a self-tracking entity: time stamps, durations, quantities,
 * the workstation it is booked on and three related collections. Every scalar setter funnels into
 * OnPropertyChanged, which flips the shared ObjectChangeTracker to Modified, while navigation
 * setters and collection events run the Fixup methods that keep the other side of each
 * relationship consistent and record additions, removals and original values on that tracker. The
 * ID setter also logs original and new key values in PrimaryKeyChangeInfos, which
 * IsPrimaryKeyUpdated reads. While data-contract deserialization runs, IsDeserializing suppresses
 * all fixup work, and OnDeserializedMethod then switches tracking on. When the tracker moves to
 * Deleted, all navigation properties are cleared, and children of two collections are hooked to
 * the tracker's state event for cascade delete.
 */
namespace RENRILIO.Model.Shared {
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Data.Entity.Core;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// Es werden Produktionszeiten von Maschinenbediener durch den Realmodus erfasst. Diese Informationen werden in dieser Tabelle abgelegt.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(WORKSTATION))]
    [KnownType(typeof(Buchungssatz_Produktion_Menge))]
    [KnownType(typeof(Ressource))]
    [KnownType(typeof(Zuordnung_Buchungssatz_Plandata))]
    public class Buchungssatz_Produktion : IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// Creates the key-change dictionary up front and gives UniqueKey only its entity set name;
        /// no key values are put into the EntityKey here.
        /// </summary>
        public Buchungssatz_Produktion()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "Buchungssatz_Produktion";
        }
    
        /// <summary>
        /// Serialized with the entity; only EntitySetName is filled by this class, so any key
        /// values must come from elsewhere.
        /// </summary>
        [DataMember]
        public EntityKey UniqueKey { get; set; }
    
        #region Primitive Properties
    
        /// <summary>
        /// ID der Zeilenbuchung für Produktionszeiten
        /// </summary>
        [DataMember]
        public int ID
        {
            get
            {
                return _iD;
            }
            set
            {
                // The equality guard means assigning the same ID again neither records a key
                // change nor marks the entity Modified.
                if(_iD != value)
                {
                    // Key changes are only logged while tracking is on and the entity is not
                    // Added, because an added row has no stored key whose old value would matter.
                    if(ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // The dictionary can be null when a null was assigned or after
                        // deserialization, since the data contract serializer does not run the
                        // constructor.
                        if(PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<String, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        // Only the first change creates the entry and captures OriginalValue;
                        // later changes overwrite NewValue alone. Example: ID 5 set to 7 then to 9
                        // leaves OriginalValue 5 and NewValue 9, and setting it back to 5 keeps
                        // the entry, so IsPrimaryKeyUpdated stays true.
                        if(PrimaryKeyChangeInfos.ContainsKey("ID"))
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
                    _iD = value;
                    // Besides raising the event, this marks the entity Modified unless it is Added
                    // or Deleted.
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        /// <summary>
        /// Zeitstempel des Beginn der Zeile
        /// </summary>
        [DataMember]
        public global::System.DateTime Start
        {
            get
            {
                return _start;
            }
            set
            {
                // Like every scalar setter, an unchanged value returns early so the entity is not
                // marked Modified without a real change.
                if (_start != value)
                {
                    _start = value;
                    OnPropertyChanged("Start");
                }
            }
        }
        private global::System.DateTime _start;
    
        /// <summary>
        /// Zeitstempel des Ende der Zeile
        /// </summary>
        [DataMember]
        public global::System.DateTime Ende
        {
            get
            {
                return _ende;
            }
            set
            {
                if (_ende != value)
                {
                    _ende = value;
                    OnPropertyChanged("Ende");
                }
            }
        }
        private global::System.DateTime _ende;
    
        /// <summary>
        /// Anzahl Millisekunden rüsten
        /// </summary>
        [DataMember]
        public int ZeitInRuesten
        {
            get
            {
                return _zeitInRuesten;
            }
            set
            {
                if (_zeitInRuesten != value)
                {
                    _zeitInRuesten = value;
                    OnPropertyChanged("ZeitInRuesten");
                }
            }
        }
        private int _zeitInRuesten;
    
        /// <summary>
        /// Anzahl Millisekunden Produzieren
        /// </summary>
        [DataMember]
        public int ZeitInProduktion
        {
            get
            {
                return _zeitInProduktion;
            }
            set
            {
                if (_zeitInProduktion != value)
                {
                    _zeitInProduktion = value;
                    OnPropertyChanged("ZeitInProduktion");
                }
            }
        }
        private int _zeitInProduktion;
    
        /// <summary>
        /// Anzahl Millisekunden im Stillstand
        /// </summary>
        [DataMember]
        public int ZeitInUnterbrechung
        {
            get
            {
                return _zeitInUnterbrechung;
            }
            set
            {
                if (_zeitInUnterbrechung != value)
                {
                    _zeitInUnterbrechung = value;
                    OnPropertyChanged("ZeitInUnterbrechung");
                }
            }
        }
        private int _zeitInUnterbrechung;
    
        /// <summary>
        /// Anzahl Millisekunden im Stillstand aufgrund Werkzeugrüsten
        /// </summary>
        [DataMember]
        public Nullable<int> ZeitInUnterbrechungWKZBedingt
        {
            get
            {
                return _zeitInUnterbrechungWKZBedingt;
            }
            set
            {
                // Nullable comparison treats null and 0 as different, so switching from null to 0
                // counts as a change and marks the entity Modified.
                if (_zeitInUnterbrechungWKZBedingt != value)
                {
                    _zeitInUnterbrechungWKZBedingt = value;
                    OnPropertyChanged("ZeitInUnterbrechungWKZBedingt");
                }
            }
        }
        private Nullable<int> _zeitInUnterbrechungWKZBedingt;
    
        /// <summary>
        /// Definiert auf welches Bearbeitungszentrum die Zeilenbuchung fertigungstechnisch gebucht wird.
        /// </summary>
        [DataMember]
        public short VTTERMNUM
        {
            get
            {
                return _vTTERMNUM;
            }
            set
            {
                // This is the foreign key behind WORKSTATION, so it must stay consistent with that
                // navigation property.
                if(_vTTERMNUM != value)
                {
                    // The old key value goes to the change tracker's original values, not to
                    // PrimaryKeyChangeInfos, because this is not the primary key.
                    ChangeTracker.RecordOriginalValue("VTTERMNUM", _vTTERMNUM);
                    // Skipped during deserialization so that member order in the stream cannot
                    // drop a workstation that arrived before its key value.
                    if (!IsDeserializing)
                    {
                        // A linked workstation with a different number is detached. Example:
                        // WORKSTATION has VTTERMNUM 3 and 4 is assigned, so WORKSTATION becomes
                        // null and FixupWORKSTATION records the previous workstation. When
                        // FixupWORKSTATION itself copies the number, both values match and no
                        // detach happens.
                        if (this.WORKSTATION != null && this.WORKSTATION.VTTERMNUM != value)
                        {
                            this.WORKSTATION = null;
                        }
                    }
                    _vTTERMNUM = value;
                    OnPropertyChanged("VTTERMNUM");
                }
            }
        }
        private short _vTTERMNUM;
    
        /// <summary>
        /// Evaluierungsdatum über Takte und Mengen
        /// </summary>
        [DataMember]
        public global::System.DateTime Evaluierungsdatum
        {
            get
            {
                return _evaluierungsdatum;
            }
            set
            {
                if (_evaluierungsdatum != value)
                {
                    _evaluierungsdatum = value;
                    OnPropertyChanged("Evaluierungsdatum");
                }
            }
        }
        private global::System.DateTime _evaluierungsdatum;
    
        /// <summary>
        /// Fremdschlüssel auf Unterbrechungsgrund
        /// </summary>
        [DataMember]
        public Nullable<short> UnterbrechungsgrundID
        {
            get
            {
                return _unterbrechungsgrundID;
            }
            set
            {
                if (_unterbrechungsgrundID != value)
                {
                    _unterbrechungsgrundID = value;
                    OnPropertyChanged("UnterbrechungsgrundID");
                }
            }
        }
        private Nullable<short> _unterbrechungsgrundID;
    
        /// <summary>
        /// Kumulierte Gesamtmenge (GUT Menge + AUSSCHUSS Menge)
        /// </summary>
        [DataMember]
        public Nullable<int> Gesamtmenge_kumuliert
        {
            get
            {
                return _gesamtmenge_kumuliert;
            }
            set
            {
                if (_gesamtmenge_kumuliert != value)
                {
                    _gesamtmenge_kumuliert = value;
                    OnPropertyChanged("Gesamtmenge_kumuliert");
                }
            }
        }
        private Nullable<int> _gesamtmenge_kumuliert;
    
        /// <summary>
        /// Anzahl Takte (bei Fräsmaschinen entspricht Anzahl gefräster Kalotten)
        /// </summary>
        [DataMember]
        public Nullable<int> Takte_kumuliert
        {
            get
            {
                return _takte_kumuliert;
            }
            set
            {
                if (_takte_kumuliert != value)
                {
                    _takte_kumuliert = value;
                    OnPropertyChanged("Takte_kumuliert");
                }
            }
        }
        private Nullable<int> _takte_kumuliert;

        #endregion

    
        #region Navigation Properties
        /// <summary>
        /// Teil(e) die produziert ausgegeben werden (FK_Buchungssatz_Produktion_Menge_Buchungssatz_Produktion)
        /// </summary>
        [DataMember]
        public TrackableCollection<Buchungssatz_Produktion_Menge> Buchungssatz_Produktion_Menge
        {
            get
            {
                // Created on first read and hooked to its fixup handler, so callers never see null
                // and every add or remove passes through FixupBuchungssatz_Produktion_Menge.
                if (_buchungssatz_Produktion_Menge == null)
                {
                    _buchungssatz_Produktion_Menge = new TrackableCollection<Buchungssatz_Produktion_Menge>();
                    _buchungssatz_Produktion_Menge.CollectionChanged += FixupBuchungssatz_Produktion_Menge;
                }
                return _buchungssatz_Produktion_Menge;
            }
            set
            {
                if (!ReferenceEquals(_buchungssatz_Produktion_Menge, value))
                {
                    // Replacing the whole collection is only allowed while tracking is off; with
                    // tracking on this throws InvalidOperationException and callers must edit the
                    // existing collection instead.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    // The old collection and its items are unhooked so they no longer react to
                    // this entity's changes or its deletion.
                    if (_buchungssatz_Produktion_Menge != null)
                    {
                        _buchungssatz_Produktion_Menge.CollectionChanged -= FixupBuchungssatz_Produktion_Menge;
                        foreach (var buchungssatz_Produktion_Menge in _buchungssatz_Produktion_Menge)
                        {
                            ChangeTracker.ObjectStateChanging -= buchungssatz_Produktion_Menge.HandleCascadeDelete;
                        }
                    }
                    _buchungssatz_Produktion_Menge = value;
                    if (_buchungssatz_Produktion_Menge != null)
                    {
                        _buchungssatz_Produktion_Menge.CollectionChanged += FixupBuchungssatz_Produktion_Menge;
                        // Items of the new collection only get the cascade-delete hook;
                        // CollectionChanged does not fire for them, so their back reference is not
                        // set here.
                        foreach (var buchungssatz_Produktion_Menge in _buchungssatz_Produktion_Menge)
                        {
                            ChangeTracker.ObjectStateChanging += buchungssatz_Produktion_Menge.HandleCascadeDelete;
                        }
                    }
                    // Raises PropertyChanged only; swapping a navigation collection does not
                    // change the tracker state.
                    OnNavigationPropertyChanged("Buchungssatz_Produktion_Menge");
                }
            }
        }
        private TrackableCollection<Buchungssatz_Produktion_Menge> _buchungssatz_Produktion_Menge;
    
        /// <summary>
        /// rüstenden Ressourcen (FK_Ressource_Buchungssatz_Produktion)
        /// </summary>
        [DataMember]
        public TrackableCollection<Ressource> Ressource
        {
            get
            {
                if (_ressource == null)
                {
                    _ressource = new TrackableCollection<Ressource>();
                    _ressource.CollectionChanged += FixupRessource;
                }
                return _ressource;
            }
            set
            {
                if (!ReferenceEquals(_ressource, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    // Unlike the other two collections no cascade-delete hooks are moved here,
                    // matching FixupRessource, which never subscribes resources to this entity's
                    // deletion.
                    if (_ressource != null)
                    {
                        _ressource.CollectionChanged -= FixupRessource;
                    }
                    _ressource = value;
                    if (_ressource != null)
                    {
                        _ressource.CollectionChanged += FixupRessource;
                    }
                    OnNavigationPropertyChanged("Ressource");
                }
            }
        }
        private TrackableCollection<Ressource> _ressource;
    
        /// <summary>
        /// Zuordnung einer Arbeitsfolge zur Bearbeitung an einer spezifischen Maschine in einem definierten Zeitfenster. Diese Zuordnung kommt aus der Fertigungsterminplanung. (FK_Buchungssatz_Produktion_WORKSTATION)
        /// </summary>
        [DataMember]
        public WORKSTATION WORKSTATION
        {
            get
            {
                return _wORKSTATION;
            }
            set
            {
                // The field is updated before FixupWORKSTATION runs, so the fixup sees the new
                // workstation and receives the old one as previousValue for original-value
                // recording.
                if (!ReferenceEquals(_wORKSTATION, value))
                {
                    var previousValue = _wORKSTATION;
                    _wORKSTATION = value;
                    FixupWORKSTATION(previousValue);
                    OnNavigationPropertyChanged("WORKSTATION");
                }
            }
        }
        private WORKSTATION _wORKSTATION;
    
        /// <summary>
        /// Assignment rows for this booking, lazily created and guarded like
        /// Buchungssatz_Produktion_Menge: replacing the collection throws while tracking is on, and
        /// its items get cascade-delete hooks.
        /// </summary>
        [DataMember]
        public TrackableCollection<Zuordnung_Buchungssatz_Plandata> Zuordnung_Buchungssatz_Plandata
        {
            get
            {
                if (_zuordnung_Buchungssatz_Plandata == null)
                {
                    _zuordnung_Buchungssatz_Plandata = new TrackableCollection<Zuordnung_Buchungssatz_Plandata>();
                    _zuordnung_Buchungssatz_Plandata.CollectionChanged += FixupZuordnung_Buchungssatz_Plandata;
                }
                return _zuordnung_Buchungssatz_Plandata;
            }
            set
            {
                if (!ReferenceEquals(_zuordnung_Buchungssatz_Plandata, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    if (_zuordnung_Buchungssatz_Plandata != null)
                    {
                        _zuordnung_Buchungssatz_Plandata.CollectionChanged -= FixupZuordnung_Buchungssatz_Plandata;
                        foreach (var zuordnung_Buchungssatz_Plandata in _zuordnung_Buchungssatz_Plandata)
                        {
                            ChangeTracker.ObjectStateChanging -= zuordnung_Buchungssatz_Plandata.HandleCascadeDelete;
                        }
                    }
                    _zuordnung_Buchungssatz_Plandata = value;
                    if (_zuordnung_Buchungssatz_Plandata != null)
                    {
                        _zuordnung_Buchungssatz_Plandata.CollectionChanged += FixupZuordnung_Buchungssatz_Plandata;
                        foreach (var zuordnung_Buchungssatz_Plandata in _zuordnung_Buchungssatz_Plandata)
                        {
                            ChangeTracker.ObjectStateChanging += zuordnung_Buchungssatz_Plandata.HandleCascadeDelete;
                        }
                    }
                    OnNavigationPropertyChanged("Zuordnung_Buchungssatz_Plandata");
                }
            }
        }
        private TrackableCollection<Zuordnung_Buchungssatz_Plandata> _zuordnung_Buchungssatz_Plandata;

        #endregion

        /// <summary>
        /// True as soon as the ID setter has logged a key change; this class never removes entries,
        /// so the result stays true until the dictionary is replaced or cleared from outside.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
        }
        /// <summary>
        /// Serialized so that recorded key changes travel with the entity; may be null, which
        /// IsPrimaryKeyUpdated treats as no change.
        /// </summary>
        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
    
        #region ChangeTracking
    
        #region INotifyPropertyChanged
    
        /// <summary>
        /// Added stays Added and Deleted stays Deleted so a pending insert or delete is not
        /// downgraded to an update; every other state becomes Modified, independent of
        /// ChangeTrackingEnabled here.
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
        /// Navigation changes only notify listeners; they are recorded through the fixup methods
        /// rather than by changing the entity state.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    
        /// <summary>
        /// Implemented explicitly, so subscribers must go through the INotifyPropertyChanged
        /// interface to attach handlers.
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
        #endregion
    
        #region IObjectWithChangeTracker
    
        /// <summary>
        /// Oder-Änderungsprotokollierung für diese Entität.
        /// Diese Eigenschaft kann beim Serialisieren der Entität NULL zurückgeben. Geben Sie sie daher NULL zurück,
        /// um Fehler während der Entitätserialisierung zu vermeiden.
        /// </summary>
        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            // Created on demand because a deserialized entity may carry no tracker; the new
            // tracker is hooked to HandleObjectStateChanging so a later delete clears links.
            get
            {
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            // The state-change hook is moved from the old tracker to the new one, so only the
            // current tracker triggers link clearing.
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
        private ObjectChangeTracker _changeTracker;
    
        /// <summary>
        /// Reacts only to the transition into Deleted; other state changes leave all links in
        /// place.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
        #endregion
    
        #region Serialization
        /// <summary>
        /// Wird zum Zeitpunkt der Deserialisierung durch "OnDeserializingMethod" auf true gesetzt. Wenn "OnDeserializedMethod" aufgerufen wird, wird false zurückgegeben.
        /// Sind einige Aktionen durchzuführen, die nicht ausgeführt werden können, wenn die Entität deserialisiert wird (z.B. Aufrufe der Datenbank),
        /// kann dieses Flag verwendet werden, um zu erzwingen, dass die Aktion nur ausgeführt wird,
        /// wenn das Flag den Status "False" aufweist.
        /// </summary>
        protected bool IsDeserializing
        {
            get;
            private set;
        }
    
        /// <summary>
        /// Runs before members are read, so every setter and fixup that checks IsDeserializing
        /// skips relationship work while the object is being filled.
        /// </summary>
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }
    
        /// <summary>
        /// Clears the flag and turns tracking on, so any edit after deserialization is recorded as
        /// a change.
        /// </summary>
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        #endregion
    
        #region Association Fixup
    
        /// <summary>
        /// Clearing the collections raises their change events, and assigning null to WORKSTATION
        /// goes through its setter, so with tracking on the removals and the previous workstation
        /// are recorded and removed persisted children are marked deleted.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
            Buchungssatz_Produktion_Menge.Clear();
            Ressource.Clear();
            WORKSTATION = null;
            Zuordnung_Buchungssatz_Plandata.Clear();
        }
    
        /// <summary>
        /// Keeps VTTERMNUM in line with the assigned workstation and records the previous
        /// workstation as an original value.
        /// </summary>
        private void FixupWORKSTATION(WORKSTATION previousValue)
        {
            // During deserialization both sides arrive from the stream, so no key copying or
            // change recording happens.
            if (IsDeserializing)
            {
                return;
            }
    
            // Only a non-null workstation updates the key; assigning null leaves VTTERMNUM at its
            // last value because the key is not nullable.
            if (WORKSTATION != null)
            {
                this.VTTERMNUM = WORKSTATION.VTTERMNUM;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Going back to the recorded original workstation deletes that original entry, so
                // the reference no longer counts as changed; any other assignment records the
                // previous value.
                if (ChangeTracker.OriginalValues.ContainsKey("WORKSTATION")
                    && (ChangeTracker.OriginalValues["WORKSTATION"] == WORKSTATION))
                {
                    ChangeTracker.OriginalValues.Remove("WORKSTATION");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("WORKSTATION", previousValue);
                }
                // Starts tracking on a newly linked workstation so its own edits are recorded as
                // well.
                if (WORKSTATION != null && !WORKSTATION.ChangeTracker.ChangeTrackingEnabled)
                {
                    WORKSTATION.StartTracking();
                }
            }
        }
    
        /// <summary>
        /// Keeps each quantity row's back reference pointing at this booking and mirrors collection
        /// edits into the change tracker.
        /// </summary>
        private void FixupBuchungssatz_Produktion_Menge(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
            if (e.NewItems != null)
            {
                foreach (Buchungssatz_Produktion_Menge item in e.NewItems)
                {
                    // Setting the back reference links the child to this booking even when it was
                    // added directly to the collection.
                    item.Buchungssatz_Produktion = this;
    
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Buchungssatz_Produktion_Menge", item);
                    }
                        // The cascade-delete hook is added whether or not tracking is enabled, so
                        // deleting this booking reaches every child currently in the collection.
                        ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Buchungssatz_Produktion_Menge item in e.OldItems)
                {
                    // The back reference is only cleared when it still points here, so a child
                    // already moved to another booking keeps its new parent.
                    if (ReferenceEquals(item.Buchungssatz_Produktion, this))
                    {
                        item.Buchungssatz_Produktion = null;
                    }
    
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Buchungssatz_Produktion_Menge", item);
                            // A persisted child removed from this collection is marked deleted
                            // instead of being left without its booking; a child still in state
                            // Added is just dropped, since it was never stored.
                            if (item.ChangeTracker.State != ObjectState.Added)
                            {
                                item.MarkAsDeleted();
                            }
                    }
                    // Removed children stop reacting to this booking's deletion.
                    ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                }
            }
        }
    
        /// <summary>
        /// Mirrors each edit onto the resource's own Buchungssatz_Produktion collection so both
        /// sides of this many-to-many link agree.
        /// </summary>
        private void FixupRessource(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
            if (e.NewItems != null)
            {
                foreach (Ressource item in e.NewItems)
                {
                    // The Contains check prevents a duplicate entry on the resource side when that
                    // side already lists this booking.
                    if (!item.Buchungssatz_Produktion.Contains(this))
                    {
                        item.Buchungssatz_Produktion.Add(this);
                    }
    
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Ressource", item);
                    }
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Ressource item in e.OldItems)
                {
                    if (item.Buchungssatz_Produktion.Contains(this))
                    {
                        item.Buchungssatz_Produktion.Remove(this);
                    }
    
                    // Removing a resource only records the broken link; the resource itself is not
                    // marked deleted, in contrast to the other two collections.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Ressource", item);
                    }
                }
            }
        }
    
        /// <summary>
        /// Keeps assignment rows keyed to this booking and mirrors collection edits into the change
        /// tracker.
        /// </summary>
        private void FixupZuordnung_Buchungssatz_Plandata(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
            if (e.NewItems != null)
            {
                foreach (Zuordnung_Buchungssatz_Plandata item in e.NewItems)
                {
                    // Copies the current ID at the moment of adding. Example: on a new booking
                    // with ID 0 the row gets 0, and a later change of ID is not pushed to rows
                    // already in the collection by this class.
                    item.ID_Buchungssatz_Produktion = ID;

                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Zuordnung_Buchungssatz_Plandata", item);
                    }
                        ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                }
            }

            if (e.OldItems != null)
            {
                foreach (Zuordnung_Buchungssatz_Plandata item in e.OldItems)
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Zuordnung_Buchungssatz_Plandata", item);
                            // As with quantity rows, a stored assignment removed here is marked
                            // deleted, while one still in state Added is simply dropped.
                            if (item.ChangeTracker.State != ObjectState.Added)
                            {
                                item.MarkAsDeleted();
                            }
                    }
                    // No back reference is cleared for assignment rows; only the cascade-delete
                    // hook is removed.
                    ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                }
            }
        }
        #endregion

        #endregion

    }
}
