/*
 * Records the export outcome of one item: two export flags, a state, an error text, an export time
 * kept as a string, and a correction flag. Each property only stores and returns its backing
 * field.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class ExportData
    {
        private bool _exported;
        public bool exported 
        {
        	get { return _exported; }
        	set { _exported = value; }
        }
        /// <summary>
        /// Kept as a string, so no date or time format is enforced here.
        /// </summary>
        private string _exportTime;
        public string exportTime 
        {
        	get { return _exportTime; }
        	set { _exportTime = value; }
        }
        /// <summary>
        /// Stored independently of exported, so setting one never changes the other and both can be
        /// true or false at once.
        /// </summary>
        private bool _notExported;
        public bool notExported 
        {
        	get { return _notExported; }
        	set { _notExported = value; }
        }
        private string _state;
        public string state 
        {
        	get { return _state; }
        	set { _state = value; }
        }
        private string _errorText;
        public string errorText 
        {
        	get { return _errorText; }
        	set { _errorText = value; }
        }
        private bool _correctionMade;
        public bool correctionMade 
        {
        	get { return _correctionMade; }
        	set { _correctionMade = value; }
        }
    }
}
