/*
 * Stores a path string (Pfad) for a maintenance step (Wartungsschritt), keeping the key
 * ID_Wartungsschritt, the Wartungsschritt reference and the step's Wartungsabbildung collection in
 * step. Scalar setters mark the change tracker Modified through OnPropertyChanged, and the ID
 * setter also records key changes in PrimaryKeyChangeInfos. Assigning Wartungsschritt runs
 * FixupWartungsschritt, which removes this object from the old step's collection, adds it to the
 * new one, copies the step's ID and records the previous reference. All of this fixup is skipped
 * while deserializing, and tracking is switched on afterwards. When this object becomes Deleted
 * its reference is cleared, and Validate returns a new ValidationResult without checking any
 * field.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.ComponentModel;
    using System.Data.Entity.Core;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [DataContract(IsReference=true)]
    [KnownType(typeof(Wartungsschritt))]
    public class Wartungsabbildung : IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated, IValidation
    {
        /// <summary>
        /// The dictionary starts empty, so IsPrimaryKeyUpdated is false until a tracked change of
        /// ID.
        /// </summary>
        public Wartungsabbildung()
        {
            this.PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
            this.UniqueKey = new EntityKey();
            this.UniqueKey.EntitySetName = "Wartungsabbildung";
        }

        [DataMember()]
        public EntityKey UniqueKey { get; set; }

        #region Primitive Properties
    
        [DataMember()]
        public int ID
        {
            get
            {
                return this._iD;
            }
            set
            {
                // Assigning the current value does nothing: no entry, no state change and no
                // event.
                if (this._iD != value)
                {
                    // Only tracked objects that are not Added record key changes; new objects just
                    // take the new ID.
                    if (this.ChangeTracker.ChangeTrackingEnabled && this.ChangeTracker.State != ObjectState.Added)
                    {
                        // The dictionary has a public setter and may be null here, so it is
                        // recreated before use.
                        if (this.PrimaryKeyChangeInfos == null)
                        {
                            this.PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo info = null;
                        // Only the first change keeps OriginalValue; e.g. ID 2 → 4 → 6 leaves
                        // OriginalValue 2 and NewValue 6.
                        if (this.PrimaryKeyChangeInfos.ContainsKey("ID"))
                        {
                            info = this.PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {
                            info = new PrimaryKeyChangeInfo();
                            info.PropertyName = "ID";
                            info.OriginalValue = this._iD;
                            this.PrimaryKeyChangeInfos.Add("ID", info);
                        }
                        info.NewValue = value;
                    }
                    this._iD = value;
                    this.OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        [DataMember()]
        public int ID_Wartungsschritt
        {
            get
            {
                return this._iD_Wartungsschritt;
            }
            set
            {
                if (this._iD_Wartungsschritt != value)
                {
                    // The old key is handed to the tracker before the field is overwritten.
                    this.ChangeTracker.RecordOriginalValue("ID_Wartungsschritt", this._iD_Wartungsschritt);
                    if (!this.IsDeserializing)
                    {
                        // A key that differs from the loaded step's ID clears the reference; e.g.
                        // step ID 8 and a new value of 9 sets Wartungsschritt to null, which also
                        // removes this object from that step's collection.
                        if (this.Wartungsschritt != null && this.Wartungsschritt.ID != value)
                        {
                            this.Wartungsschritt = null;
                        }
                    }
                    this._iD_Wartungsschritt = value;
                    this.OnPropertyChanged("ID_Wartungsschritt");
                }
            }
        }
        private int _iD_Wartungsschritt;
    
        [DataMember()]
        public string Pfad
        {
            get
            {
                return this._pfad;
            }
            set
            {
                // Strings compare by value here, so null and an empty string count as different
                // and raise a change.
                if (this._pfad != value)
                {
                    this._pfad = value;
                    this.OnPropertyChanged("Pfad");
                }
            }
        }
        private string _pfad;

        #endregion

        #region Navigation Properties
    
        [DataMember()]
        public Wartungsschritt Wartungsschritt
        {
            get
            {
                return this._wartungsschritt;
            }
            set
            {
                // Instances are compared by reference, so a different but equal step instance
                // still counts as a change.
                if (!ReferenceEquals(this._wartungsschritt, value))
                {
                    var previousValue = this._wartungsschritt;
                    this._wartungsschritt = value;
                    // Fixup runs after the field is set, so it sees the new step through the
                    // property and the old one as an argument.
                    this.FixupWartungsschritt(previousValue);
                    this.OnNavigationPropertyChanged("Wartungsschritt");
                }
            }
        }
        private Wartungsschritt _wartungsschritt;

        #endregion

        #region Change Tracking
    
        public bool IsPrimaryKeyUpdated()
        {
            return this.PrimaryKeyChangeInfos != null && this.PrimaryKeyChangeInfos.Count > 0;
        }
    
        [DataMember()]
        public System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
    
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Added and Deleted are kept; any other state becomes Modified on a scalar change,
            // whether or not tracking is enabled.
            if (this.ChangeTracker.State != ObjectState.Added && this.ChangeTracker.State != ObjectState.Deleted)
            {
                this.ChangeTracker.State = ObjectState.Modified;
            }
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// A navigation change notifies listeners but leaves the state alone.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(string propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The event is implemented explicitly, so handlers attach only through an
        /// INotifyPropertyChanged reference.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged {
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
    
        [DataMember()]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // Created on first access, so the getter never returns null.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // The old tracker is unsubscribed so it can no longer clear this object's
                // reference; null is allowed, and the next get creates a new tracker.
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

        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                // Clearing the reference runs the fixup, which also takes this object out of the
                // step's collection.
                this.ClearNavigationProperties();
            }
        }

        protected bool IsDeserializing { get; private set; }

        [OnDeserializing()]
        public void OnDeserializingMethod(StreamingContext context)
        {
            // While this flag is set, the key check and the whole fixup are skipped, so the
            // received graph stays as it was sent.
            this.IsDeserializing = true;
        }
    
        [OnDeserialized()]
        public void OnDeserializedMethod(StreamingContext context)
        {
            this.IsDeserializing = false;
            // Tracking starts only once deserialization has finished, so the values it fills in
            // are not recorded as changes.
            this.ChangeTracker.ChangeTrackingEnabled = true;
        }

        protected virtual void ClearNavigationProperties()
        {
            this.Wartungsschritt = null;
        }

        #endregion

        #region Association Fixup
    
        private void FixupWartungsschritt(Wartungsschritt previousValue)
        {
            // Returning here leaves the step's collection and the key as received.
            if (this.IsDeserializing)
            {
                return;
            }
    
            // Contains is checked first so Remove is only called when this object is actually in
            // the old step's collection.
            if (previousValue != null && previousValue.Wartungsabbildung.Contains(this))
            {
                previousValue.Wartungsabbildung.Remove(this);
            }
    
            if (this.Wartungsschritt != null)
            {
                // The Contains check keeps this object from being added twice to the new step's
                // collection.
                if (!this.Wartungsschritt.Wartungsabbildung.Contains(this))
                {
                    this.Wartungsschritt.Wartungsabbildung.Add(this);
                }
                // The setter records the old key and marks this object Modified when the ID
                // differs.
                this.ID_Wartungsschritt = this.Wartungsschritt.ID;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Going back to the recorded original step drops the entry; e.g. S1 → S2 records
                // S1, then S2 → S1 removes it.
                if (ChangeTracker.OriginalValues.ContainsKey("Wartungsschritt")
                    && (ChangeTracker.OriginalValues["Wartungsschritt"] == this.Wartungsschritt))
                {
                    ChangeTracker.OriginalValues.Remove("Wartungsschritt");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Wartungsschritt", previousValue);
                }
                // A newly attached step is made to track changes, so its edits are recorded too.
                if (this.Wartungsschritt != null && !this.Wartungsschritt.ChangeTracker.ChangeTrackingEnabled)
                {
                    this.Wartungsschritt.StartTracking();
                }
            }
        }

        #endregion


        public ValidationResult Validate()
        {
            // A fresh result is returned every time, whatever the values of Pfad or the keys.
            return new ValidationResult();
        }

    }
}
