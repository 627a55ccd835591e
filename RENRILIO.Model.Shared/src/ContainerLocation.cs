/*
 * Holds one container location as a serializable entity together with the Container collection of
 * containers stored there. Primitive setters act only on a real change: they write the field, mark
 * the shared ChangeTracker Modified unless it is Added or Deleted, and raise PropertyChanged. A
 * change of ID on a tracked entity that is not Added is also logged in PrimaryKeyChangeInfos.
 * Every add or remove on the collection passes through FixupContainer, which sets or clears each
 * container's ContainerLocation and, while tracking is on, records the change on this entity's
 * tracker. A state change to Deleted empties the collection through ClearNavigationProperties, and
 * the fixup stays idle while the object is read from a stream.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data.Entity.Core;
using System.Runtime.Serialization;

namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// Storage location of containers. Container points at ID through ID_ContainerLocation and is
    /// kept in the Container collection.
    /// </summary>
    [KnownType(typeof(Container))]
    [DataContract(IsReference = true)]
    public class ContainerLocation : IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// The key-change dictionary starts empty, so IsPrimaryKeyUpdated reports false until a key
        /// property changes on a tracked entity.
        /// </summary>
        public ContainerLocation()
        {
            // The null checks in the ID setter and IsPrimaryKeyUpdated still matter, since this
            // public settable property can be assigned null later.
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            // UniqueKey only gets its entity set name here and no key values. It is a plain
            // property, so assigning it neither raises PropertyChanged nor changes the state.
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "ContainerLocation";
        }

        #region Primitive Properties
    
        [DataMember]
        public EntityKey UniqueKey
        {
            get;
            set;
        }

        [DataMember]
        public int ID
        {
            get { return _iD; }
            set
            {
                if (_iD != value)
                {
                    // Key changes are recorded only for tracked entities that are not Added; the
                    // first change keeps the original value, later ones only NewValue.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null) { PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>(); }
                        PrimaryKeyChangeInfo primarykeyChangeInfo = null;
                        // Example: a tracked Unchanged entity with ID 3 is set to 10 and then 12.
                        // It keeps one entry, with OriginalValue 3 and NewValue 12, while the same
                        // changes on an Added entity log nothing.
                        if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                        {
                            primarykeyChangeInfo = PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {
                            primarykeyChangeInfo = new PrimaryKeyChangeInfo();
                            primarykeyChangeInfo.PropertyName = "ID";
                            primarykeyChangeInfo.OriginalValue = _iD;
                            PrimaryKeyChangeInfos.Add("ID", primarykeyChangeInfo);
                        }
                        primarykeyChangeInfo.NewValue = value;
                    }
                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        [DataMember]
        public string Code
        {
            get { return _code; }
            set
            {
                // Compared by content; null and an empty Code differ, so switching between them
                // marks the entity Modified.
                if (_code != value)
                {
                    _code = value;
                    OnPropertyChanged("Code");
                }
            }
        }
        private string _code;
    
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
        public TrackableCollection<Container> Container
        {
            // The first read creates the collection with FixupContainer already hooked up, so even
            // the first Add passes through the handler.
            get
            {
                if (_container == null)
                {
                    _container = new TrackableCollection<Container>();
                    _container.CollectionChanged += FixupContainer;
                }
                return _container;
            }
            set
            {
                if (!ReferenceEquals(_container, value))
                {
                    // A swap records no additions or removals, so it is refused while tracking is
                    // on, and a tracked entity has to change the existing collection item by item.
                    // Reassigning the same collection passes the reference check above and never
                    // reaches this throw.
                    if (ChangeTracker.ChangeTrackingEnabled)
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    if (_container != null)
                    {
                        _container.CollectionChanged -= FixupContainer;
                    }
                    _container = value;
                    // Only the handler moves to the new collection. Items it already holds are not
                    // passed through FixupContainer, so their ContainerLocation stays as it was.
                    if (_container != null)
                    {
                        _container.CollectionChanged += FixupContainer;
                    }
                    OnNavigationPropertyChanged("Container");
                }
            }
        }
        private TrackableCollection<Container> _container;

        #endregion

        #region ExtendedProperties

        public bool IsPrimaryKeyUpdated()
        {
            // True once any key entry exists, even if the key was set back to its original value;
            // false when the dictionary is null or empty.
            return PrimaryKeyChangeInfos == null ? false : PrimaryKeyChangeInfos.Count > 0;
        }

        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos
        {
            get;
            set;
        }

        #endregion

        #region ChangeTracking

        #region INotifyPropertyChanged

        private event PropertyChangedEventHandler _propertyChanged;
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

        /// <summary>
        /// Called by the primitive setters after the field is written. It ignores
        /// ChangeTrackingEnabled, so an untracked entity also turns Modified, and it creates the
        /// tracker on first use.
        /// </summary>
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Added and Deleted are kept as they are; any other state becomes Modified.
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
        /// Navigation changes leave the state alone; the foreign key setter marks the entity.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region ObjectChangeTracker

        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            // Created on first access, with the state handler hooked up at the same time.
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
                // Unhooking first keeps a replaced tracker from emptying this entity's Container
                // when it later goes to Deleted. A null assignment means the next read builds a
                // new tracker.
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
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        protected bool IsDeserializing { get; private set; }

        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            // Set before any member is read; FixupContainer checks it.
            IsDeserializing = true;
        }

        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Tracking starts once all members are read, so the values read are no changes.
            ChangeTracker.ChangeTrackingEnabled = true;
        }

        protected virtual void ClearNavigationProperties()
        {
            // The getter creates the collection if it is null, so this call never fails on null.
            // The removals the collection reports go through FixupContainer like any other
            // removal.
            Container.Clear();
        }

        #endregion

        #endregion

        #region Association Fixup
    
        private void FixupContainer(object sender, NotifyCollectionChangedEventArgs e)
        {
            // While reading from a stream, no back references are set and no additions are
            // recorded.
            if (IsDeserializing)
            {
                return;
            }

            if (e.NewItems != null)
            {
                // The foreach casts each element to Container, so an item of another type throws
                // InvalidCastException.
                foreach (Container item in e.NewItems)
                {
                    // The back reference is set for every new item, tracked or not.
                    item.ContainerLocation = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        // Only an item whose tracking is off is started, and only when this entity
                        // is tracked itself.
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        // Example: adding a container to a tracked location sets its
                        // ContainerLocation to this location and records one addition under
                        // Container. On an untracked location, only the back reference is set.
                        ChangeTracker.RecordAdditionToCollectionProperties("Container", item);
                    }
                }
            }

            if (e.OldItems != null)
            {
                foreach (Container item in e.OldItems)
                {
                    // An item that already belongs to another ContainerLocation keeps its new parent.
                    if (ReferenceEquals(item.ContainerLocation, this))
                    {
                        item.ContainerLocation = null;
                    }
                    // The removal is recorded even when the back reference was left alone because
                    // the item already points elsewhere.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Container", item);
                    }
                }
            }
        }

        #endregion
    }
}
