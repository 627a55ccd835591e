/*
 * Keeps a self-tracking entity with three key properties (CallIndex, ID_Component, Position), a
 * decimal factor, flags, a reference to one Component and a ContainerContent collection. Changes
 * to the key properties under active tracking are logged in PrimaryKeyChangeInfos. The fixup
 * methods keep both sides of each relationship in step. Assigning Component adds this object to
 * that component's collection and copies its ID into ID_Component. Adding an item to
 * ContainerContent points the item back here. Moving to Deleted clears both relationships, and
 * Validate reports MinValue entries in PieceFactor and Position.
 */
namespace RENRILIO.Model.Shared
{
	using System;
	using System.Runtime.Serialization;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Collections.Specialized;
	using System.Data.Entity.Core.Metadata.Edm;
	using System.ComponentModel.DataAnnotations;

	/// <summary>
	/// These attributes let the data contract serializer accept the related Component and
	/// ContainerContent objects in the graph.
	/// </summary>
	[KnownType(typeof(Component))]
	[KnownType(typeof(ContainerContent))]
	[DataContract(IsReference=true)]
	public class Mapping_Plandata_Component : IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated, IValidation
	{
		public Mapping_Plandata_Component()
		{
			PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
			UniqueKey = new System.Data.Entity.Core.EntityKey();
			// The empty dictionary makes IsPrimaryKeyUpdated false for a new object.
			UniqueKey.EntitySetName = "Mapping_Plandata_Component";
		}

		#region Primitive Properties
	
		[DataMember]
		public System.Data.Entity.Core.EntityKey UniqueKey { get; set; }
	
		[DataMember]
		public int CallIndex
		{
			get
			{
				return _callIndex;
			}
			set
			{
				if (_callIndex != value)
				{
					// This uses the same pattern as the other key setters. The first change fixes
					// OriginalValue, and later ones only update NewValue. Example: CallIndex 1 → 2
					// → 3 gives Original 1, New 3.
					if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
					{
                		if(PrimaryKeyChangeInfos == null)
                		{
                   			PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                		}

                        PrimaryKeyChangeInfo change = null;
                        
                        if(PrimaryKeyChangeInfos.ContainsKey("CallIndex"))
                        {
                            change = PrimaryKeyChangeInfos["CallIndex"];
                        }
                        else
                        {                           
                            change = new PrimaryKeyChangeInfo();                            
                            change.PropertyName = "CallIndex";
                            change.OriginalValue = _callIndex;
                            PrimaryKeyChangeInfos.Add("CallIndex", change);
                        }

                        change.NewValue = value;
					}
					_callIndex = value;
					OnPropertyChanged("CallIndex");
				}
			}
		}
		private int _callIndex;
	
		[DataMember]
		public int ID_Component
		{
			get
			{
				return _iD_Component;
			}
			set
			{
				if (_iD_Component != value)
				{
					if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
					{
                		if(PrimaryKeyChangeInfos == null)
                		{
                   			PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                		}

                        PrimaryKeyChangeInfo change = null;
                        
                        if(PrimaryKeyChangeInfos.ContainsKey("ID_Component"))
                        {
                            change = PrimaryKeyChangeInfos["ID_Component"];
                        }
                        else
                        {                           
                            change = new PrimaryKeyChangeInfo();                            
                            change.PropertyName = "ID_Component";
                            change.OriginalValue = _iD_Component;
                            PrimaryKeyChangeInfos.Add("ID_Component", change);
                        }

                        change.NewValue = value;
					}
					// Outside deserialization, a Component whose ID differs from the new key is
					// detached. The null assignment runs through the Component setter and
					// FixupComponent, which removes this object from the old component's
					// collection. Because the new Component is null, ID_Component is not
					// overwritten there.
					if (!IsDeserializing)
					{
						if (this.Component != null && this.Component.ID != value)
						{
							this.Component = null;
						}
					}
					_iD_Component = value;
					OnPropertyChanged("ID_Component");
				}
			}
		}
		private int _iD_Component;
	
		[DataMember]
		public int Position
		{
			get
			{
				return _position;
			}
			set
			{
				if (_position != value)
				{
					if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
					{
                		if(PrimaryKeyChangeInfos == null)
                		{
                   			PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                		}

                        PrimaryKeyChangeInfo change = null;
                        
                        if(PrimaryKeyChangeInfos.ContainsKey("Position"))
                        {
                            change = PrimaryKeyChangeInfos["Position"];
                        }
                        else
                        {                           
                            change = new PrimaryKeyChangeInfo();                            
                            change.PropertyName = "Position";
                            change.OriginalValue = _position;
                            PrimaryKeyChangeInfos.Add("Position", change);
                        }

                        change.NewValue = value;
					}
					_position = value;
					OnPropertyChanged("Position");
				}
			}
		}
		private int _position;
	
