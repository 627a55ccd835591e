/*
 * Defines a serializable, self-tracking entity for a header record keyed by SachNr, with two child
 * collections whose items take that key as their foreign key. Primitive setters go through
 * OnPropertyChanged, which marks the tracker Modified and raises PropertyChanged; only SachNr also
 * records its original and new value in PrimaryKeyChangeInfos. Adding or removing children runs
 * the fixup handlers, which copy or clear the key and report the change to the tracker. When the
 * tracker moves to Deleted, both collections are emptied. During deserialization the fixups are
 * suppressed, and tracking is switched on once it ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Core;
using System.Runtime.Serialization;
using System.Data.Entity;

namespace RENRILIO.Model.Shared
{
	/// <summary>
	/// IsReference = true makes the data contract serializer keep object identity, so an instance
	/// reached twice in the graph is written once and referenced afterwards; the KnownType entries
	/// cover the element types of the two collections.
	/// </summary>
	[DataContract(IsReference = true)]
	[KnownType(typeof(QSData))]
	[KnownType(typeof(QSInstruction))]
	public class QSHeader: IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated, IValidation
	{

		#region Private Fields
		/// <summary>
		/// SachNr is the primary key; the fixup handlers copy this value into every child added to
		/// either collection.
		/// </summary>
		private string _sachNr;
		private string _zeichNr;
		private string _benennung;
		private string _version;
		private string _abteilung;
		private string _sachbearbeiter;
		private string _version_Datum;
		#endregion
		#region Navigation Properties
		private TrackableCollection<QSInstruction> _qSInstruction;
		private TrackableCollection<QSData> _qSData;

		#endregion
		/// <summary>
		/// The EntityKey gets only its set name here; no key values are filled in.
		/// </summary>
		public QSHeader()
		{
			PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
			UniqueKey = new EntityKey();
			UniqueKey.EntitySetName = "QSHeader";
		}
		[DataMember]
		public EntityKey UniqueKey { get; set; }

		#region Primitive Properties
		[DataMember]
		public string SachNr
		{
			get { return _sachNr; }
			set
			{
				if (_sachNr != value)
				{
					// Key changes are recorded only for tracked entities that are not Added. For
					// example, SachNr "A" set to "B" and then "C" yields one entry with
					// OriginalValue "A" and NewValue "C", because the entry is created once and
					// later only NewValue is overwritten.
					if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
					{
						// PrimaryKeyChangeInfos has a public setter and is a data member, so it
						// may arrive null even though the constructor creates it.
						if (PrimaryKeyChangeInfos == null)
						{
							PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
						}
						PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
						if (PrimaryKeyChangeInfos.ContainsKey("SachNr"))
						{
							primaryKeyChangeInfo = PrimaryKeyChangeInfos["SachNr"];
						}
						else
						{
							primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
							primaryKeyChangeInfo.PropertyName = "SachNr";
							primaryKeyChangeInfo.OriginalValue = _sachNr;
							PrimaryKeyChangeInfos.Add("SachNr", primaryKeyChangeInfo);
						}
						primaryKeyChangeInfo.NewValue = value;
					}
					// Children already in the collections keep the SachNr they were given when
					// added; only the fixup handlers copy the key.
					_sachNr = value;
					OnPropertyChanged("SachNr");
				}
			}
		}

		[DataMember]
		public string ZeichNr
		{
			get { return _zeichNr; }
			set
			{
				// The inequality check means assigning the same value neither raises
				// PropertyChanged nor marks the entity Modified.
				if (_zeichNr != value)
				{
					_zeichNr = value;
					OnPropertyChanged("ZeichNr");
				}
			}
		}

		[DataMember]
		public string Benennung
		{
			get { return _benennung; }
			set
			{
				if (_benennung != value)
				{
					_benennung = value;
					OnPropertyChanged("Benennung");
				}
			}
		}

		[DataMember]
		public string Version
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

		[DataMember]
		public string Abteilung
		{
			get { return _abteilung; }
			set
			{
				if (_abteilung != value)
				{
					_abteilung = value;
					OnPropertyChanged("Abteilung");
				}
			}
		}

		[DataMember]
		public string Sachbearbeiter
		{
			get { return _sachbearbeiter; }
			set
			{
				if (_sachbearbeiter != value)
				{
					_sachbearbeiter = value;
					OnPropertyChanged("Sachbearbeiter");
				}
			}
		}

		[DataMember]
		public string Version_Datum
		{
			get { return _version_Datum; }
			set
			{
				if (_version_Datum != value)
				{
					_version_Datum = value;
					OnPropertyChanged("Version_Datum");
				}
			}
		}

		#endregion

		#region Navigation Properties

		/// <summary>
		/// The collection is created lazily and wired to its fixup handler, so reading the property
		/// never returns null.
		/// </summary>
		[DataMember]
		public TrackableCollection<QSInstruction> QSInstruction
		{
			get
			{
				if (_qSInstruction == null)
				{
					_qSInstruction = new TrackableCollection<QSInstruction>();
					_qSInstruction.CollectionChanged += FixupQSInstruction;
				}
				return _qSInstruction;
			}
			set
			{
				// Replacing the collection moves the fixup subscription and every item's
				// cascade-delete handler from the old collection to the new one. Items in the new
				// collection are not passed through FixupQSInstruction, so their SachNr is left as
				// is.
				if (!ReferenceEquals(_qSInstruction, value))
				{
					// Whole-collection replacement is allowed only while tracking is off, e.g.
					// while the object graph is being built.
					if (ChangeTracker.ChangeTrackingEnabled)
					{
					    throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
					}
					if (_qSInstruction != null)
					{
						_qSInstruction.CollectionChanged -= FixupQSInstruction;
						foreach (var existingItem in _qSInstruction)
						{
							ChangeTracker.ObjectStateChanging -= existingItem.HandleCascadeDelete;
						}
					}
					_qSInstruction = value;
					if (_qSInstruction != null)
					{
						_qSInstruction.CollectionChanged += FixupQSInstruction;
						foreach (var item in _qSInstruction)
						{
							ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
						}
					}
					OnNavigationPropertyChanged("QSInstruction");
				}
			}
		}
		/// <summary>
		/// Unlike QSInstruction, QSData items are never subscribed to the tracker's
		/// ObjectStateChanging event, either here or in FixupQSData.
		/// </summary>
		[DataMember]
		public TrackableCollection<QSData> QSData
		{
			get
			{
				if (_qSData == null)
				{
					_qSData = new TrackableCollection<QSData>();
					_qSData.CollectionChanged += FixupQSData;
				}
				return _qSData;
			}
			set
			{
				if (!ReferenceEquals(_qSData, value))
				{
					if (ChangeTracker.ChangeTrackingEnabled)
					{
					    throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
					}
					if (_qSData != null)
					{
						_qSData.CollectionChanged -= FixupQSData;
					}
					_qSData = value;
					if (_qSData != null)
					{
						_qSData.CollectionChanged += FixupQSData;
					}
					OnNavigationPropertyChanged("QSData");
				}
			}
		}
		#endregion
		#region PrimaryKeyHandling
		/// <summary>
		/// Returns true as soon as one key change has been recorded, even if the key was later set
		/// back to its original value.
		/// </summary>
		public bool IsPrimaryKeyUpdated()
		{
			return ((PrimaryKeyChangeInfos != null) && (PrimaryKeyChangeInfos.Count > 0));
		}

		[DataMember]
		public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
		#endregion PrimaryKeyHandling
		#region ObjectChangeTracking

		#region INotifyPropertyChanged Members
		/// <summary>
		/// Added and Deleted are kept so that a new or removed entity is not turned into an update;
		/// any other state becomes Modified. Navigation changes use OnNavigationPropertyChanged
		/// instead and leave the state alone.
		/// </summary>
		protected virtual void OnPropertyChanged(string propertyName)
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
		protected virtual void OnNavigationPropertyChanged(string propertyName)
		{
			if (_propertyChanged != null)
			{
				_propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		/// <summary>
		/// Implemented explicitly, so handlers can be attached only through an
		/// INotifyPropertyChanged reference.
		/// </summary>
		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged { add { _propertyChanged += value; } remove { _propertyChanged -= value; } }
		private event PropertyChangedEventHandler _propertyChanged;
		#endregion
		/// <summary>
		/// Created lazily, like the collections. The setter moves the HandleObjectStateChanging
		/// subscription so that only the current tracker can trigger ClearNavigationProperties.
		/// </summary>
		[DataMember]
        public ObjectChangeTracker ChangeTracker {
            get {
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
        #region ChangeTracking Methods
            /// <summary>
            /// Only a transition to Deleted is acted on; it empties both child collections.
            /// </summary>
            private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
            {
				if (e.NewState == ObjectState.Deleted)
                {
                    ClearNavigationProperties();
                }

            }
    
            /// <summary>
            /// Set before members are populated, so collection changes made by the serializer
            /// bypass the fixups and keep the deserialized child values.
            /// </summary>
            [OnDeserializing]
            public void OnDeserializingMethod(StreamingContext context)
            {
                _isDeserializing = true;
            }

            /// <summary>
            /// Every deserialized instance ends up with tracking enabled, whatever its state was
            /// before serialization.
            /// </summary>
            [OnDeserialized]
            public void OnDeserializedMethod(StreamingContext context)
            {
                _isDeserializing = false;
                ChangeTracker.ChangeTrackingEnabled = true;
            }

            protected bool IsDeserializing
            {
                get { return _isDeserializing; }
            }
            private bool _isDeserializing;

            protected virtual void ClearNavigationProperties()
            {
                QSInstruction.Clear();
                QSData.Clear();
            }

            /// <summary>
            /// For each added item: copy SachNr into it, and, if this entity is tracked, start the
            /// child's tracking and record the addition; then hook its cascade-delete handler
            /// regardless of tracking. Removed items get a null SachNr, a recorded removal when
            /// tracked, and are unhooked.
            /// </summary>
            private void FixupQSInstruction(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
                if (IsDeserializing)
                {
                    return;
                }
                if (e.NewItems != null)
                {
                    foreach (QSInstruction item in e.NewItems)
                    {
                        item.SachNr = SachNr;
                        if (ChangeTracker.ChangeTrackingEnabled)
                        {
                            if (!item.ChangeTracker.ChangeTrackingEnabled)
                            {
                                item.StartTracking();
                            }
                            ChangeTracker.RecordAdditionToCollectionProperties("QSInstruction", item);
                        }
                        // The subscription is added even with tracking off, so it matches the
                        // unsubscription done for removed items and in the collection setter.
                        ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                    }
                }
                if (e.OldItems != null)
                {
                    foreach (QSInstruction item in e.OldItems)
                    {
                        item.SachNr = null;
                        if (ChangeTracker.ChangeTrackingEnabled)
                        {
                            ChangeTracker.RecordRemovalFromCollectionProperties("QSInstruction", item);
                        }
                        ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                    }
                }
            }
            /// <summary>
            /// Mirrors FixupQSInstruction, but writes the key into Sachnummer and does not
            /// subscribe to the tracker's ObjectStateChanging event.
            /// </summary>
            private void FixupQSData(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
                if (IsDeserializing)
                {
                    return;
                }
                if (e.NewItems != null)
                {
                    foreach (QSData item in e.NewItems)
                    {
                        item.Sachnummer = SachNr;
                        if (ChangeTracker.ChangeTrackingEnabled)
                        {
                            if (!item.ChangeTracker.ChangeTrackingEnabled)
                            {
                                item.StartTracking();
                            }
                            ChangeTracker.RecordAdditionToCollectionProperties("QSData", item);
                        }
                    }
                }
                if (e.OldItems != null)
                {
                    foreach (QSData item in e.OldItems)
                    {
                        item.Sachnummer = null;
                        if (ChangeTracker.ChangeTrackingEnabled)
                        {
                            ChangeTracker.RecordRemovalFromCollectionProperties("QSData", item);
                        }
                    }
                }
            }
        #endregion
        #endregion

        #region IValidation

        /// <summary>
        /// Only an invalid key changes the result, setting IsValidated to false and adding error
        /// QAH001; any other starting values come from ValidationResult itself.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult result = new ValidationResult();
            string sachNr = SachNr;
            // Valid means non-empty and at most 50 characters: null, "" or a 51-character key
            // fail, while "X" passes.
            if (!(!string.IsNullOrEmpty(sachNr) && sachNr.Length <= 50))
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("QAH001", "Sachnummer ist ungültig!"));
            }

            return result;
        }
        #endregion
	}
}
