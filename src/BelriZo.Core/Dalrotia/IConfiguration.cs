/*
 * Settings for reaching an authenticated API: identity, URLs, scopes and client id, plus token
 * expiry, polling, retry, proxy and debug values.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BelriZo.Core.Dalrotia
{
    public interface IConfiguration
    {
        string UserIdentifier { get; set; }
        string AuthUrl { get; set; }
        string ApiUrl { get; set; }
        string Scopes { get; set; }
        string ClientId { get; set; }

        DateTime ExpirationTime { get; set; }

        /// <summary>
        /// Token reads and writes are asynchronous and cancellable, unlike the plain properties.
        /// </summary>
        Task<string> GetAccessToken(CancellationToken cancellationToken);

        Task<string> GetRefreshToken(CancellationToken cancellationToken);

        Task SetAccessToken(string value, CancellationToken cancellationToken);

        Task SetRefreshToken(string value, CancellationToken cancellationToken);

        int PollingInterval { get; set; }

        int RetryCount { get; set; }

        string DebugFileName { get; set; }

        string ProxyServer { get; set; }

        int Debug_ServiceEndInterval { get; set; }
    }
}
