using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using AutoConnect;
using BelriZo.Core.AutoConnect.Data;
using BelriZo.Core.AutoConnect.Data.Models;
using BelriZo.Core.Common;
using BelriZo.Core.Dalrotia;
using BelriZo.Service.AutoConnect.Data;
using BelriZo.Service.Configuration;
using BelriZo.Service.Services;
using Xunit;

namespace BelriZo.Tests
{
    [Collection("Sockets")]
    public class ServiceTests
    {
        private readonly ServiceHost _host;

        public ServiceTests(ServiceHost host)
        {
            _host = host;
        }

        private Task SetupCloud() =>
            AutoConnectPeer.Send(AutoConnectPeer.SetupDalrotia, "0", payload: $"{_host.CloudUrl};{_host.CloudUrl}");

        /// <summary>
        /// Target groups owned by user-1, or 0 while the database file is missing or unreadable.
        /// </summary>
        private int UserGroups() => _host.Database()?.TargetList?.Count(e => e.OwnerId == "user-1") ?? 0;

        [Fact]
        public async Task SetupPointsLaterMonitorsAtTheGivenUrls()
        {
            // The first URL becomes AuthUrl and the second ApiUrl. The test polls for the new
            // ApiUrl before it checks AuthUrl.
            await AutoConnectPeer.Send(AutoConnectPeer.SetupDalrotia, "0", payload: "http://127.0.0.1:1;http://127.0.0.1:2");

            await ServiceHost.Eventually(() => DatabaseMonitorService.Instance.ApiUrl == "http://127.0.0.1:2");
            Assert.Equal("http://127.0.0.1:1", DatabaseMonitorService.Instance.AuthUrl);
            // Only the daemon's own user may send requests.
            Assert.Equal(UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute, File.GetUnixFileMode(AutoConnectPeer.BelriZoSocket));
        }

        [Fact]
        public async Task StartWritesTheUsersDatabaseAndFollowsTheCloud()
        {
            // Seeds the database with another owner's group and map and one matrix row at order 0,
            // to check that the user's generation keeps them.
            File.WriteAllText(_host.DatabaseFile, AutoConnectDataModel.SerializeDeep(new RootEntity
            {
                TargetList = new List<TargetGroup> { new TargetGroup { OwnerId = "other-owner", Name = "other!target", Targets = new List<Target>() } },
                MapList = new List<MatchingMapAdditionalPrinters> { new MatchingMapAdditionalPrinters { OwnerId = "other-owner", TargetGroupReference = "other!target" } },
                DpmList = new List<MatchingDynamicPrinterMatrix> { new MatchingDynamicPrinterMatrix { Order = 0, TargetString = "TPMG!TPVM:", Comment = "" } }
            }));
            // Makes token-1 the only accepted token and stores it for localuser, so the worker's
            // first calls succeed.
            _host.EditCloud(d => d["access_tokens"] = new JsonArray("token-1"));
            _host.StoreTokens("localuser", "refresh-1", "token-1");
            await SetupCloud();

            await _host.StartMonitoring("11", "localuser", "user-1");

            // One group for each of the two sample printers.
            await ServiceHost.Eventually(() => UserGroups() == 2);
            var db = _host.Database()!;
            Assert.Equal(2, db.MapList!.Count(e => e.OwnerId == "user-1" && e.UserOrGroupName == "user-1"));
            // The two local-printing rules come first, and the seeded row moves from order 0 to 2.
            Assert.Equal(new[] { 0, 1, 2 }, db.DpmList!.Select(e => e.Order));
            Assert.Equal(new[] { 7937, 7954 }, db.DpmList!.Where(e => e.OwnerId == "user-1").Select(e => e.BitmaskSettings));
            var capabilities = Assert.Single(db.CapabilitiesList!);
            // The single capabilities entry is printer-1's, the only sample printer with
            // capabilities, named Office Color.
            Assert.Contains(db.TargetList!.SelectMany(e => e.Targets!), t => t.CapabilitiesID == capabilities.Id && t.SessionPrinterName == "Office Color");
            Assert.NotNull(db.GetStoredUserHash("user-1"));
            Assert.Contains(db.TargetList!, e => e.OwnerId == "other-owner");
            Assert.Contains(db.MapList!, e => e.OwnerId == "other-owner");
            Assert.Equal("0", File.ReadAllText(Path.Combine(_host.AutoConnectStore, "settings")));
            Assert.Contains("11 localuser", File.ReadAllText(Path.Combine(_host.AutoConnectStore, "updates.log")));

            // A printer added in the cloud becomes a third group on a later poll, and the other
            // owner's rows are still kept.
            _host.EditCloud(d => d["printers"]!.AsArray().Add(ServiceHost.Printer("printer-3", "Office Third", 9)));
            await ServiceHost.Eventually(() => UserGroups() == 3);
            Assert.Contains(_host.Database()!.TargetList!, e => e.OwnerId == "other-owner");

            // The token the service holds is no longer accepted: the poll refreshes it and goes on.
            _host.EditCloud(d =>
            {
                d["access_tokens"] = new JsonArray();
                d["printers"]!.AsArray().Add(ServiceHost.Printer("printer-4", "Office Fourth", 10));
            });
            // The fourth group can only appear after the refreshed token was accepted.
            await ServiceHost.Eventually(() => UserGroups() == 4);

            // Session 11 is also in the fixture's list, so Dispose sends it a stop once more.
            await AutoConnectPeer.Send(AutoConnectPeer.StopMonitoring, "11");
        }

