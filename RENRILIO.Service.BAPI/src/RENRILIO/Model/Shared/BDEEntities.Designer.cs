using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Linq;
using System.Xml.Serialization;

namespace RENRILIO.Model.Shared
{
    #region Contexts
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    public partial class BDEEntities : ITEContext, IEntityValidation
    {
        #region ObjectSet Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<MDEDATA> MDEDATA
        {
            get { return _mDEDATA  ?? (_mDEDATA = CreateObjectSet<MDEDATA>("MDEDATA")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<MDEDATA_Charge> MDEDATA_Charge
        {
            get { return _mDEDATA_Charge  ?? (_mDEDATA_Charge = CreateObjectSet<MDEDATA_Charge>("MDEDATA_Charge")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<MDEDATA_Pieces> MDEDATA_Pieces
        {
            get { return _mDEDATA_Pieces  ?? (_mDEDATA_Pieces = CreateObjectSet<MDEDATA_Pieces>("MDEDATA_Pieces")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<MDEDATA_USER> MDEDATA_USER
        {
            get { return _mDEDATA_USER  ?? (_mDEDATA_USER = CreateObjectSet<MDEDATA_USER>("MDEDATA_USER")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<ErrorTab> ErrorTab
        {
            get { return _errorTab  ?? (_errorTab = CreateObjectSet<ErrorTab>("ErrorTab")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Abteilung> Abteilung
        {
            get { return _abteilung  ?? (_abteilung = CreateObjectSet<Abteilung>("Abteilung")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<AZModell_Benutzer_Change> AZModell_Benutzer_Change
        {
            get { return _aZModell_Benutzer_Change  ?? (_aZModell_Benutzer_Change = CreateObjectSet<AZModell_Benutzer_Change>("AZModell_Benutzer_Change")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<BREAKREASONGROUPS> BREAKREASONGROUPS
        {
            get { return _bREAKREASONGROUPS  ?? (_bREAKREASONGROUPS = CreateObjectSet<BREAKREASONGROUPS>("BREAKREASONGROUPS")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Kal_Modelle> Kal_Modelle
        {
            get { return _kal_Modelle  ?? (_kal_Modelle = CreateObjectSet<Kal_Modelle>("Kal_Modelle")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Zuordnung_Benutzer_Benutzergruppe> Zuordnung_Benutzer_Benutzergruppe
        {
            get { return _zuordnung_Benutzer_Benutzergruppe  ?? (_zuordnung_Benutzer_Benutzergruppe = CreateObjectSet<Zuordnung_Benutzer_Benutzergruppe>("Zuordnung_Benutzer_Benutzergruppe")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Gruppenrecht> Gruppenrecht
        {
            get { return _gruppenrecht  ?? (_gruppenrecht = CreateObjectSet<Gruppenrecht>("Gruppenrecht")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Gruppenkategorie> Gruppenkategorie
        {
            get { return _gruppenkategorie  ?? (_gruppenkategorie = CreateObjectSet<Gruppenkategorie>("Gruppenkategorie")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Zuordnung_Benutzergruppe_Gruppenrecht> Zuordnung_Benutzergruppe_Gruppenrecht
        {
            get { return _zuordnung_Benutzergruppe_Gruppenrecht  ?? (_zuordnung_Benutzergruppe_Gruppenrecht = CreateObjectSet<Zuordnung_Benutzergruppe_Gruppenrecht>("Zuordnung_Benutzergruppe_Gruppenrecht")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Benutzergruppe> Benutzergruppe
        {
            get { return _benutzergruppe  ?? (_benutzergruppe = CreateObjectSet<Benutzergruppe>("Benutzergruppe")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<MaterialDia> MaterialDia
        {
            get { return _materialDia  ?? (_materialDia = CreateObjectSet<MaterialDia>("MaterialDia")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<DefForeignPart> DefForeignPart
        {
            get { return _defForeignPart  ?? (_defForeignPart = CreateObjectSet<DefForeignPart>("DefForeignPart")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Arbeitsgang> Arbeitsgang
        {
            get { return _arbeitsgang  ?? (_arbeitsgang = CreateObjectSet<Arbeitsgang>("Arbeitsgang")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<PartGeo> PartGeo
        {
            get { return _partGeo  ?? (_partGeo = CreateObjectSet<PartGeo>("PartGeo")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<PlanGroup> PlanGroup
        {
            get { return _planGroup  ?? (_planGroup = CreateObjectSet<PlanGroup>("PlanGroup")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<QSHeader> QSHeader
        {
            get { return _qSHeader  ?? (_qSHeader = CreateObjectSet<QSHeader>("QSHeader")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Einheit> Einheit
        {
            get { return _einheit  ?? (_einheit = CreateObjectSet<Einheit>("Einheit")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Erfassungsart> Erfassungsart
        {
            get { return _erfassungsart  ?? (_erfassungsart = CreateObjectSet<Erfassungsart>("Erfassungsart")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<MesswertBeschreibung> MesswertBeschreibung
        {
            get { return _messwertBeschreibung  ?? (_messwertBeschreibung = CreateObjectSet<MesswertBeschreibung>("MesswertBeschreibung")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<MesswertDefinition> MesswertDefinition
        {
            get { return _messwertDefinition  ?? (_messwertDefinition = CreateObjectSet<MesswertDefinition>("MesswertDefinition")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<MesswertGruppe> MesswertGruppe
        {
            get { return _messwertGruppe  ?? (_messwertGruppe = CreateObjectSet<MesswertGruppe>("MesswertGruppe")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<MesswertTyp> MesswertTyp
        {
            get { return _messwertTyp  ?? (_messwertTyp = CreateObjectSet<MesswertTyp>("MesswertTyp")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Zuordnung_MesswertDefinition_DefOrderStep> Zuordnung_MesswertDefinition_DefOrderStep
        {
            get { return _zuordnung_MesswertDefinition_DefOrderStep  ?? (_zuordnung_MesswertDefinition_DefOrderStep = CreateObjectSet<Zuordnung_MesswertDefinition_DefOrderStep>("Zuordnung_MesswertDefinition_DefOrderStep")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<BDEPLANDATA> PLANDATA
        {
            get { return _pLANDATA  ?? (_pLANDATA = CreateObjectSet<BDEPLANDATA>("PLANDATA")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Zuordnung_MesswertDefinition_Workstation> Zuordnung_MesswertDefinition_Workstation
        {
            get { return _zuordnung_MesswertDefinition_Workstation  ?? (_zuordnung_MesswertDefinition_Workstation = CreateObjectSet<Zuordnung_MesswertDefinition_Workstation>("Zuordnung_MesswertDefinition_Workstation")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<BDEBuchungssatz_Produktion> Buchungssatz_Produktion
        {
            get { return _buchungssatz_Produktion  ?? (_buchungssatz_Produktion = CreateObjectSet<BDEBuchungssatz_Produktion>("Buchungssatz_Produktion")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Messung> Messung
        {
            get { return _messung  ?? (_messung = CreateObjectSet<Messung>("Messung")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<QSInstruction> QSInstruction
        {
            get { return _qSInstruction  ?? (_qSInstruction = CreateObjectSet<QSInstruction>("QSInstruction")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<QSData> QSData
        {
            get { return _qSData  ?? (_qSData = CreateObjectSet<QSData>("QSData")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<MesswertIst> MesswertIst
        {
            get { return _messwertIst  ?? (_messwertIst = CreateObjectSet<MesswertIst>("MesswertIst")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<MesswertSoll> MesswertSoll
        {
            get { return _messwertSoll  ?? (_messwertSoll = CreateObjectSet<MesswertSoll>("MesswertSoll")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Parameter> Parameter
        {
            get { return _parameter  ?? (_parameter = CreateObjectSet<Parameter>("Parameter")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<DefOrderStep> DefOrderStep
        {
            get { return _defOrderStep  ?? (_defOrderStep = CreateObjectSet<DefOrderStep>("DefOrderStep")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Artikel> Artikel
        {
            get { return _artikel  ?? (_artikel = CreateObjectSet<Artikel>("Artikel")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<CounterClasses> CounterClasses
        {
            get { return _counterClasses  ?? (_counterClasses = CreateObjectSet<CounterClasses>("CounterClasses")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Benutzer> Benutzer
        {
            get { return _benutzer  ?? (_benutzer = CreateObjectSet<Benutzer>("Benutzer")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Geometrie> Geometrie
        {
            get { return _geometrie  ?? (_geometrie = CreateObjectSet<Geometrie>("Geometrie")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<BDEEINHEIT> BDEEINHEIT
        {
            get { return _bDEEINHEIT  ?? (_bDEEINHEIT = CreateObjectSet<BDEEINHEIT>("BDEEINHEIT")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<ForeignPart> ForeignPart
        {
            get { return _foreignPart  ?? (_foreignPart = CreateObjectSet<ForeignPart>("ForeignPart")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Logo> Logo
        {
            get { return _logo  ?? (_logo = CreateObjectSet<Logo>("Logo")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Spalte> Spalte
        {
            get { return _spalte  ?? (_spalte = CreateObjectSet<Spalte>("Spalte")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Spaltenkonfiguration> Spaltenkonfiguration
        {
            get { return _spaltenkonfiguration  ?? (_spaltenkonfiguration = CreateObjectSet<Spaltenkonfiguration>("Spaltenkonfiguration")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Tabellen> Tabellen
        {
            get { return _tabellen  ?? (_tabellen = CreateObjectSet<Tabellen>("Tabellen")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<AllPlanGroups> AllPlanGroups
        {
            get { return _allPlanGroups  ?? (_allPlanGroups = CreateObjectSet<AllPlanGroups>("AllPlanGroups")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Kal_Feiertage> Kal_Feiertage
        {
            get { return _kal_Feiertage  ?? (_kal_Feiertage = CreateObjectSet<Kal_Feiertage>("Kal_Feiertage")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Kal_Feiertages_Eintraege> Kal_Feiertages_Eintraege
        {
            get { return _kal_Feiertages_Eintraege  ?? (_kal_Feiertages_Eintraege = CreateObjectSet<Kal_Feiertages_Eintraege>("Kal_Feiertages_Eintraege")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<BONUS_FACTOR> BONUS_FACTOR
        {
            get { return _bONUS_FACTOR  ?? (_bONUS_FACTOR = CreateObjectSet<BONUS_FACTOR>("BONUS_FACTOR")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<PLANDATA_GANT> PLANDATA_GANT
        {
            get { return _pLANDATA_GANT  ?? (_pLANDATA_GANT = CreateObjectSet<PLANDATA_GANT>("PLANDATA_GANT")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Kal_Standarttage> Kal_Standarttage
        {
            get { return _kal_Standarttage  ?? (_kal_Standarttage = CreateObjectSet<Kal_Standarttage>("Kal_Standarttage")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Kal_AusnahmetageAT> Kal_AusnahmetageAT
        {
            get { return _kal_AusnahmetageAT  ?? (_kal_AusnahmetageAT = CreateObjectSet<Kal_AusnahmetageAT>("Kal_AusnahmetageAT")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Kal_Ausnahmetage> Kal_Ausnahmetage
        {
            get { return _kal_Ausnahmetage  ?? (_kal_Ausnahmetage = CreateObjectSet<Kal_Ausnahmetage>("Kal_Ausnahmetage")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<CUSTOMER> CUSTOMER
        {
            get { return _cUSTOMER  ?? (_cUSTOMER = CreateObjectSet<CUSTOMER>("CUSTOMER")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Commision> Commision
        {
            get { return _commision  ?? (_commision = CreateObjectSet<Commision>("Commision")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<AZModell_Schedule> AZModell_Schedule
        {
            get { return _aZModell_Schedule  ?? (_aZModell_Schedule = CreateObjectSet<AZModell_Schedule>("AZModell_Schedule")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Component> Component
        {
            get { return _component  ?? (_component = CreateObjectSet<Component>("Component")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Mapping_Plandata_Component> Mapping_Plandata_Component
        {
            get { return _mapping_Plandata_Component  ?? (_mapping_Plandata_Component = CreateObjectSet<Mapping_Plandata_Component>("Mapping_Plandata_Component")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Mapping_DefOrderStep_Component> Mapping_DefOrderStep_Component
        {
            get { return _mapping_DefOrderStep_Component  ?? (_mapping_DefOrderStep_Component = CreateObjectSet<Mapping_DefOrderStep_Component>("Mapping_DefOrderStep_Component")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<BS_Consumption> BS_Consumption
        {
            get { return _bS_Consumption  ?? (_bS_Consumption = CreateObjectSet<BS_Consumption>("BS_Consumption")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<AZModell_Change> AZModell_Change
        {
            get { return _aZModell_Change  ?? (_aZModell_Change = CreateObjectSet<AZModell_Change>("AZModell_Change")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<BS> BS
        {
            get { return _bS  ?? (_bS = CreateObjectSet<BS>("BS")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<BS_User> BS_User
        {
            get { return _bS_User  ?? (_bS_User = CreateObjectSet<BS_User>("BS_User")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Mapping_DefOrderStep_Component_Out> Mapping_DefOrderStep_Component_Out
        {
            get { return _mapping_DefOrderStep_Component_Out  ?? (_mapping_DefOrderStep_Component_Out = CreateObjectSet<Mapping_DefOrderStep_Component_Out>("Mapping_DefOrderStep_Component_Out")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Mapping_Plandata_Component_Out> Mapping_Plandata_Component_Out
        {
            get { return _mapping_Plandata_Component_Out  ?? (_mapping_Plandata_Component_Out = CreateObjectSet<Mapping_Plandata_Component_Out>("Mapping_Plandata_Component_Out")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Container> Container
        {
            get { return _container  ?? (_container = CreateObjectSet<Container>("Container")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<ContainerContent> ContainerContent
        {
            get { return _containerContent  ?? (_containerContent = CreateObjectSet<ContainerContent>("ContainerContent")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<ContainerLocation> ContainerLocation
        {
            get { return _containerLocation  ?? (_containerLocation = CreateObjectSet<ContainerLocation>("ContainerLocation")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<ContainerType> ContainerType
        {
            get { return _containerType  ?? (_containerType = CreateObjectSet<ContainerType>("ContainerType")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<ContainerCapacity> ContainerCapacity
        {
            get { return _containerCapacity  ?? (_containerCapacity = CreateObjectSet<ContainerCapacity>("ContainerCapacity")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<TAKT_EINHEIT> TAKT_EINHEIT
        {
            get { return _tAKT_EINHEIT  ?? (_tAKT_EINHEIT = CreateObjectSet<TAKT_EINHEIT>("TAKT_EINHEIT")); }
        }

        #endregion

        #region IEntityValidation

        /// <summary>
        /// Implement IEntityValidation's validateForDelete which validates objects before deleting using dynamic type inference instead of reflection.
        /// </summary>
        /// <returns>
        /// ValidationResult with validation-status and a messages-list which describes entity-specific validation-information
        /// </returns>
        public ValidationResult validateForDelete(object entity)
        {
            var validationResult = new ValidationResult();
            RENRILIO.Service.BAPI.Utilities.TypeSwitch.Do(entity,
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Benutzer>(x => validationResult = validateForDeleteUser(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Benutzergruppe>(x => validationResult = validateForDeleteUserGroup(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<CUSTOMER>(x => validationResult = validateForDeleteCustomer(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Abteilung>(x => validationResult = validateForDeleteDepartment(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<ErrorTab>(x => validationResult = validateForDeleteErrorTab(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<BREAKREASONGROUPS>(x => validationResult = validateForDeleteBreakReasonGroup(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<BREAKREASONS>(x => validationResult = validateForDeleteBreakReason(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Material>(x => validationResult = validateForDeleteMaterial(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<MaterialDia>(x => validationResult = validateForDefault(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<DefForeignPart>(x => validationResult = validateForDefault(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Artikel>(x => validationResult = validateForDefault(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<CounterClasses>(x => validationResult = validateForDefault(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<MASCHINE>(x => validationResult = validateForDefault(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Arbeitsgang>(x => validationResult = validateForDefault(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<BDEWORKSTATION>(x => validationResult = validateForDefault(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<QSHeader>(x => validationResult = validateForDefault(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<QSInstruction>(x => validationResult = validateForDefault(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<MesswertGruppe>(x => validationResult = validateForDefault(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<MesswertBeschreibung>(x => validationResult = validateForDeleteMeasurementDescription(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<MesswertDefinition>(x => validationResult = validateForDeleteMeasurement(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Commision>(x => validationResult = validateForDeleteOrder(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<BDEPLANDATA>(x => validationResult = validateForDeleteOrderOrderStep(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<AllPlanGroups>(x => validationResult = validateForDeletePlanGroup(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<PlanGroup>(x => validationResult = validateForDeletePlanWorkstation(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Kal_Modelle>(x => validationResult = validateForDeleteWorkingHourModel(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Kal_Feiertages_Eintraege>(x => validationResult = validateForDeleteHoliday(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Kal_Standarttage>(x => validationResult = validateForDeleteDefaultDay(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Kal_AusnahmetageAT>(x => validationResult = validateForDeleteExceptionWorkDay(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<BS>(x => validationResult = validateForDeleteAccountingRecord(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<BS_User>(x => validationResult = validateForDeleteUserAccountingRecord(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Component>(x => validationResult = validateForDeleteComponent(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Mapping_Plandata_Component>(x => validationResult = validateForDeleteOrderOrderStepComponent(x)),
             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Default(() => validationResult = validateForDefault(entity))
            );
            
            return validationResult;
        }

        /// <summary>
        /// Validates User-object for deleting.
        /// </summary>
        /// <returns>
        /// ValidationResult with validation-status and a messages-list which describes entity-specific validation-information
        /// </returns>
        ValidationResult validateForDeleteUser(Benutzer entity)
        {
            var validationResult = new ValidationResult();

            var quantityOfAllocatedBookings = 0;
            quantityOfAllocatedBookings = MDEDATA_USER.Where(m => m.USERID == entity.USERID).Count();

            if (quantityOfAllocatedBookings > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("B201", "Dieser Benutzer kann nicht gelöscht werden, da bereits Daten für diesen Benutzer erfasst wurden."));
            }

            return validationResult;
        }

        /// <summary>
        /// Validates UserGroup-object for deleting.
        /// </summary>
        /// <returns>
        /// ValidationResult with validation-status and a messages-list which describes entity-specific validation-information
        /// </returns>
        ValidationResult validateForDeleteUserGroup(Benutzergruppe entity)
        {
            var validationResult = new ValidationResult();

            var quantityOfUsers = 0;
            quantityOfUsers = Zuordnung_Benutzer_Benutzergruppe.Where(uug => uug.ID_Benutzergruppe == entity.ID).Count();

            if (quantityOfUsers > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("BG201", "Dieser Benutzergruppe ist mind. ein Benutzer zugeordnet und kann daher nicht gelöscht werden."));
            }

            return validationResult;
        }

         /// <summary>
        /// Validates Customer-object for deleting.
        /// </summary>
        /// <returns>
        /// ValidationResult with validation-status and a messages-list which describes entity-specific validation-information
        /// </returns>
        ValidationResult validateForDeleteCustomer(CUSTOMER entity)
        {
            var validationResult = new ValidationResult();

            var quantityOfAssociatedCommisions = 0;
            quantityOfAssociatedCommisions = Commision.Where(c => c.CUSTUMERNUM == entity.CUSTUMERNUM).Count();

            if (quantityOfAssociatedCommisions > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("C201", "Dieser Kunde ist mind. einem Auftrag zugeordnet und kann daher nicht gelöscht werden."));
            }

            return validationResult;
        }

        /// <summary>
        /// Validates Department-object for deleting.
        /// </summary>
        /// <returns>
        /// ValidationResult with validation-status and a messages-list which describes entity-specific validation-information
        /// </returns>
        ValidationResult validateForDeleteDepartment(Abteilung entity)
        {
            var validationResult = new ValidationResult();
            
            var isSubDepartment = entity.Unterabteilung != null ? Convert.ToBoolean(entity.Unterabteilung) : false;

            if(isSubDepartment)
            {
                var quantityOfAssociatedWorkstations = 0;
                quantityOfAssociatedWorkstations = (from ws in WORKSTATION
                    where ws.SubDevision_ID == entity.ID
                    select ws).Count();

                if (quantityOfAssociatedWorkstations > 0)
                {
                    validationResult.IsValidated = false;
                    validationResult.ValidationMessages.Add(new ValidationError("D201", "Diese Abteilung ist mind. einem Arbeitsplatz zugeordnet und kann daher nicht gelöscht werden."));
                }
            }
            else
            {
                var quantityOfAssociatedWorkstations = 0;
                quantityOfAssociatedWorkstations = (from ws in WORKSTATION
                    where ws.Devision_ID == entity.ID
                    select ws).Count();

                if (quantityOfAssociatedWorkstations > 0)
                {
                    validationResult.IsValidated = false;
                    validationResult.ValidationMessages.Add(new ValidationError("D201", "Diese Abteilung ist mind. einem Arbeitsplatz zugeordnet und kann daher nicht gelöscht werden."));
                }
            }

            return validationResult;
        }

        /// <summary>
        /// Validates ErrorTab-object for deleting.
        /// </summary>
        /// <returns>
        /// ValidationResult with validation-status and a messages-list which describes entity-specific validation-information
        /// </returns>
        ValidationResult validateForDeleteErrorTab(ErrorTab entity)
        {
            var validationResult = new ValidationResult();
            
            var quantityOfAssociatedBreakReasons = 0;
            quantityOfAssociatedBreakReasons = (from br in BREAKREASONS
                where br.ErrorNum == entity.Errornum
                select br).Count();

            if (quantityOfAssociatedBreakReasons > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("BR201", "Dieser Unterbrechungsgrund ist mind. einer Unterbrechngsgrundgruppe zugeordnet und kann daher nicht gelöscht werden."));
            }

            return validationResult;
        }
        
        /// <summary>
        /// Validates BreakReasonGroup-object for deleting.
        /// </summary>
        /// <returns>
        /// ValidationResult with validation-status and a messages-list which describes entity-specific validation-information
        /// </returns>
        ValidationResult validateForDeleteBreakReasonGroup(BREAKREASONGROUPS entity)
        {
            var validationResult = new ValidationResult();
            var quantityOfAssociates = 0;
            quantityOfAssociates = (from m in MASCHINE
                where m.BRGROUP == entity.BRGROUP
                select m).Count();

            if (quantityOfAssociates > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("BRG201", "Diese Unterbrechungsgrundgruppe ist mind. einer Maschine zugeordnet und kann daher nicht gelöscht werden."));
            }
            
            quantityOfAssociates = (from u in Benutzer
                where u.BRGROUP == entity.BRGROUP
                select u).Count();

            if (quantityOfAssociates > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("BRG202", "Diese Unterbrechungsgrundgruppe ist mind. einem Benutzer zugeordnet und kann daher nicht gelöscht werden."));
            }

            return validationResult;
        }

        /// <summary>
        /// Validates BreakReason-object for deleting.
        /// </summary>
        /// <returns>
        /// ValidationResult with validation-status and a messages-list which describes entity-specific validation-information
        /// </returns>
        ValidationResult validateForDeleteBreakReason(BREAKREASONS entity)
        {
            var validationResult = new ValidationResult();
            using (RENRILIO.Service.BAPI.Utilities.BAPIConnection connection = new RENRILIO.Service.BAPI.Utilities.BAPIConnection())
            {
                var sqlBenutzerQuery = "SELECT * FROM Benutzer AS b " +
                                        "JOIN MDEDATA AS mde ON b.USERID = mde.USERID " +
                                        "WHERE mde.BREAKREASON = " + Convert.ToString(entity.BRNr)
                                       + " AND b.BRGROUP = " + Convert.ToString(entity.BRGROUP)
                                       + " AND mde.VTTERMNUM = 0";

                DataTable countOfBenutzerBreakreasons = connection.executeDataTable(sqlBenutzerQuery);
                if (countOfBenutzerBreakreasons.Rows.Count > 0)
                {
                    validationResult.IsValidated = false;
                    validationResult.ValidationMessages.Add(new ValidationError("BR202", "Dieser Unterbrechungsgrund kann nicht gelöscht werden, da seine Unterbrechungsgrundgruppe mind. einem Benutzer zugeordnet ist."));
                }

                var sqlMachineQuery = "SELECT * FROM MASCHINE AS m " +
                                        "JOIN WORKSTATION AS ws ON m.MACHINENUM = ws.MACHINENUM " +
                                        "JOIN MDEDATA AS mde ON mde.VTTERMNUM = ws.VTTERMNUM " +
                                        "WHERE mde.BREAKREASON = " + Convert.ToString(entity.BRNr)
                                       + " AND m.BRGROUP = " + Convert.ToString(entity.BRGROUP);

                DataTable countOfMachineBreakreasons = connection.executeDataTable(sqlMachineQuery);
                if (countOfMachineBreakreasons.Rows.Count > 0)
                {
                    validationResult.IsValidated = false;
                    validationResult.ValidationMessages.Add(new ValidationError("BR203", "Dieser Unterbrechungsgrund kann nicht gelöscht werden, da seine Unterbrechungsgrundgruppe mind. einer Machine zugeordnet ist."));
                }
            }

            return validationResult;
        }

        /// <summary>
        /// Validates Material-object for deleting.
        /// </summary>
        /// <returns>
        /// ValidationResult with validation-status and a messages-list which describes entity-specific validation-information
        /// </returns>
        ValidationResult validateForDeleteMaterial(Material entity)
        {
            var validationResult = new ValidationResult();
            var quantityOfAssociates = 0;

            quantityOfAssociates = (from md in MaterialDia
                where md.Counter == entity.Counter
                select md).Count();

            if (quantityOfAssociates > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("M201", "Diese Material besitzt mind. eine Abmessung und kann daher nicht gelöscht werden."));
            }
            
             quantityOfAssociates = (from c in Commision
                where c.Counter == entity.Counter
                select c).Count();

            if (quantityOfAssociates > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("M202", "Dieses Material ist mind. einem Auftrag zugeordnet und kann daher nicht gelöscht werden."));
            }

              quantityOfAssociates = (from a in Artikel
                where a.Counter == entity.Counter
                select a).Count();

            if (quantityOfAssociates > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("M203", "Dieses Material ist mind. einem Artikel zugeordnet und kann daher nicht gelöscht werden."));
            }

            return validationResult;
        }

        #endregion
    }
    
    #endregion
    

}
