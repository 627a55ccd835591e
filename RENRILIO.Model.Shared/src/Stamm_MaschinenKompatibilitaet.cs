/*
 * Links one resource (Ressource) to an integer VtTerm, keeping the scalar key ID_Ressource in step
 * with the Ressource reference. Scalar setters go through OnPropertyChanged, which marks the
 * change tracker Modified, and the ID setter also records key changes in PrimaryKeyChangeInfos.
 * Assigning Ressource runs FixupRessource, which moves the cascade-delete subscription from the
 * old resource to the new one, copies the new resource's ID into ID_Ressource and records the
 * previous reference as an original value. While deserialization is running, the key copying and
 * the recording are skipped, and tracking is switched on once it ends. When this object becomes
 * Deleted its reference is cleared, and when the referenced resource becomes Deleted this object
 * is marked deleted.
 */
namespace RENRILIO.Model.Shared
{
    using System.ComponentModel;
    using System.Data.Entity.Core;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [DataContract(IsReference=true)]
    [KnownType(typeof(Ressource))]
    public class Stamm_MaschinenKompatibilitaet : IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// The dictionary starts empty, so IsPrimaryKeyUpdated reports false until ID changes under
        /// tracking; the key only gets its entity set name here.
        /// </summary>
        public Stamm_MaschinenKompatibilitaet()
        {
            this.PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
            this.UniqueKey = new EntityKey();
            this.UniqueKey.EntitySetName = "Stamm_MaschinenKompatibilitaet";
        }

        [DataMember()]
        public EntityKey UniqueKey { get; set; }
    
        #region Primitive Properties
    
