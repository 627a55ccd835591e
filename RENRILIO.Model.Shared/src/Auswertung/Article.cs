/*
 * Plain holder for nine string values about an article on a machine, among them order, workstep,
 * position and drawing number; diameter and weight are strings too.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    /// <summary>
    /// Class for holding data retrieved from Article
    /// </summary>
    public class Article
    {
        public string machineName { get; set; }
        
        public string articleName { get; set; }

        public string order { get; set; }

        public string orderWorkstep { get; set; }

        public string position { get; set; }

        public string fCharge { get; set; }

        public string diameter { get; set; }

        public string weight { get; set; }

        public string drawingNumber { get; set; }
    }
}
