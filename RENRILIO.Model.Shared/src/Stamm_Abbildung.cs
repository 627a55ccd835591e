/*
 * A self-tracking entity with key ID, a path string Pfad, and an optional link to a Ressource that
 * is held both as the number ID_Ressource and as the Ressource reference. Setting either side
 * keeps the other in step. The reference setter runs FixupRessource, which copies the resource's
 * ID into ID_Ressource and records the previous reference as an original value. Setting
 * ID_Ressource drops a linked resource whose ID no longer matches. FixupRessource also hooks
 * HandleCascadeDelete to the linked resource's tracker, so deleting that resource marks this
 * entity deleted. While IsDeserializing is set, key syncing and original-value recording are
 * skipped, and tracking is switched on afterwards.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Stammdatenklasse
    /// </summary>
    [KnownType(typeof(Ressource))]
    [DataContract(IsReference = true)]
    public class Stamm_Abbildung : IObjectWithChangeTracker, System.ComponentModel.INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated, IValidation
    {
        /// <summary>
        /// Creates an empty key-change dictionary and an EntityKey that only names its entity set.
        /// </summary>
        public Stamm_Abbildung()
        {
            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "Stamm_Abbildung";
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
                    // Logs the key change only while tracking is on and the entity is not Added.
                    // Repeated changes keep the first OriginalValue and update only NewValue.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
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
        public Nullable<int> ID_Ressource
        {
            get
            {
                return _iD_Ressource;
            }
            set
            {
                if (_iD_Ressource != value)
                {
                    // The old foreign key is handed to the tracker before it is overwritten.
                    ChangeTracker.RecordOriginalValue("ID_Ressource", _iD_Ressource);
                    // Outside deserialization, a linked Ressource with a different ID is unlinked.
                    // For example, with Ressource.ID 3, setting 4 first sets Ressource to null.
                    // FixupRessource then re-enters this setter with null, and the outer call
                    // finally stores 4. Setting a value equal to Ressource.ID keeps the link.
                    if (!IsDeserializing)
                    {
                        if (Ressource != null && Ressource.ID != value)
                        {
                            Ressource = null;
                        }
                    }
                    _iD_Ressource = value;
                    OnPropertyChanged("ID_Ressource");
                }
            }
        }
        private Nullable<int> _iD_Ressource;
    	
        [DataMember]
        public string Pfad
        {
            get
            {
                return _pfad;
            }
            set
            {
                if (_pfad != value)
                {
                    _pfad = value;
                    OnPropertyChanged("Pfad");
                }
            }
        }
        private string _pfad;

        #endregion
        #region Navigation Properties
    
        [DataMember]
        public Ressource Ressource
        {
            get
            {
                return _ressource;
            }
            set
            {
                // Uses a reference comparison, so another instance with the same ID still counts
                // as a change.
                if (!ReferenceEquals(_ressource, value))
                {
                    // The previous resource is kept so FixupRessource can unhook its tracker and
                    // record it as the original.
                    var previousValue = _ressource;
                    _ressource = value;
                    FixupRessource(previousValue);
                    // Does not change the state itself. A Modified state comes from the
                    // ID_Ressource setter that FixupRessource calls.
                    OnNavigationPropertyChanged("Ressource");
                }
            }
        }
        private Ressource _ressource;

        #endregion
        #region EDM PrimaryKey and .NET Framework primary key compatibility members
                
        public bool IsPrimaryKeyUpdated()
        {
            // Returns true once any key entry exists, including after the key has been set back.
            // Returns false for a null or empty dictionary.
            return (PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0);
        }

        [DataMember]
        public System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
    

        #endregion
        #region ChangeTracking

        /// <summary>
        /// Only Unchanged becomes Modified, and the event fires after the state update.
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

        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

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
                // Created on first use and wired to HandleObjectStateChanging, so callers never
                // get null.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // Moves the Deleted handler from the old tracker to the new one. After a null
                // assignment, the next get creates a fresh tracker.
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
            // On deletion, clearing Ressource unhooks the cascade handler and, outside
            // deserialization, nulls ID_Ressource.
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
            // Subscribed by FixupRessource to the linked resource's tracker. Only a transition to
            // Deleted marks this entity deleted as well.
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }

        #endregion
        #region ChangeTracking Methods
        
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
            // Enables tracking once the graph is read, so later edits are recorded.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    	
        protected virtual void ClearNavigationProperties()
        {
            // Goes through the property setter, so FixupRessource also runs for this reset.
            Ressource = null;
        }

        /// <summary>
        /// When skipKeys is true and the reference is null, the existing ID_Ressource is kept
        /// instead of being cleared.
        /// </summary>
        private void FixupRessource(Ressource previousValue, bool skipKeys = false)
        {
            // The event hooks are moved even during deserialization, so cascade delete also works
            // on deserialized graphs.
            if (previousValue != null)
            {
                previousValue.ChangeTracker.ObjectStateChanging -= HandleCascadeDelete;
            }
    
            if (Ressource != null)
            {
                Ressource.ChangeTracker.ObjectStateChanging += HandleCascadeDelete;
            }

            // The stored foreign key and the recorded originals are left as they were read.
            if (IsDeserializing)
            {
                return;
            }
    
            if (Ressource != null)
            {
                // Goes through the ID_Ressource setter. For example, a Ressource with ID 12 sets
                // ID_Ressource to 12, records the old key and marks an Unchanged entity Modified.
                ID_Ressource = Ressource.ID;
            }
            else if (!skipKeys)
            {
                ID_Ressource = null;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // If the stored original is the reference that is now set again, the link is back
                // to where it started and its entry is removed. Otherwise the previous reference
                // is recorded. For example, switching from A to B records A, and switching back to
                // A removes the entry.
                if (ChangeTracker.OriginalValues.ContainsKey("Ressource")
                    && (ChangeTracker.OriginalValues["Ressource"] == Ressource))
                {
                    ChangeTracker.OriginalValues.Remove("Ressource");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Ressource", previousValue);                
                }
    
                // Starts tracking on a linked resource that is not yet tracking, so its own
                // changes are recorded too.
                if (Ressource != null && !Ressource.ChangeTracker.ChangeTrackingEnabled)
                {
                    Ressource.StartTracking();
                }
            }
        }
    
        #endregion
        #region Validation
        
        /// <summary>
        /// Performs no checks and returns a new ValidationResult on every call.
        /// </summary>
        public ValidationResult Validate()
        {
            return new ValidationResult();
        }

        #endregion
    }
}
