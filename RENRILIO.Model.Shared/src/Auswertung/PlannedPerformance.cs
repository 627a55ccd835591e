/*
 * Plain holder for a single double planned performance value, with no logic.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class PlannedPerformance
    {
        public double plannedPerformance { get; set; }
    }
}
