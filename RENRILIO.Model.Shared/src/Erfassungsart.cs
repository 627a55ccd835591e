/*
 * Keeps one change-tracked Erfassungsart with an ID key and a Name, plus its child collection of
 * Zuordnung_MesswertDefinition_Workstation entries. The collection is created on first access, and
 * its CollectionChanged handler sets each added child's Erfassungsart to this entity. It clears
 * that reference on a removed child only if it still points here, and records both kinds of change
 * when tracking is on. The collection can be replaced only while tracking is off, which is the
 * case during deserialization until OnDeserializedMethod enables it. ID changes are logged in
 * PrimaryKeyChangeInfos, and a move to Deleted empties the collection.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.ComponentModel;
    using System.Data.Entity.Core;
    using System.Runtime.Serialization;
    
    /// <summary>
    /// IsReference=true preserves identity across the cycle between this entity and the children
    /// that point back to it.
    /// </summary>
    [DataContract(IsReference=true)]
    [KnownType(typeof(Zuordnung_MesswertDefinition_Workstation))]
    public class Erfassungsart: IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// Starts with an empty key-change log, so IsPrimaryKeyUpdated is false, and a UniqueKey
        /// holding only the entity set name.
        /// </summary>
        public Erfassungsart()
        {
            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "Erfassungsart";
        }
    
        #region Primitive Properties
    
        [DataMember]
        public EntityKey UniqueKey { get; set; }
    
        /// <summary>
        /// Key property: while tracking is on and the state is not Added, the first change stores
        /// the old ID and later ones only update NewValue. Example: 1 to 2 then 3 gives Original 1
        /// and New 3. The entry stays even if the ID returns to 1.
        /// </summary>
        [DataMember]
        public int ID
        {
            get { return _iD; }
            set
            {
                if (_iD != value)
                {
                    PrimaryKeyChangeInfo primaryKeyInfo;
                    if (ChangeTracker.ChangeTrackingEnabled && (ChangeTracker.State != ObjectState.Added))
                    {
                        if (PrimaryKeyChangeInfos == null)
                            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        primaryKeyInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                        {
                            primaryKeyInfo = PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {
                            primaryKeyInfo = new PrimaryKeyChangeInfo();
                            primaryKeyInfo.PropertyName = "ID";
                            // Read from the field before the assignment below replaces it.
                            primaryKeyInfo.OriginalValue = _iD;
                            PrimaryKeyChangeInfos.Add("ID", primaryKeyInfo);
                        }
                        primaryKeyInfo.NewValue = value;
                    }
                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        /// <summary>
        /// String != compares contents, so assigning equal text does not mark the entity Modified.
        /// </summary>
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

        #endregion

        #region Navigation Properties
    
        [DataMember]
        public TrackableCollection<Zuordnung_MesswertDefinition_Workstation> Zuordnung_MesswertDefinition_Workstation
        {
            // Creating and subscribing together ensures every add or remove on the collection runs
            // the fixup handler.
            get
            {
                if (_zuordnung_MesswertDefinition_Workstation == null)
                {
                    _zuordnung_MesswertDefinition_Workstation = new TrackableCollection<Zuordnung_MesswertDefinition_Workstation>();
                    _zuordnung_MesswertDefinition_Workstation.CollectionChanged += FixupZuordnung_MesswertDefinition_Workstation;
                }
                return _zuordnung_MesswertDefinition_Workstation;
            }
            // Swapping the whole collection raises no per-item change events, so children would
            // miss their back-reference and tracking records. That is why it is refused once
            // tracking is on, with a German-language message.
            set
            {
                if (!ReferenceEquals(_zuordnung_MesswertDefinition_Workstation, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    // The handler is taken off the old collection and attached to the new one, so
                    // only the current collection drives fixups.
                    if (_zuordnung_MesswertDefinition_Workstation != null)
                    {
                        _zuordnung_MesswertDefinition_Workstation.CollectionChanged -= FixupZuordnung_MesswertDefinition_Workstation;
                    }
                    _zuordnung_MesswertDefinition_Workstation = value;
                    if (_zuordnung_MesswertDefinition_Workstation != null)
                    {
                        _zuordnung_MesswertDefinition_Workstation.CollectionChanged += FixupZuordnung_MesswertDefinition_Workstation;
                    }
                    // Replacing the collection only notifies and does not change the entity's
                    // state.
                    OnNavigationPropertyChanged("Zuordnung_MesswertDefinition_Workstation");
                }
            }
        }
        private TrackableCollection<Zuordnung_MesswertDefinition_Workstation> _zuordnung_MesswertDefinition_Workstation;

        #endregion

        #region ChangeTracking
    
        #region IPrimaryKeyUpdated
        /// <summary>
        /// True once any ID change has been logged.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return (PrimaryKeyChangeInfos != null) && (PrimaryKeyChangeInfos.Count > 0);
        }
    
        [DataMember]
        public System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos
        {
            get { return _primaryKeyChangeInfos; }
            set { _primaryKeyChangeInfos = value; }
        }
        private System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> _primaryKeyChangeInfos;
        #endregion IPrimaryKeyUpdated
    
        #region IObjectWithChangeTracker Members
    
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Added and Deleted states are kept so an edit does not turn them into Modified.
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
        /// Explicit interface event that forwards subscriptions to the private delegate raised by
        /// both notify methods.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }
        private event PropertyChangedEventHandler _propertyChanged;
        private ObjectChangeTracker _changeTracker;
    
        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            // Lazily created and subscribed, so deletion always reaches HandleObjectStateChanging.
            get
            {
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            // The handler is moved to the new tracker so a replaced tracker stops calling into
            // this entity.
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
        
        /// <summary>
        /// Emptying the child collection on deletion runs through the collection's own change
        /// notification.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
    
        #endregion
    
        #region Association Fixup
    
        /// <summary>
        /// True if the object is in the process of being deserialized.
        /// Used during deserialization to avoid trying to fixup the navigation properties before all 
        /// objects are deserialized.  DataContractSerializer does not guarantee the order in which 
        /// objects are returned.
        /// </summary>
        protected bool IsDeserializing { get; private set; }
    
        /// <summary>
        /// This method is called when an instance of the class is deserialized.
        /// </summary>
        /// <param name="context">The StreamingContext for the deserialization.</param>
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }
    
        /// <summary>
        /// This method is called after the object is done being deserialized.
        /// It is used to fixup the change tracking list
        /// after deserialization.
        /// </summary>
        /// <param name="context">The StreamingContext for the deserialization.</param>
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            // Turning tracking on here also makes the collection setter throw afterwards, so the
            // deserialized collection stays in place.
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    
        protected virtual void ClearNavigationProperties()
        {
            Zuordnung_MesswertDefinition_Workstation.Clear();
        }
    
        /// <summary>
        /// Does nothing during deserialization, because children may not yet be complete; the
        /// back-references come from the stream itself.
        /// </summary>
        private void FixupZuordnung_MesswertDefinition_Workstation(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (e.NewItems != null)
            {
                foreach (Zuordnung_MesswertDefinition_Workstation item in e.NewItems)
                {
                    // Every added child gets this entity as its Erfassungsart, whether or not
                    // tracking is on.
                    item.Erfassungsart = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        // An untracked child starts tracking first, so its own later edits are
                        // recorded before the addition is logged.
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Zuordnung_MesswertDefinition_Workstation", item);
                    }
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Zuordnung_MesswertDefinition_Workstation item in e.OldItems)
                {
                    // A child already moved to another Erfassungsart keeps its new parent.
                    // Example: item X is reassigned to B and then removed from A's collection, so
                    // X.Erfassungsart stays B.
                    if (ReferenceEquals(item.Erfassungsart, this))
                    {
                        item.Erfassungsart = null;
                    }
                    // Removals are logged only while tracking is on, matching how additions are
                    // handled.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Zuordnung_MesswertDefinition_Workstation", item);
                    }
                }
            }
        }

        #endregion

        #endregion

    }
}
