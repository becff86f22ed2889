using JaldeVio.Core;
using Microsoft.Extensions.Configuration;
using SqlServerStandIn;
using Xunit;

namespace JaldeVio.Tests;

/// <summary>
/// Starts the SQL Server stand-in on a free port with the schema, and points the program's
/// settings at it.
/// </summary>
public sealed class StandIns : IDisposable
{
    public TdsServer Sql { get; }

    public IConfigurationRoot Configuration { get; }

    public StandIns()
    {
        Sql = new TdsServer(Path.Combine(Path.GetTempPath(), $"jaldevio-{Guid.NewGuid():N}.db"), 0,
            Path.Combine(AppContext.BaseDirectory, "Schema.sql"));
        Sql.Start();
        var settings = new Dictionary<string, string>();
        foreach (var name in new[] { "AutoRepairSMS", "CSI", "AccountInfo", "AutoRepairSMSTransferInfo", "Default" })
        {
            settings[$"ConnectionStrings:{name}"] = $"Data Source=127.0.0.1,{Sql.Port};Initial Catalog={name};User ID=test;Password=test;Encrypt=false";
        }
        Configuration = new ConfigurationBuilder()
            .SetBasePath(AppContext.BaseDirectory)
            .AddJsonFile("appsettings.json")
            .AddInMemoryCollection(settings)
            .Build();
        AppSettings.Configuration = Configuration;
    }

    public void Dispose() => Sql.Dispose();
}

[CollectionDefinition("StandIns")]
public class StandInsCollection : ICollectionFixture<StandIns>
{
}
