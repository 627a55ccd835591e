/*
 * Holds one break-reason group row (a numeric key BRGROUP, a name UGG_Namen and a nullable flag
 * Standart_UGG) as a serializable entity that tracks its own changes. Each setter stores a value
 * only when it differs and then calls OnPropertyChanged, which moves the tracker to Modified and
 * raises PropertyChanged. Changes to BRGROUP are also logged in PrimaryKeyChangeInfos, but only
 * while ChangeTrackingEnabled is true, which OnDeserializedMethod sets after loading.
 * IsPrimaryKeyUpdated reads that log, and Validate checks the name alone.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Collections.Generic;
namespace RENRILIO.Model.Shared
{
    [DataContract(IsReference=true)]
    public class BREAKREASONGROUPS: IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated, IValidation
    {
        /// <summary>
        /// Starts with an empty key-change log and an EntityKey that carries only the entity set
        /// name; no key values are placed in it here.
        /// </summary>
        public BREAKREASONGROUPS()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "BREAKREASONGROUPS";
        }

        #region Primitive Properties
    
        [DataMember]
        public int BRGROUP
        {
            get { return _bRGROUP; }
            set
            {
                if (_bRGROUP != value)
                {
                    // A key change is logged only when tracking is on and the entity is not Added,
                    // since a new row has no stored key to change from.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (ChangeTracker.State != ObjectState.Added)
                        {
                            // The log is publicly settable and may have been set to null, so it is
                            // recreated before use.
                            if (PrimaryKeyChangeInfos == null)
                            {
                                PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                            }
                            PrimaryKeyChangeInfo primaryKeyChangeInfoBRGROUP = null;
                            // Only the first change stores OriginalValue; later ones just
                            // overwrite NewValue. Example: 5 set to 7 then to 9 gives
                            // OriginalValue 5 and NewValue 9. Setting it back to 5 keeps the
                            // entry, so IsPrimaryKeyUpdated stays true.
                            if (PrimaryKeyChangeInfos.ContainsKey("BRGROUP"))
                            {
                                primaryKeyChangeInfoBRGROUP = PrimaryKeyChangeInfos["BRGROUP"];
                            }
                            else
                            {
                                primaryKeyChangeInfoBRGROUP = new PrimaryKeyChangeInfo();
                                primaryKeyChangeInfoBRGROUP.PropertyName = "BRGROUP";
                                primaryKeyChangeInfoBRGROUP.OriginalValue = this._bRGROUP;
                                PrimaryKeyChangeInfos.Add("BRGROUP", primaryKeyChangeInfoBRGROUP);
                            }
                            primaryKeyChangeInfoBRGROUP.NewValue = value;
                        }
                    }
                    // The field is written after the log so that OriginalValue above still read
                    // the old key.
                    this._bRGROUP = value;
                    OnPropertyChanged("BRGROUP");
                }
            }
        }
        private int _bRGROUP;
    
        [DataMember]
        public string UGG_Namen
        {
            get { return _uGG_Namen; }
            set
            {
                if (_uGG_Namen != value)
                {
                    _uGG_Namen = value;
                    OnPropertyChanged("UGG_Namen");
                }
            }
        }
        private string _uGG_Namen;
    
        [DataMember]
        public Nullable<bool> Standart_UGG
        {
            get { return _standart_UGG; }
            set
            {
                // Nullable comparison: null differs from false, so going from null to false raises
                // a change.
                if (_standart_UGG != value)
                {
                    _standart_UGG = value;
                    OnPropertyChanged("Standart_UGG");
                }
            }
        }
        private Nullable<bool> _standart_UGG;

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
		/// True once any key change has been logged; nothing in this class removes entries, so it
		/// stays true until the dictionary is replaced or cleared elsewhere.
		/// </summary>
		public bool IsPrimaryKeyUpdated()
		{
			return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
		}


		[DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

        #endregion

        #region ChangeTracking
    
        /// <summary>
        /// Added and Deleted are kept so a pending insert or delete is not turned into an update;
        /// every other state becomes Modified. This check does not look at ChangeTrackingEnabled.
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
    
        #region INotifyPropertyChanged Members
    
        /// <summary>
        /// Explicit implementation, so handlers can be attached only through an
        /// INotifyPropertyChanged reference.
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
                // Created on first access and hooked to HandleObjectStateChanging, so reading
                // ChangeTracker never returns null.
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
                // longer triggers clean-up here.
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
            // Only a change into Deleted clears navigation properties; this entity has none, so
            // ClearNavigationProperties is empty.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
        
        protected bool IsDeserializing { get; private set; }
        
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            // Brackets the serializer's work so derived code can tell loading from user edits.
            IsDeserializing = true;
        }
        
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Goes through the getter, which creates a tracker if none was loaded, then enables
            // tracking so later key edits are logged.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
        
        protected virtual void ClearNavigationProperties()
        {
             
        }

        #endregion

        #region IBDEEntity Member

        /// <summary>
        /// The name must be 1 to 50 characters: null, "" or a 51-character name adds error BRG001
        /// and sets IsValidated to false. A passing name leaves the result as it was constructed.
        /// </summary>
        public ValidationResult Validate()
        {
            var result = new ValidationResult();

            if (string.IsNullOrEmpty(UGG_Namen) || (UGG_Namen.Length > 50))
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("BRG001", "Name ist ungültig!"));
            }

            return result;
        }

        #endregion
    }
}
