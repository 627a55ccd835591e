/*
 * Holds two dates as plain strings. Nothing here parses them, checks their format or checks that
 * one comes before the other.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class AnalyzeDistance
    {
        private string _beginDate;
        private string _endDate;

        public string beginDate { get { return _beginDate; } set { _beginDate = value; } }
        public string endDate { get { return _endDate; } set { _endDate = value; } }
    }
}
