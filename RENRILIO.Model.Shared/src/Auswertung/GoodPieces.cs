/*
 * Pairs a piece count with a percent value, both doubles. Neither value is computed from or
 * checked against the other.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class GoodPieces
    {
        private double _goodPieces;
        private double _goodPiecesInPercent;

        public double goodPieces { get { return _goodPieces; } set { _goodPieces = value; } }
        public double goodPiecesInPercent { get { return _goodPiecesInPercent; } set { _goodPiecesInPercent = value; } }
    }
}
