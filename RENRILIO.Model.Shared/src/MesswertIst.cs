/*
 * Holds one row of the "MesswertIst" entity set as a self-tracking, serializable object linked to
 * one Messung. Scalar setters write the field and call OnPropertyChanged, which marks the
 * ChangeTracker Modified unless the entity is Added or Deleted. ID is also logged in
 * PrimaryKeyChangeInfos, and each of the three ID_ keys passes its old value to
 * ChangeTracker.RecordOriginalValue. The Messung property and ID_Messung keep each other
 * consistent. Setting Messung runs FixupMessung, which moves this object between the MesswertIst
 * collections of the old and new Messung and copies the new ID into ID_Messung. Setting a
 * non-matching ID_Messung drops the linked Messung. Both steps are skipped while deserializing.
 */
using System;
using System.ComponentModel;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Data.Entity.Core;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Collections.Generic;
namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// Lets the serializer accept the Messung objects reached through the Messung navigation
    /// property.
    /// </summary>
    [KnownType(typeof(Messung))]
    [DataContract (IsReference=true)]
    public class MesswertIst: IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// Starts with an empty key-change log and a key that names only the entity set.
        /// </summary>
        public MesswertIst()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "MesswertIst";
        }

        #region Primitive Properties
    
        [DataMember]
        public EntityKey UniqueKey
        {
            get;
            set;
        }

        /// <summary>
        /// ID is the only property logged in PrimaryKeyChangeInfos; the ID_ setters record their
        /// originals through ChangeTracker instead.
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
                        if (PrimaryKeyChangeInfos == null) { PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();}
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
                        primarykeyChangeInfo.NewValue = value;
                    }
                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        /// <summary>
        /// Example: if Messung holds an object whose ID is 3, setting ID_Messung to 4 first sets
        /// Messung to null, which removes this entity from that object's MesswertIst, and then
        /// stores 4; setting 3 leaves Messung in place.
        /// </summary>
        [DataMember]
        public int ID_Messung
        {
            get { return _iD_Messung; }
            set
            {
                if (_iD_Messung != value)
                {
                    // Called before the field changes, so the old key value is the one recorded.
                    ChangeTracker.RecordOriginalValue("ID_Messung", _iD_Messung);
                    // While deserializing, Messung may not be restored yet, so the link is left
                    // alone.
                    if (!IsDeserializing)
                    {
                        if (Messung != null && Messung.ID != value)
                        {
                            Messung = null;
                        }
                    }
                    _iD_Messung = value;
                    OnPropertyChanged("ID_Messung");
                }
            }
        }
        private int _iD_Messung;
    
        /// <summary>
        /// No navigation property is tied to this key, so only its original value is recorded.
        /// </summary>
        [DataMember]
        public int ID_MesswertDefinition
        {
            get { return _iD_MesswertDefinition; }
            set
            {
                if (_iD_MesswertDefinition != value)
                {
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
    
        /// <summary>
        /// Double comparison treats NaN as unequal to itself, so assigning NaN over NaN counts as a
        /// change every time.
        /// </summary>
        [DataMember]
        public double Wert
        {
            get { return _wert; }
            set
            {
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
    
        /// <summary>
        /// The setter compares references, so a different Messung object with the same ID still
        /// counts as a change and is fixed up.
        /// </summary>
        [DataMember]
        public Messung Messung
        {
            get { return _messung; }
            set
            {
                if (!ReferenceEquals(_messung, value))
                {
                    var previousValue = _messung;
                    _messung = value;
                    // The fixup runs after the field is written, so it reads the new Messung and
                    // receives the old one as its argument.
                    FixupMessung(previousValue);
                    // This call does not change State itself; a new Messung with a different ID
                    // marks the entity Modified through the ID_Messung assignment in the fixup.
                    OnNavigationPropertyChanged("Messung");
                }
            }
        }
        private Messung _messung;

        #endregion


        #region ExtendedProperties
        /// <summary>
        /// True once ID has changed with tracking on and the entity not Added.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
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
        #region INotityPropertyChanged
        private event PropertyChangedEventHandler _propertyChanged;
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

        #endregion
        #region ObjectChangeTracker
        /// <summary>
        /// Created lazily on first read, which also hooks the delete handler; the getter never
        /// returns null.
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
            // Moves the delete handler from the old tracker to the new one, so only the current
            // tracker can clear Messung.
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

        /// <summary>
        /// On delete, clears Messung so this entity leaves its parent's MesswertIst collection.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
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
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        protected virtual void ClearNavigationProperties()
        {
            // The fixup for null removes this entity from the old Messung's collection; ID_Messung
            // keeps its value.
            Messung = null;
        }
        #endregion
        #region Association Fixup
    
        /// <summary>
        /// Keeps both ends of the Messung link in step and records the replaced Messung for change
        /// tracking.
        /// </summary>
        private void FixupMessung(Messung previousValue)
        {
            // During deserialization references and collections are restored directly, so no
            // collection edits, key copies or original values happen.
            if (IsDeserializing)
            {
                return;
            }
    
            if (previousValue != null && previousValue.MesswertIst.Contains(this))
            {
                previousValue.MesswertIst.Remove(this);
            }
    
            if (Messung != null)
            {
                // The Contains check keeps this entity from appearing twice when the collection
                // already holds it.
                if (!Messung.MesswertIst.Contains(this))
                {
                    Messung.MesswertIst.Add(this);
                }
    
                // Copies the parent key; if it already matches, the ID_Messung setter returns
                // early and does not clear Messung again.
                ID_Messung = Messung.ID;
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // If the new Messung equals the stored original, the link is back where it
                // started, so the entry is removed. Example: original A, set B records A; setting
                // A again removes the entry.
                if (ChangeTracker.OriginalValues.ContainsKey("Messung")
                    && (ChangeTracker.OriginalValues["Messung"] == Messung))
                {
                    ChangeTracker.OriginalValues.Remove("Messung");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Messung", previousValue);
                }
                // A linked Messung whose tracking is off is started through its own StartTracking,
                // so both ends of the link are tracked.
                if (Messung != null && !Messung.ChangeTracker.ChangeTrackingEnabled)
                {
                    Messung.StartTracking();
                }
            }
        }

        #endregion
        #endregion
    }
}
