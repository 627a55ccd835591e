/*
 * Plain holder for a single double registered time, with no logic.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class RegisteredTime
    {
        public double registeredTime { get; set; }
    }
}
