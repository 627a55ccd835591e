/*
 * Keeps one purchased part as a change-tracked data contract. Every setter compares the old and
 * new values and then calls OnPropertyChanged, which moves the shared ObjectChangeTracker to
 * Modified and raises PropertyChanged. Setters of the two key properties, ORDERNUM and
 * ForeignPartnum, first record the change in PrimaryKeyChangeInfos. The tracker is created on
 * demand and routes ObjectStateChanging to HandleObjectStateChanging, while HandleCascadeDelete
 * lets the owner pass its own deletion on. After deserialization tracking is switched on, so only
 * later edits count, and Validate checks the part number whatever the tracking state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Core;
using System.Runtime.Serialization;

namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// Purchased part of an order, created from the DefForeignPart of the order's article. The
    /// order (Commision) keeps it in its ForeignPart collection and deletes it with the order.
    /// </summary>
    [DataContract(IsReference = true)]
    public class ForeignPart : IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated, IValidation
    {
        /// <summary>
        /// The key-change dictionary starts empty, so IsPrimaryKeyUpdated reports false until a key
        /// property changes on a tracked entity.
        /// </summary>
        public ForeignPart()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            // Only the entity set name is filled in; the constructor sets no key values on
            // UniqueKey.
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "ForeignPart";
        }

        #region Primitive Properties
    
        /// <summary>
        /// Plain auto-property with a public setter, so replacing UniqueKey neither marks the
        /// entity Modified nor records a key change.
        /// </summary>
        [DataMember]
        public EntityKey UniqueKey
        {
            get;
            set;
        }

        /// <summary>
        /// ORDERNUM and ForeignPartnum are the only properties here whose changes land in
        /// PrimaryKeyChangeInfos; PARTNUM, Export and AmountPerOrder are not recorded there.
        /// </summary>
        [DataMember]
        public string ORDERNUM
        {
            get { return _oRDERNUM; }
            set
            {
                // Strings compare by value and null differs from "", so setting "" over null
                // counts as a change and marks the entity.
                if (_oRDERNUM != value)
                {
                    // Key changes are recorded only for tracked entities that are not Added; the
                    // first change keeps the original value, later ones only NewValue.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // The dictionary is a public, serialized property and
                        // DataContractSerializer does not run the constructor, so it can be null
                        // here and is recreated before use.
                        if (PrimaryKeyChangeInfos == null) { PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>(); }
                        PrimaryKeyChangeInfo primarykeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ORDERNUM"))
                        {
                            primarykeyChangeInfo = PrimaryKeyChangeInfos["ORDERNUM"];
                        }
                        else
                        {
                            primarykeyChangeInfo = new PrimaryKeyChangeInfo();
                            primarykeyChangeInfo.PropertyName = "ORDERNUM";
                            // Example: a tracked, Unchanged part with ORDERNUM "A" set to "B" and
                            // then "C" ends with one entry holding OriginalValue "A" and NewValue
                            // "C"; setting it back to "A" keeps the entry.
                            primarykeyChangeInfo.OriginalValue = _oRDERNUM;
                            PrimaryKeyChangeInfos.Add("ORDERNUM", primarykeyChangeInfo);
                        }
                        // This runs before OnPropertyChanged, so the state tested above is the one
                        // before this edit: the first key edit of an Unchanged entity is recorded,
                        // then the entity becomes Modified.
                        primarykeyChangeInfo.NewValue = value;
                    }
                    _oRDERNUM = value;
                    OnPropertyChanged("ORDERNUM");
                }
            }
        }
        private string _oRDERNUM;
    
        [DataMember]
        public string ForeignPartnum
        {
            get { return _foreignPartnum; }
            set
            {
                // Works like ORDERNUM under its own dictionary key, so both key properties can be
                // tracked at once, each with its own original value.
                if (_foreignPartnum != value)
                {
                    // Key changes are recorded only for tracked entities that are not Added; the
                    // first change keeps the original value, later ones only NewValue.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null) { PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>(); }
                        PrimaryKeyChangeInfo primarykeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ForeignPartnum"))
                        {
                            primarykeyChangeInfo = PrimaryKeyChangeInfos["ForeignPartnum"];
                        }
                        else
                        {
                            primarykeyChangeInfo = new PrimaryKeyChangeInfo();
                            primarykeyChangeInfo.PropertyName = "ForeignPartnum";
                            primarykeyChangeInfo.OriginalValue = _foreignPartnum;
                            PrimaryKeyChangeInfos.Add("ForeignPartnum", primarykeyChangeInfo);
                        }
                        primarykeyChangeInfo.NewValue = value;
                    }
                    _foreignPartnum = value;
                    OnPropertyChanged("ForeignPartnum");
                }
            }
        }
        private string _foreignPartnum;
    
        [DataMember]
        public string PARTNUM
        {
            get { return _pARTNUM; }
            set
            {
                // PARTNUM is an ordinary column here: a change only marks the entity Modified and
                // adds no key-change entry.
                if (_pARTNUM != value)
                {
                    _pARTNUM = value;
                    OnPropertyChanged("PARTNUM");
                }
            }
        }
        private string _pARTNUM;
    
        [DataMember]
        public Nullable<bool> Export
        {
            get { return _export; }
            set
            {
                // Nullable comparison is lifted: going from null to false counts as a change, null
                // to null does not.
                if (_export != value)
                {
                    _export = value;
                    OnPropertyChanged("Export");
                }
            }
        }
        private Nullable<bool> _export;
    
        [DataMember]
        public Nullable<float> AmountPerOrder
        {
            get { return _amountPerOrder; }
            set
            {
                // For float, NaN never equals NaN, so assigning NaN while NaN is stored still
                // raises PropertyChanged and marks the entity Modified.
                if (_amountPerOrder != value)
                {
                    _amountPerOrder = value;
                    OnPropertyChanged("AmountPerOrder");
                }
            }
        }
        private Nullable<float> _amountPerOrder;

        #endregion

        #region ExtendedProperties

        public bool IsPrimaryKeyUpdated()
        {
            // Returns true as soon as any entry exists, without comparing OriginalValue and
            // NewValue; a null dictionary counts as no key change.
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
        /// <summary>
        /// Explicit implementation: subscribers must attach through the INotifyPropertyChanged
        /// interface, while the class raises the private field directly.
        /// </summary>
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
                // Every setter reads ChangeTracker before changing anything, so the first edit on
                // a fresh part creates the tracker; its starting state and ChangeTrackingEnabled
                // value come from ObjectChangeTracker.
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
                    // Unhooking the old tracker stops its later state changes from reaching this
                    // part; a null value leaves the field empty, and the next get creates a fresh
                    // tracker.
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
            // Only a move to Deleted matters here; every other new state is ignored.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        /// <summary>
        /// Subscribed by the owning Commision, so the part is marked deleted when the order is
        /// deleted.
        /// </summary>
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            // Any other new state of the owner leaves the part as it is.
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }

        /// <summary>
        /// Set only by the two serialization callbacks below and readable by subclasses; nothing in
        /// this class reads it.
        /// </summary>
        protected bool IsDeserializing { get; private set; }

        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            // Runs before any member is read, so IsDeserializing stays true while the serializer
            // fills the properties.
            IsDeserializing = true;
        }

        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Tracking starts once all members are read, so the values read are no changes.
            ChangeTracker.ChangeTrackingEnabled = true;
        }

        /// <summary>
        /// Empty here because this class has no navigation properties, so a move to Deleted clears
        /// nothing unless a subclass overrides it.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
        }

        #endregion

        #endregion

        #region validate
        public ValidationResult Validate()
        {
            // Only the failing branch touches the result, so a valid part gets it back as
            // constructed, with no messages.
            ValidationResult result = new ValidationResult();

            // Same 1..50 length rule as for DefForeignPart.Foreignpartnum.
            if (string.IsNullOrEmpty(this.ForeignPartnum) || this.ForeignPartnum.Length > 50)
            {
                // Example: a null, empty or 51-character ForeignPartnum fails, while lengths 1 and
                // 50 pass.
                result.IsValidated = false;
                // FP001 is the only code this method can produce, and it is added at most once per
                // call.
                ValidationError error = new ValidationError("FP001", "Kaufteilnummer ist ungültig!");
                result.ValidationMessages.Add(error);
            }

            return result;
        }
        #endregion
    }
}
