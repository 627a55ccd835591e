using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RENRILIO.Model.Shared;

namespace RENRILIO.Service.BAPI
{
    [KnownType("GetKnownTypes")]
    [DataContract(IsReference = true)]
    public class DepartmentSchedulerInfo
    {
        #region Public Properties
        [DataMember]
        public int ID { get; internal set; }
        [DataMember]
        public string Name { get; internal set; }
        [DataMember]
        public string ActualWorkstationModel { get; internal set; }
        [DataMember]
        public List<WorkstationSchedulerInfo> Workstations { get; internal set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor for a DepartmentSchedulerInfo.
        /// </summary>
        public DepartmentSchedulerInfo()
        {
            Workstations = new List<WorkstationSchedulerInfo>();
        }
        #endregion

        #region Listen-/Array-/Table- Methoden
        /// <summary>
        /// Gets all CalendarAreaInfos for this department view model.
        /// </summary>
        public List<CalendarAreaInfo> CalendarAreaInfos
        {
            get
            {
                return createCalendarAreas();
            }
        }

        /// <summary>
        /// Creates the areas that all workstations of the department have in common.
        /// </summary>
        /// <returns>The common calendar areas.</returns>
        private List<CalendarAreaInfo> createCalendarAreas()
        {
            var areas = new List<CalendarAreaInfo>();

            if (Workstations.Count > 0)
            {
                foreach (var calendarAreaInfo in Workstations[0].CalendarAreaInfos)
                {
                    // checks if all workstations have the same areas
                    var curSum = Workstations.Select(ws => ws.CalendarAreaInfos.Count(s =>
                        s.CalendarArea.Start == calendarAreaInfo.CalendarArea.Start &&
                        s.CalendarArea.ID_Kal_Modelle == calendarAreaInfo.CalendarArea.ID_Kal_Modelle &&
                        s.CalendarArea.RecordingRelevant == calendarAreaInfo.CalendarArea.RecordingRelevant)).Sum();
                    if (curSum == Workstations.Count)
                    {
                        calendarAreaInfo.ID = "D-CalendarArea#" + areas.Count;
                        synchronizeCalendarAreaID(calendarAreaInfo);
                        areas.Add(calendarAreaInfo);
                    }
                }
            }

            return areas;
        }

        private void synchronizeCalendarAreaID(CalendarAreaInfo calendarAreaInfo)
        {
            var csis = Workstations.Select(ws => ws.CalendarAreaInfos.First(s =>
                        s.CalendarArea.Start == calendarAreaInfo.CalendarArea.Start &&
                        s.CalendarArea.ID_Kal_Modelle == calendarAreaInfo.CalendarArea.ID_Kal_Modelle &&
                        s.CalendarArea.RecordingRelevant == calendarAreaInfo.CalendarArea.RecordingRelevant)).ToList();

            csis.ForEach(si => si.ID = calendarAreaInfo.ID);
        }
        #endregion

        #region Check/Synchronize Methods
        /// <summary>
        /// Checks if model is editable.
        /// </summary>
        public bool Editable
        {
            get { return checkForEdit(); }
        }

        /// <summary>
        /// Checks if model is editable.
        /// </summary>
        /// <returns>True if model could be edited, otherwise false.</returns>
        private bool checkForEdit()
        {
            try
            {
                checkActualWorkstationModel();
                checkFutureWorkstationModelsCount();
                checkFutureWorkstationModels();

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks if all workstations in department have the same actual model.
        /// </summary>
        private void checkActualWorkstationModel()
        {
            var distinctCount = Workstations.Select(ws => ws.ActualWorkstationModelID).Distinct().Count();
            if (distinctCount != 1)
                throw new Exception("Actual workstation models are different.");
        }

        /// <summary>
        /// Checks if all workstations in department have the same count of future models.
        /// </summary>
        private void checkFutureWorkstationModelsCount()
        {
            var distinctCount = Workstations.Select(ws => ws.CalendarAreaInfos.Where(s => s.CalendarArea.Start >= DateTime.Today).Count()).Distinct().Count();
            if (distinctCount != 1)
                throw new Exception("Different count of future workstation models.");
        }

        /// <summary>
        /// Checks if all workstations in department have the same typed of future Models.
        /// </summary>
        private void checkFutureWorkstationModels()
        {
            var maxCount = Workstations.Select(ws => ws.CalendarAreaInfos.Where(s => s.CalendarArea.Start >= DateTime.Today).Count()).Max();
            WorkstationSchedulerInfo wsi = Workstations.Where(ws => ws.CalendarAreaInfos.Where(s => s.CalendarArea.Start >= DateTime.Today).Count() == maxCount).FirstOrDefault();
            List<CalendarAreaInfo> futureAreas = wsi.CalendarAreaInfos.Where(s => s.CalendarArea.Start >= DateTime.Today).ToList<CalendarAreaInfo>();

            foreach (CalendarAreaInfo calendarAreaInfo in futureAreas)
            {
                int curSum = Workstations.Select(ws =>
                    ws.CalendarAreaInfos.Where(s => s.CalendarArea.Start == calendarAreaInfo.CalendarArea.Start &&
                        s.CalendarArea.ID_Kal_Modelle == calendarAreaInfo.CalendarArea.ID_Kal_Modelle &&
                        s.CalendarArea.RecordingRelevant == calendarAreaInfo.CalendarArea.RecordingRelevant).Count()).Sum();

                if (curSum != Workstations.Count)
                    throw new Exception("Different future workstation models.");
            }
        }

        /// <summary>
        /// Synchronizes the department with db objects and returns updated objects for saving.
        /// </summary>
        /// <param name="calendarAreaInfo">The area that has to be synchronized.</param>
        /// <returns>A list of db objects for update.</returns>
        public List<UpdateObject> synchronizeForSave(CalendarAreaInfo calendarAreaInfo)
        {
            var schedules = synchronize(calendarAreaInfo);
            var updateObjects = schedules.Select(s => new UpdateObject(s)).ToList<UpdateObject>();
            return updateObjects;
        }

        /// <summary>
        /// Synchronizes the department with db objects.
        /// </summary>
        /// <param name="calendarAreaInfo">The area that has to be synchronized.</param>
        public List<AZModell_Schedule> synchronize(CalendarAreaInfo calendarAreaInfo)
        {
            List<AZModell_Schedule> schedules = new List<AZModell_Schedule>();
            switch (calendarAreaInfo.CalendarArea.ChangeTracker.State)
            {
                case ObjectState.Added:
                    schedules = synchronizeForAdding(calendarAreaInfo);
                    break;
                case ObjectState.Modified:
                    schedules = synchronizeForModifying(calendarAreaInfo);
                    break;
                case ObjectState.Deleted:
                    schedules = synchronizeForDeleting(calendarAreaInfo);
                    break;
                default:
                    break;
            }
            return schedules;
        }

        /// <summary>
        /// Synchronizes the department with db objects for adding a calendar area.
        /// </summary>
        /// <param name="calendarAreaInfo">The area that has to be synchronized.</param>
        private List<AZModell_Schedule> synchronizeForAdding(CalendarAreaInfo calendarAreaInfo)
        {
            var aZModell_Schedules = new List<AZModell_Schedule>();
            List<AZModell_Schedule> additionalAZModell_Schedules;
            foreach (var ws in Workstations)
            {
                additionalAZModell_Schedules = ws.addCalendarAreaInfo(calendarAreaInfo);
                aZModell_Schedules.AddRange(additionalAZModell_Schedules);
            }
            return aZModell_Schedules;
        }

        /// <summary>
        /// Synchronizes the department with db objects for modifying a calendar area.
        /// </summary>
        /// <param name="calendarAreaInfo">The area that has to be synchronized.</param>
        private List<AZModell_Schedule> synchronizeForModifying(CalendarAreaInfo calendarAreaInfo)
        {
            var aZModell_Schedules = Workstations.Select(ws => ws.CalendarAreaInfos.Where(s => s.ID == calendarAreaInfo.ID).Select(s => s.CalendarArea).First()).ToList<AZModell_Schedule>();
            aZModell_Schedules.ForEach(si =>
            {
                    si.ID_PlanGroup = calendarAreaInfo.CalendarArea.ID_PlanGroup;
                    si.ID_Kal_Modelle = calendarAreaInfo.CalendarArea.ID_Kal_Modelle;
                    si.Start = calendarAreaInfo.CalendarArea.Start;
                    si.RecordingRelevant = calendarAreaInfo.CalendarArea.RecordingRelevant;

                    si.MarkAsModified();
             });
            return aZModell_Schedules;            
        }

        /// <summary>
        /// Synchronizes the department with db objects for deleting a calendar area.
        /// </summary>
        /// <param name="calendarAreaInfo">The area that has to be synchronized.</param>
        private List<AZModell_Schedule> synchronizeForDeleting(CalendarAreaInfo calendarAreaInfo)
        {
            var aZModell_Schedules = Workstations.Select(ws => ws.CalendarAreaInfos.Where(s => s.ID == calendarAreaInfo.ID).Select(s => s.CalendarArea).First()).ToList<AZModell_Schedule>();
            aZModell_Schedules.ForEach(si => si.MarkAsDeleted());
            return aZModell_Schedules;
        }

        #endregion
        #region default DepartmetModel

        public bool existDefaultDepartmentModel()
        {
            List<int> kalIDs = Workstations.Select(ws => ws.CalendarAreaInfos.Where(s => s.CalendarArea.Start == new DateTime(1900, 1, 1) && s.CalendarArea.RecordingRelevant == true).Select(s => s.CalendarArea.ID_Kal_Modelle).FirstOrDefault()).Distinct().ToList<int>();
            return kalIDs.Count < 2;
        }

        public int getDefaultDepartmentModelID()
        {
            //Default-ID
            List<int> kalIDs = Workstations.Select(ws => ws.CalendarAreaInfos.Where(s => s.CalendarArea.Start == new DateTime(1900, 1, 1) && s.CalendarArea.RecordingRelevant == true).Select(s => s.CalendarArea.ID_Kal_Modelle).FirstOrDefault()).Distinct().ToList<int>();
            //IstModell-ID
            List<int> modelIDs = Workstations.Select(ws => ws.ActualWorkstationModelID).Distinct().ToList<int>();
            return kalIDs.Count == 1 && modelIDs.Count == 1 ? modelIDs[0] : -1;
        }


        #endregion

        #region KnownTypes

        /// <summary>
        /// GetKnownTypes.
        /// </summary>
        /// <returns>Array of all used service types.</returns>
        public static Type[] GetKnownTypes()
        {
            Type[] knownTypes = new Type[] { 
                typeof(DepartmentSchedulerInfo),
            };
            return knownTypes;
        }

        #endregion
    }
}
