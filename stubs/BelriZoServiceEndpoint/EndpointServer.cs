// Stand-in for the Windows BelriZo service's gRPC endpoint on localhost:7470 (a host program that
// is not part of this code), built from the project's service.proto. DatabaseService keeps the
// backend URLs and the monitored sessions and answers from them; AutoConnectPullInterface plays
// the pull protocol for each session and user from the database the client delivered: deliver
// your database, then retrieve settings, then retrieve the database, then update printers, then
// Retry. Calls lists every answer given, in order.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using BelriZo.Service;
using Grpc.Core;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using static BelriZo.Service.PullCommandReply.Types;

namespace BelriZoServiceEndpoint
{
    public class EndpointState
    {
        public readonly ConcurrentQueue<string> Calls = new ConcurrentQueue<string>();
        public readonly ConcurrentDictionary<int, MonitorRequest> Sessions = new ConcurrentDictionary<int, MonitorRequest>();
        public readonly ConcurrentDictionary<string, ConcurrentQueue<CommandType>> Commands = new ConcurrentDictionary<string, ConcurrentQueue<CommandType>>();
        public readonly ConcurrentDictionary<string, string> Databases = new ConcurrentDictionary<string, string>();
        public BackendSetupRequest? Backend;

        public T Answer<T>(string call, T result)
        {
            Calls.Enqueue($"{call} {result}");
            return result;
        }
    }

    public class DatabaseEndpoint : DatabaseService.DatabaseServiceBase
    {
        private readonly EndpointState _state;

        public DatabaseEndpoint(EndpointState state) => _state = state;

        public override Task<BackendSetupReply> SetupDalrotiaBackend(BackendSetupRequest request, ServerCallContext context)
        {
            lock (_state)
            {
                var result = string.IsNullOrEmpty(request.AuthUrl) ? BackendSetupReply.Types.ResultType.Failed
                    : request.Equals(_state.Backend) ? BackendSetupReply.Types.ResultType.AlreadySetup
                    : BackendSetupReply.Types.ResultType.SetupOk;
                if (result == BackendSetupReply.Types.ResultType.SetupOk)
                    _state.Backend = request;
                return Task.FromResult(new BackendSetupReply { Result = _state.Answer("Setup", result) });
            }
        }

        public override Task<MonitorReply> StartMonitoringDatabaseForUser(MonitorRequest request, ServerCallContext context)
        {
            var result = _state.Backend == null ? MonitorReply.Types.ResultType.UpdateFailed
                : _state.Sessions.TryAdd(request.SessionId, request) ? MonitorReply.Types.ResultType.Monitoring
                : MonitorReply.Types.ResultType.NoUpdate;
            return Task.FromResult(new MonitorReply { Result = _state.Answer($"Start {request.SessionId}", result) });
        }

        public override Task<MonitorReply> StopMonitoringDatabaseOfUser(MonitorRequest request, ServerCallContext context)
        {
            var result = _state.Sessions.TryRemove(request.SessionId, out _)
                ? MonitorReply.Types.ResultType.StoppedMonitoring
                : MonitorReply.Types.ResultType.NoUpdate;
            return Task.FromResult(new MonitorReply { Result = _state.Answer($"Stop {request.SessionId}", result) });
        }
    }

    public class PullEndpoint : AutoConnectPullInterface.AutoConnectPullInterfaceBase
    {
        private readonly EndpointState _state;

        public PullEndpoint(EndpointState state) => _state = state;

        private static string Key(PullIdentifier identifier) => $"{identifier.SessionIdentifier}/{identifier.UserIdentifier}";

        public override Task<PullCommandReply> PullNextCommand(PullNextCommandRequest request, ServerCallContext context)
        {
            var commands = _state.Commands.GetOrAdd(Key(request.Identifier), _ => new ConcurrentQueue<CommandType>(new[] { CommandType.DeliverDatabase }));
            var command = commands.TryDequeue(out var next) ? next : CommandType.Retry;
            return Task.FromResult(new PullCommandReply { Command = _state.Answer("Pull", command), Identifier = request.Identifier });
        }

        public override Task<DeliverDatabaseReply> DeliverDatabase(DeliverDatabaseRequest request, ServerCallContext context)
        {
            var key = Key(request.Identifier);
            _state.Databases[key] = request.DatabaseStructure;
            foreach (var command in new[] { CommandType.RetrieveAndPersistSettings, CommandType.RetrieveAndPersistDatabase, CommandType.UpdatePrinters })
                _state.Commands[key].Enqueue(command);
            _state.Answer("DeliverDatabase", request.DatabaseStructure.Length);
            return Task.FromResult(new DeliverDatabaseReply());
        }

        public override Task<RetrieveDatabaseReply> RetrieveDatabase(RetrieveDatabaseRequest request, ServerCallContext context)
        {
            var database = _state.Databases.GetValueOrDefault(Key(request.Identifier), "");
            _state.Answer("RetrieveDatabase", database.Length);
            return Task.FromResult(new RetrieveDatabaseReply { DatabaseStructure = database });
        }

        public override Task<RetrieveSettingsReply> RetrieveSettings(RetrieveSettingsRequest request, ServerCallContext context)
        {
            var database = _state.Databases.GetValueOrDefault(Key(request.Identifier), "");
            var selfService = database.Length == 0 ? null
                : XDocument.Parse(database).Descendants("PrinterSelfService").FirstOrDefault()?.Value;
            var reply = new RetrieveSettingsReply { PrinterSelfService = uint.TryParse(selfService, out var value) ? value : 0 };
            _state.Answer("RetrieveSettings", reply.PrinterSelfService);
            return Task.FromResult(reply);
        }
    }

    public static class EndpointServer
    {
        public const int Port = 7470;

        public static WebApplication Create()
        {
            var builder = WebApplication.CreateBuilder();
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.ConfigureKestrel(kestrel => kestrel.ListenLocalhost(Port, listen => listen.Protocols = HttpProtocols.Http2));
            builder.Services.AddGrpc();
            builder.Services.AddSingleton<EndpointState>();
            var app = builder.Build();
            app.MapGrpcService<DatabaseEndpoint>();
            app.MapGrpcService<PullEndpoint>();
            return app;
        }
    }
}
