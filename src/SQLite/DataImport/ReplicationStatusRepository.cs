/*
 * Keeps one progress row per table name in the shared database. Save overwrites that whole row,
 * and GetLastKey reads back only its LastKey. DB.CreateTables must have run first so that
 * Connection and the table exist.
 */
using SQLite;

namespace MelriVik.Mobile.POS.Core.Infrastructure.Data.SQLite.DataImport
{
    /// <summary>
    /// The progress of one table's replication, replaced at every save.
    /// </summary>
    public class ReplicationStatus
    {
        /// <summary>
        /// This is the table's key, so Find(tableName) and InsertOrReplace both address the one row
        /// of a table. The replicated records are keyed by Id instead.
        /// </summary>
        [PrimaryKey]
        public string TableName { get; set; }
        public bool IsFullReplication { get; set; }
        public string LastKey { get; set; }
        public int RecordCount { get; set; }
        public int TotalCount { get; set; }
        public string ThreadId { get; set; }
        public bool IsFinal { get; set; }
    }

    /// <summary>
    /// Reads and saves the progress of each replicated table.
    /// </summary>
    public class ReplicationStatusRepository
    {
        public string GetLastKey(string tableName)
        {
            // Find gives null when no row was ever saved for the table, and the empty string is
            // returned then.
            return DB.DB.Connection.Find<ReplicationStatus>(tableName)?.LastKey ?? "";
        }

        public void Save(string tableName, bool isFullReplication, string lastKey, int recordCount, int totalCount, string threadId, bool isFinal)
        {
            DB.DB.Connection.InsertOrReplace(new ReplicationStatus
            {
                TableName = tableName,
                IsFullReplication = isFullReplication,
                LastKey = lastKey,
                RecordCount = recordCount,
                TotalCount = totalCount,
                ThreadId = threadId,
                IsFinal = isFinal
            });
        }
    }
}
