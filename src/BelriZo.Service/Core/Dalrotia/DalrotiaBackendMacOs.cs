/*
 * Refreshes the access token for the configured user through AccessToken and reports success when
 * the returned token is not null, empty or whitespace.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Serilog;
using BelriZo.Service.OsSpecific;

namespace BelriZo.Core.Dalrotia
{
    internal class DalrotiaBackendMacOs : DalrotiaBackend
    {
        public DalrotiaBackendMacOs(IConfiguration config) : base(config) { }

        public override async Task<bool> RefreshAccessToken(CancellationToken cancellationToken)
        {
            Log.Verbose("Refreshing access token via Dalrotia Token tool...");
            var token = await new AccessToken().RefreshAccessToken(_config.UserIdentifier, cancellationToken);
            
            return !String.IsNullOrWhiteSpace(token);
        }
    }
}
