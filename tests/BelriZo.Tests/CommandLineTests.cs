using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using BelriZoServiceEndpoint;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace BelriZo.Tests
{
    /// <summary>
    /// DisableParallelization keeps the tests of this collection from running alongside tests of
    /// other collections.
    /// </summary>
    [CollectionDefinition("Endpoint", DisableParallelization = true)]
    public class EndpointCollection
    {
    }

    /// <summary>
    /// Runs the command line's own Main against the service endpoint stand-in on localhost:7470.
    /// </summary>
    [Collection("Endpoint")]
    public class CommandLineTests
    {
        /// <summary>
        /// A start request: -u is the local user identifier, -e the backend id and -c session 3.
        /// The later asserts read these back as LocalUserIdentifier, BackendId and Sessions[3].
        /// </summary>
        private static readonly string[] Start =
            { "-u", "S-1-5-21-1", "-e", "user-1", "-c", "3", "--authurl", "http://127.0.0.1:8931", "--apiurl", "http://127.0.0.1:8931" };

        /// <summary>
        /// Main gets the args array as its single parameter. The cast assumes Main returns int, and
        /// anything Main throws arrives wrapped in a TargetInvocationException.
        /// </summary>
        private static int Run(params string[] args) =>
            (int)Assembly.Load("BelriZo.CommandLine").EntryPoint!.Invoke(null, new object[] { args })!;

        private static async Task WithEndpoint(Func<EndpointState, WebApplication, Task> test)
        {
            var endpoint = EndpointServer.Create();
            await endpoint.StartAsync();
            try
            {
                await test(endpoint.Services.GetRequiredService<EndpointState>(), endpoint);
            }
            finally
            {
                // Runs in finally, so a failed assertion still frees the endpoint for the next
                // test.
                await endpoint.StopAsync();
                await endpoint.DisposeAsync();
            }
        }

        [Fact]
        public Task SetupAndStartMonitorTheSessionOnce() => WithEndpoint((state, _) =>
        {
            // Two identical starts. The first sets up and starts monitoring; the second finds
            // setup done and gets NoUpdate, so the session is monitored only once.
            Assert.Equal(0, Run(Start));
            Assert.Equal(0, Run(Start));

            Assert.Equal(new[] { "Setup SetupOk", "Start 3 Monitoring", "Setup AlreadySetup", "Start 3 NoUpdate" }, state.Calls);
            Assert.Equal("user-1", state.Sessions[3].BackendId);
            Assert.Equal("S-1-5-21-1", state.Sessions[3].LocalUserIdentifier);

            // Without -e the request still goes out, with an empty backend id.
            Assert.Equal(0, Run("-u", "S-1-5-21-1", "-c", "4", "--authurl", "http://127.0.0.1:8931"));
            Assert.Equal("", state.Sessions[4].BackendId);
            return Task.CompletedTask;
        });

        [Fact]
        public Task StopEndsTheSessionsMonitoring() => WithEndpoint((state, _) =>
        {
            Assert.Equal(0, Run(Start));

            Assert.Equal(0, Run("--stop", "-c", "3", "--authurl", "http://127.0.0.1:8931"));

            // --stop needs only the session and the auth URL. Afterwards the endpoint holds no
            // session at all.
            Assert.Equal("Stop 3 StoppedMonitoring", state.Calls.Last());
            Assert.Empty(state.Sessions);
            return Task.CompletedTask;
        });

        [Fact]
        public Task SimulationClientPlaysOnePullRound() => WithEndpoint(async (state, endpoint) =>
        {
            // The client runs on a worker task because it keeps pulling until a call fails. The
            // test causes that failure by stopping the endpoint once a "Pull Retry" has been
            // recorded.
            var client = Task.Run(() => Run("--autoconnect-sim-client", "-c", "3", "-u", "user-1"));
            await ServiceHost.Eventually(() => state.Calls.Contains("Pull Retry"));
            await endpoint.StopAsync();

            // A failed call ends the simulation.
            Assert.Equal(-4, await client.WaitAsync(TimeSpan.FromSeconds(30)));
            var calls = state.Calls.ToArray();
            // The second call carries the delivered count after its first space, so
            // "DeliverDatabase 5" gives "5". The same count must come back in RetrieveDatabase.
            var delivered = calls[1].Split(' ')[1];
            Assert.NotEqual("0", delivered);
            Assert.Equal(new[]
            {
                "Pull DeliverDatabase", "DeliverDatabase " + delivered, "Pull RetrieveAndPersistSettings", "RetrieveSettings 0",
                "Pull RetrieveAndPersistDatabase", "RetrieveDatabase " + delivered, "Pull UpdatePrinters", "Pull Retry"
            }, calls.Take(8));
        });

        [Fact]
        public void BadArgumentsAndNoEndpointGiveTheirExitCodes()
        {
            // -1 for an unknown option. Then -4, the code a failed call gives, because no endpoint
            // is started in this test.
            Assert.Equal(-1, Run("--no-such-option"));
            Assert.Equal(-4, Run(Start));
        }
    }
}
