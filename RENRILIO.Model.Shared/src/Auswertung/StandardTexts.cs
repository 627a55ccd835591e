/*
 * Holds seven text values, one property each, and each property reads and writes its field
 * directly. There are no defaults, so every value is null until a caller sets it. The amount value
 * here is a string and has no link to the piece objects held by Amount.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class StandardTexts
    {
        private string _machine;
        private string _order;
        private string _callIndex;
        private string _positionNumber;
        private string _amount;
        private string _article;
        private string _reportTimespan;

        public string machine { get { return _machine; } set { _machine = value; } }
        public string order { get { return _order; } set { _order = value; } }
        public string callIndex { get { return _callIndex; } set { _callIndex = value; } }
        public string positionNumber { get { return _positionNumber; } set { _positionNumber = value; } }
        public string amount { get { return _amount; } set { _amount = value; } }
        public string article { get { return _article; } set { _article = value; } }
        public string reportTimespan { get { return _reportTimespan; } set { _reportTimespan = value; } }
    }
}
