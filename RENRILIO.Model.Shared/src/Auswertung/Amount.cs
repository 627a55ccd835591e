/*
 * Groups four piece-count objects into one holder. Each property reads and writes its backing
 * field directly, with no checks, so any of the four stays null until a caller assigns it.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class Amount
    {
        private TotalPieces _totalPieces;
        private WastePieces _wastePieces;
        private GoodPieces _goodPieces;
        private ReworkPieces _reworkPieces;

        public TotalPieces totalPieces { get { return _totalPieces; } set { _totalPieces = value; } }
        public WastePieces wastePieces { get { return _wastePieces; } set { _wastePieces = value; } }
        public GoodPieces goodPieces { get { return _goodPieces; } set { _goodPieces = value; } }
        public ReworkPieces reworkPieces { get { return _reworkPieces; } set { _reworkPieces = value; } }
    }
}
