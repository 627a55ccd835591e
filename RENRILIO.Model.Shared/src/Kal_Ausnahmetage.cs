/*
 * Holds one Kal_Ausnahmetage row as a self-tracking, DataContract-serializable entity that has
 * scalar fields only. Every property setter compares the old and new values and, on a real change,
 * calls OnPropertyChanged. That method marks the ObjectChangeTracker Modified unless the entity is
 * Added or Deleted, then raises PropertyChanged. Counter is the only property that also logs its
 * original and new values in PrimaryKeyChangeInfos. Validate rejects a Schicht below 1, and the
 * deserialization callbacks switch tracking on once reading is complete.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Data.Entity.Core;
namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// IsReference = true keeps object identity when the same instance appears more than once in a
    /// serialized graph.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Kal_Ausnahmetage : IValidation, IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        private int _counter;
        private int _iD_Model;
        private short _schicht;
        private int _pos;
        private string _anfang;
        private string _ende;
        private string _datum;
        private int? _dauer;
        private int? _bONUS_FACTOR_ID;
        private byte? _schichttyp;
        private ObjectChangeTracker _changeTracker;

        #region Validation
        /// <summary>
        /// Only Schicht is checked. A value below 1, such as 0 or any negative short, sets
        /// IsValidated to false and adds message WHMD001. For 1 or more nothing is added, and
        /// IsValidated keeps whatever ValidationResult starts with.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult validationResult = new ValidationResult();
            if (_schicht < 1)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("WHMD001", "Schicht kleiner 1 ist ungültig!"));
            }
            return validationResult;
        }
        #endregion

        public Kal_Ausnahmetage()
        {
            // The key-change map starts empty, so IsPrimaryKeyUpdated is false until Counter is
            // changed under tracking.
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new EntityKey();
            // UniqueKey gets only its entity set name; no key values are set here.
            UniqueKey.EntitySetName = "Kal_Ausnahmetage";
        }

        #region Simple Properties
        [DataMember]
        public EntityKey UniqueKey {get;set;}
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
                    // Counter changes are logged only while tracking is on and the entity is not
                    // Added, since an Added row has no stored key yet.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        //here we retrieve the existing if already, and update the values and if it's not present, we create.
                        if (PrimaryKeyChangeInfos == null)
                        {
                            // The map has a public setter and is serialized, so it can be null
                            // here; it is recreated before use.
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }

                        PrimaryKeyChangeInfo keyDetails = null;
                            
                        // The first change fixes OriginalValue, and later changes overwrite only
                        // NewValue: Counter 10 set to 11 and then 12 leaves OriginalValue 10 and
                        // NewValue 12. The entry is never removed here, even if Counter returns to
                        // 10.
                        if (PrimaryKeyChangeInfos.ContainsKey("Counter"))
                        {
                            keyDetails =  PrimaryKeyChangeInfos["Counter"];
                        }
                        else
                        {
                            keyDetails =  new PrimaryKeyChangeInfo();
                            keyDetails.PropertyName = "Counter";                                    
                            keyDetails.OriginalValue = _counter;

                            PrimaryKeyChangeInfos.Add("Counter", keyDetails);                            
                        }

                        keyDetails.NewValue = value;
                    }

                    _counter = value;
                    OnPropertyChanged("Counter");
                }
            }
        }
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
                    // Unlike Counter, this setter and the ones below record no original value; the
                    // tracker only moves to Modified through OnPropertyChanged.
                    _iD_Model = value;
                    OnPropertyChanged("ID_Model");
                }
            }
        }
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
        [DataMember]
        public string Anfang
        {
            get
            {
                return _anfang;
            }
            set
            {
                // Strings are compared by value, so assigning equal text raises nothing, and null
                // to null is no change either.
                if (_anfang != value)
                {
                    _anfang = value;
                    OnPropertyChanged("Anfang");
                }
            }
        }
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
        [DataMember]
        public string Datum
        {
            get
            {
                return _datum;
            }
            set
            {
                if (_datum != value)
                {
                    _datum = value;
                    OnPropertyChanged("Datum");
                }
            }
        }
        [DataMember]
        public int? Dauer
        {
            get
            {
                return _dauer;
            }
            set
            {
                // Under nullable comparison, going from null to a value or back counts as a
                // change, and null to null does not.
                if (_dauer != value)
                {
                    _dauer = value;
                    OnPropertyChanged("Dauer");
                }
            }
        }
        [DataMember]
        public int? BONUS_FACTOR_ID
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
        [DataMember]
        public byte? Schichttyp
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

        #endregion        

        #region ChangeTracking
        
        #region Primary Key
        public bool IsPrimaryKeyUpdated()
        {
            return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0 ;
        }
        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
        #endregion



        #region INotifyPropertyChanged

        private event PropertyChangedEventHandler _propertyChanged;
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

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Any change moves an Unchanged or Modified entity to Modified. Added and Deleted are
            // kept, so a pending insert or delete is not turned into an update.
            if (ChangeTracker.State != ObjectState.Added && ChangeTracker.State != ObjectState.Deleted)
            {
                ChangeTracker.State = ObjectState.Modified;
            }
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        protected virtual void OnNavigationPropertyChanged(string propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        #region ObjectState

        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // Created on demand with the state-change handler attached. The setter moves that
                // handler to any replacement tracker, such as one filled in by deserialization.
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


        /// <summary>
        /// A move to Deleted calls ClearNavigationProperties, which has nothing to clear in this
        /// class.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        /// <summary>
        /// True from OnDeserializingMethod until OnDeserializedMethod runs.
        /// </summary>
        protected bool IsDeserializing { get; private set; }

        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }

        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Tracking starts only after all members are read, so the Counter value restored by
            // deserialization is not written into PrimaryKeyChangeInfos.
            ChangeTracker.ChangeTrackingEnabled = true;
        }

        /// <summary>
        /// Empty because this entity has no navigation properties; it is virtual, so an override
        /// can add its own clearing.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
        }
        #endregion
        #endregion
    }
}
