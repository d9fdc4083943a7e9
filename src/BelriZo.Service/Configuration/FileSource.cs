/*
 * Provides three interchangeable IFileSource back ends that read and write named settings. One
 * reads keys from a property-list file. One reads and rewrites a JSON file in which every setting
 * is stored as a string array. One forwards token reads and writes to an external command-line
 * tool through AccessToken. The two file readers return the caller's default when their file is
 * missing, and the JSON reader also does so when a value cannot be produced. Nothing is cached:
 * every read parses the file or runs the tool again, so changes made outside the process show up
 * on the next call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Claunia.PropertyList;
using Serilog;
using BelriZo.Core.Dalrotia;
using BelriZo.Service.OsSpecific;

namespace BelriZo.Service.Configuration
{
    public class PropertyListFileSource : IFileSource
    {
        private readonly FileInfo _configFile;

        public PropertyListFileSource(string configFile)
        {
            _configFile = new(configFile);
        }

        public async Task<T> GetFromFile<T>(string valueName, T defaultValue, CancellationToken cancellationToken) where T : class
        {
            if (!File.Exists(_configFile.FullName))
            {
                Log.Error("plist config file {FileName} does not exist. Returning default value for {ValueName} (-> {DefaultValue})", _configFile.FullName, valueName,
                    defaultValue);
                return defaultValue;
            }
            // The whole file is parsed on every call, and its root is treated as a dictionary
            // keyed by valueName; ToObject turns the node into a .NET value, and the as cast gives
            // null when that value is not a T.
            var parser = PropertyListParser.Parse(_configFile);

            return (parser as NSDictionary)[valueName].ToObject() as T;
        }

        public Task Persist<T>(string valueName, T value, CancellationToken cancellationToken) where T : class
        {
            if (!File.Exists(_configFile.FullName))
            {
                Log.Error("plist config file {FileName} does not exist. Cannot persist value for {ValueName} (-> {Value})", _configFile.FullName, valueName, value);
            }
            return Task.CompletedTask;
        }
    }

    public class JsonFileSource : IFileSource
    {
        private readonly string _fileName;

        /// <summary>
        /// Each setting is a string array in the JSON, but only its first element is read, and
        /// Persist writes a single-element array, so {"ClientId":["a","b"]} reads as "a" and is
        /// rewritten as ["x"].
        /// </summary>
        [Serializable]
        public class JsonConfig
        {
            public IEnumerable<string> ExpiresOn { get; set; }
            public IEnumerable<string> ClientId { get; set; }
            public IEnumerable<string> BaseUrl { get; set; }
            public IEnumerable<string> Scopes { get; set; }
        }

        public JsonFileSource(string configFile)
        {
            _fileName = configFile;
        }

        public async Task<T> GetFromFile<T>(string valueName, T defaultValue, CancellationToken cancellationToken) where T : class
        {
            if (!File.Exists(_fileName))
            {
                Log.Error("Json config file {FileName} does not exist. Returning default value for {ValueName} (-> {DefaultValue})", _fileName, valueName,
                    defaultValue);
                return defaultValue;
            }


            await using FileStream sourceFile = File.OpenRead(_fileName);
            // System.Text.Json matches property names case-sensitively by default, so the keys
            // must be written exactly as ExpiresOn, ClientId, BaseUrl and Scopes.
            JsonConfig value = JsonSerializer.Deserialize<JsonConfig>(await new StreamReader(sourceFile).ReadToEndAsync());


            // valueName must equal one of the JsonConfig property names; a missing or empty array
            // makes FirstOrDefault return null, ConvertTo passes that through, and the ?? returns
            // defaultValue.
            switch (valueName)
            {
                case nameof(JsonConfig.ExpiresOn):
                    return ConvertTo<T>(value.ExpiresOn?.FirstOrDefault()) ?? defaultValue;
                case nameof(JsonConfig.ClientId):
                    return ConvertTo<T>(value.ClientId?.FirstOrDefault()) ?? defaultValue;
                case nameof(JsonConfig.BaseUrl):
                    return ConvertTo<T>(value.BaseUrl?.FirstOrDefault()) ?? defaultValue;
                case nameof(JsonConfig.Scopes):
                    return ConvertTo<T>(value.Scopes?.FirstOrDefault()) ?? defaultValue;
                default:
                    // An unknown name is logged at fatal level but does not throw; the caller
                    // simply gets its default.
                    Log.Fatal("Setting with name {SettingName} is unknown!", valueName);
                    return defaultValue;
            }
        }

        public async Task Persist<T>(string valueName, T value, CancellationToken cancellationToken) where T: class
        {
            if (!File.Exists(_fileName))
            {
                Log.Error("Json config file {FileName} does not exist. Cannot persist value for {ValueName} (-> {Value})", _fileName, valueName, value);
                return;
            }

            JsonConfig configValue;
            // Persist reads the whole file and closes it first, replaces one property, and then
            // File.Create truncates the file and rewrites it in full, so the other settings
            // survive only because they were read back in.
            await using (FileStream sourceFile = File.OpenRead(_fileName))
                configValue = JsonSerializer.Deserialize<JsonConfig>(await new StreamReader(sourceFile).ReadToEndAsync()!);

            // Convert.ToString gives the value's string form, and that one string replaces the
            // setting's whole array.
            IEnumerable<string> stringValue = new[] {Convert.ToString(value)};
            switch (valueName)
            {
                case nameof(JsonConfig.ExpiresOn):
                    configValue.ExpiresOn = stringValue;
                    break;
                case nameof(JsonConfig.ClientId):
                    configValue.ClientId = stringValue;
                    break;
                case nameof(JsonConfig.BaseUrl):
                    configValue.BaseUrl = stringValue;
                    break;
                case nameof(JsonConfig.Scopes):
                    configValue.Scopes = stringValue;
                    break;
                default:
                    Log.Fatal("Setting with name {SettingName} is unknown!", valueName);
                    break;
            }

            await using FileStream targetFile = File.Create(_fileName);
            await using StreamWriter writer = new(targetFile);
            await writer
                .WriteAsync(JsonSerializer.Serialize(configValue)
                    .AsMemory(), cancellationToken);
        }

        /// <summary>
        /// Maps the raw string to T: a string target gets the text unchanged, and any target that
        /// no branch matches yields null, which the callers replace with their default.
        /// </summary>
        private T ConvertTo<T>(string value) where T : class
        {
            if (typeof(T) == typeof(DateTime))
                return DateTime.FromFileTimeUtc(Convert.ToInt64(value)) as T;
            if (typeof(T) == typeof(string))
                return value as T;
            return default;
        }
    }

    /// <summary>
    /// This is a wrapper class around /usr/local/lib/dalrotia-cups/bin/ez-cups-token,
    /// which a bash script implementing a mechanism to asynchronously wait for a response of the dalrotia.com authorization server.
    /// </summary>
    public class EzTokenToolWrapper : IFileSource
    {
        readonly string _userName;
        AccessToken _token;

        public EzTokenToolWrapper(string userName = null)
        {
            _userName = userName;
            _token = new AccessToken();

            Log.Debug("Dalrotia Token tool wrapper; userName = " + userName);
        }

        public async Task<T> GetFromFile<T>(string valueName, T defaultValue, CancellationToken cancellationToken) where T : class
        {
            // The tool runs before the name is checked, so every read starts a process and can
            // wait up to ten seconds, even for a name that is not supported.
            string receivedAccessToken = await _token.GetAccessToken(_userName, cancellationToken);

            switch (valueName)
            {
                case "AccessToken":
                    Log.Debug("Getting token from token tool...");
                    return receivedAccessToken as T;
                // The refresh token itself is never read: a non-blank access token from the tool
                // is reported as a fixed non-empty marker, and a blank one falls through to
                // default, which is null.
                case "RefreshToken" when !string.IsNullOrWhiteSpace(receivedAccessToken):
                    return "refresh-token-is-valid" as T;
                default:
                    Log.Debug("Reading anything but the AccessToken from the token tool is not available...");
                    return default;
            }
        }

        public async Task Persist<T>(string valueName, T value, CancellationToken cancellationToken) where T : class
        {
            if (valueName == "AccessToken")
            {
                Log.Debug("Setting access token via token tool...");
                await _token.SetTokens(value as string, string.Empty, _userName, cancellationToken);
            }
            // Each call passes only one token; AccessToken keeps the other
            // until both are present.
            if (valueName == "RefreshToken")
            {
                Log.Debug("Setting refresh token via token tool...");
                await _token.SetTokens(string.Empty, value as string, _userName, cancellationToken);
            }

            // Any name other than AccessToken or RefreshToken only reaches this log line.
            Log.Verbose($"Persist was called with: {valueName}");
        }
    }
}
