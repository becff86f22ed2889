/*
 * Reads, inserts and updates SyncTable rows through Dapper, using a named connection string from
 * configuration. Each method creates and disposes its own connection through GetConnection. A row
 * is located by AccountID plus Name, and the write methods report success when at least one row is
 * affected.
 */
using Dapper;
using JaldeVio.Core.Contract.Data;
using JaldeVio.Data.Models;
using Microsoft.Extensions.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace JaldeVio.Data
{
  public class SqlDataAccess : IDataAccess
  {
    private readonly string _connectionString;

    public SqlDataAccess(IConfigurationRoot configuration)
    {
      _connectionString = configuration
        .GetConnectionString("AutoRepairSMS");
    }

    public IDbConnection GetConnection()
    {
      return new SqlConnection(_connectionString);
    }

    public SyncTableModel GetSyncData(string accountId, string key)
    {
      using IDbConnection conn = GetConnection();
      // Returns null when no row matches. The model only carries parameters, so just AccountID and
      // Name feed the WHERE clause.
      return conn.QueryFirstOrDefault<SyncTableModel>("SELECT * FROM SyncTable WHERE AccountID=@AccountID AND Name=@Name",
        new SyncTableModel
        {
          AccountID = accountId,
          Name = key
        });
    }

    public bool InsertSyncData(SyncTableModel item)
    {
      using IDbConnection conn = GetConnection();
      return conn.Execute("INSERT INTO SyncTable (AccountID, Name, SyncDate, BulkComplete) VALUES (@AccountID, @Name, @SyncDate, @BulkComplete)",
        item) > 0;
    }

    public bool UpdateSyncData(SyncTableModel item)
    {
      using IDbConnection conn = GetConnection();
      // Only SyncDate and BulkComplete change. Returns false when no row has the item's AccountID
      // and Name.
      return conn.Execute("UPDATE SyncTable SET SyncDate=@SyncDate, BulkComplete=@BulkComplete WHERE AccountID=@AccountID AND Name=@Name",
        item) > 0;
    }
  }
}
