/*
 * Copies hierarchy leaf records for one store from the replication service into the local import
 * table, batch by batch. Replicate fetches each batch through a retrying helper and clears the
 * table once on a full run. It saves the batch and stores the key reached and the counts under the
 * HierarchyNodeLeaf table name.
 */
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Mobile.POS.Core.Infrastructure.Data.SQLite.DataImport;
using Infrastructure.Data.SQLite.DataImport;
using System;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Pos.Replication;

namespace Infrastructure.Replication
{
    public class HierarchyNodeLeafReplication : BaseReplication
    {
        private HierarchyNodeLeafImportRepository importRepository;

        /// <summary>
        /// The base constructor has already run, which calls DB.CreateTables and sets the retry
        /// counts, before this repository is created.
        /// </summary>
        public HierarchyNodeLeafReplication()
        {
            importRepository = new HierarchyNodeLeafImportRepository();
        }

        public void Replicate(string storeId, bool fullReplication, int batchSize = 100)
        {
            string lastKey = "";
            string maxKey = "";
            int count = 0;
            int recordsRemaining = 0;
            int recordsSoFar = 0;
            TotalCount = 0;

            // An incremental run resumes after the stored key. A full run starts from an empty
            // key.
            if (fullReplication == false)
                lastKey = GetLastKey(TableName.HierarchyNodeLeaf);

            do
            {
                var replResponse = ReplicateHierarchyLeafs(storeId, batchSize, fullReplication, lastKey, maxKey);
                recordsRemaining = replResponse.RecordsRemaining;
                lastKey = replResponse.LastKey;
                maxKey = replResponse.MaxKey;
                recordsSoFar += replResponse.Leafs.Count;

                // The first response sets TotalCount. For example, 100 leaves with 50 remaining
                // gives 150.
                if (count == 0)
                    TotalCount = recordsRemaining + recordsSoFar;

                // The clear happens only once a first batch has been fetched, and before it is
                // saved.
                if (fullReplication && count == 0)
                    DeleteAll();

                SaveToSql(replResponse.Leafs);

                // The final flag is true only when the service reports zero remaining.
                SaveLastKey(TableName.HierarchyNodeLeaf, fullReplication, lastKey, recordsSoFar, TotalCount, ThreadId, (recordsRemaining == 0));
                count++;
            }
            while (recordsRemaining > 0 && count < 200);
        }

        /// <summary>
        /// Up to retryCounter attempts, which is 3. Failures before the last are swallowed, and the
        /// last one is rethrown.
        /// </summary>
        private ReplHierarchyLeafResponse ReplicateHierarchyLeafs(string storeId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            var repository = new ReplicationRepository();
            ReplHierarchyLeafResponse leafs = null;

            for (int i = 1; i <= retryCounter; i++)
            {
                try
                {
                    leafs = repository.ReplicateHierarchyLeaf(storeId, batchSize, fullReplication, lastKey, maxKey);
                }
                catch (Exception)
                {
                    if (i == retryCounter)
                        throw;
                    continue;
                }
                break;
            }

            return leafs;
        }

        private void SaveToSql(System.Collections.Generic.List<ReplHierarchyLeaf> leafs)
        {
            for (int i = 1; i <= sqlRetryCounter; i++)
            {
                try
                {
                    importRepository.Save(leafs);
                }
                catch (Exception)
                {
                    if (i == sqlRetryCounter)
                        throw;
                    continue;
                }
                break;
            }
        }

        private void DeleteAll()
        {
            importRepository.DeleteAll();
        }
    }
}
