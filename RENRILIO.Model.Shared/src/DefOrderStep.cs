/*
 * Defines a serializable, self-tracking entity for one step of an item's work order, keyed by
 * PARTNUM, OrderStep and CallNum. Key setters record their first original value in
 * PrimaryKeyChangeInfos, and setters that hold a foreign key drop a loaded reference that no
 * longer matches. Each reference setter runs a Fixup method that copies the related key back into
 * this entity, updates the related object's DefOrderStep list, records original values and starts
 * tracking the related object. Deleting this entity clears its references, and removing an item
 * from a child collection marks that item deleted. A flag set during deserialization stops all
 * this syncing until every member has arrived.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.Entity.Core;

namespace RENRILIO.Model.Shared
{
	/// <summary>
	/// IsReference = true keeps object identity across DataContract serialization, so the two-way
	/// links between this step and its Artikel or TAKT_EINHEIT serialize as references rather than
	/// endless copies; the KnownType list names the related types that may appear in the serialized
	/// graph.
	/// </summary>
	[DataContract(IsReference = true)]
	[KnownType(typeof(Arbeitsgang))]
	[KnownType(typeof(TAKT_EINHEIT))]
	[KnownType(typeof(QSHeader))]
	[KnownType(typeof(Zuordnung_MesswertDefinition_DefOrderStep))]
	[KnownType(typeof(Artikel))]
	[KnownType(typeof(Mapping_DefOrderStep_Component))]
	[KnownType(typeof(Mapping_DefOrderStep_Component_Out))]
    public class DefOrderStep: IValidation, IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
	{
        /// <summary>
        /// Adds one ValidationError per broken rule and only ever sets IsValidated to false, so its
        /// starting value comes from ValidationResult. Both errors can appear together: an empty
        /// PARTNUM gives DOS001, and the planning-time rule can add DOS002 after it.
        /// </summary>
        public ValidationResult Validate()
        {
            var result = new ValidationResult();
            bool vResult = !string.IsNullOrEmpty(PARTNUM);
            if (!vResult)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("DOS001", "Artikel ist ungültig!"));
            }
            // The second rule applies only when ProdTimeOpt is exactly 1. ProdTimeOpt null or 2
            // passes at once; ProdTimeOpt 1 with ManufactBasePieces 5 passes; ProdTimeOpt 1 with
            // ManufactBasePieces null or 0 adds DOS002.
            vResult = !ProdTimeOpt.HasValue || ProdTimeOpt.Value != 1;
            if (!vResult)
            {
                vResult = ManufactBasePieces.HasValue && ManufactBasePieces.Value != 0;
                if (!vResult)
                {
                    result.IsValidated = false;
                    result.ValidationMessages.Add(new ValidationError("DOS002", "Validierung der alternativen Planzeit " +
                        "ist fehlgeschlagen."));
                }
            }
            return result;
        }

        /// <summary>
        /// DataContract deserialization does not run constructors, so a deserialized instance gets
        /// its dictionary and key only from the serialized data; the key setters below null-check
        /// the dictionary for that reason.
        /// </summary>
        public DefOrderStep()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "DefOrderStep";
        }

        /// <summary>
        /// Only EntitySetName is filled in here; no key values are put into this EntityKey by this
        /// class.
        /// </summary>
        [DataMember]
        public EntityKey UniqueKey { get; set; }

        #region Primitive Properties
    
        /// <summary>
        /// First part of the composite key and the foreign key to Artikel. Changing it can record a
        /// key change and detach an Artikel that no longer matches.
        /// </summary>
        [DataMember]
        public string PARTNUM
        {
            get { return _pARTNUM; }
            set
            {
                bool vResult = _pARTNUM == value;
                if (!vResult)
                {
                    // No key change is recorded while tracking is off or the entity is still
                    // Added, because a row that has not yet been saved has no stored key to keep.
                    vResult = !ChangeTracker.ChangeTrackingEnabled || ChangeTracker.State == ObjectState.Added;
                    if (!vResult)
                    {
                        // The public setter can set the dictionary to null, and a deserialized
                        // instance may lack it, so the dictionary is recreated on demand before
                        // use.
                        vResult = PrimaryKeyChangeInfos != null;
                        if (!vResult)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo changeInfo = null;
                        // Only the first change stores OriginalValue, so later edits update
                        // NewValue alone. Example with tracking on: "A" to "B" stores Original
                        // "A", New "B"; then "B" to "C" leaves Original "A" and sets New "C".
                        // Setting it back to "A" keeps the entry, so IsPrimaryKeyUpdated still
                        // returns true.
                        vResult = PrimaryKeyChangeInfos.ContainsKey("PARTNUM");
                        if (vResult)
                        {
                            changeInfo = PrimaryKeyChangeInfos["PARTNUM"];
                        }
                        else
                        {
                            changeInfo = new PrimaryKeyChangeInfo();
                            changeInfo.PropertyName = "PARTNUM";
                            changeInfo.OriginalValue = _pARTNUM;
                            PrimaryKeyChangeInfos.Add("PARTNUM", changeInfo);
                        }
                        changeInfo.NewValue = value;
                    }
                    // During deserialization the key and the Artikel reference can arrive in any
                    // order, so a brief mismatch must not discard the reference.
                    vResult = IsDeserializing;
                    if (!vResult)
                    {
                        // The Artikel is dropped before the new key is stored. Setting Artikel to
                        // null runs FixupArtikel, which removes this step from the old Artikel's
                        // DefOrderStep list and leaves PARTNUM alone, so the assignment below
                        // still stores the new value.
                        vResult = Artikel == null || Artikel.PARTNUM == value;
                        if (!vResult)
                        {
                            Artikel = null;
                        }
                    }
                    // The field is written only after the tracking and reference steps, so those
                    // steps still see the old value in _pARTNUM.
                    _pARTNUM = value;
                    OnPropertyChanged("PARTNUM");
                }
            }
        }
        private string _pARTNUM;

        /// <summary>
        /// Second part of the composite key and the foreign key to Arbeitsgang, matched against
        /// Arbeitsgang.ORDERSTEP. It records key changes the same way as PARTNUM.
        /// </summary>
        [DataMember]
        public short OrderStep
        {
            get { return _orderStep; }
            set
            {
                bool vResult = _orderStep == value;
                if (!vResult)
                {
                    vResult = !ChangeTracker.ChangeTrackingEnabled || ChangeTracker.State == ObjectState.Added;
                    if (!vResult)
                    {
                        vResult = PrimaryKeyChangeInfos != null;
                        if (!vResult)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo changeInfo = null;
                        vResult = PrimaryKeyChangeInfos.ContainsKey("OrderStep");
                        if (vResult)
                        {
                            changeInfo = PrimaryKeyChangeInfos["OrderStep"];
                        }
                        else
                        {
                            changeInfo = new PrimaryKeyChangeInfo();
                            changeInfo.PropertyName = "OrderStep";
                            changeInfo.OriginalValue = _orderStep;
                            PrimaryKeyChangeInfos.Add("OrderStep", changeInfo);
                        }
                        changeInfo.NewValue = value;
                    }
                    vResult = IsDeserializing;
                    if (!vResult)
                    {
                        // When FixupArbeitsgang copies ORDERSTEP into this property, the values
                        // match here, so that Arbeitsgang is kept rather than cleared.
                        vResult = Arbeitsgang == null || Arbeitsgang.ORDERSTEP == value;
                        if (!vResult)
                        {
                            Arbeitsgang = null;
                        }
                    }
                    _orderStep = value;
                    OnPropertyChanged("OrderStep");
                }
            }
        }
        private short _orderStep;

        /// <summary>
        /// Third part of the composite key. It records key changes like the other two, but it is
        /// tied to no reference, so there is nothing to detach.
        /// </summary>
        [DataMember]
        public short CallNum
        {
            get { return _callNum; }
            set
            {
                bool vResult = _callNum == value;
                if (!vResult)
                {
                    vResult = !ChangeTracker.ChangeTrackingEnabled || ChangeTracker.State == ObjectState.Added;
                    if (!vResult)
                    {
                        vResult = PrimaryKeyChangeInfos != null;
                        if (!vResult)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo changeInfo = null;
                        vResult = PrimaryKeyChangeInfos.ContainsKey("CallNum");
                        if (vResult)
                        {
                            changeInfo = PrimaryKeyChangeInfos["CallNum"];
                        }
                        else
                        {
                            changeInfo = new PrimaryKeyChangeInfo();
                            changeInfo.PropertyName = "CallNum";
                            changeInfo.OriginalValue = _callNum;
                            PrimaryKeyChangeInfos.Add("CallNum", changeInfo);
                        }
                        changeInfo.NewValue = value;
                    }
                    // OnPropertyChanged marks an existing entity Modified as well as raising
                    // PropertyChanged.
                    _callNum = value;
                    OnPropertyChanged("CallNum");
                }
            }
        }
        private short _callNum;

        /// <summary>
        /// Plain data properties like this one store the value and call OnPropertyChanged only when
        /// it really changes. For a string that means an ordinal comparison, so setting an equal
        /// string raises nothing.
        /// </summary>
        [DataMember]
        public string PRODUCTIONBONUS
        {
            get { return _pRODUCTIONBONUS; }
            set
            {
                if (_pRODUCTIONBONUS != value)
                {
                    _pRODUCTIONBONUS = value;
                    OnPropertyChanged("PRODUCTIONBONUS");
                }
            }
        }
        private string _pRODUCTIONBONUS;

        [DataMember]
        public string StepSheetNum
        {
            get { return _stepSheetNum; }
            set
            {
                if (_stepSheetNum != value)
                {
                    _stepSheetNum = value;
                    OnPropertyChanged("StepSheetNum");
                }
            }
        }
        private string _stepSheetNum;

        [DataMember]
        public string StepSheetIndex
        {
            get { return _stepSheetIndex; }
            set
            {
                if (_stepSheetIndex != value)
                {
                    _stepSheetIndex = value;
                    OnPropertyChanged("StepSheetIndex");
                }
            }
        }
        private string _stepSheetIndex;

        [DataMember]
        public string BMittel
        {
            get { return _bMittel; }
            set
            {
                if (_bMittel != value)
                {
                    _bMittel = value;
                    OnPropertyChanged("BMittel");
                }
            }
        }
        private string _bMittel;

        [DataMember]
        public string StepComment
        {
            get { return _stepComment; }
            set
            {
                if (_stepComment != value)
                {
                    _stepComment = value;
                    OnPropertyChanged("StepComment");
                }
            }
        }
        private string _stepComment;

        [DataMember]
        public string BMittelAlt
        {
            get { return _bMittelAlt; }
            set
            {
                if (_bMittelAlt != value)
                {
                    _bMittelAlt = value;
                    OnPropertyChanged("BMittelAlt");
                }
            }
        }
        private string _bMittelAlt;

        [DataMember]
        public string Tool
        {
            get { return _tool; }
            set
            {
                if (_tool != value)
                {
                    _tool = value;
                    OnPropertyChanged("Tool");
                }
            }
        }
        private string _tool;

        /// <summary>
        /// Foreign key to QSHeader, matched against QSHeader.SachNr. It is not part of the primary
        /// key, so it goes through the tracker's original values and not PrimaryKeyChangeInfos.
        /// </summary>
        [DataMember]
        public string QSSachnummer
        {
            get { return _qSSachnummer; }
            set
            {
                bool vResult = _qSSachnummer == value;
                if (!vResult)
                {
                	// Called on every real change with no ChangeTrackingEnabled check here; what
                	// is kept then depends on ObjectChangeTracker.
                	ChangeTracker.RecordOriginalValue("QSSachnummer", _qSSachnummer);
                    vResult = IsDeserializing;
                    if (!vResult)
                    {
                        vResult = QSHeader == null || QSHeader.SachNr == value;
                        if (!vResult)
                        {
                            // Setting QSHeader to null runs FixupQSHeader, which in turn sets
                            // QSSachnummer to null through this same setter and raises a
                            // PropertyChanged for that. Control then comes back here and stores
                            // value, so the final value is right, but listeners see the null
                            // first.
                            QSHeader = null;
                        }
                    }
            		_qSSachnummer = value;
                    OnPropertyChanged("QSSachnummer");
                }
            }
        }
        private string _qSSachnummer;

        [DataMember]
        public Nullable<decimal> Zyklusstueckzahl
        {
            get { return _zyklusstueckzahl; }
            set
            {
                if (_zyklusstueckzahl != value)
                {
                    _zyklusstueckzahl = value;
                    OnPropertyChanged("Zyklusstueckzahl");
                }
            }
        }
        private Nullable<decimal> _zyklusstueckzahl;

        [DataMember]
        public string PRODUCTIONTIME
        {
            get { return _pRODUCTIONTIME; }
            set
            {
                if (_pRODUCTIONTIME != value)
                {
                    _pRODUCTIONTIME = value;
                    OnPropertyChanged("PRODUCTIONTIME");
                }
            }
        }
        private string _pRODUCTIONTIME;

        [DataMember]
        public string PREPARETIME
        {
            get { return _pREPARETIME; }
            set
            {
                if (_pREPARETIME != value)
                {
                    _pREPARETIME = value;
                    OnPropertyChanged("PREPARETIME");
                }
            }
        }
        private string _pREPARETIME;

        [DataMember]
        public string PREPAREBONUS
        {
            get { return _pREPAREBONUS; }
            set
            {
                if (_pREPAREBONUS != value)
                {
                    _pREPAREBONUS = value;
                    OnPropertyChanged("PREPAREBONUS");
                }
            }
        }
        private string _pREPAREBONUS;

        /// <summary>
        /// Non-nullable, so a new entity starts at 0; no rule in this class limits its range.
        /// </summary>
        [DataMember]
        public int AusschussFaktor
        {
            get { return _ausschussFaktor; }
            set
            {
                if (_ausschussFaktor != value)
                {
                    _ausschussFaktor = value;
                    OnPropertyChanged("AusschussFaktor");
                }
            }
        }
        private int _ausschussFaktor;

        [DataMember]
        public Nullable<bool> SetProdZeit4Zyklus
        {
            get { return _setProdZeit4Zyklus; }
            set
            {
                if (_setProdZeit4Zyklus != value)
                {
                    _setProdZeit4Zyklus = value;
                    OnPropertyChanged("SetProdZeit4Zyklus");
                }
            }
        }
        private Nullable<bool> _setProdZeit4Zyklus;

        [DataMember]
        public Nullable<short> PosNum
        {
            get { return _posNum; }
            set
            {
                if (_posNum != value)
                {
                    _posNum = value;
                    OnPropertyChanged("PosNum");
                }
            }
        }
        private Nullable<short> _posNum;

        [DataMember]
        public Nullable<int> PlanAP
        {
            get { return _planAP; }
            set
            {
                if (_planAP != value)
                {
                    _planAP = value;
                    OnPropertyChanged("PlanAP");
                }
            }
        }
        private Nullable<int> _planAP;

        [DataMember]
        public Nullable<decimal> PersonalFaktor
        {
            get { return _personalFaktor; }
            set
            {
                if (_personalFaktor != value)
                {
                    _personalFaktor = value;
                    OnPropertyChanged("PersonalFaktor");
                }
            }
        }
        private Nullable<decimal> _personalFaktor;

        [DataMember]
        public Nullable<int> VerzoegerungNachProdEnde
        {
            get { return _verzoegerungNachProdEnde; }
            set
            {
                if (_verzoegerungNachProdEnde != value)
                {
                    _verzoegerungNachProdEnde = value;
                    OnPropertyChanged("VerzoegerungNachProdEnde");
                }
            }
        }
        private Nullable<int> _verzoegerungNachProdEnde;

        /// <summary>
        /// Read by Validate: when ProdTimeOpt is 1, this must be set and non-zero.
        /// </summary>
        [DataMember]
        public Nullable<decimal> ManufactBasePieces
        {
            get { return _manufactBasePieces; }
            set
            {
                if (_manufactBasePieces != value)
                {
                    _manufactBasePieces = value;
                    OnPropertyChanged("ManufactBasePieces");
                }
            }
        }
        private Nullable<decimal> _manufactBasePieces;

        [DataMember]
        public string ManufactBasePiecesProdTime
        {
            get { return _manufactBasePiecesProdTime; }
            set
            {
                if (_manufactBasePiecesProdTime != value)
                {
                    _manufactBasePiecesProdTime = value;
                    OnPropertyChanged("ManufactBasePiecesProdTime");
                }
            }
        }
        private string _manufactBasePiecesProdTime;

        [DataMember]
        public string ManufactBasePiecesInterruptTime
        {
            get { return _manufactBasePiecesInterruptTime; }
            set
            {
                if (_manufactBasePiecesInterruptTime != value)
                {
                    _manufactBasePiecesInterruptTime = value;
                    OnPropertyChanged("ManufactBasePiecesInterruptTime");
                }
            }
        }
        private string _manufactBasePiecesInterruptTime;

        [DataMember]
        public string ManufactPrepareTime
        {
            get { return _manufactPrepareTime; }
            set
            {
                if (_manufactPrepareTime != value)
                {
                    _manufactPrepareTime = value;
                    OnPropertyChanged("ManufactPrepareTime");
                }
            }
        }
        private string _manufactPrepareTime;

        [DataMember]
        public string ManufactInterruptTime
        {
            get { return _manufactInterruptTime; }
            set
            {
                if (_manufactInterruptTime != value)
                {
                    _manufactInterruptTime = value;
                    OnPropertyChanged("ManufactInterruptTime");
                }
            }
        }
        private string _manufactInterruptTime;

        /// <summary>
        /// Read by Validate, where the value 1 turns on the ManufactBasePieces check; other values
        /// need nothing more.
        /// </summary>
        [DataMember]
        public Nullable<short> ProdTimeOpt
        {
            get { return _prodTimeOpt; }
            set
            {
                if (_prodTimeOpt != value)
                {
                    _prodTimeOpt = value;
                    OnPropertyChanged("ProdTimeOpt");
                }
            }
        }
        private Nullable<short> _prodTimeOpt;

        [DataMember]
        public Nullable<short> PrepareTimeOpt
        {
            get { return _prepareTimeOpt; }
            set
            {
                if (_prepareTimeOpt != value)
                {
                    _prepareTimeOpt = value;
                    OnPropertyChanged("PrepareTimeOpt");
                }
            }
        }
        private Nullable<short> _prepareTimeOpt;

        [DataMember]
        public Nullable<short> InterruptTimeOpt
        {
            get { return _interruptTimeOpt; }
            set
            {
                if (_interruptTimeOpt != value)
                {
                    _interruptTimeOpt = value;
                    OnPropertyChanged("InterruptTimeOpt");
                }
            }
        }
        private Nullable<short> _interruptTimeOpt;

        [DataMember]
        public Nullable<int> ID_ImportProtocol
        {
            get { return _iD_ImportProtocol; }
            set
            {
                if (_iD_ImportProtocol != value)
                {
                    _iD_ImportProtocol = value;
                    OnPropertyChanged("ID_ImportProtocol");
                }
            }
        }
        private Nullable<int> _iD_ImportProtocol;

        [DataMember]
        public string ResourceGroup
        {
            get { return _resourceGroup; }
            set
            {
                if (_resourceGroup != value)
                {
                    _resourceGroup = value;
                    OnPropertyChanged("ResourceGroup");
                }
            }
        }
        private string _resourceGroup;

        [DataMember]
        public string PPSFeld1
        {
            get { return _pPSFeld1; }
            set
            {
                if (_pPSFeld1 != value)
                {
                    _pPSFeld1 = value;
                    OnPropertyChanged("PPSFeld1");
                }
            }
        }
        private string _pPSFeld1;

        [DataMember]
        public string PPSFeld2
        {
            get { return _pPSFeld2; }
            set
            {
                if (_pPSFeld2 != value)
                {
                    _pPSFeld2 = value;
                    OnPropertyChanged("PPSFeld2");
                }
            }
        }
        private string _pPSFeld2;

        [DataMember]
        public string PPSFeld3
        {
            get { return _pPSFeld3; }
            set
            {
                if (_pPSFeld3 != value)
                {
                    _pPSFeld3 = value;
                    OnPropertyChanged("PPSFeld3");
                }
            }
        }
        private string _pPSFeld3;

        [DataMember]
        public string PPSFeld4
        {
            get { return _pPSFeld4; }
            set
            {
                if (_pPSFeld4 != value)
                {
                    _pPSFeld4 = value;
                    OnPropertyChanged("PPSFeld4");
                }
            }
        }
        private string _pPSFeld4;

        [DataMember]
        public string PPSFeld5
        {
            get { return _pPSFeld5; }
            set
            {
                if (_pPSFeld5 != value)
                {
                    _pPSFeld5 = value;
                    OnPropertyChanged("PPSFeld5");
                }
            }
        }
        private string _pPSFeld5;

        [DataMember]
        public Nullable<bool> UseResourceMapping
        {
            get { return _useResourceMapping; }
            set
            {
                if (_useResourceMapping != value)
                {
                    _useResourceMapping = value;
                    OnPropertyChanged("UseResourceMapping");
                }
            }
        }
        private Nullable<bool> _useResourceMapping;

        [DataMember]
        public Nullable<bool> CheckQS
        {
            get { return _checkQS; }
            set
            {
                if (_checkQS != value)
                {
                    _checkQS = value;
                    OnPropertyChanged("CheckQS");
                }
            }
        }
        private Nullable<bool> _checkQS;

        [DataMember]
        public Nullable<decimal> TargetCycles
        {
            get { return _targetCycles; }
            set
            {
                if (_targetCycles != value)
                {
                    _targetCycles = value;
                    OnPropertyChanged("TargetCycles");
                }
            }
        }
        private Nullable<decimal> _targetCycles;

        /// <summary>
        /// Foreign key to TAKT_EINHEIT, matched against TAKT_EINHEIT.ID. It follows the
        /// QSSachnummer pattern: the original value is recorded, and a reference that no longer
        /// matches is dropped unless the entity is being deserialized.
        /// </summary>
        [DataMember]
        public Nullable<int> ID_TargetCyclesUnit
        {
            get { return _iD_TargetCyclesUnit; }
            set
            {
                if (_iD_TargetCyclesUnit != value)
                {
                    ChangeTracker.RecordOriginalValue("ID_TargetCyclesUnit", _iD_TargetCyclesUnit);
                    if (!IsDeserializing)
                    {
                        if (TAKT_EINHEIT != null && TAKT_EINHEIT.ID != value)
                        {
                            // As with QSHeader, FixupTAKT_EINHEIT then sets this property to null
                            // once before the assignment below stores value, so listeners see an
                            // extra change to null.
                            TAKT_EINHEIT = null;
                        }
                    }
                    _iD_TargetCyclesUnit = value;
                    OnPropertyChanged("ID_TargetCyclesUnit");
                }
            }
        }
        private Nullable<int> _iD_TargetCyclesUnit;


        #endregion

        #region Fremdschlüssel - Principale Beziehungen

        /// <summary>
        /// Principal of an identifying relation: the Arbeitsgang's ORDERSTEP is part of this
        /// entity's key.
        /// </summary>
        [DataMember]
        public Arbeitsgang Arbeitsgang
        {
            get { return _arbeitsgang; }
            set
            {
                if (!ReferenceEquals(_arbeitsgang, value))
                {
                    // Once tracked and no longer Added, this entity can only be pointed at an
                    // Arbeitsgang with the same ORDERSTEP. Example: OrderStep 10, new Arbeitsgang
                    // with ORDERSTEP 20, then it throws; with ORDERSTEP 10 it is accepted. Setting
                    // null never throws.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added && value != null)
                    {
                        if (OrderStep != value.ORDERSTEP)
                        {
                            throw new InvalidOperationException("Das Prinzipalende einer identifizierenden Beziehung kann nur geändert werden, wenn das abhängige Ende den Status Hinzugefügt aufweist.");
                        }
                    }
                    // The previous reference is handed to the fixup so it can drop the
                    // cascade-delete subscription on the old principal and record it as the
                    // original value.
                    var previousValue = _arbeitsgang;
                    _arbeitsgang = value;
                    FixupArbeitsgang(previousValue);
                    OnNavigationPropertyChanged("Arbeitsgang");
                }
            }
        }
        private Arbeitsgang _arbeitsgang;
    
        /// <summary>
        /// Non-identifying reference: it can be switched at any time, and FixupQSHeader keeps
        /// QSSachnummer in step with it.
        /// </summary>
        [DataMember]
        public QSHeader QSHeader
        {
            get { return _qSHeader; }
            set
            {
                if (!ReferenceEquals(_qSHeader, value))
                {
                    var previousValue = _qSHeader;
                    _qSHeader = value;
                    FixupQSHeader(previousValue);
                    OnNavigationPropertyChanged("QSHeader");
                }
            }
        }
        private QSHeader _qSHeader;
    
        /// <summary>
        /// Child rows keyed by this step's three key parts. Items added are given those key values,
        /// and items removed are marked deleted.
        /// </summary>
        [DataMember]
        public TrackableCollection<Zuordnung_MesswertDefinition_DefOrderStep> Zuordnung_MesswertDefinition_DefOrderStep
        {
            get
            {
                // Created on first read and hooked to its fixup handler, so items added to a
                // collection that was never set still get their keys and cascade-delete wiring.
                if (_zuordnung_MesswertDefinition_DefOrderStep == null)
                {
                    _zuordnung_MesswertDefinition_DefOrderStep = new TrackableCollection<Zuordnung_MesswertDefinition_DefOrderStep>();
                    _zuordnung_MesswertDefinition_DefOrderStep.CollectionChanged += FixupZuordnung_MesswertDefinition_DefOrderStep;
                }
                return _zuordnung_MesswertDefinition_DefOrderStep;
            }
            set
            {
                if (!ReferenceEquals(_zuordnung_MesswertDefinition_DefOrderStep, value))
                {
                    // Swapping the whole collection is allowed only while tracking is off, so a
                    // tracked entity cannot lose its recorded additions and removals by having its
                    // collection replaced.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    // Handlers move from the old collection to the new one: the old one stops
                    // raising fixups, and its items no longer follow this entity's deletion, while
                    // each item in the new one is wired to cascade-delete with this entity.
                    if (_zuordnung_MesswertDefinition_DefOrderStep != null)
                    {
                        _zuordnung_MesswertDefinition_DefOrderStep.CollectionChanged -= FixupZuordnung_MesswertDefinition_DefOrderStep;
                        foreach (var zuordnung_MesswertDefinition_DefOrderStepItem in _zuordnung_MesswertDefinition_DefOrderStep)
                        {
                            ChangeTracker.ObjectStateChanging -= zuordnung_MesswertDefinition_DefOrderStepItem.HandleCascadeDelete;
                        }
                    }
                    _zuordnung_MesswertDefinition_DefOrderStep = value;
                    if (_zuordnung_MesswertDefinition_DefOrderStep != null)
                    {
                        _zuordnung_MesswertDefinition_DefOrderStep.CollectionChanged += FixupZuordnung_MesswertDefinition_DefOrderStep;
                        foreach (var zuordnung_MesswertDefinition_DefOrderStepItem in _zuordnung_MesswertDefinition_DefOrderStep)
                        {
                            ChangeTracker.ObjectStateChanging += zuordnung_MesswertDefinition_DefOrderStepItem.HandleCascadeDelete;
                        }
                    }
                    OnNavigationPropertyChanged("Zuordnung_MesswertDefinition_DefOrderStep");
                }
            }
        }
        private TrackableCollection<Zuordnung_MesswertDefinition_DefOrderStep> _zuordnung_MesswertDefinition_DefOrderStep;

        /// <summary>
        /// Principal of an identifying relation on PARTNUM, with the same key-match rule as
        /// Arbeitsgang. FixupArtikel also keeps Artikel.DefOrderStep listing this step.
        /// </summary>
        [DataMember]
        public Artikel Artikel
        {
            get { return _artikel; }
            set
            {
                if (!ReferenceEquals(_artikel, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added && value != null)
                    {
                        if (PARTNUM != value.PARTNUM)
                        {
                            throw new InvalidOperationException("Das Prinzipalende einer identifizierenden Beziehung kann nur geändert werden, wenn das abhängige Ende den Status Hinzugefügt aufweist.");
                        }
                    }
                    var previousValue = _artikel;
                    _artikel = value;
                    FixupArtikel(previousValue);
                    OnNavigationPropertyChanged("Artikel");
                }
            }
        }
        private Artikel _artikel;
    
        /// <summary>
        /// Children that refer back through their DefOrderStep reference; adding sets that
        /// reference to this step, and removing clears it.
        /// </summary>
        [DataMember]
        public TrackableCollection<Mapping_DefOrderStep_Component> Mapping_DefOrderStep_Component
        {
            get
            {
                if (_mapping_DefOrderStep_Component == null)
                {
                    _mapping_DefOrderStep_Component = new TrackableCollection<Mapping_DefOrderStep_Component>();
                    _mapping_DefOrderStep_Component.CollectionChanged += FixupMapping_DefOrderStep_Component;
                }
                return _mapping_DefOrderStep_Component;
            }
            set
            {
                if (!ReferenceEquals(_mapping_DefOrderStep_Component, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    if (_mapping_DefOrderStep_Component != null)
                    {
                        _mapping_DefOrderStep_Component.CollectionChanged -= FixupMapping_DefOrderStep_Component;
                        foreach (var mapping_DefOrderStep_ComponentItem in _mapping_DefOrderStep_Component)
                        {
                            ChangeTracker.ObjectStateChanging -= mapping_DefOrderStep_ComponentItem.HandleCascadeDelete;
                        }
                    }
                    _mapping_DefOrderStep_Component = value;
                    if (_mapping_DefOrderStep_Component != null)
                    {
                        _mapping_DefOrderStep_Component.CollectionChanged += FixupMapping_DefOrderStep_Component;
                        foreach (var mapping_DefOrderStep_ComponentItem in _mapping_DefOrderStep_Component)
                        {
                            ChangeTracker.ObjectStateChanging += mapping_DefOrderStep_ComponentItem.HandleCascadeDelete;
                        }
                    }
                    OnNavigationPropertyChanged("Mapping_DefOrderStep_Component");
                }
            }
        }
        private TrackableCollection<Mapping_DefOrderStep_Component> _mapping_DefOrderStep_Component;

        /// <summary>
        /// Works like Mapping_DefOrderStep_Component but for the outgoing mapping type, with its
        /// own fixup handler.
        /// </summary>
        [DataMember]
        public TrackableCollection<Mapping_DefOrderStep_Component_Out> Mapping_DefOrderStep_Component_Out
        {
            get
            {
                if (_mapping_DefOrderStep_Component_Out == null)
                {
                    _mapping_DefOrderStep_Component_Out = new TrackableCollection<Mapping_DefOrderStep_Component_Out>();
                    _mapping_DefOrderStep_Component_Out.CollectionChanged += FixupMapping_DefOrderStep_Component_Out;
                }
                return _mapping_DefOrderStep_Component_Out;
            }
            set
            {
                if (!ReferenceEquals(_mapping_DefOrderStep_Component_Out, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    if (_mapping_DefOrderStep_Component_Out != null)
                    {
                        _mapping_DefOrderStep_Component_Out.CollectionChanged -= FixupMapping_DefOrderStep_Component_Out;
                        foreach (var mapping_DefOrderStep_Component_OutItem in _mapping_DefOrderStep_Component_Out)
                        {
                            ChangeTracker.ObjectStateChanging -= mapping_DefOrderStep_Component_OutItem.HandleCascadeDelete;
                        }
                    }
                    _mapping_DefOrderStep_Component_Out = value;
                    if (_mapping_DefOrderStep_Component_Out != null)
                    {
                        _mapping_DefOrderStep_Component_Out.CollectionChanged += FixupMapping_DefOrderStep_Component_Out;
                        foreach (var mapping_DefOrderStep_Component_OutItem in _mapping_DefOrderStep_Component_Out)
                        {
                            ChangeTracker.ObjectStateChanging += mapping_DefOrderStep_Component_OutItem.HandleCascadeDelete;
                        }
                    }
                    OnNavigationPropertyChanged("Mapping_DefOrderStep_Component_Out");
                }
            }
        }
        private TrackableCollection<Mapping_DefOrderStep_Component_Out> _mapping_DefOrderStep_Component_Out;

        /// <summary>
        /// Non-identifying reference; FixupTAKT_EINHEIT keeps ID_TargetCyclesUnit and the unit's
        /// DefOrderStep list in step with it.
        /// </summary>
        [DataMember]
        public TAKT_EINHEIT TAKT_EINHEIT
        {
            get { return _tAKT_EINHEIT; }
            set
            {
                if (!ReferenceEquals(_tAKT_EINHEIT, value))
                {
                    var previousValue = _tAKT_EINHEIT;
                    _tAKT_EINHEIT = value;
                    FixupTAKT_EINHEIT(previousValue);
                    OnNavigationPropertyChanged("TAKT_EINHEIT");
                }
            }
        }
        private TAKT_EINHEIT _tAKT_EINHEIT;

        #endregion

        #region Manueller Code
        
        /// <summary>
        /// True once any key setter has stored a change info entry. Entries are only added while
        /// tracking is on and the entity is not Added, and nothing in this class removes them.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            // Kontrolliert ob der Primärschlüssel geändert wurde.
            bool result = false;
            if (PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Keyed by property name ("PARTNUM", "OrderStep", "CallNum"), each entry holding the first
        /// original value and the latest new value.
        /// </summary>
        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

        #region INotifyPropertyChanged

        /// <summary>
        /// An Unchanged entity becomes Modified here, while Added and Deleted stay as they are, so
        /// a new row stays an insert and a deleted one stays a delete.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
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
        /// Raises the event without touching the state; a reference change only marks the entity
        /// Modified through the key property that its fixup sets.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {            
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Implemented explicitly, so callers subscribe through an INotifyPropertyChanged
        /// reference; the private delegate behind it is what the two raise methods invoke.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

        private event PropertyChangedEventHandler _propertyChanged;

        #endregion                

        #region ChangeTracking

        #region ObjectState
        private ObjectChangeTracker _changeTracker;

        /// <summary>
        /// Every tracking decision in this class reads this property, so the tracker is created on
        /// first access even during deserialization.
        /// </summary>
        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // The new tracker is hooked to HandleObjectStateChanging right away, so a deletion
                // always clears the navigation properties.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            // Swapping trackers moves the deletion handler from the old one to the new one, so the
            // old tracker no longer affects this entity.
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

        /// <summary>
        /// Runs before the state becomes Deleted and detaches every reference and child collection.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        /// <summary>
        /// Subscribed to the tracker of a principal (Arbeitsgang) or of a parent step by the
        /// fixups, so when that object is being deleted this entity is marked deleted as well.
        /// </summary>
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }
        #endregion

        #region Serialisierung

        /// <summary>
        /// True only between the OnDeserializing and OnDeserialized callbacks; all fixups and
        /// reference-clearing checks are skipped while it is set.
        /// </summary>
        protected bool IsDeserializing { get; private set; }

        /// <summary>
        /// Raised by the serializer before any member is read, so member setters run with syncing
        /// turned off.
        /// </summary>
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }

        /// <summary>
        /// Turns syncing back on and enables tracking, so an entity that has come through the
        /// serializer starts tracked. Any change made after this point is recorded.
        /// </summary>
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }

        #endregion

        /// <summary>
        /// Setting each reference to null runs its fixup, so original values get recorded and this
        /// step is removed from the related objects' lists; clearing the collections lets their
        /// fixups handle the removed items.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
            this.Arbeitsgang = null;
            this.QSHeader = null;
            this.Zuordnung_MesswertDefinition_DefOrderStep.Clear();
            this.Artikel = null;
            this.Mapping_DefOrderStep_Component.Clear();
            this.Mapping_DefOrderStep_Component_Out.Clear();
            this.TAKT_EINHEIT = null;
        }

        #endregion

        #region Assoziation Fixup

        /// <summary>
        /// Unlike the other reference fixups, this one moves the cascade-delete subscription before
        /// the deserialization check, so a deserialized step still follows its Arbeitsgang into
        /// deletion.
        /// </summary>
        private void FixupArbeitsgang(Arbeitsgang previousValue)
        {
            if (previousValue != null)
            {
                previousValue.ChangeTracker.ObjectStateChanging -= HandleCascadeDelete;
            }

            if (Arbeitsgang != null)
            {
                Arbeitsgang.ChangeTracker.ObjectStateChanging += HandleCascadeDelete;
            }

            // During deserialization the key and original values are left as they arrived.
            if (IsDeserializing)
            {
                return;
            }

            if (Arbeitsgang != null)
            {
                // Copies the principal's key into this entity. OrderStep's own setter then finds
                // the values equal and keeps the reference.
                OrderStep = Arbeitsgang.ORDERSTEP;
            }

            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // If the stored original is this same reference, the entry is removed, so
                // switching A to B and back to A leaves no recorded change; otherwise the previous
                // value is recorded.
                if (ChangeTracker.OriginalValues.ContainsKey("Arbeitsgang")
                    && (ChangeTracker.OriginalValues["Arbeitsgang"] == Arbeitsgang))
                {
                    ChangeTracker.OriginalValues.Remove("Arbeitsgang");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Arbeitsgang", previousValue);
                }
                // A related object that has just been attached starts tracking too, so its own
                // later changes are recorded.
                if (Arbeitsgang != null && !Arbeitsgang.ChangeTracker.ChangeTrackingEnabled)
                {
                    Arbeitsgang.StartTracking();
                }
            }
        }

        /// <summary>
        /// skipKeys lets a caller clear the reference without clearing QSSachnummer; with the
        /// default false, clearing QSHeader also nulls the key.
        /// </summary>
        private void FixupQSHeader(QSHeader previousValue, bool skipKeys = false)
        {
            if (IsDeserializing)
            {
                return;
            }

            if (QSHeader != null)
            {
                QSSachnummer = QSHeader.SachNr;
            }
            else if (!skipKeys)
            {
                // This nested key change is what makes the QSSachnummer setter briefly show null
                // when it detaches a header that no longer matches.
                QSSachnummer = null;
            }

            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("QSHeader")
                    && (ChangeTracker.OriginalValues["QSHeader"] == QSHeader))
                {
                    ChangeTracker.OriginalValues.Remove("QSHeader");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("QSHeader", previousValue);
                }
                if (QSHeader != null && !QSHeader.ChangeTracker.ChangeTrackingEnabled)
                {
                    QSHeader.StartTracking();
                }
            }
        }

        /// <summary>
        /// Keeps both ends in step: this step is removed from the old Artikel's DefOrderStep list
        /// and added to the new one's. The Contains checks keep a list from holding the step twice
        /// if that list's own handling sets the reference back here.
        /// </summary>
        private void FixupArtikel(Artikel previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }

            // Runs after the deserialization check, so the inverse lists are not touched while a
            // graph is being read.
            if (previousValue != null && previousValue.DefOrderStep.Contains(this))
            {
                previousValue.DefOrderStep.Remove(this);
            }

            if (Artikel != null)
            {
                if (!Artikel.DefOrderStep.Contains(this))
                {
                    Artikel.DefOrderStep.Add(this);
                }
                // There is no else branch, so clearing Artikel keeps PARTNUM, which the PARTNUM
                // setter relies on when it detaches an Artikel that no longer matches.
                PARTNUM = Artikel.PARTNUM;
            }

            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("Artikel")
                    && (ChangeTracker.OriginalValues["Artikel"] == Artikel))
                {
                    ChangeTracker.OriginalValues.Remove("Artikel");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Artikel", previousValue);
                }
                if (Artikel != null && !Artikel.ChangeTracker.ChangeTrackingEnabled)
                {
                    Artikel.StartTracking();
                }
            }
        }

        /// <summary>
        /// Same pattern as FixupArtikel for the unit's DefOrderStep list, but the foreign key is
        /// nullable, so clearing the reference also clears ID_TargetCyclesUnit unless skipKeys is
        /// true.
        /// </summary>
        private void FixupTAKT_EINHEIT(TAKT_EINHEIT previousValue, bool skipKeys = false)
        {
            if (IsDeserializing)
            {
                return;
            }

            if (previousValue != null && previousValue.DefOrderStep.Contains(this))
            {
                previousValue.DefOrderStep.Remove(this);
            }

            if (TAKT_EINHEIT != null)
            {
                if (!TAKT_EINHEIT.DefOrderStep.Contains(this))
                {
                    TAKT_EINHEIT.DefOrderStep.Add(this);
                }
                ID_TargetCyclesUnit = TAKT_EINHEIT.ID;
            }
            else if (!skipKeys)
            {
                // Goes through the ID_TargetCyclesUnit setter, which records the original ID and
                // raises PropertyChanged.
                ID_TargetCyclesUnit = null;
            }

            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("TAKT_EINHEIT")
                    && (ChangeTracker.OriginalValues["TAKT_EINHEIT"] == TAKT_EINHEIT))
                {
                    ChangeTracker.OriginalValues.Remove("TAKT_EINHEIT");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("TAKT_EINHEIT", previousValue);
                }
                if (TAKT_EINHEIT != null && !TAKT_EINHEIT.ChangeTracker.ChangeTrackingEnabled)
                {
                    TAKT_EINHEIT.StartTracking();
                }
            }
        }

        /// <summary>
        /// Collection handler: it stamps added rows with this step's key and wires them for cascade
        /// delete, and it deletes removed rows that were already stored.
        /// </summary>
        private void FixupZuordnung_MesswertDefinition_DefOrderStep(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }

            if (e.NewItems != null)
            {
                foreach (Zuordnung_MesswertDefinition_DefOrderStep item in e.NewItems)
                {
						// The child has no back reference here, so the three key parts are copied
						// directly. A later change to this step's key is not carried over to rows
						// already in the collection.
						item.PartNum = PARTNUM;
						item.OrderStep = OrderStep;
						item.CallNum = CallNum;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Zuordnung_MesswertDefinition_DefOrderStep", item);
                    }
                    // Subscribed even when tracking is off, so deleting this step later still
                    // cascades to the row.
                    ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                }
            }

            if (e.OldItems != null)
            {
                foreach (Zuordnung_MesswertDefinition_DefOrderStep item in e.OldItems)
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Zuordnung_MesswertDefinition_DefOrderStep", item);
                        // A removed row that is still Added is only dropped from the recorded
                        // additions and not marked deleted, since it has no stored row to delete.
                        if (item.ChangeTracker.State != ObjectState.Added)
                        {
                            item.MarkAsDeleted();
                        }
                    }
                    ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                }
            }
        }

        /// <summary>
        /// Handler for the component mappings: added items point back to this step, and removed
        /// items are unlinked, recorded as removed and marked deleted unless still Added.
        /// </summary>
        private void FixupMapping_DefOrderStep_Component(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }

            if (e.NewItems != null)
            {
                foreach (Mapping_DefOrderStep_Component item in e.NewItems)
                {
						item.DefOrderStep = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Mapping_DefOrderStep_Component", item);
                    }
                    ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                }
            }

            if (e.OldItems != null)
            {
                foreach (Mapping_DefOrderStep_Component item in e.OldItems)
                {
                    // The back reference is cleared only if it still names this step, so an item
                    // that has already been moved to another step keeps its new owner.
                    if (ReferenceEquals(item.DefOrderStep, this))
                    {
                        item.DefOrderStep = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Mapping_DefOrderStep_Component", item);
                        if (item.ChangeTracker.State != ObjectState.Added)
                        {
                            item.MarkAsDeleted();
                        }
                    }
                    ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                }
            }
        }

        /// <summary>
        /// Same handling as FixupMapping_DefOrderStep_Component, applied to the outgoing mapping
        /// collection.
        /// </summary>
        private void FixupMapping_DefOrderStep_Component_Out(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }

            if (e.NewItems != null)
            {
                foreach (Mapping_DefOrderStep_Component_Out item in e.NewItems)
                {
						item.DefOrderStep = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Mapping_DefOrderStep_Component_Out", item);
                    }
                    ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                }
            }

            if (e.OldItems != null)
            {
                foreach (Mapping_DefOrderStep_Component_Out item in e.OldItems)
                {
                    if (ReferenceEquals(item.DefOrderStep, this))
                    {
                        item.DefOrderStep = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Mapping_DefOrderStep_Component_Out", item);
                        if (item.ChangeTracker.State != ObjectState.Added)
                        {
                            item.MarkAsDeleted();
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
