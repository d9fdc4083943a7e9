using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using AutoConnect;
using BelriZo.Core.AutoConnect.Data.Models;
using BelriZo.Service.Services;
using DalrotiaCloud;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace BelriZo.Tests
{
    [CollectionDefinition("Sockets", DisableParallelization = true)]
    public class SocketsCollection : ICollectionFixture<ServiceHost>
    {
    }

    /// <summary>
    /// Runs the service's provider in this process, as Program does, between the cloud and
    /// AutoConnect stand-ins; the token tool stand-in keeps its tokens in a folder of this run.
    /// </summary>
    public sealed class ServiceHost : IDisposable
    {
        public const string TokenTool = "/usr/local/lib/dalrotia-cups/bin/ez-cups-token";
        private readonly string _dir = Directory.CreateTempSubdirectory("belrizo").FullName;
        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private readonly WebApplication _cloud;
        private readonly Task _autoConnect;
        /// <summary>
        /// Sessions started through StartMonitoring; Dispose sends a stop for each one.
        /// </summary>
        private readonly ConcurrentBag<string> _sessions = new ConcurrentBag<string>();

        public string CloudUrl { get; }
        public string CloudData => Path.Combine(_dir, "cloud.json");
        public string AutoConnectStore => Path.Combine(_dir, "autoconnect");
        public string DatabaseFile => Path.Combine(AutoConnectStore, "database.xml");

        public ServiceHost()
        {
            // The token tool started by StoreTokens inherits this variable, so its tokens land
            // under this run's folder.
            Environment.SetEnvironmentVariable("EZ_CUPS_TOKEN_STORE", Path.Combine(_dir, "tokens"));
            File.WriteAllText(CloudData, CloudSample);
            var port = FreePort();
            CloudUrl = $"http://127.0.0.1:{port}";
            _cloud = CloudServer.Create(port, CloudData);
            _cloud.StartAsync().GetAwaiter().GetResult();
            _autoConnect = AutoConnectPeer.Serve(AutoConnectStore, _cancel.Token);
            // Any old socket file is removed first, so the wait below succeeds only once the
            // provider has made a new one.
            File.Delete(AutoConnectPeer.BelriZoSocket);
            // Not awaited: the provider runs until _cancel is cancelled in Dispose.
            Task.Run(() => new DatabaseMonitorProvider().ExecuteAsync(_cancel.Token));
            Eventually(() => File.Exists(AutoConnectPeer.BelriZoSocket)).GetAwaiter().GetResult();
        }

        public static int FreePort()
        {
            // Binding port 0 makes the system pick a free loopback port. The listener is closed
            // again so the caller can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Checks every 200 ms and fails the test once the time is up, so the default 30 seconds
        /// allows about 150 checks.
        /// </summary>
        public static async Task Eventually(Func<bool> condition, int seconds = 30)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(seconds), "condition not met in time");
                await Task.Delay(200);
            }
        }

        public Task StartMonitoring(string sessionId, string localUser, string backendId)
        {
            _sessions.Add(sessionId);
            return AutoConnectPeer.Send(AutoConnectPeer.StartMonitoring, sessionId, localUser, backendId);
        }

        public void StoreTokens(string user, string refreshToken, string accessToken)
        {
            // -w for the given user, with both tokens sent as one quoted CSV line on standard
            // input. Closing input lets the tool finish, and WaitForExit means the tokens are
            // stored before the caller goes on.
            using var tool = Process.Start(new ProcessStartInfo(TokenTool, new[] { "-w", "-u", user }) { RedirectStandardInput = true })!;
            tool.StandardInput.Write($"\"{refreshToken}\",\"{accessToken}\"");
            tool.StandardInput.Close();
            tool.WaitForExit();
        }

        public void EditCloud(Action<JsonNode> edit)
        {
            // Read, change, write back; the service tests rely on later polls seeing each edit.
            var data = JsonNode.Parse(File.ReadAllText(CloudData))!;
            edit(data);
            File.WriteAllText(CloudData, data.ToJsonString());
        }

        /// <summary>
        /// Null while the file is missing or cannot be opened (IOException) or is not valid XML yet
        /// (InvalidOperationException), so callers can poll until it is.
        /// </summary>
        public RootEntity? Database()
        {
            try
            {
                using var reader = File.OpenRead(DatabaseFile);
                return (RootEntity?)new XmlSerializer(typeof(RootEntity)).Deserialize(reader);
            }
            catch (Exception e) when (e is IOException or InvalidOperationException)
            {
                return null;
            }
        }

        public void Dispose()
        {
            // Sessions are stopped before the cloud goes away.
            foreach (var sessionId in _sessions)
                AutoConnectPeer.Send(AutoConnectPeer.StopMonitoring, sessionId).GetAwaiter().GetResult();
            _cloud.StopAsync().GetAwaiter().GetResult();
            // The workers' notifier threads end within a polling interval of being stopped, and
            // must have ended before the provider's token is cancelled.
            Thread.Sleep(TimeSpan.FromSeconds(2.5));
            _cancel.Cancel();
            // Waits up to 5 seconds for the peer to end; whether it ended is not checked.
            _autoConnect.Wait(TimeSpan.FromSeconds(5));
        }

        /// <summary>
        /// A cloud printer on conn-1 for user-1. With capabilities its blob is the sample block
        /// with options 6.
        /// </summary>
        public static JsonNode Printer(string id, string name, int tpId, bool withCapabilities = false)
        {
            var printer = new JsonObject
            {
                ["id"] = id,
                ["name"] = name,
                ["tp_id"] = tpId,
                ["model_name"] = "DalroTo Mono 300",
                ["location"] = "Floor 1",
                ["connector_id"] = "conn-1",
                ["user_ids"] = new JsonArray("user-1"),
                ["driver"] = new JsonObject { ["id"] = "drv-1", ["readable_name"] = "DalroTo PS" }
            };
            if (withCapabilities)
                printer["blob_capabilities"] = JsonNode.Parse(Capabilities.Json(6, Capabilities.Sample));
            return printer;
        }

        /// <summary>
        /// Only token-1 is accepted at first. Local printing is on for the profile and for user-1.
        /// There is one connector and two printers, and only printer-1, "Office Color", has
        /// capabilities.
        /// </summary>
        private static readonly string CloudSample = new JsonObject
        {
            ["access_tokens"] = new JsonArray("token-1"),
            ["profile"] = new JsonObject { ["self_service_enabled"] = false, ["local_printing_enabled"] = true },
            ["groups"] = new JsonArray(),
            ["users"] = new JsonArray(new JsonObject
            {
                ["id"] = "user-1",
                ["local_printing_enabled"] = true,
                ["self_service_enabled"] = false,
                ["groups"] = new JsonArray()
            }),
            ["connectors"] = new JsonArray(new JsonObject { ["id"] = "conn-1", ["tpuid"] = "1185752556", ["readable_name"] = "Office" }),
            ["printers"] = new JsonArray(Printer("printer-1", "Office Color", 7, withCapabilities: true), Printer("printer-2", "Office Mono", 8))
        }.ToJsonString();
    }
}
