/*
 * Keys that ConfigReader looks up in the appSettings section.
 */
namespace ReportingServices
{
   public class Constants
    {
       public const string OEEConfigEntry = "OEEOverwrite";
       public const string BAPIPath = "PathBAPI";

    }
}
