/*
 * Adapts IDataSource calls to a UnixSocketHandler: each method forwards to one socket operation
 * with the session id, as a string, and the user id captured at construction. Any failure is
 * logged at Fatal level and rethrown, so callers still see the exception.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Serilog;
using BelriZo.Core.AutoConnect.Data.Retriever;

namespace BelriZo.Service.AutoConnect.Data
{
    public class AutoConnectBridgeUnixSock: IDataSource
    {
        /// <summary>
        /// Created once per instance from the constructor's cancellation token, and shared by every
        /// call below.
        /// </summary>
        private UnixSocketHandler _socketHandler;
        
        public string SessionId { get; private set; }
        public string UserId { get; private set; }

        public AutoConnectBridgeUnixSock(CancellationToken cancellationToken, int sessionId, string userId)
        {
            // Stored as text because every socket call takes the session id as a string.
            SessionId = $"{sessionId}";
            UserId = userId;
            _socketHandler = new UnixSocketHandler(cancellationToken);
        }
        
        public async Task<string> GetDatabaseStructure()
        {
            try
            {
                return await _socketHandler.ReadDatabase(SessionId, UserId);
            }
            catch (Exception e)
            {
                Log.Fatal(e, "Exception occurred while getting database structure: {Err}", e);
                throw;
            }
        }

        public async Task SetDatabaseStructure(string structure)
        {
            try
            {
                await _socketHandler.WriteDatabase(structure, SessionId, UserId);
            }
            catch (Exception e)
            {
                Log.Fatal(e, "Exception occurred while setting database structure: {}", e);
                throw;
            }
        }

        public async Task SetPrinterSelfServiceEnabled(bool value)
        {
            try
            {
                // The flag travels as an unsigned integer: true becomes 1 and false becomes 0.
                await _socketHandler.WriteSettings(value ? 1u : 0u, SessionId, UserId);
            }
            catch (Exception e)
            {
                Log.Fatal(e, "Exception occurred while setting settings: {}", e);
                throw;
            }
        }

        public async Task<(uint, uint)> TriggerDatabaseStructureChanged(int sessionId)
        {
            try
            {
                // Uses the sessionId argument rather than the SessionId property, so the caller
                // picks which session is updated; the second tuple element is always 0.
                var returnValue = await _socketHandler.TriggerUpdatePrinters($"{sessionId}", UserId);
                return (returnValue, 0);
            }
            catch (Exception e)
            {
                Log.Fatal(e, "Exception occurred while triggering printer update: {}", e);
                throw;
            }
        }

        public Task<bool> IsInErrorMode()
        {
            // Always reports that it is not in error mode; failures reach callers only as the
            // rethrown exceptions above.
            return Task.FromResult(false);
        }
    }
}
