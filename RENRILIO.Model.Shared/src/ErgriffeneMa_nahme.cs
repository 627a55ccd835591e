/*
 * Holds one action taken in maintenance as a serializable entity along with its
 * Zuordnung_Ersatzteil_Instandhaltungsmaßnahme collection. Real value changes in the setters mark
 * the shared ChangeTracker Modified, leaving Added and Deleted as they are, and raise
 * PropertyChanged. Only the key ID also logs its old and new value in PrimaryKeyChangeInfos, and
 * only on a tracked entity that is not Added. Changes to the collection run through
 * FixupZuordnung_Ersatzteil_Instandhaltungsmaßnahme, which keeps each item's ErgriffeneMaßnahme
 * back reference in step and records additions and removals while tracking is on. Going to Deleted
 * empties the collection, the handler does nothing while a stream is read, and tracking is
 * switched on when reading ends.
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
    /// Action taken in a maintenance task ([RM.WARTUNG].ErgriffeneMaßnahme); its text comes from
    /// the language table through ID_Sprachtext.
    /// </summary>
    [KnownType(typeof(Zuordnung_Ersatzteil_Instandhaltungsmaßnahme))]
    [DataContract(IsReference = true)]
    public class ErgriffeneMaßnahme : IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// The key-change dictionary starts empty, so IsPrimaryKeyUpdated reports false until a key
        /// property changes on a tracked entity.
        /// </summary>
        public ErgriffeneMaßnahme()
        {
            // Kept non-null for the ID setter, which still recreates it if the public property is
            // later assigned null.
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            // The key object names only the entity set ErgriffeneMaßnahme and carries no values;
            // later assignments to UniqueKey are not tracked.
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "ErgriffeneMaßnahme";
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
                        // Example: on a tracked Unchanged entity, ID 4 set to 6 gives a new entry
                        // with OriginalValue 4 and NewValue 6. Set to 8, the same entry gets
                        // NewValue 8, because the ID setter never adds a second entry.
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
                    // OnPropertyChanged runs after the field write, so handlers see the new key.
                    // It fires whether or not the change was logged above.
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        /// <summary>
        /// A plain value rather than a key: changing it marks the entity Modified but adds nothing
        /// to PrimaryKeyChangeInfos, so IsPrimaryKeyUpdated is unaffected.
        /// </summary>
        [DataMember]
        public int ID_Sprachtext
        {
            get { return _iD_Sprachtext; }
            set
            {
                // Example: setting ID_Sprachtext from 12 to 12 does nothing, while setting it to
                // 15 makes an Unchanged entity Modified.
                if (_iD_Sprachtext != value)
                {
                    _iD_Sprachtext = value;
                    OnPropertyChanged("ID_Sprachtext");
                }
            }
        }
        private int _iD_Sprachtext;

        #endregion

        #region Navigation Properties
    
        [DataMember]
        public TrackableCollection<Zuordnung_Ersatzteil_Instandhaltungsmaßnahme> Zuordnung_Ersatzteil_Instandhaltungsmaßnahme
        {
            get
            {
                // Created lazily with its handler attached, so the first read never returns null
                // and every Add passes through the handler.
                if (_zuordnung_Ersatzteil_Instandhaltungsmaßnahme == null)
                {
                    _zuordnung_Ersatzteil_Instandhaltungsmaßnahme = new TrackableCollection<Zuordnung_Ersatzteil_Instandhaltungsmaßnahme>();
                    _zuordnung_Ersatzteil_Instandhaltungsmaßnahme.CollectionChanged += FixupZuordnung_Ersatzteil_Instandhaltungsmaßnahme;
                }
                return _zuordnung_Ersatzteil_Instandhaltungsmaßnahme;
            }
            set
            {
                // The same instance again is ignored, even while tracking is on.
                if (!ReferenceEquals(_zuordnung_Ersatzteil_Instandhaltungsmaßnahme, value))
                {
                    // While tracking is on, the collection may only be changed item by item, since
                    // swapping it records nothing. The check comes before the old handler is
                    // detached, so a refused swap leaves everything as it was.
                    if (ChangeTracker.ChangeTrackingEnabled)
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    if (_zuordnung_Ersatzteil_Instandhaltungsmaßnahme != null)
                    {
                        _zuordnung_Ersatzteil_Instandhaltungsmaßnahme.CollectionChanged -= FixupZuordnung_Ersatzteil_Instandhaltungsmaßnahme;
                    }
                    _zuordnung_Ersatzteil_Instandhaltungsmaßnahme = value;
                    // Items already in the new collection are not passed through the handler; only
                    // later changes to it reach the handler.
                    if (_zuordnung_Ersatzteil_Instandhaltungsmaßnahme != null)
                    {
                        _zuordnung_Ersatzteil_Instandhaltungsmaßnahme.CollectionChanged += FixupZuordnung_Ersatzteil_Instandhaltungsmaßnahme;
                    }
                    OnNavigationPropertyChanged("Zuordnung_Ersatzteil_Instandhaltungsmaßnahme");
                }
            }
        }
        private TrackableCollection<Zuordnung_Ersatzteil_Instandhaltungsmaßnahme> _zuordnung_Ersatzteil_Instandhaltungsmaßnahme;

        #endregion

        #region ExtendedProperties

        public bool IsPrimaryKeyUpdated()
        {
            // Any entry counts, even one whose NewValue equals OriginalValue; a null dictionary
            // yields false.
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
        /// ChangeTrackingEnabled is not consulted, so even an untracked entity is marked Modified.
        /// The ChangeTracker getter creates the tracker on first use.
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
                // The handler follows the tracker: the old one is detached and the new one
                // attached, so only the current tracker can trigger ClearNavigationProperties.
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
            // Set before any member is read, so the collection handler returns at once while the
            // stream is read.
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
            // The getter creates the collection if needed, and the removals that Clear reports
            // pass through the handler like any other.
            Zuordnung_Ersatzteil_Instandhaltungsmaßnahme.Clear();
        }

        #endregion

        #endregion

        #region Association Fixup
    
        private void FixupZuordnung_Ersatzteil_Instandhaltungsmaßnahme(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                // Items added while reading get no back reference and are not recorded as
                // additions.
                return;
            }

            if (e.NewItems != null)
            {
                // The foreach casts each element to Zuordnung_Ersatzteil_Instandhaltungsmaßnahme,
                // so any other type throws InvalidCastException.
                foreach (Zuordnung_Ersatzteil_Instandhaltungsmaßnahme item in e.NewItems)
                {
                    // The back reference is set for every new item, tracked or not.
                    item.ErgriffeneMaßnahme = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        // Tracking is started only on an item that is not yet tracked, and only
                        // when this entity is tracked.
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        // Example: adding one item to a tracked action sets its ErgriffeneMaßnahme
                        // to this action, starts its tracking if off, and records one addition
                        // under the collection's name. An untracked action only sets the back
                        // reference.
                        ChangeTracker.RecordAdditionToCollectionProperties("Zuordnung_Ersatzteil_Instandhaltungsmaßnahme", item);
                    }
                }
            }

            if (e.OldItems != null)
            {
                foreach (Zuordnung_Ersatzteil_Instandhaltungsmaßnahme item in e.OldItems)
                {
                    // An item that already belongs to another ErgriffeneMaßnahme keeps its new parent.
                    if (ReferenceEquals(item.ErgriffeneMaßnahme, this))
                    {
                        item.ErgriffeneMaßnahme = null;
                    }
                    // Recorded whether or not the back reference was cleared above.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Zuordnung_Ersatzteil_Instandhaltungsmaßnahme", item);
                    }
                }
            }
        }

        #endregion
    }
}
