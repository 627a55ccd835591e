/*
 * Holds one planning row as a serializable self-tracking entity. Each scalar property keeps its
 * value in a private field. Only a real change of value writes the field and calls
 * OnPropertyChanged, which moves the lazily created ChangeTracker to Modified unless it is Added
 * or Deleted, then notifies PropertyChanged subscribers. The four key properties ORDERNUM,
 * VTTERMNUM, CallNum and OrderStep also log into PrimaryKeyChangeInfos the value held before their
 * first change and the latest new value, and IsPrimaryKeyUpdated reports on that log. The
 * ChangeTracker setter keeps one subscription to the current tracker, so a switch to Deleted calls
 * ClearNavigationProperties, and the deserialization callbacks turn change tracking on once the
 * object is filled.
 */
namespace RENRILIO.Model.Shared
{
    #region 路 Using

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data.Entity;
    using System.Data.Entity.Core;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    #endregion

    #region 路 Class 路 PLANDATA

    /// <summary>
    /// IsReference = true makes the data contract serializer write each instance once and refer
    /// back to it after that, so several references to the same PLANDATA in one graph come back as
    /// one object rather than copies. Only members marked DataMember are serialized, because a
    /// DataContract type is opt-in.
    /// </summary>
    [DataContract(IsReference = true)]
    public class PLANDATA : INotifyPropertyChanged, IObjectWithChangeTracker, IPrimaryKeyUpdated, IRMEntity
    {
        #region 路 Fields

        /// <summary>
        /// Backing fields for the properties below. In this class only the property setters write
        /// them, and each setter does so only after an inequality check, so assigning the value
        /// already held changes no state and raises no event. _oRDERNUM, _vTTERMNUM, _callNum and
        /// _orderStep belong to the four properties whose setters also log key changes.
        /// </summary>
        private string _oRDERNUM;
        private short _vTTERMNUM;
        private int _cALLINDEX;
        private System.Nullable<decimal> _pIECESTEP;
        private System.Nullable<System.DateTime> _cOMPLETIONDATE;
        private System.Nullable<System.DateTime> _cOMPLETIONTIME;
        private string _pRODUCTIONBONUS;
        private System.Nullable<System.DateTime> _pRODSTARTDATE;
        private System.Nullable<System.DateTime> _pRODSTARTTIME;
        private string _sTEPSHEETNUM;
        private System.Nullable<short> _sTEPSTATUS;
        private System.Nullable<decimal> _iDENT;
        /// <summary>
        /// Non-nullable short, so a new instance holds 0 here until CallNum is set, and that first
        /// change from 0 is what the key log would record as the original value.
        /// </summary>
        private short _callNum;
        private System.Nullable<short> _planStatus;
        private System.Nullable<short> _deliverdateStep;
        private short _orderStep;
        private string _deliverYearStep;
        private System.Nullable<decimal> _stepGravity;
        private string _stepSheetIndex;
        private string _stepComment;
        private System.Nullable<double> _stepIstGravity;
        private System.Nullable<short> _userID;
        private System.Nullable<short> _activeTerm;
        private string _bMittel;
        private string _bMittelAlt;
        private string _tool;
        /// <summary>
        /// Held by reference: the upsize_ts setter compares array references, not array contents.
        /// </summary>
        private byte[] _upsize_ts;
        private string _qSSachnummer;
        private System.Nullable<decimal> _errPiece;
        private System.Nullable<int> _planAP;
        private System.Nullable<short> _zustandPlan;
        private System.Nullable<int> _reihenfolgePlan;
        private System.Nullable<int> _ueberlappung;
        private string _pPSFeld1;
        private string _pPSFeld2;
        private string _pPSFeld3;
        private System.Nullable<int> _release;
        private string _productiontime;
        private string _prepareTime;
        private string _prepareBonus;
        private System.Nullable<System.DateTime> _prodEndDate;
        private System.Nullable<bool> _eraseMark;
        private System.Nullable<bool> _loginMark;
        private System.Nullable<short> _posNum;
        /// <summary>
        /// Non-nullable int, so a new instance reads 0 until NOT_FOR_PLAN is assigned.
        /// </summary>
        private int _nOT_FOR_PLAN;
        private System.Nullable<int> _verzoegerung;
        private int _pLANUNGSNUMMERAktiv;
        private System.Nullable<int> _stepCommentLevel;
        private string _pPSFeld4;
        private string _pPSFeld5;
        private string _resourceGroup;
        private System.Nullable<bool> _noUpdateTrigger;
        private System.Nullable<bool> _wKZLocked;
        private System.Nullable<short> _prodTimeOpt;
        private System.Nullable<short> _prepareTimeOpt;
        private System.Nullable<short> _interruptTimeOpt;
        private string _calcProdTime;
        private string _calcPrepareTime;
        private string _calcInterruptTime;
        private System.Nullable<decimal> _manufactBasePieces;
        private string _manufactBasePiecesProdTime;
        private string _manufactBasePiecesInterruptTime;
        private string _manufactPrepareTime;
        private string _manufactInterruptTime;
        private System.Nullable<bool> _inBearbeitung;
        private System.Nullable<decimal> _basisPlanmenge;
        private System.Nullable<bool> _traceabiltityLabelPrint;
        private System.Nullable<System.DateTime> _dateOfCreation;
        private System.Nullable<System.DateTime> _lastUpdated;
        private System.Nullable<int> _iD_ImportProtocol;
        private System.Nullable<decimal> _reworkPieces;

