/*
 * Keeps one change-tracked record that ties a Kal_Modelle to a BDEWORKSTATION with a Datum, and
 * keeps each reference in step with its key scalar (AZModell_Num, VTTermnum) in both directions.
 * Setting a reference runs a fixup that moves this record from the old parent's AZModell_Change
 * collection to the new one, copies the parent's key and records the previous reference in the
 * ChangeTracker. Setting a key scalar that no longer matches a loaded parent drops that reference.
 * Fixups are skipped while DataContractSerializer is filling the object, and OnDeserializedMethod
 * then switches tracking on. Changes to the AZ_Index key are logged separately in
 * PrimaryKeyChangeInfos.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.ComponentModel;
    using System.Data.Entity.Core;
    using System.Runtime.Serialization;
    
    /// <summary>
    /// IsReference=true makes the serializer keep object identity, so the cycle between this record
    /// and its parents' AZModell_Change collections is written once and restored as shared
    /// references.
    /// </summary>
    [DataContract(IsReference=true)]
    [KnownType(typeof(BDEWORKSTATION))]
    [KnownType(typeof(Kal_Modelle))]
    public class AZModell_Change: IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// PrimaryKeyChangeInfos starts empty, so IsPrimaryKeyUpdated is false, and UniqueKey holds
        /// only the entity set name with no key values.
        /// </summary>
        public AZModell_Change()
        {
            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "AZModell_Change";
        }
    
        #region Primitive Properties
    
        [DataMember]
        public EntityKey UniqueKey { get; set; }
    
        /// <summary>
        /// Key property: while tracking is on and the state is not Added, the first change stores
        /// the old value and later changes only overwrite NewValue. Example: 5 to 7 stores Original
        /// 5 and New 7; then 7 to 9 keeps Original 5 and sets New 9. The entry is not removed here,
        /// so setting the value back to 5 keeps it with New 5.
        /// </summary>
        [DataMember]
        public int AZ_Index
        {
            get { return _aZ_Index; }
            set
            {
                if (_aZ_Index != value)
                {
                    PrimaryKeyChangeInfo primaryKeyInfo;
                    if (ChangeTracker.ChangeTrackingEnabled && (ChangeTracker.State != ObjectState.Added))
                    {
                        // The public setter can leave the dictionary null, so it is recreated
                        // before use.
                        if (PrimaryKeyChangeInfos == null)
                            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        primaryKeyInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("AZ_Index"))
                        {
                            primaryKeyInfo = PrimaryKeyChangeInfos["AZ_Index"];
                        }
                        else
                        {
                            primaryKeyInfo = new PrimaryKeyChangeInfo();
                            primaryKeyInfo.PropertyName = "AZ_Index";
                            // The old value is read from the field before the assignment below
                            // overwrites it.
                            primaryKeyInfo.OriginalValue = _aZ_Index;
                            PrimaryKeyChangeInfos.Add("AZ_Index", primaryKeyInfo);
                        }
                        primaryKeyInfo.NewValue = value;
                    }
                    _aZ_Index = value;
                    // Through OnPropertyChanged this also marks the entity Modified unless it is
                    // Added or Deleted.
                    OnPropertyChanged("AZ_Index");
                }
            }
        }
        private int _aZ_Index;
    
        [DataMember]
        public short VTTermnum
        {
            get { return _vTTermnum; }
            set
            {
                if (_vTTermnum != value)
                {
                    // The original is recorded before the field changes, so the tracker sees the
                    // value before the edit.
                    ChangeTracker.RecordOriginalValue("VTTermnum", _vTTermnum);
                    // While deserializing, the scalar and the reference can arrive in any order,
                    // so no consistency check runs.
                    if (!IsDeserializing)
                    {
                        // A loaded workstation with a different number is dropped so reference and
                        // scalar never disagree. Example: WORKSTATION.VTTERMNUM is 3 and VTTermnum
                        // is set to 4, so WORKSTATION becomes null (its fixup removes this record
                        // from that workstation's collection) and VTTermnum becomes 4.
                        if (WORKSTATION != null && WORKSTATION.VTTERMNUM != value)
                        {
                            WORKSTATION = null;
                        }
                    }
                    _vTTermnum = value;
                    OnPropertyChanged("VTTermnum");
                }
            }
        }
        private short _vTTermnum;
    
        [DataMember]
        public int AZModell_Num
        {
            get { return _aZModell_Num; }
            set
            {
                if (_aZModell_Num != value)
                {
                    ChangeTracker.RecordOriginalValue("AZModell_Num", _aZModell_Num);
                    if (!IsDeserializing)
                    {
                        // Same rule for the model: a Kal_Modelle whose ID_Model differs from the
                        // new number is released before the field is set.
                        if (Kal_Modelle != null && Kal_Modelle.ID_Model != value)
                        {
                            Kal_Modelle = null;
                        }
                    }
                    _aZModell_Num = value;
                    OnPropertyChanged("AZModell_Num");
                }
            }
        }
        private int _aZModell_Num;
    
        /// <summary>
        /// No original value is recorded for Datum; the change only moves the state to Modified and
        /// notifies.
        /// </summary>
        [DataMember]
        public System.DateTime Datum
        {
            get { return _datum; }
            set
            {
                if (_datum != value)
                {
                    _datum = value;
                    OnPropertyChanged("Datum");
                }
            }
        }
        private System.DateTime _datum;

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// Compared by reference, so a different instance with equal content still counts as a
        /// change.
        /// </summary>
        [DataMember]
        public Kal_Modelle Kal_Modelle
        {
            get { return _kal_Modelle; }
            set
            {
                if (!ReferenceEquals(_kal_Modelle, value))
                {
                    var previousValue = _kal_Modelle;
                    // The field is set before the fixup because the fixup reads the new parent
                    // through the property and gets the old one as its argument.
                    _kal_Modelle = value;
                    FixupKal_Modelle(previousValue);
                    // Navigation changes only notify; the state changes to Modified only when the
                    // fixup's key copy alters AZModell_Num.
                    OnNavigationPropertyChanged("Kal_Modelle");
                }
            }
        }
        private Kal_Modelle _kal_Modelle;
    
        [DataMember]
        public BDEWORKSTATION WORKSTATION
        {
            get { return _wORKSTATION; }
            set
            {
                if (!ReferenceEquals(_wORKSTATION, value))
                {
                    var previousValue = _wORKSTATION;
                    _wORKSTATION = value;
                    FixupWORKSTATION(previousValue);
                    OnNavigationPropertyChanged("WORKSTATION");
                }
            }
        }
        private BDEWORKSTATION _wORKSTATION;

        #endregion

        #region ChangeTracking
    
        #region IPrimaryKeyUpdated
        /// <summary>
        /// True as soon as any key change has been logged, even if the key was later set back.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return (PrimaryKeyChangeInfos != null) && (PrimaryKeyChangeInfos.Count > 0);
        }
    
        [DataMember]
        public System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos
        {
            get { return _primaryKeyChangeInfos; }
            set { _primaryKeyChangeInfos = value; }
        }
        private System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> _primaryKeyChangeInfos;
        #endregion IPrimaryKeyUpdated
    
        #region IObjectWithChangeTracker Members
    
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Added and Deleted are kept so a new or deleted entity is not turned into Modified by
            // an edit.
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
    
        /// <summary>
        /// Explicit interface event that forwards subscriptions to the private delegate raised by
        /// both notify methods.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }
        private event PropertyChangedEventHandler _propertyChanged;
        private ObjectChangeTracker _changeTracker;
    
        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            // Created on first access and subscribed at once, so the deletion handler is always
            // attached to the tracker in use.
            get
            {
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            // The handler moves from the old tracker to the new one, so a replaced tracker, such
            // as one set during deserialization, no longer calls into this entity.
            set
            {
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
        
        /// <summary>
        /// When the entity becomes Deleted, both references are cleared, and their fixups remove
        /// this record from the parents' collections.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
    
        #endregion
    
        #region Association Fixup
    
        /// <summary>
        /// True if the object is in the process of being deserialized.
        /// Used during deserialization to avoid trying to fixup the navigation properties before all 
        /// objects are deserialized.  DataContractSerializer does not guarantee the order in which 
        /// objects are returned.
        /// </summary>
        protected bool IsDeserializing { get; private set; }
    
        /// <summary>
        /// This method is called when an instance of the class is deserialized.
        /// </summary>
        /// <param name="context">The StreamingContext for the deserialization.</param>
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }
    
        /// <summary>
        /// This method is called after the object is done being deserialized.
        /// It is used to fixup the change tracking list
        /// after deserialization.
        /// </summary>
        /// <param name="context">The StreamingContext for the deserialization.</param>
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            // Tracking starts only after the whole object is filled, so the values read from the
            // stream are not recorded as edits.
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    
        protected virtual void ClearNavigationProperties()
        {
            Kal_Modelle = null;
            WORKSTATION = null;
        }
    
        /// <summary>
        /// Keeps the new Kal_Modelle's collection and AZModell_Num in step and records the
        /// reference change. It does nothing during deserialization.
        /// </summary>
        private void FixupKal_Modelle(Kal_Modelle previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (previousValue != null && previousValue.AZModell_Change.Contains(this))
            {
                previousValue.AZModell_Change.Remove(this);
            }
    
            if (Kal_Modelle != null)
            {
                if (!Kal_Modelle.AZModell_Change.Contains(this))
                {
                    Kal_Modelle.AZModell_Change.Add(this);
                }
                // Copying the key goes through the AZModell_Num setter, which keeps the reference
                // because ID_Model now matches.
                AZModell_Num = Kal_Modelle.ID_Model;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Setting the reference back to the recorded original removes the entry instead of
                // recording again. Example: the original is A, changing to B records A, and
                // changing back to A removes the entry.
                if (ChangeTracker.OriginalValues.ContainsKey("Kal_Modelle") 
                    && (ChangeTracker.OriginalValues["Kal_Modelle"] == Kal_Modelle))
                {
                    ChangeTracker.OriginalValues.Remove("Kal_Modelle");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Kal_Modelle", previousValue);
                }
                // The new parent starts tracking too, so its later edits are recorded as well.
                if (Kal_Modelle != null && !Kal_Modelle.ChangeTracker.ChangeTrackingEnabled)
                {
                    Kal_Modelle.StartTracking();
                }
            }
        }
    
        /// <summary>
        /// Same steps as FixupKal_Modelle for the workstation: collection membership, copy of
        /// VTTERMNUM into VTTermnum, original-value bookkeeping and start of tracking on the new
        /// parent.
        /// </summary>
        private void FixupWORKSTATION(BDEWORKSTATION previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (previousValue != null && previousValue.AZModell_Change.Contains(this))
            {
                previousValue.AZModell_Change.Remove(this);
            }
    
            if (WORKSTATION != null)
            {
                if (!WORKSTATION.AZModell_Change.Contains(this))
                {
                    WORKSTATION.AZModell_Change.Add(this);
                }
                // Goes through the VTTermnum setter, which keeps the reference because the numbers
                // now match.
                VTTermnum = WORKSTATION.VTTERMNUM;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // A workstation set back to its recorded original clears the entry rather than
                // storing the previous one.
                if (ChangeTracker.OriginalValues.ContainsKey("WORKSTATION") 
                    && (ChangeTracker.OriginalValues["WORKSTATION"] == WORKSTATION))
                {
                    ChangeTracker.OriginalValues.Remove("WORKSTATION");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("WORKSTATION", previousValue);
                }
                if (WORKSTATION != null && !WORKSTATION.ChangeTracker.ChangeTrackingEnabled)
                {
                    WORKSTATION.StartTracking();
                }
            }
        }

        #endregion

        #endregion

    }
}
