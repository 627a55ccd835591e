/*
 * Adds lazily created object sets for break reasons, machines, workstations and materials to the
 * BDEEntities context, plus private validators that check an entity before it is saved. Each
 * validator builds a ValidationResult and runs count queries against the context's sets. On each
 * failed rule it marks the result not validated and adds a coded German message, so all failures
 * are reported together instead of stopping at the first. Duplicate checks run on the query from
 * getQueryWithoutEntity, and where a key may change, getQueryOnlyEntity loads the stored row so
 * references to the old value can block the change. The article validator also rewrites some of
 * the entity's own fields and then chains into the material component check.
 */
using System;
using System.Linq;
using System.Data.Entity.Core.Objects;

namespace RENRILIO.Model.Shared
{
    public partial class BDEEntities
    {
        #region Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<BREAKREASONS> BREAKREASONS
        {
            // The set is created on first access and cached in the backing field, so later reads
            // return the same ObjectSet instance.
            get { return _bREAKREASONS  ?? (_bREAKREASONS = CreateObjectSet<BREAKREASONS>("BREAKREASONS")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<MASCHINE> MASCHINE
        {
            get { return _mASCHINE  ?? (_mASCHINE = CreateObjectSet<MASCHINE>("MASCHINE")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<BDEWORKSTATION> WORKSTATION
        {
            // The property is named WORKSTATION, but the entity set it opens is BDEWORKSTATION.
            get { return _wORKSTATION  ?? (_wORKSTATION = CreateObjectSet<BDEWORKSTATION>("BDEWORKSTATION")); }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Material> Material
        {
            get { return _material  ?? (_material = CreateObjectSet<Material>("Material")); }
        }

        #endregion

        #region ValidationMethods - Article

        /// <summary>
        /// Checks the part number for duplicates, then checks the material and dimension fields
        /// against Material and MaterialDia. It writes defaults back into the entity as it goes.
        /// </summary>
        private ValidationResult validateForModifyArticle(Artikel entity)
        {
            ValidationResult result = new ValidationResult();
            int count = 0;

            // Any article with the same PARTNUM in the query from getQueryWithoutEntity counts as
            // a duplicate and yields A101.
            count = this.getQueryWithoutEntity<Artikel>(Artikel, entity).Where(a => a.PARTNUM == entity.PARTNUM).Count();
            if (count > 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("A101", "Ein Artikel mit der gleichen Nummer ist bereits vorhanden."));
            }

            // A null Counter is written back as 0, so the checks below only need to compare
            // against 0.
            entity.Counter = (!entity.Counter.HasValue) ? 0 : entity.Counter;
            // With no counter and no dimensions set, the method returns here, so neither the
            // material checks nor the A105 component check run.
            if ((entity.Counter != 0 || entity.Diameter != null || entity.MatLength != null || entity.Thickness != null) == false)
                return result;

            // A counter without any dimension must name an existing material (A102). It must also
            // have no MaterialDia rows. For example, Counter 5 with two MaterialDia rows for
            // counter 5 yields A104, because such a material needs its dimensions given.
            if (entity.Counter != 0 && entity.Diameter == null && entity.MatLength == null && entity.Thickness == null)
            {
                int mat_count = 0;
                int dia_count = 0;

                mat_count = Material.Where(m => m.Counter == entity.Counter).Count();
                dia_count = MaterialDia.Where(md => md.Counter == entity.Counter).Count();

                if (mat_count < 1)
                {
                    result.IsValidated = false;
                    result.ValidationMessages.Add(new ValidationError("A102", "Material ist ungültig!"));
                }

                if (dia_count > 0)
                {
                    result.IsValidated = false;
                    result.ValidationMessages.Add(new ValidationError("A104", "Durchmesser ist ungültig!"));
                }
            }
            else
            {
                // When a diameter is given, a missing length or thickness is stored as 0 on the
                // entity. For example, Diameter 20 with both left null becomes 20/0/0, and that
                // exact combination must then exist in MaterialDia.
                entity.MatLength = (entity.Diameter != null && entity.MatLength == null) ? 0 : entity.MatLength;
                entity.Thickness = (entity.Diameter != null && entity.Thickness == null) ? 0 : entity.Thickness;

                // The dimension combination is only checked when the material has MaterialDia
                // rows. With none, any dimensions pass. This branch also runs for Counter 0 when
                // dimensions are set.
                count = MaterialDia.Where(md => md.Counter == entity.Counter).Count();
                if (count > 0)
                {
                    // Counter, diameter, length and thickness must all match one MaterialDia row,
                    // otherwise the result gets A103.
                    count = MaterialDia.Where(md => md.Counter == entity.Counter && md.Diameter == entity.Diameter && md.Length == entity.MatLength && md.Thickness == entity.Thickness).Count();

                    if (count == 0)
                    {
                        result.IsValidated = false;
                        result.ValidationMessages.Add(new ValidationError("A103", "Durchmesser oder Höhe ist ungültig!"));
                    }
                }
            }
            // Appends any A105 message from the component check, which is reached only when a
            // counter or dimension was set.
            result.mergeMessages(validateArticleMaterialComponent(entity).ValidationMessages);
            return result;
        }

        /// <summary>
        /// The material of an article is booked as a component. The component belonging to the
        /// material is found crosswise, as in isMaterialComponent: component Number = material
        /// Name and component Name = material Nummer. An article without material is not checked.
        /// </summary>
        private ValidationResult validateArticleMaterialComponent(Artikel entity)
        {
            ValidationResult result = new ValidationResult();

            // Counter is already normalised to 0 by the caller, so both null and 0 mean the
            // article has no material to check.
            if (!entity.Counter.HasValue || entity.Counter == 0)
                return result;

            Material material = Material.Where(m => m.Counter == entity.Counter).FirstOrDefault();
            // Ein ungültiges Material meldet bereits A102.
            if (material == null)
                return result;

            // Only the first material with this counter is used. Its Name and Nummer are compared
            // crosswise against the component's Number and Name.
            int count = Component.Where(c => c.Number == material.Name && c.Name == material.Nummer).Count();
            if (count == 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("A105", "Für das Material ist keine Komponente vorhanden."));
            }

            return result;
        }

        #endregion

        #region ValidationMethods - Material

        private ValidationResult validateForModifyMaterial(Material entity)
        {
            ValidationResult result = new ValidationResult();
            int count = 0;

            // The same base query serves both checks. Each Where builds a new query, so the Nummer
            // filter does not carry into the Name check.
            ObjectQuery<Material> query = getQueryWithoutEntity<Material>(Material, entity);
            // Die Nummer ist optional und wird nur geprüft, wenn sie gesetzt ist.
            if (!String.IsNullOrEmpty(entity.Nummer))
            {
                count = query.Where(m => m.Nummer == entity.Nummer).Count();
                if (count > 0)
                {
                    result.IsValidated = false;
                    result.ValidationMessages.Add(new ValidationError("M101", "Ein Material mit der gleichen Nummer ist bereits vorhanden."));
                }
            }

            // Unlike Nummer, the name is always checked, even when it is null or empty.
            count = query.Where(m => m.Name == entity.Name).Count();
            if (count > 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("M102", "Ein Material mit dem gleichen Namen ist bereits vorhanden."));
            }

            return result;
        }

        #endregion

        #region ValidationMethods - DefOrderStep

        /// <summary>
        /// Same checks as validateForModifyOrderOrderStep, for the order step of an article:
        /// article, order step and inspection order must exist, and the key must be unique.
        /// </summary>
        private ValidationResult validateForModifyDefOrderStep(DefOrderStep entity)
        {
            // All four checks run independently, so one order step can collect several of
            // DOS101–DOS104.
            ValidationResult result = new ValidationResult();
            int count = 0;

            // Prüfe ob Artikel vorhanden
            count = Artikel.Where(a => a.PARTNUM == entity.PARTNUM).Count();
            if (count == 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("DOS101", "Für diesen Arbeitsgang ist kein Artikel vorhanden."));
            }

            // Prüfe auf Arbeitsgang
            count = Arbeitsgang.Where(arg => arg.ORDERSTEP == entity.OrderStep).Count();
            if (count == 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("DOS102", "Kein Arbeitsgang angegeben!"));
            }

            // Prüfe auf einzigartigkeit
            ObjectQuery<DefOrderStep> query = getQueryWithoutEntity<DefOrderStep>(DefOrderStep, entity);
            // The uniqueness key is the combination of part number, order step and call number.
            // The same order step may appear again for the same article under another CallNum.
            count = query.Where(dos => dos.PARTNUM == entity.PARTNUM && dos.OrderStep == entity.OrderStep && dos.CallNum == entity.CallNum).Count();
            if (count > 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("DOS103", "Ein Arbeitsgang mit gleichem Arbeitsgangnamen und Abrufindex ist bereits vorhanden."));
            }

            // The QS part number is optional. When it is set, a QSHeader row with that SachNr must
            // exist.
            if (!String.IsNullOrEmpty(entity.QSSachnummer))
            {
                count = QSHeader.Where(qh => qh.SachNr == entity.QSSachnummer).Count();
                if (count == 0)
                {
                    result.IsValidated = false;
                    result.ValidationMessages.Add(new ValidationError("DOS104", "Für diesen Arbeitsgang ist keine Sachnummer vorhanden."));
                }
            }

            return result;
        }

        #endregion

        #region ValidationMethods - BreakReason

        private ValidationResult validateForModifyBreakReason(BREAKREASONS entity)
        {
            ValidationResult result = new ValidationResult();
            int count = 0;

            ObjectQuery<BREAKREASONS> query = getQueryWithoutEntity<BREAKREASONS>(BREAKREASONS, entity);
            // Uniqueness holds per BRGROUP, so the same BRNr may exist in different groups.
            count = query.Where(br => br.BRNr == entity.BRNr && br.BRGROUP == entity.BRGROUP).Count();
            if (count > 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("BR101", "Ein Unterbrechungsgrund mit der gleichen Nummer ist bereits vorhanden."));
            }

            // ErrorNum is checked per group as well. The BR102 message refers to it as the name.
            count = query.Where(br => br.ErrorNum == entity.ErrorNum && br.BRGROUP == entity.BRGROUP).Count();
            if (count > 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("BR102", "Ein Unterbrechungsgrund mit dem gleichen Namen ist bereits vorhanden."));
            }
            return result;
        }

