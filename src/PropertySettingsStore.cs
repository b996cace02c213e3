using System.Configuration;
using System.IO;

namespace BioComponentMonitor
{
    /// <summary>
    /// The appSettings of the monitor's own config file (BioComponentMonitor.exe.config).
    /// </summary>
    public class PropertySettingsStore
    {
        public static PropertySettingsStore Instance { get; } = new PropertySettingsStore();

        private Configuration _configuration;

        private PropertySettingsStore()
        {
            Reload();
        }

        public string ConfigPath => _configuration.FilePath;
        public string Host => Get("Host");
        public int Port => int.Parse(Get("Port"));
        public string Executable => Get("Executable");
        /// <summary>A relative folder is taken from the config file's folder.</summary>
        public string WorkingDirectory => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(ConfigPath), Get("WorkingDirectory")));
        public string Certificate => Get("Certificate");
        public bool RunProcessOnStartup => bool.Parse(Get("RunProcessOnStartup"));
        public bool StartMinimized => bool.Parse(Get("StartMinimized"));

        /// <summary>
        /// Reads the config file again, so edits count without relaunching the monitor.
        /// </summary>
        public void Reload()
        {
            _configuration = ConfigurationManager.OpenExeConfiguration(typeof(PropertySettingsStore).Assembly.Location);
        }

        private string Get(string key)
        {
            return _configuration.AppSettings.Settings[key]?.Value;
        }
    }
}
