/*
 * Pairs a waste piece count with a percent value, both doubles. Neither value is derived from or
 * checked against the other here.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class WastePieces
    {
        private double _wastePieces;
        private double _wastePiecesInPercent;

        public double wastePieces { get { return _wastePieces; } set { _wastePieces = value; } }
        public double wastePiecesInPercent { get { return _wastePiecesInPercent; } set { _wastePiecesInPercent = value; } }
    }
}