        [DataMember()]
        public int ID
        {
            get
            {
                return this._iD;
            }
            set
            {
                // Assigning the current value does nothing: no key-change entry, no state change
                // and no event.
                if (this._iD != value)
                {
                    // Key changes are recorded only for tracked objects that are not Added; for a
                    // new object the ID is simply replaced.
                    if (this.ChangeTracker.ChangeTrackingEnabled && this.ChangeTracker.State != ObjectState.Added)
                    {
                        // PrimaryKeyChangeInfos has a public setter, so it can be null here and is
                        // recreated before use.
                        if (this.PrimaryKeyChangeInfos == null)
                        {
                            this.PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo info = null;
                        // Only the first change stores OriginalValue, and later changes only
                        // update NewValue; e.g. ID 5 → 7 → 9 leaves OriginalValue 5 and NewValue
                        // 9.
                        if (this.PrimaryKeyChangeInfos.ContainsKey("ID"))
                        {
                            info = this.PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {
                            info = new PrimaryKeyChangeInfo();
                            info.PropertyName = "ID";
                            info.OriginalValue = this._iD;
                            this.PrimaryKeyChangeInfos.Add("ID", info);
                        }
                        info.NewValue = value;
                    }
                    this._iD = value;
                    this.OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        [DataMember()]
        public int ID_Ressource
        {
            get
            {
                return this._iD_Ressource;
            }
            set
            {
                if (this._iD_Ressource != value)
                {
                    // The old key is handed to the tracker before the field is overwritten.
                    this.ChangeTracker.RecordOriginalValue("ID_Ressource", this._iD_Ressource);
                    // While deserializing, the received reference is kept as it is, whatever key
                    // arrives.
                    if (!this.IsDeserializing)
                    {
                        // A key that no longer matches the loaded resource drops the reference, so
                        // key and reference never disagree; e.g. Ressource.ID 3 and a new value of
                        // 4 clears Ressource.
                        if (this.Ressource != null && this.Ressource.ID != value)
                        {
                            this.Ressource = null;
                        }
                    }
                    this._iD_Ressource = value;
                    this.OnPropertyChanged("ID_Ressource");
                }
            }
        }
        private int _iD_Ressource;
    
        [DataMember()]
        public int VtTerm
        {
            get
            {
                return this._vtTerm;
            }
            set
            {
                // Unlike ID_Ressource, this records no original value and only changes the state
                // through OnPropertyChanged.
                if (this._vtTerm != value)
                {
                    this._vtTerm = value;
                    this.OnPropertyChanged("VtTerm");
                }
            }
        }
        private int _vtTerm;

        #endregion

        #region Navigation Properties
    
        [DataMember()]
        public Ressource Ressource
        {
            get
            {
                return this._ressource;
            }
            set
            {
                // Instances are compared by reference, so a different but equal instance still
                // counts as a change.
                if (!ReferenceEquals(this._ressource, value))
                {
                    var previousValue = this._ressource;
                    this._ressource = value;
                    // Fixup runs after the field is set, so it reads the new reference through
                    // this.Ressource and gets the old one as an argument.
                    this.FixupRessource(previousValue);
                    // This alone does not change the state; Modified comes from the ID_Ressource
                    // setter when fixup changes the key.
                    this.OnNavigationPropertyChanged("Ressource");
                }
            }
        }
        private Ressource _ressource;

        #endregion

        #region Change Tracking
    
        public bool IsPrimaryKeyUpdated()
        {
            // True after any tracked change of ID since the dictionary was created or replaced.
            return this.PrimaryKeyChangeInfos != null && this.PrimaryKeyChangeInfos.Count > 0;
        }
    
        [DataMember()]
        public System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
    
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Added and Deleted are kept as they are; any other state becomes Modified on every
            // scalar change, even with tracking disabled.
            if (this.ChangeTracker.State != ObjectState.Added && this.ChangeTracker.State != ObjectState.Deleted)
            {
                this.ChangeTracker.State = ObjectState.Modified;
            }
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// A navigation change only notifies listeners and leaves the state alone.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(string propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The event is implemented explicitly, so handlers can only be attached through an
        /// INotifyPropertyChanged reference.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged {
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
    
        [DataMember()]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // Created on first use, so the getter never returns null and every setter can rely
                // on it.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // The old tracker is unsubscribed so its deletion no longer clears this object's
                // reference; assigning null is allowed, and the next get creates a fresh tracker.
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

        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                // Clearing Ressource goes through FixupRessource, which also removes the cascade
                // subscription on the resource.
                this.ClearNavigationProperties();
            }
        }

        /// <summary>
        /// FixupRessource attaches this handler to the referenced resource's tracker, so deleting
        /// that resource also deletes this object.
        /// </summary>
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }

        protected bool IsDeserializing { get; private set; }

        [OnDeserializing()]
        public void OnDeserializingMethod(StreamingContext context)
        {
            // While this flag is set, the key setter and FixupRessource skip their consistency
            // steps.
            this.IsDeserializing = true;
        }
    
        [OnDeserialized()]
        public void OnDeserializedMethod(StreamingContext context)
        {
            this.IsDeserializing = false;
            // Tracking starts only after deserialization has finished, so the values it fills in
            // are not recorded as changes.
            this.ChangeTracker.ChangeTrackingEnabled = true;
        }

        protected virtual void ClearNavigationProperties()
        {
            this.Ressource = null;
        }

        #endregion

        #region Association Fixup
    
        private void FixupRessource(Ressource previousValue)
        {
            // Subscriptions are moved even while deserializing, so cascade delete also works for
            // graphs that were just received.
            if (previousValue != null)
            {
                previousValue.ChangeTracker.ObjectStateChanging -= HandleCascadeDelete;
            }
    
            if (this.Ressource != null)
            {
                this.Ressource.ChangeTracker.ObjectStateChanging += HandleCascadeDelete;
            }
    
            if (this.IsDeserializing)
            {
                return;
            }
    
            if (this.Ressource != null)
            {
                // This goes through the setter, so a different ID marks this object Modified and
                // records the old key.
                this.ID_Ressource = this.Ressource.ID;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Going back to the recorded original drops the entry; e.g. A → B records A, then
                // B → A removes it.
                if (ChangeTracker.OriginalValues.ContainsKey("Ressource")
                    && (ChangeTracker.OriginalValues["Ressource"] == this.Ressource))
                {
                    ChangeTracker.OriginalValues.Remove("Ressource");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Ressource", previousValue);
                }
                // A newly attached resource is made to track changes too, so its own deletion
                // raises the cascade event.
                if (this.Ressource != null && !this.Ressource.ChangeTracker.ChangeTrackingEnabled)
                {
                    this.Ressource.StartTracking();
                }
            }
        }

        #endregion
    }
}