        [Fact]
        public async Task StopEndsTheSessionsMonitoring()
        {
            // Adds token-stop to the accepted tokens without removing the others.
            _host.EditCloud(d => d["access_tokens"]!.AsArray().Add("token-stop"));
            _host.StoreTokens("stopuser", "refresh-2", "token-stop");
            await SetupCloud();
            // A start that the worker refuses leaves the daemon listening.
            await AutoConnectPeer.Send(AutoConnectPeer.StartMonitoring, "13", "stopuser", "");
            await _host.StartMonitoring("12", "stopuser", "user-1");
            // Eventually takes a synchronous condition, so the lookup is awaited with .Result
            // inside it.
            await ServiceHost.Eventually(() => DatabaseMonitorService.Instance.GetWorkerForSession(12, CancellationToken.None).Result != null);
            var worker = (await DatabaseMonitorService.Instance.GetWorkerForSession(12, CancellationToken.None))!;
            Assert.False(worker.IsStopped());

            await AutoConnectPeer.Send(AutoConnectPeer.StopMonitoring, "12");

            await ServiceHost.Eventually(() => worker.IsStopped());
            // After the stop the service returns no worker for session 12.
            Assert.Null(await DatabaseMonitorService.Instance.GetWorkerForSession(12, CancellationToken.None));
        }

        [Fact]
        public async Task RefreshStoresTheNewTokensThroughTheTokenTool()
        {
            // No access token is accepted, so only a refresh can make later API calls work.
            _host.EditCloud(d => d["access_tokens"] = new JsonArray());
            _host.StoreTokens("refreshuser", "refresh-3", "revoked-token");
            var defaults = new DatabaseMonitorWorker.DefaultConfiguration { AuthUrl = _host.CloudUrl, ApiUrl = _host.CloudUrl };
            // Configuration for refreshuser, whose refresh token refresh-3 was stored just above.
            var config = ConfigurationFactory.GetConfiguration(defaults, "refreshuser");

            Assert.True(await new DalrotiaBackend(config).RefreshAccessToken(CancellationToken.None));

            var token = await config.GetAccessToken(CancellationToken.None);
            Assert.StartsWith("at-", token);
            // The refreshed token is what later calls read, and the API accepts it.
            Assert.Equal("user-1", (await new DalrotiaBackend(config).GetUser("user-1", CancellationToken.None)).Id);

            // No refresh token, or no auth server: the refresh fails without throwing.
            Assert.False(await new DalrotiaBackend(ConfigurationFactory.GetConfiguration(defaults, "nobody")).RefreshAccessToken(CancellationToken.None));
            // A port just found free, so nothing answers there and the refresh cannot reach an
            // auth server.
            defaults.AuthUrl = "http://127.0.0.1:" + ServiceHost.FreePort();
            Assert.False(await new DalrotiaBackend(ConfigurationFactory.GetConfiguration(defaults, "refreshuser")).RefreshAccessToken(CancellationToken.None));
        }

        [Fact]
        public async Task SettingsReadBackAsWritten()
        {
            var csvPath = Path.Combine(_host.AutoConnectStore, "settings.csv");
            // One CSV line of quoted values. The column names are given to CsvFile in order, so
            // PollingInterval reads the second value, 30.
            File.WriteAllText(csvPath, "\"https://auth.example\",\"30\"\n");
            Assert.Equal("30", await new CsvFile(csvPath, "AuthUrl", "PollingInterval").GetFromFile<string>("PollingInterval", null, CancellationToken.None));

            var config = ConfigurationFactory.GetConfiguration(new DatabaseMonitorWorker.DefaultConfiguration(), "nobody");
            // The value set is read back; it is then set to 3 again.
            config.RetryCount = 4;
            Assert.Equal(4, config.RetryCount);
            config.RetryCount = 3;
        }

        [Fact]
        public async Task FailedPollsWaitAndEndInTerminationWithoutAHandlerOrOnContinue()
        {
            // The API URL points at a free port, so every poll fails.
            var defaults = new DatabaseMonitorWorker.DefaultConfiguration { AuthUrl = _host.CloudUrl, ApiUrl = "http://127.0.0.1:" + ServiceHost.FreePort() };
            // Runs once without an exception handler and once with a handler that returns
            // Continue; both runs must end in a Termination event.
            foreach (var handler in new Func<Exception, Task<PostBackendExceptionContinuation>>?[] { null, _ => Task.FromResult(PostBackendExceptionContinuation.Continue) })
            {
                var notifier = new PollingDalrotiaBackendPrinterNotifier(new DalrotiaBackend(ConfigurationFactory.GetConfiguration(defaults, "nobody")), 0, 1, "user-1");
                var terminated = false;
                notifier.AddChangeListener(ChangeType.Termination, (_, _) => Task.FromResult<object>(terminated = true));
                if (handler != null)
                    notifier.SetExceptionHandler(handler);

                // Twenty seconds bound the run; if no termination comes, the assert after it
                // fails.
                using var cancel = new CancellationTokenSource(TimeSpan.FromSeconds(20));
                await notifier.Run(cancel.Token);
                Assert.True(terminated);
            }
        }

        [Fact]
        public async Task SocketFramingCarriesUtf8DatabasesAndSettings()
        {
            // Drives the socket framing directly for session 21: a database with non-ASCII
            // characters and a settings value must both read back unchanged.
            var handler = new UnixSocketHandler(CancellationToken.None);
            const string database = "<RootEntity><!-- Größe ¶ A4 --></RootEntity>";

            await handler.WriteDatabase(database, "21", "framinguser");
            Assert.Equal(database, await handler.ReadDatabase("21", "framinguser"));

            await handler.WriteSettings(1, "21", "framinguser");
            Assert.Equal(1u, await handler.ReadSettings("21", "framinguser"));
            // Removes the database file this write left in the shared store.
            File.Delete(_host.DatabaseFile);
        }
    }
}
