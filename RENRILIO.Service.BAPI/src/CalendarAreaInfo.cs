/*
 * Holds one serializable pairing of an ID string with a schedule, plus a default flag, for
 * data-contract transfer. IsReference makes the serializer keep object identity, so an instance
 * reached twice is written once and then referenced.
 */
using System;
using System.Runtime.Serialization;
using RENRILIO.Model.Shared;


namespace RENRILIO.Service.BAPI
{
	[DataContract(IsReference = true)]
	[System.Runtime.Serialization.KnownType("GetKnownTypes")]
    public class CalendarAreaInfo
    {
        [DataMember]
        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }

        [DataMember]
        public AZModell_Schedule CalendarArea
        {
            get { return _calendarArea; }
            set { _calendarArea = value; }
        }

        [DataMember]
        public bool Default
        {
            get { return _default; }
            set { _default = value; }
        }


        public CalendarAreaInfo()
        {
            Default = false;
        }

        public CalendarAreaInfo(string id, AZModell_Schedule schedule)
        {
            ID = id;
            CalendarArea = schedule;
            Default = false;
        }

        /// <summary>
        /// The KnownType attribute on the class names this method, so the serializer calls it to
        /// learn which types may appear; the list holds only this class.
        /// </summary>
        public static Type[] GetKnownTypes()
        {
            return (new Type[] { typeof(CalendarAreaInfo) });
        }

        private string _id;
        private AZModell_Schedule _calendarArea;
        private bool _default;
    }
}
