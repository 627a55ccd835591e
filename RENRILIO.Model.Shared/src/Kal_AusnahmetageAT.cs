/*
 * Holds one Kal_AusnahmetageAT row as a self-tracking entity whose key is made of ID_Model and
 * Datum, with ID_Datum as a plain column. While tracking is on and the entity is not Added, each
 * key setter keeps one PrimaryKeyChangeInfo per key name, holding the first original value and the
 * latest new value; IsPrimaryKeyUpdated reports whether any such entry exists. Every primitive
 * setter ends in OnPropertyChanged, which moves the lazily created ChangeTracker to Modified and
 * raises PropertyChanged. The serialization callbacks set IsDeserializing while members are
 * assigned and switch tracking on once the object is complete.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    
    [DataContract(IsReference=true)]
    public class Kal_AusnahmetageAT : IValidation, IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// Starts with an empty key-change map and an EntityKey whose only set value is the entity
        /// set name. DataContractSerializer does not run constructors, so a deserialized instance
        /// takes both from the payload; that is why the key setters recreate PrimaryKeyChangeInfos
        /// when it is null.
        /// </summary>
        public Kal_AusnahmetageAT()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "Kal_AusnahmetageAT";
        }

        #region Primitive Properties
    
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
                    // Key changes are logged only when tracking is on and the entity is not Added,
                    // so a new object can take its key freely and IsPrimaryKeyUpdated stays false
                    // for it.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                
                        // Only the first change creates the entry, so OriginalValue stays the
                        // persisted key while NewValue follows each later assignment. Example:
                        // ID_Model 5 set to 7 then 9 gives one entry with OriginalValue 5 and
                        // NewValue 9; setting it back to 5 leaves the entry with NewValue 5, so
                        // IsPrimaryKeyUpdated still returns true.
                        PrimaryKeyChangeInfo changeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID_Model"))
                        {
                            changeInfo = PrimaryKeyChangeInfos["ID_Model"];
                        }
                        else
                        {
                            changeInfo = new PrimaryKeyChangeInfo();
                            changeInfo.PropertyName = "ID_Model";
                            changeInfo.OriginalValue = _iD_Model;
                            PrimaryKeyChangeInfos.Add("ID_Model", changeInfo);
                        }
                	
                        changeInfo.NewValue = value;
                    }
                    _iD_Model = value;
                    OnPropertyChanged("ID_Model");
                }
            }
        }
        private int _iD_Model;
    
        [DataMember]
        public string Datum
        {
            get
            {
                return _datum;
            }
            set
            {
                // String != compares by value, so assigning an equal string from another instance
                // logs nothing and raises no event.
                if (_datum != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                
                        PrimaryKeyChangeInfo changeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("Datum"))
                        {
                            changeInfo = PrimaryKeyChangeInfos["Datum"];
                        }
                        else
                        {
                            changeInfo = new PrimaryKeyChangeInfo();
                            changeInfo.PropertyName = "Datum";
                            changeInfo.OriginalValue = _datum;
                            PrimaryKeyChangeInfos.Add("Datum", changeInfo);
                        }
                	
                        changeInfo.NewValue = value;
                    }
                    _datum = value;
                    OnPropertyChanged("Datum");
                }
            }
        }
        private string _datum;
    
        [DataMember]
        public int ID_Datum
        {
            get
            {
                return _iD_Datum;
            }
            set
            {
                // ID_Datum has no entry in the key map, so changing it only marks the entity
                // Modified and notifies.
                if (_iD_Datum != value)
                {
                    _iD_Datum = value;
                    OnPropertyChanged("ID_Datum");
                }
            }
        }
        private int _iD_Datum;

        public bool IsPrimaryKeyUpdated()
        {
            return (PrimaryKeyChangeInfos != null) && (PrimaryKeyChangeInfos.Count > 0);
        }
    
        #endregion

        #region Navigation Properties
    
    
        #endregion

        #region ChangeTracking

        #region INotifyPropertyChanged Members

       	/// <summary>
    	/// Store PropertyChanged handler on entity instance
    	/// uses Interlocked CompareExchange to guarantee thread-safe comparison and update (null if not updated)  
    	/// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            // If another thread replaced the handler between the read and the exchange,
            // CompareExchange returns that newer delegate, which differs from original, so the
            // loop rebuilds the combination from it and tries again.
            add
            {
                PropertyChangedEventHandler original;
                PropertyChangedEventHandler current;
                do
                {
                    original = this._propertyChanged;
                    PropertyChangedEventHandler updated = (PropertyChangedEventHandler)Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this._propertyChanged, updated, original);
                } while (current != original);
            }
            remove
            {
                PropertyChangedEventHandler original;
                PropertyChangedEventHandler current;
                do
                {
                    original = this._propertyChanged;
                    // Delegate.Remove returns the list unchanged when value is not subscribed, so
                    // the exchange then just writes back the same delegate.
                    PropertyChangedEventHandler updated = (PropertyChangedEventHandler)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this._propertyChanged, updated, original);
                } while (current != original);
            }
        }
    
        ///<summary>
        /// Implementation detail: store the linked-list node of event handlers.
        ///</summary>
        private PropertyChangedEventHandler _propertyChanged;
    
        #endregion

        #region ObjectChangeTracker

        /// <summary>
        /// When this object's State property is changed to ObjectState.Deleted,
        /// it should clear its navigation properties. This allows the context to be
        /// garbage collected if needed.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            // Dispatches to the virtual ClearNavigationProperties, which has an empty body in this
            // class because it declares no navigation properties.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
        
        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // Created on first read, so any setter or OnPropertyChanged that touches
                // ChangeTracker gets a tracker, including during deserialization if the serialized
                // tracker has not been assigned yet.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // Moves the state-change subscription from the old tracker to the new one so
                // HandleObjectStateChanging stays hooked to the tracker in use; assigning null
                // just unhooks it.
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
        private ObjectChangeTracker _changeTracker;
    
        protected bool IsDeserializing
        {
            get;
            private set;
        }
    
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }
    
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Tracking is switched on here after all members are assigned, so later edits to a
            // received object are logged even if the sender had tracking off.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        #endregion

        #region Primitive Properties
    
        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey
        {
            get;
            set;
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

        #region Extended Properties

        #endregion

        #endregion
    
        #region Methods

        /// <summary>
        /// Performs no checks, so it returns a freshly constructed ValidationResult with no
        /// messages added.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult result = new ValidationResult();
            return result;
        }

        #region Helpers

        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Unchanged becomes Modified, while Added and Deleted are kept so a new row stays an
            // insert and a removed row stays a delete. This runs whether or not
            // ChangeTrackingEnabled is set.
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
        /// Raises the event without touching State, so replacing a reference by itself does not
        /// mark the entity Modified.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    
        protected virtual void ClearNavigationProperties()
        {
        }
        #endregion

        #endregion
    }
}
