/*
 * Plain holder for two double performance figures, with no logic.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class ArticlePerformance
    {
        public double riggingPerformance { get; set; }
        public double productionPerformance { get; set; }
    }
}