		[DataMember]
		public decimal PieceFactor
		{
			get
			{
				return _pieceFactor;
			}
			set
			{
				// Decimals compare by value, so 1.0 and 1.00 count as equal and raise no change.
				if (_pieceFactor != value)
				{
					_pieceFactor = value;
					OnPropertyChanged("PieceFactor");
				}
			}
		}
		private decimal _pieceFactor;
	
		[DataMember]
		public bool ComponentChanged
		{
			get
			{
				return _componentChanged;
			}
			set
			{
				if (_componentChanged != value)
				{
					_componentChanged = value;
					OnPropertyChanged("ComponentChanged");
				}
			}
		}
		private bool _componentChanged;
	
		[DataMember]
		public Nullable<int> ID_ImportProtocol
		{
			get
			{
				return _iD_ImportProtocol;
			}
			set
			{
				// Null equals null and differs from 0, so moving between null and 0 counts as a
				// change.
				if (_iD_ImportProtocol != value)
				{
					_iD_ImportProtocol = value;
					OnPropertyChanged("ID_ImportProtocol");
				}
			}
		}
		private Nullable<int> _iD_ImportProtocol;

        /// <summary>
        /// Becomes true once any key property has been logged, and stays true until the dictionary
        /// is emptied or replaced.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            if (PrimaryKeyChangeInfos == null || PrimaryKeyChangeInfos.Count <= 0)
                return false;

            return true;
        }

        [DataMember]
        public System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
	
		#endregion
		#region Navigation Properties
	
