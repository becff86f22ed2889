/*
 * Reads and writes SyncTable rows keyed by account ID and name, each holding a sync date and a
 * bulk-complete flag. Every method opens its own SqlConnection from the Default connection string
 * and disposes it when done. Dapper fills the @ parameters from the model's properties of the same
 * name. Nothing here checks whether a row exists before inserting, so choosing between insert and
 * update is left to the caller.
 */
using System.Data;
using System.Data.SqlClient;
using Dapper;
using JaldeVio.Core.Contract;
using JaldeVio.Core.Contract.Data;
using JaldeVio.Services.Models;
using Microsoft.Extensions.Configuration;
using Serilog;

namespace AlriVan.Libraries.DatabaseAccess
{
    public class SyncDataAccess : ISyncDataAccess, IDataAccess
    {
        private readonly string _connectionString;

        public SyncDataAccess(IConfiguration configuration)
        {
            _connectionString = configuration.GetConnectionString("Default");
        }

        public IDbConnection GetConnection()
        {
            return new SqlConnection(_connectionString);
        }
        public ISyncTableModel GetSyncData(string accountId, string key)
        {
            Log.Debug("Getting sync data. AccountID: {0}, Key: {1}", accountId, key);
            using (IDbConnection connection = GetConnection())
            {
                var sql = "SELECT * FROM SyncTable WHERE AccountID=@AccountID AND Name=@Name";
                var model = new SyncTableModel
                {
                    AccountID = accountId,
                    Name = key
                };
                // QueryFirstOrDefault returns null when no row matches, which is why the log line
                // below uses ?. and callers must expect null; the model object only supplies
                // @AccountID and @Name.
                var syncData = connection.QueryFirstOrDefault<SyncTableModel>(sql, model);
                Log.Debug("Got {0}", syncData?.SyncDate);
                return syncData;
            }
        }

        public bool InsertSyncData(ISyncTableModel item)
        {
            Log.Debug("Inserting sync data");
            using (IDbConnection connection = GetConnection())
            {
                var sql = "INSERT INTO SyncTable (AccountID, Name, SyncDate, BulkComplete) VALUES (@AccountID, @Name, @SyncDate, @BulkComplete)";
                var status = connection.Execute(sql, item);

                // Execute returns the affected row count, so true means at least one row was
                // written.
                return status > 0;
            }
        }

        public bool UpdateSyncData(ISyncTableModel item)
        {
            Log.Debug("Updating sync table");
            using (IDbConnection connection = GetConnection())
            {
                var sql = "UPDATE SyncTable SET SyncDate=@SyncDate, BulkComplete=@BulkComplete WHERE AccountID=@AccountID AND Name=@Name";
                var status = connection.Execute(sql, item);

                // False here means no row matched both AccountID and Name; no row is inserted in
                // that case.
                return status > 0;
            }
        }
    }
}
