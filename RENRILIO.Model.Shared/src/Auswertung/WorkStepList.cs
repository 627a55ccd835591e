namespace RENRILIO.Model.Shared.Auswertung
{
    /// <summary>
    /// Class for holding a workstep list
    /// </summary>
    public class WorkStepList
    {
        /// <summary>
        /// All values, callIndex included, are stored as plain strings without checks.
        /// </summary>
        public string machineName { get; set; }
        public string callIndex { get; set; }
        public string workstep { get; set; }
    }
}
