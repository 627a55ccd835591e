/*
 * Holds a status with an integer key, a name, an optional colour number and three optional flags,
 * plus the collection of its Status_Historie entries. Primitive setters go through
 * OnPropertyChanged, which moves the shared ObjectChangeTracker to Modified and raises
 * PropertyChanged, and key edits are logged in PrimaryKeyChangeInfos. The Status_Historie
 * collection is created lazily and watched by FixupStatus_Historie, which sets each entry's Status
 * back-reference and records additions and removals with the tracker. Deserialization callbacks
 * toggle IsDeserializing so that these fixups stay idle while the graph is being read, and
 * Validate checks the Name length.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity.Core;
    using System.Runtime.Serialization;
    using System.ComponentModel;

    /// <summary>
    /// KnownType lets the serializer accept Status_Historie items in the collection, and
    /// IsReference keeps the entry-to-status back-references as shared objects.
    /// </summary>
    [KnownType(typeof(Status_Historie))]
    [DataContract(IsReference = true)]
    public class Status : IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated, IValidation
    {
        #region Constructor

        public Status()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "Status";
        }

        #endregion

        #region Primitive Properties
    
        [DataMember]
        public int ID
        {
            get { return _iD; }
            set
            {
                if (_iD != value)
                {
                	// Only tracked entities that are not Added log key changes, and the first
                	// change fixes OriginalValue: ID 3 set to 4 and then to 8 leaves OriginalValue
                	// 3 and NewValue 8.
                	if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                	{						
						if (PrimaryKeyChangeInfos == null) { PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>(); }
						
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
				
                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        [DataMember]
        public string Name
        {
            get { return _name; }
            set
            {
                // String inequality compares content, so assigning an equal string does not mark
                // the status Modified.
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        private string _name;
    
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
        private Nullable<int> _farbe;
    
        [DataMember]
        public Nullable<bool> Schreibgeschuetzt
        {
            get { return _schreibgeschuetzt; }
            set
            {
                if (_schreibgeschuetzt != value)
                {
                    _schreibgeschuetzt = value;
                    OnPropertyChanged("Schreibgeschuetzt");
                }
            }
        }
        private Nullable<bool> _schreibgeschuetzt;
    
        [DataMember]
        public Nullable<bool> Systemstatus
        {
            get { return _systemstatus; }
            set
            {
                if (_systemstatus != value)
                {
                    _systemstatus = value;
                    OnPropertyChanged("Systemstatus");
                }
            }
        }
        private Nullable<bool> _systemstatus;
    
        [DataMember]
        public Nullable<bool> RMStatus
        {
            get { return _rMStatus; }
            set
            {
                if (_rMStatus != value)
                {
                    _rMStatus = value;
                    OnPropertyChanged("RMStatus");
                }
            }
        }
        private Nullable<bool> _rMStatus;

        #endregion

        #region Navigation Properties
    
        [DataMember]
        public TrackableCollection<Status_Historie> Status_Historie
        {
            get
            {
                // Created on first read and wired to FixupStatus_Historie at once, so items added
                // to a fresh status are fixed up like any others.
                if (_status_Historie == null)
                {
                    _status_Historie = new TrackableCollection<Status_Historie>();
                    _status_Historie.CollectionChanged += FixupStatus_Historie;
                }
                return _status_Historie;
            }
            set
            {
                if (!ReferenceEquals(_status_Historie, value))
                {
                    // The collection can be replaced only while tracking is off, for example
                    // during deserialization; with tracking on, this throws
                    // InvalidOperationException and the caller must add or remove items instead.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }

                    // The fixup handler moves from the old collection to the new one, so changes
                    // to a discarded collection no longer touch this status.
                    if (_status_Historie != null)
                    {
                        _status_Historie.CollectionChanged -= FixupStatus_Historie;
                    }
                    _status_Historie = value;
                    if (_status_Historie != null)
                    {
                        _status_Historie.CollectionChanged += FixupStatus_Historie;
                    }
                    OnNavigationPropertyChanged("Status_Historie");
                }
            }
        }
        private TrackableCollection<Status_Historie> _status_Historie;

        #endregion


		#region Association Methods
		
		public bool IsPrimaryKeyUpdated()
		{
			return (PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0);
		}

		[DataMember]
		public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get;set; }

        [DataMember]
        public EntityKey UniqueKey { get; set;}
        #endregion

        #region ChangeTracking

        #region Change Tracking Methods

        /// <summary>
        /// This method is called when a property is changed on an object graph. This allows code to be injected in to the change
        /// tracking at specific moments whilst changes are being recorded.
        /// </summary>
        /// <param name="propertyName">The name of the property that was changed</param>
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Added and Deleted stay as they are; any other state becomes Modified, so edits to a
            // stored status are written as updates.
            if (ChangeTracker.State != ObjectState.Added && ChangeTracker.State != ObjectState.Deleted)
            {
                ChangeTracker.State = ObjectState.Modified;
            }
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Explicit implementation: handlers attach only through an INotifyPropertyChanged
        /// reference.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }
        private event PropertyChangedEventHandler _propertyChanged;
    	
        [DataMember]
		public ObjectChangeTracker ChangeTracker
		{
			get 
			{ 
				// Lazy creation means the getter never returns null; each new tracker is wired to
				// HandleObjectStateChanging so that a pending delete clears the collection.
				if(_changeTracker == null)				
				{
					_changeTracker = new ObjectChangeTracker();
					_changeTracker.ObjectStateChanging += HandleObjectStateChanging;
				}			
				return _changeTracker; 
			}
			set
			{
				// The handler is moved to the new tracker so that only the current tracker's state
				// changes reach this entity.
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

        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {	
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
        
        #endregion

        #region Serialization

        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;            
        }

        /// <summary>
        /// Fixups resume and tracking is switched on only after the whole graph, including the
        /// collection, has been read.
        /// </summary>
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }

        protected bool IsDeserializing { get; private set; }
        #endregion

        #region Collection Fixup

        /// <summary>
        /// Clearing goes through the collection itself, so FixupStatus_Historie sees the change
        /// that the collection raises.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
            Status_Historie.Clear();
        }

        /// <summary>
        /// Skipped during deserialization, because the items then already carry their Status and
        /// loading must not be recorded as additions.
        /// </summary>
        private void FixupStatus_Historie(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }

            if (e.NewItems != null)
            {
                foreach (Status_Historie item in e.NewItems)
                {
                    // Adding an item sets its back-reference, so adding to the collection and
                    // setting the item's Status give the same graph.
                    item.Status = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        // An added item is brought under tracking before its addition is recorded,
                        // so later edits to it are recorded too.
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Status_Historie", item);
                    }
                }
            }

            if (e.OldItems != null)
            {
                foreach (Status_Historie item in e.OldItems)
                {
                    // The back-reference is cleared only if it still points here; an item already
                    // moved to another Status keeps its new owner.
                    if (ReferenceEquals(item.Status, this))
                    {
                        item.Status = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Status_Historie", item);
                    }
                }
            }
        }

        #endregion

        #endregion

        #region Validation

        public ValidationResult Validate()
        {
            var result = new ValidationResult();

            // Name must be non-empty and at most 50 characters: null, "" or 51 characters add
            // error RS001, while exactly 50 passes.
            if (!(!string.IsNullOrEmpty(this.Name) && this.Name.Length <= 50))
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("RS001", "Name ist ungültig!"));
            }

            return result;
        }

        #endregion


    }
}
