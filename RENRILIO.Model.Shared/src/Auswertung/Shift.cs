/*
 * Holds a shift's number and length as a plain data object; both properties only read and write
 * their backing fields, with no checks, events or change tracking.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class Shift
    {
        private int _shiftNumber;
        private double _shiftLength;

        public int shiftNumber
        {
            get
            {
                return this._shiftNumber;
            }
            set
            {
                this._shiftNumber = value;
            }
        }
        public double shiftLength
        {
            get
            {
                return this._shiftLength;
            }
            set
            {
                this._shiftLength = value;
            }
        }
    }
}
