using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace TotalControlLite.SQLite
{
    /// <summary>
    /// One connection to the local database, opened from ConnectionString on first use and kept
    /// open, so a transaction begun on SqlConnection covers the commands run here.
    /// </summary>
    public static class SQLLiteDB
    {
        private static SQLiteConnection _connection;
        private static string _openedWith;

        public static string ConnectionString { get; set; }

        /// <summary>
        /// A changed ConnectionString closes the old connection and opens a new one.
        /// </summary>
        public static SQLiteConnection SqlConnection
        {
            get
            {
                if (_connection == null || _openedWith != ConnectionString)
                {
                    _connection?.Dispose();
                    _connection = new SQLiteConnection(ConnectionString);
                    _connection.Open();
                    _openedWith = ConnectionString;
                }
                return _connection;
            }
        }

        public static DataTable Execute(string sql)
        {
            DataTable table = new DataTable();
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(new SQLiteCommand(sql, SqlConnection)))
            {
                adapter.Fill(table);
            }
            return table;
        }

        public static int ExecuteNonQuery(string sql)
        {
            return ExecuteNonQuery(sql, new List<SQLiteParameter>());
        }

        public static int ExecuteNonQuery(string sql, List<SQLiteParameter> parameters)
        {
            using (SQLiteCommand command = new SQLiteCommand(sql, SqlConnection))
            {
                command.Parameters.AddRange(parameters.ToArray());
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The first column of the first row as an int: the id from "...; SELECT
        /// last_insert_rowid();", or a count.
        /// </summary>
        public static int ExecuteReturnIdentity(string sql)
        {
            using (SQLiteCommand command = new SQLiteCommand(sql, SqlConnection))
            {
                return System.Convert.ToInt32(command.ExecuteScalar());
            }
        }
    }
}
