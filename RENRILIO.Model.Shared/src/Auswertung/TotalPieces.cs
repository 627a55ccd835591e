/*
 * Pairs a total piece count with a percent value, both doubles. Neither value is computed from or
 * checked against the other here.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class TotalPieces
    {
        private double _totalPieces;
        private double _totalPiecesInPercent;

        public double totalPieces { get { return _totalPieces; } set { _totalPieces = value; } }
        public double totalPiecesInPercent { get { return _totalPiecesInPercent; } set { _totalPiecesInPercent = value; } }
    }
}
