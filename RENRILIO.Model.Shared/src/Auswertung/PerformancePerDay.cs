/*
 * Plain holder for one double per-day performance figure, with no logic.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class PerformancePerDay
    {
        public double performancePerDay { get; set; }
    }
}
