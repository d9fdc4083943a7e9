// Stand-in for the Windows BelriZo service's gRPC endpoint: serves localhost:7470 until stopped.
using System;
using BelriZoServiceEndpoint;

Console.WriteLine($"BelriZo service endpoint stand-in on http://localhost:{EndpointServer.Port}");
EndpointServer.Create().Run();
