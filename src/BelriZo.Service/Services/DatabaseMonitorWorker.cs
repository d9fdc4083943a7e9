/*
 * Watches a user's backend data for one login session and keeps the local AutoConnect database
 * structure in step with it. The constructor loads and checks the configuration. InitializeAsync
 * must run after it: it checks the refresh token, picks a backend by OS, wires a polling notifier
 * to the callbacks here and runs it on its own thread. On each change notification the worker
 * rebuilds the structure from the profile and printers and compares a hash of the inputs with the
 * last known one. It writes the structure and triggers an update only when the hashes differ, and
 * it stops when the notifier reports termination, the session disappears or StopExecution is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Serilog;
using BelriZo.Core;
using BelriZo.Core.AutoConnect.Data;
using BelriZo.Core.AutoConnect.Data.Models;
using BelriZo.Core.AutoConnect.Data.Retriever;
using BelriZo.Core.AutoConnect.Data.Tools;
using BelriZo.Core.Common;
using BelriZo.Core.Dalrotia;
using BelriZo.Service.AutoConnect.Data;
using BelriZo.Service.Configuration;

namespace BelriZo.Service.Services
{
    public partial class DatabaseMonitorWorker
    {
        private ITransparentDataSource<IEnumerable<int>> _sessionIds;

        private IConfiguration _config;
        private volatile bool _continueExecution;
        /// <summary>
        /// Set to true by InitializeAsync, so the first session check passes true to GetData;
        /// IsUserSessionStillValid clears it after that one call.
        /// </summary>
        private volatile bool _forceGetActiveSessionIds;
        private string DalrotiaIdentifier { get; set; }
        public string LocalUserIdentifier { get; private set; }
        public int SessionId { get; private set; }
        private IChangeNotifier _notifier;

        private bool ContinueExecution
        {
            get => _continueExecution;
            // Setting this to false also stops the notifier; the ?. covers a stop that comes
            // before InitializeAsync has created one.
            set
            {
                _continueExecution = value;
                if (!value) { _notifier?.Stop(); }
            }
        }

        public void StopExecution()
        {
            ContinueExecution = false;
        }

        public bool IsStopped()
        {
            return !ContinueExecution;
        }

        private DalrotiaBackend _backend;

        /// <summary>
        /// Only builds and checks the configuration; no backend, notifier or thread exists until
        /// InitializeAsync runs.
        /// </summary>
        public DatabaseMonitorWorker(ITransparentDataSource<IEnumerable<int>> sessionIds, string authUrl, string apiUrl,
            string localUserIdentifier, int sessionId, string dalrotiaIdentifier)
        {
            LocalUserIdentifier = localUserIdentifier;
            DalrotiaIdentifier = dalrotiaIdentifier;
            SessionId = sessionId;

            // Blank or whitespace dalrotia identifiers are rejected here, before any configuration is
            // loaded.
            if (string.IsNullOrWhiteSpace(dalrotiaIdentifier)) { throw new NullReferenceException(nameof(dalrotiaIdentifier)); }

            _sessionIds = sessionIds;

            var defaultConfig = new DefaultConfiguration { UserIdentifier = localUserIdentifier };
            // A blank authUrl or apiUrl leaves the DefaultConfiguration value in place instead of
            // overwriting it.
            if (!string.IsNullOrWhiteSpace(authUrl)) { defaultConfig.AuthUrl = authUrl; }
            if (!string.IsNullOrWhiteSpace(apiUrl)) { defaultConfig.ApiUrl = apiUrl; }
            _config = ConfigurationFactory.GetConfiguration(defaultConfig, localUserIdentifier);
            PrintSettings(_config);

            // A zero interval is rejected here, after PrintSettings has already logged the
            // settings.
            if (_config.PollingInterval == 0)
            {
                Log.Warning($"{nameof(_config.PollingInterval)} is set to zero, canceling execution of {nameof(DatabaseMonitorWorker)} for {DalrotiaIdentifier}.");
                throw new ArgumentException($"{nameof(_config.PollingInterval)} is set to zero");
            }
        }

        /// <summary>
        /// These parameters feed the notifier and the log lines; the identifier passed here goes to
        /// the notifier, while the callbacks use the values stored by the constructor.
        /// </summary>
        public async Task InitializeAsync(string localUserIdentifier, int sessionId, string dalrotiaIdentifier, CancellationToken cancellationToken)
        {
            if (string.IsNullOrWhiteSpace(await _config.GetRefreshToken(cancellationToken)))
            {
                Log.Fatal($"RefreshToken is invalid/empty. Canceling execution of {nameof(DatabaseMonitorWorker)} for {DalrotiaIdentifier}.");
                throw new ArgumentException("RefreshToken is invalid/empty");
            }

            _continueExecution = true;
            _forceGetActiveSessionIds = true;

            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                Log.Information("Using macOS specific DalrotiaBackend implementation");
                _backend = new DalrotiaBackendMacOs(_config);
            }
            else
            {
                Log.Information("Using default DalrotiaBackend implementation");
                _backend = new DalrotiaBackend(_config);
            }

            // The polling interval and retry count come from configuration, and all three handlers
            // are registered before the thread below starts Run.
            _notifier = new PollingDalrotiaBackendPrinterNotifier(_backend, _config.PollingInterval, _config.RetryCount, dalrotiaIdentifier);
            _notifier.AddChangeListener(ChangeType.AnyChanges, OnBackendChangeNotification);
            _notifier.SetExceptionHandler(OnBackendException);
            _notifier.SetNoNewDataHandler(OnNoNewDataEvent);

            // Run is awaited synchronously on a dedicated thread, so InitializeAsync returns
            // without waiting for monitoring to end; the random number only ties this thread's
            // start and stop log lines together.
            new Thread(() =>
            {
                var sessionSpecificRandom = new Random().Next();
                Log.Information($"Starting notifier thread for session: {sessionId}, user: {localUserIdentifier}, internal session number: {sessionSpecificRandom}...");
                _notifier.Run(cancellationToken).GetAwaiter().GetResult();
                Log.Information($"Stopping notifier thread for session: {sessionId}, user: {localUserIdentifier}, internal session number: {sessionSpecificRandom}...");
            }).Start();

            Log.Information($"DatabaseMonitorWorker initialized for session: {sessionId}, user: {localUserIdentifier}...");
        }

        private Task OnNoNewDataEvent(NoNewDataCallbackParams param, CancellationToken cancellationToken)
        {
            // check session id is still valid [#19053]
            if (!IsUserSessionStillValid(SessionId))
            {
                Log.Error("Session of user {SID} is gone!", LocalUserIdentifier);
                // Stopping here also stops the notifier through the ContinueExecution setter.
                StopExecution();
            }

            return Task.CompletedTask;
        }

        private bool IsUserSessionStillValid(int sessionId)
        {
            var activeSessionIds = _sessionIds.GetData(_forceGetActiveSessionIds)?.ToArray();
            _forceGetActiveSessionIds = false;
            
            if (activeSessionIds != null)
                Log.Debug("Active Session Ids: {SessionIds}", activeSessionIds.Aggregate("", (s, v) => $"{s}{v}, "));
            else
                Log.Information("No active session ids exist. Skipping session id checking!");

            // A null list counts as still valid; otherwise the id must be in the list, so with
            // active ids 3 and 7, session 7 is valid and session 5 is not.
            return activeSessionIds == null || activeSessionIds.Any(e => e == sessionId);
        }

        private async Task<object> OnBackendChangeNotification(ChangeNotificationCallbackParams param, CancellationToken cancellationToken)
        {
            // param.Context is the previously known hash or null; when it is null, the hash stored
            // in the generated data is used instead.
            var previousHash = param.Context;

            Log.Information("Got notified about detected changes ({ChangeType})...", param.ChangeType);

            // Termination is checked first, so a terminating notification does not query the
            // session ids.
            if (param.ChangeType == ChangeType.Termination || !IsUserSessionStillValid(SessionId))
            {
                Log.Fatal("Terminating monitoring for user {DalrotiaIdentifier} in session {Session} with user SID: {SID} or Logon Session is gone...",
                    DalrotiaIdentifier, SessionId, LocalUserIdentifier);
                StopExecution();
                return default; // ignored
            }

            IEnumerable<DalrotiaPrinter> printers = param.MonitoredObjects as IEnumerable<DalrotiaPrinter>;
            // Parameters must be a Tuple<string>, and its single item feeds the combined hash
            // below.
            string printersHash = ((Tuple<string>)param.Parameters).Item1;

            var connectors = printers.Select(e => e.Connector).Distinct().ToArray();

            // Groups printers by connector: printers A and B on connector c1 and C on c2 give c1
            // mapped to [A, B] and c2 mapped to [C].
            var connectorsAndPrinters = connectors.ToDictionary(e => e, e => printers.Where(ee => ee.Connector.Equals(e)));

            Log.Information(
                "Printers count: {PrinterCount}; Connectors count: {ConnectorCount}; Local printing: {LocalPrinting}; Self service: {SelfService}",
                printers.Count(), connectors.Length, param.Profile.LocalPrinting, param.Profile.SelfService);

            // A new AutoConnectBridgeUnixSock is created for each notification, for this session
            // and user; it serves both the read of the current data and the writes below.
            AutoConnectBridgeUnixSock dataSource = new(cancellationToken, SessionId, LocalUserIdentifier);

            GeneralSettings generalSettings = new GeneralSettings().Apply(param.Profile);

            // The hash covers settings, the printer list's ETag (handed on as Parameters), the
            // identifier and the generator version, so a printer or version change forces a
            // rewrite even with unchanged settings.
            var hash = AutoConnectDataModel.HashOf(
                $"{JsonConvert.SerializeObject(generalSettings)}//{printersHash}//{AutoConnectDataGenerator.GeneratorVersion}//{AutoConnectDataGenerator.AssemblyVersion}//{DalrotiaIdentifier}"
            );

            // The current structure is read first, so the generator can build the new one from it.
            RootEntity originalData = await new AutoConnectDataModel(dataSource).GetValueAsync(cancellationToken)!;

            AutoConnectDataGenerator generator = new();
            RootEntity data = generator.GenerateFrom(
                originalData,
                generalSettings,
                connectorsAndPrinters,
                DalrotiaIdentifier
            );


            if (previousHash == null)
                previousHash = data.GetStoredUserHash(param.DalrotiaIdentifier);

            // The new hash is stored in the data before serialization, so a written structure
            // carries the hash that a later call with no known hash reads back; the stored hash
            // above is read only before this overwrite.
            data.StoreUserHash(param.DalrotiaIdentifier, hash);

            // Only differing hashes cause writes, in this order: the self-service flag, then the
            // serialized structure, then the trigger.
            if (previousHash as string != hash)
            {
                Log.Information("Updating database structure because hashes differ: Known: {KnownHash}, New: {NewHash}", previousHash, hash);
                await dataSource.SetPrinterSelfServiceEnabled(generalSettings.SelfService);
                await dataSource.SetDatabaseStructure(AutoConnectDataModel.SerializeDeep(data));

                // Do not trigger if stop has just been received
                if (ContinueExecution)
                {
                    var (result, nStatus) = await dataSource.TriggerDatabaseStructureChanged(SessionId);
                    Log.Information("AutoConnect trigger return value: {ReturnValue}, {nStatus}", result, nStatus);
                }
                else
                {
                    Log.Warning("'Stop' received before triggering AutoConnect DatasourceChanged function! Triggering skipped...");
                }

                previousHash = hash;
            }
            else
            {
                Log.Debug("No differences in hash found; not persisting.");
            }


            // Error mode is checked on every notification, after any write, and it ends the call
            // with an exception instead of a return value.
            if (await dataSource.IsInErrorMode())
                throw new TooManyRetriesException("DataSource is in error mode. Stopping monitor...");

            // The result is the newly written hash, or the unchanged previous one when nothing was
            // written.
            return previousHash;
        }

        private static void PrintSettings(IConfiguration config)
        {
            Log.Information("DatabaseMonitorWorker settings:");
            // Every public property of the runtime configuration type is read through reflection
            // and logged, so each of its getters runs here.
            foreach (var prop in config.GetType().GetProperties())
            {
                var val = prop.GetValue(config);
                // Token values longer than five characters are cut to their first five plus "...",
                // so "abcdefgh" is logged as "abcde..."; shorter values are printed unchanged.
                if (new[] { "AccessToken", "RefreshToken" }.Contains(prop.Name) &&
                    !string.IsNullOrWhiteSpace(val as string) && (val as string).Length > 5)
                    val = (val as string)!.Substring(0, 5) + "...";

                Log.Information($"{prop.Name} == {val}");
            }
        }

        /// <summary>
        /// Passed as the defaults to ConfigurationFactory; the constructor sets UserIdentifier and,
        /// when they are given, AuthUrl and ApiUrl.
        /// </summary>
        public class DefaultConfiguration : IConfiguration
        {
            #region Implementation of IConfiguration

            public string AuthUrl { get; set; } = "https://account.dalrotia.com";
            public string ApiUrl { get; set; } = "https://api2.dalrotia.com";
            public string Scopes { get; set; } = "printing accounts";
            public string UserIdentifier { get; set; }
            public string ClientId { get; set; } = "YOUR_CLIENT_ID";
            /// <summary>
            /// The default of 30 is non-zero, so it passes the constructor's zero check.
            /// </summary>
            public int PollingInterval { get; set; } = 30;
            public int RetryCount { get; set; } = 10;
            public DateTime ExpirationTime { get; set; }
            public string DebugFileName { get; set; }
            public string ProxyServer { get; set; }

            public int Debug_ServiceEndInterval { get; set; }

            /// <summary>
            /// The token members hold nothing: both getters return null and both setters discard
            /// their value.
            /// </summary>
            public Task<string> GetAccessToken(CancellationToken cancellationToken)
            {
                return Task.FromResult<string>(null);
            }

            public Task<string> GetRefreshToken(CancellationToken cancellationToken)
            {
                return Task.FromResult<string>(null);
            }

            public Task SetAccessToken(string value, CancellationToken cancellationToken)
            {
                return Task.CompletedTask;
            }

            public Task SetRefreshToken(string value, CancellationToken cancellationToken)
            {
                return Task.CompletedTask;
            }

            #endregion
        }
    }
}
