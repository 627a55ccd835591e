/*
 * Holds an integer key and two byte-array fields as an entity that tracks its own changes. Every
 * property setter reports through OnPropertyChanged. That call marks the shared ChangeTracker
 * Modified, unless it is already Added or Deleted, and raises PropertyChanged. Changing ID while
 * tracking is enabled and the state is not Added also logs the old and new key in
 * PrimaryKeyChangeInfos, which IsPrimaryKeyUpdated reads. Deserialization sets IsDeserializing for
 * its duration and then turns tracking on, so key edits made after loading are recorded.
 */
namespace RENRILIO.Model.Shared
{
	using System;
	using System.Runtime.Serialization;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data.Entity.Core.Metadata.Edm;
	using System.ComponentModel.DataAnnotations;

	[DataContract(IsReference=true)]
	public class Logo : IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
	{
		public Logo()
		{
			// Starting with an empty dictionary makes IsPrimaryKeyUpdated return false for a fresh
			// object. UniqueKey gets only its entity set name here.
			PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
			UniqueKey = new System.Data.Entity.Core.EntityKey();
			UniqueKey.EntitySetName = "Logo";
		}

		#region Primitive Properties
	
		[DataMember]
		public System.Data.Entity.Core.EntityKey UniqueKey { get; set; }
	
		[DataMember]
		public int ID
		{
			get
			{
				return _iD;
			}
			set
			{
				if (_iD != value)
				{
					// Key changes are logged only for tracked objects whose state is not Added.
					// Otherwise only the value and the Modified state change.
					if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
					{
                		// The public setter of PrimaryKeyChangeInfos can leave it null, so it is
                		// recreated before use.
                		if(PrimaryKeyChangeInfos == null)
                		{
                   			PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                		}

                        PrimaryKeyChangeInfo change = null;
                        
                        // Only the first change stores OriginalValue, and later changes just
                        // overwrite NewValue. Example: ID 5 → 7 → 9 yields Original 5, New 9.
                        // Setting ID back to 5 leaves the entry with New 5, so IsPrimaryKeyUpdated
                        // still returns true.
                        if(PrimaryKeyChangeInfos.ContainsKey("ID"))
                        {
                            change = PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {                           
                            change = new PrimaryKeyChangeInfo();                            
                            change.PropertyName = "ID";
                            change.OriginalValue = _iD;
                            PrimaryKeyChangeInfos.Add("ID", change);
                        }

                        change.NewValue = value;
					}
					// The field is assigned after the log entry so that OriginalValue above still
					// sees the old key.
					_iD = value;
					OnPropertyChanged("ID");
				}
			}
		}
		private int _iD;
	
		[DataMember]
		public byte[] LogoAuswertungTopLeft
		{
			get
			{
				return _logoAuswertungTopLeft;
			}
			set
			{
				// Arrays compare by reference. A new array with identical bytes still counts as a
				// change and marks the object Modified.
				if (_logoAuswertungTopLeft != value)
				{
					_logoAuswertungTopLeft = value;
					OnPropertyChanged("LogoAuswertungTopLeft");
				}
			}
		}
		private byte[] _logoAuswertungTopLeft;
	
		[DataMember]
		public byte[] LogoAuswertungTopRight
		{
			get
			{
				return _logoAuswertungTopRight;
			}
			set
			{
				if (_logoAuswertungTopRight != value)
				{
					_logoAuswertungTopRight = value;
					OnPropertyChanged("LogoAuswertungTopRight");
				}
			}
		}
		private byte[] _logoAuswertungTopRight;

        public bool IsPrimaryKeyUpdated()
        {
            // Returns true as soon as any entry exists, even one whose NewValue equals its
            // OriginalValue.
            if (PrimaryKeyChangeInfos == null || PrimaryKeyChangeInfos.Count <= 0)
                return false;

            return true;
        }

        [DataMember]
        public System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
	
		#endregion
		#region ChangeTracking
	
		#region Change Tracking Methods
		
		/// <summary>
		/// This method is called when the value of any non-relationship property changes.
		/// </summary>
		/// <param name="propertyName">The name of the property that changed.</param>
		protected virtual void OnPropertyChanged(String propertyName)
		{
			// Added and Deleted states are left as they are, so an edit never turns them into
			// Modified.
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
			// Navigation changes only notify listeners and leave the tracker state untouched.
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
		/// <summary>
		/// The event is implemented explicitly, so subscribers must go through the
		/// INotifyPropertyChanged interface. The backing field is not serialized.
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

        #region IObjectWithChangeTracker Members

        /// <summary>
        /// An implementation of the IObjectWithChangeTracker interface.
        /// </summary>
        [DataMember]
        public ObjectChangeTracker ChangeTracker
		{
			get
			{
				// The tracker is created on first read. OnPropertyChanged and the ID setter read
				// it, so any property change creates one.
				if (_changeTracker == null)
				{
					_changeTracker = new ObjectChangeTracker();
					_changeTracker.ObjectStateChanging += HandleObjectStateChanging;
				}
				return _changeTracker;
			}
			set
			{
				// The old tracker is unhooked before it is replaced, so its state changes no
				// longer reach this object.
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
			// Only a transition to Deleted clears navigation properties. Other states are ignored.
			if (e.NewState == ObjectState.Deleted)
			{
				ClearNavigationProperties();
			}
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
			// This runs before members are populated, so setters can tell they are being fed by
			// the serializer.
			IsDeserializing = true;
		}

        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
	        IsDeserializing = false;
			// Tracking is enabled only after the whole object is restored. Setters run during
			// loading therefore log no key changes, while later edits do.
			ChangeTracker.ChangeTrackingEnabled = true;
		}

		#endregion
		#region Misc

		/// <summary>
		/// Logo has no navigation properties, so there is nothing to clear.
		/// </summary>
		protected virtual void ClearNavigationProperties()
		{
		}

		#endregion
		#endregion
		#endregion
	}
}
