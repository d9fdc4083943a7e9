using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Flurl.Http;
using Serilog;
using BelriZo.Core.Dalrotia;

namespace BelriZo.Service.Services
{
    public partial class DatabaseMonitorWorker
    {
        /// <summary>
        /// Tells the notifier how to go on after a failed poll: terminate once this worker is
        /// stopped; after an unauthorised answer refresh the access token and repeat the call at
        /// once; otherwise retry after the polling interval.
        /// </summary>
        private async Task<PostBackendExceptionContinuation> OnBackendException(Exception exception)
        {
            if (!ContinueExecution)
            {
                return PostBackendExceptionContinuation.Terminate;
            }

            if (exception is FlurlHttpException { StatusCode: (int)HttpStatusCode.Unauthorized })
            {
                Log.Warning("Backend answered unauthorised for {DalrotiaIdentifier}; refreshing access token...", DalrotiaIdentifier);
                if (await _backend.RefreshAccessToken(CancellationToken.None))
                {
                    return PostBackendExceptionContinuation.Repeat;
                }
            }

            Log.Warning(exception, "Backend call failed for {DalrotiaIdentifier}; retrying.", DalrotiaIdentifier);
            return PostBackendExceptionContinuation.Retry;
        }
    }
}
