/*
 * An entity whose key has two parts, ID_Model and ID_Feiertage. It also holds a reference to a
 * Kal_Feiertage principal and reports its state through an ObjectChangeTracker. Key setters record
 * the first and latest value of each changed key in a dictionary, and scalar changes mark the
 * entity Modified. Assigning Kal_Feiertage runs a fixup that keeps the principal's
 * Kal_Feiertages_Eintraege collection and ID_Feiertage in step with the reference, and records the
 * previous reference as an original value. The serialization callbacks toggle IsDeserializing,
 * which suppresses that fixup, and a move to Deleted clears the reference.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.Generic;
namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// IsReference makes the serializer preserve object identity, so the two-way link between this
    /// entity and its Kal_Feiertage can be serialized without looping through the principal's
    /// collection.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(Kal_Feiertage))]
    public class Kal_Feiertages_Eintraege: IValidation, IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
    	/// <summary>
    	/// No rule is checked, so the returned result is the freshly constructed one for every
    	/// instance.
    	/// </summary>
    	public ValidationResult Validate()
		{
			ValidationResult result = new ValidationResult();
			return result;
		}
        public Kal_Feiertages_Eintraege()
        {
           // The dictionary starts empty, so IsPrimaryKeyUpdated is false until a key setter
           // records a change.
           _primaryKeyChangeInfos =  new  System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
           // Only the entity set name is filled in here; no key values are put into UniqueKey.
           UniqueKey = new System.Data.Entity.Core.EntityKey();
           UniqueKey.EntitySetName = "Kal_Feiertages_Eintraege";
        }
        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey
        {
          get { return _UniqueKey; }
          set
          {
           _UniqueKey = value;
          }
        }
        private System.Data.Entity.Core.EntityKey _UniqueKey;
        #region Grundlegende Eigenschaften
    
        [DataMember()]
        public int ID_Model
        {
            get
            {
              return _iD_Model;
                
            }
            set
            {
            // Assigning the current value does nothing: no change entry, no event and no state
            // change.
            if (_iD_Model != value)
              {
                // Key changes are recorded only while tracking is on and the entity is not Added,
                // so editing the keys of a newly added entity leaves the dictionary untouched.
                if(ChangeTracker.ChangeTrackingEnabled  && ChangeTracker.State != ObjectState.Added)
                {
                  // The dictionary can be null after the PrimaryKeyChangeInfos setter or
                  // deserialization has replaced it.
                  if( _primaryKeyChangeInfos == null)
                  {
                     _primaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                  }
                  PrimaryKeyChangeInfo primaryKeyChange = null;
                  // Only the first change stores OriginalValue, and later ones just overwrite
                  // NewValue. For example, 5 → 7 → 9 leaves OriginalValue 5 and NewValue 9. Going
                  // back to 5 keeps the entry with NewValue 5, so IsPrimaryKeyUpdated stays true.
                  if(_primaryKeyChangeInfos.ContainsKey("ID_Model"))
                  {
                    primaryKeyChange = _primaryKeyChangeInfos["ID_Model"];
                  }
                  else
                  {
                    primaryKeyChange = new PrimaryKeyChangeInfo();
                    primaryKeyChange.PropertyName = "ID_Model";
                    primaryKeyChange.OriginalValue = _iD_Model;
                    _primaryKeyChangeInfos.Add("ID_Model", primaryKeyChange);
                  }
                  primaryKeyChange.NewValue = value;
                }
                _iD_Model = value;
                OnPropertyChanged("ID_Model");
              }
            }
        }
        private int _iD_Model;
    
        [DataMember()]
        public int ID_Feiertage
        {
            get
            {
              return _iD_Feiertage;
                
            }
            set
            {
            if (_iD_Feiertage != value)
              {
                if(ChangeTracker.ChangeTrackingEnabled  && ChangeTracker.State != ObjectState.Added)
                {
                  if( _primaryKeyChangeInfos == null)
                  {
                     _primaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                  }
                  PrimaryKeyChangeInfo primaryKeyChange = null;
                  if(_primaryKeyChangeInfos.ContainsKey("ID_Feiertage"))
                  {
                    primaryKeyChange = _primaryKeyChangeInfos["ID_Feiertage"];
                  }
                  else
                  {
                    primaryKeyChange = new PrimaryKeyChangeInfo();
                    primaryKeyChange.PropertyName = "ID_Feiertage";
                    primaryKeyChange.OriginalValue = _iD_Feiertage;
                    _primaryKeyChangeInfos.Add("ID_Feiertage", primaryKeyChange);
                  }
                  primaryKeyChange.NewValue = value;
                }
                // Skipped while deserializing, so restoring both this key and the reference from a
                // stream does not drop the reference.
                if (!IsDeserializing)
                {
                    if (this.Kal_Feiertage != null)
                    {
                        // A key that no longer matches the attached principal detaches it. For
                        // example, with ID_Feiertag 3, setting 4 assigns null to Kal_Feiertage,
                        // whose fixup removes this entity from the old collection. This happens
                        // before _iD_Feiertage is updated.
                        if (this.Kal_Feiertage.ID_Feiertag != value)
                        {
                            this.Kal_Feiertage = null;
                        }
                    }
                }
                _iD_Feiertage = value;
                OnPropertyChanged("ID_Feiertage");
              }
            }
        }
        private int _iD_Feiertage;

        #endregion

        #region Navigationseigenschaften
    
        [DataMember()]
        public Kal_Feiertage Kal_Feiertage
        {
            get
            {
                return _kal_Feiertage;
            }
            set
            {
                // The comparison is by reference, so a different instance with the same data still
                // counts as a change.
                if (!ReferenceEquals(_kal_Feiertage, value))
                {
                    // A non-null principal must carry the same ID_Feiertag once the entity is
                    // tracked and not Added. A null value is always accepted, which
                    // ClearNavigationProperties and the ID_Feiertage setter rely on.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added && value != null)
                    {
                        // the dependent end of an identifying relationship cannot be changed
                        if (this.ID_Feiertage != value.ID_Feiertag)
                        {
                            throw new InvalidOperationException("Das Prinzipalende einer identifizierenden Beziehung kann nur geändert werden, wenn das abhängige Ende den Status Hinzugefügt aufweist.");
                        }
                    }
                    // The old reference is kept so the fixup can remove this entity from the
                    // previous principal's collection and record it as the original value.
                    var previousValue = this._kal_Feiertage;
                    _kal_Feiertage = value;
                    FixupKal_Feiertage(previousValue);
                    // Unlike OnPropertyChanged, this only raises the event and leaves the tracker
                    // state unchanged.
                    OnNavigationPropertyChanged("Kal_Feiertage");
                }
            }
        }
        private Kal_Feiertage _kal_Feiertage;

        #endregion
        #region PK Aenderung
        public bool IsPrimaryKeyUpdated()
        {
          // Nothing in this class removes entries; only replacing the dictionary through
          // PrimaryKeyChangeInfos resets the result.
          return _primaryKeyChangeInfos != null && _primaryKeyChangeInfos.Count > 0;
        }
        [DataMember]
        public System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos
        {
          get { return _primaryKeyChangeInfos; }
          set
          {
           _primaryKeyChangeInfos = value;
          }
        }
        private System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> _primaryKeyChangeInfos;

        #endregion

        #region ChangeTracking
    	#region INotifyPropertyChanged Members
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Added and Deleted are kept, because overwriting them would lose the pending insert
            // or delete; any other state becomes Modified.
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
    
        [DataMember()]
        public ObjectChangeTracker ChangeTracker {
            // The tracker is created lazily on first access, so every read of ChangeTracker yields
            // a tracker with HandleObjectStateChanging subscribed.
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
                // The handler is moved from the old tracker to the new one, so a replaced tracker
                // no longer clears this entity's reference.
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
    
        void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e) 
        {
            // Clearing the reference on delete runs the fixup, which takes this entity out of its
            // principal's collection.
            if(e.NewState == ObjectState.Deleted) 
            {
                ClearNavigationProperties();
            }
        }
    
        // This entity type is the dependent end in at least one association that performs cascade deletes.
        // This event handler will process notifications that occur when the principal end is deleted.
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            // When the notifying tracker reports a move to Deleted, this entity is marked deleted
            // as well.
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }
    	#region IsDeserializing
    	/// <summary>
    	/// Bestimmt die Deserialisierung des Objekts.
    	/// </summary>	
        protected bool IsDeserializing { get; private set; }
    
    	/// <summary>
    	/// This method is called when the object is deserializing.
    	/// </summary>	
        [OnDeserializing()]
        public void OnDeserializingMethod(StreamingContext context)
        {
            // Read by the ID_Feiertage setter and FixupKal_Feiertage to hold back their side
            // effects while members are being restored.
            IsDeserializing = true;
        }
    
    	/// <summary>
    	/// This method is called when the object is deserialized.
    	/// </summary>	
        [OnDeserialized()]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
    		// Reading ChangeTracker here creates a tracker if none was deserialized, then tracking
    		// is switched on for the restored entity.
    		ChangeTracker.ChangeTrackingEnabled = true;
        }
    	#endregion
    
        protected virtual void ClearNavigationProperties()
        {
            this.Kal_Feiertage = null;
        }
    	#endregion
    
        #region Beziehungsverwaltung

        private void FixupKal_Feiertage(Kal_Feiertage previousValue)
        {
            // During deserialization the collection, ID_Feiertage and the original values are left
            // as the stream delivers them.
            if (IsDeserializing)
            {
                return;
            }
    
            // The Contains checks keep an entity from appearing twice in a collection and avoid
            // removing one that is not there.
            if (previousValue != null && previousValue.Kal_Feiertages_Eintraege.Contains(this))
            {
                previousValue.Kal_Feiertages_Eintraege.Remove(this);
            }
    
            if (Kal_Feiertage != null)
            {
                if (!Kal_Feiertage.Kal_Feiertages_Eintraege.Contains(this))
                {
                    Kal_Feiertage.Kal_Feiertages_Eintraege.Add(this);
                }
                // For Added or untracked entities this is how the foreign key follows the new
                // reference. Because the keys then match, the ID_Feiertage setter does not clear
                // the reference again.
                if (ID_Feiertage != Kal_Feiertage.ID_Feiertag)
                {
                    ID_Feiertage = Kal_Feiertage.ID_Feiertag;
                }
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Reverting to the recorded original drops the entry, otherwise the previous
                // reference is passed to RecordOriginalValue. For example, A→B records A, and B→A
                // then removes that entry.
                if (ChangeTracker.OriginalValues.ContainsKey("Kal_Feiertage")
                    && ChangeTracker.OriginalValues["Kal_Feiertage"] == Kal_Feiertage)
                {
                    ChangeTracker.OriginalValues.Remove("Kal_Feiertage");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Kal_Feiertage", previousValue);
                }
                // StartTracking is called on a newly attached principal whose tracking is off, so
                // changes on both ends are tracked.
                if (Kal_Feiertage != null && !Kal_Feiertage.ChangeTracker.ChangeTrackingEnabled)
                {
                    Kal_Feiertage.StartTracking();
                }
            }
        }

        #endregion

    }
}
