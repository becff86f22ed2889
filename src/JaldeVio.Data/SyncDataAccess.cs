/*
 * Reads and writes SyncTable rows through Dapper, using the "Default" connection string. It
 * accepts and returns ISyncTableModel and logs each call with Serilog at debug level. Every method
 * opens and disposes its own connection, and rows are identified by AccountID plus Name.
 */
using Dapper;
using JaldeVio.Core.Contract;
using JaldeVio.Core.Contract.Data;
using JaldeVio.Data.Models;
using Microsoft.Extensions.Configuration;
using Serilog;
using System.Data;
using System.Data.SqlClient;

namespace JaldeVio.Data
{
  public class SyncDataAccess : ISyncDataAccess
  {
    private readonly string _connectionString;

    public SyncDataAccess(IConfiguration configuration)
    {
      _connectionString = configuration
        .GetConnectionString("Default");
    }

    public IDbConnection GetConnection()
    {
      return new SqlConnection(_connectionString);
    }

    public ISyncTableModel GetSyncData(string accountId, string key)
    {
      Log.Debug("Getting sync data. AccountID: {0}, Key: {1}", accountId, key);
      using IDbConnection conn = GetConnection();

      // QueryFirstOrDefault yields null when no row matches. Only AccountID and Name in the
      // parameter object are used by the WHERE clause.
      SyncTableModel result = conn.QueryFirstOrDefault<SyncTableModel>("SELECT * FROM SyncTable WHERE AccountID=@AccountID AND Name=@Name",
        new SyncTableModel
        {
          AccountID = accountId,
          Name = key
        });
      // The null-conditional logs an empty value instead of throwing when nothing was found.
      Log.Debug("Got {0}", result?.SyncDate);
      return result;
    }

    public bool InsertSyncData(ISyncTableModel item)
    {
      Log.Debug("Inserting sync data");
      using IDbConnection conn = GetConnection();
      // True when at least one row was inserted.
      return conn.Execute("INSERT INTO SyncTable (AccountID, Name, SyncDate, BulkComplete) VALUES (@AccountID, @Name, @SyncDate, @BulkComplete)",
        item) > 0;
    }

    public bool UpdateSyncData(ISyncTableModel item)
    {
      Log.Debug("Updating sync table");
      using IDbConnection conn = GetConnection();
      // Leaves the key columns untouched. Returns false when no row matches the item's AccountID
      // and Name.
      return conn.Execute("UPDATE SyncTable SET SyncDate=@SyncDate, BulkComplete=@BulkComplete WHERE AccountID=@AccountID AND Name=@Name",
        item) > 0;
    }
  }
}
