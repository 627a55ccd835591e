/*
 * Holds one BS_User record as a serializable entity that keeps track of its own edits. Each
 * property setter stores a new value only when it differs from the old one, then calls
 * OnPropertyChanged. That call moves the lazily created ObjectChangeTracker to Modified unless the
 * entity is Added or Deleted, and then raises PropertyChanged. While tracking is on, changes to ID
 * are also logged in PrimaryKeyChangeInfos, which IsPrimaryKeyUpdated reads. The deserialization
 * callbacks turn tracking on once the members are filled in, and a move to Deleted state runs
 * through HandleObjectStateChanging to the ClearNavigationProperties hook.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Core;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;


namespace RENRILIO.Model.Shared
{
using System;
    using System.Data.Entity.Core;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    
/// <summary>
/// IsReference=true makes the data contract serializer write each BS_User instance once and refer
/// back to it. An object graph that reaches the same entity twice therefore comes back as one
/// shared instance rather than two copies.
/// </summary>
[DataContract(IsReference=true)]
public class BS_User : IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated, IValidation
{

    /// <summary>
    /// Only a normal construction runs this code. A data contract serializer creates the object
    /// without calling a constructor, so after deserialization these members hold whatever was
    /// serialized, including null.
    /// </summary>
    public BS_User()
    {
        // An empty dictionary means IsPrimaryKeyUpdated starts out false for a freshly constructed
        // entity.
        PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
        // The key only gets its entity set name here and no key values, so it names the set
        // "BS_User" without identifying a row.
        UniqueKey = new EntityKey();
        UniqueKey.EntitySetName = "BS_User";
    }

    #region Primitive Properties
    /// <summary>
    /// Backing field for the key column. The setter reads it as the OriginalValue before
    /// overwriting it, so the order of the steps below matters.
    /// </summary>
    private int _iD;
    [DataMember]
    public int ID
    {
        get { return _iD; }
        set
        {
            // Assigning the current value again returns at once: no change info is recorded, no
            // state change happens and no event is raised.
            if (_iD != value)
            {
                // Key changes are logged only when tracking is enabled and the entity isn't Added.
                // A newly added entity has no stored key to compare against, so its ID can be set
                // freely without counting as a key update. Reading ChangeTracker here creates the
                // tracker if none exists yet.
                if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                {
                    // The dictionary can be null after deserialization or after a caller assigned
                    // null through the public setter, so it is rebuilt here before use.
                    if(PrimaryKeyChangeInfos == null) {
                       PrimaryKeyChangeInfos = new Dictionary<string,PrimaryKeyChangeInfo>();
                    }

                    PrimaryKeyChangeInfo changeInfo = null;
                    // One entry per property name. The first tracked change creates it, and later
                    // changes reuse it, so the value captured as original is kept.
                    if(PrimaryKeyChangeInfos.ContainsKey("ID")) {
                       changeInfo = PrimaryKeyChangeInfos["ID"];   
                    }
                    else {
                        changeInfo = new PrimaryKeyChangeInfo();
                        changeInfo.PropertyName = "ID";
                        // _iD still holds the old value at this point because the assignment comes
                        // after this block. Example: with ID 5 and tracking on, setting 7 stores
                        // OriginalValue 5.
                        changeInfo.OriginalValue = _iD;
                        PrimaryKeyChangeInfos.Add("ID", changeInfo);
            
                    }

                    // Each tracked change overwrites NewValue. Example: 5 to 7 to 9 leaves
                    // OriginalValue 5 and NewValue 9. Going 5 to 7 and back to 5 keeps the entry
                    // with OriginalValue 5 and NewValue 5.
                    changeInfo.NewValue = value;
                }
                // The field is updated whether or not tracking logged the change, so the property
                // value is the same either way; only the PrimaryKeyChangeInfos entry depends on
                // tracking.
                _iD = value;
                // Like every other setter, this marks the entity Modified through
                // OnPropertyChanged unless it is Added or Deleted.
                OnPropertyChanged("ID");
            }
        }
    }

    /// <summary>
    /// The comparison uses lifted nullable equality: null against null counts as equal, while null
    /// against 0 counts as different. So clearing a value that was 0 to null marks the entity
    /// Modified and raises the event.
    /// </summary>
    private Nullable<int> _bS_MDECounter;
    [DataMember]
    public Nullable<int> BS_MDECounter
    {
        get { return _bS_MDECounter; }
        set
        {
            // This skip-if-equal test, repeated in every setter, keeps a re-assignment of the same
            // value from flipping an Unchanged entity to Modified.
            if (_bS_MDECounter != value)
            {
                _bS_MDECounter = value;
                OnPropertyChanged("BS_MDECounter");
            }
        }
    }

    /// <summary>
    /// A non-nullable int, so it defaults to 0 and can't express "no value" the way BS_MDECounter
    /// can.
    /// </summary>
    private int _eintragCounter;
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

    /// <summary>
    /// This stored flag is independent of ChangeTracker.State. Setting it is itself a property
    /// change and marks the entity Modified through OnPropertyChanged.
    /// </summary>
    private bool _changed;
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

    /// <summary>
    /// String != compares contents ordinally. Assigning an equal string from another instance does
    /// nothing, but null and "" count as different, so switching between them raises the event.
    /// </summary>
    private string _oRDERNUM;
    [DataMember]
    public string ORDERNUM
    {
        get { return _oRDERNUM; }
        set
        {
            if (_oRDERNUM != value)
            {
                _oRDERNUM = value;
                OnPropertyChanged("ORDERNUM");
            }
        }
    }

    private Nullable<short> _cALLINDEX;
    [DataMember]
    public Nullable<short> CALLINDEX
    {
        get { return _cALLINDEX; }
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
    /// Stored as a non-nullable short, unlike the nullable CALLINDEX before it; its default is 0
    /// rather than null.
    /// </summary>
    private short _callnum;
    [DataMember]
    public short callnum
    {
        get { return _callnum; }
        set
        {
            if (_callnum != value)
            {
                _callnum = value;
                OnPropertyChanged("callnum");
            }
        }
    }

    private Nullable<short> _vTTERMNUM;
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

    private Nullable<short> _uSERID;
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

    /// <summary>
    /// The begin and end times, like DateBegin and DateEnd below, are kept as plain strings.
    /// Nothing here parses or checks their format, so any text is stored as given.
    /// </summary>
    private string _tIMEBEGIN;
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

    private string _tIMEEND;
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

    private string _dateBegin;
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

    private string _dateEnd;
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

    /// <summary>
    /// DateTime equality compares ticks only and ignores Kind. Assigning the same instant tagged
    /// Utc where Local was stored counts as equal, so the old value and its Kind are kept.
    /// </summary>
    private Nullable<System.DateTime> _evalDate;
    [DataMember]
    public Nullable<System.DateTime> EvalDate
    {
        get { return _evalDate; }
        set
        {
            if (_evalDate != value)
            {
                _evalDate = value;
                OnPropertyChanged("EvalDate");
            }
        }
    }

    /// <summary>
    /// Follows the same store-if-different pattern as the other nullable ints; the setter applies
    /// no range or sign checks.
    /// </summary>
    private Nullable<int> _pT;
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

    private Nullable<int> _pR;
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

    private Nullable<int> _pU;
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

    private Nullable<int> _pKA;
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

    private Nullable<short> _layerNum;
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

    private Nullable<System.DateTime> _exportTime;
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

    /// <summary>
    /// A plain bool stored next to the nullable ExportTime, so the two can be set independently of
    /// each other.
    /// </summary>
    private bool _exportiert;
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

    private Nullable<short> _status;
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

    private string _pPSFeld1;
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

    private string _pPSFeld2;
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

    private string _pPSFeld3;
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

    private string _charge;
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

    private Nullable<int> _bONUS_FACTOR_ID;
    [DataMember]
    public Nullable<int> BONUS_FACTOR_ID
    {
        get { return _bONUS_FACTOR_ID; }
        set
        {
            if (_bONUS_FACTOR_ID != value)
            {
                _bONUS_FACTOR_ID = value;
                OnPropertyChanged("BONUS_FACTOR_ID");
            }
        }
    }

    /// <summary>
    /// Decimal equality ignores scale, so 1.0m and 1.00m are equal. Setting 1.00 when 1.0 is stored
    /// leaves the field at 1.0 and raises no event.
    /// </summary>
    private Nullable<decimal> _pLANED_PIECES_PER_HOUR;
    [DataMember]
    public Nullable<decimal> PLANED_PIECES_PER_HOUR
    {
        get { return _pLANED_PIECES_PER_HOUR; }
        set
        {
            if (_pLANED_PIECES_PER_HOUR != value)
            {
                _pLANED_PIECES_PER_HOUR = value;
                OnPropertyChanged("PLANED_PIECES_PER_HOUR");
            }
        }
    }

    private Nullable<int> _bS_ID;
    [DataMember]
    public Nullable<int> BS_ID
    {
        get { return _bS_ID; }
        set
        {
            if (_bS_ID != value)
            {
                _bS_ID = value;
                OnPropertyChanged("BS_ID");
            }
        }
    }

    private string _charge1;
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

    private string _charge2;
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

    private string _charge3;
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

    private string _charge4;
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

    private string _pPSFeld4;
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

    private string _pPSFeld5;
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

    private Nullable<int> _posNum;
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

    private string _exportMessage;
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

    /// <summary>
    /// Both export flags are plain bools; this setter does not read or change Exportiert.
    /// </summary>
    private bool _noExport;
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

    private Nullable<int> _exportError;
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

    private Nullable<decimal> _pieceKumuliert;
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

    private string _charge5;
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

    private string _charge6;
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

    private string _charge7;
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

    private string _charge8;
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

    private string _charge9;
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

    /// <summary>
    /// Nullable bool has three states. Moving from null to false counts as a change and raises the
    /// event, just as false to true does.
    /// </summary>
    private Nullable<bool> _manuallyExportTrigger;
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

    private string _fCharge;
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

    private string _geoNum3;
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

    private string _uSERKEY;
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

    private Nullable<decimal> _pIECE;
    [DataMember]
    public Nullable<decimal> PIECE
    {
        get { return _pIECE; }
        set
        {
            if (_pIECE != value)
            {
                _pIECE = value;
                OnPropertyChanged("PIECE");
            }
        }
    }

    private Nullable<decimal> _errorPiece;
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

    private string _correctionReason;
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

    private Nullable<decimal> _reworkPieces;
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

    /// <summary>
    /// Another three-state flag; null and false are distinct values for the equality test.
    /// </summary>
    private Nullable<bool> _storno_Exportiert;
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

    private Nullable<int> _stornoCounter;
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

    /// <summary>
    /// The counter, good, waste and rework quantities below are stored independently. No setter
    /// computes a total from the others, so GoodTotal, WasteTotal and TotalPieces hold only what
    /// callers assign.
    /// </summary>
    private Nullable<decimal> _counter1;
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

    private Nullable<decimal> _counter2;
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

    private Nullable<decimal> _counter3;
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

    private Nullable<decimal> _goodManual;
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

    private Nullable<decimal> _goodCounter;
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

    private Nullable<decimal> _goodTotal;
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

    private Nullable<decimal> _wasteManual;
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

    private Nullable<decimal> _wasteCounter;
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

    private Nullable<decimal> _wasteTotal;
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

    private Nullable<decimal> _reworkManual;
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

    private Nullable<decimal> _reworkCounter;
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

    private Nullable<decimal> _totalPieces;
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

    private Nullable<decimal> _korrekturmenge;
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

    /// <summary>
    /// A three-state flag like Storno_Exportiert; this setter touches only its own field.
    /// </summary>
    private Nullable<bool> _storno;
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

    /// <summary>
    /// True as soon as the dictionary has any entry. The ID setter never removes entries, so after
    /// one tracked key change this stays true even if ID is set back to its original value. A null
    /// dictionary returns false instead of throwing.
    /// </summary>
    public bool IsPrimaryKeyUpdated() {
        return (PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0);
    }

    #endregion

    #region Navigation Properties
    /// <summary>
    /// Maps a property name to the original and new key values; only "ID" is written in this class.
    /// It is a data member, so a logged key change travels with the serialized entity.
    /// </summary>
    private Dictionary<string, PrimaryKeyChangeInfo> _primaryKeyChangeInfos;
    [DataMember]
    public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos
    {
        get { return _primaryKeyChangeInfos; }
        set
        {
             // A plain assignment: it neither marks the entity Modified nor raises
             // PropertyChanged, and it accepts null, which the ID setter and IsPrimaryKeyUpdated
             // both handle.
             _primaryKeyChangeInfos = value;
        }
    }

    #endregion

    #region Change Tracking
    /// <summary>
    /// The suppression attribute silences the analysis warning about overridable methods being
    /// reached during construction. The method is virtual so derived classes can extend the
    /// notification.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    protected virtual void OnPropertyChanged(String propertyName)
    {
        // Unchanged becomes Modified. Added stays Added and Deleted stays Deleted, so editing a
        // new or deleted entity doesn't change what is done with it. Reading ChangeTracker creates
        // a tracker on first use, so this line never sees a null tracker.
        if (ChangeTracker.State != ObjectState.Added && ChangeTracker.State != ObjectState.Deleted)
            ChangeTracker.State = ObjectState.Modified;
        // The state is updated before handlers run, so a PropertyChanged handler that reads
        // ChangeTracker.State already sees Modified.
        if (_propertyChanged != null)
        {
            _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    
    /// <summary>
    /// Unlike OnPropertyChanged, this method only notifies and leaves ChangeTracker.State alone, so
    /// a navigation change by itself does not mark the entity Modified.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    protected virtual void OnNavigationPropertyChanged(String propertyName)
    {
       if (_propertyChanged != null)
       {
           _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
       }
    }

    /// <summary>
    /// The event is implemented explicitly, so subscribers must go through an
    /// INotifyPropertyChanged reference. Both accessors forward to the private _propertyChanged
    /// event that the two notify methods raise.
    /// </summary>
    event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
    {
        add { _propertyChanged += value; }
        remove { _propertyChanged -= value; }
    }
    /// <summary>
    /// Null while nobody is subscribed; both raise paths check for that before invoking it.
    /// </summary>
    private event PropertyChangedEventHandler _propertyChanged;
    /// <summary>
    /// Created on demand by the ChangeTracker getter or supplied through its setter, for example by
    /// deserialization, since the property is a data member.
    /// </summary>
    private ObjectChangeTracker _changeTracker;

    [DataMember]
    public ObjectChangeTracker ChangeTracker
    {
        // On first read, a new tracker is created and subscribed in one step. Every access through
        // this property therefore returns a tracker whose state changes reach
        // HandleObjectStateChanging.
        get
        {
            if(_changeTracker == null) 
            {
                _changeTracker = new ObjectChangeTracker();
                _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
            }
            return _changeTracker;
        }
        set
        {
            // The handler is detached from the old tracker first, so a replaced tracker can no
            // longer call into this entity.
            if(_changeTracker != null) 
            { 
                _changeTracker.ObjectStateChanging -= HandleObjectStateChanging;
            }
            _changeTracker = value;
            // Null is accepted. The next read of the getter then builds a fresh tracker with the
            // handler attached.
            if(_changeTracker != null) 
            {
                _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
            }
        }
    }
    
    /// <summary>
    /// Called by the tracker before a state change is applied; only a move to Deleted triggers any
    /// work.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
    {
        // Deleting the entity clears its navigation properties through the virtual hook; moves to
        // any other state are ignored here.
        if (e.NewState == ObjectState.Deleted)
        {
            ClearNavigationProperties();
        }
    }

    /// <summary>
    /// True only between the two deserialization callbacks below, so derived code can tell whether
    /// members are being filled by the serializer rather than by a caller.
    /// </summary>
    protected bool IsDeserializing { get; private set; }
    [System.Runtime.Serialization.OnDeserializing]
    public void OnDeserializingMethod(StreamingContext context)
    {
        // Runs before the serializer assigns any member, so the flag is already set while setters
        // and the ChangeTracker setter execute.
        IsDeserializing = true;
    }
    
    
    [System.Runtime.Serialization.OnDeserialized]
    public void OnDeserializedMethod(StreamingContext context)
    {
        // The flag is cleared before tracking is switched on, so by the time tracking runs the
        // entity no longer reports itself as deserializing.
        IsDeserializing = false;
        // Every entity that arrives through serialization starts with tracking enabled. From then
        // on, its ID changes are logged in PrimaryKeyChangeInfos unless the state is Added.
        // Reading ChangeTracker creates a tracker here if none was serialized.
        ChangeTracker.ChangeTrackingEnabled = true;
    }
    
    /// <summary>
    /// The body is empty here; it is the virtual hook that HandleObjectStateChanging calls when the
    /// entity moves to Deleted, for derived classes to fill in.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    protected virtual void ClearNavigationProperties() {
    }
    #endregion

    #region Primary Key
    /// <summary>
    /// Set by the constructor with entity set name "BS_User". Its setter is a plain assignment with
    /// no notification or state change.
    /// </summary>
    private EntityKey _entityKey; 
    [DataMember]
    public EntityKey UniqueKey
    {
        get { return _entityKey; }
        set { _entityKey = value; }
    }
    #endregion

    #region Validation
    /// <summary>
    /// Each call builds and returns a new ValidationResult, so callers never share one result
    /// object between calls. No property of this entity is read here.
    /// </summary>
    public ValidationResult Validate()
            {
                ValidationResult validationResult = new ValidationResult();
                return validationResult;
            }
    #endregion
}

}
