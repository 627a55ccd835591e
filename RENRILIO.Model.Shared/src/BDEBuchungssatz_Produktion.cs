/*
 * Holds one production booking record as a serializable entity that tracks its own changes. Each
 * property setter ignores a value equal to the current one. Otherwise it stores the value and
 * calls OnPropertyChanged, which sets the shared ChangeTracker to Modified unless the object is
 * Added or Deleted, then raises PropertyChanged. The ID setter also logs the old and new key
 * values in PrimaryKeyChangeInfos, which IsPrimaryKeyUpdated reads. ChangeTracker is created on
 * first access, and the deserialization callbacks switch tracking on once the object has been
 * read.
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
    /// IsReference=true makes the data contract serializer write a shared instance once and refer
    /// to it elsewhere, so a graph that reaches the same booking twice deserializes to one object.
    /// </summary>
    [DataContract(IsReference=true)]
    public class BDEBuchungssatz_Produktion : IObjectWithChangeTracker, System.ComponentModel.INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {

        #region Primitive Properties
    
        [DataMember()]
        public int ID
        {
            get
            {
                return _iD;
            }
            set
            {
                // An equal value returns at once, so reassigning the current ID neither marks the
                // object Modified nor adds a key change entry.
                if (_iD != value)
                {
                    // Key changes are logged only when tracking is on and the object is not in
                    // Added state; for an Added object the ID is simply overwritten.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // The constructor fills this dictionary, but the property is public,
                        // settable and serialized, and data contract deserialization does not run
                        // constructors, so it can be null here and is recreated on demand.
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }
         
                        PrimaryKeyChangeInfo info = null;
		
			            // The first change stores the pre-change value as OriginalValue, and later
			            // changes only overwrite NewValue. Example: setting ID from 5 to 7 and
			            // then to 9 leaves one entry with OriginalValue 5 and NewValue 9.
			            if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                        {
                            info = PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {
                            info = new PrimaryKeyChangeInfo();
                            info.PropertyName = "ID";
                            info.OriginalValue = _iD;
                            PrimaryKeyChangeInfos.Add("ID", info);
                        }
 
                        info.NewValue = value;
                    }
                    _iD = value;
                    // Runs after the field is updated, so PropertyChanged handlers read the new
                    // value.
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        [DataMember()]
        public System.DateTime Start
        {
            get
            {
                return _start;
            }
            set
            {
                // DateTime equality compares ticks only, so a value that differs just in Kind
                // counts as unchanged and raises no notification.
                if (_start != value)
                {
                    _start = value;
                    OnPropertyChanged("Start");
                }
            }
        }
        private System.DateTime _start;
    
        [DataMember()]
        public System.DateTime Ende
        {
            get
            {
                return _ende;
            }
            set
            {
                if (_ende != value)
                {
                    _ende = value;
                    OnPropertyChanged("Ende");
                }
            }
        }
        private System.DateTime _ende;
    
        [DataMember()]
        public int ZeitInRuesten
        {
            get
            {
                return _zeitInRuesten;
            }
            set
            {
                if (_zeitInRuesten != value)
                {
                    _zeitInRuesten = value;
                    OnPropertyChanged("ZeitInRuesten");
                }
            }
        }
        private int _zeitInRuesten;
    
        [DataMember()]
        public int ZeitInProduktion
        {
            get
            {
                return _zeitInProduktion;
            }
            set
            {
                if (_zeitInProduktion != value)
                {
                    _zeitInProduktion = value;
                    OnPropertyChanged("ZeitInProduktion");
                }
            }
        }
        private int _zeitInProduktion;
    
        [DataMember()]
        public int ZeitInUnterbrechung
        {
            get
            {
                return _zeitInUnterbrechung;
            }
            set
            {
                if (_zeitInUnterbrechung != value)
                {
                    _zeitInUnterbrechung = value;
                    OnPropertyChanged("ZeitInUnterbrechung");
                }
            }
        }
        private int _zeitInUnterbrechung;
    
        [DataMember()]
        public Nullable<int> ZeitInUnterbrechungWKZBedingt
        {
            get
            {
                return _zeitInUnterbrechungWKZBedingt;
            }
            set
            {
                // The lifted comparison treats null to null as no change, while null to 0 is a
                // change that marks the object Modified.
                if (_zeitInUnterbrechungWKZBedingt != value)
                {
                    _zeitInUnterbrechungWKZBedingt = value;
                    OnPropertyChanged("ZeitInUnterbrechungWKZBedingt");
                }
            }
        }
        private Nullable<int> _zeitInUnterbrechungWKZBedingt;
    
        [DataMember()]
        public short VTTERMNUM
        {
            get
            {
                return _vTTERMNUM;
            }
            set
            {
                if (_vTTERMNUM != value)
                {
                    // Of the properties here, only VTTERMNUM hands its previous value to
                    // RecordOriginalValue. The call must come before the assignment so that the
                    // old value is the one recorded.
                    ChangeTracker.RecordOriginalValue("VTTERMNUM", _vTTERMNUM);
                    _vTTERMNUM = value;
                    OnPropertyChanged("VTTERMNUM");
                }
            }
        }
        private short _vTTERMNUM;
    
        [DataMember()]
        public System.DateTime Evaluierungsdatum
        {
            get
            {
                return _evaluierungsdatum;
            }
            set
            {
                if (_evaluierungsdatum != value)
                {
                    _evaluierungsdatum = value;
                    OnPropertyChanged("Evaluierungsdatum");
                }
            }
        }
        private System.DateTime _evaluierungsdatum;
    
        [DataMember()]
        public Nullable<short> UnterbrechungsgrundID
        {
            get
            {
                return _unterbrechungsgrundID;
            }
            set
            {
                if (_unterbrechungsgrundID != value)
                {
                    _unterbrechungsgrundID = value;
                    OnPropertyChanged("UnterbrechungsgrundID");
                }
            }
        }
        private Nullable<short> _unterbrechungsgrundID;
    
        [DataMember()]
        public Nullable<int> Gesamtmenge_kumuliert
        {
            get
            {
                return _gesamtmenge_kumuliert;
            }
            set
            {
                if (_gesamtmenge_kumuliert != value)
                {
                    _gesamtmenge_kumuliert = value;
                    OnPropertyChanged("Gesamtmenge_kumuliert");
                }
            }
        }
        private Nullable<int> _gesamtmenge_kumuliert;
    
        [DataMember()]
        public Nullable<int> Takte_kumuliert
        {
            get
            {
                return _takte_kumuliert;
            }
            set
            {
                if (_takte_kumuliert != value)
                {
                    _takte_kumuliert = value;
                    OnPropertyChanged("Takte_kumuliert");
                }
            }
        }
        private Nullable<int> _takte_kumuliert;

        #endregion

        #region Navigation Properties

        #endregion

        #region Additional Navigation Properties

        #endregion

        #region Complex Properties

        #endregion

        #region ChangeTracking

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Implemented explicitly, so subscribers must go through an INotifyPropertyChanged
        /// reference. The private delegate behind it is raised by both OnPropertyChanged and
        /// OnNavigationPropertyChanged.
        /// </summary>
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
                // Created lazily and wired to HandleObjectStateChanging, so any setter reading
                // ChangeTracker gets a tracker, even on an object built without one.
                if (_changeTracker == null)
                {
                   _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // Detaches from the old tracker before attaching to the new one. A replaced
                // tracker therefore no longer calls this object's handler, and assigning the same
                // tracker again leaves exactly one subscription.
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
            // Only a move to Deleted clears navigation properties. ClearNavigationProperties has
            // an empty body here, so the call has no effect unless a subclass overrides it.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
    
        /// <summary>
        /// Raises PropertyChanged without touching ChangeTracker.State, unlike OnPropertyChanged.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Added and Deleted are kept, so editing a new or deleted object does not turn it into
            // an update; any other state, Unchanged included, becomes Modified.
            if(ChangeTracker.State != ObjectState.Added && ChangeTracker.State != ObjectState.Deleted)
            {
                ChangeTracker.State = ObjectState.Modified;
            }
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
        
        #region Deserialization Methods

        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            // IsDeserializing stays true from here until OnDeserializedMethod, that is, while the
            // serializer assigns members.
            IsDeserializing = true;
        }
    
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Tracking is switched on only after every member has been read, so edits to ID made
            // after deserialization are logged as key changes.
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
            // Returns true once any key entry exists. Changing ID from 5 to 7 and back to 5 still
            // returns true, because the entry (OriginalValue 5, NewValue 5) is never removed.
            return (PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0);
        }
        #endregion

        #region UniqueKey

        public BDEBuchungssatz_Produktion()
        {
		    // A new instance starts with an empty key change map and an EntityKey that has only
		    // its entity set name; no key values are filled in here.
		    PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
		    UniqueKey.EntitySetName = "BDEBuchungssatz_Produktion";
            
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
