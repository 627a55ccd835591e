/*
 * Holds a single settable string, reason, with no logic of its own.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class Reason
    {
        public string reason { get; set; }
    }
}
