/*
 * Pairs a machine name with a machine group, both held as plain settable strings.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class MachineList
    {
        public string machineGroup { get; set; }
        public string maschineName { get; set; }
    }
}
