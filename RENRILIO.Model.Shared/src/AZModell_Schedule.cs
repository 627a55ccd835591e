/*
 * Holds one schedule row as a serializable, self-tracking entity and keeps its workstation link
 * consistent in both directions. Each scalar setter does nothing when the value is unchanged.
 * Otherwise it stores the value and calls OnPropertyChanged, which moves the tracker to Modified
 * and raises PropertyChanged. Changes to ID are also logged in PrimaryKeyChangeInfos. The
 * WORKSTATION setter and the VTTERMNUM setter cooperate through FixupWORKSTATION so that the
 * reference, the workstation's AZModell_Schedule collection and the VTTERMNUM value agree. The
 * deserialization callbacks suspend that fixup while data is read, then switch change tracking on.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.Serialization;
    
    [DataContract(IsReference=true)]
    [KnownType(typeof(BDEWORKSTATION))]
    public class AZModell_Schedule : IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated, IValidation
    {
        public AZModell_Schedule()
        {
            // Starts with an empty key-change log, so IsPrimaryKeyUpdated returns false until
            // tracked code changes ID.
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "AZModell_Schedule";
        }

        #region Primitive Properties
        
        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey { get => _uniqueKey; set => _uniqueKey=value; }
        private System.Data.Entity.Core.EntityKey _uniqueKey;
        
        [DataMember]
        public int ID
        {
            get { return _iD; }
            set
            {
                if (_iD != value)
                {
                    // Key changes are logged only while tracking is on and the entity is not
                    // Added, so a new row can set its ID freely without producing a log entry.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();

                        PrimaryKeyChangeInfo info = null;

                        // The first change keeps the original and later changes only overwrite
                        // NewValue; setting ID 5 then 7 then 9 leaves OriginalValue 5 and NewValue
                        // 9. Setting it back to 5 still leaves the entry in place.
                        if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                        {
                            info = PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {
                            info = new PrimaryKeyChangeInfo() { PropertyName = "ID", OriginalValue = _iD, };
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
        
        [DataMember]
        public int ID_PlanGroup
        {
            get { return _iD_PlanGroup; }
            set
            {
                if (_iD_PlanGroup != value)
                {
                    _iD_PlanGroup = value;
                    OnPropertyChanged("ID_PlanGroup");
                }
            }
        }
        private int _iD_PlanGroup;
        
        [DataMember]
        public int ID_Kal_Modelle
        {
            get { return _iD_Kal_Modelle; }
            set
            {
                if (_iD_Kal_Modelle != value)
                {
                    _iD_Kal_Modelle = value;
                    OnPropertyChanged("ID_Kal_Modelle");
                }
            }
        }
        private int _iD_Kal_Modelle;
        
        [DataMember]
        public System.DateTime Start
        {
            get { return _start; }
            set
            {
                if (_start != value)
                {
                    _start = value;
                    OnPropertyChanged("Start");
                }
            }
        }
        private System.DateTime _start;
        
        [DataMember]
        public bool RecordingRelevant
        {
            get { return _recordingRelevant; }
            set
            {
                if (_recordingRelevant != value)
                {
                    _recordingRelevant = value;
                    OnPropertyChanged("RecordingRelevant");
                }
            }
        }
        private bool _recordingRelevant;
        
        [DataMember]
        public short VTTERMNUM
        {
            get { return _vTTERMNUM; }
            set
            {
                if (_vTTERMNUM != value)
                {
                    // The old value is handed to the tracker before the field changes.
                    ChangeTracker.RecordOriginalValue("VTTERMNUM", _vTTERMNUM);
                    // Skipped during deserialization because members may arrive in any order and
                    // must not break the reference read alongside this value.
                    if (!IsDeserializing)
                    {
                        if (WORKSTATION != null && WORKSTATION.VTTERMNUM != value)
                        {
                            // A number that no longer matches the attached workstation detaches
                            // it, which through FixupWORKSTATION also removes this row from that
                            // workstation's collection.
                            WORKSTATION = null;
                        }
                    }
                    _vTTERMNUM = value;
                    OnPropertyChanged("VTTERMNUM");
                }
            }
        }
        private short _vTTERMNUM;
        
        [DataMember]
        public Nullable<System.DateTime> Ende
        {
            get { return _ende; }
            set
            {
                if (_ende != value)
                {
                    _ende = value;
                    OnPropertyChanged("Ende");
                }
            }
        }
        private Nullable<System.DateTime> _ende;

        #endregion
        #region Navigation Properties

        [DataMember]
        public BDEWORKSTATION WORKSTATION
        {
            get { return _wORKSTATION; }
            set
            {
                // Compares by reference, so assigning a different instance with equal data still
                // runs the fixup.
                if (!ReferenceEquals(_wORKSTATION, value))
                {
                    var previousValue = _wORKSTATION;
                    _wORKSTATION = value;
                    // The fixup runs before the notification, so listeners see the collections and
                    // VTTERMNUM already updated.
                    FixupWORKSTATION(previousValue);
                    OnNavigationPropertyChanged("WORKSTATION");
                }
            }
        }
        private BDEWORKSTATION _wORKSTATION;

        #endregion

        public bool IsPrimaryKeyUpdated()
        {

            return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
        }

        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get => _primaryKeyChangeInfos; set => _primaryKeyChangeInfos= value; }
        private Dictionary<string, PrimaryKeyChangeInfo> _primaryKeyChangeInfos;

        #region ChangeTracking
        
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Added and Deleted are kept as they are; Unchanged or Modified become Modified.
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
        /// Navigation changes raise the event without touching the tracker state, because
        /// FixupWORKSTATION records them itself.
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
        /// Implemented explicitly, so subscribers must go through the INotifyPropertyChanged
        /// interface.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }
        
        private event PropertyChangedEventHandler _propertyChanged;
        #endregion
    

        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // Created lazily and wired to HandleObjectStateChanging, so any read of
                // ChangeTracker yields a tracker that clears navigation on delete.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                
                return _changeTracker;
            }
            set
            {
                // Unsubscribes from the replaced tracker so its state changes no longer reach this
                // entity.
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
            if (e.NewState == ObjectState.Deleted)
            {
                // Setting WORKSTATION to null here also removes this row from the workstation's
                // collection.
                ClearNavigationProperties();
            }
        }

        // This entity type is the dependent end in at least one association that performs cascade deletes.
        // This event handler will process notifications that occur when the principal end is deleted.
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }
    
        protected bool IsDeserializing { get => _isDeserializing; private set => _isDeserializing=value; }
        private bool _isDeserializing;
    
        [OnDeserializing()]
        public void OnDeserializingMethod(StreamingContext context)
        {
            // Suppresses the VTTERMNUM check and FixupWORKSTATION until OnDeserializedMethod
            // clears the flag.
            IsDeserializing = true;
        }
    
        [OnDeserialized()]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Deserialized entities start tracking immediately, while newly constructed ones keep
            // whatever default the tracker has.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    
        protected virtual void ClearNavigationProperties()
        {
            WORKSTATION = null;
        }

        private void FixupWORKSTATION(BDEWORKSTATION previousValue)
        {
            // During deserialization the collections and foreign key come from the data, so no
            // syncing is done.
            if (IsDeserializing)
            {
                return;
            }
    
            if (previousValue != null && previousValue.AZModell_Schedule.Contains(this))
            {
                    previousValue.AZModell_Schedule.Remove(this);
            }

            if (WORKSTATION != null)
            {
                if (!WORKSTATION.AZModell_Schedule.Contains(this))
                {
                    WORKSTATION.AZModell_Schedule.Add(this);
                }
                // Copying the number goes through the VTTERMNUM setter; with workstation number 12
                // and current value 3, the setter stores 12, and its mismatch check is false, so
                // the reference stays.
                VTTERMNUM = WORKSTATION.VTTERMNUM;
            }

            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Restoring the original reference drops the recorded entry. For A to B, A is
                // recorded; a later B to A removes it.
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
                    // Lets changes on a newly attached workstation be tracked too.
                    WORKSTATION.StartTracking();
                }
            }
        }

        #endregion

        public ValidationResult Validate()
        {
            var validationResult = new ValidationResult();
            // Returns a new result with nothing added, so this entity reports no validation
            // findings.
            return validationResult;
        }
    }
}
