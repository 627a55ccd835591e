/*
 * Entity context over one database model that exposes one lazily created ObjectSet per entity set
 * and adds domain rules on top. Every constructor runs Initialize, which turns off proxy creation
 * and hooks materialization. As a result, each loaded self-tracking entity starts out Unchanged,
 * and an entity implementing IPrimaryKeyUpdated gets its entity key stored. Callers hand an entity
 * as object to validateForAdd, validateForModify or validateForDelete, which choose a rule by
 * runtime type and return a ValidationResult of coded German messages. DeleteSubEntities removes
 * dependent rows before the caller removes the entity itself; the resource and category branches
 * first validate the whole subtree and throw ValidationException if any node may not be deleted.
 */
using System.Data.Entity;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System;
using RENRILIO.Service.BAPI.Utilities;
using RENRILIO.Service.BAPI;
namespace RENRILIO.Model.Shared
{
    #region Contexts
    
    /// <summary>
    /// The context serves queries through its ObjectSet properties and also implements
    /// IEntityValidation for the same sets, so every rule query below runs through this same
    /// context instance and its connection rather than a separate one.
    /// </summary>
    public class MData_VollIte_Entities : ITEContext, IEntityValidation
    {
        /// <summary>
        /// The "name=" prefix makes Entity Framework resolve the connection string by this key in
        /// the application configuration file; the parameterless constructor passes the same text
        /// as a literal.
        /// </summary>
        public const string ConnectionString = "name=MData_VollIte_Entities";
        /// <summary>
        /// Must match the entity container of the model; all three constructors pass it as the
        /// default container, which lets CreateObjectSet below use bare entity set names.
        /// </summary>
        public const string ContainerName = "MData_VollIte_Entities";
    
        #region Constructors
    
        /// <summary>
        /// Initializes a new MData_VollIte_Entities object using the connection string found in the 'MData_VollIte_Entities' section of the application configuration file.
        /// </summary>
        public MData_VollIte_Entities() : base("name=MData_VollIte_Entities", "MData_VollIte_Entities")
        {
            // Each constructor calls Initialize, so options and the materialization handler are
            // the same however the context was created.
            Initialize();
        }
    
        /// <summary>
        /// Initialize a new MData_VollIte_Entities object.
        /// </summary>
        public MData_VollIte_Entities(string connectionString) : base(connectionString, "MData_VollIte_Entities")
        {
            Initialize();
        }
    
        /// <summary>
        /// Initialize a new MData_VollIte_Entities object.
        /// </summary>
        public MData_VollIte_Entities(EntityConnection connection) : base(connection, "MData_VollIte_Entities")
        {
            Initialize();
        }
    
        /// <summary>
        /// Must run before the first query so that every object the context materializes passes
        /// through HandleObjectMaterialized.
        /// </summary>
        private void Initialize() 
        {
            // With proxy creation off, loaded objects are instances of the entity classes
            // themselves; CopyEntity's exact GetType comparison depends on that, since a proxy
            // type would not equal typeof(Wartungsintervall).
            this.ContextOptions.ProxyCreationEnabled = false;
            this.ObjectMaterialized += HandleObjectMaterialized;
        }
    
        /// <summary>
        /// Runs once for each entity the context creates from query results, before the caller sees
        /// it.
        /// </summary>
        private void HandleObjectMaterialized(object sender, ObjectMaterializedEventArgs e)
        {
            var objectWithChangeTracker = e.Entity as IObjectWithChangeTracker;
            if (objectWithChangeTracker != null)
            {
                // Remembers the tracking flag so the finally block restores it after
                // MarkAsUnchanged, whatever that call did to it and even if it throws.
                var matChangeTrackingValue = objectWithChangeTracker.ChangeTracker.ChangeTrackingEnabled;
                try
                {
                    // Puts a freshly loaded entity into the Unchanged state so values read from
                    // the store are not treated as pending changes.
                    objectWithChangeTracker.MarkAsUnchanged();
                }
                finally
                {
                    objectWithChangeTracker.ChangeTracker.ChangeTrackingEnabled = matChangeTrackingValue;
                }
                // Runs only after the state reset, on the same entity, and only for entities that
                // have a change tracker.
                this.StoreReferenceKeyValues(objectWithChangeTracker);
            }
    
            // Independent of the change-tracker branch above: an entity may implement either
            // interface, both, or neither.
            var primaryKeyUpdated = e.Entity as IPrimaryKeyUpdated;
            if (primaryKeyUpdated != null)
            {
                // The entity set name looked up for the entity is combined with the entity to
                // build its key, which is then kept on the entity in UniqueKey.
                var esName = getEntitySetName(objectWithChangeTracker);
                primaryKeyUpdated.UniqueKey = CreateEntityKey(esName, primaryKeyUpdated);
            }
        }
    
        #endregion
    
        #region ObjectSet Properties
        
        /// <summary>
        /// Each set is created on first access with CreateObjectSet and cached in its field, so
        /// later accesses on the same context return the same ObjectSet; the string must equal the
        /// entity set name in the model, and every property below follows this pattern.
        /// </summary>
        private ObjectSet<Aufbau_Historie> _aufbau_Historie;
        public ObjectSet<Aufbau_Historie> Aufbau_Historie
        {
            get
            {
                return _aufbau_Historie  ?? (_aufbau_Historie = CreateObjectSet<Aufbau_Historie>("Aufbau_Historie"));
            }
        }
        
        private ObjectSet<Ressource_Menge> _ressource_Menge;
        public ObjectSet<Ressource_Menge> Ressource_Menge
        {
            get
            {
                return _ressource_Menge  ?? (_ressource_Menge = CreateObjectSet<Ressource_Menge>("Ressource_Menge"));
            }
        }
        
        private ObjectSet<Stamm_Finanz> _stamm_Finanz;
        public ObjectSet<Stamm_Finanz> Stamm_Finanz
        {
            get
            {
                return _stamm_Finanz  ?? (_stamm_Finanz = CreateObjectSet<Stamm_Finanz>("Stamm_Finanz"));
            }
        }
        
        private ObjectSet<Stamm_Lagerort> _stamm_Lagerort;
        public ObjectSet<Stamm_Lagerort> Stamm_Lagerort
        {
            get
            {
                return _stamm_Lagerort  ?? (_stamm_Lagerort = CreateObjectSet<Stamm_Lagerort>("Stamm_Lagerort"));
            }
        }
        
        private ObjectSet<Stamm_MaschinenKompatibilitaet> _stamm_MaschinenKompatibilitaet;
        public ObjectSet<Stamm_MaschinenKompatibilitaet> Stamm_MaschinenKompatibilitaet
        {
            get
            {
                return _stamm_MaschinenKompatibilitaet  ?? (_stamm_MaschinenKompatibilitaet = CreateObjectSet<Stamm_MaschinenKompatibilitaet>("Stamm_MaschinenKompatibilitaet"));
            }
        }
        
        private ObjectSet<Stamm_Zeichnung> _stamm_Zeichnung;
        public ObjectSet<Stamm_Zeichnung> Stamm_Zeichnung
        {
            get
            {
                return _stamm_Zeichnung  ?? (_stamm_Zeichnung = CreateObjectSet<Stamm_Zeichnung>("Stamm_Zeichnung"));
            }
        }
        
        /// <summary>
        /// validateForAddResourceType requires a row here whose ID equals the ID_Typenaufbau of the
        /// Typ being saved.
        /// </summary>
        private ObjectSet<Typenaufbau> _typenaufbau;
        public ObjectSet<Typenaufbau> Typenaufbau
        {
            get
            {
                return _typenaufbau  ?? (_typenaufbau = CreateObjectSet<Typenaufbau>("Typenaufbau"));
            }
        }
        
        private ObjectSet<Instandhaltungsauftrag> _instandhaltungsauftrag;
        public ObjectSet<Instandhaltungsauftrag> Instandhaltungsauftrag
        {
            get
            {
                return _instandhaltungsauftrag  ?? (_instandhaltungsauftrag = CreateObjectSet<Instandhaltungsauftrag>("Instandhaltungsauftrag"));
            }
        }
        
