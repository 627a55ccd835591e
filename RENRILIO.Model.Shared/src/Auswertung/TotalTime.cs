/*
 * Plain holder for a single double total time, with no logic.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class TotalTime
    {
        public double totalTime { get; set; }
    }
}