        #endregion

        #region 路 Constructor

        /// <summary>
        /// Starts with an empty key change log and a key naming only the entity set. The data
        /// contract serializer does not run constructors, so a deserialized instance gets whatever
        /// was serialized for these members. That is why the key setters test PrimaryKeyChangeInfos
        /// for null before using it.
        /// </summary>
        public PLANDATA()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "PLANDATA";
        }

        #endregion

        #region 路 Primitif Properties

        /// <summary>
        /// Serialized with the entity, so the entity set name PLANDATA from the constructor travels
        /// with it. The setter is public, and anything assigned here replaces that key object
        /// whole.
        /// </summary>
        [DataMember]
        public EntityKey UniqueKey
        {
            get;
            set;
        }

        /// <summary>
        /// Key property: besides the plain store and notify, a real change is logged in
        /// PrimaryKeyChangeInfos under the entry name ORDERNUM, provided tracking is enabled and
        /// the entity is not Added.
        /// </summary>
        [DataMember]
        public string ORDERNUM
        {
            get
            {
                return _oRDERNUM;
            }
			
            set
            {
                // String inequality compares contents ordinally, so "a" and "A" differ, null and
                // "" differ, and null to null is no change.
                if (_oRDERNUM != value)
                {
                    // Reading ChangeTracker here creates a tracker if none exists yet. Entities in
                    // the Added state skip the log, so a new row never lists key changes and
                    // IsPrimaryKeyUpdated stays false for it, however often its keys are set.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // Needed because deserialization or a caller may have left the log null;
                        // without this the ContainsKey call below would throw a
                        // NullReferenceException.
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
						
                        var primaryKeyChangeInfo = default(PrimaryKeyChangeInfo);
                        // An existing entry is reused, so OriginalValue stays the value from
                        // before the first change and only NewValue moves. Example: "A" set to "B"
                        // and then to "C" leaves one entry with OriginalValue "A" and NewValue
                        // "C".
                        if (PrimaryKeyChangeInfos.ContainsKey("ORDERNUM"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ORDERNUM"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "ORDERNUM";
                            // This runs before _oRDERNUM is overwritten below, so it captures the
                            // old value. If the field were assigned first, OriginalValue would
                            // equal the new value.
                            primaryKeyChangeInfo.OriginalValue = _oRDERNUM;
                            PrimaryKeyChangeInfos.Add("ORDERNUM", primaryKeyChangeInfo);
                        }
						
                        // Set on every logged change, new entry or old. Setting ORDERNUM back to
                        // its original value keeps the entry, with NewValue equal to
                        // OriginalValue, so IsPrimaryKeyUpdated still returns true.
                        primaryKeyChangeInfo.NewValue = value;
                    }

                    // The field is written whether or not the change was logged, and
                    // OnPropertyChanged then marks the entity Modified unless it is Added or
                    // Deleted.
                    _oRDERNUM = value;
                    OnPropertyChanged("ORDERNUM");
                }
            }
        }

