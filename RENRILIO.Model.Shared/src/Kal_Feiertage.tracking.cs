/*
 * Models a Kal_Feiertage record as a self-tracking entity that is serialized by reference: an
 * integer key, a text Bezeichnung, an optional Sortierung and a child collection of
 * Kal_Feiertages_Eintraege. Scalar setters call OnPropertyChanged, which moves the ChangeTracker
 * to Modified unless the entity is Added or Deleted. Key edits are also logged in
 * PrimaryKeyChangeInfos. Every add or remove on the child collection goes through
 * FixupKal_Feiertages_Eintraege, which sets the item's back-reference, records the change and
 * hooks each child's HandleCascadeDelete to this tracker. While deserializing, fixup is skipped,
 * and tracking is switched on once deserialization completes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// IsReference makes the serializer keep object identity, so the parent and children that point
    /// at each other serialize without duplication; KnownType lets the child type appear in the
    /// stream.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(Kal_Feiertages_Eintraege))]
    public class Kal_Feiertage : IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// Starts with an empty key-change log and an EntityKey that carries only the entity set
        /// name; no key values are filled in here.
        /// </summary>
        public Kal_Feiertage()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "Kal_Feiertage";
        }


            [DataMember]
            public EntityKey UniqueKey { get; set; }
    

        #region Primitive Properties

        [DataMember]
        public int ID_Feiertag
        {
            get { return _iD_Feiertag; }
            set
            {

                // Assigning the current value is a no-op: nothing is logged, the state is
                // unchanged and no event is raised.
                if (_iD_Feiertag != value)
                {
            
                        // Key edits are logged only while tracking is on and the entity is not
                        // Added. Example: original 5, set to 7 and then 9 gives one entry with
                        // OriginalValue 5 and NewValue 9. Setting it back to 5 leaves an entry of
                        // 5 to 5, so IsPrimaryKeyUpdated stays true.
                        if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                        {
                            // PrimaryKeyChangeInfos has a public setter and may be null here, so
                            // it is recreated on demand.
                            if (PrimaryKeyChangeInfos == null)
                            {
                                PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                            }

                            PrimaryKeyChangeInfo primaryKeyChangeInfo = null;

                            if (PrimaryKeyChangeInfos.ContainsKey("ID_Feiertag"))
                            {
                                primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID_Feiertag"];
                            }
                            else
                            {
                                // Only the first change to the key creates the entry, so
                                // OriginalValue keeps the value from before any edit.
                                primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                                primaryKeyChangeInfo.PropertyName = "ID_Feiertag";
                                primaryKeyChangeInfo.OriginalValue = _iD_Feiertag;
                                PrimaryKeyChangeInfos.Add("ID_Feiertag", primaryKeyChangeInfo);
                            }

                            primaryKeyChangeInfo.NewValue = value;

                        }
                        // The field is written only after logging, so OriginalValue above still
                        // reads the old key.
                        _iD_Feiertag = value;
                    
                    OnPropertyChanged("ID_Feiertag");
                }
            }
        }
        private int _iD_Feiertag;

        [DataMember]
        public string Bezeichnung
        {
            get { return _bezeichnung; }
            set
            {
                if (_bezeichnung != value)
                {
                    _bezeichnung = value;
                    OnPropertyChanged("Bezeichnung");
                }
            }
        }
        private string _bezeichnung;

        [DataMember]
        public Nullable<int> Sortierung
        {
            get { return _sortierung; }
            set
            {
                // Nullable comparison treats null and 0 as different, so switching between them
                // raises a change.
                if (_sortierung != value)
                {
                    _sortierung = value;
                    OnPropertyChanged("Sortierung");
                }
            }
        }
        private Nullable<int> _sortierung;

        #endregion

        #region Navigation Properties

        [DataMember]
        public TrackableCollection<Kal_Feiertages_Eintraege> Kal_Feiertages_Eintraege
        {
            get
            {
                // Created lazily and wired to the fixup handler, so even the first Add on a fresh
                // collection is fixed up and recorded.
                if (_kal_Feiertages_Eintraege == null)
                {
                    _kal_Feiertages_Eintraege = new TrackableCollection<Kal_Feiertages_Eintraege>();
                    _kal_Feiertages_Eintraege.CollectionChanged += FixupKal_Feiertages_Eintraege;
                }
                return _kal_Feiertages_Eintraege;
            }
            set
            {
                if (!ReferenceEquals(_kal_Feiertages_Eintraege, value))
                {
                    // Swapping the whole collection raises no CollectionChanged, so nothing would
                    // be recorded; this throws while tracking is on, even for a null value.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }

                    // Unhooks the old collection and its items' cascade handlers from this tracker
                    // before replacing it.
                    if (_kal_Feiertages_Eintraege != null)
                    {
                        _kal_Feiertages_Eintraege.CollectionChanged -= FixupKal_Feiertages_Eintraege;
                        foreach (var item in _kal_Feiertages_Eintraege)
                        {
                            ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                        }
                    }
                    _kal_Feiertages_Eintraege = value;
                    if (_kal_Feiertages_Eintraege != null)
                    {
                        _kal_Feiertages_Eintraege.CollectionChanged += FixupKal_Feiertages_Eintraege;
                        // Items in the new collection only get cascade subscriptions; their
                        // back-references are not set and nothing is recorded for them.
                        foreach (var item in _kal_Feiertages_Eintraege)
                        {
                           ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                        }
                    }
                    // Navigation changes raise the event only and do not mark the entity Modified.
                    OnNavigationPropertyChanged("Kal_Feiertages_Eintraege");
                }
            }
        }
        private TrackableCollection<Kal_Feiertages_Eintraege> _kal_Feiertages_Eintraege;

        #endregion

        /// <summary>
        /// True as soon as any key entry exists, even if the key was later set back to its original
        /// value.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
        }

        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

        #region ChangeTracking

        /// <summary>
        /// Added and Deleted states are kept, so editing a new or deleted entity never turns it
        /// into Modified.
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

        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Implemented explicitly, so handlers can only subscribe through an INotifyPropertyChanged
        /// reference.
        /// </summary>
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

        private event PropertyChangedEventHandler _propertyChanged;

        #endregion

        /// <summary>
        /// The tracker is created lazily and subscribed to HandleObjectStateChanging. The setter
        /// moves that subscription to the new tracker, and a null assignment makes the next get
        /// create a fresh one.
        /// </summary>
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

        /// <summary>
        /// When the state is heading to Deleted, the child collection is emptied through
        /// ClearNavigationProperties.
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

        private void FixupKal_Feiertages_Eintraege(object sender, NotifyCollectionChangedEventArgs e)
        {
            // While deserializing, filling the collection neither reassigns parents, records
            // changes nor subscribes cascade handlers.
            if (IsDeserializing)
            {
                return;
            }

            if (e.NewItems != null)
            {
                foreach (Kal_Feiertages_Eintraege item in e.NewItems)
                {
                    item.Kal_Feiertage = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        // A child added to a tracked parent is switched to tracking too, so its
                        // later edits are logged.
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Kal_Feiertages_Eintraege", item);
                    }
                    // Subscribed whether or not tracking is on, so each child held in the
                    // collection listens to this entity's state changes.
                    ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                }
            }

            if (e.OldItems != null)
            {
                foreach (Kal_Feiertages_Eintraege item in e.OldItems)
                {
                    // The back-reference is cleared only if it still points here, so an item
                    // already assigned to another parent keeps that link.
                    if (ReferenceEquals(item.Kal_Feiertage, this))
                    {
                        item.Kal_Feiertage = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Kal_Feiertages_Eintraege", item);
                        // Removing an item that was not Added marks it deleted via MarkAsDeleted,
                        // while an Added item is simply dropped.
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

        protected bool IsDeserializing { get; private set; }

        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }

        /// <summary>
        /// Runs after all members are filled: fixup resumes and tracking is enabled, so later edits
        /// are logged.
        /// </summary>
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;

            ChangeTracker.ChangeTrackingEnabled = true;

        }

        /// <summary>
        /// Virtual so derived types can clear more links; it is called when the entity heads to
        /// Deleted.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
            Kal_Feiertages_Eintraege.Clear();
            
        }
    }//END Kal_Feiertage
}//END RENRILIO.Model.Shared