        private ObjectSet<InstandhaltungsauftragsStatus> _instandhaltungsauftragsStatus;
        public ObjectSet<InstandhaltungsauftragsStatus> InstandhaltungsauftragsStatus
        {
            get
            {
                return _instandhaltungsauftragsStatus  ?? (_instandhaltungsauftragsStatus = CreateObjectSet<InstandhaltungsauftragsStatus>("InstandhaltungsauftragsStatus"));
            }
        }
        
        private ObjectSet<Instandhaltungsmaßnahme> _instandhaltungsmaßnahme;
        public ObjectSet<Instandhaltungsmaßnahme> Instandhaltungsmaßnahme
        {
            get
            {
                return _instandhaltungsmaßnahme  ?? (_instandhaltungsmaßnahme = CreateObjectSet<Instandhaltungsmaßnahme>("Instandhaltungsmaßnahme"));
            }
        }
        
        private ObjectSet<Wartungsart> _wartungsart;
        public ObjectSet<Wartungsart> Wartungsart
        {
            get
            {
                return _wartungsart  ?? (_wartungsart = CreateObjectSet<Wartungsart>("Wartungsart"));
            }
        }
        
        private ObjectSet<Wartungstyp> _wartungstyp;
        public ObjectSet<Wartungstyp> Wartungstyp
        {
            get
            {
                return _wartungstyp  ?? (_wartungstyp = CreateObjectSet<Wartungstyp>("Wartungstyp"));
            }
        }
        
        private ObjectSet<Typ> _typ;
        public ObjectSet<Typ> Typ
        {
            get
            {
                return _typ  ?? (_typ = CreateObjectSet<Typ>("Typ"));
            }
        }
        
        /// <summary>
        /// validateForDeleteMachineCare counts rows here by ID_Wartung, and
        /// deleteMappingMachineCareResource removes a row's interval and the orders carrying its
        /// ID.
        /// </summary>
        private ObjectSet<Zuordnung_Wartung_Ressource> _zuordnung_Wartung_Ressource;
        public ObjectSet<Zuordnung_Wartung_Ressource> Zuordnung_Wartung_Ressource
        {
            get
            {
                return _zuordnung_Wartung_Ressource  ?? (_zuordnung_Wartung_Ressource = CreateObjectSet<Zuordnung_Wartung_Ressource>("Zuordnung_Wartung_Ressource"));
            }
        }
        
        private ObjectSet<Ressource> _ressource;
        public ObjectSet<Ressource> Ressource
        {
            get
            {
                return _ressource  ?? (_ressource = CreateObjectSet<Ressource>("Ressource"));
            }
        }
        
        private ObjectSet<Ressourcenaufbau> _ressourcenaufbau;
        public ObjectSet<Ressourcenaufbau> Ressourcenaufbau
        {
            get
            {
                return _ressourcenaufbau  ?? (_ressourcenaufbau = CreateObjectSet<Ressourcenaufbau>("Ressourcenaufbau"));
            }
        }
        
        private ObjectSet<Stamm_Dokument> _stamm_Dokument;
        public ObjectSet<Stamm_Dokument> Stamm_Dokument
        {
            get
            {
                return _stamm_Dokument  ?? (_stamm_Dokument = CreateObjectSet<Stamm_Dokument>("Stamm_Dokument"));
            }
        }
        
        private ObjectSet<Wartungsabbildung> _wartungsabbildung;
        public ObjectSet<Wartungsabbildung> Wartungsabbildung
        {
            get
            {
                return _wartungsabbildung  ?? (_wartungsabbildung = CreateObjectSet<Wartungsabbildung>("Wartungsabbildung"));
            }
        }
        
        private ObjectSet<Wartungsdokument> _wartungsdokument;
        public ObjectSet<Wartungsdokument> Wartungsdokument
        {
            get
            {
                return _wartungsdokument  ?? (_wartungsdokument = CreateObjectSet<Wartungsdokument>("Wartungsdokument"));
            }
        }
        
        private ObjectSet<Kategorie> _kategorie;
        public ObjectSet<Kategorie> Kategorie
        {
            get
            {
                return _kategorie  ?? (_kategorie = CreateObjectSet<Kategorie>("Kategorie"));
            }
        }
        
        private ObjectSet<Kategorienaufbau> _kategorienaufbau;
        public ObjectSet<Kategorienaufbau> Kategorienaufbau
        {
            get
            {
                return _kategorienaufbau  ?? (_kategorienaufbau = CreateObjectSet<Kategorienaufbau>("Kategorienaufbau"));
            }
        }
        
        private ObjectSet<Buchungssatz_Produktion> _buchungssatz_Produktion;
        public ObjectSet<Buchungssatz_Produktion> Buchungssatz_Produktion
        {
            get
            {
                return _buchungssatz_Produktion  ?? (_buchungssatz_Produktion = CreateObjectSet<Buchungssatz_Produktion>("Buchungssatz_Produktion"));
            }
        }
        
        private ObjectSet<Buchungssatz_Produktion_Menge> _buchungssatz_Produktion_Menge;
        public ObjectSet<Buchungssatz_Produktion_Menge> Buchungssatz_Produktion_Menge
        {
            get
            {
                return _buchungssatz_Produktion_Menge  ?? (_buchungssatz_Produktion_Menge = CreateObjectSet<Buchungssatz_Produktion_Menge>("Buchungssatz_Produktion_Menge"));
            }
        }
        
        private ObjectSet<Ressource_Laufzeit> _ressource_Laufzeit;
        public ObjectSet<Ressource_Laufzeit> Ressource_Laufzeit
        {
            get
            {
                return _ressource_Laufzeit  ?? (_ressource_Laufzeit = CreateObjectSet<Ressource_Laufzeit>("Ressource_Laufzeit"));
            }
        }
        
        private ObjectSet<Wartungsintervall> _wartungsintervall;
        public ObjectSet<Wartungsintervall> Wartungsintervall
        {
            get
            {
                return _wartungsintervall  ?? (_wartungsintervall = CreateObjectSet<Wartungsintervall>("Wartungsintervall"));
            }
        }
        
        private ObjectSet<Wartungsintervall_Laufzeit> _wartungsintervall_Laufzeit;
        public ObjectSet<Wartungsintervall_Laufzeit> Wartungsintervall_Laufzeit
        {
            get
            {
                return _wartungsintervall_Laufzeit  ?? (_wartungsintervall_Laufzeit = CreateObjectSet<Wartungsintervall_Laufzeit>("Wartungsintervall_Laufzeit"));
            }
        }
        
        private ObjectSet<Wartungsintervall_Takt> _wartungsintervall_Takt;
        public ObjectSet<Wartungsintervall_Takt> Wartungsintervall_Takt
        {
            get
            {
                return _wartungsintervall_Takt  ?? (_wartungsintervall_Takt = CreateObjectSet<Wartungsintervall_Takt>("Wartungsintervall_Takt"));
            }
        }
        
        private ObjectSet<Wartungsintervall_Zeit> _wartungsintervall_Zeit;
        public ObjectSet<Wartungsintervall_Zeit> Wartungsintervall_Zeit
        {
            get
            {
                return _wartungsintervall_Zeit  ?? (_wartungsintervall_Zeit = CreateObjectSet<Wartungsintervall_Zeit>("Wartungsintervall_Zeit"));
            }
        }
        
        private ObjectSet<WORKSTATION> _wORKSTATION;
        public ObjectSet<WORKSTATION> WORKSTATION
        {
            get
            {
                return _wORKSTATION  ?? (_wORKSTATION = CreateObjectSet<WORKSTATION>("WORKSTATION"));
            }
        }
        
        private ObjectSet<Stamm_Laufzeit> _stamm_Laufzeit;
        public ObjectSet<Stamm_Laufzeit> Stamm_Laufzeit
        {
            get
            {
                return _stamm_Laufzeit  ?? (_stamm_Laufzeit = CreateObjectSet<Stamm_Laufzeit>("Stamm_Laufzeit"));
            }
        }
        
        private ObjectSet<InstandhaltungsauftragsTyp> _instandhaltungsauftragsTyp;
        public ObjectSet<InstandhaltungsauftragsTyp> InstandhaltungsauftragsTyp
        {
            get
            {
                return _instandhaltungsauftragsTyp  ?? (_instandhaltungsauftragsTyp = CreateObjectSet<InstandhaltungsauftragsTyp>("InstandhaltungsauftragsTyp"));
            }
        }
        
