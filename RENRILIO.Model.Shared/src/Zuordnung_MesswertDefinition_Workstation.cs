/*
 * Holds one assignment record that ties a MesswertDefinition, a MesswertGruppe and a VTTermNum to
 * an Erfassungsart, optional Einheit and MesswertTyp references, and default and reference values,
 * and it tracks its own changes through an ObjectChangeTracker. Scalar setters mark the tracker
 * Modified, and changes to ID_MesswertDefinition, VTTermNum and ID_MesswertGruppe are also
 * collected in PrimaryKeyChangeInfos with their first original value. Navigation setters call a
 * Fixup method that copies the related entity's ID into the matching foreign key, records the
 * previous reference and starts tracking on the new one. Each foreign-key setter in turn drops a
 * reference whose ID no longer matches. While IsDeserializing is set, those fixups and drops are
 * skipped, and OnDeserialized switches tracking on once the object is filled. Deleting a
 * referenced MesswertDefinition or MesswertGruppe cascades to this object through
 * HandleCascadeDelete.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.ComponentModel;
    using System.Data.Entity.Core;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Collections.Generic;
    
    /// <summary>
    /// DataContract with IsReference=true makes the DataContractSerializer keep object identity, so
    /// a related entity reached twice in the graph is written once and shared on read. The
    /// KnownType list names the related entity types so they can be deserialized through the
    /// navigation properties.
    /// </summary>
    [KnownTypeAttribute(typeof(Einheit))]
    [KnownTypeAttribute(typeof(MesswertGruppe))]
    [KnownTypeAttribute(typeof(MesswertTyp))]
    [DataContractAttribute(IsReference=true)]
    [KnownTypeAttribute(typeof(Erfassungsart))]
    [KnownTypeAttribute(typeof(MesswertDefinition))]
    public class Zuordnung_MesswertDefinition_Workstation : IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated, IValidation
    {
        /// <summary>
        /// Creates the key-change dictionary up front so the key setters and IsPrimaryKeyUpdated
        /// start from an empty map. UniqueKey gets only its entity set name here and no key values.
        /// </summary>
        public Zuordnung_MesswertDefinition_Workstation()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "Zuordnung_MesswertDefinition_Workstation";
        }
    
        #region Primitive Properties
    
        /// <summary>
        /// Serialized along with the scalar values; only its EntitySetName is set inside this
        /// class.
        /// </summary>
        [DataMember]
        public EntityKey UniqueKey { get; set; }
    
        private int _iD_MesswertDefinition;
        [DataMember]
        public int ID_MesswertDefinition
        {
            get
            {
                return _iD_MesswertDefinition;
            }
            set
            {
                if (_iD_MesswertDefinition != value)
                {
                    // A key change is logged only when tracking is on and the entity is not newly
                    // Added. The first change stores the value before it as OriginalValue, and
                    // later changes only overwrite NewValue. Example: 5 changed to 7 and then to 9
                    // leaves OriginalValue 5 and NewValue 9. The entry stays in the dictionary
                    // after it is created, even if the value is set back to 5.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
    
                        PrimaryKeyChangeInfo change = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID_MesswertDefinition"))
                            change = PrimaryKeyChangeInfos["ID_MesswertDefinition"];
                        else
                        {
                            change = new PrimaryKeyChangeInfo();
                            change.PropertyName = "ID_MesswertDefinition";
                            change.OriginalValue = _iD_MesswertDefinition;
                            PrimaryKeyChangeInfos.Add("ID_MesswertDefinition", change);
                        }
                        change.NewValue = value;
                    }
                    // During deserialization the key and the reference arrive independently, so
                    // the mismatch check is skipped to keep one from clearing the other.
                    if (!IsDeserializing)
                    {
                        // When FixupMesswertDefinition copies the reference's ID into this
                        // property, the IDs match and the reference stays. Assigning a different
                        // ID directly detaches the loaded MesswertDefinition instead.
                        if (this.MesswertDefinition != null && this.MesswertDefinition.ID != value)
                        {
                            this.MesswertDefinition = null;
                        }
                    }
                    _iD_MesswertDefinition = value;
                    OnPropertyChanged("ID_MesswertDefinition");
                }
            }
        }
    
        /// <summary>
        /// Part of the key logged in PrimaryKeyChangeInfos like ID_MesswertDefinition, but no
        /// navigation property hangs on it, so there is no reference to drop.
        /// </summary>
        private short _vTTermNum;
        [DataMember]
        public short VTTermNum
        {
            get
            {
                return _vTTermNum;
            }
            set
            {
                if (_vTTermNum != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
    
                        PrimaryKeyChangeInfo change = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("VTTermNum"))
                            change = PrimaryKeyChangeInfos["VTTermNum"];
                        else
                        {
                            change = new PrimaryKeyChangeInfo();
                            change.PropertyName = "VTTermNum";
                            change.OriginalValue = _vTTermNum;
                            PrimaryKeyChangeInfos.Add("VTTermNum", change);
                        }
                        change.NewValue = value;
                    }
                    _vTTermNum = value;
                    OnPropertyChanged("VTTermNum");
                }
            }
        }
    
        private int _iD_MesswertGruppe;
        [DataMember]
        public int ID_MesswertGruppe
        {
            get
            {
                return _iD_MesswertGruppe;
            }
            set
            {
                if (_iD_MesswertGruppe != value)
                {
                    // Same key-change logging as ID_MesswertDefinition, keyed under
                    // "ID_MesswertGruppe".
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
    
                        PrimaryKeyChangeInfo change = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID_MesswertGruppe"))
                            change = PrimaryKeyChangeInfos["ID_MesswertGruppe"];
                        else
                        {
                            change = new PrimaryKeyChangeInfo();
                            change.PropertyName = "ID_MesswertGruppe";
                            change.OriginalValue = _iD_MesswertGruppe;
                            PrimaryKeyChangeInfos.Add("ID_MesswertGruppe", change);
                        }
                        change.NewValue = value;
                    }
                    if (!IsDeserializing)
                    {
                        // Keeps MesswertGruppe consistent with the key. A reference whose ID
                        // differs from the new value is detached, which also unhooks its
                        // cascade-delete handler in FixupMesswertGruppe.
                        if (this.MesswertGruppe != null && this.MesswertGruppe.ID != value)
                        {
                            this.MesswertGruppe = null;
                        }
                    }
                    _iD_MesswertGruppe = value;
                    OnPropertyChanged("ID_MesswertGruppe");
                }
            }
        }
    
        private int _iD_Erfassungsart;
        [DataMember]
        public int ID_Erfassungsart
        {
            get
            {
                return _iD_Erfassungsart;
            }
            set
            {
                if (_iD_Erfassungsart != value)
                {
                    // This foreign key is not logged in PrimaryKeyChangeInfos. Its previous value
                    // goes to the tracker's RecordOriginalValue instead.
                    ChangeTracker.RecordOriginalValue("ID_Erfassungsart", _iD_Erfassungsart);
                    if (!IsDeserializing)
                    {
                        if (this.Erfassungsart != null && this.Erfassungsart.ID != value)
                        {
                            this.Erfassungsart = null;
                        }
                    }
                    _iD_Erfassungsart = value;
                    OnPropertyChanged("ID_Erfassungsart");
                }
            }
        }
    
        private Nullable<int> _iD_ReferenzEinheit;
        [DataMember]
        public Nullable<int> ID_ReferenzEinheit
        {
            get
            {
                return _iD_ReferenzEinheit;
            }
            set
            {
                // Lifted nullable comparison: null to null is no change, while null to 3 or 3 to
                // null counts as a change and runs the tracking below.
                if (_iD_ReferenzEinheit != value)
                {
                    ChangeTracker.RecordOriginalValue("ID_ReferenzEinheit", _iD_ReferenzEinheit);
                    if (!IsDeserializing)
                    {
                        if (this.Einheit != null && this.Einheit.ID != value)
                        {
                            this.Einheit = null;
                        }
                    }
                    _iD_ReferenzEinheit = value;
                    OnPropertyChanged("ID_ReferenzEinheit");
                }
            }
        }
    
        private Nullable<int> _iD_ReferenzTyp;
        [DataMember]
        public Nullable<int> ID_ReferenzTyp
        {
            get
            {
                return _iD_ReferenzTyp;
            }
            set
            {
                if (_iD_ReferenzTyp != value)
                {
                    // Same handling as ID_ReferenzEinheit, paired with the MesswertTyp reference
                    // rather than Einheit.
                    ChangeTracker.RecordOriginalValue("ID_ReferenzTyp", _iD_ReferenzTyp);
                    if (!IsDeserializing)
                    {
                        if (this.MesswertTyp != null && this.MesswertTyp.ID != value)
                        {
                            this.MesswertTyp = null;
                        }
                    }
                    _iD_ReferenzTyp = value;
                    OnPropertyChanged("ID_ReferenzTyp");
                }
            }
        }
    
        private Nullable<int> _iD_VorgabeEinstellung;
        [DataMember]
        public Nullable<int> ID_VorgabeEinstellung
        {
            get
            {
                return _iD_VorgabeEinstellung;
            }
            set
            {
                // A plain value with no navigation property or original-value record. A change
                // only reaches the tracker through OnPropertyChanged, which sets the state to
                // Modified.
                if (_iD_VorgabeEinstellung != value)
                {
                    _iD_VorgabeEinstellung = value;
                    OnPropertyChanged("ID_VorgabeEinstellung");
                }
            }
        }
    
        private Nullable<double> _vorgabeWert;
        [DataMember]
        public Nullable<double> VorgabeWert
        {
            get
            {
                return _vorgabeWert;
            }
            set
            {
                // Nullable double comparison: setting null over a value, or a value over null,
                // counts as a change.
                if (_vorgabeWert != value)
                {
                    _vorgabeWert = value;
                    OnPropertyChanged("VorgabeWert");
                }
            }
        }
    
        private Nullable<double> _referenzWert;
        [DataMember]
        public Nullable<double> ReferenzWert
        {
            get
            {
                return _referenzWert;
            }
            set
            {
                if (_referenzWert != value)
                {
                    _referenzWert = value;
                    OnPropertyChanged("ReferenzWert");
                }
            }
        }
    
        private string _interfaceKennung;
        [DataMember]
        public string InterfaceKennung
        {
            get
            {
                return _interfaceKennung;
            }
            set
            {
                // String inequality compares contents, so assigning an equal string with a
                // different reference raises no event.
                if (_interfaceKennung != value)
                {
                    _interfaceKennung = value;
                    OnPropertyChanged("InterfaceKennung");
                }
            }
        }

        #endregion
        #region Navigation Properties
    
        private Einheit _einheit;
        [DataMember]
        public Einheit Einheit
        {
            get
            {
                return _einheit;
            }
            set
            {
                // Only a different object instance triggers the fixup. Assigning the same instance
                // again does nothing, even if its ID has changed meanwhile.
                if (!ReferenceEquals(_einheit, value))
                {
                    var previousValue = _einheit;
                    _einheit = value;
                    FixupEinheit(previousValue);
                    // OnNavigationPropertyChanged does not touch the tracker state. The entity
                    // becomes Modified only if the fixup changes the foreign key.
                    OnNavigationPropertyChanged("Einheit");
                }
            }
        }
        
        private Erfassungsart _erfassungsart;
        [DataMember]
        public Erfassungsart Erfassungsart
        {
            get
            {
                return _erfassungsart;
            }
            set
            {
                if (!ReferenceEquals(_erfassungsart, value))
                {
                    var previousValue = _erfassungsart;
                    _erfassungsart = value;
                    FixupErfassungsart(previousValue);
                    OnNavigationPropertyChanged("Erfassungsart");
                }
            }
        }
        
        private MesswertDefinition _messwertDefinition;
        [DataMember]
        public MesswertDefinition MesswertDefinition
        {
            get
            {
                return _messwertDefinition;
            }
            set
            {
                if (!ReferenceEquals(_messwertDefinition, value))
                {
                    // For a tracked entity that is not Added, a new non-null MesswertDefinition
                    // must carry the same ID as the current key. Example: with
                    // ID_MesswertDefinition 4 and state Unchanged, assigning a definition with ID
                    // 7 throws, while ID 4 is accepted. Setting null is always allowed, so
                    // ClearNavigationProperties can run.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added && value != null)
                    {
                        // This the dependent end of an identifying relationship, so the principal end cannot be changed if it is already set,
                        // otherwise it can only be set to an entity with a primary key that is the same value as the dependent's foreign key.
                        if (ID_MesswertDefinition != value.ID)
                        {
                            throw new InvalidOperationException("Das Prinzipalende einer identifizierenden Beziehung kann nur geändert werden, wenn das abhängige Ende den Status Hinzugefügt aufweist.");
                        }
                    }
                    var previousValue = _messwertDefinition;
                    _messwertDefinition = value;
                    FixupMesswertDefinition(previousValue);
                    OnNavigationPropertyChanged("MesswertDefinition");
                }
            }
        }
        
        private MesswertGruppe _messwertGruppe;
        [DataMember]
        public MesswertGruppe MesswertGruppe
        {
            get
            {
                return _messwertGruppe;
            }
            set
            {
                if (!ReferenceEquals(_messwertGruppe, value))
                {
                    // Same guard as MesswertDefinition, checked against ID_MesswertGruppe.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added && value != null)
                    {
                        // This the dependent end of an identifying relationship, so the principal end cannot be changed if it is already set,
                        // otherwise it can only be set to an entity with a primary key that is the same value as the dependent's foreign key.
                        if (ID_MesswertGruppe != value.ID)
                        {
                            throw new InvalidOperationException("Das Prinzipalende einer identifizierenden Beziehung kann nur geändert werden, wenn das abhängige Ende den Status Hinzugefügt aufweist.");
                        }
                    }
                    var previousValue = _messwertGruppe;
                    _messwertGruppe = value;
                    FixupMesswertGruppe(previousValue);
                    OnNavigationPropertyChanged("MesswertGruppe");
                }
            }
        }
        
        private MesswertTyp _messwertTyp;
        [DataMember]
        public MesswertTyp MesswertTyp
        {
            get
            {
                return _messwertTyp;
            }
            set
            {
                if (!ReferenceEquals(_messwertTyp, value))
                {
                    var previousValue = _messwertTyp;
                    _messwertTyp = value;
                    FixupMesswertTyp(previousValue);
                    OnNavigationPropertyChanged("MesswertTyp");
                }
            }
        }
        
        #endregion
    
        /// <summary>
        /// True as soon as any of the three key properties has an entry. A null dictionary, which
        /// can come from deserialized data, counts as no key change.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return PrimaryKeyChangeInfos == null ? false : PrimaryKeyChangeInfos.Count > 0;
        }
    
        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
    
        #region ChangeTracking
        
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Added and Deleted keep their state so an insert or delete is not turned into an
            // update. Any other state becomes Modified on any scalar change.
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
        /// The event is implemented explicitly, so handlers can only subscribe through an
        /// INotifyPropertyChanged reference. The raising methods use the private backing event.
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
        private ObjectChangeTracker _changeTracker;
    
        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // Lazily created on first read, which happens inside every tracked setter. The
                // state-change handler is attached at the same moment so deletions always reach
                // ClearNavigationProperties.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // When a tracker is replaced, for example by deserialization, the handler moves
                // from the old tracker to the new one, so only the current tracker can trigger
                // ClearNavigationProperties.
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
            // On the move to Deleted, every reference is detached. The Fixup methods then record
            // the old references as original values and unhook the cascade handlers.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
    
        /// <summary>
        /// Subscribed only to the trackers of the referenced MesswertDefinition and MesswertGruppe.
        /// When either of them is marked Deleted, this record is marked deleted as well.
        /// </summary>
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }
        /// <summary>
        /// True between the OnDeserializing and OnDeserialized callbacks. Setters and Fixup methods
        /// check it to skip key syncing and reference clearing while fields are filled in arbitrary
        /// order.
        /// </summary>
        protected bool IsDeserializing { get; private set; }
        
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }
        
        [OnDeserialized]
        public  void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Every deserialized instance leaves with tracking switched on, so later edits are
            // recorded.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    
        protected virtual void ClearNavigationProperties()
        {
            // The Einheit and MesswertTyp fixups also reset their foreign keys to null. The
            // MesswertDefinition, MesswertGruppe and Erfassungsart fixups leave
            // ID_MesswertDefinition, ID_MesswertGruppe and ID_Erfassungsart at their last values.
            Einheit = null;
            Erfassungsart = null;
            MesswertDefinition = null;
            MesswertGruppe = null;
            MesswertTyp = null;
        }
    	/// <summary>
    	/// Copies the Einheit ID into ID_ReferenzEinheit, or nulls the key when the reference is
    	/// cleared, unless skipKeys is true. Within this class it is only called with the default
    	/// false.
    	/// </summary>
    	private void FixupEinheit(Einheit previousValue, bool skipKeys = false)
        {
            if (IsDeserializing)
            {
                return;
            }
            if (Einheit != null)
            {
                ID_ReferenzEinheit = Einheit.ID;
            }
            else if(!skipKeys)
            {
                ID_ReferenzEinheit = null;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Restoring the reference that was recorded as original removes the record instead
                // of adding one. Example: A replaced by B records A. Setting A back finds A stored
                // and equal to the current value, so the entry is dropped and the reference counts
                // as unchanged again.
                if (ChangeTracker.OriginalValues.ContainsKey("Einheit")
                    && ChangeTracker.OriginalValues["Einheit"] == Einheit)
                {
                    ChangeTracker.OriginalValues.Remove("Einheit");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Einheit", previousValue);
                }
                // A newly attached Einheit that is not yet tracking is started, so its own later
                // changes are recorded too.
                if (Einheit != null && !Einheit.ChangeTracker.ChangeTrackingEnabled)
                {
                    Einheit.StartTracking();
                }
            }
        }
    
        private void FixupErfassungsart(Erfassungsart previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            // Unlike the other fixups, this keeps the inverse side in step: the previous
            // Erfassungsart loses this record from its Zuordnung_MesswertDefinition_Workstation
            // collection, and the new one gains it once. The Contains checks prevent duplicates
            // and make repeated calls harmless.
            if (previousValue != null && previousValue.Zuordnung_MesswertDefinition_Workstation.Contains(this))
            {
                previousValue.Zuordnung_MesswertDefinition_Workstation.Remove(this);
            }
    
            if (Erfassungsart != null)
            {
                if (!Erfassungsart.Zuordnung_MesswertDefinition_Workstation.Contains(this))
                {
                    Erfassungsart.Zuordnung_MesswertDefinition_Workstation.Add(this);
                }
                // Only writes the key when it differs, so an already matching ID_Erfassungsart
                // raises no change. Clearing the reference leaves the key as it was.
                if (ID_Erfassungsart != Erfassungsart.ID)
                {
                    ID_Erfassungsart = Erfassungsart.ID;
                }
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("Erfassungsart")
                    && ChangeTracker.OriginalValues["Erfassungsart"] == Erfassungsart)
                {
                    ChangeTracker.OriginalValues.Remove("Erfassungsart");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Erfassungsart", previousValue);
                }
                if (Erfassungsart != null && !Erfassungsart.ChangeTracker.ChangeTrackingEnabled)
                {
                    Erfassungsart.StartTracking();
                }
            }
        }
    
        private void FixupMesswertDefinition(MesswertDefinition previousValue)
        {
            // The cascade-delete subscription moves before the IsDeserializing check, so a
            // deserialized graph is wired for cascades even though key syncing is skipped.
            if (previousValue != null)
            {
                previousValue.ChangeTracker.ObjectStateChanging -= HandleCascadeDelete;
            }
    
            if (MesswertDefinition != null)
            {
                MesswertDefinition.ChangeTracker.ObjectStateChanging += HandleCascadeDelete;
            }
    
            if (IsDeserializing)
            {
                return;
            }
    
            // The key is copied only from a non-null reference. Because the setter throws on a
            // mismatched ID for tracked, non-Added entities, this write can only change the key
            // while the entity is Added or tracking is off.
            if (MesswertDefinition != null)
            {
                ID_MesswertDefinition = MesswertDefinition.ID;
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("MesswertDefinition")
                    && ChangeTracker.OriginalValues["MesswertDefinition"] == MesswertDefinition)
                {
                    ChangeTracker.OriginalValues.Remove("MesswertDefinition");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("MesswertDefinition", previousValue);
                }
                if (MesswertDefinition != null && !MesswertDefinition.ChangeTracker.ChangeTrackingEnabled)
                {
                    MesswertDefinition.StartTracking();
                }
            }
        }
    
        private void FixupMesswertGruppe(MesswertGruppe previousValue)
        {
            if (previousValue != null)
            {
                previousValue.ChangeTracker.ObjectStateChanging -= HandleCascadeDelete;
            }
    
            if (MesswertGruppe != null)
            {
                MesswertGruppe.ChangeTracker.ObjectStateChanging += HandleCascadeDelete;
            }
    
            if (IsDeserializing)
            {
                return;
            }
    
            // Same as FixupMesswertDefinition: the ID_MesswertGruppe setter then sees matching IDs
            // and keeps the reference.
            if (MesswertGruppe != null)
            {
                ID_MesswertGruppe = MesswertGruppe.ID;
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("MesswertGruppe")
                    && ChangeTracker.OriginalValues["MesswertGruppe"] == MesswertGruppe)
                {
                    ChangeTracker.OriginalValues.Remove("MesswertGruppe");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("MesswertGruppe", previousValue);
                }
                if (MesswertGruppe != null && !MesswertGruppe.ChangeTracker.ChangeTrackingEnabled)
                {
                    MesswertGruppe.StartTracking();
                }
            }
        }
    
        /// <summary>
        /// Mirrors FixupEinheit for the nullable ID_ReferenzTyp key and the MesswertTyp reference,
        /// including the skipKeys rule and the original-value revert check.
        /// </summary>
        private void FixupMesswertTyp(MesswertTyp previousValue, bool skipKeys = false)
        {
            if (IsDeserializing)
            {
                return;
            }
            if (MesswertTyp != null)
            {
                ID_ReferenzTyp = MesswertTyp.ID;
            }
            else if(!skipKeys)
            {
                ID_ReferenzTyp = null;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("MesswertTyp")
                    && ChangeTracker.OriginalValues["MesswertTyp"] == MesswertTyp)
                {
                    ChangeTracker.OriginalValues.Remove("MesswertTyp");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("MesswertTyp", previousValue);
                }
                if (MesswertTyp != null && !MesswertTyp.ChangeTracker.ChangeTrackingEnabled)
                {
                    MesswertTyp.StartTracking();
                }
            }
        }
    
        #endregion
    
        #region Validation
    
        /// <summary>
        /// A zero ID_MesswertGruppe or ID_Erfassungsart adds error ZMW002 or ZMW004. Both can be
        /// reported at once. ID_MesswertDefinition, VTTermNum and the optional keys are not checked
        /// here.
        /// </summary>
        public ValidationResult Validate()
        {
            var result = new ValidationResult();
    
            if(ID_MesswertGruppe == 0 )
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("ZMW002", "Gruppe ist ungültig!"));
            }
            if (ID_Erfassungsart == 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("ZMW004", "Erfassungsart ist ungültig!"));
            }
    
            return result;
        }
    
        #endregion
    }
}
