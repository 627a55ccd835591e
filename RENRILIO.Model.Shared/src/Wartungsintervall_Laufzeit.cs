/*
 * Models the dependent end of a one-to-one identifying link to a Wartungsintervall, whose key is
 * kept in ID_Wartungsintervall. Setting the Wartungsintervall reference first checks that a
 * tracked, non-Added entity keeps the same key. FixupWartungsintervall then unlinks the old
 * partner, points the new partner's back reference here, copies its ID into the key and records
 * the old reference as an original value. Changing the key directly drops a partner whose ID no
 * longer matches. During deserialization both the key setter and the fixup skip this linking, and
 * a move to Deleted clears the reference through ClearNavigationProperties.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// Für den Wartungäsintervall Auswertung (DataContract)
    /// </summary>
    [DataContract(IsReference=true)]
    [KnownType(typeof(Wartungsintervall))]
    public class Wartungsintervall_Laufzeit : IValidation, IObjectWithChangeTracker, System.ComponentModel.INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// Always returns a fresh result to which nothing is added. No field of this entity is
        /// checked.
        /// </summary>
        public ValidationResult Validate()
        {
            return new ValidationResult();
        }

        /// <summary>
        /// Runs only for objects built with new, because DataContractSerializer skips constructors.
        /// Deserialized instances get these members from the data.
        /// </summary>
        public Wartungsintervall_Laufzeit()
        {
            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "Wartungsintervall_Laufzeit";
        }

        #region Primitive Properties

        [DataMember]
        public int ID_Wartungsintervall
        {
            get
            {
                return _iD_Wartungsintervall;
            }
            set
            {
                if (_iD_Wartungsintervall != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID_Wartungsintervall"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID_Wartungsintervall"];
                        }
                        else
                        {
                            // The first key change fixes OriginalValue, and later ones only update
                            // NewValue. For example, 3 then 8 then 10 leaves OriginalValue 3 and
                            // NewValue 10. Nothing is logged while the entity is Added or tracking
                            // is off.
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "ID_Wartungsintervall";
                            primaryKeyChangeInfo.OriginalValue = _iD_Wartungsintervall;
                            PrimaryKeyChangeInfos.Add("ID_Wartungsintervall", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    // Outside deserialization, a new key that differs from the linked partner's ID
                    // drops the partner through the Wartungsintervall setter. That setter's fixup
                    // also clears the partner's back reference if it pointed here. With key 4
                    // linked to partner 4, setting 6 unlinks it. The call made from
                    // FixupWartungsintervall never unlinks, because its value equals the partner's
                    // ID. While deserializing, reading the key leaves an already read reference in
                    // place.
                    if (!IsDeserializing)
                    {
                        if (this.Wartungsintervall != null && this.Wartungsintervall.ID != value)
                        {
                            this.Wartungsintervall = null;
                        }
                    }
                    _iD_Wartungsintervall = value;
                    OnPropertyChanged("ID_Wartungsintervall");
                }
            }
        }
        private int _iD_Wartungsintervall;

        #endregion
    
        #region Navigation Properties

        [DataMember]
        public Wartungsintervall Wartungsintervall
        {
            get
            {
                return _wartungsintervall;
            }
            set
            {
                if (!ReferenceEquals(_wartungsintervall, value))
                {
                    // With ID_Wartungsintervall 4 on a tracked Unchanged entity, assigning a
                    // partner with ID 7 throws and a partner with ID 4 is accepted. Added
                    // entities, disabled tracking and null values skip this check.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added && value != null)
                    {
                        // This the dependent end of an identifying relationship, so the principal end cannot be changed if it is already set,
                        // otherwise it can only be set to an entity with a physical key.
                        if (ID_Wartungsintervall != value.ID)
                        {
                            throw new InvalidOperationException("Das Prinzipalende einer identifizierenden Beziehung kann nur geändert werden, wenn das abhängige Ende den Status Hinzugefügt aufweist.");
                        }
                    }
                    // The old partner is kept so the fixup can clear its back reference and record
                    // it as the original value. OnNavigationPropertyChanged then raises the event
                    // without itself setting Modified.
                    var previousValue = _wartungsintervall;
                    _wartungsintervall = value;
                    FixupWartungsintervall(previousValue);
                    OnNavigationPropertyChanged("Wartungsintervall");
                }
            }
        }
        private Wartungsintervall _wartungsintervall;

        #endregion
        #region IPrimaryKeyUpdated
    
        /// <summary>
        /// True once the key has been changed under tracking. False when the dictionary is null or
        /// empty.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
        }

        [DataMember]
        public System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos
        {
            get { return _primaryKeyChangeInfos; }
            set
            {
                _primaryKeyChangeInfos = value;
            }
        }
        private System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> _primaryKeyChangeInfos;
		#endregion

	#region ChangeTracking
    
        #region ObjectState

        /// <summary>
        /// Any key change moves an Unchanged or Modified entity to Modified, while Added and
        /// Deleted stay. Reading ChangeTracker here creates one if needed.
        /// </summary>
        protected virtual void OnPropertyChanged(String propertyName)
        {
            if (ChangeTracker.State != ObjectState.Added && ChangeTracker.State != ObjectState.Deleted)
            {
                ChangeTracker.State = ObjectState.Modified;
            }
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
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

        private event System.ComponentModel.PropertyChangedEventHandler _propertyChanged;

        #endregion

        #region Change Tracking

        [DataMember]
        public ObjectChangeTracker ChangeTracker 
        {  
            // Created and subscribed on first read. The setter moves the subscription from the old
            // tracker to the new one, and the serializer also goes through it.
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

        #endregion

        /// <summary>
        /// On a move to Deleted, ClearNavigationProperties sets the reference to null. This runs
        /// the fixup, which unlinks the partner's back reference.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
        #region Association Fixup

        /// <summary>
        /// Internal, with the handler signature. When the event source moves to Deleted, it calls
        /// MarkAsDeleted on this entity.
        /// </summary>
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }
        #endregion
        #endregion
        #region Keys

        #region UniqueKey
        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey 
	    {
            get { return _uniqueKey; }
            set
            {
                _uniqueKey = value;
            }
        }
        private System.Data.Entity.Core.EntityKey _uniqueKey;
        #endregion
        #endregion
        #region Serialisierung

        #region Serialisation Flag
        /// <summary>
        /// Read by the key setter and by FixupWartungsintervall. It is true only between the two
        /// serializer callbacks below.
        /// </summary>
        protected bool IsDeserializing
        {
            get { return _isDeserializing; }
            private set
            {
                _isDeserializing = value;
            }
        }
        private bool _isDeserializing;
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }

        /// <summary>
        /// Clears the flag before enabling tracking, so linking and change recording apply only to
        /// changes made after the object is read.
        /// </summary>
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        #endregion
        #region Cleanup
        /// <summary>
        /// Going through the property setter rather than the field makes the fixup run. The
        /// partner's back reference is cleared, and when tracking is on the old partner is
        /// recorded.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
            this.Wartungsintervall = null;
        }
        #endregion
        #endregion
        #region Association Fixup
    
        private void FixupWartungsintervall(Wartungsintervall previousValue)
        {
            // Returns early while deserializing, so the references and key restored from the data
            // are neither relinked nor recorded.
            if (IsDeserializing)
            {
                return;
            }
    
            // Only a back reference that points at this instance is cleared, so a partner already
            // linked to another object keeps that link.
            if (previousValue != null && ReferenceEquals(previousValue.Wartungsintervall_Laufzeit, this))
            {
                previousValue.Wartungsintervall_Laufzeit = null;
            }
    
            if (this.Wartungsintervall != null)
            {
                this.Wartungsintervall.Wartungsintervall_Laufzeit = this;
                // Goes through the key setter, which raises a change and may log a key change but
                // never drops the partner, since the value equals its ID. An Added entity with key
                // 0 linked to partner 12 gets key 12 without a key log entry.
                ID_Wartungsintervall = this.Wartungsintervall.ID;
            }

            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // The stored original is compared by reference. If it is the current partner, the
                // change has been undone and the entry is removed; otherwise the previous partner
                // is passed to RecordOriginalValue. Going from A to B passes A, and going from B
                // back to A removes the entry.
                if (ChangeTracker.OriginalValues.ContainsKey("Wartungsintervall")
                    && (ChangeTracker.OriginalValues["Wartungsintervall"] == this.Wartungsintervall))
                {
                    ChangeTracker.OriginalValues.Remove("Wartungsintervall");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Wartungsintervall", previousValue);
                }
                // StartTracking is called on a linked partner whose tracking is off, and only
                // while this entity is tracking.
                if (this.Wartungsintervall != null && !this.Wartungsintervall.ChangeTracker.ChangeTrackingEnabled)
                {
                    this.Wartungsintervall.StartTracking();
                }
            }
        }
	#endregion
    }
}
