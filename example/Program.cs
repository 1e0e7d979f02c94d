/*
 * Builds the local database from the replication service from the command line. It opens the
 * database file named by the first argument and creates any missing tables. It then runs the ten
 * table replications one after another, in a fixed order, passing the store id, terminal id, full
 * flag and batch size. After each one it prints the table name with the replication's TotalCount.
 * With fewer than four arguments it prints the usage line and returns 1.
 */
using Infrastructure.Replication;
using MelriVik.Mobile.POS.Core.Infrastructure.Data.SQLite.DataImport;
using MelriVik.Mobile.POS.Core.Infrastructure.Data.SQLite.DB;
using System;

namespace Example
{
    /// <summary>
    /// Runs the ten replications into one database file and prints each table's total.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 4)
            {
                Console.WriteLine("usage: <database file> <store id> <terminal id> full|incremental [batch size]");
                return 1;
            }

            string storeId = args[1];
            string terminalId = args[2];
            // Only the exact, case-sensitive word "full" selects a full run; "Full" or any other
            // word gives an incremental one.
            bool full = args[3] == "full";
            // 100 is the replications' own default batch size.
            int batchSize = args.Length > 4 ? int.Parse(args[4]) : 100;

            // This must come before any replication, because the import repositories write through
            // DB.Connection. An empty first argument opens pos.db3 in the working folder.
            DB.CreateTables(args[0]);
            Run(TableName.Currency, new CurrencyReplication(), r => r.Replicate(full, batchSize));
            Run(TableName.CurrencyExchRate, new CurrencyExchRateReplication(), r => r.Replicate(full, batchSize));
            Run(TableName.Barcode, new BarcodeReplication(), r => r.Replicate(storeId, full, batchSize));
            Run(TableName.BarcodeMask, new BarcodeMaskReplication(), r => r.Replicate(storeId, terminalId, full, batchSize));
            Run(TableName.BarcodeMaskSegment, new BarcodeMaskSegmentReplication(), r => r.Replicate(storeId, terminalId, full, batchSize));
            Run(TableName.Discounts, new DiscountReplication(), r => r.Replicate(storeId, full, batchSize));
            Run(TableName.ExtendedVariantValue, new ExtendedVariantValueReplication(), r => r.Replicate(storeId, full, batchSize));
            Run(TableName.Hierarchy, new HierarchyReplication(), r => r.Replicate(storeId, full, batchSize));
            Run(TableName.HierarchyNode, new HierarchyNodeReplication(), r => r.Replicate(storeId, full, batchSize));
            Run(TableName.HierarchyNodeLeaf, new HierarchyNodeLeafReplication(), r => r.Replicate(storeId, full, batchSize));
            return 0;
        }

        /// <summary>
        /// The generic parameter lets each lambda call its own class's Replicate overload while
        /// TotalCount is read through BaseReplication. An exception from replicate leaves Main, so
        /// the later tables are neither run nor printed.
        /// </summary>
        private static void Run<T>(TableName tableName, T replication, Action<T> replicate) where T : BaseReplication
        {
            replicate(replication);
            // The enum prints its member name, for example "Barcode: 5".
            Console.WriteLine($"{tableName}: {replication.TotalCount}");
        }
    }
}
