/*
 * Self-tracking entity with an integer key ID, logged in PrimaryKeyChangeInfos, and a foreign key
 * ID_Ressource kept consistent with the Ressource reference. Assigning Ressource runs
 * FixupRessource, which moves this object's HandleCascadeDelete from the old Ressource's tracker
 * to the new one, copies the new Ressource.ID into ID_Ressource, and records the previous
 * reference as an original value. Setting ID_Ressource to a value that disagrees with the attached
 * Ressource drops the reference instead. When the referenced Ressource's tracker reports Deleted,
 * this object marks itself deleted; when this object is deleted, it detaches from its Ressource.
 */
namespace RENRILIO.Model.Shared {

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(Ressource))]
    public class Stamm_Zeichnung : IObjectWithChangeTracker, global::System.ComponentModel.INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated, IValidation {

        private int _iD;
        /// <summary>
        /// Mirrors Ressource.ID while a Ressource is attached. Because it is a plain int, detaching
        /// the reference leaves the old number in place.
        /// </summary>
        private int _iD_Ressource;
        private string _zeichnungsnummer;
        private global::System.Nullable<int> _zeichnungsindex;
        private Ressource _ressource;

        #region Constructor

        /// <summary>
        /// Starts with an empty key-change dictionary, so IsPrimaryKeyUpdated is false, and an
        /// EntityKey holding only the entity set name.
        /// </summary>
        public Stamm_Zeichnung()
        {
            PrimaryKeyChangeInfos = new global::System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new global::System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "Stamm_Zeichnung";
        }

        #endregion

        #region Primitive Properties

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Entity.Core.EntityKey UniqueKey { get; set; }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int ID
        {
            get
            {
                return _iD;
            }
            // Key changes are recorded only with tracking on and a state other than Added. The
            // first change stores OriginalValue and later ones update only NewValue: 3 to 8 to 10
            // gives Original 3 and New 10.
            set
            {
                if (_iD != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (ChangeTracker.State != ObjectState.Added)
                        {
                            if (PrimaryKeyChangeInfos == null)
                            {
                                PrimaryKeyChangeInfos = new global::System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                            }
                            PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                            if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                            {
                                primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID"];
                            }
                            else
                            {
                                primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                                primaryKeyChangeInfo.PropertyName = "ID";
                                primaryKeyChangeInfo.OriginalValue = _iD;
                                PrimaryKeyChangeInfos.Add("ID", primaryKeyChangeInfo);
                            }
                            primaryKeyChangeInfo.NewValue = value;
                        }
                    }
                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int ID_Ressource
        {
            get
            {
                return _iD_Ressource;
            }
            set
            {
                if (_iD_Ressource != value)
                {
                    // The old value is passed to RecordOriginalValue before the field is
                    // overwritten, regardless of whether tracking is enabled.
                    ChangeTracker.RecordOriginalValue("ID_Ressource", _iD_Ressource);
                    // Outside deserialization, a key that no longer matches the attached Ressource
                    // clears the reference: with Ressource.ID 4, setting 6 makes Ressource null
                    // and keeps 6. Clearing runs FixupRessource, which leaves ID_Ressource alone
                    // because Ressource is then null, so the two setters do not call each other in
                    // a loop.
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

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Zeichnungsnummer
        {
            get
            {
                return _zeichnungsnummer;
            }
            set
            {
                if (_zeichnungsnummer != value)
                {
                    _zeichnungsnummer = value;
                    OnPropertyChanged("Zeichnungsnummer");
                }
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<int> Zeichnungsindex
        {
            get
            {
                return _zeichnungsindex;
            }
            set
            {
                if (_zeichnungsindex != value)
                {
                    _zeichnungsindex = value;
                    OnPropertyChanged("Zeichnungsindex");
                }
            }
        }

        #endregion
        #region Navigation Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Ressource Ressource
        {
            get
            {
                return _ressource;
            }
            // Only a different object triggers fixup, so reassigning the same instance does
            // nothing. The previous value is captured first so that FixupRessource can unhook it.
            set
            {
                if (!ReferenceEquals(_ressource, value))
                {
                    var previousValue = _ressource;
                    _ressource = value;
                    FixupRessource(previousValue);
                    OnNavigationPropertyChanged("Ressource");
                }
            }
        }

        #endregion

        #region DataPropert changed



		/// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Collections.Generic.Dictionary<string, RENRILIO.Model.Shared.PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

		public bool IsPrimaryKeyUpdated()
		{
			return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
		}

        #endregion
        #region ChangeTracking

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Added and Deleted are preserved so that a pending insert or delete is not turned into an
        /// update; any other state becomes Modified.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (ChangeTracker.State != ObjectState.Added && ChangeTracker.State != ObjectState.Deleted)
            {
                ChangeTracker.State = ObjectState.Modified;
            }
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        protected virtual void OnNavigationPropertyChanged(string propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        event global::System.ComponentModel.PropertyChangedEventHandler global::System.ComponentModel.INotifyPropertyChanged.PropertyChanged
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
        private event global::System.ComponentModel.PropertyChangedEventHandler _propertyChanged;
        #endregion

        #region ObjectChangeTracking

        /// <summary>
        /// Created lazily on first read together with the HandleObjectStateChanging subscription;
        /// the setter moves that subscription to the new tracker.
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

        /// <summary>
        /// A deleted drawing drops its Ressource, which unhooks its cascade handler from that
        /// Ressource's tracker.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        /// <summary>
        /// FixupRessource subscribes this handler to the attached Ressource's tracker. When that
        /// Ressource changes to Deleted, this object calls MarkAsDeleted on itself.
        /// </summary>
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }

        protected bool IsDeserializing { get; private set; }

        [global::System.Runtime.Serialization.OnDeserializingAttribute()]
        public void OnDeserializingMethod(global::System.Runtime.Serialization.StreamingContext context)
        {
            IsDeserializing = true;
        }

        /// <summary>
        /// Runs after all members are read. From here on, key changes and reference changes are
        /// recorded.
        /// </summary>
        [global::System.Runtime.Serialization.OnDeserializedAttribute()]
        public void OnDeserializedMethod(global::System.Runtime.Serialization.StreamingContext context)
        {
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }

        /// <summary>
        /// Setting null goes through the Ressource setter and FixupRessource, so the cascade
        /// subscription is removed and the old reference is recorded when tracking is on.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
            Ressource = null;
        }

        #endregion

        #endregion

        #region Association Fixup
        /// <summary>
        /// Subscription changes happen before the IsDeserializing check, so cascade deletes are
        /// wired even in a graph being deserialized. Copying the key and recording the original
        /// value are skipped during deserialization.
        /// </summary>
        private void FixupRessource(Ressource previousValue)
        {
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
            if (this.Ressource != null)
            {
                // Example: attaching a Ressource with ID 15 sets ID_Ressource to 15 through its
                // setter. Because the IDs then match, that setter keeps the reference.
                this.ID_Ressource = this.Ressource.ID;
            }

            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // If the reference now assigned equals the one stored as the original, the entry
                // is removed instead of recorded. So once A is stored as the original, assigning A
                // again clears the pending change.
                if (ChangeTracker.OriginalValues.ContainsKey("Ressource") && (ChangeTracker.OriginalValues["Ressource"] == this.Ressource))
                {
                    ChangeTracker.OriginalValues.Remove("Ressource");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Ressource", previousValue);
                }
                // A newly attached Ressource also starts tracking, so its later changes are
                // recorded alongside this object's.
                if (this.Ressource != null && !this.Ressource.ChangeTracker.ChangeTrackingEnabled)
                {
                    this.Ressource.StartTracking();
                }
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Performs no checks and returns a fresh ValidationResult with no messages added.
        /// </summary>
        public ValidationResult Validate()
        {
            return new ValidationResult();
        }

        #endregion
    }
}
