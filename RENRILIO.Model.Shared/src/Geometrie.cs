/*
 * Holds one record with a string key, ORDERNUM, and twenty value columns: ten nullable decimals
 * and ten strings. It also carries a short Version and a byte-array column, all exposed as
 * serializable data members. Each setter acts only on a real change, calling OnPropertyChanged,
 * which marks the lazily created ObjectChangeTracker Modified unless the object is Added or
 * Deleted, then raises PropertyChanged. ORDERNUM changes made under tracking are also logged in
 * PrimaryKeyChangeInfos, which IsPrimaryKeyUpdated reads. Change tracking is switched on when
 * deserialization finishes.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.Data.Entity.Core;
    using System.Runtime.Serialization;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Collections.Generic;
    
    #region Entity
    
    [DataContract(IsReference=true)]
    public partial class Geometrie : IObjectWithChangeTracker, global::System.ComponentModel.INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        #region Primitive Properties
    
        /// <summary>
        /// Key property: unlike the other setters, it records the transition in
        /// PrimaryKeyChangeInfos before storing the new value, so the value the key had before the
        /// change stays available.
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
                // Strings compare by value, so assigning an equal string does nothing: no log
                // entry, no state change, no event.
                if (_oRDERNUM != value)
                {
    
                    // Key changes are logged only while tracking is on and the object is not
                    // Added; an Added object's key is simply overwritten. Reading ChangeTracker
                    // here creates a tracker if none exists yet.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // The dictionary can be null even though the constructor sets it, because
                        // it is a settable data member and DataContractSerializer does not run
                        // constructors; it is recreated on demand here.
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string,PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo changeInfo = null;
                        // Only the first tracked change stores OriginalValue; later changes reuse
                        // the entry and overwrite NewValue. Example: "A" set to "B" then "C" gives
                        // OriginalValue "A", NewValue "C". Setting it back to "A" leaves the entry
                        // with NewValue "A", so IsPrimaryKeyUpdated still returns true.
                        if(PrimaryKeyChangeInfos.ContainsKey("ORDERNUM"))
                        {
                             changeInfo = PrimaryKeyChangeInfos["ORDERNUM"];
                        }
                        else
                        {
                            changeInfo = new PrimaryKeyChangeInfo();
                            changeInfo.PropertyName = "ORDERNUM";
                            changeInfo.OriginalValue = _oRDERNUM;
                            PrimaryKeyChangeInfos.Add("ORDERNUM", changeInfo);
                        }
                        changeInfo.NewValue = value;
                    }
                    // The field is written only after the log entry, so the OriginalValue captured
                    // above is the value from before the change.
                    _oRDERNUM = value;
                    OnPropertyChanged("ORDERNUM");
                }
            }
        }
        private string _oRDERNUM;
    
        /// <summary>
        /// Lifted != on Nullable&lt;decimal&gt;: null versus null counts as equal and null versus 0
        /// as different. Decimals compare by value, so assigning 1.00 over 1.0 is treated as no
        /// change and the stored scale is kept.
        /// </summary>
        [DataMember]
        public Nullable<decimal> GeoNum1
        {
            get
            {
                return _geoNum1;
            }
            set
            {
                if (_geoNum1 != value)
                {
                    _geoNum1 = value;
                    OnPropertyChanged("GeoNum1");
                }
            }
        }
        private Nullable<decimal> _geoNum1;
    
        [DataMember]
        public Nullable<decimal> GeoNum2
        {
            get
            {
                return _geoNum2;
            }
            set
            {
                if (_geoNum2 != value)
                {
                    _geoNum2 = value;
                    OnPropertyChanged("GeoNum2");
                }
            }
        }
        private Nullable<decimal> _geoNum2;
    
        [DataMember]
        public Nullable<decimal> GeoNum3
        {
            get
            {
                return _geoNum3;
            }
            set
            {
                if (_geoNum3 != value)
                {
                    _geoNum3 = value;
                    OnPropertyChanged("GeoNum3");
                }
            }
        }
        private Nullable<decimal> _geoNum3;
    
        [DataMember]
        public Nullable<decimal> GeoNum4
        {
            get
            {
                return _geoNum4;
            }
            set
            {
                if (_geoNum4 != value)
                {
                    _geoNum4 = value;
                    OnPropertyChanged("GeoNum4");
                }
            }
        }
        private Nullable<decimal> _geoNum4;
    
        [DataMember]
        public Nullable<decimal> GeoNum5
        {
            get
            {
                return _geoNum5;
            }
            set
            {
                if (_geoNum5 != value)
                {
                    _geoNum5 = value;
                    OnPropertyChanged("GeoNum5");
                }
            }
        }
        private Nullable<decimal> _geoNum5;
    
        [DataMember]
        public Nullable<decimal> GeoNum6
        {
            get
            {
                return _geoNum6;
            }
            set
            {
                if (_geoNum6 != value)
                {
                    _geoNum6 = value;
                    OnPropertyChanged("GeoNum6");
                }
            }
        }
        private Nullable<decimal> _geoNum6;
    
        [DataMember]
        public Nullable<decimal> GeoNum7
        {
            get
            {
                return _geoNum7;
            }
            set
            {
                if (_geoNum7 != value)
                {
                    _geoNum7 = value;
                    OnPropertyChanged("GeoNum7");
                }
            }
        }
        private Nullable<decimal> _geoNum7;
    
        [DataMember]
        public Nullable<decimal> GeoNum8
        {
            get
            {
                return _geoNum8;
            }
            set
            {
                if (_geoNum8 != value)
                {
                    _geoNum8 = value;
                    OnPropertyChanged("GeoNum8");
                }
            }
        }
        private Nullable<decimal> _geoNum8;
    
        [DataMember]
        public Nullable<decimal> GeoNum9
        {
            get
            {
                return _geoNum9;
            }
            set
            {
                if (_geoNum9 != value)
                {
                    _geoNum9 = value;
                    OnPropertyChanged("GeoNum9");
                }
            }
        }
        private Nullable<decimal> _geoNum9;
    
        [DataMember]
        public Nullable<decimal> GeoNum10
        {
            get
            {
                return _geoNum10;
            }
            set
            {
                if (_geoNum10 != value)
                {
                    _geoNum10 = value;
                    OnPropertyChanged("GeoNum10");
                }
            }
        }
        private Nullable<decimal> _geoNum10;
    
        /// <summary>
        /// GeoNum11 to GeoNum20 are strings; their setters compare by string value like ORDERNUM
        /// but never touch PrimaryKeyChangeInfos.
        /// </summary>
        [DataMember]
        public string GeoNum11
        {
            get
            {
                return _geoNum11;
            }
            set
            {
                if (_geoNum11 != value)
                {
                    _geoNum11 = value;
                    OnPropertyChanged("GeoNum11");
                }
            }
        }
        private string _geoNum11;
    
        [DataMember]
        public string GeoNum12
        {
            get
            {
                return _geoNum12;
            }
            set
            {
                if (_geoNum12 != value)
                {
                    _geoNum12 = value;
                    OnPropertyChanged("GeoNum12");
                }
            }
        }
        private string _geoNum12;
    
        [DataMember]
        public string GeoNum13
        {
            get
            {
                return _geoNum13;
            }
            set
            {
                if (_geoNum13 != value)
                {
                    _geoNum13 = value;
                    OnPropertyChanged("GeoNum13");
                }
            }
        }
        private string _geoNum13;
    
        [DataMember]
        public string GeoNum14
        {
            get
            {
                return _geoNum14;
            }
            set
            {
                if (_geoNum14 != value)
                {
                    _geoNum14 = value;
                    OnPropertyChanged("GeoNum14");
                }
            }
        }
        private string _geoNum14;
    
        [DataMember]
        public string GeoNum15
        {
            get
            {
                return _geoNum15;
            }
            set
            {
                if (_geoNum15 != value)
                {
                    _geoNum15 = value;
                    OnPropertyChanged("GeoNum15");
                }
            }
        }
        private string _geoNum15;
    
        [DataMember]
        public string GeoNum16
        {
            get
            {
                return _geoNum16;
            }
            set
            {
                if (_geoNum16 != value)
                {
                    _geoNum16 = value;
                    OnPropertyChanged("GeoNum16");
                }
            }
        }
        private string _geoNum16;
    
        [DataMember]
        public string GeoNum17
        {
            get
            {
                return _geoNum17;
            }
            set
            {
                if (_geoNum17 != value)
                {
                    _geoNum17 = value;
                    OnPropertyChanged("GeoNum17");
                }
            }
        }
        private string _geoNum17;
    
        [DataMember]
        public string GeoNum18
        {
            get
            {
                return _geoNum18;
            }
            set
            {
                if (_geoNum18 != value)
                {
                    _geoNum18 = value;
                    OnPropertyChanged("GeoNum18");
                }
            }
        }
        private string _geoNum18;
    
        [DataMember]
        public string GeoNum19
        {
            get
            {
                return _geoNum19;
            }
            set
            {
                if (_geoNum19 != value)
                {
                    _geoNum19 = value;
                    OnPropertyChanged("GeoNum19");
                }
            }
        }
        private string _geoNum19;
    
        [DataMember]
        public string GeoNum20
        {
            get
            {
                return _geoNum20;
            }
            set
            {
                if (_geoNum20 != value)
                {
                    _geoNum20 = value;
                    OnPropertyChanged("GeoNum20");
                }
            }
        }
        private string _geoNum20;
    
        [DataMember]
        public Nullable<short> Version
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
        private Nullable<short> _version;
    
        /// <summary>
        /// byte[] is compared by reference, so assigning a new array with identical bytes still
        /// counts as a change and marks the object Modified. Changing bytes inside the current
        /// array raises nothing.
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
        private byte[] _upsize_ts;

        /// <summary>
        /// True once a key property has been changed under tracking. False when the dictionary is
        /// null or empty, as on a fresh instance or one whose key was set only while Added or with
        /// tracking off.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
        }
    
        /// <summary>
        /// Keyed by property name; in this class the setters only ever add "ORDERNUM". It is
        /// serialized with the entity, so the recorded key change travels with it.
        /// </summary>
        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos
        {
            get;
            set;
        }


        #endregion
    
        #region Navigation Properties
    
        #endregion

        #region ChangeTracking
    
        /// <summary>
        /// Shared hook for every primitive setter. Added and Deleted take precedence, so an edited
        /// Added object stays Added and a Deleted one stays Deleted. Any other state, including
        /// Unchanged, becomes Modified. The state changes before listeners are notified, so
        /// handlers already see Modified.
        /// </summary>
        protected virtual void OnPropertyChanged(String propertyName)
        {
            if (ChangeTracker.State != ObjectState.Added && ChangeTracker.State != ObjectState.Deleted)
            {
                ChangeTracker.State = ObjectState.Modified;
            }
            // With no subscribers the event field is null and only the state update above takes
            // effect.
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    
        /// <summary>
        /// Raises PropertyChanged without touching the tracker state, so a navigation change alone
        /// does not mark the object Modified.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    
        /// <summary>
        /// Private backing event. The INotifyPropertyChanged event below is implemented explicitly,
        /// so handlers can subscribe only through an INotifyPropertyChanged reference.
        /// </summary>
        event PropertyChangedEventHandler _propertyChanged;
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
        /// Never returns null, because a missing tracker is created on first read. Reading it from
        /// a setter or from OnPropertyChanged can therefore allocate a tracker as a side effect.
        /// </summary>
        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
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
                // Detaches the handler from the old tracker before replacing it, so the old
                // tracker no longer calls into this object. Assigning null is allowed, and the
                // next read builds a fresh tracker.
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
    
        /// <summary>
        /// Runs when the tracker's state is about to change. Only a move to Deleted does anything,
        /// and then it clears navigation properties.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
    
        /// <summary>
        /// When subscribed to another object's ObjectStateChanging event, marks this object deleted
        /// as soon as that object moves to Deleted, carrying the deletion over.
        /// </summary>
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }

        #endregion

        #region Entity Key
    
        /// <summary>
        /// Identifies the entity's set; the constructor fills in only EntitySetName.
        /// </summary>
        [DataMember]
        public EntityKey UniqueKey
        {
            get;
            set;
        }

        #endregion
    
        #region Association Fixup
    
    
        #endregion

        /// <summary>
        /// Starts with an empty key-change log, so IsPrimaryKeyUpdated is false and the ORDERNUM
        /// setter can add to the log without taking the null path.
        /// </summary>
        public Geometrie()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "Geometrie";
        }

        /// <summary>
        /// Set only by the two serialization callbacks below; it is true while
        /// DataContractSerializer is filling this instance.
        /// </summary>
        protected bool IsDeserializing { get; private set; }
        
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }
        
        /// <summary>
        /// Enables change tracking once deserialization completes, so key changes made afterwards
        /// are logged in PrimaryKeyChangeInfos.
        /// </summary>
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        /// <summary>
        /// Called from HandleObjectStateChanging on a move to Deleted. It is empty because the
        /// class has no navigation properties, and it is virtual so a derived class can clear its
        /// own.
        /// </summary>
        protected virtual void ClearNavigationProperties() {
        }
    }
    
    #endregion
}
