using Dapper;
using JaldeVio.Core;
using Microsoft.AspNetCore.Builder;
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

    public WebApplication Services { get; }

    /// <summary>
    /// The base address of the services stand-in, without a trailing slash.
    /// </summary>
    public string ServicesUrl { get; }

    public IConfigurationRoot Configuration { get; }

    public StandIns()
    {
        Sql = new TdsServer(Path.Combine(Path.GetTempPath(), $"jaldevio-{Guid.NewGuid():N}.db"), 0,
            Path.Combine(AppContext.BaseDirectory, "Schema.sql"));
        Sql.Start();
        Services = ServicesStandIn.Services.Build(Path.Combine(AppContext.BaseDirectory, "data.json"), "http://127.0.0.1:0");
        Services.StartAsync().GetAwaiter().GetResult();
        ServicesUrl = Services.Urls.First();
        var settings = new Dictionary<string, string>
        {
            ["AlriVan:BaseUrl"] = $"{ServicesUrl}/alrivan/",
            ["RSP:BaseUrl"] = $"{ServicesUrl}/rsp/",
            ["ShopBoss:BaseUrl"] = ServicesUrl,
            ["SocialMediaScrape:GoogleUrl"] = ServicesUrl,
            ["SocialMediaScrape:YelpUrl"] = ServicesUrl,
        };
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

    /// <summary>
    /// Runs T-SQL on the stand-in's database, for a test's own rows.
    /// </summary>
    public IEnumerable<dynamic> Query(string sql)
    {
        using var connection = new System.Data.SqlClient.SqlConnection(Configuration.GetConnectionString("Default"));
        return connection.Query(sql);
    }

    public void Dispose()
    {
        Services.StopAsync().GetAwaiter().GetResult();
        Sql.Dispose();
    }
}

[CollectionDefinition("StandIns")]
public class StandInsCollection : ICollectionFixture<StandIns>
{
}
