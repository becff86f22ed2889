/*
 * Data access contracts: one hands out a database connection, and the other also reads, inserts
 * and updates per-account sync records.
 */
using System.Data;

namespace JaldeVio.Core.Contract.Data
{
    public interface IDataAccess
    {
        IDbConnection GetConnection();
    }

    public interface ISyncDataAccess : IDataAccess
    {
        ISyncTableModel GetSyncData(string accountId, string key);
        bool InsertSyncData(ISyncTableModel item);
        bool UpdateSyncData(ISyncTableModel item);
    }
}
