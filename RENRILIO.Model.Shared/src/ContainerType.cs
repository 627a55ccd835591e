/*
 * Holds one container type record as an entity that tracks its own changes for data-contract
 * serialization. Scalar setters go through OnPropertyChanged, which moves the shared ChangeTracker
 * to Modified and notifies listeners, and ID changes are also logged in PrimaryKeyChangeInfos. The
 * Container and ContainerCapacity collections are watched by fixup handlers that set each item's
 * ContainerType back-reference and, while tracking is on, record additions and removals.
 * Serialization callbacks suppress those fixups while a graph is read and switch tracking on once
 * it is complete.
 */
namespace RENRILIO.Model.Shared
{    
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;
    using System.Xml.Serialization;
    
    /// <summary>
    /// IsReference preserves object identity, so the cycles formed by items pointing back through
    /// ContainerType can be written and read; the KnownType entries let the serializer accept both
    /// item types inside the collections.
    /// </summary>
    [DataContract(IsReference=true)]
    [KnownType(typeof(Container))]
    [KnownType(typeof(ContainerCapacity))]
    public class ContainerType: IValidation, IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        #region Validation
        /// <summary>
        /// Checks nothing: every call returns a result with IsValidated true, whatever the property
        /// values.
        /// </summary>
        public ValidationResult Validate()
        {
            var result = new ValidationResult();
            result.IsValidated = true;
            return result;
        }
        #endregion
    
    	private int _iD;
    	private string _name;
    	private string _description;
    	private decimal? _defaultCapacity;
    	private string _manufacturer;
    	private TrackableCollection<Container> _container;
    	private TrackableCollection<ContainerCapacity> _containerCapacity;
    
    
    	public ContainerType()
    	{
    		// A new instance starts with an empty key-change log and a key already tagged with its
    		// entity set name.
    		PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
    		UniqueKey = new System.Data.Entity.Core.EntityKey();
    		UniqueKey.EntitySetName = "ContainerType";
    	}
    	
    	private System.Data.Entity.Core.EntityKey _uniqueKey;
    	[DataMember]
    	public System.Data.Entity.Core.EntityKey UniqueKey
    	{
    		get { return _uniqueKey; }
    		set { _uniqueKey = value; }
    	}
    
