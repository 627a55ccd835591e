/*
 * Holds one break reason as a self-tracking entity. BRNr and BRGROUP log their key changes in
 * PrimaryKeyChangeInfos, and ErrorNum and PreviousBrID are foreign keys for the ErrorTab and
 * BREAKREASONS_Previous navigation properties. Setting a navigation property runs a fixup method
 * that copies keys from the related object. Setting a key property to a value that no longer
 * matches drops the linked object. Every scalar change goes through OnPropertyChanged, which marks
 * the tracker Modified unless the entity is Added or Deleted. Deserialization suppresses all
 * fixups until OnDeserializedMethod clears the flag and turns tracking on.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.Entity;
    using System.Data.Entity.Core;
    using System.Data.Entity.Infrastructure;
    using System.Runtime.Serialization;
    
    /// <summary>
    /// IsReference keeps object identity during serialization, so a chain of BREAKREASONS_Previous
    /// references, or a shared predecessor, is written once instead of being copied or looping.
    /// </summary>
    [DataContract(IsReference=true)]
    [KnownType(typeof(BREAKREASONS))]
    [KnownType(typeof(ErrorTab))]
    public class BREAKREASONS : IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated, IValidation
    {
        #region UnKown
        /// <summary>
        /// The DataContract serializer does not run this constructor, so deserialized instances get
        /// these values only from the serialized data.
        /// </summary>
        public BREAKREASONS()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "BREAKREASONS";
        }

        #region Primitive Properties
        private short _bRNr;
        [DataMember]
        public short BRNr
        {
            get
            {
                return _bRNr;
            }
            set
            {
                if (_bRNr != value)
                {
                    // Key changes are logged only for tracked entities that already exist; an
                    // Added entity has no stored key to map from.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // PrimaryKeyChangeInfos can be null after deserialization or a public set,
                        // so it is recreated here instead of relying on the constructor.
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        // Only the first change stores OriginalValue, and later changes overwrite
                        // NewValue. For example, 5 → 6 → 7 gives Original 5, New 7, and setting it
                        // back to 5 leaves an entry with Original 5, New 5.
                        if (PrimaryKeyChangeInfos.ContainsKey("BRNr"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["BRNr"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "BRNr";
                            primaryKeyChangeInfo.OriginalValue = _bRNr;
                            PrimaryKeyChangeInfos.Add("BRNr", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    _bRNr = value;
                    OnPropertyChanged("BRNr");
                }
            }
        }
        private int _bRGROUP;
        [DataMember]
        public int BRGROUP
        {
            get
            {
                return _bRGROUP;
            }
            set
            {
                if (_bRGROUP != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("BRGROUP"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["BRGROUP"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "BRGROUP";
                            primaryKeyChangeInfo.OriginalValue = _bRGROUP;
                            PrimaryKeyChangeInfos.Add("BRGROUP", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    // A predecessor must share this group, so a new group unlinks one from another
                    // group. The field is cleared directly and skipKeys is true, so PreviousBrID
                    // keeps its value instead of being reset to null.
                    if (!IsDeserializing)
                    {
                        // This check is what lets FixupBREAKREASONS_Previous copy the
                        // predecessor's group through this setter without unlinking the
                        // predecessor it just set.
                        if (BREAKREASONS_Previous != null && BREAKREASONS_Previous.BRGROUP != value)
                        {
                            var previousValue = _bREAKREASONS_Previous;
                            _bREAKREASONS_Previous = null;
                            FixupBREAKREASONS_Previous(previousValue, skipKeys: true);
                            OnNavigationPropertyChanged("BREAKREASONS_Previous");
                        }
                    }
                    _bRGROUP = value;
                    OnPropertyChanged("BRGROUP");
                }
            }
        }
        private Nullable<int> _errorNum;
        [DataMember]
        public Nullable<int> ErrorNum
        {
            get
            {
                return _errorNum;
            }
            set
            {
                if (_errorNum != value)
                {
                    // Unlike the key properties, foreign keys store their first value in the
                    // tracker's OriginalValues rather than in PrimaryKeyChangeInfos.
                    ChangeTracker.RecordOriginalValue("ErrorNum", _errorNum);
                    if (!IsDeserializing)
                    {
                        // Clearing ErrorTab runs FixupErrorTab without skipKeys, which re-enters
                        // this setter with null. For example, with ErrorTab.Errornum 3 and value
                        // 7, ErrorNum briefly becomes null and then the assignment below sets it
                        // to 7.
                        if (this.ErrorTab != null && this.ErrorTab.Errornum != value)
                        {
                            this.ErrorTab = null;
                        }
                    }
                    _errorNum = value;
                    OnPropertyChanged("ErrorNum");
                }
            }
        }
        private Nullable<short> _previousBrID;
        [DataMember]
        public Nullable<short> PreviousBrID
        {
            get
            {
                return _previousBrID;
            }
            set
            {
                if (_previousBrID != value)
                {
                    ChangeTracker.RecordOriginalValue("PreviousBrID", _previousBrID);
                    if (!IsDeserializing)
                    {
                        // If the linked predecessor's BRNr no longer matches, it is unlinked while
                        // the new PreviousBrID is kept, the same way the BRGROUP setter does.
                        if (BREAKREASONS_Previous != null && BREAKREASONS_Previous.BRNr != value)
                        {
                            var previousValue = _bREAKREASONS_Previous;
                            _bREAKREASONS_Previous = null;
                            FixupBREAKREASONS_Previous(previousValue, skipKeys: true);
                            OnNavigationPropertyChanged("BREAKREASONS_Previous");
                        }
                    }
                    _previousBrID = value;
                    OnPropertyChanged("PreviousBrID");
                }
            }
        }
        /// <summary>
        /// Plain attributes record no original value, but OnPropertyChanged still marks the entity
        /// Modified.
        /// </summary>
        private bool _overwritable;
        [DataMember]
        public bool Overwritable
        {
            get
            {
                return _overwritable;
            }
            set
            {
                if (_overwritable != value)
                {
                    _overwritable = value;
                    OnPropertyChanged("Overwritable");
                }
            }
        }
        private bool _visible;
        [DataMember]
        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    OnPropertyChanged("Visible");
                }
            }
        }
        private Nullable<bool> _inactive;
        [DataMember]
        public Nullable<bool> Inactive
        {
            get
            {
                return _inactive;
            }
            set
            {
                if (_inactive != value)
                {
                    _inactive = value;
                    OnPropertyChanged("Inactive");
                }
            }
        }
        private Nullable<int> _sortIndex;
        [DataMember]
        public Nullable<int> SortIndex
        {
            get
            {
                return _sortIndex;
            }
            set
            {
                if (_sortIndex != value)
                {
                    _sortIndex = value;
                    OnPropertyChanged("SortIndex");
                }
            }
        }
        #endregion

        #region Navigation Properties
        private ErrorTab _errorTab;
        [DataMember]
        public ErrorTab ErrorTab
        {
            get
            {
                return _errorTab;
            }
            set
            {
                // Comparison is by reference, so assigning a different but equal ErrorTab instance
                // still runs the fixup and records an original value.
                if (!ReferenceEquals(_errorTab, value))
                {
                    var previousValue = _errorTab;
                    _errorTab = value;
                    FixupErrorTab(previousValue);
                    OnNavigationPropertyChanged("ErrorTab");
                }
            }
        }
        private BREAKREASONS _bREAKREASONS_Previous;
        [DataMember]
        public BREAKREASONS BREAKREASONS_Previous
        {
            get
            {
                return _bREAKREASONS_Previous;
            }
            set
            {
                if (!ReferenceEquals(_bREAKREASONS_Previous, value))
                {
                    var previousValue = _bREAKREASONS_Previous;
                    _bREAKREASONS_Previous = value;
                    FixupBREAKREASONS_Previous(previousValue);
                    OnNavigationPropertyChanged("BREAKREASONS_Previous");
                }
            }
        }
        #endregion

        #region IPrimaryKeyUpdated
        /// <summary>
        /// Returns true as soon as any key property has an entry, even one whose new value equals
        /// its original.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            if (PrimaryKeyChangeInfos != null)
            {
                return PrimaryKeyChangeInfos.Count > 0;
            }
            return false;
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
        /// The event is reachable only through the INotifyPropertyChanged interface because the
        /// class member is private.
        /// </summary>
        private event PropertyChangedEventHandler PropertyChanged;
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                PropertyChanged += value;
            }
            remove
            {
                PropertyChanged -= value;
            }
        }

        /// <summary>
        /// Scalar changes move Unchanged to Modified. Added and Deleted are kept, so a new row
        /// stays an insert and a deleted row stays a delete.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (ChangeTracker.State != ObjectState.Added && ChangeTracker.State != ObjectState.Deleted)
            {
                ChangeTracker.State = ObjectState.Modified;
            }
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Navigation changes only notify listeners, and the related key property's own setter
        /// handles the state change.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    
        #region IObjectWithChangeTracker

        /// <summary>
        /// The tracker is created on first access. The setter moves the HandleObjectStateChanging
        /// subscription, so only the current tracker's state changes reach this entity.
        /// </summary>
        [DataMember]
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

        #endregion

        #region ChangeTracking Methods
    
        /// <summary>
        /// This method is called when the object state changes
        /// </summary>
        /// <param name="sender">The change tracker that raised the event</param>
        /// <param name="args">Details about the state change</param>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs args)
        {
            // Deleting clears both links. The fixups then set ErrorNum and PreviousBrID to null,
            // because they run without skipKeys.
            if (args.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        #endregion

        #endregion

        #region UniqueKey

        [DataMember]
        public EntityKey UniqueKey
        {
            get;
            set;
        }

        #endregion

        #region Association Fixup
    
        /// <summary>
        /// Returns early during deserialization, while related objects may still be incomplete and
        /// tracking is not yet on.
        /// </summary>
        private void FixupErrorTab(ErrorTab previousValue, bool skipKeys = false)
        {
            if (IsDeserializing)
            {
                return;
            }
        
            // The key follows the linked object. Clearing the link clears the key unless the
            // caller passes skipKeys, which the key setters do to keep their new value.
            if (this.ErrorTab != null)
            {
                this.ErrorNum = this.ErrorTab.Errornum;
            }
            else if (!skipKeys)
            {
                this.ErrorNum = null;
            }
    
            // If the link is set back to its recorded original, the entry is removed so the link
            // no longer counts as changed; otherwise the previous link is recorded.
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("ErrorTab") && ChangeTracker.OriginalValues["ErrorTab"] == this.ErrorTab)
                {
                    ChangeTracker.OriginalValues.Remove("ErrorTab");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("ErrorTab", previousValue);
                }
                // A newly linked ErrorTab starts tracking so that later changes to it are recorded
                // too.
                if (this.ErrorTab != null && !this.ErrorTab.ChangeTracker.ChangeTrackingEnabled)
                {
                    this.ErrorTab.StartTracking();
                }
            }
        }
    
        /// <summary>
        /// Works like FixupErrorTab, but links to another BREAKREASONS in the same table.
        /// </summary>
        private void FixupBREAKREASONS_Previous(BREAKREASONS previousValue, bool skipKeys = false)
        {
            if (IsDeserializing)
            {
                return;
            }
        
            if (BREAKREASONS_Previous != null)
            {
                // Copying BRGROUP keeps this entity in its predecessor's group. The BRGROUP setter
                // sees a matching group and leaves the link in place.
                this.PreviousBrID = BREAKREASONS_Previous.BRNr;
                this.BRGROUP = BREAKREASONS_Previous.BRGROUP;
            }
            else if (!skipKeys)
            {
                this.PreviousBrID = null;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("BREAKREASONS_Previous") && ChangeTracker.OriginalValues["BREAKREASONS_Previous"] == BREAKREASONS_Previous)
                {
                    ChangeTracker.OriginalValues.Remove("BREAKREASONS_Previous");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("BREAKREASONS_Previous", previousValue);
                }
                if (BREAKREASONS_Previous != null && !BREAKREASONS_Previous.ChangeTracker.ChangeTrackingEnabled)
                {
                    BREAKREASONS_Previous.StartTracking();
                }
            }
        }

        #endregion
    
        #region Serialization

        /// <summary>
        /// This is used by the DataContract serializer to determine if constructor should be called.
        /// </summary>
        protected bool IsDeserializing { get; private set; }

        /// <summary>
        /// While this flag is set, key setters skip unlinking and both fixup methods return at
        /// once, so members can be restored in any order.
        /// </summary>
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }

        /// <summary>
        /// Tracking is turned on only after all members are restored, so the values that
        /// deserialization assigns are not recorded as changes.
        /// </summary>
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }

        /// <summary>
        /// Goes through the navigation setters, so each cleared link runs its fixup and clears its
        /// foreign key.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
            this.ErrorTab = null;
            BREAKREASONS_Previous = null;
        }

        #endregion

        #region IValidation Member

        /// <summary>
        /// Validation can change the entity: the -1 placeholder in PreviousBrID becomes null
        /// through the setter, which records the original value and can mark the entity Modified.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult validationResult = new ValidationResult();
            if (PreviousBrID == -1) //Wenn -1 dann NULL
            {
                PreviousBrID = null;
            }

            // An entity without an ErrorNum fails validation with code BR001; no other field is
            // checked.
            if (ErrorNum == null)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("BR001", "Bezeichnung ist ungültig!"));
            }

            return validationResult;
        }

        #endregion
    }
    #endregion
}
