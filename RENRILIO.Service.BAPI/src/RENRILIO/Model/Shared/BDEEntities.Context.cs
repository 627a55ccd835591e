/*
 * Sets up the BDEEntities object context and routes add checks by entity type. Every constructor
 * hands the connection and container name to the base context and then calls Initialize, which
 * turns off proxy creation and hooks HandleObjectMaterialized. That handler resets each loaded
 * self-tracking entity to Unchanged and gives each IPrimaryKeyUpdated entity a UniqueKey.
 * validateForAdd takes any object, picks a handler from its runtime type through TypeSwitch and
 * returns that handler's ValidationResult. Most handlers either count matching rows in the
 * context's sets or pass the entity on to a validateForModify check. Each failed rule sets
 * IsValidated to false and adds a coded German message, so one call can report several failures.
 */
using RENRILIO.Service.BAPI.Utilities;
namespace RENRILIO.Model.Shared
{
    using RENRILIO.Service.BAPI;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Data.Entity;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Infrastructure;
    using System.Linq;
    
    public partial class BDEEntities : ITEContext ,IEntityValidation
    {
        /// <summary>
        /// The "name=" form tells Entity Framework to read the connection string named BDEEntities
        /// from the application configuration.
        /// </summary>
        public const string ConnectionString = "name=BDEEntities";
        /// <summary>
        /// Passed as the container name to the base context by all three constructors, whichever
        /// connection source is used.
        /// </summary>
        public const string ContainerName = "BDEEntities";

        #region Constructors
    
        /// <summary>
        /// Initializes a new BDEEntities object using the connection string found in the 'BDEEntities' section of the application configuration file.
        /// </summary>
        public BDEEntities() : base(ConnectionString, ContainerName)
        {
            // Each constructor ends with Initialize, so proxy creation is off and the materialize
            // handler is attached however the context was built.
            Initialize();
        }
    
        /// <summary>
        /// Initialize a new BDEEntities object.
        /// </summary>
        public BDEEntities(string connectionString) : base(connectionString, ContainerName)
        {
            // The given string replaces the configured connection; the container name stays
            // BDEEntities.
            Initialize();
        }
    
        /// <summary>
        /// Initialize a new BDEEntities object.
        /// </summary>
        public BDEEntities(System.Data.Entity.Core.EntityClient.EntityConnection connection) : base(connection, ContainerName)
        {
            // With an existing EntityConnection the context opens no connection string of its own,
            // and Initialize still runs.
            Initialize();
        }
    
        /// <summary>
        /// Must run before the first query: an entity loaded before the handler is attached would
        /// keep its tracker state and get no UniqueKey.
        /// </summary>
        private void Initialize()
        {
            // Proxy creation is turned off so queries return the plain entity classes, which are
            // the types the TypeSwitch cases and casts in this class test for.
            this.ContextOptions.ProxyCreationEnabled = false;
            // From here on, every entity that a query of this context materializes passes through
            // HandleObjectMaterialized.
            this.ObjectMaterialized += HandleObjectMaterialized;
        }
    
        /// <summary>
        /// Runs once per materialized object. The two casts are independent, so an entity may get
        /// the tracker reset, the UniqueKey, both or neither.
        /// </summary>
        private void HandleObjectMaterialized(object sender, ObjectMaterializedEventArgs e)
        {
            // Freshly loaded self-tracking entities are reset to Unchanged so loading alone never
            // counts as an edit.
            var objectWithChangeTracker = e.Entity as IObjectWithChangeTracker;
            // Objects that do not implement IObjectWithChangeTracker skip the reset and the stored
            // reference keys.
            if (objectWithChangeTracker != null)
            {
                // The current ChangeTrackingEnabled value is saved first and written back in
                // finally, so the entity ends with the setting it had on loading, even if
                // MarkAsUnchanged throws.
                var matChangeTrackingValue = objectWithChangeTracker.ChangeTracker.ChangeTrackingEnabled;
                try
                {
                    objectWithChangeTracker.MarkAsUnchanged();
                }
                finally
                {
                    objectWithChangeTracker.ChangeTracker.ChangeTrackingEnabled = matChangeTrackingValue;
                }
                // Runs after the tracker flag has been restored and only for self-tracking
                // entities.
                this.StoreReferenceKeyValues(objectWithChangeTracker);
            }
    
            // The UniqueKey is rebuilt with the set name of this container, so the duplicate checks
            // (getQueryWithoutEntity) can leave the loaded row out.
            var primaryKeyUpdated = e.Entity as IPrimaryKeyUpdated;
            if (primaryKeyUpdated != null)
            {
                // The set name is resolved from objectWithChangeTracker, the same entity seen
                // through the change-tracker interface, and the key is then built from that set
                // name and the entity.
                var esName = getEntitySetName(objectWithChangeTracker);
                primaryKeyUpdated.UniqueKey = CreateEntityKey(esName, primaryKeyUpdated);
            }
        }
    
        #endregion

        #region Object Set Properties
    
