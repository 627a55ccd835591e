/*
 * Holds one storage location record, with two location text fields and a link to a Ressource, and
 * keeps it in step with a self-tracking change model. Scalar setters raise PropertyChanged through
 * OnPropertyChanged, which also moves the tracker state to Modified. The Ressource setter runs
 * FixupRessource, which copies the Ressource key into ID_Ressource, records the original reference
 * and starts tracking on the new Ressource. Primary-key edits are logged on their own in
 * PrimaryKeyChangeInfos. While a DataContract deserialization runs, IsDeserializing holds back the
 * fixups, and once it ends tracking is switched on; when the linked Ressource goes to Deleted,
 * HandleCascadeDelete marks this record deleted too.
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
    [DataContract(IsReference = true)]
    [KnownType(typeof(Ressource))]
    public class Stamm_Lagerort : IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated, IValidation
    {
        /// <summary>
        /// Starts with an empty key-change log and an EntityKey naming the "Stamm_Lagerort" set; no
        /// key values are filled in here.
        /// </summary>
        public Stamm_Lagerort()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "Stamm_Lagerort";
        }

        #region Primitive Properties
    
        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey { get; set; }
        
        /// <summary>
        /// Primary key. A change is logged only while tracking is on and the entity is not Added,
        /// since a new row has no stored key to update.
        /// </summary>
        [DataMember]
        public int ID
        {
            get { return _iD; }
            set
            {
                if (_iD != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // The dictionary is public and settable, so it can be null here and is
                        // recreated before use.
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        // The first change keeps the value the key had before it, and later
                        // changes only move NewValue. Example: 5 set to 7 then 9 gives
                        // OriginalValue 5 and NewValue 9; setting 5 again leaves an entry from 5
                        // to 5, so IsPrimaryKeyUpdated still returns true.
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
        public int ID_Ressource
        {
            get { return _iD_Ressource; }
            set
            {
                if (_iD_Ressource != value)
                {
                    // The old key goes to the tracker before the field changes, so the pre-edit
                    // value is what gets recorded.
                    ChangeTracker.RecordOriginalValue("ID_Ressource", _iD_Ressource);
                    // A loaded Ressource whose ID no longer matches the new key is dropped, so
                    // that the reference and the key do not disagree. During deserialization both
                    // come from the stream, so the check is skipped.
                    if (!IsDeserializing)
                    {
                        if (Ressource != null && Ressource.ID != value)
                        {
                            // Clearing the reference runs FixupRessource with no new target, which
                            // leaves ID_Ressource alone; the new key is written just below.
                            Ressource = null;
                        }
                    }
                    _iD_Ressource = value;
                    OnPropertyChanged("ID_Ressource");
                }
            }
        }
        private int _iD_Ressource;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public string Ort
        {
            get { return _ort; }
            set
            {
                // Strings compare by content, so assigning equal text raises nothing and leaves
                // the tracker state as it is.
                if (_ort != value)
                {
                    _ort = value;
                    OnPropertyChanged("Ort");
                }
            }
        }
        private string _ort;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public string AktuellerOrt
        {
            get { return _aktuellerOrt; }
            set
            {
                if (_aktuellerOrt != value)
                {
                    _aktuellerOrt = value;
                    OnPropertyChanged("AktuellerOrt");
                }
            }
        }
        private string _aktuellerOrt;

        #endregion
    
        #region Navigation Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember]
        public Ressource Ressource
        {
            get { return _ressource; }
            set
            {
                // Compared by reference, so a different instance with the same ID still counts as
                // a change and runs the fixup.
                if (!ReferenceEquals(_ressource, value))
                {
                    var previousValue = _ressource;
                    _ressource = value;
                    // The fixup runs after the field is set because it reads the new target
                    // through the property and needs the old one as its argument.
                    FixupRessource(previousValue);
                    // Navigation changes leave the tracker state alone; FixupRessource records
                    // them in OriginalValues instead.
                    OnNavigationPropertyChanged("Ressource");
                }
            }
        }
        private Ressource _ressource;

        #endregion
    
        #region Complex Types

        #endregion
    
        #region Primary Key Updates Support

        /// <summary>
        /// True once any key change has been logged. This class never removes an entry, so
        /// reverting the key does not reset it.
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
        /// Every scalar setter ends here. Added and Deleted are kept, so a new row stays an insert
        /// and a deleted one stays a delete; any other state becomes Modified.
        /// ChangeTrackingEnabled is not checked.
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
        /// Implemented explicitly, so subscribers reach it only through an INotifyPropertyChanged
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
            // Created on first read and wired to HandleObjectStateChanging, so the getter never
            // returns null.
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
                // Unhooks the old tracker before replacing it, so a tracker this entity no longer
                // uses cannot clear its navigation properties.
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
            // On delete, the Ressource link is dropped, and through FixupRessource the cascade
            // handler is detached from that Ressource.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
        /// <summary>
        /// FixupRessource hooks this to the linked Ressource's tracker; when that Ressource goes to
        /// Deleted, this record is passed to MarkAsDeleted.
        /// </summary>
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }
        #endregion
    
        #region Deserialization Methods
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            // Set before members are read, so setters and fixups skip their reference checks while
            // the object graph is only partly built.
            IsDeserializing = true;
        }
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
    		// Tracking starts after load, so only changes made from here on are recorded.
    		ChangeTracker.ChangeTrackingEnabled = true;
        }
        protected bool IsDeserializing { get; private set; }

        #endregion
    
        #region Navigation Fixup
    
        protected virtual void ClearNavigationProperties()
        {
            Ressource = null;
        }

        private void FixupRessource(Ressource previousValue)
        {
            // The cascade subscription moves from the previous Ressource to the new one. This part
            // also runs during deserialization, so restored links still cascade deletes.
            if (previousValue != null)
            {
               previousValue.ChangeTracker.ObjectStateChanging -= HandleCascadeDelete;
            }
    
            if (Ressource != null)
            {
               Ressource.ChangeTracker.ObjectStateChanging += HandleCascadeDelete;
            }
            if (IsDeserializing)
            {
                return;
            }
    
            if (Ressource != null)
            {
                // Goes through the ID_Ressource setter; its mismatch check sees equal IDs and
                // keeps the reference.
                ID_Ressource = Ressource.ID;
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Going back to the reference stored as original removes the entry, so a revert
                // leaves no pending change; any other assignment records the previous reference.
                // Example: R1 to R2 records R1, and R2 back to R1 finds R1 stored and removes it.
                if (ChangeTracker.OriginalValues.ContainsKey("Ressource")
                    && ReferenceEquals(ChangeTracker.OriginalValues["Ressource"], Ressource))
                {
                    ChangeTracker.OriginalValues.Remove("Ressource");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Ressource", previousValue);
                }
                // A Ressource attached from outside is brought into tracking so that its own later
                // changes are recorded.
                if (Ressource != null && !Ressource.ChangeTracker.ChangeTrackingEnabled)
                {
                    Ressource.StartTracking();
                }
            }
        }

        #endregion
    
        #endregion

        /// <summary>
        /// Adds nothing to a fresh ValidationResult, so this entity reports whatever the result
        /// holds by default.
        /// </summary>
        public ValidationResult Validate()
        {
            var result = new ValidationResult();
            
            return result;
        }

    }
}
