/*
 * Holds seven unit strings, one property each, and each property passes straight through to its
 * backing field. Nothing in this class formats numbers with these strings or supplies defaults, so
 * each stays null until assigned.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class Units
    {
        private string _hour;
        private string _percent;
        private string _pieces;
        private string _perHour;
        private string _mm;
        private string _currency;
        private string _piecePerHour;

        public string hour { get { return _hour; } set { _hour = value; } }
        public string percent { get { return _percent; } set { _percent = value; } }
        public string pieces { get { return _pieces; } set { _pieces = value; } }
        public string perHour { get { return _perHour; } set { _perHour = value; } }
        public string mm { get { return _mm; } set { _mm = value; } }
        public string currency { get { return _currency; } set { _currency = value; } }
        public string piecePerHour { get { return _piecePerHour; } set { _piecePerHour = value; } }
    }
}
