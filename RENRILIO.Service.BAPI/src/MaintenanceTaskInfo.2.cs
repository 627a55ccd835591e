using System.Runtime.Serialization;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// IsReference keeps object identity when the same task is serialized more than once in a
    /// graph.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(MaintenanceTaskInfo))]
    public class MaintenanceTaskInfo
    {
        [DataMember]
        public string ID { get; internal set; }
        [DataMember]
        public string ParentID { get; internal set; }
        [DataMember]
        public string MaintenanceTaskName { get; internal set; }
        [DataMember]
        public double MaintenanceTaskWorkTime { get; internal set; }
    }
}
