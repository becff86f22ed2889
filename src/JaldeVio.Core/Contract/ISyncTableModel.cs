/*
 * Read-only view of a sync record: account, name, last sync date and a bulk-completion flag.
 */
using System;

namespace JaldeVio.Core.Contract
{
    public interface ISyncTableModel
    {
        string AccountID { get; }
        bool BulkComplete { get; }
        string Name { get; }
        DateTime SyncDate { get; }
    }
}
