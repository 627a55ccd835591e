/*
 * Plain data holders for time evaluation results, with no logic of their own: every figure is a
 * double property and the only strings are a machine name, a day and a date. RunTime groups one
 * machine's figures into separate sub-objects for machine runtime, idle time, rigging, production
 * and breaks, while PlannedTimes, ActualTimes and the two difference classes hold summary
 * comparisons. Unset doubles read as 0 and unset object or string properties as null, so readers
 * of a RunTime must cope with absent sub-objects.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class PossibleWorktime
    {
        /// <summary>
        /// Single figure with no planned or actual pair, unlike the classes below.
        /// </summary>
        public double possbileWorkTime { get; set; }
    }

    public class MachineRuntime
    {
        public double actualMachineRuntime { get; set; }
        public double plannedMachineRuntime { get; set; }
    }

    public class NoActionRuntime
    {
        public double actualNoActionRuntime { get; set; }
        public double plannedNoActionRuntime { get; set; }
        /// <summary>
        /// Percentage field is stored beside the raw values; nothing here computes it from them.
        /// </summary>
        public double actualNoActionInPercent { get; set; }
    }

    public class RiggingTime
    {
        public double actualTotalRiggingTime { get; set; }
        public double plannedRiggingTime { get; set; }
        public double riggingTimeWOBreakTime { get; set; }
        public double riggingTimeOnlyBreakTime { get; set; }
        public double riggingTimeInPercent { get; set; }
    }

    public class ProductionTime
    {
        public double actualTotalProdTime { get; set; }
        public double plannedProdTime { get; set; }
        public double prodTimeWOBreakTime { get; set; }
        public double prodTimeOnlyBreakTime { get; set; }
        public double prodTimeInPercent { get; set; }
    }

    public class BreakTime
    {
        public double actualBreakTime { get; set; }
        public double actualBreakTimeTotal { get; set; }
        public double plannedBreakTime { get; set; }
        public double breakTimeWOBreakTime { get; set; }
        public double breakTimeOnlyBreakTime { get; set; }
        public double breakTimeInPercent { get; set; }
    }
    /// <summary>
    /// One machine's result record: the nested objects are separate references and are not created
    /// by this class, so each starts as null until assigned.
    /// </summary>
    public class RunTime
    {
        public string machineName { get; set; }
        public MachineRuntime machRuntime { get; set; }
        public NoActionRuntime noAction { get; set; }
        public RiggingTime riggingTime { get; set; }
        public ProductionTime productionTime { get; set; }
        public BreakTime breakTime { get; set; }
        public string day { get; set; }
        public string date { get; set; }
    }

    public class PlannedTimes
    {
        public double riggingTime { get; set; }
        public double productionTime { get; set; }
        public double breakTime { get; set; }
        public double totalTime { get; set; }
        public double timeInProdAndRigging { get; set; }
    }

    public class ActualTimes
    {
        public double riggingTime { get; set; }
        public double productionTime { get; set; }
        public double breakTime { get; set; }
        public double totalTime { get; set; }
        public double timeInProdAndBreakTime { get; set; }
        public double usage { get; set; }
    }

    public class TimeDifference
    {
        public double differenceRigging { get; set; }
        public double differenceProduction { get; set; }
        public double differenceBreak { get; set; }
        public double differenceTotal { get; set; }
    }

    /// <summary>
    /// Holds a nested TimeDifference next to its own same-named difference fields, plus a min and
    /// max value for each of rigging, production, break and total.
    /// </summary>
    public class TimeDifferencePercent
    {
        public TimeDifference timedifference { get; set; }
        public double differenceRigging { get; set; }
        public double differenceProduction { get; set; }
        public double differenceBreak { get; set; }
        public double differenceTotal { get; set; }
        public double riggingMin { get; set; }
        public double riggingMax { get; set; }
        public double productionMin { get; set; }
        public double productionMax { get; set; }
        public double breakMin { get; set; }
        public double breakMax { get; set; }
        public double totalMin { get; set; }
        public double totalMax { get; set; }
    }
}
