using System.IO;
using TotalControlLite.Model;

namespace TotalControlLite.SQLite
{
    public static class SQLiteSetupDatabase
    {
        /// <summary>
        /// The local database, made from Schema.sql, in the settings folder.
        /// </summary>
        public static string DatabasePath => Path.Combine(Settings.ConfigFolder, "TotalControlLite.db");
    }
}
