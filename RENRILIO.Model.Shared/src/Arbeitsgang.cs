/*
 * Keeps one work step as a self-tracking entity that can travel over a data contract and report
 * its own edits. Every scalar setter skips equal values and calls OnPropertyChanged, which moves
 * an Unchanged tracker to Modified. The ORDERSTEP setter also logs key edits into
 * PrimaryKeyChangeInfos, which IsPrimaryKeyUpdated reads. FixupEINHEIT keeps the EINHEIT reference
 * and the IDNR_EINHEIT key in step, and FixupWORKSTATION mirrors each add or remove on WORKSTATION
 * into the workstation's own Arbeitsgang list. Both fixups return early while the entity is being
 * deserialized; after reading, tracking is switched on, and a later move to Deleted clears the
 * navigations.
 */
using System;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.Generic;
namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// Self-tracking work-step entity. ORDERSTEP is tracked as a key, and it links to one unit and
    /// to many workstations.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(BDEEINHEIT))]
    [KnownType(typeof(BDEWORKSTATION))]
    public class Arbeitsgang: IValidation, IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
    	/// <summary>
    	/// Only the name check can set IsValidated to false; when it passes, the result is returned
    	/// as ValidationResult constructed it. A 32-character STEPNAME passes and a 33-character
    	/// one fails.
    	/// </summary>
    	public ValidationResult Validate()
		{
			ValidationResult result = new ValidationResult();
			#region Pflichtfeld validation
			// STEPNAME is required and may be at most 32 characters long. An empty or null name
			// fails with code OS002.
			if (String.IsNullOrEmpty(STEPNAME) || STEPNAME.Length > 32)
			{
				result.IsValidated = false;
				result.ValidationMessages.Add(new ValidationError("OS002", "Name ist ungültig!"));
			}
			#endregion Pflichtfeld validation
            #region Defaultwerte
            // Validate also fills defaults. Missing values become 0, 0 and -2, and each change
            // goes through the setter, so it can mark the entity Modified.
            DefReihenfolge = !DefReihenfolge.HasValue ? System.Convert.ToInt16(0) : DefReihenfolge;
            Version = !Version.HasValue ? System.Convert.ToInt16(0) : Version;
            GravityID = !GravityID.HasValue ? System.Convert.ToInt16(-2) : GravityID;
            #endregion Defaultwerte
			// The defaults are written whether or not the name check failed, so a call that
			// returns a failed result has still filled the null fields.
			return result;
		}
        /// <summary>
        /// The change-info dictionary exists from construction, so the first ORDERSTEP edit can be
        /// logged. UniqueKey gets only its entity set name here, and no code in this class fills in
        /// its key values.
        /// </summary>
        public Arbeitsgang()
        {
           _primaryKeyChangeInfos =  new  System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
           UniqueKey = new System.Data.Entity.Core.EntityKey();
           UniqueKey.EntitySetName = "Arbeitsgang";
        }
        /// <summary>
        /// UniqueKey is a plain serialized value, so assigning it raises no notification and does
        /// not change the entity state.
        /// </summary>
        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey
        {
          get { return _UniqueKey; }
          set
          {
           _UniqueKey = value;
          }
        }
        private System.Data.Entity.Core.EntityKey _UniqueKey;
        #region Grundlegende Eigenschaften
    
        [DataMember()]
        public short ORDERSTEP
        {
            get
            {
              return _oRDERSTEP;
                
            }
            set
            {
            // Assigning the current value returns without logging or notifying, so the state stays
            // as it is.
            if (_oRDERSTEP != value)
              {
                // Records an ORDERSTEP key change on tracked entities that are not Added. The
                // first original value is kept across repeated edits.
                if(ChangeTracker.ChangeTrackingEnabled  && ChangeTracker.State != ObjectState.Added)
                {
                  // The dictionary can be null here because the public PrimaryKeyChangeInfos
                  // setter accepts null.
                  if( _primaryKeyChangeInfos == null)
                  {
                     _primaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                  }
                  PrimaryKeyChangeInfo primaryKeyChange = null;
                  if(_primaryKeyChangeInfos.ContainsKey("ORDERSTEP"))
                  {
                    primaryKeyChange = _primaryKeyChangeInfos["ORDERSTEP"];
                  }
                  else
                  {
                    primaryKeyChange = new PrimaryKeyChangeInfo();
                    primaryKeyChange.PropertyName = "ORDERSTEP";
                    primaryKeyChange.OriginalValue = _oRDERSTEP;
                    _primaryKeyChangeInfos.Add("ORDERSTEP", primaryKeyChange);
                  }
                  // Later edits only move NewValue: changing 3 to 4 and then to 6 leaves
                  // OriginalValue 3 and NewValue 6. Changing back to 3 keeps the entry with equal
                  // values, so IsPrimaryKeyUpdated still reports true.
                  primaryKeyChange.NewValue = value;
                }
                // The field is written after the log entry, so the OriginalValue set above still
                // reads the old key.
                _oRDERSTEP = value;
                OnPropertyChanged("ORDERSTEP");
              }
            }
        }
        private short _oRDERSTEP;
    
        [DataMember()]
        public string STEPNAME
        {
            get
            {
              return _sTEPNAME;
                
            }
            set
            {
            // Strings compare by value here, so assigning an equal string, or null over null,
            // raises nothing and leaves the state alone.
            if (_sTEPNAME != value)
              {
                _sTEPNAME = value;
                OnPropertyChanged("STEPNAME");
              }
            }
        }
        private string _sTEPNAME;
    
        [DataMember()]
        public Nullable<short> DefReihenfolge
        {
            get
            {
              return _defReihenfolge;
                
            }
            set
            {
            // The lifted comparison treats null to null as no change but null to 0 as a change.
            // That is why Validate's defaulting of a null field raises a notification and can mark
            // the entity Modified.
            if (_defReihenfolge != value)
              {
                _defReihenfolge = value;
                OnPropertyChanged("DefReihenfolge");
              }
            }
        }
        private Nullable<short> _defReihenfolge;
    
        [DataMember()]
        public Nullable<short> Version
        {
            get
            {
              return _version;
                
            }
            set
            {
            if (_version != value)
              {
                _version = value;
                OnPropertyChanged("Version");
              }
            }
        }
        private Nullable<short> _version;
    
        [DataMember()]
        public Nullable<short> GravityID
        {
            get
            {
              return _gravityID;
                
            }
            set
            {
            if (_gravityID != value)
              {
                _gravityID = value;
                OnPropertyChanged("GravityID");
              }
            }
        }
        private Nullable<short> _gravityID;
    
        [DataMember()]
        public Nullable<short> ORDER4PIECE
        {
            get
            {
              return _oRDER4PIECE;
                
            }
            set
            {
            if (_oRDER4PIECE != value)
              {
                _oRDER4PIECE = value;
                OnPropertyChanged("ORDER4PIECE");
              }
            }
        }
        private Nullable<short> _oRDER4PIECE;
    
        [DataMember()]
        public Nullable<bool> ARG_bei_BS
        {
            get
            {
              return _aRG_bei_BS;
                
            }
            set
            {
            if (_aRG_bei_BS != value)
              {
                _aRG_bei_BS = value;
                OnPropertyChanged("ARG_bei_BS");
              }
            }
        }
        private Nullable<bool> _aRG_bei_BS;
    
        [DataMember()]
        public int IDNR_EINHEIT
        {
            get
            {
              return _iDNR_EINHEIT;
                
            }
            set
            {
            if (_iDNR_EINHEIT != value)
              {
                // A unit foreign key is tracked as an ordinary original value, not as a
                // primary-key change.
                ChangeTracker.RecordOriginalValue("IDNR_EINHEIT", _iDNR_EINHEIT);
                if (!IsDeserializing)
                {
                    if (this.EINHEIT != null)
                    {
                        // A unit whose IDNR no longer matches the new key is detached. This check
                        // is skipped while reading.
                        if (this.EINHEIT.IDNR != value)
                        {
                            this.EINHEIT = null;
                        }
                    }
                }
                // The field is written after the detach. Setting EINHEIT to null runs
                // FixupEINHEIT, which leaves the key alone when EINHEIT is null, so the new value
                // written here is not overwritten.
                _iDNR_EINHEIT = value;
                OnPropertyChanged("IDNR_EINHEIT");
              }
            }
        }
        private int _iDNR_EINHEIT;
    
        [DataMember()]
        public int Ueberlappung
        {
            get
            {
              return _ueberlappung;
                
            }
            set
            {
            if (_ueberlappung != value)
              {
                _ueberlappung = value;
                OnPropertyChanged("Ueberlappung");
              }
            }
        }
        private int _ueberlappung;
    
        [DataMember()]
        public int Ueberlappung_ENDE
        {
            get
            {
              return _ueberlappung_ENDE;
                
            }
            set
            {
            if (_ueberlappung_ENDE != value)
              {
                _ueberlappung_ENDE = value;
                OnPropertyChanged("Ueberlappung_ENDE");
              }
            }
        }
        private int _ueberlappung_ENDE;
    
        [DataMember()]
        public bool ERP_AG
        {
            get
            {
              return _eRP_AG;
                
            }
            set
            {
            if (_eRP_AG != value)
              {
                _eRP_AG = value;
                OnPropertyChanged("ERP_AG");
              }
            }
        }
        private bool _eRP_AG;
    
        [DataMember()]
        public Nullable<short> OrderStep_BDE_AG
        {
            get
            {
              return _orderStep_BDE_AG;
                
            }
            set
            {
            if (_orderStep_BDE_AG != value)
              {
                _orderStep_BDE_AG = value;
                OnPropertyChanged("OrderStep_BDE_AG");
              }
            }
        }
        private Nullable<short> _orderStep_BDE_AG;
    
        [DataMember()]
        public Nullable<bool> Takeover_AG
        {
            get
            {
              return _takeover_AG;
                
            }
            set
            {
            if (_takeover_AG != value)
              {
                _takeover_AG = value;
                OnPropertyChanged("Takeover_AG");
              }
            }
        }
        private Nullable<bool> _takeover_AG;
    
        [DataMember()]
        public Nullable<bool> StundenValid
        {
            get
            {
              return _stundenValid;
                
            }
            set
            {
            if (_stundenValid != value)
              {
                _stundenValid = value;
                OnPropertyChanged("StundenValid");
              }
            }
        }
        private Nullable<bool> _stundenValid;
    
        [DataMember()]
        public Nullable<decimal> Ueberlappung_Stunden
        {
            get
            {
              return _ueberlappung_Stunden;
                
            }
            set
            {
            if (_ueberlappung_Stunden != value)
              {
                _ueberlappung_Stunden = value;
                OnPropertyChanged("Ueberlappung_Stunden");
              }
            }
        }
        private Nullable<decimal> _ueberlappung_Stunden;
    
        [DataMember()]
        public Nullable<short> ResponseTimeValues
        {
            get
            {
              return _responseTimeValues;
                
            }
            set
            {
            if (_responseTimeValues != value)
              {
                _responseTimeValues = value;
                OnPropertyChanged("ResponseTimeValues");
              }
            }
        }
        private Nullable<short> _responseTimeValues;

        #endregion

        #region Navigationseigenschaften
    
        /// <summary>
        /// The getter creates the collection on first use and hooks FixupWORKSTATION, so every add
        /// or remove through it is mirrored even if no collection was ever assigned.
        /// </summary>
        [DataMember()]
        public TrackableCollection<BDEWORKSTATION> WORKSTATION
        {
            get
            {
                if (_wORKSTATION == null)
                {
                    _wORKSTATION = new TrackableCollection<BDEWORKSTATION>();
                    _wORKSTATION.CollectionChanged += FixupWORKSTATION;
                }
                return _wORKSTATION;
            }
    		set
    		{
    			if (!ReferenceEquals(_wORKSTATION, value))
            	{
    	            // The collection can only be replaced before tracking starts. After that,
    	            // changes must go through Add and Remove so that they are recorded.
    	            if (ChangeTracker.ChangeTrackingEnabled)
            	    {
    	                throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                	}
    
                // The handler moves from the old collection to the new one, so edits to the old
                // one no longer fix up this entity.
                if (_wORKSTATION != null)
                {
                    _wORKSTATION.CollectionChanged -= FixupWORKSTATION;
                }
                // Items already inside the assigned collection raise no CollectionChanged, so this
                // assignment does not update their Arbeitsgang lists.
                _wORKSTATION = value;
                if (_wORKSTATION != null)
                {
                	_wORKSTATION.CollectionChanged += FixupWORKSTATION;
                }
                // Only a notification is raised; a navigation change does not set the entity state
                // to Modified.
                OnNavigationPropertyChanged("WORKSTATION");
    		}
            }
        }
        private TrackableCollection<BDEWORKSTATION> _wORKSTATION;
    
        [DataMember()]
        public BDEEINHEIT EINHEIT
        {
            get
            {
                return _eINHEIT;
            }
            set
            {
                // Equality is by reference, so assigning a different unit object with the same
                // IDNR still counts as a change and runs the fixup.
                if (!ReferenceEquals(_eINHEIT, value))
                {
                    var previousValue = this._eINHEIT;
                    _eINHEIT = value;
                    // The field holds the new unit before FixupEINHEIT runs, so the fixup reads
                    // the new value from EINHEIT and gets the old one as its argument. It updates
                    // only the key and tracking, not any collection on either unit.
                    FixupEINHEIT(previousValue);
                    OnNavigationPropertyChanged("EINHEIT");
                }
            }
        }
        private BDEEINHEIT _eINHEIT;

        #endregion
        #region PK Aenderung
        /// <summary>
        /// A null dictionary and an empty one both mean no key edit; any logged entry, even one
        /// whose old and new values match, makes this true.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
          return _primaryKeyChangeInfos != null && _primaryKeyChangeInfos.Count > 0;
        }
        /// <summary>
        /// The log is a data member, so key edits made on one tier travel with the entity. The
        /// setter accepts any dictionary, including null, which the ORDERSTEP setter replaces on
        /// its next logged edit.
        /// </summary>
        [DataMember]
        public System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos
        {
          get { return _primaryKeyChangeInfos; }
          set
          {
           _primaryKeyChangeInfos = value;
          }
        }
        private System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> _primaryKeyChangeInfos;

        #endregion

        #region ChangeTracking
    	#region INotifyPropertyChanged Members
        /// <summary>
        /// This method does not check ChangeTrackingEnabled. Added and Deleted are kept, any other
        /// state becomes Modified, and then listeners are told which property changed.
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
        /// Navigation setters call this instead of OnPropertyChanged, so switching EINHEIT or
        /// replacing WORKSTATION leaves the state as it was; their tracking is done in the fixup
        /// methods.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// The event is implemented explicitly, so handlers can be added only through an
        /// INotifyPropertyChanged reference; they are stored in the private _propertyChanged
        /// delegate.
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
        private event PropertyChangedEventHandler _propertyChanged;
    	#endregion
    
        /// <summary>
        /// The tracker is created on first read with HandleObjectStateChanging attached, so any
        /// code that touches ChangeTracker, including OnPropertyChanged, gets a tracker that reacts
        /// to deletion.
        /// </summary>
        [DataMember()]
        public ObjectChangeTracker ChangeTracker {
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
                // The handler leaves the old tracker before the new one is stored, so a replaced
                // tracker no longer clears this entity on delete. Assigning null leaves no tracker
                // until the next read creates one.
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
    
        void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e) 
        {
            // Only a move to Deleted triggers the clearing; any other new state is ignored.
            if(e.NewState == ObjectState.Deleted) 
            {
                ClearNavigationProperties();
            }
        }
    	#region IsDeserializing
    	/// <summary>
    	/// Bestimmt die Deserialisierung des Objekts.
    	/// </summary>	
        protected bool IsDeserializing { get; private set; }
    
    	/// <summary>
    	/// This method is called when the object is deserializing.
    	/// </summary>	
        [OnDeserializing()]
        public void OnDeserializingMethod(StreamingContext context)
        {
            // While this flag is set, both fixups return at once and the IDNR_EINHEIT setter skips
            // its unit check, so keys and references can arrive in any order.
            IsDeserializing = true;
        }
    
    	/// <summary>
    	/// This method is called when the object is deserialized.
    	/// </summary>	
        [OnDeserialized()]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
    		// Tracking is switched on only after the whole object has been read, so edits made on
    		// the receiving side are logged.
    		ChangeTracker.ChangeTrackingEnabled = true;
        }
    	#endregion
    
        protected virtual void ClearNavigationProperties()
        {
            // Clearing the workstations raises removal events, which take this step out of each
            // workstation's Arbeitsgang collection.
            this.WORKSTATION.Clear();
            // Setting null runs FixupEINHEIT, which leaves IDNR_EINHEIT unchanged and, while
            // tracked, updates the recorded original EINHEIT.
            this.EINHEIT = null;
        }
    	#endregion
    
        #region Beziehungsverwaltung

        private void FixupEINHEIT(BDEEINHEIT previousValue)
        {
            // Returning here leaves both the key and the tracker untouched while reading; the
            // serialized data already carries them.
            if (IsDeserializing)
            {
                return;
            }
    
            if (EINHEIT != null)
            {
                // A newly attached unit copies its IDNR into the foreign key. When EINHEIT is
                // null, the key is left as it is.
                if (IDNR_EINHEIT != EINHEIT.IDNR)
                {
                    // This write goes through the IDNR_EINHEIT setter. Because EINHEIT.IDNR now
                    // equals the value, the unit is not detached, but the old key is recorded and
                    // OnPropertyChanged marks the entity Modified unless it is Added or Deleted.
                    // For example, attaching a unit with IDNR 7 to a step whose key is 3 sets the
                    // key to 7.
                    IDNR_EINHEIT = EINHEIT.IDNR;
                }
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Returning to the original unit removes the recorded change. Any other switch
                // records the previous unit.
                if (ChangeTracker.OriginalValues.ContainsKey("EINHEIT")
                    && ChangeTracker.OriginalValues["EINHEIT"] == EINHEIT)
                {
                    // A unit changed from A to B and back to A ends with no EINHEIT entry, because
                    // the original recorded on the first switch equals the current unit.
                    ChangeTracker.OriginalValues.Remove("EINHEIT");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("EINHEIT", previousValue);
                }
                // A newly attached unit starts tracking so that its edits are recorded.
                if (EINHEIT != null && !EINHEIT.ChangeTracker.ChangeTrackingEnabled)
                {
                    EINHEIT.StartTracking();
                }
            }
        }
    
        /// <summary>
        /// Handles both halves of a CollectionChanged event; for a Replace, NewItems and OldItems
        /// are both set and each loop runs.
        /// </summary>
        private void FixupWORKSTATION(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            // Each added workstation also gets this step in its own Arbeitsgang list. The Contains
            // check stops the two fixups from looping.
            if (e.NewItems != null)
            {
                foreach (BDEWORKSTATION item in e.NewItems)
                {
                    if (!item.Arbeitsgang.Contains(this))
                    {
                        item.Arbeitsgang.Add(this);
                    }
                    // Additions are logged only while this entity is tracked, and the workstation
                    // starts tracking first so that its state is kept.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                    	if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("WORKSTATION", item);
                    }
                }
            }
    
            // Removal is mirrored the same way: the back-reference is removed and, while tracked,
            // the removal is recorded.
            if (e.OldItems != null)
            {
                foreach (BDEWORKSTATION item in e.OldItems)
                {
                    if (item.Arbeitsgang.Contains(this))
                    {
                        item.Arbeitsgang.Remove(this);
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        // Removals are logged only while this entity is tracked, and unlike the
                        // add path, an untracked workstation is not switched on here.
                        ChangeTracker.RecordRemovalFromCollectionProperties("WORKSTATION", item);
                    }
                }
            }
        }
        #endregion
    }
}
