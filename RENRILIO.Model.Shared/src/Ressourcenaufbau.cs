/*
 * Represents a resource-structure node as a change-tracked entity. Changes to the key ID are
 * logged in PrimaryKeyChangeInfos, while ID_Base, ID_Kategorie and ID_Ressource pass their old
 * values to ChangeTracker.RecordOriginalValue. The foreign key ID_Ressource and the Ressource
 * reference are kept in step from both sides. Setting the key drops a reference with another ID,
 * and setting the reference copies its ID into the key through FixupRessource. Deleting the entity
 * clears the reference through ClearNavigationProperties, and both sync paths are skipped while
 * IsDeserializing is true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Core;
using System.Runtime.Serialization;

namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// Resource-structure node, the twin of Kategorienaufbau: places a Ressource in a category
    /// and below an optional parent node (ID_Base). Hauptressource marks a main resource.
    /// </summary>
    [KnownType(typeof(Ressource))]
    [DataContract(IsReference = true)]
    public class Ressourcenaufbau : IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated, IValidation
    {
        /// <summary>
        /// The key-change dictionary starts empty, so IsPrimaryKeyUpdated reports false until a key
        /// property changes on a tracked entity.
        /// </summary>
        public Ressourcenaufbau()
        {
            // Data contract deserialization skips this constructor, so a deserialized node keeps
            // the PrimaryKeyChangeInfos from the stream, which may be null.
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "Ressourcenaufbau";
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
                // An unchanged value returns early: no tracker entry, no state change, no event.
                if (_iD != value)
                {
                    // Key changes are recorded only for tracked entities that are not Added; the
                    // first change keeps the original value, later ones only NewValue.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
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
                        // Example: ID from 3 to 8 on a tracked node not in Added state stores
                        // OriginalValue 3 and NewValue 8, and IsPrimaryKeyUpdated then returns
                        // true.
                        primarykeyChangeInfo.NewValue = value;
                    }
                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        [DataMember]
        public Nullable<int> ID_Base
        {
            get { return _iD_Base; }
            set
            {
                // Nullable comparison: null to 0 counts as a change, null to null does not.
                if (_iD_Base != value)
                {
                    // Unlike the ID setter, this call is made without checking
                    // ChangeTrackingEnabled or the tracker state.
                    ChangeTracker.RecordOriginalValue("ID_Base", _iD_Base);
                    _iD_Base = value;
                    OnPropertyChanged("ID_Base");
                }
            }
        }
        private Nullable<int> _iD_Base;
    
        [DataMember]
        public int ID_Ressource
        {
            get { return _iD_Ressource; }
            set
            {
                if (_iD_Ressource != value)
                {
                    // The old key is handed to the tracker before it is overwritten.
                    ChangeTracker.RecordOriginalValue("ID_Ressource", _iD_Ressource);
                    // Skipped while deserializing, since the reference may arrive before the key.
                    if (!IsDeserializing)
                    {
                        // A loaded Ressource that no longer matches the new key is dropped.
                        if (Ressource != null && Ressource.ID != value)
                        {
                            // Goes through the Ressource setter, so FixupRessource records the
                            // dropped reference while tracking is on; with a null reference it
                            // does not touch ID_Ressource, which is then written below.
                            Ressource = null;
                        }
                    }
                    _iD_Ressource = value;
                    OnPropertyChanged("ID_Ressource");
                }
            }
        }
        private int _iD_Ressource;
    
        [DataMember]
        public int ID_Kategorie
        {
            get { return _iD_Kategorie; }
            set
            {
                if (_iD_Kategorie != value)
                {
                    ChangeTracker.RecordOriginalValue("ID_Kategorie", _iD_Kategorie);
                    _iD_Kategorie = value;
                    OnPropertyChanged("ID_Kategorie");
                }
            }
        }
        private int _iD_Kategorie;
    
        [DataMember]
        public Nullable<bool> Hauptressource
        {
            get { return _hauptressource; }
            set
            {
                if (_hauptressource != value)
                {
                    _hauptressource = value;
                    OnPropertyChanged("Hauptressource");
                }
            }
        }
        private Nullable<bool> _hauptressource;

        #endregion

        #region Navigation Properties
    
        [DataMember]
        public Ressource Ressource
        {
            get { return _ressource; }
            set
            {
                // Reference comparison: a different Ressource object with the same ID still counts
                // as a change and runs the fixup.
                if (!ReferenceEquals(_ressource, value))
                {
                    var previousValue = _ressource;
                    // Stored before FixupRessource so the ID_Ressource setter it triggers sees the
                    // new reference, whose ID matches, and keeps it. Example: linking a Ressource
                    // with ID 12 while ID_Ressource is 5 sets ID_Ressource to 12 and keeps the
                    // reference.
                    _ressource = value;
                    FixupRessource(previousValue);
                    // If the new Ressource has the same ID as before, the ID_Ressource setter
                    // returns early and the tracker state stays as it was.
                    OnNavigationPropertyChanged("Ressource");
                }
            }
        }
        private Ressource _ressource;

        #endregion

        #region ExtendedProperties

        public bool IsPrimaryKeyUpdated()
        {
            // A null dictionary after deserialization counts as no key change.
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
                if (_changeTracker != null)
                {
                    // The old tracker loses the Deleted handler, so a later delete through it
                    // would no longer clear Ressource.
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
            // On Deleted the Ressource reference is released; ID_Ressource keeps its value.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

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

        protected virtual void ClearNavigationProperties()
        {
            // Runs through the setter, so FixupRessource records the removed reference while
            // tracking is on and leaves the foreign key as it was.
            Ressource = null;
        }

        #endregion

        #endregion

        #region Association Fixup
    
        private void FixupRessource(Ressource previousValue)
        {
            // During deserialization neither the key copy nor the original-value bookkeeping runs.
            if (IsDeserializing)
            {
                return;
            }

            // With a null reference the foreign key is left unchanged, since ID_Ressource is an
            // int and has no null state.
            if (Ressource != null)
            {
                // Keeps the foreign key equal to the new reference.
                ID_Ressource = Ressource.ID;
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Setting the reference back to its original value removes the entry.
                if (ChangeTracker.OriginalValues.ContainsKey("Ressource")
                    && (ChangeTracker.OriginalValues["Ressource"] == Ressource))
                {
                    ChangeTracker.OriginalValues.Remove("Ressource");
                }
                else
                {
                    // Example: the first change from A to B records A; switching back to A later
                    // takes the branch above and removes the entry.
                    ChangeTracker.RecordOriginalValue("Ressource", previousValue);
                }
                // The linked Ressource gets StartTracking only while this node tracks and only if
                // its own tracking is off.
                if (Ressource != null && !Ressource.ChangeTracker.ChangeTrackingEnabled)
                {
                    Ressource.StartTracking();
                }
            }
        }

        #endregion

        public ValidationResult Validate()
        {
            // No property is checked; each call returns a new ValidationResult.
            return new ValidationResult();
        }
    }
}