        //Tabelle MDEDATA_14.09.16 geändert von MDEDATA1
        private ObjectSet<MDEDATA> _mDEDATA;
        /// <summary>
        /// Each field backs one entity set of the model; the validators query these sets, for
        /// example MaterialDia and DefForeignPart, by name.
        /// </summary>
        private ObjectSet<MDEDATA_Charge> _mDEDATA_Charge;
        private ObjectSet<MDEDATA_Pieces> _mDEDATA_Pieces;
        private ObjectSet<MDEDATA_USER> _mDEDATA_USER;
        private ObjectSet<BREAKREASONS> _bREAKREASONS;
        private ObjectSet<ErrorTab> _errorTab;
        private ObjectSet<MASCHINE> _mASCHINE;
        /// <summary>
        /// BDEWORKSTATION rows sit in _wORKSTATION; the set queried as WORKSTATION counts
        /// workstations bound to a working hour model.
        /// </summary>
        private ObjectSet<BDEWORKSTATION> _wORKSTATION;
        private ObjectSet<Abteilung> _abteilung;
        /// <summary>
        /// AZModell_Benutzer_Change is one of the seven sets canDeleteWorkingHourModel searches for
        /// a model number before it allows a change.
        /// </summary>
        private ObjectSet<AZModell_Benutzer_Change> _aZModell_Benutzer_Change;
        private ObjectSet<BREAKREASONGROUPS> _bREAKREASONGROUPS;
        /// <summary>
        /// Kal_Modelle holds the working hour models whose in-use state locks their calendar
        /// entries.
        /// </summary>
        private ObjectSet<Kal_Modelle> _kal_Modelle;
        private ObjectSet<Zuordnung_Benutzer_Benutzergruppe> _zuordnung_Benutzer_Benutzergruppe;
        private ObjectSet<Gruppenrecht> _gruppenrecht;
        private ObjectSet<Gruppenkategorie> _gruppenkategorie;
        private ObjectSet<Zuordnung_Benutzergruppe_Gruppenrecht> _zuordnung_Benutzergruppe_Gruppenrecht;
        private ObjectSet<Benutzergruppe> _benutzergruppe;
        private ObjectSet<Material> _material;
        private ObjectSet<MaterialDia> _materialDia;
        private ObjectSet<DefForeignPart> _defForeignPart;
        private ObjectSet<Arbeitsgang> _arbeitsgang;
        private ObjectSet<PartGeo> _partGeo;
        /// <summary>
        /// PlanGroup is counted by its AZModell column in the model lock, next to AllPlanGroups.
        /// </summary>
        private ObjectSet<PlanGroup> _planGroup;
        private ObjectSet<QSHeader> _qSHeader;
        private ObjectSet<Einheit> _einheit;
        private ObjectSet<Erfassungsart> _erfassungsart;
        private ObjectSet<MesswertBeschreibung> _messwertBeschreibung;
        private ObjectSet<MesswertDefinition> _messwertDefinition;
        private ObjectSet<MesswertGruppe> _messwertGruppe;
        private ObjectSet<MesswertTyp> _messwertTyp;
        private ObjectSet<Zuordnung_MesswertDefinition_DefOrderStep> _zuordnung_MesswertDefinition_DefOrderStep;
        /// <summary>
        /// BDEPLANDATA rows sit in _pLANDATA; the component checks read STEPSTATUS from the set
        /// queried as PLANDATA.
        /// </summary>
        private ObjectSet<BDEPLANDATA> _pLANDATA;
        private ObjectSet<Zuordnung_MesswertDefinition_Workstation> _zuordnung_MesswertDefinition_Workstation;
        private ObjectSet<BDEBuchungssatz_Produktion> _buchungssatz_Produktion;
        private ObjectSet<Messung> _messung;
        private ObjectSet<QSInstruction> _qSInstruction;
        private ObjectSet<QSData> _qSData;
        private ObjectSet<MesswertIst> _messwertIst;
        private ObjectSet<MesswertSoll> _messwertSoll;
        private ObjectSet<Parameter> _parameter;
        private ObjectSet<DefOrderStep> _defOrderStep;
        private ObjectSet<Artikel> _artikel;
        private ObjectSet<CounterClasses> _counterClasses;
        private ObjectSet<Benutzer> _benutzer;
        private ObjectSet<Geometrie> _geometrie;
        private ObjectSet<BDEEINHEIT> _bDEEINHEIT;
        private ObjectSet<ForeignPart> _foreignPart;
        private ObjectSet<Logo> _logo;
        private ObjectSet<Spalte> _spalte;
        private ObjectSet<Spaltenkonfiguration> _spaltenkonfiguration;
        private ObjectSet<Tabellen> _tabellen;
        /// <summary>
        /// AllPlanGroups holds the plan groups; PG101 and PG102 check their number and name.
        /// </summary>
        private ObjectSet<AllPlanGroups> _allPlanGroups;
        private ObjectSet<Kal_Feiertage> _kal_Feiertage;
        private ObjectSet<Kal_Feiertages_Eintraege> _kal_Feiertages_Eintraege;
        private ObjectSet<BONUS_FACTOR> _bONUS_FACTOR;
        private ObjectSet<PLANDATA_GANT> _pLANDATA_GANT;
        private ObjectSet<Kal_Standarttage> _kal_Standarttage;
        private ObjectSet<Kal_AusnahmetageAT> _kal_AusnahmetageAT;
        private ObjectSet<Kal_Ausnahmetage> _kal_Ausnahmetage;
        private ObjectSet<CUSTOMER> _cUSTOMER;
        private ObjectSet<Commision> _commision;
        /// <summary>
        /// AZModell_Schedule rows reference a model by ID_Kal_Modelle, which also counts as use of
        /// that model.
        /// </summary>
        private ObjectSet<AZModell_Schedule> _aZModell_Schedule;
        private ObjectSet<Component> _component;
        /// <summary>
        /// Mapping_Plandata_Component rows are checked on add and on modify, with the same
        /// duplicate rule over CallIndex, component and position.
        /// </summary>
        private ObjectSet<Mapping_Plandata_Component> _mapping_Plandata_Component;
        private ObjectSet<Mapping_DefOrderStep_Component> _mapping_DefOrderStep_Component;
        private ObjectSet<BS_Consumption> _bS_Consumption;
        /// <summary>
        /// AZModell_Change is searched by AZModell_Num, the same column name as
        /// AZModell_Benutzer_Change.
        /// </summary>
        private ObjectSet<AZModell_Change> _aZModell_Change;
        private ObjectSet<BS> _bS;
        private ObjectSet<BS_User> _bS_User;
        private ObjectSet<Mapping_DefOrderStep_Component_Out> _mapping_DefOrderStep_Component_Out;
        private ObjectSet<Mapping_Plandata_Component_Out> _mapping_Plandata_Component_Out;
        private ObjectSet<Container> _container;
        private ObjectSet<ContainerContent> _containerContent;
        private ObjectSet<ContainerLocation> _containerLocation;
        private ObjectSet<ContainerType> _containerType;
        /// <summary>
        /// ContainerCapacity rows must be unique over part number, order step, call number and
        /// container type.
        /// </summary>
        private ObjectSet<ContainerCapacity> _containerCapacity;
        private ObjectSet<TAKT_EINHEIT> _tAKT_EINHEIT;