		[DataMember]
		public Component Component
		{
			get
			{
				return _component;
			}
			set
			{
				if (!object.ReferenceEquals(_component, value))
				{
					// A null assignment is always allowed. A non-null one is allowed only when its
					// ID matches the current ID_Component, or when tracking is off or the state is
					// Added. Example: ID_Component 4 with value.ID 7 throws, while value.ID 4
					// passes.
					if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added && value != null)
					{
						// This the dependent end of an identifying relationship, so the principal end cannot be changed if it is already set,
						// otherwise it becomes an illegal cross-context reference.
						if (ID_Component != value.ID)
						{
							throw new InvalidOperationException("Das Prinzipalende einer identifizierenden Beziehung kann nur geändert werden, wenn das abhängige Ende den Status Hinzugefügt aufweist.");
						}
					}
					// The previous component is kept so that FixupComponent can remove this object
					// from its collection and record it as the original value.
					var previousValue = this._component;
					_component = value;
					FixupComponent(previousValue);
					OnNavigationPropertyChanged("Component");
				}
			}
		}
		private Component _component;
	
		[DataMember]
		public TrackableCollection<ContainerContent> ContainerContent
		{
			get
			{
				// The collection is created on first read and hooked at once, so every Add, Remove
				// or Clear runs FixupContainerContent.
				if (_containerContent == null)
				{
					_containerContent = new TrackableCollection<ContainerContent>();
					_containerContent.CollectionChanged += FixupContainerContent;
				}
				return _containerContent;
			}
			set
			{
				if (!object.ReferenceEquals(_containerContent, value))
				{
					// Replacing the whole collection is refused while tracking is on. Tracked
					// edits must go through the existing collection so that additions and removals
					// are logged.
					if (ChangeTracker.ChangeTrackingEnabled)
					{
						throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
					}
					// The handler is moved from the old collection to the new one, so changes to
					// the discarded collection no longer affect this object.
					if (_containerContent != null)
					{
						_containerContent.CollectionChanged -= FixupContainerContent;
					}
					_containerContent = value;
					if (_containerContent != null)
					{
						_containerContent.CollectionChanged += FixupContainerContent;
					}
					OnNavigationPropertyChanged("ContainerContent");
				}
			}
		}
		private TrackableCollection<ContainerContent> _containerContent;

		#endregion
		#region ChangeTracking
	
		#region Change Tracking Methods
		
		/// <summary>
		/// This method is called when the value of any non-relationship property changes.
		/// </summary>
		/// <param name="propertyName">The name of the property that changed.</param>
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
		/// This method is called when the value of any navigation property changes.
		/// </summary>
		/// <param name="propertyName">The name of the navigation property that changed.</param>
		protected virtual void OnNavigationPropertyChanged(String propertyName)
		{
			if (_propertyChanged != null)
			{
				_propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

        #region INotifyPropertyChanged Members

        /// <summary>
        /// An implementation of INotifyPropertyChanged interface.
        /// </summary>
        [field: NonSerialized()]
        private event PropertyChangedEventHandler _propertyChanged;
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

        #region IObjectWithChangeTracker Members

        /// <summary>
        /// An implementation of the IObjectWithChangeTracker interface.
        /// </summary>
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
		private ObjectChangeTracker _changeTracker;
		
		private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
		{
			if (e.NewState == ObjectState.Deleted)
			{
				ClearNavigationProperties();
			}
		}
		 
		/// <summary>
		/// This method is used to delegate the handling of a cascade delete to related objects.
		/// This method is invoked when the ObjectStateChanging event is raised on an object
		/// and invokes the delegate for each object which is related to the object in question.
		/// </summary>
		/// <param name="sender">The object on which the ObjectStateChanging event was originally raised.</param>
		/// <param name="e">The event arguments for the ObjectStateChangingEvent</param>
		internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
		{
			// Any state other than Deleted on the source object is ignored.
			if (e.NewState == ObjectState.Deleted)
				this.MarkAsDeleted();
		}
		
        /// <summary>
        /// Will be set to True when the object is being deserialized.
        /// </summary>
        protected bool IsDeserializing { get; private set; }

		#endregion
		#region Serialization Methods
		[OnDeserializing]
		public void OnDeserializingMethod(StreamingContext context)
		{
			IsDeserializing = true;
		}

        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
	        IsDeserializing = false;
			ChangeTracker.ChangeTrackingEnabled = true;
		}

		#endregion
		#region Misc

		protected virtual void ClearNavigationProperties()
		{
			// Setting Component through its property triggers the fixup that removes this object
			// from the component's collection. The collection is read through its getter, so it is
			// created if it was absent.
			Component = null;
			ContainerContent.Clear();
		}
		#endregion
		#region Fixup

		private void FixupComponent(Component previousValue)
		{
			// While deserializing, the fixup is skipped so that rebuilding the graph neither edits
			// collections nor records original values.
			if (IsDeserializing)
			{
				return;
			}

			// The back reference is removed from the previous component's collection only if it is
			// actually there.
			if (previousValue != null && previousValue.Mapping_Plandata_Component.Contains(this))
			{
				previousValue.Mapping_Plandata_Component.Remove(this);
			}
	
			if (Component != null)
			{
				// The Contains check avoids adding this object twice when both ends are set.
				if (!Component.Mapping_Plandata_Component.Contains(this))
				{
					Component.Mapping_Plandata_Component.Add(this);
				}
				// This re-enters the ID_Component setter, which keeps Component because the IDs
				// match. When tracking is on and the state is not Added, it also logs a key
				// change. Example: assigning a Component with ID 7 to an Added object at 0 sets
				// ID_Component to 7 without logging.
				ID_Component = Component.ID;
			} 
			if (ChangeTracker.ChangeTrackingEnabled)
			{
				
				// Returning to the recorded original drops the entry, and otherwise previousValue
				// is recorded. Example: A → B records A, and then B → A removes the entry.
				if (ChangeTracker.OriginalValues.ContainsKey("Component")
					&& ChangeTracker.OriginalValues["Component"] == Component)
				{
					ChangeTracker.OriginalValues.Remove("Component");
				}
				else
				{
					ChangeTracker
						.RecordOriginalValue("Component", previousValue);
				}
				// A component attached to a tracked object starts tracking too.
				if (Component != null && !Component.ChangeTracker.ChangeTrackingEnabled)
				{
					Component.StartTracking();
				}
			}
		}
	
		private void FixupContainerContent(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (IsDeserializing)
			{
				return;
			}
			
			if (e.NewItems != null)
			{
				// Each added item gets its back reference set to this object. When tracking is on,
				// the item starts tracking if needed and the addition is logged.
				foreach (ContainerContent item in e.NewItems)
				{
					item.Mapping_Plandata_Component = this;
					if (ChangeTracker.ChangeTrackingEnabled)
					{
						if (!item.ChangeTracker.ChangeTrackingEnabled)
						{
							item.StartTracking();
						}
						ChangeTracker.RecordAdditionToCollectionProperties("ContainerContent", item);
					}
				}
			}
	
			if (e.OldItems != null)
			{
				foreach (ContainerContent item in e.OldItems)
				{
					// The back reference is cleared only if it still points here, so an item
					// already moved to another mapping keeps its new owner.
					if (ReferenceEquals(item.Mapping_Plandata_Component, this))
					{
						item.Mapping_Plandata_Component = null;
					}
					if (ChangeTracker.ChangeTrackingEnabled)
					{
						// The removal is logged even when the item's back reference had already
						// moved elsewhere.
						ChangeTracker.RecordRemovalFromCollectionProperties("ContainerContent", item);
					}
				}
			}
		}

		#endregion

		#endregion
		#endregion

        public ValidationResult Validate()
        {
            var result = new ValidationResult();
            
            // PieceFactor is checked against int.MinValue converted to decimal, and Position
            // against int.MinValue. Both checks run, so up to two messages are added. Example:
            // Position int.MinValue with PieceFactor 1.5 yields only MPC003.
            if (PieceFactor == (decimal)int.MinValue)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("MPC002", "Mengenfaktor ist ungültig!"));
            }
            if (Position == int.MinValue)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("MPC003", "Position ist ungültig!"));
            }

            return result;
        }
	}
}
