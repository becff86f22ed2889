/*
 * Runs caller-supplied SQL or stored procedures through Dapper. Each call opens its own
 * SqlConnection from the stored string and disposes it before returning.
 */
using Dapper;
using JaldeVio.Core.Contract.Data;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace JaldeVio.Data
{
  public class GenericDataAccess : IGenericDataAccess
  {
    private string _connectionString;

    public GenericDataAccess(string connectionString)
    {
      _connectionString = connectionString;
    }

    private SqlConnection Create()
    {
      return new SqlConnection(_connectionString);
    }

    public IEnumerable<T> Query<T>(string sql, CommandType commandType = CommandType.Text, object param = null)
    {
      using var conn = Create();
      // Dapper buffers all rows into a list by default, so the returned sequence can still be read
      // after the using block disposes the connection.
      return conn.Query<T>(sql, param, commandType: commandType);
    }

    public int Execute(string sql, object param, CommandType commandType = CommandType.Text)
    {
      using var conn = Create();

      // Returns the affected-row count. Unlike Query, param has no default.
      return conn.Execute(sql, param, commandType: commandType);
    }
  }
}