        #endregion

        /// <summary>
        /// Picks the add check that belongs to the runtime type of the entity and returns its
        /// result. A type with no case of its own gets the default result.
        /// </summary>
        public ValidationResult validateForAdd(object entity)
        {
            // This starting result is only returned if no case handler runs, because every handler
            // replaces it with its own result.
            ValidationResult validationResult = new ValidationResult();
            // The case handlers return nothing; each writes into the local validationResult
            // captured by its lambda, and that local is what the method returns.
            RENRILIO.Service.BAPI.Utilities.TypeSwitch.Do(entity,
                RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Benutzer>(c =>
                {
                    // User adds compare against every stored user, without leaving the new entity
                    // out of the query.
                    validationResult = this.validateForAddUser(c);
                }),
                 RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Benutzergruppe>(bg =>
                {
                    // User groups are checked for name only (BG101).
                    validationResult = this.validateForAddUserGroup(bg);
                }),
                 RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<CounterClasses>(cc =>
                 {
                     // Counter classes are checked for number, name and, when set, export
                     // parameter.
                     validationResult = this.validateForAddCounterClass(cc);
                 }),
                 RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Abteilung>(dept =>
                 {
                     // Departments are checked with the same rule as on modify.
                     validationResult = this.validateForAddDepartment(dept);
                 }),
                RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<CUSTOMER>(cust =>
                {
                    validationResult = this.validateForAddCustomer(cust);
                }),
                  RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<ErrorTab>(err =>
                  {
                      validationResult = this.validateForAddError(err);
                  }),
                   RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<BREAKREASONGROUPS>(brgroup =>
                   {
                       // ErrorTab entries above and BREAKREASONGROUPS here both carry number and
                       // name checks, with BR and BRG codes.
                       validationResult = this.validateForAddBreakReasonGroup(brgroup);
                   }),
                   RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<BREAKREASONS>(br =>
                   {
                       validationResult = this.validateForAddBreakReason(br);
                   }),
                   RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Material>(mat =>
                   {
                       // Material and MaterialDia have separate checks: the material through its
                       // modify rule, the dimension through its four-field key.
                       validationResult = this.validateForAddMaterial(mat);
                   }),
                   RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<MaterialDia>(mdia =>
                   {
                       validationResult = this.validateForAddMaterialDia(mdia);
                   }),
                    RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<DefForeignPart>(dfop =>
                    {
                        validationResult = this.validateForAddDefForeignPart(dfop);
                    }),
                     RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<DefOrderStep>(dfor =>
                     {
                         // Article order steps (DefOrderStep) reuse their modify check.
                         validationResult = this.validateForAddDefOrderStep(dfor);
                     }),
                     RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Artikel>(art =>
                      {
                          validationResult = this.validateForAddArtikel(art);
                      }),
                       RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Zuordnung_MesswertDefinition_DefOrderStep>(zrlt =>
                       {
                           // Maps a measurement definition to an article order step; the check
                           // covers all five key fields.
                           validationResult = this.validateForZuordnung(zrlt);
                       }),
                        RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<MASCHINE>(maschine =>
                       {
                           validationResult = this.validateForAddMachine(maschine);
                       }),
                        RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Arbeitsgang>(ag =>
                        {
                            // Arbeitsgang entries get their own number and name checks (OS101,
                            // OS102).
                            validationResult = this.validateForAddArbeitsgang(ag);
                        }),
                        RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Zuordnung_MesswertDefinition_Workstation>(zmw =>
                        {
                            validationResult = this.validateForAddZuordnungMesswertDefinitionWorkstation(zmw);
                        }),
                        RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<BDEWORKSTATION>(bdew =>
                        {
                            // Workstations (BDEWORKSTATION) reuse the modify check for
                            // workstations.
                            validationResult = this.validateForBdeWorkstation(bdew);
                        }),
                         RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<QSHeader>(qs =>
                         {
                             validationResult = this.validateForQSHeader(qs);
                         }),

                          RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<QSInstruction>(ins =>
                         {
                             // A QS instruction fails when its SachNr has no QS header.
                             validationResult = this.validateForQSInstruction(ins);
                         }),

                          RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<MesswertGruppe>(grp =>
                         {
                             validationResult = this.validateForMesswertGruppe(grp);
                         }),
                           RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<MesswertBeschreibung>(desc =>
                         {
                             validationResult = this.validateForMesswertBeschreibung(desc);
                         }),
                           RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<MesswertDefinition>(def =>
                         {
                             // Measurement definitions are checked as a pair of description and
                             // type.
                             validationResult = this.validateForMeasuringPointDefinition(def);
                         }),
                            RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Commision>(com =>
                        {
                            validationResult = this.validateForCommission(com);
                        }),
                              RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<BDEPLANDATA>(pd =>
                            {
                                // Planning rows reuse the order and order step checks of the
                                // modify path.
                                validationResult = this.validateForPlandaten(pd);
                            }),
                              RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<AllPlanGroups>(pgrp =>
                            {
                                // AllPlanGroups rows are plan groups, while PlanGroup rows below
                                // are plan workstations; each type has its own handler.
                                validationResult = this.validateForPlangroup(pgrp);
                            }),
                              RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<PlanGroup>(pg =>
                            {
                                validationResult = this.validateForPlanWorkstation(pg);
                            }),
                            RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Kal_Modelle>(km =>
                            {
                                // Calendar models have no rule of their own and share the default
                                // result.
                                validationResult = this.validateForDefault();
                            }),
                            RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Kal_Feiertages_Eintraege>(ket =>
                            {
                                // Public holiday, custom day and special day entries all add the
                                // WHM102 model lock to their own checks.
                                validationResult = this.validateForKalenderPublicHoliday(ket);
                            }),
                             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Kal_Standarttage>(kst =>
                            {
                                // Custom days have no duplicate check, only the lock of their
                                // model.
                                validationResult = this.validateForKalenderCustomDay(kst);
                            }),
                              RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Kal_AusnahmetageAT>(kat =>
                            {
                                validationResult = this.validateForKalenderSpecialDay(kat);
                            }),
                              RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Parameter>(param =>
                            {
                                // Parameters are unique per pair of Sektor and Eintrag.
                                validationResult = this.validateForParameter(param);
                            }),
                               RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Component>(com =>
                            {
                                validationResult = this.validateForComponent(com);
                            }),
                              RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Mapping_DefOrderStep_Component>(com =>
                            {
                                validationResult = this.validateForMapping_DefOrderStep_Component(com);
                            }),
                              RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Mapping_Plandata_Component>(com =>
                            {
                                // This add check blocks on a started order step with MPC101, where
                                // the modify check uses MPC102.
                                validationResult = this.validateForMapping_Plandata_Component(com);
                            }),
                                RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<Container>(con =>
                            {
                                validationResult = this.validateForContainer(con);
                            }),
                               RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<ContainerCapacity>(cac =>
                            {
                                // Container and ContainerCapacity adds reuse their modify checks,
                                // which already leave out the row's own ID.
                                validationResult = this.validateForContainerCapacity(cac);
                            }),
                             RENRILIO.Service.BAPI.Utilities.TypeSwitch.Default(() =>
                            {
                                // Any type not listed above lands here, so it is accepted with the
                                // VR101 note instead of being rejected.
                                validationResult = this.validateForDefault();
                            }));
            // Holds the result of the handler that ran, or the starting result when none did.
            return validationResult;
        }
        /// <summary>
        /// The record passes (IsValidated is true) but still carries the VR101 message, so callers
        /// can tell that no rule checked it. A message list that is not empty does not by itself
        /// mean failure.
        /// </summary>
        private ValidationResult validateForDefault()
        {
            // The collection initializer calls Add on the ValidationMessages list the constructor
            // created; it does not assign a new list.
            ValidationResult validationResult = new ValidationResult()
            {
                IsValidated = true,
                ValidationMessages = { new ValidationError("VR101", "Keine Validierungsregel vorhanden!") }
            };
            // A new result is built on every call, so callers can add messages to it without
            // touching another caller's result.
            return validationResult;
        }

