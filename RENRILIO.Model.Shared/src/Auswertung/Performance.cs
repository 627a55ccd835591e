/*
 * Carries four double figures: actual and planned per-hour performance, their ratio and a per-day
 * value, with no logic.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class Performance
    {
        public double actualPerformancePerHour { get; set; }
        public double plannedPerformancePerHour { get; set; }
        public double actualToPlannedPerformance { get; set; }
        public double performancePerDay { get; set; }
    }
}
