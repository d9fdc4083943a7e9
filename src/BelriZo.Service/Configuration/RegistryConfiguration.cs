/*
 * Reads IConfiguration values from the Windows registry of one user, addressed by SID under
 * HKEY_USERS, with HKEY_LOCAL_MACHINE and a defaults object as fallbacks. GetFromRegistry and
 * SetRegistry each build a full key path from a vendor branch, a sub-path and a hive. Several
 * getters try the user's hive first, then HKEY_LOCAL_MACHINE, then the defaults. ApiUrl and
 * AuthUrl keep an in-memory override set through their setters. ExpirationTime and the two tokens
 * are written to the user's hive.
 */
using Microsoft.Win32;
using System;
using System.Threading;
using System.Threading.Tasks;
using BelriZo.Core.Dalrotia;

namespace BelriZo.Service.Configuration
{
    public class RegistryConfiguration : IConfiguration
    {
        /// <summary>
        /// Picks the vendor branch under Software: Dalrotia maps to Software\dalrotia, and DalroTo
        /// maps to Software\DalroTo.
        /// </summary>
        private enum RegistryLocation
        {
            Dalrotia,
            DalroTo
        }

        private string _userSid;
        private IConfiguration _defaults;

        private T GetFromRegistry<T>(RegistryHive hive, RegistryHive? alternateHive, RegistryLocation loc, string subPath, string valueName, T defaultValue)
            where T : class
        {
            string val = "Software\\dalrotia\\" + subPath;
            if(loc == RegistryLocation.DalroTo) {
                val = "Software\\DalroTo\\" + subPath;
            }

            if (hive == RegistryHive.CurrentUser) {
                // Going through HKEY_USERS with the stored SID reads that user's hive rather than
                // the hive of the account the process runs as.
                val = "HKEY_USERS\\" + _userSid + "\\" + val;
            } else if (hive == RegistryHive.LocalMachine) {
                val = "HKEY_LOCAL_MACHINE\\" + val;
            }
            
            // A missing key or value returns null. So does a stored value whose type differs from
            // T, such as a DWORD read as a string. Either case sends the lookup to the alternate
            // hive.
            var result = Registry.GetValue(val, valueName, null) as T;
            if (result == null && alternateHive.HasValue)
            {
                // The recursive call passes no alternate hive, so at most one fallback happens
                // before the default is used.
                return GetFromRegistry(alternateHive.Value, null, loc, subPath, valueName, defaultValue);
            }

            return result ?? defaultValue;
        }

        private void SetRegistry<T>(RegistryHive hive, RegistryLocation loc, string subPath, string valueName, T value)
            where T : class
        {
            string val = "Software\\dalrotia\\" + subPath;
            if(loc == RegistryLocation.DalroTo) {
                val = "Software\\DalroTo\\" + subPath;
            }

            if (hive == RegistryHive.CurrentUser) {
                val = "HKEY_USERS\\" + _userSid + "\\" + val;
            } else if (hive == RegistryHive.LocalMachine) {
                val = "HKEY_LOCAL_MACHINE\\" + val;
            }

            // Registry.SetValue creates the key if it does not exist yet.
            Registry.SetValue(val, valueName, value);
        }

        private string _apiUrl;
        public string ApiUrl {
            // Example lookup order: the value ApiUrl under
            // HKEY_USERS\<sid>\Software\DalroTo\BelriZo\Service, then the same path under
            // HKEY_LOCAL_MACHINE, then _defaults.ApiUrl. A value set through the setter skips all
            // of these and is never written to the registry.
            get => _apiUrl ?? GetFromRegistry(RegistryHive.CurrentUser, RegistryHive.LocalMachine, RegistryLocation.DalroTo, "BelriZo\\Service", "ApiUrl", _defaults.ApiUrl);
            set => _apiUrl = value;
        }
        
        public string UserIdentifier
        {
            get => _defaults.UserIdentifier;
            set {}
        }

