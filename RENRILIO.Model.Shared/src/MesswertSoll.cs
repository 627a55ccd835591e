/*
 * Defines a self-tracking data-contract entity holding one double value with its timestamp, cycle
 * and counter, keyed by ID and linked through three foreign keys. Assigning the Messung reference
 * runs FixupMessung, which moves this object between the old and new Messung.MesswertSoll
 * collections and copies Messung.ID into ID_Messung; that setter in turn records the old key and
 * marks the entity Modified. Assigning a different ID_Messung drops a Messung that no longer
 * matches, and a Deleted state clears the reference. While IsDeserializing is set, both directions
 * are skipped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Core;
using System.Runtime.Serialization;

namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// Target value of a measurement, the twin of MesswertIst: tied to a Messung run through
    /// ID_Messung and the Messung navigation property.
    /// </summary>
    [KnownType(typeof(Messung))]
    [DataContract(IsReference = true)]
    public class MesswertSoll : IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// The key-change dictionary starts empty, so IsPrimaryKeyUpdated reports false until a key
        /// property changes on a tracked entity.
        /// </summary>
        public MesswertSoll()
        {
            // A data contract serializer does not run this constructor, so the ID setter still
            // checks the dictionary for null.
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            // Only the entity set name is set; the key's member values stay unset.
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "MesswertSoll";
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
                // Writing the same ID is a no-op: no key entry, no state change, no event.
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
                            // Example: an Unchanged entity with ID 10 set to 11 and then 12 has
                            // one entry with OriginalValue 10 and NewValue 12.
                            primarykeyChangeInfo.OriginalValue = _iD;
                            PrimaryKeyChangeInfos.Add("ID", primarykeyChangeInfo);
                        }
                        primarykeyChangeInfo.NewValue = value;
                    }
                    _iD = value;
                    // The ID is written and notified even when no key entry was made, as for an
                    // Added entity or with tracking off.
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        [DataMember]
        public int ID_Messung
        {
            get { return _iD_Messung; }
            set
            {
                // When FixupMessung copies Messung.ID in here, the Messung matches the new key and
                // is kept, so the two setters do not call each other again; an equal key returns
                // at once.
                if (_iD_Messung != value)
                {
                    // The old key is handed to the tracker before it is overwritten.
                    ChangeTracker.RecordOriginalValue("ID_Messung", _iD_Messung);
                    // Skipped while deserializing, since the reference may arrive before the key.
                    if (!IsDeserializing)
                    {
                        // A loaded Messung whose ID no longer matches the new key is dropped.
                        if (Messung != null && Messung.ID != value)
                        {
                            // This runs the Messung setter, whose FixupMessung call removes this
                            // object from the old Messung.MesswertSoll and records the old
                            // reference; no key is copied back, since the new reference is null.
                            // Example: ID_Messung 3 with a Messung of ID 3, set to 4, leaves
                            // Messung null and ID_Messung 4.
                            Messung = null;
                        }
                    }
                    _iD_Messung = value;
                    OnPropertyChanged("ID_Messung");
                }
            }
        }
        private int _iD_Messung;
    
        [DataMember]
        public int ID_MesswertDefinition
        {
            get { return _iD_MesswertDefinition; }
            set
            {
                if (_iD_MesswertDefinition != value)
                {
                    // Only the original value is recorded; this type holds no reference for this
                    // key to keep in step.
                    ChangeTracker.RecordOriginalValue("ID_MesswertDefinition", _iD_MesswertDefinition);
                    _iD_MesswertDefinition = value;
                    OnPropertyChanged("ID_MesswertDefinition");
                }
            }
        }
        private int _iD_MesswertDefinition;
    
        [DataMember]
        public int ID_MesswertGruppe
        {
            get { return _iD_MesswertGruppe; }
            set
            {
                if (_iD_MesswertGruppe != value)
                {
                    ChangeTracker.RecordOriginalValue("ID_MesswertGruppe", _iD_MesswertGruppe);
                    _iD_MesswertGruppe = value;
                    OnPropertyChanged("ID_MesswertGruppe");
                }
            }
        }
        private int _iD_MesswertGruppe;
    
        [DataMember]
        public double Wert
        {
            get { return _wert; }
            set
            {
                // Double comparison: NaN never equals itself, so writing NaN over NaN raises a
                // change every time.
                if (_wert != value)
                {
                    _wert = value;
                    OnPropertyChanged("Wert");
                }
            }
        }
        private double _wert;
    
        [DataMember]
        public Nullable<System.DateTime> Zeitstempel
        {
            get { return _zeitstempel; }
            set
            {
                if (_zeitstempel != value)
                {
                    _zeitstempel = value;
                    OnPropertyChanged("Zeitstempel");
                }
            }
        }
        private Nullable<System.DateTime> _zeitstempel;
    
        [DataMember]
        public short Messzyklus
        {
            get { return _messzyklus; }
            set
            {
                if (_messzyklus != value)
                {
                    _messzyklus = value;
                    OnPropertyChanged("Messzyklus");
                }
            }
        }
        private short _messzyklus;
    
        [DataMember]
        public Nullable<int> Zaehler
        {
            get { return _zaehler; }
            set
            {
                if (_zaehler != value)
                {
                    _zaehler = value;
                    OnPropertyChanged("Zaehler");
                }
            }
        }
        private Nullable<int> _zaehler;

        #endregion

        #region Navigation Properties
    
        [DataMember]
        public Messung Messung
        {
            get { return _messung; }
            set
            {
                // Identity, not ID, decides: another instance with the same ID still counts as a
                // change and goes through FixupMessung.
                if (!ReferenceEquals(_messung, value))
                {
                    var previousValue = _messung;
                    // The field is written first because FixupMessung reads the new reference
                    // through the property and receives only the old one as argument.
                    _messung = value;
                    FixupMessung(previousValue);
                    OnNavigationPropertyChanged("Messung");
                }
            }
        }
        private Messung _messung;

        #endregion

        #region ExtendedProperties

        public bool IsPrimaryKeyUpdated()
        {
            // A null dictionary counts as no key change; any entry, even one whose new value
            // equals its original, counts as one.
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
                // Ignored by the tracker while tracking is off, so setters run during loading
                // leave the state as it was.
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
                // The handler moves with the tracker, so a replaced tracker no longer drives this
                // entity; after null is assigned, the next read creates a fresh one.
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

        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                // The tracker raises the event before storing Deleted, so the reference is cleared
                // while the old state still shows.
                ClearNavigationProperties();
            }
        }

        /// <summary>
        /// Set by the two serialization hooks and read by the ID_Messung setter and FixupMessung.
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

        protected virtual void ClearNavigationProperties()
        {
            // Goes through the setter, so FixupMessung takes this object out of the Messung's
            // collection and records the reference; ID_Messung keeps its value because the key is
            // copied only from a non-null Messung.
            Messung = null;
        }

        #endregion

        #endregion

        #region Association Fixup
    
        private void FixupMessung(Messung previousValue)
        {
            // During deserialization neither collection is touched, the key is not copied and
            // nothing is recorded.
            if (IsDeserializing)
            {
                return;
            }

            // Taken out of the old collection first, so it is never listed twice.
            if (previousValue != null && previousValue.MesswertSoll.Contains(this))
            {
                previousValue.MesswertSoll.Remove(this);
            }

            if (Messung != null)
            {
                if (!Messung.MesswertSoll.Contains(this))
                {
                    Messung.MesswertSoll.Add(this);
                }

                // Keeps the foreign key equal to the new reference.
                ID_Messung = Messung.ID;
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Setting the reference back to its original value removes the entry.
                if (ChangeTracker.OriginalValues.ContainsKey("Messung")
                    && (ChangeTracker.OriginalValues["Messung"] == Messung))
                {
                    ChangeTracker.OriginalValues.Remove("Messung");
                }
                else
                {
                    // RecordOriginalValue keeps only the first reference and does nothing for an
                    // Added entity. Example: A replaced by B records A; B back to A removes the
                    // entry; A then replaced by C records A again.
                    ChangeTracker.RecordOriginalValue("Messung", previousValue);
                }
                if (Messung != null && !Messung.ChangeTracker.ChangeTrackingEnabled)
                {
                    // Called only when the newly linked Messung reports tracking off; one already
                    // tracked is left as it is.
                    Messung.StartTracking();
                }
            }
        }

        #endregion
    }
}
