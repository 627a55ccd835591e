using System.Runtime.Serialization;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Second piece of MaintenanceTaskInfo; the data contract, its known types and the ID stand in
    /// MaintenanceTaskInfo.cs.
    /// </summary>
    public partial class MaintenanceTaskInfo
    {
        [DataMember]
        public string ParentID { get; internal set; }
        [DataMember]
        public string MaintenanceTaskName { get; internal set; }
        [DataMember]
        public double MaintenanceTaskWorkTime { get; internal set; }
    }
}
