/*
 * Represents one ContainerContent row as a self-tracking entity that survives data contract
 * serialization, records its own changes in an ObjectChangeTracker and keeps four navigation
 * references consistent with their key columns. Scalar setters raise OnPropertyChanged, which
 * moves the tracker from Unchanged to Modified; key setters also record original values and drop
 * any navigation reference whose key no longer matches. Navigation setters call a matching Fixup
 * method that moves this object between the related objects' ContainerContent collections, copies
 * the related object's keys into the scalars, and records the old reference as an original value.
 * While IsDeserializing is true all of this cross-object work is skipped, and OnDeserializedMethod
 * turns change tracking on once the serializer has filled every member.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data.Entity;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// IsReference = true makes the data contract serializer preserve object identity, so the cycle
    /// between this object and the related objects' ContainerContent collections is written once
    /// and rebuilt as shared references; the KnownType list lets the serializer resolve those
    /// related types.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(Component))]
    [KnownType(typeof(Container))]
    [KnownType(typeof(Mapping_Plandata_Component))]
    [KnownType(typeof(Mapping_Plandata_Component_Out))]
    public class ContainerContent: IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated, IValidation
    {
        /// <summary>
        /// Starts with an empty key-change dictionary, so IsPrimaryKeyUpdated returns false until
        /// ID is changed under tracking; the EntityKey gets only its entity set name here, with no
        /// key values.
        /// </summary>
        public ContainerContent()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "ContainerContent";
        }

        #region Primitive Properties
    
        /// <summary>
        /// Plain serialized holder for the EntityKey created in the constructor; setting it raises
        /// no notification and does not touch the tracker.
        /// </summary>
        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey
        {
            get
            {
                return _UniqueKey;
            }
            set
            {
                _UniqueKey = value;
            }
        }
        private System.Data.Entity.Core.EntityKey _UniqueKey;
    
    
        /// <summary>
        /// Under tracking, an object that is not Added logs ID changes in PrimaryKeyChangeInfos
        /// under "ID". Only the first change stores OriginalValue, and later ones overwrite
        /// NewValue, so editing 5 to 7 to 9 leaves Original 5 and New 9. Editing 5 to 7 and back to
        /// 5 still leaves one entry with Original 5 and New 5.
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
                        // PrimaryKeyChangeInfos has a public setter and is a data member, so it
                        // can arrive as null; it is rebuilt lazily here.
                        if (PrimaryKeyChangeInfos == null)
                        {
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
                            primaryKeyChangeInfo.OriginalValue = this._iD;
                            PrimaryKeyChangeInfos.Add("ID", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    // The field is written only after the change info is built, so OriginalValue
                    // above reads the old key.
                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        /// <summary>
        /// Records the old value in the tracker before changing it. Outside deserialization, a
        /// loaded Container with a different ID is detached through the Container setter, which
        /// runs FixupContainer and removes this object from that container's collection.
        /// </summary>
        [DataMember]
        public int ID_Container
        {
            get { return _iD_Container; }
            set
            {
                if (_iD_Container != value)
                {
                    ChangeTracker.RecordOriginalValue("ID_Container", _iD_Container);
                    if (!IsDeserializing)
                    {
                        // When FixupContainer itself assigns ID_Container = Container.ID, the IDs
                        // match here, so the reference it just set is kept.
                        if (this.Container != null && this.Container.ID != value)
                        {
                            this.Container = null;
                        }
                    }
                    _iD_Container = value;
                    OnPropertyChanged("ID_Container");
                }
            }
        }
        private int _iD_Container;
    
        /// <summary>
        /// ID_Component is part of the key for three references, so a new value detaches whichever
        /// of Component, Mapping_Plandata_Component and Mapping_Plandata_Component_Out no longer
        /// matches it.
        /// </summary>
        [DataMember]
        public int ID_Component
        {
            get { return _iD_Component; }
            set
            {
                if (_iD_Component != value)
                {
                    ChangeTracker.RecordOriginalValue("ID_Component", _iD_Component);
                    if (!IsDeserializing)
                    {
                        if (this.Component != null && this.Component.ID != value)
                        {
                            this.Component = null;
                        }
                        if (this.Mapping_Plandata_Component != null && this.Mapping_Plandata_Component.ID_Component != value)
                        {
                            this.Mapping_Plandata_Component = null;
                        }
                        // The Out reference is cleared on the field rather than through its
                        // setter, and fixup runs with skipKeys true. Callindex_Processed therefore
                        // keeps its value, while this object is still removed from the old Out
                        // collection and the old reference is still recorded. The change event is
                        // raised by hand because the setter is bypassed.
                        if (this.Mapping_Plandata_Component_Out != null && this.Mapping_Plandata_Component_Out.ID_Component != value)
                        {
                            var previousValue = this._mapping_Plandata_Component_Out;
                            this._mapping_Plandata_Component_Out = null;
                            FixupMapping_Plandata_Component_Out(previousValue, skipKeys: true);
                            OnNavigationPropertyChanged("Mapping_Plandata_Component_Out");
                        }
                    }
                    _iD_Component = value;
                    OnPropertyChanged("ID_Component");
                }
            }
        }
        private int _iD_Component;
    
        /// <summary>
        /// Plain scalar with no original-value recording; the only tracking effect is the Modified
        /// state set by OnPropertyChanged.
        /// </summary>
        [DataMember]
        public string FCharge
        {
            get { return _fCharge; }
            set
            {
                if (_fCharge != value)
                {
                    _fCharge = value;
                    OnPropertyChanged("FCharge");
                }
            }
        }
        private string _fCharge;
    
        /// <summary>
        /// Together with ID_Component and Position_Component_Created, this value ties the row to
        /// Mapping_Plandata_Component, so a value that differs from its CallIndex drops that
        /// reference.
        /// </summary>
        [DataMember]
        public int Callindex_Created
        {
            get { return _callindex_Created; }
            set
            {
                if (_callindex_Created != value)
                {
                    ChangeTracker.RecordOriginalValue("Callindex_Created", _callindex_Created);
                    if (!IsDeserializing)
                    {
                        if (this.Mapping_Plandata_Component != null && this.Mapping_Plandata_Component.CallIndex != value)
                        {
                            this.Mapping_Plandata_Component = null;
                        }
                    }
                    _callindex_Created = value;
                    OnPropertyChanged("Callindex_Created");
                }
            }
        }
        private int _callindex_Created;
    
        /// <summary>
        /// Third part of the link to Mapping_Plandata_Component; a value that differs from its
        /// Position detaches the mapping in the same way.
        /// </summary>
        [DataMember]
        public int Position_Component_Created
        {
            get { return _position_Component_Created; }
            set
            {
                if (_position_Component_Created != value)
                {
                    ChangeTracker.RecordOriginalValue("Position_Component_Created", _position_Component_Created);
                    if (!IsDeserializing)
                    {
                        if (this.Mapping_Plandata_Component != null && this.Mapping_Plandata_Component.Position != value)
                        {
                            this.Mapping_Plandata_Component = null;
                        }
                    }
                    _position_Component_Created = value;
                    OnPropertyChanged("Position_Component_Created");
                }
            }
        }
        private int _position_Component_Created;
    
        /// <summary>
        /// Plain timestamp; no conversion or time-zone handling is done here.
        /// </summary>
        [DataMember]
        public DateTime Created
        {
            get { return _created; }
            set
            {
                if (_created != value)
                {
                    _created = value;
                    OnPropertyChanged("Created");
                }
            }
        }
        private DateTime _created;
    
        /// <summary>
        /// Plain decimal with no range check; zero and negative values are stored as given.
        /// </summary>
        [DataMember]
        public decimal Pieces
        {
            get { return _pieces; }
            set
            {
                if (_pieces != value)
                {
                    _pieces = value;
                    OnPropertyChanged("Pieces");
                }
            }
        }
        private decimal _pieces;
    
        /// <summary>
        /// The lifted != operator treats null and 0 as different, so changing between them raises a
        /// notification and marks the object Modified.
        /// </summary>
        [DataMember]
        public decimal? Capacity
        {
            get { return _capacity; }
            set
            {
                if (_capacity != value)
                {
                    _capacity = value;
                    OnPropertyChanged("Capacity");
                }
            }
        }
        private Nullable<decimal> _capacity;
    
        /// <summary>
        /// Stored as a raw byte with no validation, so any value from 0 to 255 is accepted.
        /// </summary>
        [DataMember]
        public byte ApprovalState
        {
            get { return _approvalState; }
            set
            {
                if (_approvalState != value)
                {
                    _approvalState = value;
                    OnPropertyChanged("ApprovalState");
                }
            }
        }
        private byte _approvalState;
    
        /// <summary>
        /// Plain flag; only a real change from false to true or back notifies.
        /// </summary>
        [DataMember]
        public bool Cleared
        {
            get { return _cleared; }
            set
            {
                if (_cleared != value)
                {
                    _cleared = value;
                    OnPropertyChanged("Cleared");
                }
            }
        }
        private bool _cleared;
    
        [DataMember]
        public Nullable<int> Callindex_Processed
        {
            get { return _callindex_Processed; }
            set
            {
                if (_callindex_Processed != value)
                {
                    ChangeTracker.RecordOriginalValue("Callindex_Processed", _callindex_Processed);
                    if (!IsDeserializing)
                    {
                        if (this.Mapping_Plandata_Component_Out != null && this.Mapping_Plandata_Component_Out.Callindex != value)
                        {
                            var previousValue = this._mapping_Plandata_Component_Out;
                            this._mapping_Plandata_Component_Out = null;
                            FixupMapping_Plandata_Component_Out(previousValue, skipKeys: true);
                            OnNavigationPropertyChanged("Mapping_Plandata_Component_Out");
                        }
                    }
                    _callindex_Processed = value;
                    OnPropertyChanged("Callindex_Processed");
                }
            }
        }
        private Nullable<int> _callindex_Processed;
    
        /// <summary>
        /// Nullable timestamp; a change between null and a value notifies like any other change.
        /// </summary>
        [DataMember]
        public Nullable<DateTime> Processed
        {
            get { return _processed; }
            set
            {
                if (_processed != value)
                {
                    _processed = value;
                    OnPropertyChanged("Processed");
                }
            }
        }
        private Nullable<DateTime> _processed;

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// Uses reference equality, so assigning a different instance with the same ID still runs
        /// fixup. The previous value is captured before the field is overwritten so FixupComponent
        /// can remove this object from the old collection. Only the change event is raised here,
        /// and any Modified state comes from the key setters that the fixup calls.
        /// </summary>
        [DataMember]
        public Component Component
        {
            get
            {
                return _component;
            }
            set
            {
                if (!ReferenceEquals(_component, value))
                {
                    var previousValue = _component;
                    _component = value;
                    FixupComponent(previousValue);
                    OnNavigationPropertyChanged("Component");
                }
            }
        }
        private Component _component;
    
        /// <summary>
        /// Same pattern as Component; FixupContainer copies the container's ID into ID_Container.
        /// </summary>
        [DataMember]
        public Container Container
        {
            get
            {
                return _container;
            }
            set
            {
                if (!ReferenceEquals(_container, value))
                {
                    var previousValue = _container;
                    _container = value;
                    FixupContainer(previousValue);
                    OnNavigationPropertyChanged("Container");
                }
            }
        }
        private Container _container;
    
        /// <summary>
        /// Assigning a mapping makes FixupMapping_Plandata_Component copy three keys from it:
        /// CallIndex, ID_Component and Position.
        /// </summary>
        [DataMember]
        public Mapping_Plandata_Component Mapping_Plandata_Component
        {
            get
            {
                return _mapping_Plandata_Component;
            }
            set
            {
                if (!ReferenceEquals(_mapping_Plandata_Component, value))
                {
                    var previousValue = _mapping_Plandata_Component;
                    _mapping_Plandata_Component = value;
                    FixupMapping_Plandata_Component(previousValue);
                    OnNavigationPropertyChanged("Mapping_Plandata_Component");
                }
            }
        }
        private Mapping_Plandata_Component _mapping_Plandata_Component;
    
        /// <summary>
        /// Goes through fixup with skipKeys false, so setting this to null also resets
        /// Callindex_Processed to null, while ID_Component is left as it is.
        /// </summary>
        [DataMember]
        public Mapping_Plandata_Component_Out Mapping_Plandata_Component_Out
        {
            get
            {
                return _mapping_Plandata_Component_Out;
            }
            set
            {
                if (!ReferenceEquals(_mapping_Plandata_Component_Out, value))
                {
                    var previousValue = _mapping_Plandata_Component_Out;
                    _mapping_Plandata_Component_Out = value;
                    FixupMapping_Plandata_Component_Out(previousValue);
                    OnNavigationPropertyChanged("Mapping_Plandata_Component_Out");
                }
            }
        }
        private Mapping_Plandata_Component_Out _mapping_Plandata_Component_Out;

        #endregion

        #region Primary Key Update
    
        /// <summary>
        /// Returns true once any key change has been logged. This class never removes entries, so
        /// reverting ID to its original value still reports an update.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            if (PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0)
            {
                return true;
            }
    
            return false;
        }
    
        /// <summary>
        /// Stores PrimaryKeyChangeInfo for primary key updates.
        /// Objects passed are of type PrimaryKeyChangeInfo.
        /// </summary>
        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos 
        {
            get; set; 
        } 

        #endregion

        #region ChangeTracking
    
        /// <summary>
        /// Reading ChangeTracker here creates the tracker if none exists. Unchanged becomes
        /// Modified, while Added and Deleted are kept so a new or deleted row is not downgraded to
        /// an update.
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
    
        /// <summary>
        /// Navigation changes only notify listeners; state changes come from the key setters that
        /// the fixup methods call.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Implemented explicitly, so handlers can be attached only through an
        /// INotifyPropertyChanged reference; they are stored on the private _propertyChanged event.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }
        private event PropertyChangedEventHandler _propertyChanged;
        private ObjectChangeTracker _changeTracker;
    
        /// <summary>
        /// The getter creates a tracker on first use and subscribes to its state changes. The
        /// setter moves that subscription from the old tracker to the new one, so only the current
        /// tracker triggers HandleObjectStateChanging, including a tracker assigned during
        /// deserialization.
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
    
        /// <summary>
        /// When the object is about to become Deleted, every navigation reference is cleared so
        /// this object leaves the related objects' collections.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
    
        /// <summary>
        /// True only between the serializer's OnDeserializing and OnDeserialized callbacks; setters
        /// and fixups check it so partially filled members do not trigger cross-object changes.
        /// </summary>
        protected bool IsDeserializing { get; private set; }
    
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            // Runs before any data member is assigned, so every setter called by the serializer
            // sees the flag.
            IsDeserializing = true;
        }
    
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            // Once all members are present, tracking is switched on for this object. The fixups
            // skipped during deserialization are not run again afterwards.
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }

        #endregion

        #region Association Fixup
    
        /// <summary>
        /// Each reference is cleared through its public setter so the matching fixup runs. Clearing
        /// Mapping_Plandata_Component_Out this way also nulls Callindex_Processed, while
        /// ID_Container and ID_Component keep their values.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
            this.Component = null;
            this.Container = null;
            this.Mapping_Plandata_Component = null;
            this.Mapping_Plandata_Component_Out = null;
        }
    
        /// <summary>
        /// Keeps the Component link consistent in both directions: it leaves the old component's
        /// collection, joins the new one once and takes its ID. Under tracking, switching from A to
        /// B records A as the original, and switching back to A finds A equal to the recorded
        /// original and removes the entry, which undoes the change.
        /// </summary>
        private void FixupComponent(Component previousValue)
        {
            if (IsDeserializing)
            {
                // This is called by the serialization engine
                // We should not make any changes while the object is being materialized
                return;
            }
    
            // The Contains checks avoid removing an absent item and keep this object from being
            // added twice.
            if (previousValue != null && previousValue.ContainerContent.Contains(this))
            {
                previousValue.ContainerContent.Remove(this);
            }
    
            if (Component != null)
            {
                if (!Component.ContainerContent.Contains(this))
                {
                    Component.ContainerContent.Add(this);
                }
                // Assigning through the setter also records the original key, and it can detach
                // Mapping_Plandata_Component or Mapping_Plandata_Component_Out if their
                // ID_Component differs from the new component's ID.
                if (ID_Component != Component.ID)
                {
                    ID_Component = Component.ID;
                }
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("Component") 
                    && (ChangeTracker.OriginalValues["Component"] == Component))
                {
                    ChangeTracker.OriginalValues.Remove("Component");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Component", previousValue);
                }
                // A related object reached through this link starts tracking as well, so later
                // edits on it are recorded too.
                if (Component != null && !Component.ChangeTracker.ChangeTrackingEnabled)
                {
                    Component.StartTracking();
                }
            }
        }
    
        /// <summary>
        /// Same steps as FixupComponent for the Container link, with the key copied into
        /// ID_Container.
        /// </summary>
        private void FixupContainer(Container previousValue)
        {
            if (IsDeserializing)
            {
                // This is called by the serialization engine
                // We should not make any changes while the object is being materialized
                return;
            }
    
            if (previousValue != null && previousValue.ContainerContent.Contains(this))
            {
                previousValue.ContainerContent.Remove(this);
            }
    
            if (Container != null)
            {
                if (!Container.ContainerContent.Contains(this))
                {
                    Container.ContainerContent.Add(this);
                }
                if (ID_Container != Container.ID)
                {
                    ID_Container = Container.ID;
                }
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("Container") 
                    && (ChangeTracker.OriginalValues["Container"] == Container))
                {
                    ChangeTracker.OriginalValues.Remove("Container");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Container", previousValue);
                }
                if (Container != null && !Container.ChangeTracker.ChangeTrackingEnabled)
                {
                    Container.StartTracking();
                }
            }
        }
    
        /// <summary>
        /// Same steps as FixupComponent, but the mapping supplies three keys. Each copy goes
        /// through a setter that sees a matching value for this mapping and keeps it, though the
        /// ID_Component copy can detach Component or Mapping_Plandata_Component_Out if their IDs
        /// differ.
        /// </summary>
        private void FixupMapping_Plandata_Component(Mapping_Plandata_Component previousValue)
        {
            if (IsDeserializing)
            {
                // This is called by the serialization engine
                // We should not make any changes while the object is being materialized
                return;
            }
    
            if (previousValue != null && previousValue.ContainerContent.Contains(this))
            {
                previousValue.ContainerContent.Remove(this);
            }
    
            if (Mapping_Plandata_Component != null)
            {
                if (!Mapping_Plandata_Component.ContainerContent.Contains(this))
                {
                    Mapping_Plandata_Component.ContainerContent.Add(this);
                }
                if (Callindex_Created != Mapping_Plandata_Component.CallIndex)
                {
                    Callindex_Created = Mapping_Plandata_Component.CallIndex;
                }
                if (ID_Component != Mapping_Plandata_Component.ID_Component)
                {
                    ID_Component = Mapping_Plandata_Component.ID_Component;
                }
                if (Position_Component_Created != Mapping_Plandata_Component.Position)
                {
                    Position_Component_Created = Mapping_Plandata_Component.Position;
                }
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("Mapping_Plandata_Component") 
                    && (ChangeTracker.OriginalValues["Mapping_Plandata_Component"] == Mapping_Plandata_Component))
                {
                    ChangeTracker.OriginalValues.Remove("Mapping_Plandata_Component");
                }
                else
                {
                    this.ChangeTracker.RecordOriginalValue("Mapping_Plandata_Component", previousValue);
                }
                if (Mapping_Plandata_Component != null && !Mapping_Plandata_Component.ChangeTracker.ChangeTrackingEnabled)
                {
                    Mapping_Plandata_Component.StartTracking();
                }
            }
        }
    
        /// <summary>
        /// skipKeys is true only when a key setter has just detached the reference itself. In that
        /// case a null reference leaves Callindex_Processed alone instead of resetting it.
        /// </summary>
        private void FixupMapping_Plandata_Component_Out(Mapping_Plandata_Component_Out previousValue, bool skipKeys = false)
        {
            if (IsDeserializing)
            {
                // This is called by the serialization engine
                // We should not make any changes while the object is being materialized
                return;
            }
    
            if (previousValue != null && previousValue.ContainerContent.Contains(this))
            {
                previousValue.ContainerContent.Remove(this);
            }
    
            if (Mapping_Plandata_Component_Out != null)
            {
                if (!Mapping_Plandata_Component_Out.ContainerContent.Contains(this))
                {
                    Mapping_Plandata_Component_Out.ContainerContent.Add(this);
                }
                // Copies both keys of the new Out reference; the Callindex_Processed setter then
                // finds them equal and keeps the reference.
                if (Callindex_Processed != Mapping_Plandata_Component_Out.Callindex)
                {
                    Callindex_Processed = Mapping_Plandata_Component_Out.Callindex;
                }
                if (ID_Component != Mapping_Plandata_Component_Out.ID_Component)
                {
                    ID_Component = Mapping_Plandata_Component_Out.ID_Component;
                }
            }
            else if (!skipKeys)
            {
                // Only a direct assignment of null through the navigation setter or
                // ClearNavigationProperties gets here, and the processed call index is cleared
                // along with the link.
                Callindex_Processed = null;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // A return to the recorded original reference removes the entry, and any other
                // change records the previous reference, as in the other fixups.
                if (ChangeTracker.OriginalValues.ContainsKey("Mapping_Plandata_Component_Out") 
                    && (ChangeTracker.OriginalValues["Mapping_Plandata_Component_Out"] == Mapping_Plandata_Component_Out))
                {
                    ChangeTracker.OriginalValues.Remove("Mapping_Plandata_Component_Out");
                }
                else
                {
                    this.ChangeTracker.RecordOriginalValue("Mapping_Plandata_Component_Out", previousValue);
                }
                if (Mapping_Plandata_Component_Out != null && !Mapping_Plandata_Component_Out.ChangeTracker.ChangeTrackingEnabled)
                {
                    Mapping_Plandata_Component_Out.StartTracking();
                }
            }
        }

        #endregion
    
        /// <summary>
        /// contains all validation rules to check before the entity is saved
        /// that deliver more complex logic than caught by the annotationbased validation
        /// </summary>
        public ValidationResult Validate()
        {
            // No extra rules are checked, so every call reports the entity as validated.
            ValidationResult result = new ValidationResult();
            result.IsValidated = true;
            return result;
        }
    }
}
