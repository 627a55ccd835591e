/*
 * Two self-tracking entity classes that carry their own change state through data-contract
 * serialization. Property setters compare old and new values, record original values or key
 * changes in a lazily created ObjectChangeTracker, and move the entity to Modified unless it is
 * Added or Deleted. Navigation setters and collection events run fixup methods that copy the
 * related entity's ID into the foreign-key property and mirror membership onto the other side. The
 * deserialization callbacks bracket the serializer's writes so fixups stay idle until every field
 * is filled, then switch tracking on. Moving a tracker to Deleted clears the navigation
 * properties.
 */
#pragma warning disable 1591

namespace RENRILIO.Model.Shared
{
	using System;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using System.Data;
	using System.Data.Entity;
	using System.Data.Entity.Core.EntityClient;
	using System.Linq;
	using System.Runtime.Serialization;

	#region Entities

	/// <summary>
	/// No Metadata Documentation available.
	/// </summary>
	[DataContract(IsReference = true)]
	[KnownType(typeof(Mapping_DefOrderStep_Ressource))]
	[KnownType(typeof(Typ))]
	[KnownType(typeof(Buchungssatz_Produktion))]
	public class Ressource : IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated, IValidation
	{
		private int _iD;
		private int _iD_Typ;
		private Nullable<int> _variante;
		private string _name;
		private string _freitext;
		private Nullable<byte> _erfassungsrelevant;
		private string _nummer;
		private string _seriennummer;
		private Nullable<bool> _statusWieHauptressource;
		private Typ _typ;
		/// <summary>
		/// Created by the property getter on first access, so it is never read as null through the
		/// property.
		/// </summary>
		private TrackableCollection<Buchungssatz_Produktion> _buchungssatz_Produktion;
		private TrackableCollection<Mapping_DefOrderStep_Ressource> _mapping_DefOrderStep_Ressource;
		private ObjectChangeTracker _changeTracker;

		/// <summary>
		/// PrimaryKeyChangeInfos starts empty, so IsPrimaryKeyUpdated is false until ID changes
		/// under tracking; the UniqueKey gets only its entity set name here.
		/// </summary>
		public Ressource()
		{
			PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
			UniqueKey = new System.Data.Entity.Core.EntityKey();
			UniqueKey.EntitySetName = "Ressource";
		}

		#region Primitive Properties
	
		[DataMember]
		public System.Data.Entity.Core.EntityKey UniqueKey { get; set; }
		
		
		[DataMember]
		public int ID
		{
			get { return _iD; }
			set
			{
				if (_iD != value)
				{
					// Key changes are recorded only while tracking is on and the entity is not
					// Added, since an entity that is still Added has no stored key to rewrite.
					if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
				    {
						if(this.PrimaryKeyChangeInfos == null)
						    this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
						
						PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
				    	// Only the first change stores OriginalValue; later ones overwrite
				    	// NewValue. Example: ID 5 to 7 to 9 leaves OriginalValue 5 and NewValue 9,
				    	// and setting it back to 5 keeps the entry with both values 5.
				    	if(PrimaryKeyChangeInfos.ContainsKey("ID"))
				         {
				    		primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID"];
				    	}
				    	else
						{
						   primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
						   primaryKeyChangeInfo.PropertyName = "ID";
						   primaryKeyChangeInfo.OriginalValue = _iD;
						   this.PrimaryKeyChangeInfos.Add("ID", primaryKeyChangeInfo);
				        }

						
						primaryKeyChangeInfo.NewValue = value;
					}
					// OnPropertyChanged also moves the tracker state to Modified, whether or not
					// tracking is enabled.
					_iD = value;
					OnPropertyChanged("ID");
				}
			}
		}
		
		[DataMember]
		public int ID_Typ
		{
			get { return _iD_Typ; }
			set
			{
				if (_iD_Typ != value)
				{
					// The old key goes to the tracker before the field changes.
					ChangeTracker.RecordOriginalValue("ID_Typ", _iD_Typ);
					// The check against Typ is skipped while deserializing, so the order in which
					// the serializer writes members cannot drop the reference.
					if (!IsDeserializing)
					{
						// A key that no longer matches the loaded Typ drops it. Example: Typ.ID 3
						// and ID_Typ set to 4 sets Typ to null, whose fixup leaves the key alone,
						// and ID_Typ then becomes 4.
						if (this.Typ != null && this.Typ.ID != value)
						{
							this.Typ = null;
						}
					}
					_iD_Typ = value;
					OnPropertyChanged("ID_Typ");
				}
			}
		}
		
