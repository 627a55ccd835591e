/*
 * An entity linking a Spalte and a Benutzer, with nullable visibility, width and position values,
 * that tracks its own changes and is serialized as a data contract. Scalar setters run
 * OnPropertyChanged, which turns Unchanged into Modified and raises PropertyChanged. The two
 * foreign key setters also record their old value and drop a navigation reference whose key no
 * longer matches. The Spalte and Benutzer setters call fixup methods that keep those objects'
 * Spaltenkonfiguration collections in step, copy their keys into ID_Spalte and ID_User, and record
 * the previous reference. While deserializing, fixups are skipped, and tracking is switched on
 * afterwards.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.Runtime.Serialization;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data.Entity.Core;
    using System.Linq;
    using System.Runtime.CompilerServices;
    
    [KnownType(typeof(Benutzer))]
    [KnownType(typeof(Spalte))]
    [DataContract(IsReference=true)]
    public partial class Spaltenkonfiguration : IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// Data contract deserialization does not run this constructor, so these defaults exist
        /// only on instances made with new; the ID setter re-creates the dictionary when it is
        /// null.
        /// </summary>
        public Spaltenkonfiguration()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "Spaltenkonfiguration";
        }

        #region Primitive Properties
    
        [DataMember()]
        public EntityKey UniqueKey { get; set; }

        /// <summary>
        /// Primary key. Once tracking is on and the state is not Added, each change is logged in
        /// PrimaryKeyChangeInfos: the first change stores the old value and later ones only move
        /// NewValue. Example: ID 5 set to 7, then to 9, leaves OriginalValue 5 and NewValue 9.
        /// While Added, nothing is logged.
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
        /// Foreign key to Spalte. The old value goes to RecordOriginalValue first; outside
        /// deserialization, a loaded Spalte whose ID differs from the new key is detached, so key
        /// and reference do not stay out of step.
        /// </summary>
        [DataMember()]
        public int ID_Spalte
        {
            get { return _iD_Spalte; }
            set
            {
                if (_iD_Spalte != value)
                {
                    ChangeTracker.RecordOriginalValue("ID_Spalte", _iD_Spalte);
                    if (!IsDeserializing)
                    {
                        if (Spalte != null && Spalte.ID != value)
                        {
                            // Setting Spalte to null runs FixupSpalte, which removes this object
                            // from the old Spalte's collection before the new key is stored.
                            Spalte = null;
                        }
                    }
                    _iD_Spalte = value;
                    OnPropertyChanged("ID_Spalte");
                }
            }
        }
        private int _iD_Spalte;
    
        /// <summary>
        /// Same steps as ID_Spalte, with the key compared against Benutzer.USERID.
        /// </summary>
        [DataMember()]
        public short ID_User
        {
            get { return _iD_User; }
            set
            {
                if (_iD_User != value)
                {
                    ChangeTracker.RecordOriginalValue("ID_User", _iD_User);
                    if (!IsDeserializing)
                    {
                        if (Benutzer != null && Benutzer.USERID != value)
                        {
                            Benutzer = null;
                        }
                    }
                    _iD_User = value;
                    OnPropertyChanged("ID_User");
                }
            }
        }
        private short _iD_User;
    
        /// <summary>
        /// The nullable comparison is lifted, so null to false counts as a change. No original
        /// value is recorded here; only the state moves to Modified.
        /// </summary>
        [DataMember()]
        public Nullable<bool> Sichtbar
        {
            get { return _sichtbar; }
            set
            {
                if (_sichtbar != value)
                {
                    _sichtbar = value;
                    OnPropertyChanged("Sichtbar");
                }
            }
        }
        private Nullable<bool> _sichtbar;
    
        [DataMember()]
        public Nullable<short> Breite
        {
            get { return _breite; }
            set
            {
                if (_breite != value)
                {
                    _breite = value;
                    OnPropertyChanged("Breite");
                }
            }
        }
        private Nullable<short> _breite;
    
        [DataMember()]
        public Nullable<short> Position
        {
            get { return _position; }
            set
            {
                if (_position != value)
                {
                    _position = value;
                    OnPropertyChanged("Position");
                }
            }
        }
        private Nullable<short> _position;

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// Compared by reference, so another object with equal data still counts as a change.
        /// FixupSpalte does the bookkeeping; the notification leaves the state alone.
        /// </summary>
        [DataMember()]
        public Spalte Spalte
        {
            get { return _spalte; }
            set
            {
                if (!ReferenceEquals(_spalte, value))
                {
                    var previousValue = _spalte;
                    _spalte = value;
                    FixupSpalte(previousValue);
                    OnNavigationPropertyChanged("Spalte");
                }
            }
        }
        private Spalte _spalte;
    
        /// <summary>
        /// Mirror of Spalte, handled by FixupBenutzer.
        /// </summary>
        [DataMember()]
        public Benutzer Benutzer
        {
            get { return _benutzer; }
            set
            {
                if (!ReferenceEquals(_benutzer, value))
                {
                    var previousValue = _benutzer;
                    _benutzer = value;
                    FixupBenutzer(previousValue);
                    OnNavigationPropertyChanged("Benutzer");
                }
            }
        }
        private Benutzer _benutzer;

        #endregion
        #region PrimaryKeyUpdatedCode
        /// <summary>
        /// True once the ID setter has stored at least one record; false for a null or empty
        /// dictionary.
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
        /// Unchanged or Modified become Modified; Added and Deleted are kept, so a new entity
        /// edited before saving stays Added. The event is raised in every case.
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
        /// Navigation changes are recorded by the fixup methods instead of through the state.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    
        /// <summary>
        /// Explicit implementation, reached only through an INotifyPropertyChanged reference. The
        /// delegate field has no DataMember, so handlers are not serialized.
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
        /// Created lazily with HandleObjectStateChanging attached. The setter moves that handler
        /// from the old tracker to the new one; after setting null, the next read creates a fresh
        /// tracker.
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
        /// A switch to Deleted clears both references, which through the fixups removes this object
        /// from the Spalte and Benutzer collections; ID_Spalte and ID_User keep their values.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
        /// <summary>
        /// When attached to another tracker's ObjectStateChanging, a new state of Deleted there
        /// marks this object Deleted too; MarkAsDeleted also turns tracking on.
        /// </summary>
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }
        /// <summary>
        /// True only between the OnDeserializing and OnDeserialized callbacks. While set, the
        /// foreign key setters skip the reference check and the fixups return at once, since the
        /// other side of a link may not be read yet.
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
        /// Tracking is switched on at the end, so later edits are recorded.
        /// </summary>
        [OnDeserialized()]
        public void OnDeserializedMethod(StreamingContext context)
        {
           IsDeserializing = false;
           ChangeTracker.ChangeTrackingEnabled = true;
        }
        protected virtual void ClearNavigationProperties()
        {
            Spalte = null;
            Benutzer = null;
        }

        #endregion
        #region Association Fixup
    
        /// <summary>
        /// Removes this object from the old Spalte's collection, adds it to the new one if missing,
        /// and copies Spalte.ID into ID_Spalte; that setter then sees matching IDs and does not
        /// null the reference again.
        /// </summary>
        private void FixupSpalte(Spalte previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
            if (previousValue != null && previousValue.Spaltenkonfiguration.Contains(this))
            {
                previousValue.Spaltenkonfiguration.Remove(this);
            }
    
            if (Spalte != null)
            {
                if (!Spalte.Spaltenkonfiguration.Contains(this))
                {
                    Spalte.Spaltenkonfiguration.Add(this);
                }
                ID_Spalte = Spalte.ID;
            }
            // If the stored original equals the new reference, the link was set back and the entry
            // is dropped; otherwise the previous reference goes to RecordOriginalValue. Example:
            // with A stored as original, changing B back to A removes the entry.
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("Spalte")
                    && (ChangeTracker.OriginalValues["Spalte"] == Spalte))
                {
                    ChangeTracker.OriginalValues.Remove("Spalte");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Spalte", previousValue);
                }
                // StartTracking without isNew marks the related Spalte Unchanged and enables its
                // tracking.
                if (Spalte != null && !Spalte.ChangeTracker.ChangeTrackingEnabled)
                {
                    Spalte.StartTracking();
                }
            }
        }
    
        /// <summary>
        /// Same steps as FixupSpalte, copying USERID into ID_User.
        /// </summary>
        private void FixupBenutzer(Benutzer previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
            if (previousValue != null && previousValue.Spaltenkonfiguration.Contains(this))
            {
                previousValue.Spaltenkonfiguration.Remove(this);
            }
    
            if (Benutzer != null)
            {
                if (!Benutzer.Spaltenkonfiguration.Contains(this))
                {
                    Benutzer.Spaltenkonfiguration.Add(this);
                }
                ID_User = Benutzer.USERID;
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("Benutzer")
                    && (ChangeTracker.OriginalValues["Benutzer"] == Benutzer))
                {
                    ChangeTracker.OriginalValues.Remove("Benutzer");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Benutzer", previousValue);
                }
                if (Benutzer != null && !Benutzer.ChangeTracker.ChangeTrackingEnabled)
                {
                    Benutzer.StartTracking();
                }
            }
        }

        #endregion

    }
}
