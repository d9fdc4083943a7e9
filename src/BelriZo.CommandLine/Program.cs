/*
 * Parses the command line, configures Serilog, then takes one of two paths. In the simulation path
 * it runs the auto-connect simulation and exits. Otherwise it asks the local service to set up its
 * backend and then starts or stops database monitoring for a session. The exit code is 0 on
 * success, -1 on a parse error, -3 when backend setup reports failure and -4 on any exception
 * raised during the calls.
 */
using CommandLine;
using CommandLine.Text;
using Serilog;
using Serilog.Events;
using Serilog.Sinks.SystemConsole.Themes;
using System;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Security.Principal;
using System.Threading.Tasks;
using BelriZo.Service;

namespace BelriZo.CommandLine
{
    internal static class Program
    {
        static int Main(string[] args)
        {
            try
            {
                // The async work is blocked on here so the finally block flushes the log only
                // after all of it has finished, including on the error paths.
                return MainAsync(args).GetAwaiter().GetResult();
            }
            finally
            {
                Log.CloseAndFlush();
            }
        }

        static async Task<int> MainAsync(string[] args)
        {
            // This stays empty unless parsing fails, so err.Any() is the only parse-error signal
            // used below.
            var err = Enumerable.Empty<Error>();
            ApplicationArguments? appArg = null;
            Parser.Default.ParseArguments<ApplicationArguments>(args)
                .WithParsed(opts => appArg = opts)
                .WithNotParsed(errs => err = errs);

            // The logger is built before the parse-error check, so the startup and command-line
            // lines are written even when the arguments are rejected.
            Log.Logger = new LoggerConfiguration()
                .MinimumLevel.Verbose()
                .WriteTo.Console(LogEventLevel.Debug, "{Message:l} {Exception:l}{NewLine}")
                .ReadFrom.AppSettings()
                .CreateLogger();
            Log.Information("{AppName} starting (config: {ConfigFile})...", AppDomain.CurrentDomain.FriendlyName, 
                ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).FilePath);

            Log.Debug("Command line: " + string.Join(" ", args));

            if(err.Any())
            {
                return -1;
            }

            AppContext.SetSwitch("System.Net.Http.SocketsHttpHandler.Http2UnencryptedSupport", true);

            try
            {
                // appArg is non-null here because parsing succeeded. If no session id was given,
                // the current process's session is used, so passing 3 gives 3.
                int sessionId = appArg!.ProcSessionId ?? Process.GetCurrentProcess().SessionId;

                if (appArg.IsClientSim)
                {
                    Log.Information("AutoConnect Sim Client:");
                    AutoConnectEndpointService ace = new();
                    // The session id is sent as text, so 3 becomes "3".
                    ace.RunAutoConnectSimulation(Convert.ToString(sessionId), appArg.UserSid);
                    return 0;
                }

                Service service = new();

                // establish backend when service boots up
                BackendSetupReply setupReply = await service.SetupBackend(authUrl: appArg.AuthUrl, apiUrl: appArg.ApiUrl);
                // Only an explicit Failed result stops the run. Other result values fall through
                // to the monitoring call.
                if (setupReply.Result == BackendSetupReply.Types.ResultType.Failed)
                {
                    Log.Error("Could not setup backend monitor.");
                    return -3;
                }

                // The flag selects between starting and stopping monitoring. A stop request sends
                // only the session id.
                if (!appArg.StopSessionObserver)
                {
                    MonitorReply result = await service.StartMonitoringUserDatabase(sessionId, appArg.UserSid, appArg.BackendId);
                    Log.Information("Result of service call: {ServiceResult}", result.Result);
                }
                else
                {
                    MonitorReply result = await service.StopMonitoringUserDatabase(sessionId);
                    Log.Information("Result of service call: {ServiceResult}", result.Result);
                }
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "Could not establish connection to BelriZo service or a communication error occured.");
                return -4;
            }

            return 0;
        }
    }
}
