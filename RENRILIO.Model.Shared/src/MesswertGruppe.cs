/*
 * Entity for table MesswertGruppe that serializes through DataContract and tracks its own changes.
 * Each primitive setter ignores equal values, raises PropertyChanged and marks the entity Modified
 * unless it is Added or Deleted. The ID setter also logs original and new key values in
 * PrimaryKeyChangeInfos. The two child lists, MesswertIst and MesswertSoll, are created on first
 * access. Their fixup handlers copy this group's ID into each added child and record additions and
 * removals in the change tracker. While deserializing, fixups are skipped; afterwards tracking is
 * switched on, and moving to the Deleted state empties both lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core;

namespace RENRILIO.Model.Shared
{
    #region Primary Type
    // ----------------------------------------
    /// <summary>
    /// Primary Type DataContract for table MesswertGruppe
    /// </summary>
    // ----------------------------------------
    [DataContract(IsReference=true)]
    [KnownType(typeof(MesswertIst))]
    [KnownType(typeof(MesswertSoll))]
    public class MesswertGruppe : IValidation, IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        private int _iD;
        private string _name;
        private Nullable<int> _sortierindex;
        private string _anzeigeText;
        private Nullable<bool> _monOnly;
        /// <summary>
        /// Backing fields for the child lists; null until first read through their getters, which
        /// then attach the fixup handlers.
        /// </summary>
        private TrackableCollection<MesswertIst> _messwertIst;
        private TrackableCollection<MesswertSoll> _messwertSoll;

        /// <summary>
        /// Checks only Name: it must be non-empty and at most 50 characters. For example, a null
        /// name or a 51-character name sets IsValidated to false and adds error MG001. The other
        /// properties are never checked, and the fresh result is returned unchanged when Name
        /// passes.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult result = new ValidationResult();

            if (!(!string.IsNullOrEmpty(this.Name) && this.Name.Length <= 50))
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("MG001", "Name ist ungültig!"));
            }

            // return validation result object
            return result;
        }

        /// <summary>
        /// Starts with an empty key-change map and an EntityKey whose set name is MesswertGruppe;
        /// the change tracker itself is created lazily by its getter.
        /// </summary>
        public MesswertGruppe()
        {
            this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            this.UniqueKey = new EntityKey();
            this.UniqueKey.EntitySetName = "MesswertGruppe";
        }

        #region Primitive Properties

        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey { get; set; }

        [DataMember]
        public int ID
        {
            get
            {
                return _iD;
            }
            set
            {
                // Assigning the current value does nothing: no key record, no notification, no
                // state change.
                if (_iD != value)
                {
                    // Key changes are logged only while tracking is on and the entity is not in
                    // the Added state.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // The map has a public setter and can be null, so it is recreated before
                        // use.
                        if (this.PrimaryKeyChangeInfos == null)
                        {
                            this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        // OriginalValue is captured only on the first change; later changes
                        // overwrite only NewValue. Example: ID 5, then 7, then 9 leaves
                        // OriginalValue 5 and NewValue 9.
                        if (this.PrimaryKeyChangeInfos.ContainsKey("ID"))
                        {
                            primaryKeyChangeInfo = this.PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "ID";
                            primaryKeyChangeInfo.OriginalValue = _iD;
                            this.PrimaryKeyChangeInfos.Add("ID", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    _iD = value;
                    // Runs even when tracking is off. It also moves the state to Modified, except
                    // for Added and Deleted entities.
                    OnPropertyChanged("ID");
                }
            }
        }

        [DataMember]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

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

        [DataMember]
        public string AnzeigeText
        {
            get
            {
                return _anzeigeText;
            }
            set
            {
                if (_anzeigeText != value)
                {
                    _anzeigeText = value;
                    OnPropertyChanged("AnzeigeText");
                }
            }
        }

        [DataMember]
        public Nullable<bool> MonOnly
        {
            get
            {
                return _monOnly;
            }
            set
            {
                if (_monOnly != value)
                {
                    _monOnly = value;
                    OnPropertyChanged("MonOnly");
                }
            }
        }

        #endregion

        #region Navigation Properties

        [DataMember]
        public TrackableCollection<MesswertIst> MesswertIst
        {
            get
            {
                // The getter never returns null; the handler is attached only when the list is
                // created here.
                if (_messwertIst == null)
                {
                    _messwertIst = new TrackableCollection<MesswertIst>();
                    _messwertIst.CollectionChanged += FixupMesswertIst;
                }
                return _messwertIst;
            }
            set
            {
                // Assigning the same instance is a no-op. Swapping in another list throws while
                // tracking is on; otherwise the handler moves from the old list to the new one.
                // Items already in the new list get no fixup, because the handler only reacts to
                // later collection changes.
                if (!ReferenceEquals(_messwertIst, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }

                    if (_messwertIst != null)
                    {
                        _messwertIst.CollectionChanged -= FixupMesswertIst;
                    }
                    _messwertIst = value;
                    if (_messwertIst != null)
                    {
                        _messwertIst.CollectionChanged += FixupMesswertIst;
                    }
                    // Navigation changes notify listeners but leave the object state untouched.
                    OnNavigationPropertyChanged("MesswertIst");
                }
            }
        }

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

        #region Primary Key

        /// <summary>
        /// True once at least one key change has been logged since the map was last replaced.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return this.PrimaryKeyChangeInfos != null && this.PrimaryKeyChangeInfos.Count > 0;
        }
        
        [DataMember]
        public System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

        #endregion

        #region ChangeTracking

        /// <summary>
        /// All primitive setters route here. The state change happens whether or not tracking is
        /// enabled; Added and Deleted are kept so that a new or removed entity is not turned into
        /// Modified.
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
        /// Used by the list setters; only raises PropertyChanged.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Explicit interface event that forwards subscriptions to the private handler field, so
        /// only code holding an INotifyPropertyChanged reference can subscribe.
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
        private ObjectChangeTracker _changeTracker;

        /// <summary>
        /// Created on first access; the setter moves the state-changing handler from the old
        /// tracker to the new one. If the tracker is set to null, the next read creates a fresh
        /// one.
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
                if(_changeTracker != null)
                {
                    _changeTracker.ObjectStateChanging -= HandleObjectStateChanging;
                }
                _changeTracker = value;
                if(_changeTracker != null)
                {
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
            }
        }

        /// <summary>
        /// When the tracker moves to Deleted, both child lists are cleared through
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

        /// <summary>
        /// Set only between the serializer's OnDeserializing and OnDeserialized callbacks; while
        /// true, both fixup handlers return at once.
        /// </summary>
        private bool _isDeserializing = false;

        protected bool IsDeserializing
        {
            get { return this._isDeserializing; }
            private set { this._isDeserializing = value; }
        }
        
        /// <summary>
        /// Called by the DataContract serializer before members are read, so the list contents that
        /// arrive are not stamped with an ID or recorded.
        /// </summary>
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            this.IsDeserializing = true;
        }
        
        /// <summary>
        /// After loading, fixups resume and tracking is enabled, so a received entity records
        /// changes from then on.
        /// </summary>
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            this.IsDeserializing = false;
            this.ChangeTracker.ChangeTrackingEnabled = true;
        }

        /// <summary>
        /// Reads through the getters, so missing lists are first created empty and then cleared.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
            this.MesswertIst.Clear();
            this.MesswertSoll.Clear();
        }

        /// <summary>
        /// Each added item receives this group's current ID as ID_MesswertGruppe, even with
        /// tracking off. A later change of this ID is not pushed to items already in the list. With
        /// tracking on, an untracked item starts tracking and the addition is recorded under the
        /// name MesswertIst. Removed items are only recorded; their ID_MesswertGruppe is left as it
        /// was.
        /// </summary>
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
                    item.ID_MesswertGruppe = this.ID;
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

        /// <summary>
        /// Same steps as FixupMesswertIst, applied to the MesswertSoll list and recorded under the
        /// name MesswertSoll.
        /// </summary>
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
                    item.ID_MesswertGruppe = this.ID;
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

    #endregion
}
