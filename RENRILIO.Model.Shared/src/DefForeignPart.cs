/*
 * Holds one foreign part record tied to an Artikel through PARTNUM, as a self-tracking
 * DataContract entity. PARTNUM and Foreignpartnum are key properties whose edits are logged in
 * PrimaryKeyChangeInfos, and a PARTNUM change drops an Artikel with a different PARTNUM. Setting
 * Artikel runs FixupArtikel, which keeps the Artikel's DefForeignPart collection and this PARTNUM
 * in step. Once tracked and not Added, the entity refuses an Artikel with another PARTNUM. A
 * change to Deleted clears Artikel, HandleCascadeDelete deletes this entity when its sender turns
 * Deleted, and Validate checks both foreign part strings.
 */
namespace RENRILIO.Model.Shared {
    using System;
    using System.Data.Entity.Core;
    using System.ComponentModel;
    using System.Runtime;
    using System.Runtime.Serialization;
    using System.Collections.Generic;
    
    [DataContract(IsReference=true)]
    [KnownType(typeof(Artikel))]
    public class DefForeignPart : IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated, IValidation
    {
        #region Primitive Properties
    
        [DataMember]
        public EntityKey UniqueKey
        {
            get { return _uniqueKey;}
            set
            {
                _uniqueKey = value;
            }
        }
        private EntityKey _uniqueKey;
    
        [DataMember]
        public string PARTNUM
        {
            get { return _pARTNUM; }
            set
            {
                if (_pARTNUM != value)
               {
                  // Key edits are logged only with tracking on and the entity not Added. Example:
                  // tracked and Unchanged, "P1" to "P2" to "P3" leaves one entry with
                  // OriginalValue "P1" and NewValue "P3".
                  if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                  {
                      if (PrimaryKeyChangeInfos == null)
                      {
                          PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                      }
                      PrimaryKeyChangeInfo changeInfo = null;
                      if (PrimaryKeyChangeInfos.ContainsKey("PARTNUM"))
                     {
                          changeInfo = this.PrimaryKeyChangeInfos["PARTNUM"];
                      }
                      else
                      {
                          changeInfo = new PrimaryKeyChangeInfo();
                          changeInfo.PropertyName = "PARTNUM";
                          changeInfo.OriginalValue = _pARTNUM;
                          this.PrimaryKeyChangeInfos.Add("PARTNUM", changeInfo);
                      }
                      changeInfo.NewValue = value;
                  }
                  if (!IsDeserializing)
                  {
                     // An Artikel with a different PARTNUM is dropped, which runs FixupArtikel to
                     // leave its DefForeignPart collection; a value copied by FixupArtikel
                     // matches, so the link stays.
                     if (this.Artikel != null && this.Artikel.PARTNUM != value)
                     {
                           this.Artikel = null;
                     }
                  }
                  _pARTNUM = value;
                  OnPropertyChanged("PARTNUM");
               }
            }
        }
        private string _pARTNUM;
    
        [DataMember]
        public string Foreignpartnum
        {
            get { return _foreignpartnum; }
            set
            {
                if (_foreignpartnum != value)
               {
                  // Foreignpartnum is a key with no navigation, so it is only logged; with PARTNUM
                  // there can be two entries, and IsPrimaryKeyUpdated is true if either exists.
                  if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                  {
                      if (PrimaryKeyChangeInfos == null)
                      {
                          PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                      }
                      PrimaryKeyChangeInfo changeInfo = null;
                      if (PrimaryKeyChangeInfos.ContainsKey("Foreignpartnum"))
                     {
                          changeInfo = this.PrimaryKeyChangeInfos["Foreignpartnum"];
                      }
                      else
                      {
                          changeInfo = new PrimaryKeyChangeInfo();
                          changeInfo.PropertyName = "Foreignpartnum";
                          changeInfo.OriginalValue = _foreignpartnum;
                          this.PrimaryKeyChangeInfos.Add("Foreignpartnum", changeInfo);
                      }
                      changeInfo.NewValue = value;
                  }
                  _foreignpartnum = value;
                  OnPropertyChanged("Foreignpartnum");
               }
            }
        }
        private string _foreignpartnum;
    
        [DataMember]
        public string Foreignpartname
        {
            get { return _foreignpartname; }
            set
            {
                if (_foreignpartname != value)
                {
                    _foreignpartname = value;
                    OnPropertyChanged("Foreignpartname");
                }
            }
        }
        private string _foreignpartname;
    
        [DataMember]
        public float AmountPerPiece
        {
            get { return _amountPerPiece; }
            set
            {
                // Float comparison is exact; a NaN compares unequal to itself, so assigning NaN
                // again still notifies and marks the entity Modified.
                if (_amountPerPiece != value)
                {
                    _amountPerPiece = value;
                    OnPropertyChanged("AmountPerPiece");
                }
            }
        }
        private float _amountPerPiece;
    
        [DataMember]
        public float AmountPercent
        {
            get { return _amountPercent; }
            set
            {
                if (_amountPercent != value)
                {
                    _amountPercent = value;
                    OnPropertyChanged("AmountPercent");
                }
            }
        }
        private float _amountPercent;
    
        [DataMember]
        public string SheetNum
        {
            get { return _sheetNum; }
            set
            {
                if (_sheetNum != value)
                {
                    _sheetNum = value;
                    OnPropertyChanged("SheetNum");
                }
            }
        }
        private string _sheetNum;
    
        [DataMember]
        public string SheetIndex
        {
            get { return _sheetIndex; }
            set
            {
                if (_sheetIndex != value)
                {
                    _sheetIndex = value;
                    OnPropertyChanged("SheetIndex");
                }
            }
        }
        private string _sheetIndex;
    
