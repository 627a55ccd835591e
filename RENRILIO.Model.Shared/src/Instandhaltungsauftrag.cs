/*
 * Implements a maintenance-order entity that carries its own change tracking, so it can be edited
 * on one side of a data-contract boundary and its changes applied on the other. Every scalar
 * setter sends notifications through OnPropertyChanged, which also moves the tracker's state to
 * Modified. Each foreign-key setter records the old value and drops a loaded navigation object
 * whose ID no longer matches. Each navigation setter calls a Fixup method that copies the related
 * ID back into the key, records original references and starts tracking on the related entity.
 * Collection fixups keep back-references and cascade-delete subscriptions in step with the child
 * collections. While deserialization runs, IsDeserializing suppresses most of this;
 * OnDeserializedMethod then turns tracking on.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// IsReference = true makes the serializer preserve object identity, so an order that is
    /// reachable both directly and through its Wartung's collection is written once and the
    /// reference cycle does not recurse. The KnownType list names every related entity type that
    /// can appear in the graph.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(InstandhaltungsauftragsTyp))]
    [KnownType(typeof(Wartung))]
    [KnownType(typeof(Zuordnung_Wartung_Ressource))]
    [KnownType(typeof(Instandhaltung_Historie))]
    [KnownType(typeof(Instandhaltungspruefung))]
    [KnownType(typeof(Buchungssatz_Produktion))]
    [KnownType(typeof(Ressource))]
    [KnownType(typeof(InstandhaltungsauftragsStatus))]
    [KnownType(typeof(Instandhaltungsmaßnahme))]    
    public class Instandhaltungsauftrag : IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// Both the primary-key change dictionary and UniqueKey are created here, so a new order
        /// starts with no recorded key changes and with an EntityKey bound to the set name
        /// "Instandhaltungsauftrag".
        /// </summary>
        public Instandhaltungsauftrag ()
        {
            this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            this.UniqueKey = new System.Data.Entity.Core.EntityKey();
            this.UniqueKey.EntitySetName = "Instandhaltungsauftrag";
        }

        /// <summary>
        /// EntityKey comes from the Entity Framework core namespace; only its EntitySetName is set
        /// in this class, and it is serialized with the entity.
        /// </summary>
        [DataMember()]
        public System.Data.Entity.Core.EntityKey UniqueKey { get; set; }

        #region Primitive Properties
    
        /// <summary>
        /// Primary key. Changes are not passed to RecordOriginalValue like the foreign keys; they
        /// are collected in PrimaryKeyChangeInfos instead, which IsPrimaryKeyUpdated reads.
        /// </summary>
        [DataMember()]
        public int ID
        {
            get { return _iD; }
            set
            {
                if (_iD != value)
                {
                    // Key changes are recorded only for tracked entities that are not new: an
                    // Added entity has no stored key to rename, so its ID may change freely
                    // without an entry.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo changeInfo = null;
                        // The first change stores the pre-change value as OriginalValue and later
                        // changes reuse that entry, so the true original survives repeated edits.
                        // Example: ID 5 set to 7 and then to 9 leaves OriginalValue 5 and NewValue
                        // 9.
                        if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                        {
                            changeInfo = PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {
                            changeInfo = new PrimaryKeyChangeInfo();
                            changeInfo.PropertyName = "ID";

                            changeInfo.OriginalValue = _iD;
                            PrimaryKeyChangeInfos.Add("ID", changeInfo);
                        }
                        changeInfo.NewValue = value;
                    }
                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        /// <summary>
        /// Nullable foreign key to Wartung. Setting it away from the loaded Wartung's ID discards
        /// that navigation object, so the key and the reference never point at different rows.
        /// </summary>
        [DataMember()]
        public Nullable<int> ID_Wartung
        {
            get { return _iD_Wartung; }
            set
            {
                if (_iD_Wartung != value)
                {
                    ChangeTracker.RecordOriginalValue("ID_Wartung", _iD_Wartung);
                    if (!IsDeserializing)
                    {
                        // Clearing Wartung runs FixupWartung, which re-enters this setter with
                        // null. Example: ID_Wartung 5 with Wartung.ID 5, set to 7: Wartung becomes
                        // null, the nested call stores null, then the outer call continues and
                        // stores 7.
                        if (this.Wartung != null && this.Wartung.ID != value)
                        {
                            this.Wartung = null;
                        }
                    }
                    // The field is written only after the navigation is cleared, so the value from
                    // the outer call overwrites the null written by the nested fixup; swapping
                    // these steps would leave the key null.
                    _iD_Wartung = value;
                    OnPropertyChanged("ID_Wartung");
                }
            }
        }
        private Nullable<int> _iD_Wartung;
    
        /// <summary>
        /// Non-nullable foreign key to Ressource. FixupRessource never writes a null back into it,
        /// so clearing the Ressource reference leaves this key as it was.
        /// </summary>
        [DataMember()]
        public int ID_Ressource
        {
            get { return _iD_Ressource; }
            set
            {
                if (_iD_Ressource != value)
                {
                    ChangeTracker.RecordOriginalValue("ID_Ressource", _iD_Ressource);
                    if (!IsDeserializing)
                    {
                        // During deserialization the key and the reference arrive separately and
                        // in no fixed order, so the mismatch check is skipped to avoid dropping a
                        // reference that is not yet consistent.
                        if (this.Ressource != null && this.Ressource.ID != value)
                        {
                            this.Ressource = null;
                        }
                    }
                    _iD_Ressource = value;
                    OnPropertyChanged("ID_Ressource");
                }
            }
        }
        private int _iD_Ressource;
    
        /// <summary>
        /// Same key/reference rule as ID_Ressource: a mismatching loaded status object is dropped,
        /// and its Fixup only copies IDs in, never clears them.
        /// </summary>
        [DataMember()]
        public int ID_InstandhaltungsauftragsStatus
        {
            get { return _iD_InstandhaltungsauftragsStatus; }
            set
            {
                if (_iD_InstandhaltungsauftragsStatus != value)
                {
                    ChangeTracker.RecordOriginalValue("ID_InstandhaltungsauftragsStatus", _iD_InstandhaltungsauftragsStatus);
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
        private int _iD_InstandhaltungsauftragsStatus;
    
        /// <summary>
        /// Plain scalar: no original value is recorded, but OnPropertyChanged still marks an
        /// Unchanged entity as Modified.
        /// </summary>
        [DataMember()]
        public string Freitext
        {
            get { return _freitext; }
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
    
        [DataMember()]
        public Nullable<System.DateTime> WartungAm
        {
            get { return _wartungAm; }
            set
            {
                if (_wartungAm != value)
                {
                    _wartungAm = value;
                    OnPropertyChanged("WartungAm");
                }
            }
        }
        private Nullable<System.DateTime> _wartungAm;
    
        /// <summary>
        /// The != on Nullable&lt;decimal&gt; is the lifted operator: two nulls count as equal, so
        /// assigning null to a null value raises no notification and changes no state.
        /// </summary>
        [DataMember()]
        public Nullable<decimal> WartungIn
        {
            get { return _wartungIn; }
            set
            {
                if (_wartungIn != value)
                {
                    _wartungIn = value;
                    OnPropertyChanged("WartungIn");
                }
            }
        }
        private Nullable<decimal> _wartungIn;
    
        /// <summary>
        /// Nullable foreign key; clearing the loaded Buchungssatz_Produktion runs its Fixup, which
        /// re-enters with null before the outer value is stored, as traced for ID_Wartung.
        /// </summary>
        [DataMember()]
        public Nullable<int> ID_Buchungssatz_Produktion
        {
            get { return _iD_Buchungssatz_Produktion; }
            set
            {
                if (_iD_Buchungssatz_Produktion != value)
                {
                    ChangeTracker.RecordOriginalValue("ID_Buchungssatz_Produktion", _iD_Buchungssatz_Produktion);
                    if (!IsDeserializing)
                    {
                        if (this.Buchungssatz_Produktion != null && this.Buchungssatz_Produktion.ID != value)
                        {
                            this.Buchungssatz_Produktion = null;
                        }
                    }
                    _iD_Buchungssatz_Produktion = value;
                    OnPropertyChanged("ID_Buchungssatz_Produktion");
                }
            }
        }
        private Nullable<int> _iD_Buchungssatz_Produktion;
    
        /// <summary>
        /// Non-nullable key with the same reference-dropping rule; the type's Fixup copies the ID
        /// in but never resets it.
        /// </summary>
        [DataMember()]
        public int ID_InstandhaltungsauftragsTyp
        {
            get { return _iD_InstandhaltungsauftragsTyp; }
            set
            {
                if (_iD_InstandhaltungsauftragsTyp != value)
                {
                    ChangeTracker.RecordOriginalValue("ID_InstandhaltungsauftragsTyp", _iD_InstandhaltungsauftragsTyp);
                    if (!IsDeserializing)
                    {
                        if (this.InstandhaltungsauftragsTyp != null && this.InstandhaltungsauftragsTyp.ID != value)
                        {
                            this.InstandhaltungsauftragsTyp = null;
                        }
                    }
                    _iD_InstandhaltungsauftragsTyp = value;
                    OnPropertyChanged("ID_InstandhaltungsauftragsTyp");
                }
            }
        }
        private int _iD_InstandhaltungsauftragsTyp;
    
        /// <summary>
        /// Wert_Soll, Wert_Ist and the other nullable counters below follow the Freitext pattern:
        /// equality check, assignment, then OnPropertyChanged.
        /// </summary>
        [DataMember()]
        public Nullable<int> Wert_Soll
        {
            get { return _wert_Soll; }
            set
            {
                if (_wert_Soll != value)
                {
                    _wert_Soll = value;
                    OnPropertyChanged("Wert_Soll");
                }
            }
        }
        private Nullable<int> _wert_Soll;
    
        [DataMember()]
        public Nullable<int> Wert_Ist
        {
            get { return _wert_Ist; }
            set
            {
                if (_wert_Ist != value)
                {
                    _wert_Ist = value;
                    OnPropertyChanged("Wert_Ist");
                }
            }
        }
        private Nullable<int> _wert_Ist;
    
        [DataMember()]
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
        private string _name;
    
        /// <summary>
        /// Nullable key to Zuordnung_Wartung_Ressource; behaves like ID_Wartung, including the
        /// nested null write when a mismatching reference is cleared.
        /// </summary>
        [DataMember()]
        public Nullable<int> ID_Zuordnung_Wartung_Ressource
        {
            get { return _iD_Zuordnung_Wartung_Ressource; }
            set
            {
                if (_iD_Zuordnung_Wartung_Ressource != value)
                {
                    ChangeTracker.RecordOriginalValue("ID_Zuordnung_Wartung_Ressource", _iD_Zuordnung_Wartung_Ressource);
                    if (!IsDeserializing)
                    {
                        if (this.Zuordnung_Wartung_Ressource != null && this.Zuordnung_Wartung_Ressource.ID != value)
                        {
                            this.Zuordnung_Wartung_Ressource = null;
                        }
                    }
                    _iD_Zuordnung_Wartung_Ressource = value;
                    OnPropertyChanged("ID_Zuordnung_Wartung_Ressource");
                }
            }
        }
        private Nullable<int> _iD_Zuordnung_Wartung_Ressource;
    
        [DataMember()]
        public Nullable<System.DateTime> Termin
        {
            get { return _termin; }
            set
            {
                if (_termin != value)
                {
                    _termin = value;
                    OnPropertyChanged("Termin");
                }
            }
        }
        private Nullable<System.DateTime> _termin;
    
        [DataMember()]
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
        private string _beschreibung;
    
        [DataMember()]
        public Nullable<int> Menge_Ist
        {
            get { return _menge_Ist; }
            set
            {
                if (_menge_Ist != value)
                {
                    _menge_Ist = value;
                    OnPropertyChanged("Menge_Ist");
                }
            }
        }
        private Nullable<int> _menge_Ist;
    
        [DataMember()]
        public Nullable<int> Takte_Ist
        {
            get { return _takte_Ist; }
            set
            {
                if (_takte_Ist != value)
                {
                    _takte_Ist = value;
                    OnPropertyChanged("Takte_Ist");
                }
            }
        }
        private Nullable<int> _takte_Ist;
    
        [DataMember()]
        public Nullable<int> Laufzeit_Ist
        {
            get { return _laufzeit_Ist; }
            set
            {
                if (_laufzeit_Ist != value)
                {
                    _laufzeit_Ist = value;
                    OnPropertyChanged("Laufzeit_Ist");
                }
            }
        }
        private Nullable<int> _laufzeit_Ist;
    
        #endregion


        #region Navigation Properties
    
        /// <summary>
        /// Navigation setters compare by reference, not by ID, so assigning a different object that
        /// has the same ID still runs the fixup and replaces the instance.
        /// </summary>
        [DataMember()]
        public InstandhaltungsauftragsStatus InstandhaltungsauftragsStatus
        {
            get { return _instandhaltungsauftragsStatus; }
            set
            {
                if (!ReferenceEquals(_instandhaltungsauftragsStatus, value))
                {
                    // The old reference is captured before the field is overwritten because the
                    // fixup needs it to record the original value and, for some references, to
                    // detach event handlers or collection membership.
                    var previousValue = _instandhaltungsauftragsStatus;
                    _instandhaltungsauftragsStatus = value;
                    FixupInstandhaltungsauftragsStatus(previousValue);
                    // Navigation changes notify listeners but do not mark the entity Modified; the
                    // state change comes from the foreign-key setter that the fixup calls.
                    OnNavigationPropertyChanged("InstandhaltungsauftragsStatus");
                }
            }
        }
        private InstandhaltungsauftragsStatus _instandhaltungsauftragsStatus;
    
        [DataMember()]
        public Ressource Ressource
        {
            get { return _ressource; }
            set
            {
                if (!ReferenceEquals(_ressource, value))
                {
                    var previousValue = _ressource;
                    _ressource = value;
                    FixupRessource(previousValue);
                    OnNavigationPropertyChanged("Ressource");
                }
            }
        }
        private Ressource _ressource;
    
        [DataMember()]
        public Buchungssatz_Produktion Buchungssatz_Produktion
        {
            get { return _buchungssatz_Produktion; }
            set
            {
                if (!ReferenceEquals(_buchungssatz_Produktion, value))
                {
                    var previousValue = _buchungssatz_Produktion;
                    _buchungssatz_Produktion = value;
                    FixupBuchungssatz_Produktion(previousValue);
                    OnNavigationPropertyChanged("Buchungssatz_Produktion");
                }
            }
        }
        private Buchungssatz_Produktion _buchungssatz_Produktion;
    
        [DataMember()]
        public InstandhaltungsauftragsTyp InstandhaltungsauftragsTyp
        {
            get { return _instandhaltungsauftragsTyp; }
            set
            {
                if (!ReferenceEquals(_instandhaltungsauftragsTyp, value))
                {
                    var previousValue = _instandhaltungsauftragsTyp;
                    _instandhaltungsauftragsTyp = value;
                    FixupInstandhaltungsauftragsTyp(previousValue);
                    OnNavigationPropertyChanged("InstandhaltungsauftragsTyp");
                }
            }
        }
        private InstandhaltungsauftragsTyp _instandhaltungsauftragsTyp;
    
        [DataMember()]
        public Wartung Wartung
        {
            get { return _wartung; }
            set
            {
                if (!ReferenceEquals(_wartung, value))
                {
                    var previousValue = _wartung;
                    _wartung = value;
                    FixupWartung(previousValue);
                    OnNavigationPropertyChanged("Wartung");
                }
            }
        }
        private Wartung _wartung;
    
        /// <summary>
        /// One-to-many children. The getter creates the collection on first access and hooks
        /// FixupInstandhaltungsmaßnahme, so callers never see null and every add or remove is fixed
        /// up.
        /// </summary>
        [DataMember()]
        public TrackableCollection<Instandhaltungsmaßnahme> Instandhaltungsmaßnahme
        {
            get
            {
                if (_instandhaltungsmaßnahme == null)
                {
                    _instandhaltungsmaßnahme = new TrackableCollection<Instandhaltungsmaßnahme>();
                    _instandhaltungsmaßnahme.CollectionChanged += FixupInstandhaltungsmaßnahme;
                }
                return _instandhaltungsmaßnahme;
            }
            set
            {
                if (!ReferenceEquals(_instandhaltungsmaßnahme, value))
                {
                    // Replacing the whole collection is rejected while tracking is on, because the
                    // swap raises no per-item events and the tracker would never learn which
                    // children were added or removed.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    if (_instandhaltungsmaßnahme != null)
                    {
                        _instandhaltungsmaßnahme.CollectionChanged -= FixupInstandhaltungsmaßnahme;
                        // Each child's HandleCascadeDelete is moved from the old collection's
                        // items to the new one's, so deleting this order marks exactly the current
                        // children as deleted.
                        foreach (var item in _instandhaltungsmaßnahme)
                        {
                            ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                        }
                    }
                    _instandhaltungsmaßnahme = value;
                    if (_instandhaltungsmaßnahme != null)
                    {
                        _instandhaltungsmaßnahme.CollectionChanged += FixupInstandhaltungsmaßnahme;
                        foreach (var item in _instandhaltungsmaßnahme)
                        {
                            ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                        }
                    }
                    OnNavigationPropertyChanged("Instandhaltungsmaßnahme");
                }
            }
        }
        private TrackableCollection<Instandhaltungsmaßnahme> _instandhaltungsmaßnahme;
    
        [DataMember()]
        public Zuordnung_Wartung_Ressource Zuordnung_Wartung_Ressource
        {
            get { return _zuordnung_Wartung_Ressource; }
            set
            {
                if (!ReferenceEquals(_zuordnung_Wartung_Ressource, value))
                {
                    var previousValue = _zuordnung_Wartung_Ressource;
                    _zuordnung_Wartung_Ressource = value;
                    FixupZuordnung_Wartung_Ressource(previousValue);
                    OnNavigationPropertyChanged("Zuordnung_Wartung_Ressource");
                }
            }
        }
        private Zuordnung_Wartung_Ressource _zuordnung_Wartung_Ressource;
    
        /// <summary>
        /// Unlike Instandhaltungsmaßnahme, swapping this collection only moves the
        /// CollectionChanged handler; its items have no cascade-delete subscription here.
        /// </summary>
        [DataMember()]
        public TrackableCollection<Instandhaltungspruefung> Instandhaltungspruefung
        {
            get
            {
                if (_instandhaltungspruefung == null)
                {
                    _instandhaltungspruefung = new TrackableCollection<Instandhaltungspruefung>();
                    _instandhaltungspruefung.CollectionChanged += FixupInstandhaltungspruefung;
                }
                return _instandhaltungspruefung;
            }
            set
            {
                if (!ReferenceEquals(_instandhaltungspruefung, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    if (_instandhaltungspruefung != null)
                    {
                        _instandhaltungspruefung.CollectionChanged -= FixupInstandhaltungspruefung;
                    }
                    _instandhaltungspruefung = value;
                    if (_instandhaltungspruefung != null)
                    {
                        _instandhaltungspruefung.CollectionChanged += FixupInstandhaltungspruefung;
                    }
                    OnNavigationPropertyChanged("Instandhaltungspruefung");
                }
            }
        }
        private TrackableCollection<Instandhaltungspruefung> _instandhaltungspruefung;
    
        /// <summary>
        /// Same lazy creation and swap rule as Instandhaltungspruefung;
        /// FixupInstandhaltung_Historie additionally keeps each item's back-reference to this
        /// order.
        /// </summary>
        [DataMember()]
        public TrackableCollection<Instandhaltung_Historie> Instandhaltung_Historie
        {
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
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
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

        #endregion


        /// <summary>
        /// True once any primary-key change has been recorded through the ID setter; a null
        /// dictionary, which deserialization can produce, counts as no change.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
        }

        /// <summary>
        /// Serialized so that recorded key changes travel with the entity; keys are property names,
        /// currently only "ID".
        /// </summary>
        [DataMember()]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
    
        #region ChangeTracking
    
        /// <summary>
        /// Unchanged and Modified become Modified, while Added and Deleted are kept, because
        /// downgrading them would lose an insert or a delete. Reading ChangeTracker here creates a
        /// tracker if none exists.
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
        /// Raises only the notification and leaves ChangeTracker.State untouched.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
	#region INotifyPropertyChanged Members
	
        // Create event using explicit interface implementation so it is private and cannot be called directly
	    private event PropertyChangedEventHandler _propertyChanged;
	    /// <summary>
	    /// The explicit interface implementation forwards to the private event; the class raises it
	    /// through _propertyChanged, which is null when nobody has subscribed.
	    /// </summary>
	    event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
	    {
		    add { _propertyChanged += value; }
		    remove { _propertyChanged -= value; }
	    }

	#endregion

        /// <summary>
        /// Created lazily with HandleObjectStateChanging attached, so any access yields a tracker
        /// that clears navigation properties on deletion.
        /// </summary>
        [DataMember()]
        public ObjectChangeTracker ChangeTracker
        {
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
                // When a tracker is replaced, for example during deserialization, the handler is
                // moved from the old instance to the new one so the old tracker no longer drives
                // this entity.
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
        /// On a change to Deleted, every reference and child collection is detached; the fixups run
        /// by these assignments then unhook cascade subscriptions and inverse collection entries.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
        
        /// <summary>
        /// Subscribed by FixupRessource to the Ressource's tracker, so deleting that Ressource
        /// marks this order deleted; each Instandhaltungsmaßnahme child's handler is in turn
        /// subscribed to this order's tracker.
        /// </summary>
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }
	
        #region Serialization helpers
	
	    /// <summary>
	    /// Set only by the two serialization callbacks below; while true, setters and fixups skip
	    /// key synchronisation and tracking, because the graph is only partly built.
	    /// </summary>
	    protected bool IsDeserializing { get; private set; }
	
	    [OnDeserializing]
	    public void OnDeserializingMethod(StreamingContext context)
	    {
		    IsDeserializing = true;
        }
	
	    /// <summary>
	    /// After the whole object is read, tracking is switched on so edits made by the receiving
	    /// side from here on are recorded.
	    /// </summary>
	    [OnDeserialized]
	    public void OnDeserializedMethod(StreamingContext context)
	    {
		    IsDeserializing = false;
		    ChangeTracker.ChangeTrackingEnabled = true;
	    }
	
	    #endregion
	
	    /// <summary>
	    /// Runs when this entity becomes Deleted. Each assignment goes through its setter and
	    /// fixup, so, for example, nulling Wartung also removes this order from that Wartung's
	    /// collection.
	    /// </summary>
	    protected virtual void ClearNavigationProperties()
	    {
		    this.InstandhaltungsauftragsStatus = null;
		    this.Ressource = null;
		    this.Buchungssatz_Produktion = null;
		    this.InstandhaltungsauftragsTyp = null;
		    this.Wartung = null;
		    // Child collections are cleared rather than replaced, because replacing them throws
		    // while tracking is on.
		    this.Instandhaltungsmaßnahme.Clear();
		    this.Zuordnung_Wartung_Ressource = null;
		    this.Instandhaltungspruefung.Clear();
		    this.Instandhaltung_Historie.Clear();
	    }
	
	    #endregion
	
	    #region Association Fixup
	
	    /// <summary>
	    /// After a status assignment, copies the new status's ID into the key and updates the
	    /// recorded original reference.
	    /// </summary>
	    private void FixupInstandhaltungsauftragsStatus(InstandhaltungsauftragsStatus previousValue)
	    {
		    if (IsDeserializing)
		    {
			    return;
		    }
	
		    // The key is non-nullable, so a null status leaves ID_InstandhaltungsauftragsStatus
		    // unchanged instead of clearing it.
		    if (this.InstandhaltungsauftragsStatus != null)
		    {
			    ID_InstandhaltungsauftragsStatus = this.InstandhaltungsauftragsStatus.ID;
		    }
	
		    if (ChangeTracker.ChangeTrackingEnabled)
		    {
			    // If the stored original equals the new reference, the change has been undone and
			    // the entry is removed. Example: status A replaced by B records A; setting A again
			    // finds A and removes the entry, if RecordOriginalValue kept A.
			    if (ChangeTracker.OriginalValues.ContainsKey("InstandhaltungsauftragsStatus")
				   && ChangeTracker.OriginalValues["InstandhaltungsauftragsStatus"] == this.InstandhaltungsauftragsStatus)
			    {
				    ChangeTracker.OriginalValues.Remove("InstandhaltungsauftragsStatus");
			    }
			    else
			    {
				    ChangeTracker.RecordOriginalValue("InstandhaltungsauftragsStatus", previousValue);
			    }
			    // A newly attached related entity that is not yet tracked starts tracking, so its
			    // own later edits are recorded like this order's.
			    if (this.InstandhaltungsauftragsStatus != null && !this.InstandhaltungsauftragsStatus.ChangeTracker.ChangeTrackingEnabled)
			    {
				    this.InstandhaltungsauftragsStatus.StartTracking();
			    }
		    }
	    }
	
	    /// <summary>
	    /// Besides the key and tracking updates, this fixup owns the cascade-delete link from the
	    /// Ressource's tracker to this order.
	    /// </summary>
	    private void FixupRessource(Ressource previousValue)
	    {
		    // The handler is detached from the old Ressource before it is attached to the new one,
		    // so deleting a Ressource this order no longer uses cannot delete the order.
		    if (previousValue != null)
		    {
			    previousValue.ChangeTracker.ObjectStateChanging -= HandleCascadeDelete;
		    }
	
		    if (this.Ressource != null)
		    {
			    this.Ressource.ChangeTracker.ObjectStateChanging += HandleCascadeDelete;
		    }
	
		    // The subscription above runs even during deserialization, so cascade delete is wired
		    // as soon as the Ressource reference is read; only key copying and tracking wait.
		    if (IsDeserializing)
		    {
			    return;
		    }
	
		    if (this.Ressource != null)
		    {
			    ID_Ressource = this.Ressource.ID;
		    }
	
		    if (ChangeTracker.ChangeTrackingEnabled)
		    {
			    if (ChangeTracker.OriginalValues.ContainsKey("Ressource")
				   && ChangeTracker.OriginalValues["Ressource"] == this.Ressource)
			    {
				    ChangeTracker.OriginalValues.Remove("Ressource");
			    }
			    else
			    {
				    ChangeTracker.RecordOriginalValue("Ressource", previousValue);
			    }
			    if (this.Ressource != null && !this.Ressource.ChangeTracker.ChangeTrackingEnabled)
			    {
				    this.Ressource.StartTracking();
			    }
		    }
	    }
	
	    /// <summary>
	    /// skipKeys only matters when the new reference is null: false clears
	    /// ID_Buchungssatz_Produktion, true keeps the key so the foreign key can outlive a detached
	    /// reference.
	    /// </summary>
	    private void FixupBuchungssatz_Produktion(Buchungssatz_Produktion previousValue, bool skipKeys = false)
	    {
		    if (IsDeserializing)
		    {
			    return;
		    }
	
		    // Because this setter re-enters ID_Buchungssatz_Produktion, its mismatch check sees
		    // the matching ID and leaves the reference in place.
		    if (this.Buchungssatz_Produktion != null)
		    {
			    ID_Buchungssatz_Produktion = this.Buchungssatz_Produktion.ID;
		    }
		    else if (!skipKeys)
		    {
			    ID_Buchungssatz_Produktion = null;
		    }
	
		    if (ChangeTracker.ChangeTrackingEnabled)
		    {
			    if (ChangeTracker.OriginalValues.ContainsKey("Buchungssatz_Produktion")
				   && ChangeTracker.OriginalValues["Buchungssatz_Produktion"] == this.Buchungssatz_Produktion)
			    {
				    ChangeTracker.OriginalValues.Remove("Buchungssatz_Produktion");
			    }
			    else
			    {
				    ChangeTracker.RecordOriginalValue("Buchungssatz_Produktion", previousValue);
			    }
			    if (this.Buchungssatz_Produktion != null && !this.Buchungssatz_Produktion.ChangeTracker.ChangeTrackingEnabled)
			    {
				    this.Buchungssatz_Produktion.StartTracking();
			    }
		    }
	    }
	
	    /// <summary>
	    /// Same pattern as the status fixup: the ID is copied only when a type is set, and the
	    /// original reference is recorded or removed.
	    /// </summary>
	    private void FixupInstandhaltungsauftragsTyp(InstandhaltungsauftragsTyp previousValue)
	    {
		    if (IsDeserializing)
		    {
			    return;
		    }
	
		    if (this.InstandhaltungsauftragsTyp != null)
		    {
			    ID_InstandhaltungsauftragsTyp = this.InstandhaltungsauftragsTyp.ID;
		    }
	
		    if (ChangeTracker.ChangeTrackingEnabled)
		    {
			    if (ChangeTracker.OriginalValues.ContainsKey("InstandhaltungsauftragsTyp")
				   && ChangeTracker.OriginalValues["InstandhaltungsauftragsTyp"] == this.InstandhaltungsauftragsTyp)
			    {
				    ChangeTracker.OriginalValues.Remove("InstandhaltungsauftragsTyp");
			    }
			    else
			    {
				    ChangeTracker.RecordOriginalValue("InstandhaltungsauftragsTyp", previousValue);
			    }
			    if (this.InstandhaltungsauftragsTyp != null && !this.InstandhaltungsauftragsTyp.ChangeTracker.ChangeTrackingEnabled)
			    {
				    this.InstandhaltungsauftragsTyp.StartTracking();
			    }
		    }
	    }
	
	    /// <summary>
	    /// Maintains both sides of the Wartung relationship: this order's key and reference, and
	    /// membership in the Wartung's Instandhaltungsauftrag collection.
	    /// </summary>
	    private void FixupWartung(Wartung previousValue, bool skipKeys = false)
	    {
		    if (IsDeserializing)
		    {
			    return;
		    }
	
		    // The Contains checks make the inverse update idempotent, so an order is neither
		    // removed twice from the old Wartung's collection nor added twice to the new one.
		    if (previousValue != null && previousValue.Instandhaltungsauftrag.Contains(this))
		    {
			    previousValue.Instandhaltungsauftrag.Remove(this);
		    }
	
		    // The collection is updated before ID_Wartung is written, so the inverse side already
		    // lists this order when key-change notifications fire.
		    if (this.Wartung != null)
		    {
			    if (!this.Wartung.Instandhaltungsauftrag.Contains(this))
			    {
				    this.Wartung.Instandhaltungsauftrag.Add(this);
			    }
	
			    ID_Wartung = this.Wartung.ID;
		    }
		    else if (!skipKeys)
		    {
			    ID_Wartung = null;
		    }
	
		    if (ChangeTracker.ChangeTrackingEnabled)
		    {
			    if (ChangeTracker.OriginalValues.ContainsKey("Wartung")
				   && ChangeTracker.OriginalValues["Wartung"] == this.Wartung)
			    {
				    ChangeTracker.OriginalValues.Remove("Wartung");
			    }
			    else
			    {
				    ChangeTracker.RecordOriginalValue("Wartung", previousValue);
			    }
			    if (this.Wartung != null && !this.Wartung.ChangeTracker.ChangeTrackingEnabled)
			    {
				    this.Wartung.StartTracking();
			    }
		    }
	    }
	
	    /// <summary>
	    /// Like FixupBuchungssatz_Produktion: copies the ID, or nulls the nullable key unless
	    /// skipKeys is set, then records the original reference and starts tracking the new one.
	    /// </summary>
	    private void FixupZuordnung_Wartung_Ressource(Zuordnung_Wartung_Ressource previousValue, bool skipKeys = false)
	    {
		    if (IsDeserializing)
		    {
			    return;
		    }
	
		    if (this.Zuordnung_Wartung_Ressource != null)
		    {
			    ID_Zuordnung_Wartung_Ressource = this.Zuordnung_Wartung_Ressource.ID;
		    }
		    else if (!skipKeys)
		    {
			    ID_Zuordnung_Wartung_Ressource = null;
		    }
	
		    if (ChangeTracker.ChangeTrackingEnabled)
		    {
			    if (ChangeTracker.OriginalValues.ContainsKey("Zuordnung_Wartung_Ressource")
				   && ChangeTracker.OriginalValues["Zuordnung_Wartung_Ressource"] == this.Zuordnung_Wartung_Ressource)
			    {
				    ChangeTracker.OriginalValues.Remove("Zuordnung_Wartung_Ressource");
			    }
			    else
			    {
				    ChangeTracker.RecordOriginalValue("Zuordnung_Wartung_Ressource", previousValue);
			    }
			    if (this.Zuordnung_Wartung_Ressource != null && !this.Zuordnung_Wartung_Ressource.ChangeTracker.ChangeTrackingEnabled)
			    {
				    this.Zuordnung_Wartung_Ressource.StartTracking();
			    }
		    }
	    }
	
	    /// <summary>
	    /// Keeps each child's Instandhaltungsauftrag reference, the tracker's collection changes
	    /// and the cascade-delete subscriptions in step with the Instandhaltungsmaßnahme
	    /// collection.
	    /// </summary>
	    private void FixupInstandhaltungsmaßnahme(object sender, NotifyCollectionChangedEventArgs e)
	    {
		    if (IsDeserializing)
		    {
			    return;
		    }
	
		    if (e.NewItems != null)
		    {
			    foreach (Instandhaltungsmaßnahme item in e.NewItems)
			    {
				    // Setting the child's reference keeps both ends of the relation consistent
				    // even when the item was added only through the collection.
				    item.Instandhaltungsauftrag = this;
				    if (ChangeTracker.ChangeTrackingEnabled)
				    {
					    if (!item.ChangeTracker.ChangeTrackingEnabled)
					    {
						    item.StartTracking();
					    }
					    ChangeTracker.RecordAdditionToCollectionProperties("Instandhaltungsmaßnahme", item);
				    }
				    // Subscribed whether or not tracking is on, so deleting this order marks each
				    // child deleted through its HandleCascadeDelete.
				    ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
			    }
		    }
	
		    if (e.OldItems != null)
		    {
			    foreach (Instandhaltungsmaßnahme item in e.OldItems)
			    {
				    // The back-reference is cleared only if it still points here; a child already
				    // moved to another order keeps its new parent.
				    if (ReferenceEquals(item.Instandhaltungsauftrag, this))
				    {
					    item.Instandhaltungsauftrag = null;
				    }
				    if (ChangeTracker.ChangeTrackingEnabled)
				    {
					    ChangeTracker.RecordRemovalFromCollectionProperties("Instandhaltungsmaßnahme", item);
				    }
				    ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
			    }
		    }
	    }
	
	    /// <summary>
	    /// Children in this collection are linked through their key rather than an object
	    /// reference, so this fixup writes ID_Instandhaltungsauftrag and records additions and
	    /// removals only.
	    /// </summary>
	    private void FixupInstandhaltungspruefung(object sender, NotifyCollectionChangedEventArgs e)
	    {
		    if (IsDeserializing)
		    {
			    return;
		    }
	
		    if (e.NewItems != null)
		    {
			    foreach (Instandhaltungspruefung item in e.NewItems)
			    {
				    // The current ID is copied at add time; if this order's ID changes afterwards,
				    // items already in the collection keep the old value.
				    item.ID_Instandhaltungsauftrag = this.ID;
				    if (ChangeTracker.ChangeTrackingEnabled)
				    {
					    if (!item.ChangeTracker.ChangeTrackingEnabled)
					    {
						    item.StartTracking();
					    }
					    ChangeTracker.RecordAdditionToCollectionProperties("Instandhaltungspruefung", item);
				    }
			    }
		    }
	
		    // Removed items keep their ID_Instandhaltungsauftrag; only the removal is recorded,
		    // and only while tracking is on.
		    if (e.OldItems != null)
		    {
			    foreach (Instandhaltungspruefung item in e.OldItems)
			    {
				    if (ChangeTracker.ChangeTrackingEnabled)
				    {
					    ChangeTracker.RecordRemovalFromCollectionProperties("Instandhaltungspruefung", item);
				    }
			    }
		    }
	    }
	
	    /// <summary>
	    /// Same structure as the Instandhaltungsmaßnahme fixup but without cascade-delete
	    /// subscriptions, so deleting the order does not mark history entries deleted through this
	    /// class.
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
				    item.Instandhaltungsauftrag = this;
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
				    // As with the other children, only a back-reference that still points at this
				    // order is cleared, so an entry moved to another order is not detached from
				    // it.
				    if (ReferenceEquals(item.Instandhaltungsauftrag, this))
				    {
					    item.Instandhaltungsauftrag = null;
				    }
				    if (ChangeTracker.ChangeTrackingEnabled)
				    {
					    ChangeTracker.RecordRemovalFromCollectionProperties("Instandhaltung_Historie", item);
				    }
			    }
		    }
	    }

        #endregion

    }
}
