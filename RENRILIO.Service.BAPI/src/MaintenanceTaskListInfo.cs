/*
 * Copies a maintenance task entity and its related records into flat, nullable properties that can
 * be serialized to XML. Assigning the write-only dbTask property or calling setMaintenanceTask
 * runs three steps in order: the direct task fields are copied, setMachineCareValues fills the
 * care and interval fields from the optional care-resource mapping, and setHistoryValues reads the
 * closing user from the history. A property whose source relation is null is not assigned, so it
 * keeps its previous value, which is null on a new instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENRILIO.Model.Shared;
using System.Xml.Serialization;

namespace RENRILIO.Service.BAPI
{
    public class MaintenanceTaskListInfo
    {
        #region - Properties -

        public int id { get; set; }
        public string name { get; set; }
        public int? idIntervalType { get; set; }
        public int? idState { get; set; }
        public int? idMaintenanceTaskType { get; set; }
        public int? idMachineCareKind { get; set; }
        public short? idUser { get; set; }
        public int? idTimeIntervalUnit { get; set; }
        public string resourceName { get; set; }
        public string stateName { get; set; }
        public string machineCareName { get; set; }
        public string machineName { get; set; }
        public DateTime? deadline { get; set; }
        public DateTime? dueOn { get; set; }
        public int? dueAt { get; set; }
        public int? interval { get; set; }
        public bool? allCounterClasses { get; set; }
        public int? color { get; set; }
        public List<int> mainResourceIds { get; set; }

        /// <summary>
        /// Setter-only and ignored by XmlSerializer, so it only serves as an assignment shortcut
        /// into setMaintenanceTask.
        /// </summary>
        [XmlIgnore]
        public Instandhaltungsauftrag dbTask
        {
            set
            {
                setMaintenanceTask(value);
            }
        }

        public void setMaintenanceTask(Instandhaltungsauftrag dbTask)
        {
            id = dbTask.ID;
            name = dbTask.Name;
            deadline = dbTask.Termin;
            idMaintenanceTaskType = dbTask.ID_InstandhaltungsauftragsTyp;
            idState = dbTask.ID_InstandhaltungsauftragsStatus;
            dueOn = dbTask.WartungAm;
            dueAt = dbTask.Wert_Soll;
            if(dbTask.Zuordnung_Wartung_Ressource != null)
                setMachineCareValues(dbTask.Zuordnung_Wartung_Ressource);
            // Ressource is read without a null check, so callers must pass a task with its
            // resource loaded.
            resourceName = dbTask.Ressource.Name;
            if(dbTask.InstandhaltungsauftragsStatus != null)
                stateName = dbTask.InstandhaltungsauftragsStatus.Name;
            // machineName is set only when both the production booking and its workstation are
            // present.
            if(dbTask.Buchungssatz_Produktion != null)
            {
                if(dbTask.Buchungssatz_Produktion.WORKSTATION != null)
                    machineName = dbTask.Buchungssatz_Produktion.WORKSTATION.STATIONNAME;
            }
            setHistoryValues(dbTask);
        }

        private void setMachineCareValues(Zuordnung_Wartung_Ressource dbMappingCareResource)
        {
            if(dbMappingCareResource.Wartung != null)
            {
                Wartung machineCare = dbMappingCareResource.Wartung;

                machineCareName = machineCare.Name;
                idMachineCareKind = machineCare.ID_Art;
                if(machineCare.Wartungsart != null)
                    color = machineCare.Wartungsart.Farbe;
            }
            if(dbMappingCareResource.Wartungsintervall != null)
            {
                interval = dbMappingCareResource.Wartungsintervall.Intervall;
                idIntervalType = dbMappingCareResource.Wartungsintervall.ID_Typ;
                // The count-based (Takt) detail takes precedence: when it exists, the time detail
                // is not read, so only one of allCounterClasses and idTimeIntervalUnit is set per
                // call.
                if(dbMappingCareResource.Wartungsintervall.Wartungsintervall_Takt != null)
                {
                    allCounterClasses = dbMappingCareResource.Wartungsintervall.Wartungsintervall_Takt.AlleZaehlerklassen;
                }
                else if(dbMappingCareResource.Wartungsintervall.Wartungsintervall_Zeit != null)
                {
                    idTimeIntervalUnit = dbMappingCareResource.Wartungsintervall.Wartungsintervall_Zeit.ID_IntervallEinheit;
                }
            }
        }

        private void setHistoryValues(Instandhaltungsauftrag dbTask)
        {
            if(dbTask.Instandhaltung_Historie != null)
            {
                // Takes ID_User from the first history entry, in the collection's order, whose
                // status is the closed status. If no entry matches, FirstOrDefault returns the
                // default of that column's type.
                idUser = dbTask.Instandhaltung_Historie.Where(his => his.ID_InstandhaltungsauftragsStatus == (int)RENRILIO.Model.Shared.RENRILIOMaintenanceConst.enumInstandhaltungsauftragsStatus.geschlossen).Select(his => his.ID_User).FirstOrDefault();
            }
        }

        #endregion
    }
}
