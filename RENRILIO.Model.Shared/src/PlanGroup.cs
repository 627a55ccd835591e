/*
 * Holds one plan group as a serializable, self-tracking entity and checks its required fields.
 * Setters ignore a value equal to the current one. Otherwise they store it and call
 * OnPropertyChanged, which sets the lazily created ChangeTracker to Modified unless it is Added or
 * Deleted, then raises PropertyChanged. Changes to the key Nummer are logged in
 * PrimaryKeyChangeInfos for IsPrimaryKeyUpdated. Validate reads the current property values and
 * reports every failed rule in one result. HandleCascadeDelete lets a deletion seen on another
 * tracker mark this object deleted too.
 */
namespace RENRILIO.Model.Shared {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Entity;
    using System.Data.Entity.Core.EntityClient;
    using System.Data.Entity.Core.Objects;
    using System.Runtime.Serialization;
    
    /// <summary>
    /// IsReference=true keeps shared PlanGroup instances as single objects when a graph is
    /// serialized and read back.
    /// </summary>
    [DataContract(IsReference=true)]
    public class PlanGroup : IValidation, IObjectWithChangeTracker, System.ComponentModel.INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {

        #region Primitive Properties
    
        [DataMember()]
        public int Nummer
        {
            get
            {
                return _nummer;
            }
            set
            {
                // An unchanged Nummer returns early, so no key entry is added and the tracker
                // state stays as it is.
                if (_nummer != value)
                {
                    // With tracking on and the state not Added, every change to Nummer updates the
                    // single entry keyed "Nummer". In Added state the field is just overwritten.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // The dictionary can be null after deserialization or an explicit
                        // assignment, because constructors are skipped there, so it is recreated
                        // before use.
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }
         
                        PrimaryKeyChangeInfo info = null;
		
			            // Only the first change records OriginalValue. Example: Nummer going from
			            // 10 to 12 and then to 15 leaves OriginalValue 10 and NewValue 15.
			            if (PrimaryKeyChangeInfos.ContainsKey("Nummer"))
                        {
                            info = PrimaryKeyChangeInfos["Nummer"];
                        }
                        else
                        {
                            info = new PrimaryKeyChangeInfo();
                            info.PropertyName = "Nummer";
                            info.OriginalValue = _nummer;
                            PrimaryKeyChangeInfos.Add("Nummer", info);
                        }
 
                        info.NewValue = value;
                    }
                    _nummer = value;
                    OnPropertyChanged("Nummer");
                }
            }
        }
        private int _nummer;
    
        [DataMember()]
        public Nullable<int> PlanGroupID
        {
            get
            {
                return _planGroupID;
            }
            set
            {
                if (_planGroupID != value)
                {
                    // The previous PlanGroupID goes to RecordOriginalValue before the field
                    // changes. Apart from the key, it is the only property here that calls the
                    // tracker before assigning.
                    ChangeTracker.RecordOriginalValue("PlanGroupID", _planGroupID);
                    _planGroupID = value;
                    OnPropertyChanged("PlanGroupID");
                }
            }
        }
        private Nullable<int> _planGroupID;
    
        [DataMember()]
        public string Arbeitsplatzname
        {
            get
            {
                return _arbeitsplatzname;
            }
            set
            {
                // Strings compare by value, so replacing null with "" counts as a change and
                // raises a notification.
                if (_arbeitsplatzname != value)
                {
                    _arbeitsplatzname = value;
                    OnPropertyChanged("Arbeitsplatzname");
                }
            }
        }
        private string _arbeitsplatzname;
    
        [DataMember()]
        public Nullable<double> Faktor
        {
            get
            {
                return _faktor;
            }
            set
            {
                // Since NaN never equals NaN, assigning NaN when the value already is NaN still
                // counts as a change and marks the object Modified.
                if (_faktor != value)
                {
                    _faktor = value;
                    OnPropertyChanged("Faktor");
                }
            }
        }
        private Nullable<double> _faktor;
    
        [DataMember()]
        public Nullable<int> AZModell
        {
            get
            {
                return _aZModell;
            }
            set
            {
                if (_aZModell != value)
                {
                    _aZModell = value;
                    OnPropertyChanged("AZModell");
                }
            }
        }
        private Nullable<int> _aZModell;
    
        [DataMember()]
        public Nullable<int> OrderStep
        {
            get
            {
                return _orderStep;
            }
            set
            {
                if (_orderStep != value)
                {
                    _orderStep = value;
                    OnPropertyChanged("OrderStep");
                }
            }
        }
        private Nullable<int> _orderStep;
    
        [DataMember()]
        public Nullable<int> Reihenfolge
        {
            get
            {
                return _reihenfolge;
            }
            set
            {
                if (_reihenfolge != value)
                {
                    _reihenfolge = value;
                    OnPropertyChanged("Reihenfolge");
                }
            }
        }
        private Nullable<int> _reihenfolge;
    
        [DataMember()]
        public Nullable<int> Arbeitsplatznummer
        {
            get
            {
                return _arbeitsplatznummer;
            }
            set
            {
                if (_arbeitsplatznummer != value)
                {
                    _arbeitsplatznummer = value;
                    OnPropertyChanged("Arbeitsplatznummer");
                }
            }
        }
        private Nullable<int> _arbeitsplatznummer;
    
        [DataMember()]
        public int PRIMARYAP
        {
            get
            {
                return _pRIMARYAP;
            }
            set
            {
                if (_pRIMARYAP != value)
                {
                    _pRIMARYAP = value;
                    OnPropertyChanged("PRIMARYAP");
                }
            }
        }
        private int _pRIMARYAP;
    
        [DataMember()]
        public int VTTERMNUM
        {
            get
            {
                return _vTTERMNUM;
            }
            set
            {
                // VTTERMNUM is an int here and, unlike PlanGroupID, has no RecordOriginalValue
                // call. Validate rejects -1.
                if (_vTTERMNUM != value)
                {
                    _vTTERMNUM = value;
                    OnPropertyChanged("VTTERMNUM");
                }
            }
        }
        private int _vTTERMNUM;
    
        [DataMember()]
        public Nullable<bool> Isvisible
        {
            get
            {
                return _isvisible;
            }
            set
            {
                if (_isvisible != value)
                {
                    _isvisible = value;
                    OnPropertyChanged("Isvisible");
                }
            }
        }
        private Nullable<bool> _isvisible;

        #endregion

        #region Navigation Properties

        #endregion

        #region Additional Navigation Properties

        #endregion

        #region Complex Properties

        #endregion

        #region ChangeTracking

        #region INotifyPropertyChanged Members

        event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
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
        private event System.ComponentModel.PropertyChangedEventHandler _propertyChanged;

        #endregion

        #region ObjectChangeTracker
    
        [DataMember()]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                if (_changeTracker == null)
                {
                   // Lazy creation hooks HandleObjectStateChanging, so the first setter call on a
                   // fresh object already has a tracker with the delete handler attached.
                   _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // Unsubscribing from the previous tracker first means a swapped-out tracker cannot
                // still clear this object's navigation properties.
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

        #endregion
        #region ChangeTrackingHelpers
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            // Other state transitions are ignored. ClearNavigationProperties is empty here, so
            // only an override gives this step an effect.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
    
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Example: editing Arbeitsplatzname on an Unchanged object makes it Modified, while
            // the same edit on an Added or Deleted object leaves its state alone.
            if(ChangeTracker.State != ObjectState.Added && ChangeTracker.State != ObjectState.Deleted)
            {
                ChangeTracker.State = ObjectState.Modified;
            }
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    
        
    
        /// <summary>
        /// Used as an ObjectStateChanging handler on another object's tracker, this propagates
        /// deletion. When that object moves to Deleted, this one is passed to MarkAsDeleted; other
        /// transitions do nothing.
        /// </summary>
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }
        
        #endregion
        
        #region Deserialization Methods

        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }
    
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Tracking is enabled only after all members are read, so later edits to Nummer are
            // logged as key changes.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        
        protected bool IsDeserializing { get; private set; }

        #endregion
    
        #region ClearNavigationProperties

        protected virtual void ClearNavigationProperties()
        {
        }

        #endregion

        #endregion

        #region IValidation
        /// <summary>
        /// Runs all six checks without stopping at the first failure. Each failure sets IsValidated
        /// to false and adds its code, so one call can return several errors. Example: a
        /// 33-character Arbeitsplatzname with AZModell null yields PW002 and PW006. Nummer, Faktor,
        /// Reihenfolge and Isvisible are not checked.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult result = new ValidationResult();

            if (Arbeitsplatznummer == null)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("PW001", "Nummer ist ungültig!"));
            }

            // Null, empty or longer than 32 characters fails. A whitespace-only name passes, since
            // IsNullOrEmpty does not trim.
            if (string.IsNullOrEmpty(Arbeitsplatzname) || Arbeitsplatzname.Length>32)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("PW002", "Name ist ungültig!"));
            }

            // Only the exact value -1 is rejected; 0 and other negative values pass this check.
            if (PRIMARYAP == -1)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("PW003", "Kapazitätstyp ist ungültig!"));
            }

            if(OrderStep == null)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("PW004", "Arbeitsgang ist ungültig!"));
            }

            // Same rule as for PRIMARYAP: only -1 fails, other values pass.
            if (VTTERMNUM == -1)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("PW005", "Maschine ist ungültig!"));
            }

            if (AZModell == null)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("PW006", "Arbeitszeitmodell ist ungültig!"));
            }

            return result;
        }

        #endregion

        #region IPrimaryKeyUpdated

        [DataMember()]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos
        {
            get;
            set;
        }
        //Use IsPrimaryKeyUpdated() to detect if the primary key of the object is updated.
        public bool IsPrimaryKeyUpdated()
        {
            // Example: after Nummer changes from 10 to 12 and back to 10, this still returns true,
            // because the logged entry stays in the dictionary.
            return (PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0);
        }
        #endregion

        #region UniqueKey

        public PlanGroup()
        {
		    // Each new instance gets an empty key change map and an EntityKey naming only the
		    // entity set "PlanGroup", without key values.
		    PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
		    UniqueKey.EntitySetName = "PlanGroup";
            
        }
        
        [DataMember()]
        public System.Data.Entity.Core.EntityKey UniqueKey 
        {
		    get;
		    set;
	    }
        #endregion
    }

}
