/*
 * Holds one component record with a number, a name, a unit reference, stock, next-delivery and
 * rest quantities with dates, and five child collections, as a self-tracking entity exchanged
 * through DataContract serialization. Scalar setters raise PropertyChanged and move the shared
 * ObjectChangeTracker to Modified, while changes to ID are logged in PrimaryKeyChangeInfos. The
 * EINHEIT reference and the ID_Unit key keep each other in step through FixupEINHEIT and the
 * ID_Unit setter. Each child collection is created on first read, and its CollectionChanged
 * handler sets the child's back-reference, starts its tracking and records additions and removals
 * on the tracker. A move to the Deleted state clears every navigation property. IsDeserializing
 * silences the fixups while the object is being read, and OnDeserialized then turns tracking on.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Data.Entity.Core;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects.DataClasses;
namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// IsReference = true makes the DataContract serializer keep object identity, so the
    /// Component-to-child-to-Component back-references serialize as shared references instead of
    /// recursing; the KnownType attributes list the related entity types that may appear in the
    /// same graph.
    /// </summary>
    [DataContract(IsReference = true)]
    [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
    [KnownType(typeof(Mapping_DefOrderStep_Component))]
    [KnownType(typeof(ContainerContent))]
    [KnownType(typeof(BDEEINHEIT))]
    [KnownType(typeof(Mapping_Plandata_Component))]
    [KnownType(typeof(Mapping_Plandata_Component_Out))]
    [KnownType(typeof(Mapping_DefOrderStep_Component_Out))]
    public class Component: IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated, IValidation
    {
        /// <summary>
        /// Starts with an empty key-change log and an EntityKey whose entity set is "Component"; no
        /// key values are put into the EntityKey here.
        /// </summary>
        public Component()
        {
            // The DataContract serializer does not run constructors, so a deserialized instance
            // can reach the ID setter with this dictionary still null, which is why that setter
            // checks for null again.
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "Component";
        }

        #region Primitive Properties
    	
    	/// <summary>
    	/// Plain storage with no change notification and no effect on the tracker state.
    	/// </summary>
    	[DataMember]
    	public EntityKey UniqueKey
    	{
    	    get { return _uniqueKey; }
    	    set { _uniqueKey = value; }
    	}
        /// <summary>
        /// Primary key. When tracking is on and the entity is not Added, the first change stores
        /// the old value as OriginalValue and each later change only overwrites NewValue, so the
        /// log always pairs the value as it was first loaded with the latest value.
        /// </summary>
        [DataMember]
        public int ID
        {
            get
            {
                return _iD;
            }
            set
            {
                if (_iD != value)
                {
                    // A newly added entity has no stored key yet, so changes to its ID are not
                    // logged; nor are any changes made while tracking is off.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        // Example: ID goes 5 to 7 to 9; the first change creates the entry with
                        // OriginalValue 5, the second finds it and leaves OriginalValue at 5, so
                        // the entry ends as 5 to 9.
                        if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID"];
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "ID";
                            primaryKeyChangeInfo.OriginalValue = _iD;
                            PrimaryKeyChangeInfos.Add("ID", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    // The field is assigned only after the log entry exists, so OriginalValue
                    // captures the value from before this change.
                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        [DataMember]
        public string Number
        {
            get
            {
                return _number;
            }
            set
            {
                // String inequality compares text, so assigning an equal string held in a
                // different instance raises no event and leaves the tracker state alone.
                if (_number != value)
                {
                    _number = value;
                    OnPropertyChanged("Number");
                }
            }
        }
        private string _number;
    
        [DataMember]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        private string _name;
    
        /// <summary>
        /// Foreign key to the unit. It is kept consistent with the EINHEIT reference from both
        /// sides: setting EINHEIT copies its IDNR here, and setting this to a different number
        /// drops a non-matching EINHEIT.
        /// </summary>
        [DataMember]
        public int ID_Unit
        {
            get
            {
                return _iD_Unit;
            }
            set
            {
                if (_iD_Unit != value)
                {
                    // The old key is handed to the tracker before the field changes, under the
                    // property name, so the tracker sees the pre-change value.
                    ChangeTracker.RecordOriginalValue("ID_Unit", _iD_Unit);
                    // While the stream is being read the reference is left as it arrives, so a
                    // reference read before this key is not cleared by a key that is still at its
                    // default.
                    if (!IsDeserializing)
                    {
                        // Example: EINHEIT has IDNR 3 and ID_Unit is set to 4; EINHEIT becomes
                        // null, FixupEINHEIT records the old reference and, with EINHEIT now null,
                        // writes nothing back, then the field becomes 4. Setting ID_Unit to 3
                        // instead keeps EINHEIT.
                        if (EINHEIT != null && EINHEIT.IDNR != value)
                        {
                            EINHEIT = null;
                        }
                    }
                    _iD_Unit = value;
                    OnPropertyChanged("ID_Unit");
                }
            }
        }
        private int _iD_Unit;
    
        [DataMember]
        public Nullable<decimal> StockPieces
        {
            get
            {
                return _stockPieces;
            }
            set
            {
                // Lifted nullable comparison: null and 0 count as different, but 5.0m and 5.00m
                // compare equal, so swapping one for the other raises no event even though the
                // decimal scale differs.
                if (_stockPieces != value)
                {
                    _stockPieces = value;
                    OnPropertyChanged("StockPieces");
                }
            }
        }
        private Nullable<decimal> _stockPieces;
    
        [DataMember]
        public Nullable<System.DateTime> StockDate
        {
            get
            {
                return _stockDate;
            }
            set
            {
                if (_stockDate != value)
                {
                    _stockDate = value;
                    OnPropertyChanged("StockDate");
                }
            }
        }
        private Nullable<System.DateTime> _stockDate;
    
        [DataMember]
        public Nullable<decimal> NextDeliveryPieces
        {
            get
            {
                return _nextDeliveryPieces;
            }
            set
            {
                if (_nextDeliveryPieces != value)
                {
                    _nextDeliveryPieces = value;
                    OnPropertyChanged("NextDeliveryPieces");
                }
            }
        }
        private Nullable<decimal> _nextDeliveryPieces;
    
        [DataMember]
        public Nullable<System.DateTime> NextDeliveryDate
        {
            get
            {
                return _nextDeliveryDate;
            }
            set
            {
                if (_nextDeliveryDate != value)
                {
                    _nextDeliveryDate = value;
                    OnPropertyChanged("NextDeliveryDate");
                }
            }
        }
        private Nullable<System.DateTime> _nextDeliveryDate;
    
        [DataMember]
        public Nullable<decimal> RestPieces
        {
            get
            {
                return _restPieces;
            }
            set
            {
                if (_restPieces != value)
                {
                    _restPieces = value;
                    OnPropertyChanged("RestPieces");
                }
            }
        }
        private Nullable<decimal> _restPieces;
    
        [DataMember]
        public Nullable<System.DateTime> RestDate
        {
            get
            {
                return _restDate;
            }
            set
            {
                if (_restDate != value)
                {
                    _restDate = value;
                    OnPropertyChanged("RestDate");
                }
            }
        }
        private Nullable<System.DateTime> _restDate;
    
        [DataMember]
        public bool MaterialComponent
        {
            get
            {
                return _materialComponent;
            }
            set
            {
                if (_materialComponent != value)
                {
                    _materialComponent = value;
                    OnPropertyChanged("MaterialComponent");
                }
            }
        }
        private bool _materialComponent;
    
        /// <summary>
        /// Any int is accepted; no range is enforced here or in Validate.
        /// </summary>
        [DataMember]
        public int DocumentationLevel
        {
            get
            {
                return _documentationLevel;
            }
            set
            {
                if (_documentationLevel != value)
                {
                    _documentationLevel = value;
                    OnPropertyChanged("DocumentationLevel");
                }
            }
        }
        private int _documentationLevel;
    
        /// <summary>
        /// Unlike ID_Unit this key has no navigation property in this class and no original value
        /// is recorded for it; only the generic Modified marking applies.
        /// </summary>
        [DataMember]
        public Nullable<int> ID_ImportProtocol
        {
            get
            {
                return _iD_ImportProtocol;
            }
            set
            {
                if (_iD_ImportProtocol != value)
                {
                    _iD_ImportProtocol = value;
                    OnPropertyChanged("ID_ImportProtocol");
                }
            }
        }
        private Nullable<int> _iD_ImportProtocol;

        #endregion
        #region Navigation Properties
    
        /// <summary>
        /// Reference to the unit entity. The comparison is by reference, so assigning a different
        /// instance that describes the same unit still counts as a change and runs the fixup.
        /// </summary>
        [DataMember]
        public BDEEINHEIT EINHEIT
        {
            get
            {
                return _eINHEIT;
            }
            set
            {
                if (!ReferenceEquals(_eINHEIT, value))
                {
                    // The previous reference is kept so FixupEINHEIT can store it as the original
                    // value.
                    var previousValue = _eINHEIT;
                    _eINHEIT = value;
                    FixupEINHEIT(previousValue);
                    // Raised after the fixup, so listeners already see ID_Unit updated. This
                    // notification does not change the tracker state by itself; the ID_Unit
                    // assignment inside the fixup is what marks the entity Modified.
                    OnNavigationPropertyChanged("EINHEIT");
                }
            }
        }
        private BDEEINHEIT _eINHEIT;
    
        [DataMember]
        public TrackableCollection<Mapping_Plandata_Component> Mapping_Plandata_Component
        {
            get
            {
                // Creating the collection on first read means the property never returns null, and
                // hooking the handler at creation makes every later Add or Remove on this instance
                // pass through FixupMapping_Plandata_Component.
                if (_mapping_Plandata_Component == null)
                {
                    _mapping_Plandata_Component = new TrackableCollection<Mapping_Plandata_Component>();
                    _mapping_Plandata_Component.CollectionChanged += FixupMapping_Plandata_Component;
                }
                return _mapping_Plandata_Component;
            }
            set
            {
                if (!ReferenceEquals(_mapping_Plandata_Component, value))
                {
                    // Replacing the whole collection skips the per-item fixup, so it is refused
                    // while tracking is on; it can only happen while tracking is off, for example
                    // while the serializer is filling the object.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    // The old collection is detached first so its later edits no longer reach this
                    // entity, and each of its items stops listening for this entity's cascade
                    // delete.
                    if (_mapping_Plandata_Component != null)
                    {
                        _mapping_Plandata_Component.CollectionChanged -= FixupMapping_Plandata_Component;
                        foreach (Mapping_Plandata_Component item in _mapping_Plandata_Component)
                            ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                    }
                    _mapping_Plandata_Component = value;
                    // Items already in the new collection are only subscribed for cascade delete;
                    // their Component back-reference is not set and no addition is recorded for
                    // them.
                    if (_mapping_Plandata_Component != null)
                    {
                        _mapping_Plandata_Component.CollectionChanged += FixupMapping_Plandata_Component;
                        foreach (Mapping_Plandata_Component item in _mapping_Plandata_Component)
                            ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                    }
                    OnNavigationPropertyChanged("Mapping_Plandata_Component");
                }
            }
        }
        private TrackableCollection<Mapping_Plandata_Component> _mapping_Plandata_Component;
    
        [DataMember]
        public TrackableCollection<Mapping_DefOrderStep_Component> Mapping_DefOrderStep_Component
        {
            get
            {
                // Same lazy creation and handler hookup as Mapping_Plandata_Component, with
                // FixupMapping_DefOrderStep_Component as the handler.
                if (_mapping_DefOrderStep_Component == null)
                {
                    _mapping_DefOrderStep_Component = new TrackableCollection<Mapping_DefOrderStep_Component>();
                    _mapping_DefOrderStep_Component.CollectionChanged += FixupMapping_DefOrderStep_Component;
                }
                return _mapping_DefOrderStep_Component;
            }
            set
            {
                if (!ReferenceEquals(_mapping_DefOrderStep_Component, value))
                {
                    // Same rule as the other collection setters: the instance can only be swapped
                    // while tracking is off.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    if (_mapping_DefOrderStep_Component != null)
                    {
                        _mapping_DefOrderStep_Component.CollectionChanged -= FixupMapping_DefOrderStep_Component;
                        foreach (Mapping_DefOrderStep_Component item in _mapping_DefOrderStep_Component)
                            ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                    }
                    _mapping_DefOrderStep_Component = value;
                    if (_mapping_DefOrderStep_Component != null)
                    {
                        _mapping_DefOrderStep_Component.CollectionChanged += FixupMapping_DefOrderStep_Component;
                        foreach (Mapping_DefOrderStep_Component item in _mapping_DefOrderStep_Component)
                            ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                    }
                    OnNavigationPropertyChanged("Mapping_DefOrderStep_Component");
                }
            }
        }
        private TrackableCollection<Mapping_DefOrderStep_Component> _mapping_DefOrderStep_Component;
    
        [DataMember]
        public TrackableCollection<Mapping_DefOrderStep_Component_Out> Mapping_DefOrderStep_Component_Out
        {
            get
            {
                // Created on first read and wired to FixupMapping_DefOrderStep_Component_Out.
                if (_mapping_DefOrderStep_Component_Out == null)
                {
                    _mapping_DefOrderStep_Component_Out = new TrackableCollection<Mapping_DefOrderStep_Component_Out>();
                    _mapping_DefOrderStep_Component_Out.CollectionChanged += FixupMapping_DefOrderStep_Component_Out;
                }
                return _mapping_DefOrderStep_Component_Out;
            }
            set
            {
                if (!ReferenceEquals(_mapping_DefOrderStep_Component_Out, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    if (_mapping_DefOrderStep_Component_Out != null)
                    {
                        _mapping_DefOrderStep_Component_Out.CollectionChanged -= FixupMapping_DefOrderStep_Component_Out;
                        foreach (Mapping_DefOrderStep_Component_Out item in _mapping_DefOrderStep_Component_Out)
                            ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                    }
                    _mapping_DefOrderStep_Component_Out = value;
                    if (_mapping_DefOrderStep_Component_Out != null)
                    {
                        _mapping_DefOrderStep_Component_Out.CollectionChanged += FixupMapping_DefOrderStep_Component_Out;
                        foreach (Mapping_DefOrderStep_Component_Out item in _mapping_DefOrderStep_Component_Out)
                            ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                    }
                    OnNavigationPropertyChanged("Mapping_DefOrderStep_Component_Out");
                }
            }
        }
        private TrackableCollection<Mapping_DefOrderStep_Component_Out> _mapping_DefOrderStep_Component_Out;
    
        [DataMember]
        public TrackableCollection<Mapping_Plandata_Component_Out> Mapping_Plandata_Component_Out
        {
            get
            {
                // Created on first read and wired to FixupMapping_Plandata_Component_Out.
                if (_mapping_Plandata_Component_Out == null)
                {
                    _mapping_Plandata_Component_Out = new TrackableCollection<Mapping_Plandata_Component_Out>();
                    _mapping_Plandata_Component_Out.CollectionChanged += FixupMapping_Plandata_Component_Out;
                }
                return _mapping_Plandata_Component_Out;
            }
            set
            {
                if (!ReferenceEquals(_mapping_Plandata_Component_Out, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    if (_mapping_Plandata_Component_Out != null)
                    {
                        _mapping_Plandata_Component_Out.CollectionChanged -= FixupMapping_Plandata_Component_Out;
                        foreach (Mapping_Plandata_Component_Out item in _mapping_Plandata_Component_Out)
                            ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                    }
                    _mapping_Plandata_Component_Out = value;
                    if (_mapping_Plandata_Component_Out != null)
                    {
                        _mapping_Plandata_Component_Out.CollectionChanged += FixupMapping_Plandata_Component_Out;
                        foreach (Mapping_Plandata_Component_Out item in _mapping_Plandata_Component_Out)
                            ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                    }
                    OnNavigationPropertyChanged("Mapping_Plandata_Component_Out");
                }
            }
        }
        private TrackableCollection<Mapping_Plandata_Component_Out> _mapping_Plandata_Component_Out;
    
        [DataMember]
        public TrackableCollection<ContainerContent> ContainerContent
        {
            get
            {
                if (_containerContent == null)
                {
                    _containerContent = new TrackableCollection<ContainerContent>();
                    _containerContent.CollectionChanged += FixupContainerContent;
                }
                return _containerContent;
            }
            set
            {
                if (!ReferenceEquals(_containerContent, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    // Unlike the four mapping collections, container content items are not
                    // subscribed to cascade delete when the collection is swapped; only the
                    // CollectionChanged handler is moved.
                    if (_containerContent != null)
                    {
                        _containerContent.CollectionChanged -= FixupContainerContent;
                    }
                    _containerContent = value;
                    if (_containerContent != null)
                    {
                        _containerContent.CollectionChanged += FixupContainerContent;
                    }
                    OnNavigationPropertyChanged("ContainerContent");
                }
            }
        }
        private TrackableCollection<ContainerContent> _containerContent;

        #endregion

        #region ChangeTracking
    	
        #region IPrimaryKeyUpdated member
        
        /// <summary>
        /// True as soon as the ID setter has logged an entry, even if ID was later set back to its
        /// original value, because the entry stays with NewValue equal to OriginalValue. A null or
        /// empty dictionary gives false.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            if (PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0)
                return true;
            return false;
        }
        
        /// <summary>
        /// Contains Primary Key property name and its original and new value.
        /// </summary>
        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }	
		
		#endregion

		#region IObjectWithChangeTracker Members

    	/// <summary>
    	/// State rule: Added stays Added and Deleted stays Deleted, any other state becomes
    	/// Modified. Example: a loaded Unchanged entity whose Name changes becomes Modified, while
    	/// a new Added one stays Added so it is still inserted rather than updated.
    	/// </summary>
    	protected virtual void OnPropertyChanged(String propertyName)
        {
            // The state is set without checking ChangeTrackingEnabled.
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
        /// Used for reference and collection properties: it only informs listeners and never
        /// changes the tracker state.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Implemented explicitly, so subscribers must attach through an INotifyPropertyChanged
        /// reference; both OnPropertyChanged and OnNavigationPropertyChanged raise through the
        /// private event below.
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
            // Created on first read so the setters and fixups can always use it, and at creation
            // this entity subscribes to its state changes so a delete clears the navigation
            // properties.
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
                // Replacing the tracker moves only this entity's own HandleObjectStateChanging
                // subscription; a null value is allowed and the next read creates a new tracker.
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
        /// Backing field for UniqueKey.
        /// </summary>
        private EntityKey _uniqueKey;

        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            // Only the move into Deleted triggers clearing; other state changes are ignored here.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
        /// <summary>
        /// True only between OnDeserializingMethod and OnDeserializedMethod; the fixups and the
        /// ID_Unit setter check it so that values arriving from the stream do not trigger
        /// back-reference updates or key syncing.
        /// </summary>
        protected bool IsDeserializing { get; private set; }

        [OnDeserializing()]
        public void OnDeserializingMethod(StreamingContext context)
        {
            // Set before any member is read, so every setter called by the serializer sees it.
            IsDeserializing = true;
        }
        
        [OnDeserialized()]
        public void OnDeserializedMethod(StreamingContext context)
        {
            // Cleared before tracking is switched on, so any change made after reading goes
            // through the full fixup logic.
            IsDeserializing = false;
            // Tracking is turned on for every deserialized instance, which from then on also
            // forbids replacing the child collections through their setters.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        
        /// <summary>
        /// Clears the navigation properties.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
            // Setting EINHEIT to null runs FixupEINHEIT, which records the old unit as the
            // original value. The collections are read through their getters, so one that was
            // never read is first created empty and then cleared.
            EINHEIT = null;
            Mapping_Plandata_Component.Clear();
            Mapping_DefOrderStep_Component.Clear();
            Mapping_DefOrderStep_Component_Out.Clear();
            Mapping_Plandata_Component_Out.Clear();
            ContainerContent.Clear();
        }

        #endregion

        #region Association Fixup
        /// <summary>
        /// Syncs ID_Unit to the newly assigned unit and records the old reference as the original
        /// value; it does nothing while deserializing.
        /// </summary>
        private void FixupEINHEIT(BDEEINHEIT previousValue)
        {
            if (IsDeserializing)
                return;

        	// A null unit leaves ID_Unit unchanged; a non-null one copies its IDNR, which goes
        	// through the ID_Unit setter and so records the old key and marks the entity Modified.
        	if (EINHEIT != null)
        	{
        	    ID_Unit = EINHEIT.IDNR;
        	}
        	
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Setting the unit back to the recorded original removes the entry, since nothing
                // differs any more. Example: original A, set to B records A; setting A again finds
                // A stored and removes it.
                if (ChangeTracker.OriginalValues.ContainsKey("EINHEIT")
                    && (ChangeTracker.OriginalValues["EINHEIT"] == EINHEIT))
                {
                    ChangeTracker.OriginalValues.Remove("EINHEIT");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("EINHEIT", previousValue);
                }
                // The referenced unit is brought under tracking too, so later changes to it are
                // recorded as well.
                if (EINHEIT != null && !EINHEIT.ChangeTracker.ChangeTrackingEnabled)
                {
                    EINHEIT.StartTracking();
                }
            }
        }
        
        /// <summary>
        /// Runs for every change to the Mapping_Plandata_Component collection: added items are
        /// linked to this entity and recorded, removed items are unlinked and, if already stored,
        /// marked deleted.
        /// </summary>
        private void FixupMapping_Plandata_Component(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
                return;

            if (e.NewItems != null)
            {
                foreach (Mapping_Plandata_Component item in e.NewItems)
                {
                    // The back-reference is set before tracking starts, so the item already points
                    // here when its own tracker begins recording.
                    item.Component = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        // Recorded under the collection's property name so the addition can be
                        // replayed when the graph is saved.
                        ChangeTracker.RecordAdditionToCollectionProperties("Mapping_Plandata_Component", item);
                    }
                	// Subscribed whether or not tracking is on, so deleting this component later
                	// reaches every item through HandleCascadeDelete.
                	ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                }
            }
            if (e.OldItems != null)
            {
                foreach (Mapping_Plandata_Component item in e.OldItems)
                {
                    // An item moved to another component may already point there, so its
                    // back-reference is cleared only when it still points to this entity.
                    if (ReferenceEquals(item.Component, this))
                    {
                        item.Component = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Mapping_Plandata_Component", item);
                        // An item that was added and never saved is only unlinked; any other
                        // removed item is marked deleted, so removing it from this collection also
                        // puts the child in the deleted state.
                        if (item.ChangeTracker.State != ObjectState.Added)
                        {
                            item.MarkAsDeleted();
                        }
                    }
                	// The cascade-delete subscription is removed in every case, so a removed item
                	// no longer follows this entity's deletion.
                	ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                }
            }
        }
    
        /// <summary>
        /// Same handling as FixupMapping_Plandata_Component, applied to the
        /// Mapping_DefOrderStep_Component collection and recorded under its name.
        /// </summary>
        private void FixupMapping_DefOrderStep_Component(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
                return;

            if (e.NewItems != null)
            {
                foreach (Mapping_DefOrderStep_Component item in e.NewItems)
                {
                    item.Component = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Mapping_DefOrderStep_Component", item);
                    }
                	ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                }
            }
            if (e.OldItems != null)
            {
                foreach (Mapping_DefOrderStep_Component item in e.OldItems)
                {
                    if (ReferenceEquals(item.Component, this))
                    {
                        item.Component = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Mapping_DefOrderStep_Component", item);
                        if (item.ChangeTracker.State != ObjectState.Added)
                        {
                            item.MarkAsDeleted();
                        }
                    }
                	ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                }
            }
        }
    
        /// <summary>
        /// Same handling as FixupMapping_Plandata_Component, applied to the
        /// Mapping_DefOrderStep_Component_Out collection and recorded under its name.
        /// </summary>
        private void FixupMapping_DefOrderStep_Component_Out(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
                return;

            if (e.NewItems != null)
            {
                foreach (Mapping_DefOrderStep_Component_Out item in e.NewItems)
                {
                    item.Component = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Mapping_DefOrderStep_Component_Out", item);
                    }
                	ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                }
            }
            if (e.OldItems != null)
            {
                foreach (Mapping_DefOrderStep_Component_Out item in e.OldItems)
                {
                    if (ReferenceEquals(item.Component, this))
                    {
                        item.Component = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Mapping_DefOrderStep_Component_Out", item);
                        if (item.ChangeTracker.State != ObjectState.Added)
                        {
                            item.MarkAsDeleted();
                        }
                    }
                	ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                }
            }
        }
    
        /// <summary>
        /// Same handling as FixupMapping_Plandata_Component, applied to the
        /// Mapping_Plandata_Component_Out collection and recorded under its name.
        /// </summary>
        private void FixupMapping_Plandata_Component_Out(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
                return;

            if (e.NewItems != null)
            {
                foreach (Mapping_Plandata_Component_Out item in e.NewItems)
                {
                    item.Component = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Mapping_Plandata_Component_Out", item);
                    }
                	ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                }
            }
            if (e.OldItems != null)
            {
                foreach (Mapping_Plandata_Component_Out item in e.OldItems)
                {
                    if (ReferenceEquals(item.Component, this))
                    {
                        item.Component = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Mapping_Plandata_Component_Out", item);
                        if (item.ChangeTracker.State != ObjectState.Added)
                        {
                            item.MarkAsDeleted();
                        }
                    }
                	ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                }
            }
        }
    
        /// <summary>
        /// Links and records container content like the other handlers, but it has no
        /// cascade-delete subscription and never marks a removed item as deleted: a removed item is
        /// only unlinked and the removal recorded.
        /// </summary>
        private void FixupContainerContent(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
                return;

            if (e.NewItems != null)
            {
                foreach (ContainerContent item in e.NewItems)
                {
                    item.Component = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("ContainerContent", item);
                    }
                }
            }
            if (e.OldItems != null)
            {
                foreach (ContainerContent item in e.OldItems)
                {
                    if (ReferenceEquals(item.Component, this))
                    {
                        item.Component = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("ContainerContent", item);
                    }
                }
            }
        }
        #endregion

        #endregion
        
    	#region Validation
    	/// <summary>
        /// Validation control
        /// </summary>
    	public ValidationResult Validate()
    	{
    		// Each of the three checks is independent and only adds to this result, so a single
    		// call can report all three errors; the starting value of IsValidated comes from
    		// ValidationResult itself.
    		ValidationResult result = new ValidationResult();
    		// Number must hold 1 to 50 characters: null, "" or a 51-character string fails with
    		// CP001, while exactly 50 characters pass.
    		if (string.IsNullOrEmpty(this.Number) || this.Number.Length > 50)
    		{
    			result.IsValidated = false;
    			result.ValidationMessages.Add(new ValidationError("CP001", "Nummer ist ungültig!"));
    		}

    		// Same 1 to 50 character rule for Name, reported as CP002.
    		if (string.IsNullOrEmpty(this.Name) || this.Name.Length > 50)
    		{
    			result.IsValidated = false;
    			result.ValidationMessages.Add(new ValidationError("CP002", "Name ist ungültig!"));
    		}

			// Only the exact value -1 is rejected; 0 and other negative values pass this check.
			if (!(this.ID_Unit != -1))
			{
				result.IsValidated = false;
				result.ValidationMessages.Add(new ValidationError("CP003", "Einheit ist ungültig!"));
			}

    		// Returned after all checks, so callers read IsValidated and the accumulated
    		// ValidationMessages together.
    		return result;
    	}
    	#endregion
    }
}