    	[DataMember]
    	public int ID
    	{
    		get { return _iD; }
    		set
    		{
    			if (_iD != value)
    			{
    				// Key changes are logged only while tracking is on and the entity is not
    				// Added; for an Added entity the ID just changes with no entry.
    				if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
    				{
    					if (PrimaryKeyChangeInfos == null)
    					{
    					    PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
    					}
    					PrimaryKeyChangeInfo primaryKeyChangeInfo = null; 
    					// The first change stores the pre-change value and later changes reuse
    					// that entry, so 5 to 7 to 9 leaves OriginalValue 5 and NewValue 9.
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
    
    	[DataMember]
    	public string Name
    	{
    		get { return _name; }
    		set
    		{
    			// Assigning an equal value does nothing, so the entity is not marked Modified and
    			// no event fires; the other scalar setters follow the same pattern.
    			if (_name != value)
    			{
    				_name = value;
    				OnPropertyChanged("Name");
    			}
    		}
    	}
    
    	[DataMember]
    	public string Description
    	{
    		get { return _description; }
    		set
    		{
    			if (_description != value)
    			{
    				_description = value;
    				OnPropertyChanged("Description");
    			}
    		}
    	}
    
    	[DataMember]
    	public decimal? DefaultCapacity
    	{
    		get { return _defaultCapacity; }
    		set
    		{
    			if (_defaultCapacity != value)
    			{
    				_defaultCapacity = value;
    				OnPropertyChanged("DefaultCapacity");
    			}
    		}
    	}
    
    	[DataMember]
    	public string Manufacturer
    	{
    		get { return _manufacturer; }
    		set
    		{
    			if (_manufacturer != value)
    			{
    				_manufacturer = value;
    				OnPropertyChanged("Manufacturer");
    			}
    		}
    	}
    
    	[DataMember]
    	public TrackableCollection<Container> Container
    	{
    		get
    		{
    			// Created on first read with its fixup handler attached, so items added to a
    			// never-assigned collection still get their back-reference.
    			if (_container == null)
    			{
    				_container = new TrackableCollection<Container>();
    				_container.CollectionChanged += FixupContainer;
    			}
    			return _container;
    		}
    		set
    		{
    			if (!ReferenceEquals(_container, value))
    			{
    				// Items already inside a replacement collection never pass through
    				// FixupContainer, so swapping the collection is refused while tracking is on
    				// and must happen before tracking starts.
    				if (ChangeTracker.ChangeTrackingEnabled)
    				{
    					throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
    				}
    	
    				// The handler moves from the old collection to the new one, so the detached
    				// collection no longer updates this entity.
    				if (_container != null)
    				{
    					_container.CollectionChanged -= FixupContainer;
    				}
    				_container = value;
    				if (_container != null)
    				{
    					_container.CollectionChanged += FixupContainer;
    				}
    				// The navigation variant notifies listeners without changing the entity's
    				// state.
    				OnNavigationPropertyChanged("Container");
    			}
    		}
    	}
    
    	[DataMember]
    	public TrackableCollection<ContainerCapacity> ContainerCapacity
    	{
    		get
    		{
    			if (_containerCapacity == null)
    			{
    				_containerCapacity = new TrackableCollection<ContainerCapacity>();
    				_containerCapacity.CollectionChanged += FixupContainerCapacity;
    			}
    			return _containerCapacity;
    		}
    		set
    		{
    			if (!ReferenceEquals(_containerCapacity, value))
    			{
    				if (ChangeTracker.ChangeTrackingEnabled)
    				{
    					throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
    				}
    	
    				if (_containerCapacity != null)
    				{
    					_containerCapacity.CollectionChanged -= FixupContainerCapacity;
    				}
    				_containerCapacity = value;
    				if (_containerCapacity != null)
    				{
    					_containerCapacity.CollectionChanged += FixupContainerCapacity;
    				}
    				OnNavigationPropertyChanged("ContainerCapacity");
    			}
    		}
    	}
    
    	public bool IsPrimaryKeyUpdated()
    	{
    		// True as soon as one entry exists; entries are not removed here, so an ID changed
    		// from 5 to 7 and back to 5 still reports true with NewValue 5.
    		return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
    	}
    	
    	private Dictionary<string, PrimaryKeyChangeInfo> _primaryKeyChangeInfos;
    	[DataMember]
    	public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos
    	{
    		get { return _primaryKeyChangeInfos; }
    		set { _primaryKeyChangeInfos = value; }
    	}
    
    	#region INotifyPropertyChanged Members
    
    	protected virtual void OnPropertyChanged(String propertyName)
    	{
    		// Added and Deleted are kept, so editing a new or deleted entity does not turn it into
    		// Modified; any other state becomes Modified.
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
    
    	event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
    	{
    		add { _propertyChanged += value; }
    		remove { _propertyChanged -= value; }
    	}
    
    	private event PropertyChangedEventHandler _propertyChanged;
    
    	#endregion
    
	#region ChangeTracking
    
	private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
	{
		// Only a change to Deleted has an effect; every other state change leaves both navigation
		// collections as they are.
		if (e.NewState == ObjectState.Deleted)
		{
			ClearNavigationProperties();
		}
	}
    
	private ObjectChangeTracker _changeTracker;
    
    [DataMember]
	public ObjectChangeTracker ChangeTracker
	{
		get
		{
			// Created lazily with the state handler attached; every setter reads it, so assigning
			// any property creates the tracker.
			if (_changeTracker == null)
			{
				_changeTracker = new ObjectChangeTracker();
				_changeTracker.ObjectStateChanging += HandleObjectStateChanging;
			}
			return _changeTracker;
		}
		set
		{
			// The old tracker is unhooked so its state changes no longer clear this entity's
			// collections, and an assigned tracker, including a deserialized one, gets the
			// handler.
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
   
	#endregion

	#region Serialization Handling
    
    private bool _isDeserializing = false;
	protected bool IsDeserializing 
	{
		get { return _isDeserializing; }
		private set { _isDeserializing = value; }
	}
	
	[OnDeserializing()]
	public void OnDeserializingMethod(StreamingContext context) 
	{
	    // Set before members are read, so fixups triggered while the collections are filled return
	    // early.
	    IsDeserializing = true;
	}
	
	[OnDeserialized()]
	public void OnDeserializedMethod(StreamingContext context) 
	{
	    IsDeserializing = false;
	   	// Tracking starts only after every member has been read, so the deserialized values are
	   	// not logged as changes.
	   	ChangeTracker.ChangeTrackingEnabled = true;
	}

	#endregion
	
	#region Association Fixup
    
    protected virtual void ClearNavigationProperties()
    {
        Container.Clear();
        ContainerCapacity.Clear();
    }
    
    private void FixupContainer(object sender, NotifyCollectionChangedEventArgs e)
    {
        // No back-reference is set and nothing is recorded while a graph is being read.
        if (IsDeserializing)
        {
            return;
        }
    
        if (e.NewItems != null)
        {
            foreach (Container item in e.NewItems)
            {
                // Each added item is pointed at this type; when this entity is tracked, an
                // untracked item starts tracking before the addition is recorded.
                item.ContainerType = this;
                if (ChangeTracker.ChangeTrackingEnabled)
                {
                    if (!item.ChangeTracker.ChangeTrackingEnabled)
                    {
                        item.StartTracking();
                    }
                    ChangeTracker.RecordAdditionToCollectionProperties("Container", item);
                }
            }
        }
    
        if (e.OldItems != null)
        {
            foreach (Container item in e.OldItems)
            {
                // The back-reference is cleared only if it still points here, so an item already
                // moved to another container type keeps its new owner.
                if (ReferenceEquals(item.ContainerType, this))
                {
                    item.ContainerType = null;
                }
                if (ChangeTracker.ChangeTrackingEnabled)
                {
                    ChangeTracker.RecordRemovalFromCollectionProperties("Container", item);
                }
            }
        }
    }
    
    private void FixupContainerCapacity(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (IsDeserializing)
        {
            return;
        }
    
        if (e.NewItems != null)
        {
            foreach (ContainerCapacity item in e.NewItems)
            {
                item.ContainerType = this;
                if (ChangeTracker.ChangeTrackingEnabled)
                {
                    if (!item.ChangeTracker.ChangeTrackingEnabled)
                    {
                        item.StartTracking();
                    }
                    ChangeTracker.RecordAdditionToCollectionProperties("ContainerCapacity", item);
                }
            }
        }
    
        if (e.OldItems != null)
        {
            foreach (ContainerCapacity item in e.OldItems)
            {
                // As with containers, a capacity reassigned to another type keeps that reference,
                // while the removal is still recorded here.
                if (ReferenceEquals(item.ContainerType, this))
                {
                    item.ContainerType = null;
                }
                if (ChangeTracker.ChangeTrackingEnabled)
                {
                    ChangeTracker.RecordRemovalFromCollectionProperties("ContainerCapacity", item);
                }
            }
        }
    }

	#endregion
    
    }
}
