using System;
using System.IO;
using TotalControlLite.Helpers;

namespace TotalControlLite.Model
{
    /// <summary>
    /// The point of sale's settings, read from an XML file in the TotalControlLite folder under the
    /// common application data folder.
    /// </summary>
    public class Settings : PersistableObject
    {
        /// <summary>
        /// The folder that holds the settings file, the licence, the log and the local database.
        /// </summary>
        public static readonly string ConfigFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TotalControlLite");

        public SystemSettings SystemSettings { get; set; } = new SystemSettings();
        public ProxySettings ProxySettings { get; set; } = new ProxySettings();

        /// <summary>
        /// The settings file's path, after making its folder; empty when the folder cannot be made.
        /// </summary>
        public string GetConfigPath()
        {
            try
            {
                Directory.CreateDirectory(ConfigFolder);
                return Path.Combine(ConfigFolder, "Settings.xml");
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// SystemTypeID picks the connector: 1 OOC, 2 TotalControl (at SystemAddress), 3 in-memory
    /// test, 4 OOC test.
    /// </summary>
    public class SystemSettings
    {
        public int SystemTypeID { get; set; }
        public string SystemAddress { get; set; } = string.Empty;
        public bool SystemLowDetail { get; set; }
        public string SystemDeviceLocation { get; set; } = string.Empty;
        public string SystemDeviceName { get; set; } = string.Empty;
    }

    public class ProxySettings
    {
        public bool ProxyEnabled { get; set; }
        public string ProxyAddress { get; set; } = string.Empty;
        public string ProxyUsername { get; set; } = string.Empty;
        public string ProxyPassword { get; set; } = string.Empty;
    }
}
