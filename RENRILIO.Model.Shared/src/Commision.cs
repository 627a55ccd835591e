/*
 * Holds one Commision record as a serializable object that tracks its own changes. Scalar setters
 * skip equal values and call OnPropertyChanged, which marks the shared ChangeTracker as Modified.
 * The ORDERNUM setter also logs key changes in PrimaryKeyChangeInfos. The three navigation setters
 * hand off to Fixup methods, which keep both sides linked, copy keys onto related objects, record
 * original values and attach cascade-delete handlers to the tracker's ObjectStateChanging event.
 * While DataContract deserialization runs, IsDeserializing suppresses the fixups;
 * OnDeserializedMethod then turns tracking on, so only later edits are recorded.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Runtime.Serialization;
    
    [KnownType(typeof(ForeignPart))]
    [KnownType(typeof(CUSTOMER))]
    [KnownType(typeof(Geometrie))]
	[DataContract(IsReference = true)]
    public partial class Commision : IValidation, IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
			#region Primitive Properties
        
        /// <summary>
        /// Serialized entity key. The constructor creates it with EntitySetName "Commision" and
        /// sets no key values.
        /// </summary>
        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey { get; set; }

		private string _oRDERNUM;
        [DataMember]
        public string ORDERNUM
        {
            get { return _oRDERNUM; }
            set
            {
                // An equal value returns early, so reassigning the current ORDERNUM logs no key
                // change and does not mark the entity Modified.
                if (_oRDERNUM != value)
                {
			 		// Key changes are logged only while tracking is on and the entity is not
			 		// Added. The first change captures OriginalValue and later changes overwrite
			 		// only NewValue: changing A to B and then to C leaves OriginalValue A and
			 		// NewValue C.
			 		if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // The dictionary is public and serialized, so it can be null here even
                        // though the constructor creates it.
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }

                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;

                        if (PrimaryKeyChangeInfos.ContainsKey("ORDERNUM") == true)
                        {
                           primaryKeyChangeInfo = PrimaryKeyChangeInfos["ORDERNUM"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "ORDERNUM";
                            primaryKeyChangeInfo.OriginalValue = _oRDERNUM;
                            PrimaryKeyChangeInfos.Add("ORDERNUM", primaryKeyChangeInfo);
                        }

                        primaryKeyChangeInfo.NewValue = value;
					}
                    // Only this field changes here. Geometrie and ForeignPart items already
                    // attached keep the ORDERNUM they were given when their fixups ran.
                    _oRDERNUM = value;
                    OnPropertyChanged("ORDERNUM");
                }
            }
        }
        private Nullable<int> _cUSTUMERNUM;
        [DataMember]
        public Nullable<int> CUSTUMERNUM
        {
            get { return _cUSTUMERNUM; }
            set
            {
                if (_cUSTUMERNUM != value)
                {
                    // The old value is handed to the tracker before the field is overwritten.
                    ChangeTracker.RecordOriginalValue("CUSTUMERNUM", _cUSTUMERNUM);
                    // Outside deserialization, a key that differs from the attached CUSTOMER's key
                    // detaches that customer, so the key and the navigation do not disagree.
                    // During deserialization both are read separately and are left as they arrive.
                    if (!IsDeserializing)
                    {
                        if (this.CUSTOMER != null && this.CUSTOMER.CUSTUMERNUM != value)
                        {
                            this.CUSTOMER = null;
                        }
                    }
                    // Detaching CUSTOMER above runs FixupCUSTOMER, which sets this property to
                    // null through this same setter; this assignment then overwrites that null.
                    // Example: with key 5 and customer 5, setting 7 clears the customer, briefly
                    // sets the key to null, and leaves the final key at 7.
                    _cUSTUMERNUM = value;
                    OnPropertyChanged("CUSTUMERNUM");
                }
            }
        }
        private string _sHEETNUM;
        [DataMember]
        public string SHEETNUM
        {
            get { return _sHEETNUM; }
            set
            {
                // From here on, the scalar setters only compare, store and notify. Unlike ORDERNUM
                // and CUSTUMERNUM, they give the tracker no original value, so their whole
                // tracking effect is OnPropertyChanged marking the entity Modified.
                if (_sHEETNUM != value)
                {
                    _sHEETNUM = value;
                    OnPropertyChanged("SHEETNUM");
                }
            }
        }
        private Nullable<global::System.DateTime> _dELIVERDAY;
        [DataMember]
        public Nullable<global::System.DateTime> DELIVERDAY
        {
            get { return _dELIVERDAY; }
            set
            {
                // This is a lifted Nullable comparison: null to null is no change, while null to a
                // date or a date to null is a change.
                if (_dELIVERDAY != value)
                {
                    _dELIVERDAY = value;
                    OnPropertyChanged("DELIVERDAY");
                }
            }
        }
        private Nullable<global::System.DateTime> _dELIVERMAX;
        [DataMember]
        public Nullable<global::System.DateTime> DELIVERMAX
        {
            get { return _dELIVERMAX; }
            set
            {
                if (_dELIVERMAX != value)
                {
                    _dELIVERMAX = value;
                    OnPropertyChanged("DELIVERMAX");
                }
            }
        }
        private Nullable<decimal> _oRDERPIECE;
        [DataMember]
        public Nullable<decimal> ORDERPIECE
        {
            get { return _oRDERPIECE; }
            set
            {
                if (_oRDERPIECE != value)
                {
                    _oRDERPIECE = value;
                    OnPropertyChanged("ORDERPIECE");
                }
            }
        }
        private string _cUSTUMERPRIORITY;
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
        private Nullable<int> _counter;
        [DataMember]
        public Nullable<int> Counter
        {
            get { return _counter; }
            set
            {
                if (_counter != value)
                {
                    _counter = value;
                    OnPropertyChanged("Counter");
                }
            }
        }
        private Nullable<decimal> _mATERIALAMOUNT;
        [DataMember]
        public Nullable<decimal> MATERIALAMOUNT
        {
            get { return _mATERIALAMOUNT; }
            set
            {
                if (_mATERIALAMOUNT != value)
                {
                    _mATERIALAMOUNT = value;
                    OnPropertyChanged("MATERIALAMOUNT");
                }
            }
        }
        private string _dBVERSION;
        [DataMember]
        public string DBVERSION
        {
            get { return _dBVERSION; }
            set
            {
                if (_dBVERSION != value)
                {
                    _dBVERSION = value;
                    OnPropertyChanged("DBVERSION");
                }
            }
        }
        private string _pARTNUM;
        [DataMember]
        public string PARTNUM
        {
            get { return _pARTNUM; }
            set
            {
                if (_pARTNUM != value)
                {
                    _pARTNUM = value;
                    OnPropertyChanged("PARTNUM");
                }
            }
        }
        private Nullable<short> _version;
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
        private Nullable<short> _barNummer;
        [DataMember]
        public Nullable<short> BarNummer
        {
            get { return _barNummer; }
            set
            {
                if (_barNummer != value)
                {
                    _barNummer = value;
                    OnPropertyChanged("BarNummer");
                }
            }
        }
        private Nullable<int> _color;
        [DataMember]
        public Nullable<int> Color
        {
            get { return _color; }
            set
            {
                if (_color != value)
                {
                    _color = value;
                    OnPropertyChanged("Color");
                }
            }
        }
        private Nullable<short> _kW;
        [DataMember]
        public Nullable<short> KW
        {
            get { return _kW; }
            set
            {
                if (_kW != value)
                {
                    _kW = value;
                    OnPropertyChanged("KW");
                }
            }
        }
        private Nullable<decimal> _diameter;
        [DataMember]
        public Nullable<decimal> Diameter
        {
            get { return _diameter; }
            set
            {
                if (_diameter != value)
                {
                    _diameter = value;
                    OnPropertyChanged("Diameter");
                }
            }
        }
        private string _year;
        [DataMember]
        public string Year
        {
            get { return _year; }
            set
            {
                if (_year != value)
                {
                    _year = value;
                    OnPropertyChanged("Year");
                }
            }
        }
        private Nullable<decimal> _matLength;
        [DataMember]
        public Nullable<decimal> MatLength
        {
            get { return _matLength; }
            set
            {
                if (_matLength != value)
                {
                    _matLength = value;
                    OnPropertyChanged("MatLength");
                }
            }
        }
        private Nullable<short> _lockstate;
        [DataMember]
        public Nullable<short> Lockstate
        {
            get { return _lockstate; }
            set
            {
                if (_lockstate != value)
                {
                    _lockstate = value;
                    OnPropertyChanged("Lockstate");
                }
            }
        }
        private Nullable<short> _station;
        [DataMember]
        public Nullable<short> Station
        {
            get { return _station; }
            set
            {
                if (_station != value)
                {
                    _station = value;
                    OnPropertyChanged("Station");
                }
            }
        }
        private byte[] _upsize_ts;
        [DataMember]
        public byte[] upsize_ts
        {
            get { return _upsize_ts; }
            set
            {
                // Arrays compare by reference, so assigning a new array with the same bytes still
                // counts as a change and marks the entity Modified.
                if (_upsize_ts != value)
                {
                    _upsize_ts = value;
                    OnPropertyChanged("upsize_ts");
                }
            }
        }
        private string _projektnummer;
        [DataMember]
        public string Projektnummer
        {
            get { return _projektnummer; }
            set
            {
                if (_projektnummer != value)
                {
                    _projektnummer = value;
                    OnPropertyChanged("Projektnummer");
                }
            }
        }
        private string _baugruppennummer;
        [DataMember]
        public string Baugruppennummer
        {
            get { return _baugruppennummer; }
            set
            {
                if (_baugruppennummer != value)
                {
                    _baugruppennummer = value;
                    OnPropertyChanged("Baugruppennummer");
                }
            }
        }
        private Nullable<global::System.DateTime> _pLANSTART;
        [DataMember]
        public Nullable<global::System.DateTime> PLANSTART
        {
            get { return _pLANSTART; }
            set
            {
                if (_pLANSTART != value)
                {
                    _pLANSTART = value;
                    OnPropertyChanged("PLANSTART");
                }
            }
        }
        private Nullable<decimal> _changedPiece;
        [DataMember]
        public Nullable<decimal> ChangedPiece
        {
            get { return _changedPiece; }
            set
            {
                if (_changedPiece != value)
                {
                    _changedPiece = value;
                    OnPropertyChanged("ChangedPiece");
                }
            }
        }
        private Nullable<global::System.DateTime> _changedPieceTimeStamp;
        [DataMember]
        public Nullable<global::System.DateTime> ChangedPieceTimeStamp
        {
            get { return _changedPieceTimeStamp; }
            set
            {
                if (_changedPieceTimeStamp != value)
                {
                    _changedPieceTimeStamp = value;
                    OnPropertyChanged("ChangedPieceTimeStamp");
                }
            }
        }
        private Nullable<bool> _sampleOrder;
        [DataMember]
        public Nullable<bool> SampleOrder
        {
            get { return _sampleOrder; }
            set
            {
                if (_sampleOrder != value)
                {
                    _sampleOrder = value;
                    OnPropertyChanged("SampleOrder");
                }
            }
        }
        private Nullable<decimal> _behaeltermenge;
        [DataMember]
        public Nullable<decimal> Behaeltermenge
        {
            get { return _behaeltermenge; }
            set
            {
                if (_behaeltermenge != value)
                {
                    _behaeltermenge = value;
                    OnPropertyChanged("Behaeltermenge");
                }
            }
        }
        private Nullable<bool> _behaelterUeberfertigungErlaubt;
        [DataMember]
        public Nullable<bool> BehaelterUeberfertigungErlaubt
        {
            get { return _behaelterUeberfertigungErlaubt; }
            set
            {
                if (_behaelterUeberfertigungErlaubt != value)
                {
                    _behaelterUeberfertigungErlaubt = value;
                    OnPropertyChanged("BehaelterUeberfertigungErlaubt");
                }
            }
        }
        private Nullable<int> _iD_ImportProtocol;
        [DataMember]
        public Nullable<int> ID_ImportProtocol
        {
            get { return _iD_ImportProtocol; }
            set
            {
                if (_iD_ImportProtocol != value)
                {
                    _iD_ImportProtocol = value;
                    OnPropertyChanged("ID_ImportProtocol");
                }
            }
        }
        private Nullable<decimal> _thickness;
        [DataMember]
        public Nullable<decimal> Thickness
        {
            get { return _thickness; }
            set
            {
                if (_thickness != value)
                {
                    _thickness = value;
                    OnPropertyChanged("Thickness");
                }
            }
        }

		#endregion

        #region Navigation Properties
        private CUSTOMER _cUSTOMER;
        [DataMember]
        public CUSTOMER CUSTOMER
        {
            get { return _cUSTOMER; }
            set
            {
                // Only a different instance counts. The previous customer is kept so FixupCUSTOMER
                // can unlink this commission from it.
                if (!ReferenceEquals(_cUSTOMER, value))
                {
                    var previousValue = _cUSTOMER;
                    _cUSTOMER = value;
                    FixupCUSTOMER(previousValue);
                    // Unlike OnPropertyChanged, this notification leaves the state alone. The
                    // state becomes Modified only if the fixup's key assignment actually changes
                    // CUSTUMERNUM.
                    OnNavigationPropertyChanged("CUSTOMER");
                }
            }
        }
        private TrackableCollection<ForeignPart> _foreignPart;
        [DataMember]
        public TrackableCollection<ForeignPart> ForeignPart
        {
            get
            {
                // The collection is created on first read and hooked to FixupForeignPart, so every
                // later change to the collection runs the fixup.
                if (_foreignPart == null)
                {
                    _foreignPart = new TrackableCollection<ForeignPart>();
                    _foreignPart.CollectionChanged += FixupForeignPart;
                }
                return _foreignPart;
            }
            set
            {
                if (!ReferenceEquals(_foreignPart, value))
                {
                    // Replacing the whole collection is allowed only while tracking is off;
                    // otherwise an InvalidOperationException is thrown. Under tracking, changes
                    // must go through the existing collection so that the fixup records them.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    // Handlers are detached from the old collection and its items, so those items
                    // no longer follow this entity's state changes.
                    if (_foreignPart != null)
                    {
                        _foreignPart.CollectionChanged -= FixupForeignPart;
                        foreach (var item in _foreignPart)
                        {
                            ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                        }
                    }
                    _foreignPart = value;
                    // Items already in the new collection get cascade handlers but raise no
                    // CollectionChanged. FixupForeignPart therefore does not copy ORDERNUM to them
                    // or record them as additions.
                    if (_foreignPart != null)
                    {
                        _foreignPart.CollectionChanged += FixupForeignPart;
                        foreach (var item in _foreignPart)
                        {
                            ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                        }
                    }
                    OnNavigationPropertyChanged("ForeignPart");
                }
            }
        }
        private Geometrie _geometrie;
        [DataMember]
        public Geometrie Geometrie
        {
            get { return _geometrie; }
            set
            {
                // This uses the same instance check as CUSTOMER. The old Geometrie goes to
                // FixupGeometrie, which may mark it deleted.
                if (!ReferenceEquals(_geometrie, value))
                {
                    var previousValue = _geometrie;
                    _geometrie = value;
                    FixupGeometrie(previousValue);
                    OnNavigationPropertyChanged("Geometrie");
                }
            }
        }

		#endregion

		#region State info

        /// <summary>
        /// The entity starts with an empty key-change dictionary, so IsPrimaryKeyUpdated is false
        /// until ORDERNUM changes under tracking.
        /// </summary>
        public Commision()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();

            UniqueKey = new global::System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "Commision";
        }
        
        /// <summary>
        /// Returns true when at least one key change is logged. Nothing in this class removes
        /// entries, so once a change is logged this stays true unless the dictionary is replaced.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            if (PrimaryKeyChangeInfos != null)
            {
                if (PrimaryKeyChangeInfos.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

		/// <summary>
		/// Added and Deleted states are kept as they are; any other state becomes Modified. This
		/// happens whether or not ChangeTrackingEnabled is set, and before listeners are notified.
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

		protected virtual void OnNavigationPropertyChanged(String propertyName)
		{
		    if (_propertyChanged != null)
		    {
		        _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
		    }
		}
		/// <summary>
		/// This is an explicit interface event, so subscribers must go through an
		/// INotifyPropertyChanged reference. It forwards to the private _propertyChanged event that
		/// both notify methods raise.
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

        /// <summary>
        /// The tracker is created lazily, so every read yields one. Both creation and assignment
        /// subscribe HandleObjectStateChanging, so the delete cascade keeps working after the
        /// tracker is replaced, for example by deserialization.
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
                // Unsubscribing first stops the old tracker from keeping this entity's handler.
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

        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            // Moving to Deleted clears all navigations. Their setters and the collection change
            // then run the fixups below, which unlink the customer and mark a stored geometry
            // deleted.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        /// <summary>
        /// Only the two serializer callbacks below set this. The fixups and the CUSTUMERNUM setter
        /// check it, so a partly read graph is neither relinked nor recorded.
        /// </summary>
        protected bool IsDeserializing { get; private set; }

        [global::System.Runtime.Serialization.OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }

        [global::System.Runtime.Serialization.OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Tracking turns on only after the object is fully read, so values loaded from the
            // stream are not recorded as changes.
            ChangeTracker.ChangeTrackingEnabled = true;
        }

		/// <summary>
		/// Each step goes through a setter or a collection change, so the related objects are
		/// unlinked by their fixups rather than simply dropped. Setting CUSTOMER to null also sets
		/// CUSTUMERNUM to null.
		/// </summary>
		protected virtual void ClearNavigationProperties()
		{
			this.CUSTOMER = null;
            this.ForeignPart.Clear();
            this.Geometrie = null;
		}

		private void FixupCUSTOMER(CUSTOMER previousValue, bool skipKeys = false)
		{
            // During deserialization both ends of the link come from the stream, so nothing is
            // copied or recorded here.
            if (IsDeserializing)
            {
                return;
            }

            // The Contains checks keep the customer's Commision collection free of duplicates when
            // both sides link to each other.
            if (previousValue != null && previousValue.Commision.Contains(this))
            {
                previousValue.Commision.Remove(this);
            }

            if (CUSTOMER != null)
            {
                if (!CUSTOMER.Commision.Contains(this))
                {
                    CUSTOMER.Commision.Add(this);
                }

                // The customer's key is copied through the CUSTUMERNUM setter. Because the key
                // then matches, that setter keeps the customer attached.
                CUSTUMERNUM = CUSTOMER.CUSTUMERNUM;
            }
            else if (!skipKeys)
            {
                CUSTUMERNUM = null;
            }

            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Reassigning the customer recorded as the original removes the record, so
                // switching from A to B and back to A leaves no CUSTOMER entry. Otherwise
                // previousValue is passed to the tracker as the original.
                if (ChangeTracker.OriginalValues.ContainsKey("CUSTOMER") 
                    && (ChangeTracker.OriginalValues["CUSTOMER"] == CUSTOMER))
                {
                    ChangeTracker.OriginalValues.Remove("CUSTOMER");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("CUSTOMER", previousValue);
                }
                // A newly linked customer starts tracking, so its own later edits are recorded
                // too.
                if (CUSTOMER != null && !CUSTOMER.ChangeTracker.ChangeTrackingEnabled)
                {
                    CUSTOMER.StartTracking();
                }
            }
		}
   
		private void FixupGeometrie(Geometrie previousValue)
		{
            // The cascade handler moves from the old Geometrie to the new one before the
            // deserialization check, so deserialized graphs still get delete cascades.
            if (previousValue != null)
            {
                ChangeTracker.ObjectStateChanging -= previousValue.HandleCascadeDelete;
            }
            
            if (Geometrie != null)
            {
                ChangeTracker.ObjectStateChanging += Geometrie.HandleCascadeDelete;
            }

            if (IsDeserializing)
            {
                return;
            }

            if (Geometrie != null)
            {
                // The geometry takes this commission's current ORDERNUM; a Geometrie linked while
                // ORDERNUM is null receives null.
                Geometrie.ORDERNUM = ORDERNUM;
            }

                if (ChangeTracker.ChangeTrackingEnabled)
                {
                    if (ChangeTracker.OriginalValues.ContainsKey("Geometrie") 
                        && (ChangeTracker.OriginalValues["Geometrie"] == Geometrie))
                    {
                        ChangeTracker.OriginalValues.Remove("Geometrie");
                    }
                    else
                    {
                        // Replacing a stored Geometrie marks it deleted instead of leaving it
                        // unlinked, while one still in the Added state is simply dropped.
                        // Restoring the original Geometrie takes the branch above, so nothing is
                        // deleted.
                        ChangeTracker.RecordOriginalValue("Geometrie", previousValue);
                        if (previousValue != null && previousValue.ChangeTracker.State != ObjectState.Added)
                        {
                            previousValue.MarkAsDeleted();
                        }
                    }
                    // A newly linked geometry starts tracking so its later edits are recorded.
                    if (Geometrie != null && !Geometrie.ChangeTracker.ChangeTrackingEnabled)
                    {
                        Geometrie.StartTracking();
                    }
                }
            
		}
    
		private void FixupForeignPart(object sender, NotifyCollectionChangedEventArgs e)
		{
            if (IsDeserializing)
            {
                return;
            }

            // New items take this ORDERNUM and start tracking when this entity does. They are
            // recorded as additions and join the cascade; the cascade subscription happens even
            // when tracking is off.
            if (e.NewItems != null)
            {
                foreach (ForeignPart item in e.NewItems)
                {
                    item.ORDERNUM = ORDERNUM;

                if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }

                        ChangeTracker.RecordAdditionToCollectionProperties("ForeignPart", item);
                    }
					
                    ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
				}
            }

            // Under tracking, removing an item records the removal and marks the item deleted
            // unless it is still Added. Example: removing an Unchanged part makes it Deleted,
            // while removing a part in the Added state only records the removal.
            if (e.OldItems != null)
            {
                foreach (ForeignPart item in e.OldItems)
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("ForeignPart", item);
                        if (item.ChangeTracker.State != ObjectState.Added)
                        {
                            item.MarkAsDeleted();
                        }
                    }

                    // Removed items no longer follow this commission's deletion.
                    ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                }
            }
            
		}
    
        #endregion
    }
}
