/*
 * Holds one record of flat, mostly nullable values under the entity set name "MDEDATA" and tracks
 * its own edits for a self-tracking persistence layer. Apart from UniqueKey, every setter in the
 * primitive-property region returns early when the new value equals the stored one; otherwise it
 * stores the value and calls OnPropertyChanged. OnPropertyChanged moves the attached
 * ObjectChangeTracker to Modified unless it is Added or Deleted, then raises
 * INotifyPropertyChanged.PropertyChanged. MDECounter is the only property whose changes are also
 * logged in PrimaryKeyChangeInfos, with the first original value and the latest new value, and
 * IsPrimaryKeyUpdated reports on that log. The tracker is created lazily and watched for a switch
 * to Deleted, and a deserialization callback turns change tracking on once the data has been read.
 */
using System;
using System.Data.Entity.Core;
using System.Runtime.Serialization;

namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [DataContract(IsReference = true)]
    public class MDEDATA : IObjectWithChangeTracker, System.ComponentModel.INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// Gives each new instance an empty key-change log and an EntityKey carrying only the
        /// entity set name. No tracker is created here; the ChangeTracker getter builds one on
        /// first use. Data-contract deserialization does not run constructors, so a restored
        /// instance gets these members only from the serialized data.
        /// </summary>
        public MDEDATA()
        {
            // Starting with an empty dictionary lets IsPrimaryKeyUpdated return false and lets the
            // MDECounter setter add entries without first creating the collection.
            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
            // Only EntitySetName is assigned here; nothing in this class adds key member values to
            // this EntityKey.
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "MDEDATA";
        }

        #region Primitive Properties
    
    	/// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public EntityKey UniqueKey
        {
            // A plain auto-property: replacing UniqueKey neither calls OnPropertyChanged nor
            // changes the tracker state, unlike the properties below.
            get;
            set;
        }
    
        /// <summary>
        /// No Metadata Documentation available.

        /// </summary>
        [DataMember]
        public string ORDERNUM
        {
            // Pattern for the properties that follow: the getter returns the backing field, and
            // the setter returns early when the value equals the stored one, so repeated
            // assignments raise no PropertyChanged and do not mark the entity Modified. Strings
            // compare by content with !=, so a different instance holding the same text is no
            // change, while null and an empty string count as different.
            get { return _oRDERNUM; }
            set
            {
                if (_oRDERNUM != value)
                {
                    _oRDERNUM = value;
                    // Called after the field is assigned, so PropertyChanged handlers read the new
                    // value through the getter.
                    OnPropertyChanged("ORDERNUM");
                }
            }
        }
        private string _oRDERNUM;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<short> CALLINDEX
        {
            get { return _cALLINDEX; }
            set
            {
                // For Nullable<short> the lifted != treats two nulls as equal and null versus any
                // number, including 0, as different, so clearing a value to null is reported as a
                // change.
                if (_cALLINDEX != value)
                {
                    _cALLINDEX = value;
                    OnPropertyChanged("CALLINDEX");
                }
            }
        }
        private Nullable<short> _cALLINDEX;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<short> TIMEID
        {
            get { return _tIMEID; }
            set
            {
                if (_tIMEID != value)
                {
                    _tIMEID = value;
                    OnPropertyChanged("TIMEID");
                }
            }
        }
        private Nullable<short> _tIMEID;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<System.DateTime> TIMEBEGIN
        {
            get { return _tIMEBEGIN; }
            set
            {
                // DateTime equality compares ticks only, so assigning the same instant with a
                // different Kind counts as no change and keeps the stored Kind.
                if (_tIMEBEGIN != value)
                {
                    _tIMEBEGIN = value;
                    OnPropertyChanged("TIMEBEGIN");
                }
            }
        }
        private Nullable<System.DateTime> _tIMEBEGIN;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<System.DateTime> TIMEEND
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
        private Nullable<System.DateTime> _tIMEEND;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<short> BREAKREASON
        {
            get { return _bREAKREASON; }
            set
            {
                if (_bREAKREASON != value)
                {
                    _bREAKREASON = value;
                    OnPropertyChanged("BREAKREASON");
                }
            }
        }
        private Nullable<short> _bREAKREASON;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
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
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<decimal> PIECE
        {
            get { return _pIECE; }
            set
            {
                // Decimal equality is numeric, so assigning 5.00m over a stored 5m is ignored and
                // the field keeps 5m with its original scale.
                if (_pIECE != value)
                {
                    _pIECE = value;
                    OnPropertyChanged("PIECE");
                }
            }
        }
        private Nullable<decimal> _pIECE;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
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
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<short> Machine
        {
            get { return _machine; }
            set
            {
                if (_machine != value)
                {
                    _machine = value;
                    OnPropertyChanged("Machine");
                }
            }
        }
        private Nullable<short> _machine;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<short> Useraction
        {
            get { return _useraction; }
            set
            {
                if (_useraction != value)
                {
                    _useraction = value;
                    OnPropertyChanged("Useraction");
                }
            }
        }
        private Nullable<short> _useraction;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<System.DateTime> DateBegin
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
        private Nullable<System.DateTime> _dateBegin;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<System.DateTime> DateEnd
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
        private Nullable<System.DateTime> _dateEnd;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<short> Korrektur
        {
            get { return _korrektur; }
            set
            {
                if (_korrektur != value)
                {
                    _korrektur = value;
                    OnPropertyChanged("Korrektur");
                }
            }
        }
        private Nullable<short> _korrektur;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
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
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<short> CostCenter
        {
            get { return _costCenter; }
            set
            {
                if (_costCenter != value)
                {
                    _costCenter = value;
                    OnPropertyChanged("CostCenter");
                }
            }
        }
        private Nullable<short> _costCenter;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<short> Version
        {
            get { return _version; }
            set
            {
                if (_version != value)
                {
                    _version = value;
                    OnPropertyChanged("Version");
                }
            }
        }
        private Nullable<short> _version;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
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
    
        /// <summary>
        /// No Metadata Documentation available.

        /// </summary>
        [DataMember]
        public int MDECounter
        {
            // MDECounter is the only property whose setter logs changes; its int field starts at 0
            // on a new instance, so a first assignment of 0 is ignored like any other equal value.
            get { return _mDECounter; }
            set
            {
                if (_mDECounter != value)
                {
                    // Logging happens only while tracking is enabled and the entity is not Added;
                    // for an Added entity the value is simply overwritten with no entry. Reading
                    // ChangeTracker here creates a tracker if none exists. Example: an Unchanged
                    // entity with MDECounter 5 is set to 7, then to 9; the first assignment adds
                    // one entry with OriginalValue 5 and NewValue 7, and the second only changes
                    // NewValue to 9.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        PrimaryKeyChangeInfo info = null;
                        // Recreates the log when PrimaryKeyChangeInfos is null, for example after
                        // it was assigned null from outside, so the Add below does not throw.
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }
    
                        // An existing entry keeps its OriginalValue, so after several edits the
                        // log still holds the value from before the first edit. Setting MDECounter
                        // back to 5 in the example leaves the entry in place with NewValue 5, so
                        // IsPrimaryKeyUpdated still returns true.
                        if (PrimaryKeyChangeInfos.ContainsKey("MDECounter"))
                        {
                            info = PrimaryKeyChangeInfos["MDECounter"];
                        }
                        else
                        {
                            info = new PrimaryKeyChangeInfo();
                            info.PropertyName = "MDECounter";
                            // _mDECounter is read here before it is overwritten below, which is
                            // what makes OriginalValue the value before the edit.
                            info.OriginalValue = _mDECounter;
                            PrimaryKeyChangeInfos.Add("MDECounter", info);
                        }
    
                        // Overwritten on every logged assignment, so NewValue always holds the
                        // latest value.
                        info.NewValue = value;
                    }
    
                    // The field update and OnPropertyChanged run whether or not logging ran, so
                    // with tracking off the key still changes and the state rules of
                    // OnPropertyChanged still apply.
                    _mDECounter = value;
                    OnPropertyChanged("MDECounter");
                }
            }
        }
        /// <summary>
        /// Read as OriginalValue when the first change of MDECounter is logged.
        /// </summary>
        private int _mDECounter;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<short> callnum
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
        private Nullable<short> _callnum;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<int> Worktime
        {
            get { return _worktime; }
            set
            {
                if (_worktime != value)
                {
                    _worktime = value;
                    OnPropertyChanged("Worktime");
                }
            }
        }
        private Nullable<int> _worktime;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<short> PrepID
        {
            get { return _prepID; }
            set
            {
                if (_prepID != value)
                {
                    _prepID = value;
                    OnPropertyChanged("PrepID");
                }
            }
        }
        private Nullable<short> _prepID;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<short> ActiveMach
        {
            get { return _activeMach; }
            set
            {
                if (_activeMach != value)
                {
                    _activeMach = value;
                    OnPropertyChanged("ActiveMach");
                }
            }
        }
        private Nullable<short> _activeMach;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<double> WLength
        {
            get { return _wLength; }
            set
            {
                // For Nullable<double> the lifted != is true when either side is NaN, so assigning
                // NaN over a stored NaN still counts as a change, while 0.0 and -0.0 compare equal
                // and are ignored.
                if (_wLength != value)
                {
                    _wLength = value;
                    OnPropertyChanged("WLength");
                }
            }
        }
        private Nullable<double> _wLength;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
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
        private Nullable<System.DateTime> _evalDate;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<bool> BS_erstellt
        {
            get { return _bS_erstellt; }
            set
            {
                // Nullable<bool> has three states; a switch between null and false counts as a
                // change just like false to true.
                if (_bS_erstellt != value)
                {
                    _bS_erstellt = value;
                    OnPropertyChanged("BS_erstellt");
                }
            }
        }
        private Nullable<bool> _bS_erstellt;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<short> USERCount
        {
            get { return _uSERCount; }
            set
            {
                if (_uSERCount != value)
                {
                    _uSERCount = value;
                    OnPropertyChanged("USERCount");
                }
            }
        }
        private Nullable<short> _uSERCount;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<decimal> PPMin
        {
            get { return _pPMin; }
            set
            {
                if (_pPMin != value)
                {
                    _pPMin = value;
                    OnPropertyChanged("PPMin");
                }
            }
        }
        private Nullable<decimal> _pPMin;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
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
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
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
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<decimal> ZYKLUSPIECE
        {
            get { return _zYKLUSPIECE; }
            set
            {
                if (_zYKLUSPIECE != value)
                {
                    _zYKLUSPIECE = value;
                    OnPropertyChanged("ZYKLUSPIECE");
                }
            }
        }
        private Nullable<decimal> _zYKLUSPIECE;
    
        /// <summary>
        /// No Metadata Documentation available.

        /// </summary>
        [DataMember]
        public int WorktimeDivider
        {
            // WorktimeDivider is a non-nullable int like MDECounter, so it cannot hold null and
            // starts at 0, but unlike MDECounter its changes are not logged in
            // PrimaryKeyChangeInfos.
            get { return _worktimeDivider; }
            set
            {
                if (_worktimeDivider != value)
                {
                    _worktimeDivider = value;
                    OnPropertyChanged("WorktimeDivider");
                }
            }
        }
        private int _worktimeDivider;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<int> FLSAUFTRAGMONONLY
        {
            get { return _fLSAUFTRAGMONONLY; }
            set
            {
                if (_fLSAUFTRAGMONONLY != value)
                {
                    _fLSAUFTRAGMONONLY = value;
                    OnPropertyChanged("FLSAUFTRAGMONONLY");
                }
            }
        }
        private Nullable<int> _fLSAUFTRAGMONONLY;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<System.DateTime> WORKINGSTARTEND
        {
            get { return _wORKINGSTARTEND; }
            set
            {
                if (_wORKINGSTARTEND != value)
                {
                    _wORKINGSTARTEND = value;
                    OnPropertyChanged("WORKINGSTARTEND");
                }
            }
        }
        private Nullable<System.DateTime> _wORKINGSTARTEND;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<int> ChargenID
        {
            get { return _chargenID; }
            set
            {
                if (_chargenID != value)
                {
                    _chargenID = value;
                    OnPropertyChanged("ChargenID");
                }
            }
        }
        private Nullable<int> _chargenID;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<short> ShiftType
        {
            get { return _shiftType; }
            set
            {
                if (_shiftType != value)
                {
                    _shiftType = value;
                    OnPropertyChanged("ShiftType");
                }
            }
        }
        private Nullable<short> _shiftType;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<bool> BS_RM_erstellt
        {
            get { return _bS_RM_erstellt; }
            set
            {
                if (_bS_RM_erstellt != value)
                {
                    _bS_RM_erstellt = value;
                    OnPropertyChanged("BS_RM_erstellt");
                }
            }
        }
        private Nullable<bool> _bS_RM_erstellt;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<int> MW_Schleifzyklus
        {
            get { return _mW_Schleifzyklus; }
            set
            {
                if (_mW_Schleifzyklus != value)
                {
                    _mW_Schleifzyklus = value;
                    OnPropertyChanged("MW_Schleifzyklus");
                }
            }
        }
        private Nullable<int> _mW_Schleifzyklus;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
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
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<bool> Active
        {
            get { return _active; }
            set
            {
                if (_active != value)
                {
                    _active = value;
                    OnPropertyChanged("Active");
                }
            }
        }
        private Nullable<bool> _active;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<int> BreakReasonCounter
        {
            get { return _breakReasonCounter; }
            set
            {
                if (_breakReasonCounter != value)
                {
                    _breakReasonCounter = value;
                    OnPropertyChanged("BreakReasonCounter");
                }
            }
        }
        private Nullable<int> _breakReasonCounter;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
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
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<int> ID_ChosenResourceSetup
        {
            get { return _iD_ChosenResourceSetup; }
            set
            {
                if (_iD_ChosenResourceSetup != value)
                {
                    _iD_ChosenResourceSetup = value;
                    OnPropertyChanged("ID_ChosenResourceSetup");
                }
            }
        }
        private Nullable<int> _iD_ChosenResourceSetup;

        #endregion

        #region Change Tracking

        /// <summary>
        /// Reports whether any MDECounter change was logged; a null log and an empty log both give
        /// false. Nothing in this class removes entries, so once an entry exists the result stays
        /// true even if the key is set back to its original value.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return (PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0);
        }

        /// <summary>
        /// Public and serialized as a data member, so the logged original and new key values travel
        /// with the entity, and callers may replace the dictionary or set it to null.
        /// </summary>
        [DataMember]
        public System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

        /// <summary>
        /// Central hook for every primitive setter. It marks the entity Modified first and raises
        /// PropertyChanged second, so handlers already see the new state. Added and Deleted are
        /// left as they are, so an entity waiting to be inserted or deleted keeps that state.
        /// Reading ChangeTracker here creates a tracker if none exists yet.
        /// </summary>
        protected virtual void OnPropertyChanged(String propertyName)
        {

            if (ChangeTracker.State != ObjectState.Added && ChangeTracker.State != ObjectState.Deleted)
            {
                ChangeTracker.State = ObjectState.Modified;
            }
            // The event field is null while no handler is subscribed, and this check skips
            // invoking it in that case.
            if (_propertyChanged != null)
            {
               _propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises PropertyChanged without touching ChangeTracker.State, so a change reported only
        /// through this method leaves an Unchanged entity Unchanged.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

    	
        /// <summary>
        /// Implemented explicitly, so handlers can be attached only through an
        /// INotifyPropertyChanged reference; the subscriptions are stored in the private
        /// _propertyChanged event.
        /// </summary>
        event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }
        /// <summary>
        /// Not a data member, so subscribers are not serialized and a deserialized instance starts
        /// with none.
        /// </summary>
        private event System.ComponentModel.PropertyChangedEventHandler _propertyChanged;
    	/// <summary>
    	/// The tracker is a data member, so its state is carried along when the entity is
    	/// serialized.
    	/// </summary>
    	[DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // Lazy creation means the getter never returns null, even on an instance built
                // without running the constructor. The new tracker is hooked at once, so a later
                // move to Deleted reaches HandleObjectStateChanging.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // Unsubscribing from the old tracker first stops a discarded tracker from still
                // calling into this entity. Assigning the same tracker again leaves exactly one
                // subscription. Assigning null is allowed, and the next read of the getter then
                // creates a fresh tracker.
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

        /// <summary>
        /// Only a change to Deleted triggers a reaction; every other state change passes through
        /// with no effect here.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if(e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        /// <summary>
        /// Set to true only between the two serialization callbacks below; it is protected so
        /// derived classes can check it, and nothing in this class reads it.
        /// </summary>
        protected bool IsDeserializing { get; private set; }

        /// <summary>
        /// DataMember is placed on the properties, so deserialization assigns values through their
        /// setters; this flag is raised before that happens.
        /// </summary>
        [System.Runtime.Serialization.OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }
    
        [System.Runtime.Serialization.OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Enabling tracking here means later MDECounter edits on a deserialized entity are
            // logged, as long as its state is not Added. Reading ChangeTracker also creates and
            // hooks a tracker if none was deserialized.
            ChangeTracker.ChangeTrackingEnabled = true;
        }

        /// <summary>
        /// Empty here; HandleObjectStateChanging calls it when the tracker moves to Deleted, and
        /// derived classes can override it to react to the delete.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
        }

        #endregion
    }
}
