/*
 * Pairs a rework piece count with a percent value, both doubles. Neither value is derived from or
 * checked against the other here.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class ReworkPieces
    {
        private double _reworkPieces;
        private double _reworkPiecesInPercent;

        public double reworkPieces { get { return _reworkPieces; } set { _reworkPieces = value; } }
        public double reworkPiecesInPercent { get { return _reworkPiecesInPercent; } set { _reworkPiecesInPercent = value; } }
    }
}
