/*
 * Data contract that describes one resource with its counters and its links to sub-resources and
 * maintenance tasks. IsReference keeps object identity during serialization, so an instance
 * reached twice is written once. GetKnownTypes supplies the known types named in the KnownType
 * attribute.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RENRILIO.Service.BAPI
{
    [DataContract(IsReference = true)]
    [KnownType("GetKnownTypes")]
    public class ResourceInfo
    {
        [DataMember]
        public string ID { get; internal set; }
        [DataMember]
        public string ParentID { get; internal set; }
        [DataMember]
        public string ResourceName { get; internal set; }
        [DataMember]
        public string ResourceState { get; internal set; }
        [DataMember]
        public string ActualPlace { get; internal set; }
        [DataMember]
        public double TotalPieces { get; internal set; }
        [DataMember]
        public double TotalCycles { get; internal set; }
        [DataMember]
        public double TotalRuntime { get; internal set; }
        [DataMember]
        public double RemainingPieces { get; internal set; }
        [DataMember]
        public double RemainingCycles { get; internal set; }
        [DataMember]
        public double RemainingRuntime { get; internal set; }
        [DataMember]
        public bool MaintenanceApplied { get; internal set; }
        [DataMember]
        public Dictionary<string, string> SubResourceIDs { get; private set; }
        [DataMember]
        public Dictionary<string, MaintenanceTaskInfo> MaintenanceTaskInfos { get; private set; }

        /// <summary>
        /// Creates empty dictionaries so the add methods can be called at once.
        /// DataContractSerializer does not run constructors, so deserialized instances get their
        /// dictionaries from the data through the private setters.
        /// </summary>
        public ResourceInfo()
        {
            this.SubResourceIDs = new Dictionary<string, string>();
            this.MaintenanceTaskInfos = new Dictionary<string, MaintenanceTaskInfo>();
        }

        public static Type[] GetKnownTypes()
        {
            return new Type[] { typeof(ResourceInfo) };
        }

        public void addMaintenanceTaskInfo(MaintenanceTaskInfo oMaintenanceTaskInfo)
        {
            // Keyed by the task's ID, and a later task with the same ID is ignored. A null ID
            // makes ContainsKey throw ArgumentNullException.
            if (!this.MaintenanceTaskInfos.ContainsKey(oMaintenanceTaskInfo.ID))
                this.MaintenanceTaskInfos.Add(oMaintenanceTaskInfo.ID, oMaintenanceTaskInfo);
        }

        public void addSubResourceID(string sSubResourceID)
        {
            // The ID is used as both key and value, so the dictionary works as a set and repeated
            // IDs are dropped.
            if (!this.SubResourceIDs.ContainsKey(sSubResourceID))
                this.SubResourceIDs.Add(sSubResourceID, sSubResourceID);
        }

    }
}
