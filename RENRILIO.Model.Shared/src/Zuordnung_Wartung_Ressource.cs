/*
 * Represents one Zuordnung_Wartung_Ressource row as a self-tracking entity that links a Wartung
 * and a Ressource and may also point to a Wartungsintervall and a LetzteInstandhaltung, with
 * optional date and decimal bounds, flags and a Name. Foreign-key setters record the old key with
 * the ChangeTracker and drop a loaded reference whose ID no longer matches, while each navigation
 * setter calls its Fixup method to copy the referenced ID back, log the original reference and
 * start tracking on the new one. FixupWartung also keeps this object in
 * Wartung.Zuordnung_Wartung_Ressource, and FixupRessource hooks HandleCascadeDelete so that
 * deleting the Ressource marks this link deleted. IsDeserializing, set by the serialization
 * callbacks, suspends the key and collection syncing while members are being assigned.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    
    /// <summary>
    /// The KnownType entries let DataContractSerializer accept instances of the four related entity
    /// types carried in the navigation properties.
    /// </summary>
    [DataContract(IsReference=true)]
    [KnownType(typeof(Ressource))]
    [KnownType(typeof(Wartung))]
    [KnownType(typeof(Wartungsintervall))]
    [KnownType(typeof(Instandhaltungsauftrag))]
    public class Zuordnung_Wartung_Ressource : IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated, IValidation
    {
        /// <summary>
        /// Same start state as any new entity: an empty key-change map and an EntityKey naming the
        /// set. A deserialized instance skips this and takes both from the payload.
        /// </summary>
        public Zuordnung_Wartung_Ressource()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "Zuordnung_Wartung_Ressource";
        }

        #region Primitive Properties
    
        [DataMember]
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
                    // ID is the only property logged in PrimaryKeyChangeInfos; its entry keeps the
                    // first original ID and the latest new one, and nothing is logged for an Added
                    // entity or while tracking is off.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                
                        PrimaryKeyChangeInfo changeInfo = null;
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
    
        [DataMember]
        public int ID_Wartung
        {
            get
            {
                return _iD_Wartung;
            }
            set
            {
                if (_iD_Wartung != value)
                {
                    // The old key goes to RecordOriginalValue before the field changes. Outside
                    // deserialization, a loaded Wartung with a different ID is dropped so that
                    // reference and key cannot disagree; that assignment runs FixupWartung, which
                    // takes this object out of the old Wartung's collection. Because ID_Wartung is
                    // an int, the fixup leaves the key alone and the new value is stored below.
                    ChangeTracker.RecordOriginalValue("ID_Wartung", _iD_Wartung);
                    if (!IsDeserializing)
                    {
                        if (this.Wartung != null && this.Wartung.ID != value)
                        {
                            this.Wartung = null;
                        }
                    }
                    _iD_Wartung = value;
                    OnPropertyChanged("ID_Wartung");
                }
            }
        }
        private int _iD_Wartung;
    
        [DataMember]
        public int ID_Ressource
        {
            get
            {
                return _iD_Ressource;
            }
            set
            {
                if (_iD_Ressource != value)
                {
                    // Same pattern as ID_Wartung; nulling Ressource through its setter unhooks
                    // HandleCascadeDelete from that Ressource's tracker, so deleting it no longer
                    // cascades to this link.
                    ChangeTracker.RecordOriginalValue("ID_Ressource", _iD_Ressource);
                    if (!IsDeserializing)
                    {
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
    
        [DataMember]
        public Nullable<decimal> Start_Dezimal
        {
            get
            {
                return _start_Dezimal;
            }
            set
            {
                // Lifted != treats two nulls as equal and null against a value as different, so
                // only a real change raises a notification; the other nullable columns behave the
                // same way.
                if (_start_Dezimal != value)
                {
                    _start_Dezimal = value;
                    OnPropertyChanged("Start_Dezimal");
                }
            }
        }
        private Nullable<decimal> _start_Dezimal;
    
        [DataMember]
        public Nullable<decimal> Ende_Dezimal
        {
            get
            {
                return _ende_Dezimal;
            }
            set
            {
                if (_ende_Dezimal != value)
                {
                    _ende_Dezimal = value;
                    OnPropertyChanged("Ende_Dezimal");
                }
            }
        }
        private Nullable<decimal> _ende_Dezimal;
    
        [DataMember]
        public Nullable<global::System.DateTime> Start_Datum
        {
            get
            {
                return _start_Datum;
            }
            set
            {
                if (_start_Datum != value)
                {
                    _start_Datum = value;
                    OnPropertyChanged("Start_Datum");
                }
            }
        }
        private Nullable<global::System.DateTime> _start_Datum;
    
        [DataMember]
        public Nullable<global::System.DateTime> Ende_Datum
        {
            get
            {
                return _ende_Datum;
            }
            set
            {
                if (_ende_Datum != value)
                {
                    _ende_Datum = value;
                    OnPropertyChanged("Ende_Datum");
                }
            }
        }
        private Nullable<global::System.DateTime> _ende_Datum;
    
        [DataMember]
        public Nullable<bool> NutzeStartwert
        {
            get
            {
                return _nutzeStartwert;
            }
            set
            {
                if (_nutzeStartwert != value)
                {
                    _nutzeStartwert = value;
                    OnPropertyChanged("NutzeStartwert");
                }
            }
        }
        private Nullable<bool> _nutzeStartwert;
    
        [DataMember]
        public Nullable<bool> NutzeEndwert
        {
            get
            {
                return _nutzeEndwert;
            }
            set
            {
                if (_nutzeEndwert != value)
                {
                    _nutzeEndwert = value;
                    OnPropertyChanged("NutzeEndwert");
                }
            }
        }
        private Nullable<bool> _nutzeEndwert;
    
        [DataMember]
        public Nullable<int> ID_Wartungsintervall
        {
            get
            {
                return _iD_Wartungsintervall;
            }
            set
            {
                if (_iD_Wartungsintervall != value)
                {
                    // Trace with ID_Wartungsintervall 3 and a loaded Wartungsintervall whose ID is
                    // 3, set to 5: the reference is nulled, FixupWartungsintervall then assigns
                    // ID_Wartungsintervall = null, which runs this setter again and raises a
                    // change to null, and after that this outer call stores 5 and raises again.
                    // Assigning null directly while a reference is loaded takes the same path and
                    // ends with both null.
                    ChangeTracker.RecordOriginalValue("ID_Wartungsintervall", _iD_Wartungsintervall);
                    if (!IsDeserializing)
                    {
                        if (this.Wartungsintervall != null && this.Wartungsintervall.ID != value)
                        {
                            this.Wartungsintervall = null;
                        }
                    }
                    _iD_Wartungsintervall = value;
                    OnPropertyChanged("ID_Wartungsintervall");
                }
            }
        }
        private Nullable<int> _iD_Wartungsintervall;
    
        [DataMember]
        public Nullable<int> ID_LetzteInstandhaltung
        {
            get
            {
                return _iD_LetzteInstandhaltung;
            }
            set
            {
                if (_iD_LetzteInstandhaltung != value)
                {
                    ChangeTracker.RecordOriginalValue("ID_LetzteInstandhaltung", _iD_LetzteInstandhaltung);
                    if (!IsDeserializing)
                    {
                        // Behaves like ID_Wartungsintervall: a mismatching LetzteInstandhaltung is
                        // dropped, and its fixup briefly sets this key to null before the new
                        // value is stored.
                        if (LetzteInstandhaltung != null && LetzteInstandhaltung.ID != value)
                        {
                            LetzteInstandhaltung = null;
                        }
                    }
                    _iD_LetzteInstandhaltung = value;
                    OnPropertyChanged("ID_LetzteInstandhaltung");
                }
            }
        }
        private Nullable<int> _iD_LetzteInstandhaltung;
    
        [DataMember]
        public bool Aktiv
        {
            get
            {
                return _aktiv;
            }
            set
            {
                if (_aktiv != value)
                {
                    _aktiv = value;
                    OnPropertyChanged("Aktiv");
                }
            }
        }
        /// <summary>
        /// DataContractSerializer does not run field initializers, so true is the default only for
        /// objects built with new; a deserialized object takes Aktiv from the payload.
        /// </summary>
        private bool _aktiv = true;
    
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

        /// <summary>
        /// True as soon as ID has an entry, even if ID was later set back to its original value.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return (PrimaryKeyChangeInfos != null) && (PrimaryKeyChangeInfos.Count > 0);
        }
    
        #endregion

        #region Navigation Properties
    
        [DataMember]
        public Ressource Ressource
        {
            get
            {
                return _ressource;
            }
            set
            {
                // Comparison is by reference only, so assigning a different instance with the same
                // ID still counts as a change and runs the fixup. The field is set before the
                // fixup, so inside it Ressource is already the new value and previousValue is the
                // old one.
                if (!ReferenceEquals(_ressource, value))
                {
                    var previousValue = _ressource;
                    _ressource = value;
                    FixupRessource(previousValue);
                    // State is left alone here; any move to Modified comes from the key setter
                    // that the fixup calls when the referenced ID differs.
                    OnNavigationPropertyChanged("Ressource");
                }
            }
        }
        private Ressource _ressource;
    
        [DataMember]
        public Wartungsintervall Wartungsintervall
        {
            get
            {
                return _wartungsintervall;
            }
            set
            {
                if (!ReferenceEquals(_wartungsintervall, value))
                {
                    var previousValue = _wartungsintervall;
                    _wartungsintervall = value;
                    FixupWartungsintervall(previousValue);
                    OnNavigationPropertyChanged("Wartungsintervall");
                }
            }
        }
        private Wartungsintervall _wartungsintervall;
    
        [DataMember]
        public Instandhaltungsauftrag LetzteInstandhaltung
        {
            get
            {
                return _letzteInstandhaltung;
            }
            set
            {
                if (!ReferenceEquals(_letzteInstandhaltung, value))
                {
                    var previousValue = _letzteInstandhaltung;
                    _letzteInstandhaltung = value;
                    FixupLetzteInstandhaltung(previousValue);
                    OnNavigationPropertyChanged("LetzteInstandhaltung");
                }
            }
        }
        private Instandhaltungsauftrag _letzteInstandhaltung;
    
        [DataMember]
        public Wartung Wartung
        {
            get
            {
                return _wartung;
            }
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

        #endregion

        #region ChangeTracking

        #region INotifyPropertyChanged Members

       	/// <summary>
    	/// Store PropertyChanged handler on entity instance
    	/// uses Interlocked CompareExchange to guarantee thread-safe comparison and update (null if not updated)  
    	/// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            // The compare-and-swap loop retries whenever another thread changed the handler list
            // between the read and the exchange, so no concurrent subscription is lost.
            add
            {
                PropertyChangedEventHandler original;
                PropertyChangedEventHandler current;
                do
                {
                    original = this._propertyChanged;
                    PropertyChangedEventHandler updated = (PropertyChangedEventHandler)Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this._propertyChanged, updated, original);
                } while (current != original);
            }
            remove
            {
                PropertyChangedEventHandler original;
                PropertyChangedEventHandler current;
                do
                {
                    original = this._propertyChanged;
                    PropertyChangedEventHandler updated = (PropertyChangedEventHandler)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this._propertyChanged, updated, original);
                } while (current != original);
            }
        }
    
        ///<summary>
        /// Implementation detail: store the linked-list node of event handlers.
        ///</summary>
        private PropertyChangedEventHandler _propertyChanged;
    
        #endregion

        #region ObjectChangeTracker

        /// <summary>
        /// When this object's State property is changed to ObjectState.Deleted,
        /// it should clear its navigation properties. This allows the context to be
        /// garbage collected if needed.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            // Deleting this entity clears all four references; through the fixups this leaves the
            // Wartung collection, unhooks the Ressource cascade and nulls the two nullable keys.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
        
        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // Created on first read, so setters and OnPropertyChanged always have a tracker to
                // call, even before a serialized one is assigned.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // Moves the state-change subscription to the new tracker so
                // HandleObjectStateChanging follows whichever tracker is in use.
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
    
        protected bool IsDeserializing
        {
            get;
            private set;
        }
    
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }
    
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Tracking is switched on once all members are assigned, so edits made after receiving
            // the object are logged.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        #endregion

        #region Primitive Properties
    
        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey
        {
            get;
            set;
        }
    
        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos
        {
            get;
            set;
        }
    
        #endregion

        #region Navigation Properties
    
    
        #endregion

        #region Extended Properties

        #endregion

        #endregion
    
        #region Methods

        #region Helpers

        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Unchanged becomes Modified, while Added and Deleted are kept. State changes even
            // when ChangeTrackingEnabled is false.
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
        /// Each assignment runs its own fixup. ID_Wartung and ID_Ressource are ints and keep their
        /// values, while ID_Wartungsintervall and ID_LetzteInstandhaltung become null because those
        /// fixups run with skipKeys false; during deserialization the fixups return early instead.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
            Ressource = null;
            Wartungsintervall = null;
            LetzteInstandhaltung = null;
            Wartung = null;
        }

        /// <summary>
        /// An EntityCollection running in a self tracking entity cannot have a cascade
        /// delete operation. This method is the equivalent for a self tracking entity.
        /// </summary>
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            // In this class HandleCascadeDelete is subscribed only to the Ressource's tracker, so
            // a Ressource moving to Deleted takes this link with it through MarkAsDeleted.
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }
        #endregion

        #endregion
    
        #region Association Fixup
    
        private void FixupRessource(Ressource previousValue)
        {
            // The subscription is moved before the IsDeserializing check, so a Ressource assigned
            // during deserialization is still wired for cascade delete, unlike the key sync below.
            if (previousValue != null)
            {
                // this is the current end of the relationship that we are removing
                previousValue.ChangeTracker.ObjectStateChanging -= HandleCascadeDelete;
            }
            if (Ressource != null)
            {
                // this is a new relationship that is being established
                Ressource.ChangeTracker.ObjectStateChanging += HandleCascadeDelete;
            }
            if (IsDeserializing)
            {
                return;
            }
            if (Ressource != null)
            {
                // There is no else branch: with Ressource null, the int key keeps its last value.
                ID_Ressource = Ressource.ID;
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // If the new reference equals the recorded original, the pending change is
                // dropped; otherwise the previous reference is recorded. Example: with original A,
                // setting B records A, and setting A again finds A stored and removes the entry,
                // leaving no change for Ressource.
                if (ChangeTracker.OriginalValues.ContainsKey("Ressource")
                    && (ChangeTracker.OriginalValues["Ressource"] == Ressource))
                {
                    ChangeTracker.OriginalValues.Remove("Ressource");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Ressource", previousValue);
                }
                // A newly attached Ressource that is not yet tracking is switched on with
                // StartTracking so that its own edits are logged too.
                if (Ressource != null && !Ressource.ChangeTracker.ChangeTrackingEnabled)
                {
                    Ressource.StartTracking();
                }
            }
        }
        
        /// <summary>
        /// skipKeys defaults to false, and the only call here passes just previousValue, so
        /// clearing the reference also nulls ID_Wartungsintervall.
        /// </summary>
        private void FixupWartungsintervall(Wartungsintervall previousValue, bool skipKeys = false)
        {
            // Returns before touching keys or original values, so references assigned while
            // deserializing leave ID_Wartungsintervall as received.
            if (IsDeserializing)
            {
                return;
            }
            if (Wartungsintervall != null)
            {
                ID_Wartungsintervall = Wartungsintervall.ID;
            }
            else if (!skipKeys)
            {
                ID_Wartungsintervall = null;
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("Wartungsintervall")
                    && (ChangeTracker.OriginalValues["Wartungsintervall"] == Wartungsintervall))
                {
                    ChangeTracker.OriginalValues.Remove("Wartungsintervall");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Wartungsintervall", previousValue);
                }
                if (Wartungsintervall != null && !Wartungsintervall.ChangeTracker.ChangeTrackingEnabled)
                {
                    Wartungsintervall.StartTracking();
                }
            }
        }
        
        /// <summary>
        /// Same steps as FixupWartungsintervall, applied to LetzteInstandhaltung and
        /// ID_LetzteInstandhaltung.
        /// </summary>
        private void FixupLetzteInstandhaltung(Instandhaltungsauftrag previousValue, bool skipKeys = false)
        {
            if (IsDeserializing)
            {
                return;
            }
            if (LetzteInstandhaltung != null)
            {
                ID_LetzteInstandhaltung = LetzteInstandhaltung.ID;
            }
            else if (!skipKeys)
            {
                ID_LetzteInstandhaltung = null;
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("LetzteInstandhaltung")
                    && (ChangeTracker.OriginalValues["LetzteInstandhaltung"] == LetzteInstandhaltung))
                {
                    ChangeTracker.OriginalValues.Remove("LetzteInstandhaltung");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("LetzteInstandhaltung", previousValue);
                }
                if (LetzteInstandhaltung != null && !LetzteInstandhaltung.ChangeTracker.ChangeTrackingEnabled)
                {
                    LetzteInstandhaltung.StartTracking();
                }
            }
        }
        
        private void FixupWartung(Wartung previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
            // Removal from the old Wartung happens before joining the new one, so reassigning
            // moves this object from the previous collection to the new one; the Contains checks
            // avoid adding it a second time if the collection already holds it.
            if (previousValue != null && previousValue.Zuordnung_Wartung_Ressource.Contains(this))
            {
                previousValue.Zuordnung_Wartung_Ressource.Remove(this);
            }
            if (Wartung != null)
            {
                if (!Wartung.Zuordnung_Wartung_Ressource.Contains(this))
                {
                    Wartung.Zuordnung_Wartung_Ressource.Add(this);
                }
                // The key sync comes after the collection update; with Wartung null, the int
                // ID_Wartung is left as it was.
                ID_Wartung = Wartung.ID;
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Same original-value bookkeeping as FixupRessource: returning to the recorded
                // Wartung clears the pending entry.
                if (ChangeTracker.OriginalValues.ContainsKey("Wartung")
                    && (ChangeTracker.OriginalValues["Wartung"] == Wartung))
                {
                    ChangeTracker.OriginalValues.Remove("Wartung");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Wartung", previousValue);
                }
                if (Wartung != null && !Wartung.ChangeTracker.ChangeTrackingEnabled)
                {
                    Wartung.StartTracking();
                }
            }
        }

        #endregion

        #region Associations

        public ValidationResult Validate()
        {
            ValidationResult result = new ValidationResult();

            // Name must be non-empty and at most 50 characters: a 50-character Name passes, while
            // 51 characters, null or an empty string fails. A failing Name sets IsValidated to
            // false and adds one MCR001 message; no other property is checked.
            if (string.IsNullOrEmpty(this.Name) || (this.Name.Length > 50))
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("MCR001", "Name ist ungültig!"));
            }
            return result;
        }

        #endregion
    }
}
