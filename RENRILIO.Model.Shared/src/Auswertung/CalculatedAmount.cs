/*
 * Plain holder for a single double amount, with no logic.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class CalculatedAmount
    {
        public double calculatedAmount { get; set; }
    }
}
