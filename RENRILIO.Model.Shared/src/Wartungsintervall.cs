/*
 * Holds one maintenance interval record, with a cyclic flag, interval and preview lengths, a
 * Wartungstyp reference keyed by ID_Typ, and three dependent detail records. Scalar setters go
 * through OnPropertyChanged, which marks the tracker Modified, and each navigation setter runs a
 * Fixup method that records original references and starts tracking on new targets. For
 * Wartungsintervall_Laufzeit, Wartungsintervall_Takt and Wartungsintervall_Zeit this record is the
 * owning side: the fixup sets the dependent's back reference, hooks the dependent's
 * HandleCascadeDelete to this tracker and passes a replaced dependent to MarkAsDeleted.
 * Wartungstyp is a looked-up reference whose ID is copied into ID_Typ. Validate checks the type
 * key and the interval of cyclic records.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [KnownType(typeof(Wartungsintervall_Takt))]
    [KnownType(typeof(Wartungsintervall_Zeit))]
    [DataContract(IsReference = true)]
    [KnownType(typeof(Wartungsintervall_Laufzeit))]
    [KnownType(typeof(Wartungstyp))]
    public class Wartungsintervall : IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated, IValidation
    {
        /// <summary>
        /// Starts with an empty key-change log and an EntityKey naming the "Wartungsintervall" set,
        /// with no key values filled in.
        /// </summary>
        public Wartungsintervall()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "Wartungsintervall";
        }

        #region Primitive Properties
    
        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey { get; set; }
        
        [DataMember]
        public int ID
        {
            get { return _iD; }
            set
            {
                if (_iD != value)
                {
                    // Key changes are logged only while tracking is on and the entity is not
                    // Added. The first change fixes OriginalValue and later ones only move
                    // NewValue, so 3 to 4 to 8 gives 3 and 8.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            // The dictionary is a public settable property and can be null, so it
                            // is recreated before use.
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "ID";
                            primaryKeyChangeInfo.OriginalValue = _iD;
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
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public bool Zyklisch
        {
            get { return _zyklisch; }
            set
            {
                // Read by Validate, where true makes an Intervall of exactly 0 invalid.
                if (_zyklisch != value)
                {
                    _zyklisch = value;
                    OnPropertyChanged("Zyklisch");
                }
            }
        }
        private bool _zyklisch;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<int> Intervall
        {
            get { return _intervall; }
            set
            {
                // Comparison on Nullable<int> is lifted: null to null is no change and raises
                // nothing, while null to 0 is a change and marks the entity Modified.
                if (_intervall != value)
                {
                    _intervall = value;
                    OnPropertyChanged("Intervall");
                }
            }
        }
        private Nullable<int> _intervall;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<int> VorschauIntervall
        {
            get { return _vorschauIntervall; }
            set
            {
                // Same null handling as Intervall.
                if (_vorschauIntervall != value)
                {
                    _vorschauIntervall = value;
                    OnPropertyChanged("VorschauIntervall");
                }
            }
        }
        private Nullable<int> _vorschauIntervall;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public int ID_Typ
        {
            get { return _iD_Typ; }
            set
            {
                if (_iD_Typ != value)
                {
                    // The old type key goes to the tracker before the field changes.
                    ChangeTracker.RecordOriginalValue("ID_Typ", _iD_Typ);
                    // A loaded Wartungstyp with a different ID is dropped, so ID_Typ and the
                    // reference agree. During deserialization both come from the stream, so the
                    // check is skipped.
                    if (!IsDeserializing)
                    {
                        if (Wartungstyp != null && Wartungstyp.ID != value)
                        {
                            // FixupWartungstyp with a null target leaves ID_Typ untouched, so the
                            // key written below stands.
                            Wartungstyp = null;
                        }
                    }
                    _iD_Typ = value;
                    OnPropertyChanged("ID_Typ");
                }
            }
        }
        private int _iD_Typ;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<bool> KeineAngaben
        {
            get { return _keineAngaben; }
            set
            {
                // Three-valued flag: null and false are distinct, so moving between them raises a
                // change.
                if (_keineAngaben != value)
                {
                    _keineAngaben = value;
                    OnPropertyChanged("KeineAngaben");
                }
            }
        }
        private Nullable<bool> _keineAngaben;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Nullable<bool> calculateIntervalByLastTarget
        {
            get { return _calculateIntervalByLastTarget; }
            set
            {
                if (_calculateIntervalByLastTarget != value)
                {
                    // The notification carries the property name exactly, lower-case first letter
                    // included, so bindings must use that spelling.
                    _calculateIntervalByLastTarget = value;
                    OnPropertyChanged("calculateIntervalByLastTarget");
                }
            }
        }
        private Nullable<bool> _calculateIntervalByLastTarget;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Wartungsintervall_Laufzeit Wartungsintervall_Laufzeit
        {
            get { return _wartungsintervall_Laufzeit; }
            set
            {
                // Reference comparison decides whether the dependent was swapped; the fixup then
                // rewires the back reference, cascade delete and tracking.
                if (!ReferenceEquals(_wartungsintervall_Laufzeit, value))
                {
                    var previousValue = _wartungsintervall_Laufzeit;
                    _wartungsintervall_Laufzeit = value;
                    FixupWartungsintervall_Laufzeit(previousValue);
                    OnNavigationPropertyChanged("Wartungsintervall_Laufzeit");
                }
            }
        }
        private Wartungsintervall_Laufzeit _wartungsintervall_Laufzeit;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Wartungsintervall_Takt Wartungsintervall_Takt
        {
            get { return _wartungsintervall_Takt; }
            set
            {
                // Same swap handling as Wartungsintervall_Laufzeit, through
                // FixupWartungsintervall_Takt.
                if (!ReferenceEquals(_wartungsintervall_Takt, value))
                {
                    var previousValue = _wartungsintervall_Takt;
                    _wartungsintervall_Takt = value;
                    FixupWartungsintervall_Takt(previousValue);
                    OnNavigationPropertyChanged("Wartungsintervall_Takt");
                }
            }
        }
        private Wartungsintervall_Takt _wartungsintervall_Takt;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Wartungsintervall_Zeit Wartungsintervall_Zeit
        {
            get { return _wartungsintervall_Zeit; }
            set
            {
                // Same swap handling as the other dependents, through FixupWartungsintervall_Zeit.
                if (!ReferenceEquals(_wartungsintervall_Zeit, value))
                {
                    var previousValue = _wartungsintervall_Zeit;
                    _wartungsintervall_Zeit = value;
                    FixupWartungsintervall_Zeit(previousValue);
                    OnNavigationPropertyChanged("Wartungsintervall_Zeit");
                }
            }
        }
        private Wartungsintervall_Zeit _wartungsintervall_Zeit;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Wartungstyp Wartungstyp
        {
            get { return _wartungstyp; }
            set
            {
                // The reference behind ID_Typ; its fixup copies the key instead of setting a back
                // reference.
                if (!ReferenceEquals(_wartungstyp, value))
                {
                    var previousValue = _wartungstyp;
                    _wartungstyp = value;
                    FixupWartungstyp(previousValue);
                    OnNavigationPropertyChanged("Wartungstyp");
                }
            }
        }
        private Wartungstyp _wartungstyp;

        #endregion
    
        #region Complex Types

        #endregion
    
        #region Primary Key Updates Support

        /// <summary>
        /// True after any logged key change. No entry is removed in this class, so a reverted key
        /// still counts.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
        }
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

        #endregion

        #region ChangeTracking
    
        #region INotifyPropertyChanged Members
        /// <summary>
        /// Every scalar setter ends here. Added and Deleted are kept, any other state becomes
        /// Modified, and ChangeTrackingEnabled is not checked. Navigation setters use
        /// OnNavigationPropertyChanged instead and leave the state alone.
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
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Explicit implementation, so handlers attach only through an INotifyPropertyChanged
        /// reference.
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
        private event PropertyChangedEventHandler _propertyChanged;
        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            get 
            {
                // Created lazily and wired to HandleObjectStateChanging, so reading ChangeTracker
                // never yields null.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // The handler is moved with the tracker, so a replaced tracker no longer reaches
                // this entity.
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
            // On delete all four links are nulled. With tracking on, each dependent's fixup then
            // clears its back reference and passes it to MarkAsDeleted unless it is Added.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
        #endregion
    
        #region Deserialization Methods
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            // Makes setters and fixups skip reference checks while members arrive from the stream.
            IsDeserializing = true;
        }
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
    		// Tracking starts only once the whole object is read.
    		ChangeTracker.ChangeTrackingEnabled = true;
        }
        protected bool IsDeserializing { get; private set; }

        #endregion
    
        #region Navigation Fixup
    
        /// <summary>
        /// Each link is cleared through its setter, so the matching fixup unhooks handlers and back
        /// references.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
            Wartungsintervall_Laufzeit = null;
            Wartungsintervall_Takt = null;
            Wartungsintervall_Zeit = null;
            Wartungstyp = null;
        }

        private void FixupWartungsintervall_Laufzeit(Wartungsintervall_Laufzeit previousValue)
        {
            // This record's tracker is rewired from the previous dependent's HandleCascadeDelete
            // to the new one's. This also runs during deserialization, so a loaded graph still
            // cascades deletes from this record to its dependent.
            if (previousValue != null)
            {
                ChangeTracker.ObjectStateChanging -= previousValue.HandleCascadeDelete;
            }
            if (Wartungsintervall_Laufzeit != null)
            {
               ChangeTracker.ObjectStateChanging += Wartungsintervall_Laufzeit.HandleCascadeDelete;
            }
            if (IsDeserializing)
            {
                return;
            }
            // The old dependent's back reference is cleared only if it still points here, so a
            // dependent already moved to another interval keeps that link.
            if (previousValue != null && ReferenceEquals(previousValue.Wartungsintervall, this))
            {
                previousValue.Wartungsintervall = null;
            }
    
            if (Wartungsintervall_Laufzeit != null)
            {
                // Sets the dependent's side of the one-to-one link so both ends agree.
                Wartungsintervall_Laufzeit.Wartungsintervall = this;
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Putting back the dependent stored as original removes the entry and leaves that
                // dependent's state alone.
                if (ChangeTracker.OriginalValues.ContainsKey("Wartungsintervall_Laufzeit")
                    && ReferenceEquals(ChangeTracker.OriginalValues["Wartungsintervall_Laufzeit"], Wartungsintervall_Laufzeit))
                {
                    ChangeTracker.OriginalValues.Remove("Wartungsintervall_Laufzeit");
                }
                else
                {
                    // Any other swap records the previous dependent and passes it to MarkAsDeleted
                    // unless it is Added, since a dependent never stored has no row to delete.
                    // Example: stored L1 replaced by L2 records L1 and marks it deleted, while an
                    // Added previous dependent is only dropped.
                    ChangeTracker.RecordOriginalValue("Wartungsintervall_Laufzeit", previousValue);
                    if (previousValue != null && previousValue.ChangeTracker.State != ObjectState.Added)
                    {
                        previousValue.MarkAsDeleted();
                    }
                }
                // A dependent attached from outside starts tracking so its own edits are recorded.
                if (Wartungsintervall_Laufzeit != null && !Wartungsintervall_Laufzeit.ChangeTracker.ChangeTrackingEnabled)
                {
                    Wartungsintervall_Laufzeit.StartTracking();
                }
            }
        }

        private void FixupWartungsintervall_Takt(Wartungsintervall_Takt previousValue)
        {
            // Same steps as for Wartungsintervall_Laufzeit: cascade hook, back reference, original
            // value under the "Wartungsintervall_Takt" key and deletion of a replaced stored
            // dependent.
            if (previousValue != null)
            {
                ChangeTracker.ObjectStateChanging -= previousValue.HandleCascadeDelete;
            }
            if (Wartungsintervall_Takt != null)
            {
               ChangeTracker.ObjectStateChanging += Wartungsintervall_Takt.HandleCascadeDelete;
            }
            if (IsDeserializing)
            {
                return;
            }
            if (previousValue != null && ReferenceEquals(previousValue.Wartungsintervall, this))
            {
                previousValue.Wartungsintervall = null;
            }
    
            if (Wartungsintervall_Takt != null)
            {
                Wartungsintervall_Takt.Wartungsintervall = this;
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("Wartungsintervall_Takt")
                    && ReferenceEquals(ChangeTracker.OriginalValues["Wartungsintervall_Takt"], Wartungsintervall_Takt))
                {
                    ChangeTracker.OriginalValues.Remove("Wartungsintervall_Takt");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Wartungsintervall_Takt", previousValue);
                    // A replaced Takt record that is not Added is passed to MarkAsDeleted; an
                    // Added one is only dropped.
                    if (previousValue != null && previousValue.ChangeTracker.State != ObjectState.Added)
                    {
                        previousValue.MarkAsDeleted();
                    }
                }
                if (Wartungsintervall_Takt != null && !Wartungsintervall_Takt.ChangeTracker.ChangeTrackingEnabled)
                {
                    Wartungsintervall_Takt.StartTracking();
                }
            }
        }

        private void FixupWartungsintervall_Zeit(Wartungsintervall_Zeit previousValue)
        {
            // Same steps again for Wartungsintervall_Zeit, with its own key in OriginalValues.
            if (previousValue != null)
            {
                ChangeTracker.ObjectStateChanging -= previousValue.HandleCascadeDelete;
            }
            if (Wartungsintervall_Zeit != null)
            {
               ChangeTracker.ObjectStateChanging += Wartungsintervall_Zeit.HandleCascadeDelete;
            }
            if (IsDeserializing)
            {
                return;
            }
            if (previousValue != null && ReferenceEquals(previousValue.Wartungsintervall, this))
            {
                previousValue.Wartungsintervall = null;
            }
    
            if (Wartungsintervall_Zeit != null)
            {
                Wartungsintervall_Zeit.Wartungsintervall = this;
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("Wartungsintervall_Zeit")
                    && ReferenceEquals(ChangeTracker.OriginalValues["Wartungsintervall_Zeit"], Wartungsintervall_Zeit))
                {
                    ChangeTracker.OriginalValues.Remove("Wartungsintervall_Zeit");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Wartungsintervall_Zeit", previousValue);
                    // As for the other dependents, only a stored previous Zeit record is passed to
                    // MarkAsDeleted.
                    if (previousValue != null && previousValue.ChangeTracker.State != ObjectState.Added)
                    {
                        previousValue.MarkAsDeleted();
                    }
                }
                if (Wartungsintervall_Zeit != null && !Wartungsintervall_Zeit.ChangeTracker.ChangeTrackingEnabled)
                {
                    Wartungsintervall_Zeit.StartTracking();
                }
            }
        }

        private void FixupWartungstyp(Wartungstyp previousValue)
        {
            // Unlike the dependents, there is no cascade hook or back reference, and the whole
            // fixup is skipped while deserializing, so ID_Typ from the stream stands.
            if (IsDeserializing)
            {
                return;
            }
            if (Wartungstyp != null)
            {
                // Goes through the ID_Typ setter; the IDs match, so its mismatch check keeps the
                // reference. Clearing Wartungstyp leaves ID_Typ as it was.
                ID_Typ = Wartungstyp.ID;
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Putting back the original Wartungstyp removes the entry; any other assignment
                // records the previous one.
                if (ChangeTracker.OriginalValues.ContainsKey("Wartungstyp")
                    && ReferenceEquals(ChangeTracker.OriginalValues["Wartungstyp"], Wartungstyp))
                {
                    ChangeTracker.OriginalValues.Remove("Wartungstyp");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Wartungstyp", previousValue);
                }
                // A Wartungstyp attached from outside starts tracking so its own later edits are
                // recorded.
                if (Wartungstyp != null && !Wartungstyp.ChangeTracker.ChangeTrackingEnabled)
                {
                    Wartungstyp.StartTracking();
                }
            }
        }

        #endregion
    
        #endregion

        #region Validation

        public ValidationResult Validate()
        {
            // Every failing rule adds its own message instead of stopping at the first, so both
            // errors can come back together.
            var result = new ValidationResult();
            // 0 is taken as no type set; any other value passes this check whether or not
            // Wartungstyp is loaded.
            if(ID_Typ == 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("MCI001","Wartungstyp ist ungültig!"));
            }
            // Only an exact 0 is rejected, and only for cyclic records: Zyklisch true with
            // Intervall null passes, and so does Zyklisch false with Intervall 0.
            if (Zyklisch && Intervall.HasValue && Intervall.Value == 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("MCI002","Intervall bei zyklischer Wartung muss > 0 sein!"));
            }

            return result;

        }

        #endregion
    }
}
