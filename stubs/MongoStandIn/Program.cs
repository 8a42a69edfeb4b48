// Stand-in for a MongoDB server (none can run on these machines): starts the in-memory
// wire-protocol server on 127.0.0.1. Usage: dotnet run --project stubs/MongoStandIn -- [port]
using MongoStandIn;

var port = args.Length > 0 ? int.Parse(args[0]) : 27017;
using var server = new MongoStandInServer(port);
Console.WriteLine($"MongoDB stand-in listening on 127.0.0.1:{server.Port}");
await Task.Delay(Timeout.Infinite);
