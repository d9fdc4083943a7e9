// Stand-in for the cloud print REST API and its auth server: DalrotiaCloud PORT DATA.json
using System;
using DalrotiaCloud;

if (args.Length != 2 || !int.TryParse(args[0], out var port))
{
    Console.Error.WriteLine("usage: DalrotiaCloud PORT DATA.json");
    return 2;
}

Console.WriteLine($"Cloud print API and auth server on http://127.0.0.1:{port}, data from {args[1]}");
CloudServer.Create(port, args[1]).Run();
return 0;
