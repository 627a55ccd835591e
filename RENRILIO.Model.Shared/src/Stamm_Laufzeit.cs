/*
 * Holds one record tied to a Ressource: an integer key, the foreign key ID_Ressource and nine
 * optional integer values. Every primitive setter ends in OnPropertyChanged, which moves the
 * shared ObjectChangeTracker to Modified and raises PropertyChanged, and changes to the key are
 * also logged in PrimaryKeyChangeInfos. Assigning Ressource runs FixupRessource, which keeps
 * ID_Ressource in step, records the previous reference and subscribes to the Ressource's state
 * changes so that its deletion cascades here. The IsDeserializing flag, set by the serializer
 * callbacks, holds these fixups back until the whole graph has been read.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity.Core;
    using System.Runtime.Serialization;
    using System.ComponentModel;

    /// <summary>
    /// KnownType lets the data contract serializer accept Ressource instances in the graph, and
    /// IsReference keeps shared references and back-references as single objects instead of copies.
    /// </summary>
    [KnownType(typeof(Ressource))]
    [DataContract(IsReference = true)]
    public class Stamm_Laufzeit : IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated, IValidation
    {
        #region Constructor

        /// <summary>
        /// Starts with an empty key-change log and an EntityKey naming the entity set, so
        /// IsPrimaryKeyUpdated returns false until the ID actually changes under tracking.
        /// </summary>
        public Stamm_Laufzeit()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "Stamm_Laufzeit";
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
                	// Key changes are logged only for tracked entities that already exist; a new
                	// (Added) entity has no stored key to replace, so its ID may change freely.
                	if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                	{						
						if (PrimaryKeyChangeInfos == null) { PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>(); }
						
						PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
						// Only the first change creates an entry, so OriginalValue stays the first
						// stored key; for example ID 5 set to 7 and then to 9 yields OriginalValue
						// 5 and NewValue 9.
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
        public int ID_Ressource
        {
            get { return _iD_Ressource; }
            set
            {
                if (_iD_Ressource != value)
                {
                    // The old foreign key goes to the tracker before being overwritten, so that
                    // the change can be traced back to the value that was stored.
                    ChangeTracker.RecordOriginalValue("ID_Ressource", _iD_Ressource);
                    // During deserialization members arrive in any order, so a Ressource read
                    // before this value must not be dropped.
                    if (!IsDeserializing)
                    {
                        // A loaded Ressource whose ID no longer matches the new key is detached;
                        // setting it to null runs FixupRessource, which leaves ID_Ressource alone
                        // because Ressource is then null.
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
        private int _iD_Ressource;
    
        [DataMember]
        public Nullable<int> LebensdauerStunden
        {
            get { return _lebensdauerStunden; }
            set
            {
                // Nullable comparison is lifted, so null to null or 3 to 3 is no change: no event
                // is raised and the tracker state is left as it is.
                if (_lebensdauerStunden != value)
                {
                    _lebensdauerStunden = value;
                    OnPropertyChanged("LebensdauerStunden");
                }
            }
        }
        private Nullable<int> _lebensdauerStunden;
    
        [DataMember]
        public Nullable<int> LebensdauerTakte
        {
            get { return _lebensdauerTakte; }
            set
            {
                if (_lebensdauerTakte != value)
                {
                    _lebensdauerTakte = value;
                    OnPropertyChanged("LebensdauerTakte");
                }
            }
        }
        private Nullable<int> _lebensdauerTakte;
    
        [DataMember]
        public Nullable<int> LebensdauerMenge
        {
            get { return _lebensdauerMenge; }
            set
            {
                if (_lebensdauerMenge != value)
                {
                    _lebensdauerMenge = value;
                    OnPropertyChanged("LebensdauerMenge");
                }
            }
        }
        private Nullable<int> _lebensdauerMenge;
    
        [DataMember]
        public Nullable<int> StandzeitStunden
        {
            get { return _standzeitStunden; }
            set
            {
                if (_standzeitStunden != value)
                {
                    _standzeitStunden = value;
                    OnPropertyChanged("StandzeitStunden");
                }
            }
        }
        private Nullable<int> _standzeitStunden;
    
        [DataMember]
        public Nullable<int> StandzeitTakte
        {
            get { return _standzeitTakte; }
            set
            {
                if (_standzeitTakte != value)
                {
                    _standzeitTakte = value;
                    OnPropertyChanged("StandzeitTakte");
                }
            }
        }
        private Nullable<int> _standzeitTakte;
    
        [DataMember]
        public Nullable<int> StandzeitMenge
        {
            get { return _standzeitMenge; }
            set
            {
                if (_standzeitMenge != value)
                {
                    _standzeitMenge = value;
                    OnPropertyChanged("StandzeitMenge");
                }
            }
        }
        private Nullable<int> _standzeitMenge;
    
        [DataMember]
        public Nullable<int> StandzeitKundeStunden
        {
            get { return _standzeitKundeStunden; }
            set
            {
                if (_standzeitKundeStunden != value)
                {
                    _standzeitKundeStunden = value;
                    OnPropertyChanged("StandzeitKundeStunden");
                }
            }
        }
        private Nullable<int> _standzeitKundeStunden;
    
        [DataMember]
        public Nullable<int> StandzeitKundeTakte
        {
            get { return _standzeitKundeTakte; }
            set
            {
                if (_standzeitKundeTakte != value)
                {
                    _standzeitKundeTakte = value;
                    OnPropertyChanged("StandzeitKundeTakte");
                }
            }
        }
        private Nullable<int> _standzeitKundeTakte;
    
        [DataMember]
        public Nullable<int> StandzeitKundeMenge
        {
            get { return _standzeitKundeMenge; }
            set
            {
                if (_standzeitKundeMenge != value)
                {
                    _standzeitKundeMenge = value;
                    OnPropertyChanged("StandzeitKundeMenge");
                }
            }
        }
        private Nullable<int> _standzeitKundeMenge;

        #endregion

        #region Navigation Properties
    
        [DataMember]
        public Ressource Ressource
        {
            get { return _ressource; }
            set
            {
                // Only a different object counts as a change; reassigning the same instance skips
                // the fixup and the event.
                if (!ReferenceEquals(_ressource, value))
                {
                    var previousValue = _ressource;
                    _ressource = value;
                    // The fixup runs after the field is set because it reads the new value through
                    // the Ressource property and needs the previous value to unsubscribe from it.
                    FixupRessource(previousValue);
                    // A reference change raises PropertyChanged but does not move the tracker to
                    // Modified; the tracker learns of it through the original value recorded in
                    // FixupRessource.
                    OnNavigationPropertyChanged("Ressource");
                }
            }
        }
        private Ressource _ressource;

        #endregion


		#region Association Methods
		
		/// <summary>
		/// True once any key change has been logged by the ID setter.
		/// </summary>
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
            // Added and Deleted are kept as they are, so that an insert or delete is not turned
            // into an update; Unchanged or Modified becomes Modified.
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
        /// Explicit implementation: handlers can only be attached through an INotifyPropertyChanged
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
				// Created on first access, so the getter never returns null and the setters can
				// use it right away; the new tracker is wired to HandleObjectStateChanging.
				if(_changeTracker == null)				
				{
					_changeTracker = new ObjectChangeTracker();
					_changeTracker.ObjectStateChanging += HandleObjectStateChanging;
				}			
				return _changeTracker; 
			}
			set
			{
				// The handler is moved from the old tracker to the new one, so only the current
				// tracker's state changes reach this entity.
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

        /// <summary>
        /// When this entity is about to be deleted, its Ressource reference is cut, which also
        /// drops the cascade subscription on that Ressource.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {	
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
        
        #endregion

        #region Association Fixup

        /// <summary>
        /// Subscribed to the ObjectStateChanging event of the current Ressource's tracker by
        /// FixupRessource; when that Ressource moves to Deleted, MarkAsDeleted is called on this
        /// entity as well.
        /// </summary>
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
    			this.MarkAsDeleted();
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
        /// After the graph is read, fixups resume and change tracking is switched on, so later
        /// edits on the client are recorded.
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
        /// Virtual so that derived types can clear further references on delete; here the
        /// assignment runs FixupRessource like any other change.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
            Ressource = null;
        }

        #endregion

        #endregion

        #region Collection Fixup
    
        private void FixupRessource(Ressource previousValue)
        {
            // The subscription moves with the reference: the old Ressource no longer cascades its
            // deletion here, the new one does.
            if (previousValue != null)
            {
                previousValue.ChangeTracker.ObjectStateChanging -= HandleCascadeDelete;
            }
            if (Ressource != null)
            {
                Ressource.ChangeTracker.ObjectStateChanging += HandleCascadeDelete;
            }

            // The subscription above is still made while deserializing, but key syncing and change
            // recording are skipped so that loading is not seen as an edit.
            if (IsDeserializing)
            {
                return;
            }

            // The navigation property wins: assigning a Ressource with ID 12 sets ID_Ressource to
            // 12 through its setter, which records the old key and raises its own event.
            if (Ressource != null)
            {
                ID_Ressource = Ressource.ID;
            }

            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Assigning back the reference that was stored as original undoes the change:
                // Ressource A set to B records A, and setting A again finds A stored and removes
                // the entry.
                if (ChangeTracker.OriginalValues.ContainsKey("Ressource")
                    && (ChangeTracker.OriginalValues["Ressource"] == Ressource))
                {
                    ChangeTracker.OriginalValues.Remove("Ressource");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Ressource", previousValue);
                }
                // A Ressource attached to a tracked entity is brought under tracking too, so
                // changes made to it afterwards are recorded.
                if (Ressource != null && !Ressource.ChangeTracker.ChangeTrackingEnabled)
                {
                    Ressource.StartTracking();
                }
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Runs no checks and adds no messages, so the result is whatever a new ValidationResult
        /// holds.
        /// </summary>
        public ValidationResult Validate()
        {
            var result = new ValidationResult();
            return result;
        }

        #endregion


    }
}
