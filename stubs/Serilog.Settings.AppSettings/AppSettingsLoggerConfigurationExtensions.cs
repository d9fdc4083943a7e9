// Stand-in for the Serilog.Settings.AppSettings package (not served): ReadFrom.AppSettings applies
// the "serilog:" keys of an app config's <appSettings> (minimum level and its overrides).
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using Serilog.Configuration;
using Serilog.Events;

namespace Serilog
{
    /// <summary>
    /// Only the minimum level and its overrides are applied here; other serilog: keys, such as the
    /// using, write-to and enrich ones that the Serilog.Settings.AppSettings package reads, are
    /// ignored by this stub.
    /// </summary>
    public static class AppSettingsLoggerConfigurationExtensions
    {
        private const string MinimumLevelKey = "serilog:minimum-level";
        private const string OverridePrefix = "serilog:minimum-level:override:";

        /// <summary>
        /// Reads the exe's app config, or the config file at filePath when one is given; a file
        /// that is not there is ignored. With settingPrefix, keys read "prefix:serilog:…".
        /// </summary>
        public static LoggerConfiguration AppSettings(this LoggerSettingsConfiguration settingConfiguration,
                                                      string settingPrefix = null,
                                                      string filePath = null)
        {
            return settingConfiguration.Settings(new AppSettingsSettings(settingPrefix, filePath));
        }

        private class AppSettingsSettings : ILoggerSettings
        {
            private readonly string _prefix;
            private readonly string _filePath;

            public AppSettingsSettings(string settingPrefix, string filePath)
            {
                _prefix = string.IsNullOrEmpty(settingPrefix) ? "" : settingPrefix + ":";
                _filePath = filePath;
            }

            public void Configure(LoggerConfiguration loggerConfiguration)
            {
                System.Configuration.Configuration config;
                if (_filePath == null)
                {
                    config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                }
                else if (File.Exists(_filePath))
                {
                    config = ConfigurationManager.OpenMappedExeConfiguration(
                        new ExeConfigurationFileMap { ExeConfigFilename = _filePath }, ConfigurationUserLevel.None);
                }
                else
                {
                    return;
                }

                foreach (var setting in config.AppSettings.Settings.Cast<KeyValueConfigurationElement>())
                {
                    if (!setting.Key.StartsWith(_prefix, StringComparison.Ordinal))
                        continue;

                    var key = setting.Key.Substring(_prefix.Length);
                    if (key == MinimumLevelKey)
                        loggerConfiguration.MinimumLevel.Is(ParseLevel(setting.Value));
                    else if (key.StartsWith(OverridePrefix, StringComparison.Ordinal))
                        loggerConfiguration.MinimumLevel.Override(key.Substring(OverridePrefix.Length), ParseLevel(setting.Value));
                }
            }

            private static LogEventLevel ParseLevel(string value) =>
                Enum.Parse<LogEventLevel>(value.Trim(), ignoreCase: true);
        }
    }
}
