/*
 * Wraps a single plan group string in a settable property, with no other logic.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class Plangroup
    {
        public string planGroup { get; set; }
    }
}
