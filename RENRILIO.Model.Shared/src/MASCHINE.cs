/*
 * Defines a self-tracking data-contract entity keyed by the short MACHINENUM, with descriptive,
 * range and grouping columns. Every scalar setter ignores an equal value, stores the new one and
 * calls OnPropertyChanged, which moves the ObjectChangeTracker to Modified unless it is Added or
 * Deleted. The key setter also logs its first and latest value in PrimaryKeyChangeInfos, which
 * IsPrimaryKeyUpdated reports. The tracker is created lazily and wired to
 * HandleObjectStateChanging, and the deserialization hooks switch tracking on only after all
 * members are read. Validate checks Name and BRGROUP independently and collects one error for each
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.ComponentModel;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;

namespace RENRILIO.Model.Shared
{
    //============================================================
    // Entity Type: MASCHINE
    //============================================================

    [DataContract(IsReference = true)]
    public class MASCHINE : IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated, IValidation
    {
        public MASCHINE()
        {
            // A data contract serializer builds objects without running this constructor, so after
            // deserialization the dictionary holds whatever the stream supplied, which is why the
            // MACHINENUM setter checks it for null again.
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            // Only the entity set name is filled in here; the key's member values are left unset.
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "MASCHINE";
        }

        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey { get; set; }
    
        [DataMember]
        public short MACHINENUM
        {
            get { return _mACHINENUM; }
            set
            {
                if (_mACHINENUM != value)
                {
                    // Key changes are logged only while tracking is on and the entity is not
                    // Added. Example: an Unchanged entity with key 5 set to 7 and then 9 keeps one
                    // entry with OriginalValue 5 and NewValue 9; setting it back to 5 leaves the
                    // entry with both values 5, so IsPrimaryKeyUpdated still returns true.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("MACHINENUM"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["MACHINENUM"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "MACHINENUM";
                            // Captured only on the first change, before the field is overwritten
                            // further down.
                            primaryKeyChangeInfo.OriginalValue = _mACHINENUM;
                            PrimaryKeyChangeInfos.Add("MACHINENUM", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    // The field and the notification follow in every case, so untracked and Added
                    // entities still change and raise PropertyChanged, just without a key entry.
                    _mACHINENUM = value;
                    OnPropertyChanged("MACHINENUM");
                }
            }
        }
        private short _mACHINENUM;
    
        [DataMember]
        public string Name
        {
            get { return _name; }
            set
            {
                // Strings compare by value: writing the same text again raises nothing, while null
                // and the empty string count as different.
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        private string _name;
    
        [DataMember]
        public Nullable<short> Gruppe
        {
            get { return _gruppe; }
            set
            {
                // Lifted comparison on the nullable: null equals null, but null and 0 differ, so
                // clearing a value of 0 raises a change.
                if (_gruppe != value)
                {
                    _gruppe = value;
                    OnPropertyChanged("Gruppe");
                }
            }
        }
        private Nullable<short> _gruppe;
    
        [DataMember]
        public Nullable<short> RULEID
        {
            get { return _rULEID; }
            set
            {
                if (_rULEID != value)
                {
                    _rULEID = value;
                    OnPropertyChanged("RULEID");
                }
            }
        }
        private Nullable<short> _rULEID;
    
        [DataMember]
        public Nullable<short> IsMaterial
        {
            get { return _isMaterial; }
            set
            {
                if (_isMaterial != value)
                {
                    _isMaterial = value;
                    OnPropertyChanged("IsMaterial");
                }
            }
        }
        private Nullable<short> _isMaterial;
    
        [DataMember]
        public Nullable<short> Version
        {
            get { return _version; }
            set
            {
                if (_version != value)
                {
                    _version = value;
                    OnPropertyChanged("Version");
                }
            }
        }
        private Nullable<short> _version;
    
        [DataMember]
        public Nullable<decimal> fMaxDiameter
        {
            get { return _fMaxDiameter; }
            set
            {
                // Decimal equality ignores scale, so writing 1.00 over 1.0 counts as no change and
                // raises no notification.
                if (_fMaxDiameter != value)
                {
                    _fMaxDiameter = value;
                    OnPropertyChanged("fMaxDiameter");
                }
            }
        }
        private Nullable<decimal> _fMaxDiameter;
    
        [DataMember]
        public Nullable<decimal> fMinDiameter
        {
            get { return _fMinDiameter; }
            set
            {
                if (_fMinDiameter != value)
                {
                    _fMinDiameter = value;
                    OnPropertyChanged("fMinDiameter");
                }
            }
        }
        private Nullable<decimal> _fMinDiameter;
    
        [DataMember]
        public Nullable<decimal> fMinTenStrength
        {
            get { return _fMinTenStrength; }
            set
            {
                if (_fMinTenStrength != value)
                {
                    _fMinTenStrength = value;
                    OnPropertyChanged("fMinTenStrength");
                }
            }
        }
        private Nullable<decimal> _fMinTenStrength;
    
        [DataMember]
        public Nullable<decimal> fMaxTenStrength
        {
            get { return _fMaxTenStrength; }
            set
            {
                if (_fMaxTenStrength != value)
                {
                    _fMaxTenStrength = value;
                    OnPropertyChanged("fMaxTenStrength");
                }
            }
        }
        private Nullable<decimal> _fMaxTenStrength;
    
        [DataMember]
        public Nullable<decimal> fMinWickelVerh
        {
            get { return _fMinWickelVerh; }
            set
            {
                if (_fMinWickelVerh != value)
                {
                    _fMinWickelVerh = value;
                    OnPropertyChanged("fMinWickelVerh");
                }
            }
        }
        private Nullable<decimal> _fMinWickelVerh;
    
        [DataMember]
        public Nullable<decimal> fMAxWickelverh
        {
            get { return _fMAxWickelverh; }
            set
            {
                if (_fMAxWickelverh != value)
                {
                    _fMAxWickelverh = value;
                    OnPropertyChanged("fMAxWickelverh");
                }
            }
        }
        private Nullable<decimal> _fMAxWickelverh;
    
        [DataMember]
        public Nullable<decimal> fCapacity
        {
            get { return _fCapacity; }
            set
            {
                if (_fCapacity != value)
                {
                    _fCapacity = value;
                    OnPropertyChanged("fCapacity");
                }
            }
        }
        private Nullable<decimal> _fCapacity;
    
        [DataMember]
        public byte[] upsize_ts
        {
            get { return _upsize_ts; }
            set
            {
                // Arrays compare by reference here, so assigning a new array with the same bytes
                // still counts as a change and marks the entity Modified.
                if (_upsize_ts != value)
                {
                    _upsize_ts = value;
                    OnPropertyChanged("upsize_ts");
                }
            }
        }
        private byte[] _upsize_ts;
    
        [DataMember]
        public Nullable<int> BRGROUP
        {
            get { return _bRGROUP; }
            set
            {
                if (_bRGROUP != value)
                {
                    _bRGROUP = value;
                    OnPropertyChanged("BRGROUP");
                }
            }
        }
        private Nullable<int> _bRGROUP;
    
        [DataMember]
        public Nullable<System.DateTime> BRGROUPCHANGETIME
        {
            get { return _bRGROUPCHANGETIME; }
            set
            {
                // Nullable DateTime equality compares ticks only, so two values with the same
                // ticks but a different Kind count as equal.
                if (_bRGROUPCHANGETIME != value)
                {
                    _bRGROUPCHANGETIME = value;
                    OnPropertyChanged("BRGROUPCHANGETIME");
                }
            }
        }
        private Nullable<System.DateTime> _bRGROUPCHANGETIME;

        public bool IsPrimaryKeyUpdated()
        {
            // True as soon as any key entry exists, even one whose new value equals its original;
            // a null dictionary counts as no update.
            return (PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0);
        }

        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
    
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // The ObjectChangeTracker.State setter ignores this assignment unless tracking is on
            // or the tracker itself is being deserialized, so while members are read the lazily
            // created tracker keeps its default Added.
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
    
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }
        private event PropertyChangedEventHandler _propertyChanged;
        private ObjectChangeTracker _changeTracker;
    
        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // Created with tracking off and state Added, the tracker's defaults; the handler
                // is attached at once so a later Deleted state still reaches this entity.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // The handler moves from the old tracker to the new one, so a replaced tracker no
                // longer drives this entity; null may be assigned, and the next read then creates
                // a fresh tracker.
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
            // The tracker raises this before it stores the new state, so ClearNavigationProperties
            // runs while the old state is still reported.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
    
        bool _isDeserializing;
        protected bool IsDeserializing
        {
            get { return _isDeserializing; }
            private set { _isDeserializing = value; }
        }
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }

        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Tracking starts only here, so values written by the serializer neither log key
            // changes nor move the state to Modified.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    
        /// <summary>
        /// Empty here, as this type has no navigation properties; it is virtual so a derived class
        /// can clear its own references when the entity is deleted.
        /// </summary>
        protected virtual void ClearNavigationProperties() {
        }


        public ValidationResult Validate()
        {
            ValidationResult oValRes = new ValidationResult();
            // Name must be present and at most 32 characters: a 33-character name or an empty one
            // both yield MA002.
            if(string.IsNullOrEmpty(this.Name) || this.Name.Length > 32)
            {
                oValRes.IsValidated = false;
                oValRes.ValidationMessages.Add(new ValidationError("MA002", "Name ist ungültig!"));
            }
            // Checked independently of the name, so an entity with an empty name and no BRGROUP
            // returns both MA002 and MA003.
            if(!this.BRGROUP.HasValue)
            {
                oValRes.IsValidated = false;
                oValRes.ValidationMessages.Add(new ValidationError("MA003", "Unterbrechungsgruppe ist ungültig!"));
            }
            return oValRes;
        }
    }
}
