/*
 * Defines the Artikel entity as a self-tracking object. Its scalar setters store the value, raise
 * PropertyChanged and, through OnPropertyChanged, move the ChangeTracker state to Modified.
 * Changes to PARTNUM are logged in PrimaryKeyChangeInfos. Counter, Diameter, MatLength and
 * Thickness mirror the values of the referenced MaterialDia and drop that reference when they no
 * longer match. Every assignment to a navigation property and every change to its collections runs
 * through a Fixup method, which keeps back-references in step, records original values and
 * collection changes, and wires each related object's HandleCascadeDelete to this ChangeTracker.
 * The deserialization callbacks set IsDeserializing, which suppresses most fixup work, and then
 * enable tracking.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    
    [DataContractAttribute(IsReference=true)]
    [KnownTypeAttribute(typeof(RENRILIO.Model.Shared.DefForeignPart))]
    [KnownTypeAttribute(typeof(RENRILIO.Model.Shared.MaterialDia))]
    [KnownTypeAttribute(typeof(RENRILIO.Model.Shared.PartGeo))]
    [KnownTypeAttribute(typeof(RENRILIO.Model.Shared.DefOrderStep))]
    public partial class Artikel : IValidation, IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        #region Validation

        /// <summary>
        /// Only PARTNUM is checked. A null or empty number adds error A001 and sets IsValidated to
        /// false. A number made only of spaces passes, and every other field is ignored; otherwise
        /// the result is returned as constructed.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult result = new ValidationResult();
            if (string.IsNullOrEmpty(this.PARTNUM))
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("A001", "Nummer ist ungültig!"));
            }
            return result;
        }

        #endregion
        #region Factory Method

        /// <summary>
        /// Prepares an empty key-change dictionary and an EntityKey that carries only the entity
        /// set name. No key values are filled in here.
        /// </summary>
        public Artikel()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "Artikel";
        }

        #endregion

        #region Properties
        [DataMember()]
        public System.Data.Entity.Core.EntityKey UniqueKey { get; set; }
    
        /// <summary>
        /// Pk for 289RESETSCRAP
        /// </summary>
        [DataMemberAttribute()]
        public global::System.String PARTNUM
        {
            get
            {
                return _pARTNUM;
            }
            set
            {
                if (_pARTNUM != value)
                {
                    // Key changes are logged only while tracking is enabled and the entity is not
                    // Added. For a new entity the key simply changes with no entry.
                    if ((ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added))
                    {
                        // The dictionary has a public setter and is a data member, so it can
                        // arrive as null; it is recreated on demand before use.
                        if ((PrimaryKeyChangeInfos == null))
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();

						PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        // The first change creates the entry and stores the old value as
                        // OriginalValue; later changes only update NewValue. Example: "A" to "B"
                        // to "C" leaves OriginalValue "A" and NewValue "C". Setting the key back
                        // to "A" still leaves the entry in place, so IsPrimaryKeyUpdated stays
                        // true.
                        if (PrimaryKeyChangeInfos.ContainsKey("PARTNUM"))
						{
							primaryKeyChangeInfo = PrimaryKeyChangeInfos["PARTNUM"];
						}
						else
						{
							primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
							primaryKeyChangeInfo.PropertyName = "PARTNUM";
							// The field is read before the assignment further down, so this is the
							// value from before the first logged change.
							primaryKeyChangeInfo.OriginalValue = this._pARTNUM;
							PrimaryKeyChangeInfos.Add("PARTNUM", primaryKeyChangeInfo);
						}
						primaryKeyChangeInfo.NewValue = value;
					}

					_pARTNUM = value;
                    OnPropertyChanged("PARTNUM");
                }
            }
        }
        private global::System.String _pARTNUM;
        
        [DataMemberAttribute()]
        public global::System.String PARTNAME
        {
            get
            {
                return _pARTNAME;
            }
            set
            {
                if (_pARTNAME != value)
                {
                    _pARTNAME = value;
                    OnPropertyChanged("PARTNAME");
                }
            }
        }
        private global::System.String _pARTNAME;
        
        [DataMemberAttribute()]
        public Nullable<global::System.Int16> Version
        {
            get
            {
                return _version;
            }
            set
            {
                if (_version != value)
                {
                    _version = value;
                    OnPropertyChanged("Version");
                }
            }
        }
        private Nullable<global::System.Int16> _version;
        
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> Counter
        {
            get
            {
                return _counter;
            }
            set
            {
                // Counter, Diameter, MatLength and Thickness mirror the values of MaterialDia, and
                // all four setters follow this same pattern.
                if (_counter != value)
                {
                    // The old value is passed to the tracker before the field is overwritten.
                    ChangeTracker.RecordOriginalValue("Counter", _counter);
                    // While the object is still being filled by deserialization, a mismatch with
                    // MaterialDia is not acted on.
                    if (!IsDeserializing)
                    {
                        // A value that no longer matches the referenced MaterialDia breaks the
                        // reference: the field is cleared directly and the fixup runs with
                        // skipKeys. Example: MaterialDia.Counter is 5 and Counter is set to 6.
                        // MaterialDia becomes null, Diameter, MatLength and Thickness keep their
                        // values, and Counter becomes 6. When FixupMaterialDia itself copies the
                        // values, they match, so this branch is skipped.
                        if (this.MaterialDia != null && this.MaterialDia.Counter != value)
                        {
                            var previousValue = _materialDia;
                            _materialDia = null;
                            // Without skipKeys the fixup would set all four mirrored fields to
                            // null, including the other three.
                            FixupMaterialDia(previousValue, skipKeys: true);
                            OnNavigationPropertyChanged("MaterialDia");
                        }
                    }
                    _counter = value;
                    OnPropertyChanged("Counter");
                }
            }
        }
        private Nullable<global::System.Int32> _counter;
        
        [DataMemberAttribute()]
        public Nullable<global::System.Decimal> Diameter
        {
            get
            {
                return _diameter;
            }
            set
            {
                if (_diameter != value)
                {
                    ChangeTracker.RecordOriginalValue("Diameter", _diameter);
                    if (!IsDeserializing)
                    {
                        // Same pattern as Counter, checked against MaterialDia.Diameter.
                        if (this.MaterialDia != null && this.MaterialDia.Diameter != value)
                        {
                            var previousValue = _materialDia;
                            _materialDia = null;
                            FixupMaterialDia(previousValue, skipKeys: true);
                            OnNavigationPropertyChanged("MaterialDia");
                        }
                    }
                    _diameter = value;
                    OnPropertyChanged("Diameter");
                }
            }
        }
        private Nullable<global::System.Decimal> _diameter;
        
        [DataMemberAttribute()]
        public Nullable<global::System.Decimal> BASISPIECE
        {
            get
            {
                return _bASISPIECE;
            }
            set
            {
                if (_bASISPIECE != value)
                {
                    _bASISPIECE = value;
                    OnPropertyChanged("BASISPIECE");
                }
            }
        }
        private Nullable<global::System.Decimal> _bASISPIECE;
        
        [DataMemberAttribute()]
        public Nullable<global::System.Decimal> MatLength
        {
            get
            {
                return _matLength;
            }
            set
            {
                if (_matLength != value)
                {
                    ChangeTracker.RecordOriginalValue("MatLength", _matLength);
                    if (!IsDeserializing)
                    {
                        // Same pattern as Counter, but the value is compared with
                        // MaterialDia.Length, not a property named MatLength.
                        if (this.MaterialDia != null && this.MaterialDia.Length != value)
                        {
                            var previousValue = _materialDia;
                            _materialDia = null;
                            FixupMaterialDia(previousValue, skipKeys: true);
                            OnNavigationPropertyChanged("MaterialDia");
                        }
                    }
                    _matLength = value;
                    OnPropertyChanged("MatLength");
                }
            }
        }
        private Nullable<global::System.Decimal> _matLength;
        
        [DataMemberAttribute()]
        public global::System.Byte[] upsize_ts
        {
            get
            {
                return _upsize_ts;
            }
            set
            {
                // != compares array references, so assigning a new array with the same bytes still
                // counts as a change and marks the entity Modified.
                if (_upsize_ts != value)
                {
                    _upsize_ts = value;
                    OnPropertyChanged("upsize_ts");
                }
            }
        }
        private global::System.Byte[] _upsize_ts;
        
        /// <summary>
        /// Gewicht in kg
        /// </summary>
        [DataMemberAttribute()]
        public Nullable<global::System.Decimal> Artikelgewicht
        {
            get
            {
                return _artikelgewicht;
            }
            set
            {
                if (_artikelgewicht != value)
                {
                    _artikelgewicht = value;
                    OnPropertyChanged("Artikelgewicht");
                }
            }
        }
        private Nullable<global::System.Decimal> _artikelgewicht;
        
        /// <summary>
        /// Gewicht für ein Stück einer Chargengröße z.B. eines Kanbanbehälters.
        /// Falls der Artikelstamm-Eintrag einer Ressource zugeordnet ist, die eine Planungsmethode mit Chargen besitzt oder
        /// für einen Artikelstamm das Chargenplanung-Flag gesetzt ist, wird das Gewicht einer Planungscharge mit diesem Wert initialisiert.
        /// </summary>
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> GewichtStueck
        {
            get
            {
                return _gewichtStueck;
            }
            set
            {
                if (_gewichtStueck != value)
                {
                    _gewichtStueck = value;
                    OnPropertyChanged("GewichtStueck");
                }
            }
        }
        private Nullable<global::System.Int32> _gewichtStueck;
        
        /// <summary>
        /// Auslastung pro bearbeitetem Teil.
        /// Der Artikelstamm "kapselt" Arbeitsgang-Information, die für die Auftragsgenerierung relevant ist. Dieser Wert stellt den
        /// (künstlch generierten) Faktor bereit, der width/height des Arbeitsgangs-Templates bestimmt.
        /// </summary>
        [DataMemberAttribute()]
        public Nullable<global::System.Decimal> Leistungsfaktor
        {
            get
            {
                return _leistungsfaktor;
            }
            set
            {
                if (_leistungsfaktor != value)
                {
                    _leistungsfaktor = value;
                    OnPropertyChanged("Leistungsfaktor");
                }
            }
        }
        private Nullable<global::System.Decimal> _leistungsfaktor;
        
        /// <summary>
        /// The ressource at which this part will be produced
        /// </summary>
        [DataMemberAttribute()]
        public global::System.Int16 MachineNum
        {
            get
            {
                return _machineNum;
            }
            set
            {
                // A plain Int16, not nullable, so a new Artikel holds 0 here until a value is set.
                if (_machineNum != value)
                {
                    _machineNum = value;
                    OnPropertyChanged("MachineNum");
                }
            }
        }
        private global::System.Int16 _machineNum;
        
        [DataMemberAttribute()]
        public global::System.String PartNumCustomer
        {
            get
            {
                return _partNumCustomer;
            }
            set
            {
                if (_partNumCustomer != value)
                {
                    _partNumCustomer = value;
                    OnPropertyChanged("PartNumCustomer");
                }
            }
        }
        private global::System.String _partNumCustomer;
        
        [DataMemberAttribute()]
        public global::System.String Zeichnungsnummer
        {
            get
            {
                return _zeichnungsnummer;
            }
            set
            {
                if (_zeichnungsnummer != value)
                {
                    _zeichnungsnummer = value;
                    OnPropertyChanged("Zeichnungsnummer");
                }
            }
        }
        private global::System.String _zeichnungsnummer;
        
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> KorrekturPlanstart
        {
            get
            {
                return _korrekturPlanstart;
            }
            set
            {
                if (_korrekturPlanstart != value)
                {
                    _korrekturPlanstart = value;
                    OnPropertyChanged("KorrekturPlanstart");
                }
            }
        }
        private Nullable<global::System.Int32> _korrekturPlanstart;
        
        [DataMemberAttribute()]
        public Nullable<global::System.Int16> TraceabilityLevel
        {
            get
            {
                return _traceabilityLevel;
            }
            set
            {
                if (_traceabilityLevel != value)
                {
                    _traceabilityLevel = value;
                    OnPropertyChanged("TraceabilityLevel");
                }
            }
        }
        private Nullable<global::System.Int16> _traceabilityLevel;
        
        /// <summary>
        /// Wieviel Teile werden in einer Untersteuerungsbehälter gepackt
        /// </summary>
        [DataMemberAttribute()]
        public Nullable<global::System.Decimal> Behaeltermenge
        {
            get
            {
                return _behaeltermenge;
            }
            set
            {
                if (_behaeltermenge != value)
                {
                    _behaeltermenge = value;
                    OnPropertyChanged("Behaeltermenge");
                }
            }
        }
        private Nullable<global::System.Decimal> _behaeltermenge;
        
        /// <summary>
        /// Wenn dieser Wert auf true gesetzt ist, dann darf auf Produktion möglichst mehr gebucht werden (bis die nächste Markierung im Behälter ist)
        /// </summary>
        [DataMemberAttribute()]
        public Nullable<global::System.Boolean> BehaelterUeberfertigungErlaubt
        {
            get
            {
                return _behaelterUeberfertigungErlaubt;
            }
            set
            {
                if (_behaelterUeberfertigungErlaubt != value)
                {
                    _behaelterUeberfertigungErlaubt = value;
                    OnPropertyChanged("BehaelterUeberfertigungErlaubt");
                }
            }
        }
        private Nullable<global::System.Boolean> _behaelterUeberfertigungErlaubt;
        
        [DataMemberAttribute()]
        public Nullable<global::System.Decimal> Mehrfertigungsfaktor
        {
            get
            {
                return _mehrfertigungsfaktor;
            }
            set
            {
                if (_mehrfertigungsfaktor != value)
                {
                    _mehrfertigungsfaktor = value;
                    OnPropertyChanged("Mehrfertigungsfaktor");
                }
            }
        }
        private Nullable<global::System.Decimal> _mehrfertigungsfaktor;
        
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> ID_ImportProtocol
        {
            get
            {
                return _iD_ImportProtocol;
            }
            set
            {
                if (_iD_ImportProtocol != value)
                {
                    _iD_ImportProtocol = value;
                    OnPropertyChanged("ID_ImportProtocol");
                }
            }
        }
        private Nullable<global::System.Int32> _iD_ImportProtocol;
        
        [DataMemberAttribute()]
        public Nullable<global::System.Decimal> Thickness
        {
            get
            {
                return _thickness;
            }
            set
            {
                if (_thickness != value)
                {
                    ChangeTracker.RecordOriginalValue("Thickness", _thickness);
                    if (!IsDeserializing)
                    {
                        if (this.MaterialDia != null && this.MaterialDia.Thickness != value)
                        {
                            var previousValue = _materialDia;
                            _materialDia = null;
                            FixupMaterialDia(previousValue, skipKeys: true);
                            OnNavigationPropertyChanged("MaterialDia");
                        }
                    }
                    _thickness = value;
                    OnPropertyChanged("Thickness");
                }
            }
        }
        private Nullable<global::System.Decimal> _thickness;

        #endregion
        #region Navigation Properties
    
        [DataMemberAttribute()]
        public TrackableCollection<DefForeignPart> DefForeignPart
        {
            get
            {
                // The collection is created on first read and hooked to FixupDefForeignPart.
                // Reading therefore never returns null, and every later Add or Remove goes through
                // the fixup.
                if ((_defForeignPart == null))
                {
                    _defForeignPart = new TrackableCollection<DefForeignPart>();
                    _defForeignPart.CollectionChanged += FixupDefForeignPart;
                }
                return _defForeignPart;
            }
            set
            {
                // Replacing the whole collection throws while tracking is enabled. Otherwise the
                // CollectionChanged handler and each item's cascade-delete subscription move from
                // the old collection to the new one. Items in the new collection do not pass
                // through FixupDefForeignPart here, so their Artikel reference is not set by this
                // setter.
                if (!ReferenceEquals(_defForeignPart, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    if (_defForeignPart != null)
                    {
                        _defForeignPart.CollectionChanged -= FixupDefForeignPart;
                        foreach (DefForeignPart item in _defForeignPart)
                        {
                            ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                        }
                    }
                    _defForeignPart = value;
                    if (_defForeignPart != null)
                    {
                        _defForeignPart.CollectionChanged += FixupDefForeignPart;
                        foreach (DefForeignPart item in _defForeignPart)
                        {
                            ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                        }
                    }
                    OnNavigationPropertyChanged("DefForeignPart");
                }
            }
        }
        private TrackableCollection<DefForeignPart> _defForeignPart;
    
        [DataMemberAttribute()]
        public TrackableCollection<DefOrderStep> DefOrderStep
        {
            get
            {
                // Same lazy creation and replacement rules as DefForeignPart, wired to
                // FixupDefOrderStep.
                if ((_defOrderStep == null))
                {
                    _defOrderStep = new TrackableCollection<DefOrderStep>();
                    _defOrderStep.CollectionChanged += FixupDefOrderStep;
                }
                return _defOrderStep;
            }
            set
            {
                if (!ReferenceEquals(_defOrderStep, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    if (_defOrderStep != null)
                    {
                        _defOrderStep.CollectionChanged -= FixupDefOrderStep;
                        foreach (DefOrderStep item in _defOrderStep)
                        {
                            ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                        }
                    }
                    _defOrderStep = value;
                    if (_defOrderStep != null)
                    {
                        _defOrderStep.CollectionChanged += FixupDefOrderStep;
                        foreach (DefOrderStep item in _defOrderStep)
                        {
                            ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                        }
                    }
                    OnNavigationPropertyChanged("DefOrderStep");
                }
            }
        }
        private TrackableCollection<DefOrderStep> _defOrderStep;
    
        [DataMemberAttribute()]
        public PartGeo PartGeo
        {
            get
            {
                return _partGeo;
            }
            set
            {
                // The reference comparison lets an equal but distinct object through. The previous
                // value is kept so that FixupPartGeo can unhook and record it.
                if (!ReferenceEquals(_partGeo, value))
                {
                    var previousValue = _partGeo;
                    _partGeo = value;
                    FixupPartGeo(previousValue);
                    OnNavigationPropertyChanged("PartGeo");
                }
            }
        }
        private PartGeo _partGeo;
    
        [DataMemberAttribute()]
        public MaterialDia MaterialDia
        {
            get
            {
                return _materialDia;
            }
            set
            {
                // The previous value is handed to FixupMaterialDia with skipKeys false. Clearing
                // the reference here therefore also sets the four mirrored fields to null.
                if (!ReferenceEquals(_materialDia, value))
                {
                    var previousValue = _materialDia;
                    _materialDia = value;
                    FixupMaterialDia(previousValue);
                    OnNavigationPropertyChanged("MaterialDia");
                }
            }
        }
        private MaterialDia _materialDia;

        #endregion
        #region Primary Key Changes

        /// <summary>
        /// True once any entry exists. This class only adds entries and never removes them, so the
        /// result stays true until PrimaryKeyChangeInfos is replaced.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return (PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0);
        }
        [DataMemberAttribute()]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

        #endregion
        #region ChangeTracking
        
        #region INotifyPropertyChanged Members

        /// <summary>
        /// Backing event for the explicitly implemented PropertyChanged. Subscribers have to go
        /// through the INotifyPropertyChanged interface to attach.
        /// </summary>
        private event PropertyChangedEventHandler _propertyChanged;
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
    
        /// <summary>
        /// Any scalar change turns Unchanged or Modified into Modified, while Added and Deleted
        /// entities keep their state. Reading ChangeTracker here creates a tracker if none exists
        /// yet.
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
        /// Reference changes only notify listeners and leave the entity state alone. The fixup
        /// methods record these changes in the tracker instead.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    
        #region IObjectWithChangeTracker Members
    
        [DataMemberAttribute()]
        public ObjectChangeTracker ChangeTracker
        {
           get
           {
                // The tracker is created lazily and subscribed to HandleObjectStateChanging, so a
                // move to Deleted clears the navigation properties.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // The handler moves from the old tracker to the new one. A tracker assigned from
                // outside, including one set during deserialization, still triggers the clearing
                // on delete.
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
    
        #endregion
    
        #region ChangeTracking Methods
        
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            // Just before the entity becomes Deleted, its references and collections are emptied.
            // This runs the setters and collection fixups for each of them.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        /// <summary>
        /// True between the OnDeserializing and OnDeserialized callbacks. Setters and fixups check
        /// it so that no relation upkeep runs while the object graph is only partly read.
        /// </summary>
        protected bool IsDeserializing { get; private set; }

        #region Serialization handling
        
        [OnDeserializing()]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }

        [OnDeserialized()]
        public void OnDeserializedMethod(StreamingContext context)
        {
            // The flag is cleared first and tracking is then enabled, so assignments made after
            // deserialization go through the full fixup and recording path.
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }

        #endregion

        protected virtual void ClearNavigationProperties()
        {
            // The collection getters create empty collections when none exist, so Clear never
            // meets null. Setting PartGeo and MaterialDia to null goes through their setters and
            // fixups.
            DefForeignPart.Clear();
            DefOrderStep.Clear();
            PartGeo = null;
            MaterialDia = null;
        }

        #endregion
        #region Association Fixup
    
        private void FixupPartGeo(PartGeo previousValue)
        {
            // The cascade-delete subscription moves from the previous PartGeo to the new one even
            // during deserialization, before the early return below.
            if (previousValue != null)
            {
                ChangeTracker.ObjectStateChanging -= previousValue.HandleCascadeDelete;
            }
          
            if (PartGeo != null)
            {
                ChangeTracker.ObjectStateChanging += PartGeo.HandleCascadeDelete;
            }
    
            if (IsDeserializing)
            {
                return;
            }
    
            // PartGeo takes its PartNum from this entity's PARTNUM. The copy is made only when
            // PartGeo is assigned, not when PARTNUM changes later.
            if (PartGeo != null)
            {
                PartGeo.PartNum = PARTNUM;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Assigning back the object already recorded as original removes that record.
                // Otherwise the previous PartGeo is recorded and, unless it was Added, marked
                // deleted. Example: replacing a stored PartGeo X with Y records X and marks X
                // deleted.
                if (ChangeTracker.OriginalValues.ContainsKey("PartGeo")
                    && (ChangeTracker.OriginalValues["PartGeo"] == PartGeo))
                {
                    ChangeTracker.OriginalValues.Remove("PartGeo");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("PartGeo", previousValue);
                    if (previousValue != null && previousValue.ChangeTracker.State != ObjectState.Added)
                    {
                        ((IObjectWithChangeTracker)previousValue).MarkAsDeleted();
                    }
                }
                // A newly attached PartGeo starts tracking if it was not tracking yet, so its own
                // changes are recorded too.
                if (PartGeo != null && !PartGeo.ChangeTracker.ChangeTrackingEnabled)
                {
                    PartGeo.StartTracking();
                }
            }
        }
    
        private void FixupMaterialDia(MaterialDia previousValue, Boolean skipKeys = false)
        {
            // Unlike FixupPartGeo, this method returns before anything else while deserializing.
            // It also never deletes the previous MaterialDia, which other Artikel can still list
            // in its Artikel collection.
            if (IsDeserializing)
            {
                return;
            }
    
            // Keeps the inverse list in step: this Artikel leaves the old MaterialDia's Artikel
            // collection and joins the new one. The Contains checks prevent double entries when
            // the other side started the change.
            if (previousValue != null && previousValue.Artikel.Contains(this))
            {
                previousValue.Artikel.Remove(this);
            }
    
            if (MaterialDia != null)
            {
                if (!MaterialDia.Artikel.Contains(this))
                {
                    MaterialDia.Artikel.Add(this);
                }
                // The four values are copied from MaterialDia. Because they then match, the
                // mismatch check in each setter does not drop the reference again.
                if (Counter != MaterialDia.Counter)
                    Counter = MaterialDia.Counter;
                if (Diameter != MaterialDia.Diameter)
                    Diameter = MaterialDia.Diameter;
                if (MatLength != MaterialDia.Length)
                    MatLength = MaterialDia.Length;
                if (Thickness != MaterialDia.Thickness)
                    Thickness = MaterialDia.Thickness;
            }
            else if (!skipKeys)
            {
                // This branch is reached when MaterialDia is null and skipKeys is false, as when
                // the MaterialDia setter clears the reference; all four fields become null. The
                // scalar setters pass skipKeys so that the value they are about to set is not
                // reset.
                Counter = null;
                Diameter = null;
                MatLength = null;
                Thickness = null;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Same original-value rule as for PartGeo, except that the previous MaterialDia is
                // only recorded and never marked deleted.
                if (ChangeTracker.OriginalValues.ContainsKey("MaterialDia")
                    && (ChangeTracker.OriginalValues["MaterialDia"] == MaterialDia))
                {
                    ChangeTracker.OriginalValues.Remove("MaterialDia");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("MaterialDia", previousValue);
                }
                if (MaterialDia != null && !MaterialDia.ChangeTracker.ChangeTrackingEnabled)
                {
                    MaterialDia.StartTracking();
                }
            }
        }
    
        private void FixupDefForeignPart(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            // Each added item gets its back-reference set to this Artikel and starts tracking if
            // needed. It is recorded as an addition and its HandleCascadeDelete is subscribed to
            // this entity's state changes. The subscription happens even when tracking is off.
            if (e.NewItems != null)
            {
                foreach (DefForeignPart item in e.NewItems)
                {
                    item.Artikel = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("DefForeignPart", item);
                    }
                    ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (DefForeignPart item in e.OldItems)
                {
                    // The back-reference is cleared only if it still points here, because the item
                    // may already have been given another Artikel.
                    if (ReferenceEquals(item.Artikel, this))
                    {
                        item.Artikel = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("DefForeignPart", item);
                        // Removing an item from the collection while tracking marks it deleted. An
                        // item that is still Added is only recorded as removed and not marked
                        // deleted.
                        if (item.ChangeTracker.State != ObjectState.Added)
                        {
                            ((IObjectWithChangeTracker)item).MarkAsDeleted();
                        }
                    }
                    ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                }
            }
        }
    
        private void FixupDefOrderStep(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Follows the same steps as FixupDefForeignPart, for DefOrderStep items and the
            // "DefOrderStep" collection name.
            if (IsDeserializing)
            {
                return;
            }
    
            if (e.NewItems != null)
            {
                foreach (DefOrderStep item in e.NewItems)
                {
                    item.Artikel = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("DefOrderStep", item);
                    }
                    ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (DefOrderStep item in e.OldItems)
                {
                    if (ReferenceEquals(item.Artikel, this))
                    {
                        item.Artikel = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("DefOrderStep", item);
                        if (item.ChangeTracker.State != ObjectState.Added)
                        {
                            ((IObjectWithChangeTracker)item).MarkAsDeleted();
                        }
                    }
                    ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                }
            }
        }

        #endregion

        #endregion
    }
}
