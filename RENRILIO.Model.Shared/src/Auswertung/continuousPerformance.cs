/*
 * Plain holder for one double per-hour continuous performance figure, with no logic.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class continuousPerformance
    {
        public double continuousPerformancePerHour { get; set; }
    }
}
