namespace RENRILIO.Model.Shared
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using RENRILIO.Model.Shared;
    
    
    /// <summary>
    /// An object representation of the Wartungsart Element.
    /// </summary>
    [DataContract(IsReference=true)]
    [KnownType(typeof(Wartung))]
    public partial class Wartungsart : IValidation, IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// The key dictionary is created up front so the ID setter and IsPrimaryKeyUpdated start
        /// from an empty, non-null map.
        /// </summary>
        public Wartungsart()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            // Only the entity set name is filled in; the key values stay unset here.
            UniqueKey.EntitySetName = "Wartungsart";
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
                // Setting the same value is a no-op, so it neither marks the entity Modified nor
                // raises PropertyChanged.
                if (_iD != value)
                {
    				// Key changes are recorded only for tracked entities that are not Added; a new
    				// entity may change its key freely.
    				if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
    				{
    					if (PrimaryKeyChangeInfos == null)
    					{
    						PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
    					}
    					PrimaryKeyChangeInfo changeInfo = null;
    					// The first change stores the original key; later changes only overwrite
    					// NewValue, so OriginalValue always holds the value before the first
    					// change.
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
        private string _name;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public string Name
        {
            get { return _name; }
            set
            {
                // Ordinal string comparison; a change in case alone still counts as a change.
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        private Nullable<int> _farbe;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<int> Farbe
        {
            get { return _farbe; }
            set
            {
                if (_farbe != value)
                {
                    _farbe = value;
                    OnPropertyChanged("Farbe");
                }
            }
        }
        
        #endregion
        #region Navigation Properties
        
        private TrackableCollection<Wartung> _wartung;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public TrackableCollection<Wartung> Wartung
        {
            get
            {
                // Created lazily so the fixup handler is always attached before the first item can
                // be added.
                if (_wartung == null)
                {
                    _wartung = new TrackableCollection<Wartung>();
    				_wartung.CollectionChanged += FixupWartung;
                }
                return _wartung;
            }
            set
            {
                if (!ReferenceEquals(_wartung, value))
                {
    				// Replacing the collection while tracking is on would bypass the recorded
    				// additions and removals, so it is refused.
    				if (ChangeTracker.ChangeTrackingEnabled)
    				{
    					throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
    				}
    
    				// The handler is moved from the old collection to the new one so removed
    				// collections no longer fix up this entity.
    				if (_wartung != null)
                    {
                        _wartung.CollectionChanged -= FixupWartung;
                    }
                    _wartung = value;
                    if (_wartung != null)
                    {
                        _wartung.CollectionChanged += FixupWartung;
                    }
                    OnNavigationPropertyChanged("Wartung");
                }
            }
        }

		/// <summary>
		/// True once any key change has been recorded; an empty or null map means no key was
		/// changed.
		/// </summary>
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
            // Added and Deleted states are kept, so editing a new or deleted entity never turns it
            // into Modified.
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
				// Created lazily so the state-change handler is always attached, even for entities
				// built without a tracker.
				if (_changeTracker == null)
				{
					_changeTracker = new ObjectChangeTracker();
					_changeTracker.ObjectStateChanging += HandleObjectStateChanging;
				}
				return _changeTracker;
			}
			set
			{
				// Detaching from the old tracker keeps a replaced tracker from still clearing this
				// entity's navigation properties on delete.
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
			// Navigation properties are cleared only when the entity is about to become Deleted.
			if (e.NewState == ObjectState.Deleted)
			{
				ClearNavigationProperties();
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
			// Tracking is switched on only after all members are read, so restoring values does
			// not itself count as changes.
			ChangeTracker.ChangeTrackingEnabled = true;
		}
		/// <summary>
		/// This method is called when the corresponding entity is marked as deleted.
		/// It clears the navigation properties.
		/// </summary>
		protected virtual void ClearNavigationProperties()
		{
			// Clearing raises CollectionChanged, so each removed item gets its back-reference
			// reset and the removal recorded.
			Wartung.Clear();
		}
        #endregion

        #region Association Fixup
        
        private void FixupWartung(object sender, NotifyCollectionChangedEventArgs e)
        {
    		// During deserialization both sides arrive already linked, so no back-references or
    		// change records are made.
    		if (IsDeserializing)
    		{
    			return;
    		}
    		
            if (e.NewItems != null)
            {
    			foreach (Wartung item in e.NewItems)
    			{
    				// The back-reference is set before tracking so the item points to this entity
    				// when it is recorded.
    				item.Wartungsart = this;
    				if (ChangeTracker.ChangeTrackingEnabled)
    				{
    					// An untracked item starts tracking once it joins a tracked collection.
    					if (!item.ChangeTracker.ChangeTrackingEnabled)
    					{
     						item.StartTracking();
    					}
    					ChangeTracker.RecordAdditionToCollectionProperties("Wartung", item);
    				}
    			}
            }
    
            if (e.OldItems != null)
            {
    			foreach (Wartung item in e.OldItems)
    			{
    				// Only a back-reference to this entity is reset; an item already moved
    				// elsewhere keeps its new owner.
    				if (ReferenceEquals(item.Wartungsart, this))
    				{
    					item.Wartungsart = null;
    				}
    				if (ChangeTracker.ChangeTrackingEnabled)
    				{
    					ChangeTracker.RecordRemovalFromCollectionProperties("Wartung", item);
    				}
    			}
            }
        }
        
        #endregion


    }
}

namespace RENRILIO.Model.Shared
{
    using System;
    using System.Collections.Generic;

    ///<summary>
    /// No Metadata Documentation available.
    ///</summary>
    public partial class Wartungsart : IValidation
    {
        public ValidationResult Validate()
        {
            ValidationResult validationResult = new ValidationResult();
			// Überprüfung von Name
			if (!(!string.IsNullOrEmpty(Name) && Name.Length <= 50))
			{
				// Each failed rule sets IsValidated to false and adds a message; no exception is
				// thrown.
				validationResult.IsValidated = false;
				validationResult.ValidationMessages.Add(new ValidationError("MCK001", "Name ist ungülitg!"));
			}

            return validationResult;
        }
    }
}
