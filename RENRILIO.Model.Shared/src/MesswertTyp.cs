/*
 * Holds a measured-value type as a self-tracking entity with an integer key and a comment text.
 * Each setter ignores unchanged values, writes the field and calls OnPropertyChanged, which sets
 * the lazily created ChangeTracker to Modified and then raises PropertyChanged. The ID setter also
 * logs key changes in PrimaryKeyChangeInfos, which IsPrimaryKeyUpdated reads. The tracker's
 * state-changing event routes a delete to ClearNavigationProperties. The serialization callbacks
 * set IsDeserializing while members are read and switch tracking on at the end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Core;
using System.Runtime.Serialization;

namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// Type of a measured value ([PDE].MesswertTyp), referenced by MesswertDefinition and the
    /// measurement mappings.
    /// </summary>
    [DataContract(IsReference = true)]
    public class MesswertTyp : IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// The key-change dictionary starts empty, so IsPrimaryKeyUpdated reports false until a key
        /// property changes on a tracked entity.
        /// </summary>
        public MesswertTyp()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            // Only the entity set name is filled in; the key values stay unset here.
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "MesswertTyp";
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
                        // A serializer does not run the constructor and the setter is public, so
                        // the dictionary may be null here.
                        if (PrimaryKeyChangeInfos == null) { PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>(); }
                        PrimaryKeyChangeInfo primarykeyChangeInfo = null;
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
                        // Changing 5 to 7 to 9 records original 5 and new 9; setting it back to 5
                        // keeps the entry with NewValue 5.
                        primarykeyChangeInfo.NewValue = value;
                    }
                    // The field is written only after the record, so OriginalValue above still
                    // reads the old key.
                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        [DataMember]
        public string Kommentar
        {
            get { return _kommentar; }
            set
            {
                if (_kommentar != value)
                {
                    _kommentar = value;
                    OnPropertyChanged("Kommentar");
                }
            }
        }
        private string _kommentar;

        #endregion

        #region ExtendedProperties

        public bool IsPrimaryKeyUpdated()
        {
            // A null dictionary reports false; any entry counts, even for a key set back to its
            // original value.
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
        /// <summary>
        /// The event is implemented explicitly, so subscribers reach it only through the
        /// INotifyPropertyChanged interface.
        /// </summary>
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
                // The tracker ignores this assignment unless tracking is enabled, so values set
                // before tracking starts leave the state as it was.
                ChangeTracker.State = ObjectState.Modified;
            }
            if (_propertyChanged != null)
            {
                // The event fires after the state update, so handlers already see Modified.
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
                if (_changeTracker != null)
                {
                    // The handler is moved from the old tracker to the new one, so a replaced
                    // tracker no longer calls this entity.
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
        /// The tracker raises ObjectStateChanging before it stores the new state, so this handler
        /// runs while the old state is still in place.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        /// <summary>
        /// True only between the OnDeserializing and OnDeserialized callbacks below.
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

        /// <summary>
        /// This entity has no navigation properties, so a delete clears nothing unless a derived
        /// class overrides this method.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
        }

        #endregion

        #endregion
    }
}
