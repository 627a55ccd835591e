/*
 * Plain holder for a single double workload value, with no logic.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class WorkLoad
    {
        public double workload { get; set; }
    }
}
