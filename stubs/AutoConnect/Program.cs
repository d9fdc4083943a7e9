// Stand-in for AutoConnect (another program):
//   AutoConnect serve STORE_DIR            answers BelriZo.Service on the AutoConnect socket
//   AutoConnect setup "AUTH_URL;API_URL"   sends SetupDalrotia
//   AutoConnect start SESSION USER BACKEND sends StartMonitoring
//   AutoConnect stop SESSION               sends StopMonitoring
using System;
using System.Threading;
using AutoConnect;

switch (args.Length > 0 ? args[0] : "")
{
    case "serve" when args.Length == 2:
        using (var cancel = new CancellationTokenSource())
        {
            Console.CancelKeyPress += (_, e) => { e.Cancel = true; cancel.Cancel(); };
            Console.WriteLine($"AutoConnect stand-in on {AutoConnectPeer.AutoConnectSocket}, data in {args[1]}");
            await AutoConnectPeer.Serve(args[1], cancel.Token);
        }
        return 0;
    case "setup" when args.Length == 2:
        await AutoConnectPeer.Send(AutoConnectPeer.SetupDalrotia, "0", payload: args[1]);
        return 0;
    case "start" when args.Length == 4:
        await AutoConnectPeer.Send(AutoConnectPeer.StartMonitoring, args[1], args[2], args[3]);
        return 0;
    case "stop" when args.Length == 2:
        await AutoConnectPeer.Send(AutoConnectPeer.StopMonitoring, args[1]);
        return 0;
    default:
        Console.Error.WriteLine("usage: AutoConnect serve DIR | setup \"AUTH;API\" | start SESSION USER BACKEND | stop SESSION");
        return 2;
}