        #endregion

        #region ValidationMethods - Machine

        private ValidationResult validateforModifyMachine(MASCHINE entity)
        {
            ValidationResult result = new ValidationResult();
            int count = 0;

            ObjectQuery<MASCHINE> query = getQueryWithoutEntity<MASCHINE>(MASCHINE, entity);
            // Machine number and name are each checked for duplicates, and both messages can be
            // returned together.
            count = query.Where(m => m.MACHINENUM == entity.MACHINENUM).Count();
            if (count > 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("MA101", "Eine Maschine mit der gleichen Nummer ist bereits vorhanden."));
            }

            count = query.Where(m => m.Name == entity.Name).Count();
            if (count > 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("MA102", "Eine Maschine mit dem gleichen Namen ist bereits vorhanden."));
            }

            // On a key change, the stored row is loaded to get the old MACHINENUM. First() throws
            // if no stored row is found.
            if (entity.IsPrimaryKeyUpdated())
            {
                MASCHINE oldEntity = getQueryOnlyEntity<MASCHINE>(MASCHINE, entity).First();
                // The old number is cast to int to compare with the workstation's MACHINENUM. Any
                // workstation still pointing at the old number blocks the renumbering.
                count = WORKSTATION.Where(ws => ws.MACHINENUM == (int)oldEntity.MACHINENUM).Count();
                if (count > 0)
                {
                    result.IsValidated = false;
                    result.ValidationMessages.Add(new ValidationError("MA103", "Die Nummer kann nicht geändert werden, da diese Machine mind. einem Arbeitsplatz zugeordnet ist."));
                }
            }

            return result;
        } 

        #endregion

        #region ValidationMethods - Orderstep

        /// <summary>
        /// Checks order step number and name for duplicates, then compares against the stored row
        /// to restrict changes to the unit and the number.
        /// </summary>
        private ValidationResult validateForModifyOrderStep(Arbeitsgang entity)
        {
            ValidationResult result = new ValidationResult();
            int count = 0;

            ObjectQuery<Arbeitsgang> query = getQueryWithoutEntity<Arbeitsgang>(Arbeitsgang, entity);
            count = query.Where(a => a.ORDERSTEP == entity.ORDERSTEP).Count();
            if (count > 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("OS101", "Ein Arbeitsgang mit der gleichen Nummer ist bereits vorhanden."));
            }

            count = query.Where(a => a.STEPNAME == entity.STEPNAME).Count();
            if (count > 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("OS102", "Ein Arbeitsgang mit dem gleichen Namen ist bereits vorhanden."));
            }

            // The stored row is loaded on every call, not only when the key changed.
            Arbeitsgang oldEntity = getQueryOnlyEntity<Arbeitsgang>(Arbeitsgang, entity).First();
            if (oldEntity != null)
            {
                // Any difference in IDNR_EINHEIT from the stored row yields OS103. No query is
                // made to see whether data exists for the order step.
                if (oldEntity.IDNR_EINHEIT != entity.IDNR_EINHEIT)
                {
                    result.IsValidated = false;
                    result.ValidationMessages.Add(new ValidationError("OS103", "Die Einheit kann nicht gewechselt werden, da bereits Daten für diesen Arbeitsgang erfasst wurden."));
                }

                // A renumbering is checked against four tables that reference the old number:
                // article order steps (OS104), plan data (OS105), workstations (OS106) and plan
                // groups (OS107). Each hit adds its own message.
                if (oldEntity.ORDERSTEP != entity.ORDERSTEP)
                {
                    count = DefOrderStep.Where(dos => dos.OrderStep == oldEntity.ORDERSTEP).Count();
                    if (count > 0)
                    {
                        result.IsValidated = false;
                        result.ValidationMessages.Add(new ValidationError("OS104", "Die Nummer kann nicht geändert werden, da dieser Arbeitsgang mind. einem Artikel zugeordnet ist."));
                    }
                    count = PLANDATA.Where(p => p.OrderStep == oldEntity.ORDERSTEP).Count();
                    if (count > 0)
                    {
                        result.IsValidated = false;
                        result.ValidationMessages.Add(new ValidationError("OS105", "Die Nummer kann nicht geändert werden, da dieser Arbeitsgang mind. einem Auftrag zugeordnet ist."));
                    }
                    // Workstations and plan groups compare the old number as an int.
                    count = WORKSTATION.Where(w => w.ORDERSTEP == (int)oldEntity.ORDERSTEP).Count();
                    if (count > 0)
                    {
                        result.IsValidated = false;
                        result.ValidationMessages.Add(new ValidationError("OS106", "Die Nummer kann nicht geändert werden, da dieser Arbeitsgang mind. einem Arbeitsplatz zugeordnet ist."));
                    }
                    count = PlanGroup.Where(pg => pg.OrderStep == (int)oldEntity.ORDERSTEP).Count();
                    if (count > 0)
                    {
                        result.IsValidated = false;
                        result.ValidationMessages.Add(new ValidationError("OS107", "Die Nummer kann nicht geändert werden, da dieser Arbeitsgang mind. einem Planarbeitsplatz zugeordnet ist."));
                    }
                }
            }
            return result;
        } 

        #endregion

        #region ValidationMethods - Workstation

        /// <summary>
        /// Four fields must each be unique among workstations: VTTERMNUM, STATIONNUM, STATIONNAME
        /// and ArbeitsplatzBezeichung. They yield WS101 and WS105–WS107.
        /// </summary>
        private ValidationResult validateForModifyWorkstation(BDEWORKSTATION entity)
        {
            ValidationResult result = new ValidationResult();
            int count = 0;

            ObjectQuery<BDEWORKSTATION> query = getQueryWithoutEntity<BDEWORKSTATION>(WORKSTATION, entity);
            count = query.Where(ws => ws.VTTERMNUM == entity.VTTERMNUM).Count();
            if (count > 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("WS101", "Ein Arbeitsplatz mit der gleichen VTTerm-Nummer ist bereits vorhanden."));
            }

            count = query.Where(ws => ws.STATIONNUM == entity.STATIONNUM).Count();
            if (count > 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("WS105", "Ein Arbeitsplatz mit der gleichen Stationsnummer ist bereits vorhanden."));
            }

            count = query.Where(ws => ws.STATIONNAME == entity.STATIONNAME).Count();
            if (count > 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("WS106", "Ein Arbeitsplatz mit den gleichen Stationsnamen ist bereits vorhanden."));
            }

            count = query.Where(ws => ws.ArbeitsplatzBezeichung == entity.ArbeitsplatzBezeichung).Count();
            if (count > 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("WS107", "Ein Arbeitsplatz mit der gleichen Arbeitsplatznummer ist bereits vorhanden."));
            }

            // Only on a key change is the stored row loaded. Plan data that still uses its old
            // VTTERMNUM then blocks the change with WS108.
            if (entity.IsPrimaryKeyUpdated())
            {
                BDEWORKSTATION oldEntity = getQueryOnlyEntity<BDEWORKSTATION>(WORKSTATION, entity).First();
                if (oldEntity != null)
                {
                    count = PLANDATA.Where(pd => pd.VTTERMNUM == oldEntity.VTTERMNUM).Count();
                    if (count > 0)
                    {
                        result.IsValidated = false;
                        result.ValidationMessages.Add(new ValidationError("WS108", "Die VTTermNum kann nicht geändert werden, da dieser Arbeitsplatz mind. einem Auftrag zugeordnet ist."));
                    }
                }
            }
            return result;
        } 

        #endregion
    }
}
