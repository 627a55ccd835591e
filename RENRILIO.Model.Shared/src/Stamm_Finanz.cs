/*
 * A serializable, self-tracking entity that holds finance details (inventory number, manufacturer,
 * purchase date, cost centre, owner) for one Ressource. Setting a scalar property raises
 * PropertyChanged and marks the tracker Modified unless the entity is Added or Deleted. A change
 * of ID is logged in PrimaryKeyChangeInfos. Assigning Ressource runs FixupRessource, which copies
 * the resource's ID into ID_Ressource and subscribes to the resource's state changes, so a Deleted
 * resource cascades a delete here. Between the deserialization callbacks that fixup stops after
 * the subscription step, and once deserialization ends, tracking is switched on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace RENRILIO.Model.Shared
{
    [DataContract(IsReference = true)]
    [KnownType(typeof(Ressource))]
    public class Stamm_Finanz: IValidation, IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// PrimaryKeyChangeInfos starts empty, so IsPrimaryKeyUpdated returns false until a tracked
        /// ID change occurs; UniqueKey carries only the entity set name.
        /// </summary>
        public Stamm_Finanz()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "Stamm_Finanz";
        }

        #region Primitive Properties
    
        [DataMember]
        public int ID
        {
            get { return _iD; }
            set
            {
                if (_iD != value)
                {
                    // With tracking off, or for an Added entity, the ID is overwritten without an
                    // entry, so it is not reported as a key update.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (ChangeTracker.State != ObjectState.Added)
                        {
                            // The dictionary is settable and serialized, so it may arrive null and
                            // is recreated here.
                            if (PrimaryKeyChangeInfos == null) PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                            PrimaryKeyChangeInfo info = null;
                            // Only the first change stores OriginalValue; later changes overwrite
                            // NewValue. Example: setting ID 5 to 7 and then to 9 leaves
                            // OriginalValue 5 and NewValue 9.
                            if (PrimaryKeyChangeInfos.ContainsKey("ID")) info = PrimaryKeyChangeInfos["ID"];
                            else
                            {
                                info = new PrimaryKeyChangeInfo(); info.PropertyName = "ID"; info.OriginalValue = this._iD;
                                PrimaryKeyChangeInfos.Add("ID", info);
                            }
                            info.NewValue = value;
                        }
                    }
                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        [DataMember]
        public int ID_Ressource
        {
            get { return _iD_Ressource; }
            set
            {
                if (_iD_Ressource != value)
                {
                    // The old key is recorded before the field is overwritten.
                    ChangeTracker.RecordOriginalValue("ID_Ressource", _iD_Ressource);
                    // Outside deserialization, a loaded Ressource whose ID differs from the new
                    // key is dropped, so reference and key cannot disagree. Assigning null runs
                    // FixupRessource, which unsubscribes the cascade handler and records the old
                    // reference.
                    if (!IsDeserializing)
                    {
                        if (this.Ressource != null && this.Ressource.ID != value)
                        {
                            this.Ressource = null;
                        }
                    }
                    _iD_Ressource = value;
                    OnPropertyChanged("ID_Ressource");
                }
            }
        }
        private int _iD_Ressource;
    
        [DataMember]
        public string Inventarnummer
        {
            get { return _inventarnummer; }
            set
            {
                if (_inventarnummer != value)
                {
                    _inventarnummer = value;
                    OnPropertyChanged("Inventarnummer");
                }
            }
        }
        private string _inventarnummer;
    
        [DataMember]
        public string Hersteller
        {
            get { return _hersteller; }
            set
            {
                if (_hersteller != value)
                {
                    _hersteller = value;
                    OnPropertyChanged("Hersteller");
                }
            }
        }
        private string _hersteller;
    
        [DataMember]
        public Nullable<System.DateTime> Anschaffungsdatum
        {
            get { return _anschaffungsdatum; }
            set
            {
                if (_anschaffungsdatum != value)
                {
                    _anschaffungsdatum = value;
                    OnPropertyChanged("Anschaffungsdatum");
                }
            }
        }
        private Nullable<System.DateTime> _anschaffungsdatum;
    
        [DataMember]
        public string Kostenstelle
        {
            get { return _kostenstelle; }
            set
            {
                if (_kostenstelle != value)
                {
                    _kostenstelle = value;
                    OnPropertyChanged("Kostenstelle");
                }
            }
        }
        private string _kostenstelle;
    
        [DataMember]
        public string Eigentuemer
        {
            get { return _eigentuemer; }
            set
            {
                if (_eigentuemer != value)
                {
                    _eigentuemer = value;
                    OnPropertyChanged("Eigentuemer");
                }
            }
        }
        private string _eigentuemer;

        #endregion

        #region Navigation Properties
    
        [DataMember]
        public Ressource Ressource
        {
            get { return _ressource; }
            set
            {
                // Only a different instance triggers fixup and notification; reassigning the same
                // object does nothing.
                if (!object.ReferenceEquals(_ressource, value))
                {
                    var previousValue = _ressource;
                    _ressource = value;
                    // Fixup runs before the notification, so listeners already see ID_Ressource
                    // synchronised.
                    FixupRessource(previousValue);
                    OnNavigationPropertyChanged("Ressource");
                }
            }
        }
        private Ressource _ressource;

        #endregion

        /// <summary>
        /// Added and Deleted states are kept; any other state becomes Modified on a scalar change.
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
        /// Unlike OnPropertyChanged, this leaves the tracker state alone; reference changes are
        /// captured as original values in FixupRessource instead.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region INotifyPropertyChanged Members
    
        private event PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// The event is exposed only through the interface, so subscribers must go through
        /// INotifyPropertyChanged.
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

        #endregion


        /// <summary>
        /// No checks are made; the result is a fresh ValidationResult.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult result = new ValidationResult();

            return result;
        }

        #region ChangeTracking
    
        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // Any read creates a tracker on demand and hooks the delete handler, so
                // ChangeTracker is never null when read.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // The handler moves from the old tracker to the new one, so a replaced tracker no
                // longer calls into this entity.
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

        #region Changed Event Handler
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            // Clearing Ressource on deletion also unsubscribes this entity from that resource
            // through FixupRessource.
            if (e.NewState == ObjectState.Deleted)
            {
                this.ClearNavigationProperties();
            }
        }
        #endregion

        #region Cascade Delete Event Handler
        /// <summary>
        /// Attached to the Ressource's tracker by FixupRessource; when that resource turns Deleted,
        /// MarkAsDeleted is called on this entity.
        /// </summary>
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }
        #endregion
        #endregion

        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey 
        {
            get
            {
                return _uniqueKey;
            }
            set
            {
                _uniqueKey = value;
            }
        }
        private System.Data.Entity.Core.EntityKey _uniqueKey;

        public bool IsPrimaryKeyUpdated() //Returns true if Primary Key updated 
        {
            // True as soon as one key entry exists, even if the ID was later set back to its
            // original value.
            return (PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0);
        }

        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos 
        {
            get { return _primaryKeyChangeInfos; }
            set { _primaryKeyChangeInfos = value; }
        }
        private Dictionary<string, PrimaryKeyChangeInfo> _primaryKeyChangeInfos;

        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
        	// While this flag is true, ID_Ressource keeps its reference and FixupRessource stops
        	// after the subscription step.
        	IsDeserializing = true;
        }
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
        	IsDeserializing = false;
            // Tracking is enabled only after all members are set, so deserialized values are not
            // recorded as edits.
            ChangeTracker.ChangeTrackingEnabled = true;
        }    
        
        protected bool IsDeserializing
        {
        	get { return _isDeserializing; }
        	private set { _isDeserializing = value; }
        }
        private bool _isDeserializing;	
    
        protected virtual void ClearNavigationProperties()
        {
            // Virtual, so derived classes can clear further references.
            this.Ressource = null;
        }
    
        // Fixup Ressource
        private void FixupRessource(Ressource previousValue)
        {
            // Subscription bookkeeping runs even during deserialization, so cascade deletes also
            // work for deserialized objects.
            if (previousValue != null)
            {
                previousValue.ChangeTracker.ObjectStateChanging -= HandleCascadeDelete;
            }
    
            if (this.Ressource != null)
            {
                this.Ressource.ChangeTracker.ObjectStateChanging += HandleCascadeDelete;
            }
    
            if (IsDeserializing)
            {
                return;
            }
    
            // Example: attaching a resource with ID 42 sets ID_Ressource to 42. That setter
            // records the original key and marks this entity Modified, and its mismatch check does
            // not clear the reference because the IDs match.
            if (this.Ressource != null)
            {
                this.ID_Ressource = this.Ressource.ID;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Assigning back the reference stored as original removes the entry, so a revert
                // leaves no recorded change; any other assignment records the previous reference.
                if (ChangeTracker.OriginalValues.ContainsKey("Ressource")
                    && (ChangeTracker.OriginalValues["Ressource"] == this.Ressource))
                {
                    ChangeTracker.OriginalValues.Remove("Ressource");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Ressource", previousValue);
                }
                // A newly attached resource that is not tracking yet gets StartTracking called on
                // it.
                if (this.Ressource != null && !this.Ressource.ChangeTracker.ChangeTrackingEnabled)
                {
                    this.Ressource.StartTracking();
                }
            }
        }

    }
}
