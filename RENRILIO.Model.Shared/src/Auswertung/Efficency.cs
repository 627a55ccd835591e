/*
 * Pairs a double value with a date kept as an unparsed string.
 */
using System;

namespace RENRILIO.Model.Shared.Auswertung
{
    public class Efficency
    {
        public double efficencyInPercent { get; set; }
        public String dateForEfficeny { get; set; }
    }
}