        /// <summary>
        /// Delete-Variante von validateForDefault: die Entität wird nicht geprüft, das Ergebnis
        /// ist dasselbe (gültig, mit VR101).
        /// </summary>
        private ValidationResult validateForDefault(object entity)
        {
            // The entity is not read; any argument, null included, gives the same VR101 result.
            return validateForDefault();
        }

     

        /// <summary>
        /// Both checks always run, so a single user can come back with both B101 and B106.
        /// </summary>
        private ValidationResult validateForAddUser(Benutzer entity)
        {
            // For example, a new user with a stored user number and a stored last and first name
            // returns both B101 and B106 with IsValidated false.
            ValidationResult validationResult = new ValidationResult();
        
            // One counter is reused for both queries; each Count() runs its own database query.
            var count = 0;
            // The user number is compared against every stored user. Any match, even one, counts
            // as a duplicate.
            count = Benutzer.Where(b => b.UserKey == entity.UserKey).Count();
            // Even one row with this user number is a duplicate; the number check ignores names.
            if (count > 0)
            {
                validationResult.IsValidated = false;
                // IsValidated is set to false but the method does not return, so the name check
                // below still runs.
                validationResult.ValidationMessages.Add(new ValidationError("B101", "Ein Benutzer mit derselben Benutzernummer ist bereits vorhanden."));
            }

            //gleiche Vor- und Nachnamen müssen in der UI angepasst werden
            count = Benutzer.Where(b => b.USERNAME == entity.USERNAME && (b.USERFIRSTNAME == entity.USERFIRSTNAME || (string.IsNullOrEmpty(b.USERFIRSTNAME) & string.IsNullOrEmpty(entity.USERFIRSTNAME)))).Count();
            // Matches when last names are equal and first names are equal or both null or empty. A
            // stored null first name and a new empty one count as the same person; a set first
            // name and an empty one do not.
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("B106", "Ein Benutzer mit demselben Vor- und Nachnamen ist bereits vorhanden."));
            }

