/*
 * A serializable data contract that carries one maintenance task: its identity, its state, the due
 * counters (pieces, cycles, operating hours, interval) and the values recorded when it was
 * finished. The setters are internal, so only code in this assembly fills instances, while clients
 * only read them. IsReference = true makes the serializer keep object identity, so a task
 * referenced twice is written once.
 */
using System;
using System.Runtime.Serialization;

namespace RENRILIO.Service.BAPI {
    [KnownType("GetKnownTypes")]
    [DataContract(IsReference = true)]
    public partial class MaintenanceTaskInfo {

        [DataMember]
        public string ID { get; internal set; }

        [DataMember]
        public string Name { get; internal set; }

        [DataMember]
        public string Type { get; internal set; }

        [DataMember]
        public string State { get; internal set; }

        [DataMember]
        public DateTime Date { get; internal set; }

        [DataMember]
        public double Pieces { get; internal set; }

        [DataMember]
        public double Cycles { get; internal set; }

        [DataMember]
        public double OperatingHours { get; internal set; }

        [DataMember]
        public int Interval { get; internal set; }

        [DataMember]
        public DateTime LastUpdated { get; internal set; }

        [DataMember]
        public DateTime FinishedDate { get; internal set; }

        [DataMember]
        public DateTime FinishedDateTarget { get; internal set; }

        [DataMember]
        public double FinishedPieces { get; internal set; }

        [DataMember]
        public double FinishedCycles { get; internal set; }

        [DataMember]
        public double FinishedOperatingHours { get; internal set; }

        [DataMember]
        public int FinishedInterval { get; internal set; }

        [DataMember]
        public int MaschineCareType { get; internal set; }

        [DataMember]
        public bool AllCounterClasses { get; internal set; }

        [DataMember]
        public bool OnlyClockSignals { get; internal set; }

        [DataMember]
        public bool CalculateIntervalByLastTarget { get; internal set; }

        [DataMember]
        public bool KeineAngabe { get; internal set; }

        /// <summary>
        /// Leaves every member at its default, for example null strings and DateTime.MinValue
        /// dates.
        /// </summary>
        public MaintenanceTaskInfo() { }

        /// <summary>
        /// The KnownType attribute names this method, and it lists only this class itself.
        /// </summary>
        public static Type[] GetKnownTypes() {
            return new[] {typeof(MaintenanceTaskInfo)};
        }

    }
}
