using System.Configuration;

namespace AddinRibbon
{
    /// <summary>
    /// The add-in's settings, read once from its own config file beside its assembly
    /// </summary>
    public sealed class SettingsReader
    {
        public static SettingsReader Instance { get; } = new SettingsReader();

        public bool TracesEnabled { get; }

        private SettingsReader()
        {
            var Settings = ConfigurationManager.OpenExeConfiguration(typeof(SettingsReader).Assembly.Location).AppSettings.Settings;
            TracesEnabled = bool.TryParse(Settings["TracesEnabled"]?.Value, out bool Enabled) && Enabled;
        }
    }
}
