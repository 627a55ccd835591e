/*
 * Plain holder for two double per-hour performance figures, with no logic.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class PerformancePerHour
    {
        public double performancePerHourInProduction { get; set; }
        public double performancePerHour { get; set; }
    }
}
