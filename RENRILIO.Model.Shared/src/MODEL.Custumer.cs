/*
 * Holds one customer row (number, address and contact fields, priority, shortcut and display name)
 * as a serializable entity that tracks its own changes, together with its collection of Commision
 * items. Scalar setters store only differing values and call OnPropertyChanged, and changes to the
 * key CUSTUMERNUM are also logged in PrimaryKeyChangeInfos. Adding items to or removing them from
 * Commision runs FixupCommision, which points each item's CUSTOMER back at this object. While
 * tracking is on, it also records the change on the tracker. During deserialization
 * IsDeserializing suppresses that fixup, and afterwards tracking is turned on. Validate checks
 * every field and collects all failures in one result.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.Specialized;
namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// KnownType lets the data-contract serializer accept Commision objects in the graph.
    /// IsReference=true keeps object identity, so the cycle between a customer and its items'
    /// CUSTOMER references can be serialized.
    /// </summary>
    [KnownType(typeof(Commision))]
    [DataContract(IsReference=true)]
    public class CUSTOMER: IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated, IValidation
    {
        /// <summary>
        /// Starts with an empty key-change log and an EntityKey naming only the entity set.
        /// </summary>
        public CUSTOMER()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "CUSTOMER";
        }

        #region Primitive Properties
            
        [DataMember]
        public int CUSTUMERNUM
        {
            get { return _cUSTUMERNUM; }
            set
            {
                if (_cUSTUMERNUM != value)
                {
                    // Logged only with tracking on and the entity not Added; a new row's number
                    // can change without entries.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (ChangeTracker.State != ObjectState.Added)
                        {
                            if (PrimaryKeyChangeInfos == null)
                            {
                                PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                            }
                            PrimaryKeyChangeInfo primaryKeyChangeInfoCUSTUMERNUM = null;
                            // The first change keeps OriginalValue and later ones only move
                            // NewValue. Example: 100 set to 200 then to 300 leaves OriginalValue
                            // 100 and NewValue 300.
                            if (PrimaryKeyChangeInfos.ContainsKey("CUSTUMERNUM"))
                            {
                                primaryKeyChangeInfoCUSTUMERNUM = PrimaryKeyChangeInfos["CUSTUMERNUM"];
                            }
                            else
                            {
                                primaryKeyChangeInfoCUSTUMERNUM = new PrimaryKeyChangeInfo();
                                primaryKeyChangeInfoCUSTUMERNUM.PropertyName = "CUSTUMERNUM";
                                primaryKeyChangeInfoCUSTUMERNUM.OriginalValue = this._cUSTUMERNUM;
                                PrimaryKeyChangeInfos.Add("CUSTUMERNUM", primaryKeyChangeInfoCUSTUMERNUM);
                            }
                            primaryKeyChangeInfoCUSTUMERNUM.NewValue = value;
                        }
                    }
                    // Written after the log so that OriginalValue captured the old number.
                    this._cUSTUMERNUM = value;
                    OnPropertyChanged("CUSTUMERNUM");
                }
            }
        }
        private int _cUSTUMERNUM;
    
        [DataMember]
        public string COMPANY
        {
            get { return _cOMPANY; }
            set
            {
                if (_cOMPANY != value)
                {
                    _cOMPANY = value;
                    OnPropertyChanged("COMPANY");
                }
            }
        }
        private string _cOMPANY;
    
        [DataMember]
        public string PLZ
        {
            get { return _pLZ; }
            set
            {
                if (_pLZ != value)
                {
                    _pLZ = value;
                    OnPropertyChanged("PLZ");
                }
            }
        }
        private string _pLZ;
    
        [DataMember]
        public string CITY
        {
            get { return _cITY; }
            set
            {
                if (_cITY != value)
                {
                    _cITY = value;
                    OnPropertyChanged("CITY");
                }
            }
        }
        private string _cITY;
    
        [DataMember]
        public string STREET
        {
            get { return _sTREET; }
            set
            {
                if (_sTREET != value)
                {
                    _sTREET = value;
                    OnPropertyChanged("STREET");
                }
            }
        }
        private string _sTREET;
    
        [DataMember]
        public string PHONE
        {
            get { return _pHONE; }
            set
            {
                if (_pHONE != value)
                {
                    _pHONE = value;
                    OnPropertyChanged("PHONE");
                }
            }
        }
        private string _pHONE;
    
        [DataMember]
        public string PERSON
        {
            get { return _pERSON; }
            set
            {
                if (_pERSON != value)
                {
                    _pERSON = value;
                    OnPropertyChanged("PERSON");
                }
            }
        }
        private string _pERSON;
    
        [DataMember]
        public string CUSTUMERPRIORITY
        {
            get { return _cUSTUMERPRIORITY; }
            set
            {
                if (_cUSTUMERPRIORITY != value)
                {
                    _cUSTUMERPRIORITY = value;
                    OnPropertyChanged("CUSTUMERPRIORITY");
                }
            }
        }
        private string _cUSTUMERPRIORITY;
    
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
        public string ShortCut
        {
            get { return _shortCut; }
            set
            {
                if (_shortCut != value)
                {
                    _shortCut = value;
                    OnPropertyChanged("ShortCut");
                }
            }
        }
        private string _shortCut;
    
        [DataMember]
        public string CustomerBez
        {
            get { return _customerBez; }
            set
            {
                if (_customerBez != value)
                {
                    _customerBez = value;
                    OnPropertyChanged("CustomerBez");
                }
            }
        }
        private string _customerBez;

        #endregion

        #region Navigation Properties
        
        [DataMember]
        public TrackableCollection<Commision> Commision
        {
            get
            {
                // Lazily created and wired to FixupCommision, so items added through the getter
                // are always fixed up.
                if (_commision == null)
                {
                    _commision = new TrackableCollection<Commision>();
                    _commision.CollectionChanged += FixupCommision;
                }
                return _commision;
            }
            set
            {
                if (!ReferenceEquals(_commision, value))
                {
                    // While tracking is on, only item-by-item changes through the existing
                    // collection are recorded, so swapping in another collection throws.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    // The handler moves to the new collection, but items already in it are not
                    // fixed up, because only later CollectionChanged events reach FixupCommision.
                    if (_commision != null)
                    {
                        _commision.CollectionChanged -= FixupCommision;
                    }
                    _commision = value;
                    if (_commision != null)
                    {
                        _commision.CollectionChanged += FixupCommision;
                    }
                    // Notifies listeners but, unlike OnPropertyChanged, leaves the tracker state
                    // alone.
                    OnNavigationPropertyChanged("Commision");
                }
            }
        }
        private TrackableCollection<Commision>_commision;
        
        #endregion

        #region property as primary key changed

	[DataMember]
	public System.Data.Entity.Core.EntityKey UniqueKey
        {
        	 get { return _uniqueKey; }
        	 set { _uniqueKey = value; }
        }
        private System.Data.Entity.Core.EntityKey _uniqueKey;

		/// <summary>
		/// True once any number change has been logged; entries are never removed in this class.
		/// </summary>
		public bool IsPrimaryKeyUpdated()
		{
			return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
		}


		[DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

        #endregion

        #region ChangeTracking
    
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Added and Deleted survive so a pending insert or delete is not downgraded to an
            // update. Any other state becomes Modified, without consulting ChangeTrackingEnabled.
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
    
        #region INotifyPropertyChanged Members
    
        /// <summary>
        /// Explicit implementation: handlers attach only through an INotifyPropertyChanged
        /// reference.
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
        #endregion
    
        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // Created on first access and hooked to HandleObjectStateChanging, so the getter
                // never returns null.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // The handler moves from the old tracker to the new one so a discarded tracker no
                // longer reaches this object.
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
            // Deleting the customer empties its Commision collection through
            // ClearNavigationProperties.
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
            // Enables tracking only after loading, so setting Commision during deserialization
            // does not throw and loaded items are not recorded as additions.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        
        protected virtual void ClearNavigationProperties()
        {
            // Goes through the getter, so a collection is created first if none existed.
            Commision.Clear();
             
        }

        #endregion
    
        #region Association Fixup
        
        private void FixupCommision(object sender, NotifyCollectionChangedEventArgs e)
        {
            // While deserializing, incoming items are neither re-pointed nor recorded, so a
            // freshly loaded graph does not appear as changes.
            if (IsDeserializing)
            {
                return;
            }
    
            if (e.NewItems != null)
            {
                foreach (Commision item in e.NewItems)
                {
                    // The back-reference is set whether or not tracking is on.
                    item.CUSTOMER = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        // An untracked item is started before it is recorded, so its own later
                        // edits are tracked as well.
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Commision", item);
                    }
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Commision item in e.OldItems)
                {
                    // Cleared only if the item still points here, so an item already moved to
                    // another customer keeps its new owner.
                    if (ReferenceEquals(item.CUSTOMER, this))
                    {
                        item.CUSTOMER = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        // Removal is recorded even when the back-reference was left untouched.
                        ChangeTracker.RecordRemovalFromCollectionProperties("Commision", item);
                    }
                }
            }
        }
        
        #endregion

        #region IBDEEntity Member

        public ValidationResult Validate()
        {
            var result = new ValidationResult();

            // 0 is the int default, so a customer whose number was never set fails with C001;
            // negative numbers pass.
            if (CUSTUMERNUM == 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("C001", "Kundennummer ist ungültig!"));
            }

            // ShortCut is required: null or "" fails, as does anything over 10 characters. For
            // example, "ABCDEFGHIJK" (11 characters) adds C002.
            if (string.IsNullOrEmpty(ShortCut) || (ShortCut.Length > 10))
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("C002", "Kundenzeichen ist ungültig!"));
            }

            // The remaining fields are optional: null and "" pass, and only overlong values fail.
            // The limits are 32 for name, company, contact person and phone, 24 for street and
            // city, 5 for PLZ and 3 for priority.
            if (CustomerBez != null && (CustomerBez.Length > 32))
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("C003", "Kundenname ist ungültig!"));
            }

            if (CUSTUMERPRIORITY != null && (CUSTUMERPRIORITY.Length > 3))
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("C004", "Kundenpriorität ist ungültig!"));
            }

            if (COMPANY != null && (COMPANY.Length > 32))
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("C005", "Firma ist ungültig!"));
            }

            if (PERSON != null && (PERSON.Length > 32))
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("C006", "Ansprechpartner ist ungültig!"));
            }

            if (STREET != null && (STREET.Length > 24))
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("C007", "Strasse ist ungültig!"));
            }

            // Only length is checked, so "12a" passes while "123456" fails with C008.
            if (PLZ != null && (PLZ.Length > 5))
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("C008", "Postleitzahl ist ungültig!"));
            }

            if (CITY != null && (CITY.Length > 24))
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("C009", "Ort ist ungültig!"));
            }

            if (PHONE != null && (PHONE.Length > 32))
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("C010", "Telefon ist ungültig!"));
            }

            // Every check runs, so one call can return several messages; a number of 0 with an
            // empty ShortCut gives both C001 and C002.
            return result;
        }

        #endregion
    }
}
