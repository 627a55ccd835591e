/*
 * Wraps one report name string, with no checks.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class Reportname
    {
        private string _reportName;
        public string reportName { get { return _reportName; } set { _reportName = value; } }
    }
}
