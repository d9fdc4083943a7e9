/*
 * Serves IConfiguration values from three layers, each falling back to a defaults IConfiguration.
 * An auth file, JSON or property list depending on the file extension, supplies AuthUrl, Scopes
 * and ClientId. A token source tied to the user identifier supplies the access and refresh tokens.
 * The executable's application settings supply ApiUrl, the intervals and the paths. The auth-file
 * properties block on their async reads through GetAwaiter().GetResult(). Setters with empty
 * bodies discard their values, so only Scopes, ClientId, PollingInterval, RetryCount and the two
 * tokens can be written.
 */
using System;
using System.Configuration;
using System.Threading;
using System.Threading.Tasks;
using Serilog;
using BelriZo.Core.Dalrotia;

namespace BelriZo.Service.Configuration
{
    public class FileSourceConfiguration: IConfiguration
    {
        private readonly IFileSource _config;
        /// <summary>
        /// Holds AccessToken and RefreshToken, keyed by the user identifier given to the
        /// constructor.
        /// </summary>
        private readonly IFileSource _token;
        private readonly IConfiguration _defaults;
        
        public FileSourceConfiguration(IConfiguration defaults, string userIdentifier, string tokenFileName, string configFileName)
        {
            _defaults = defaults;

            // The extension test ignores case; a name ending in neither .json nor .plist leaves
            // _config unset.
            if (configFileName.ToLower().EndsWith(".json"))
            {
                _config = new JsonFileSource(configFileName);
            } else if (configFileName.ToLower().EndsWith(".plist"))
            {
                _config = new PropertyListFileSource(configFileName);
            }
            
            _token = new EzTokenToolWrapper(userIdentifier);
        }

        private async Task<T> GetFromToken<T>(string valueName, T defaultValue, CancellationToken cancellationToken)
            where T : class
        {
            Log.Debug("GetFromToken: valueName: {valueName}, defaultValue: {DefaultValue}", valueName, defaultValue);
            return await _token.GetFromFile<T>(valueName, defaultValue, cancellationToken);
        }

        private async Task<T> GetFromAuthConfig<T>(string valueName, T defaultValue, CancellationToken cancellationToken)
            where T : class
        {
            Log.Debug("GetFromAuthConfig: valueName: {valueName}, defaultValue: {DefaultValue}", valueName, defaultValue);
            return await _config.GetFromFile<T>(valueName, defaultValue, cancellationToken);
        }

        private T GetFromConfig<T>(string valueName, T defaultValue)
            where T : class
        {
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            Log.Debug("GetFromConfig: valueName: {valueName}, defaultValue: {DefaultValue}", valueName, defaultValue);
            // A missing key yields null through ?. and falls back to the default. With T as
            // object, any stored string passes the cast, so callers convert it themselves.
            return config.AppSettings.Settings[valueName]?.Value as T ?? defaultValue;
        }

        private async Task PersistAuthConfig<T>(string valueName, T value, CancellationToken cancellationToken)
            where T:class
        {
            await _config.Persist(valueName, value, cancellationToken);
        }

        private async Task PersistToken<T>(string valueName, T value, CancellationToken cancellationToken)
            where T:class
        {
            await _token.Persist(valueName, value, cancellationToken);
        }

        private Task PersistConfig<T>(string valueName, T value, CancellationToken cancellationToken)
            where T:class
        {
            // Written to the application configuration, where GetFromConfig reads it.
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Removing the key first leaves a single entry that holds only the new value; Save
            // then writes just the modified settings.
            config.AppSettings.Settings.Remove(valueName);
            config.AppSettings.Settings.Add(valueName, Convert.ToString(value));
            config.Save(ConfigurationSaveMode.Modified);
            return Task.CompletedTask;
        }
        
        public string UserIdentifier
        {
            // Always taken from the defaults, and the setter ignores assignments.
            get => _defaults.UserIdentifier;
            set {}
        }

        public string AuthUrl
        {
            // The auth file stores this value under the key BaseUrl.
            get => GetFromAuthConfig("BaseUrl", _defaults?.AuthUrl, CancellationToken.None).GetAwaiter().GetResult();
            set {}
        }

        public string ApiUrl
        {
            get => GetFromConfig("ApiUrl", _defaults?.ApiUrl);
            set {}
        }

        public async Task<string> GetAccessToken(CancellationToken cancellationToken)
        {
            // The default is awaited first so that the token source can fall back to it when it
            // has no AccessToken.
            var @default = await _defaults?.GetAccessToken(cancellationToken);
            return await GetFromToken("AccessToken", @default, cancellationToken);
        }

        public async Task SetAccessToken(string value, CancellationToken cancellationToken)
        {
            await PersistToken("AccessToken", value, cancellationToken);
        }

        public async Task<string> GetRefreshToken(CancellationToken cancellationToken)
        {
            var @default = await _defaults?.GetRefreshToken(cancellationToken);
            return await GetFromToken("RefreshToken", @default, cancellationToken);
        }

        public async Task SetRefreshToken(string value, CancellationToken cancellationToken)
        {
            await PersistToken("RefreshToken", value, cancellationToken);
        }

        public DateTime ExpirationTime
        {
            // Returns DateTime's default value on every read and stores nothing, so expiry is
            // never tracked by this class.
            get => new DateTime();
            set {}
        }

        public string Scopes
        {
            get => GetFromAuthConfig("Scopes", _defaults?.Scopes, CancellationToken.None).GetAwaiter().GetResult();
            // Written back into the same auth file that the getter reads.
            set => PersistAuthConfig("Scopes", value, CancellationToken.None).GetAwaiter().GetResult();
        }

        public string ClientId
        {
            get => GetFromAuthConfig("ClientId", _defaults?.ClientId, CancellationToken.None).GetAwaiter().GetResult();
            set => PersistAuthConfig("ClientId", value, CancellationToken.None).GetAwaiter().GetResult();
        }

        public int PollingInterval
        {
            // Convert.ToInt32 parses the setting text, so "30" gives 30. With no setting, the
            // boxed default is used, and a null default converts to 0.
            get => Convert.ToInt32(GetFromConfig<Object>("PollingInterval", _defaults?.PollingInterval));
            // The int is boxed to object so it can go through the generic persist path, where
            // Convert.ToString stores it as text.
            set => PersistConfig<Object>("PollingInterval", value, CancellationToken.None).GetAwaiter().GetResult();
        }

        public int RetryCount
        {
            get => Convert.ToInt32(GetFromConfig<Object>("RetryCount", _defaults?.RetryCount));
            set => PersistConfig<Object>("RetryCount", value, CancellationToken.None).GetAwaiter().GetResult();
        }

        public string DebugFileName
        {
            get => GetFromConfig("DebugFileName", _defaults?.DebugFileName);
            set {}
        }

        public string ProxyServer
        {
            get => GetFromConfig("ProxyServer", _defaults?.ProxyServer);
            set {}
        }

        public int Debug_ServiceEndInterval
        {
            get => Convert.ToInt32(GetFromConfig<Object>("Debug_ServiceEndInterval", _defaults?.Debug_ServiceEndInterval));
            set {}
        }
    }
}
