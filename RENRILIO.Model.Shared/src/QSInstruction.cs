/*
 * Holds one record with an integer key and a set of text and number fields, validates its
 * KurzBesch field, and reports each real field change through PropertyChanged while moving its
 * ObjectChangeTracker to Modified. Changes to ID are also collected in PrimaryKeyChangeInfos,
 * which keeps the first original value and the latest new value, and IsPrimaryKeyUpdated reports
 * whether any such entry exists. The tracker is created on first access and is rewired whenever it
 * is replaced, so its state changes always reach HandleObjectStateChanging. Serialization
 * callbacks flag the deserializing phase and switch change tracking on once the object has been
 * fully read.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.Serialization;

    /// <summary>
    /// IsReference=true makes DataContractSerializer write a shared instance once and restore every
    /// reference to it as that same instance.
    /// </summary>
    [DataContract(IsReference=true)]
    public class QSInstruction : IValidation, IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// Returns a result holding error QAI001 when KurzBesch is null, empty or longer than 20
        /// characters. A 20-character value passes and a 21-character one fails. A value made only
        /// of spaces passes, because string.IsNullOrEmpty does not look at whitespace. No other
        /// field is checked.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult result = new ValidationResult();

            if (string.IsNullOrEmpty(this.KurzBesch) || !(this.KurzBesch.Length <= 20))
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("QAI001", "Kurzbeschreibung ist ungültig!"));
            }

            return result;
        }

        /// <summary>
        /// Runs only for objects built with new. DataContractSerializer does not call constructors,
        /// so a deserialized instance gets PrimaryKeyChangeInfos and UniqueKey only from the
        /// serialized data.
        /// </summary>
        public QSInstruction()
        {
            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "QSInstruction";
        }

        #region Primitive Properties

        [DataMember]
        public int ID
        {
            get
            {
                return _iD;
            }
            set
            {
                // Assigning the current value does nothing: no key entry is written, no event is
                // raised and the state does not change.
                if (_iD != value)
                {
                    // Key changes are logged only while tracking is enabled and the entity is not
                    // in the Added state. In the other cases only the field and the change event
                    // are updated.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // The dictionary is a data member, so it can arrive as null from
                        // serialized data or from an outside assignment. It is recreated here
                        // before use.
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {
                            // The first change creates the entry and fixes OriginalValue, and
                            // later changes only overwrite NewValue. Setting ID from 5 to 7 and
                            // then to 9 leaves OriginalValue 5 and NewValue 9.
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
        public string SachNr
        {
            get
            {
                return _sachNr;
            }
            set
            {
                if (_sachNr != value)
                {
                    // SachNr is the only field besides ID whose previous value is passed to the
                    // tracker's RecordOriginalValue. The other fields only raise the change.
                    ChangeTracker.RecordOriginalValue("SachNr", _sachNr);
                    _sachNr = value;
                    OnPropertyChanged("SachNr");
                }
            }
        }
        private string _sachNr;

        [DataMember]
        public Nullable<int> PruefNr
        {
            get
            {
                return _pruefNr;
            }
            set
            {
                // != on a Nullable compares both presence and value, so going from null to 0
                // counts as a change and raises the event.
                if (_pruefNr != value)
                {
                    _pruefNr = value;
                    OnPropertyChanged("PruefNr");
                }
            }
        }
        private Nullable<int> _pruefNr;

        [DataMember]
        public string Beschreibung
        {
            get
            {
                return _beschreibung;
            }
            set
            {
                if (_beschreibung != value)
                {
                    _beschreibung = value;
                    OnPropertyChanged("Beschreibung");
                }
            }
        }
        private string _beschreibung;

        [DataMember]
        public string Pruefmittel
        {
            get
            {
                return _pruefmittel;
            }
            set
            {
                if (_pruefmittel != value)
                {
                    _pruefmittel = value;
                    OnPropertyChanged("Pruefmittel");
                }
            }
        }
        private string _pruefmittel;

        [DataMember]
        public string Sollwert
        {
            get
            {
                return _sollwert;
            }
            set
            {
                if (_sollwert != value)
                {
                    _sollwert = value;
                    OnPropertyChanged("Sollwert");
                }
            }
        }
        private string _sollwert;

        [DataMember]
        public string MaxWert
        {
            get
            {
                return _maxWert;
            }
            set
            {
                if (_maxWert != value)
                {
                    _maxWert = value;
                    OnPropertyChanged("MaxWert");
                }
            }
        }
        private string _maxWert;

        [DataMember]
        public string MinWert
        {
            get
            {
                return _minWert;
            }
            set
            {
                if (_minWert != value)
                {
                    _minWert = value;
                    OnPropertyChanged("MinWert");
                }
            }
        }
        private string _minWert;

        [DataMember]
        public string Pruefumfang
        {
            get
            {
                return _pruefumfang;
            }
            set
            {
                if (_pruefumfang != value)
                {
                    _pruefumfang = value;
                    OnPropertyChanged("Pruefumfang");
                }
            }
        }
        private string _pruefumfang;

        [DataMember]
        public Nullable<short> PruefFrequenz
        {
            get
            {
                return _pruefFrequenz;
            }
            set
            {
                if (_pruefFrequenz != value)
                {
                    _pruefFrequenz = value;
                    OnPropertyChanged("PruefFrequenz");
                }
            }
        }
        private Nullable<short> _pruefFrequenz;

        [DataMember]
        public string FehlerFall
        {
            get
            {
                return _fehlerFall;
            }
            set
            {
                if (_fehlerFall != value)
                {
                    _fehlerFall = value;
                    OnPropertyChanged("FehlerFall");
                }
            }
        }
        private string _fehlerFall;

        [DataMember]
        public string Pruefer
        {
            get
            {
                return _pruefer;
            }
            set
            {
                if (_pruefer != value)
                {
                    _pruefer = value;
                    OnPropertyChanged("Pruefer");
                }
            }
        }
        private string _pruefer;

        [DataMember]
        public string KurzBesch
        {
            get
            {
                return _kurzBesch;
            }
            set
            {
                if (_kurzBesch != value)
                {
                    _kurzBesch = value;
                    OnPropertyChanged("KurzBesch");
                }
            }
        }
        private string _kurzBesch;

        #endregion
        #region IPrimaryKeyUpdated
    
        /// <summary>
        /// True once ID has been changed under tracking, because the setter adds entries and
        /// nothing in this class removes them. False when the dictionary is null or empty.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
        }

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
    
        #region ObjectState

        /// <summary>
        /// Any field change turns an Unchanged or Modified entity into Modified, whether or not
        /// tracking is enabled. Added and Deleted states are left as they are. Reading
        /// ChangeTracker here creates a tracker if none exists yet.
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
        /// Raises the event without touching the tracker state, so a reference change alone does
        /// not mark the entity Modified.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Implemented explicitly, so handlers can only be attached through an
        /// INotifyPropertyChanged reference. They are stored in the private _propertyChanged
        /// delegate that both raise methods invoke.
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

        #region Change Tracking

        [DataMember]
        public ObjectChangeTracker ChangeTracker 
        {  
            // Created on first read and subscribed to HandleObjectStateChanging, so
            // OnPropertyChanged and the ID setter always find a tracker.
            get
            {
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            // Unsubscribing from the old tracker first stops a discarded tracker from calling back
            // into this entity. DataContractSerializer assigns data-member properties through
            // their setters, so a deserialized tracker is wired here too. Assigning null leaves no
            // subscription, but the next read creates a fresh tracker.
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

        #endregion

        /// <summary>
        /// Reacts only to a move into Deleted. Here ClearNavigationProperties has an empty body, so
        /// nothing is cleared.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
        #region Association Fixup

        /// <summary>
        /// Has the ObjectStateChanging handler signature and is internal. When the event source
        /// moves to Deleted, it calls MarkAsDeleted on this entity.
        /// </summary>
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }
        #endregion
        #endregion
        #region Keys

        #region UniqueKey
        /// <summary>
        /// The constructor sets this to an EntityKey for the QSInstruction entity set. The setter
        /// stores any value, null included, without checks.
        /// </summary>
        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey 
	    {
            get { return _uniqueKey; }
            set
            {
                _uniqueKey = value;
            }
        }
        private System.Data.Entity.Core.EntityKey _uniqueKey;
        #endregion
        #endregion
        #region Serialisierung

        #region Serialisation Flag
        /// <summary>
        /// True only between the OnDeserializing and OnDeserialized callbacks of a serializer run.
        /// </summary>
        protected bool IsDeserializing
        {
            get { return _isDeserializing; }
            private set
            {
                _isDeserializing = value;
            }
        }
        private bool _isDeserializing;
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }

        /// <summary>
        /// Runs after every data member has been read. The flag is cleared first, and tracking is
        /// switched on only once the object is complete. Changes made afterwards are therefore
        /// recorded, including ID changes on entities not in the Added state.
        /// </summary>
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        #endregion
        #region Cleanup
        /// <summary>
        /// Empty here. Because it is virtual, a subclass can override it to drop references when a
        /// move to Deleted occurs.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
        }
        #endregion
        #endregion
    }
}
