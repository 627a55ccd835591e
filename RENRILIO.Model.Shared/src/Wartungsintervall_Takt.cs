/*
 * Represents the clock-signal settings record of a maintenance interval, tied one-to-one to a
 * Wartungsintervall whose ID is also this record's key. Setting ID_Wartungsintervall logs a key
 * change when the object is tracked and not Added. It also drops a linked principal whose ID no
 * longer matches. Setting the Wartungsintervall reference runs FixupWartungsintervall, which keeps
 * the back reference, the key and the tracker's original value consistent. Tracking, property
 * notification and deserialization handling follow the same pattern as the other change-tracked
 * entities.
 */
namespace RENRILIO.Model.Shared {
    using RENRILIO.Model.Shared;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data.Entity.Core;
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [DataContract(IsReference=true)]
    [KnownType(typeof(Wartungsintervall))]
    public class Wartungsintervall_Takt : IValidation, IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated {
        private int _iD_Wartungsintervall;
        /// <summary>
        /// Nullable, so unset, true and false are three distinct states for the setter's change
        /// check.
        /// </summary>
        private Nullable<bool> _nurTaktSignal;
        private Nullable<bool> _alleZaehlerklassen;
        /// <summary>
        /// Principal of an identifying relationship: while linked, its ID is expected to equal
        /// _iD_Wartungsintervall.
        /// </summary>
        private Wartungsintervall _wartungsintervall;
        private EntityKey __uniqueKey;
        private Dictionary<string, PrimaryKeyChangeInfo> __pkChangeInfos;
        /// <summary>
        /// Returns a new ValidationResult without applying any checks to this entity's values.
        /// </summary>
        public ValidationResult Validate() {
            ValidationResult result = new ValidationResult();
            return result;
        }
        /// <summary>
        /// Starts every instance with an empty key-change log and an EntityKey that carries only
        /// the entity set name.
        /// </summary>
        public Wartungsintervall_Takt() {
            this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            this.UniqueKey = new System.Data.Entity.Core.EntityKey();
            this.UniqueKey.EntitySetName = "Wartungsintervall_Takt";
        }
        [DataMember()]
        public EntityKey UniqueKey {
            get {
                return this.__uniqueKey;
            }
            set {
                this.__uniqueKey = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        public int ID_Wartungsintervall {
            get {
                return _iD_Wartungsintervall;
            }
            set {
                if ((_iD_Wartungsintervall != value)) {
                    // Logs the first original value and the latest new value under
                    // "ID_Wartungsintervall", but only for tracked objects that are not Added.
                    if ((ChangeTracker.ChangeTrackingEnabled && (ChangeTracker.State != ObjectState.Added))) {
                        if ((this.PrimaryKeyChangeInfos == null)) {
                            this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo pkChangeInfo = null;
                        if (this.PrimaryKeyChangeInfos.ContainsKey("ID_Wartungsintervall")) {
                            pkChangeInfo = this.PrimaryKeyChangeInfos["ID_Wartungsintervall"];
                        }
                        else {
                            pkChangeInfo = new PrimaryKeyChangeInfo();
                            pkChangeInfo.PropertyName = "ID_Wartungsintervall";
                            pkChangeInfo.OriginalValue = _iD_Wartungsintervall;
                            this.PrimaryKeyChangeInfos.Add("ID_Wartungsintervall", pkChangeInfo);
                        }
                        pkChangeInfo.NewValue = value;
                    }
                    // A linked principal with a different ID is detached before the field changes,
                    // so the reference and the key never disagree. The step is skipped during
                    // deserialization, when the reference may not yet be set.
                    if ((IsDeserializing == false)) {
                        if (((this.Wartungsintervall != null) 
                                    && (this.Wartungsintervall.ID != value))) {
                            this.Wartungsintervall = null;
                        }
                    }
                    _iD_Wartungsintervall = value;
                    this.OnPropertyChanged("ID_Wartungsintervall");
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        public Nullable<bool> NurTaktSignal {
            get {
                return _nurTaktSignal;
            }
            set {
                Nullable<bool> oldValue = _nurTaktSignal;
                Nullable<bool> newValue = value;
                // Treats null and false as different even though GetValueOrDefault returns false
                // for both. Example: null to false gives false == false, but HasValue differs
                // (false vs true), so it counts as a change.
                if (((oldValue.GetValueOrDefault() != newValue.GetValueOrDefault()) 
                            || (oldValue.HasValue != newValue.HasValue))) {
                    _nurTaktSignal = value;
                    this.OnPropertyChanged("NurTaktSignal");
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        public Nullable<bool> AlleZaehlerklassen {
            get {
                return _alleZaehlerklassen;
            }
            set {
                Nullable<bool> oldValue = _alleZaehlerklassen;
                Nullable<bool> newValue = value;
                // Same three-state comparison as NurTaktSignal; only a real change marks the
                // object Modified.
                if (((oldValue.GetValueOrDefault() != newValue.GetValueOrDefault()) 
                            || (oldValue.HasValue != newValue.HasValue))) {
                    _alleZaehlerklassen = value;
                    this.OnPropertyChanged("AlleZaehlerklassen");
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        public Wartungsintervall Wartungsintervall {
            get {
                return _wartungsintervall;
            }
            set {
                if ((object.ReferenceEquals(_wartungsintervall, value) == false)) {
                    // On a tracked, non-Added object the principal may only be swapped for one
                    // with the same ID. Otherwise the key would change, so the setter throws.
                    // Assigning null is always allowed.
                    if (((ChangeTracker.ChangeTrackingEnabled 
                                && (ChangeTracker.State != ObjectState.Added)) 
                                && (value != null))) {
                        if ((this.ID_Wartungsintervall != value.ID)) {
                            throw new InvalidOperationException("Das Prinzipalende einer identifizierenden Beziehung kann nur geändert werden, wenn das" +
                                    " abhängige Ende den Status Hinzugefügt aufweist.");
                        }
                    }
                    // The previous reference is kept so the fixup can clear its back reference and
                    // record it as the original value.
                    Wartungsintervall oldValue = _wartungsintervall;
                    _wartungsintervall = value;
                    this.FixupWartungsintervall(previousValue: oldValue);
                    this.OnNavigationPropertyChanged("Wartungsintervall");
                }
            }
        }
        /// <summary>
        /// True when at least one key property has a logged change; false when the log is null or
        /// empty.
        /// </summary>
        public bool IsPrimaryKeyUpdated() {
            if (((this.PrimaryKeyChangeInfos != null) 
                        && (this.PrimaryKeyChangeInfos.Count > 0))) {
                return true;
            }
            else {
                return false;
            }
        }
        [DataMember()]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos {
            get {
                return this.__pkChangeInfos;
            }
            set {
                this.__pkChangeInfos = value;
            }
        }
        #region INotifyPropertyChanged Members
        
        private event PropertyChangedEventHandler _propertyChanged;
        
        /// <summary>
        /// Added and Deleted are kept as they are, because Modified would hide an insert or delete;
        /// any other state becomes Modified.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName) {
            if ((this.ChangeTracker.State != ObjectState.Added) 
                        && (this.ChangeTracker.State != ObjectState.Deleted)) {
                this.ChangeTracker.State = ObjectState.Modified;
            }
            if ((this._propertyChanged != null)) {
                this._propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        protected virtual void OnNavigationPropertyChanged(string propertyName) {
            if ((this._propertyChanged != null)) {
                this._propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged {
            add {
                this._propertyChanged += value;
            }
            remove {
                this._propertyChanged -= value;
            }
        }
        #endregion

        private ObjectChangeTracker _changeTracker;
        
        [DataMember()]
        public ObjectChangeTracker ChangeTracker {
            get {
                if ((this._changeTracker == null)) {
                    this._changeTracker = new ObjectChangeTracker();
                    this._changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return this._changeTracker;
            }
            set {
                if ((this._changeTracker != null)) {
                    this._changeTracker.ObjectStateChanging -= HandleObjectStateChanging;
                }
                this._changeTracker = value;
                if ((this._changeTracker != null)) {
                    this._changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
            }
        }
        
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e) {
            if ((e.NewState == ObjectState.Deleted)) {
                this.ClearNavigationProperties();
            }
        }
        
        /// <summary>
        /// Handler for another object's state event: when that object's new state is Deleted, this
        /// record is marked deleted as well.
        /// </summary>
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e) {
            if ((e.NewState == ObjectState.Deleted)) {
                ((Wartungsintervall_Takt)(this)).MarkAsDeleted();
            }
        }

        private bool _IsDeserializing = false;
        
        protected bool IsDeserializing {
            get {
                return this._IsDeserializing;
            }
            private set {
                this._IsDeserializing = value;
            }
        }
        
        [OnDeserializing()]
        public void OnDeserializingMethod(StreamingContext context) {
            this.IsDeserializing = true;
        }
        
        [OnDeserialized()]
        public void OnDeserializedMethod(StreamingContext context) {
            this.IsDeserializing = false;
            this.ChangeTracker.ChangeTrackingEnabled = true;
        }
        
        protected virtual void ClearNavigationProperties() {
            // Goes through the setter, which skips the ID check for null and runs the fixup to
            // clear the old principal's back reference.
            this.Wartungsintervall = null;
        }
        /// <summary>
        /// Called after the field is written, so this.Wartungsintervall is already the new value
        /// and previousValue is the old one.
        /// </summary>
        private void FixupWartungsintervall(Wartungsintervall previousValue) {
            if (IsDeserializing) {
                return;
            }
            if ((previousValue != null)) {
                // The old principal's back reference is cleared only if it still points here,
                // leaving it alone if it was already relinked.
                if (object.ReferenceEquals(previousValue.Wartungsintervall_Takt, this)) {
                    previousValue.Wartungsintervall_Takt = null;
                }
            }
            if ((this.Wartungsintervall != null)) {
                this.Wartungsintervall.Wartungsintervall_Takt = this;
                // Copies the principal's key through the ID setter, so a key change is logged when
                // allowed. The setter's detach check does not fire, because the IDs now match.
                this.ID_Wartungsintervall = this.Wartungsintervall.ID;
            }
            if (ChangeTracker.ChangeTrackingEnabled) {
                // If the stored original equals the new reference, the change has been undone and
                // the record is dropped. Otherwise the previous value is handed to the tracker as
                // the original.
                if ((ChangeTracker.OriginalValues.ContainsKey("Wartungsintervall") 
                            && (ChangeTracker.OriginalValues["Wartungsintervall"] == this.Wartungsintervall))) {
                    ChangeTracker.OriginalValues.Remove("Wartungsintervall");
                }
                else {
                    ChangeTracker.RecordOriginalValue("Wartungsintervall", previousValue);
                }
                if (((this.Wartungsintervall != null) 
                            && (this.Wartungsintervall.ChangeTracker.ChangeTrackingEnabled == false))) {
                    this.Wartungsintervall.StartTracking();
                }
            }
        }
    }
}
