/*
 * Holds one counted quantity of a resource as a change-tracked entity. Four fields, ID_Ressource,
 * ZyklusFaktor, ID_CounterClass and ID_CounterType, log their old and new values in
 * PrimaryKeyChangeInfos. Menge only raises a change. Each setter acts only when the value differs,
 * then calls OnPropertyChanged, which sets the lazily created ObjectChangeTracker to Modified
 * unless it is Added or Deleted, and notifies subscribers. The data contract callbacks keep
 * IsDeserializing true while members are read and switch tracking on afterwards.
 * IsPrimaryKeyUpdated lets callers ask whether any of the four fields has moved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Core;
using System.Runtime.Serialization;

namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// Counted quantity of a resource per counter type and class, the twin of
    /// Buchungssatz_Produktion_Menge with ID_Ressource in place of the accounting record.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Ressource_Menge : IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// The key-change dictionary starts empty, so IsPrimaryKeyUpdated reports false until a key
        /// property changes on a tracked entity.
        /// </summary>
        public Ressource_Menge()
        {
            // Data contract deserialization does not run this constructor, so a deserialized
            // instance holds whatever PrimaryKeyChangeInfos the stream carried, possibly null; the
            // setters and IsPrimaryKeyUpdated check for null for that reason.
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            // Only the entity set name is filled in here; no key values are put into the
            // EntityKey.
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "Ressource_Menge";
        }

        #region Primitive Properties
    
        [DataMember]
        public EntityKey UniqueKey
        {
            get;
            set;
        }

        [DataMember]
        public int ID_Ressource
        {
            get { return _iD_Ressource; }
            set
            {
                // Assigning the value already held does nothing: no change info, no state change
                // and no event.
                if (_iD_Ressource != value)
                {
                    // Key changes are recorded only for tracked entities that are not Added; the
                    // first change keeps the original value, later ones only NewValue.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null) { PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>(); }
                        PrimaryKeyChangeInfo primarykeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID_Ressource"))
                        {
                            primarykeyChangeInfo = PrimaryKeyChangeInfos["ID_Ressource"];
                        }
                        else
                        {
                            primarykeyChangeInfo = new PrimaryKeyChangeInfo();
                            primarykeyChangeInfo.PropertyName = "ID_Ressource";
                            // Read from the field before it is overwritten below; moving the
                            // assignment above this block would store the new value as the
                            // original.
                            primarykeyChangeInfo.OriginalValue = _iD_Ressource;
                            PrimaryKeyChangeInfos.Add("ID_Ressource", primarykeyChangeInfo);
                        }
                        // Example: 5 to 7 and back to 5 leaves one entry with OriginalValue 5 and
                        // NewValue 5, so IsPrimaryKeyUpdated still returns true.
                        primarykeyChangeInfo.NewValue = value;
                    }
                    _iD_Ressource = value;
                    // Raised after the field is written, so handlers reading ID_Ressource see the
                    // new value.
                    OnPropertyChanged("ID_Ressource");
                }
            }
        }
        private int _iD_Ressource;
    
        [DataMember]
        public decimal ZyklusFaktor
        {
            get { return _zyklusFaktor; }
            set
            {
                // decimal equality compares numeric value, so setting 1.00 while 1.0 is held
                // counts as no change and the stored value keeps its old scale.
                if (_zyklusFaktor != value)
                {
                    // Key changes are recorded only for tracked entities that are not Added; the
                    // first change keeps the original value, later ones only NewValue.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null) { PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>(); }
                        PrimaryKeyChangeInfo primarykeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ZyklusFaktor"))
                        {
                            primarykeyChangeInfo = PrimaryKeyChangeInfos["ZyklusFaktor"];
                        }
                        else
                        {
                            primarykeyChangeInfo = new PrimaryKeyChangeInfo();
                            primarykeyChangeInfo.PropertyName = "ZyklusFaktor";
                            primarykeyChangeInfo.OriginalValue = _zyklusFaktor;
                            PrimaryKeyChangeInfos.Add("ZyklusFaktor", primarykeyChangeInfo);
                        }
                        primarykeyChangeInfo.NewValue = value;
                    }
                    _zyklusFaktor = value;
                    OnPropertyChanged("ZyklusFaktor");
                }
            }
        }
        private decimal _zyklusFaktor;
    
        [DataMember]
        public int ID_CounterClass
        {
            get { return _iD_CounterClass; }
            set
            {
                if (_iD_CounterClass != value)
                {
                    // Key changes are recorded only for tracked entities that are not Added; the
                    // first change keeps the original value, later ones only NewValue.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null) { PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>(); }
                        PrimaryKeyChangeInfo primarykeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID_CounterClass"))
                        {
                            primarykeyChangeInfo = PrimaryKeyChangeInfos["ID_CounterClass"];
                        }
                        else
                        {
                            primarykeyChangeInfo = new PrimaryKeyChangeInfo();
                            primarykeyChangeInfo.PropertyName = "ID_CounterClass";
                            primarykeyChangeInfo.OriginalValue = _iD_CounterClass;
                            PrimaryKeyChangeInfos.Add("ID_CounterClass", primarykeyChangeInfo);
                        }
                        primarykeyChangeInfo.NewValue = value;
                    }
                    _iD_CounterClass = value;
                    OnPropertyChanged("ID_CounterClass");
                }
            }
        }
        private int _iD_CounterClass;
    
        [DataMember]
        public int ID_CounterType
        {
            get { return _iD_CounterType; }
            set
            {
                if (_iD_CounterType != value)
                {
                    // Key changes are recorded only for tracked entities that are not Added; the
                    // first change keeps the original value, later ones only NewValue.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null) { PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>(); }
                        PrimaryKeyChangeInfo primarykeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID_CounterType"))
                        {
                            primarykeyChangeInfo = PrimaryKeyChangeInfos["ID_CounterType"];
                        }
                        else
                        {
                            primarykeyChangeInfo = new PrimaryKeyChangeInfo();
                            primarykeyChangeInfo.PropertyName = "ID_CounterType";
                            primarykeyChangeInfo.OriginalValue = _iD_CounterType;
                            PrimaryKeyChangeInfos.Add("ID_CounterType", primarykeyChangeInfo);
                        }
                        primarykeyChangeInfo.NewValue = value;
                    }
                    _iD_CounterType = value;
                    OnPropertyChanged("ID_CounterType");
                }
            }
        }
        private int _iD_CounterType;
    
        [DataMember]
        public Nullable<decimal> Menge
        {
            get { return _menge; }
            set
            {
                // Lifted Nullable comparison: null to null is no change, null to 0 is a change;
                // Menge is not tracked as a key, so only OnPropertyChanged runs.
                if (_menge != value)
                {
                    _menge = value;
                    OnPropertyChanged("Menge");
                }
            }
        }
        private Nullable<decimal> _menge;

        #endregion

        #region ExtendedProperties

        public bool IsPrimaryKeyUpdated()
        {
            // A null dictionary, possible after deserialization, counts as no key update;
            // otherwise any entry counts, even one whose NewValue equals its OriginalValue.
            return PrimaryKeyChangeInfos == null ? false : PrimaryKeyChangeInfos.Count > 0;
        }

        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos
        {
            get;
            set;
        }

        #endregion

        #region ChangeTracking

        #region INotifyPropertyChanged

        private event PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// Explicit interface implementation: subscribers must attach through an
        /// INotifyPropertyChanged reference, as the class exposes no public event.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

        /// <summary>
        /// This method does not consult ChangeTrackingEnabled, and reading ChangeTracker creates a
        /// tracker if none exists yet.
        /// </summary>
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Added and Deleted are kept as they are; any other state becomes Modified.
            if (ChangeTracker.State != ObjectState.Added && ChangeTracker.State != ObjectState.Deleted)
            {
                ChangeTracker.State = ObjectState.Modified;
            }
            if (_propertyChanged != null)
            {
                // The event is raised only when someone subscribed; the state update above happens
                // either way.
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Navigation changes leave the state alone; the foreign key setter marks the entity.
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

        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            // Created on first access, with the state handler hooked up at the same time.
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
                // The handler is detached from the old tracker so its later state changes no
                // longer reach this entity.
                if (_changeTracker != null)
                {
                    _changeTracker.ObjectStateChanging -= HandleObjectStateChanging;
                }
                // Null is accepted; the next getter access then builds a fresh tracker with the
                // handler attached.
                _changeTracker = value;
                if (_changeTracker != null)
                {
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
            }
        }
        private ObjectChangeTracker _changeTracker;

        /// <summary>
        /// Only a move to Deleted acts, and ClearNavigationProperties is empty in this class, so
        /// the handler changes nothing unless a subclass overrides it.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        /// <summary>
        /// True only between the OnDeserializing and OnDeserialized callbacks; set nowhere else.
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
            // Tracking starts once all members are read, so the values read are no changes.
            ChangeTracker.ChangeTrackingEnabled = true;
        }

        /// <summary>
        /// Ressource_Menge has no navigation properties, so there is nothing to clear.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
        }

        #endregion

        #endregion
    }
}
