/*
 * Represents one diameter/length/thickness material record as a serializable entity that keeps its
 * own change tracking and links to its Artikel items. Its property setters move the tracker's
 * state to Modified and raise PropertyChanged. Changes to Counter, Diameter, Length and Thickness
 * are also logged in PrimaryKeyChangeInfos, but only once tracking is on and the object is not
 * Added. The Artikel collection is watched through FixupArtikel, which sets each item's back
 * reference and reports additions and removals to the tracker. While deserializing, fixups are
 * skipped, and tracking is switched on when deserialization finishes.
 */
namespace RENRILIO.Model.Shared {
    using RENRILIO.Model.Shared;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Collections.Specialized;
    using System.Data.Entity.Core;
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [DataContract(IsReference=true)]
    [KnownType(typeof(Artikel))]
    public class MaterialDia : IValidation, IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated {
        private int _counter;
        private decimal _diameter;
        private decimal _length;
        /// <summary>
        /// Compared by array reference in its setter, so assigning a new array with the same bytes
        /// still counts as a change.
        /// </summary>
        private byte[] _upsize_ts;
        private decimal _thickness;
        /// <summary>
        /// Created on first read of Artikel; stays null until then unless assigned through the
        /// setter.
        /// </summary>
        private TrackableCollection<Artikel> _artikel;
        private EntityKey __uniqueKey;
        /// <summary>
        /// Keyed by property name, holding one entry per changed key property; IsPrimaryKeyUpdated
        /// reads only whether it has any entries.
        /// </summary>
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
        public MaterialDia() {
            this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            this.UniqueKey = new System.Data.Entity.Core.EntityKey();
            this.UniqueKey.EntitySetName = "MaterialDia";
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
        public int Counter {
            get {
                return _counter;
            }
            set {
                // Equal values return early, so re-assigning the current value neither logs a key
                // change nor marks the object Modified.
                if ((_counter != value)) {
                    // Key changes are logged only for tracked objects that are not Added; a new
                    // object's key is simply overwritten.
                    if ((ChangeTracker.ChangeTrackingEnabled && (ChangeTracker.State != ObjectState.Added))) {
                        if ((this.PrimaryKeyChangeInfos == null)) {
                            this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo pkChangeInfo = null;
                        // The first change stores the original value and later changes only move
                        // NewValue. Example: 5 to 7 to 9 gives OriginalValue 5 and NewValue 9.
                        // Setting it back to 5 keeps the entry, so IsPrimaryKeyUpdated stays true.
                        if (this.PrimaryKeyChangeInfos.ContainsKey("Counter")) {
                            pkChangeInfo = this.PrimaryKeyChangeInfos["Counter"];
                        }
                        else {
                            pkChangeInfo = new PrimaryKeyChangeInfo();
                            pkChangeInfo.PropertyName = "Counter";
                            pkChangeInfo.OriginalValue = _counter;
                            this.PrimaryKeyChangeInfos.Add("Counter", pkChangeInfo);
                        }
                        pkChangeInfo.NewValue = value;
                    }
                    // The field is written after logging, so OriginalValue above still reads the
                    // old value.
                    _counter = value;
                    this.OnPropertyChanged("Counter");
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        public decimal Diameter {
            get {
                return _diameter;
            }
            set {
                // Follows the same key-change logging as Counter, under the entry name "Diameter".
                if ((_diameter != value)) {
                    if ((ChangeTracker.ChangeTrackingEnabled && (ChangeTracker.State != ObjectState.Added))) {
                        if ((this.PrimaryKeyChangeInfos == null)) {
                            this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo pkChangeInfo = null;
                        if (this.PrimaryKeyChangeInfos.ContainsKey("Diameter")) {
                            pkChangeInfo = this.PrimaryKeyChangeInfos["Diameter"];
                        }
                        else {
                            pkChangeInfo = new PrimaryKeyChangeInfo();
                            pkChangeInfo.PropertyName = "Diameter";
                            pkChangeInfo.OriginalValue = _diameter;
                            this.PrimaryKeyChangeInfos.Add("Diameter", pkChangeInfo);
                        }
                        pkChangeInfo.NewValue = value;
                    }
                    _diameter = value;
                    this.OnPropertyChanged("Diameter");
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        public decimal Length {
            get {
                return _length;
            }
            set {
                // Follows the same key-change logging as Counter, under the entry name "Length".
                if ((_length != value)) {
                    if ((ChangeTracker.ChangeTrackingEnabled && (ChangeTracker.State != ObjectState.Added))) {
                        if ((this.PrimaryKeyChangeInfos == null)) {
                            this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo pkChangeInfo = null;
                        if (this.PrimaryKeyChangeInfos.ContainsKey("Length")) {
                            pkChangeInfo = this.PrimaryKeyChangeInfos["Length"];
                        }
                        else {
                            pkChangeInfo = new PrimaryKeyChangeInfo();
                            pkChangeInfo.PropertyName = "Length";
                            pkChangeInfo.OriginalValue = _length;
                            this.PrimaryKeyChangeInfos.Add("Length", pkChangeInfo);
                        }
                        pkChangeInfo.NewValue = value;
                    }
                    _length = value;
                    this.OnPropertyChanged("Length");
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        public byte[] upsize_ts {
            get {
                return _upsize_ts;
            }
            set {
                // A plain column: no key-change entry is written, but OnPropertyChanged still
                // marks the object Modified.
                if ((_upsize_ts != value)) {
                    _upsize_ts = value;
                    this.OnPropertyChanged("upsize_ts");
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        public decimal Thickness {
            get {
                return _thickness;
            }
            set {
                // Follows the same key-change logging as Counter, under the entry name
                // "Thickness".
                if ((_thickness != value)) {
                    if ((ChangeTracker.ChangeTrackingEnabled && (ChangeTracker.State != ObjectState.Added))) {
                        if ((this.PrimaryKeyChangeInfos == null)) {
                            this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo pkChangeInfo = null;
                        if (this.PrimaryKeyChangeInfos.ContainsKey("Thickness")) {
                            pkChangeInfo = this.PrimaryKeyChangeInfos["Thickness"];
                        }
                        else {
                            pkChangeInfo = new PrimaryKeyChangeInfo();
                            pkChangeInfo.PropertyName = "Thickness";
                            pkChangeInfo.OriginalValue = _thickness;
                            this.PrimaryKeyChangeInfos.Add("Thickness", pkChangeInfo);
                        }
                        pkChangeInfo.NewValue = value;
                    }
                    _thickness = value;
                    this.OnPropertyChanged("Thickness");
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        public TrackableCollection<Artikel> Artikel {
            get {
                // Lazy creation subscribes FixupArtikel right away, so items added to the returned
                // collection get their back reference set.
                if ((this._artikel == null)) {
                    this._artikel = new TrackableCollection<Artikel>();
                    this._artikel.CollectionChanged += FixupArtikel;
                }
                return this._artikel;
            }
            set {
                if ((object.ReferenceEquals(this._artikel, value) == false)) {
                    // While tracking is on, the collection instance cannot be swapped; callers
                    // must change its contents instead.
                    if (ChangeTracker.ChangeTrackingEnabled) {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktivi" +
                                "ert ist.");
                    }
                    // The handler is moved from the old collection to the new one, so changes to a
                    // replaced collection no longer run the fixups.
                    if ((this._artikel != null)) {
                        this._artikel.CollectionChanged -= FixupArtikel;
                    }
                    this._artikel = value;
                    if ((this._artikel != null)) {
                        this._artikel.CollectionChanged += FixupArtikel;
                    }
                    // Uses the navigation notifier, which raises PropertyChanged without setting
                    // the Modified state.
                    this.OnNavigationPropertyChanged("Artikel");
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
        
        /// <summary>
        /// Explicit implementation, so handlers are attached through an INotifyPropertyChanged
        /// reference and stored in _propertyChanged.
        /// </summary>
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
            // Created on first access with the state-changing handler attached, so reading
            // ChangeTracker never returns null.
            get {
                if ((this._changeTracker == null)) {
                    this._changeTracker = new ObjectChangeTracker();
                    this._changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return this._changeTracker;
            }
            set {
                // Moves the handler to the new tracker, so a replaced tracker no longer triggers
                // ClearNavigationProperties on this entity.
                if ((this._changeTracker != null)) {
                    this._changeTracker.ObjectStateChanging -= HandleObjectStateChanging;
                }
                this._changeTracker = value;
                if ((this._changeTracker != null)) {
                    this._changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
            }
        }
        
        /// <summary>
        /// Runs when the tracker is about to change state; when that state is Deleted, the Artikel
        /// links are emptied.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e) {
            if ((e.NewState == ObjectState.Deleted)) {
                this.ClearNavigationProperties();
            }
        }
        
        /// <summary>
        /// Handler for another object's state event: when that object's new state is Deleted, this
        /// entity is marked deleted as well.
        /// </summary>
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e) {
            if ((e.NewState == ObjectState.Deleted)) {
                ((MaterialDia)(this)).MarkAsDeleted();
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
        
        /// <summary>
        /// Set before the serializer fills members, so collection and reference fixups do not run
        /// on partly built objects.
        /// </summary>
        [OnDeserializing()]
        public void OnDeserializingMethod(StreamingContext context) {
            this.IsDeserializing = true;
        }
        
        [OnDeserialized()]
        public void OnDeserializedMethod(StreamingContext context) {
            this.IsDeserializing = false;
            this.ChangeTracker.ChangeTrackingEnabled = true;
        }
        
        /// <summary>
        /// Reading Artikel here creates the collection if needed, so Clear always has a target.
        /// </summary>
        protected virtual void ClearNavigationProperties() {
            this.Artikel.Clear();
        }
        private void FixupArtikel(object sender, NotifyCollectionChangedEventArgs e) {
            // Back references and tracker records are left as they arrive from the serialized
            // data.
            if (IsDeserializing) {
                return;
            }
            if ((e.NewItems != null)) {
                // Each new item points back to this object. When tracking is on, the item's
                // tracking starts first and then the addition is recorded under "Artikel".
                foreach (Artikel item in e.NewItems) {
                    item.MaterialDia = this;
                    if (ChangeTracker.ChangeTrackingEnabled) {
                        if ((item.ChangeTracker.ChangeTrackingEnabled == false)) {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Artikel", item);
                    }
                }
            }
            if ((e.OldItems != null)) {
                foreach (Artikel item in e.OldItems) {
                    // The back reference is cleared only if it still points here, so an item
                    // already moved to another MaterialDia keeps that link.
                    if (object.ReferenceEquals(item.MaterialDia, this)) {
                        item.MaterialDia = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled) {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Artikel", item);
                    }
                }
            }
        }
    }
}
