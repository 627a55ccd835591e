/*
 * Holds one serializable consumption record whose setters track their own changes. Every property
 * setter ignores unchanged values; otherwise it stores the value and calls OnPropertyChanged. That
 * call marks the lazily created ChangeTracker as Modified unless the entity is Added or Deleted,
 * then raises PropertyChanged. The ID setter also records the original and new key values in
 * PrimaryKeyChangeInfos, which IsPrimaryKeyUpdated inspects. When the tracker moves to Deleted,
 * HandleObjectStateChanging calls ClearNavigationProperties, and the deserialization callbacks
 * switch tracking back on once an instance has been rebuilt.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Data.Entity.Infrastructure;

namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// IsReference = true makes DataContractSerializer keep object identity, so an instance reached
    /// twice in a graph is written once and cyclic references can round-trip.
    /// </summary>
    [DataContract(IsReference = true)]
    public class BS_Consumption: IValidation, IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
    	#region Primitive Properties
    
        [DataMember]
        public int ID
        {
            get { return _iD; }
            set
            {
                // An assignment of the current value returns here, so it neither raises
                // PropertyChanged nor marks the entity Modified.
                if (_iD != value)
                {
                    // Key changes are recorded only while tracking is enabled and the entity is
                    // not Added, because a newly added row has no stored key to compare against.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // The constructor creates this dictionary, but the public setter can
                        // assign null, and DataContractSerializer does not run constructors, so
                        // the entity may arrive here without it.
                        if (this.PrimaryKeyChangeInfos == null)
                        {
                            this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        var changeInfo = new PrimaryKeyChangeInfo();
                        
                        // Reusing an existing entry keeps the first OriginalValue. For a tracked
                        // entity with ID 5, setting 7 records Original 5 and New 7; a later set to
                        // 9 leaves Original 5 and makes New 9.
                        if (this.PrimaryKeyChangeInfos.ContainsKey("ID"))
                        {
                            changeInfo = this.PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {
                            changeInfo = new PrimaryKeyChangeInfo();
                            changeInfo.PropertyName = "ID";
                            // This runs before the assignment to _iD below, so OriginalValue
                            // captures the key as it was before this change.
                            changeInfo.OriginalValue = _iD;
                            this.PrimaryKeyChangeInfos.Add("ID", changeInfo);
                        }
                        changeInfo.NewValue = value;
                    }
                    // The field is written whether or not tracking recorded the change, so an
                    // Added entity or one with tracking disabled just takes the new key.
                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        [DataMember]
        public int ID_Plandata
        {
            get { return _iD_Plandata; }
            set
            {
                if (_iD_Plandata != value)
                {
                    _iD_Plandata = value;
                    OnPropertyChanged("ID_Plandata");
                }
            }
        }
        private int _iD_Plandata;
    
        [DataMember]
        public string ComponentNumber
        {
            get { return _componentNumber; }
            set
            {
                if (_componentNumber != value)
                {
                    _componentNumber = value;
                    OnPropertyChanged("ComponentNumber");
                }
            }
        }
        private string _componentNumber;
    
        [DataMember]
        public Nullable<int> ComponentPosition
        {
            get { return _componentPosition; }
            set
            {
                // Nullable comparison is lifted: null to 3 or 3 to null counts as a change, while
                // null to null does not.
                if (_componentPosition != value)
                {
                    _componentPosition = value;
                    OnPropertyChanged("ComponentPosition");
                }
            }
        }
        private Nullable<int> _componentPosition;
    
        [DataMember]
        public int ID_Charge
        {
            get { return _iD_Charge; }
            set
            {
                if (_iD_Charge != value)
                {
                    _iD_Charge = value;
                    OnPropertyChanged("ID_Charge");
                }
            }
        }
        private int _iD_Charge;
    
        [DataMember]
        public string Charge
        {
            get { return _charge; }
            set
            {
                // String inequality compares content, so assigning an equal string from another
                // instance is not treated as a change.
                if (_charge != value)
                {
                    _charge = value;
                    OnPropertyChanged("Charge");
                }
            }
        }
        private string _charge;
    
        [DataMember]
        public Nullable<decimal> Stock
        {
            get { return _stock; }
            set
            {
                if (_stock != value)
                {
                    _stock = value;
                    OnPropertyChanged("Stock");
                }
            }
        }
        private Nullable<decimal> _stock;
    
        [DataMember]
        public Nullable<decimal> Consumption
        {
            get { return _consumption; }
            set
            {
                if (_consumption != value)
                {
                    _consumption = value;
                    OnPropertyChanged("Consumption");
                }
            }
        }
        private Nullable<decimal> _consumption;
    
        [DataMember]
        public System.DateTime Timestamp
        {
            get { return _timestamp; }
            set
            {
                // DateTime comparison uses ticks only and ignores Kind, so the same ticks with a
                // different Kind do not count as a change and are not stored.
                if (_timestamp != value)
                {
                    _timestamp = value;
                    OnPropertyChanged("Timestamp");
                }
            }
        }
        private System.DateTime _timestamp;
    
        [DataMember]
        public string Ordernum
        {
            get { return _ordernum; }
            set
            {
                if (_ordernum != value)
                {
                    _ordernum = value;
                    OnPropertyChanged("Ordernum");
                }
            }
        }
        private string _ordernum;
    
        [DataMember]
        public short OrderStep
        {
            get { return _orderStep; }
            set
            {
                if (_orderStep != value)
                {
                    _orderStep = value;
                    OnPropertyChanged("OrderStep");
                }
            }
        }
        private short _orderStep;
    
        [DataMember]
        public short CallNum
        {
            get { return _callNum; }
            set
            {
                if (_callNum != value)
                {
                    _callNum = value;
                    OnPropertyChanged("CallNum");
                }
            }
        }
        private short _callNum;
    
        [DataMember]
        public short VttermNum
        {
            get { return _vttermNum; }
            set
            {
                if (_vttermNum != value)
                {
                    _vttermNum = value;
                    OnPropertyChanged("VttermNum");
                }
            }
        }
        private short _vttermNum;
    
        [DataMember]
        public Nullable<short> PosNum
        {
            get { return _posNum; }
            set
            {
                if (_posNum != value)
                {
                    _posNum = value;
                    OnPropertyChanged("PosNum");
                }
            }
        }
        private Nullable<short> _posNum;
    
        [DataMember]
        public string PPSFeld1
        {
            get { return _pPSFeld1; }
            set
            {
                if (_pPSFeld1 != value)
                {
                    _pPSFeld1 = value;
                    OnPropertyChanged("PPSFeld1");
                }
            }
        }
        private string _pPSFeld1;
    
        [DataMember]
        public string PPSFeld2
        {
            get { return _pPSFeld2; }
            set
            {
                if (_pPSFeld2 != value)
                {
                    _pPSFeld2 = value;
                    OnPropertyChanged("PPSFeld2");
                }
            }
        }
        private string _pPSFeld2;
    
        [DataMember]
        public string PPSFeld3
        {
            get { return _pPSFeld3; }
            set
            {
                if (_pPSFeld3 != value)
                {
                    _pPSFeld3 = value;
                    OnPropertyChanged("PPSFeld3");
                }
            }
        }
        private string _pPSFeld3;
    
        [DataMember]
        public string PPSFeld4
        {
            get { return _pPSFeld4; }
            set
            {
                if (_pPSFeld4 != value)
                {
                    _pPSFeld4 = value;
                    OnPropertyChanged("PPSFeld4");
                }
            }
        }
        private string _pPSFeld4;
    
        [DataMember]
        public string PPSFeld5
        {
            get { return _pPSFeld5; }
            set
            {
                if (_pPSFeld5 != value)
                {
                    _pPSFeld5 = value;
                    OnPropertyChanged("PPSFeld5");
                }
            }
        }
        private string _pPSFeld5;
    
        [DataMember]
        public bool Changed
        {
            get { return _changed; }
            set
            {
                // Like every primitive setter, a real change here also moves an Unchanged entity
                // to Modified through OnPropertyChanged.
                if (_changed != value)
                {
                    _changed = value;
                    OnPropertyChanged("Changed");
                }
            }
        }
        private bool _changed;
    
        [DataMember]
        public bool Exported
        {
            get { return _exported; }
            set
            {
                if (_exported != value)
                {
                    _exported = value;
                    OnPropertyChanged("Exported");
                }
            }
        }
        private bool _exported;
    
        [DataMember]
        public Nullable<System.DateTime> ExportTime
        {
            get { return _exportTime; }
            set
            {
                if (_exportTime != value)
                {
                    _exportTime = value;
                    OnPropertyChanged("ExportTime");
                }
            }
        }
        private Nullable<System.DateTime> _exportTime;
    
        [DataMember]
        public bool NoExport
        {
            get { return _noExport; }
            set
            {
                if (_noExport != value)
                {
                    _noExport = value;
                    OnPropertyChanged("NoExport");
                }
            }
        }
        private bool _noExport;
    
        [DataMember]
        public Nullable<int> ExportError
        {
            get { return _exportError; }
            set
            {
                if (_exportError != value)
                {
                    _exportError = value;
                    OnPropertyChanged("ExportError");
                }
            }
        }
        private Nullable<int> _exportError;
    
        [DataMember]
        public string ExportMessage
        {
            get { return _exportMessage; }
            set
            {
                if (_exportMessage != value)
                {
                    _exportMessage = value;
                    OnPropertyChanged("ExportMessage");
                }
            }
        }
        private string _exportMessage;

        public bool IsPrimaryKeyUpdated()
        {
            // Returns true once any key change entry exists. This class never removes entries, so
            // setting ID back to its original value still leaves this true.
            return this.PrimaryKeyChangeInfos != null && this.PrimaryKeyChangeInfos.Count > 0;
        }

        /// <summary>
        /// The key change entries are a data member, so the original key travels with the entity
        /// when it is serialized.
        /// </summary>
        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

        #endregion


        #region Change Tracking
    
        /// <summary>
        /// The constructor fills in only EntitySetName, and this setter can replace the whole key.
        /// </summary>
        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey { get; set; }
        
        /// <summary>
        /// Added and Deleted are kept as they are, so an edit cannot turn a pending insert or
        /// delete into an update; any other state becomes Modified. Reading ChangeTracker here
        /// creates one if none exists yet.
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
        /// Unlike OnPropertyChanged, this raises the event without touching the tracker state. This
        /// class declares no navigation properties that call it.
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
        /// The backing event is private and the public event is an explicit interface
        /// implementation, so subscribers must attach through an INotifyPropertyChanged reference.
        /// </summary>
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
    
        #endregion
        
        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // The tracker is created on first access, and the deleted-state handler is
                // attached at that point, so every read of ChangeTracker returns a tracker already
                // wired to this entity.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // The handler is detached from the old tracker so it no longer calls back into
                // this entity after being replaced.
                if(_changeTracker != null)
                {
                    _changeTracker.ObjectStateChanging -= HandleObjectStateChanging;
                }
                _changeTracker = value;
                // Assigning null leaves no tracker, and the next get then creates and wires a
                // fresh one.
                if(_changeTracker != null)
                {
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
            }
        }
        private ObjectChangeTracker _changeTracker;
    
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            // Only a transition to Deleted triggers cleanup; every other state change passes
            // through without action.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
    
        #endregion

        #region ValidationResult

        public ValidationResult Validate() 
        {
            // A new result is returned with nothing added, so this entity currently reports no
            // validation problems.
            var result = new ValidationResult();
            return result;
        } 
        #endregion

    #region ComplexType


    #endregion

    #region Constructor

        public BS_Consumption()
        {
            // The key change dictionary starts empty, so IsPrimaryKeyUpdated returns false until a
            // tracked ID change is recorded.
            this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
        
            this.UniqueKey = new System.Data.Entity.Core.EntityKey();
            // Only EntitySetName is set here, so the key carries no key values from this
            // constructor.
            this.UniqueKey.EntitySetName = "BS_Consumption";
        }
    #endregion

    #region NavigationProperty


    #endregion
    #region Deserialization
    
        /// <summary>
        /// True only between the OnDeserializing and OnDeserialized callbacks; the private setter
        /// keeps it under the control of those two methods.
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
            // Reading ChangeTracker creates a tracker if none was deserialized. Enabling tracking
            // here means ID changes made after deserialization are recorded in
            // PrimaryKeyChangeInfos.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    
        /// <summary>
        /// Called from HandleObjectStateChanging when the state becomes Deleted. It is empty here,
        /// and derived classes can override it to detach related objects.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
        }

    #endregion
    }
}
