/*
 * Holds one counter class record (ID, Name, CountBehaviorID, ExportParameter) as a serializable
 * entity that tracks its own changes. Each setter that receives a different value calls
 * OnPropertyChanged. That call marks the lazily created ChangeTracker as Modified, unless the
 * object is Added or Deleted, and then raises PropertyChanged. A change to ID is also logged in
 * PrimaryKeyChangeInfos, which IsPrimaryKeyUpdated reads. Deserialization ends by switching
 * tracking on, so edits after that are recorded. Validate checks ID, Name and CountBehaviorID and
 * adds one coded message for each rule that fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;

namespace RENRILIO.Model.Shared
{
    [DataContract(IsReference=true)]
    public partial class CounterClasses: IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated, IValidation
    {
        #region Enum
        /// <summary>
        /// Column positions of the counter class table that the service fills row by row.
        /// </summary>
        public enum CounterClassesEnum
        {
            /// <summary>
            /// By declaration order the members take the values 0, 1 and 2.
            /// </summary>
            CNT,
            ID,
            Name
        }
        #endregion

        /// <summary>
        /// Starts with an empty key-change log, so IsPrimaryKeyUpdated returns false until ID
        /// changes under tracking. The EntityKey carries only its entity set name.
        /// </summary>
        public CounterClasses()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "CounterClasses";
        }

        #region Primitive Properties
    
        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey 
        { 
            get; 
            set; 
        }
    
    	private global::System.Int32 _iD;
        [DataMember]
        public global::System.Int32 ID
        {
            get
            {
                return _iD;
            }
            set
            {
                // Assigning the current value does nothing: no change is logged, no state changes
                // and no event is raised.
                if (_iD != value)
                {
                    // We are dependent on PrimaryKey
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // PrimaryKeyChangeInfos has a public setter and is a data member, so it
                        // can be null here and is recreated before use.
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }

                        // Reading ChangeTracker above creates a tracker if none exists, so this
                        // branch never sees a null tracker.
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                        { // for this refresh the NewValue but keep the OriginalValue
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {
                            // This is the first key change since tracking began, so the value
                            // before it is kept. When ID goes from 5 to 7, OriginalValue is 5. A
                            // later change to 9 reuses this entry: OriginalValue stays 5 and
                            // NewValue becomes 9.
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "ID";
                            primaryKeyChangeInfo.OriginalValue = _iD;
                            PrimaryKeyChangeInfos.Add("ID", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    // The field is written even when tracking is off or the object is Added; only
                    // the change log is skipped in those cases.
                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private global::System.String _name;
        [DataMember]
        public global::System.String Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Strings are compared by value, and null versus an empty string counts as a
                // change.
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        private global::System.Int32 _countBehaviorID;
        [DataMember]
        public global::System.Int32 CountBehaviorID
        {
            get
            {
                return _countBehaviorID;
            }
            set
            {
                if (_countBehaviorID != value)
                {
                    _countBehaviorID = value;
                    OnPropertyChanged("CountBehaviorID");
                }
            }
        }
        private global::System.String _exportParameter;
        [DataMember]
        public global::System.String ExportParameter
        {
            get
            {
                return _exportParameter;
            }
            set
            {
                if (_exportParameter != value)
                {
                    _exportParameter = value;
                    OnPropertyChanged("ExportParameter");
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns true once any key change is logged. The entry is not removed when ID is set back
        /// to its original value, so the result stays true then.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return (PrimaryKeyChangeInfos != null ? PrimaryKeyChangeInfos.Count > 0 : false);
        }

        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }


        #region ChangeTracking
        #region INotifyPropertyChanged
        
        /// <summary>
        /// An Added object stays Added, so it is still inserted as new, and a Deleted object stays
        /// Deleted. Any other state becomes Modified on a scalar change.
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
        /// Raises PropertyChanged without touching ChangeTracker.State.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    
        /// <summary>
        /// The event is implemented explicitly, so subscribers must go through the
        /// INotifyPropertyChanged interface.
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
    
        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // A tracker is created on first read and hooked to HandleObjectStateChanging, so a
                // move to Deleted clears navigation properties.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // The handler is moved from the old tracker to the new one, so a replaced tracker
                // no longer calls back into this object. Assigning null leaves no tracker until
                // the getter creates a new one.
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
        /// Only a transition to Deleted acts; other state changes pass through.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        #endregion
        
        #region Serialize / Deserialize
        
        protected bool IsDeserializing { get; private set; }
        
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            // The flag stays true for the whole time DataContract deserialization fills the
            // members.
            IsDeserializing = true;
        }

        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Tracking starts only once deserialization has finished, so values set by the
            // serializer are not logged as changes.
            ChangeTracker.ChangeTrackingEnabled = true;
        }

        #endregion
        
        #region Association Fixup
        
        protected virtual void ClearNavigationProperties()
        {
        }
    	
    

        #endregion

        #endregion

}

    public partial class CounterClasses
    {
        #region IValidated
        /// <summary>
        /// Each failed rule sets IsValidated to false and adds a coded message, so several messages
        /// can come back together. This method never sets IsValidated to true.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult result = new ValidationResult();
            // Only -1 is rejected; 0 and other negative numbers pass.
            if (ID == -1)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("CC001", "Nummer ist ungültig!"));
            }
            // Null, an empty string or more than 50 characters fail: 50 characters pass and 51
            // fail.
            if (String.IsNullOrEmpty(Name) || Name.Length>50)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("CC002", "Bezeichnung ist ungültig!"));
            }
            // As with ID, only -1 is treated as an unset behavior.
            if (CountBehaviorID == -1)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("CC003", "Zählverhalten ist ungültig!"));
            }

            return result;
        }
        #endregion
    }
}