		/// <summary>
		/// Plain scalars record no original value; they only mark Modified and notify. Nullable
		/// comparison treats two nulls as equal, so null to null raises nothing.
		/// </summary>
		[DataMember]
		public Nullable<int> Variante
		{
			get { return _variante; }
			set
			{
				if (_variante != value)
				{
					_variante = value;
					OnPropertyChanged("Variante");
				}
			}
		}
		
		[DataMember]
		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					_name = value;
					OnPropertyChanged("Name");
				}
			}
		}
		
		[DataMember]
		public string Freitext
		{
			get { return _freitext; }
			set
			{
				if (_freitext != value)
				{
					_freitext = value;
					OnPropertyChanged("Freitext");
				}
			}
		}
		
		[DataMember]
		public Nullable<byte> Erfassungsrelevant
		{
			get { return _erfassungsrelevant; }
			set
			{
				if (_erfassungsrelevant != value)
				{
					_erfassungsrelevant = value;
					OnPropertyChanged("Erfassungsrelevant");
				}
			}
		}
		
		[DataMember]
		public string Nummer
		{
			get { return _nummer; }
			set
			{
				if (_nummer != value)
				{
					_nummer = value;
					OnPropertyChanged("Nummer");
				}
			}
		}
		
		[DataMember]
		public string Seriennummer
		{
			get { return _seriennummer; }
			set
			{
				if (_seriennummer != value)
				{
					_seriennummer = value;
					OnPropertyChanged("Seriennummer");
				}
			}
		}
		
		[DataMember]
		public Nullable<bool> StatusWieHauptressource
		{
			get { return _statusWieHauptressource; }
			set
			{
				if (_statusWieHauptressource != value)
				{
					_statusWieHauptressource = value;
					OnPropertyChanged("StatusWieHauptressource");
				}
			}
		}

		#endregion

		#region Navigation Properties
	
		/// <summary>
		/// Compared by reference, so assigning a distinct but equal Typ still runs the fixup.
		/// </summary>
		[DataMember]
		public Typ Typ
		{
			get { return _typ; }
			set
			{
				if (!ReferenceEquals(_typ, value))
				{
					var previousValue = _typ;
					_typ = value;
					FixupTyp(previousValue);
					OnNavigationPropertyChanged("Typ");
				}
			}
		}
		
		/// <summary>
		/// The getter creates the collection lazily and hooks the fixup handler, so later adds and
		/// removes reach FixupBuchungssatz_Produktion.
		/// </summary>
		[DataMember]
		public TrackableCollection<Buchungssatz_Produktion> Buchungssatz_Produktion
		{
			get
			{
				if (_buchungssatz_Produktion == null)
				{
					_buchungssatz_Produktion = new TrackableCollection<Buchungssatz_Produktion>();
					_buchungssatz_Produktion.CollectionChanged += FixupBuchungssatz_Produktion;
				}
				return _buchungssatz_Produktion;
			}
			set
			{
				if (!ReferenceEquals(_buchungssatz_Produktion, value))
				{
					// Replacing the whole collection is allowed only before tracking starts; with
					// tracking on it throws.
					if (ChangeTracker.ChangeTrackingEnabled)
					{
						throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
					}
					// The handler moves from the old collection to the new one. Items already in
					// the new collection raise no CollectionChanged, so they get no fixup here.
					if (_buchungssatz_Produktion != null)
					{
						_buchungssatz_Produktion.CollectionChanged -= FixupBuchungssatz_Produktion;
					}
					_buchungssatz_Produktion = value;
					if (_buchungssatz_Produktion != null)
					{
						_buchungssatz_Produktion.CollectionChanged += FixupBuchungssatz_Produktion;
					}
					OnNavigationPropertyChanged("Buchungssatz_Produktion");
				}
			}
		}
		
		[DataMember]
		public TrackableCollection<Mapping_DefOrderStep_Ressource> Mapping_DefOrderStep_Ressource
		{
			get
			{
				if (_mapping_DefOrderStep_Ressource == null)
				{
					_mapping_DefOrderStep_Ressource = new TrackableCollection<Mapping_DefOrderStep_Ressource>();
					_mapping_DefOrderStep_Ressource.CollectionChanged += FixupMapping_DefOrderStep_Ressource;
				}
				return _mapping_DefOrderStep_Ressource;
			}
			set
			{
				if (!ReferenceEquals(_mapping_DefOrderStep_Ressource, value))
				{
					if (ChangeTracker.ChangeTrackingEnabled)
					{
						throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
					}
					// Besides the collection handler, each item's HandleCascadeDelete subscription
					// moves from the old items to the new ones on this entity's tracker.
					if (_mapping_DefOrderStep_Ressource != null)
					{
						_mapping_DefOrderStep_Ressource.CollectionChanged -= FixupMapping_DefOrderStep_Ressource;
						foreach (var item in _mapping_DefOrderStep_Ressource)
						{
							ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
						}
					}
					_mapping_DefOrderStep_Ressource = value;
					if (_mapping_DefOrderStep_Ressource != null)
					{
						_mapping_DefOrderStep_Ressource.CollectionChanged += FixupMapping_DefOrderStep_Ressource;
						foreach (var item in _mapping_DefOrderStep_Ressource)
						{
							ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
						}
					}
					OnNavigationPropertyChanged("Mapping_DefOrderStep_Ressource");
				}
			}
		}

		#endregion

		#region ChangeTracking
	
	    #region PrimaryKeyUpdated
		
	    /// <summary>
	    /// True once any key change has been recorded; false when the dictionary is null or empty.
	    /// </summary>
	    public bool IsPrimaryKeyUpdated()
	    {
	    	return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
	    }
	    
		[DataMember]
		public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
		#endregion

	    #region INotifyPropertyChanged Members
	
		/// <summary>
		/// Added and Deleted survive a property change; any other state becomes Modified.
		/// ChangeTrackingEnabled is not checked here.
		/// </summary>
		protected virtual void OnPropertyChanged(string propertyName)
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
		/// Only notifies; the state change for a reference comes from the key setter that the fixup
		/// calls.
		/// </summary>
		protected virtual void OnNavigationPropertyChanged(string propertyName)
		{
		    if (_propertyChanged != null)
		    {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
		    }
		}
		
		/// <summary>
		/// Explicit interface event backed by the private delegate, so subscribers attach through
		/// INotifyPropertyChanged.
		/// </summary>
		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
		{
		    add { _propertyChanged += value; }
		    remove { _propertyChanged -= value; }
		}
		
		private event PropertyChangedEventHandler _propertyChanged;
		#endregion
	
		#region IObjectWithChangeTracker

	    [DataMember]
		public ObjectChangeTracker ChangeTracker
	    {
			// Created on first access and subscribed to HandleObjectStateChanging, so deletion
			// always clears navigation properties.
			get
			{
				if (_changeTracker == null)
				{
					_changeTracker = new ObjectChangeTracker();
					_changeTracker.ObjectStateChanging += HandleObjectStateChanging;
				}
				return _changeTracker;
			}
			// A DataMember, so the serializer can set it; the state handler moves to the new
			// tracker, and after null the next get creates a fresh one.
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
	    
		/// <summary>
		/// On a change to Deleted, references and collections are emptied so related entities lose
		/// their link to this one.
		/// </summary>
		private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
		{
			if(e.NewState == ObjectState.Deleted)
			{
				ClearNavigationProperties();
			}
		}
		

	    #endregion

        #region Deserialization Method
		
		/// <summary>
		/// True only between the OnDeserializing and OnDeserialized callbacks; fixups and key
		/// checks return early while it is set.
		/// </summary>
		protected bool IsDeserializing { get; private set; }
		
		[OnDeserializing]
		public void OnDeserializingMethod(StreamingContext context)
		{
			IsDeserializing = true;
		}
	
		[OnDeserialized]
		public void OnDeserializedMethod(StreamingContext context)
		{
			// After deserialization tracking is switched on, so a received entity records changes
			// at once; the getter creates a tracker if none arrived.
			IsDeserializing = false;
			ChangeTracker.ChangeTrackingEnabled = true;
		}

		#endregion
		
		#region NavigationProperty Change Tracking (FKs)
	
		/// <summary>
		/// Each step goes through the property or the collection, so the fixup for each related
		/// entity runs.
		/// </summary>
		protected virtual void ClearNavigationProperties()
		{
			Typ = null;
			Buchungssatz_Produktion.Clear();
			Mapping_DefOrderStep_Ressource.Clear();
		}

		#endregion

		#region Association Fixup
	
		/// <summary>
		/// Keeps ID_Typ equal to Typ.ID and records the earlier reference unless the change returns
		/// to it.
		/// </summary>
		private void FixupTyp(Typ previousValue)
		{
			if (IsDeserializing)
			{
				return;
			}
		
			if (Typ != null)
			{
				// Goes through the ID_Typ setter, which records the old key and marks Modified;
				// its match check passes, so Typ is kept.
				ID_Typ = Typ.ID;
			}
	
			if (ChangeTracker.ChangeTrackingEnabled)
			{
				// Returning to the recorded reference removes the entry. Example: A to B records
				// A, and B back to A removes it; otherwise the previous value is passed to
				// RecordOriginalValue.
				if (ChangeTracker.OriginalValues.ContainsKey("Typ") 
                    && (ChangeTracker.OriginalValues["Typ"] == Typ))
				{
				    ChangeTracker.OriginalValues.Remove("Typ");
				}
				else
				{
				    ChangeTracker.RecordOriginalValue("Typ", previousValue);
				}
	
			    // The newly linked Typ starts tracking too, so its own later changes are recorded.
			    if(Typ != null && !Typ.ChangeTracker.ChangeTrackingEnabled)
			    {
			        Typ.StartTracking();
			    }
			}
		}
	
		/// <summary>
		/// Many-to-many mirror: each Buchungssatz_Produktion holds its own Ressource collection,
		/// and adds and removes here are copied there.
		/// </summary>
		private void FixupBuchungssatz_Produktion(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (IsDeserializing)
			{
				return;
			}
	
			if (e.NewItems != null)
			{
				foreach (Buchungssatz_Produktion item in e.NewItems)
				{
					// The Contains checks stop the mirror from looping, since the other side's
					// fixup adds or removes this entity back here.
					if (!item.Ressource.Contains(this))
					{
						item.Ressource.Add(this);
					}
					
					if (ChangeTracker.ChangeTrackingEnabled)
					{
					    if (item.ChangeTracker.ChangeTrackingEnabled == false)
					    {
					        item.StartTracking();
					    }

						ChangeTracker.RecordAdditionToCollectionProperties("Buchungssatz_Produktion", item);
					}
				}
			}
	
			if (e.OldItems != null)
			{
				foreach (Buchungssatz_Produktion item in e.OldItems)
				{
					if (item.Ressource.Contains(this))
					{
						item.Ressource.Remove(this);
					}
					
					if (ChangeTracker.ChangeTrackingEnabled)
					{
						ChangeTracker.RecordRemovalFromCollectionProperties("Buchungssatz_Produktion", item);
					}
				}
			}
		}
	
		/// <summary>
		/// One-to-many mirror: each mapping points back through its Ressource property, and each
		/// one is subscribed to this tracker so a delete here cascades to it.
		/// </summary>
		private void FixupMapping_DefOrderStep_Ressource(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (IsDeserializing)
			{
				return;
			}
	
			if (e.NewItems != null)
			{
				foreach (Mapping_DefOrderStep_Ressource item in e.NewItems)
				{
					item.Ressource = this;
					
					if (ChangeTracker.ChangeTrackingEnabled)
					{
					    if (item.ChangeTracker.ChangeTrackingEnabled == false)
					    {
					        item.StartTracking();
					    }

						ChangeTracker.RecordAdditionToCollectionProperties("Mapping_DefOrderStep_Ressource", item);
					}
					ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
				}
			}
	
			if (e.OldItems != null)
			{
				foreach (Mapping_DefOrderStep_Ressource item in e.OldItems)
				{
					// The back reference is cleared only if it still points here, so a mapping
					// already moved to another Ressource keeps its new owner.
					if (ReferenceEquals(item.Ressource, this))
					{
						item.Ressource = null;
					}
					
					if (ChangeTracker.ChangeTrackingEnabled)
					{
						ChangeTracker.RecordRemovalFromCollectionProperties("Mapping_DefOrderStep_Ressource", item);
						// With tracking on, a removed mapping that is not Added is marked deleted
						// rather than left without an owner; an Added one just drops out.
						if (item.ChangeTracker.State != ObjectState.Added)
						{
						    item.MarkAsDeleted();
						}
					}
					ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
				}
			}
		}

		#endregion

	    #endregion

	    #region  Validation
        
	    /// <summary>
	    /// Both checks always run, so one call can report R001 and R002 together. Nummer and Name
	    /// must each have 1 to 50 characters; null, empty or 51 characters fails.
	    /// </summary>
	    public ValidationResult Validate()
	    {
	    	var result = new ValidationResult();
	
	    	if(string.IsNullOrEmpty(Nummer) || Nummer.Length > 50)
	    	{
			   result.IsValidated = false;
			   result.ValidationMessages.Add(new ValidationError("R001", "Nummer ist ungültig!"));
	    	}
	
	    	if(string.IsNullOrEmpty(Name) || Name.Length > 50)
	    	{
			   result.IsValidated = false;
			   result.ValidationMessages.Add(new ValidationError("R002", "Name ist ungültig!"));
	    	}
	    	return result;
	    }

	    #endregion
	}

	/// <summary>
	/// No Metadata Documentation available.
	/// </summary>
	[DataContract(IsReference = true)]
	[KnownType(typeof(Ressource))]
	public class ChosenResourceSetup : IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated
	{
		private int _iD;
		private int _iD_Ressource;
		private int _iD_RootRessource;
		private int _resourceGroupID;
		/// <summary>
		/// Only one side of the link: Ressource has no collection of these setups, so the fixup
		/// updates just the key and the original value.
		/// </summary>
		private Ressource _ressource;
		private ObjectChangeTracker _changeTracker;

		/// <summary>
		/// As for Ressource: no key changes are recorded yet, and the UniqueKey gets only its
		/// entity set name.
		/// </summary>
		public ChosenResourceSetup()
		{
			PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
			UniqueKey = new System.Data.Entity.Core.EntityKey();
			UniqueKey.EntitySetName = "ChosenResourceSetup";
		}

		#region Primitive Properties
	
		[DataMember]
		public System.Data.Entity.Core.EntityKey UniqueKey { get; set; }
		
		
		[DataMember]
		public int ID
		{
			get { return _iD; }
			set
			{
				if (_iD != value)
				{
					// Same key-change recording as Ressource.ID: the first change keeps
					// OriginalValue, and later ones overwrite NewValue.
					if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
				    {
						if(this.PrimaryKeyChangeInfos == null)
						    this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
						
						PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
				    	if(PrimaryKeyChangeInfos.ContainsKey("ID"))
				         {
				    		primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID"];
				    	}
				    	else
						{
						   primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
						   primaryKeyChangeInfo.PropertyName = "ID";
						   primaryKeyChangeInfo.OriginalValue = _iD;
						   this.PrimaryKeyChangeInfos.Add("ID", primaryKeyChangeInfo);
				        }

						
						primaryKeyChangeInfo.NewValue = value;
					}
					_iD = value;
					OnPropertyChanged("ID");
				}
			}
		}
		
		[DataMember]
		public int ID_Ressource
		{
			get { return _iD_Ressource; }
			set
			{
				if (_iD_Ressource != value)
				{
					// The old key is recorded; outside deserialization a loaded Ressource whose ID
					// differs is dropped before the new key is stored.
					ChangeTracker.RecordOriginalValue("ID_Ressource", _iD_Ressource);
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
		
		[DataMember]
		public int ID_RootRessource
		{
			get { return _iD_RootRessource; }
			set
			{
				if (_iD_RootRessource != value)
				{
					// Records its original value but has no navigation property, so there is no
					// reference to check against.
					ChangeTracker.RecordOriginalValue("ID_RootRessource", _iD_RootRessource);
					_iD_RootRessource = value;
					OnPropertyChanged("ID_RootRessource");
				}
			}
		}
		
		[DataMember]
		public int ResourceGroupID
		{
			get { return _resourceGroupID; }
			set
			{
				// No original value is recorded; the change only marks Modified and notifies.
				if (_resourceGroupID != value)
				{
					_resourceGroupID = value;
					OnPropertyChanged("ResourceGroupID");
				}
			}
		}

		#endregion

		#region Navigation Properties
	
		/// <summary>
		/// Compared by reference; FixupRessource copies Ressource.ID into ID_Ressource and records
		/// the earlier reference.
		/// </summary>
		[DataMember]
		public Ressource Ressource
		{
			get { return _ressource; }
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

		#region ChangeTracking
	
	    #region PrimaryKeyUpdated
		
	    public bool IsPrimaryKeyUpdated()
	    {
	    	return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
	    }
	    
		[DataMember]
		public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
		#endregion

	    #region INotifyPropertyChanged Members
	
		/// <summary>
		/// Added and Deleted are kept; any other state becomes Modified on a scalar change.
		/// </summary>
		protected virtual void OnPropertyChanged(string propertyName)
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

		protected virtual void OnNavigationPropertyChanged(string propertyName)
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
	
		#region IObjectWithChangeTracker

	    [DataMember]
		public ObjectChangeTracker ChangeTracker
	    {
			get
			{
				// Lazily created and hooked to HandleObjectStateChanging, like the tracker on
				// Ressource.
				if (_changeTracker == null)
				{
					_changeTracker = new ObjectChangeTracker();
					_changeTracker.ObjectStateChanging += HandleObjectStateChanging;
				}
				return _changeTracker;
			}
			// The serializer may set this; the handler moves to the new tracker.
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
	    
		/// <summary>
		/// Deletion clears the Ressource reference through its setter, so the fixup records it.
		/// </summary>
		private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
		{
			if(e.NewState == ObjectState.Deleted)
			{
				ClearNavigationProperties();
			}
		}
		

	    #endregion

        #region Deserialization Method
		
		protected bool IsDeserializing { get; private set; }
		
		[OnDeserializing]
		public void OnDeserializingMethod(StreamingContext context)
		{
			IsDeserializing = true;
		}
	
		[OnDeserialized]
		public void OnDeserializedMethod(StreamingContext context)
		{
			// Ends the deserializing window and enables tracking, creating a tracker if none
			// arrived.
			IsDeserializing = false;
			ChangeTracker.ChangeTrackingEnabled = true;
		}

		#endregion
		
		#region NavigationProperty Change Tracking (FKs)
	
		/// <summary>
		/// Goes through the setter so FixupRessource records the original reference.
		/// </summary>
		protected virtual void ClearNavigationProperties()
		{
			Ressource = null;
		}

		#endregion

		#region Association Fixup
	
		private void FixupRessource(Ressource previousValue)
		{
			if (IsDeserializing)
			{
				return;
			}
		
			if (Ressource != null)
			{
				ID_Ressource = Ressource.ID;
			}
	
			if (ChangeTracker.ChangeTrackingEnabled)
			{
				// Going back to the recorded Ressource removes the entry; any other change passes
				// the previous reference to RecordOriginalValue.
				if (ChangeTracker.OriginalValues.ContainsKey("Ressource") 
                    && (ChangeTracker.OriginalValues["Ressource"] == Ressource))
				{
				    ChangeTracker.OriginalValues.Remove("Ressource");
				}
				else
				{
				    ChangeTracker.RecordOriginalValue("Ressource", previousValue);
				}
	
			    // A linked Ressource that is not tracking yet starts tracking here.
			    if(Ressource != null && !Ressource.ChangeTracker.ChangeTrackingEnabled)
			    {
			        Ressource.StartTracking();
			    }
			}
		}

		#endregion

	    #endregion

	}

	#endregion

}
