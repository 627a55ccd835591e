/*
 * Holds a set of date, count, flag and text values as a data contract entity that tracks its own
 * changes. Every property setter writes its backing field only when the new value differs and then
 * calls OnPropertyChanged. That method moves the shared ChangeTracker to Modified unless the state
 * is Added or Deleted, and then raises PropertyChanged. CALLINDEX also records its first original
 * value and its latest new value in PrimaryKeyChangeInfos, and IsPrimaryKeyUpdated reports on that
 * dictionary. The ChangeTracker is created lazily on first read, the deserialization callbacks
 * switch tracking on once all members are restored, and a move to Deleted triggers
 * ClearNavigationProperties.
 */
using System;
using System.ComponentModel;
using System.Data.Entity.Core;
using System.Runtime.Serialization;

namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// IsReference = true makes the data contract serializer keep object identity, so an instance
    /// reached twice in one graph is written once and restored as one shared object.
    /// </summary>
    [DataContract(IsReference = true)]
    public class PLANDATA_GANT : IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// These are the backing fields for the properties below. Each setter compares against its
        /// field first, so assigning the current value changes nothing and raises no event.
        /// </summary>
        private int _cALLINDEX;
        private int _pLANUNGSNUMMER;
        private System.DateTime _pRODSTARTDATE;
        private string _prepareTime;
        private string _productiontime;
        private string _prepareBonus;
        private int _fIXIERT;
        private int _callNum;
        /// <summary>
        /// Nullable fields are compared in their setters with the lifted != operator. Null to null
        /// counts as no change, while null to 0 or 0 to null counts as a change.
        /// </summary>
        private Nullable<int> _pOSNUM;
        private Nullable<int> _pIECESTEP;
        private int _isPrepareTime;
        private int _isProductionTime;
        private int _isPrepareBonus;
        private decimal _piece;
        private decimal _errorPiece;
        private int _dAUER_VORAUSSSICHTLICH;
        private Nullable<decimal> _planmnegeOld;
        private Nullable<int> _prodTimeOld;
        private Nullable<bool> _projectenDisabled;
        private System.DateTime _eINGEPLANTAM;
        private Nullable<System.DateTime> _tERMIN;
        private Nullable<System.DateTime> _ende_Voraussichtlich;
        private Nullable<int> _planAP;
        private Nullable<int> _planAPOld;
        private Nullable<System.DateTime> _pRODSTARTDATE_OLD;

        #region Primitive Properties
    
        /// <summary>
        /// The constructor sets only EntitySetName and fills in no key members. The whole key can
        /// be replaced by deserialization or by any caller.
        /// </summary>
        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey { get; set; }
    
        /// <summary>
        /// This is the only setter that records primary key edits. When change tracking is on and
        /// the state is not Added, the first change stores the old value as OriginalValue, and each
        /// later change only overwrites NewValue.
        /// </summary>
        [DataMember]
        public int CALLINDEX
        {
            get { return _cALLINDEX; }
            set
            {
                // Equal values return early, so no change info entry is created and the tracker
                // state is left as it is.
                if (_cALLINDEX != value)
                {
                    // Reading ChangeTracker here creates the tracker if none exists yet. With
                    // tracking off or in the Added state, only the key record is skipped: the
                    // value is still assigned and the change event still fires.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // The dictionary can be null despite the constructor. The property is
                        // publicly settable, and data contract deserialization does not run the
                        // constructor.
                        if (PrimaryKeyChangeInfos == null)
                            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        PrimaryKeyChangeInfo info = null;
                        // Worked example, with tracking on and a state other than Added, starting
                        // at CALLINDEX 5. Setting 7 adds an entry with OriginalValue 5 and
                        // NewValue 7. Setting 9 next keeps OriginalValue 5 and makes NewValue 9.
                        // Setting 5 again leaves the entry in place with NewValue 5, so
                        // IsPrimaryKeyUpdated still returns true.
                        if (PrimaryKeyChangeInfos.ContainsKey("CALLINDEX"))
                            info = (PrimaryKeyChangeInfo)PrimaryKeyChangeInfos["CALLINDEX"];
                        else 
                        {
                            info = new PrimaryKeyChangeInfo();
                            info.PropertyName = "CALLINDEX";
                            info.OriginalValue = _cALLINDEX;
                            PrimaryKeyChangeInfos.Add("CALLINDEX", info);
                        }
                        // Both branches reach this line, so NewValue holds the most recent value
                        // while OriginalValue keeps the value from before the first recorded
                        // change.
                        info.NewValue = value;
                    }
                    // The field is written before OnPropertyChanged, so handlers that read
                    // CALLINDEX already see the new value.
                    _cALLINDEX = value;
                    OnPropertyChanged("CALLINDEX");
                }
            }
        }
        /// <summary>
        /// From here on, setters record no key change info. Each one compares, assigns, then calls
        /// OnPropertyChanged with the property name as a string literal, and that literal must
        /// match the property name for listeners that filter by name.
        /// </summary>
        [DataMember]
        public int PLANUNGSNUMMER
        {
            get { return _pLANUNGSNUMMER; }
            set
            {
                if (_pLANUNGSNUMMER != value)
                {
                    _pLANUNGSNUMMER = value;
                    OnPropertyChanged("PLANUNGSNUMMER");
                }
            }
        }
        [DataMember]
        public System.DateTime PRODSTARTDATE
        {
            get { return _pRODSTARTDATE; }
            set
            {
                if (_pRODSTARTDATE != value)
                {
                    _pRODSTARTDATE = value;
                    OnPropertyChanged("PRODSTARTDATE");
                }
            }
        }
        /// <summary>
        /// Time and bonus values are held as strings, so the setter compares text and not
        /// durations. For example, "1.5" replaced by "1.50" counts as a change and marks the object
        /// Modified.
        /// </summary>
        [DataMember]
        public string PrepareTime
        {
            get { return _prepareTime; }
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
        public string Productiontime
        {
            get { return _productiontime; }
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
        public string PrepareBonus
        {
            get { return _prepareBonus; }
            set
            {
                if (_prepareBonus != value)
                {
                    _prepareBonus = value;
                    OnPropertyChanged("PrepareBonus");
                }
            }
        }
        /// <summary>
        /// FIXIERT and the other int flags accept any integer, because no range is enforced in this
        /// class.
        /// </summary>
        [DataMember]
        public int FIXIERT
        {
            get { return _fIXIERT; }
            set
            {
                if (_fIXIERT != value)
                {
                    _fIXIERT = value;
                    OnPropertyChanged("FIXIERT");
                }
            }
        }
        [DataMember]
        public int CallNum
        {
            get { return _callNum; }
            set
            {
                if (_callNum != value)
                {
                    _callNum = value;
                    OnPropertyChanged("CallNum");
                }
            }
        }
        [DataMember]
        public Nullable<int> POSNUM
        {
            get { return _pOSNUM; }
            set
            {
                if (_pOSNUM != value)
                {
                    _pOSNUM = value;
                    OnPropertyChanged("POSNUM");
                }
            }
        }
        [DataMember]
        public Nullable<int> PIECESTEP
        {
            get { return _pIECESTEP; }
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
        /// IsPrepareTime, IsProductionTime and IsPrepareBonus are plain ints, so any integer is
        /// stored and compared as is.
        /// </summary>
        [DataMember]
        public int IsPrepareTime
        {
            get { return _isPrepareTime; }
            set
            {
                if (_isPrepareTime != value)
                {
                    _isPrepareTime = value;
                    OnPropertyChanged("IsPrepareTime");
                }
            }
        }
        [DataMember]
        public int IsProductionTime
        {
            get { return _isProductionTime; }
            set
            {
                if (_isProductionTime != value)
                {
                    _isProductionTime = value;
                    OnPropertyChanged("IsProductionTime");
                }
            }
        }
        [DataMember]
        public int IsPrepareBonus
        {
            get { return _isPrepareBonus; }
            set
            {
                if (_isPrepareBonus != value)
                {
                    _isPrepareBonus = value;
                    OnPropertyChanged("IsPrepareBonus");
                }
            }
        }
        /// <summary>
        /// Decimal comparison uses the numeric value. Setting Piece from 2.0m to 2.00m counts as
        /// equal, so no event is raised and the stored value keeps its old scale.
        /// </summary>
        [DataMember]
        public decimal Piece
        {
            get { return _piece; }
            set
            {
                if (_piece != value)
                {
                    _piece = value;
                    OnPropertyChanged("Piece");
                }
            }
        }
        [DataMember]
        public decimal ErrorPiece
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
        [DataMember]
        public int DAUER_VORAUSSSICHTLICH
        {
            get { return _dAUER_VORAUSSSICHTLICH; }
            set
            {
                if (_dAUER_VORAUSSSICHTLICH != value)
                {
                    _dAUER_VORAUSSSICHTLICH = value;
                    OnPropertyChanged("DAUER_VORAUSSSICHTLICH");
                }
            }
        }
        /// <summary>
        /// The Old-suffixed properties are ordinary tracked properties. Nothing in this class
        /// copies current values into them, and setting one marks the object Modified like any
        /// other change.
        /// </summary>
        [DataMember]
        public Nullable<decimal> PlanmnegeOld
        {
            get { return _planmnegeOld; }
            set
            {
                if (_planmnegeOld != value)
                {
                    _planmnegeOld = value;
                    OnPropertyChanged("PlanmnegeOld");
                }
            }
        }
        [DataMember]
        public Nullable<int> ProdTimeOld
        {
            get { return _prodTimeOld; }
            set
            {
                if (_prodTimeOld != value)
                {
                    _prodTimeOld = value;
                    OnPropertyChanged("ProdTimeOld");
                }
            }
        }
        [DataMember]
        public Nullable<bool> ProjectenDisabled
        {
            get { return _projectenDisabled; }
            set
            {
                if (_projectenDisabled != value)
                {
                    _projectenDisabled = value;
                    OnPropertyChanged("ProjectenDisabled");
                }
            }
        }
        /// <summary>
        /// DateTime != compares ticks and ignores Kind. The same clock time set once as Local and
        /// once as Utc therefore counts as unchanged.
        /// </summary>
        [DataMember]
        public System.DateTime EINGEPLANTAM
        {
            get { return _eINGEPLANTAM; }
            set
            {
                if (_eINGEPLANTAM != value)
                {
                    _eINGEPLANTAM = value;
                    OnPropertyChanged("EINGEPLANTAM");
                }
            }
        }
        /// <summary>
        /// A nullable date moving between null and a value counts as a change. Two equal dates, or
        /// two nulls, do not.
        /// </summary>
        [DataMember]
        public Nullable<System.DateTime> TERMIN
        {
            get { return _tERMIN; }
            set
            {
                if (_tERMIN != value)
                {
                    _tERMIN = value;
                    OnPropertyChanged("TERMIN");
                }
            }
        }
        [DataMember]
        public Nullable<System.DateTime> Ende_Voraussichtlich
        {
            get { return _ende_Voraussichtlich; }
            set
            {
                if (_ende_Voraussichtlich != value)
                {
                    _ende_Voraussichtlich = value;
                    OnPropertyChanged("Ende_Voraussichtlich");
                }
            }
        }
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
        [DataMember]
        public Nullable<int> PlanAPOld
        {
            get { return _planAPOld; }
            set
            {
                if (_planAPOld != value)
                {
                    _planAPOld = value;
                    OnPropertyChanged("PlanAPOld");
                }
            }
        }
        [DataMember]
        public Nullable<System.DateTime> PRODSTARTDATE_OLD
        {
            get { return _pRODSTARTDATE_OLD; }
            set
            {
                if (_pRODSTARTDATE_OLD != value)
                {
                    _pRODSTARTDATE_OLD = value;
                    OnPropertyChanged("PRODSTARTDATE_OLD");
                }
            }
        }
        /// <summary>
        /// Returns true once the dictionary holds any entry, whether the CALLINDEX setter or a
        /// caller put it there. It stays true until the dictionary is cleared or replaced, even if
        /// the key value was set back to its original.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
        }
        /// <summary>
        /// Serialized together with the entity, so recorded key changes travel with it. Entries are
        /// keyed by property name, and in this class only the CALLINDEX setter adds them.
        /// </summary>
        [DataMember]
        public System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
    
        #endregion

        /// <summary>
        /// Runs only for objects created in code. Data contract deserialization skips constructors,
        /// which is why the dictionary and the tracker are null-checked where they are used.
        /// </summary>
        public PLANDATA_GANT()
        {
            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
            // The EntityKey is built with its parameterless constructor, and only the set name is
            // filled in.
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "PLANDATA_GANT";
        }

        #region ChangeTracking
        #pragma warning disable 0067
        /// <summary>
        /// This is the backing delegate for PropertyChanged. The interface event is implemented
        /// explicitly, so listeners must subscribe through an INotifyPropertyChanged reference.
        /// </summary>
        event PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// This event is raised when a property on this object has been changed.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }
        #pragma warning restore 0067

        /// <summary>
        /// A protected method called when a property has changed on this object.
        /// </summary>
        /// <param name="propertyName">The name of the property that changed.</param>
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Added and Deleted are left alone, so editing a new or deleted object does not turn
            // it into a modified one. Every other state becomes Modified on each real property
            // change.
            if (ChangeTracker.State != ObjectState.Added && ChangeTracker.State != ObjectState.Deleted)
            {
                ChangeTracker.State = ObjectState.Modified;
            }
            // The state is updated before the event is raised, so a handler already sees the
            // Modified state.
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// This method is called when a navigation property has changed on this object.
        /// </summary>
        /// <param name="propertyName">The name of the property that changed.</param>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            // Raises the same event as OnPropertyChanged but leaves ChangeTracker.State untouched.
            // A navigation change alone therefore does not mark the object Modified.
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    
        #endregion

        #region ChangeTracking
    
        /// <summary>
        /// Serialized with the entity, so the tracked state travels with it. The getter never
        /// returns null: a missing tracker is created on first read and hooked to
        /// HandleObjectStateChanging.
        /// </summary>
        [DataMember]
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
                // The old tracker is unhooked first so it no longer calls back into this object.
                // Setting null is allowed, and the next read then creates a fresh tracker.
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
        /// Runs when the attached tracker raises ObjectStateChanging. Only a move to Deleted does
        /// anything, and it calls the virtual ClearNavigationProperties, which has an empty body in
        /// this class.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        /// <summary>
        /// A flag indicating if this object is currently being deserialized
        /// </summary>
        protected bool IsDeserializing { get; private set; }
        /// <summary>
        /// The serializer invokes this before members are read. The flag stays true until
        /// OnDeserializedMethod runs after all members are set.
        /// </summary>
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }
    
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Tracking is switched on after all members are restored. From then on, CALLINDEX
            // edits are recorded in PrimaryKeyChangeInfos whenever the state is not Added.
            ChangeTracker.ChangeTrackingEnabled = true;
        }

        /// <summary>
        /// Clears the value of all navigation properties that are currently loaded
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
        }

        #endregion
    }
}
