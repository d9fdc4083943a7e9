/*
 * Starts the macOS background service: it reads configuration for the user named in the USER
 * variable and sets up logging. If a proxy is configured, it routes Flurl HTTP calls through it,
 * then awaits the database monitor. The same file also holds CPU-percentage helpers and a Flurl
 * client factory that sends every request through one proxy address.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Serilog;
using Serilog.Events;
using BelriZo.Core.Dalrotia;
using BelriZo.Service.Configuration;
using Flurl.Http;
using Flurl.Http.Configuration;
using System.Configuration;
using System.Linq;

namespace BelriZo.Service
{
    public class Program
    {
        public static async Task Main(string[] args)
        {
            var cancellationTokenSource = new CancellationTokenSource();

            // This is null when USER is unset; the value is passed to the configuration factory
            // and logged as it is.
            string localUserIdentifier = Environment.GetEnvironmentVariable("USER");
           

            var config = ConfigurationFactory.GetConfiguration(null, localUserIdentifier);


            var proxyServerName = config.ProxyServer;

            
            var logfile = "/Library/Logs/DalroTo/dalrotia-belrizo.log";

            // Verbose events reach the sinks, but Grpc and Microsoft sources are cut to Warning;
            // the fixed-path settings file is read before the executable's own app settings.
            Log.Logger = new LoggerConfiguration()
                .MinimumLevel.Verbose()
                .MinimumLevel.Override("Grpc", LogEventLevel.Warning)
                .MinimumLevel.Override("Microsoft", LogEventLevel.Warning)
                .Enrich.FromLogContext()
                .WriteTo.Console()
                .WriteTo.File(logfile, LogEventLevel.Verbose,
                    "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message}{NewLine}{Exception}",
                    rollingInterval: RollingInterval.Month, retainedFileCountLimit: 6)
                .ReadFrom.AppSettings(filePath: "/Library/Application Support/DalroTo/TPAutoConnect/BelriZo.Service.config")
                .ReadFrom.AppSettings()
                .CreateLogger();

            // The handler is registered only after the logger exists, so its Log.Fatal call has
            // sinks to write to.
            AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionHandler;
            Log.Information("macOS version. User identifier: {UserIdentifier}", localUserIdentifier);
            Log.Information("{AppName}, {AppFullName} starting... (config: {ConfigFile})",
    AppDomain.CurrentDomain.FriendlyName, Assembly.GetExecutingAssembly().FullName, ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).FilePath);

            Log.Debug("Command line: '{CommandLine}'.", String.Join(" ", args));
            Log.Debug($"Assembly containing launch code: " + Assembly.GetAssembly(typeof(Program))?.Location );

            // A blank or missing proxy name leaves Flurl on its default client factory.
            if (!String.IsNullOrWhiteSpace(proxyServerName))
            {
                Log.Debug("Configuring proxy {ProxyServerName}...", proxyServerName);
                // This must run before the monitor starts, so that every Flurl request the monitor
                // makes goes through the proxy.
                FlurlHttp.Configure(settings => settings.HttpClientFactory =
                    new ProxyHttpClientFactory(proxyServerName));
            }

            await new Services.DatabaseMonitorProvider().ExecuteAsync(cancellationTokenSource.Token);
        }

        static void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs e)
        {
            Log.Fatal(e.ExceptionObject as Exception, $"[UnhandledExceptionHandler] Unhandled exception occurred: {e.ExceptionObject}");
        }

        /// <summary>
        /// Processor time is taken as a percent of elapsed wall time, for example 500 ms over 2000
        /// ms gives 25; an elapsed time of zero or less returns 0 instead of dividing.
        /// </summary>
        internal static double GetCpuUsageForThread(ProcessThread thread, double elapsedMillis)
        {
            if (elapsedMillis > 0.0)
                return thread.TotalProcessorTime.TotalMilliseconds / elapsedMillis * 100.0;
            return 0.0;
        }
        internal static double GetCpuUsageForProcess(double elapsedMillis)
        {
            if (elapsedMillis > 0.0)
                return Process.GetCurrentProcess().TotalProcessorTime.TotalMilliseconds / elapsedMillis *
                    100.0;
            return 0.0;
        }

    }

    public class ProxyHttpClientFactory : DefaultHttpClientFactory
    {
        private readonly string _address;

        public ProxyHttpClientFactory(string address)
        {
            _address = address;
        }

        /// <summary>
        /// The second WebProxy argument is true, so local addresses bypass the proxy.
        /// </summary>
        public override System.Net.Http.HttpMessageHandler CreateMessageHandler() =>
            new System.Net.Http.HttpClientHandler
            {
                Proxy = new System.Net.WebProxy(_address, true),
                UseProxy = true,
            };

    }
}
