using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;

namespace RENRILIO.Model.Shared
{
    [DataContract(IsReference=true)]
    [KnownType(typeof(Gruppenrecht))]
    [KnownType(typeof(Benutzergruppe))]
    public partial class Zuordnung_Benutzergruppe_Gruppenrecht: IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated, IValidation
    {
        public Zuordnung_Benutzergruppe_Gruppenrecht()
        {
            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "Zuordnung_Benutzergruppe_Gruppenrecht";
        }

        #region Primitive Properties
    
        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey { get; set; }
    
        [DataMember]
        public int ID_Benutzergruppe
        {
            get
            {
                return _iD_Benutzergruppe;
            }
            set
            {
                if (_iD_Benutzergruppe != value)
                {
                    if ((ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added))
                    {
                        if((PrimaryKeyChangeInfos == null))
                        {
                            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if(PrimaryKeyChangeInfos.ContainsKey("ID_Benutzergruppe"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID_Benutzergruppe"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "ID_Benutzergruppe";
                            primaryKeyChangeInfo.OriginalValue = _iD_Benutzergruppe;
                            PrimaryKeyChangeInfos.Add("ID_Benutzergruppe", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                        
                    }
                    if (!IsDeserializing)
                    {
                        if (this.Benutzergruppe != null && this.Benutzergruppe.ID != value)
                        {
                            this.Benutzergruppe = null;
                        }
                    }
                    _iD_Benutzergruppe = value;
                    OnPropertyChanged("ID_Benutzergruppe");
                }
            }
        }
        private int _iD_Benutzergruppe;
    
        [DataMember]
        public int ID_Gruppenrecht
        {
            get
            {
                return _iD_Gruppenrecht;
            }
            set
            {
                if (_iD_Gruppenrecht != value)
                {
                    if ((ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added))
                    {
                        if((PrimaryKeyChangeInfos == null))
                        {
                            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if(PrimaryKeyChangeInfos.ContainsKey("ID_Gruppenrecht"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID_Gruppenrecht"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "ID_Gruppenrecht";
                            primaryKeyChangeInfo.OriginalValue = _iD_Gruppenrecht;
                            PrimaryKeyChangeInfos.Add("ID_Gruppenrecht", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                        
                    }
                    if (!IsDeserializing)
                    {
                        if (this.Gruppenrecht != null && this.Gruppenrecht.ID != value)
                        {
                            this.Gruppenrecht = null;
                        }
                    }
                    _iD_Gruppenrecht = value;
                    OnPropertyChanged("ID_Gruppenrecht");
                }
            }
        }
        private int _iD_Gruppenrecht;
    
        [DataMember]
        public Nullable<int> ID_Befugnis
        {
            get
            {
                return _iD_Befugnis;
            }
            set
            {
                if (_iD_Befugnis != value)
                {
                    _iD_Befugnis = value;
                    OnPropertyChanged("ID_Befugnis");
                }
            }
        }
        private Nullable<int> _iD_Befugnis;

        #endregion

        #region Navigation Properties
    
        [DataMember]
        public Gruppenrecht Gruppenrecht
        {
            get
            {
                return _gruppenrecht;
            }
            set
            {
                if (!ReferenceEquals(_gruppenrecht, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added && value != null)
                    {
                        if (ID_Gruppenrecht != value.ID)
                        {
                            throw new InvalidOperationException("Das Prinzipalende einer identifizierenden Beziehung kann nur geändert werden, wenn das abhängige Ende den Status Hinzugefügt aufweist.");
                        }
                    }
                    var previousValue = _gruppenrecht;
                    _gruppenrecht = value;
                    FixupGruppenrecht(previousValue);
                    OnNavigationPropertyChanged("Gruppenrecht");
                }
            }
        }
        private Gruppenrecht _gruppenrecht;
    
        [DataMember]
        public Benutzergruppe Benutzergruppe
        {
            get
            {
                return _benutzergruppe;
            }
            set
            {
                if (!ReferenceEquals(_benutzergruppe, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added && value != null)
                    {
                        if (ID_Benutzergruppe != value.ID)
                        {
                            throw new InvalidOperationException("Das Prinzipalende einer identifizierenden Beziehung kann nur geändert werden, wenn das abhängige Ende den Status Hinzugefügt aufweist.");
                        }
                    }
                    var previousValue = _benutzergruppe;
                    _benutzergruppe = value;
                    FixupBenutzergruppe(previousValue);
                    OnNavigationPropertyChanged("Benutzergruppe");
                }
            }
        }
        private Benutzergruppe _benutzergruppe;

        #endregion

        #region IPrimaryKeyUpdated Implementation

        public bool IsPrimaryKeyUpdated()
        {
            return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
        }

        [DataMember]
        public System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

        #endregion

        #region ChangeTracking
    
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

        #region INotifyPropertyChanged Implementation
    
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
        
        private ObjectChangeTracker _changeTracker;
    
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
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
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
           	ChangeTracker.ChangeTrackingEnabled = true;   
        }
    
        protected virtual void ClearNavigationProperties()
        {
            this.Gruppenrecht = null;
            this.Benutzergruppe = null;
        }

        #endregion

        #region Association Fixup
    
        private void FixupGruppenrecht(Gruppenrecht previousValue)
        {
            if (previousValue != null)
            {
                previousValue.ChangeTracker.ObjectStateChanging -= HandleCascadeDelete;
            }
    
            if (this.Gruppenrecht != null)
            {
                this.Gruppenrecht.ChangeTracker.ObjectStateChanging += HandleCascadeDelete;
            }
            if (IsDeserializing)
            {
                return;
            }
            if (this.Gruppenrecht != null)
            {
                ID_Gruppenrecht = this.Gruppenrecht.ID;
            }
    
    	    if (ChangeTracker.ChangeTrackingEnabled)
    	    {
    		    if (ChangeTracker.OriginalValues.ContainsKey("Gruppenrecht")
    		        && (ChangeTracker.OriginalValues["Gruppenrecht"] == this.Gruppenrecht))
    		    {
    			    ChangeTracker.OriginalValues.Remove("Gruppenrecht");
    		    }
    		    else
    		    {
    			    ChangeTracker.RecordOriginalValue("Gruppenrecht", previousValue);
    		    }
    		    if (this.Gruppenrecht != null && !this.Gruppenrecht.ChangeTracker.ChangeTrackingEnabled)
    		    {
    			    this.Gruppenrecht.StartTracking();
    		    }
    	    }
        }
    
        private void FixupBenutzergruppe(Benutzergruppe previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
            if (previousValue != null && previousValue.Zuordnung_Benutzergruppe_Gruppenrecht.Contains(this))
            {
                previousValue.Zuordnung_Benutzergruppe_Gruppenrecht.Remove(this);
            }
    
            if (this.Benutzergruppe != null)
            {
                if (!this.Benutzergruppe.Zuordnung_Benutzergruppe_Gruppenrecht.Contains(this))
                {
                    this.Benutzergruppe.Zuordnung_Benutzergruppe_Gruppenrecht.Add(this);
                }
                ID_Benutzergruppe = this.Benutzergruppe.ID;
            }
    	    if (ChangeTracker.ChangeTrackingEnabled)
    	    {
    		    if (ChangeTracker.OriginalValues.ContainsKey("Benutzergruppe")
    		        && (ChangeTracker.OriginalValues["Benutzergruppe"] == this.Benutzergruppe))
    		    {
    			    ChangeTracker.OriginalValues.Remove("Benutzergruppe");
    		    }
    		    else
    		    {
    			    ChangeTracker.RecordOriginalValue("Benutzergruppe", previousValue);
    		    }
    		    if (this.Benutzergruppe != null && !this.Benutzergruppe.ChangeTracker.ChangeTrackingEnabled)
    		    {
    			    this.Benutzergruppe.StartTracking();
    		    }
    	    }
        }

        #endregion

        public ValidationResult Validate()
        {
            var result = new ValidationResult();
            
            return result;
        }
    }
}
