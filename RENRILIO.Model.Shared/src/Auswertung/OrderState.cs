/*
 * Carries one order's workstation, workstep, order number, state and delivery date as plain
 * strings, along with scheduling data, planned times and actual times, and holds no logic of its
 * own.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class OrderState
    {
        public string workstation { get; set; }
        public string workstep { get; set; }
        public string orderNumber { get; set; }
        public string state { get; set; }
        public string deliveryDate { get; set; }

        public SchedulingData schedulingData { get; set; }
        public PlannedTimes plannedTimes { get; set; }
        public ActualTimes actualTimes { get; set; }
    }
}
