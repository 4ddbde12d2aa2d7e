/*
 * Reads the ApplicationBin and FrameworkBin app settings from a config file at a given path,
 * opening it as a mapped exe configuration rather than the running process's own file. A lazily
 * created shared instance exposes the method.
 */
using Pellarex.EstroAF.Core;
using System.Configuration;
using System.IO;

namespace Pellarex.EstroAF.Core
{
    public class ConfigurationManagerDesignerSupportHelper
    {
        private static ConfigurationManagerDesignerSupportHelper mCurrent;
        public static ConfigurationManagerDesignerSupportHelper Current
        {
            get
            {
                if (mCurrent == null) mCurrent = new ConfigurationManagerDesignerSupportHelper();
                return mCurrent;
            }
        }

        public void PrepareDesignerSupport(string _DesignConfigPath, out string ApplicationBin, out string FrameworkBin)
        {
            // Both outputs stay null when no file exists at the path.
            ApplicationBin = null;
            FrameworkBin = null;

            //PREPARA CARICAMENTO CONFIGURAZIONE PER SIMULARE EXECUTABLE
            ExeConfigurationFileMap configFileMap = new ExeConfigurationFileMap();
            configFileMap.ExeConfigFilename = _DesignConfigPath;
            if (System.IO.File.Exists(configFileMap.ExeConfigFilename))
            {
                Configuration cfgMain = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);

                // The Settings indexer returns null for a missing key, so a file lacking either
                // key makes the Value access throw.
                ApplicationBin = cfgMain.AppSettings.Settings["ApplicationBin"].Value;
                FrameworkBin = cfgMain.AppSettings.Settings["FrameworkBin"].Value;
            }
        }
    }
}
