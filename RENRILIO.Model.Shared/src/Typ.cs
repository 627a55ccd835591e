/*
 * Holds one resource type row as a self-tracking, data contract serializable entity. The row has a
 * name, prefix, display position, icon bytes and a nullable foreign key to a Typenaufbau, together
 * with the matching navigation reference. The key and the reference are kept in step from both
 * sides. Setting ID_Typenaufbau drops a loaded Typenaufbau whose ID differs. Setting Typenaufbau
 * runs FixupTypenaufbau, which copies the reference's ID into the key and hands the previous
 * reference to the tracker. Primitive setters go through OnPropertyChanged and mark the entity
 * Modified; the navigation setter only raises PropertyChanged, and the state change comes through
 * the key that the fixup sets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Core;
using System.Runtime.Serialization;

namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// Resource type ([RM].Typ) with its icon and display position; ID_Typenaufbau points at
    /// the type structure it belongs to.
    /// </summary>
    [KnownType(typeof(Typenaufbau))]
    [DataContract(IsReference = true)]
    public class Typ : IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// The key-change dictionary starts empty, so IsPrimaryKeyUpdated reports false until a key
        /// property changes on a tracked entity.
        /// </summary>
        public Typ()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new EntityKey();
            // Only the entity set name is filled in; the ID setter does not update UniqueKey.
            UniqueKey.EntitySetName = "Typ";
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
                        // Worked case on a tracked, Unchanged Typ: changing ID from 2 to 6 records
                        // OriginalValue 2 and NewValue 6. A later change to 8 keeps 2 and
                        // overwrites NewValue.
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
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        private string _name;
    
        [DataMember]
        public string Praefix
        {
            get { return _praefix; }
            set
            {
                if (_praefix != value)
                {
                    _praefix = value;
                    OnPropertyChanged("Praefix");
                }
            }
        }
        private string _praefix;
    
        [DataMember]
        public Nullable<int> Position
        {
            get { return _position; }
            set
            {
                // This is a lifted int? comparison: null and 0 are different values, so clearing a
                // position of 0 counts as a change.
                if (_position != value)
                {
                    _position = value;
                    OnPropertyChanged("Position");
                }
            }
        }
        private Nullable<int> _position;
    
        [DataMember]
        public byte[] Icon
        {
            get { return _icon; }
            set
            {
                // On byte[], != compares references. A new array with the same bytes therefore
                // marks the entity Modified, while changing bytes inside the current array raises
                // nothing.
                if (_icon != value)
                {
                    _icon = value;
                    OnPropertyChanged("Icon");
                }
            }
        }
        private byte[] _icon;
    
        [DataMember]
        public Nullable<int> ID_Typenaufbau
        {
            get { return _iD_Typenaufbau; }
            set
            {
                if (_iD_Typenaufbau != value)
                {
                    // The old key is handed to the tracker before it is overwritten.
                    ChangeTracker.RecordOriginalValue("ID_Typenaufbau", _iD_Typenaufbau);
                    // Skipped while deserializing, since the reference may arrive before the key.
                    if (!IsDeserializing)
                    {
                        // A loaded Typenaufbau that no longer matches the key is dropped.
                        if (Typenaufbau != null && Typenaufbau.ID != value)
                        {
                            // Worked case: with a loaded Typenaufbau of ID 3 and key 3, setting 4
                            // records 3 and clears the reference. That fixup sets the key to null
                            // through this same setter, and then the outer call writes 4, so the
                            // key ends at 4 with no reference.
                            Typenaufbau = null;
                        }
                    }
                    _iD_Typenaufbau = value;
                    OnPropertyChanged("ID_Typenaufbau");
                }
            }
        }
        private Nullable<int> _iD_Typenaufbau;

        #endregion

        #region Navigation Properties
    
        [DataMember]
        public Typenaufbau Typenaufbau
        {
            get { return _typenaufbau; }
            set
            {
                // ReferenceEquals is used, so a distinct instance with the same ID still counts as
                // a new reference.
                if (!ReferenceEquals(_typenaufbau, value))
                {
                    var previousValue = _typenaufbau;
                    _typenaufbau = value;
                    // The fixup runs before the notification, so listeners of Typenaufbau already
                    // see the updated ID_Typenaufbau.
                    FixupTypenaufbau(previousValue);
                    OnNavigationPropertyChanged("Typenaufbau");
                }
            }
        }
        private Typenaufbau _typenaufbau;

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
                // replaced tracker still triggers the Deleted cleanup.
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
            // On Deleted the reference is cleared, and outside deserialization the fixup then sets
            // ID_Typenaufbau to null as well.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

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
            Typenaufbau = null;
        }

        #endregion

        #endregion

        #region Association Fixup
    
        /// <summary>
        /// Worked case: setting the reference to a Typenaufbau with ID 9 writes 9 into the key. The
        /// key setter sees Typenaufbau.ID equal to 9 and keeps the reference.
        /// </summary>
        private void FixupTypenaufbau(Typenaufbau previousValue, bool skipKeys = false)
        {
            if (IsDeserializing)
            {
                return;
            }

            if (Typenaufbau != null)
            {
                // Keeps the foreign key equal to the new reference.
                ID_Typenaufbau = Typenaufbau.ID;
            }
            else if (!skipKeys)
            {
                ID_Typenaufbau = null;
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Setting the reference back to its original value removes the entry.
                if (ChangeTracker.OriginalValues.ContainsKey("Typenaufbau")
                    && (ChangeTracker.OriginalValues["Typenaufbau"] == Typenaufbau))
                {
                    ChangeTracker.OriginalValues.Remove("Typenaufbau");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Typenaufbau", previousValue);
                }
                // A newly assigned, untracked Typenaufbau is pulled into tracking along with this
                // Typ.
                if (Typenaufbau != null && !Typenaufbau.ChangeTracker.ChangeTrackingEnabled)
                {
                    Typenaufbau.StartTracking();
                }
            }
        }

        #endregion
    }
}
