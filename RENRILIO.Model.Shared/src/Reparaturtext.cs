/*
 * Holds one Reparaturtext row as a self-tracking, DataContract-serializable entity that can also
 * check its own texts. Validate tests the two description texts separately and collects one error
 * per failed rule in a ValidationResult. Setters ignore an equal value; otherwise they store it
 * and go through OnPropertyChanged, which raises PropertyChanged and marks the shared
 * ObjectChangeTracker Modified unless the entity is Added or Deleted. Changes to the key ID are
 * also logged in PrimaryKeyChangeInfos for IsPrimaryKeyUpdated. The lazily created tracker calls
 * ClearNavigationProperties, which is empty here, when the state moves to Deleted, and the
 * deserialization callbacks enable tracking once the object is rebuilt.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Data;
using System.Collections.Generic;

namespace RENRILIO.Model.Shared 
{
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public partial class Reparaturtext : global::System.Object, IValidation, IObjectWithChangeTracker, INotifyPropertyChanged, global::RENRILIO.Model.Shared.IRMEntity, global::RENRILIO.Model.Shared.IPrimaryKeyUpdated
    {
        /// <summary>
        /// Both rules always run, so one text can collect RT001 and RT002 together. IsValidated is
        /// only ever set to false here, so a passing text keeps whatever value a new
        /// ValidationResult starts with.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult result = new ValidationResult();
            // valid is reused for each rule; its starting value is overwritten before it is read.
            bool valid = false;
    
            // Kurzbeschreibung is required and must have 1 to 30 characters: null, "" or a
            // 31-character text give RT001, while a 30-character text passes.
            valid = !string.IsNullOrEmpty(this.Kurzbeschreibung) && (this.Kurzbeschreibung.Length <= 30);
            if (!valid)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("RT001", "Kurzbeschreibung ist ungültig!"));
            }

            // Langbeschreibung is optional: null and "" pass, 300 characters pass, and 301
            // characters fail with RT002.
            valid = this.Langbeschreibung == null || (this.Langbeschreibung.Length <= 300);
            if (!valid)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("RT002", "Langbeschreibung ist ungültig!"));
            }

            return result;
        }

        /// <summary>
        /// Starts with an empty key-change log and an EntityKey that carries only the entity set
        /// name; no key values are set.
        /// </summary>
        public Reparaturtext()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new global::System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "Reparaturtext";
        }

        #region Primitive Properties
    
        /// <summary>
        /// Set only by the constructor in this class; no setter here updates it when ID changes.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Entity.Core.EntityKey UniqueKey { get; set; }
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
                    // Key changes are logged only while tracking is on and the entity is not
                    // Added; otherwise ID is just overwritten.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
    
                        // Recreated when null, because the property has a public setter and
                        // DataContract deserialization skips the constructor.
                        if (PrimaryKeyChangeInfos == null)
                            PrimaryKeyChangeInfos = new Dictionary<string,PrimaryKeyChangeInfo>();
    
                        // Only the first change records OriginalValue: ID 5 -> 7 -> 9 leaves
                        // OriginalValue 5 and NewValue 9. Going back to 5 keeps the entry, so
                        // IsPrimaryKeyUpdated stays true.
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {
                             primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                             primaryKeyChangeInfo.PropertyName = "ID";
                             primaryKeyChangeInfo.OriginalValue = this._iD;
                             PrimaryKeyChangeInfos.Add("ID", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    _iD = value;
                    // Runs after the log entry, so the entity is marked Modified whether or not
                    // the key change was logged.
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Errornum
        {
            get
            {
                return _errornum;
            }
            set
            {
                if (_errornum != value)
                {
                    _errornum = value;
                    OnPropertyChanged("Errornum");
                }
            }
        }
        private int _errornum;
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Kurzbeschreibung
        {
            get
            {
                return _kurzbeschreibung;
            }
            set
            {
                // String != compares contents, so assigning an equal text raises nothing; null and
                // "" count as different.
                if (_kurzbeschreibung != value)
                {
                    _kurzbeschreibung = value;
                    OnPropertyChanged("Kurzbeschreibung");
                }
            }
        }
        private string _kurzbeschreibung;
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Langbeschreibung
        {
            get
            {
                return _langbeschreibung;
            }
            set
            {
                if (_langbeschreibung != value)
                {
                    _langbeschreibung = value;
                    OnPropertyChanged("Langbeschreibung");
                }
            }
        }
        private string _langbeschreibung;
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<int> Sortierindex
        {
            get
            {
                return _sortierindex;
            }
            set
            {
                // Lifted nullable comparison: null to null is no change, null to 0 is a change.
                if (_sortierindex != value)
                {
                    _sortierindex = value;
                    OnPropertyChanged("Sortierindex");
                }
            }
        }
        private Nullable<int> _sortierindex;
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<bool> Inaktiv
        {
            get
            {
                return _inaktiv;
            }
            set
            {
                // Nullable bool has three states; moving from null to false counts as a change and
                // marks the entity Modified.
                if (_inaktiv != value)
                {
                    _inaktiv = value;
                    OnPropertyChanged("Inaktiv");
                }
            }
        }
        private Nullable<bool> _inaktiv;
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<bool> Aenderbar
        {
            get
            {
                return _aenderbar;
            }
            set
            {
                if (_aenderbar != value)
                {
                    _aenderbar = value;
                    OnPropertyChanged("Aenderbar");
                }
            }
        }
        private Nullable<bool> _aenderbar;

        /// <summary>
        /// True once the ID setter has logged an entry; false when the dictionary is null or empty.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return (this.PrimaryKeyChangeInfos != null && this.PrimaryKeyChangeInfos.Count > 0);
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

        #endregion

        #region ChangeTracking
    
        /// <summary>
        /// Keeps Added and Deleted as they are, so a pending insert or delete is not turned into an
        /// update by a value edit.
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
        /// Only raises the event; the tracker state is not touched.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Explicit implementation: handlers attach through an INotifyPropertyChanged reference
        /// only.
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
        private ObjectChangeTracker _changeTracker;
    
        /// <summary>
        /// The getter builds a tracker on first read, so ChangeTracker is never null when read. The
        /// setter moves the ObjectStateChanging subscription from the old tracker to the new one.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
        /// Acts only on a move into Deleted.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {        
                ClearNavigationProperties();
            }
        }
    
        /// <summary>
        /// True only between OnDeserializingMethod and OnDeserializedMethod.
        /// </summary>
        protected bool IsDeserializing { get; private set; }
    
        [global::System.Runtime.Serialization.OnDeserializingAttribute()]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }
    
        /// <summary>
        /// Enables tracking after every deserialization, so edits made afterwards are recorded.
        /// </summary>
        [global::System.Runtime.Serialization.OnDeserializedAttribute()]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        
        /// <summary>
        /// Empty hook; Reparaturtext has no navigation properties.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
        }

        #endregion
    
    }
    
}
