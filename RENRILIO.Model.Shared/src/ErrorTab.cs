/*
 * Holds one error-table record as a serializable entity that tracks its own edits. Every property
 * setter ignores assignments of an equal value, and real changes go through OnPropertyChanged,
 * which marks the shared ObjectChangeTracker as Modified and notifies PropertyChanged subscribers.
 * Errornum is the one property whose changes are also logged in PrimaryKeyChangeInfos. That
 * logging happens only while tracking is enabled and the record is not in the Added state, so
 * callers can use IsPrimaryKeyUpdated to see that the stored key has moved. Deserialization
 * switches tracking on when it finishes, and Validate reports an empty ErrorText as an ET001
 * message.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// IsReference makes the data contract serializer write each instance once and refer back to
    /// it. A record reached by several paths in a serialized graph therefore stays a single object
    /// after deserialization.
    /// </summary>
    [DataContract(IsReference = true)]
    public class ErrorTab : IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated, IValidation
    {
        /// <summary>
        /// The key-change dictionary starts empty, so IsPrimaryKeyUpdated reports false for a new
        /// record. The EntityKey gets only its entity set name here and no key values.
        /// </summary>
        public ErrorTab()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "ErrorTab";
        }

        /// <summary>
        /// Serialized with the record; the constructor fills in only EntitySetName.
        /// </summary>
        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey { get; set; }

        #region Primitive Properties
        /// <summary>
        /// Errornum
        /// </summary>
        [DataMember]
        public int Errornum
        {
            get
            {
                return _errornum;
            }
            set
            {
                    // An equal value returns at once, so reassigning the current number neither
                    // logs a key change nor marks the record Modified.
                    if (_errornum != value)
                    {
                        if (ChangeTracker.ChangeTrackingEnabled)
                        {
                            // A record still in the Added state has no stored key yet, so its key
                            // edits are not logged.
                            if (ChangeTracker.State != ObjectState.Added)
                            {
                                // The dictionary has a public setter and can be null here, so it
                                // is recreated before use.
                                if (PrimaryKeyChangeInfos == null)
                                {
                                    PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                                }
    
                                PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                                // Only the first change stores OriginalValue, and later changes
                                // reuse the entry and update NewValue alone. For example, changing
                                // 5 to 7 and then to 9 leaves OriginalValue 5 and NewValue 9.
                                // Changing back to 5 keeps the entry with NewValue 5, so
                                // IsPrimaryKeyUpdated stays true.
                                if (PrimaryKeyChangeInfos.ContainsKey("Errornum"))
                                {
                                    primaryKeyChangeInfo = PrimaryKeyChangeInfos["Errornum"];
                                }
                                else
                                {
                                    primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                                    primaryKeyChangeInfo.PropertyName = "Errornum";
                                    primaryKeyChangeInfo.OriginalValue = _errornum;
                                    PrimaryKeyChangeInfos.Add("Errornum", primaryKeyChangeInfo);
                                }
                                primaryKeyChangeInfo.NewValue = value;
                            }
                        }

                        // The field is written before OnPropertyChanged so that handlers reading
                        // Errornum see the new value.
                        _errornum = value;
                        OnPropertyChanged("Errornum");
                    }
            }
        }
        private int _errornum;
    
        /// <summary>
        /// ErrorText
        /// </summary>
        [DataMember]
        public string ErrorText
        {
            get
            {
                return _errorText;
            }
            set
            {
                // String inequality compares contents, so assigning an equal but separate string
                // raises no change. Null and empty count as different values.
                if (_errorText != value)
                {
                    _errorText = value;
                    OnPropertyChanged("ErrorText");
                }
            }
        }
        private string _errorText;
    
        /// <summary>
        /// Color
        /// </summary>
        [DataMember]
        public string Color
        {
            get
            {
                return _color;
            }
            set
            {
                if (_color != value)
                {
                    _color = value;
                    OnPropertyChanged("Color");
                }
            }
        }
        private string _color;
    
        /// <summary>
        /// Prod_BedingteUnterbrechung
        /// </summary>
        [DataMember]
        public Nullable<bool> Prod_BedingteUnterbrechung
        {
            get
            {
                return _prod_BedingteUnterbrechung;
            }
            set
            {
                // With nullable values, null differs from both true and false, so switching
                // between null and either value counts as a change.
                if (_prod_BedingteUnterbrechung != value)
                {
                    _prod_BedingteUnterbrechung = value;
                    OnPropertyChanged("Prod_BedingteUnterbrechung");
                }
            }
        }
        private Nullable<bool> _prod_BedingteUnterbrechung;
    
        /// <summary>
        /// Technisch_Bedingt
        /// </summary>
        [DataMember]
        public Nullable<bool> Technisch_Bedingt
        {
            get
            {
                return _technisch_Bedingt;
            }
            set
            {
                if (_technisch_Bedingt != value)
                {
                    _technisch_Bedingt = value;
                    OnPropertyChanged("Technisch_Bedingt");
                }
            }
        }
        private Nullable<bool> _technisch_Bedingt;
    
        /// <summary>
        /// Organisatorisch_Bedingt
        /// </summary>
        [DataMember]
        public Nullable<bool> Organisatorisch_Bedingt
        {
            get
            {
                return _organisatorisch_Bedingt;
            }
            set
            {
                if (_organisatorisch_Bedingt != value)
                {
                    _organisatorisch_Bedingt = value;
                    OnPropertyChanged("Organisatorisch_Bedingt");
                }
            }
        }
        private Nullable<bool> _organisatorisch_Bedingt;
    
        /// <summary>
        /// Einrichten_Bedingt
        /// </summary>
        [DataMember]
        public Nullable<bool> Einrichten_Bedingt
        {
            get
            {
                return _einrichten_Bedingt;
            }
            set
            {
                if (_einrichten_Bedingt != value)
                {
                    _einrichten_Bedingt = value;
                    OnPropertyChanged("Einrichten_Bedingt");
                }
            }
        }
        private Nullable<bool> _einrichten_Bedingt;
    
        /// <summary>
        /// OhneZeitBerechnung
        /// </summary>
        [DataMember]
        public Nullable<bool> OhneZeitBerechnung
        {
            get
            {
                return _ohneZeitBerechnung;
            }
            set
            {
                if (_ohneZeitBerechnung != value)
                {
                    _ohneZeitBerechnung = value;
                    OnPropertyChanged("OhneZeitBerechnung");
                }
            }
        }
        private Nullable<bool> _ohneZeitBerechnung;
    
        /// <summary>
        /// Personalrelevant
        /// </summary>
        [DataMember]
        public Nullable<bool> Personalrelevant
        {
            get
            {
                return _personalrelevant;
            }
            set
            {
                if (_personalrelevant != value)
                {
                    _personalrelevant = value;
                    OnPropertyChanged("Personalrelevant");
                }
            }
        }
        private Nullable<bool> _personalrelevant;
    
        /// <summary>
        /// Marker
        /// </summary>
        [DataMember]
        public bool Marker
        {
            get
            {
                return _marker;
            }
            set
            {
                // Marker is the only non-nullable flag in this record, so it cannot be unset and
                // starts as false.
                if (_marker != value)
                {
                    _marker = value;
                    OnPropertyChanged("Marker");
                }
            }
        }
        private bool _marker;
    
        /// <summary>
        /// WerkzeugBedingt
        /// </summary>
        [DataMember]
        public Nullable<bool> WerkzeugBedingt
        {
            get
            {
                return _werkzeugBedingt;
            }
            set
            {
                if (_werkzeugBedingt != value)
                {
                    _werkzeugBedingt = value;
                    OnPropertyChanged("WerkzeugBedingt");
                }
            }
        }
        private Nullable<bool> _werkzeugBedingt;
    
        /// <summary>
        /// Reparaturtext
        /// </summary>
        [DataMember]
        public string Reparaturtext
        {
            get
            {
                return _reparaturtext;
            }
            set
            {
                if (_reparaturtext != value)
                {
                    _reparaturtext = value;
                    OnPropertyChanged("Reparaturtext");
                }
            }
        }
        private string _reparaturtext;
    
        /// <summary>
        /// Nachschleifen
        /// </summary>
        [DataMember]
        public Nullable<bool> Nachschleifen
        {
            get
            {
                return _nachschleifen;
            }
            set
            {
                if (_nachschleifen != value)
                {
                    _nachschleifen = value;
                    OnPropertyChanged("Nachschleifen");
                }
            }
        }
        private Nullable<bool> _nachschleifen;
    
        /// <summary>
        /// StartsignalIgnorieren
        /// </summary>
        [DataMember]
        public Nullable<bool> StartsignalIgnorieren
        {
            get
            {
                return _startsignalIgnorieren;
            }
            set
            {
                if (_startsignalIgnorieren != value)
                {
                    _startsignalIgnorieren = value;
                    OnPropertyChanged("StartsignalIgnorieren");
                }
            }
        }
        private Nullable<bool> _startsignalIgnorieren;

        #endregion

        #region IPrimaryKeyUpdated implementation

        /// <summary>
        /// True as soon as any key entry exists, even if the key was set back to its original
        /// value. A null dictionary counts as no change.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return (PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0);
        }       

        /// <summary>
        /// Keyed by property name; within this class only the "Errornum" entry is ever added.
        /// </summary>
        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos
        {
            get;
            set;
        }

        #endregion

        #region Change Tracking
    
        /// <summary>
        /// Serializers that honour NonSerialized leave the handlers out. Because the field is no
        /// DataMember, the data contract serializer skips it too.
        /// </summary>
        [field: NonSerialized]
        private event PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// Records in the Added or Deleted state keep that state, since writing Modified would
        /// overwrite it. Any other state, such as Unchanged, becomes Modified before subscribers
        /// are notified.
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
        /// Unlike OnPropertyChanged, this leaves the tracker's state alone and only notifies
        /// subscribers.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(string propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Explicit implementation, so handlers can subscribe only through an
        /// INotifyPropertyChanged reference.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }
        private ObjectChangeTracker _changeTracker;
    
        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // Reading ChangeTracker never returns null. A missing tracker is created and
                // subscribed on first access, which can happen from the Errornum setter or from
                // OnPropertyChanged.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // The old tracker is unsubscribed before the new one is attached, so
                // HandleObjectStateChanging listens to at most one tracker. Assigning null leaves
                // none, and the next read creates a fresh one.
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
        /// Only a state change to Deleted clears navigation properties; other transitions are
        /// ignored.
        /// </summary>
        void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        /// <summary>
        /// True only between the OnDeserializing and OnDeserialized callbacks.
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
            // Tracking is switched on after all members have been read, so key edits made to a
            // deserialized record from then on are logged.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    
        /// <summary>
        /// Empty in this class; derived types can override it to drop related objects when the
        /// record moves to Deleted.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
        }

        #endregion

        /// <summary>
        /// A new result starts valid, so a record with text passes with an empty message list.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult res = new ValidationResult();

            // IsNullOrEmpty does not trim, so a text made only of spaces passes.
            if (String.IsNullOrEmpty(ErrorText))
            {
                res.IsValidated = false;
                res.ValidationMessages.Add(new ValidationError("ET001", "Name ist ungültig!"));
            }

            return res;
        }
    }
}