        private string _authUrl;
        public string AuthUrl {
            get => _authUrl ?? GetFromRegistry(RegistryHive.CurrentUser, RegistryHive.LocalMachine, RegistryLocation.Dalrotia, "Auth", "BaseUrl", _defaults.AuthUrl);
            set => _authUrl = value;
        }

        public DateTime ExpirationTime
        {
            // The value is read as UTC file-time ticks from the user's hive only; with no value,
            // the default 0 yields the file-time epoch.
            get => DateTime.FromFileTimeUtc(Convert.ToInt64(GetFromRegistry<object>(RegistryHive.CurrentUser, null, RegistryLocation.Dalrotia, "Auth", "ExpiresOn", 0)));
            set => Registry.SetValue("HKEY_USERS\\" + _userSid + "\\Software\\dalrotia\\Auth", "ExpiresOn", value.ToFileTimeUtc());
        }

        public int PollingInterval {
            // The unboxing cast needs the stored value to be a DWORD, or the int default; a value
            // of any other registry type makes the cast throw.
            get => (int)GetFromRegistry<object>(RegistryHive.CurrentUser, RegistryHive.LocalMachine, RegistryLocation.DalroTo, "BelriZo\\Service", "PollingInterval", _defaults.PollingInterval);
            set { }
        }
        public int RetryCount {
            get => (int)GetFromRegistry<object>(RegistryHive.CurrentUser, RegistryHive.LocalMachine, RegistryLocation.DalroTo, "BelriZo\\Service", "RetryCount", _defaults.RetryCount);
            set {}
        }

        public string Scopes {
            get => GetFromRegistry(RegistryHive.CurrentUser, RegistryHive.LocalMachine, RegistryLocation.Dalrotia, "Auth", "RequestScopes", _defaults.Scopes);
            set {}
        }
        public string ClientId {
            get => GetFromRegistry(RegistryHive.CurrentUser, RegistryHive.LocalMachine, RegistryLocation.Dalrotia, "Auth", "ClientId", _defaults.ClientId);
            set {}
        }

        public string ProxyServer {
            // Read only from HKEY_LOCAL_MACHINE, and null when absent, because no default comes
            // from _defaults.
            get => GetFromRegistry(RegistryHive.LocalMachine, null, RegistryLocation.DalroTo, "BelriZo\\Service", "ProxyServer", (string)null);
            set {}
        }

        public int Debug_ServiceEndInterval {
            get => _defaults.Debug_ServiceEndInterval;
            set {}
        }

        public async Task<string> GetAccessToken(CancellationToken cancellationToken)
        {
            var @default = await _defaults.GetAccessToken(cancellationToken);
            return GetFromRegistry(RegistryHive.CurrentUser, null, RegistryLocation.Dalrotia, "Auth", "AccessToken", @default);
        }

        public async Task<string> GetRefreshToken(CancellationToken cancellationToken)
        {
            var @default = await _defaults.GetRefreshToken(cancellationToken);
            return GetFromRegistry(RegistryHive.CurrentUser, null, RegistryLocation.Dalrotia, "Auth", "RefreshToken", @default);
        }

        public async Task SetAccessToken(string value, CancellationToken cancellationToken)
        {
            // Writes only to the user's hive, which is where GetAccessToken reads; the method
            // completes synchronously.
            SetRegistry(RegistryHive.CurrentUser, RegistryLocation.Dalrotia, "Auth", "AccessToken", value);
        }

        public async Task SetRefreshToken(string value, CancellationToken cancellationToken)
        {
            SetRegistry(RegistryHive.CurrentUser, RegistryLocation.Dalrotia, "Auth", "RefreshToken", value);
        }
        
        public string DebugFileName
        {
            get => GetFromRegistry(RegistryHive.LocalMachine, null, RegistryLocation.DalroTo, "BelriZo\\Service", "DebugFileName", (string)null);
            set {}
        }

        public RegistryConfiguration(IConfiguration defaults, string userSid)
        {
            _defaults = defaults;
            _userSid = userSid;
        }
    }
}