        private ObjectSet<Wartung> _wartung;
        public ObjectSet<Wartung> Wartung
        {
            get
            {
                return _wartung  ?? (_wartung = CreateObjectSet<Wartung>("Wartung"));
            }
        }
        
        private ObjectSet<Zuordnung_Buchungssatz_Plandata> _zuordnung_Buchungssatz_Plandata;
        public ObjectSet<Zuordnung_Buchungssatz_Plandata> Zuordnung_Buchungssatz_Plandata
        {
            get
            {
                return _zuordnung_Buchungssatz_Plandata  ?? (_zuordnung_Buchungssatz_Plandata = CreateObjectSet<Zuordnung_Buchungssatz_Plandata>("Zuordnung_Buchungssatz_Plandata"));
            }
        }
        
        private ObjectSet<AufbauStatus> _aufbauStatus;
        public ObjectSet<AufbauStatus> AufbauStatus
        {
            get
            {
                return _aufbauStatus  ?? (_aufbauStatus = CreateObjectSet<AufbauStatus>("AufbauStatus"));
            }
        }
        
        /// <summary>
        /// Any row whose ID_Status equals a Status's ID blocks deleting that Status with RS201.
        /// </summary>
        private ObjectSet<Status_Historie> _status_Historie;
        public ObjectSet<Status_Historie> Status_Historie
        {
            get
            {
                return _status_Historie  ?? (_status_Historie = CreateObjectSet<Status_Historie>("Status_Historie"));
            }
        }
        
        private ObjectSet<Instandhaltungspruefung> _instandhaltungspruefung;
        public ObjectSet<Instandhaltungspruefung> Instandhaltungspruefung
        {
            get
            {
                return _instandhaltungspruefung  ?? (_instandhaltungspruefung = CreateObjectSet<Instandhaltungspruefung>("Instandhaltungspruefung"));
            }
        }
        
        private ObjectSet<ErgriffeneMaßnahme> _ergriffeneMaßnahme;
        public ObjectSet<ErgriffeneMaßnahme> ErgriffeneMaßnahme
        {
            get
            {
                return _ergriffeneMaßnahme  ?? (_ergriffeneMaßnahme = CreateObjectSet<ErgriffeneMaßnahme>("ErgriffeneMaßnahme"));
            }
        }
        
        private ObjectSet<Sprachtexte> _sprachtexte;
        public ObjectSet<Sprachtexte> Sprachtexte
        {
            get
            {
                return _sprachtexte  ?? (_sprachtexte = CreateObjectSet<Sprachtexte>("Sprachtexte"));
            }
        }
        
        /// <summary>
        /// Rows are matched by ID_Instandhaltungsmaßnahme and deleted one by one in
        /// deleteMaintenanceHistoryForAction.
        /// </summary>
        private ObjectSet<Instandhaltung_Historie> _instandhaltung_Historie;
        public ObjectSet<Instandhaltung_Historie> Instandhaltung_Historie
        {
            get
            {
                return _instandhaltung_Historie  ?? (_instandhaltung_Historie = CreateObjectSet<Instandhaltung_Historie>("Instandhaltung_Historie"));
            }
        }
        
        private ObjectSet<Zuordnung_Ersatzteil_Instandhaltungsmaßnahme> _zuordnung_Ersatzteil_Instandhaltungsmaßnahme;
        public ObjectSet<Zuordnung_Ersatzteil_Instandhaltungsmaßnahme> Zuordnung_Ersatzteil_Instandhaltungsmaßnahme
        {
            get
            {
                return _zuordnung_Ersatzteil_Instandhaltungsmaßnahme  ?? (_zuordnung_Ersatzteil_Instandhaltungsmaßnahme = CreateObjectSet<Zuordnung_Ersatzteil_Instandhaltungsmaßnahme>("Zuordnung_Ersatzteil_Instandhaltungsmaßnahme"));
            }
        }
        
        private ObjectSet<Stamm_Ersatzteil> _stamm_Ersatzteil;
        public ObjectSet<Stamm_Ersatzteil> Stamm_Ersatzteil
        {
            get
            {
                return _stamm_Ersatzteil  ?? (_stamm_Ersatzteil = CreateObjectSet<Stamm_Ersatzteil>("Stamm_Ersatzteil"));
            }
        }
        
        private ObjectSet<Reparaturtext> _reparaturtext;
        public ObjectSet<Reparaturtext> Reparaturtext
        {
            get
            {
                return _reparaturtext  ?? (_reparaturtext = CreateObjectSet<Reparaturtext>("Reparaturtext"));
            }
        }
        
        private ObjectSet<Stamm_Abbildung> _stamm_Abbildung;
        public ObjectSet<Stamm_Abbildung> Stamm_Abbildung
        {
            get
            {
                return _stamm_Abbildung  ?? (_stamm_Abbildung = CreateObjectSet<Stamm_Abbildung>("Stamm_Abbildung"));
            }
        }
        
        /// <summary>
        /// Besides the name check, validateForAddResourceState reads the highest ID in this set to
        /// number a new Status that arrives with ID 0.
        /// </summary>
        private ObjectSet<Status> _status;
        public ObjectSet<Status> Status
        {
            get
            {
                return _status  ?? (_status = CreateObjectSet<Status>("Status"));
            }
        }
        
        /// <summary>
        /// PLANDATA is the only type for which rejectPropertyChanges reverts anything.
        /// </summary>
        private ObjectSet<PLANDATA> _pLANDATA;
        public ObjectSet<PLANDATA> PLANDATA
        {
            get
            {
                return _pLANDATA  ?? (_pLANDATA = CreateObjectSet<PLANDATA>("PLANDATA"));
            }
        }
        
        private ObjectSet<Wartungsschritt> _wartungsschritt;
        public ObjectSet<Wartungsschritt> Wartungsschritt
        {
            get
            {
                return _wartungsschritt  ?? (_wartungsschritt = CreateObjectSet<Wartungsschritt>("Wartungsschritt"));
            }
        }
        
        private ObjectSet<Mapping_DefOrderStep_Ressource> _mapping_DefOrderStep_Ressource;
        public ObjectSet<Mapping_DefOrderStep_Ressource> Mapping_DefOrderStep_Ressource
        {
            get
            {
                return _mapping_DefOrderStep_Ressource  ?? (_mapping_DefOrderStep_Ressource = CreateObjectSet<Mapping_DefOrderStep_Ressource>("Mapping_DefOrderStep_Ressource"));
            }
        }
        
        private ObjectSet<CommunicationConfigWartung> _communicationConfigWartung;
        public ObjectSet<CommunicationConfigWartung> CommunicationConfigWartung
        {
            get
            {
                return _communicationConfigWartung  ?? (_communicationConfigWartung = CreateObjectSet<CommunicationConfigWartung>("CommunicationConfigWartung"));
            }
        }
        
