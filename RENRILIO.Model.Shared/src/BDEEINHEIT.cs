/*
 * Holds one BDEEINHEIT row as a serializable, self-tracking entity made only of scalar fields.
 * Each setter returns early on an unchanged value. Otherwise it stores the value and calls
 * OnPropertyChanged, which marks the tracker Modified and raises PropertyChanged. Changes to the
 * key IDNR are also logged in PrimaryKeyChangeInfos for IsPrimaryKeyUpdated. With no navigation
 * properties, the delete handler's ClearNavigationProperties call does nothing. The
 * deserialization callbacks only toggle IsDeserializing and enable tracking.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    
    [DataContract(IsReference=true)]
    public class BDEEINHEIT : IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        public BDEEINHEIT()
        {
            // The key-change log starts empty, so IsPrimaryKeyUpdated is false for a fresh
            // instance.
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "BDEEINHEIT";
        }

        #region Primitive Properties
        
        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey { get => _uniqueKey; set => _uniqueKey=value; }
        private System.Data.Entity.Core.EntityKey _uniqueKey;
        
        [DataMember]
        public int IDNR
        {
            get { return _iDNR; }
            set
            {
                if (_iDNR != value)
                {
                    // Only tracked entities that are not Added log key changes; a new row's IDNR
                    // can be set without an entry.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();

                        PrimaryKeyChangeInfo info = null;

                        // The first change fixes OriginalValue and later ones only update
                        // NewValue; IDNR 10 to 11 to 12 yields original 10 and new 12, and the
                        // entry stays even if the value returns to 10.
                        if (PrimaryKeyChangeInfos.ContainsKey("IDNR"))
                        {
                            info = PrimaryKeyChangeInfos["IDNR"];
                        }
                        else
                        {
                            info = new PrimaryKeyChangeInfo() { PropertyName = "IDNR", OriginalValue = _iDNR, };
                            PrimaryKeyChangeInfos.Add("IDNR", info);
                        }

                        info.NewValue = value;
                    }
                    _iDNR = value;
                    OnPropertyChanged("IDNR");
                }
            }
        }
        private int _iDNR;
        
        [DataMember]
        public string NAME
        {
            get { return _nAME; }
            set
            {
                // String comparison is by value, so assigning an equal string raises nothing,
                // while null to an empty string counts as a change.
                if (_nAME != value)
                {
                    _nAME = value;
                    OnPropertyChanged("NAME");
                }
            }
        }
        private string _nAME;
        
        [DataMember]
        public string BESCHREIBUNG
        {
            get { return _bESCHREIBUNG; }
            set
            {
                if (_bESCHREIBUNG != value)
                {
                    _bESCHREIBUNG = value;
                    OnPropertyChanged("BESCHREIBUNG");
                }
            }
        }
        private string _bESCHREIBUNG;
        
        [DataMember]
        public int IDNR_BASIS_EINHEIT
        {
            get { return _iDNR_BASIS_EINHEIT; }
            set
            {
                if (_iDNR_BASIS_EINHEIT != value)
                {
                    _iDNR_BASIS_EINHEIT = value;
                    OnPropertyChanged("IDNR_BASIS_EINHEIT");
                }
            }
        }
        private int _iDNR_BASIS_EINHEIT;
        
        [DataMember]
        public int IDNR_ANZEIGE_EINHEIT
        {
            get { return _iDNR_ANZEIGE_EINHEIT; }
            set
            {
                if (_iDNR_ANZEIGE_EINHEIT != value)
                {
                    _iDNR_ANZEIGE_EINHEIT = value;
                    OnPropertyChanged("IDNR_ANZEIGE_EINHEIT");
                }
            }
        }
        private int _iDNR_ANZEIGE_EINHEIT;
        
        [DataMember]
        public int DEZIMALSTELLEN
        {
            get { return _dEZIMALSTELLEN; }
            set
            {
                if (_dEZIMALSTELLEN != value)
                {
                    _dEZIMALSTELLEN = value;
                    OnPropertyChanged("DEZIMALSTELLEN");
                }
            }
        }
        private int _dEZIMALSTELLEN;
        
        [DataMember]
        public decimal FAKTOR
        {
            get { return _fAKTOR; }
            set
            {
                // Decimal equality compares numeric value, so replacing 1.0 with 1.00 raises no
                // notification and leaves the stored scale unchanged.
                if (_fAKTOR != value)
                {
                    _fAKTOR = value;
                    OnPropertyChanged("FAKTOR");
                }
            }
        }
        private decimal _fAKTOR;
        
        [DataMember]
        public string GERMAN
        {
            get { return _gERMAN; }
            set
            {
                if (_gERMAN != value)
                {
                    _gERMAN = value;
                    OnPropertyChanged("GERMAN");
                }
            }
        }
        private string _gERMAN;
        
        [DataMember]
        public string English
        {
            get { return _english; }
            set
            {
                if (_english != value)
                {
                    _english = value;
                    OnPropertyChanged("English");
                }
            }
        }
        private string _english;
        
        [DataMember]
        public string Tschechisch
        {
            get { return _tschechisch; }
            set
            {
                if (_tschechisch != value)
                {
                    _tschechisch = value;
                    OnPropertyChanged("Tschechisch");
                }
            }
        }
        private string _tschechisch;

        public bool IsPrimaryKeyUpdated()
        {

            // True as soon as any key change was logged, whether or not the key later returned to
            // its original value.
            return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
        }

        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get => _primaryKeyChangeInfos; set => _primaryKeyChangeInfos= value; }
        private Dictionary<string, PrimaryKeyChangeInfo> _primaryKeyChangeInfos;

        #endregion
        #region ChangeTracking
        
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Added and Deleted states survive property edits; any other state becomes Modified.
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
        /// Raises the event without changing the tracker state.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Explicit implementation: subscribers must cast to INotifyPropertyChanged.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }
        
        private event PropertyChangedEventHandler _propertyChanged;
        #endregion
    

        [DataMember]
        public ObjectChangeTracker ChangeTracker
        {
            get
            {
                // Lazily created and hooked to HandleObjectStateChanging, so reading ChangeTracker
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
                // Detaches the handler from the old tracker before the new one is subscribed.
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
            // Reacts only to a transition into Deleted.
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
    
        protected bool IsDeserializing { get => _isDeserializing; private set => _isDeserializing=value; }
        private bool _isDeserializing;
    
        [OnDeserializing()]
        public void OnDeserializingMethod(StreamingContext context)
        {
            // Marks the window during which data is being read; nothing in this entity checks it
            // at present.
            IsDeserializing = true;
        }
    
        [OnDeserialized()]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            // Tracking is switched on for every deserialized instance.
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    
        /// <summary>
        /// Empty because this entity has no navigation references to clear.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
        }

        #endregion
    }
}
