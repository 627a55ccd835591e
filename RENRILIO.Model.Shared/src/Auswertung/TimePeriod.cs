/*
 * Holds the start and end of a period as plain, unparsed strings.
 */
using System;

namespace RENRILIO.Model.Shared.Auswertung
{
    public class TimePeriod
    {
        public String beginTimePeriod { get; set; }
        public String endTimePeriod { get; set; }
    }
}
