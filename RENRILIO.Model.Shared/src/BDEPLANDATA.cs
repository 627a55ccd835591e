/*
 * Holds one plan-data row as a self-tracking entity that can be serialized with
 * DataContractSerializer. It also tracks its parent Arbeitsgang. Every scalar setter ignores
 * writes of an equal value; other writes store the value and call OnPropertyChanged, which moves
 * an Unchanged tracker to Modified and raises PropertyChanged. ORDERNUM, VTTERMNUM, CallNum and
 * OrderStep also record their first original value and latest new value in PrimaryKeyChangeInfos
 * while tracking is enabled and the state is not Added, and IsPrimaryKeyUpdated reads that
 * dictionary. OrderStep and the Arbeitsgang navigation property are kept consistent:
 * FixupArbeitsgang copies the parent's ORDERSTEP, and setting a different OrderStep drops the
 * parent. The deserialization callbacks bracket this work with IsDeserializing, and Validate
 * enforces one rule tied to ProdTimeOpt.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data.Entity.Core;
    using System.Runtime.Serialization;
    
    /// <summary>
    /// KnownType lets DataContractSerializer accept Arbeitsgang instances in the Arbeitsgang
    /// member. IsReference=true writes each object once and refers to it by id afterwards, so an
    /// entity graph that points back to itself keeps its identity and shared references.
    /// </summary>
    [KnownType(typeof(Arbeitsgang))]
    [DataContract(IsReference=true)]
    public class BDEPLANDATA : IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated, IValidation
    {
        /// <summary>
        /// The constructor runs only for instances created in code. DataContractSerializer builds
        /// objects without calling constructors, so a deserialized instance gets
        /// PrimaryKeyChangeInfos and UniqueKey only from the serialized data. That is why the key
        /// setters re-create the dictionary when it is null.
        /// </summary>
        public BDEPLANDATA()
        {
            // Starts every new instance with an empty change map, so IsPrimaryKeyUpdated returns
            // false until a tracked key property actually changes.
            this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            // The key starts with only its entity set name. No key values are added here, so
            // whatever fills UniqueKey later must supply them.
            this.UniqueKey = new System.Data.Entity.Core.EntityKey();
            this.UniqueKey.EntitySetName = "BDEPLANDATA";
        }
    
        /// <summary>
        /// UniqueKey is a plain field wrapper. Setting it neither raises PropertyChanged nor
        /// changes the tracker state, unlike the column properties below.
        /// </summary>
        [DataMember()]
        public System.Data.Entity.Core.EntityKey UniqueKey
        {
            get
            {
                return this._uniqueKey;
            }
            set
            {
                _uniqueKey = value;
            }
        }
        private System.Data.Entity.Core.EntityKey _uniqueKey;
    
        /// <summary>
        /// ORDERNUM is one of the four key properties. Its setter records the change in
        /// PrimaryKeyChangeInfos before storing the value, so the original key stays available
        /// after the field is overwritten.
        /// </summary>
        [DataMember()]
        public string ORDERNUM
        {
            get
            { return _oRDERNUM; }
            set
            {
                // String inequality compares contents, so assigning an equal string does nothing.
                // In that case no change info is created, the state stays the same and no event is
                // raised.
                if (_oRDERNUM != value)
                {
                    // Key changes are recorded only for tracked entities that already exist in the
                    // store. An Added entity has no stored key to find it by, so its key can
                    // change freely without leaving an entry.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // PrimaryKeyChangeInfos has a public setter and is a data member, so it
                        // can arrive null after deserialization or be cleared from outside. It is
                        // re-created here instead of failing.
                        if (this.PrimaryKeyChangeInfos == null)
                        {
                            this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }

                        // Zuerst prüfen, ob der Schlüssel bereits verändert wurde
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        // The existing entry is reused so OriginalValue keeps the value from
                        // before the first change. For example, "A" set to "B" and then to "C"
                        // gives OriginalValue "A" and NewValue "C".
                        if (this.PrimaryKeyChangeInfos.ContainsKey("ORDERNUM"))
                        {
                            primaryKeyChangeInfo = this.PrimaryKeyChangeInfos["ORDERNUM"];
                        }
                        else
                        {
                            // neue PrimaryKeyChangeInfo anlegen
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "ORDERNUM";
                            // The field is read before the assignment at the end of the setter, so
                            // this captures the value from before the change.
                            primaryKeyChangeInfo.OriginalValue = _oRDERNUM;
                            this.PrimaryKeyChangeInfos.Add("ORDERNUM", primaryKeyChangeInfo);
                        }
                        // NewValue is overwritten on every change. Changing "A" to "B" and back to
                        // "A" leaves an entry with OriginalValue "A" and NewValue "A", so
                        // IsPrimaryKeyUpdated still returns true.
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    // The field is assigned after bookkeeping, so PropertyChanged handlers see the
                    // new value and a change info that is already up to date.
                    _oRDERNUM = value;
                    OnPropertyChanged("ORDERNUM");
                }
            }
        }
        private string _oRDERNUM;
    
        /// <summary>
        /// VTTERMNUM is tracked in PrimaryKeyChangeInfos the same way as ORDERNUM, under the
        /// dictionary key "VTTERMNUM".
        /// </summary>
        [DataMember()]
        public short VTTERMNUM
        {
            get
            { return _vTTERMNUM; }
            set
            {
                // This is a plain short comparison, so reassigning the current number does nothing
                // and records no change info.
                if (_vTTERMNUM != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (this.PrimaryKeyChangeInfos == null)
                        {
                            this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }

                        // Zuerst prüfen, ob der Schlüssel bereits verändert wurde
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if (this.PrimaryKeyChangeInfos.ContainsKey("VTTERMNUM"))
                        {
                            primaryKeyChangeInfo = this.PrimaryKeyChangeInfos["VTTERMNUM"];
                        }
                        else
                        {
                            // neue PrimaryKeyChangeInfo anlegen
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "VTTERMNUM";
                            primaryKeyChangeInfo.OriginalValue = _vTTERMNUM;
                            this.PrimaryKeyChangeInfos.Add("VTTERMNUM", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    _vTTERMNUM = value;
                    OnPropertyChanged("VTTERMNUM");
                }
            }
        }
        private short _vTTERMNUM;
    
        /// <summary>
        /// CALLINDEX and the other properties without key tracking only compare, store and notify.
        /// Any change still moves an Unchanged entity to Modified through OnPropertyChanged.
        /// </summary>
        [DataMember()]
        public int CALLINDEX
        {
            get
            { return _cALLINDEX; }
            set
            {
                if (_cALLINDEX != value)
                {
                    _cALLINDEX = value;
                    OnPropertyChanged("CALLINDEX");
                }
            }
        }
        private int _cALLINDEX;
    
        /// <summary>
        /// A comparison between nullable values counts null and null as equal and null and a value
        /// as unequal. Setting PIECESTEP from null to 0 is therefore a change, while null to null
        /// is not.
        /// </summary>
        [DataMember()]
        public Nullable<decimal> PIECESTEP
        {
            get
            { return _pIECESTEP; }
            set
            {
                if (_pIECESTEP != value)
                {
                    _pIECESTEP = value;
                    OnPropertyChanged("PIECESTEP");
                }
            }
        }
        private Nullable<decimal> _pIECESTEP;
    
        /// <summary>
        /// The completion date and the completion time are separate nullable DateTime columns. They
        /// are compared and stored independently, and nothing here combines them.
        /// </summary>
        [DataMember()]
        public Nullable<System.DateTime> COMPLETIONDATE
        {
            get
            { return _cOMPLETIONDATE; }
            set
            {
                if (_cOMPLETIONDATE != value)
                {
                    _cOMPLETIONDATE = value;
                    OnPropertyChanged("COMPLETIONDATE");
                }
            }
        }
        private Nullable<System.DateTime> _cOMPLETIONDATE;
    
        [DataMember()]
        public Nullable<System.DateTime> COMPLETIONTIME
        {
            get
            { return _cOMPLETIONTIME; }
            set
            {
                if (_cOMPLETIONTIME != value)
                {
                    _cOMPLETIONTIME = value;
                    OnPropertyChanged("COMPLETIONTIME");
                }
            }
        }
        private Nullable<System.DateTime> _cOMPLETIONTIME;
    
        [DataMember()]
        public string PRODUCTIONBONUS
        {
            get
            { return _pRODUCTIONBONUS; }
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
    
        [DataMember()]
        public Nullable<System.DateTime> PRODSTARTDATE
        {
            get
            { return _pRODSTARTDATE; }
            set
            {
                if (_pRODSTARTDATE != value)
                {
                    _pRODSTARTDATE = value;
                    OnPropertyChanged("PRODSTARTDATE");
                }
            }
        }
        private Nullable<System.DateTime> _pRODSTARTDATE;
    
        [DataMember()]
        public Nullable<System.DateTime> PRODSTARTTIME
        {
            get
            { return _pRODSTARTTIME; }
            set
            {
                if (_pRODSTARTTIME != value)
                {
                    _pRODSTARTTIME = value;
                    OnPropertyChanged("PRODSTARTTIME");
                }
            }
        }
        private Nullable<System.DateTime> _pRODSTARTTIME;
    
        [DataMember()]
        public string STEPSHEETNUM
        {
            get
            { return _sTEPSHEETNUM; }
            set
            {
                if (_sTEPSHEETNUM != value)
                {
                    _sTEPSHEETNUM = value;
                    OnPropertyChanged("STEPSHEETNUM");
                }
            }
        }
        private string _sTEPSHEETNUM;
    
        [DataMember()]
        public Nullable<short> STEPSTATUS
        {
            get
            { return _sTEPSTATUS; }
            set
            {
                if (_sTEPSTATUS != value)
                {
                    _sTEPSTATUS = value;
                    OnPropertyChanged("STEPSTATUS");
                }
            }
        }
        private Nullable<short> _sTEPSTATUS;
    
        [DataMember()]
        public Nullable<decimal> IDENT
        {
            get
            { return _iDENT; }
            set
            {
                if (_iDENT != value)
                {
                    _iDENT = value;
                    OnPropertyChanged("IDENT");
                }
            }
        }
        private Nullable<decimal> _iDENT;
    
        /// <summary>
        /// CallNum is the third key property. Its dictionary entry is named "CallNum", matching the
        /// property name rather than the upper-case style of ORDERNUM.
        /// </summary>
        [DataMember()]
        public short CallNum
        {
            get
            { return _callNum; }
            set
            {
                if (_callNum != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (this.PrimaryKeyChangeInfos == null)
                        {
                            this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }

                        // Zuerst prüfen, ob der Schlüssel bereits verändert wurde
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if (this.PrimaryKeyChangeInfos.ContainsKey("CallNum"))
                        {
                            primaryKeyChangeInfo = this.PrimaryKeyChangeInfos["CallNum"];
                        }
                        else
                        {
                            // neue PrimaryKeyChangeInfo anlegen
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "CallNum";
                            primaryKeyChangeInfo.OriginalValue = _callNum;
                            this.PrimaryKeyChangeInfos.Add("CallNum", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    _callNum = value;
                    OnPropertyChanged("CallNum");
                }
            }
        }
        private short _callNum;
    
        [DataMember()]
        public Nullable<short> PlanStatus
        {
            get
            { return _planStatus; }
            set
            {
                if (_planStatus != value)
                {
                    _planStatus = value;
                    OnPropertyChanged("PlanStatus");
                }
            }
        }
        private Nullable<short> _planStatus;
    
        [DataMember()]
        public Nullable<short> DeliverdateStep
        {
            get
            { return _deliverdateStep; }
            set
            {
                if (_deliverdateStep != value)
                {
                    _deliverdateStep = value;
                    OnPropertyChanged("DeliverdateStep");
                }
            }
        }
        private Nullable<short> _deliverdateStep;
    
        /// <summary>
        /// OrderStep is both a key property and the link value to the parent Arbeitsgang. Its
        /// setter records key changes and also drops a parent whose ORDERSTEP no longer matches.
        /// </summary>
        [DataMember()]
        public short OrderStep
        {
            get
            { return _orderStep; }
            set
            {
                if (_orderStep != value)
                {
                    // Key-change tracking runs before the parent check, so the original OrderStep
                    // is captured even when the change also detaches Arbeitsgang.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (this.PrimaryKeyChangeInfos == null)
                        {
                            this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }

                        // Zuerst prüfen, ob der Schlüssel bereits verändert wurde
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if (this.PrimaryKeyChangeInfos.ContainsKey("OrderStep"))
                        {
                            primaryKeyChangeInfo = this.PrimaryKeyChangeInfos["OrderStep"];
                        }
                        else
                        {
                            // neue PrimaryKeyChangeInfo anlegen
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "OrderStep";
                            primaryKeyChangeInfo.OriginalValue = _orderStep;
                            this.PrimaryKeyChangeInfos.Add("OrderStep", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    // While deserializing, members can arrive in any order. Without this guard, an
                    // OrderStep read after Arbeitsgang could drop a parent that the data is still
                    // rebuilding.
                    if (!IsDeserializing)
                    {
                        if (this.Arbeitsgang != null)
                        {
                            // A parent with the same ORDERSTEP is kept. FixupArbeitsgang relies on
                            // this: it assigns the parent's own ORDERSTEP, so the parent is never
                            // dropped through that path.
                            if (this.Arbeitsgang.ORDERSTEP != value)
                            {
                                // This goes through the Arbeitsgang setter, so FixupArbeitsgang
                                // unsubscribes from the old parent's cascade delete and records
                                // the old parent as an original value. It runs before _orderStep
                                // is updated.
                                this.Arbeitsgang = null;
                            }
                        }
                    }
                    // For example, OrderStep 10 with a parent whose ORDERSTEP is 10, set to 20:
                    // the parent is cleared first, then _orderStep becomes 20.
                    _orderStep = value;
                    OnPropertyChanged("OrderStep");
                }
            }
        }
        private short _orderStep;
    
        /// <summary>
        /// DeliverYearStep is a string, so its comparison checks contents, while DeliverdateStep
        /// above is a nullable short.
        /// </summary>
        [DataMember()]
        public string DeliverYearStep
        {
            get
            { return _deliverYearStep; }
            set
            {
                if (_deliverYearStep != value)
                {
                    _deliverYearStep = value;
                    OnPropertyChanged("DeliverYearStep");
                }
            }
        }
        private string _deliverYearStep;
    
        [DataMember()]
        public Nullable<decimal> StepGravity
        {
            get
            { return _stepGravity; }
            set
            {
                if (_stepGravity != value)
                {
                    _stepGravity = value;
                    OnPropertyChanged("StepGravity");
                }
            }
        }
        private Nullable<decimal> _stepGravity;
    
        [DataMember()]
        public string StepSheetIndex
        {
            get
            { return _stepSheetIndex; }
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
    
        [DataMember()]
        public string StepComment
        {
            get
            { return _stepComment; }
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
    
        [DataMember()]
        public Nullable<double> StepIstGravity
        {
            get
            { return _stepIstGravity; }
            set
            {
                if (_stepIstGravity != value)
                {
                    _stepIstGravity = value;
                    OnPropertyChanged("StepIstGravity");
                }
            }
        }
        private Nullable<double> _stepIstGravity;
    
        [DataMember()]
        public Nullable<short> UserID
        {
            get
            { return _userID; }
            set
            {
                if (_userID != value)
                {
                    _userID = value;
                    OnPropertyChanged("UserID");
                }
            }
        }
        private Nullable<short> _userID;
    
        [DataMember()]
        public Nullable<short> ActiveTerm
        {
            get
            { return _activeTerm; }
            set
            {
                if (_activeTerm != value)
                {
                    _activeTerm = value;
                    OnPropertyChanged("ActiveTerm");
                }
            }
        }
        private Nullable<short> _activeTerm;
    
        [DataMember()]
        public string BMittel
        {
            get
            { return _bMittel; }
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
    
        [DataMember()]
        public string BMittelAlt
        {
            get
            { return _bMittelAlt; }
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
    
        [DataMember()]
        public string Tool
        {
            get
            { return _tool; }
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
        /// For an array, != compares references. Assigning a new array with the same bytes still
        /// counts as a change and marks an Unchanged entity Modified.
        /// </summary>
        [DataMember()]
        public byte[] upsize_ts
        {
            get
            { return _upsize_ts; }
            set
            {
                if (_upsize_ts != value)
                {
                    _upsize_ts = value;
                    OnPropertyChanged("upsize_ts");
                }
            }
        }
        private byte[] _upsize_ts;
    
        [DataMember()]
        public string QSSachnummer
        {
            get
            { return _qSSachnummer; }
            set
            {
                if (_qSSachnummer != value)
                {
                    _qSSachnummer = value;
                    OnPropertyChanged("QSSachnummer");
                }
            }
        }
        private string _qSSachnummer;
    
        [DataMember()]
        public Nullable<decimal> ErrPiece
        {
            get
            { return _errPiece; }
            set
            {
                if (_errPiece != value)
                {
                    _errPiece = value;
                    OnPropertyChanged("ErrPiece");
                }
            }
        }
        private Nullable<decimal> _errPiece;
    
        [DataMember()]
        public Nullable<int> PlanAP
        {
            get
            { return _planAP; }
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
    
        [DataMember()]
        public Nullable<short> ZustandPlan
        {
            get
            { return _zustandPlan; }
            set
            {
                if (_zustandPlan != value)
                {
                    _zustandPlan = value;
                    OnPropertyChanged("ZustandPlan");
                }
            }
        }
        private Nullable<short> _zustandPlan;
    
        [DataMember()]
        public Nullable<int> ReihenfolgePlan
        {
            get
            { return _reihenfolgePlan; }
            set
            {
                if (_reihenfolgePlan != value)
                {
                    _reihenfolgePlan = value;
                    OnPropertyChanged("ReihenfolgePlan");
                }
            }
        }
        private Nullable<int> _reihenfolgePlan;
    
        [DataMember()]
        public Nullable<int> Ueberlappung
        {
            get
            { return _ueberlappung; }
            set
            {
                if (_ueberlappung != value)
                {
                    _ueberlappung = value;
                    OnPropertyChanged("Ueberlappung");
                }
            }
        }
        private Nullable<int> _ueberlappung;
    
        [DataMember()]
        public string PPSFeld1
        {
            get
            { return _pPSFeld1; }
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
    
        [DataMember()]
        public string PPSFeld2
        {
            get
            { return _pPSFeld2; }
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
    
        [DataMember()]
        public string PPSFeld3
        {
            get
            { return _pPSFeld3; }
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
    
        [DataMember()]
        public Nullable<int> Release
        {
            get
            { return _release; }
            set
            {
                if (_release != value)
                {
                    _release = value;
                    OnPropertyChanged("Release");
                }
            }
        }
        private Nullable<int> _release;
    
        [DataMember()]
        public string Productiontime
        {
            get
            { return _productiontime; }
            set
            {
                if (_productiontime != value)
                {
                    _productiontime = value;
                    OnPropertyChanged("Productiontime");
                }
            }
        }
        private string _productiontime;
    
        [DataMember()]
        public string PrepareTime
        {
            get
            { return _prepareTime; }
            set
            {
                if (_prepareTime != value)
                {
                    _prepareTime = value;
                    OnPropertyChanged("PrepareTime");
                }
            }
        }
        private string _prepareTime;
    
        [DataMember()]
        public string PrepareBonus
        {
            get
            { return _prepareBonus; }
            set
            {
                if (_prepareBonus != value)
                {
                    _prepareBonus = value;
                    OnPropertyChanged("PrepareBonus");
                }
            }
        }
        private string _prepareBonus;
    
        [DataMember()]
        public Nullable<System.DateTime> ProdEndDate
        {
            get
            { return _prodEndDate; }
            set
            {
                if (_prodEndDate != value)
                {
                    _prodEndDate = value;
                    OnPropertyChanged("ProdEndDate");
                }
            }
        }
        private Nullable<System.DateTime> _prodEndDate;
    
        [DataMember()]
        public Nullable<bool> EraseMark
        {
            get
            { return _eraseMark; }
            set
            {
                if (_eraseMark != value)
                {
                    _eraseMark = value;
                    OnPropertyChanged("EraseMark");
                }
            }
        }
        private Nullable<bool> _eraseMark;
    
        [DataMember()]
        public Nullable<bool> LoginMark
        {
            get
            { return _loginMark; }
            set
            {
                if (_loginMark != value)
                {
                    _loginMark = value;
                    OnPropertyChanged("LoginMark");
                }
            }
        }
        private Nullable<bool> _loginMark;
    
        [DataMember()]
        public Nullable<short> PosNum
        {
            get
            { return _posNum; }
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
    
        /// <summary>
        /// NOT_FOR_PLAN is a non-nullable int, so a new instance holds 0 until it is assigned, with
        /// no null state.
        /// </summary>
        [DataMember()]
        public int NOT_FOR_PLAN
        {
            get
            { return _nOT_FOR_PLAN; }
            set
            {
                if (_nOT_FOR_PLAN != value)
                {
                    _nOT_FOR_PLAN = value;
                    OnPropertyChanged("NOT_FOR_PLAN");
                }
            }
        }
        private int _nOT_FOR_PLAN;
    
        [DataMember()]
        public Nullable<int> Verzoegerung
        {
            get
            { return _verzoegerung; }
            set
            {
                if (_verzoegerung != value)
                {
                    _verzoegerung = value;
                    OnPropertyChanged("Verzoegerung");
                }
            }
        }
        private Nullable<int> _verzoegerung;
    
        [DataMember()]
        public int PLANUNGSNUMMERAktiv
        {
            get
            { return _pLANUNGSNUMMERAktiv; }
            set
            {
                if (_pLANUNGSNUMMERAktiv != value)
                {
                    _pLANUNGSNUMMERAktiv = value;
                    OnPropertyChanged("PLANUNGSNUMMERAktiv");
                }
            }
        }
        private int _pLANUNGSNUMMERAktiv;
    
        [DataMember()]
        public Nullable<int> StepCommentLevel
        {
            get
            { return _stepCommentLevel; }
            set
            {
                if (_stepCommentLevel != value)
                {
                    _stepCommentLevel = value;
                    OnPropertyChanged("StepCommentLevel");
                }
            }
        }
        private Nullable<int> _stepCommentLevel;
    
        [DataMember()]
        public string PPSFeld4
        {
            get
            { return _pPSFeld4; }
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
    
        [DataMember()]
        public string PPSFeld5
        {
            get
            { return _pPSFeld5; }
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
    
        [DataMember()]
        public string ResourceGroup
        {
            get
            { return _resourceGroup; }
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
    
        [DataMember()]
        public Nullable<bool> NoUpdateTrigger
        {
            get
            { return _noUpdateTrigger; }
            set
            {
                if (_noUpdateTrigger != value)
                {
                    _noUpdateTrigger = value;
                    OnPropertyChanged("NoUpdateTrigger");
                }
            }
        }
        private Nullable<bool> _noUpdateTrigger;
    
        [DataMember()]
        public Nullable<bool> WKZLocked
        {
            get
            { return _wKZLocked; }
            set
            {
                if (_wKZLocked != value)
                {
                    _wKZLocked = value;
                    OnPropertyChanged("WKZLocked");
                }
            }
        }
        private Nullable<bool> _wKZLocked;
    
        /// <summary>
        /// ProdTimeOpt decides whether Validate checks ManufactBasePieces. Only the value 1 turns
        /// that check on.
        /// </summary>
        [DataMember()]
        public Nullable<short> ProdTimeOpt
        {
            get
            { return _prodTimeOpt; }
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
    
        [DataMember()]
        public Nullable<short> PrepareTimeOpt
        {
            get
            { return _prepareTimeOpt; }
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
    
        [DataMember()]
        public Nullable<short> InterruptTimeOpt
        {
            get
            { return _interruptTimeOpt; }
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
    
        [DataMember()]
        public string CalcProdTime
        {
            get
            { return _calcProdTime; }
            set
            {
                if (_calcProdTime != value)
                {
                    _calcProdTime = value;
                    OnPropertyChanged("CalcProdTime");
                }
            }
        }
        private string _calcProdTime;
    
        [DataMember()]
        public string CalcPrepareTime
        {
            get
            { return _calcPrepareTime; }
            set
            {
                if (_calcPrepareTime != value)
                {
                    _calcPrepareTime = value;
                    OnPropertyChanged("CalcPrepareTime");
                }
            }
        }
        private string _calcPrepareTime;
    
        [DataMember()]
        public string CalcInterruptTime
        {
            get
            { return _calcInterruptTime; }
            set
            {
                if (_calcInterruptTime != value)
                {
                    _calcInterruptTime = value;
                    OnPropertyChanged("CalcInterruptTime");
                }
            }
        }
        private string _calcInterruptTime;
    
        /// <summary>
        /// When ProdTimeOpt is 1, Validate rejects this property if it is null or 0.
        /// </summary>
        [DataMember()]
        public Nullable<decimal> ManufactBasePieces
        {
            get
            { return _manufactBasePieces; }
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
    
        [DataMember()]
        public string ManufactBasePiecesProdTime
        {
            get
            { return _manufactBasePiecesProdTime; }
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
    
        [DataMember()]
        public string ManufactBasePiecesInterruptTime
        {
            get
            { return _manufactBasePiecesInterruptTime; }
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
    
        [DataMember()]
        public string ManufactPrepareTime
        {
            get
            { return _manufactPrepareTime; }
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
    
        [DataMember()]
        public string ManufactInterruptTime
        {
            get
            { return _manufactInterruptTime; }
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
    
        [DataMember()]
        public Nullable<bool> InBearbeitung
        {
            get
            { return _inBearbeitung; }
            set
            {
                if (_inBearbeitung != value)
                {
                    _inBearbeitung = value;
                    OnPropertyChanged("InBearbeitung");
                }
            }
        }
        private Nullable<bool> _inBearbeitung;
    
        [DataMember()]
        public Nullable<decimal> BasisPlanmenge
        {
            get
            { return _basisPlanmenge; }
            set
            {
                if (_basisPlanmenge != value)
                {
                    _basisPlanmenge = value;
                    OnPropertyChanged("BasisPlanmenge");
                }
            }
        }
        private Nullable<decimal> _basisPlanmenge;
    
        [DataMember()]
        public Nullable<bool> TraceabiltityLabelPrint
        {
            get
            { return _traceabiltityLabelPrint; }
            set
            {
                if (_traceabiltityLabelPrint != value)
                {
                    _traceabiltityLabelPrint = value;
                    OnPropertyChanged("TraceabiltityLabelPrint");
                }
            }
        }
        private Nullable<bool> _traceabiltityLabelPrint;
    
        [DataMember()]
        public Nullable<System.DateTime> DateOfCreation
        {
            get
            { return _dateOfCreation; }
            set
            {
                if (_dateOfCreation != value)
                {
                    _dateOfCreation = value;
                    OnPropertyChanged("DateOfCreation");
                }
            }
        }
        private Nullable<System.DateTime> _dateOfCreation;
    
        [DataMember()]
        public Nullable<System.DateTime> LastUpdated
        {
            get
            { return _lastUpdated; }
            set
            {
                if (_lastUpdated != value)
                {
                    _lastUpdated = value;
                    OnPropertyChanged("LastUpdated");
                }
            }
        }
        private Nullable<System.DateTime> _lastUpdated;
    
        [DataMember()]
        public Nullable<int> ID_ImportProtocol
        {
            get
            { return _iD_ImportProtocol; }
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
    
        [DataMember()]
        public Nullable<decimal> ReworkPieces
        {
            get
            { return _reworkPieces; }
            set
            {
                if (_reworkPieces != value)
                {
                    _reworkPieces = value;
                    OnPropertyChanged("ReworkPieces");
                }
            }
        }
        private Nullable<decimal> _reworkPieces;
    
        /// <summary>
        /// CheckQS is the last scalar column. Like the others, it takes part in serialization and
        /// change notification but not in key tracking.
        /// </summary>
        [DataMember()]
        public Nullable<bool> CheckQS
        {
            get
            { return _checkQS; }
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

        #region Navigation Properties
    
        /// <summary>
        /// Arbeitsgang is the parent this row depends on, linked through OrderStep. Changing it
        /// re-wires the cascade-delete subscription and the original-value records in
        /// FixupArbeitsgang.
        /// </summary>
        [DataMember()]
        public Arbeitsgang Arbeitsgang
        {
            get
            {
                return _arbeitsgang;
            }
            set
            {
                // Reference comparison means that assigning the same parent object does nothing.
                // An equal but distinct Arbeitsgang instance still goes through the whole fixup.
                if (!ReferenceEquals(_arbeitsgang, value))
                {
                    // The parent of an entity that already exists and is tracked cannot move to a
                    // row with a different ORDERSTEP. Null is always let through, so
                    // ClearNavigationProperties and the OrderStep setter can detach a parent.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added && value != null)
                    {
                        // This the dependent end of an identifying relationship, so the principal end cannot be changed if it is already set,
                        // otherwise it can only be set to the default value of the property's type.  To move an entity to a different parent
                        // it must be deleted from the original parent and then added to new parent.
                        if (OrderStep != value.ORDERSTEP)
                        {
                            throw new InvalidOperationException("Das Prinzipalende einer identifizierenden Beziehung kann nur geändert werden, wenn das abhängige Ende den Status Hinzugefügt aufweist.");
                        }
                    }
                    // The previous parent is kept so the fixup can remove this entity's handler
                    // from it and record it as the original value.
                    var previousValue = _arbeitsgang;
                    _arbeitsgang = value;
                    // The fixup runs after the field is assigned because it reads this.Arbeitsgang
                    // for the new parent.
                    FixupArbeitsgang(previousValue);
                    // The navigation notification does not change the tracker state. Any state
                    // change comes from the OrderStep assignment that FixupArbeitsgang may make.
                    OnNavigationPropertyChanged("Arbeitsgang");
                }
            }
        }
        private Arbeitsgang _arbeitsgang;

        #endregion
    

    
        #region IPrimaryKeyUpdated Members
    
        /// <summary>
        /// Returns true when at least one of the four key properties has been changed while
        /// tracked. The result depends only on the entry count, not on whether NewValue still
        /// differs from OriginalValue.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return this.PrimaryKeyChangeInfos != null && this.PrimaryKeyChangeInfos.Count > 0;
        }
    
        #endregion
    
        #region Primary Key
    
        /// <summary>
        /// The map is keyed by property name, with at most one entry per key property, because each
        /// setter adds its entry only when ContainsKey is false.
        /// </summary>
        [DataMember()]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
    
        #endregion

        #region ChangeTracking
    
        /// <summary>
        /// Every scalar setter comes through here. Only an Unchanged or Modified entity becomes
        /// Modified: an Added row stays Added and a Deleted row stays Deleted, so a later edit
        /// cannot turn an insert or delete into an update.
        /// </summary>
        protected virtual void OnPropertyChanged(String propertyName)
        {
            if (ChangeTracker.State != ObjectState.Added && ChangeTracker.State != ObjectState.Deleted)
            {
                ChangeTracker.State = ObjectState.Modified;
            }
            // The event is read as a private field, so with no subscribers the call is skipped and
            // no event arguments are allocated.
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    
        /// <summary>
        /// Navigation changes only notify and leave ChangeTracker.State as it is.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    
        /// <summary>
        /// The event is implemented explicitly, so callers subscribe through an
        /// INotifyPropertyChanged reference. Both accessors forward to the private _propertyChanged
        /// delegate.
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
        /// <summary>
        /// The backing field may be null. The ChangeTracker getter creates a tracker on first
        /// access, so every setter that reads ChangeTracker can rely on it existing.
        /// </summary>
        private ObjectChangeTracker _changeTracker;
    
        /// <summary>
        /// ChangeTracker is a data member, so a deserialized entity may bring its own tracker
        /// through the setter, which then attaches the state-change handler.
        /// </summary>
        [DataMember()]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // A tracker created here starts with whatever defaults ObjectChangeTracker gives
                // it, and HandleObjectStateChanging is attached at once.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // The handler is removed from the old tracker first. Otherwise a replaced tracker
                // would still clear this entity's navigation properties when it went to Deleted.
                if(_changeTracker != null)
                    _changeTracker.ObjectStateChanging -= HandleObjectStateChanging;
    
                _changeTracker = value;
    
                // A null value is allowed. The next read of ChangeTracker then creates a fresh
                // tracker, which subscribes itself.
                if(_changeTracker != null)
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
            }
        }
    
        #endregion
    
        #region Association Fixup
    
        /// <summary>
        /// When this entity is about to become Deleted, it drops its parent. Setting Arbeitsgang to
        /// null also unsubscribes HandleCascadeDelete from that parent.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        /// <summary>
        /// FixupArbeitsgang subscribes this method to the parent's tracker. When the parent moves
        /// to Deleted, this row is marked deleted as well.
        /// </summary>
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }
    
        #endregion
    
        #region Deserialization Methods

        /// <summary>
        /// True only between OnDeserializingMethod and OnDeserializedMethod. During that window the
        /// OrderStep setter keeps the parent, and FixupArbeitsgang only re-wires event handlers.
        /// </summary>
        protected bool IsDeserializing { get; private set; }
    
        /// <summary>
        /// DataContractSerializer calls this before it reads any member, so every setter that runs
        /// during reading sees IsDeserializing set to true.
        /// </summary>
        [System.Runtime.Serialization.OnDeserializing]
        public void OnDeserializingMethod(System.Runtime.Serialization.StreamingContext context)
        {
            IsDeserializing = true;
        }
    
        /// <summary>
        /// Runs after all members are read. It clears the flag first, then turns on tracking, so
        /// later edits by callers are recorded as changes.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        public void OnDeserializedMethod(System.Runtime.Serialization.StreamingContext context)
        {
            IsDeserializing = false;
            // With tracking on, later changes to ORDERNUM, VTTERMNUM, CallNum or OrderStep on a
            // non-Added row add entries to PrimaryKeyChangeInfos.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    
        #endregion
    
        #region Private Methods

        /// <summary>
        /// Nulls out any navigation properties that were set on this instance.
        /// Does not modify the values of any foreign key properties, and any
        /// navigation properties that cannot be nulled are ignored.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
            // A null value skips the identifying-relationship check in the setter, so this works
            // in any state. When a parent is set, the fixup records it as the original value
            // before the row is deleted.
            this.Arbeitsgang = null;
        }

        /// <summary>
        /// Keeps the cascade-delete subscription on whichever parent is current, then (outside
        /// deserialization) syncs OrderStep and the Arbeitsgang original value.
        /// </summary>
        private void FixupArbeitsgang(Arbeitsgang previousValue)
        {
            if (previousValue != null)
            {
                // The handler is removed from the old parent's tracker, so deleting a parent this
                // row has left no longer deletes this row.
                previousValue.ChangeTracker.ObjectStateChanging -= HandleCascadeDelete;
            }
    
            if (this.Arbeitsgang != null)
            {
                // The handler is attached to the new parent's tracker even while deserializing, so
                // cascade delete works on a graph rebuilt from serialized data.
                this.Arbeitsgang.ChangeTracker.ObjectStateChanging += HandleCascadeDelete;
            }
    
            // While deserializing, OrderStep is taken as read from the data, and no original
            // values are recorded for the rebuilt link.
            if (IsDeserializing)
            {
                return;
            }
    
            if (this.Arbeitsgang != null)
            {
                // This copies the parent's key into the link property. The OrderStep setter sees a
                // matching ORDERSTEP and keeps the parent, so this cannot recurse back into
                // clearing Arbeitsgang.
                this.OrderStep = this.Arbeitsgang.ORDERSTEP;
            }
           
            // Original values are kept only while tracking. An untracked entity just switches
            // parents without any history.
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // If the new parent is the same object recorded as the original, the change has
                // been undone, so the entry is removed and the reference counts as unmodified
                // again.
                if (ChangeTracker.OriginalValues.ContainsKey("Arbeitsgang") 
                    && (ChangeTracker.OriginalValues["Arbeitsgang"] == this.Arbeitsgang))
                {
                    // Restore previous object state (was unmodified)
                    ChangeTracker.OriginalValues.Remove("Arbeitsgang");
                }
                else
                {
                    // Change in object state
                    ChangeTracker.RecordOriginalValue("Arbeitsgang", previousValue);
                }
                // A newly attached parent that is not yet tracked has tracking started, so its own
                // later changes are recorded too.
                if (this.Arbeitsgang != null &&
                    !this.Arbeitsgang.ChangeTracker.ChangeTrackingEnabled)
                {
                    this.Arbeitsgang.StartTracking();
                }
            }
        }

        #endregion
    
        #region IValidation
    
        /// <summary>
        /// Checks the one rule shown here. When it passes, the result is returned exactly as
        /// ValidationResult's constructor made it.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult result = new ValidationResult();
            // The check applies only when ProdTimeOpt is 1. Null, 0 or 2 skip it, so
            // ManufactBasePieces may then be empty.
            if (this.ProdTimeOpt.HasValue && this.ProdTimeOpt.Value == 1)
            {
                // Null and 0 both fail. For example, ProdTimeOpt 1 with ManufactBasePieces 0
                // yields IsValidated false and one PD001 message, while 5 yields no message.
                if (this.ManufactBasePieces == null || this.ManufactBasePieces == 0)
                {
                    result.IsValidated = false;
                    result.ValidationMessages.Add(new ValidationError("PD001", "Validierung der alternativen Planzeit ist fehlgeschlagen."));
                }
            }
    
            // Only one message can be added, because the single rule is checked once per call.
            return result;
        }
    
        #endregion
    }
}
