/*
 * Holds one cycle-unit row as a self-tracking entity that can be serialized as a data contract.
 * The row has its text in three language columns, two decimal conversion values and the collection
 * of DefOrderStep rows that refer to it. Every primitive setter ends in OnPropertyChanged, which
 * sets the tracker's State to Modified unless it is Added or Deleted, and then raises
 * PropertyChanged; the ID setter also logs key changes in PrimaryKeyChangeInfos. The DefOrderStep
 * collection is wired to FixupDefOrderStep, which keeps each step's TAKT_EINHEIT reference in line
 * with membership and reports additions and removals to the tracker. During deserialization
 * IsDeserializing suspends the fixup, and tracking is switched on once all members are read.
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
    /// Cycle unit of an order step (DefOrderStep.ID_TargetCyclesUnit). The name is held once per
    /// language column, as in EINHEIT; Faktor and ZeitProTakt convert cycles.
    /// </summary>
    [KnownType(typeof(DefOrderStep))]
    [DataContract(IsReference = true)]
    public class TAKT_EINHEIT : IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// The key-change dictionary starts empty, so IsPrimaryKeyUpdated reports false until a key
        /// property changes on a tracked entity.
        /// </summary>
        public TAKT_EINHEIT()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            // UniqueKey only gets its entity set name here; the ID setter never touches it, so it
            // is kept apart from the ID value.
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "TAKT_EINHEIT";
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
                        // PrimaryKeyChangeInfos is a settable data member and may have been set to
                        // null, so it is recreated before the lookup.
                        if (PrimaryKeyChangeInfos == null) { PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>(); }
                        PrimaryKeyChangeInfo primarykeyChangeInfo = null;
                        // The entry is keyed by property name. Worked case on a tracked, Unchanged
                        // entity: changing ID from 5 to 7 adds OriginalValue 5 and NewValue 7.
                        // Changing it again to 9 keeps 5 and sets NewValue 9. Setting it back to 5
                        // still leaves the entry in place.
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
        public string GERMAN
        {
            get { return _gERMAN; }
            set
            {
                // String != compares content, so assigning an equal string raises no event and
                // leaves the tracker state as it is; the same holds for English and Tschechisch.
                if (_gERMAN != value)
                {
                    _gERMAN = value;
                    OnPropertyChanged("GERMAN");
                }
            }
        }
        private string _gERMAN;
    
        [DataMember]
        public string English
        {
            get { return _english; }
            set
            {
                if (_english != value)
                {
                    _english = value;
                    OnPropertyChanged("English");
                }
            }
        }
        private string _english;
    
        [DataMember]
        public string Tschechisch
        {
            get { return _tschechisch; }
            set
            {
                if (_tschechisch != value)
                {
                    _tschechisch = value;
                    OnPropertyChanged("Tschechisch");
                }
            }
        }
        private string _tschechisch;
    
        [DataMember]
        public Nullable<decimal> Faktor
        {
            get { return _faktor; }
            set
            {
                // This is a lifted comparison: null against null is no change, null against 0 is a
                // change, and 1.0 against 1.00 counts as equal because decimal equality ignores
                // trailing zeros.
                if (_faktor != value)
                {
                    _faktor = value;
                    OnPropertyChanged("Faktor");
                }
            }
        }
        private Nullable<decimal> _faktor;
    
        [DataMember]
        public Nullable<decimal> ZeitProTakt
        {
            get { return _zeitProTakt; }
            set
            {
                if (_zeitProTakt != value)
                {
                    _zeitProTakt = value;
                    OnPropertyChanged("ZeitProTakt");
                }
            }
        }
        private Nullable<decimal> _zeitProTakt;

        #endregion

        #region Navigation Properties
    
        [DataMember]
        public TrackableCollection<DefOrderStep> DefOrderStep
        {
            get
            {
                // The collection is created lazily with FixupDefOrderStep attached, so items added
                // through this getter get their back reference and are recorded.
                if (_defOrderStep == null)
                {
                    _defOrderStep = new TrackableCollection<DefOrderStep>();
                    _defOrderStep.CollectionChanged += FixupDefOrderStep;
                }
                return _defOrderStep;
            }
            set
            {
                if (!ReferenceEquals(_defOrderStep, value))
                {
                    // The collection cannot be replaced while tracking is on. When it is replaced,
                    // items already inside the new collection raise no CollectionChanged, so the
                    // fixup does not run for them.
                    if (ChangeTracker.ChangeTrackingEnabled)
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    if (_defOrderStep != null)
                    {
                        _defOrderStep.CollectionChanged -= FixupDefOrderStep;
                    }
                    _defOrderStep = value;
                    if (_defOrderStep != null)
                    {
                        _defOrderStep.CollectionChanged += FixupDefOrderStep;
                    }
                    // Swapping the collection only notifies listeners; the tracker state is not
                    // changed here.
                    OnNavigationPropertyChanged("DefOrderStep");
                }
            }
        }
        private TrackableCollection<DefOrderStep> _defOrderStep;

        #endregion

        #region ExtendedProperties

        public bool IsPrimaryKeyUpdated()
        {
            // A null dictionary counts as no change. Otherwise any entry, such as the one the ID
            // setter adds, makes this true.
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

        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Added and Deleted are kept as they are; any other state becomes Modified.
            if (ChangeTracker.State != ObjectState.Added && ChangeTracker.State != ObjectState.Deleted)
            {
                ChangeTracker.State = ObjectState.Modified;
            }
            // The event is raised after the state update, so handlers already see Modified.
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
                // The ObjectStateChanging handler moves from the old tracker to the new one, so a
                // tracker assigned from outside still triggers the Deleted cleanup. After null is
                // assigned, the getter creates and wires a fresh tracker on the next access.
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
            // A switch to Deleted detaches the DefOrderStep rows through ClearNavigationProperties
            // before the new state applies.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        /// <summary>
        /// This flag is set before members are read and cleared afterwards. While it is true,
        /// FixupDefOrderStep does nothing, so steps read into the collection are neither re-pointed
        /// nor recorded.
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
            // Tracking starts once all members are read, so the values read are no changes.
            ChangeTracker.ChangeTrackingEnabled = true;
        }

        protected virtual void ClearNavigationProperties()
        {
            // Clear runs TrackableCollection.ClearItems, which removes items one at a time.
            // FixupDefOrderStep therefore nulls each step's TAKT_EINHEIT if it still points here,
            // and records every removal while tracking is on.
            DefOrderStep.Clear();
        }

        #endregion

        #endregion

        #region Association Fixup
    
        private void FixupDefOrderStep(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }

            if (e.NewItems != null)
            {
                // A multi-item change event is handled item by item with the same steps as a
                // single addition.
                foreach (DefOrderStep item in e.NewItems)
                {
                    // The back reference is set for every new item, tracked or not.
                    item.TAKT_EINHEIT = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        // An untracked item is started with StartTracking before its addition is
                        // recorded on this side.
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("DefOrderStep", item);
                    }
                }
            }

            if (e.OldItems != null)
            {
                foreach (DefOrderStep item in e.OldItems)
                {
                    // An item that already belongs to another TAKT_EINHEIT keeps its new parent.
                    if (ReferenceEquals(item.TAKT_EINHEIT, this))
                    {
                        item.TAKT_EINHEIT = null;
                    }
                    // The removal is recorded for this collection even when the item now points to
                    // another TAKT_EINHEIT.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("DefOrderStep", item);
                    }
                }
            }
        }

        #endregion
    }
}
