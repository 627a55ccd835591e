/*
 * Carries four double figures named productivity, efficency, quality and oee, with no calculation.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class OEE
    {
        public double productivity { get; set; }
        public double efficency { get; set; }
        public double quality { get; set; }
        public double oee { get; set; }
    }
}
