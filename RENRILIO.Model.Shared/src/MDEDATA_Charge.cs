/*
 * Holds one charge record, keyed by ID and Position, as a self-tracking entity that can be
 * serialized through data contracts. Each setter compares the new value with its field, stores it,
 * then calls OnPropertyChanged. OnPropertyChanged marks the ChangeTracker Modified and raises
 * PropertyChanged. The two key setters also record the first original value and the latest new
 * value in PrimaryKeyChangeInfos, which IsPrimaryKeyUpdated reads. Moving the tracker to Deleted
 * clears navigation properties, and finishing deserialization switches tracking on.
 */
using RENRILIO.Model.Shared;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;

namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// IsReference makes the data contract serializer keep object identity, so an entity reached
    /// twice in a graph is written once and shared on read.
    /// </summary>
    [DataContract(IsReference = true)]
    public class MDEDATA_Charge: IObjectWithChangeTracker,INotifyPropertyChanged,IBDEEntity, IPrimaryKeyUpdated
    {
        #region Primitive Properties
        [DataMember]
        public int ID
        {
            get { return _iD; }
            set
            {
                PrimaryKeyChangeInfo primaryKeyChangeInfo;

                if (_iD != value)
                {
                    // Key history is kept only while tracking is enabled; otherwise the value is
                    // simply stored and the event raised.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        // An entity in the Added state records no key change, so its new key is
                        // taken as it stands.
                        if (ChangeTracker.State != ObjectState.Added)
                        {
                            // The dictionary is a public, serialized property and may arrive null,
                            // so it is recreated before use.
                            if (this.PrimaryKeyChangeInfos == null)
                            {
                                this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                            }

                            primaryKeyChangeInfo = null;

                            // An existing entry is reused so OriginalValue keeps the first value
                            // seen: ID 5 changed to 7 then 9 gives Original 5, New 9. Setting it
                            // back to 5 leaves Original 5, New 5, which still counts as updated.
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
                        
                    }
                    
                    // Reading ChangeTracker above creates a tracker if none exists, so the first
                    // key change on a fresh entity also creates one.
                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        [DataMember]
        public int Position
        {
            get { return _position; }
            set
            {
                PrimaryKeyChangeInfo primaryKeyChangeInfo;

                // Position follows the same rules as ID but under its own "Position" entry, so
                // each key part keeps separate history.
                if (_position != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (ChangeTracker.State != ObjectState.Added)
                        {
                            if (this.PrimaryKeyChangeInfos == null)
                            {
                                this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                            }

                            primaryKeyChangeInfo = null;

                            if (this.PrimaryKeyChangeInfos.ContainsKey("Position"))
                            {
                                primaryKeyChangeInfo = this.PrimaryKeyChangeInfos["Position"];
                            }
                            else
                            {
                                primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                                primaryKeyChangeInfo.PropertyName = "Position";
                                primaryKeyChangeInfo.OriginalValue = _position;
                                this.PrimaryKeyChangeInfos.Add("Position", primaryKeyChangeInfo);
                            }
                            
                            primaryKeyChangeInfo.NewValue = value;
                        }
                        
                    }
                    
                    _position = value;
                    OnPropertyChanged("Position");
                }
            }
        }
        private int _position;
    
        [DataMember]
        public string Charge
        {
            get { return _charge; }
            set
            {
                // Strings compare by value here, so assigning an equal string, or null over null,
                // raises nothing and leaves the state alone.
                if (_charge != value)
                {
                    _charge = value;
                    OnPropertyChanged("Charge");
                }
            }
        }
        private string _charge;
    
        [DataMember]
        public Nullable<int> Position_Component
        {
            get { return _position_Component; }
            set
            {
                // Lifted nullable comparison: null against null is equal, but null against 0
                // differs and does raise the change.
                if (_position_Component != value)
                {
                    _position_Component = value;
                    OnPropertyChanged("Position_Component");
                }
            }
        }
        private Nullable<int> _position_Component;
    
        [DataMember]
        public Nullable<int> ID_Component
        {
            get { return _iD_Component; }
            set
            {
                if (_iD_Component != value)
                {
                    _iD_Component = value;
                    OnPropertyChanged("ID_Component");
                }
            }
        }
        private Nullable<int> _iD_Component;

        public bool IsPrimaryKeyUpdated()
        {
            // True once either key property has changed while tracked; a null or empty dictionary
            // gives false.
            return this.PrimaryKeyChangeInfos!=null && this.PrimaryKeyChangeInfos.Count>0;
        }

        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos
        {
            get;
            set;
        }


        #endregion

        /// <summary>
        /// UniqueKey starts with only its entity set name filled in.
        /// </summary>
        public MDEDATA_Charge()
        {
            this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            this.UniqueKey = new EntityKey();
            this.UniqueKey.EntitySetName = "MDEDATA_Charge";
        }

        [DataMember]
        public EntityKey UniqueKey
        {
            get;
            set;
        }

        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Unchanged becomes Modified, while Added and Deleted are kept so an insert or delete
            // is not turned into an update.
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
        /// Navigation changes notify listeners without altering the tracked state.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Implemented explicitly, so callers subscribe through an INotifyPropertyChanged
        /// reference.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }
        private event PropertyChangedEventHandler _propertyChanged;

        #endregion

        #region ChangeTracking
        
        #region ObjectState
        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // Created lazily and hooked to state changes, so Deleted handling works even when
                // no tracker was assigned.
                if(_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // The old tracker is unhooked first so it can no longer clear this entity's
                // navigations; setting null makes the next get create a fresh tracker.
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

        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            // Only a move to Deleted clears navigations; other state changes are ignored.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
        #endregion
        
        #region Extension Methods

        /// <summary>
        /// Property to determine if new runtime object is still deserializing
        /// </summary>
        protected bool IsDeserializing { get; private set; }

        /// <summary>
        /// Deserialization method that marks the entity as deserializing.
        /// </summary>
        /// <param name="context"></param>
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            // Raised before any members are read, so the flag is set while setters run during
            // deserialization.
            IsDeserializing = true;
        }

        /// <summary>
        /// Deserialization method to turn on ChangeTracking.
        /// </summary>
        /// <param name="context"></param>
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Tracking is enabled only after all members are restored, so restored key values are
            // not recorded as key changes.
            this.ChangeTracker.ChangeTrackingEnabled = true;
        }

        #endregion

        #region Association Fixup

        /// <summary>
        /// Empty here; a derived class overrides it to drop its associations when the entity is
        /// deleted.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
        }

        #endregion

        #endregion

    }
}
