using System;
using System.Collections.Generic;
using System.Linq;
using RENRILIO.Model.Shared;
using System.Xml.Serialization;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Detaillierte Informationen zu einer Instandhaltungsmassnahme.
    /// </summary>
    public class MaintenanceActionDetails
    {
        /// <summary>
        /// Standardkonstruktor.
        /// </summary>
        public MaintenanceActionDetails()
        {
            // Both lists start out empty so serialized objects never carry null lists, even
            // without a database object.
            documents = new List<string>();
            sparesUsed = new List<string>();
        }

        #region Properties

        /// <summary>
        /// ID der Instandhaltungsmassnahme.
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// Name der Instandhaltungsmassnahme.
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// ID des Instandhaltungsauftrages.
        /// </summary>
        public int idMaintenanceTask { get; set; }

        /// <summary>
        /// ID der Ressource, zu der die Instandhaltungsmassnahme gehört.
        /// </summary>
        public int idResource { get; set; }

        /// <summary>
        /// ID des zugeordneten Wartungsschrittes.
        /// </summary>
        public int? idMachineCareStep { get; set; }

        /// <summary>
        /// ID des zugeordneten Benutzers.
        /// </summary>
        public int? idUser { get; set; }

        /// <summary>
        /// Liste mit den Namen der verwendeten Ersatzteile.
        /// </summary>
        public List<string> sparesUsed { get; set; }

        /// <summary>
        /// Material-Angabe der Instandhaltungsmassnahme.
        /// </summary>
        public string material { get; set; }

        /// <summary>
        /// Material-Angabe aus dem angebundenen Wartungsschritt.
        /// </summary>
        public string stepMaterial { get; set; }

        /// <summary>
        /// Beschreibungstext der Instandhaltungsmassnahme.
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// Freitexttext der Instandhaltungsmassnahme.
        /// </summary>
        public string comment { get; set; }

        /// <summary>
        /// Geplante Dauer der Instandhaltungsmassnahme.
        /// </summary>
        public int? debitDuration { get; set; }

        /// <summary>
        /// Startzeit der Durchführung der Instandhaltungsmassnahme.
        /// </summary>
        public DateTime? workStart { get; set; }

        /// <summary>
        /// Endzeit der Durchführung der Instandhaltungsmassnahme.
        /// </summary>
        public DateTime? workEnd { get; set; }

        /// <summary>
        /// Tatsächliche Durchführungsdauer der Instandhaltungsmassnahme.
        /// </summary>
        public double? workDuration { get; set; }

        /// <summary>
        /// Dokumentenpfade des zugewiesenen Wartungsschrittes.
        /// </summary>
        public List<string> documents { get; set; }

        /// <summary>
        /// Pfad der Abbildung des Wartungsschrittes.
        /// </summary>
        public string illustration { get; set; }

        /// <summary>
        /// Kennzeichen, ob die Instandhaltungsmassnahme abgeschlossen ist.
        /// </summary>
        public bool completed { get; set; }

        /// <summary>
        /// Position der Instandhaltungsmassnahme in der Ausführungsreihenfolge.
        /// </summary>
        public int? position { get; set; }

        /// <summary>
        /// Write-only and hidden from XML so the entity graph is never serialized; assigning it
        /// fills all the flat properties.
        /// </summary>
        [XmlIgnore]
        public Instandhaltungsmaßnahme dbAction
        {
            set
            {
                setDbAction(value);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Setzt die Informationen dieses Objektes aus einem Datenbankobjekt.
        /// </summary>
        /// <param name="dbAction">Das Datenbankobjekt.</param>
        public void setDbAction(Instandhaltungsmaßnahme dbAction)
        {
            // Expects a non-null entity; the scalar fields are copied before the navigation
            // properties are evaluated.
            id = dbAction.ID;
            name = dbAction.Name;
            idMaintenanceTask = dbAction.ID_Instandhaltungsauftrag;
            idMachineCareStep = dbAction.ID_Wartungsschritt;
            idUser = dbAction.ID_User;
            material = dbAction.VerbrauchtesMaterial;
            description = dbAction.Beschreibung;
            comment = dbAction.Freitext;
            // A null completion flag is treated as not completed.
            completed = dbAction.Abgeschlossen ?? false;
            debitDuration = dbAction.Dauer;

            // Order does not matter between these calls; each one writes its own set of
            // properties.
            setMaintenanceTaskInfo(dbAction.Instandhaltungsauftrag);
            setSpares(dbAction.Zuordnung_Ersatzteil_Instandhaltungsmaßnahme);
            setActualDuration(dbAction.Instandhaltung_Historie);
            setStepData(dbAction.Wartungsschritt);
        }

        /// <summary>
        /// Setzt die zugeordneten Ressourceninfos.
        /// </summary>
        /// <param name="dbTask">Der diese Wartungsmassnahme enthaltene Instandhaltungsauftrag.</param>
        private void setMaintenanceTaskInfo(Instandhaltungsauftrag dbTask)
        {
            // Throws if the order was not loaded with the measure, so the caller must include it.
            idResource = dbTask.ID_Ressource;
        }

        /// <summary>
        /// Setzt die Liste der benutzten Ersatzteile.
        /// </summary>
        /// <param name="spares">Die Liste der Ersatzteilzuordnungen.</param>
        private void setSpares(TrackableCollection<Zuordnung_Ersatzteil_Instandhaltungsmaßnahme> spares)
        {
            // The list is rebuilt so that repeated calls do not add the spares twice.
            sparesUsed = new List<string>();
            if (spares != null)
            {
                foreach (var spare in spares)
                {
                    sparesUsed.Add(spare.Artikelname);
                }
            }
        }

        /// <summary>
        /// Setzt die tatsächlich geleistete Zeit der Instandhaltungsmassnahme aus dem Protokoll.
        /// </summary>
        /// <param name="history">Liste mit den Protokolleinträgen.</param>
        private void setActualDuration(TrackableCollection<Instandhaltung_Historie> history)
        {
            if (history != null)
            {
                // Only entries with status 5 count, and the last one in collection order is taken.
                // The three work fields keep their previous values when there is no such entry.
                var latestActiveHistory = history.Where(his => his.ID_InstandhaltungsauftragsStatus == BAPIService.MaintenanceTaskState.IN_USE).LastOrDefault();
                if (latestActiveHistory != null)
                {
                    workStart = latestActiveHistory.Von;
                    workEnd = latestActiveHistory.Bis;
                    workDuration = latestActiveHistory.Dauer;
                }
            }
        }

        private void setStepData(Wartungsschritt step)
        {
            // Documents are reset even without a step, so an earlier step's documents do not
            // remain.
            documents = new List<string>();
            if (step != null)
            {
                position = step.Position;
                stepMaterial = step.Material;

                if (step.Wartungsabbildung != null && step.Wartungsabbildung.Count > 0)
                {
                    // Only the first illustration is used; any others are ignored.
                    illustration = step.Wartungsabbildung[0].Pfad;
                }

                if (step.Wartungsdokument != null)
                {
                    documents = step.Wartungsdokument.Select(doc => doc.Pfad).ToList<string>();
                }
            }
        }

        #endregion
    }
}
