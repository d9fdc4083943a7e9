/*
 * Runs the auto-connect simulation against a gRPC endpoint on the local machine at port 7470. The
 * constructor opens the channel once, and each run wraps that channel in a new pull-interface
 * client for the simulation.
 */
using Grpc.Core;
using Grpc.Net.Client;
using BelriZo.Service;

namespace BelriZo.CommandLine
{
    internal class AutoConnectEndpointService
    {
        private GrpcChannel _channel;

        public AutoConnectEndpointService()
        {
            _channel = GrpcChannel.ForAddress(
                "http://localhost:7470",
                new GrpcChannelOptions
                {
                    Credentials=ChannelCredentials.Insecure,
                });
        }

        public void RunAutoConnectSimulation(string sessionIdentifier, string userIdentifier)
        {
            AutoConnectSimulation sim = new();
            sim.RunSimulation(new AutoConnectPullInterface.AutoConnectPullInterfaceClient(_channel), sessionIdentifier, userIdentifier);
        }
    }
}
