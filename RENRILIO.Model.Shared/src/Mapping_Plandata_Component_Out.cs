/*
 * Self-tracking entity tying a Component, through ID_Component and Callindex, to a PieceFactor and
 * a collection of ContainerContent items. Key setters record first-original and latest values in
 * PrimaryKeyChangeInfos while tracking is on and the entity is not Added. Scalar changes go
 * through OnPropertyChanged, which also marks the entity Modified. Navigation changes run fixup
 * methods that keep both ends of each relationship in step and log original values in the
 * ChangeTracker. Deserialization hooks switch fixup off while data is read and switch tracking on
 * afterwards.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Data.Entity.Core;
    using System.Runtime.Serialization;

    [KnownType(typeof(ContainerContent))]
    [KnownType(typeof(Component))]
    [DataContract(IsReference = true)]
    public class Mapping_Plandata_Component_Out : IValidation, IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// Every instance starts with an empty key-change dictionary and an EntityKey whose set
        /// name is fixed to this class's name string.
        /// </summary>
        public Mapping_Plandata_Component_Out()
        {
            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "Mapping_Plandata_Component_Out";
        }

        #region Primitive Properties

        [DataMember]
        public EntityKey UniqueKey { get; set; }

        [DataMember]
        public int Callindex
        {
            get { return _callindex; }
            set
            {
                // Assigning the current value is a no-op: nothing is recorded, no event is raised
                // and the state does not change.
                if (_callindex != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }

                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        // Only the first change stores OriginalValue; later ones just overwrite
                        // NewValue. Example: 5 to 7 to 9 leaves Original 5, New 9, and going back
                        // to 5 leaves Original 5, New 5, so the entry, and IsPrimaryKeyUpdated,
                        // remain.
                        if (PrimaryKeyChangeInfos.ContainsKey("Callindex"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["Callindex"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "Callindex";
                            primaryKeyChangeInfo.OriginalValue = _callindex;
                            PrimaryKeyChangeInfos.Add("Callindex", primaryKeyChangeInfo);
                        }

                        primaryKeyChangeInfo.NewValue = value;
                    }
                    _callindex = value;
                    OnPropertyChanged("Callindex");
                }
            }
        }
        private int _callindex;

        [DataMember]
        public int ID_Component
        {
            get { return _iD_Component; }
            set
            {
                if (_iD_Component != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }

                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID_Component"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID_Component"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "ID_Component";
                            primaryKeyChangeInfo.OriginalValue = _iD_Component;
                            PrimaryKeyChangeInfos.Add("ID_Component", primaryKeyChangeInfo);
                        }

                        primaryKeyChangeInfo.NewValue = value;
                    }
                    // Outside deserialization, a Component whose ID no longer matches the new
                    // foreign key is dropped, and its fixup removes this entity from that
                    // Component's collection. During deserialization the reference is kept,
                    // because key and navigation may arrive in either order.
                    if (!IsDeserializing)
                    {
                        if (this.Component != null && this.Component.ID != value)
                        {
                            this.Component = null;
                        }
                    }
                    _iD_Component = value;
                    OnPropertyChanged("ID_Component");
                }
            }
        }
        private int _iD_Component;

        [DataMember]
        public decimal PieceFactor
        {
            get { return _pieceFactor; }
            set
            {
                // Not a key, so no PrimaryKeyChangeInfo entry is written; the change only raises
                // the event and marks Modified.
                if (_pieceFactor != value)
                {
                    _pieceFactor = value;
                    OnPropertyChanged("PieceFactor");
                }
            }
        }
        private decimal _pieceFactor;

        #endregion
        #region Navigation Properties

        [DataMember]
        public Component Component
        {
            get { return _component; }
            set
            {
                if (!ReferenceEquals(_component, value))
                {
                    // Null is always accepted here. The check runs before assignment, so a throw
                    // leaves field and fixup untouched. Example: ID_Component 3 on an Unchanged
                    // entity and a Component with ID 4 throws.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added && value != null)
                    {
                        // This the dependent end of an identifying relationship, so the principal end cannot be changed if it is already set,
                        // otherwise it can only be set to an entity with a primary key that is the same value as the dependent's foreign key.
                        if (ID_Component != value.ID)
                        {
                            throw new InvalidOperationException("Das Prinzipalende einer identifizierenden Beziehung kann nur geändert werden, wenn das abhängige Ende den Status Hinzugefügt aufweist.");
                        }
                    }
                    // The old reference is kept so FixupComponent can remove this entity from its
                    // collection and log it as the original value.
                    var previousValue = _component;
                    _component = value;
                    FixupComponent(previousValue);
                    OnNavigationPropertyChanged("Component");
                }
            }
        }
        private Component _component;

        [DataMember]
        public TrackableCollection<ContainerContent> ContainerContent
        {
            get
            {
                // Created on first read and subscribed to the fixup handler, so items added later
                // get their back reference set.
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
                    // Replacing the whole collection is only allowed while tracking is off; with
                    // tracking on, items must be added or removed individually so each change is
                    // recorded.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }

                    // Unsubscribing the old collection stops its later changes from running fixup
                    // against this entity.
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
        private TrackableCollection<ContainerContent> _containerContent;

        #endregion

        #region ChangeTracking

        /// <summary>
        /// True as soon as any key setter has stored an entry; a null or empty dictionary means no
        /// key change.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
        }

        [DataMember]
        public System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

        /// <summary>
        /// Added and Deleted entities keep their state, so a property change on a new entity does
        /// not turn it into an update.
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
        /// Unlike scalar changes, navigation changes raise the event but leave the object state
        /// alone.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Explicit implementation: handlers can only subscribe through an INotifyPropertyChanged
        /// reference.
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
            get
            {
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            // Moving the subscription means a replaced tracker no longer triggers navigation
            // clearing on this entity.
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
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        /// <summary>
        /// Handler shape matches ObjectStateChanging, so when attached to another entity's tracker
        /// it marks this entity Deleted as soon as that one is deleted.
        /// </summary>
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }

        protected bool IsDeserializing { get; private set; }

        /// <summary>
        /// While this flag is set, FixupComponent, FixupContainerContent and the Component reset in
        /// the ID_Component setter all do nothing.
        /// </summary>
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }

        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Tracking is switched on only after all members are read, so values set during
            // deserialization are not logged as changes.
            ChangeTracker.ChangeTrackingEnabled = true;
        }

        protected virtual void ClearNavigationProperties()
        {
            // Passing null gets past the identifying-relationship check, and the setter's fixup
            // removes this entity from the old Component's collection.
            this.Component = null;
            this.ContainerContent.Clear();
        }

        #endregion

        #region Association Fixup

        private void FixupComponent(Component previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }

            // Removal from the old Component's collection keeps the reverse side from still
            // listing this entity.
            if (previousValue != null && previousValue.Mapping_Plandata_Component_Out.Contains(this))
            {
                previousValue.Mapping_Plandata_Component_Out.Remove(this);
            }

            if (Component != null)
            {
                // The Contains check keeps the entity from being listed twice in the Component's
                // collection.
                if (!Component.Mapping_Plandata_Component_Out.Contains(this))
                {
                    Component.Mapping_Plandata_Component_Out.Add(this);
                }
                // The foreign key follows the new Component; because IDs then match, that setter
                // does not null the Component again.
                if (ID_Component != Component.ID)
                {
                    ID_Component = Component.ID;
                }
            }

            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Reverting to the recorded original erases the log entry instead of adding one.
                // Example: A replaced by B records A; setting A back removes the entry.
                if (ChangeTracker.OriginalValues.ContainsKey("Component")
                    && (ChangeTracker.OriginalValues["Component"] == (object)this.Component))
                {
                    ChangeTracker.OriginalValues.Remove("Component");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Component", previousValue);
                }
                // A newly attached Component is put under tracking so its own later changes are
                // recorded too.
                if (this.Component != null && !this.Component.ChangeTracker.ChangeTrackingEnabled)
                {
                    this.Component.StartTracking();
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
                // Each added item is pointed back at this entity, put under tracking if needed,
                // and logged as an addition.
                foreach (ContainerContent item in e.NewItems)
                {
                    item.Mapping_Plandata_Component_Out = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (item.ChangeTracker.ChangeTrackingEnabled == false)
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
                    // The back reference is cleared only if it still points here, so an item
                    // already moved to another owner keeps that owner.
                    if (ReferenceEquals(item.Mapping_Plandata_Component_Out, this))
                    {
                        item.Mapping_Plandata_Component_Out = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("ContainerContent", item);
                    }
                }
            }
        }

        #endregion
        #region validation

        public ValidationResult Validate()
        {
            ValidationResult validation = new ValidationResult();
            // PieceFactor fails only when it equals int.MinValue converted to decimal; any other
            // value, including 0 or a negative, passes with no message.
            if (PieceFactor == int.MinValue)
            {
                validation.IsValidated = false;
                validation.ValidationMessages.Add(new ValidationError("MPC002", "Mengenfaktor ist ungültig!"));
            }
            return validation;
        }

        #endregion
    }
}
