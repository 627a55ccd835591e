/*
 * Reads the appSettings section of the configuration file that belongs to this assembly, found
 * through the assembly's own path, into one lazily created instance. ReadConfig must be called
 * before the properties are read, or they return empty strings.
 */
using System;
using System.Configuration;

namespace ReportingServices
{
    public class ConfigReader
    {
        private static ConfigReader inst;
        public static ConfigReader instance()
        {
            if (inst == null)
            {
                inst = new ConfigReader();
            }

            return inst;
        }

        public void ReadConfig()
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(GetType().Assembly.Location);
            System.Configuration.AppSettingsSection appSection = (AppSettingsSection)config.GetSection("appSettings");
            try
            {
                // A missing key makes Settings return null, so reading Value throws and the
                // address falls back to localhost on port 65535.
                bapiPath = appSection.Settings[Constants.BAPIPath].Value;
            }
            catch(Exception){
                bapiPath = "net.tcp://localhost:65535";
            }

            try
            {
                // Without this entry the path stays empty.
                oeeOverwritePath = appSection.Settings[Constants.OEEConfigEntry].Value;
            }
            catch (Exception) { }
        }

        private string bapiPath = "";
        public string BAPIPath
        {
            get { return bapiPath; }
        }

        private string oeeOverwritePath = "";
        public string OEEOverWritePath
        {
            get { return oeeOverwritePath; }
        }
    }
}
