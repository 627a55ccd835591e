/*
 * Implements a self-tracking column entity linked to one Tabellen and to a collection of
 * Spaltenkonfiguration items. Setters update fields, mark the tracker Modified through
 * OnPropertyChanged, and record ID key changes in PrimaryKeyChangeInfos. The foreign key
 * ID_Tabelle and the Tabellen reference are kept consistent in both directions: FixupTabellen
 * moves this column between tables' Spalte collections and copies the table ID. Each configuration
 * in the collection subscribes its HandleCascadeDelete to this column's tracker, so deleting the
 * column marks its configurations deleted. The deserialization callbacks suspend all fixup until
 * data is loaded and then enable tracking.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.ComponentModel;
    using System.Data.Entity.Core;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [DataContract(IsReference=true)]
    [KnownType(typeof(Spaltenkonfiguration))]
    [KnownType(typeof(Tabellen))]
    public class Spalte: IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        #region Primitive Properties
    
        [DataMember()]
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
                    // Key changes are logged only when tracking is on and the entity is not Added.
                    // A repeated change keeps the first OriginalValue: 1 → 2 → 3 stores Original
                    // 1, New 3.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }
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
        private int _iD;
    
        [DataMember()]
        public string Spaltenname
        {
            get
            {
                return _spaltenname;
            }
            set
            {
                if (_spaltenname != value)
                {
                    _spaltenname = value;
                    OnPropertyChanged("Spaltenname");
                }
            }
        }
        private string _spaltenname;
    
        [DataMember()]
        public int ID_Tabelle
        {
            get
            {
                return _iD_Tabelle;
            }
            set
            {
                if (_iD_Tabelle != value)
                {
                    // The old key value is handed to the tracker before the field changes, so the
                    // previous foreign key can still be looked up.
                    ChangeTracker.RecordOriginalValue("ID_Tabelle", _iD_Tabelle);
                    // A loaded Tabellen whose ID no longer matches is dropped so the key and the
                    // reference cannot disagree. For example, Tabellen.ID 3 with ID_Tabelle set to
                    // 4 nulls Tabellen, and FixupTabellen then removes this column from table 3's
                    // Spalte. This is skipped during deserialization, when members arrive in no
                    // set order.
                    if (!IsDeserializing)
                    {
                        if (Tabellen != null && Tabellen.ID != value)
                        {
                            Tabellen = null;
                        }
                    }
                    _iD_Tabelle = value;
                    OnPropertyChanged("ID_Tabelle");
                }
            }
        }
        private int _iD_Tabelle;
    
        /// <summary>
        /// Values are stored as given, with no range check on the index.
        /// </summary>
        [DataMember()]
        public short Spaltenindex
        {
            get
            {
                return _spaltenindex;
            }
            set
            {
                if (_spaltenindex != value)
                {
                    _spaltenindex = value;
                    OnPropertyChanged("Spaltenindex");
                }
            }
        }
        private short _spaltenindex;
    
        [DataMember()]
        public Nullable<int> ID_Text
        {
            get
            {
                return _iD_Text;
            }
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
    
        [DataMember()]
        public Nullable<int> ID_Kurztext
        {
            get
            {
                return _iD_Kurztext;
            }
            set
            {
                if (_iD_Kurztext != value)
                {
                    _iD_Kurztext = value;
                    OnPropertyChanged("ID_Kurztext");
                }
            }
        }
        private Nullable<int> _iD_Kurztext;
    
        [DataMember()]
        public bool Konfigurierbar
        {
            get
            {
                return _konfigurierbar;
            }
            set
            {
                if (_konfigurierbar != value)
                {
                    _konfigurierbar = value;
                    OnPropertyChanged("Konfigurierbar");
                }
            }
        }
        private bool _konfigurierbar;
    
        [DataMember()]
        public Nullable<short> DefaultBreite
        {
            get
            {
                return _defaultBreite;
            }
            set
            {
                if (_defaultBreite != value)
                {
                    _defaultBreite = value;
                    OnPropertyChanged("DefaultBreite");
                }
            }
        }
        private Nullable<short> _defaultBreite;
    
        [DataMember()]
        public bool Sichtbar
        {
            get
            {
                return _sichtbar;
            }
            set
            {
                if (_sichtbar != value)
                {
                    _sichtbar = value;
                    OnPropertyChanged("Sichtbar");
                }
            }
        }
        private bool _sichtbar;

        #endregion
    
        #region Navigation Properties
    
        [DataMember()]
        public Tabellen Tabellen
        {
            get
            {
                return _tabellen;
            }
            set
            {
                if (!ReferenceEquals(_tabellen, value))
                {
                    // The old reference is kept so FixupTabellen can detach this column from the
                    // table it leaves.
                    var previousValue = _tabellen;
                    _tabellen = value;
                    FixupTabellen(previousValue);
                    OnNavigationPropertyChanged("Tabellen");
                }
            }
        }
        private Tabellen _tabellen;
    
        [DataMember()]
        public TrackableCollection<Spaltenkonfiguration> Spaltenkonfiguration
        {
            get
            {
                if (_spaltenkonfiguration == null)
                {
                    _spaltenkonfiguration = new TrackableCollection<Spaltenkonfiguration>();
                    _spaltenkonfiguration.CollectionChanged += FixupSpaltenkonfiguration;
                }
                return _spaltenkonfiguration;
            }
            set
            {
                if (!ReferenceEquals(_spaltenkonfiguration,value))
                {
                    // Replacing the collection raises no change events for its items, so the swap
                    // is refused while tracking is on.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    // Rewiring is per item: each configuration in the outgoing collection has its
                    // cascade handler removed from this tracker, and each configuration in the
                    // incoming collection has it added. This keeps cascade deletion limited to the
                    // current items.
                    if (_spaltenkonfiguration != null)
                    {
                        _spaltenkonfiguration.CollectionChanged -= FixupSpaltenkonfiguration;
                        foreach (var item in _spaltenkonfiguration)
                        {
                            ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                        }
                    }
                    _spaltenkonfiguration = value;
                    if (_spaltenkonfiguration != null)
                    {
                        _spaltenkonfiguration.CollectionChanged += FixupSpaltenkonfiguration;
                        foreach (var item in _spaltenkonfiguration)
                        {
                            ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                        }
                    }
                    OnNavigationPropertyChanged("Spaltenkonfiguration");
                }
            }
        }
        private TrackableCollection<Spaltenkonfiguration> _spaltenkonfiguration;

        #endregion
        #region Foreign Keys

        /// <summary>
        /// Starts with an empty key-change dictionary and an EntityKey that names only the set.
        /// </summary>
        public Spalte()
        {
            this.PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
            this.UniqueKey = new System.Data.Entity.Core.EntityKey() { EntitySetName = "Spalte" };
        }
        
        public bool IsPrimaryKeyUpdated()
        {
            return this.PrimaryKeyChangeInfos != null && this.PrimaryKeyChangeInfos.Count > 0;
        }
        
        [DataMember()]
        public System.Data.Entity.Core.EntityKey UniqueKey { get; set; }

        [DataMember()]
        public System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

        #endregion

        #region ChangeTracking
    
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Unchanged or Modified becomes Modified. Added and Deleted are kept as they are.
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
        /// Notifies listeners only. Changes to the reference or collection are recorded by the
        /// fixup methods instead.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    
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
    
        [DataMember()]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // The tracker is created on first access, with the deletion handler attached, so
                // clearing navigations on delete works even with a fresh tracker.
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
    
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            // When the column moves to Deleted, ClearNavigationProperties detaches it from its
            // table and empties its configurations.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
        #endregion

        #region Association Fixup

        /// <summary>
        /// Can be attached to another tracker's ObjectStateChanging, in the same way this class
        /// attaches each configuration's handler to its own tracker. When that tracker changes to
        /// Deleted, this column is passed to MarkAsDeleted.
        /// </summary>
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }

        #endregion

        #region Serialization Methods
    
        [OnDeserializing()]
        public void OnDeserializingMethod(StreamingContext context)
        {
            // Set before members are read so both fixup methods return early, and so the
            // ID_Tabelle setter does not drop Tabellen over a half-loaded key.
            IsDeserializing = true;
        }
    
        [OnDeserialized()]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Tracking is enabled only after loading, so the loaded state is not itself recorded
            // as edits.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    
        protected bool IsDeserializing { get; private set; }

        #endregion
    
        #region Fixup Methods

        private void FixupTabellen(Tabellen previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
            // The column leaves the old table's Spalte list first, so it never sits in two tables'
            // lists at once.
            if (previousValue != null && previousValue.Spalte.Contains(this))
            {
                previousValue.Spalte.Remove(this);
            }
            if (Tabellen != null)
            {
                // The Contains check prevents a duplicate entry if the table already holds this
                // column.
                if (!Tabellen.Spalte.Contains(this))
                {
                    Tabellen.Spalte.Add(this);
                }
                // The key is copied from the table. Because Tabellen.ID now equals the value, the
                // ID_Tabelle setter keeps the reference instead of nulling it.
                ID_Tabelle = Tabellen.ID;
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // If the reference returns to its recorded original, that entry is removed, so A →
                // B → A leaves no pending change. Any other switch passes previousValue to
                // RecordOriginalValue.
                if (ChangeTracker.OriginalValues.ContainsKey("Tabellen")
                    && (ChangeTracker.OriginalValues["Tabellen"] == Tabellen))
                {
                    ChangeTracker.OriginalValues.Remove("Tabellen");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Tabellen", previousValue);
                }
                // A newly linked table is put under tracking too, so the tracked graph stays
                // connected.
                if (Tabellen != null && !Tabellen.ChangeTracker.ChangeTrackingEnabled)
                {
                    Tabellen.StartTracking();
                }
            }
        }

        private void FixupSpaltenkonfiguration(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
            if (e.NewItems != null)
            {
                // Each added configuration is pointed at this column. When the column is tracked,
                // the configuration starts tracking and the addition is logged.
                foreach (Spaltenkonfiguration item in e.NewItems)
                {
                    item.Spalte = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Spaltenkonfiguration", item);
                    }
                    // The cascade handler is attached whether or not tracking is on, so deleting
                    // the column later still marks this configuration deleted.
                    ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                }
            }
            if (e.OldItems != null)
            {
                foreach (Spaltenkonfiguration item in e.OldItems)
                {
                    // The back-reference is cleared only if it still points here, so a
                    // configuration moved to another column keeps its new owner.
                    if (ReferenceEquals(item.Spalte, this))
                    {
                        item.Spalte = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Spaltenkonfiguration", item);
                    }
                    // Removed items stop listening, so deleting this column no longer cascades to
                    // them.
                    ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                }
            }
        }

        #endregion

        protected virtual void ClearNavigationProperties()
        {
            // Setting Tabellen to null runs FixupTabellen, which removes the column from its
            // table. Clear then raises removals that unhook each configuration's cascade handler.
            Tabellen = null;
            Spaltenkonfiguration.Clear();
        }
    }
}
