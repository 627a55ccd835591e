/*
 * Holds one workstation record as a serializable, self-tracking entity. Scalar properties raise
 * PropertyChanged and move the tracker to Modified, and the key property VTTERMNUM also logs its
 * original and new value, which IsPrimaryKeyUpdated reads. Five child collections are kept in step
 * with their items by Fixup handlers on CollectionChanged: these set back-references or copy
 * VTTERMNUM, start tracking on new items, and record additions and removals with this entity's
 * tracker. Validate collects errors into a ValidationResult and then fills defaults for several
 * nullable columns, so calling it changes the entity. Serialization callbacks silence the fixups
 * while data is read and switch tracking on afterwards, and a change to the Deleted state empties
 * every collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Data.Entity.Core.Objects.DataClasses;
namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// IsReference = true makes the serializer keep object identity, so a workstation and children
    /// that point back at it can travel as a cyclic graph; the KnownType list names the child
    /// entity types carried in the navigation collections.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(AZModell_Change))]
    [KnownType(typeof(Arbeitsgang))]
    [KnownType(typeof(Zuordnung_MesswertDefinition_Workstation))]
    [KnownType(typeof(BDEBuchungssatz_Produktion))]
    [KnownType(typeof(AZModell_Schedule))]
    public class BDEWORKSTATION: IValidation , IObjectWithChangeTracker, INotifyPropertyChanged , IBDEEntity, IPrimaryKeyUpdated
    {
        #region Enum
        /// <summary>
        /// Column positions of the workstation table that the service fills row by row.
        /// </summary>
        public enum BDEWORKSTATIONEnum
        {
            /// <summary>
            /// CNT is position 0 and the other members follow in declared order, so inserting a
            /// member shifts the position of every member after it.
            /// </summary>
            CNT,
            ID,
            StationNumber,
            StationName,
            VTTermNum,
            StationDescription,
            Divistion,
            SubDivision,
            StationGroup,
            SortIndex
        }
        #endregion

        #region Validation Methode
        /// <summary>
        /// Every check runs on its own instead of stopping at the first failure, so one call can
        /// return several ValidationError entries, each with its own WS code; the method only ever
        /// sets IsValidated to false and leaves the starting value to the ValidationResult
        /// constructor.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult result = new ValidationResult();

		    // VTTERMNUM is a non-nullable short, so a workstation whose key was never assigned
		    // holds 0 and fails here with WS001.
		    if(this.VTTERMNUM == 0)
		    {
		    	result.IsValidated = false;;
                result.ValidationMessages.Add(new ValidationError("WS001", "VTTerm-Nummer ist ungültig!"));
		    }
		    // A null or empty STATIONNAME fails both this check and the WS006 check below, so one
		    // missing name yields both WS002 and WS006.
		    if(string.IsNullOrEmpty(this.STATIONNAME))
		    {
		    	result.IsValidated = false;;
                result.ValidationMessages.Add(new ValidationError("WS002", "Maschinenname ist ungültig!"));
		    }
		    // The explicit null test is needed because a lifted comparison with null is false, so
		    // null on its own would pass the <= 0 test. Example: null gives WS003, 0 gives WS003,
		    // and 1 passes.
		    if(this.Devision_ID == null || this.Devision_ID <= 0)
		    {
		    	result.IsValidated = false;;
                result.ValidationMessages.Add(new ValidationError("WS003", "Abteilung ist ungültig!"));
		    }
		    // Same pattern as Devision_ID: null or any value up to 0 fails with WS004, so the
		    // smallest accepted ORDERSTEP is 1.
		    if(this.ORDERSTEP == null || this.ORDERSTEP <= 0)
		    {
		    	result.IsValidated = false;;
                result.ValidationMessages.Add(new ValidationError("WS004", "Standardarbeitsgang ist ungültig!"));
		    }
		    if(string.IsNullOrEmpty(this.STATIONNUM))
		    {
		    	result.IsValidated = false;;
                result.ValidationMessages.Add(new ValidationError("WS005", "Stationsnummer ist ungültig!"));
		    }
		    if(string.IsNullOrEmpty(this.STATIONNAME))
		    {
		    	result.IsValidated = false;;
                result.ValidationMessages.Add(new ValidationError("WS006", "Stationsname ist ungültig!"));
		    }
		    // Werk must be at least 1; both 0 and null fail with WS007.
		    if(this.Werk == null || this.Werk <= 0)
		    {
		    	result.IsValidated = false;;
                result.ValidationMessages.Add(new ValidationError("WS007", "Werk ist ungültig!"));
		    }
		    // Unlike the other numeric checks this one uses < 0, so StationGroup 0 is accepted and
		    // only null or negative values produce WS008.
		    if(this.StationGroup == null || this.StationGroup < 0)
		    {
		    	result.IsValidated = false;;
                result.ValidationMessages.Add(new ValidationError("WS008", "Stationsgruppe ist ungültig!"));
		    }

            //*set default values for all fields that may not dbnull!*
            if (this.ID_Model == null) this.ID_Model = Convert.ToInt32(59);
		    // These defaults run whether or not a check above failed, and they only replace null,
		    // so an existing value such as Version 3 is kept. Each assignment goes through the
		    // property setter, so on an entity that is neither Added nor Deleted a filled-in
		    // default raises PropertyChanged and sets the tracker state to Modified.
		    if (this.Version == null) this.Version = Convert.ToInt16(0);
		    if (this.StdSatz == null) this.StdSatz = Convert.ToDecimal(0);
		    if (this.PersProdRate == null) this.PersProdRate = Convert.ToInt16(0);
		    if (this.PersStdSatz == null) this.PersStdSatz = Convert.ToDecimal(0);
		    if (this.PlanGroup == null) this.PlanGroup = Convert.ToInt16(0);
		    if (this.Linked == null) this.Linked = Convert.ToInt16(0);
		    // ValidMDE is the only one of these defaults set to 1 rather than 0; ID_Model above
		    // gets 59.
		    if (this.ValidMDE == null) this.ValidMDE = Convert.ToInt16(1);

            // The result is returned after the defaults are applied, so a caller receives an
            // entity with filled columns even when IsValidated is false.
            return result;
        }
        #endregion

        /// <summary>
        /// Prepares the key bookkeeping: an empty change-info dictionary and an EntityKey whose set
        /// name is fixed to BDEWORKSTATION, with no key values filled in yet.
        /// </summary>
        public BDEWORKSTATION()
        {
            // DataContractSerializer creates instances without running constructors, which is why
            // the VTTERMNUM setter re-creates this dictionary when it finds it null.
            this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            this.UniqueKey = new System.Data.Entity.Core.EntityKey();
            this.UniqueKey.EntitySetName = "BDEWORKSTATION";
        }

        /// <summary>
        /// Serialized along with the entity, so the key object and the set name given in the
        /// constructor reach the receiving side.
        /// </summary>
        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey { get; set; }

        /// <summary>
        /// String != compares by value, so assigning an equal string raises no notification and
        /// leaves the tracker state unchanged; the other scalar setters follow the same pattern.
        /// </summary>
        [DataMember]
        public string STATIONNUM
        {
            get
            {
                return _sTATIONNUM;
            }
            set
            {
                if (_sTATIONNUM != value)
                {
                    _sTATIONNUM = value;
                    OnPropertyChanged("STATIONNUM");
                }
            }
        }
        private string _sTATIONNUM;

        [DataMember]
        public string STATIONNAME
        {
            get
            {
                return _sTATIONNAME;
            }
            set
            {
                if (_sTATIONNAME != value)
                {
                    _sTATIONNAME = value;
                    OnPropertyChanged("STATIONNAME");
                }
            }
        }
        private string _sTATIONNAME;

        /// <summary>
        /// The nullable comparison is lifted: null against null counts as equal and null against 0
        /// as different, so clearing a value or setting one from null both notify.
        /// </summary>
        [DataMember]
        public Nullable<short> ORDERSTEP
        {
            get
            {
                return _oRDERSTEP;
            }
            set
            {
                if (_oRDERSTEP != value)
                {
                    _oRDERSTEP = value;
                    OnPropertyChanged("ORDERSTEP");
                }
            }
        }
        private Nullable<short> _oRDERSTEP;

        /// <summary>
        /// The only scalar property whose changes are logged in PrimaryKeyChangeInfos; the fixups
        /// for Zuordnung_MesswertDefinition_Workstation and Buchungssatz_Produktion copy its value
        /// into children when they are added.
        /// </summary>
        [DataMember]
        public short VTTERMNUM
        {
            get
            {
                return _vTTERMNUM;
            }
            set
            {
                if (_vTTERMNUM != value)
                {
				    // The change is logged only while tracking is on and the entity is not Added,
				    // so a new workstation can change its key freely without leaving an entry.
				    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // Guards against a null dictionary, which occurs when the serializer built
                        // the object without the constructor or when PrimaryKeyChangeInfos was set
                        // to null through its public setter.
                        if (PrimaryKeyChangeInfos == null)
                        {
                            this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        // The first change stores the value held before it as OriginalValue, and
                        // later changes reuse the same entry and overwrite only NewValue. Example:
                        // an Unchanged, tracked entity with 5 is set to 7 and then to 9, which
                        // leaves one entry with OriginalValue 5 and NewValue 9.
                        if (PrimaryKeyChangeInfos.ContainsKey("VTTERMNUM"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["VTTERMNUM"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "VTTERMNUM";
                            primaryKeyChangeInfo.OriginalValue = this._vTTERMNUM;
                            PrimaryKeyChangeInfos.Add("VTTERMNUM", primaryKeyChangeInfo);
                        }
                        // NewValue is overwritten even when it equals OriginalValue, and the entry
                        // is not removed, so changing 5 to 7 and back to 5 still counts as a key
                        // update in IsPrimaryKeyUpdated.
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    // The field is assigned only after the log entry is made, so OriginalValue
                    // above captures the old value rather than the new one.
                    _vTTERMNUM = value;
                    OnPropertyChanged("VTTERMNUM");
                }
            }
        }
        private short _vTTERMNUM;

        [DataMember]
        public Nullable<short> MACHINENUM
        {
            get
            {
                return _mACHINENUM;
            }
            set
            {
                if (_mACHINENUM != value)
                {
                    _mACHINENUM = value;
                    OnPropertyChanged("MACHINENUM");
                }
            }
        }
        private Nullable<short> _mACHINENUM;

        [DataMember]
        public Nullable<short> Version
        {
            get
            {
                return _version;
            }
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
        public Nullable<decimal> StdSatz
        {
            get
            {
                return _stdSatz;
            }
            set
            {
                if (_stdSatz != value)
                {
                    _stdSatz = value;
                    OnPropertyChanged("StdSatz");
                }
            }
        }
        private Nullable<decimal> _stdSatz;

        [DataMember]
        public Nullable<short> StationGroup
        {
            get
            {
                return _stationGroup;
            }
            set
            {
                if (_stationGroup != value)
                {
                    _stationGroup = value;
                    OnPropertyChanged("StationGroup");
                }
            }
        }
        private Nullable<short> _stationGroup;

        [DataMember]
        public Nullable<short> PersProdRate
        {
            get
            {
                return _persProdRate;
            }
            set
            {
                if (_persProdRate != value)
                {
                    _persProdRate = value;
                    OnPropertyChanged("PersProdRate");
                }
            }
        }
        private Nullable<short> _persProdRate;

        [DataMember]
        public Nullable<decimal> PersStdSatz
        {
            get
            {
                return _persStdSatz;
            }
            set
            {
                if (_persStdSatz != value)
                {
                    _persStdSatz = value;
                    OnPropertyChanged("PersStdSatz");
                }
            }
        }
        private Nullable<decimal> _persStdSatz;

        [DataMember]
        public Nullable<short> PlanGroup
        {
            get
            {
                return _planGroup;
            }
            set
            {
                if (_planGroup != value)
                {
                    _planGroup = value;
                    OnPropertyChanged("PlanGroup");
                }
            }
        }
        private Nullable<short> _planGroup;

        /// <summary>
        /// For byte[], != compares references, so assigning a new array with the same bytes still
        /// raises a change and marks the entity Modified, while editing bytes inside the current
        /// array raises nothing.
        /// </summary>
        [DataMember]
        public byte[] upsize_ts
        {
            get
            {
                return _upsize_ts;
            }
            set
            {
                if (_upsize_ts != value)
                {
                    _upsize_ts = value;
                    OnPropertyChanged("upsize_ts");
                }
            }
        }
        private byte[] _upsize_ts;

        [DataMember]
        public Nullable<int> ID_Model
        {
            get
            {
                return _iD_Model;
            }
            set
            {
                if (_iD_Model != value)
                {
                    _iD_Model = value;
                    OnPropertyChanged("ID_Model");
                }
            }
        }
        private Nullable<int> _iD_Model;

        [DataMember]
        public Nullable<int> PlanAP
        {
            get
            {
                return _planAP;
            }
            set
            {
                if (_planAP != value)
                {
                    _planAP = value;
                    OnPropertyChanged("PlanAP");
                }
            }
        }
        private Nullable<int> _planAP;

        [DataMember]
        public string ArbeitsplatzBezeichung
        {
            get
            {
                return _arbeitsplatzBezeichung;
            }
            set
            {
                if (_arbeitsplatzBezeichung != value)
                {
                    _arbeitsplatzBezeichung = value;
                    OnPropertyChanged("ArbeitsplatzBezeichung");
                }
            }
        }
        private string _arbeitsplatzBezeichung;

        [DataMember]
        public Nullable<int> Devision_ID
        {
            get
            {
                return _devision_ID;
            }
            set
            {
                if (_devision_ID != value)
                {
                    _devision_ID = value;
                    OnPropertyChanged("Devision_ID");
                }
            }
        }
        private Nullable<int> _devision_ID;

        [DataMember]
        public Nullable<decimal> Plankapazitaet
        {
            get
            {
                return _plankapazitaet;
            }
            set
            {
                if (_plankapazitaet != value)
                {
                    _plankapazitaet = value;
                    OnPropertyChanged("Plankapazitaet");
                }
            }
        }
        private Nullable<decimal> _plankapazitaet;

        [DataMember]
        public Nullable<decimal> BONUS_BASEVALUE
        {
            get
            {
                return _bONUS_BASEVALUE;
            }
            set
            {
                if (_bONUS_BASEVALUE != value)
                {
                    _bONUS_BASEVALUE = value;
                    OnPropertyChanged("BONUS_BASEVALUE");
                }
            }
        }
        private Nullable<decimal> _bONUS_BASEVALUE;

        [DataMember]
        public Nullable<int> SubDevision_ID
        {
            get
            {
                return _subDevision_ID;
            }
            set
            {
                if (_subDevision_ID != value)
                {
                    _subDevision_ID = value;
                    OnPropertyChanged("SubDevision_ID");
                }
            }
        }
        private Nullable<int> _subDevision_ID;

        [DataMember]
        public Nullable<short> Werk
        {
            get
            {
                return _werk;
            }
            set
            {
                if (_werk != value)
                {
                    _werk = value;
                    OnPropertyChanged("Werk");
                }
            }
        }
        private Nullable<short> _werk;

        [DataMember]
        public string CostUnit
        {
            get
            {
                return _costUnit;
            }
            set
            {
                if (_costUnit != value)
                {
                    _costUnit = value;
                    OnPropertyChanged("CostUnit");
                }
            }
        }
        private string _costUnit;

        [DataMember]
        public Nullable<short> SortIndex
        {
            get
            {
                return _sortIndex;
            }
            set
            {
                if (_sortIndex != value)
                {
                    _sortIndex = value;
                    OnPropertyChanged("SortIndex");
                }
            }
        }
        private Nullable<short> _sortIndex;

        [DataMember]
        public Nullable<short> Linked
        {
            get
            {
                return _linked;
            }
            set
            {
                if (_linked != value)
                {
                    _linked = value;
                    OnPropertyChanged("Linked");
                }
            }
        }
        private Nullable<short> _linked;

        [DataMember]
        public Nullable<short> ValidMDE
        {
            get
            {
                return _validMDE;
            }
            set
            {
                if (_validMDE != value)
                {
                    _validMDE = value;
                    OnPropertyChanged("ValidMDE");
                }
            }
        }
        private Nullable<short> _validMDE;

        /// <summary>
        /// Nullable&lt;bool&gt; has three distinct states, so a change from null to false notifies
        /// just like a change from false to true.
        /// </summary>
        [DataMember]
        public Nullable<bool> ProzessdatenErfassen
        {
            get
            {
                return _prozessdatenErfassen;
            }
            set
            {
                if (_prozessdatenErfassen != value)
                {
                    _prozessdatenErfassen = value;
                    OnPropertyChanged("ProzessdatenErfassen");
                }
            }
        }
        private Nullable<bool> _prozessdatenErfassen;

        [DataMember]
        public Nullable<bool> CreateBS
        {
            get
            {
                return _createBS;
            }
            set
            {
                if (_createBS != value)
                {
                    _createBS = value;
                    OnPropertyChanged("CreateBS");
                }
            }
        }
        private Nullable<bool> _createBS;

        [DataMember]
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
        private string _resourceGroup;

        [DataMember]
        public Nullable<short> HandWorkstation
        {
            get
            {
                return _handWorkstation;
            }
            set
            {
                if (_handWorkstation != value)
                {
                    _handWorkstation = value;
                    OnPropertyChanged("HandWorkstation");
                }
            }
        }
        private Nullable<short> _handWorkstation;

        [DataMember]
        public Nullable<bool> UseContainer
        {
            get
            {
                return _useContainer;
            }
            set
            {
                if (_useContainer != value)
                {
                    _useContainer = value;
                    OnPropertyChanged("UseContainer");
                }
            }
        }
        private Nullable<bool> _useContainer;

        /// <summary>
        /// The collection is created on first read with its fixup handler attached, so the getter
        /// never returns null and items added through it always pass through FixupArbeitsgang.
        /// </summary>
        [DataMember]
        public TrackableCollection<Arbeitsgang> Arbeitsgang
        {
            get
            {
                if (_arbeitsgang == null)
                {
                    _arbeitsgang = new TrackableCollection<Arbeitsgang>();
                    _arbeitsgang.CollectionChanged += FixupArbeitsgang;
                }
                return _arbeitsgang;
            }
            set
            {
                // Assigning the same instance again does nothing. A different collection may only
                // be assigned while tracking is off, because a wholesale swap bypasses the
                // per-item records that the fixup makes; with tracking on, the setter throws.
                if (!ReferenceEquals(_arbeitsgang, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
    
                    // The handler moves from the old collection to the new one, but items already
                    // in the new collection are not fixed up here, so their WORKSTATION
                    // collections are not updated by this setter.
                    if (_arbeitsgang != null)
                    {
                        _arbeitsgang.CollectionChanged -= FixupArbeitsgang;
                    }
                    _arbeitsgang = value;
                    if (_arbeitsgang != null)
                    {
                        _arbeitsgang.CollectionChanged += FixupArbeitsgang;
                    }
                    // OnNavigationPropertyChanged only raises PropertyChanged; unlike the scalar
                    // setters, it does not mark the entity Modified.
                    OnNavigationPropertyChanged("Arbeitsgang");
                }
            }
        }
        private TrackableCollection<Arbeitsgang> _arbeitsgang;

        /// <summary>
        /// Children here follow the workstation into deletion: each item's HandleCascadeDelete is
        /// subscribed to this entity's ObjectStateChanging event by the setter and by the fixup.
        /// </summary>
        [DataMember]
        public TrackableCollection<Zuordnung_MesswertDefinition_Workstation> Zuordnung_MesswertDefinition_Workstation
        {
            get
            {
                if (_zuordnung_MesswertDefinition_Workstation == null)
                {
                    _zuordnung_MesswertDefinition_Workstation = new TrackableCollection<Zuordnung_MesswertDefinition_Workstation>();
                    _zuordnung_MesswertDefinition_Workstation.CollectionChanged += FixupZuordnung_MesswertDefinition_Workstation;
                }
                return _zuordnung_MesswertDefinition_Workstation;
            }
            set
            {
                if (!ReferenceEquals(_zuordnung_MesswertDefinition_Workstation, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }

                    // Besides the CollectionChanged handler, the cascade-delete subscriptions move
                    // as well: items of the old collection stop listening to this tracker and
                    // items of the new one start, so only current children react when this
                    // workstation's state changes.
                    if (_zuordnung_MesswertDefinition_Workstation != null)
                    {
                        _zuordnung_MesswertDefinition_Workstation.CollectionChanged -= FixupZuordnung_MesswertDefinition_Workstation;
                        foreach (var item in _zuordnung_MesswertDefinition_Workstation)
                        {
                            ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                        }
                    }
                    _zuordnung_MesswertDefinition_Workstation = value;
                    if (_zuordnung_MesswertDefinition_Workstation != null)
                    {
                        _zuordnung_MesswertDefinition_Workstation.CollectionChanged += FixupZuordnung_MesswertDefinition_Workstation;
                        foreach (var item in _zuordnung_MesswertDefinition_Workstation)
                        {
                            ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                        }
                    }
                    OnNavigationPropertyChanged("Zuordnung_MesswertDefinition_Workstation");
                }
            }
        }
        private TrackableCollection<Zuordnung_MesswertDefinition_Workstation> _zuordnung_MesswertDefinition_Workstation;

        /// <summary>
        /// Unlike Zuordnung_MesswertDefinition_Workstation, items here get no cascade-delete
        /// subscription, and removing one does not mark it deleted.
        /// </summary>
        [DataMember]
        public TrackableCollection<BDEBuchungssatz_Produktion> Buchungssatz_Produktion
        {
            get
            {
                if (_buchungssatz_Produktion == null)
                {
                    _buchungssatz_Produktion = new TrackableCollection<BDEBuchungssatz_Produktion>();
                    _buchungssatz_Produktion.CollectionChanged += FixupBuchungssatz_Produktion;
                }
                return _buchungssatz_Produktion;
            }
            set
            {
                if (!ReferenceEquals(_buchungssatz_Produktion, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
    
                    if (_buchungssatz_Produktion != null)
                    {
                        _buchungssatz_Produktion.CollectionChanged -= FixupBuchungssatz_Produktion;
                    }
                    _buchungssatz_Produktion = value;
                    if (_buchungssatz_Produktion != null)
                    {
                        _buchungssatz_Produktion.CollectionChanged += FixupBuchungssatz_Produktion;
                    }
                    OnNavigationPropertyChanged("Buchungssatz_Produktion");
                }
            }
        }
        private TrackableCollection<BDEBuchungssatz_Produktion> _buchungssatz_Produktion;

        /// <summary>
        /// Items hold a single WORKSTATION reference that FixupAZModell_Schedule sets, and they
        /// take part in cascade delete through the same subscription swap as
        /// Zuordnung_MesswertDefinition_Workstation.
        /// </summary>
        [DataMember]
        public TrackableCollection<AZModell_Schedule> AZModell_Schedule
        {
            get
            {
                if (_aZModell_Schedule == null)
                {
                    _aZModell_Schedule = new TrackableCollection<AZModell_Schedule>();
                    _aZModell_Schedule.CollectionChanged += FixupAZModell_Schedule;
                }
                return _aZModell_Schedule;
            }
            set
            {
                if (!ReferenceEquals(_aZModell_Schedule, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }

                    if (_aZModell_Schedule != null)
                    {
                        _aZModell_Schedule.CollectionChanged -= FixupAZModell_Schedule;
                        foreach (var item in _aZModell_Schedule)
                        {
                            ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                        }
                    }
                    _aZModell_Schedule = value;
                    if (_aZModell_Schedule != null)
                    {
                        _aZModell_Schedule.CollectionChanged += FixupAZModell_Schedule;
                        foreach (var item in _aZModell_Schedule)
                        {
                            ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                        }
                    }
                    OnNavigationPropertyChanged("AZModell_Schedule");
                }
            }
        }
        private TrackableCollection<AZModell_Schedule> _aZModell_Schedule;

        /// <summary>
        /// Like AZModell_Schedule, items reference this workstation directly, but this setter and
        /// its fixup wire no cascade-delete handlers.
        /// </summary>
        [DataMember]
        public TrackableCollection<AZModell_Change> AZModell_Change
        {
            get
            {
                if (_aZModell_Change == null)
                {
                    _aZModell_Change = new TrackableCollection<AZModell_Change>();
                    _aZModell_Change.CollectionChanged += FixupAZModell_Change;
                }
                return _aZModell_Change;
            }
            set
            {
                if (!ReferenceEquals(_aZModell_Change, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                    }
    
                    if (_aZModell_Change != null)
                    {
                        _aZModell_Change.CollectionChanged -= FixupAZModell_Change;
                    }
                    _aZModell_Change = value;
                    if (_aZModell_Change != null)
                    {
                        _aZModell_Change.CollectionChanged += FixupAZModell_Change;
                    }
                    OnNavigationPropertyChanged("AZModell_Change");
                }
            }
        }
        private TrackableCollection<AZModell_Change> _aZModell_Change;
        /// <summary>
        /// Returns true as soon as the dictionary holds any entry; OriginalValue is not compared
        /// with NewValue, and a null dictionary counts as not updated.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            if (this.PrimaryKeyChangeInfos != null && this.PrimaryKeyChangeInfos.Count > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Keyed by property name; within this class only the VTTERMNUM setter writes entries.
        /// </summary>
        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos 
        { 
            get; 
            set; 
        }

        #region ChangeTracking
    
        /// <summary>
        /// Added and Deleted are left as they are, so a property change cannot turn a pending
        /// insert or delete into an update, while every other state, including Unchanged, becomes
        /// Modified. ChangeTrackingEnabled is not checked here, so the state changes even when
        /// tracking is off.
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
        /// Explicit interface implementation: the event is reachable only through an
        /// INotifyPropertyChanged reference, and subscribers are stored in _propertyChanged, which
        /// both notify methods raise.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }
        private event PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Created lazily on first access and wired to HandleObjectStateChanging, so every setter
        /// and fixup that reads ChangeTracker works with a tracker that reacts to deletion.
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
            // Assigning a tracker, as happens for this data member during deserialization, moves
            // the subscription, so the replaced tracker no longer clears this entity's
            // collections.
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
    
        /// <summary>
        /// Reacts only to a change into Deleted; all five navigation collections are then emptied,
        /// so the deleted workstation stops referencing its children.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }
    
        #endregion
    
        #region Association Fixup
    
        /// <summary>
        /// Set only by the two serialization callbacks below; while it is true, every Fixup handler
        /// returns at once.
        /// </summary>
        protected bool IsDeserializing
        {
            get { return _isDeserializing; }
            private set { _isDeserializing = value; }
        }
        private bool _isDeserializing;
    
        /// <summary>
        /// Runs before members are read, so collections filled by the serializer do not set
        /// back-references, start tracking on items or record additions that would make loaded data
        /// look newly added.
        /// </summary>
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }
    
        /// <summary>
        /// Once all members are set, the fixups are active again and tracking is switched on, so
        /// only changes made after the object arrived are recorded.
        /// </summary>
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }
    
        /// <summary>
        /// Empties all five collections in a fixed order; the method is virtual so a derived type
        /// can clear further navigations.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
            Arbeitsgang.Clear();
            Zuordnung_MesswertDefinition_Workstation.Clear();
            Buchungssatz_Produktion.Clear();
            AZModell_Schedule.Clear();
            AZModell_Change.Clear();
        }
    
        /// <summary>
        /// Keeps the many-to-many link symmetric: an item added here gets this workstation in its
        /// WORKSTATION collection, and a removed item loses it; with tracking on, additions and
        /// removals are recorded under the name Arbeitsgang.
        /// </summary>
        private void FixupArbeitsgang(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (e.NewItems != null)
            {
                foreach (Arbeitsgang item in e.NewItems)
                {
                    // The Contains test keeps this workstation from appearing twice in an item's
                    // WORKSTATION collection when that collection already lists it.
                    if (!item.WORKSTATION.Contains(this))
                    {
                        item.WORKSTATION.Add(this);
                    }
    
                    // A child that joins a tracked workstation starts its own tracking first, so
                    // its later edits are recorded too; the addition itself is recorded on this
                    // entity's tracker, not the child's.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Arbeitsgang", item);
                    }
                }
            }
    
            // Removal only unlinks and records; the Arbeitsgang item itself is not marked deleted.
            if (e.OldItems != null)
            {
                foreach (Arbeitsgang item in e.OldItems)
                {
                    if (item.WORKSTATION.Contains(this))
                    {
                        item.WORKSTATION.Remove(this);
                    }
    
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Arbeitsgang", item);
                    }
                }
            }
        }
    
        /// <summary>
        /// Adding an item copies this workstation's VTTERMNUM into it. The copy is made only at
        /// that moment, and the VTTERMNUM setter does not touch children, so a later key change on
        /// this entity is not pushed to existing items.
        /// </summary>
        private void FixupZuordnung_MesswertDefinition_Workstation(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (e.NewItems != null)
            {
                foreach (Zuordnung_MesswertDefinition_Workstation item in e.NewItems)
                {
                    item.VTTermNum = VTTERMNUM;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Zuordnung_MesswertDefinition_Workstation", item);
                    }
                    // Subscribed whether or not tracking is on, so cascade delete reaches every
                    // child that was added outside deserialization.
                    ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Zuordnung_MesswertDefinition_Workstation item in e.OldItems)
                {
                    // With tracking on, removing a child also deletes it: an item that is not
                    // Added is marked deleted, while an Added item was never stored and only has
                    // its removal recorded. Example: removing a loaded item records the removal
                    // and calls MarkAsDeleted, while removing one that was just added does only
                    // the first.
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Zuordnung_MesswertDefinition_Workstation", item);
                        if (item.ChangeTracker.State != ObjectState.Added)
                        {
                            item.MarkAsDeleted();
                        }
                    }
                    // The cascade subscription is dropped in every case, so a removed child no
                    // longer follows this workstation's state.
                    ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                }
            }
        }
    
        private void FixupBuchungssatz_Produktion(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (e.NewItems != null)
            {
                foreach (BDEBuchungssatz_Produktion item in e.NewItems)
                {
                    // Only the key value is copied; no back-reference to this workstation is set
                    // on the item.
                    item.VTTERMNUM = VTTERMNUM;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("Buchungssatz_Produktion", item);
                    }
                }
            }
    
            // Removal only records; the item keeps the VTTERMNUM it received on add and is not
            // marked deleted.
            if (e.OldItems != null)
            {
                foreach (BDEBuchungssatz_Produktion item in e.OldItems)
                {
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("Buchungssatz_Produktion", item);
                    }
                }
            }
        }
    
        private void FixupAZModell_Schedule(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (e.NewItems != null)
            {
                foreach (AZModell_Schedule item in e.NewItems)
                {
                    // Points the item at this workstation, and the cascade-delete subscription
                    // below is added regardless of tracking.
                    item.WORKSTATION = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("AZModell_Schedule", item);
                    }
                    ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (AZModell_Schedule item in e.OldItems)
                {
                    // The back-reference is cleared only if it still points here, so an item
                    // already reassigned to another workstation keeps its new parent. Example: an
                    // item moved from workstation A to B and then removed from A's collection
                    // still has WORKSTATION B.
                    if (ReferenceEquals(item.WORKSTATION, this))
                    {
                        item.WORKSTATION = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("AZModell_Schedule", item);
                    }
                    ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                }
            }
        }
    
        /// <summary>
        /// Handles back-references the same way as FixupAZModell_Schedule, but adds and removes no
        /// cascade-delete subscriptions.
        /// </summary>
        private void FixupAZModell_Change(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            if (e.NewItems != null)
            {
                foreach (AZModell_Change item in e.NewItems)
                {
                    item.WORKSTATION = this;
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        if (!item.ChangeTracker.ChangeTrackingEnabled)
                        {
                            item.StartTracking();
                        }
                        ChangeTracker.RecordAdditionToCollectionProperties("AZModell_Change", item);
                    }
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (AZModell_Change item in e.OldItems)
                {
                    // As in FixupAZModell_Schedule, the reference test leaves an item that already
                    // belongs to another workstation pointing at its new parent.
                    if (ReferenceEquals(item.WORKSTATION, this))
                    {
                        item.WORKSTATION = null;
                    }
                    if (ChangeTracker.ChangeTrackingEnabled)
                    {
                        ChangeTracker.RecordRemovalFromCollectionProperties("AZModell_Change", item);
                    }
                }
            }
        }

        #endregion
    
    }
}
