/*
 * Wraps three DatabaseService RPCs over one plaintext gRPC channel to localhost:7470, created in
 * the constructor. Each call builds a fresh client on that shared channel and awaits a single
 * reply. Program calls SetupBackend before either monitoring call. When no auth URL is given, the
 * backend URL comes from a per-user registry value or a built-in default.
 */
using Grpc.Core;
using Grpc.Net.Client;
using Microsoft.Win32;
using Serilog;
using System;
using System.Threading.Tasks;
using BelriZo.Service;

namespace BelriZo.CommandLine
{
    internal class Service
    {
        private GrpcChannel _channel;

        /// <summary>
        /// This value serves both as the registry default and as the fallback when the value read
        /// is not a string.
        /// </summary>
        private static string DefaultBackendUrl = "https://api2.printcloud.example/printing";

        /// <summary>
        /// Only Url is ever assigned, so AccessToken and RefreshToken stay null.
        /// </summary>
        private class BackendSettings
        {
            public string? Url;
            public string? AccessToken;
            public string? RefreshToken;
        }

        public Service()
        {
            _channel = GrpcChannel.ForAddress(
                "http://localhost:7470",
                new GrpcChannelOptions
                {
                    Credentials = ChannelCredentials.Insecure
                });
        }

        /// <summary>
        /// Registry.GetValue returns null if the key is missing, and then the default URL is used;
        /// the tokens are never filled here.
        /// </summary>
        private static BackendSettings GetBackendSessionConfig()
        {
            // The "as string" cast turns a non-string registry value, such as a DWORD, into null,
            // so the default URL is used instead.
            return new BackendSettings
            {
                Url = Registry.GetValue(@"HKEY_CURRENT_USER\Software\dalrotia\Auth", "BaseUrl", DefaultBackendUrl) as string ?? DefaultBackendUrl,
            };
        }

        /// <summary>
        /// The registry is read only when authUrl is null or whitespace, and its URL then replaces
        /// authUrl. Protobuf string fields reject null, hence the empty-string fallbacks.
        /// </summary>
        public async Task<BackendSetupReply> SetupBackend(string? authUrl= null, string? apiUrl = null)
        {
            // A blank authUrl such as "  " makes the registry URL win. A non-blank authUrl leaves
            // this null, so it is sent unchanged.
            BackendSettings? sessionBackendSettings =
                string.IsNullOrWhiteSpace(authUrl)
                ? GetBackendSessionConfig() : null;
            
            return await new DatabaseService.DatabaseServiceClient(_channel).SetupDalrotiaBackendAsync(
                new BackendSetupRequest
                {
                    AuthUrl = sessionBackendSettings?.Url ?? authUrl ?? string.Empty,
                    ApiUrl = apiUrl ?? string.Empty,
                });
        }

        /// <summary>
        /// A null userSid or backendId is sent as an empty string, because protobuf string fields
        /// do not accept null.
        /// </summary>
        public async Task<MonitorReply> StartMonitoringUserDatabase(int sessionId, string? userSid, string? backendId)
        {
            return await new DatabaseService.DatabaseServiceClient(_channel).StartMonitoringDatabaseForUserAsync(
                new MonitorRequest
                {
                    SessionId = sessionId,
                    BackendId = backendId ?? string.Empty,
                    LocalUserIdentifier = userSid ?? string.Empty,
                });
        }

        /// <summary>
        /// Only SessionId is set. BackendId and LocalUserIdentifier keep their protobuf default of
        /// an empty string.
        /// </summary>
        public async Task<MonitorReply> StopMonitoringUserDatabase(int sessionId)
        {
            return await new DatabaseService.DatabaseServiceClient(_channel).StopMonitoringDatabaseOfUserAsync(
                new MonitorRequest
                {
                    SessionId = sessionId,
                });
        }
    }
}
