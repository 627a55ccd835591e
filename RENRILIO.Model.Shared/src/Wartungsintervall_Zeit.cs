/*
 * Holds several optional values and two flags for one Wartungsintervall as a self-tracking entity
 * that a DataContract serializer can send. Its key, ID_Wartungsintervall, is also the foreign key
 * to that Wartungsintervall, and the two are kept in step: changing the key drops a
 * Wartungsintervall with a different ID, and assigning a Wartungsintervall copies its ID and
 * points its Wartungsintervall_Zeit back at this entity. Setters record key changes, mark the
 * entity Modified and raise PropertyChanged. While IsDeserializing is set, the fixup is skipped
 * entirely, and OnDeserializedMethod enables tracking once the object is complete.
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
	/// IsReference = true keeps object identity through serialization, which matters because this
	/// entity and its Wartungsintervall point at each other; KnownType lets the serializer handle
	/// that type.
	/// </summary>
	[KnownType(typeof(Wartungsintervall))]
	[DataContract(IsReference = true)]
	public class Wartungsintervall_Zeit : IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated, IValidation
	{
		/// <summary>
		/// Serves as both the primary key and the foreign key, so it is tracked as a key change and
		/// also checked against the Wartungsintervall reference.
		/// </summary>
		private Int32 _iD_Wartungsintervall;
		private Nullable<Int32> _iD_Wochentag;
		private Nullable<Int32> _wert_Tag;
		private Nullable<Int32> _wert_Monat;
		private Nullable<Boolean> _inklusiveSamstag;
		private Nullable<Boolean> _inklusiveSonntag;
		private Nullable<Int32> _iD_IntervallEinheit;
		private Nullable<DateTime> _wert_Datum;
		private Wartungsintervall _wartungsintervall;

		/// <summary>
		/// Starts with an empty key-change map and a UniqueKey that carries only the entity set
		/// name; no key values are put into it here.
		/// </summary>
		public Wartungsintervall_Zeit()
		{
			PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
			UniqueKey = new EntityKey();
			UniqueKey.EntitySetName = "Wartungsintervall_Zeit";
		}
		
		#region Primitive Properties

		[DataMember]
	    public EntityKey UniqueKey { get; set; }
		[DataMember]
		public Int32 ID_Wartungsintervall
		{
            get
			{
				return _iD_Wartungsintervall;
			}
            set
            {
                // Equal values are ignored. Otherwise the key change is logged first, then a
                // mismatched Wartungsintervall is dropped, and only then is the field written and
                // the event raised.
                if (_iD_Wartungsintervall != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();

                        PrimaryKeyChangeInfo primaryKeyInfo = null;
                        // The first change keeps the prior key as OriginalValue, and later ones
                        // only move NewValue. Example: 3 set to 4 and then to 6 leaves one entry,
                        // OriginalValue 3 and NewValue 6.
                        if (PrimaryKeyChangeInfos.ContainsKey("ID_Wartungsintervall"))
                            primaryKeyInfo = PrimaryKeyChangeInfos["ID_Wartungsintervall"];
                        else
                        {
                            primaryKeyInfo = new PrimaryKeyChangeInfo();
                            primaryKeyInfo.PropertyName = "ID_Wartungsintervall";
                            primaryKeyInfo.OriginalValue = _iD_Wartungsintervall;
                            PrimaryKeyChangeInfos.Add("ID_Wartungsintervall", primaryKeyInfo);
                        }

                        primaryKeyInfo.NewValue = value;
                    }

				    // Dropping the reference here is what allows a tracked entity to switch
				    // principals: the navigation setter refuses a Wartungsintervall whose ID
				    // differs from the key, but null is always accepted, so clearing it cannot
				    // throw.
				    if (!IsDeserializing)
				    {
				        if (this.Wartungsintervall != null && this.Wartungsintervall.ID != value)
				        {
				            this.Wartungsintervall = null;
				        }
				    }
                    _iD_Wartungsintervall = value;
                    OnPropertyChanged("ID_Wartungsintervall");
                }
            }
		}
		
		[DataMember]
        public Nullable<Int32> ID_Wochentag
		{
            get
			{
				return _iD_Wochentag;
			}
            set
            {
				// Nullable values compare with lifted equality: null to null is no change and
				// raises nothing, while null to 0 counts as a change and marks the entity
				// Modified.
				if (_iD_Wochentag != value)
                {
                    _iD_Wochentag = value;                    
					OnPropertyChanged("ID_Wochentag");
                    
                }
            }
		}
		
		[DataMember]
        public Nullable<Int32> Wert_Tag
		{
            get
			{
				return _wert_Tag;
			}
            set
            {
				if (_wert_Tag != value)
                {
                    _wert_Tag = value;                    
					OnPropertyChanged("Wert_Tag");
                    
                }
            }
		}
		
		[DataMember]
        public Nullable<Int32> Wert_Monat
		{
            get
			{
				return _wert_Monat;
			}
            set
            {
				if (_wert_Monat != value)
                {
                    _wert_Monat = value;                    
					OnPropertyChanged("Wert_Monat");
                    
                }
            }
		}
		
		[DataMember]
        public Nullable<Boolean> InklusiveSamstag
		{
            get
			{
				return _inklusiveSamstag;
			}
            set
            {
				if (_inklusiveSamstag != value)
                {
                    _inklusiveSamstag = value;                    
					OnPropertyChanged("InklusiveSamstag");
                    
                }
            }
		}
		
		[DataMember]
        public Nullable<Boolean> InklusiveSonntag
		{
            get
			{
				return _inklusiveSonntag;
			}
            set
            {
				if (_inklusiveSonntag != value)
                {
                    _inklusiveSonntag = value;                    
					OnPropertyChanged("InklusiveSonntag");
                    
                }
            }
		}
		
		[DataMember]
        public Nullable<Int32> ID_IntervallEinheit
		{
            get
			{
				return _iD_IntervallEinheit;
			}
            set
            {
				if (_iD_IntervallEinheit != value)
                {
                    _iD_IntervallEinheit = value;                    
					OnPropertyChanged("ID_IntervallEinheit");
                    
                }
            }
		}
		
		[DataMember]
        public Nullable<DateTime> Wert_Datum
		{
            get
			{
				return _wert_Datum;
			}
            set
            {
				if (_wert_Datum != value)
                {
                    _wert_Datum = value;                    
					OnPropertyChanged("Wert_Datum");
                    
                }
            }
		}
	    #endregion
		
		#region Navigation Properties
		[DataMember]
		public Wartungsintervall Wartungsintervall
		{
            get
            {
                return _wartungsintervall;
            }
            set
            {
                // Compares by reference, so reassigning the same instance does nothing and the
                // fixup does not run twice.
                if (!ReferenceEquals(_wartungsintervall, value))
                {
                    // The check applies only to tracked entities that are not Added. Example: with
                    // key 3, assigning a Wartungsintervall with ID 4 throws; setting
                    // ID_Wartungsintervall to 4 first clears the old reference, and the assignment
                    // then passes. A new entity is not checked, and the fixup then copies the ID
                    // into the key.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // This is the dependent end of an identifying relationship, so the principal end
                        // can only be set to an entity whose key matches the foreign key.
                        if (value != null && this.ID_Wartungsintervall != value.ID)
                        {
                            throw new InvalidOperationException("Das Prinzipalende einer identifizierenden Beziehung kann nur geändert werden, wenn das abhängige Ende den Status Hinzugefügt aufweist.");
                        }
                    }
                    // The old value is kept so the fixup can clear its back-reference and record
                    // it as the original.
                    var previousValue = _wartungsintervall;
                    _wartungsintervall = value;
                    FixupWartungsintervall(previousValue);
                    OnNavigationPropertyChanged("Wartungsintervall");
                }
            }
		}
		#endregion
    #region ChangeTracking
    #region PrimaryKeyChanged
        public bool IsPrimaryKeyUpdated()
        {
            // True once any key property has changed while tracked; entries stay even if the key
            // returns to its old value.
            return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
        }

        [DataMember]
        public Dictionary<String, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
    #endregion
    #region PropertyChanged
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Added and Deleted entities keep their state; any other state becomes Modified on a
            // primitive change.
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
        /// Raises the event without touching the state; a state change comes from the
        /// ID_Wartungsintervall setter when the fixup changes the key.
        /// </summary>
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
                // Created on first use and subscribed right away, so HandleObjectStateChanging is
                // attached to whichever tracker the entity uses.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // Moves the subscription from the old tracker to the new one, so a replaced
                // tracker no longer calls back into this entity.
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
            // A deleted entity drops its Wartungsintervall; setting null passes the
            // identifying-relationship check, and the fixup clears the back-reference.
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
        /// True only between the serializer's OnDeserializing and OnDeserialized callbacks; it
        /// suppresses the key check on the reference and the whole fixup.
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
            // Tracking starts only after all members are read, so values from the stream are not
            // recorded as changes.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    #endregion
    #region NavigationProperty Change Fixup
        protected virtual void ClearNavigationProperties()
        {
            this.Wartungsintervall = null;
        }
        
        private void FixupWartungsintervall(Wartungsintervall previousValue)
        {
            // During deserialization neither back-references nor the key are touched, so values
            // arriving from the stream stay as sent.
            if (IsDeserializing)
            {
                return;
            }
            
            // The previous Wartungsintervall is detached only if it still points at this entity,
            // so one that has already moved on to another instance is left alone.
            if (previousValue != null && ReferenceEquals(previousValue.Wartungsintervall_Zeit, this))
            {
                previousValue.Wartungsintervall_Zeit = null;
            }

            if (Wartungsintervall != null)
            {
                // Sets the reverse side of the one-to-one link and then copies the ID into the
                // key; because the IDs then match, the key setter keeps the reference.
                Wartungsintervall.Wartungsintervall_Zeit = this;
                this.ID_Wartungsintervall = Wartungsintervall.ID;
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // If the Wartungsintervall now set is the one stored as original, the change is
                // undone and the record removed; otherwise the replaced one is recorded. Example:
                // A replaced by B records A, and assigning A again removes the entry.
                if (ChangeTracker.OriginalValues.ContainsKey("Wartungsintervall")
                    && (ChangeTracker.OriginalValues["Wartungsintervall"] == Wartungsintervall))
                {
                    ChangeTracker.OriginalValues.Remove("Wartungsintervall");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Wartungsintervall", previousValue);
                }
                // A newly attached Wartungsintervall is made to start tracking too, so its own
                // edits are recorded.
                if (Wartungsintervall != null && !Wartungsintervall.ChangeTracker.ChangeTrackingEnabled)
                {
                    Wartungsintervall.StartTracking();
                }
            }
        }
	#endregion
    #endregion

		#region IValidatableObject Members
		
		//Post Validation
		public ValidationResult Validate()
		{
		   // No rule is checked; every call returns a fresh ValidationResult with nothing added.
		   return new ValidationResult() ;
		}
		#endregion
    }
    #endregion
}
