/*
 * Self-tracking entity for a plan group row. Scalar setters report changes through
 * OnPropertyChanged, which moves the ObjectChangeTracker to Modified unless the entity is Added or
 * Deleted, and the PlanGroupID setter also records key changes in PrimaryKeyChangeInfos. The
 * PlanGroup child collection is created lazily and watched by FixupPlanGroup, which copies this
 * PlanGroupID into each added child, clears it on removal, and hooks each child's
 * HandleCascadeDelete to this object's tracker. When the tracker reports Deleted,
 * HandleObjectStateChanging empties that collection. Data contract deserialization suppresses
 * fixups between OnDeserializingMethod and OnDeserializedMethod, after which tracking is switched
 * on.
 */
namespace RENRILIO.Model.Shared {

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(PlanGroup))]
    public class AllPlanGroups : IValidation, IObjectWithChangeTracker, global::System.ComponentModel.INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated {

        /// <summary>
        /// Backing fields. Each public setter compares the new value with its field first, so
        /// assigning an equal value raises no notification and leaves the tracker state as it is.
        /// </summary>
        private int _planGroupID;
        private string _bezeichnung;
        private global::System.Nullable<int> _reihenfolge;
        private global::System.Nullable<double> _faktor;
        private global::System.Nullable<int> _aZModell;
        private global::System.Nullable<int> _anzahlUser;
        private global::System.Nullable<int> _userAnteilRuesten;
        private global::System.Nullable<int> _userAnteilProduktion;
        private global::System.Nullable<int> _userAnteilUnterbrechung;
        private string _resourceGroup;
        /// <summary>
        /// Stays null until the PlanGroup getter or setter fills it, so code that reads the field
        /// directly must handle null.
        /// </summary>
        private TrackableCollection<PlanGroup> _planGroup;

        #region Validation

        /// <summary>
        /// Only Bezeichnung is checked: it must be non-empty and at most 32 characters long. A
        /// 32-character name passes, while null, an empty string or a 33-character name fails with
        /// code PG001. No other property is examined.
        /// </summary>
        public ValidationResult Validate()
        {
			var result = new ValidationResult();

			//check name length
			if (!(!string.IsNullOrEmpty(this.Bezeichnung) && this.Bezeichnung.Length <= 32))
			{
				result.IsValidated = false;
				result.ValidationMessages.Add(new ValidationError("PG001", "Name ist ungültig!"));
			}
			return result;
        }

        #endregion


        #region Constructor

        /// <summary>
        /// Starts with an empty key-change dictionary, so IsPrimaryKeyUpdated is false, and an
        /// EntityKey that carries only the entity set name and no key values.
        /// </summary>
        public AllPlanGroups()
        {
            PrimaryKeyChangeInfos = new global::System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new global::System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "AllPlanGroups";
        }

        #endregion

        #region Primitive Properties

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Entity.Core.EntityKey UniqueKey { get; set; }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int PlanGroupID
        {
            get
            {
                return _planGroupID;
            }
            // Key changes are recorded only while tracking is enabled and the state is not Added,
            // because an added row has no stored key to map from. The first change stores the old
            // value as OriginalValue, and later changes only overwrite NewValue: 5 to 7 to 9
            // leaves Original 5 and New 9. The entry stays even if the key returns to 5. Children
            // already in PlanGroup keep their old PlanGroupID, because FixupPlanGroup runs only on
            // collection changes.
            set
            {
                if (_planGroupID != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (ChangeTracker.State != ObjectState.Added)
                        {
                            // The dictionary has a public setter and can be null after being
                            // assigned or deserialized without a value, so it is recreated on
                            // demand.
                            if (PrimaryKeyChangeInfos == null)
                            {
                                PrimaryKeyChangeInfos = new global::System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                            }
                            PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                            if (PrimaryKeyChangeInfos.ContainsKey("PlanGroupID"))
                            {
                                primaryKeyChangeInfo = PrimaryKeyChangeInfos["PlanGroupID"];
                            }
                            else
                            {
                                primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                                primaryKeyChangeInfo.PropertyName = "PlanGroupID";
                                primaryKeyChangeInfo.OriginalValue = _planGroupID;
                                PrimaryKeyChangeInfos.Add("PlanGroupID", primaryKeyChangeInfo);
                            }
                            primaryKeyChangeInfo.NewValue = value;
                        }
                    }
                    // The field is written and OnPropertyChanged is called whether or not tracking
                    // is on, so the state can become Modified even when no key change was
                    // recorded.
                    _planGroupID = value;
                    OnPropertyChanged("PlanGroupID");
                }
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Bezeichnung
        {
            get
            {
                return _bezeichnung;
            }
            set
            {
                if (_bezeichnung != value)
                {
                    _bezeichnung = value;
                    OnPropertyChanged("Bezeichnung");
                }
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<int> Reihenfolge
        {
            get
            {
                return _reihenfolge;
            }
            set
            {
                // Nullable comparison: null to null counts as no change, while null to 0 counts as
                // a change and marks the entity Modified.
                if (_reihenfolge != value)
                {
                    _reihenfolge = value;
                    OnPropertyChanged("Reihenfolge");
                }
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<double> Faktor
        {
            get
            {
                return _faktor;
            }
            set
            {
                if (_faktor != value)
                {
                    _faktor = value;
                    OnPropertyChanged("Faktor");
                }
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<int> AZModell
        {
            get
            {
                return _aZModell;
            }
            set
            {
                if (_aZModell != value)
                {
                    _aZModell = value;
                    OnPropertyChanged("AZModell");
                }
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<int> AnzahlUser
        {
            get
            {
                return _anzahlUser;
            }
            set
            {
                if (_anzahlUser != value)
                {
                    _anzahlUser = value;
                    OnPropertyChanged("AnzahlUser");
                }
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<int> UserAnteilRuesten
        {
            get
            {
                return _userAnteilRuesten;
            }
            set
            {
                if (_userAnteilRuesten != value)
                {
                    _userAnteilRuesten = value;
                    OnPropertyChanged("UserAnteilRuesten");
                }
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<int> UserAnteilProduktion
        {
            get
            {
                return _userAnteilProduktion;
            }
            set
            {
                if (_userAnteilProduktion != value)
                {
                    _userAnteilProduktion = value;
                    OnPropertyChanged("UserAnteilProduktion");
                }
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<int> UserAnteilUnterbrechung
        {
            get
            {
                return _userAnteilUnterbrechung;
            }
            set
            {
                if (_userAnteilUnterbrechung != value)
                {
                    _userAnteilUnterbrechung = value;
                    OnPropertyChanged("UserAnteilUnterbrechung");
                }
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ResourceGroup
        {
            get
            {
                return _resourceGroup;
            }
            set
            {
                if (_resourceGroup != value)
                {
                    _resourceGroup = value;
                    OnPropertyChanged("ResourceGroup");
                }
            }
        }

        #endregion
        #region Navigation Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public TrackableCollection<PlanGroup> PlanGroup
        {
            // The first read creates the collection and attaches FixupPlanGroup, so later adds and
            // removes are fixed up.
            get
            {
                if (_planGroup == null)
                {
                    _planGroup = new TrackableCollection<PlanGroup>();
                    _planGroup.CollectionChanged += FixupPlanGroup;
                }
                return _planGroup;
            }
            // Replacing the whole collection is allowed only while tracking is disabled; otherwise
            // it throws. It moves the fixup handler and each item's HandleCascadeDelete from the
            // old collection to the new one. Because no CollectionChanged is raised, items already
            // in the new collection neither get their PlanGroupID set nor are recorded as
            // additions.
            set
            {
                if (!ReferenceEquals(_planGroup, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new global::System.InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
                    if (_planGroup != null)
                    {
                        _planGroup.CollectionChanged -= FixupPlanGroup;
                        foreach (var item in _planGroup)
                        {
                            ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                        }
                    }
                    _planGroup = value;
                    if (_planGroup != null)
                    {
                        _planGroup.CollectionChanged += FixupPlanGroup;
                        foreach (var item in _planGroup)
                        {
                            ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                        }
                    }
                    // Navigation changes notify listeners without changing the tracker state.
                    OnNavigationPropertyChanged("PlanGroup");
                }
            }
        }

        #endregion

        #region DataPropert changed



		/// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Collections.Generic.Dictionary<string, RENRILIO.Model.Shared.PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

		/// <summary>
		/// True once any key change has been recorded. A null or empty dictionary means the key is
		/// unchanged.
		/// </summary>
		public bool IsPrimaryKeyUpdated()
		{
			return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
		}

        #endregion
        #region ChangeTracking

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Added and Deleted are preserved so that a pending insert or delete is not turned into an
        /// update. Unchanged and Modified both become Modified.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (ChangeTracker.State != ObjectState.Added && ChangeTracker.State != ObjectState.Deleted)
            {
                ChangeTracker.State = ObjectState.Modified;
            }
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        protected virtual void OnNavigationPropertyChanged(string propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Explicit implementation: subscribers must go through the INotifyPropertyChanged
        /// interface, and both raise methods use the private backing event.
        /// </summary>
        event global::System.ComponentModel.PropertyChangedEventHandler global::System.ComponentModel.INotifyPropertyChanged.PropertyChanged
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
        private event global::System.ComponentModel.PropertyChangedEventHandler _propertyChanged;
        #endregion

        #region ObjectChangeTracking

        /// <summary>
        /// Created lazily on first read, which also subscribes HandleObjectStateChanging; the
        /// setter moves that subscription to the new tracker. Cascade handlers of PlanGroup items
        /// stay on whichever tracker was current when they were attached.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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

        /// <summary>
        /// When the tracker reports a change to Deleted, all children are removed from PlanGroup
        /// through ClearNavigationProperties.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        /// <summary>
        /// True only between the two serialization callbacks. FixupPlanGroup returns early while it
        /// is set.
        /// </summary>
        protected bool IsDeserializing { get; private set; }

        [global::System.Runtime.Serialization.OnDeserializingAttribute()]
        public void OnDeserializingMethod(global::System.Runtime.Serialization.StreamingContext context)
        {
            IsDeserializing = true;
        }

        /// <summary>
        /// Runs after all members are read. From here on, setters record key changes and collection
        /// changes are recorded.
        /// </summary>
        [global::System.Runtime.Serialization.OnDeserializedAttribute()]
        public void OnDeserializedMethod(global::System.Runtime.Serialization.StreamingContext context)
        {
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }

        protected virtual void ClearNavigationProperties()
        {
            PlanGroup.Clear();
        }

        #endregion

        #endregion

        #region Association Fixup
        /// <summary>
        /// Added items are handled before removed ones. Each added child receives this PlanGroupID,
        /// starts tracking if this entity tracks, and is recorded as an addition. Each removed
        /// child gets a null PlanGroupID and is recorded as a removal. Cascade subscriptions follow
        /// the item whether or not tracking is on.
        /// </summary>
        private void FixupPlanGroup(object sender, global::System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // During deserialization children keep the keys they were read with, nothing is
            // recorded, and no cascade handlers are attached to them here.
            if (IsDeserializing)
            {
                return;
            }

            if (e.NewItems != null)
            {
                foreach (PlanGroup item in e.NewItems)
                {
                    // Example: adding a child to a group with PlanGroupID 12 sets the child's
                    // PlanGroupID to 12, overwriting any other value it held.
                    item.PlanGroupID = this.PlanGroupID;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("PlanGroup", item);
                    }
                    // Subscribed even when tracking is off, so a Deleted state change on this
                    // tracker reaches each child's HandleCascadeDelete.
                    ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                }
            }

            if (e.OldItems != null)
            {
                foreach (PlanGroup item in e.OldItems)
                {
                    // The default of a nullable int is null, which detaches the removed child from
                    // any group.
                    item.PlanGroupID = default(global::System.Nullable<int>);
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("PlanGroup", item);
                    }
                    ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                }
            }
        }

        #endregion
    }
}
