// Stand-in for SQL Server, which cannot be had here: starts the TDS listener of TdsServer.cs.
// Usage: dotnet run --project stubs/SqlServer -- <port> <sqlite file> [script.sql ...]
using SqlServerStandIn;

var port = args.Length > 0 ? int.Parse(args[0]) : 14330;
var file = args.Length > 1 ? args[1] : "jaldevio.db";
var server = new TdsServer(file, port, args.Skip(2).ToArray());
server.Start();
Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{server.Port}, data in {Path.GetFullPath(file)}");
await Task.Delay(Timeout.Infinite);
