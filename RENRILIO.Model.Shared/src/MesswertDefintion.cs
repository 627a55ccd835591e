/*
 * A self-tracking entity for one measurement definition, sent through DataContract serialization
 * and kept consistent with its related types by hand rather than by a context. Scalar setters
 * report through OnPropertyChanged, which marks the ObjectChangeTracker as Modified. Reference
 * setters call a Fixup method that copies the related ID into the matching key field, moves event
 * subscriptions and records or drops the original reference. The MesswertIst and MesswertSoll
 * collections run through collection-changed handlers that stamp this entity's ID on added items
 * and log additions and removals. While deserializing, IsDeserializing suppresses most of this
 * wiring, and tracking is switched on once deserialization finishes.
 */
using System;
using System.ComponentModel;
using System.Data.Entity.Core;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace RENRILIO.Model.Shared
{
    [DataContract(IsReference = true)]
    [KnownType(typeof(MesswertTyp))]	[KnownType(typeof(MesswertIst))]	[KnownType(typeof(MesswertSoll))]	[KnownType(typeof(MesswertBeschreibung))]
    public class MesswertDefinition : IValidation, IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        #region Validation

            /// <summary>
            /// Only the type reference is checked: an ID_MesswertTyp of 0 is treated as no type and
            /// adds error MD001, while every other value passes.
            /// </summary>
            public ValidationResult Validate()
            {
                var result = new ValidationResult();

                /* Prüfung ID_MesswertTyp */
                if (this.ID_MesswertTyp == 0)
                {
                    result.IsValidated = false;
                    result.ValidationMessages.Add(new ValidationError("MD001", "Messwerttyp ist ungültig!"));
                }


                return result;
            }

        #endregion

        #region Primitive Properties
    
        private int _iD;
        
        private int _iD_MesswertTyp;
        
        private Nullable<int> _iD_MesswertBeschreibung;

        /// <summary>
        /// Once tracking is enabled and the entity is not newly added, a key change is logged in
        /// PrimaryKeyChangeInfos under "ID". Only the first change creates the entry, so
        /// OriginalValue keeps the persisted key and later changes overwrite NewValue. For example,
        /// changing 5 to 7 and then to 9 yields OriginalValue 5 and NewValue 9.
        /// </summary>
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
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // PrimaryKeyChangeInfos has a public setter and is a DataMember, so it can
                        // arrive as null and is recreated on demand.
                        if (PrimaryKeyChangeInfos == null) PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();

                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;

                        if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();

                            primaryKeyChangeInfo.PropertyName = "ID";
                            primaryKeyChangeInfo.OriginalValue = _iD;

                            PrimaryKeyChangeInfos.Add("ID", primaryKeyChangeInfo);
                        }

                        primaryKeyChangeInfo.NewValue = value;
                    }

                    _iD = value;
                    OnPropertyChanged("ID");

                }
            }
        }

        [DataMember]
        public int ID_MesswertTyp
        {
            get
            {
                return _iD_MesswertTyp;
            }
            set
            {
                if (_iD_MesswertTyp != value)
                {
                    // The old key is recorded before the field changes, so the tracker sees the
                    // value as it was.
                    ChangeTracker.RecordOriginalValue("ID_MesswertTyp", _iD_MesswertTyp);
                    if (!IsDeserializing)
                    {
                        // A loaded MesswertTyp whose ID differs from the new key is dropped, so
                        // the key and the reference never disagree. FixupMesswertTyp leaves the
                        // key alone when the reference becomes null, so the assignment below
                        // decides the final value.
                        if (this.MesswertTyp != null && this.MesswertTyp.ID != value)
                        {
                            this.MesswertTyp = null;
                        }
                    }
                    _iD_MesswertTyp = value;
                    OnPropertyChanged("ID_MesswertTyp");
                }
            }
        }

        [DataMember]
        public Nullable<int> ID_MesswertBeschreibung
        {
            get
            {
                return _iD_MesswertBeschreibung;
            }
            set
            {
                if (_iD_MesswertBeschreibung != value)
                {
                    ChangeTracker.RecordOriginalValue("ID_MesswertBeschreibung", _iD_MesswertBeschreibung);
                    if (!IsDeserializing)
                    {
                        // Clearing the reference re-enters this setter through
                        // FixupMesswertBeschreibung, which first sets the key to null. For
                        // example, changing from 3 to 8 sets it to null and then to 8, and raises
                        // PropertyChanged for both steps.
                        if (this.MesswertBeschreibung != null && this.MesswertBeschreibung.ID != value)
                        {
                            this.MesswertBeschreibung = null;
                        }
                    }
                    _iD_MesswertBeschreibung = value;
                    OnPropertyChanged("ID_MesswertBeschreibung");
                }
            }
        }


        /// <summary>
        /// The sort index logs no original value; its change only marks the entity as Modified
        /// through OnPropertyChanged.
        /// </summary>
        private Nullable<int> _sortierindex;
        [DataMember]
        public Nullable<int> Sortierindex
        {
            get
            {
                return _sortierindex;
            }
            set
            {
                if (_sortierindex != value)
                {
                    _sortierindex = value;
                    OnPropertyChanged("Sortierindex");
                }
            }
        }

        #endregion

        #region PrimaryKeyFields

        /// <summary>
        /// Created in the constructor with just the entity set name, so no key values are filled in
        /// here.
        /// </summary>
        [DataMember]
        public EntityKey UniqueKey { get; set; }

        /// <summary>
        /// Returns false for a fresh instance, because the constructor starts with an empty
        /// dictionary. It becomes true after the first logged ID change.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return (this.PrimaryKeyChangeInfos != null && this.PrimaryKeyChangeInfos.Count > 0);
        }

        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

        public MesswertDefinition()
        {
            this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            this.UniqueKey = new EntityKey();
            this.UniqueKey.EntitySetName = "MesswertDefinition";
        }
        #endregion

        #region Navigation Properties
    
        private MesswertBeschreibung _messwertBeschreibung;
        /// <summary>
        /// Assigning the same instance again does nothing, because the check is by reference.
        /// Otherwise the fixup runs before listeners are told, so they see the key already updated.
        /// </summary>
        [DataMember]
        public MesswertBeschreibung MesswertBeschreibung
        {
            get
            {
                return _messwertBeschreibung;
            }
            set
            {
                if (!ReferenceEquals(_messwertBeschreibung, value))
                {
                    var previousValue = _messwertBeschreibung;
                    _messwertBeschreibung = value;
                    FixupMesswertBeschreibung(previousValue);
                    OnNavigationPropertyChanged("MesswertBeschreibung");
                }
            }
        }
        
        private MesswertTyp _messwertTyp;
        /// <summary>
        /// Works like MesswertBeschreibung, but the fixup sets up no cascade-delete subscription
        /// for this reference.
        /// </summary>
        [DataMember]
        public MesswertTyp MesswertTyp
        {
            get
            {
                return _messwertTyp;
            }
            set
            {
                if (!ReferenceEquals(_messwertTyp, value))
                {
                    var previousValue = _messwertTyp;
                    _messwertTyp = value;
                    FixupMesswertTyp(previousValue);
                    OnNavigationPropertyChanged("MesswertTyp");
                }
            }
        }
        
        private TrackableCollection<MesswertIst> _messwertIst;
        [DataMember]
        public TrackableCollection<MesswertIst> MesswertIst
        {
            // The collection is created lazily, and its change handler is attached at the same
            // moment so added items always get their key stamped.
            get
            {
                if (_messwertIst == null)
                {
                    _messwertIst = new TrackableCollection<MesswertIst>();
                    _messwertIst.CollectionChanged += FixupMesswertIst;
                }
                return _messwertIst;
            }
            set
            {
                if (!ReferenceEquals(_messwertIst, value))
                {
                    // Replacing the whole collection is allowed only while tracking is off, as
                    // during deserialization. Once tracking is on, items must be added to or
                    // removed from the existing collection.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }

                    if (_messwertIst != null)
                    {
                        // The handler is detached from the old collection so later edits to it no
                        // longer affect this entity.
                        _messwertIst.CollectionChanged -= FixupMesswertIst;
                    }
                    _messwertIst = value;
                    if (_messwertIst != null)
                    {
                        _messwertIst.CollectionChanged += FixupMesswertIst;
                    }
                    OnNavigationPropertyChanged("MesswertIst");
                }
            }
        }
        
        private TrackableCollection<MesswertSoll> _messwertSoll;
        [DataMember]
        public TrackableCollection<MesswertSoll> MesswertSoll
        {
            get
            {
                if (_messwertSoll == null)
                {
                    _messwertSoll = new TrackableCollection<MesswertSoll>();
                    _messwertSoll.CollectionChanged += FixupMesswertSoll;
                }
                return _messwertSoll;
            }
            set
            {
                if (!ReferenceEquals(_messwertSoll, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }

                    if (_messwertSoll != null)
                    {
                        _messwertSoll.CollectionChanged -= FixupMesswertSoll;
                    }
                    _messwertSoll = value;
                    if (_messwertSoll != null)
                    {
                        _messwertSoll.CollectionChanged += FixupMesswertSoll;
                    }
                    OnNavigationPropertyChanged("MesswertSoll");
                }
            }
        }

        #endregion

        #region ChangeTracking

        /// <summary>
        /// Added and Deleted states are kept as they are, because a new or deleted row must not be
        /// turned into an update. Any other state becomes Modified. Reading ChangeTracker here
        /// creates the tracker if none exists.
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
        /// Reference changes only notify listeners and do not mark the entity as Modified; they are
        /// logged through OriginalValues in the fixups instead.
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
        /// interface.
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
            get
            {
                // Like the collections, the tracker is created lazily, so the entity always has
                // one when a setter reaches it.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // The state-change handler moves to the newly assigned tracker, so deletion
                // cleanup follows whichever tracker is current.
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
            // When this entity is deleted, its references and collections are emptied, which also
            // detaches the cascade handler through the fixups.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        /// <summary>
        /// Hooked to the tracker of the current MesswertBeschreibung, so deleting that description
        /// marks this definition as deleted as well.
        /// </summary>
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }
        
        protected bool IsDeserializing { get; private set; }

        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            // Set before members are filled, so the setters and fixups skip key syncing and change
            // logging for serialized values.
            IsDeserializing = true;
        }
    
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Tracking starts only after the whole graph is restored, so loading does not count as
            // a change.
            ChangeTracker.ChangeTrackingEnabled = true;
        }

        protected virtual void ClearNavigationProperties()
        {
            MesswertBeschreibung = null;
            MesswertTyp = null;
            MesswertIst.Clear();
            MesswertSoll.Clear();
        }

        #endregion

        #region Association Fixup
    
        private void FixupMesswertBeschreibung(MesswertBeschreibung previousValue, bool skipKeys = false)
        {
            // The cascade subscription is moved before the IsDeserializing check, so deserialized
            // graphs still get their delete wiring.
            if (previousValue != null)
            {
                previousValue.ChangeTracker.ObjectStateChanging -= HandleCascadeDelete;
            }
        
            if (MesswertBeschreibung != null)
            {
                MesswertBeschreibung.ChangeTracker.ObjectStateChanging += HandleCascadeDelete;
            }

            if (IsDeserializing)
            {
                return;
            }
        
            // A null reference clears the key unless skipKeys is true, in which case the existing
            // ID_MesswertBeschreibung is kept.
            if (MesswertBeschreibung != null)
            {
                ID_MesswertBeschreibung = MesswertBeschreibung.ID;
            }
            else if (!skipKeys)
            {
                ID_MesswertBeschreibung = null;
            }

            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Setting the reference back to its recorded original removes the entry instead of
                // logging a change. For example, A to B records A, and then B back to A deletes
                // the record.
                if (ChangeTracker.OriginalValues.ContainsKey("MesswertBeschreibung")
                    && (ChangeTracker.OriginalValues["MesswertBeschreibung"] == MesswertBeschreibung))
                {
                    ChangeTracker.OriginalValues.Remove("MesswertBeschreibung");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("MesswertBeschreibung", previousValue);
                }
                // A related entity joined while tracking is on starts tracking too, so its own
                // changes are captured.
                if (MesswertBeschreibung != null && !MesswertBeschreibung.ChangeTracker.ChangeTrackingEnabled)
                {
                    MesswertBeschreibung.StartTracking();
                }
            }
        }
        
        private void FixupMesswertTyp(MesswertTyp previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
        
            // There is no else branch here, so setting MesswertTyp to null keeps the last
            // ID_MesswertTyp.
            if (MesswertTyp != null)
            {
                ID_MesswertTyp = MesswertTyp.ID;
            }

            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("MesswertTyp")
                    && (ChangeTracker.OriginalValues["MesswertTyp"] == MesswertTyp))
                {
                    ChangeTracker.OriginalValues.Remove("MesswertTyp");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("MesswertTyp", previousValue);
                }
                if (MesswertTyp != null && !MesswertTyp.ChangeTracker.ChangeTrackingEnabled)
                {
                    MesswertTyp.StartTracking();
                }
            }
        }
        
        private void FixupMesswertIst(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
        
            if (e.NewItems != null)
            {
                foreach (MesswertIst item in e.NewItems)
                {
                    // Each added reading takes this entity's current ID as its foreign key. A
                    // definition not yet saved may still carry 0, which the item then gets too.
                    item.ID_MesswertDefinition = ID;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("MesswertIst", item);
                    }
                }
            }
        
            // Removed items keep their ID_MesswertDefinition; only the removal is logged, and only
            // while tracking is on.
            if (e.OldItems != null)
            {
                foreach (MesswertIst item in e.OldItems)
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("MesswertIst", item);
                    }
                }
            }
        }
        
        private void FixupMesswertSoll(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
        
            if (e.NewItems != null)
            {
                foreach (MesswertSoll item in e.NewItems)
                {
                    // Handles target values the same way as MesswertIst: the item gets its key
                    // stamped, its tracking is started, and the addition is logged.
                    item.ID_MesswertDefinition = ID;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("MesswertSoll", item);
                    }
                }
            }
        
            if (e.OldItems != null)
            {
                foreach (MesswertSoll item in e.OldItems)
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("MesswertSoll", item);
                    }
                }
            }
        }

        #endregion

    }
}

namespace RENRILIO.Model.Shared.Auswertung
{
    /// <summary>
    /// A plain data holder with no logic, carrying a user name and two piece counts.
    /// </summary>
    public class User
    {
        public string userName { set; get; }
        public double reworkPieces { set; get; }
        public double wastePieces { set; get; }
    }

    /// <summary>
    /// Only a set of time figures; nothing here computes or checks how they relate to each other.
    /// </summary>
    public class UserTime
    {
        public double prodAndBreakTime { set; get; }
        public double breakTimeTechnical { set; get; }
        public double breakTimeOrg { set; get; }
        public double totalTime { set; get; }
        public double prodToTotalTime { set; get; }
    }

    /// <summary>
    /// Holds a planned figure and an actual figure as given, with no logic of its own.
    /// </summary>
    public class ControlShare
    {
        public double plannedTime { set; get; }
        public double actualTime { set; get; }
    }
}