        [DataMember]
        public short PosNum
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
        private short _posNum;

        #endregion
        #region Navigation Properties
    
        [DataMember]
        public Artikel Artikel
        {
            get { return _artikel; }
            set
            {
                if (!ReferenceEquals(_artikel, value))
                {
                    // With tracking on and the entity not Added, a non-null Artikel must carry
                    // this PARTNUM. Example: PARTNUM "X", assigning an Artikel with "Y" throws and
                    // nothing changes; one with "X", or null, is accepted.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added && value != null && this.PARTNUM != ((Artikel)value).PARTNUM)
                    {
                        throw new InvalidOperationException("Das Prinzipalende einer identifizierenden Beziehung kann nur geändert werden, wenn das abhängige Ende den Status Hinzugefügt aufweist.");
                    }
                    var previousValue = _artikel;
                    _artikel = value;
                    FixupArtikel(previousValue);
                    OnNavigationPropertyChanged("Artikel");
                }
            }
        }
        private Artikel _artikel;

        #endregion

        /// <summary>
        /// IPrimaryKeyUpdated interface requires implementation
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
              // True once either key property has an entry, even one whose NewValue equals its
              // OriginalValue.
              return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
        }

        /// <summary>
        /// PrimaryKey changes on bdeEntity
        /// </summary>
        [DataMember()]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get;set; }

        #region INotifyPropertyChanged Members
    
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add{ _propertyChanged += value; }
            remove{ _propertyChanged -= value; }
        }
        private event PropertyChangedEventHandler _propertyChanged;
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Edits never move an entity out of Added or Deleted; any other state becomes
            // Modified.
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
        /// Navigation changes notify listeners but leave the state unchanged.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region ChangeTracking

        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // Lazy creation also covers deserialization leaving the field null; each new
                // tracker gets HandleObjectStateChanging attached once.
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                // The handler follows the tracker, so a replaced tracker no longer clears Artikel.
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

        #region ChangeTracking Methods
        
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            // Clearing Artikel runs FixupArtikel, which removes this entity from the Artikel's
            // DefForeignPart collection; null always passes the check in the Artikel setter.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        // This entity type is the dependent end in at least one association that performs cascade deletes.
        // This event handler will process notifications that occur when the principal end is deleted.
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            // Only the change to Deleted acts; MarkAsDeleted then puts this entity into the
            // deleted state, which in turn runs HandleObjectStateChanging if the tracker raises
            // the event.
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }

        #endregion

        #endregion

        #region Association Fixup
    
        private void FixupArtikel(Artikel previousValue)
        {
            // During deserialization no collection is edited, no key is copied and no original
            // value is recorded.
            if (IsDeserializing)
            {
                return;
            }
    
            if (previousValue != null && previousValue.DefForeignPart.Contains(this))
            {
                previousValue.DefForeignPart.Remove(this);
            }
    
            if (Artikel != null)
            {
                if (!Artikel.DefForeignPart.Contains(this))
                {
                    Artikel.DefForeignPart.Add(this);
                }
                // The Artikel setter lets a tracked, non-Added entity take only an Artikel with
                // the same PARTNUM, so this copy changes the key only for untracked or Added
                // entities, whose key edits are not logged.
                this.PARTNUM = Artikel.PARTNUM;
            }
    
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // If the recorded original equals the new Artikel, the link is back where tracking
                // began and the record is removed; otherwise the previous Artikel is recorded.
                if (ChangeTracker.OriginalValues.ContainsKey("Artikel") 
                    && ChangeTracker.OriginalValues["Artikel"] == Artikel)
                {
                    ChangeTracker.OriginalValues.Remove("Artikel");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Artikel", previousValue);
                }
                // A newly linked Artikel is started on tracking so its own edits are recorded too.
                if (Artikel != null && !Artikel.ChangeTracker.ChangeTrackingEnabled)
                {
                    Artikel.StartTracking();
                }
            }
        }

        #endregion

        public DefForeignPart()
        {
            this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            this.UniqueKey = new EntityKey();
            // UniqueKey gets the class name as EntitySetName, and the key-change dictionary starts
            // empty.
            this.UniqueKey.EntitySetName = "DefForeignPart";
        }

        #region Deserialize
    
        protected bool IsDeserializing { get; private set; }

        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }
    
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            // Tracking is switched on after every deserialization, so later edits are recorded.
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }

        #endregion

        #region ClearNavigationProperties

        protected virtual void ClearNavigationProperties()
        {
            // Null always passes the PARTNUM check in the Artikel setter, so clearing never throws
            // there.
            this.Artikel = null;
        }

        #endregion

        #region validate
        public ValidationResult Validate()
        {
            ValidationResult result = new ValidationResult();
    
            // Both strings must be non-empty and at most 50 characters; each failure adds its own
            // error. Example: a 50-character Foreignpartnum passes, 51 characters or null fails.
            if (string.IsNullOrEmpty(this.Foreignpartnum) || this.Foreignpartnum.Length > 50)
            {
                result.IsValidated = false;
                ValidationError error = new ValidationError("DFP001", "Kaufteilnummer ist ungültig!");
                result.ValidationMessages.Add(error);
            }

            if (string.IsNullOrEmpty(this.Foreignpartname) || this.Foreignpartname.Length > 50)
            {
                result.IsValidated = false;
                ValidationError error = new ValidationError("DFP002", "Kaufteilname ist ungültig!");
                result.ValidationMessages.Add(error);
            }

            return result;
        }
        #endregion

    }
}
