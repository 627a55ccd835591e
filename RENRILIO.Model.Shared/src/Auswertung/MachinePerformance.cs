/*
 * Groups an article with its planned times, amount and performance objects; it holds only
 * references.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class MachinePerformance
    {
        public Article article { set; get; }
        public PlannedTimes plannedTimes { get; set; }
        public PlannedAmount plannedAmount { get; set; }
        public PlannedPerformance plannedPerformance { set; get; }

    }
}
