// Stand-in for SQL Server, for runs and tests without one: the two classes of
// System.Data.SqlClient that DB.cs calls, with only the members it calls,
// handing the work to a SQLite file through Mono.Data.Sqlite.
// Compiled in only for the configuration Stub; the normal build uses the real SqlClient.
using System.Data;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlClient
{
    class SqlDataAdapter
    {
        internal readonly SqliteDataAdapter Adapter;

        public SqlDataAdapter(string selectCommandText, string selectConnectionString)
        {
            // T-SQL to SQLite: "select top N ..." becomes "select ... limit N", isnull becomes ifnull.
            string select = Regex.Replace(selectCommandText, @"^\s*select\s+top\s+(\d+)\s+(.*)$", "select $2 limit $1",
                RegexOptions.IgnoreCase | RegexOptions.Singleline);
            select = Regex.Replace(select, @"\bisnull\(", "ifnull(", RegexOptions.IgnoreCase);
            Adapter = new SqliteDataAdapter(select, selectConnectionString);
        }

        public int Fill(DataSet dataSet, string srcTable)
        {
            return Adapter.Fill(dataSet, srcTable);
        }

        public int Update(DataSet dataSet, string srcTable)
        {
            return Adapter.Update(dataSet, srcTable);
        }
    }

    class SqlCommandBuilder
    {
        public SqlCommandBuilder(SqlDataAdapter adapter)
        {
            // The builder hooks itself to the adapter and makes its insert and update commands.
            new SqliteCommandBuilder(adapter.Adapter);
        }
    }
}
