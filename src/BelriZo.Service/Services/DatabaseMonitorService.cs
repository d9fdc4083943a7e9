/*
 * Keeps one DatabaseMonitorWorker per session id and serialises every read and change of that map
 * through a single-slot SemaphoreSlim, which, unlike lock, can be held across the awaited worker
 * initialisation. ApiUrl and AuthUrl are copied into a worker only when it is created, and all
 * workers share one session-id source.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Serilog;
using BelriZo.Core.AutoConnect.Data;
using BelriZo.Core.AutoConnect.Data.Retriever;
using BelriZo.Core.AutoConnect.Data.Tools;
using BelriZo.Core.AutoConnect.Updater;
using BelriZo.Core.Dalrotia;
using BelriZo.Service.AutoConnect.Data;

namespace BelriZo.Service.Services
{
    /// <summary>
    /// Database monitor implemented using the singleton pattern. Starts and stops monitoring properly for given session ids within lock.
    /// The singleton instance can be accessed via <see cref="Instance"/>. Monitoring is started via <see cref="StartMonitoringFor"/>.
    /// Monitoring is stopped using <see cref="StopMonitoringFor"/> or automatically by <see cref="DatabaseMonitorWorker"/>.
    /// </summary>
    public class DatabaseMonitorService
    {
        private static readonly object Monitor = new object();

        // Singleton
        private static DatabaseMonitorService _instance;
        /// <summary>
        /// Created lazily under a static lock, so concurrent first accesses still get a single
        /// instance.
        /// </summary>
        public static DatabaseMonitorService Instance { get
            {
                lock (Monitor)
                {
                    if (_instance == null)
                    {
                        _instance = new DatabaseMonitorService();
                    }
                    return _instance;
                }
            }
        }

        private readonly ITransparentDataSource<IEnumerable<int>> _sessionIds;
        private IDictionary<int, DatabaseMonitorWorker> _workers;
        
        public string ApiUrl { get; set; }
        public string AuthUrl { get; set; }

        private SemaphoreSlim _semaphore = new SemaphoreSlim(1);

        private DatabaseMonitorService() // use singleton, see Instance
        {
            // Built with a five-minute TimeSpan and a loader that returns null, and handed to
            // every worker created here.
            _sessionIds = new LoadLimited<IEnumerable<int>>(TimeSpan.FromMinutes(5),
                () => null);
            _workers = new Dictionary<int, DatabaseMonitorWorker>();
        }

        public async Task StartMonitoringFor(int sessionId,string localUserIdentifier,  string dalrotiaId, CancellationToken cancellationToken)
        {
            // WaitAsync sits before the try, so a cancelled wait throws without reaching Release
            // and the semaphore count stays balanced.
            await _semaphore.WaitAsync(cancellationToken);
            try
            {
                // A new worker is created when none exists or when the existing one reports
                // IsStopped; a running worker for the same id is left alone and only a warning is
                // logged.
                if (!_workers.ContainsKey(sessionId) || _workers[sessionId].IsStopped())
                {
                    if (_workers.ContainsKey(sessionId) && _workers[sessionId].IsStopped())
                    {
                        Log.Warning("A previous monitoring instance for {SessionId} and {UserSid} was stopped internally due to errors. Recreating...", sessionId, localUserIdentifier);
                    }

                    Log.Information("Start monitoring of database for session {SessionId} and {UserSid}.", sessionId, localUserIdentifier);
                    _workers[sessionId] = new DatabaseMonitorWorker(_sessionIds, AuthUrl, this.ApiUrl, localUserIdentifier, sessionId, dalrotiaId);
                    // Initialisation is awaited while the semaphore is held, so Stop and
                    // GetWorkerForSession calls for any session wait until it finishes. The worker
                    // is already stored at this point, so it stays in the map even if
                    // InitializeAsync throws.
                    await _workers[sessionId].InitializeAsync(localUserIdentifier, sessionId, dalrotiaId, cancellationToken);
                }
                else
                {
                    Log.Warning("Monitoring of database for session {SessionId} already running.", sessionId);
                }
            }
            finally
            {
                _semaphore.Release();
            }
        }

        public async Task StopMonitoringFor(int sessionId, CancellationToken cancellationToken)
        {
            await _semaphore.WaitAsync(cancellationToken);
            try
            {
                if (_workers.ContainsKey(sessionId))
                {
                    // The worker is stopped before it is removed; an unknown id is only logged.
                    _workers[sessionId].StopExecution();
                    _workers.Remove(sessionId);
                }
                else
                {
                    Log.Warning("Trying to stop monitoring of database for session {SessionId}, but no monitoring was started.", sessionId);
                }
            }
            finally
            {
                _semaphore.Release();
            }
        }

        /// <summary>
        /// Returns null when no worker is registered; the lookup is taken under the semaphore so it
        /// never reads the map mid-change.
        /// </summary>
        public async Task<DatabaseMonitorWorker> GetWorkerForSession(int sessionId, CancellationToken cancellationToken)
        {
            await _semaphore.WaitAsync(cancellationToken);
            try
            {
                if (_workers.ContainsKey(sessionId))
                {
                    return _workers[sessionId];
                }

                return null;
            }
            finally
            {
                _semaphore.Release();
            }
        }
    }
}