            return validationResult;
        }

     

        /// <summary>
        /// One name check only; a group with a new name passes with no message.
        /// </summary>
        private ValidationResult validateForAddUserGroup(Benutzergruppe entity)
        {
            // Only the failure path changes this result; a passing group gets it back as
            // constructed.
            ValidationResult validationResult = new ValidationResult();
            int count = 0;
            // Duplicates are counted in the set returned for this entity rather than in the whole
            // Benutzergruppe set.
            var query = this.getQueryWithoutEntity<Benutzergruppe>(this.Benutzergruppe, entity);
            // Names are compared with ==. Whether the case of letters matters depends on how the
            // database compares strings, not on this code.
            count = query.Where(bg => bg.Name == entity.Name).Count();
            // Even one other group with the same name gives BG101.
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("BG101", "Eine Benutzergruppe mit dem gleichen Namen ist bereits vorhanden."));
            }

            return validationResult;

        }

     
     
        /// <summary>
        /// All three checks run against the same query, and the messages build up. One counter
        /// class can therefore fail with CC101, CC102 and CC104 together.
        /// </summary>
        private ValidationResult validateForAddCounterClass(CounterClasses entity)
        {
            // The three checks do not stop one another; every failure adds its message.
            ValidationResult validationResult = new ValidationResult();
            int count = 0;
            // The query is built once and reused for the number, name and export parameter checks.
            // Each Count() sends its own query to the database.
            var query = this.getQueryWithoutEntity<CounterClasses>(this.CounterClasses, entity);
            // The number compared is the ID; a match among the other counter classes gives CC101.
            count=  query.Where(cc => cc.ID == entity.ID).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("CC101", "Eine Zählerklasse mit der gleichen Nummer ist bereits vorhanden."));
            }

             // The name check runs even when the number already failed.
             count = query.Where(cc => cc.Name == entity.Name).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("CC102", "Eine Zählerklasse mit dem gleichen Namen ist bereits vorhanden."));
            }

            // The export parameter only has to be unique when one is set. Any number of counter
            // classes may leave it null or empty without clashing.
            if (!string.IsNullOrEmpty(entity.ExportParameter))
            {
                 // A non-empty value is compared only against stored values. Rows with a null
                 // export parameter never match it.
                 count = query.Where(cc => cc.ExportParameter == entity.ExportParameter).Count();
            // Reached only for a set export parameter, so the count here always comes from the
            // export query and not from the name check above.
            if (count > 0)
                {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("CC104", "Eine Zählerklasse mit dem gleichem Exportparamter ist bereits vorhanden."));
                }
            }
          
            return validationResult;

        }

        #region validateForAdd - Stammdaten

        /// <summary>
        /// Department adds and modifies share one rule set.
        /// </summary>
        private ValidationResult validateForAddDepartment(Abteilung entity)
        {
            // Eine neue Abteilung hat noch keinen Key, die Prüfung beim Ändern läuft daher über alle
            // gespeicherten Abteilungen.
            return validateForModifyDepartment(entity);
        }

        /// <summary>
        /// Number and shortcut are checked one after the other, so one customer can return C101 and
        /// C102 together.
        /// </summary>
        private ValidationResult validateForAddCustomer(CUSTOMER entity)
        {
            ValidationResult validationResult = new ValidationResult();
            int count = 0;
            // Both checks run against this one query for the other customers.
            var query = this.getQueryWithoutEntity<CUSTOMER>(this.CUSTOMER, entity);
            count = query.Where(c => c.CUSTUMERNUM == entity.CUSTUMERNUM).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("C101", "Ein Kunde mit der gleichen Nummer ist bereits vorhanden."));
            }

            // The shortcut check runs whatever the number check found.
            count = query.Where(c => c.ShortCut == entity.ShortCut).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("C102", "Ein Kunde mit dem gleichen Kürzel ist bereits vorhanden."));
            }

            return validationResult;
        }

        /// <summary>
        /// ErrorTab holds the break reasons themselves (number and text), so its checks use the
        /// BR codes of the break reasons.
        /// </summary>
        private ValidationResult validateForAddError(ErrorTab entity)
        {
            // Number (Errornum) and text (ErrorText) are each checked on their own.
            ValidationResult validationResult = new ValidationResult();
            int count = 0;
            var query = this.getQueryWithoutEntity<ErrorTab>(this.ErrorTab, entity);
            // A number match among the other break reasons gives BR101.
            count = query.Where(err => err.Errornum == entity.Errornum).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("BR101", "Ein Unterbrechungsgrund mit der gleichen Nummer ist bereits vorhanden."));
            }

            // A text match gives BR102, also when the number was new.
            count = query.Where(err => err.ErrorText == entity.ErrorText).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("BR102", "Ein Unterbrechungsgrund mit dem gleichen Namen ist bereits vorhanden."));
            }

            return validationResult;
        }

        /// <summary>
        /// Break reason groups follow the same pattern as ErrorTab: number BRGROUP and name
        /// UGG_Namen checked on their own.
        /// </summary>
        private ValidationResult validateForAddBreakReasonGroup(BREAKREASONGROUPS entity)
        {
            ValidationResult validationResult = new ValidationResult();
            int count = 0;
            var query = this.getQueryWithoutEntity<BREAKREASONGROUPS>(this.BREAKREASONGROUPS, entity);
            // A group number that already exists gives BRG101.
            count = query.Where(brg => brg.BRGROUP == entity.BRGROUP).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("BRG101", "Eine Unterbrechungsgrundgruppe mit der gleichen Nummer ist bereits vorhanden."));
            }

            // The name UGG_Namen is checked in a separate query and may add BRG102 as well.
            count = query.Where(brg => brg.UGG_Namen == entity.UGG_Namen).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("BRG102", "Eine Unterbrechungsgrundgruppe mit dem gleichen Namen ist bereits vorhanden."));
            }

            return validationResult;
        }

        private ValidationResult validateForAddBreakReason(BREAKREASONS entity)
        {
            // Nummer und Unterbrechungsgrund müssen innerhalb der Gruppe eindeutig sein, wie beim Ändern.
            return validateForModifyBreakReason(entity);
        }

        /// <summary>
        /// Material adds go through the modify check unchanged.
        /// </summary>
        private ValidationResult validateForAddMaterial(Material entity)
        {
            return validateForModifyMaterial(entity);
        }

        /// <summary>
        /// A dimension is identified by the material and all three values together.
        /// </summary>
        private ValidationResult validateForAddMaterialDia(MaterialDia entity)
        {
            // The whole MaterialDia set is searched; no row is left out.
            ValidationResult validationResult = new ValidationResult();
            int count = 0;
            // For example, a row with the same Counter, Diameter 20, Length 100 and Thickness 2
            // gives MDI101, while Thickness 3 passes.
            count = MaterialDia.Where(md => md.Counter == entity.Counter && md.Diameter == entity.Diameter && md.Length == entity.Length && md.Thickness == entity.Thickness).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("MDI101", "Eine Abmessung mit den gleichen Werten ist für dieses Material bereits vorhanden."));
            }

            return validationResult;
        }

        /// <summary>
        /// Uniqueness covers the pair of article number and foreign part number.
        /// </summary>
        private ValidationResult validateForAddDefForeignPart(DefForeignPart entity)
        {
            ValidationResult validationResult = new ValidationResult();
            int count = 0;
            // The same foreign part number may still be mapped to another PARTNUM.
            count = DefForeignPart.Where(dfp => dfp.PARTNUM == entity.PARTNUM && dfp.Foreignpartnum == entity.Foreignpartnum).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("DFP101", "Ein Fremdteil mit der gleichen Nummer ist diesem Artikel bereits zugeordnet."));
            }

            return validationResult;
        }

        /// <summary>
        /// Article order steps use the modify rules for adds as well.
        /// </summary>
        private ValidationResult validateForAddDefOrderStep(DefOrderStep entity)
        {
            return validateForModifyDefOrderStep(entity);
        }

        private ValidationResult validateForAddArtikel(Artikel entity)
        {
            // Gleiche Regeln wie beim Ändern: Nummer eindeutig, Material und Abmessungen gültig.
            return validateForModifyArticle(entity);
        }

        /// <summary>
        /// A measurement may be mapped to an article order step only once per measurement group.
        /// </summary>
        private ValidationResult validateForZuordnung(Zuordnung_MesswertDefinition_DefOrderStep entity)
        {
            ValidationResult validationResult = new ValidationResult();
            int count = 0;
            // Differs from an existing mapping if any of measurement, part number, order step,
            // call number or measurement group differs.
            count = Zuordnung_MesswertDefinition_DefOrderStep.Where(z => z.ID_MesswertDefinition == entity.ID_MesswertDefinition && z.PartNum == entity.PartNum && z.OrderStep == entity.OrderStep && z.CallNum == entity.CallNum && z.ID_MesswertGruppe == entity.ID_MesswertGruppe).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("MDOS101", "Dieser Messwert ist dem Arbeitsgang bereits zugeordnet."));
            }

            return validationResult;
        }

        /// <summary>
        /// The method name is written with a lower-case f, validateforModifyMachine, as it stands.
        /// </summary>
        private ValidationResult validateForAddMachine(MASCHINE entity)
        {
            // Ein neuer Datensatz hat keine Key-Änderung, es laufen also nur die Prüfungen auf Nummer und Name.
            return validateforModifyMachine(entity);
        }

        /// <summary>
        /// Only the number and name checks of validateForModifyOrderStep; a new order step has no
        /// stored row to compare with.
        /// </summary>
        private ValidationResult validateForAddArbeitsgang(Arbeitsgang entity)
        {
            // Both checks can fail together, giving OS101 and OS102.
            ValidationResult validationResult = new ValidationResult();
            int count = 0;
            // Both queries share the set returned for this entity.
            var query = this.getQueryWithoutEntity<Arbeitsgang>(this.Arbeitsgang, entity);
            // The order step number must not already exist among the other order steps.
            count = query.Where(a => a.ORDERSTEP == entity.ORDERSTEP).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("OS101", "Ein Arbeitsgang mit der gleichen Nummer ist bereits vorhanden."));
            }

            // The step name is checked whatever the number check found.
            count = query.Where(a => a.STEPNAME == entity.STEPNAME).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("OS102", "Ein Arbeitsgang mit dem gleichen Namen ist bereits vorhanden."));
            }

            return validationResult;
        }

        /// <summary>
        /// A measurement may be mapped to a workstation only once per measurement group.
        /// </summary>
        private ValidationResult validateForAddZuordnungMesswertDefinitionWorkstation(Zuordnung_MesswertDefinition_Workstation entity)
        {
            ValidationResult validationResult = new ValidationResult();
            int count = 0;
            // Workstations are matched by VTTermNum; the same measurement in another group or on
            // another terminal passes.
            count = Zuordnung_MesswertDefinition_Workstation.Where(z => z.ID_MesswertDefinition == entity.ID_MesswertDefinition && z.VTTermNum == entity.VTTermNum && z.ID_MesswertGruppe == entity.ID_MesswertGruppe).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("MDWS101", "Dieser Messwert ist dem Arbeitsplatz bereits zugeordnet."));
            }

            return validationResult;
        }

        /// <summary>
        /// Workstation adds take the modify result unchanged.
        /// </summary>
        private ValidationResult validateForBdeWorkstation(BDEWORKSTATION entity)
        {
            return validateForModifyWorkstation(entity);
        }

        #endregion

        #region validateForAdd - Qualität und Messwerte

        /// <summary>
        /// The whole QSHeader set is searched; any header with the same SachNr gives QAH101.
        /// </summary>
        private ValidationResult validateForQSHeader(QSHeader entity)
        {
            ValidationResult validationResult = new ValidationResult();
            int count = 0;
            // Only SachNr is compared; no other field takes part.
            count = QSHeader.Where(qh => qh.SachNr == entity.SachNr).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("QAH101", "Ein Prüfauftrag mit der gleichen Sachnummer ist bereits vorhanden."));
            }

            return validationResult;
        }

        /// <summary>
        /// Unlike the duplicate checks, this one fails when no matching row exists.
        /// </summary>
        private ValidationResult validateForQSInstruction(QSInstruction entity)
        {
            ValidationResult validationResult = new ValidationResult();
            int count = 0;
            // Prüfe ob der Prüfauftrag vorhanden ist
            count = QSHeader.Where(qh => qh.SachNr == entity.SachNr).Count();
            // Zero headers with this SachNr means the instruction has no parent and gets QAI101;
            // one or more headers pass.
            if (count == 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("QAI101", "Für diese Prüfanweisung ist keine Sachnummer vorhanden."));
            }

            return validationResult;
        }

        /// <summary>
        /// Measurement groups reuse their modify check.
        /// </summary>
        private ValidationResult validateForMesswertGruppe(MesswertGruppe entity)
        {
            return validateForModifyMesswertGroup(entity);
        }

        /// <summary>
        /// Descriptions are unique by name among the other descriptions.
        /// </summary>
        private ValidationResult validateForMesswertBeschreibung(MesswertBeschreibung entity)
        {
            ValidationResult validationResult = new ValidationResult();
            int count = 0;
            var query = this.getQueryWithoutEntity<MesswertBeschreibung>(this.MesswertBeschreibung, entity);
            // A name match among the other descriptions gives MB101.
            count = query.Where(mb => mb.Name == entity.Name).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("MB101", "Eine Messwertbeschreibung mit dem gleichen Namen ist bereits vorhanden."));
            }

            return validationResult;
        }

        /// <summary>
        /// A measurement is the pair of description and measurement type, so the same pair may be
        /// defined only once.
        /// </summary>
        private ValidationResult validateForMeasuringPointDefinition(MesswertDefinition entity)
        {
            // The check is run against the set returned for this entity.
            ValidationResult validationResult = new ValidationResult();
            int count = 0;
            var query = this.getQueryWithoutEntity<MesswertDefinition>(this.MesswertDefinition, entity);
            // Both IDs must match for MD101; the same description with a different type passes.
            count = query.Where(md => md.ID_MesswertBeschreibung == entity.ID_MesswertBeschreibung && md.ID_MesswertTyp == entity.ID_MesswertTyp).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("MD101", "Ein Messwert mit der gleichen Messwertbeschreibung und dem gleichen Messwerttyp ist bereits vorhanden."));
            }

            return validationResult;
        }

        #endregion

        #region validateForAdd - Plandaten

        /// <summary>
        /// Commissions reuse their modify check.
        /// </summary>
        private ValidationResult validateForCommission(Commision entity)
        {
            return validateForModifyCommission(entity);
        }

        private ValidationResult validateForPlandaten(BDEPLANDATA entity)
        {
            // Auftrag, Arbeitsgang, Eindeutigkeit und Sachnummer werden wie beim Ändern geprüft.
            return validateForModifyOrderOrderStep(entity);
        }

        /// <summary>
        /// Plan group number (PlanGroupID) and name (Bezeichnung) are checked on their own, so both
        /// messages may appear.
        /// </summary>
        private ValidationResult validateForPlangroup(AllPlanGroups entity)
        {
            ValidationResult validationResult = new ValidationResult();
            int count = 0;
            var query = this.getQueryWithoutEntity<AllPlanGroups>(this.AllPlanGroups, entity);
            // A plan group number that already exists gives PG101.
            count = query.Where(pg => pg.PlanGroupID == entity.PlanGroupID).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("PG101", "Eine Plangruppe mit der gleichen Nummer ist bereits vorhanden."));
            }

            // The name check runs in its own query, whatever PG101 found.
            count = query.Where(pg => pg.Bezeichnung == entity.Bezeichnung).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("PG102", "Eine Plangruppe mit dem gleichen Namen ist bereits vorhanden."));
            }

            return validationResult;
        }

        /// <summary>
        /// PlanGroup holds the plan workstations, so the plan workstation rules apply.
        /// </summary>
        private ValidationResult validateForPlanWorkstation(PlanGroup entity)
        {
            // The result is passed back unchanged.
            return validateForModifyPlanWorkstation(entity);
        }

        /// <summary>
        /// Adding a holiday changes the model, so the in-use rule of the delete checks applies here
        /// too (WHM102).
        /// </summary>
        private ValidationResult validateForKalenderPublicHoliday(Kal_Feiertages_Eintraege entity)
        {
            // Checks the holiday for duplicates first and then the model lock.
            ValidationResult validationResult = new ValidationResult();
            int count = 0;
            // A holiday may be assigned once per model; the same holiday in another model passes.
            count = Kal_Feiertages_Eintraege.Where(ket => ket.ID_Model == entity.ID_Model && ket.ID_Feiertage == entity.ID_Feiertage).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("HD101", "Dieser Feiertag ist dem Arbeitszeitmodell bereits zugeordnet."));
            }

            // Runs whether or not HD101 was found, so one add can return HD101 and WHM102. Up to
            // seven count queries run here.
            if (!canDeleteWorkingHourModel(entity.ID_Model))
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("WHM102", "Dieses Arbeitszeitmodell ist mind. einem Arbeitsplatz, einem Benutzer, einer Plangruppe oder einem Planarbeitsplatz zugeordnet und kann daher nicht geändert werden."));
            }

            return validationResult;
        }

        /// <summary>
        /// A custom day for a model with any reference is always rejected; there is no other rule.
        /// </summary>
        private ValidationResult validateForKalenderCustomDay(Kal_Standarttage entity)
        {
            ValidationResult validationResult = new ValidationResult();

            // For a model with no references all seven counts are zero and the result is returned
            // unchanged.
            if (!canDeleteWorkingHourModel(entity.ID_Model))
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("WHM102", "Dieses Arbeitszeitmodell ist mind. einem Arbeitsplatz, einem Benutzer, einer Plangruppe oder einem Planarbeitsplatz zugeordnet und kann daher nicht geändert werden."));
            }

            return validationResult;
        }

        /// <summary>
        /// One special day per model and date; the same date in another model passes.
        /// </summary>
        private ValidationResult validateForKalenderSpecialDay(Kal_AusnahmetageAT entity)
        {
            ValidationResult validationResult = new ValidationResult();
            int count = 0;
            // Datum is compared with ==, so only an equal stored value counts as a duplicate.
            count = Kal_AusnahmetageAT.Where(kat => kat.ID_Model == entity.ID_Model && kat.Datum == entity.Datum).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("EWD101", "Für dieses Datum ist bereits ein Ausnahmetag vorhanden."));
            }

            // The lock is checked even when EWD101 was already added.
            if (!canDeleteWorkingHourModel(entity.ID_Model))
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("WHM102", "Dieses Arbeitszeitmodell ist mind. einem Arbeitsplatz, einem Benutzer, einer Plangruppe oder einem Planarbeitsplatz zugeordnet und kann daher nicht geändert werden."));
            }

            return validationResult;
        }

        /// <summary>
        /// Parameters are identified by the pair of Sektor and Eintrag.
        /// </summary>
        private ValidationResult validateForParameter(Parameter entity)
        {
            ValidationResult validationResult = new ValidationResult();
            int count = 0;
            // The same Eintrag in another Sektor passes.
            count = Parameter.Where(p => p.Sektor == entity.Sektor && p.Eintrag == entity.Eintrag).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("PAR101", "Ein Parameter mit gleichem Sektor und Eintrag ist bereits vorhanden."));
            }

            return validationResult;
        }

        #endregion

        #region validateForAdd - Komponenten und Container

        /// <summary>
        /// Number and name are checked on their own, so one component can return CP101 and CP102.
        /// </summary>
        private ValidationResult validateForComponent(Component entity)
        {
            ValidationResult validationResult = new ValidationResult();
            int count = 0;
            // Both queries use the set returned for this entity.
            var query = this.getQueryWithoutEntity<Component>(this.Component, entity);
            count = query.Where(c => c.Number == entity.Number).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("CP101", "Eine Komponente mit der gleichen Nummer ist bereits vorhanden."));
            }

            // The name check runs whatever the number check found.
            count = query.Where(c => c.Name == entity.Name).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("CP102", "Eine Komponente mit dem gleichen Namen ist bereits vorhanden."));
            }

            return validationResult;
        }

        /// <summary>
        /// A component is unique per article order step and position; the same component may
        /// appear at other positions.
        /// </summary>
        private ValidationResult validateForMapping_DefOrderStep_Component(Mapping_DefOrderStep_Component entity)
        {
            // The whole Mapping_DefOrderStep_Component set is searched; no row is left out.
            ValidationResult validationResult = new ValidationResult();
            int count = 0;
            // For example, the same component at position 10 and at position 20 of one order step
            // passes, while a second entry at position 10 gives MDC101.
            count = Mapping_DefOrderStep_Component.Where(mdc => mdc.PartNum == entity.PartNum && mdc.OrderStep == entity.OrderStep && mdc.CallNum == entity.CallNum && mdc.ID_Component == entity.ID_Component && mdc.Position == entity.Position).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("MDC101", "Diese Komponente ist bereits vorhanden."));
            }

            return validationResult;
        }

        /// <summary>
        /// Same rules as validateForModifyPlandataComponent: no new component on an order step that
        /// has already been worked on, and no duplicate per CallIndex and position.
        /// </summary>
        private ValidationResult validateForMapping_Plandata_Component(Mapping_Plandata_Component entity)
        {
            // Both checks run, so a started order step and a duplicate give MPC101 and MPC103
            // together.
            ValidationResult validationResult = new ValidationResult();

            // FirstOrDefault takes the first step with this CALLINDEX; when no step matches, the
            // status check is skipped.
            BDEPLANDATA plandata = this.PLANDATA.Where(p => p.CALLINDEX == entity.CallIndex).FirstOrDefault();
            // STEPSTATUS null or 0 passes; any other value, for example 1, blocks the add.
            if (plandata != null && plandata.STEPSTATUS.HasValue && plandata.STEPSTATUS.Value != 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("MPC101", "Diese Komponente kann nicht hinzugefügt werden, da ihr Arbeitsgang bereits bearbeitet wurde."));
            }

            int count = 0;
            // The whole set is searched here, without getQueryWithoutEntity, unlike the modify
            // check for the same type.
            count = Mapping_Plandata_Component.Where(mpc => mpc.CallIndex == entity.CallIndex && mpc.ID_Component == entity.ID_Component && mpc.Position == entity.Position).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("MPC103", "Diese Komponente ist bereits vorhanden."));
            }

            return validationResult;
        }

        /// <summary>
        /// Code uniqueness is checked by the modify rule, which leaves out the container's own ID.
        /// </summary>
        private ValidationResult validateForContainer(Container entity)
        {
            return validateForModifyContainer(entity);
        }

        /// <summary>
        /// The own row is left out by ID, so only other rows with the same four fields give
        /// CONC101.
        /// </summary>
        private ValidationResult validateForContainerCapacity(ContainerCapacity entity)
        {
            return validateForModifyContainerCapacity(entity);
        }

        #endregion
    }
}
