/*
 * Holds one SyncTable row, found by AccountID plus Name, with its sync time and bulk flag.
 */
using JaldeVio.Core.Contract;
using System;

namespace JaldeVio.Data.Models
{
  public class SyncTableModel : ISyncTableModel
  {
    public string AccountID { get; set; }
    public string Name { get; set; }
    public DateTime SyncDate { get; set; }
    public bool BulkComplete { get; set; }
  }
}