        private ObjectSet<ChosenResourceSetup> _chosenResourceSetup;
        public ObjectSet<ChosenResourceSetup> ChosenResourceSetup
        {
            get
            {
                return _chosenResourceSetup  ?? (_chosenResourceSetup = CreateObjectSet<ChosenResourceSetup>("ChosenResourceSetup"));
            }
        }
        #endregion
        /// <summary>
        /// Dispatches on the runtime type through TypeSwitch; the lambda of the matching case
        /// replaces validationResult with that rule's result. A type without a case, for example
        /// Wartungsschritt here, goes to validateForDefault and passes with message VR101.
        /// </summary>
        public ValidationResult validateForAdd(object entity)
        {
            var validationResult = new ValidationResult();
    
            TypeSwitch.Do(entity,
                TypeSwitch.Case<Wartung>(x =>
                    {
                        validationResult = this.validateForAddMachineCare(x);
                    }),
                TypeSwitch.Case<Wartungsart>(x =>
                    {
                        validationResult = this.validateForAddMachineCareKind(x);
                    }),
                TypeSwitch.Case<Typ>(x =>
                    {
                        validationResult = this.validateForAddResourceType(x);
                    }),
                TypeSwitch.Case<Status>(x =>
                    {
                        validationResult = this.validateForAddResourceState(x);
                    }),
                TypeSwitch.Case<Kategorie>(x =>
                    {
                        validationResult = this.validateForAddResourceCategory(x);
                    }),
                TypeSwitch.Case<Ressource>(x =>
                    {
                        validationResult = this.validateForAddResource(x);
                    }),
                TypeSwitch.Case<Instandhaltungspruefung>(x =>
                    {
                        validationResult = this.validateForAddMaintenanceControl(x);
                    }),
                TypeSwitch.Case<Reparaturtext>(x =>
                   {
                       validationResult = this.validateForAddRepairText(x);
                   }),
                TypeSwitch.Default(() =>
                {
                    validationResult = this.validateForDefault();
                }));
            return validationResult;
        }
        /// <summary>
        /// Explicitly sets IsValidated to true, so an entity type with no rule is accepted; the
        /// VR101 message ("no validation rule present") travels along with a passing result and is
        /// informational only.
        /// </summary>
        private ValidationResult validateForDefault()
        {
            var validation = new ValidationResult();
            validation.IsValidated = true;
            validation.ValidationMessages.Add(new ValidationError("VR101", "Keine Validierungsregel vorhanden!"));
            return validation;
        }
        /// <summary>
        /// Counts rows of the query from getQueryWithoutEntity whose Name equals the entity's; any
        /// hit yields MC101. Rules like this one only ever set IsValidated to false, so a pass
        /// keeps whatever value a new ValidationResult starts with. The same rule serves both add
        /// and modify.
        /// </summary>
        private ValidationResult validateForAddMachineCare(Wartung entity)
        {
            var validation = new ValidationResult();
            int count = 0;
            ObjectQuery<Wartung> queryWithoutEntity = getQueryWithoutEntity(this.Wartung, entity);
            // The Name comparison is translated to SQL, so whether two names differing only in
            // case collide depends on the database collation.
            count = queryWithoutEntity.Count(w => w.Name == entity.Name);
            if (count > 0)
            {
                validation.IsValidated = false;
                validation.ValidationMessages.Add(new ValidationError("MC101", "Eine Wartung mit diesem Namen ist bereits vorhanden."));
            }
            return validation;
        }
        /// <summary>
        /// Same uniqueness rule for Wartungsart names, reported as MCK101; also used by
        /// validateForModify.
        /// </summary>
        private ValidationResult validateForAddMachineCareKind(Wartungsart entity)
        {
            var validation = new ValidationResult();
            int count = 0;
            ObjectQuery<Wartungsart> queryWithoutEntity = getQueryWithoutEntity(this.Wartungsart, entity);
            count = queryWithoutEntity.Count(wa => wa.Name == entity.Name);
            if (count > 0)
            {
                validation.IsValidated = false;
                validation.ValidationMessages.Add(new ValidationError("MCK101", "Eine Wartungsart mit demselben Namen ist bereits vorhanden."));
            }
    
            return validation;
        }
        /// <summary>
        /// Two independent checks, and both may fail at once. Example: a duplicate name plus an
        /// ID_Typenaufbau that matches no Typenaufbau row gives RET101 and RET002 in the same
        /// result.
        /// </summary>
        private ValidationResult validateForAddResourceType(Typ entity)
        {
            var validation = new ValidationResult();
            int count = 0;
            ObjectQuery<Typ> queryWithoutEntity = getQueryWithoutEntity(this.Typ, entity);
            count = queryWithoutEntity.Count(t => t.Name == entity.Name);
            if (count > 0)
            {
                validation.IsValidated = false;
                validation.ValidationMessages.Add(new ValidationError("RET101", "Eine Ressourcentyp mit demselben Namen ist bereits vorhanden."));
            }
    
            // An ID_Typenaufbau of 0 passes only if a Typenaufbau row with ID 0 actually exists.
            count = Typenaufbau.Where(ta => ta.ID == entity.ID_Typenaufbau).Count();
            if(count == 0)
            {
                validation.IsValidated = false;
                validation.ValidationMessages.Add(new ValidationError("RET002", "Typenaufbau ist ungültig!"));
            }
    
            return validation;
        }
        /// <summary>
        /// Besides the RS101 name check, this rule assigns an ID to a Status that arrives with ID
        /// 0; because validateForModify calls it too, the assignment can also happen on modify.
        /// </summary>
        private ValidationResult validateForAddResourceState(Status entity)
        {
            var validation = new ValidationResult();
            int count = 0;
            ObjectQuery<Status> queryWithoutEntity = getQueryWithoutEntity(this.Status, entity);
            count = queryWithoutEntity.Count(s => s.Name == entity.Name);
            if (count > 0)
            {
                validation.IsValidated = false;
                validation.ValidationMessages.Add(new ValidationError("RS101", "Ein Ressourcenstatus mit demselben Namen ist bereits vorhanden."));
            }
    
            // The ID is written even when the name check above has already failed, so the caller's
            // entity is changed regardless of the result.
            if (entity.ID == 0)
            {
                int max = Status.Select(s => s.ID).Max();
                // New IDs never go below 100. Example: highest stored ID 57 gives 100; highest
                // stored ID 120 gives 121.
                entity.ID = max < 100 ? 100 : max + 1;
            }
    
            return validation;
        }
        /// <summary>
        /// Uniqueness of Kategorie names, reported as RC101; also used on modify.
        /// </summary>
        private ValidationResult validateForAddResourceCategory(Kategorie entity)
        {
            var validation = new ValidationResult();
            int count = 0;
            ObjectQuery<Kategorie> queryWithoutEntity = getQueryWithoutEntity(this.Kategorie, entity);
            count = queryWithoutEntity.Count(k => k.Name == entity.Name);
            if (count > 0)
            {
                validation.IsValidated = false;
                validation.ValidationMessages.Add(new ValidationError("RC101", "Eine Ressourcenkategorie mit demselben Namen ist bereits vorhanden."));
            }
    
            return validation;
        }
        /// <summary>
        /// Both Nummer and Name must be unique. The same queryWithoutEntity is composed twice, each
        /// Count sends its own query, and both failures are reported together as R101 and R102.
        /// </summary>
        private ValidationResult validateForAddResource(Ressource entity)
        {
            var validation = new ValidationResult();
            int count = 0;
            ObjectQuery<Ressource> queryWithoutEntity = getQueryWithoutEntity(this.Ressource, entity);
            count = queryWithoutEntity.Where(r => r.Nummer == entity.Nummer).Count();
            if (count > 0)
            {
                validation.IsValidated = false;
                validation.ValidationMessages.Add(new ValidationError("R101", "Eine Ressource mit derselben Nummer ist bereits vorhanden."));
            }
    
            count = queryWithoutEntity.Where(r => r.Name == entity.Name).Count();
            if (count > 0)
            {
                validation.IsValidated = false;
                validation.ValidationMessages.Add(new ValidationError("R102", "Eine Ressource mit demselben Namen ist bereits vorhanden."));
            }
    
            return validation;
        }
        /// <summary>
        /// Sends no query: only an ID_Instandhaltungsauftrag of 0 is rejected (MCO101), and a
        /// nonzero ID passes whether or not such an order exists.
        /// </summary>
        private ValidationResult validateForAddMaintenanceControl(Instandhaltungspruefung entity)
        {
            var validation = new ValidationResult();
            if(entity.ID_Instandhaltungsauftrag == 0)
            {
                validation.IsValidated = false;
                validation.ValidationMessages.Add(new ValidationError("MCO101", "Die Instandhaltungsprüfung enthält keine gültige InstandhaltungsauftragsID"));
            }
            return validation;
        }
        /// <summary>
        /// The count runs over the whole Reparaturtext set by Kurzbeschreibung; any match gives
        /// RT103.
        /// </summary>
        private ValidationResult validateForAddRepairText(Reparaturtext entity)
        {
            var validation = new ValidationResult();
            int count = 0;
            ObjectQuery<Reparaturtext> queryWithoutEntity = getQueryWithoutEntity(this.Reparaturtext, entity);
            count = this.Reparaturtext.Where(rt => rt.Kurzbeschreibung == entity.Kurzbeschreibung).Count();
            if (count > 0)
            {
                validation.IsValidated = false;
                validation.ValidationMessages.Add(new ValidationError("RT103", "Ein Reparaturtext mit der gleichen Kurzbeschreibung ist bereits vorhanden."));
            }
            return validation;
        }
        /// <summary>
        /// Compares the exact runtime type, so only a Wartungsintervall is copied and every other
        /// type, subclasses included, returns null; a null argument throws on GetType.
        /// </summary>
        public IObjectWithChangeTracker CopyEntity(object entity)
        {
            Type entityType = entity.GetType();
            if(typeof(Wartungsintervall) == entityType)
                return CopyMachineCareInterval(entity as Wartungsintervall);
    
            return null;
        }
        /// <summary>
        /// Builds a new, unattached Wartungsintervall carrying the original's settings; no ID is
        /// copied, so the clone keeps its own default key, and the sub-interval objects are fresh
        /// instances too.
        /// </summary>
        private IObjectWithChangeTracker CopyMachineCareInterval(Wartungsintervall orignalEntity)
        {
            Wartungsintervall cloneEntity = new Wartungsintervall();
    
            cloneEntity.ID_Typ = orignalEntity.ID_Typ;
            cloneEntity.Zyklisch = orignalEntity.Zyklisch;
            cloneEntity.Intervall = orignalEntity.Intervall;
            cloneEntity.VorschauIntervall = orignalEntity.VorschauIntervall;
            cloneEntity.KeineAngaben = orignalEntity.KeineAngaben;
            cloneEntity.calculateIntervalByLastTarget = orignalEntity.calculateIntervalByLastTarget;
            
            // At most one sub-interval kind is cloned, tested in the order Takt, Laufzeit, Zeit.
            // If the original had several, only the first one found is copied; if all three are
            // null, the clone has none.
            if(orignalEntity.Wartungsintervall_Takt != null)
            {
                Wartungsintervall_Takt clonedElement = new Wartungsintervall_Takt();
                clonedElement.NurTaktSignal = orignalEntity.Wartungsintervall_Takt.NurTaktSignal;
                clonedElement.AlleZaehlerklassen = orignalEntity.Wartungsintervall_Takt.AlleZaehlerklassen;
                cloneEntity.Wartungsintervall_Takt = clonedElement;
            }
            else if(orignalEntity.Wartungsintervall_Laufzeit != null)
            {
                // The Laufzeit variant copies no fields, only the fact that such a sub-interval
                // exists.
                Wartungsintervall_Laufzeit clonedElement = new Wartungsintervall_Laufzeit();
                cloneEntity.Wartungsintervall_Laufzeit = clonedElement;
            }
            else if(orignalEntity.Wartungsintervall_Zeit != null)
            {
                // Every Zeit field is copied one by one; nothing is shared with the original
                // object.
                Wartungsintervall_Zeit clonedElement = new Wartungsintervall_Zeit();
                clonedElement.ID_Wochentag = orignalEntity.Wartungsintervall_Zeit.ID_Wochentag;
                clonedElement.Wert_Datum = orignalEntity.Wartungsintervall_Zeit.Wert_Datum;
                clonedElement.Wert_Tag = orignalEntity.Wartungsintervall_Zeit.Wert_Tag;
                clonedElement.Wert_Monat = orignalEntity.Wartungsintervall_Zeit.Wert_Monat;
                clonedElement.InklusiveSamstag = orignalEntity.Wartungsintervall_Zeit.InklusiveSamstag;
                clonedElement.InklusiveSonntag = orignalEntity.Wartungsintervall_Zeit.InklusiveSonntag;
                clonedElement.ID_IntervallEinheit = orignalEntity.Wartungsintervall_Zeit.ID_IntervallEinheit;
                cloneEntity.Wartungsintervall_Zeit = clonedElement;
            }
            
            return cloneEntity;
        }
        /// <summary>
        /// Same dispatch as validateForAdd but with the delete rules. Wartungsintervall,
        /// Instandhaltungsauftrag, Instandhaltungsmaßnahme and Instandhaltung_Historie have no case
        /// here, so the cascade in DeleteSubEntities always gets a passing default result for them.
        /// </summary>
        public ValidationResult validateForDelete(object entity)
        {
            var validationResult = new ValidationResult();
    
            TypeSwitch.Do(entity,
                TypeSwitch.Case<Wartung>(x =>
                    {
                        validationResult = this.validateForDeleteMachineCare(x);
                    }),
                 TypeSwitch.Case<Wartungsschritt>(x =>
                    {
                        validationResult = this.validateForDeleteMachineCareStep(x);
                    }),
                TypeSwitch.Case<Wartungsart>(x =>
                    {
                        validationResult = this.validateForDeleteMachineCareKind(x);
                    }),
                TypeSwitch.Case<Typ>(x =>
                    {
                        validationResult = this.validateForDeleteResourceType(x);
                    }),
                TypeSwitch.Case<Status>(x =>
                    {
                        validationResult = this.validateForDeleteResourceState(x);
                    }),
                TypeSwitch.Case<Kategorie>(x =>
                    {
                        validationResult = this.validateForDeleteResourceCategory(x);
                    }),
                TypeSwitch.Case<Ressource>(x =>
                    {
                        validationResult = this.validateForDeleteResource(x);
                    }),
                TypeSwitch.Case<Reparaturtext>(x =>
                    {
                        validationResult = this.validateForDeleteRepairText(x);
                    }),
                TypeSwitch.Default(() =>
                {
                    validationResult = this.validateForDefault();
                }));
    
            return validationResult;
        }
        /// <summary>
        /// Blocks deletion (MC201) while any Zuordnung_Wartung_Ressource row carries this Wartung's
        /// ID.
        /// </summary>
        private ValidationResult validateForDeleteMachineCare(Wartung entity)
        {
            var validation = new ValidationResult();
            int count = 0;
            count = Zuordnung_Wartung_Ressource.Where(zwr => zwr.ID_Wartung == entity.ID).Count();
            
            if (count > 0) {
                validation.IsValidated = false;
                validation.ValidationMessages.Add(new ValidationError("MC201", "Diese Wartung ist mind. einer Ressource zugeordnet und kann daher nicht gelöscht werden."));
            }
            
            return validation;
        }
        /// <summary>
        /// Blocks deletion (MCS201) while any Instandhaltungsmaßnahme refers to this step by
        /// ID_Wartungsschritt.
        /// </summary>
        private ValidationResult validateForDeleteMachineCareStep(Wartungsschritt entity)
        {
            var validation = new ValidationResult();
            int count = 0;
            count = Instandhaltungsmaßnahme.Where(im => im.ID_Wartungsschritt == entity.ID).Count();
            
            if (count > 0) {
                validation.IsValidated = false;
                validation.ValidationMessages.Add(new ValidationError("MCS201", "Dieser Wartungsschritt ist mind. einer Instandhaltungsmaßnahme zugeordnet und kann daher nicht gelöscht werden."));
            }
            
            return validation;
        }
        /// <summary>
        /// Blocks deletion (MCK201) while any Wartung refers to this kind through ID_Art.
        /// </summary>
        private ValidationResult validateForDeleteMachineCareKind(Wartungsart entity)
        {
            var validation = new ValidationResult();
            int count = 0;
            count = Wartung.Where(w => w.ID_Art == entity.ID).Count();
    
            if (count > 0)
            {
                validation.IsValidated = false;
                validation.ValidationMessages.Add(new ValidationError("MCK201", "Diese Wartungsart ist mind. einer Wartung zugeordnet und kann daher nicht gelöscht werden."));
            }
    
            return validation;
        }
        /// <summary>
        /// Blocks deletion (RET201) while any Ressource refers to this Typ through ID_Typ.
        /// </summary>
        private ValidationResult validateForDeleteResourceType(Typ entity)
        {
            var validation = new ValidationResult();
            int count = 0;
            count = Ressource.Where(r => r.ID_Typ == entity.ID).Count();
    
            if (count > 0)
            {
                validation.IsValidated = false;
                validation.ValidationMessages.Add(new ValidationError("RET201", "Dieser Ressourcentyp ist mind. einer Ressource zugeordnet und kann daher nicht gelöscht werden."));
            }
    
            return validation;
        }
        /// <summary>
        /// Two independent checks that can both fail: the Status appears in Status_Historie
        /// (RS201), and it is flagged as Systemstatus (RS202).
        /// </summary>
        private ValidationResult validateForDeleteResourceState(Status entity)
        {
            var validation = new ValidationResult();
            int count = 0;
            count = Status_Historie.Where(sh => sh.ID_Status == entity.ID).Count();
    
            if (count > 0)
            {
                validation.IsValidated = false;
                validation.ValidationMessages.Add(new ValidationError("RS201", "Dieser Ressourcenstatus ist mind. einer Ressource zugeordnet und kann daher nicht gelöscht werden."));
            }
            if (entity.Systemstatus == true)
            {
                validation.IsValidated = false;
                validation.ValidationMessages.Add(new ValidationError("RS202", "Ein Systemstatus kann nicht gelöscht werden."));
            }
            return validation;
        }
        /// <summary>
        /// Blocks deletion (RC201) while any Ressourcenaufbau row refers to this Kategorie.
        /// </summary>
        private ValidationResult validateForDeleteResourceCategory(Kategorie entity)
        {
            var validation = new ValidationResult();
            int count = 0;
            count = Ressourcenaufbau.Where(ra => ra.ID_Kategorie == entity.ID).Count();
    
            if (count > 0)
            {
                validation.IsValidated = false;
                validation.ValidationMessages.Add(new ValidationError("RC201", "Diese Ressourcenkategorie ist mind. einer Ressource zugeordnet und kann daher nicht gelöscht werden."));
            }
    
            return validation;
        }
        /// <summary>
        /// Reloads the resource by ID with its Buchungssatz_Produktion collection via Include, so
        /// the count comes from the store rather than the caller's object; First throws if no
        /// Ressource with that ID is stored.
        /// </summary>
        private ValidationResult validateForDeleteResource(Ressource entity)
        {
            var validation = new ValidationResult();
            var resource = Ressource.Where(r => r.ID == entity.ID).Include(r => r.Buchungssatz_Produktion).First();
            if (resource.Buchungssatz_Produktion.Count > 0)
            {
                validation.IsValidated = false;
                validation.ValidationMessages.Add(new ValidationError("R201", "Diese Ressource ist mind. einem Buchungssatz zugeordnet und kann daher nicht gelöscht werden."));
            }
            return validation;
        }
        /// <summary>
        /// Blocks deletion (RT201) while any Instandhaltungsmaßnahme refers to this text by
        /// ID_Reparaturtext.
        /// </summary>
        private ValidationResult validateForDeleteRepairText(Reparaturtext entity)
        {
            var validation = new ValidationResult();
            int count = 0;
            count = Instandhaltungsmaßnahme.Where(im => im.ID_Reparaturtext == entity.ID).Count();
    
            if (count > 0)
            {
                validation.IsValidated = false;
                validation.ValidationMessages.Add(new ValidationError("RT201", "Dieser Reparaturtext ist mind. einer Instandhaltungsmaßnahme zugeordnet und kann daher nicht gelöscht werden."));
            }
    
            return validation;
        }
        /// <summary>
        /// Removes the entity's dependents by type and returns the same object cast to
        /// IObjectWithChangeTracker; it never deletes the entity itself, which is left to the
        /// caller. Types without a case are returned untouched, and every removal inside is saved
        /// with its own SaveChanges.
        /// </summary>
        public IObjectWithChangeTracker DeleteSubEntities(object entity)
        {
            TypeSwitch.Do(entity,
                TypeSwitch.Case<Wartung>(x =>
                    {
                        // Works only from the loaded Wartungsintervall navigation; when it is
                        // null, deleteMachineCareInterval does nothing.
                        deleteMachineCareInterval(x.Wartungsintervall);
                    }),
                TypeSwitch.Case<Zuordnung_Wartung_Ressource>(x =>
                    {
                        deleteMappingMachineCareResource(x);
                    }),
                 TypeSwitch.Case<Instandhaltungsauftrag>(x =>
                    {
                        // Orders and measures are handled by ID, so their dependents are found by
                        // querying the store, not through loaded navigations.
                        deleteMaintenanceActions(x.ID);
                    }),
                  TypeSwitch.Case<Instandhaltungsmaßnahme>(x =>
                    {
                        deleteMaintenanceHistoryForAction(x.ID);
                    }),
                TypeSwitch.Case<Ressource>(x =>
                    {
                        // The Ressource and Kategorie branches can throw ValidationException from
                        // subtree validation before anything is deleted.
                        deleteSubResources(x.ID);
                    }),
                TypeSwitch.Case<Kategorie>(x =>
                    {
                        deleteSubResourceCategories(x.ID);
                    }));
            
            return entity as IObjectWithChangeTracker;
        }
        /// <summary>
        /// The check goes through validateForDelete, which has no Wartungsintervall case and so
        /// passes. The interval is marked deleted on its tracker, removed from the context and
        /// saved at once.
        /// </summary>
        private void deleteMachineCareInterval(Wartungsintervall entity)
        {
            try
            {
                if (entity != null)
                {
                    var validation = this.validateForDelete(entity);
    
                    if (validation.IsValidated)
                    {
                        entity.MarkAsDeleted();
                        this.DeleteObject(entity);
                        this.SaveChanges();
                    }
                }
            }
            catch
            {
                // On any failure the context is reloaded through reload, then the same exception
                // is rethrown; a bare throw keeps its original stack trace.
                this.reload();
                throw;
            }
        }
        /// <summary>
        /// Deletes the mapping's interval first, then every order carrying the mapping's ID; the
        /// mapping row itself is left for the caller.
        /// </summary>
        private void deleteMappingMachineCareResource(Zuordnung_Wartung_Ressource entity)
        {
            deleteMachineCareInterval(entity.Wartungsintervall);
            deleteMaintenanceTasks(entity.ID);
        }
        private void deleteMaintenanceTasks(int id_zuordnung_Wartung_Ressource)
        {
            // ToList materializes the orders before the loop, so deleting and saving inside it
            // does not disturb an open query.
            var tasks = this.Instandhaltungsauftrag.Where(task => task.ID_Zuordnung_Wartung_Ressource == id_zuordnung_Wartung_Ressource).ToList();
            foreach (var task in tasks)
            {
                try
                {
                    // Instandhaltungsauftrag has no delete rule, so this check resolves to the
                    // default and passes.
                    var validation = validateForDelete(task);
                    if (validation.IsValidated)
                    {
                        // Children go before the parent. Example: order 5 with measures 11 and 12,
                        // each having two history rows, saves in the order history of 11, measure
                        // 11, history of 12, measure 12, order 5, which is seven separate
                        // SaveChanges calls.
                        DeleteSubEntities(task);
                        task.MarkAsDeleted();
                        this.DeleteObject(task);
                        this.SaveChanges();
                    }
                }
                catch
                {
                    this.reload();
                    throw;
                }
            }
        }
        private void deleteMaintenanceActions(int idMaintenanceTask)
        {
            // Measures are read into a list first for the same reason as the orders above.
            var maintenanceActions = this.Instandhaltungsmaßnahme.Where(action => action.ID_Instandhaltungsauftrag == idMaintenanceTask).ToList();
            foreach (var maintenanceAction in maintenanceActions)
            {
                // Sits outside the try, so a failure while deleting history is handled by
                // deleteMaintenanceHistoryForAction's own reload and rethrow.
                deleteMaintenanceHistoryForAction(maintenanceAction.ID);
                try
                {
                    var validation = validateForDelete(maintenanceAction);
                    if (validation.IsValidated)
                    {
                        maintenanceAction.MarkAsDeleted();
                        this.DeleteObject(maintenanceAction);
                        this.SaveChanges();
                    }
                }
                catch
                {
                    this.reload();
                    throw;
                }
            }
        }
        private void deleteMaintenanceHistoryForAction(int idMaintenanceAction)
        {
            // History rows are deleted individually, each with its own validation and SaveChanges;
            // Instandhaltung_Historie has no delete rule, so the validation passes.
            var maintenanceHistoryList = this.Instandhaltung_Historie.Where(history => history.ID_Instandhaltungsmaßnahme == idMaintenanceAction).ToList();
            foreach (var maintenanceHistory in maintenanceHistoryList)
            {
                try
                {
                    var validation = validateForDelete(maintenanceHistory);
                    if (validation.IsValidated)
                    {
                        maintenanceHistory.MarkAsDeleted();
                        this.DeleteObject(maintenanceHistory);
                        this.SaveChanges();
                    }
                }
                catch
                {
                    this.reload();
                    throw;
                }
            }
        }
        /// <summary>
        /// Deletes every descendant of a resource, deepest first, but not the resource itself. A
        /// resource without a structure entry is skipped. Otherwise the whole subtree is validated
        /// first, so a ValidationException stops the run before the first delete.
        /// </summary>
        private void deleteSubResources(int resourceID)
        {
            if (checkResourcePreConditions(resourceID) == false)
                return;
    
            validateResource(resourceID);
            ResourceStructureData resourceStructureData = new ResourceStructureData(this);
            int resourceStructureID = resourceStructureData.getResourceStructureIdForResource(resourceID);
            // Direct children are the structure rows whose base is this resource's structure ID.
            TrackableCollection<Ressourcenaufbau> resourceStructureList = resourceStructureData.getAllResourceStructuresForBaseID(resourceStructureID);
    
            foreach (Ressourcenaufbau resourceStructure in resourceStructureList)
            {
                // A child with children of its own is handled first by recursion, so its
                // descendants go before it; that recursion validates the child's subtree again.
                if (isResourceLeaf(resourceStructure.ID) == false)
                {
                    deleteSubResources(resourceStructure.ID_Ressource);
                }
                // Each child resource is reloaded through ResourceData, then marked deleted,
                // removed and saved immediately.
                ResourceData resourceData = new ResourceData(this);
                Ressource resource = resourceData.getResource(resourceStructure.ID_Ressource);
                resource.MarkAsDeleted();
                this.DeleteObject(resource);
                this.SaveChanges();
            }
        }
        /// <summary>
        /// A structure ID of -1 is taken as "no structure entry" and stops the cascade; any other
        /// value lets it proceed.
        /// </summary>
        private bool checkResourcePreConditions(int resourceID)
        {
            ResourceStructureData resourceStructureData = new ResourceStructureData(this);
            int resourceStructureID = resourceStructureData.getResourceStructureIdForResource(resourceID);
            return resourceStructureID > -1;
        }
        /// <summary>
        /// Starts the walk with the resource as its own base and throws once with the combined
        /// messages if any node in the subtree fails.
        /// </summary>
        private void validateResource(int resourceID)
        {
            ValidationResult validation = new ValidationResult();
            validation = validateSubResources(resourceID, resourceID, validation);
            if (!validation.IsValidated)
            {
                throw new ValidationException() { Validation = validation };
            }
        }
        /// <summary>
        /// Depth-first walk: validates the node, then recurses into each child of its structure.
        /// One ValidationResult is threaded through and returned, so messages pile up in visiting
        /// order.
        /// </summary>
        private ValidationResult validateSubResources(int baseResourceID, int resourceID, ValidationResult validationResult)
        {
            validationResult = validateResource(baseResourceID, resourceID, validationResult);
            ResourceStructureData resourceStructureData = new ResourceStructureData(this);
            int resourceStructureID = resourceStructureData.getResourceStructureIdForResource(resourceID);
    
            if (resourceStructureID > -1)
            {
                //Mit ToList().ForEach() müssen die Daten zunächst in eine Liste übernommen werden
                //sonst kommt es zu Fehlermeldungen wenn die gelöschten Aufbauten nicht vorhanden sind.
                TrackableCollection<Ressourcenaufbau> resourceStructureList = resourceStructureData.getAllResourceStructuresForBaseID(resourceStructureID);
                // The lambda reassigns the captured validationResult, so each child call continues
                // from the previous child's result.
                resourceStructureList.ToList().ForEach(r => validationResult = validateSubResources(baseResourceID, r.ID_Ressource, validationResult));
            }
            return validationResult;
        }
        /// <summary>
        /// Runs validateForDelete on one resource and turns a failure into summary messages; the
        /// rule's own messages, such as R201, are not copied, only the failed flag. Example: base A
        /// passes and child B fails, so the list is empty; R202 naming A is added, then R203 naming
        /// B. A later failing child C adds only an R203 for C.
        /// </summary>
        private ValidationResult validateResource(int baseResourceID, int resourceID, ValidationResult validationResult)
        {
            ResourceData resourceData = new ResourceData(this);
            Ressource resource = resourceData.getResource(resourceID);
            ValidationResult resourceValidationResult = this.validateForDelete(resource);
    
            if (!resourceValidationResult.IsValidated)
            {
                validationResult.IsValidated = false;
                // When the base itself fails, its R202 is added here, and later failing children
                // find a non-empty list and add only R203 lines.
                if (baseResourceID == resourceID)
                {
                    validationResult.ValidationMessages.Add(new ValidationError("R202", "Ressource \"#1\" konnte nicht gelöscht werden.", resource.Name));
                }
                else
                {
                    if (validationResult.ValidationMessages.Count == 0)
                    {
                        Ressource baseResource = resourceData.getResource(baseResourceID);
                        validationResult.ValidationMessages.Add(new ValidationError("R202", "Ressource \"#1\" konnte nicht gelöscht werden.", baseResource.Name));
                    }
                    validationResult.ValidationMessages.Add(new ValidationError("R203", " - Unterressource \"#1\" konnte nicht gelöscht werden.", resource.Name));
                }
               
            }
    
            return validationResult;
        }
        /// <summary>
        /// A structure ID counts as a leaf when no structure rows use it as their base.
        /// </summary>
        private bool isResourceLeaf(int baseID)
        {
            ResourceStructureData resourceStructureData = new ResourceStructureData(this);
            TrackableCollection<Ressourcenaufbau> subResources = resourceStructureData.getAllResourceStructuresForBaseID(baseID);
            return subResources.Count == 0;
        }
        /// <summary>
        /// Mirror of deleteSubResources for categories: skipped without a structure entry,
        /// validated as a whole tree first, then children deleted deepest first and saved one by
        /// one. The top category itself stays for the caller.
        /// </summary>
        private void deleteSubResourceCategories(int resourceCategoryID)
        {
            if (checkResourceCategoryPreConditions(resourceCategoryID) == false)
                return;
    
            validateResourceCategory(resourceCategoryID);
            ResourceCategoryStructureData resourceCategoryStructureData = new ResourceCategoryStructureData(this);
            int resourceCategoryStructureID = resourceCategoryStructureData.getResourceCategoryStructureIdForResource(resourceCategoryID);
            TrackableCollection<Kategorienaufbau> resourceCategoryStructureList = resourceCategoryStructureData.getAllResourceCategoryStructuresByBaseID(resourceCategoryStructureID);
            foreach (Kategorienaufbau resourceCategoryStructure in resourceCategoryStructureList)
            {
                if (isResourceCategoryLeaf(resourceCategoryStructure.ID) == false)
                {
                    deleteSubResourceCategories(resourceCategoryStructure.ID_Kategorie);
                }
                ResourceCategoryData resourceCategoryData = new ResourceCategoryData(this);
                Kategorie resourceCategory = resourceCategoryData.getResourceCategory(resourceCategoryStructure.ID_Kategorie);
                resourceCategory.MarkAsDeleted();
                this.DeleteObject(resourceCategory);
                this.SaveChanges();
            }
        }
        /// <summary>
        /// Same -1 convention as checkResourcePreConditions, applied to the category structure.
        /// </summary>
        private bool checkResourceCategoryPreConditions(int resourceCategoryID)
        {
            ResourceCategoryStructureData resourceCategoryStructureData = new ResourceCategoryStructureData(this);
            int resourceCategoryStructureID = resourceCategoryStructureData.getResourceCategoryStructureIdForResource(resourceCategoryID);
            return resourceCategoryStructureID > -1;
        }
        /// <summary>
        /// Validates the category and all its descendants with itself as base and throws
        /// ValidationException with the combined result if any fails.
        /// </summary>
        private void validateResourceCategory(int resourceCategoryID)
        {
            ValidationResult validation = new ValidationResult();
            validation = validateSubResourceCategories(resourceCategoryID, resourceCategoryID, validation);
            if (validation.IsValidated == false)
            {
                throw new ValidationException() { Validation = validation };
            }
        }
        /// <summary>
        /// Depth-first walk like validateSubResources, threading one result through all category
        /// nodes.
        /// </summary>
        private ValidationResult validateSubResourceCategories(int baseResourceCategoryID, int resourceCategoryID, ValidationResult validationResult)
        {
            validationResult = validateResourceCategory(baseResourceCategoryID, resourceCategoryID, validationResult);
            ResourceCategoryStructureData resourceCategoryStructureData = new ResourceCategoryStructureData(this);
            int resourceCategoryStructureID = resourceCategoryStructureData.getResourceCategoryStructureIdForResource(resourceCategoryID);
            if (resourceCategoryStructureID > -1)
            {
                //Mit ToList().ForEach() müssen die Daten zunächst in eine Liste übernommen werden
                //sonst kommt es zu Fehlermeldungen wenn die gelöschten Aufbauten nicht vorhanden sind.
                TrackableCollection<Kategorienaufbau> resourceCategoryStructureList = resourceCategoryStructureData.getAllResourceCategoryStructuresByBaseID(resourceCategoryStructureID);
                // Reassigning inside the lambda carries each child's result into the next call.
                resourceCategoryStructureList.ToList().ForEach(r => validationResult = validateSubResourceCategories(baseResourceCategoryID, r.ID_Kategorie, validationResult));
            }
            return validationResult;
        }
        /// <summary>
        /// Same message scheme as for resources, using RC202 for the base and RC203 for failing
        /// sub-categories. The RC201 text of the underlying rule is not copied into the result.
        /// </summary>
        private ValidationResult validateResourceCategory(int baseResourceCategoryID, int resourceCategoryID, ValidationResult validationResult)
        {
            ResourceCategoryData resourceCategoryData = new ResourceCategoryData(this);
            Kategorie kategorie = resourceCategoryData.getResourceCategory(resourceCategoryID);
            ValidationResult resourceCategoryValidationResult = this.validateForDelete(kategorie);
            if (resourceCategoryValidationResult.IsValidated == false)
            {
                validationResult.IsValidated = false;
                if (baseResourceCategoryID == resourceCategoryID)
                {
                    validationResult.ValidationMessages.Add(new ValidationError("RC202", "Ressourcenkategorie \"#1\" konnte nicht gelöscht werden.", kategorie.Name));
                }
                else
                {
                    if (validationResult.ValidationMessages.Count == 0)
                    {
                        Kategorie baseResourceCategory = resourceCategoryData.getResourceCategory(baseResourceCategoryID);
                        validationResult.ValidationMessages.Add(new ValidationError("RC202", "Ressourcenkategorie \"#1\" konnte nicht gelöscht werden.", baseResourceCategory.Name));
                    }
                    validationResult.ValidationMessages.Add(new ValidationError("RC203", " - Unterressourcenkategorie \"#1\" konnte nicht gelöscht werden.", kategorie.Name));
                }
            }
    
            return validationResult;
        }
        /// <summary>
        /// A category structure ID counts as a leaf when no structure rows name it as their base.
        /// </summary>
        private bool isResourceCategoryLeaf(int baseID)
        {
            ResourceCategoryStructureData resourceCategoryStructureData = new ResourceCategoryStructureData(this);
            TrackableCollection<Kategorienaufbau> subResourceCategories = resourceCategoryStructureData.getAllResourceCategoryStructuresByBaseID(baseID);
            return subResourceCategories.Count == 0;
        }
        /// <summary>
        /// Fetches the tracked state entry by the key built from setName and entity before
        /// dispatching. ObjectStateManager.GetObjectStateEntry throws if no entry exists, even for
        /// types with no case; only PLANDATA then has anything reverted.
        /// </summary>
        public void rejectPropertyChanges(string setName, object entity)
        {
            var entryToUpdate = this.ObjectStateManager.GetObjectStateEntry(this.CreateEntityKey(setName, entity));
            TypeSwitch.Do(entity,
                TypeSwitch.Case<PLANDATA>(x =>
                {
                    this.rejectPropertyForBDEPlandata(entryToUpdate);
                }));
        }
        /// <summary>
        /// RejectPropertyChanges resets each named property to its original value, so a later
        /// SaveChanges leaves these three columns unchanged while other edits on the entity still
        /// go through; the strings must match property names exactly.
        /// </summary>
        private void rejectPropertyForBDEPlandata(ObjectStateEntry entryToUpdate)
        {
            entryToUpdate.RejectPropertyChanges("IDENT");
            entryToUpdate.RejectPropertyChanges("ReworkPieces");
            entryToUpdate.RejectPropertyChanges("ErrPiece");
        }
        /// <summary>
        /// Reuses the add rules for every type except Reparaturtext, which gets a modify-specific
        /// rule; the Status ID assignment therefore also runs on modify.
        /// </summary>
        public ValidationResult validateForModify(object entity)
        {
            var validationResult = new ValidationResult();
            TypeSwitch.Do(entity,
                TypeSwitch.Case<Wartung>(x =>
                    {
                        validationResult = this.validateForAddMachineCare(x);
                    }),
                TypeSwitch.Case<Wartungsart>(x =>
                    {
                        validationResult = this.validateForAddMachineCareKind(x);
                    }),
                TypeSwitch.Case<Typ>(x =>
                    {
                        validationResult = this.validateForAddResourceType(x);
                    }),
                TypeSwitch.Case<Status>(x =>
                    {
                        validationResult = this.validateForAddResourceState(x);
                    }),
                TypeSwitch.Case<Kategorie>(x =>
                {
                    validationResult = this.validateForAddResourceCategory(x);
                }),
                TypeSwitch.Case<Ressource>(x =>
                    {
                        validationResult = this.validateForAddResource(x);
                    }),
                TypeSwitch.Case<Instandhaltungspruefung>(x =>
                    {
                        validationResult = this.validateForAddMaintenanceControl(x);
                    }),
                TypeSwitch.Case<Reparaturtext>(x =>
                {
                    validationResult = this.validateForModifyRepairText(x);
                }),
                TypeSwitch.Default(() =>
                {
                    validationResult = this.validateForDefault();
                })
             );
            return validationResult;
        }
        /// <summary>
        /// Compares the incoming entity with the row returned by getQueryOnlyEntity; First throws
        /// if that query yields nothing. A text referenced by any measure may not change its short
        /// text (RT101) or its long text (RT102). Example: a text used by two measures with both
        /// descriptions edited gets RT101 and RT102.
        /// </summary>
        private ValidationResult validateForModifyRepairText(Reparaturtext entity)
        {
            var validation = new ValidationResult();
            int count = 0;
            var reparaturtext = getQueryOnlyEntity(this.Reparaturtext, entity).First();
            count = 0;
            if (reparaturtext != null)
            {
                count = Instandhaltungsmaßnahme.Where(im => im.ID_Reparaturtext == entity.ID).Count();
                if (count > 0 && reparaturtext.Kurzbeschreibung != entity.Kurzbeschreibung)
                {
                    validation.IsValidated = false;
                    validation.ValidationMessages.Add(new ValidationError("RT101", "Die Kurzbeschreibung kann nicht geändert werden, da dieser Reparaturtext mind. einer Instandhaltungsmaßnahme zugeordnet ist."));
                }
                if (count > 0 && reparaturtext.Langbeschreibung != entity.Langbeschreibung)
                {
                    validation.IsValidated = false;
                    validation.ValidationMessages.Add(new ValidationError("RT102", "Die Langbeschreibung kann nicht geändert werden, da dieser Reparaturtext mind. einer Instandhaltungsmaßnahme zugeordnet ist."));
                }
            }
    
            ObjectQuery<Reparaturtext> queryWithoutEntity = getQueryWithoutEntity(this.Reparaturtext, entity);
            count = 0;
            // Unlike the add rule, this counts over the query from getQueryWithoutEntity; a match
            // still gives RT103 and is reported alongside any RT101 or RT102.
            count = queryWithoutEntity.Where(rt => rt.Kurzbeschreibung == entity.Kurzbeschreibung).Count();
            if (count > 0)
            {
                validation.IsValidated = false;
                validation.ValidationMessages.Add(new ValidationError("RT103", "Ein Reparaturtext mit der gleichen Kurzbeschreibung ist bereits vorhanden."));
            }
            return validation;
        }
    }
    #endregion
    
    
}
