/*
 * Holds one record as a serializable entity that tracks its own changes. Each property setter does
 * nothing when the value is unchanged; otherwise it stores the new value and calls
 * OnPropertyChanged, which marks the lazily created ChangeTracker as Modified and raises
 * PropertyChanged. Changes to the key property ID are also logged in PrimaryKeyChangeInfos while
 * tracking is on and the entity is not Added. IsPrimaryKeyUpdated reads that log. The
 * serialization callbacks set IsDeserializing while the object is being read and switch tracking
 * on once reading ends.
 */
using System;
using System.Collections.Generic;

namespace RENRILIO.Model.Shared
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.Serialization;

    /// <summary>
    /// IsReference = true makes the data contract serializer write a shared instance once and refer
    /// to it after that, which keeps object identity through a round trip.
    /// </summary>
    [DataContract(IsReference = true)]
    public class QSData : IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// Starts with an empty key-change log and a UniqueKey whose entity set name is fixed to
        /// "QSData", so keys are never null on a freshly constructed instance.
        /// </summary>
        public QSData()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "QSData";
        }

        #region Primitive Properties
    
        /// <summary>
        /// Plain auto-property with no change notification, so replacing UniqueKey does not mark
        /// the entity Modified.
        /// </summary>
        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey
        {
            get;
            set;
        }
    
        [DataMember]
        public int ID
        {
            get { return _iD; }
            set
            {
                if (_iD != value)
                {
                    // Key changes are logged only when tracking is on and the entity is not Added.
                    // With tracking on in state Modified, setting ID from 5 to 7 and then to 9
                    // creates one "ID" entry with OriginalValue 5, then overwrites only its
                    // NewValue, ending at 9.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // The log is a serialized member and can arrive as null, so it is
                        // recreated before use instead of throwing.
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo { PropertyName = "ID", OriginalValue = _iD };
                            PrimaryKeyChangeInfos.Add("ID", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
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
        private string _oRDERNUM;
    
        [DataMember]
        public Nullable<short> VTTermNum
        {
            get { return _vTTermNum; }
            set
            {
                // Nullable comparison is lifted. null to null counts as equal and raises nothing,
                // while null to 0 counts as a change and raises the event.
                if (_vTTermNum != value)
                {
                    _vTTermNum = value;
                    OnPropertyChanged("VTTermNum");
                }
            }
        }
        private Nullable<short> _vTTermNum;
    
        [DataMember]
        public Nullable<short> CallNum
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
        private Nullable<short> _callNum;
    
        [DataMember]
        public Nullable<short> OrderStep
        {
            get { return _orderStep; }
            set
            {
                if (_orderStep != value)
                {
                    _orderStep = value;
                    OnPropertyChanged("OrderStep");
                }
            }
        }
        private Nullable<short> _orderStep;
    
        [DataMember]
        public string Sachnummer
        {
            get { return _sachnummer; }
            set
            {
                if (_sachnummer != value)
                {
                    // Sachnummer is the only non-key property here that passes its previous value
                    // to the tracker before overwriting it.
                    ChangeTracker.RecordOriginalValue("Sachnummer", _sachnummer);
                    _sachnummer = value;
                    OnPropertyChanged("Sachnummer");
                }
            }
        }
        private string _sachnummer;
    
        [DataMember]
        public string Pruefergebnis
        {
            get { return _pruefergebnis; }
            set
            {
                if (_pruefergebnis != value)
                {
                    _pruefergebnis = value;
                    OnPropertyChanged("Pruefergebnis");
                }
            }
        }
        private string _pruefergebnis;
    
        [DataMember]
        public Nullable<System.DateTime> Zeit
        {
            get { return _zeit; }
            set
            {
                if (_zeit != value)
                {
                    _zeit = value;
                    OnPropertyChanged("Zeit");
                }
            }
        }
        private Nullable<System.DateTime> _zeit;
    
        [DataMember]
        public Nullable<System.DateTime> Datum
        {
            get { return _datum; }
            set
            {
                if (_datum != value)
                {
                    _datum = value;
                    OnPropertyChanged("Datum");
                }
            }
        }
        private Nullable<System.DateTime> _datum;
    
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
        public Nullable<short> UserID
        {
            get { return _userID; }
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
    
        [DataMember]
        public Nullable<int> Pruefmenge
        {
            get { return _pruefmenge; }
            set
            {
                if (_pruefmenge != value)
                {
                    _pruefmenge = value;
                    OnPropertyChanged("Pruefmenge");
                }
            }
        }
        private Nullable<int> _pruefmenge;
    
        [DataMember]
        public Nullable<int> Ausschuss
        {
            get { return _ausschuss; }
            set
            {
                if (_ausschuss != value)
                {
                    _ausschuss = value;
                    OnPropertyChanged("Ausschuss");
                }
            }
        }
        private Nullable<int> _ausschuss;
    
        [DataMember]
        public Nullable<int> Pruefentscheid
        {
            get { return _pruefentscheid; }
            set
            {
                if (_pruefentscheid != value)
                {
                    _pruefentscheid = value;
                    OnPropertyChanged("Pruefentscheid");
                }
            }
        }
        private Nullable<int> _pruefentscheid;

        #endregion

        #region Primary Key
    
        /// <summary>
        /// Reports true whenever the log has any entry. Setting ID from 5 to 7 and back to 5 still
        /// leaves an entry with NewValue 5, so the method stays true.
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
    
        #region ChangeTracking
    
        /// <summary>
        /// Added and Deleted states are kept as they are, and any other state becomes Modified.
        /// This runs even when ChangeTrackingEnabled is false, because only the state is checked.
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
        /// Raises the event without touching the tracker state, so reference changes alone never
        /// mark the entity Modified.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Implemented explicitly, so subscribers must hold the object as INotifyPropertyChanged to
        /// attach a handler.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }
        private event PropertyChangedEventHandler _propertyChanged;
        private ObjectChangeTracker _changeTracker;

        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            // Created on first access and wired to HandleObjectStateChanging, so every read of
            // ChangeTracker returns a tracker with that handler attached.
            get
            {
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            // The old tracker is unhooked first, so a replaced tracker can no longer clear this
            // entity's navigations. Assigning null is allowed, and the next read builds a new
            // tracker.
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
    
        /// <summary>
        /// Clears navigations as the state is about to become Deleted. This runs before the new
        /// state is applied.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
    
        protected bool IsDeserializing { get; private set; }
    
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }
    
        /// <summary>
        /// Turns tracking on only after every member has been read, so the setters called during
        /// deserialization log no key changes.
        /// </summary>
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    
        /// <summary>
        /// Empty because this type has no navigation properties. Subclasses can override it.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
        }

        #endregion
    }
}
