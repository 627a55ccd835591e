/*
 * Represents one entity of the Entity Framework entity set named BS as a self-tracking object that
 * can travel through data-contract serialization. Every primitive property follows one pattern:
 * its setter does nothing when the new value equals the stored one. Otherwise it stores the value
 * and calls OnPropertyChanged, which moves a tracker in any state other than Added or Deleted to
 * Modified and then notifies PropertyChanged subscribers. The ID setter also records the first
 * pre-change key value in PrimaryKeyChangeInfos, which IsPrimaryKeyUpdated inspects. The
 * ObjectChangeTracker is either created lazily or supplied by deserialization, and its
 * ObjectStateChanging event is routed to HandleObjectStateChanging, which calls the
 * navigation-clearing hook on deletion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;

namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// IsReference = true makes the DataContractSerializer write each BS instance once and refer
    /// back to it by id. An object graph that reaches the same entity twice therefore deserializes
    /// to one shared instance instead of two copies.
    /// </summary>
    [DataContract(IsReference = true)]
    public class BS : RENRILIO.Model.Shared.IValidation, IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        #region Primitive Properties
    
        /// <summary>
        /// Every [DataMember] property is serialized through its accessors, so on deserialization
        /// the setter runs as well, including its change check and the call to OnPropertyChanged.
        /// </summary>
        [DataMember]
        public int BS_MDECounter
        {
            get { return _bS_MDECounter; }
            set
            {
                // The guard makes assigning the same value again a no-op: no event fires and the
                // tracker state is left alone, so writing back an unchanged value does not mark
                // the entity Modified.
                if (_bS_MDECounter != value)
                {
                    _bS_MDECounter = value;
                    // The string passed must match the property name exactly, because
                    // PropertyChangedEventArgs subscribers such as data bindings match on it.
                    // Renaming the property without updating the literal stops notifications for
                    // it without any error.
                    OnPropertyChanged("BS_MDECounter");
                }
            }
        }
        private int _bS_MDECounter;
    
        [DataMember]
        public int EintragCounter
        {
            get { return _eintragCounter; }
            set
            {
                if (_eintragCounter != value)
                {
                    _eintragCounter = value;
                    OnPropertyChanged("EintragCounter");
                }
            }
        }
        private int _eintragCounter;
    
        [DataMember]
        public bool Changed
        {
            get { return _changed; }
            set
            {
                if (_changed != value)
                {
                    _changed = value;
                    OnPropertyChanged("Changed");
                }
            }
        }
        private bool _changed;
    
        [DataMember]
        public string ORDERNUM
        {
            get { return _oRDERNUM; }
            set
            {
                // String != compares contents, not references, so assigning an equal string built
                // elsewhere is ignored. Null and any non-null string count as different, so
                // switching between them does raise a change.
                if (_oRDERNUM != value)
                {
                    _oRDERNUM = value;
                    OnPropertyChanged("ORDERNUM");
                }
            }
        }
        private string _oRDERNUM;
    
        [DataMember]
        public Nullable<short> CALLINDEX
        {
            get { return _cALLINDEX; }
            set
            {
                // The lifted != on Nullable<short> treats two nulls as equal and null versus any
                // value as different. Clearing an already-null CALLINDEX therefore fires nothing,
                // while setting it from null to 0 does.
                if (_cALLINDEX != value)
                {
                    _cALLINDEX = value;
                    OnPropertyChanged("CALLINDEX");
                }
            }
        }
        private Nullable<short> _cALLINDEX;
    
        [DataMember]
        public short callnum
        {
            get { return _callnum; }
            set
            {
                // callnum is a plain short, so unlike the Nullable<short> properties it can never
                // be cleared. A fresh instance starts at 0, and assigning 0 to it raises no
                // change.
                if (_callnum != value)
                {
                    _callnum = value;
                    OnPropertyChanged("callnum");
                }
            }
        }
        private short _callnum;
    
        [DataMember]
        public Nullable<short> VTTERMNUM
        {
            get { return _vTTERMNUM; }
            set
            {
                if (_vTTERMNUM != value)
                {
                    _vTTERMNUM = value;
                    OnPropertyChanged("VTTERMNUM");
                }
            }
        }
        private Nullable<short> _vTTERMNUM;
    
        [DataMember]
        public Nullable<short> USERID
        {
            get { return _uSERID; }
            set
            {
                if (_uSERID != value)
                {
                    _uSERID = value;
                    OnPropertyChanged("USERID");
                }
            }
        }
        private Nullable<short> _uSERID;
    
        /// <summary>
        /// TIMEBEGIN, TIMEEND, DateBegin and DateEnd hold text rather than DateTime values, so the
        /// class applies no format or range check. Any string, including one that does not parse as
        /// a time or date, is stored as given.
        /// </summary>
        [DataMember]
        public string TIMEBEGIN
        {
            get { return _tIMEBEGIN; }
            set
            {
                if (_tIMEBEGIN != value)
                {
                    _tIMEBEGIN = value;
                    OnPropertyChanged("TIMEBEGIN");
                }
            }
        }
        private string _tIMEBEGIN;
    
        [DataMember]
        public string TIMEEND
        {
            get { return _tIMEEND; }
            set
            {
                if (_tIMEEND != value)
                {
                    _tIMEEND = value;
                    OnPropertyChanged("TIMEEND");
                }
            }
        }
        private string _tIMEEND;
    
        [DataMember]
        public string DateBegin
        {
            get { return _dateBegin; }
            set
            {
                if (_dateBegin != value)
                {
                    _dateBegin = value;
                    OnPropertyChanged("DateBegin");
                }
            }
        }
        private string _dateBegin;
    
        [DataMember]
        public string DateEnd
        {
            get { return _dateEnd; }
            set
            {
                if (_dateEnd != value)
                {
                    _dateEnd = value;
                    OnPropertyChanged("DateEnd");
                }
            }
        }
        private string _dateEnd;
    
        [DataMember]
        public Nullable<System.DateTime> EvalDate
        {
            get { return _evalDate; }
            set
            {
                // DateTime equality compares only the tick count and ignores Kind. Assigning the
                // same instant with a different DateTimeKind is treated as no change, so the
                // stored Kind stays as it was.
                if (_evalDate != value)
                {
                    _evalDate = value;
                    OnPropertyChanged("EvalDate");
                }
            }
        }
        private Nullable<System.DateTime> _evalDate;
    
        [DataMember]
        public Nullable<decimal> PIECE
        {
            get { return _pIECE; }
            set
            {
                // Decimal equality ignores scale: with 1.0m stored, assigning 1.00m compares
                // equal. The setter then skips the assignment, and the stored value keeps one
                // decimal place.
                if (_pIECE != value)
                {
                    _pIECE = value;
                    OnPropertyChanged("PIECE");
                }
            }
        }
        private Nullable<decimal> _pIECE;
    
        [DataMember]
        public Nullable<decimal> ErrorPiece
        {
            get { return _errorPiece; }
            set
            {
                if (_errorPiece != value)
                {
                    _errorPiece = value;
                    OnPropertyChanged("ErrorPiece");
                }
            }
        }
        private Nullable<decimal> _errorPiece;
    
        [DataMember]
        public Nullable<int> PT
        {
            get { return _pT; }
            set
            {
                if (_pT != value)
                {
                    _pT = value;
                    OnPropertyChanged("PT");
                }
            }
        }
        private Nullable<int> _pT;
    
        [DataMember]
        public Nullable<int> PR
        {
            get { return _pR; }
            set
            {
                if (_pR != value)
                {
                    _pR = value;
                    OnPropertyChanged("PR");
                }
            }
        }
        private Nullable<int> _pR;
    
        [DataMember]
        public Nullable<int> PU
        {
            get { return _pU; }
            set
            {
                if (_pU != value)
                {
                    _pU = value;
                    OnPropertyChanged("PU");
                }
            }
        }
        private Nullable<int> _pU;
    
        [DataMember]
        public Nullable<int> PKA
        {
            get { return _pKA; }
            set
            {
                if (_pKA != value)
                {
                    _pKA = value;
                    OnPropertyChanged("PKA");
                }
            }
        }
        private Nullable<int> _pKA;
    
        [DataMember]
        public Nullable<short> LayerNum
        {
            get { return _layerNum; }
            set
            {
                if (_layerNum != value)
                {
                    _layerNum = value;
                    OnPropertyChanged("LayerNum");
                }
            }
        }
        private Nullable<short> _layerNum;
    
        [DataMember]
        public Nullable<System.DateTime> ExportTime
        {
            get { return _exportTime; }
            set
            {
                if (_exportTime != value)
                {
                    _exportTime = value;
                    OnPropertyChanged("ExportTime");
                }
            }
        }
        private Nullable<System.DateTime> _exportTime;
    
        /// <summary>
        /// Exportiert, ExportTime, ExportMessage, ExportError and NoExport are independent fields,
        /// and no setter here updates one when another changes. Any consistency between them is up
        /// to the code that sets them.
        /// </summary>
        [DataMember]
        public bool Exportiert
        {
            get { return _exportiert; }
            set
            {
                if (_exportiert != value)
                {
                    _exportiert = value;
                    OnPropertyChanged("Exportiert");
                }
            }
        }
        private bool _exportiert;
    
        [DataMember]
        public Nullable<short> Status
        {
            get { return _status; }
            set
            {
                if (_status != value)
                {
                    _status = value;
                    OnPropertyChanged("Status");
                }
            }
        }
        private Nullable<short> _status;
    
        [DataMember]
        public string Charge
        {
            get { return _charge; }
            set
            {
                if (_charge != value)
                {
                    _charge = value;
                    OnPropertyChanged("Charge");
                }
            }
        }
        private string _charge;
    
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
        public Nullable<short> ATag
        {
            get { return _aTag; }
            set
            {
                if (_aTag != value)
                {
                    _aTag = value;
                    OnPropertyChanged("ATag");
                }
            }
        }
        private Nullable<short> _aTag;
    
        [DataMember]
        public Nullable<System.DateTime> ATDatum
        {
            get { return _aTDatum; }
            set
            {
                if (_aTDatum != value)
                {
                    _aTDatum = value;
                    OnPropertyChanged("ATDatum");
                }
            }
        }
        private Nullable<System.DateTime> _aTDatum;
    
        [DataMember]
        public Nullable<decimal> H_PER_1000
        {
            get { return _h_PER_1000; }
            set
            {
                if (_h_PER_1000 != value)
                {
                    _h_PER_1000 = value;
                    OnPropertyChanged("H_PER_1000");
                }
            }
        }
        private Nullable<decimal> _h_PER_1000;
    
        [DataMember]
        public Nullable<int> PR_Soll
        {
            get { return _pR_Soll; }
            set
            {
                if (_pR_Soll != value)
                {
                    _pR_Soll = value;
                    OnPropertyChanged("PR_Soll");
                }
            }
        }
        private Nullable<int> _pR_Soll;
    
        /// <summary>
        /// ID's setter is the only one that records history in PrimaryKeyChangeInfos before storing
        /// the new value. UniqueKey is not touched here, so it keeps whatever key values were
        /// assigned to it separately.
        /// </summary>
        [DataMember]
        public int ID
        {
            get { return _iD; }
            set
            {
                if (_iD != value)
                {
                    // History is kept only while tracking is on. With tracking off, the key is
                    // overwritten without any record, so IsPrimaryKeyUpdated will not report that
                    // change.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        // An Added entity gets no record of its key changes. For every other
                        // state, the value from before the first change is kept.
                        if (ChangeTracker.State != ObjectState.Added)
                        {
                            // The dictionary can be null even though the constructor creates one,
                            // because its public setter and deserialization can replace it. It is
                            // recreated here on demand.
                            if (PrimaryKeyChangeInfos == null)
                                PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                            PrimaryKeyChangeInfo changeInfo = null;
                            // An existing entry keeps its OriginalValue, so a chain of edits stays
                            // anchored to the value from before the first edit. With ID 5, setting
                            // 7 and then 9 leaves OriginalValue 5 and NewValue 9. Setting it back
                            // to 5 leaves the entry in place with NewValue 5, so
                            // IsPrimaryKeyUpdated still returns true.
                            if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                            {
                                changeInfo = PrimaryKeyChangeInfos["ID"];
                            }
                            else
                            {
                                changeInfo = new PrimaryKeyChangeInfo();
                                changeInfo.PropertyName = "ID";
                                // _iD is read here before the assignment further down, which is
                                // why this bookkeeping must run first. Moving it after the store
                                // would record the new value as the original.
                                changeInfo.OriginalValue = _iD;
                                PrimaryKeyChangeInfos.Add("ID", changeInfo);
                            }
                            // NewValue is refreshed on every logged change, so it equals the value
                            // about to be stored.
                            changeInfo.NewValue = value;
                        }
                    }
                    _iD = value;
                    // For an entity that is neither Added nor Deleted, this call also flips the
                    // tracker to Modified, so a key change alone is enough to mark the entity
                    // dirty.
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        [DataMember]
        public string EINHEIT
        {
            get { return _eINHEIT; }
            set
            {
                if (_eINHEIT != value)
                {
                    _eINHEIT = value;
                    OnPropertyChanged("EINHEIT");
                }
            }
        }
        private string _eINHEIT;
    
        [DataMember]
        public string Charge1
        {
            get { return _charge1; }
            set
            {
                if (_charge1 != value)
                {
                    _charge1 = value;
                    OnPropertyChanged("Charge1");
                }
            }
        }
        private string _charge1;
    
        [DataMember]
        public string Charge2
        {
            get { return _charge2; }
            set
            {
                if (_charge2 != value)
                {
                    _charge2 = value;
                    OnPropertyChanged("Charge2");
                }
            }
        }
        private string _charge2;
    
        [DataMember]
        public string Charge3
        {
            get { return _charge3; }
            set
            {
                if (_charge3 != value)
                {
                    _charge3 = value;
                    OnPropertyChanged("Charge3");
                }
            }
        }
        private string _charge3;
    
        [DataMember]
        public string Charge4
        {
            get { return _charge4; }
            set
            {
                if (_charge4 != value)
                {
                    _charge4 = value;
                    OnPropertyChanged("Charge4");
                }
            }
        }
        private string _charge4;
    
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
        public Nullable<int> PosNum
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
        private Nullable<int> _posNum;
    
        [DataMember]
        public string ExportMessage
        {
            get { return _exportMessage; }
            set
            {
                if (_exportMessage != value)
                {
                    _exportMessage = value;
                    OnPropertyChanged("ExportMessage");
                }
            }
        }
        private string _exportMessage;
    
        [DataMember]
        public bool NoExport
        {
            get { return _noExport; }
            set
            {
                if (_noExport != value)
                {
                    _noExport = value;
                    OnPropertyChanged("NoExport");
                }
            }
        }
        private bool _noExport;
    
        [DataMember]
        public Nullable<int> ExportError
        {
            get { return _exportError; }
            set
            {
                if (_exportError != value)
                {
                    _exportError = value;
                    OnPropertyChanged("ExportError");
                }
            }
        }
        private Nullable<int> _exportError;
    
        /// <summary>
        /// PieceKumuliert is stored as given; nothing in this class sums PIECE values into it.
        /// </summary>
        [DataMember]
        public Nullable<decimal> PieceKumuliert
        {
            get { return _pieceKumuliert; }
            set
            {
                if (_pieceKumuliert != value)
                {
                    _pieceKumuliert = value;
                    OnPropertyChanged("PieceKumuliert");
                }
            }
        }
        private Nullable<decimal> _pieceKumuliert;
    
        [DataMember]
        public string Charge5
        {
            get { return _charge5; }
            set
            {
                if (_charge5 != value)
                {
                    _charge5 = value;
                    OnPropertyChanged("Charge5");
                }
            }
        }
        private string _charge5;
    
        [DataMember]
        public string Charge6
        {
            get { return _charge6; }
            set
            {
                if (_charge6 != value)
                {
                    _charge6 = value;
                    OnPropertyChanged("Charge6");
                }
            }
        }
        private string _charge6;
    
        [DataMember]
        public string Charge7
        {
            get { return _charge7; }
            set
            {
                if (_charge7 != value)
                {
                    _charge7 = value;
                    OnPropertyChanged("Charge7");
                }
            }
        }
        private string _charge7;
    
        [DataMember]
        public string Charge8
        {
            get { return _charge8; }
            set
            {
                if (_charge8 != value)
                {
                    _charge8 = value;
                    OnPropertyChanged("Charge8");
                }
            }
        }
        private string _charge8;
    
        [DataMember]
        public string Charge9
        {
            get { return _charge9; }
            set
            {
                if (_charge9 != value)
                {
                    _charge9 = value;
                    OnPropertyChanged("Charge9");
                }
            }
        }
        private string _charge9;
    
        /// <summary>
        /// Nullable&lt;bool&gt; gives three states: null, false and true. Null and false compare as
        /// different, so changing null to false raises a change.
        /// </summary>
        [DataMember]
        public Nullable<bool> ManuallyExportTrigger
        {
            get { return _manuallyExportTrigger; }
            set
            {
                if (_manuallyExportTrigger != value)
                {
                    _manuallyExportTrigger = value;
                    OnPropertyChanged("ManuallyExportTrigger");
                }
            }
        }
        private Nullable<bool> _manuallyExportTrigger;
    
        [DataMember]
        public string FCharge
        {
            get { return _fCharge; }
            set
            {
                if (_fCharge != value)
                {
                    _fCharge = value;
                    OnPropertyChanged("FCharge");
                }
            }
        }
        private string _fCharge;
    
        [DataMember]
        public string GeoNum3
        {
            get { return _geoNum3; }
            set
            {
                if (_geoNum3 != value)
                {
                    _geoNum3 = value;
                    OnPropertyChanged("GeoNum3");
                }
            }
        }
        private string _geoNum3;
    
        [DataMember]
        public string USERKEY
        {
            get { return _uSERKEY; }
            set
            {
                if (_uSERKEY != value)
                {
                    _uSERKEY = value;
                    OnPropertyChanged("USERKEY");
                }
            }
        }
        private string _uSERKEY;
    
        [DataMember]
        public string CorrectionReason
        {
            get { return _correctionReason; }
            set
            {
                if (_correctionReason != value)
                {
                    _correctionReason = value;
                    OnPropertyChanged("CorrectionReason");
                }
            }
        }
        private string _correctionReason;
    
        [DataMember]
        public string MultiUserID
        {
            get { return _multiUserID; }
            set
            {
                if (_multiUserID != value)
                {
                    _multiUserID = value;
                    OnPropertyChanged("MultiUserID");
                }
            }
        }
        private string _multiUserID;
    
        [DataMember]
        public Nullable<decimal> ReworkPieces
        {
            get { return _reworkPieces; }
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
    
        [DataMember]
        public Nullable<bool> Storno_Exportiert
        {
            get { return _storno_Exportiert; }
            set
            {
                if (_storno_Exportiert != value)
                {
                    _storno_Exportiert = value;
                    OnPropertyChanged("Storno_Exportiert");
                }
            }
        }
        private Nullable<bool> _storno_Exportiert;
    
        [DataMember]
        public string CostUnit
        {
            get { return _costUnit; }
            set
            {
                if (_costUnit != value)
                {
                    _costUnit = value;
                    OnPropertyChanged("CostUnit");
                }
            }
        }
        private string _costUnit;
    
        /// <summary>
        /// StornoCounter is a plain stored value; setting Storno or Storno_Exportiert does not
        /// increment or reset it.
        /// </summary>
        [DataMember]
        public Nullable<int> StornoCounter
        {
            get { return _stornoCounter; }
            set
            {
                if (_stornoCounter != value)
                {
                    _stornoCounter = value;
                    OnPropertyChanged("StornoCounter");
                }
            }
        }
        private Nullable<int> _stornoCounter;
    
        [DataMember]
        public Nullable<decimal> Counter1
        {
            get { return _counter1; }
            set
            {
                if (_counter1 != value)
                {
                    _counter1 = value;
                    OnPropertyChanged("Counter1");
                }
            }
        }
        private Nullable<decimal> _counter1;
    
        [DataMember]
        public Nullable<decimal> Counter2
        {
            get { return _counter2; }
            set
            {
                if (_counter2 != value)
                {
                    _counter2 = value;
                    OnPropertyChanged("Counter2");
                }
            }
        }
        private Nullable<decimal> _counter2;
    
        [DataMember]
        public Nullable<decimal> Counter3
        {
            get { return _counter3; }
            set
            {
                if (_counter3 != value)
                {
                    _counter3 = value;
                    OnPropertyChanged("Counter3");
                }
            }
        }
        private Nullable<decimal> _counter3;
    
        [DataMember]
        public Nullable<decimal> GoodManual
        {
            get { return _goodManual; }
            set
            {
                if (_goodManual != value)
                {
                    _goodManual = value;
                    OnPropertyChanged("GoodManual");
                }
            }
        }
        private Nullable<decimal> _goodManual;
    
        [DataMember]
        public Nullable<decimal> GoodCounter
        {
            get { return _goodCounter; }
            set
            {
                if (_goodCounter != value)
                {
                    _goodCounter = value;
                    OnPropertyChanged("GoodCounter");
                }
            }
        }
        private Nullable<decimal> _goodCounter;
    
        /// <summary>
        /// GoodTotal is not derived from GoodManual and GoodCounter here. Each of the three is set
        /// and reported on its own, and the same holds for WasteTotal with WasteManual and
        /// WasteCounter.
        /// </summary>
        [DataMember]
        public Nullable<decimal> GoodTotal
        {
            get { return _goodTotal; }
            set
            {
                if (_goodTotal != value)
                {
                    _goodTotal = value;
                    OnPropertyChanged("GoodTotal");
                }
            }
        }
        private Nullable<decimal> _goodTotal;
    
        [DataMember]
        public Nullable<decimal> WasteManual
        {
            get { return _wasteManual; }
            set
            {
                if (_wasteManual != value)
                {
                    _wasteManual = value;
                    OnPropertyChanged("WasteManual");
                }
            }
        }
        private Nullable<decimal> _wasteManual;
    
        [DataMember]
        public Nullable<decimal> WasteCounter
        {
            get { return _wasteCounter; }
            set
            {
                if (_wasteCounter != value)
                {
                    _wasteCounter = value;
                    OnPropertyChanged("WasteCounter");
                }
            }
        }
        private Nullable<decimal> _wasteCounter;
    
        [DataMember]
        public Nullable<decimal> WasteTotal
        {
            get { return _wasteTotal; }
            set
            {
                if (_wasteTotal != value)
                {
                    _wasteTotal = value;
                    OnPropertyChanged("WasteTotal");
                }
            }
        }
        private Nullable<decimal> _wasteTotal;
    
        /// <summary>
        /// ReworkManual and ReworkCounter have no matching total property. ReworkPieces is a
        /// separate field that nothing here computes from them.
        /// </summary>
        [DataMember]
        public Nullable<decimal> ReworkManual
        {
            get { return _reworkManual; }
            set
            {
                if (_reworkManual != value)
                {
                    _reworkManual = value;
                    OnPropertyChanged("ReworkManual");
                }
            }
        }
        private Nullable<decimal> _reworkManual;
    
        [DataMember]
        public Nullable<decimal> ReworkCounter
        {
            get { return _reworkCounter; }
            set
            {
                if (_reworkCounter != value)
                {
                    _reworkCounter = value;
                    OnPropertyChanged("ReworkCounter");
                }
            }
        }
        private Nullable<decimal> _reworkCounter;
    
        /// <summary>
        /// TotalPieces is likewise stored as given; no code in this class adds the good, waste or
        /// rework amounts into it.
        /// </summary>
        [DataMember]
        public Nullable<decimal> TotalPieces
        {
            get { return _totalPieces; }
            set
            {
                if (_totalPieces != value)
                {
                    _totalPieces = value;
                    OnPropertyChanged("TotalPieces");
                }
            }
        }
        private Nullable<decimal> _totalPieces;
    
        [DataMember]
        public Nullable<decimal> Korrekturmenge
        {
            get { return _korrekturmenge; }
            set
            {
                if (_korrekturmenge != value)
                {
                    _korrekturmenge = value;
                    OnPropertyChanged("Korrekturmenge");
                }
            }
        }
        private Nullable<decimal> _korrekturmenge;
    
        [DataMember]
        public Nullable<bool> Storno
        {
            get { return _storno; }
            set
            {
                if (_storno != value)
                {
                    _storno = value;
                    OnPropertyChanged("Storno");
                }
            }
        }
        private Nullable<bool> _storno;
    
        #endregion

        #region Validation

        /// <summary>
        /// Satisfies IValidation by returning a newly created ValidationResult. This class adds no
        /// entries to it, so the result reflects only how ValidationResult starts out.
        /// </summary>
        public RENRILIO.Model.Shared.ValidationResult Validate()
        {
            ValidationResult result = new ValidationResult();
            return result;
        }

        #endregion
    
        #region Navigation Properties
    
        #endregion

        /// <summary>
        /// The DataContractSerializer creates instances without running this constructor. In that
        /// case PrimaryKeyChangeInfos and UniqueKey come only from the serialized data, which is
        /// why the ID setter re-checks the dictionary for null.
        /// </summary>
        public BS()
        {
            // Created up front so that the ID setter normally finds a dictionary already in place.
            // The empty dictionary makes IsPrimaryKeyUpdated return false for a new instance.
            this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            // UniqueKey starts with only the entity set name and no key members. Nothing in this
            // class fills its key values from ID.
            this.UniqueKey = new System.Data.Entity.Core.EntityKey();
            this.UniqueKey.EntitySetName = "BS";
        }

        /// <summary>
        /// As an auto-property, assigning UniqueKey neither raises PropertyChanged nor changes the
        /// tracker state.
        /// </summary>
        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey { get; set; }

        
        #region Primary Key Update Support

        
        /// <summary>
        /// Reports whether any key change has been logged. A null dictionary and an empty one both
        /// yield false, so the check also works on instances whose dictionary was replaced with
        /// null or was absent from the serialized data.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
        }

        /// <summary>
        /// Keyed by property name. The ID setter is the only code here that adds to it, under the
        /// key ID. Being a DataMember, the log travels with the entity through serialization, and
        /// assigning the property does not mark the entity Modified.
        /// </summary>
        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

        #endregion
    
        #region ChangeTracking
    
        #region INotifyPropertyChanged Members
        /// <summary>
        /// The backing delegate is marked non-serialized so that formatters honoring
        /// NonSerializedAttribute do not try to serialize subscribers. It is not a DataMember
        /// either, so after data-contract deserialization it starts with no subscribers.
        /// </summary>
        [field: NonSerialized]
        private event PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// Implemented explicitly, so code must go through an INotifyPropertyChanged reference to
        /// subscribe. The accessors just forward to the private delegate that OnPropertyChanged and
        /// OnNavigationPropertyChanged invoke.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

        /// <summary>
        /// Raises this object's PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">The property that has a new value.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Reading ChangeTracker here creates a tracker on first use, and this check does not
            // consult ChangeTrackingEnabled, so the state changes even while tracking is off. An
            // Added entity stays Added and a Deleted one stays Deleted when their properties are
            // edited. Any other state becomes Modified before subscribers run, so a handler that
            // reads the state already sees the change.
            if (this.ChangeTracker.State != ObjectState.Added && this.ChangeTracker.State != ObjectState.Deleted)
            {
                this.ChangeTracker.State = ObjectState.Modified;
            }
            // The null check skips the event when nobody has subscribed.
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises this object's PropertyChanged event when a navigation property is changed.
        /// </summary>
        /// <param name="propertyName">The property that has a new value.</param>
        protected virtual void OnNavigationPropertyChanged(string propertyName)
        {
            // Unlike OnPropertyChanged, this only notifies and never touches the tracker state, so
            // a navigation change does not by itself mark the entity Modified. This class declares
            // no navigation properties, so only derived classes call it.
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    
        #endregion
    
        #region IObjectWithChangeTracker Members

        /// <summary>
        /// The field itself is not serialized. The ChangeTracker property below carries the
        /// [DataMember] instead, so deserialization goes through its setter and the event handler
        /// gets wired.
        /// </summary>
        [field: NonSerialized]
        private ObjectChangeTracker _changeTracker;

        
        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // Lazy creation means callers never see a null ChangeTracker. Every first read,
                // including the one inside OnPropertyChanged, yields a tracker already subscribed
                // to HandleObjectStateChanging.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // Unsubscribing from the old tracker before replacing it stops a discarded tracker
                // from still calling into this entity when its state changes.
                if (_changeTracker != null)
                {
                    _changeTracker.ObjectStateChanging -= HandleObjectStateChanging;
                }
                _changeTracker = value;
                // Assigning null is allowed. The next read of the getter then creates a fresh
                // tracker and subscribes it.
                if (_changeTracker != null)
                {
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
            }
        }
        
        /// <summary>
        /// Handles object state changing event
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            // Only a transition into Deleted triggers the clean-up; every other state change is
            // ignored here.
            if (e.NewState == ObjectState.Deleted)
            {
                // ClearNavigationProperties has an empty body in this class. Here the call has no
                // effect unless a derived class overrides it.
                ClearNavigationProperties();
            }
        }
        
        #endregion
    
        /// <summary>
        /// Indicates whether this instance is deserializing.
        /// </summary>
        
        protected bool IsDeserializing { get; private set; }

        /// <summary>
        /// Called when [deserializing].
        /// </summary>
        /// <param name="context">The context.</param>
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            // Set before any member is read from the stream, so derived code can tell setter calls
            // made by deserialization from ordinary edits. This class itself does not read the
            // flag.
            IsDeserializing = true;
        }

        /// <summary>
        /// Called when [deserialized].
        /// </summary>
        /// <param name="context">The context.</param>
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            // Runs after all members have been set, including the serialized ChangeTracker.
            // Enabling tracking here therefore applies to the tracker the entity keeps.
            IsDeserializing = false;
            // Whatever tracking setting came with the serialized tracker, tracking is on after
            // deserialization. Later ID edits on an entity that is not Added are therefore logged
            // in PrimaryKeyChangeInfos.
            ChangeTracker.ChangeTrackingEnabled = true;
        }

        /// <summary>
        /// Does custom clean up when a navigation property is being cleared
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
        }
    
        #endregion
        
    }
}
