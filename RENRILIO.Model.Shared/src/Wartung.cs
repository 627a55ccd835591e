/*
 * Wartung is a self-tracking entity with scalar fields, two single references (Wartungsart,
 * Wartungsintervall) and three child collections, serialized by data contract. Each setter raises
 * PropertyChanged. Scalar changes also move the ChangeTracker to Modified and record original
 * values. The fixup methods keep both sides of each association and the matching foreign key in
 * step, and they start tracking on related entities. Fixup is suppressed while IsDeserializing is
 * set, and tracking is switched on once deserialization finishes. Validate checks only Name and
 * ID_Art, independently of the tracking state.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// KnownType lets the data contract serializer accept the related entity types in the graph.
    /// IsReference = true writes each object once and refers back to it, so the cycle between a
    /// Wartung and Wartungsart.Wartung can be serialized.
    /// </summary>
    [KnownType(typeof(Instandhaltungsauftrag))]
    [KnownType(typeof(Wartungsart))]
    [KnownType(typeof(Zuordnung_Wartung_Ressource))]
    [KnownType(typeof(Wartungsschritt))]
    [KnownType(typeof(Wartungsintervall))]
    [DataContract(IsReference = true)]
    public class Wartung: IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated, IValidation
    {
        /// <summary>
        /// The dictionary is created here so IsPrimaryKeyUpdated starts out false. UniqueKey gets
        /// only its entity set name and no key values.
        /// </summary>
        public Wartung()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "Wartung";
        }
        #region Primitive Properties

        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey { get; set; }
    
        [DataMember]
        public int ID
        {
            get { return _iD; }
            set
            {
                if (_iD != value)
                {
                    // A key change is recorded only while tracking is on and the entity is not
                    // Added, because a new entity has no stored key to change. Repeated changes
                    // keep the first original. Example: ID 5 set to 7 and then to 9 leaves
                    // OriginalValue 5 and NewValue 9.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // The dictionary has a public setter and is a data member, so it may be
                        // null here even though the constructor creates it.
                        if (PrimaryKeyChangeInfos == null)
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        PrimaryKeyChangeInfo info = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                        {
                            info = PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {
                            info = new PrimaryKeyChangeInfo() { PropertyName = "ID", OriginalValue = _iD };
                            PrimaryKeyChangeInfos.Add("ID", info);
                        }
                        info.NewValue = value;
                    }
                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        [DataMember]
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        private string _name;
    
        [DataMember]
        public int ID_Art
        {
            get { return _iD_Art; }
            set
            {
                if (_iD_Art != value)
                {
                    // A key that no longer matches the loaded Wartungsart drops that reference.
                    // Example: Wartungsart.ID is 3 and ID_Art is set to 4, so Wartungsart becomes
                    // null and FixupWartungsart removes this entity from the old Wartung
                    // collection. A null reference leaves ID_Art alone, so this does not recurse.
                    // The check is skipped during deserialization, where key and reference arrive
                    // in no fixed order.
                    ChangeTracker.RecordOriginalValue("ID_Art", _iD_Art);
                    if (!IsDeserializing)
                    {
                        if (Wartungsart != null && Wartungsart.ID != value)
                        {
                            Wartungsart = null;
                        }
                    }
                    _iD_Art = value;
                    OnPropertyChanged("ID_Art");
                }
            }
        }
        private int _iD_Art;
    
        [DataMember]
        public string Freitext
        {
            get { return _freitext; }
            set
            {
                if (_freitext != value)
                {
                    _freitext = value;
                    OnPropertyChanged("Freitext");
                }
            }
        }
        private string _freitext;
    
        [DataMember]
        public Nullable<int> ID_Wartungsintervall
        {
            get { return _iD_Wartungsintervall; }
            set
            {
                if (_iD_Wartungsintervall != value)
                {
                    ChangeTracker.RecordOriginalValue("ID_Wartungsintervall", _iD_Wartungsintervall);
                    if (!IsDeserializing)
                    {
                        if (Wartungsintervall != null && Wartungsintervall.ID != value)
                        {
                            Wartungsintervall = null;
                        }
                    }
                    _iD_Wartungsintervall = value;
                    OnPropertyChanged("ID_Wartungsintervall");
                }
            }
        }
        private Nullable<int> _iD_Wartungsintervall;

        #endregion
        #region Navigation Properties
    
        [DataMember]
        public TrackableCollection<Instandhaltungsauftrag> Instandhaltungsauftrag
        {
            get 
            {
                // The collection is created on first read and hooked to its fixup handler, so
                // callers never see null.
                if (_instandhaltungsauftrag == null)
                {
                    _instandhaltungsauftrag = new TrackableCollection<Instandhaltungsauftrag>();
                    _instandhaltungsauftrag.CollectionChanged += FixupInstandhaltungsauftrag;
                }
                return _instandhaltungsauftrag;
            }
            set
            {
                if (!ReferenceEquals(_instandhaltungsauftrag, value))
                {
                    // Replacing the whole collection is refused while tracking is on, because the
                    // swap would bypass the per-item addition and removal records. When allowed,
                    // the handler moves from the old instance to the new one.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    if (_instandhaltungsauftrag != null) 
                    {
                        _instandhaltungsauftrag.CollectionChanged -= FixupInstandhaltungsauftrag;
                    }
                    _instandhaltungsauftrag = value;
                    if (_instandhaltungsauftrag != null) 
                    {
                        _instandhaltungsauftrag.CollectionChanged += FixupInstandhaltungsauftrag;
                    }
                    OnNavigationPropertyChanged("Instandhaltungsauftrag");
                }
            }
        }
        private TrackableCollection<Instandhaltungsauftrag> _instandhaltungsauftrag;
    
        [DataMember]
        public Wartungsart Wartungsart
        {
            get { return _wartungsart; }
            set
            {
                if (!ReferenceEquals(_wartungsart, value))
                {
                    // The field is assigned before fixup, so FixupWartungsart reads the new value
                    // through the property and gets the old one as a parameter.
                    var previousValue = _wartungsart;
                    _wartungsart = value;
                    FixupWartungsart(previousValue);
                    OnNavigationPropertyChanged("Wartungsart");
                }
            }
        }
        private Wartungsart _wartungsart;
    
        [DataMember]
        public Wartungsintervall Wartungsintervall
        {
            get { return _wartungsintervall; }
            set
            {
                if (!ReferenceEquals(_wartungsintervall, value))
                {
                    // Same order as for Wartungsart: the field is stored first and the previous
                    // value is passed to FixupWartungsintervall.
                    var previousValue = _wartungsintervall;
                    _wartungsintervall = value;
                    FixupWartungsintervall(previousValue);
                    OnNavigationPropertyChanged("Wartungsintervall");
                }
            }
        }
        private Wartungsintervall _wartungsintervall;
    
        [DataMember]
        public TrackableCollection<Zuordnung_Wartung_Ressource> Zuordnung_Wartung_Ressource
        {
            get 
            {
                // Created lazily on first read and hooked to FixupZuordnung_Wartung_Ressource,
                // like Instandhaltungsauftrag.
                if (_zuordnung_Wartung_Ressource == null)
                {
                    _zuordnung_Wartung_Ressource = new TrackableCollection<Zuordnung_Wartung_Ressource>();
                    _zuordnung_Wartung_Ressource.CollectionChanged += FixupZuordnung_Wartung_Ressource;
                }
                return _zuordnung_Wartung_Ressource;
            }
            set
            {
                if (!ReferenceEquals(_zuordnung_Wartung_Ressource, value))
                {
                    // Refused while tracking is on, for the same reason as the
                    // Instandhaltungsauftrag setter.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    if (_zuordnung_Wartung_Ressource != null) 
                    {
                        _zuordnung_Wartung_Ressource.CollectionChanged -= FixupZuordnung_Wartung_Ressource;
                    }
                    _zuordnung_Wartung_Ressource = value;
                    if (_zuordnung_Wartung_Ressource != null) 
                    {
                        _zuordnung_Wartung_Ressource.CollectionChanged += FixupZuordnung_Wartung_Ressource;
                    }
                    OnNavigationPropertyChanged("Zuordnung_Wartung_Ressource");
                }
            }
        }
        private TrackableCollection<Zuordnung_Wartung_Ressource> _zuordnung_Wartung_Ressource;
    
        [DataMember]
        public TrackableCollection<Wartungsschritt> Wartungsschritt
        {
            get 
            {
                // Created lazily on first read and hooked to FixupWartungsschritt.
                if (_wartungsschritt == null)
                {
                    _wartungsschritt = new TrackableCollection<Wartungsschritt>();
                    _wartungsschritt.CollectionChanged += FixupWartungsschritt;
                }
                return _wartungsschritt;
            }
            set
            {
                if (!ReferenceEquals(_wartungsschritt, value))
                {
                    // Refused while tracking is on, for the same reason as the other collection
                    // setters.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    if (_wartungsschritt != null) 
                    {
                        _wartungsschritt.CollectionChanged -= FixupWartungsschritt;
                    }
                    _wartungsschritt = value;
                    if (_wartungsschritt != null) 
                    {
                        _wartungsschritt.CollectionChanged += FixupWartungsschritt;
                    }
                    OnNavigationPropertyChanged("Wartungsschritt");
                }
            }
        }
        private TrackableCollection<Wartungsschritt> _wartungsschritt;

        #endregion

        /// <summary>
        /// Returns true once the ID setter has recorded at least one change while tracking was on.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return (PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0);
        }

        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

        #region ChangeTracking
        
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Added and Deleted states are kept, so editing a new or deleted entity does not turn
            // it into Modified. Navigation changes go through OnNavigationPropertyChanged, which
            // leaves the state untouched.
            if (ChangeTracker.State != ObjectState.Added && ChangeTracker.State != ObjectState.Deleted)
            {
                ChangeTracker.State = ObjectState.Modified;
            }
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The event is implemented explicitly, so subscribers must go through
        /// INotifyPropertyChanged, and both notify methods raise the private backing event.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

        private event PropertyChangedEventHandler _propertyChanged;

        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            // Created lazily, so ChangeTracker is never null for callers. The setter moves the
            // ObjectStateChanging subscription to the replacement tracker, for example one
            // delivered by deserialization.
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
        private ObjectChangeTracker _changeTracker;

        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            // On the move to Deleted, the entity cuts its links, and the fixups then detach it
            // from its related entities.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        /// <summary>
        /// Set only between the OnDeserializing and OnDeserialized callbacks. While set, the key
        /// setters and all fixup methods skip relationship work.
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
            // Every deserialized instance comes out with tracking enabled, so later edits are
            // recorded.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        
        protected virtual void ClearNavigationProperties()
        {
            // Setting the references to null runs FixupWartungsart and FixupWartungsintervall. Any
            // collection changes raised by Clear reach the collection fixup handlers.
            Instandhaltungsauftrag.Clear();
            Wartungsart = null;
            Wartungsintervall = null;
            Zuordnung_Wartung_Ressource.Clear();
            Wartungsschritt.Clear();
        }

        #endregion
        #region Association Fixup
        
        private void FixupWartungsart(Wartungsart previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
            // The entity is removed from the previous Wartungsart's collection before being added
            // to the new one, and Contains guards against duplicates. ID_Art is copied only when a
            // Wartungsart is present, because the key cannot hold null.
            if (previousValue != null && previousValue.Wartung.Contains(this))
            {
                previousValue.Wartung.Remove(this);
            }
            if (Wartungsart != null)
            {
                if (!Wartungsart.Wartung.Contains(this))
                {
                    Wartungsart.Wartung.Add(this);
                }
                ID_Art = Wartungsart.ID;
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Assigning back the value recorded as original removes that entry, so the change
                // cancels out. Any other assignment records the previous value. Example: A to B
                // records A, and then B back to A removes the entry.
                if (ChangeTracker.OriginalValues.ContainsKey("Wartungsart")
                    && (ChangeTracker.OriginalValues["Wartungsart"] == Wartungsart))
                {
                    ChangeTracker.OriginalValues.Remove("Wartungsart");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Wartungsart", previousValue);
                }
                // A newly attached Wartungsart that is not yet tracking is made to start, so its
                // later changes are recorded too.
                if (Wartungsart != null && !Wartungsart.ChangeTracker.ChangeTrackingEnabled)
                {
                    Wartungsart.StartTracking();
                }
            }
        }
        
        /// <summary>
        /// Only the key is kept in step, because this class touches no collection on the
        /// Wartungsintervall side. When skipKeys is true, a null reference leaves the key as it is.
        /// Calls in this class use the default, false.
        /// </summary>
        private void FixupWartungsintervall(Wartungsintervall previousValue, bool skipKeys = false)
        {
            if (IsDeserializing)
            {
                return;
            }
            if (Wartungsintervall != null)
            {
                ID_Wartungsintervall = Wartungsintervall.ID;
            }
            else if (!skipKeys)
            {
                ID_Wartungsintervall = null;
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Uses the same original-value bookkeeping as FixupWartungsart: assigning back the
                // recorded value clears the entry, and any other assignment records previousValue.
                if (ChangeTracker.OriginalValues.ContainsKey("Wartungsintervall")
                    && (ChangeTracker.OriginalValues["Wartungsintervall"] == Wartungsintervall))
                {
                    ChangeTracker.OriginalValues.Remove("Wartungsintervall");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Wartungsintervall", previousValue);
                }
                if (Wartungsintervall != null && !Wartungsintervall.ChangeTracker.ChangeTrackingEnabled)
                {
                    Wartungsintervall.StartTracking();
                }
            }
        }
        
        private void FixupInstandhaltungsauftrag(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
            // Each added item gets its back reference set to this entity. While tracking is on,
            // the item starts tracking and the addition is recorded under the collection's name.
            if (e.NewItems != null)
            {
                foreach (Instandhaltungsauftrag item in e.NewItems)
                {
                    item.Wartung = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Instandhaltungsauftrag", item);
                    }
                }
            }
            if (e.OldItems != null)
            {
                foreach (Instandhaltungsauftrag item in e.OldItems)
                {
                    // The back reference is cleared only if it still points here. An item already
                    // moved to another Wartung keeps its new owner, but the removal is still
                    // recorded.
                    if (ReferenceEquals(item.Wartung, this))
                    {
                        item.Wartung = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Instandhaltungsauftrag", item);
                    }
                }
            }
        }
        
        private void FixupZuordnung_Wartung_Ressource(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
            if (e.NewItems != null)
            {
                // Same handling as FixupInstandhaltungsauftrag: the back reference is set,
                // tracking is started and the addition is recorded.
                foreach (Zuordnung_Wartung_Ressource item in e.NewItems)
                {
                    item.Wartung = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Zuordnung_Wartung_Ressource", item);
                    }
                }
            }
            if (e.OldItems != null)
            {
                foreach (Zuordnung_Wartung_Ressource item in e.OldItems)
                {
                    // The back reference is cleared only if it still points here, and the removal
                    // is recorded when tracking is on.
                    if (ReferenceEquals(item.Wartung, this))
                    {
                        item.Wartung = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Zuordnung_Wartung_Ressource", item);
                    }
                }
            }
        }
        
        private void FixupWartungsschritt(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
            if (e.NewItems != null)
            {
                // Added steps get Wartung set to this entity and are tracked and recorded when
                // tracking is on.
                foreach (Wartungsschritt item in e.NewItems)
                {
                    item.Wartung = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Wartungsschritt", item);
                    }
                }
            }
            if (e.OldItems != null)
            {
                foreach (Wartungsschritt item in e.OldItems)
                {
                    // Only a step still owned by this entity loses its back reference.
                    if (ReferenceEquals(item.Wartung, this))
                    {
                        item.Wartung = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Wartungsschritt", item);
                    }
                }
            }
        }

        #endregion

        public ValidationResult Validate()
        {
            var result = new ValidationResult();
            // Name must be non-empty and at most 50 characters. The method only sets IsValidated
            // to false and never back to true, so the starting value comes from ValidationResult.
            // Example: Name "" with ID_Art 0 yields two messages, MC001 and MC002.
            if(string.IsNullOrEmpty(this.Name) || this.Name.Length > 50){
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("MC001","Name ist ungültig!"));
            }
            // A value of 0 counts as no Wartungsart chosen, because the non-nullable key defaults
            // to 0.
            if(this.ID_Art == 0){
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("MC002","Wartungsart ist ungültig!"));
            }
            return result;
        }
    }
}
