/*
 * Plain holder for three double expected-time figures, with no calculation or checks.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class ExpectedTime
    {
        public double expectedTimePer100Pieces { get; set; }
        public double expectedTime { get; set; }
        public double suggestedExpectedTime { get; set; }
    }
}
