/*
 * Holds one Wartungsdokument row, a path linked to one Wartungsschritt, as a self-tracking
 * serializable entity. The link exists twice, as the foreign key ID_Wartungsschritt and as the
 * Wartungsschritt reference, and the setters keep the two consistent. Assigning the reference runs
 * FixupWartungsschritt, which moves this document between the steps' Wartungsdokument collections
 * and copies the step's ID into the key, while assigning a different key drops a reference that no
 * longer matches. Value setters mark the shared ObjectChangeTracker Modified through
 * OnPropertyChanged, and the ID key also logs changes in PrimaryKeyChangeInfos. Deletion clears
 * the reference, and while deserializing the fixup is skipped so the incoming graph is kept as it
 * arrives.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Data;
using System.Collections.Generic;

namespace RENRILIO.Model.Shared 
{
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(global::RENRILIO.Model.Shared.Wartungsschritt))]
    public partial class Wartungsdokument : global::System.Object, IObjectWithChangeTracker, INotifyPropertyChanged, global::RENRILIO.Model.Shared.IRMEntity, global::RENRILIO.Model.Shared.IPrimaryKeyUpdated
    {
        /// <summary>
        /// Starts with an empty key-change log and an EntityKey that carries only the entity set
        /// name.
        /// </summary>
        public Wartungsdokument()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new global::System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "Wartungsdokument";
        }
    
        #region Primitive Properties
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Entity.Core.EntityKey UniqueKey { get; set; }
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
                    // Only logs while tracking is on and the entity is not Added. Only the first
                    // change stores OriginalValue: ID 5 -> 7 -> 9 gives OriginalValue 5 and
                    // NewValue 9.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
    
                        // Recreated when null, because deserialization skips the constructor and
                        // the property has a public setter.
                        if (PrimaryKeyChangeInfos == null)
                            PrimaryKeyChangeInfos = new Dictionary<string,PrimaryKeyChangeInfo>();
    
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {
                             primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                             primaryKeyChangeInfo.PropertyName = "ID";
                             primaryKeyChangeInfo.OriginalValue = this._iD;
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
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int ID_Wartungsschritt
        {
            get
            {
                return _iD_Wartungsschritt;
            }
            set
            {
                if (_iD_Wartungsschritt != value)
                {
                    // The old key is handed to the tracker before anything else; no
                    // ChangeTrackingEnabled check is made here.
                    ChangeTracker.RecordOriginalValue("ID_Wartungsschritt", _iD_Wartungsschritt);
                    // Outside deserialization, a loaded reference whose ID differs from the new
                    // key is dropped. With Wartungsschritt.ID 4 and the key set to 6, the
                    // reference becomes null, which runs the fixup, before the key changes. During
                    // deserialization the key and reference arrive separately and are left alone.
                    if (!IsDeserializing)
                    {
                    if (this.Wartungsschritt != null && this.Wartungsschritt.ID != value)
                    {
                        this.Wartungsschritt = null;
                    }
                    }
                    _iD_Wartungsschritt = value;
                    OnPropertyChanged("ID_Wartungsschritt");
                }
            }
        }
        private int _iD_Wartungsschritt;
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Pfad
        {
            get
            {
                return _pfad;
            }
            set
            {
                if (_pfad != value)
                {
                    _pfad = value;
                    OnPropertyChanged("Pfad");
                }
            }
        }
        private string _pfad;

        public bool IsPrimaryKeyUpdated()
        {
            return (this.PrimaryKeyChangeInfos != null && this.PrimaryKeyChangeInfos.Count > 0);
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

        #endregion

        #region Navigation Properties
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::RENRILIO.Model.Shared.Wartungsschritt Wartungsschritt
        {
            get
            {
                return _wartungsschritt;
            }
            set
            {
                // Reference equality: assigning the same instance again does nothing, and no fixup
                // or event happens.
                if (!ReferenceEquals(_wartungsschritt, value))
                {
                    // The previous step is kept so the fixup can remove this document from its
                    // collection.
                    var previousValue = _wartungsschritt;
                    _wartungsschritt = value;
                    FixupWartungsschritt(previousValue);
                    // Raises only the event; any Modified state comes from the fixup's key
                    // assignment when the ID actually differs.
                    OnNavigationPropertyChanged("Wartungsschritt");
                }
            }
        }
        private global::RENRILIO.Model.Shared.Wartungsschritt _wartungsschritt;

        #endregion

        #region ChangeTracking
    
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
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
    
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {        
                ClearNavigationProperties();
            }
        }
    
        protected bool IsDeserializing { get; private set; }
    
        [global::System.Runtime.Serialization.OnDeserializingAttribute()]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }
    
        [global::System.Runtime.Serialization.OnDeserializedAttribute()]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        
        /// <summary>
        /// Setting the reference to null runs FixupWartungsschritt, which removes this document
        /// from the step's collection. The foreign key keeps its value. It is reached when the
        /// tracker moves to Deleted.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
            this.Wartungsschritt = null;
        }
    
        #endregion
    
    
        #region Association Fixup
    
        private void FixupWartungsschritt(Wartungsschritt previousValue)
        {
            // While deserializing, collections and keys come from the stream, so no links or keys
            // are adjusted.
            if (IsDeserializing)
            {
                return;
            }
    
            // The Contains checks prevent a second removal or a duplicate entry in a step's
            // collection.
            if (previousValue != null && previousValue.Wartungsdokument.Contains(this))
            {
                previousValue.Wartungsdokument.Remove(this);
            }
    
            if (Wartungsschritt != null)
            {
                if (!Wartungsschritt.Wartungsdokument.Contains(this))
                {
                    Wartungsschritt.Wartungsdokument.Add(this);
                }
                // Goes through the ID_Wartungsschritt setter; because the step's ID now equals the
                // value, that setter keeps the reference. A null reference leaves the key
                // unchanged.
                ID_Wartungsschritt = Wartungsschritt.ID;
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // If the new reference is == to the stored original, the tracked entry is removed;
                // for example, a change A -> B -> A ends with no entry for Wartungsschritt.
                // Otherwise previousValue is passed to RecordOriginalValue.
                if (ChangeTracker.OriginalValues.ContainsKey("Wartungsschritt") 
                    && (ChangeTracker.OriginalValues["Wartungsschritt"] == Wartungsschritt))
                {
                    ChangeTracker.OriginalValues.Remove("Wartungsschritt");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Wartungsschritt", previousValue);
                }
                // A newly linked step that is not yet tracking gets StartTracking, so its own
                // edits are recorded from then on.
                if (Wartungsschritt != null && !Wartungsschritt.ChangeTracker.ChangeTrackingEnabled)
                {
                    Wartungsschritt.StartTracking();
                }
            }
        }

        #endregion
    }
}
