/*
 * Combines a planned piece count and a percentage with total and waste piece objects. Every member
 * is a plain pass-through property, so no percentage is derived from the counts here, and both
 * object references start out null.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class PlannedAmount
    {
        private double _plannedPieces;
        private double _actualToPlannedQuantityInPercent;
        private TotalPieces _totalPieces;
        private WastePieces _wastePieces;

        public double plannedPieces { get { return _plannedPieces; } set { _plannedPieces = value; } }
        public double actualToPlannedQuantityInPercent { get { return _actualToPlannedQuantityInPercent; } set { _actualToPlannedQuantityInPercent = value; } }
        public TotalPieces totalPieces { get { return _totalPieces; } set { _totalPieces = value; } }
        public WastePieces wastePieces { get { return _wastePieces; } set { _wastePieces = value; } }
    }
}
