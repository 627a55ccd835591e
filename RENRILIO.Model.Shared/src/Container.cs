/*
 * Holds one Container row as a self-tracking entity that can be serialized with DataContract, and
 * keeps its links to a location, a type and a set of contents in step with the inverse collections
 * on those entities. Setting a foreign-key ID drops a navigation reference that no longer matches
 * it. Setting a navigation property runs a fixup that moves this object between the related
 * entities' Container collections, copies the related ID into the key field and records original
 * values with the ObjectChangeTracker. Scalar changes mark the tracker Modified through
 * OnPropertyChanged. While deserializing, IsDeserializing keeps the fixups idle until
 * OnDeserializedMethod switches tracking on.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Data.Entity.Core;
namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// IsReference = true keeps object identity in the serialized graph, so a container reached
    /// from its location, its type and its contents is written once rather than duplicated.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(ContainerType))]
    [KnownType(typeof(ContainerContent))]
    [KnownType(typeof(ContainerLocation))]
    public class Container : IValidation, IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        private int _iD;
        private int _iD_ContainerType;
        private string _code;
        private int? _iD_ContainerLocation;
        private ContainerLocation _containerLocation;
        private ContainerType _containerType;
        private TrackableCollection<ContainerContent> _containerContent;
        private ObjectChangeTracker _changeTracker;

        public Container()
        {
            // The key-change map starts empty, so IsPrimaryKeyUpdated returns false for a freshly
            // built object.
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            // UniqueKey gets only its entity set name here; no key values are assigned in this
            // class.
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "Container";
        }

        #region Simple Properties
        [DataMember]
        public EntityKey UniqueKey {get;set;}
        [DataMember]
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
                    // A key change is logged only while tracking is on and the object is not
                    // Added; an Added row has no stored key to rewrite, so its ID simply changes.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        //here we retrieve the existing if already, and update the values and if it's not present, we create.
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }

                        PrimaryKeyChangeInfo keyDetails = null;
                            
                        // The original value is captured on the first change only, and later
                        // changes overwrite NewValue alone: ID 5 set to 7 and then 9 ends with
                        // OriginalValue 5 and NewValue 9. Setting it back to 5 leaves the entry in
                        // the map, so IsPrimaryKeyUpdated stays true.
                        if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                        {
                            keyDetails =  PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {
                            keyDetails =  new PrimaryKeyChangeInfo();
                            keyDetails.PropertyName = "ID";                                    
                            keyDetails.OriginalValue = _iD;

                            PrimaryKeyChangeInfos.Add("ID", keyDetails);                            
                        }

                        keyDetails.NewValue = value;
                    }

                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        [DataMember]
        public int ID_ContainerType
        {
            get
            {
                return _iD_ContainerType;
            }
            set
            {
                if (_iD_ContainerType != value)
                {
                    // The old foreign key is passed to the tracker before the field is
                    // overwritten.
                    ChangeTracker.RecordOriginalValue("ID_ContainerType", _iD_ContainerType);
                    if (!IsDeserializing)
                    {
                        // A loaded ContainerType whose ID no longer matches is dropped, so the
                        // reference and the key cannot disagree. Clearing it runs
                        // FixupContainerType, which removes this object from the old type's
                        // Container collection. This happens before the field is written, so the
                        // requested value is the one that remains.
                        if (ContainerType != null && ContainerType.ID != value)
                        {
                            ContainerType = null;
                        }
                    }
                    _iD_ContainerType = value;
                    OnPropertyChanged("ID_ContainerType");
                }
            }
        }
        [DataMember]
        public string Code
        {
            get
            {
                return _code;
            }
            set
            {
                // Only a real change raises the event and marks the tracker Modified; assigning
                // the same string does nothing.
                if (_code != value)
                {
                    _code = value;
                    OnPropertyChanged("Code");
                }
            }
        }

        [DataMember]
        public int? ID_ContainerLocation
        {
            get
            {
                return _iD_ContainerLocation;
            }
            set
            {
                if (_iD_ContainerLocation != value)
                {
                    ChangeTracker.RecordOriginalValue("ID_ContainerLocation", _iD_ContainerLocation);
                    if (!IsDeserializing)
                    {
                        // Same rule as for the type key, but clearing ContainerLocation also runs
                        // FixupContainerLocation. That fixup re-enters this setter with null when
                        // the old key was set. The assignment below then writes the requested
                        // value, so it wins, though PropertyChanged is raised for both calls.
                        if (ContainerLocation != null && ContainerLocation.ID != value)
                        {
                            ContainerLocation = null;
                        }
                    }
                    _iD_ContainerLocation = value;
                    OnPropertyChanged("ID_ContainerLocation");
                }
            }
        }

        #endregion        
        #region Navigation Properties

        [DataMember]
        public ContainerLocation ContainerLocation
        {
            get
            {
                return _containerLocation;
            }
            set
            {
                // The comparison is by reference, so assigning a different object with the same
                // data still counts as a change.
                if (!ReferenceEquals(_containerLocation, value))
                {
                    var previousValue = _containerLocation;
                    _containerLocation = value;
                    // The fixup receives the previous location so it can detach this container
                    // from that location's collection.
                    FixupContainerLocation(previousValue);
                    // Navigation changes raise PropertyChanged without touching the state;
                    // Modified comes only from the ID_ContainerLocation update made in the fixup,
                    // if the key actually differs.
                    OnNavigationPropertyChanged("ContainerLocation");
                }
            }
        }
        [DataMember]
        public ContainerType ContainerType
        {
            get
            {
                return _containerType;
            }
            set
            {
                if (!ReferenceEquals(_containerType, value))
                {
                    var previousValue = _containerType;
                    _containerType = value;
                    FixupContainerType(previousValue);
                    OnNavigationPropertyChanged("ContainerType");
                }
            }
        }
        [DataMember]
        public TrackableCollection<ContainerContent> ContainerContent
        {
            get
            {
                // Created lazily on first read and subscribed to FixupContainerContent, so every
                // item added to it gets its back-reference set.
                if (_containerContent == null)
                {
                    _containerContent = new TrackableCollection<ContainerContent>();
                    _containerContent.CollectionChanged += FixupContainerContent;
                }
                return _containerContent;
            }
            set
            {
                if (!ReferenceEquals(_containerContent, value))
                {
                    // Replacing the whole collection raises no per-item events, so it is refused
                    // while tracking is on. Otherwise the handler is moved from the old collection
                    // to the new one, so fixups follow the current instance.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    if (_containerContent != null)
                    {
                        _containerContent.CollectionChanged -= FixupContainerContent;
                    }
                    _containerContent = value;
                    if (_containerContent != null)
                    {
                        _containerContent.CollectionChanged += FixupContainerContent;
                    }
                    OnNavigationPropertyChanged("ContainerContent");
                }
            }
        }

        #endregion
        #region ChangeTracking
        
        #region Primary Key
        public bool IsPrimaryKeyUpdated()
        {
            return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0 ;
        }
        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
        #endregion



        #region INotifyPropertyChanged

        private event PropertyChangedEventHandler _propertyChanged;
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

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Any scalar change moves an Unchanged or Modified entity to Modified. Added and
            // Deleted are kept, so a pending insert or delete is not turned into an update.
            if (ChangeTracker.State != ObjectState.Added && ChangeTracker.State != ObjectState.Deleted)
            {
                ChangeTracker.State = ObjectState.Modified;
            }
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        protected virtual void OnNavigationPropertyChanged(string propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        #region ObjectState

        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // Created on demand with the state-change handler attached. The setter moves that
                // handler to any replacement tracker, such as one filled in by deserialization.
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


        /// <summary>
        /// Entering Deleted detaches every navigation reference, so the deleted container leaves
        /// its location's and its type's collections.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        /// <summary>
        /// True only between the OnDeserializing and OnDeserialized callbacks. The ID setters and
        /// all three fixups check it, so members arriving in any order are stored as given, without
        /// cross-linking.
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
            // Tracking is turned on only after the whole object has been read, so values restored
            // by deserialization are not recorded as changes.
            ChangeTracker.ChangeTrackingEnabled = true;
        }

        protected virtual void ClearNavigationProperties()
        {
            // Each assignment runs its fixup. Nulling ContainerLocation also sets
            // ID_ContainerLocation to null, while ID_ContainerType keeps its value.
            ContainerLocation = null;
            ContainerType = null;
            ContainerContent.Clear();
        }
        #endregion
        #region Association Fixup

        /// <summary>
        /// skipKeys lets a caller clear the reference without nulling ID_ContainerLocation. The
        /// property setter never passes it, so a null assignment there clears the key as well.
        /// </summary>
        private void FixupContainerLocation(ContainerLocation previousValue, bool skipKeys = false)
        {
            if (IsDeserializing)
            {
                return;
            }

            // The inverse side is kept consistent: the container leaves the previous location's
            // collection and joins the new one. The Contains checks mean repeated calls add no
            // duplicates.
            if (previousValue != null && previousValue.Container.Contains(this))
            {
                previousValue.Container.Remove(this);
            }

            if (ContainerLocation != null)
            {
                if (!ContainerLocation.Container.Contains(this))
                {
                    ContainerLocation.Container.Add(this);
                }
                // The key is copied from the new location through the ID setter, which records the
                // old key and marks the tracker Modified when the value differs.
                ID_ContainerLocation = ContainerLocation.ID;                
            }
            else if (!skipKeys)
            {
                ID_ContainerLocation = null;
            }

            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // If the reference returns to the recorded original, that entry is removed instead
                // of being recorded again. Changing location A to B records A, and changing back
                // to A deletes that record.
                if (ChangeTracker.OriginalValues.ContainsKey("ContainerLocation")
                    && (ChangeTracker.OriginalValues["ContainerLocation"] == ContainerLocation))
                {
                    ChangeTracker.OriginalValues.Remove("ContainerLocation");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("ContainerLocation", previousValue);
                }
                // A newly attached location that is not yet tracked starts tracking, so its own
                // later changes are recorded too.
                if (ContainerLocation != null && !ContainerLocation.ChangeTracker.ChangeTrackingEnabled)
                {
                    ContainerLocation.StartTracking();
                }
            }
            
        }

        private void FixupContainerType(ContainerType previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
            
            // Follows the same steps as FixupContainerLocation, except that a null type leaves
            // ID_ContainerType unchanged, because the int key has no null value.
            if (previousValue != null && previousValue.Container.Contains(this))
            {
                previousValue.Container.Remove(this);
            }

            if (ContainerType != null)
            {
                if (!ContainerType.Container.Contains(this))
                {
                    ContainerType.Container.Add(this);
                }

                ID_ContainerType = ContainerType.ID;
            }

            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("ContainerType")
                    && (ChangeTracker.OriginalValues["ContainerType"] == ContainerType))
                {
                    ChangeTracker.OriginalValues.Remove("ContainerType");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("ContainerType", previousValue);
                }
                if (ContainerType != null && !ContainerType.ChangeTracker.ChangeTrackingEnabled)
                {
                    ContainerType.StartTracking();
                }
            }
            
        }

        private void FixupContainerContent(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }

            if (e.NewItems != null)
            {
                // Each added item is pointed back at this container. While tracking is on,
                // untracked items start tracking and the addition is recorded under
                // ContainerContent.
                foreach (ContainerContent item in e.NewItems)
                {
                    item.Container = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("ContainerContent", item);
                    }                    
                }
            }

            if (e.OldItems != null)
            {
                foreach (ContainerContent item in e.OldItems)
                {
                    // The back-reference is cleared only if it still points here, so an item
                    // already moved to another container keeps its new parent.
                    if (ReferenceEquals(item.Container, this))
                    {
                        item.Container = null;
                    }

                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                      ChangeTracker.RecordRemovalFromCollectionProperties("ContainerContent", item);
                    }
                }
            }
        }
        #endregion
        #endregion
        #region IValidation
        public ValidationResult Validate()
        {
            ValidationResult validationResult = new ValidationResult();
            // No rules are checked, so every container validates.
            validationResult.IsValidated = true; //default


            return validationResult;
        }
        #endregion
    }
}
