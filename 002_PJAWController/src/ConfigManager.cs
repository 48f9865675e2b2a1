/*
 * The settings that the clients change, kept in the encrypted advance_warning_config.xml of the
 * data folder.
 */
using System.IO;
using PJAW.DataAccesser;

namespace PJAW.Configuration
{
    public class ConfigManager
    {
        public static ConfigManager Instance { get; } = new ConfigManager();

        private static string path => Path.Combine(ApplicationInfo.DataFolderPath, "advance_warning_config.xml");

        public AdvanceWarningConfig AdvanceWarningConfig { get; set; } = new AdvanceWarningConfig();

        /// <summary>Reads the settings; without a file the defaults stay.</summary>
        public bool LoadAdvanceWarningConfig()
        {
            AdvanceWarningConfig config;
            if (!File.Exists(path))
                return true;
            if (!new XmlFileAccess<AdvanceWarningConfig>(path, true, true).GetData(out config))
                return false;
            AdvanceWarningConfig = config;
            return true;
        }

        public bool SaveAdvanceWarningConfig() => new XmlFileAccess<AdvanceWarningConfig>(path, true, true).SetData(AdvanceWarningConfig);
    }
}
