namespace RENRILIO.Model.Shared
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.Serialization;
    using RENRILIO.Model.Shared;
    
    
    /// <summary>
    /// An object representation of the Status_Historie Element.
    /// </summary>
    [DataContract(IsReference=true)]
    [KnownType(typeof(Ressource))]
    [KnownType(typeof(Status))]
    public partial class Status_Historie : IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// Same start state as the other entities: an empty key-change map and a key bound only to
        /// its entity set.
        /// </summary>
        public Status_Historie()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "Status_Historie";
        }

        #region Primitive Properties
        private System.Data.Entity.Core.EntityKey _UniqueKey;
    
        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey
        {
        	get { return _UniqueKey; }
        	set { _UniqueKey = value; }
        }
        
        private int _iD;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public int ID
        {
            get { return _iD; }
            set
            {
                if (_iD != value)
                {
    				// As in the ID setter of Wartungsart, key changes are recorded only for
    				// tracked entities that are not Added.
    				if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
    				{
    					if (PrimaryKeyChangeInfos == null)
    					{
    						PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
    					}
    					PrimaryKeyChangeInfo changeInfo = null;
    					if (PrimaryKeyChangeInfos.ContainsKey("ID"))
    					{
    						changeInfo = PrimaryKeyChangeInfos["ID"];
    					} 
    					else 
    					{
    						changeInfo = new PrimaryKeyChangeInfo();
    						changeInfo.PropertyName = "ID";
    						changeInfo.OriginalValue = _iD;
    						PrimaryKeyChangeInfos.Add("ID", changeInfo);
    					}
    					changeInfo.NewValue = value;
    				}
                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD_Ressource;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public int ID_Ressource
        {
            get { return _iD_Ressource; }
            set
            {
                if (_iD_Ressource != value)
                {
                    // The original foreign key is recorded before it is overwritten so the tracker
                    // can still report the stored value.
                    ChangeTracker.RecordOriginalValue("ID_Ressource", _iD_Ressource);
                    // Skipped during deserialization, where the key and the reference may arrive
                    // in any order.
                    if (!IsDeserializing)
                    {
                        // A loaded Ressource whose ID no longer matches the new key is dropped so
                        // the reference and the key cannot disagree; e.g. Ressource.ID 5 and a new
                        // ID_Ressource of 7 clears Ressource.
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
        private int _iD_Status;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public int ID_Status
        {
            get { return _iD_Status; }
            set
            {
                if (_iD_Status != value)
                {
                    ChangeTracker.RecordOriginalValue("ID_Status", _iD_Status);
                    if (!IsDeserializing)
                    {
                        // Same rule as ID_Ressource: a Status whose ID differs from the new key is
                        // released.
                        if (Status != null && Status.ID != value)
                        {
                            Status = null;
                        }
                    }
                    _iD_Status = value;
                    OnPropertyChanged("ID_Status");
                }
            }
        }
        private System.DateTime _start;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public System.DateTime Start
        {
            get { return _start; }
            set
            {
                if (_start != value)
                {
                    _start = value;
                    OnPropertyChanged("Start");
                }
            }
        }
        private System.DateTime _ende;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public System.DateTime Ende
        {
            get { return _ende; }
            set
            {
                // Start and Ende are not checked against each other here, so Ende before Start is
                // accepted.
                if (_ende != value)
                {
                    _ende = value;
                    OnPropertyChanged("Ende");
                }
            }
        }
        private string _statusEingeleitetVomWerker_;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public string StatusEingeleitetVomWerker_
        {
            get { return _statusEingeleitetVomWerker_; }
            set
            {
                if (_statusEingeleitetVomWerker_ != value)
                {
                    _statusEingeleitetVomWerker_ = value;
                    OnPropertyChanged("StatusEingeleitetVomWerker_");
                }
            }
        }
        private string _kommentar;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public string Kommentar
        {
            get { return _kommentar; }
            set
            {
                if (_kommentar != value)
                {
                    _kommentar = value;
                    OnPropertyChanged("Kommentar");
                }
            }
        }
        private Nullable<int> _iD_Benutzer;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<int> ID_Benutzer
        {
            get { return _iD_Benutzer; }
            set
            {
                if (_iD_Benutzer != value)
                {
                    _iD_Benutzer = value;
                    OnPropertyChanged("ID_Benutzer");
                }
            }
        }
        
        #endregion
        #region Navigation Properties
        
        private Ressource _ressource;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Ressource Ressource
        {
            get
            {
                return _ressource;
            }
            set
            {
                // Compared by reference, so assigning an equal but different instance still runs
                // the fixup.
                if (!ReferenceEquals(_ressource, value))
                {
                    // The previous value is passed to the fixup so handlers and the original value
                    // can be moved from the old reference.
                    var previousValue = _ressource;
                    _ressource = value;
                    FixupRessource(previousValue);
                    OnNavigationPropertyChanged("Ressource");
                }
            }
        }
        
        private Status _status;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Status Status
        {
            get
            {
                return _status;
            }
            set
            {
                if (!ReferenceEquals(_status, value))
                {
                    var previousValue = _status;
                    _status = value;
                    FixupStatus(previousValue);
                    OnNavigationPropertyChanged("Status");
                }
            }
        }

		public bool IsPrimaryKeyUpdated()
		{
			return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
		}

		private Dictionary<string, PrimaryKeyChangeInfo> _PrimaryKeyChangeInfos;
		/// <summary>
		/// This dictionary stores the original value, as used on the client, and a new value that is set by the service.  This is useful
		/// when a primary key value may be updated by business logic on the service side or in a related entity, so you can update
		/// relationships on the client. This dictionary is intended for PK changes that occur on insert of a new entity.
		/// 
		/// If the object on the client is Modified and sent to the service, you should just change the PK which will set the entity to
		/// Added and send it as an Insert operation.
		/// </summary>
		[DataMember]
		public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos
		{
			get { return _PrimaryKeyChangeInfos; }
			set { _PrimaryKeyChangeInfos = value; }
		}
        
        #endregion
        #region ChangeTracking

        private ObjectChangeTracker _changeTracker;
		#region INotifyPropertyChanged
        /// <summary>
        /// No Metadata Documentation available.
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
        /// No Metadata Documentation available.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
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
        event PropertyChangedEventHandler _propertyChanged;
		#endregion
		

		[DataMember]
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


		private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
		{
			if (e.NewState == ObjectState.Deleted)
			{
				ClearNavigationProperties();
			}
		}

		/// <summary>
		/// Marks this entity as deleted when the related Ressource is marked as deleted.
		/// </summary>
		internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
		{
			if (e.NewState == ObjectState.Deleted)
			{
				this.MarkAsDeleted();
			}
		}
		protected bool IsDeserializing { get; private set; }
		/// <summary>
		/// This method is called during the object deserialization process.
		/// Its purpose is to put the object into a correct initial state.
		/// </summary>
		[OnDeserializing]
		public void OnDeserializingMethod(StreamingContext context)
		{
			IsDeserializing = true;
		}
		/// <summary>
		/// This method is called after the object has been deserialized.
		/// It ends the deserialization state and enables change tracking.
		/// </summary>
		[OnDeserialized]
		public void OnDeserializedMethod(StreamingContext context)
		{   
			IsDeserializing = false;
			ChangeTracker.ChangeTrackingEnabled = true;
		}
		/// <summary>
		/// This method is called when the corresponding entity is marked as deleted.
		/// It clears the navigation properties.
		/// </summary>
		protected virtual void ClearNavigationProperties()
		{
			// Clearing through the properties runs the fixups, which detach the cascade handler
			// and remove this entry from the Status collection.
			Ressource = null;
			Status = null;
		}
        #endregion

        #region Association Fixup
        
        private void FixupRessource(Ressource previousValue)
        {
    		// The cascade handler is moved before the deserialization check, so it is attached
    		// even for deserialized graphs.
    		if (previousValue != null)
    		{
    			previousValue.ChangeTracker.ObjectStateChanging -= HandleCascadeDelete;
    		}
    		
    		if (Ressource != null)
    		{
    			Ressource.ChangeTracker.ObjectStateChanging += HandleCascadeDelete;
    		}
    
    		if (IsDeserializing)
            {
                return;
            }
    
            // The foreign key follows the new reference; setting it to null leaves ID_Ressource
            // unchanged.
            if (Ressource != null)
            {
                ID_Ressource = Ressource.ID;
            }
    
    		if (ChangeTracker.ChangeTrackingEnabled)
    		{
    			// If the reference returns to its recorded original, the record is removed so the
    			// relationship no longer counts as changed.
    			if (ChangeTracker.OriginalValues.ContainsKey("Ressource")
    				&& ChangeTracker.OriginalValues["Ressource"] == Ressource)
    			{
    				ChangeTracker.OriginalValues.Remove("Ressource");
    			}
    			else
    			{
    				// Otherwise only the first previous value is kept, assuming
    				// RecordOriginalValue does not overwrite an existing entry.
    				ChangeTracker.RecordOriginalValue("Ressource", previousValue);
    			}
    			// A newly linked Ressource starts tracking so its own changes are recorded too.
    			if (Ressource != null && !Ressource.ChangeTracker.ChangeTrackingEnabled)
    			{
    				Ressource.StartTracking();
    			}
    		}
        }
        
        private void FixupStatus(Status previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            // The entry is removed from the old Status side so it appears in only one Status
            // collection.
            if (previousValue != null && previousValue.Status_Historie.Contains(this))
            {
                previousValue.Status_Historie.Remove(this);
            }
    
            if (Status != null)
            {
                // Checked before adding so the reverse fixup triggered by Add does not insert this
                // entry twice.
                if (!Status.Status_Historie.Contains(this))
                {
                    Status.Status_Historie.Add(this);
                }
    
                // Assigned after the collection update; the ID_Status setter then sees a matching
                // Status and keeps the reference.
                ID_Status = Status.ID;
            }
    
    		if (ChangeTracker.ChangeTrackingEnabled)
    		{
    			if (ChangeTracker.OriginalValues.ContainsKey("Status")
    				&& ChangeTracker.OriginalValues["Status"] == Status)
    			{
    				ChangeTracker.OriginalValues.Remove("Status");
    			}
    			else
    			{
    				ChangeTracker.RecordOriginalValue("Status", previousValue);
    			}
    			if (Status != null && !Status.ChangeTracker.ChangeTrackingEnabled)
    			{
    				Status.StartTracking();
    			}
    		}
        }
        
        #endregion


    }
}
