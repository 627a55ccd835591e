/*
 * A self-tracking entity whose key is made of two integers, ID_Buchungssatz_Produktion and
 * CallIndex, with no other data. Each key setter compares values and, on a change with tracking on
 * and the entity not Added, logs the change in PrimaryKeyChangeInfos under its own property name.
 * It then calls OnPropertyChanged, which turns Unchanged into Modified and raises PropertyChanged.
 * The lazily created ChangeTracker is wired to HandleObjectStateChanging. HandleCascadeDelete lets
 * related entities mark this one deleted when they are deleted. Finishing deserialization switches
 * tracking on.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// IsReference makes the serializer keep object identity, so an instance reached twice in a
    /// graph is written once and referenced after that.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Zuordnung_Buchungssatz_Plandata : IObjectWithChangeTracker, System.ComponentModel.INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// The EntityKey names only the entity set; its key values are not set here.
        /// </summary>
        public Zuordnung_Buchungssatz_Plandata()
        {
            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "Zuordnung_Buchungssatz_Plandata";
        }

        #region Primitive Properties
    
        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey { get; set; }
    	
        [DataMember]
        public int ID_Buchungssatz_Produktion
        {
            get
            {
                return _iD_Buchungssatz_Produktion;
            }
            set
            {
                if (_iD_Buchungssatz_Produktion != value)
                {
                    // For example, an Unchanged, tracked entity whose value goes from 10 to 11 and
                    // then 12 ends with OriginalValue 10 and NewValue 12, and is Modified. Setting
                    // it back to 10 only sets NewValue to 10, so the entry remains.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string,PrimaryKeyChangeInfo>();

                        PrimaryKeyChangeInfo pkChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID_Buchungssatz_Produktion"))
                            pkChangeInfo = PrimaryKeyChangeInfos["ID_Buchungssatz_Produktion"];
                        else
                        {
                            pkChangeInfo = new PrimaryKeyChangeInfo();
                            pkChangeInfo.PropertyName = "ID_Buchungssatz_Produktion";
                            pkChangeInfo.OriginalValue = _iD_Buchungssatz_Produktion;
                            PrimaryKeyChangeInfos.Add("ID_Buchungssatz_Produktion", pkChangeInfo);
                        }

                        pkChangeInfo.NewValue = value;
                    }
                    _iD_Buchungssatz_Produktion = value;
                    OnPropertyChanged("ID_Buchungssatz_Produktion");
                }
            }
        }
        private int _iD_Buchungssatz_Produktion;
    	
        [DataMember]
        public int CallIndex
        {
            get
            {
                return _callIndex;
            }
            set
            {
                if (_callIndex != value)
                {
                    // CallIndex gets its own entry, so changing both key parts leaves two entries
                    // in the dictionary.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string,PrimaryKeyChangeInfo>();

                        PrimaryKeyChangeInfo pkChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("CallIndex"))
                            pkChangeInfo = PrimaryKeyChangeInfos["CallIndex"];
                        else
                        {
                            pkChangeInfo = new PrimaryKeyChangeInfo();
                            pkChangeInfo.PropertyName = "CallIndex";
                            pkChangeInfo.OriginalValue = _callIndex;
                            PrimaryKeyChangeInfos.Add("CallIndex", pkChangeInfo);
                        }

                        pkChangeInfo.NewValue = value;
                    }
                    _callIndex = value;
                    OnPropertyChanged("CallIndex");
                }
            }
        }
        private int _callIndex;

        #endregion
        #region EDM PrimaryKey and .NET Framework primary key compatibility members
                
        /// <summary>
        /// True when either key part has an entry. False for a null or empty dictionary.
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
        /// Added and Deleted states are left as they are, and listeners run after the state update.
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
        /// Notifies listeners without changing the state.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Explicit interface event, reachable only through INotifyPropertyChanged.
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
                // Creating the tracker on first access lets the setters use it without a null
                // check.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // Unhooks the old tracker before replacing it. A null assignment is replaced by a
                // new tracker on the next get.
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
            // Only a transition to Deleted clears navigation properties.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        /// <summary>
        /// ObjectStateChangingEventHandler to be used by related entities which have cascade delete relationships
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            // Runs whatever the sender's tracker reports, but reacts only to Deleted by marking
            // this entity deleted.
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }

        #endregion
        #region ChangeTracking Methods
        
    	/// <summary>
    	/// True only between the two serialization callbacks.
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
            // Once the object is deserialized, later key changes are logged in
            // PrimaryKeyChangeInfos.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    	
        /// <summary>
        /// Empty because this type has no navigation properties. Derived types may override it.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
        }
    
        #endregion
    }
}
