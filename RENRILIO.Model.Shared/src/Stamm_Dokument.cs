namespace RENRILIO.Model.Shared
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    
    /// <summary>
    /// Serialized with object references so a document and its Ressource can point at each other in
    /// one graph without infinite recursion or duplicate copies.
    /// </summary>
    [DataContract(IsReference=true)]
    [KnownType(typeof(Ressource))]
    public class Stamm_Dokument : IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated
    {
        public Stamm_Dokument()
        {
            // Created up front so the ID setter and IsPrimaryKeyUpdated find an empty map rather
            // than null on a fresh instance.
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "Stamm_Dokument";
        }

        #region Primitive Properties
    	
        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey { get; set; }
    	
    	private int _iD;
        [DataMember]
        public int ID
        {
            get { return _iD; }
            set
            {
                if (_iD != value)
                {
            		// Key changes are recorded only for tracked entities that already exist; a new
            		// (Added) entity has no stored key to change from, so its ID is simply
            		// overwritten.
            		if(this.ChangeTracker.ChangeTrackingEnabled && this.ChangeTracker.State != ObjectState.Added)
            		{
                		// This entity is being change tracked
            			if (this.PrimaryKeyChangeInfos == null)
            				this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();

                        PrimaryKeyChangeInfo pkInfo = null;
                        // Only the first change keeps the original key; later changes update
                        // NewValue alone. Example: ID 5 set to 7 and then to 9 gives OriginalValue
                        // 5 and NewValue 9.
                        if (this.PrimaryKeyChangeInfos.ContainsKey("ID"))
                        {
                            pkInfo = this.PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {
                			pkInfo = new PrimaryKeyChangeInfo();
							pkInfo.PropertyName = "ID";
							pkInfo.OriginalValue = this._iD;
							this.PrimaryKeyChangeInfos.Add("ID", pkInfo);
                        }
                        
						pkInfo.NewValue = value;
            		}
                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD_Ressource;
        [DataMember]
        public int ID_Ressource
        {
            get { return _iD_Ressource; }
            set
            {
                if (_iD_Ressource != value)
                {
                    // Recorded before the field changes so the tracker holds the value as it was
                    // before this edit.
                    ChangeTracker.RecordOriginalValue("ID_Ressource", _iD_Ressource);
                    // During deserialization the key and the navigation property arrive in either
                    // order, so the reference is never dropped then.
                    if (!IsDeserializing)
                    {
                        // A loaded Ressource that no longer matches the new key is cleared so the
                        // reference and the foreign key cannot disagree; a matching one is kept.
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
        private string _dateiPfad;
        [DataMember]
        public string DateiPfad
        {
            get { return _dateiPfad; }
            set
            {
                if (_dateiPfad != value)
                {
                    _dateiPfad = value;
                    OnPropertyChanged("DateiPfad");
                }
            }
        }

        #endregion

        #region Navigation Properties
    	
    	private Ressource _ressource;
        [DataMember]
        public Ressource Ressource
        {
            get { return _ressource; }
            set
            {
                // Compares references, not equality, so assigning the same instance again records
                // no change and rewires no handlers.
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

        #region Primary Key

        /// <summary>
        /// True once any key property has been changed while tracked; an empty or null map means
        /// the key is unchanged.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return (this.PrimaryKeyChangeInfos != null && this.PrimaryKeyChangeInfos.Count > 0);
        }
		[DataMember]
		public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

        #endregion
        #region ChangeTracking

        #region INotifyPropertyChanged Members
    
        /// <summary>
        /// Raised when a property on this object has a new value.
        /// </summary>
		private event PropertyChangedEventHandler _propertyChanged;
		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }
    
        /// <summary>
        /// This method is called after a value has changed for a given property.
        /// When this method is called, the property value has changed.
        /// </summary>
        /// <param name="propertyName">The name of the property that changed.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Added and Deleted are kept as they are: an edit must not turn a pending insert or
            // delete into an update.
            if(ChangeTracker.State != ObjectState.Added && ChangeTracker.State != ObjectState.Deleted)
            {
                ChangeTracker.State = ObjectState.Modified;
            }
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    
        /// <summary>
        /// This method is called after a value has changed for a given navigation property.
        /// When this methos is called, the property value has been changed.
        /// </summary>
        /// <param name='propertyName'>The name of the navigation property that has changed.</param>
        /// <remarks>
        /// This method only calls the <see cref='INotifyPropertyChanged.PropertyChanged' /> event.
        /// It does not indicate any state change for the object.
        /// This is because a navigation property can be changed in three ways:
        /// <list type="number">
        /// <item><description>Reference Navigation Property with Foreign Keys: If the dependent object is not in a "deleted" state,
        /// a change in the navigation property results in the object state changing to <see cref='ObjectState.Modified'/>. If the dependent
        /// object is deleted then no change in object state occurs.</description></item>
        /// <item><description>Independent Association: Because the state of an independent association is stored in a different object,
        /// no change in object state occurs.</description></item>
        /// <item><description>Reference Navigation Property without Foreign Keys: Reference Navigation Properties without Foreign Keys are
        /// always independent associations, so no change in object state occurs.</description></item>
        /// <item><description>Collection Navigation Property: Because the object is the dependent end in an association, and the association
        /// is always saved to a separate object, the object itself does not change state. If the navigation property is on a deleted object,
        /// the association is in <see cref='ObjectState.Deleted'/> state, but the object is not.</description></item>
        /// </list>
        /// </remarks>
        protected virtual void OnNavigationPropertyChanged(string propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    
        #endregion
    
        #region IObjectWithChangeTracker Members
    
        /// <summary>
        /// Get the current <see cref='ChangeTracker'/> for this object.
        /// </summary>
		private ObjectChangeTracker _changeTracker;
		[DataMember]
        public ObjectChangeTracker ChangeTracker
        {
			get
			{
                if (_changeTracker == null)
				{
					_changeTracker = new ObjectChangeTracker();
					// The state-change handler is attached when the tracker is created lazily, so
					// deleting this document always clears its navigation property.
					_changeTracker.ObjectStateChanging += HandleObjectStateChanging;
				}
				return _changeTracker;
			}
			// The handler is moved from the old tracker to the new one, so a replaced tracker no
			// longer calls into this object and the new one does.
			set
			{
                // First, we remove any existing instance of the event listener we attached
                // when this object was initialized.
                if (_changeTracker != null)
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
				// Clearing Ressource on delete also detaches the cascade-delete handler from the
				// old Ressource.
				ClearNavigationProperties();
			}
		}
    	
		// This entity type is the dependent end in at least one association that performs cascade deletes.
		// This event handler will process notifications that occur when the principal end is deleted.
		internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
		{
			if(e.NewState == ObjectState.Deleted)
			{
				// Deleting the owning Ressource marks this document deleted as well.
				this.MarkAsDeleted();
			}
		}
        #endregion

        #endregion
        #region IsDeserializing
        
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
            // Tracking is switched on after deserialization, so changes made on the receiving side
            // are recorded from then on.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    
        #endregion

        #region Association Fixup

        protected virtual void ClearNavigationProperties()
        {
            Ressource = null;
        }
    
        private void FixupRessource(Ressource previousValue)
        {
            if (previousValue != null)
            {
                // The cascade handler is removed from the old Ressource so deleting that Ressource
                // no longer deletes this document.
                previousValue.ChangeTracker.ObjectStateChanging -= HandleCascadeDelete;
            }
            if (this.Ressource != null)
            {
                this.Ressource.ChangeTracker.ObjectStateChanging += HandleCascadeDelete; 
            }
        	// While deserializing, only the cascade handler is wired; the key and original values
        	// come from the serialized data and must not be overwritten.
        	if (IsDeserializing)
			{
				 return;
			}

			if (this.Ressource != null)
			{
				// Setting the reference also copies its key, so ID_Ressource follows Ressource; a
				// null Ressource leaves ID_Ressource unchanged.
				this.ID_Ressource = this.Ressource.ID;
			}
        
        	if(ChangeTracker.ChangeTrackingEnabled)
        	{
                // if the navigation property points to an entity with a different ChangeTracker or 
                // the entity was not added to an ObjectContext, then the entity is untracked, so stop tracking changes
                if( ChangeTracker.OriginalValues.ContainsKey("Ressource") 
                    && ChangeTracker.OriginalValues["Ressource"] == this.Ressource)
                {
                    ChangeTracker.OriginalValues.Remove("Ressource");
                }
                else 
                {
                    // Records the first previous reference as the original; later changes leave an
                    // existing entry in place.
                    ChangeTracker.RecordOriginalValue("Ressource", previousValue);
                }
                // A newly linked Ressource starts tracking too, so its own changes are recorded
                // along with this one's.
                if (this.Ressource != null && !this.Ressource.ChangeTracker.ChangeTrackingEnabled)
                {
                    this.Ressource.StartTracking();
                }
            }
        }

        #endregion

    }
}
