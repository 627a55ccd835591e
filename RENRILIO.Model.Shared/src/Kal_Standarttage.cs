/*
 * Holds one record keyed by the integer Counter, carrying ID_Model, Schicht, Pos, Anfang, Ende,
 * Tag, Dauer, an optional BONUS_FACTOR_ID and an optional Schichttyp, all serialized as data
 * members. Setters go through OnPropertyChanged, which marks the lazily created
 * ObjectChangeTracker Modified except while Added or Deleted, then raises PropertyChanged. Counter
 * changes made under tracking are also recorded in PrimaryKeyChangeInfos. Tracking is enabled when
 * deserialization finishes, and Validate checks one rule: Schicht must be at least 1.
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
    public partial class Kal_Standarttage : IObjectWithChangeTracker, global::System.ComponentModel.INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated, IValidation
    {
        #region Primitive Properties
    
        /// <summary>
        /// Key property. Only the first tracked change stores OriginalValue, and later ones update
        /// NewValue. Example: Counter 5 changed to 7 then 9 gives OriginalValue 5, NewValue 9. On
        /// an Added object, or with tracking off, no entry is made.
        /// </summary>
        [DataMember]
        public int Counter
        {
            get
            {
                return _counter;
            }
            set
            {
                if (_counter != value)
                {
    
                    // Reading ChangeTracker here creates a tracker if none exists yet, so this
                    // check never meets null.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string,PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo changeInfo = null;
                        if(PrimaryKeyChangeInfos.ContainsKey("Counter"))
                        {
                             changeInfo = PrimaryKeyChangeInfos["Counter"];
                        }
                        else
                        {
                            changeInfo = new PrimaryKeyChangeInfo();
                            changeInfo.PropertyName = "Counter";
                            // Captures the int before the field is overwritten at the end of the
                            // setter; it is stored boxed as the entry's OriginalValue.
                            changeInfo.OriginalValue = _counter;
                            PrimaryKeyChangeInfos.Add("Counter", changeInfo);
                        }
                        changeInfo.NewValue = value;
                    }
                    _counter = value;
                    OnPropertyChanged("Counter");
                }
            }
        }
        private int _counter;
    
        /// <summary>
        /// Value types compare directly, so assigning the current value is a no-op: the state stays
        /// as it is and no event fires. Unlike Counter, ID_Model changes are not logged as key
        /// changes.
        /// </summary>
        [DataMember]
        public int ID_Model
        {
            get
            {
                return _iD_Model;
            }
            set
            {
                if (_iD_Model != value)
                {
                    _iD_Model = value;
                    OnPropertyChanged("ID_Model");
                }
            }
        }
        private int _iD_Model;
    
        [DataMember]
        public short Schicht
        {
            get
            {
                return _schicht;
            }
            set
            {
                if (_schicht != value)
                {
                    _schicht = value;
                    OnPropertyChanged("Schicht");
                }
            }
        }
        private short _schicht;
    
        [DataMember]
        public int Pos
        {
            get
            {
                return _pos;
            }
            set
            {
                if (_pos != value)
                {
                    _pos = value;
                    OnPropertyChanged("Pos");
                }
            }
        }
        private int _pos;
    
        /// <summary>
        /// Anfang and Ende are kept as plain strings; nothing here parses them or checks them
        /// against each other or against Dauer.
        /// </summary>
        [DataMember]
        public string Anfang
        {
            get
            {
                return _anfang;
            }
            set
            {
                if (_anfang != value)
                {
                    _anfang = value;
                    OnPropertyChanged("Anfang");
                }
            }
        }
        private string _anfang;
    
        [DataMember]
        public string Ende
        {
            get
            {
                return _ende;
            }
            set
            {
                if (_ende != value)
                {
                    _ende = value;
                    OnPropertyChanged("Ende");
                }
            }
        }
        private string _ende;
    
        [DataMember]
        public short Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                if (_tag != value)
                {
                    _tag = value;
                    OnPropertyChanged("Tag");
                }
            }
        }
        private short _tag;
    
        [DataMember]
        public int Dauer
        {
            get
            {
                return _dauer;
            }
            set
            {
                if (_dauer != value)
                {
                    _dauer = value;
                    OnPropertyChanged("Dauer");
                }
            }
        }
        private int _dauer;
    
        /// <summary>
        /// Lifted comparison: changing from null to a value or back counts as a change, while null
        /// to null does not.
        /// </summary>
        [DataMember]
        public Nullable<int> BONUS_FACTOR_ID
        {
            get
            {
                return _bONUS_FACTOR_ID;
            }
            set
            {
                if (_bONUS_FACTOR_ID != value)
                {
                    _bONUS_FACTOR_ID = value;
                    OnPropertyChanged("BONUS_FACTOR_ID");
                }
            }
        }
        private Nullable<int> _bONUS_FACTOR_ID;
    
        [DataMember]
        public Nullable<byte> Schichttyp
        {
            get
            {
                return _schichttyp;
            }
            set
            {
                if (_schichttyp != value)
                {
                    _schichttyp = value;
                    OnPropertyChanged("Schichttyp");
                }
            }
        }
        private Nullable<byte> _schichttyp;

        /// <summary>
        /// True only after a tracked Counter change; a new instance starts with an empty dictionary
        /// and returns false.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
        }
    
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
        /// Added and Deleted states are kept as they are. Any other state, including Unchanged,
        /// becomes Modified before listeners run.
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
    
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    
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
        /// Created lazily on first read. The setter moves the HandleObjectStateChanging
        /// subscription from the old tracker to the new one, and null is accepted.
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
        /// Acts only on the transition to Deleted, calling ClearNavigationProperties, which is
        /// empty in this class.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        #endregion

        #region Entity Key
    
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
        /// Starts with an empty key-change log and an EntityKey whose set name is
        /// "Kal_Standarttage".
        /// </summary>
        public Kal_Standarttage()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "Kal_Standarttage";
        }

        protected bool IsDeserializing { get; private set; }
        
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }
        
        /// <summary>
        /// Enables tracking after all members are read, so later Counter changes get logged.
        /// </summary>
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        protected virtual void ClearNavigationProperties() {
        }

        /// <summary>
        /// Builds one ValidationResult and adds an error for each broken rule; the only rule
        /// checked is on Schicht.
        /// </summary>
        public ValidationResult Validate()
        {
            // The check reads the backing field, widening the short to decimal for comparison with
            // 1m. So 0 and negative values fail and 1 passes. A new instance has Schicht 0 and
            // fails until Schicht is set.
            ValidationResult result = new ValidationResult();
            // Validierungslogik für Schicht (broken rule)
            if (this._schicht < 1m)
            {
                // Flags failure and appends an error with code WHMD001. For Schicht 1 or more
                // neither happens, and the result is returned as constructed.
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("WHMD001","Schicht kleiner 1 ist ungültig!"));
            }
            return result;
        }
    }
    
    #endregion
}
