/*
 * Tests the data access classes against the shared StandIns fixture. One test drives a sync
 * checkpoint through three data access classes with one loop. Another stores Yelp reviews and
 * undecoded VINs through the DatabaseAccess singleton. The last checks that a failing statement
 * reaches the caller as a SqlException and leaves the access object usable.
 */
using System.Data.SqlClient;
using JaldeVio.Core.Contract;
using JaldeVio.Data;
using JaldeVio.Modules.SocialMedia;
using JaldeVio.Modules.SocialMedia.Models;
using Microsoft.Extensions.Configuration;
using Xunit;

namespace JaldeVio.Tests;

/// <summary>
/// xUnit never runs classes of one collection in parallel, so these tests and the job tests take
/// turns on the same fixture and database.
/// </summary>
[Collection("StandIns")]
public class DataAccessTests
{
    private readonly StandIns _standIns;

    public DataAccessTests(StandIns standIns) => _standIns = standIns;

    [Fact]
    public void SyncCheckpoint_RoundTripsThroughEachSyncDataAccess()
    {
        var sqlDataAccess = new SqlDataAccess(_standIns.Configuration);
        // Each entry pairs an account name with get, insert and update delegates, so one loop
        // checks all three implementations. Each entry has its own account name, so rows written
        // through one never show in another's checks.
        var accesses = new (string Account, Func<ISyncTableModel> Get, Func<DateTime, bool, bool> Insert, Func<DateTime, bool, bool> Update)[]
        {
            ("data-sql", () => sqlDataAccess.GetSyncData("data-sql", "ShopBoss"),
                (d, b) => sqlDataAccess.InsertSyncData(new Data.Models.SyncTableModel { AccountID = "data-sql", Name = "ShopBoss", SyncDate = d, BulkComplete = b }),
                (d, b) => sqlDataAccess.UpdateSyncData(new Data.Models.SyncTableModel { AccountID = "data-sql", Name = "ShopBoss", SyncDate = d, BulkComplete = b })),
            Through(new SyncDataAccess(_standIns.Configuration), "data-sync", (a, d, b) => new Data.Models.SyncTableModel { AccountID = a, Name = "ShopBoss", SyncDate = d, BulkComplete = b }),
            Through(new AlriVan.Libraries.DatabaseAccess.SyncDataAccess(_standIns.Configuration), "services-sync", (a, d, b) => new Services.Models.SyncTableModel { AccountID = a, Name = "ShopBoss", SyncDate = d, BulkComplete = b }),
        };

        foreach (var access in accesses)
        {
            Assert.Null(access.Get());
            // No row exists yet, so an update must return false rather than create the row.
            Assert.False(access.Update(new DateTime(2024, 1, 1), false));
            Assert.True(access.Insert(new DateTime(2024, 1, 2, 3, 4, 5), false));
            var stored = access.Get();
            Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5), stored.SyncDate);
            Assert.False(stored.BulkComplete);
            Assert.True(access.Update(new DateTime(2024, 2, 1), true));
            stored = access.Get();
            // The account is compared too, so an update that rewrote the key would fail here.
            Assert.Equal((access.Account, new DateTime(2024, 2, 1), true), (stored.AccountID, stored.SyncDate, stored.BulkComplete));
        }
    }

    /// <summary>
    /// Adapts an ISyncDataAccess to the tuple shape. The model factory is needed because the two
    /// classes take different SyncTableModel types.
    /// </summary>
    private static (string, Func<ISyncTableModel>, Func<DateTime, bool, bool>, Func<DateTime, bool, bool>) Through(
        Core.Contract.Data.ISyncDataAccess access, string account, Func<string, DateTime, bool, ISyncTableModel> model) =>
        (account, () => access.GetSyncData(account, "ShopBoss"),
            (d, b) => access.InsertSyncData(model(account, d, b)),
            (d, b) => access.UpdateSyncData(model(account, d, b)));

    [Fact]
    public void DatabaseAccess_StoresReviewsAndFindsUndecodedVins()
    {
        var database = DatabaseAccess.Instance;
        Assert.Null(database.GetLatestYelpRecord(901));
        database.InsertYelpRecords(new[]
        {
            new YelpModel { AccountId = 901, Name = "Old", City = "Austin", State = "TX", Date = "1/1/2024", Rating = "4", Comments = "ok", RequestURL = "u" },
            new YelpModel { AccountId = 901, Name = "New", City = "Austin", State = "TX", Date = "2/1/2024", Rating = "5", Comments = "it's great", RequestURL = "u" },
        });
        // The second record is later in both date and insert order. Its comment holds an
        // apostrophe, which must come back unchanged.
        Assert.Equal("New", database.GetLatestYelpRecord(901).Name);
        Assert.Equal("it's great", database.GetLatestYelpRecord(901).Comments);
        Assert.Equal(2, database.GetYelpCount(901));
        Assert.Equal(0, database.GetYelpCount(902));

        // Resets both VIN tables and adds two VINs. Only the first gets a decoded row, matched by
        // its Vin8 and Vin10, so GetVins must return just the second.
        _standIns.Sql.RunScript("DELETE FROM Vins; DELETE FROM DecodedVins; INSERT INTO Vins (Vin, Vin8, Vin10) VALUES ('1HGCM82633A004352', '1HGCM826', '3'), ('5YJ3E1EA7KF317000', '5YJ3E1EA', 'K');");
        database.InsertVin(new VinInsertModel { Vin8 = "1HGCM826", Vin10 = "3", Year = 2003, AMake = "Honda", Success = true });
        Assert.Equal(new[] { "5YJ3E1EA7KF317000" }, database.GetVins().Select(x => x.Vin));
    }

    [Fact]
    public void FailingStatement_ReachesTheCallerAsSqlException()
    {
        var data = new GenericDataAccess(_standIns.Configuration.GetConnectionString("AutoRepairSMS"));
        var error = Assert.Throws<SqlException>(() => data.Query<int>("SELECT Missing FROM NoSuchTable"));
        Assert.Contains("NoSuchTable", error.Message);
        // The same object must still answer after the failure, for example 1 for SELECT 1.
        Assert.Equal(1, data.Query<int>("SELECT 1").Single());
    }
}
