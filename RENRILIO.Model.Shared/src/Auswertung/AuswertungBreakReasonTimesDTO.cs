/*
 * Plain data holders for break-reason evaluation results. They carry no logic or validation, and
 * every value is set by callers.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class MaterialConsumption
    {
        public double materialConsumption { get; set; }
    }

    public class TimeInBreakreason
    {
        public double timeInBreakReason { get; set; }
    }

    public class Breakreason
    {
        public int breakReasonNumber { get; set; }
        public string breakReasonName { get; set; }
        public double timeInTechnicalBreak { get; set; }
        public double timeInOrgBreak { get; set; }
        public double quantityOfBreakreason { get; set; }
        public double quantityInPercent { get; set; }
        /// <summary>
        /// Because the total is wrapped in its own object, it stays null until assigned, while the
        /// double fields default to 0.
        /// </summary>
        public TimeInBreakreason totalTimeInBreakreason { get; set; }

        public bool technicalBreakReason { get; set; }
        public bool organizationalBreakReason { get; set; }
        public bool productionEntailed { get; set; }
        public bool riggingEntailed { get; set; }
    }
}