        /// <summary>
        /// Key property logged like ORDERNUM, under the entry name VTTERMNUM. Example: on an
        /// Unchanged entity with tracking enabled, setting 3 to 5 and then to 7 leaves
        /// OriginalValue 3 and NewValue 7.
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
                // Plain short comparison, so setting the value already held skips both the log and
                // the notification.
                if (_vTTERMNUM != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
						
                        var primaryKeyChangeInfo = default(PrimaryKeyChangeInfo);
                        if (PrimaryKeyChangeInfos.ContainsKey("VTTERMNUM"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["VTTERMNUM"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "VTTERMNUM";
                            // Captures the short before it is overwritten below, as in ORDERNUM.
                            primaryKeyChangeInfo.OriginalValue = _vTTERMNUM;
                            PrimaryKeyChangeInfos.Add("VTTERMNUM", primaryKeyChangeInfo);
                        }
						
                        primaryKeyChangeInfo.NewValue = value;
                    }

                    _vTTERMNUM = value;
                    OnPropertyChanged("VTTERMNUM");
                }
            }
        }

        /// <summary>
        /// Not a logged key, unlike CallNum. Any different int just goes through OnPropertyChanged.
        /// </summary>
        [DataMember]
        public int CALLINDEX
        {
            get
            {
                return _cALLINDEX;
            }
			
            set
            {
                if (_cALLINDEX != value)
                {
                    _cALLINDEX = value;
                    OnPropertyChanged("CALLINDEX");
                }
            }
        }

        /// <summary>
        /// Decimal equality ignores scale, so changing 1.0 to 1.00 counts as no change: the field
        /// keeps 1.0 and nothing is raised. Lifted != treats null to null as equal and null to 0 as
        /// a change.
        /// </summary>
        [DataMember]
        public System.Nullable<decimal> PIECESTEP
        {
            get
            {
                return _pIECESTEP;
            }
			
            set
            {
                if (_pIECESTEP != value)
                {
                    _pIECESTEP = value;
                    OnPropertyChanged("PIECESTEP");
                }
            }
        }

        /// <summary>
        /// DateTime equality compares ticks only, so a value with the same ticks but a different
        /// DateTimeKind is treated as unchanged and the stored Kind stays as it was.
        /// </summary>
        [DataMember]
        public System.Nullable<System.DateTime> COMPLETIONDATE
        {
            get
            {
                return _cOMPLETIONDATE;
            }
			
            set
            {
                if (_cOMPLETIONDATE != value)
                {
                    _cOMPLETIONDATE = value;
                    OnPropertyChanged("COMPLETIONDATE");
                }
            }
        }

        /// <summary>
        /// Kept in its own field, apart from COMPLETIONDATE. The comparison covers the full
        /// DateTime, so a different date part with the same time of day still counts as a change.
        /// </summary>
        [DataMember]
        public System.Nullable<System.DateTime> COMPLETIONTIME
        {
            get
            {
                return _cOMPLETIONTIME;
            }
			
            set
            {
                if (_cOMPLETIONTIME != value)
                {
                    _cOMPLETIONTIME = value;
                    OnPropertyChanged("COMPLETIONTIME");
                }
            }
        }

        /// <summary>
        /// Stored as a string, not a number. null and "" are different values here, so switching
        /// between them marks the entity Modified.
        /// </summary>
        [DataMember]
        public string PRODUCTIONBONUS
        {
            get
            {
                return _pRODUCTIONBONUS;
            }
			
            set
            {
                if (_pRODUCTIONBONUS != value)
                {
                    _pRODUCTIONBONUS = value;
                    OnPropertyChanged("PRODUCTIONBONUS");
                }
            }
        }

        [DataMember]
        public System.Nullable<System.DateTime> PRODSTARTDATE
        {
            get
            {
                return _pRODSTARTDATE;
            }
			
            set
            {
                if (_pRODSTARTDATE != value)
                {
                    _pRODSTARTDATE = value;
                    OnPropertyChanged("PRODSTARTDATE");
                }
            }
        }

        [DataMember]
        public System.Nullable<System.DateTime> PRODSTARTTIME
        {
            get
            {
                return _pRODSTARTTIME;
            }
			
            set
            {
                if (_pRODSTARTTIME != value)
                {
                    _pRODSTARTTIME = value;
                    OnPropertyChanged("PRODSTARTTIME");
                }
            }
        }

        [DataMember]
        public string STEPSHEETNUM
        {
            get
            {
                return _sTEPSHEETNUM;
            }
			
            set
            {
                if (_sTEPSHEETNUM != value)
                {
                    _sTEPSHEETNUM = value;
                    OnPropertyChanged("STEPSHEETNUM");
                }
            }
        }

        /// <summary>
        /// Nullable short: null to 0 is a change, and so is 0 to null. Only null to null or equal
        /// numbers are skipped.
        /// </summary>
        [DataMember]
        public System.Nullable<short> STEPSTATUS
        {
            get
            {
                return _sTEPSTATUS;
            }
			
            set
            {
                if (_sTEPSTATUS != value)
                {
                    _sTEPSTATUS = value;
                    OnPropertyChanged("STEPSTATUS");
                }
            }
        }

        /// <summary>
        /// Not part of the key log, despite being an identifier-like decimal. A change only runs
        /// OnPropertyChanged.
        /// </summary>
        [DataMember]
        public System.Nullable<decimal> IDENT
        {
            get
            {
                return _iDENT;
            }
			
            set
            {
                if (_iDENT != value)
                {
                    _iDENT = value;
                    OnPropertyChanged("IDENT");
                }
            }
        }

        /// <summary>
        /// Key property logged under the entry name CallNum, which is distinct from CALLINDEX
        /// above. Example: 1 to 2 on a tracked Modified entity adds an entry with OriginalValue 1
        /// and NewValue 2. A later 2 to 1 keeps the entry with NewValue 1.
        /// </summary>
        [DataMember]
        public short CallNum
        {
            get
            {
                return _callNum;
            }
			
            set
            {
                if (_callNum != value)
                {
                    // Same gate as the other key setters: a tracking-disabled or Added entity
                    // skips the log but still stores the value and notifies.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
						
                        var primaryKeyChangeInfo = default(PrimaryKeyChangeInfo);
                        if (PrimaryKeyChangeInfos.ContainsKey("CallNum"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["CallNum"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "CallNum";
                            // Captures _callNum before it is overwritten below, so the entry holds
                            // the pre-change number.
                            primaryKeyChangeInfo.OriginalValue = _callNum;
                            PrimaryKeyChangeInfos.Add("CallNum", primaryKeyChangeInfo);
                        }
						
                        primaryKeyChangeInfo.NewValue = value;
                    }

                    _callNum = value;
                    OnPropertyChanged("CallNum");
                }
            }
        }

        [DataMember]
        public System.Nullable<short> PlanStatus
        {
            get
            {
                return _planStatus;
            }
			
            set
            {
                if (_planStatus != value)
                {
                    _planStatus = value;
                    OnPropertyChanged("PlanStatus");
                }
            }
        }

        [DataMember]
        public System.Nullable<short> DeliverdateStep
        {
            get
            {
                return _deliverdateStep;
            }
			
            set
            {
                if (_deliverdateStep != value)
                {
                    _deliverdateStep = value;
                    OnPropertyChanged("DeliverdateStep");
                }
            }
        }

        /// <summary>
        /// Fourth and last logged key, under the entry name OrderStep. Because every key setter
        /// shares one dictionary, changes to several keys collect as several entries, one per name.
        /// </summary>
        [DataMember]
        public short OrderStep
        {
            get
            {
                return _orderStep;
            }
			
            set
            {
                if (_orderStep != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
						
                        var primaryKeyChangeInfo = default(PrimaryKeyChangeInfo);
                        // Keyed by the literal property name, which must match the name used in
                        // the else branch. A different spelling there would add a second entry on
                        // each change instead of reusing the first.
                        if (PrimaryKeyChangeInfos.ContainsKey("OrderStep"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["OrderStep"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "OrderStep";
                            primaryKeyChangeInfo.OriginalValue = _orderStep;
                            PrimaryKeyChangeInfos.Add("OrderStep", primaryKeyChangeInfo);
                        }
						
                        primaryKeyChangeInfo.NewValue = value;
                    }

                    _orderStep = value;
                    OnPropertyChanged("OrderStep");
                }
            }
        }

        /// <summary>
        /// String-typed, so "2024" and "2024 " would differ. Comparison is ordinal with no
        /// trimming.
        /// </summary>
        [DataMember]
        public string DeliverYearStep
        {
            get
            {
                return _deliverYearStep;
            }
			
            set
            {
                if (_deliverYearStep != value)
                {
                    _deliverYearStep = value;
                    OnPropertyChanged("DeliverYearStep");
                }
            }
        }

        [DataMember]
        public System.Nullable<decimal> StepGravity
        {
            get
            {
                return _stepGravity;
            }
			
            set
            {
                if (_stepGravity != value)
                {
                    _stepGravity = value;
                    OnPropertyChanged("StepGravity");
                }
            }
        }

        [DataMember]
        public string StepSheetIndex
        {
            get
            {
                return _stepSheetIndex;
            }
			
            set
            {
                if (_stepSheetIndex != value)
                {
                    _stepSheetIndex = value;
                    OnPropertyChanged("StepSheetIndex");
                }
            }
        }

        [DataMember]
        public string StepComment
        {
            get
            {
                return _stepComment;
            }
			
            set
            {
                if (_stepComment != value)
                {
                    _stepComment = value;
                    OnPropertyChanged("StepComment");
                }
            }
        }

        /// <summary>
        /// Double comparison follows IEEE rules: NaN != NaN is true, so assigning NaN while NaN is
        /// held writes it again and raises the notification each time.
        /// </summary>
        [DataMember]
        public System.Nullable<double> StepIstGravity
        {
            get
            {
                return _stepIstGravity;
            }
			
            set
            {
                if (_stepIstGravity != value)
                {
                    _stepIstGravity = value;
                    OnPropertyChanged("StepIstGravity");
                }
            }
        }

        [DataMember]
        public System.Nullable<short> UserID
        {
            get
            {
                return _userID;
            }
			
            set
            {
                if (_userID != value)
                {
                    _userID = value;
                    OnPropertyChanged("UserID");
                }
            }
        }

        [DataMember]
        public System.Nullable<short> ActiveTerm
        {
            get
            {
                return _activeTerm;
            }
			
            set
            {
                if (_activeTerm != value)
                {
                    _activeTerm = value;
                    OnPropertyChanged("ActiveTerm");
                }
            }
        }

        [DataMember]
        public string BMittel
        {
            get
            {
                return _bMittel;
            }
			
            set
            {
                if (_bMittel != value)
                {
                    _bMittel = value;
                    OnPropertyChanged("BMittel");
                }
            }
        }

        [DataMember]
        public string BMittelAlt
        {
            get
            {
                return _bMittelAlt;
            }
			
            set
            {
                if (_bMittelAlt != value)
                {
                    _bMittelAlt = value;
                    OnPropertyChanged("BMittelAlt");
                }
            }
        }

        [DataMember]
        public string Tool
        {
            get
            {
                return _tool;
            }
			
            set
            {
                if (_tool != value)
                {
                    _tool = value;
                    OnPropertyChanged("Tool");
                }
            }
        }

        /// <summary>
        /// Array != compares references, so a new array with the same bytes is treated as a change,
        /// marks the entity Modified and replaces the field. Assigning the same array object is
        /// skipped even if its bytes were edited in place.
        /// </summary>
        [DataMember]
        public byte[] upsize_ts
        {
            get
            {
                return _upsize_ts;
            }
			
            set
            {
                if (_upsize_ts != value)
                {
                    _upsize_ts = value;
                    OnPropertyChanged("upsize_ts");
                }
            }
        }

        [DataMember]
        public string QSSachnummer
        {
            get
            {
                return _qSSachnummer;
            }
			
            set
            {
                if (_qSSachnummer != value)
                {
                    _qSSachnummer = value;
                    OnPropertyChanged("QSSachnummer");
                }
            }
        }

        [DataMember]
        public System.Nullable<decimal> ErrPiece
        {
            get
            {
                return _errPiece;
            }
			
            set
            {
                if (_errPiece != value)
                {
                    _errPiece = value;
                    OnPropertyChanged("ErrPiece");
                }
            }
        }

        /// <summary>
        /// Nullable int: null and 0 are distinct, so clearing a value raises a notification like
        /// any other change.
        /// </summary>
        [DataMember]
        public System.Nullable<int> PlanAP
        {
            get
            {
                return _planAP;
            }
			
            set
            {
                if (_planAP != value)
                {
                    _planAP = value;
                    OnPropertyChanged("PlanAP");
                }
            }
        }

        [DataMember]
        public System.Nullable<short> ZustandPlan
        {
            get
            {
                return _zustandPlan;
            }
			
            set
            {
                if (_zustandPlan != value)
                {
                    _zustandPlan = value;
                    OnPropertyChanged("ZustandPlan");
                }
            }
        }

        [DataMember]
        public System.Nullable<int> ReihenfolgePlan
        {
            get
            {
                return _reihenfolgePlan;
            }
			
            set
            {
                if (_reihenfolgePlan != value)
                {
                    _reihenfolgePlan = value;
                    OnPropertyChanged("ReihenfolgePlan");
                }
            }
        }

        [DataMember]
        public System.Nullable<int> Ueberlappung
        {
            get
            {
                return _ueberlappung;
            }
			
            set
            {
                if (_ueberlappung != value)
                {
                    _ueberlappung = value;
                    OnPropertyChanged("Ueberlappung");
                }
            }
        }

        [DataMember]
        public string PPSFeld1
        {
            get
            {
                return _pPSFeld1;
            }
			
            set
            {
                if (_pPSFeld1 != value)
                {
                    _pPSFeld1 = value;
                    OnPropertyChanged("PPSFeld1");
                }
            }
        }

        [DataMember]
        public string PPSFeld2
        {
            get
            {
                return _pPSFeld2;
            }
			
            set
            {
                if (_pPSFeld2 != value)
                {
                    _pPSFeld2 = value;
                    OnPropertyChanged("PPSFeld2");
                }
            }
        }

        [DataMember]
        public string PPSFeld3
        {
            get
            {
                return _pPSFeld3;
            }
			
            set
            {
                if (_pPSFeld3 != value)
                {
                    _pPSFeld3 = value;
                    OnPropertyChanged("PPSFeld3");
                }
            }
        }

        [DataMember]
        public System.Nullable<int> Release
        {
            get
            {
                return _release;
            }
			
            set
            {
                if (_release != value)
                {
                    _release = value;
                    OnPropertyChanged("Release");
                }
            }
        }

        [DataMember]
        public string Productiontime
        {
            get
            {
                return _productiontime;
            }
			
            set
            {
                if (_productiontime != value)
                {
                    _productiontime = value;
                    OnPropertyChanged("Productiontime");
                }
            }
        }

        [DataMember]
        public string PrepareTime
        {
            get
            {
                return _prepareTime;
            }
			
            set
            {
                if (_prepareTime != value)
                {
                    _prepareTime = value;
                    OnPropertyChanged("PrepareTime");
                }
            }
        }

        [DataMember]
        public string PrepareBonus
        {
            get
            {
                return _prepareBonus;
            }
			
            set
            {
                if (_prepareBonus != value)
                {
                    _prepareBonus = value;
                    OnPropertyChanged("PrepareBonus");
                }
            }
        }

        [DataMember]
        public System.Nullable<System.DateTime> ProdEndDate
        {
            get
            {
                return _prodEndDate;
            }
			
            set
            {
                if (_prodEndDate != value)
                {
                    _prodEndDate = value;
                    OnPropertyChanged("ProdEndDate");
                }
            }
        }

        /// <summary>
        /// Three states, null, false and true. Each switch among them is a change, including null
        /// to false.
        /// </summary>
        [DataMember]
        public System.Nullable<bool> EraseMark
        {
            get
            {
                return _eraseMark;
            }
			
            set
            {
                if (_eraseMark != value)
                {
                    _eraseMark = value;
                    OnPropertyChanged("EraseMark");
                }
            }
        }

        [DataMember]
        public System.Nullable<bool> LoginMark
        {
            get
            {
                return _loginMark;
            }
			
            set
            {
                if (_loginMark != value)
                {
                    _loginMark = value;
                    OnPropertyChanged("LoginMark");
                }
            }
        }

        [DataMember]
        public System.Nullable<short> PosNum
        {
            get
            {
                return _posNum;
            }
			
            set
            {
                if (_posNum != value)
                {
                    _posNum = value;
                    OnPropertyChanged("PosNum");
                }
            }
        }

        /// <summary>
        /// Plain int with default 0, so setting 0 on a new instance raises nothing and leaves the
        /// tracker state as it was.
        /// </summary>
        [DataMember]
        public int NOT_FOR_PLAN
        {
            get
            {
                return _nOT_FOR_PLAN;
            }
			
            set
            {
                if (_nOT_FOR_PLAN != value)
                {
                    _nOT_FOR_PLAN = value;
                    OnPropertyChanged("NOT_FOR_PLAN");
                }
            }
        }

        [DataMember]
        public System.Nullable<int> Verzoegerung
        {
            get
            {
                return _verzoegerung;
            }
			
            set
            {
                if (_verzoegerung != value)
                {
                    _verzoegerung = value;
                    OnPropertyChanged("Verzoegerung");
                }
            }
        }

        /// <summary>
        /// Non-nullable like NOT_FOR_PLAN, starting at 0. Not part of the key log.
        /// </summary>
        [DataMember]
        public int PLANUNGSNUMMERAktiv
        {
            get
            {
                return _pLANUNGSNUMMERAktiv;
            }
			
            set
            {
                if (_pLANUNGSNUMMERAktiv != value)
                {
                    _pLANUNGSNUMMERAktiv = value;
                    OnPropertyChanged("PLANUNGSNUMMERAktiv");
                }
            }
        }

        [DataMember]
        public System.Nullable<int> StepCommentLevel
        {
            get
            {
                return _stepCommentLevel;
            }
			
            set
            {
                if (_stepCommentLevel != value)
                {
                    _stepCommentLevel = value;
                    OnPropertyChanged("StepCommentLevel");
                }
            }
        }

        [DataMember]
        public string PPSFeld4
        {
            get
            {
                return _pPSFeld4;
            }
			
            set
            {
                if (_pPSFeld4 != value)
                {
                    _pPSFeld4 = value;
                    OnPropertyChanged("PPSFeld4");
                }
            }
        }

        [DataMember]
        public string PPSFeld5
        {
            get
            {
                return _pPSFeld5;
            }
			
            set
            {
                if (_pPSFeld5 != value)
                {
                    _pPSFeld5 = value;
                    OnPropertyChanged("PPSFeld5");
                }
            }
        }

        [DataMember]
        public string ResourceGroup
        {
            get
            {
                return _resourceGroup;
            }
			
            set
            {
                if (_resourceGroup != value)
                {
                    _resourceGroup = value;
                    OnPropertyChanged("ResourceGroup");
                }
            }
        }

        /// <summary>
        /// Stored and serialized like the other flags. No code in this class reads it, and
        /// OnPropertyChanged runs for it as for any other property.
        /// </summary>
        [DataMember]
        public System.Nullable<bool> NoUpdateTrigger
        {
            get
            {
                return _noUpdateTrigger;
            }
			
            set
            {
                if (_noUpdateTrigger != value)
                {
                    _noUpdateTrigger = value;
                    OnPropertyChanged("NoUpdateTrigger");
                }
            }
        }

        /// <summary>
        /// Nullable flag with the same null, false and true comparison as EraseMark.
        /// </summary>
        [DataMember]
        public System.Nullable<bool> WKZLocked
        {
            get
            {
                return _wKZLocked;
            }
			
            set
            {
                if (_wKZLocked != value)
                {
                    _wKZLocked = value;
                    OnPropertyChanged("WKZLocked");
                }
            }
        }

        /// <summary>
        /// Nullable short stored beside the string CalcProdTime. The setter does no cross-check
        /// between them.
        /// </summary>
        [DataMember]
        public System.Nullable<short> ProdTimeOpt
        {
            get
            {
                return _prodTimeOpt;
            }
			
            set
            {
                if (_prodTimeOpt != value)
                {
                    _prodTimeOpt = value;
                    OnPropertyChanged("ProdTimeOpt");
                }
            }
        }

        [DataMember]
        public System.Nullable<short> PrepareTimeOpt
        {
            get
            {
                return _prepareTimeOpt;
            }
			
            set
            {
                if (_prepareTimeOpt != value)
                {
                    _prepareTimeOpt = value;
                    OnPropertyChanged("PrepareTimeOpt");
                }
            }
        }

        [DataMember]
        public System.Nullable<short> InterruptTimeOpt
        {
            get
            {
                return _interruptTimeOpt;
            }
			
            set
            {
                if (_interruptTimeOpt != value)
                {
                    _interruptTimeOpt = value;
                    OnPropertyChanged("InterruptTimeOpt");
                }
            }
        }

        /// <summary>
        /// Time values in this class are strings, compared ordinally, so "1.5" and "1.50" count as
        /// different and both mark the entity Modified.
        /// </summary>
        [DataMember]
        public string CalcProdTime
        {
            get
            {
                return _calcProdTime;
            }
			
            set
            {
                if (_calcProdTime != value)
                {
                    _calcProdTime = value;
                    OnPropertyChanged("CalcProdTime");
                }
            }
        }

        [DataMember]
        public string CalcPrepareTime
        {
            get
            {
                return _calcPrepareTime;
            }
			
            set
            {
                if (_calcPrepareTime != value)
                {
                    _calcPrepareTime = value;
                    OnPropertyChanged("CalcPrepareTime");
                }
            }
        }

        [DataMember]
        public string CalcInterruptTime
        {
            get
            {
                return _calcInterruptTime;
            }
			
            set
            {
                if (_calcInterruptTime != value)
                {
                    _calcInterruptTime = value;
                    OnPropertyChanged("CalcInterruptTime");
                }
            }
        }

        /// <summary>
        /// Decimal with the same scale-insensitive equality as PIECESTEP.
        /// </summary>
        [DataMember]
        public System.Nullable<decimal> ManufactBasePieces
        {
            get
            {
                return _manufactBasePieces;
            }
			
            set
            {
                if (_manufactBasePieces != value)
                {
                    _manufactBasePieces = value;
                    OnPropertyChanged("ManufactBasePieces");
                }
            }
        }

        [DataMember]
        public string ManufactBasePiecesProdTime
        {
            get
            {
                return _manufactBasePiecesProdTime;
            }
			
            set
            {
                if (_manufactBasePiecesProdTime != value)
                {
                    _manufactBasePiecesProdTime = value;
                    OnPropertyChanged("ManufactBasePiecesProdTime");
                }
            }
        }

        [DataMember]
        public string ManufactBasePiecesInterruptTime
        {
            get
            {
                return _manufactBasePiecesInterruptTime;
            }
			
            set
            {
                if (_manufactBasePiecesInterruptTime != value)
                {
                    _manufactBasePiecesInterruptTime = value;
                    OnPropertyChanged("ManufactBasePiecesInterruptTime");
                }
            }
        }

        [DataMember]
        public string ManufactPrepareTime
        {
            get
            {
                return _manufactPrepareTime;
            }
			
            set
            {
                if (_manufactPrepareTime != value)
                {
                    _manufactPrepareTime = value;
                    OnPropertyChanged("ManufactPrepareTime");
                }
            }
        }

        [DataMember]
        public string ManufactInterruptTime
        {
            get
            {
                return _manufactInterruptTime;
            }
			
            set
            {
                if (_manufactInterruptTime != value)
                {
                    _manufactInterruptTime = value;
                    OnPropertyChanged("ManufactInterruptTime");
                }
            }
        }

        [DataMember]
        public System.Nullable<bool> InBearbeitung
        {
            get
            {
                return _inBearbeitung;
            }
			
            set
            {
                if (_inBearbeitung != value)
                {
                    _inBearbeitung = value;
                    OnPropertyChanged("InBearbeitung");
                }
            }
        }

        [DataMember]
        public System.Nullable<decimal> BasisPlanmenge
        {
            get
            {
                return _basisPlanmenge;
            }
			
            set
            {
                if (_basisPlanmenge != value)
                {
                    _basisPlanmenge = value;
                    OnPropertyChanged("BasisPlanmenge");
                }
            }
        }

        [DataMember]
        public System.Nullable<bool> TraceabiltityLabelPrint
        {
            get
            {
                return _traceabiltityLabelPrint;
            }
			
            set
            {
                if (_traceabiltityLabelPrint != value)
                {
                    _traceabiltityLabelPrint = value;
                    OnPropertyChanged("TraceabiltityLabelPrint");
                }
            }
        }

        /// <summary>
        /// Changes only when assigned. No code here stamps it on creation.
        /// </summary>
        [DataMember]
        public System.Nullable<System.DateTime> DateOfCreation
        {
            get
            {
                return _dateOfCreation;
            }
			
            set
            {
                if (_dateOfCreation != value)
                {
                    _dateOfCreation = value;
                    OnPropertyChanged("DateOfCreation");
                }
            }
        }

        /// <summary>
        /// Not updated by OnPropertyChanged or by any setter here. It holds whatever was last
        /// assigned or deserialized.
        /// </summary>
        [DataMember]
        public System.Nullable<System.DateTime> LastUpdated
        {
            get
            {
                return _lastUpdated;
            }
			
            set
            {
                if (_lastUpdated != value)
                {
                    _lastUpdated = value;
                    OnPropertyChanged("LastUpdated");
                }
            }
        }

        [DataMember]
        public System.Nullable<int> ID_ImportProtocol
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

        /// <summary>
        /// Last scalar property. Like the others it only stores and notifies, with the
        /// scale-insensitive decimal comparison.
        /// </summary>
        [DataMember]
        public System.Nullable<decimal> ReworkPieces
        {
            get
            {
                return _reworkPieces;
            }
			
            set
            {
                if (_reworkPieces != value)
                {
                    _reworkPieces = value;
                    OnPropertyChanged("ReworkPieces");
                }
            }
        }
        #endregion

        #region 路 Primary Key Updated State Management

        /// <summary>
        /// True when at least one key property has logged a change. A null log counts as false, so
        /// a deserialized instance without a log reports no key updates rather than throwing.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return (PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0);
        }
		
        /// <summary>
        /// Serialized with the entity, so logged key changes travel with it. Setting this to null
        /// is tolerated: the next logged key change starts a new dictionary.
        /// </summary>
        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos
        {
            get;
            set;
        }
        #endregion

        #region 路 Change Tracking

        /// <summary>
        /// Raised when a property on this object has a new value.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Added and Deleted are left alone, so a new or deleted entity keeps its state while
            // its properties change. Unchanged and Modified both end up Modified. This step does
            // not check ChangeTrackingEnabled, only the current state.
            if (ChangeTracker.State != ObjectState.Added && ChangeTracker.State != ObjectState.Deleted)
            {
                ChangeTracker.State = ObjectState.Modified;
            }

            // A null check on the private delegate: with no subscribers nothing is raised, but the
            // state change above has already happened.
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
		
        /// <summary>
        /// Raised when a property on this object has a new value.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(string propertyName)
        {
            // Notifies only. Unlike OnPropertyChanged it never touches ChangeTracker.State, so
            // raising it leaves an Unchanged entity Unchanged.
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
		
        /// <summary>
        /// Explicit implementation, so callers subscribe through an INotifyPropertyChanged
        /// reference. Add and remove forward to the private event below, which both raise methods
        /// invoke.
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
		
        /// <summary>
        /// Not a DataMember, so subscribers are not serialized and a deserialized instance starts
        /// with none.
        /// </summary>
        private event PropertyChangedEventHandler _propertyChanged;
        private ObjectChangeTracker _changeTracker;
		
        /// <summary>
        /// Serialized, so the tracker state crosses the wire with the entity.
        /// </summary>
        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // Lazy creation: the first read on a new or deserialized instance without a
                // tracker makes one and hooks HandleObjectStateChanging, so no caller ever reads
                // null from this getter.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }

                return _changeTracker;
            }
            set
            {
                // Detaching from the old tracker first keeps a replaced tracker from calling back
                // into this entity. Without it, both trackers could trigger
                // ClearNavigationProperties.
                if (_changeTracker != null)
                {
                    _changeTracker.ObjectStateChanging -= HandleObjectStateChanging;
                }

                // null is accepted, and the next read of ChangeTracker then creates a fresh
                // tracker through the getter.
                _changeTracker = value;
				
                if (_changeTracker != null)
                {
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }                
            }
        }
		
        /// <summary>
        /// Runs on each state change the current tracker raises, but acts only on a move to
        /// Deleted, when it calls the navigation cleanup.
        /// </summary>
        void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        /// <summary>
        /// Set only by the two serialization callbacks below. Derived classes can read it to tell
        /// property sets made by the serializer from ordinary ones.
        /// </summary>
        protected bool IsDeserializing { get; private set; }
		
        /// <summary>
        /// Called by the serializer before any member is set, so IsDeserializing is true while
        /// properties are being filled.
        /// </summary>
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }

        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            // Cleared once every member is in place.
            IsDeserializing = false;
            // Reading ChangeTracker creates a tracker if none was serialized, and tracking is then
            // switched on, so later key changes on the loaded entity are logged.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
		
        #endregion
        #region 路 Navigation Properties
        /// <summary>
        /// Empty here, so a switch to Deleted has no effect beyond the tracker state. Derived
        /// classes can override it to release related entities.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
        }
        #endregion
    }
	#endregion
}
