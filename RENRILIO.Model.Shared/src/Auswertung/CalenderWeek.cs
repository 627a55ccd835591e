/*
 * Holds one integer week number, with no range check.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class CalenderWeek
    {
        private int _calenderWeek;

        public int calenderWeek { get { return _calenderWeek; } set { _calenderWeek = value; } }
    }
}
