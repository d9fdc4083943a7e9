/*
 * Polls a DalrotiaBackend at a fixed interval for one identifier's user flags and printer list,
 * and notifies registered listeners when the printer hash reported by the backend changes. Run
 * drives the loop, and RetrieveDataFromBackend does the fetching and shares _printersHash with it.
 * Backend failures become waits, repeats or a TooManyRetriesException, chosen by the exception
 * handler and a RetryManager. Register listeners and handlers before Run starts, because the loop
 * enumerates a plain Dictionary without locking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Serilog;

namespace BelriZo.Core.Dalrotia
{
    /// <summary>
    /// A class that polls and observes changes to dalrotia printers
    /// </summary>
    public class PollingDalrotiaBackendPrinterNotifier : IChangeNotifier
    {
        protected readonly DalrotiaBackend _backend;
        
        /// <summary>
        /// Polling interval to check for changes to the backend in seconds.
        /// </summary>
        private readonly int _pollingInterval;
        private readonly int _retryCount;
        
        protected readonly string _dalrotiaIdentifier;
        /// <summary>
        /// Last hash from the backend, passed back to GetPrinters on each fetch: null means none
        /// yet or cleared by Restart, and empty is set when the profile flags change.
        /// </summary>
        protected string _printersHash;
        
        /// <summary>
        /// Volatile so that Stop, called on another thread, is seen by the polling loop.
        /// </summary>
        private volatile bool _running;
        public bool Running
        {
            get => _running;
            set => _running = value;
        }

        // Callbacks
        protected readonly Dictionary<ChangeType, Func<ChangeNotificationCallbackParams, CancellationToken, Task>> _callbacks =
            new Dictionary<ChangeType, Func<ChangeNotificationCallbackParams, CancellationToken, Task>>();

        protected Func<Exception, Task<PostBackendExceptionContinuation>> _exceptionHandler;
        protected Func<NoNewDataCallbackParams, CancellationToken, Task> _noNewDataHandler;
        protected Task _awaitable;

        public PollingDalrotiaBackendPrinterNotifier(DalrotiaBackend backend, int pollingInterval, int retryCount, string dalrotiaIdentifier)
        {
            _backend = backend;
            _pollingInterval = pollingInterval;
            _retryCount = retryCount;
            _dalrotiaIdentifier = dalrotiaIdentifier;
            _running = true;
        }
        
        /// <summary>
        /// Long running thread body for this Worker.
        /// </summary>
        public virtual async Task Run(CancellationToken cancellationToken)
        {
            // These hold the flags and hash as of the last notification. Both flags start false,
            // so if the backend has either flag on, the first poll takes the settings-change
            // branch.
            bool oldLocalPrinting = false, oldSelfServiceGlobal = false;
            object ctx = null;
            string oldPrintersHash = null;
            // Cancellation during the trailing Task.Delay throws out of Run, since the delay sits
            // outside the try.
            while (Running && !cancellationToken.IsCancellationRequested)
            {
                try
                {
                    // get printers and printers hash from server
                    var (printers, profile) = await RetrieveDataFromBackend(cancellationToken);
                    // if the context (global local printing or self service options) have changed, recreate entire printer structure
                    if (profile.LocalPrinting != oldLocalPrinting || profile.SelfService != oldSelfServiceGlobal)
                    {
                        Log.Information("Settings in backend have changed or first run. Recreating database structure for user {BackendIdentifier}", _dalrotiaIdentifier);
                        // The second fetch sends an empty hash to GetPrinters and replaces
                        // printers, profile and _printersHash with what comes back.
                        _printersHash = string.Empty;
                        (printers, profile)= await RetrieveDataFromBackend(cancellationToken);
                    }
                    // initialise hash if not set, otherwise we'll never have new updates!
                    _printersHash ??= oldPrintersHash;
                    // if the hash has changed, then there have been changes to the backend
                    // if we have printers now, do an update
                    if (!string.IsNullOrWhiteSpace(_printersHash) 
                        && oldPrintersHash != _printersHash 
                        && printers!=null && printers.Any())
                    {
                        // Example: with old hash "h1", new hash "h2" and three printers, listeners
                        // are notified; with "h2" and no printers they are not, oldPrintersHash
                        // stays "h1", and the next poll can still notify.
                        Log.Information("Update detected for {BackendIdentifier} (Hash: {BackendDataHash}). Differences: {OldHash} vs. {NewHash}, printers returned: {Printers}",
                            _dalrotiaIdentifier, _printersHash, oldPrintersHash, _printersHash, printers?.Any() == true ? "yes" : "no");
                        // The flags are stored only here, so a flag change repeats the double
                        // fetch on every poll until a notification goes out.
                        oldLocalPrinting = profile.LocalPrinting;
                        oldSelfServiceGlobal = profile.SelfService;
                        // Listeners run one after another, each receiving its own ChangeType and
                        // the new hash; if one throws, the rest are skipped and oldPrintersHash is
                        // left unchanged, so the next poll treats the same hash as new.
                        foreach (var callback in _callbacks) 
                            await callback.Value?.Invoke(new ChangeNotificationCallbackParams
                            {
                                ChangeType = callback.Key,
                                Backend = _backend,
                                DalrotiaIdentifier = _dalrotiaIdentifier,
                                Profile = profile,
                                MonitoredObjects = printers,
                                Context = ctx,
                                Parameters = new Tuple<string>(_printersHash)
                            }, cancellationToken);
                        oldPrintersHash = _printersHash;
                    }
                    else
                    {
                        Log.Information("No update detected for {BackendIdentifier} (Hash: {BackendDataHash})",
                            _dalrotiaIdentifier, _printersHash);

                        if (_noNewDataHandler != null)
                        {
                            await _noNewDataHandler.Invoke(new NoNewDataCallbackParams
                            {
                                Backend = _backend,
                                DalrotiaIdentifier = _dalrotiaIdentifier
                            }, cancellationToken);
                        }
                    }
                }
                catch (TooManyRetriesException x)
                {
                    // Reached when RetrieveDataFromBackend exhausts its retries or the exception
                    // handler asks to terminate.
                    Log.Fatal(x, "Too many retries or termination requested. Shutting down PrintNotifier. {Exception}", x.Message);
                    
                    Running = false;
                    // Every listener, whatever its key, receives Termination with no profile,
                    // printers or hash; the break then skips the delay.
                    foreach (var callback in _callbacks) 
                        await callback.Value?.Invoke(new ChangeNotificationCallbackParams
                        {
                            ChangeType = ChangeType.Termination,
                            Backend = _backend,
                            DalrotiaIdentifier = _dalrotiaIdentifier,
                            Profile = null,
                            MonitoredObjects = null,
                            Context = ctx,
                            Parameters = null
                        }, cancellationToken);

                    break;
                }
                catch (Exception x)
                {
                    // Any other failure, including one thrown by a listener, is logged, and
                    // polling resumes after the delay.
                    Log.Fatal(x, "Exception was thrown: {Exception}", x.Message);
                }

                // wait some seconds before retrieving the printers again
                await Task.Delay(TimeSpan.FromSeconds(_pollingInterval), cancellationToken);
            }
        }

        /// <summary>
        /// Each call creates its own RetryManager, so the retry budget resets on every poll. If
        /// cancellation ends the loop before a success, both values come back null.
        /// </summary>
        protected async Task<(IEnumerable<DalrotiaPrinter> printers, DalrotiaProfile profile)> RetrieveDataFromBackend(CancellationToken cancellationToken)
        {
            var retry = new RetryManager(_retryCount, TimeSpan.FromSeconds(_pollingInterval));
            IEnumerable<DalrotiaPrinter> printers = null;
            DalrotiaProfile profile = null;
            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    var user = await _backend.GetUser(_dalrotiaIdentifier, cancellationToken);
                    profile = new DalrotiaProfile
                    {
                        LocalPrinting = user.LocalPrintingEnabled,
                        SelfService = user.SelfServiceEnabled
                    };

                    (_printersHash, printers) = await _backend.GetPrinters(_dalrotiaIdentifier, _printersHash, cancellationToken);
                    break;
                }
                catch (Exception x) 
                {
                    // The handler decides how to proceed. With no handler, or with an unlisted
                    // value such as Continue, the loop waits and retries as for Retry.
                    var response = await (_exceptionHandler?.Invoke(x) ?? Task.FromResult(PostBackendExceptionContinuation.Retry));
                    // With no handler, failures count as Retry. Example: with retryCount 3, Retry
                    // waits before each of three more attempts, and a fourth failure throws.
                    switch (response)
                    {
                        case PostBackendExceptionContinuation.Restart:
                            // The next attempt then calls GetPrinters with a null hash.
                            _printersHash = null;
                            await retry.WaitForRetryOrThrow();
                            break;
                        case PostBackendExceptionContinuation.Retry:
                        default:
                            await retry.WaitForRetryOrThrow();
                            break;
                        case PostBackendExceptionContinuation.Repeat:
                            // The first Repeat retries at once; later ones wait and use up the
                            // retry budget.
                            await retry.RepeatOrWaitForRetryOrThrow();
                            break;
                        case PostBackendExceptionContinuation.Terminate:
                            // Thrown inside the catch, so it leaves the loop and reaches Run's
                            // termination branch.
                            throw new TooManyRetriesException("termination request by worker");
                    }
                }
            }
            return (printers, profile);
        }
        
        /// <summary>
        /// Dictionary.Add throws ArgumentException if this ChangeType already has a listener; the
        /// Task&lt;object&gt; delegate is stored through delegate variance.
        /// </summary>
        public void AddChangeListener(ChangeType changeType, Func<ChangeNotificationCallbackParams, CancellationToken, Task<object>> func) =>
            _callbacks.Add(changeType, func);
        public void SetExceptionHandler(Func<Exception, Task<PostBackendExceptionContinuation>> handler) => _exceptionHandler = handler;
        public void SetNoNewDataHandler(Func<NoNewDataCallbackParams, CancellationToken, Task> func) => _noNewDataHandler = func;
        
        public void Stop()
        {
            // The loop sees this at its next check, up to one polling interval later. Stop then
            // blocks for at most one minute on _awaitable, and does not wait when it is null.
            Running = false;
            if (_awaitable?.Wait(TimeSpan.FromMinutes(1)) == false)
                Log.ForContext<PollingDalrotiaBackendPrinterNotifier>().Fatal("Waiting for polling/push thread timed out!");
        }
    }
}
