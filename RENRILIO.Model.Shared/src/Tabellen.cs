/*
 * An entity with a name and an optional text ID that owns a collection of Spalte objects, tracks
 * its own changes and is serialized as a data contract. Scalar setters follow the usual state
 * rule: edits turn Unchanged into Modified. Changes to the Spalte collection raise
 * CollectionChanged into FixupSpalte, which sets or clears each item's Tabellen link, records the
 * change while tracking, and attaches or detaches the item's HandleCascadeDelete on this entity's
 * tracker. When this entity becomes Deleted, the collection is cleared, and attached items are
 * marked Deleted through their handlers.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.Runtime.Serialization;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data.Entity.Core;
    using System.Runtime.CompilerServices;
    
    [KnownType(typeof(Spalte))]
    [DataContract(IsReference=true)]
    public partial class Tabellen : IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// Defaults that exist only on instances made with new; deserialization skips them.
        /// </summary>
        public Tabellen()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "Tabellen";
        }

        #region Primitive Properties
    
        [DataMember()]
        public EntityKey UniqueKey { get; set; }

        /// <summary>
        /// Primary key. After tracking starts and outside Added, the first change keeps the old ID
        /// and later changes only move NewValue.
        /// </summary>
        [DataMember()]
        public int ID
        {
            get { return _iD; }
            set
            {
                if (_iD != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null) PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
        
                        PrimaryKeyChangeInfo info = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                        {
                            info = PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {
                            info = new PrimaryKeyChangeInfo();
                            info.PropertyName = "ID";
                            info.OriginalValue = _iD;
                            PrimaryKeyChangeInfos.Add("ID", info);
                        }
        
                        info.NewValue = value;
        
                    }
                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        /// <summary>
        /// Strings compare by value; null to empty string counts as a change.
        /// </summary>
        [DataMember()]
        public string Tabellenname
        {
            get { return _tabellenname; }
            set
            {
                if (_tabellenname != value)
                {
                    _tabellenname = value;
                    OnPropertyChanged("Tabellenname");
                }
            }
        }
        private string _tabellenname;
    
        /// <summary>
        /// A plain nullable value with no navigation link or original value record; only the state
        /// changes.
        /// </summary>
        [DataMember()]
        public Nullable<int> ID_Text
        {
            get { return _iD_Text; }
            set
            {
                if (_iD_Text != value)
                {
                    _iD_Text = value;
                    OnPropertyChanged("ID_Text");
                }
            }
        }
        private Nullable<int> _iD_Text;

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// The getter creates the collection on first read and hooks FixupSpalte, so items added
        /// later are linked and tracked.
        /// </summary>
        [DataMember()]
        public TrackableCollection<Spalte> Spalte
        {
            get
            {
                if (_spalte == null)
                {
                    _spalte = new TrackableCollection<Spalte>();
                    _spalte.CollectionChanged += FixupSpalte;
                }
                return _spalte;
            }
            // Replacing the collection is allowed only while tracking is off, because the swap
            // raises no collection events. The new items get no Tabellen link and no recorded
            // addition; only the cascade-delete handlers move from the old items to the new ones.
            set
            {
                if (!ReferenceEquals(_spalte, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    if (_spalte != null)
                    {
                        _spalte.CollectionChanged -= FixupSpalte;
                        foreach (var entity in _spalte)
                        {
                            ChangeTracker.ObjectStateChanging -= entity.HandleCascadeDelete;
                        }
                    }
                    _spalte = value;
                    if (_spalte != null)
                    {
                        _spalte.CollectionChanged += FixupSpalte;
                        foreach (var entity in _spalte)
                        {
                            ChangeTracker.ObjectStateChanging += entity.HandleCascadeDelete;
                        }
                    }
                    OnNavigationPropertyChanged("Spalte");
                }
            }
        }
        private TrackableCollection<Spalte> _spalte;

        #endregion
        #region PrimaryKeyUpdatedCode
        /// <summary>
        /// True after at least one primary key change record.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
        }
        [DataMember()]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
        #endregion

        #region ChangeTracking
    
        /// <summary>
        /// Unchanged or Modified become Modified; Added and Deleted stay as they are.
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
        /// Raises the event without changing state; collection changes are recorded in FixupSpalte.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    
        /// <summary>
        /// Explicit interface event; the delegate field is not a DataMember, so handlers are not
        /// serialized.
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
        private PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// Created on first read with HandleObjectStateChanging attached; the setter moves that
        /// handler to the new tracker.
        /// </summary>
        [DataMember()]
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
        private ObjectChangeTracker _changeTracker;
    
        /// <summary>
        /// A new state of Deleted empties the Spalte collection; removals the collection reports
        /// then pass through FixupSpalte like any other removal.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
        /// <summary>
        /// Set only between the two serialization callbacks. While set, FixupSpalte returns at
        /// once, so items added during reading are neither relinked nor recorded.
        /// </summary>
        private bool _isDeserializing;
        protected bool IsDeserializing
        {
            get { return _isDeserializing; }
            private set { _isDeserializing = value; }
        }
        [OnDeserializing()]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }

        /// <summary>
        /// Turns tracking on once all members are read, so later edits are recorded.
        /// </summary>
        [OnDeserialized()]
        public void OnDeserializedMethod(StreamingContext context)
        {
           IsDeserializing = false;
           ChangeTracker.ChangeTrackingEnabled = true;
        }
        protected virtual void ClearNavigationProperties()
        {
            Spalte.Clear();
        }

        #endregion
        #region Association Fixup
    
        /// <summary>
        /// Handles both item lists of a change; a replace carries both, and new items are handled
        /// first.
        /// </summary>
        private void FixupSpalte(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
            if (e.NewItems != null)
            {
                foreach (Spalte item in e.NewItems)
                {
                    // The back-reference is set on every added item, whether or not tracking is
                    // on.
                    item.Tabellen = this;
                    // While tracking, an untracked item is started as Unchanged before its
                    // addition is recorded.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Spalte", item);
                    }
                    // Attached regardless of tracking, so deleting this entity can mark the item
                    // Deleted.
                    ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                }
            }
            if (e.OldItems != null)
            {
                foreach (Spalte item in e.OldItems)
                {
                    // Clears the back-reference only if it still points here, so an item already
                    // moved to another Tabellen keeps that link.
                    if (ReferenceEquals(item.Tabellen, this))
                    {
                        item.Tabellen = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Spalte", item);
                    }
                    // Detached so a later deletion of this entity no longer reaches the removed
                    // item.
                    ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                }
            }
        }

        #endregion

    }
}
