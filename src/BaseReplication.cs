/*
 * Shared base for the table replicators. It sets up the local tables, fixes the retry counts, and
 * reads and writes each table's replication progress through a status repository keyed by table
 * name.
 */
using MelriVik.Mobile.POS.Core.Infrastructure.Data.SQLite.DataImport;
using MelriVik.Mobile.POS.Core.Infrastructure.Data.SQLite.DB;
using System;

namespace Infrastructure.Replication
{
    public abstract class BaseReplication
    {
        protected int retryCounter;
        protected int sqlRetryCounter;
        private ReplicationStatusRepository replicationStatusRepository;

        public string ThreadId { get; set; }
        public int TotalCount { get; set; }

        public BaseReplication()
        {
            DB.CreateTables("");
            // Each instance gets its own identifier, which is passed with every progress record it
            // saves.
            ThreadId = Guid.NewGuid().ToString();
            TotalCount = 0;
            retryCounter = 3;
            sqlRetryCounter = 2;
            replicationStatusRepository = new ReplicationStatusRepository();
        }

        protected string GetLastKey(TableName tableName)
        {
            // The name of the enum member, produced by ToString, is the key under which progress
            // is stored.
            return replicationStatusRepository.GetLastKey(tableName.ToString());
        }

        protected void SaveLastKey(TableName tableName, bool isFullReplication, string lastKey, int recordCount, int totalCount, string threadId, bool isFinal)
        {
            replicationStatusRepository.Save(tableName.ToString(), isFullReplication, lastKey, recordCount, totalCount, threadId, isFinal);
        }

    }
}
