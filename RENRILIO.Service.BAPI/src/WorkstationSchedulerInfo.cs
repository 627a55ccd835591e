/*
 * Holds a workstation's scheduling data for data contract serialization and keeps its list of
 * calendar areas, each a CalendarAreaInfo wrapping an AZModell_Schedule entity.
 * addCalendarAreaInfos replaces the whole list, while addCalendarAreaInfo merges one incoming
 * area. Entries are matched by their Start value, new schedules are marked as added and changed
 * ones as modified, and the touched schedules are returned so a caller can persist them. A
 * non-default area is only added after a default area, recognised by a fixed Start value, exists.
 */
using RENRILIO.Model.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// IsReference keeps object identity when serialized, and KnownType points the serializer at
    /// GetKnownTypes for the extra types it may meet.
    /// </summary>
    [KnownType("GetKnownTypes")]
    [DataContract(IsReference = true)]
    public class WorkstationSchedulerInfo
    {
        #region Private & Const Member

        private int _vTTermNum;
        private string _name;
        private string _actualWorkstationModel;
        private int _actualWorkstationModelID;
        private List<CalendarAreaInfo> _calendarAreaInfos;
        #endregion

        #region Public Properties

        [DataMember]
        public int VTTermNum { get { return _vTTermNum; } internal set { _vTTermNum = value; } }

        [DataMember]
        public string Name { get { return _name; } internal set { _name = value; } }

        [DataMember]
        public string ActualWorkstationModel { get { return _actualWorkstationModel; } internal set { _actualWorkstationModel = value; } }

        [DataMember]
        public int ActualWorkstationModelID { get { return _actualWorkstationModelID; } internal set { _actualWorkstationModelID = value; } }

        /// <summary>
        /// The setter is internal, so code outside this assembly cannot replace the list object
        /// itself.
        /// </summary>
        [DataMember]
        public List<CalendarAreaInfo> CalendarAreaInfos { get { return _calendarAreaInfos; } internal set { _calendarAreaInfos = value; } }
        #endregion

        #region Public Constructor

        /// <summary>
        /// Starting with an empty list lets the add methods call Clear, Count and Add without a
        /// null check.
        /// </summary>
        public WorkstationSchedulerInfo()
        {
            this.CalendarAreaInfos = new List<CalendarAreaInfo>();
        }

        #endregion

        #region Public Methods

        public static Type[] GetKnownTypes()
        {
            return new Type[]
            {
                typeof(WorkstationSchedulerInfo)
            };
        }

        /// <summary>
        /// Replaces rather than appends. IDs are numbered from the count before each add, so three
        /// schedules get the IDs ending in #0, #1 and #2.
        /// </summary>
        public void addCalendarAreaInfos(List<AZModell_Schedule> addingCalendarAreaInfos)
        {
            CalendarAreaInfos.Clear();

            foreach (AZModell_Schedule calendarArea in addingCalendarAreaInfos)
            {
                CalendarAreaInfo calendarAreaInfo = new CalendarAreaInfo();
                calendarAreaInfo.ID = "WS-CalendarArea#" + CalendarAreaInfos.Count;
                calendarAreaInfo.CalendarArea = calendarArea;

                CalendarAreaInfos.Add(calendarAreaInfo);
            }
        }

        /// <summary>
        /// Returns one schedule for a default area. It returns two when a non-default area arrives
        /// and no default exists yet, with the created default first.
        /// </summary>
        public List<AZModell_Schedule> addCalendarAreaInfo(CalendarAreaInfo calendarAreaInfo)
        {
            List<AZModell_Schedule> changedInfo = new List<AZModell_Schedule>();

            if (calendarAreaInfo.Default)
            {
                changedInfo.Add(addDefaultCalendarAreaInfo(calendarAreaInfo));
            }
            else
            {
                if (!existDefaultCalendarAreaInfo())
                {
                    changedInfo.Add(createDefaultCalendarAreaInfo());
                }

                changedInfo.Add(addNonDefaultCalendarAreaInfo(calendarAreaInfo));
            }
            return changedInfo;
        }


        private bool existDefaultCalendarAreaInfo()
        {
            CalendarAreaInfo foundCalendarAreaInfo;
            // The default is found only by its exact fixed Start timestamp, the same value
            // createDefaultCalendarAreaInfo writes.
            foundCalendarAreaInfo = (from s in CalendarAreaInfos where s.CalendarArea.Start == new DateTime(1900, 1, 1, 0, 0, 0) select s).FirstOrDefault<CalendarAreaInfo>();
            return foundCalendarAreaInfo != null;
        }

        private AZModell_Schedule createDefaultCalendarAreaInfo()
        {
            AZModell_Schedule defaultCalendarArea = new AZModell_Schedule();

            defaultCalendarArea.ID_PlanGroup = 0;
            defaultCalendarArea.ID_Kal_Modelle = ActualWorkstationModelID;
            defaultCalendarArea.Start = new DateTime(1900, 1, 1, 0, 0, 0);
            defaultCalendarArea.RecordingRelevant = true;
            // Convert.ToInt16 throws OverflowException when VTTermNum lies outside -32768 to
            // 32767.
            defaultCalendarArea.VTTERMNUM = Convert.ToInt16(this.VTTermNum);
            defaultCalendarArea.MarkAsAdded();

            CalendarAreaInfo calendarAreaInfo = new CalendarAreaInfo();
            // The ID uses the count before adding, so with two entries present the default gets
            // the ID ending in #2.
            calendarAreaInfo.ID = "WS-CalendarArea#" + CalendarAreaInfos.Count;
            calendarAreaInfo.CalendarArea = defaultCalendarArea;
            CalendarAreaInfos.Add(calendarAreaInfo);

            return defaultCalendarArea;
        }


        public AZModell_Schedule addDefaultCalendarAreaInfo(CalendarAreaInfo calendarAreaInfo)
        {
            AZModell_Schedule foundCalendarArea;

            CalendarAreaInfo foundCalendarAreaInfo;
            // Matching is by the incoming Start, not by the fixed default value, so any entry with
            // the same Start is treated as this default.
            foundCalendarArea = (from s in CalendarAreaInfos where s.CalendarArea.Start == calendarAreaInfo.CalendarArea.Start select s.CalendarArea).FirstOrDefault();
            if (foundCalendarArea == null)
            {
                foundCalendarArea = new AZModell_Schedule();
                foundCalendarArea.ID_PlanGroup = calendarAreaInfo.CalendarArea.ID_PlanGroup;
                // The model comes from ActualWorkstationModelID, and the incoming model is ignored
                // for a new default.
                foundCalendarArea.ID_Kal_Modelle = ActualWorkstationModelID;
                foundCalendarArea.Start = calendarAreaInfo.CalendarArea.Start;
                foundCalendarArea.RecordingRelevant = true;
                foundCalendarArea.VTTERMNUM = Convert.ToInt16(this.VTTermNum);
                foundCalendarArea.MarkAsAdded();

                CalendarAreaInfo newCalendarAreaInfo = new CalendarAreaInfo();
                newCalendarAreaInfo.ID = calendarAreaInfo.ID;
                newCalendarAreaInfo.CalendarArea = foundCalendarArea;
                CalendarAreaInfos.Add(newCalendarAreaInfo);
            }
            else
            {
                // An existing entry only takes over the incoming ID; its schedule fields stay as
                // they are, and that schedule is returned unchanged.
                foundCalendarAreaInfo = CalendarAreaInfos.Where(i => i.CalendarArea.Start == calendarAreaInfo.CalendarArea.Start).FirstOrDefault();
                foundCalendarAreaInfo.ID = calendarAreaInfo.ID;
            }
            return foundCalendarArea;
        }


        public AZModell_Schedule addNonDefaultCalendarAreaInfo(CalendarAreaInfo calendarAreaInfo)
        {
            CalendarAreaInfo foundCalendarAreaInfo;
            // A match on Start turns this into an update of the existing schedule; otherwise the
            // freshly built schedule below is added.
            foundCalendarAreaInfo = CalendarAreaInfos.Where(i => i.CalendarArea.Start == calendarAreaInfo.CalendarArea.Start).FirstOrDefault();

            AZModell_Schedule newCalendarArea = new AZModell_Schedule();
            newCalendarArea.ID_PlanGroup = calendarAreaInfo.CalendarArea.ID_PlanGroup;
            newCalendarArea.ID_Kal_Modelle = calendarAreaInfo.CalendarArea.ID_Kal_Modelle;
            newCalendarArea.Start = calendarAreaInfo.CalendarArea.Start;
            newCalendarArea.RecordingRelevant = calendarAreaInfo.CalendarArea.RecordingRelevant;
            newCalendarArea.VTTERMNUM = Convert.ToInt16(this.VTTermNum);
            newCalendarArea.MarkAsAdded();

            CalendarAreaInfo newCalendarAreaInfo = new CalendarAreaInfo();
            newCalendarAreaInfo.ID = calendarAreaInfo.ID;
            newCalendarAreaInfo.CalendarArea = newCalendarArea;

            if (foundCalendarAreaInfo != null)
            {
                foundCalendarAreaInfo.CalendarArea.ID_Kal_Modelle = calendarAreaInfo.CalendarArea.ID_Kal_Modelle;
                foundCalendarAreaInfo.CalendarArea.ID_PlanGroup = calendarAreaInfo.CalendarArea.ID_PlanGroup;
                foundCalendarAreaInfo.CalendarArea.RecordingRelevant = calendarAreaInfo.CalendarArea.RecordingRelevant;
                foundCalendarAreaInfo.ID = calendarAreaInfo.ID;

                // Unchanged and deleted schedules become modified so the copied values count as
                // changes and a deleted one is revived; an added schedule keeps its Added state.
                switch (foundCalendarAreaInfo.CalendarArea.ChangeTracker.State)
                {
                    case ObjectState.Unchanged:
                        foundCalendarAreaInfo.CalendarArea.MarkAsModified();
                        break;
                    case ObjectState.Modified:
                        //do nothing
                        break;
                    case ObjectState.Deleted:
                        foundCalendarAreaInfo.CalendarArea.MarkAsModified();
                        break;
                    default:
                        break;
                }

                // The existing schedule is returned, so in this case the new object built above is
                // not added to the list.
                newCalendarArea = foundCalendarAreaInfo.CalendarArea;
            }
            else
            {
                CalendarAreaInfos.Add(newCalendarAreaInfo);
            }

            return newCalendarArea;
        }
        #endregion
    }
}
