/*
 * Represents one measurement with scalar data (dates, inspector, batch, status flags) and two
 * owned child collections, MesswertIst and MesswertSoll, with change tracking for serialization.
 * Scalar setters mark the object Modified through OnPropertyChanged, and changes to ID are logged
 * in PrimaryKeyChangeInfos. The collections are created on first read. Their CollectionChanged
 * events run FixupMesswertIst and FixupMesswertSoll, which point each child back to this object,
 * start tracking on it and record the addition or removal in the ChangeTracker. A move to Deleted
 * clears both collections. Deserialization suppresses fixup and then turns tracking on, and after
 * that the collections can no longer be replaced.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;

namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// Lets DataContract serialization resolve the child types that appear in the two collections.
    /// </summary>
    [KnownType(typeof(MesswertIst))]
    [KnownType(typeof(MesswertSoll))]
    [DataContract(IsReference=true)]
    public class Messung: IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// Starts with an empty key-change log and an EntityKey that names only its entity set.
        /// </summary>
        public Messung()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "Messung";
        }

        #region Primitive Properties
    
        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey 
        { 
            get; 
            set; 
        }
    
    	private global::System.Int32 _iD;
        [DataMember]
        public global::System.Int32 ID
        {
            get
            {
                return _iD;
            }
            set
            {
                // An unchanged value neither logs a key change nor fires an event.
                if (_iD != value)
                {
                    // We are dependent on PrimaryKey
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // The dictionary is recreated here if it was set to null, for example by
                        // deserialization or by a caller.
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }

                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                        { // for this refresh the NewValue but keep the OriginalValue
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {
                            // First key change under tracking: the value before it is kept as
                            // OriginalValue. For example, when ID goes 3 to 4 and then to 8,
                            // OriginalValue stays 3 and NewValue ends at 8.
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "ID";
                            primaryKeyChangeInfo.OriginalValue = _iD;
                            PrimaryKeyChangeInfos.Add("ID", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    // The field is written even when nothing is logged, because tracking is off or
                    // the object is Added.
                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private global::System.Int16 _vTTermNum;
        [DataMember]
        public global::System.Int16 VTTermNum
        {
            get
            {
                return _vTTermNum;
            }
            set
            {
                if (_vTTermNum != value)
                {
                    _vTTermNum = value;
                    OnPropertyChanged("VTTermNum");
                }
            }
        }
        private global::System.Int16 _uebernahmestatus;
        [DataMember]
        public global::System.Int16 Uebernahmestatus
        {
            get
            {
                return _uebernahmestatus;
            }
            set
            {
                if (_uebernahmestatus != value)
                {
                    _uebernahmestatus = value;
                    OnPropertyChanged("Uebernahmestatus");
                }
            }
        }
        private global::System.String _materialcharge;
        [DataMember]
        public global::System.String Materialcharge
        {
            get
            {
                return _materialcharge;
            }
            set
            {
                if (_materialcharge != value)
                {
                    _materialcharge = value;
                    OnPropertyChanged("Materialcharge");
                }
            }
        }
        private global::System.DateTime _start;
        [DataMember]
        public global::System.DateTime Start
        {
            get
            {
                return _start;
            }
            set
            {
                // DateTime equality compares ticks only, so a value that differs only in
                // DateTimeKind is not treated as a change.
                if (_start != value)
                {
                    _start = value;
                    OnPropertyChanged("Start");
                }
            }
        }
        private global::System.DateTime _ende;
        [DataMember]
        public global::System.DateTime Ende
        {
            get
            {
                return _ende;
            }
            set
            {
                if (_ende != value)
                {
                    _ende = value;
                    OnPropertyChanged("Ende");
                }
            }
        }
        private global::System.String _pruefer;
        [DataMember]
        public global::System.String Pruefer
        {
            get
            {
                return _pruefer;
            }
            set
            {
                if (_pruefer != value)
                {
                    _pruefer = value;
                    OnPropertyChanged("Pruefer");
                }
            }
        }
        private Nullable<global::System.Boolean> _primaer;
        [DataMember]
        public Nullable<global::System.Boolean> Primaer
        {
            get
            {
                return _primaer;
            }
            set
            {
                // Comparison of nullable bools is lifted: changing from null to false, or from
                // false to null, counts as a change.
                if (_primaer != value)
                {
                    _primaer = value;
                    OnPropertyChanged("Primaer");
                }
            }
        }

        #endregion
        #region Navigation Properties
        
        private TrackableCollection<MesswertIst> _messwertIst;
        [DataMember]
        public TrackableCollection<MesswertIst> MesswertIst
        {
            get
            {
                // Creating the collection on first read and hooking FixupMesswertIst means every
                // later Add or Remove goes through fixup.
                if (_messwertIst == null)
                {
                    _messwertIst = new TrackableCollection<MesswertIst>();
                    _messwertIst.CollectionChanged += FixupMesswertIst;
                }
                return _messwertIst;
            }
            set
            {
                if (!ReferenceEquals(_messwertIst, value))
                {
                    // Replacing the collection is allowed only before tracking is enabled, which
                    // includes during deserialization. Once tracking is on, callers must add and
                    // remove items instead.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    	throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    // The handler is moved from the old collection to the new one, so edits to a
                    // collection no longer held here do not fix up children.
                    if (_messwertIst != null)
                    {
                        _messwertIst.CollectionChanged -= FixupMesswertIst;
                    }
                    _messwertIst = value;
                    if (_messwertIst != null)
                    {
                        _messwertIst.CollectionChanged += FixupMesswertIst;
                    }
                    // Uses OnNavigationPropertyChanged, so swapping the collection does not mark
                    // this object Modified. Items already in the new collection are not fixed up,
                    // because no CollectionChanged event fires for them.
                    OnNavigationPropertyChanged("MesswertIst");
                }
            }
        }
        
        private TrackableCollection<MesswertSoll> _messwertSoll;
        [DataMember]
        public TrackableCollection<MesswertSoll> MesswertSoll
        {
            get
            {
                if (_messwertSoll == null)
                {
                    _messwertSoll = new TrackableCollection<MesswertSoll>();
                    _messwertSoll.CollectionChanged += FixupMesswertSoll;
                }
                return _messwertSoll;
            }
            set
            {
                // Same rules as MesswertIst: replacement throws once tracking is on, and the
                // handler follows the collection.
                if (!ReferenceEquals(_messwertSoll, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    	throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    if (_messwertSoll != null)
                    {
                        _messwertSoll.CollectionChanged -= FixupMesswertSoll;
                    }
                    _messwertSoll = value;
                    if (_messwertSoll != null)
                    {
                        _messwertSoll.CollectionChanged += FixupMesswertSoll;
                    }
                    OnNavigationPropertyChanged("MesswertSoll");
                }
            }
        }

        #endregion

        /// <summary>
        /// True as soon as any key change is logged, even if ID has since returned to its original
        /// value.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return (PrimaryKeyChangeInfos != null ? PrimaryKeyChangeInfos.Count > 0 : false);
        }

        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }


        #region ChangeTracking
        #region INotifyPropertyChanged
        
        /// <summary>
        /// Scalar changes turn Unchanged or Modified into Modified, while Added and Deleted stay as
        /// they are.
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
        /// Raises the event without changing the state; collection edits are recorded through the
        /// tracker's collection methods.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    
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
    
        /// <summary>
        /// The getter creates the tracker and subscribes it on first read. The setter unhooks the
        /// old tracker and hooks the new one, so only the current tracker triggers clearing on
        /// delete.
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
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            // On the way to Deleted the children are detached before the new state takes effect.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        #endregion
        
        #region Serialize / Deserialize
        
        protected bool IsDeserializing { get; private set; }
        
        /// <summary>
        /// While true, both fixup handlers return at once, so the serializer can fill the
        /// collections without rewriting back references or logging additions.
        /// </summary>
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }

        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Enabling tracking here is also what blocks later replacement of the collections.
            ChangeTracker.ChangeTrackingEnabled = true;
        }

        #endregion
        
        #region Association Fixup
        
        /// <summary>
        /// Reading the properties creates empty collections if none exist. Clearing goes through
        /// the collections, so any change events they raise reach the fixup handlers.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
            this.MesswertIst.Clear();
    	    this.MesswertSoll.Clear();
        }
    	
        private void FixupMesswertIst(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The serializer restores back references itself, so fixup is skipped during
            // deserialization.
            if (IsDeserializing)
            {
                return;
            }
        
            if (e.NewItems != null)
            {
                // Every added child gets its Messung set to this object, whether tracking is on or
                // off.
                foreach (MesswertIst item in e.NewItems)
                {
                    item.Messung = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        // A child added to a tracked parent is brought under tracking as well, so
                        // its own later edits are recorded.
                        if (item.ChangeTracker.ChangeTrackingEnabled == false)
                        {
                            item.StartTracking();
                        }
                        
                        // Logged under the property name MesswertIst, so the tracker can tell
                        // additions to this collection from additions to MesswertSoll.
                        ChangeTracker.RecordAdditionToCollectionProperties("MesswertIst", item);
                    }
                }
            }
        
            if (e.OldItems != null)
            {
                foreach (MesswertIst item in e.OldItems)
                {
                    // The back reference is cleared only if it still points here. A child that has
                    // already been moved to another Messung keeps its new parent.
                    if (ReferenceEquals(item.Messung, this))
                    {
                        item.Messung = null;
                    }
                    // Removals are logged only while tracking is on; a removal with tracking off
                    // leaves no record.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("MesswertIst", item);
                    }
                }
            }
        }
    
        /// <summary>
        /// Mirrors FixupMesswertIst for the MesswertSoll collection, with the same skip during
        /// deserialization and the same rules for back references.
        /// </summary>
        private void FixupMesswertSoll(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
        
            if (e.NewItems != null)
            {
                foreach (MesswertSoll item in e.NewItems)
                {
                    item.Messung = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (item.ChangeTracker.ChangeTrackingEnabled == false)
                        {
                            item.StartTracking();
                        }
                        
                        // Logged under MesswertSoll, so the tracker keeps the two collections
                        // apart.
                        ChangeTracker.RecordAdditionToCollectionProperties("MesswertSoll", item);
                    }
                }
            }
        
            if (e.OldItems != null)
            {
                foreach (MesswertSoll item in e.OldItems)
                {
                    // Only a child whose parent is still this object has its parent cleared.
                    if (ReferenceEquals(item.Messung, this))
                    {
                        item.Messung = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("MesswertSoll", item);
                    }
                }
            }
        }

        #endregion

        #endregion

    }
}
