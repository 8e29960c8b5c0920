using System;
using System.IO;
using TotalControlLite.SQLite;
using Xunit;

// The database connection and the MVVM Light messenger are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TotalControlLite.Tests
{
    /// <summary>
    /// A fresh database made from the shipped schema, opened with the App's connection string.
    /// </summary>
    public static class TestDatabase
    {
        public static void Create()
        {
            string path = Path.Combine(Path.GetTempPath(), "TotalControlLite-" + Guid.NewGuid() + ".db");
            SQLLiteDB.ConnectionString = string.Format(@"Data Source = {0}; Version = 3; New = False; Compress = True; datetimeformat = CurrentCulture", path);
            SQLLiteDB.ExecuteNonQuery(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SQLite", "Schema.sql")));
        }
    }
}
