/*
 * Plain holder for two double times and a factor, with no logic.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class CalculatedTimes
    {
        public double productionTime { get; set; }
        public double workTime { get; set; }
        public double factor { get; set; }
    }
}
