/*
 * Holds one AZModell_Benutzer_Change row as a self-tracking entity that can travel through
 * DataContract serialization. Each property setter ignores an equal value. Otherwise it stores the
 * value and calls OnPropertyChanged, which raises PropertyChanged and moves the shared
 * ObjectChangeTracker to Modified unless the entity is Added or Deleted. The key property AZ_Index
 * also logs its first original value and its latest new value in PrimaryKeyChangeInfos, which
 * IsPrimaryKeyUpdated reads. The tracker is created lazily and wired so that a move to Deleted
 * calls ClearNavigationProperties, which does nothing here, and the deserialization callbacks
 * switch tracking on once the object is rebuilt.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Data;
using System.Collections.Generic;

namespace RENRILIO.Model.Shared 
{
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public partial class AZModell_Benutzer_Change : global::System.Object, IObjectWithChangeTracker, INotifyPropertyChanged, global::RENRILIO.Model.Shared.IBDEEntity, global::RENRILIO.Model.Shared.IPrimaryKeyUpdated
    {
        /// <summary>
        /// Starts with an empty key-change log and an EntityKey that carries only the entity set
        /// name; no key values are filled in here.
        /// </summary>
        public AZModell_Benutzer_Change()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new global::System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "AZModell_Benutzer_Change";
        }
    
        #region Primitive Properties
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Entity.Core.EntityKey UniqueKey { get; set; }
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int AZ_Index
        {
            get
            {
                return _aZ_Index;
            }
            set
            {
                if (_aZ_Index != value)
                {
                    // Key changes are logged only while tracking is on and the entity is not
                    // Added; otherwise the value is just overwritten with no log entry.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
    
                        // Recreated when null, because the property has a public setter and
                        // DataContract deserialization does not run the constructor.
                        if (PrimaryKeyChangeInfos == null)
                            PrimaryKeyChangeInfos = new Dictionary<string,PrimaryKeyChangeInfo>();
    
                        // Only the first change stores the original value, and later ones just
                        // update NewValue: 5 -> 7 -> 9 leaves OriginalValue 5 and NewValue 9.
                        // Setting it back to 5 keeps the entry with NewValue 5, so
                        // IsPrimaryKeyUpdated still returns true.
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("AZ_Index"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["AZ_Index"];
                        }
                        else
                        {
                             primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                             primaryKeyChangeInfo.PropertyName = "AZ_Index";
                             primaryKeyChangeInfo.OriginalValue = this._aZ_Index;
                             PrimaryKeyChangeInfos.Add("AZ_Index", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    _aZ_Index = value;
                    OnPropertyChanged("AZ_Index");
                }
            }
        }
        private int _aZ_Index;
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<int> AZModell_Num
        {
            get
            {
                return _aZModell_Num;
            }
            set
            {
                // Lifted nullable comparison: null against null counts as equal and raises
                // nothing, while null against 0 counts as a change.
                if (_aZModell_Num != value)
                {
                    _aZModell_Num = value;
                    OnPropertyChanged("AZModell_Num");
                }
            }
        }
        private Nullable<int> _aZModell_Num;
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<int> UserID
        {
            get
            {
                return _userID;
            }
            set
            {
                if (_userID != value)
                {
                    _userID = value;
                    OnPropertyChanged("UserID");
                }
            }
        }
        private Nullable<int> _userID;
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.DateTime> Datum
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
        private Nullable<global::System.DateTime> _datum;

        /// <summary>
        /// True once any key setter has logged an entry; false when the dictionary is null or
        /// empty.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return (this.PrimaryKeyChangeInfos != null && this.PrimaryKeyChangeInfos.Count > 0);
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

        #endregion

        #region ChangeTracking
    
        /// <summary>
        /// Plain value changes mark the entity Modified, but Added and Deleted are kept so a new
        /// row stays an insert and a deleted row stays a delete.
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
        /// Only raises the event; the tracker state is left as it is.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Explicit implementation, so handlers can be attached only through an
        /// INotifyPropertyChanged reference.
        /// </summary>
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
        private event PropertyChangedEventHandler _propertyChanged;
        private ObjectChangeTracker _changeTracker;
    
        /// <summary>
        /// The getter creates a tracker on first read, so reading ChangeTracker never yields null.
        /// The setter moves the ObjectStateChanging subscription from the old tracker to the new
        /// one, so only the current tracker reaches HandleObjectStateChanging.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
        /// Reacts only to a change into Deleted; all other state changes are ignored.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {        
                ClearNavigationProperties();
            }
        }
    
        /// <summary>
        /// True only between the two serialization callbacks below.
        /// </summary>
        protected bool IsDeserializing { get; private set; }
    
        [global::System.Runtime.Serialization.OnDeserializingAttribute()]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }
    
        /// <summary>
        /// Enables tracking after every deserialization, so later edits mark the entity Modified
        /// and key changes get logged.
        /// </summary>
        [global::System.Runtime.Serialization.OnDeserializedAttribute()]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        
        /// <summary>
        /// Virtual hook with an empty body; this entity has no navigation properties to clear.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
        }

        #endregion
    
    }
    
}
