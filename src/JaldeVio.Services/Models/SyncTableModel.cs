/*
 * Carries one SyncTable row; its property names match the columns and @ parameters used by
 * SyncDataAccess.
 */
using System;
using JaldeVio.Core.Contract;

namespace JaldeVio.Services.Models
{
    public class SyncTableModel : ISyncTableModel
    {
        public string AccountID { get; set; }
        public string Name { get; set; }
        public DateTime SyncDate { get; set; }
        public bool BulkComplete { get; set; }
    }
}
