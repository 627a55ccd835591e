/*
 * A self-tracking entity with an integer key ID and a Name, serialized through DataContract with
 * object references preserved. Each setter compares the old and new value and, on a change, calls
 * OnPropertyChanged, which moves an Unchanged ChangeTracker to Modified and raises
 * PropertyChanged. A change to ID is also logged in PrimaryKeyChangeInfos so that
 * IsPrimaryKeyUpdated can report it. The ChangeTracker is created on first access and is wired to
 * HandleObjectStateChanging, which clears navigation properties when the state becomes Deleted.
 * Deserialization switches change tracking on once it finishes.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Stammdatenklasse
    /// </summary>
    [DataContract(IsReference = true)]
    public class InstandhaltungsauftragsTyp : IObjectWithChangeTracker, System.ComponentModel.INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// Starts with an empty key-change dictionary and an EntityKey that names only its entity
        /// set; no key values are filled in here.
        /// </summary>
        public InstandhaltungsauftragsTyp()
        {
            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "InstandhaltungsauftragsTyp";
        }

        #region Primitive Properties
    
        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey { get; set; }
    	
        [DataMember]
        public int ID
        {
            get
            {
                return _iD;
            }
            set
            {
                if (_iD != value)
                {
                    // An entry is logged only while tracking is on and the entity is not Added.
                    // The first change stores the original, and later changes only overwrite
                    // NewValue. For example, an entity with ID 5 that is set to 7 and then 9 ends
                    // with OriginalValue 5 and NewValue 9.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // The dictionary has a public setter and is a DataMember, so it can be
                        // null here; it is recreated before use.
                        if (PrimaryKeyChangeInfos == null)
                            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string,PrimaryKeyChangeInfo>();

                        PrimaryKeyChangeInfo pkChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                            pkChangeInfo = PrimaryKeyChangeInfos["ID"];
                        else
                        {
                            pkChangeInfo = new PrimaryKeyChangeInfo();
                            pkChangeInfo.PropertyName = "ID";
                            pkChangeInfo.OriginalValue = _iD;
                            PrimaryKeyChangeInfos.Add("ID", pkChangeInfo);
                        }

                        pkChangeInfo.NewValue = value;
                    }
                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    	
        [DataMember]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        private string _name;

        #endregion
        #region EDM PrimaryKey and .NET Framework primary key compatibility members
                
        /// <summary>
        /// Returns true as soon as any key entry exists, even when the key has been set back to its
        /// original value. Returns false for a null or empty dictionary. Nothing in this class
        /// removes entries.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return (PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0);
        }

        [DataMember]
        public System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
    

        #endregion
        #region ChangeTracking

        /// <summary>
        /// Only Unchanged becomes Modified, so an Added or Deleted state is kept. The state is
        /// updated before listeners are notified.
        /// </summary>
        protected virtual void OnPropertyChanged(String propertyName)
        {
            if (ChangeTracker.State == ObjectState.Unchanged)
            {
                ChangeTracker.State = ObjectState.Modified;
            }
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises the event without touching the tracker state.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Explicit interface implementation, so subscribers must reach the event through
        /// INotifyPropertyChanged.
        /// </summary>
        event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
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
        private event System.ComponentModel.PropertyChangedEventHandler _propertyChanged;
        private ObjectChangeTracker _changeTracker;

        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // Lazy creation means the setters and OnPropertyChanged never see a null tracker.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // Unhooks the old tracker so it no longer triggers this entity. Assigning null
                // leaves the field empty until the next get creates a fresh tracker.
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

        void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        #endregion
        #region ChangeTracking Methods
        
    	/// <summary>
    	/// True only between the OnDeserializing and OnDeserialized callbacks.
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
            // Tracking is enabled after deserialization, so key changes made from then on are
            // logged.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    	
        /// <summary>
        /// Empty because this type has no navigation properties. Derived types can override it.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
        }
    
        #endregion
    }
}
