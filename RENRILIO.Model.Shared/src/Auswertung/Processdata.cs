/*
 * Holds the figures for one named measured value as plain settable properties with no logic of
 * their own; the timestamp is kept as a string and is never parsed here.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class Processdata
    {

        /// <summary>
        /// Bezeichnung / Name des Messwertes 
        /// </summary>
        public string measuredValue { get; set; }

        public double targetValue { get; set; }

        public double utolValue { get; set; }

        public double otolValue { get; set; }

        public double actualValue { get; set; }

        public double minValue { get; set; }

        public double maxValue { get; set; }

        public double averageValue { get; set; }

        public string timestamp { get; set; }



        public Processdata() { }
    }
}
