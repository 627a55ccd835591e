namespace RENRILIO.Model.Shared
{
    #region Entities
    
    /// <summary>
    /// Kapselt jede Instanz der Entität "InstandhaltungsauftragsStatus"
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public class InstandhaltungsauftragsStatus : IObjectWithChangeTracker, global::System.ComponentModel.INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated
    {
        public InstandhaltungsauftragsStatus()
        {
            PrimaryKeyChangeInfos = new global::System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new global::System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "InstandhaltungsauftragsStatus";
        }
    
        #region Primitive Properties
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Entity.Core.EntityKey UniqueKey { get; set; }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int ID
        {
            get
            {
                return _iD;
            }
            set
            {
                if (_iD != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new global::System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "ID";
                            primaryKeyChangeInfo.OriginalValue = this._iD;
                            PrimaryKeyChangeInfos.Add("ID", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        private string _name;
    
        public bool IsPrimaryKeyUpdated()
        {
            return (PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0);
        }
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
    
        #endregion
    
    
        #region Change Tracking
    
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if(ChangeTracker.State != ObjectState.Added && ChangeTracker.State != ObjectState.Deleted)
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

        event global::System.ComponentModel.PropertyChangedEventHandler global::System.ComponentModel.INotifyPropertyChanged.PropertyChanged {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }
    
        private event global::System.ComponentModel.PropertyChangedEventHandler _propertyChanged;
    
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
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
    
        protected bool IsDeserializing { get; private set; }
    
        [global::System.Runtime.Serialization.OnDeserializingAttribute()]
        public void OnDeserializingMethod(global::System.Runtime.Serialization.StreamingContext context)
        {
            IsDeserializing = true;
        }
    
        [global::System.Runtime.Serialization.OnDeserializedAttribute()]
        public void OnDeserializedMethod(global::System.Runtime.Serialization.StreamingContext context)
        {
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    
        protected virtual void ClearNavigationProperties()
        {
        }

        #endregion
    }
    
    /// <summary>
    /// Kapselt jede Instanz der Entität "Buchungssatz_Produktion_Menge".
    /// </summary>
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(Buchungssatz_Produktion))]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public class Buchungssatz_Produktion_Menge : IObjectWithChangeTracker, global::System.ComponentModel.INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated
    {
        public Buchungssatz_Produktion_Menge()
        {
            PrimaryKeyChangeInfos = new global::System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new global::System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "Buchungssatz_Produktion_Menge";
        }
    
        #region Primitive Properties
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Entity.Core.EntityKey UniqueKey { get; set; }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int ID_Buchungssatz_Produktion
        {
            get
            {
                return _iD_Buchungssatz_Produktion;
            }
            set
            {
                if (_iD_Buchungssatz_Produktion != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new global::System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID_Buchungssatz_Produktion"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID_Buchungssatz_Produktion"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "ID_Buchungssatz_Produktion";
                            primaryKeyChangeInfo.OriginalValue = this._iD_Buchungssatz_Produktion;
                            PrimaryKeyChangeInfos.Add("ID_Buchungssatz_Produktion", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    if (!IsDeserializing)
                    {
                        if (this.Buchungssatz_Produktion != null && this.Buchungssatz_Produktion.ID != value)
                        {
                            this.Buchungssatz_Produktion = null;
                        }
                    }
                    _iD_Buchungssatz_Produktion = value;
                    OnPropertyChanged("ID_Buchungssatz_Produktion");
                }
            }
        }
        private int _iD_Buchungssatz_Produktion;
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public decimal ZyklusFaktor
        {
            get
            {
                return _zyklusFaktor;
            }
            set
            {
                if (_zyklusFaktor != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new global::System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ZyklusFaktor"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ZyklusFaktor"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "ZyklusFaktor";
                            primaryKeyChangeInfo.OriginalValue = this._zyklusFaktor;
                            PrimaryKeyChangeInfos.Add("ZyklusFaktor", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    _zyklusFaktor = value;
                    OnPropertyChanged("ZyklusFaktor");
                }
            }
        }
        private decimal _zyklusFaktor;
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int ID_CounterClass
        {
            get
            {
                return _iD_CounterClass;
            }
            set
            {
                if (_iD_CounterClass != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new global::System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID_CounterClass"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID_CounterClass"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "ID_CounterClass";
                            primaryKeyChangeInfo.OriginalValue = this._iD_CounterClass;
                            PrimaryKeyChangeInfos.Add("ID_CounterClass", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    _iD_CounterClass = value;
                    OnPropertyChanged("ID_CounterClass");
                }
            }
        }
        private int _iD_CounterClass;
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int ID_CounterType
        {
            get
            {
                return _iD_CounterType;
            }
            set
            {
                if (_iD_CounterType != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new global::System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID_CounterType"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID_CounterType"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "ID_CounterType";
                            primaryKeyChangeInfo.OriginalValue = this._iD_CounterType;
                            PrimaryKeyChangeInfos.Add("ID_CounterType", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    _iD_CounterType = value;
                    OnPropertyChanged("ID_CounterType");
                }
            }
        }
        private int _iD_CounterType;
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<decimal> Menge
        {
            get
            {
                return _menge;
            }
            set
            {
                if (_menge != value)
                {
                    _menge = value;
                    OnPropertyChanged("Menge");
                }
            }
        }
        private global::System.Nullable<decimal> _menge;
    
        public bool IsPrimaryKeyUpdated()
        {
            return (PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0);
        }
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
    
        #endregion
    
        #region Navigation Properties
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Buchungssatz_Produktion Buchungssatz_Produktion
        {
            get
            {
                return _buchungssatz_Produktion;
            }
            set
            {
                if (!ReferenceEquals(_buchungssatz_Produktion, value))
                {
                    if ((ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added) && value != null)
                    {
                        if (ID_Buchungssatz_Produktion != value.ID)
                        {
                            throw new global::System.InvalidOperationException("Das Prinzipalende einer identifizierenden Beziehung kann nur geändert werden, wenn das abhängige Ende den Status Hinzugefügt aufweist.");
                        }
                    }
                    var previousValue = this._buchungssatz_Produktion;
                    this._buchungssatz_Produktion = value;
                    FixupBuchungssatz_Produktion(previousValue);
                    OnNavigationPropertyChanged("Buchungssatz_Produktion");
                }
            }
        }
        private Buchungssatz_Produktion _buchungssatz_Produktion;
    
        #endregion
    
        #region Change Tracking
    
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if(ChangeTracker.State != ObjectState.Added && ChangeTracker.State != ObjectState.Deleted)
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

        event global::System.ComponentModel.PropertyChangedEventHandler global::System.ComponentModel.INotifyPropertyChanged.PropertyChanged {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }
    
        private event global::System.ComponentModel.PropertyChangedEventHandler _propertyChanged;
    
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
    
        [global::System.Runtime.Serialization.OnDeserializingAttribute()]
        public void OnDeserializingMethod(global::System.Runtime.Serialization.StreamingContext context)
        {
            IsDeserializing = true;
        }
    
        [global::System.Runtime.Serialization.OnDeserializedAttribute()]
        public void OnDeserializedMethod(global::System.Runtime.Serialization.StreamingContext context)
        {
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    
        protected virtual void ClearNavigationProperties()
        {
            this.Buchungssatz_Produktion = null;
        }

        private void FixupBuchungssatz_Produktion(Buchungssatz_Produktion previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (previousValue != null && previousValue.Buchungssatz_Produktion_Menge.Contains(this))
            {
                previousValue.Buchungssatz_Produktion_Menge.Remove(this);
            }
    
            if (this.Buchungssatz_Produktion != null)
            {
                if (!this.Buchungssatz_Produktion.Buchungssatz_Produktion_Menge.Contains(this))
                {
                    this.Buchungssatz_Produktion.Buchungssatz_Produktion_Menge.Add(this);
                }
                ID_Buchungssatz_Produktion = this.Buchungssatz_Produktion.ID;
            }
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("Buchungssatz_Produktion") && (ChangeTracker.OriginalValues["Buchungssatz_Produktion"] == this.Buchungssatz_Produktion))
                {
                    ChangeTracker.OriginalValues.Remove("Buchungssatz_Produktion");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Buchungssatz_Produktion", previousValue);
                }
                if (this.Buchungssatz_Produktion != null && !this.Buchungssatz_Produktion.ChangeTracker.ChangeTrackingEnabled)
                {
                    this.Buchungssatz_Produktion.StartTracking();
                }
            }
        }

        #endregion
    }
    
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public class MDEDATA_USER : IObjectWithChangeTracker, global::System.ComponentModel.INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        public MDEDATA_USER()
        {
            PrimaryKeyChangeInfos = new global::System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new global::System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "MDEDATA_USER";
        }
    
        #region Primitive Properties
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Entity.Core.EntityKey UniqueKey { get; set; }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int ID
        {
            get
            {
                return _iD;
            }
            set
            {
                if (_iD != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new global::System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "ID";
                            primaryKeyChangeInfo.OriginalValue = this._iD;
                            PrimaryKeyChangeInfos.Add("ID", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    _iD = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _iD;
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<int> MDECounter
        {
            get
            {
                return _mDECounter;
            }
            set
            {
                if (_mDECounter != value)
                {
                    _mDECounter = value;
                    OnPropertyChanged("MDECounter");
                }
            }
        }
        private global::System.Nullable<int> _mDECounter;
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<short> USERID
        {
            get
            {
                return _uSERID;
            }
            set
            {
                if (_uSERID != value)
                {
                    _uSERID = value;
                    OnPropertyChanged("USERID");
                }
            }
        }
        private global::System.Nullable<short> _uSERID;
    
        public bool IsPrimaryKeyUpdated()
        {
            return (PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0);
        }
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
    
        #endregion
    
    
        #region Change Tracking
    
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if(ChangeTracker.State != ObjectState.Added && ChangeTracker.State != ObjectState.Deleted)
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

        event global::System.ComponentModel.PropertyChangedEventHandler global::System.ComponentModel.INotifyPropertyChanged.PropertyChanged {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }
    
        private event global::System.ComponentModel.PropertyChangedEventHandler _propertyChanged;
    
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
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
    
        protected bool IsDeserializing { get; private set; }
    
        [global::System.Runtime.Serialization.OnDeserializingAttribute()]
        public void OnDeserializingMethod(global::System.Runtime.Serialization.StreamingContext context)
        {
            IsDeserializing = true;
        }
    
        [global::System.Runtime.Serialization.OnDeserializedAttribute()]
        public void OnDeserializedMethod(global::System.Runtime.Serialization.StreamingContext context)
        {
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    
        protected virtual void ClearNavigationProperties()
        {
        }

        #endregion
    }
    
    #endregion
}
