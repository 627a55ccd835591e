/*
 * Holds five piece counts for an accounting record as plain doubles. Each property stores and
 * returns its backing field unchanged, and no member computes or checks one count against another.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class AccountingRecordAmounts
    {
        private double _totalPieces;
        /// <summary>
        /// Declared as double rather than int, so fractional or negative amounts are stored exactly
        /// as given.
        /// </summary>
        public double totalPieces
        {
            get { return _totalPieces; }
            set { _totalPieces = value; }
        }
        private double _goodPieces;
        public double goodPieces
        {
            get { return _goodPieces; }
            set { _goodPieces = value; }
        }
        private double _wastePieces;
        public double wastePieces
        {
            get { return _wastePieces; }
            set { _wastePieces = value; }
        }
        private double _reworkPieces;
        public double reworkPieces
        {
            get { return _reworkPieces; }
            set { _reworkPieces = value; }
        }
        private double _correctionPieces;
        public double correctionPieces
        {
            get { return _correctionPieces; }
            set { _correctionPieces = value; }
        }
    }
}
