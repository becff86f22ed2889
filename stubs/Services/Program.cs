// Stand-in for the services the program talks to, which cannot be reached here: see Services.cs.
// Usage: dotnet run --project stubs/Services -- [url] [data file]
using ServicesStandIn;

var url = args.Length > 0 ? args[0] : "http://127.0.0.1:5080";
var data = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data.json");
var app = Services.Build(data, url);
await app.StartAsync();
Console.WriteLine($"Services stand-in listening on {string.Join(", ", app.Urls)}, data from {Path.GetFullPath(data)}");
await app.WaitForShutdownAsync();
