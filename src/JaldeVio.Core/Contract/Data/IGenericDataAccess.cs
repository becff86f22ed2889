/*
 * Contract for running SQL, as text by default or as a stored procedure, returning rows mapped to
 * T or an integer.
 */
using System.Collections.Generic;
using System.Data;

namespace JaldeVio.Core.Contract.Data
{
    public interface IGenericDataAccess
    {
        public IEnumerable<T> Query<T>(string sql, CommandType commandType = CommandType.Text, object param = null);
        public int Execute(string sql, object param, CommandType commandType = CommandType.Text);
    }
}
