/*
 * Holds a single settable string, charge, with no logic of its own.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class Charge
    {
        public string charge { get; set; }
    }
}
