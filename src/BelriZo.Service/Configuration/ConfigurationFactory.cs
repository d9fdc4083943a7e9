/*
 * Builds the configuration for one user account by wrapping the given defaults in a file-backed
 * configuration that reads a per-user macOS JSON settings file.
 */
using Serilog;
using BelriZo.Core.Dalrotia;

namespace BelriZo.Service.Configuration
{
	public static class ConfigurationFactory
	{
        private const string MacOsPrintAppConfigFile = @"/Users/{}/Library/Application Support/DalroTo/ez.login.eas.mac/userDefaults.json";

		public static IConfiguration GetConfiguration(IConfiguration defaults, string userAccountIdentifier)
		{
            Log.Debug("Loading settings from Files ({PrintAppTokenFile}, {PrintAppConfigFile}) for entity: {UserAccountIdentifier}",
                       null,
                       MacOsPrintAppConfigFile,
                       userAccountIdentifier);
            
            // The "{}" in the path template is replaced by the account identifier, so "u1" gives a
            // path under /Users/u1; the token file argument is passed as null.
            return new FileSourceConfiguration(defaults,
                                               userAccountIdentifier,
                                               null,
                                               MacOsPrintAppConfigFile.Replace("{}", userAccountIdentifier));
        }
    }
}
