/*
 * Holds planned start and end dates as raw strings rather than parsed date values.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class SchedulingData
    {
        public string plannedStartDate { get; set; }
        public string plannedEndDate { get; set; }
    }
}
