/*
 * Holds a file path and a separator tied to one Ressource as a self-tracking entity that a
 * DataContract serializer can send. Setters ignore unchanged values, record original values or key
 * changes in the ChangeTracker, move the state to Modified and raise PropertyChanged. Assigning
 * Ressource runs FixupRessource, which keeps ID_Ressource equal to Ressource.ID and subscribes
 * this entity to that Ressource's state changes, so deleting the Ressource also marks this entity
 * deleted. During deserialization IsDeserializing suppresses that synchronization, and
 * OnDeserializedMethod turns tracking on afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Runtime.Serialization;

namespace RENRILIO.Model.Shared
{

    #region Global Using
// GLOBAL USING
using System.Collections.Generic;

    #endregion
    #region Entity
	/// <summary>
	/// IsReference = true makes the serializer keep object identity, so an entity reached twice or
	/// through a cycle is written once and referenced after that; KnownType lets it handle the
	/// Ressource held in the navigation property.
	/// </summary>
	[KnownType(typeof(Ressource))]
	[DataContract(IsReference = true)]
	public class Stamm_Ersatzteil : IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated, IValidation
	{
		private Int32 _iD;
		private Int32 _iD_Ressource;
		private String _dateiPfad;
		private String _trennzeichen;
		private Ressource _ressource;

		public Stamm_Ersatzteil()
		{
			PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
			UniqueKey = new EntityKey();
			UniqueKey.EntitySetName = "Stamm_Ersatzteil";
		}
		
		#region Primitive Properties

		[DataMember]
	    public EntityKey UniqueKey { get; set; }
		
		[DataMember]
		public Int32 ID
		{
            get
			{
				return _iD;
			}
            set
            {
                // A change is logged in PrimaryKeyChangeInfos only while tracking is on and the
                // entity is not Added, since a new row has no stored key to update.
                if (_iD != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();

                        PrimaryKeyChangeInfo primaryKeyInfo = null;
                        // The first change keeps the prior value as OriginalValue, and later
                        // changes only update NewValue. Example: ID 5 set to 7 and then to 9
                        // leaves one entry with OriginalValue 5 and NewValue 9; setting it back to
                        // 5 keeps the entry.
                        if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                            primaryKeyInfo = PrimaryKeyChangeInfos["ID"];
                        else
                        {
                            primaryKeyInfo = new PrimaryKeyChangeInfo();
                            primaryKeyInfo.PropertyName = "ID";
                            primaryKeyInfo.OriginalValue = _iD;
                            PrimaryKeyChangeInfos.Add("ID", primaryKeyInfo);
                        }

                        primaryKeyInfo.NewValue = value;
                    }

                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
		}
		
		[DataMember]
        public Int32 ID_Ressource
		{
            get
			{
				return _iD_Ressource;
			}
            set
            {
				if (_iD_Ressource != value)
                {
				    // The old key is passed to the tracker before the field is overwritten, so the
				    // value handed over is the one being replaced.
				    ChangeTracker.RecordOriginalValue("ID_Ressource", _iD_Ressource);
				    if (!IsDeserializing)
				    {
				        // A Ressource whose ID no longer matches the new key is dropped, so the
				        // navigation property and the foreign key cannot disagree; during
				        // deserialization both are left as they arrive.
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
		public String DateiPfad
		{
            get
			{
				return _dateiPfad;
			}
            set
            {
				if (_dateiPfad != value)
                {
                    _dateiPfad = value;                    
					OnPropertyChanged("DateiPfad");
                    
                }
            }
		}
		
		[DataMember]
		public String Trennzeichen
		{
            get
			{
				return _trennzeichen;
			}
            set
            {
				if (_trennzeichen != value)
                {
                    _trennzeichen = value;                    
					OnPropertyChanged("Trennzeichen");
                    
                }
            }
		}
	    #endregion
		
		#region Navigation Properties
		[DataMember]
		public Ressource Ressource
		{
            get
            {
                return _ressource;
            }
            set
            {
                // Compares by reference, so assigning the same instance does nothing, while a
                // different instance with equal data still runs the fixup.
                if (!ReferenceEquals(_ressource, value))
                {
                    var previousValue = _ressource;
                    _ressource = value;
                    FixupRessource(previousValue);
                    // Raises the event without touching the state; a state change comes only from
                    // the ID_Ressource setter that the fixup calls.
                    OnNavigationPropertyChanged("Ressource");
                }
            }
		}
		#endregion
    #region ChangeTracking
    #region PrimaryKeyChanged
        public bool IsPrimaryKeyUpdated()
        {
            // True once any key property has changed while tracked; entries are never removed, so
            // a key set back to its old value still counts.
            return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
        }

        [DataMember]
        public Dictionary<String, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
    #endregion
    #region PropertyChanged
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Added and Deleted entities keep their state, so editing a new row does not turn it
            // into an update and a deleted row is not revived; every other state becomes Modified.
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
        
        #region INotifyPropertyChanged Members

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }
        
        private event PropertyChangedEventHandler _propertyChanged;
        #endregion

    #endregion
    #region ObjectChangeTracking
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
                // Moves the state-change subscription from the old tracker to the new one, so a
                // replaced tracker no longer calls back into this entity.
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
        
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            // A deleted entity drops its Ressource, which through FixupRessource also ends its
            // subscription to that Ressource's state changes.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
        
        // This entity type is the dependent end in at least one association that performs cascade deletes.
        // This event handler will process notifications that occur when the principal end is deleted.
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted(); ;
            }
        }
    #endregion
    #region Deserialization
        /// <summary>
        /// True only between the serializer's OnDeserializing and OnDeserialized callbacks; setters
        /// and FixupRessource check it to skip key synchronization while members are filled in.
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
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    #endregion
    #region NavigationProperty Change Fixup
        protected virtual void ClearNavigationProperties()
        {
            this.Ressource = null;
        }
        
        private void FixupRessource(Ressource previousValue)
        {
            if (previousValue != null)
            {
                // The cascade-delete subscription follows the reference, leaving the old Ressource
                // and joining the new one, even while deserializing, so a received graph is wired
                // up.
                previousValue.ChangeTracker.ObjectStateChanging -= HandleCascadeDelete;
            }
            
            if (this.Ressource != null)
            {
                Ressource.ChangeTracker.ObjectStateChanging += HandleCascadeDelete;
            }
            
            if (IsDeserializing)
            {
                return;
            }
            
            if (Ressource != null)
            {
                // Goes through the ID_Ressource setter, which records the old key and raises its
                // event; as the IDs now match, it does not clear Ressource again.
                this.ID_Ressource = Ressource.ID;
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // If the Ressource now set is the one stored as original, the change is undone and
                // the record removed; otherwise the replaced Ressource is recorded. Example: A
                // replaced by B records A, and assigning A again finds A stored and removes the
                // entry.
                if (ChangeTracker.OriginalValues.ContainsKey("Ressource")
                    && (ChangeTracker.OriginalValues["Ressource"] == Ressource))
                {
                    ChangeTracker.OriginalValues.Remove("Ressource");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Ressource", previousValue);
                }
                if (Ressource != null && !Ressource.ChangeTracker.ChangeTrackingEnabled)
                {
                    Ressource.StartTracking();
                }
            }
        }
	#endregion
    #endregion

		#region IValidatableObject Members
		
		//Post Validation
		public ValidationResult Validate()
		{
		   ValidationResult vldResult = new ValidationResult();
		   
		   // Only a set file path with a null or empty separator fails, with code SE002; without a
		   // path an empty separator is accepted. Example: DateiPfad "a" with Trennzeichen ""
		   // gives one error.
		   if (string.IsNullOrEmpty(Trennzeichen) && !string.IsNullOrEmpty(DateiPfad)){
		           vldResult.IsValidated = false;
		           vldResult.ValidationMessages.Add(new ValidationError("SE002","Trennzeichen ist ungültig!"));
		   }

		   return vldResult ;
		}
		#endregion
    }
    #endregion
}
