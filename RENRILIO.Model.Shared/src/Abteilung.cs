/*
 * Holds one department row as a serializable entity whose setters act only on a real value change.
 * Each such change writes the field, marks the shared ChangeTracker Modified unless it is Added or
 * Deleted, and raises PropertyChanged. A change of the key ID on a tracked entity that is not
 * Added is also logged in PrimaryKeyChangeInfos, which IsPrimaryKeyUpdated reads. A state change
 * to Deleted reaches ClearNavigationProperties, which has nothing to clear here. The
 * deserialization callbacks switch tracking on once all members are read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Core;
using System.Runtime.Serialization;

namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// Department or sub-department (Unterabteilung = true) that users and workstations belong to.
    /// Benutzer and BDEWORKSTATION point at ID; SortIndex gives the display order.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Abteilung : IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// The key-change dictionary starts empty, so IsPrimaryKeyUpdated reports false until a key
        /// property changes on a tracked entity.
        /// </summary>
        public Abteilung()
        {
            // Both the ID setter and IsPrimaryKeyUpdated still handle null here, because this
            // public data member can be replaced later.
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            // Only the entity set name is filled in, and UniqueKey holds no key values. Assigning
            // it raises no PropertyChanged and leaves the state alone.
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "Abteilung";
        }

        #region Primitive Properties
    
        [DataMember]
        public EntityKey UniqueKey
        {
            get;
            set;
        }

        [DataMember]
        public short ID
        {
            get { return _iD; }
            set
            {
                if (_iD != value)
                {
                    // Key changes are logged only for tracked entities that already exist; an Added
                    // entity has no stored key yet.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // Recreated if it was set to null, so logging a key change never fails on
                        // a missing dictionary.
                        if (PrimaryKeyChangeInfos == null) { PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>(); }
                        PrimaryKeyChangeInfo primarykeyChangeInfo = null;
                        // Example: a tracked, unchanged entity has ID 5. Setting 7 adds an entry
                        // with OriginalValue 5 and NewValue 7, and setting 9 then keeps
                        // OriginalValue 5 and makes NewValue 9. Setting 5 again leaves the entry
                        // with NewValue 5, so IsPrimaryKeyUpdated still returns true.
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
        private short _iD;
    
        [DataMember]
        public string Bezeichner
        {
            get { return _bezeichner; }
            set
            {
                // String != compares content, so assigning an equal string raises nothing, while
                // null and an empty string count as different.
                if (_bezeichner != value)
                {
                    _bezeichner = value;
                    OnPropertyChanged("Bezeichner");
                }
            }
        }
        private string _bezeichner;
    
        [DataMember]
        public string Number
        {
            get { return _number; }
            set
            {
                if (_number != value)
                {
                    _number = value;
                    OnPropertyChanged("Number");
                }
            }
        }
        private string _number;
    
        [DataMember]
        public Nullable<bool> Unterabteilung
        {
            get { return _unterabteilung; }
            set
            {
                // This is a lifted comparison on bool?: null to null is no change, but null to
                // false is one and marks the entity Modified.
                if (_unterabteilung != value)
                {
                    _unterabteilung = value;
                    OnPropertyChanged("Unterabteilung");
                }
            }
        }
        private Nullable<bool> _unterabteilung;
    
        [DataMember]
        public Nullable<int> SortIndex
        {
            get { return _sortIndex; }
            set
            {
                // Likewise null and 0 differ, so setting SortIndex 0 on an entity without one
                // counts as a change.
                if (_sortIndex != value)
                {
                    _sortIndex = value;
                    OnPropertyChanged("SortIndex");
                }
            }
        }
        private Nullable<int> _sortIndex;

        #endregion

        #region ExtendedProperties

        public bool IsPrimaryKeyUpdated()
        {
            // True once any entry exists, even if its NewValue equals its OriginalValue; false for
            // a null or empty dictionary.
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

        /// <summary>
        /// Subscribers reach this only through an INotifyPropertyChanged reference, since the event
        /// is implemented explicitly.
        /// </summary>
        private event PropertyChangedEventHandler _propertyChanged;
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

        /// <summary>
        /// Every primitive setter calls this after writing its field. It does not check
        /// ChangeTrackingEnabled, so the state becomes Modified even while tracking is off, and
        /// reading ChangeTracker creates the tracker if needed.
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
                // The old tracker is unhooked first, so a replaced tracker no longer reaches
                // ClearNavigationProperties. After assigning null, the next read creates a fresh
                // tracker.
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
            // Set before any member is read, so code that checks IsDeserializing can skip work on
            // values coming from the stream.
            IsDeserializing = true;
        }

        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Tracking starts once all members are read, so the values read are no changes.
            ChangeTracker.ChangeTrackingEnabled = true;
        }

        /// <summary>
        /// Empty, as this entity has no navigation properties; it is virtual, so a subclass can add
        /// its own clearing.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
        }

        #endregion

        #endregion
    }
}
