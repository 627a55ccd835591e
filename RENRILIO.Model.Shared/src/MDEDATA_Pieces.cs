/*
 * Holds one row of the "MDEDATA_Pieces" entity set as a self-tracking object that can travel
 * through a data contract and later be saved. Each scalar setter ignores an assignment of the
 * current value. Otherwise it stores the new value and calls OnPropertyChanged, which marks the
 * shared ChangeTracker as Modified unless the entity is Added or Deleted, and then raises
 * PropertyChanged. Six of the eight scalar properties also log their first original value and
 * their latest new value in PrimaryKeyChangeInfos, which IsPrimaryKeyUpdated reads.
 * OnDeserializedMethod switches tracking on once a serialized copy is restored, so edits made
 * after that are logged.
 */
using System;
using System.ComponentModel;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Data.Entity.Core;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Collections.Generic;
namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// IsReference=true makes the serializer keep object identity, so an entity reached twice in
    /// one graph is written once and restored as a single instance.
    /// </summary>
    [DataContract (IsReference=true)]
    public class MDEDATA_Pieces: IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// Starts with an empty key-change log, so IsPrimaryKeyUpdated returns false for a new
        /// instance.
        /// </summary>
        public MDEDATA_Pieces()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            // Only EntitySetName is filled in here; this class never sets the key's member values.
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "MDEDATA_Pieces";
        }

        #region Primitive Properties
    
        /// <summary>
        /// Plain auto-property with no change notification, so replacing it neither marks the
        /// entity Modified nor raises PropertyChanged.
        /// </summary>
        [DataMember]
        public EntityKey UniqueKey
        {
            get;
            set;
        }

        /// <summary>
        /// Example of the key-change log: with tracking enabled on a non-Added entity holding 5,
        /// setting 7 and then 9 leaves one "MDECounter" entry with OriginalValue 5 and NewValue 9.
        /// Setting it back to 5 keeps the entry with NewValue 5, so IsPrimaryKeyUpdated still
        /// returns true.
        /// </summary>
        [DataMember]
        public int MDECounter
        {
            get { return _mDECounter; }
            set
            {
                // An equal value returns at once, so a no-op assignment produces no log entry, no
                // state change and no event.
                if (_mDECounter != value)
                {
                    // Edits on an Added entity are not logged, and nothing is logged while
                    // tracking is disabled; the field and the event are still updated in both
                    // cases.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // The dictionary has a public setter and is a data member, so it can be
                        // null here; it is recreated before use.
                        if (PrimaryKeyChangeInfos == null) { PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();}
                        PrimaryKeyChangeInfo primarykeyChangeInfo = null;
                        // Only the first change creates an entry and captures OriginalValue, so
                        // later edits overwrite NewValue alone.
                        if (PrimaryKeyChangeInfos.ContainsKey("MDECounter"))
                        {
                            primarykeyChangeInfo = PrimaryKeyChangeInfos["MDECounter"];
                        }
                        else
                        {
                            primarykeyChangeInfo = new PrimaryKeyChangeInfo();
                            primarykeyChangeInfo.PropertyName = "MDECounter";
                            primarykeyChangeInfo.OriginalValue = _mDECounter;
                            PrimaryKeyChangeInfos.Add("MDECounter", primarykeyChangeInfo);
                        }
                        primarykeyChangeInfo.NewValue = value;
                    }
                    // The field is written before OnPropertyChanged so that handlers reading the
                    // property see the new value.
                    _mDECounter = value;
                    OnPropertyChanged("MDECounter");
                }
            }
        }
        private int _mDECounter;
    
        /// <summary>
        /// Not logged in PrimaryKeyChangeInfos; a change only marks the entity Modified and raises
        /// PropertyChanged.
        /// </summary>
        [DataMember]
        public decimal Pieces
        {
            get { return _pieces; }
            set
            {
                if (_pieces != value)
                {
                    _pieces = value;
                    OnPropertyChanged("Pieces");
                }
            }
        }
        private decimal _pieces;
    
        /// <summary>
        /// Decimal equality ignores scale: 1.0 and 1.00 compare equal, so assigning one over the
        /// other changes nothing and logs nothing.
        /// </summary>
        [DataMember]
        public decimal ZyklusPiece
        {
            get { return _zyklusPiece; }
            set
            {
                if (_zyklusPiece != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null) { PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();}
                        PrimaryKeyChangeInfo primarykeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ZyklusPiece"))
                        {
                            primarykeyChangeInfo = PrimaryKeyChangeInfos["ZyklusPiece"];
                        }
                        else
                        {
                            primarykeyChangeInfo = new PrimaryKeyChangeInfo();
                            primarykeyChangeInfo.PropertyName = "ZyklusPiece";
                            primarykeyChangeInfo.OriginalValue = _zyklusPiece;
                            PrimaryKeyChangeInfos.Add("ZyklusPiece", primarykeyChangeInfo);
                        }
                        primarykeyChangeInfo.NewValue = value;
                    }
                    _zyklusPiece = value;
                    OnPropertyChanged("ZyklusPiece");
                }
            }
        }
        private decimal _zyklusPiece;
    
        /// <summary>
        /// Logged under "CounterClass" by the same steps as MDECounter.
        /// </summary>
        [DataMember]
        public int CounterClass
        {
            get { return _counterClass; }
            set
            {
                if (_counterClass != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null) { PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();}
                        PrimaryKeyChangeInfo primarykeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("CounterClass"))
                        {
                            primarykeyChangeInfo = PrimaryKeyChangeInfos["CounterClass"];
                        }
                        else
                        {
                            primarykeyChangeInfo = new PrimaryKeyChangeInfo();
                            primarykeyChangeInfo.PropertyName = "CounterClass";
                            primarykeyChangeInfo.OriginalValue = _counterClass;
                            PrimaryKeyChangeInfos.Add("CounterClass", primarykeyChangeInfo);
                        }
                        primarykeyChangeInfo.NewValue = value;
                    }
                    _counterClass = value;
                    OnPropertyChanged("CounterClass");
                }
            }
        }
        private int _counterClass;
    
        [DataMember]
        public int CounterType
        {
            get { return _counterType; }
            set
            {
                if (_counterType != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null) { PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();}
                        PrimaryKeyChangeInfo primarykeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("CounterType"))
                        {
                            primarykeyChangeInfo = PrimaryKeyChangeInfos["CounterType"];
                        }
                        else
                        {
                            primarykeyChangeInfo = new PrimaryKeyChangeInfo();
                            primarykeyChangeInfo.PropertyName = "CounterType";
                            primarykeyChangeInfo.OriginalValue = _counterType;
                            PrimaryKeyChangeInfos.Add("CounterType", primarykeyChangeInfo);
                        }
                        primarykeyChangeInfo.NewValue = value;
                    }
                    _counterType = value;
                    OnPropertyChanged("CounterType");
                }
            }
        }
        private int _counterType;
    
        [DataMember]
        public string UserID
        {
            get { return _userID; }
            set
            {
                // String != compares contents, so assigning an equal string from another source is
                // a no-op; a change to or from null is logged like any other change.
                if (_userID != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null) { PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();}
                        PrimaryKeyChangeInfo primarykeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("UserID"))
                        {
                            primarykeyChangeInfo = PrimaryKeyChangeInfos["UserID"];
                        }
                        else
                        {
                            primarykeyChangeInfo = new PrimaryKeyChangeInfo();
                            primarykeyChangeInfo.PropertyName = "UserID";
                            primarykeyChangeInfo.OriginalValue = _userID;
                            PrimaryKeyChangeInfos.Add("UserID", primarykeyChangeInfo);
                        }
                        primarykeyChangeInfo.NewValue = value;
                    }
                    _userID = value;
                    OnPropertyChanged("UserID");
                }
            }
        }
        private string _userID;
    
        [DataMember]
        public string Reason
        {
            get { return _reason; }
            set
            {
                if (_reason != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null) { PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();}
                        PrimaryKeyChangeInfo primarykeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("Reason"))
                        {
                            primarykeyChangeInfo = PrimaryKeyChangeInfos["Reason"];
                        }
                        else
                        {
                            primarykeyChangeInfo = new PrimaryKeyChangeInfo();
                            primarykeyChangeInfo.PropertyName = "Reason";
                            // OriginalValue is null when the field had never been assigned before
                            // the first logged change.
                            primarykeyChangeInfo.OriginalValue = _reason;
                            PrimaryKeyChangeInfos.Add("Reason", primarykeyChangeInfo);
                        }
                        primarykeyChangeInfo.NewValue = value;
                    }
                    _reason = value;
                    OnPropertyChanged("Reason");
                }
            }
        }
        private string _reason;
    
        /// <summary>
        /// Not logged as a key; a nullable comparison treats null versus any date as a change.
        /// </summary>
        [DataMember]
        public Nullable<System.DateTime> Timestamp
        {
            get { return _timestamp; }
            set
            {
                if (_timestamp != value)
                {
                    _timestamp = value;
                    OnPropertyChanged("Timestamp");
                }
            }
        }
        private Nullable<System.DateTime> _timestamp;

        #endregion


        #region ExtendedProperties
        /// <summary>
        /// True once any logged property has changed while tracking was on and the entity was not
        /// Added; a null log counts as no change.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return PrimaryKeyChangeInfos == null ? false : PrimaryKeyChangeInfos.Count > 0;

        }

        /// <summary>
        /// Keyed by property name with at most one entry per property; the six logging setters
        /// create it again if it is null.
        /// </summary>
        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos
        {
            get;
            set;
        }
        #endregion
        #region ChangeTracking
        #region INotityPropertyChanged
        /// <summary>
        /// Backing delegate for the explicitly implemented event, so subscribers must attach
        /// through an INotifyPropertyChanged reference.
        /// </summary>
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
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Added and Deleted are kept as they are, so editing a new or deleted entity does not
            // turn it into an update; any other state becomes Modified.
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
        /// Raises PropertyChanged without touching ChangeTracker.State.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
        #region ObjectChangeTracker
        /// <summary>
        /// The getter creates a tracker on first read and always returns a non-null one, so the
        /// setters above use it without a null check; creating it also hooks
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
            // Unhooks the old tracker before the swap so it no longer triggers this entity, then
            // hooks the new one; after null is assigned, the next get creates a fresh tracker.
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
        /// Moving to Deleted clears navigation properties; every other state change is ignored.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
        /// <summary>
        /// True only between OnDeserializingMethod and OnDeserializedMethod; subclasses can check
        /// it to skip side effects while members are restored.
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
            // Enables tracking on the restored tracker, or on a new one from the getter if none
            // was restored, so later key edits are logged.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        /// <summary>
        /// Empty here because this entity has no navigation properties; subclasses may override it
        /// to clear theirs on delete.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
        }
        #endregion
        #endregion
    }
}
