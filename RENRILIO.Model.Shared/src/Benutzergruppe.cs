/*
 * An entity with an integer ID, a Name and two collections of link objects that point back to it,
 * which tracks its own changes so it can be sent through data-contract serialization. Scalar
 * setters raise change notifications and set the tracker to Modified, and the ID setter also
 * records the first original key value in PrimaryKeyChangeInfos. Both collections are created on
 * first access and wired to fixup handlers. These handlers set each link's back-reference, record
 * additions and removals while tracking is enabled, and subscribe the link's HandleCascadeDelete
 * to this object's state changes. When the tracker moves to Deleted, both collections are cleared.
 * The fixup handlers skip their work during deserialization, and tracking is switched on once it
 * ends.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.Entity.Core;
using System.Runtime.Serialization;


namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// IsReference = true keeps object identity during serialization, so the back-references set by
    /// the fixup handlers do not form endless cycles. The KnownType attributes register the two
    /// link types carried in the collections.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(Zuordnung_Benutzer_Benutzergruppe))]
    [KnownType(typeof(Zuordnung_Benutzergruppe_Gruppenrecht))]
    public class Benutzergruppe: IValidation, IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        #region General

        /// <summary>
        /// Checks only that Name is neither null nor empty, so a name made only of spaces passes.
        /// On failure it marks the result not validated and adds error code BG001. The ID and the
        /// collections are not checked.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult validationResult = new ValidationResult();
           

            if (string.IsNullOrEmpty(this.Name))
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("BG001", "Benutzergruppenname ist ungültig!"));
            }

            return validationResult;
        }

        /// <summary>
        /// Starts with an empty key-change dictionary and an EntityKey whose only set field is the
        /// entity set name. The ChangeTracker is not created here but on first access.
        /// </summary>
        public Benutzergruppe()
        {
            this.PrimaryKeyChangeInfos = new Dictionary<String, PrimaryKeyChangeInfo>();
            this.UniqueKey = new EntityKey();
            this.UniqueKey.EntitySetName = "Benutzergruppe";
        }

        [DataMember]
        public EntityKey UniqueKey{get;set;}
        #endregion
        #region Primitive Properties
    
        [DataMember]
        public int ID
        {
            get
            {
                return _iD;
            }
            set
            {
                // Setting the same value does nothing, so no key change is recorded and no
                // notification is raised.
                if ((this._iD != value))
                {
                    // Key changes are recorded only while tracking runs, and only for an entity
                    // that is not in the Added state.
                    if (this.ChangeTracker.ChangeTrackingEnabled && this.ChangeTracker.State != ObjectState.Added)
                    {
                        // The dictionary is a public serialized property and can arrive as null,
                        // so it is recreated before use.
                        if (this.PrimaryKeyChangeInfos == null)
                        {
                            this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }

                        PrimaryKeyChangeInfo info = null;
                        // Only the first change stores OriginalValue, and later changes just
                        // overwrite NewValue. Example: ID 5 set to 7 and then to 9 gives
                        // OriginalValue 5 and NewValue 9. Setting it back to 5 leaves the entry in
                        // place, so IsPrimaryKeyUpdated still returns true.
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
                    // The field is written and the notification raised whether or not tracking is
                    // enabled. OnPropertyChanged also moves the state to Modified.
                    this._iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        [DataMember]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Unchanged values are skipped, so the state is not set to Modified without a real
                // change.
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
        public TrackableCollection<Zuordnung_Benutzer_Benutzergruppe> Zuordnung_Benutzer_Benutzergruppe
        {
            get
            {
                // The collection is created lazily with the fixup handler attached, so items added
                // to it get their back-reference and tracking records.
                if (_zuordnung_Benutzer_Benutzergruppe == null)
                {
                    _zuordnung_Benutzer_Benutzergruppe = new TrackableCollection<Zuordnung_Benutzer_Benutzergruppe>();
                    _zuordnung_Benutzer_Benutzergruppe.CollectionChanged += FixupZuordnung_Benutzer_Benutzergruppe;
                }
                return _zuordnung_Benutzer_Benutzergruppe;
            }
            set
            {
                if (!ReferenceEquals(_zuordnung_Benutzer_Benutzergruppe, value))
                {
                    // Replacing the whole collection bypasses the per-item records of the fixup
                    // handler, so it is refused once tracking runs. Tracking is on after
                    // deserialization, so from then on the setter throws for any different
                    // collection.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }

                    // Detaches the fixup handler and every item's cascade-delete subscription from
                    // the old collection, so the old items no longer react to this object's state
                    // changes.
                    if (_zuordnung_Benutzer_Benutzergruppe != null)
                    {
                        _zuordnung_Benutzer_Benutzergruppe.CollectionChanged -= FixupZuordnung_Benutzer_Benutzergruppe;
                        foreach (var item in _zuordnung_Benutzer_Benutzergruppe)
                        {
                            ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                        }
                    }
                    _zuordnung_Benutzer_Benutzergruppe = value;
                    // Items in the new collection are subscribed to cascade delete, but their
                    // back-reference is not set here, because assigning a collection raises no
                    // CollectionChanged event.
                    if (_zuordnung_Benutzer_Benutzergruppe != null)
                    {
                        _zuordnung_Benutzer_Benutzergruppe.CollectionChanged += FixupZuordnung_Benutzer_Benutzergruppe;
                        foreach (var item in _zuordnung_Benutzer_Benutzergruppe)
                        {
                            ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                        }
                    }
                    // Uses the navigation variant, which does not mark this object Modified.
                    OnNavigationPropertyChanged("Zuordnung_Benutzer_Benutzergruppe");
                }
            }
        }
        private TrackableCollection<Zuordnung_Benutzer_Benutzergruppe> _zuordnung_Benutzer_Benutzergruppe;
    
        [DataMember]
        public TrackableCollection<Zuordnung_Benutzergruppe_Gruppenrecht> Zuordnung_Benutzergruppe_Gruppenrecht
        {
            get
            {
                if (_zuordnung_Benutzergruppe_Gruppenrecht == null)
                {
                    _zuordnung_Benutzergruppe_Gruppenrecht = new TrackableCollection<Zuordnung_Benutzergruppe_Gruppenrecht>();
                    _zuordnung_Benutzergruppe_Gruppenrecht.CollectionChanged += FixupZuordnung_Benutzergruppe_Gruppenrecht;
                }
                return _zuordnung_Benutzergruppe_Gruppenrecht;
            }
            set
            {
                // Follows the same rules as the other collection setter: it is refused while
                // tracking runs, and otherwise the subscriptions move from the old items to the
                // new ones.
                if (!ReferenceEquals(_zuordnung_Benutzergruppe_Gruppenrecht, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }

                    if (_zuordnung_Benutzergruppe_Gruppenrecht != null)
                    {
                        _zuordnung_Benutzergruppe_Gruppenrecht.CollectionChanged -= FixupZuordnung_Benutzergruppe_Gruppenrecht;
                        foreach (var item in _zuordnung_Benutzergruppe_Gruppenrecht)
                        {
                            ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                        }
                    }
                    _zuordnung_Benutzergruppe_Gruppenrecht = value;
                    if (_zuordnung_Benutzergruppe_Gruppenrecht != null)
                    {
                        _zuordnung_Benutzergruppe_Gruppenrecht.CollectionChanged += FixupZuordnung_Benutzergruppe_Gruppenrecht;
                        foreach (var item in _zuordnung_Benutzergruppe_Gruppenrecht)
                        {
                            ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                        }
                    }
                    OnNavigationPropertyChanged("Zuordnung_Benutzergruppe_Gruppenrecht");
                }
            }
        }
        private TrackableCollection<Zuordnung_Benutzergruppe_Gruppenrecht> _zuordnung_Benutzergruppe_Gruppenrecht;

        #endregion

        /// <summary>
        /// Returns true as soon as any key change has been recorded, even if the ID was later set
        /// back to its original value.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return this.PrimaryKeyChangeInfos != null && this.PrimaryKeyChangeInfos.Count > 0;
        }

        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

        #region ChangeTracking
    
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Added and Deleted are left as they are, and any other state becomes Modified.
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
        /// Only raises the event. Changes to the collections are recorded per item by the fixup
        /// handlers, not through the object state.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }



        /// <summary>
        /// Implemented explicitly, so subscribers must go through the INotifyPropertyChanged
        /// interface. Both notification methods raise the private event behind it.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

        private event PropertyChangedEventHandler _propertyChanged;

        [DataMember]
        public ObjectChangeTracker ChangeTracker {
            get
            {
                // Created on first access with the delete handler attached. Because
                // OnPropertyChanged, the setters and the fixup handlers all read this property,
                // any of them can create the tracker.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // Moves the delete handler from the old tracker to the new one, so only the
                // current tracker triggers clearing of the collections.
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
            // Only a change to Deleted clears the collections; other state changes are ignored
            // here.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }


        private ObjectChangeTracker _changeTracker;

        /// <summary>
        /// True only between the two deserialization callbacks. The fixup handlers check it so they
        /// do nothing while the serializer fills the collections.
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
            // Tracking starts only after all members have been read, so the deserialized values
            // are not recorded as new changes. Reading ChangeTracker here also creates a tracker
            // if none was serialized.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        
        /// <summary>
        /// Clears both collections through their getters, which first create empty collections if
        /// none exist yet.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
            Zuordnung_Benutzer_Benutzergruppe.Clear();
            Zuordnung_Benutzergruppe_Gruppenrecht.Clear();
        }

        #endregion

        #region Association Fixup
    
        
        private void FixupZuordnung_Benutzer_Benutzergruppe(object sender, NotifyCollectionChangedEventArgs e)
        {
            // While deserializing, no back-reference is set, no item is started and nothing is
            // recorded, so the serialized state is taken as it is.
            if (IsDeserializing)
            {
                return;
            }

            if (e.NewItems != null)
            {
                foreach (Zuordnung_Benutzer_Benutzergruppe item in e.NewItems)
                {
                    // Sets the back-reference on every added item, whether or not tracking runs.
                    item.Benutzergruppe = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        // An untracked item is started first, so its own changes are recorded from
                        // then on.
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Zuordnung_Benutzer_Benutzergruppe", item);
                    }
                    // Subscribed in all cases, so a change of this object to Deleted reaches the
                    // item through HandleCascadeDelete.
                    ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Zuordnung_Benutzer_Benutzergruppe item in e.OldItems)
                {
                    // The back-reference is cleared only if it still points here, so an item
                    // already moved to another owner keeps that owner.
                    if (ReferenceEquals(item.Benutzergruppe, this))
                    {
                        item.Benutzergruppe = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Zuordnung_Benutzer_Benutzergruppe", item);
                        // A removed item that is itself in the Added state is only taken out of
                        // the records, while any other removed item is marked deleted. Example: an
                        // item that was loaded and then removed is marked deleted, but one added
                        // and removed during the same tracking is not.
                        if (item.ChangeTracker.State != ObjectState.Added)
                        {
                            item.MarkAsDeleted();
                        }
                    }
                    // Unsubscribed in all cases, matching the subscription made when the item was
                    // added.
                    ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                }
            }
        }
        
        /// <summary>
        /// Works like the handler above, but for the second link collection, using its own property
        /// name in the change records.
        /// </summary>
        private void FixupZuordnung_Benutzergruppe_Gruppenrecht(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }

            if (e.NewItems != null)
            {
                foreach (Zuordnung_Benutzergruppe_Gruppenrecht item in e.NewItems)
                {
                    item.Benutzergruppe = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Zuordnung_Benutzergruppe_Gruppenrecht", item);
                    }
                    ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Zuordnung_Benutzergruppe_Gruppenrecht item in e.OldItems)
                {
                    if (ReferenceEquals(item.Benutzergruppe, this))
                    {
                        item.Benutzergruppe = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Zuordnung_Benutzergruppe_Gruppenrecht", item);
                        if (item.ChangeTracker.State != ObjectState.Added)
                        {
                            item.MarkAsDeleted();
                        }
                    }
                    ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                }
            }
        }

        #endregion
    }
}
