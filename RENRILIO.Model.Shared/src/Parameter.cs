/*
 * Holds one parameter record as a serializable entity that tracks its own edits. Sektor and
 * Eintrag are the two properties whose changes are logged in PrimaryKeyChangeInfos. Every setter
 * skips equal values and sends real changes through OnPropertyChanged, which marks the
 * ObjectChangeTracker as Modified and notifies subscribers. Key changes are logged only while
 * tracking is enabled and the record is not Added. Deserialization enables tracking when it
 * finishes, and Validate checks the lengths of Sektor, Eintrag and Wert, collecting one message
 * per failed rule.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// IsReference keeps a record that is reached several times in a serialized graph as one object
    /// after deserialization.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Parameter: IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated, IValidation
    {
        /// <summary>
        /// An empty key-change dictionary makes IsPrimaryKeyUpdated false for a new record. Only
        /// the entity set name of UniqueKey is filled in.
        /// </summary>
        public Parameter()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "Parameter";
        }

        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey { get; set; }

        #region Primitive Properties
        /// <summary>
        /// Sort_Sektor
        /// </summary>
        [DataMember]
        public int Sort_Sektor
        {
            get
            {
                return _sort_Sektor;
            }
            set
            {
                // Sort_Sektor is a plain value. Changing it marks the record Modified but is not
                // logged as a key change.
                if (_sort_Sektor != value)
                {
                    _sort_Sektor = value;
                    OnPropertyChanged("Sort_Sektor");
                }
            }
        }
        private int _sort_Sektor;
    
        /// <summary>
        /// unsichtbar
        /// </summary>
        [DataMember]
        public Nullable<bool> Unsichtbar
        {
            get
            {
                return _unsichtbar;
            }
            set
            {
                // Null differs from both true and false here, so switching between null and either
                // value counts as a change.
                if (_unsichtbar != value)
                {
                    _unsichtbar = value;
                    OnPropertyChanged("Unsichtbar");
                }
            }
        }
        private Nullable<bool> _unsichtbar;
    
        /// <summary>
        /// Sektor
        /// </summary>
        [DataMember]
        public string Sektor
        {
            get
            {
                return _sektor;
            }
            set
            {
                    if (_sektor != value)
                    {
                        if (ChangeTracker.ChangeTrackingEnabled)
                        {
                            // A record still in the Added state has no stored key, so edits to
                            // Sektor are not logged for it.
                            if (ChangeTracker.State != ObjectState.Added)
                            {
                                if (PrimaryKeyChangeInfos == null)
                                {
                                    PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                                }
    
                                PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                                // Each key property gets its own entry under its name. The first
                                // change stores the original text, and later changes update
                                // NewValue only. Example: "A" changed to "B" and then "C" gives
                                // OriginalValue "A" and NewValue "C".
                                if (PrimaryKeyChangeInfos.ContainsKey("Sektor"))
                                {
                                    primaryKeyChangeInfo = PrimaryKeyChangeInfos["Sektor"];
                                }
                                else
                                {
                                    primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                                    primaryKeyChangeInfo.PropertyName = "Sektor";
                                    primaryKeyChangeInfo.OriginalValue = _sektor;
                                    PrimaryKeyChangeInfos.Add("Sektor", primaryKeyChangeInfo);
                                }
                                primaryKeyChangeInfo.NewValue = value;
                            }
                        }

                        // The field is assigned before notification so that handlers read the new
                        // value.
                        _sektor = value;
                        OnPropertyChanged("Sektor");
                    }
            }
        }

        private string _sektor;
    
        /// <summary>
        /// Eintrag
        /// </summary>
        [DataMember]
        public string Eintrag
        {
            get
            {
                return _eintrag;
            }
            set
            {
                    if (_eintrag != value)
                    {
                        // Logged the same way as Sektor, under the key "Eintrag", so changing both
                        // keys yields two entries.
                        if (ChangeTracker.ChangeTrackingEnabled)
                        {
                            if (ChangeTracker.State != ObjectState.Added)
                            {
                                if (PrimaryKeyChangeInfos == null)
                                {
                                    PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                                }
    
                                PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                                if (PrimaryKeyChangeInfos.ContainsKey("Eintrag"))
                                {
                                    primaryKeyChangeInfo = PrimaryKeyChangeInfos["Eintrag"];
                                }
                                else
                                {
                                    primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                                    primaryKeyChangeInfo.PropertyName = "Eintrag";
                                    primaryKeyChangeInfo.OriginalValue = _eintrag;
                                    PrimaryKeyChangeInfos.Add("Eintrag", primaryKeyChangeInfo);
                                }
                                primaryKeyChangeInfo.NewValue = value;
                            }
                        }

                        _eintrag = value;
                        OnPropertyChanged("Eintrag");
                    }
            }
        }

        private string _eintrag;
    
        /// <summary>
        /// Wert
        /// </summary>
        [DataMember]
        public string Wert
        {
            get
            {
                return _wert;
            }
            set
            {
                // Wert is not part of the key, so an edit only marks the record Modified.
                if (_wert != value)
                {
                    _wert = value;
                    OnPropertyChanged("Wert");
                }
            }
        }
        private string _wert;

        #endregion

        #region IPrimaryKeyUpdated implementation

        /// <summary>
        /// True once either key property has an entry, even if it was later set back to its
        /// original value.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return (PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0);
        }       

        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos
        {
            get;
            set;
        }

        #endregion

        #region Change Tracking
    
        [field: NonSerialized]
        private event PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// Added and Deleted states are kept rather than overwritten with Modified. Other states
        /// become Modified before subscribers are notified.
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
        /// Notifies subscribers without changing the tracker's state.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(string propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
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
                // Created lazily so that the getter never returns null; the key-tracking setters
                // read it without a null check.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // Unsubscribing first keeps the handler attached to at most one tracker, and
                // assigning null leaves it attached to none.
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
        /// Only a transition to Deleted clears navigation properties, which this class leaves
        /// empty.
        /// </summary>
        void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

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
            // Tracking is enabled once deserialization ends, so later key edits are logged.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    
        protected virtual void ClearNavigationProperties()
        {
        }

        #endregion

        /// <summary>
        /// Each rule is checked independently, so one call can return up to three messages.
        /// IsValidated only ever goes from true to false.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult res = new ValidationResult();

            // Null, empty or longer than 50 characters fails, while exactly 50 passes. Whitespace
            // is not trimmed here.
            if (String.IsNullOrEmpty(Sektor) || Sektor.Length > 50)
            {
                res.IsValidated = false;
                res.ValidationMessages.Add(new ValidationError("P001", "Gruppe ist ungültig!"));
            }

            if (String.IsNullOrEmpty(Eintrag) || Eintrag.Length > 50)
            {
                res.IsValidated = false;
                res.ValidationMessages.Add(new ValidationError("P002", "Name ist ungültig!"));
            }

            // A null or empty Wert is allowed.
            if (!String.IsNullOrEmpty(Wert))
            {
                // Only the trimmed length counts: 300 characters with surrounding spaces passes,
                // but 301 characters after trimming fails.
                if (Wert.Trim().Length > 300)
                {
                    res.IsValidated = false;
                    res.ValidationMessages.Add(new ValidationError("P003", "Wert ist ungültig!"));
                }
            }

            return res;
        }
    }
}
