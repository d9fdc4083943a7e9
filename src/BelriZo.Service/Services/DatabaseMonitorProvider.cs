/*
 * Runs a listener loop on a Unix socket until cancellation and turns each incoming session request
 * into a call on the DatabaseMonitorService singleton. Setup stores the authentication and API
 * URLs, while Start and Stop begin or end monitoring for one session id. Workers receive the URLs
 * only when they are created, so Setup has to arrive before Start for them to see the values.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Serilog;
using BelriZo.Service.AutoConnect.Data;

namespace BelriZo.Service.Services
{
    public class DatabaseMonitorProvider
    {
        public async Task ExecuteAsync(CancellationToken cancellationToken)
        {
            Exception listenError = default;
            UnixSocketHandler.SessionRequest sessionRequest = null;

            var listener = new UnixSocketHandler(cancellationToken);
            using Socket socket = listener.CreateListeningSocket();

            Log.Information("Starting Database Monitor provider...");
            while (cancellationToken.IsCancellationRequested == false)
            {
                try
                {
                    sessionRequest = await listener.GetIncomingSessionRequest(socket);
                }
                catch (Exception ex)
                {
                    listenError = ex;
                }

                // A failed receive is logged and followed by a one-second pause before a fresh
                // attempt, so a broken connection does not spin the loop.
                if (listenError != null)
                {
                    Log.Error(listenError, "Error while listening for AutoConnect calls: {Err}. Delaying listener...", listenError);
                    await Task.Delay(TimeSpan.FromSeconds(1), cancellationToken);
                    listenError = default;
                    continue;
                }
                listenError = default;

                if (sessionRequest.SessionAction == UnixSocketHandler.SessionAction.Setup)
                {
                    // The payload holds both URLs separated by a semicolon, auth first and API
                    // last: "a;b" gives a and b, while a payload with no semicolon sets both to
                    // the same string.
                    var authUrl = sessionRequest.Payload.Split(";").FirstOrDefault();
                    var apiUrl = sessionRequest.Payload.Split(";").LastOrDefault();
                    DatabaseMonitorService.Instance.AuthUrl = authUrl;
                    DatabaseMonitorService.Instance.ApiUrl = apiUrl;

                    Log.Information("Setup backend was called with payload: {Payload}, {Payload2}", authUrl, apiUrl);
                }
                if (sessionRequest.SessionAction == UnixSocketHandler.SessionAction.Start)
                {
                    var dalrotiaId = sessionRequest.BackendIdentifier;
                    var localUserIdentifier = sessionRequest.UserIdentifier;
                    // The conversion sits outside the try below, so a non-numeric identifier ends
                    // ExecuteAsync with the exception.
                    var sessionId = Convert.ToInt32(sessionRequest.SessionIdentifier);
                    Log.Information("Starting monitoring for SessionId: {SessionId}, LocalUserIdentifier (SID): {LocalUserIdentifier}, BackendId: {BackendId}...", sessionId, localUserIdentifier, dalrotiaId);
                    // A failed start is only logged, so one bad session does not stop the
                    // listener.
                    try
                    {
                        await DatabaseMonitorService.Instance.StartMonitoringFor(sessionId, localUserIdentifier, dalrotiaId, cancellationToken);
                        Log.Information("...started monitoring for SessionId: {SessionId}, LocalUserIdentifier (SID): {LocalUserIdentifier}, BackendId: {BackendId}!", sessionId, localUserIdentifier, dalrotiaId);
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, "Could not start monitoring for SessionId: {SessionId}: {Err}", sessionId, ex.Message);
                    }
                }
                if (sessionRequest.SessionAction == UnixSocketHandler.SessionAction.Stop)
                {
                    var sessionId = Convert.ToInt32(sessionRequest.SessionIdentifier);
                    Log.Information("Stopping monitoring for SessionId: {SessionId}...", sessionId);
                    // Unlike Start, errors here are not caught and propagate out of ExecuteAsync.
                    await DatabaseMonitorService.Instance.StopMonitoringFor(sessionId, cancellationToken);
                    Log.Information("...stopped monitoring for SessionId: {SessionId}!", sessionId);
                }

                // A short pause between requests that also observes the token, so cancellation
                // during the wait throws out of the loop.
                await Task.Delay(TimeSpan.FromMilliseconds(100), cancellationToken);
                // Cleared so the next iteration never acts on the previous request.
                sessionRequest = null;
            }

            Log.Information("Database Monitor provider has been stopped.");
        }
    }
}
