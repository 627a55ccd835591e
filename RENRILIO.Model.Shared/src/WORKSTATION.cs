/*
 * Holds one workstation record as a serializable entity that tracks its own changes. Each property
 * setter stores a value only when it differs from the current one and then calls
 * OnPropertyChanged. That call marks the ChangeTracker as Modified, unless the object is Added or
 * Deleted, and raises PropertyChanged. VTTERMNUM is the one property that also logs its first
 * original value and latest new value in PrimaryKeyChangeInfos, which IsPrimaryKeyUpdated reads.
 * The ChangeTracker is created on first use and is wired so that a switch to Deleted calls
 * ClearNavigationProperties. The deserialization callbacks turn change tracking on once all
 * members are restored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// IsReference = true makes DataContractSerializer keep object identity, so an instance reached
    /// twice in one graph is written once and restored as one shared object rather than two copies.
    /// </summary>
    [DataContract(IsReference = true)]
    public class WORKSTATION: IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated
    {
     /// <summary>
     /// A new object starts with an empty key-change dictionary, so IsPrimaryKeyUpdated returns
     /// false. Its EntityKey carries only the set name "WORKSTATION"; no key member values are
     /// filled in here. The ChangeTracker is not built here but on first access, which the first
     /// real property change triggers.
     /// </summary>
     public WORKSTATION()
     {
          this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
          this.UniqueKey = new System.Data.Entity.Core.EntityKey();
          UniqueKey.EntitySetName = "WORKSTATION";
     }
    
    
        #region Primitive Properties
    
        /// <summary>
        /// Plain auto-property: assigning it raises no notification and leaves the tracker state
        /// alone, unlike the properties below.
        /// </summary>
        [DataMember()]
        public System.Data.Entity.Core.EntityKey UniqueKey { get; set; }
         
        [DataMember()]
        public string STATIONNUM
        {
            get { return _sTATIONNUM; }
            set
            {
                // The guard means assigning an equal value raises nothing and keeps the tracker
                // state. String != compares by content, so a distinct but equal string counts as
                // no change.
                if (_sTATIONNUM != value)
                {
                    _sTATIONNUM = value;
                    OnPropertyChanged("STATIONNUM");
                }
            }
        }
        private string _sTATIONNUM;
    
        [DataMember()]
        public string STATIONNAME
        {
            get { return _sTATIONNAME; }
            set
            {
                if (_sTATIONNAME != value)
                {
                    _sTATIONNAME = value;
                    OnPropertyChanged("STATIONNAME");
                }
            }
        }
        private string _sTATIONNAME;
    
        [DataMember()]
        public Nullable<short> ORDERSTEP
        {
            get { return _oRDERSTEP; }
            set
            {
                // Lifted nullable comparison treats null and 0 as different, so setting 0 over
                // null is a change and marks the object Modified.
                if (_oRDERSTEP != value)
                {
                    _oRDERSTEP = value;
                    OnPropertyChanged("ORDERSTEP");
                }
            }
        }
        private Nullable<short> _oRDERSTEP;
    
        [DataMember()]
        public short VTTERMNUM
        {
            get { return _vTTERMNUM; }
            set
            {
                // Same guard as the other setters, but a real change here first passes through the
                // key-change logging below before the value is stored.
                if (_vTTERMNUM != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        // Changes are logged only when tracking is on and the object is not Added;
                        // an Added object has no stored key to preserve, so its key edits go
                        // unrecorded.
                        if (ChangeTracker.State != ObjectState.Added)
                        {
                            // DataContractSerializer does not run the constructor, so after
                            // deserialization the dictionary can be null if the payload carried
                            // none; it is recreated on demand.
                            if (this.PrimaryKeyChangeInfos == null)
                                this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
    
                            PrimaryKeyChangeInfo changeInfo = null;
                            // Only the first change records OriginalValue; later changes overwrite
                            // NewValue alone. Example: 5 → 7 → 9 leaves Original 5, New 9. Setting
                            // it back to 5 keeps the entry with Original 5, New 5.
                            if (this.PrimaryKeyChangeInfos.ContainsKey("VTTERMNUM"))
                                changeInfo = this.PrimaryKeyChangeInfos["VTTERMNUM"];
                            else
                            {
                                changeInfo = new PrimaryKeyChangeInfo();
                                changeInfo.PropertyName = "VTTERMNUM";
                                changeInfo.OriginalValue = _vTTERMNUM;
                                this.PrimaryKeyChangeInfos.Add("VTTERMNUM", changeInfo);
                            }
                            changeInfo.NewValue = value;
                        }
                    }
                    // The field is assigned only after logging, so OriginalValue above captures
                    // the value before this change.
                    _vTTERMNUM = value;
                    OnPropertyChanged("VTTERMNUM");
                }
            }
        }
        private short _vTTERMNUM;
    
        [DataMember()]
        public Nullable<short> MACHINENUM
        {
            get { return _mACHINENUM; }
            set
            {
                if (_mACHINENUM != value)
                {
                    _mACHINENUM = value;
                    OnPropertyChanged("MACHINENUM");
                }
            }
        }
        private Nullable<short> _mACHINENUM;
    
        [DataMember()]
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
    
        [DataMember()]
        public Nullable<decimal> StdSatz
        {
            get { return _stdSatz; }
            set
            {
                // Decimal equality is numeric, so 1.0m and 1.00m are equal and replacing one with
                // the other raises no notification.
                if (_stdSatz != value)
                {
                    _stdSatz = value;
                    OnPropertyChanged("StdSatz");
                }
            }
        }
        private Nullable<decimal> _stdSatz;
    
        [DataMember()]
        public Nullable<short> StationGroup
        {
            get { return _stationGroup; }
            set
            {
                if (_stationGroup != value)
                {
                    _stationGroup = value;
                    OnPropertyChanged("StationGroup");
                }
            }
        }
        private Nullable<short> _stationGroup;
    
        [DataMember()]
        public Nullable<short> PersProdRate
        {
            get { return _persProdRate; }
            set
            {
                if (_persProdRate != value)
                {
                    _persProdRate = value;
                    OnPropertyChanged("PersProdRate");
                }
            }
        }
        private Nullable<short> _persProdRate;
    
        [DataMember()]
        public Nullable<decimal> PersStdSatz
        {
            get { return _persStdSatz; }
            set
            {
                if (_persStdSatz != value)
                {
                    _persStdSatz = value;
                    OnPropertyChanged("PersStdSatz");
                }
            }
        }
        private Nullable<decimal> _persStdSatz;
    
        [DataMember()]
        public Nullable<short> PlanGroup
        {
            get { return _planGroup; }
            set
            {
                if (_planGroup != value)
                {
                    _planGroup = value;
                    OnPropertyChanged("PlanGroup");
                }
            }
        }
        private Nullable<short> _planGroup;
    
        [DataMember()]
        public byte[] upsize_ts
        {
            get { return _upsize_ts; }
            set
            {
                // Arrays compare by reference: a new array with identical bytes counts as a
                // change, while editing the current array in place raises nothing and leaves the
                // state untouched.
                if (_upsize_ts != value)
                {
                    _upsize_ts = value;
                    OnPropertyChanged("upsize_ts");
                }
            }
        }
        private byte[] _upsize_ts;
    
        [DataMember()]
        public Nullable<int> ID_Model
        {
            get { return _iD_Model; }
            set
            {
                if (_iD_Model != value)
                {
                    _iD_Model = value;
                    OnPropertyChanged("ID_Model");
                }
            }
        }
        private Nullable<int> _iD_Model;
    
        [DataMember()]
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
    
        [DataMember()]
        public string ArbeitsplatzBezeichung
        {
            get { return _arbeitsplatzBezeichung; }
            set
            {
                if (_arbeitsplatzBezeichung != value)
                {
                    _arbeitsplatzBezeichung = value;
                    OnPropertyChanged("ArbeitsplatzBezeichung");
                }
            }
        }
        private string _arbeitsplatzBezeichung;
    
        [DataMember()]
        public Nullable<int> Devision_ID
        {
            get { return _devision_ID; }
            set
            {
                if (_devision_ID != value)
                {
                    _devision_ID = value;
                    OnPropertyChanged("Devision_ID");
                }
            }
        }
        private Nullable<int> _devision_ID;
    
        [DataMember()]
        public Nullable<decimal> Plankapazitaet
        {
            get { return _plankapazitaet; }
            set
            {
                if (_plankapazitaet != value)
                {
                    _plankapazitaet = value;
                    OnPropertyChanged("Plankapazitaet");
                }
            }
        }
        private Nullable<decimal> _plankapazitaet;
    
        [DataMember()]
        public Nullable<decimal> BONUS_BASEVALUE
        {
            get { return _bONUS_BASEVALUE; }
            set
            {
                if (_bONUS_BASEVALUE != value)
                {
                    _bONUS_BASEVALUE = value;
                    OnPropertyChanged("BONUS_BASEVALUE");
                }
            }
        }
        private Nullable<decimal> _bONUS_BASEVALUE;
    
        [DataMember()]
        public Nullable<int> SubDevision_ID
        {
            get { return _subDevision_ID; }
            set
            {
                if (_subDevision_ID != value)
                {
                    _subDevision_ID = value;
                    OnPropertyChanged("SubDevision_ID");
                }
            }
        }
        private Nullable<int> _subDevision_ID;
    
        [DataMember()]
        public Nullable<short> Werk
        {
            get { return _werk; }
            set
            {
                if (_werk != value)
                {
                    _werk = value;
                    OnPropertyChanged("Werk");
                }
            }
        }
        private Nullable<short> _werk;
    
        [DataMember()]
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
    
        [DataMember()]
        public Nullable<short> SortIndex
        {
            get { return _sortIndex; }
            set
            {
                if (_sortIndex != value)
                {
                    _sortIndex = value;
                    OnPropertyChanged("SortIndex");
                }
            }
        }
        private Nullable<short> _sortIndex;
    
        [DataMember()]
        public Nullable<short> Linked
        {
            get { return _linked; }
            set
            {
                if (_linked != value)
                {
                    _linked = value;
                    OnPropertyChanged("Linked");
                }
            }
        }
        private Nullable<short> _linked;
    
        [DataMember()]
        public Nullable<short> ValidMDE
        {
            get { return _validMDE; }
            set
            {
                if (_validMDE != value)
                {
                    _validMDE = value;
                    OnPropertyChanged("ValidMDE");
                }
            }
        }
        private Nullable<short> _validMDE;
    
        [DataMember()]
        public Nullable<bool> ProzessdatenErfassen
        {
            get { return _prozessdatenErfassen; }
            set
            {
                // Nullable<bool> has three states (null, false, true), and any move between them
                // counts as a change.
                if (_prozessdatenErfassen != value)
                {
                    _prozessdatenErfassen = value;
                    OnPropertyChanged("ProzessdatenErfassen");
                }
            }
        }
        private Nullable<bool> _prozessdatenErfassen;
    
        [DataMember()]
        public Nullable<bool> CreateBS
        {
            get { return _createBS; }
            set
            {
                if (_createBS != value)
                {
                    _createBS = value;
                    OnPropertyChanged("CreateBS");
                }
            }
        }
        private Nullable<bool> _createBS;
    
        [DataMember()]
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
    
        [DataMember()]
        public Nullable<short> HandWorkstation
        {
            get { return _handWorkstation; }
            set
            {
                if (_handWorkstation != value)
                {
                    _handWorkstation = value;
                    OnPropertyChanged("HandWorkstation");
                }
            }
        }
        private Nullable<short> _handWorkstation;

        #endregion

        /// <summary>
        /// True once any key change has been logged, and it stays true until the dictionary is
        /// emptied or replaced. A null dictionary gives false rather than throwing.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return this.PrimaryKeyChangeInfos != null && this.PrimaryKeyChangeInfos.Count > 0;
        }

        /// <summary>
        /// Serialized with the object, so logged key changes travel with it across a round trip.
        /// </summary>
        [DataMember()]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

        #region Changetracking
    
        /// <summary>
        /// Unchanged becomes Modified, while Added and Deleted are kept so an insert or delete is
        /// not downgraded to an update. Reading ChangeTracker here creates a tracker if none exists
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
        /// Raises the event without touching the tracker state, so navigation changes alone never
        /// mark the object Modified.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    
        /// <summary>
        /// Explicit interface implementation: handlers can subscribe only through an
        /// INotifyPropertyChanged reference, not directly on WORKSTATION.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }
        private event PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// The getter builds a tracker on first access and subscribes to its state changes. The
        /// setter moves the subscription from the old tracker to the new one, so only the current
        /// tracker's events reach this object. Assigning null detaches it, and the next read
        /// creates a fresh tracker.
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
    
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            // Only a transition to Deleted reacts here; other state changes pass through with no
            // effect.
            if (e.NewState == ObjectState.Deleted)
            {
                // ClearNavigationProperties is empty in this class, so deletion changes nothing
                // here unless a subclass overrides it.
                ClearNavigationProperties();
            }
        }
        #endregion

        #region Deserialization Methods
         
        /// <summary>
        /// True only between the two serializer callbacks below; the private setter keeps it in
        /// step with them.
        /// </summary>
        protected bool IsDeserializing { get; private set; }


        /// <summary>
        /// Runs before any member is set, so IsDeserializing is already true while the property
        /// setters apply the incoming values.
        /// </summary>
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            this.IsDeserializing = true;
        }

   
        /// <summary>
        /// Runs after all members, including ChangeTracker, are restored. It clears IsDeserializing
        /// and turns tracking on, creating a tracker if the payload had none, so later VTTERMNUM
        /// edits log key changes.
        /// </summary>
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
              ChangeTracker.ChangeTrackingEnabled = true;
        }

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// Empty virtual hook called on the switch to Deleted; derived types override it to drop
        /// their related objects.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
        }

        #endregion
    }

}
