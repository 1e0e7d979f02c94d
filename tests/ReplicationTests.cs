/*
 * Checks each replication against JSON files that a test writes into a fresh temporary folder,
 * which the service stub reads through OMNI_REPLICATION_DATA. Afterwards a test opens its own
 * connection to the same database file to read the stored rows and the ReplicationStatus row. The
 * constructor must set the variable and reopen DB before a test runs, and Dispose removes the
 * folder. The first ten tests fill one table each. The last four test batching, resuming after the
 * saved key, a full run dropping rows, and a store without data.
 */
using Infrastructure.Replication;
using MelriVik.Mobile.POS.Core.Infrastructure.Data.SQLite.DataImport;
using MelriVik.Mobile.POS.Core.Infrastructure.Data.SQLite.DB;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using SQLite;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Replication.Tests
{
    /// <summary>
    /// Runs the replications against a data folder and a database file that each test writes. DB and
    /// OMNI_REPLICATION_DATA are process-wide, so these tests stay in one class and run one at a time.
    /// </summary>
    public class ReplicationTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder and
        /// database file.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "replication-" + Guid.NewGuid());
        private readonly string databasePath;

        public ReplicationTests()
        {
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("OMNI_REPLICATION_DATA", folder);
            databasePath = Path.Combine(folder, "pos.db3");
            // A non-empty path disposes the connection left by the previous test and opens this
            // file, so the replications write here.
            DB.CreateTables(databasePath);
        }

        public void Dispose()
        {
            // Recursive, so the JSON files, the store and terminal subfolders and the database
            // file go together.
            Directory.Delete(folder, true);
        }

        private void Write(string file, string json)
        {
            string path = Path.Combine(folder, file);
            // Creates subfolders such as S1/T1, which the stub combines from the store and
            // terminal ids.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, json);
        }

        /// <summary>The stored rows of a table, as "Id=field", sorted.</summary>
        private string[] Rows<T>(Func<T, object> field) where T : new()
        {
            // The connection is disposed when the method returns. Id is read by reflection because
            // the record types share no base type. Rows are sorted so the asserts do not depend on
            // the database's row order.
            using var connection = new SQLiteConnection(databasePath);
            return connection.Table<T>().ToList()
                .Select(row => $"{typeof(T).GetProperty("Id").GetValue(row)}={field(row)}").OrderBy(row => row).ToArray();
        }

        private ReplicationStatus Status(TableName tableName)
        {
            using var connection = new SQLiteConnection(databasePath);
            // Looks the row up by the enum member's name, the same key the replications save
            // under; it is null when none was saved.
            return connection.Find<ReplicationStatus>(tableName.ToString());
        }

        [Fact]
        public void BarcodeReplicationFillsBarcodes()
        {
            Write("S1/Barcode.json", "[{\"Id\":\"B1\",\"ItemId\":\"I1\"},{\"Id\":\"B2\",\"ItemId\":\"I2\"}]");
            var replication = new BarcodeReplication();
            replication.Replicate("S1", true);
            Assert.Equal(2, replication.TotalCount);
            Assert.Equal(new[] { "B1=I1", "B2=I2" }, Rows<ReplBarcode>(r => r.ItemId));
        }

        [Fact]
        public void BarcodeMaskReplicationFillsTheTerminalsMasks()
        {
            // Mask files sit under both the store and the terminal folder, here S1/T1.
            Write("S1/T1/BarcodeMask.json", "[{\"Id\":\"M1\",\"Mask\":\"22IIIII\"}]");
            var replication = new BarcodeMaskReplication();
            replication.Replicate("S1", "T1", false);
            Assert.Equal(1, replication.TotalCount);
            Assert.Equal(new[] { "M1=22IIIII" }, Rows<ReplBarcodeMask>(r => r.Mask));
        }

        [Fact]
        public void BarcodeMaskSegmentReplicationFillsTheTerminalsSegments()
        {
            Write("S1/T1/BarcodeMaskSegment.json", "[{\"Id\":\"M1-1\",\"MaskId\":\"M1\",\"Length\":2},{\"Id\":\"M1-2\",\"MaskId\":\"M1\",\"Length\":5}]");
            var replication = new BarcodeMaskSegmentReplication();
            replication.Replicate("S1", "T1", true);
            Assert.Equal(2, replication.TotalCount);
            Assert.Equal(new[] { "M1-1=2", "M1-2=5" }, Rows<ReplBarcodeMaskSegment>(r => r.Length));
        }

        [Fact]
        public void CurrencyReplicationFillsCurrencies()
        {
            Write("Currency.json", "[{\"Id\":\"EUR\",\"Symbol\":\"E\"},{\"Id\":\"USD\",\"Symbol\":\"$\"}]");
            var replication = new CurrencyReplication();
            replication.Replicate(false);
            Assert.Equal(2, replication.TotalCount);
            Assert.Equal(new[] { "EUR=E", "USD=$" }, Rows<ReplCurrency>(r => r.Symbol));
        }

        [Fact]
        public void CurrencyExchRateReplicationFillsRatesWithTheirDates()
        {
            // The date is compared as yyyy-MM-dd, so its time of day plays no part.
            Write("CurrencyExchRate.json", "[{\"Id\":\"R1\",\"StartingDate\":\"2026-01-02T00:00:00\",\"ExchangeRate\":145.2}]");
            var replication = new CurrencyExchRateReplication();
            replication.Replicate(true);
            Assert.Equal(1, replication.TotalCount);
            Assert.Equal(new[] { "R1=2026-01-02 145.2" }, Rows<ReplCurrencyExchRate>(r => $"{r.StartingDate:yyyy-MM-dd} {r.ExchangeRate}"));
        }

        [Fact]
        public void DiscountReplicationFillsDiscounts()
        {
            Write("S1/Discount.json", "[{\"Id\":\"D1\",\"DiscountValue\":10},{\"Id\":\"D2\",\"DiscountValue\":5.5}]");
            var replication = new DiscountReplication();
            replication.Replicate("S1", false);
            Assert.Equal(2, replication.TotalCount);
            Assert.Equal(new[] { "D1=10", "D2=5.5" }, Rows<ReplDiscount>(r => r.DiscountValue));
            // The stub's keys are 1-based positions, so the second and last record gives "2".
            Assert.Equal("2", Status(TableName.Discounts).LastKey);
        }

        [Fact]
        public void ExtendedVariantValueReplicationFillsValues()
        {
            Write("S1/ExtendedVariantValue.json", "[{\"Id\":\"V1\",\"Value\":\"Ground\"}]");
            var replication = new ExtendedVariantValueReplication();
            replication.Replicate("S1", true);
            Assert.Equal(1, replication.TotalCount);
            Assert.Equal(new[] { "V1=Ground" }, Rows<ReplExtendedVariantValue>(r => r.Value));
        }

        [Fact]
        public void HierarchyReplicationFillsHierarchies()
        {
            Write("S1/Hierarchy.json", "[{\"Id\":\"FOOD\",\"Description\":\"Food\"}]");
            var replication = new HierarchyReplication();
            replication.Replicate("S1", false);
            Assert.Equal(1, replication.TotalCount);
            Assert.Equal(new[] { "FOOD=Food" }, Rows<ReplHierarchy>(r => r.Description));
        }

        [Fact]
        public void HierarchyNodeReplicationFillsNodes()
        {
            // An empty ParentNode is read back empty, giving "DRINKS=".
            Write("S1/HierarchyNode.json", "[{\"Id\":\"DRINKS\",\"ParentNode\":\"\"},{\"Id\":\"HOT\",\"ParentNode\":\"DRINKS\"}]");
            var replication = new HierarchyNodeReplication();
            replication.Replicate("S1", true);
            Assert.Equal(2, replication.TotalCount);
            Assert.Equal(new[] { "DRINKS=", "HOT=DRINKS" }, Rows<ReplHierarchyNode>(r => r.ParentNode));
        }

        [Fact]
        public void HierarchyNodeLeafReplicationFillsLeaves()
        {
            Write("S1/HierarchyLeaf.json", "[{\"Id\":\"L1\",\"NodeId\":\"HOT\"}]");
            var replication = new HierarchyNodeLeafReplication();
            replication.Replicate("S1", true);
            Assert.Equal(1, replication.TotalCount);
            Assert.Equal(new[] { "L1=HOT" }, Rows<ReplHierarchyLeaf>(r => r.NodeId));
        }

        // The rules that every replication shares, run through BarcodeReplication.

        [Fact]
        public void SeveralBatchesLandWholeAndTheFinalStatusHoldsTheLastKey()
        {
            Write("S1/Barcode.json", "[{\"Id\":\"B1\"},{\"Id\":\"B2\"},{\"Id\":\"B3\"},{\"Id\":\"B4\"},{\"Id\":\"B5\"}]");
            var replication = new BarcodeReplication();
            // With batch size 2 over five records, the stub returns positions 1–2 with key "2" and
            // 3 remaining. It then returns 3–4 with key "4" and 1 remaining, and finally 5 with
            // key "5" and 0 remaining. The final status therefore holds key "5" with both counts
            // at 5.
            replication.Replicate("S1", true, 2);

            Assert.Equal(5, replication.TotalCount);
            Assert.Equal(5, Rows<ReplBarcode>(r => r.ItemId).Length);
            var status = Status(TableName.Barcode);
            Assert.Equal(("5", 5, 5, true, true, replication.ThreadId),
                (status.LastKey, status.RecordCount, status.TotalCount, status.IsFinal, status.IsFullReplication, status.ThreadId));
        }

        [Fact]
        public void IncrementalRunResumesAfterTheSavedKeyAndReplacesARecordSentAgain()
        {
            Write("S1/Barcode.json", "[{\"Id\":\"B1\",\"ItemId\":\"old\"},{\"Id\":\"B2\",\"ItemId\":\"I2\"}]");
            // This full run leaves LastKey "2" in the status row.
            new BarcodeReplication().Replicate("S1", true);
            // The grown file repeats B1 at position 3 with a new ItemId and adds B3 at position 4.
            Write("S1/Barcode.json", "[{\"Id\":\"B1\",\"ItemId\":\"old\"},{\"Id\":\"B2\",\"ItemId\":\"I2\"},{\"Id\":\"B1\",\"ItemId\":\"new\"},{\"Id\":\"B3\",\"ItemId\":\"I3\"}]");

            var replication = new BarcodeReplication();
            // Resuming after key "2", only positions 3 and 4 arrive, so TotalCount is 2 and
            // LastKey becomes "4". Save inserts with OR REPLACE and Id is the implicit key, so the
            // resent B1 overwrites the stored "old".
            replication.Replicate("S1", false);

            Assert.Equal(2, replication.TotalCount);
            Assert.Equal(new[] { "B1=new", "B2=I2", "B3=I3" }, Rows<ReplBarcode>(r => r.ItemId));
            Assert.Equal("4", Status(TableName.Barcode).LastKey);
        }

        [Fact]
        public void FullRunDropsTheRowsThatTheServiceNoLongerHas()
        {
            Write("S1/Barcode.json", "[{\"Id\":\"B1\"},{\"Id\":\"B2\"}]");
            new BarcodeReplication().Replicate("S1", true);
            // The service now has only B2, and the next full run must leave B1 out of the table.
            Write("S1/Barcode.json", "[{\"Id\":\"B2\"}]");

            new BarcodeReplication().Replicate("S1", true);

            // ItemId is absent from the JSON, so it reads back null and prints as "B2=".
            Assert.Equal(new[] { "B2=" }, Rows<ReplBarcode>(r => r.ItemId));
        }

        [Fact]
        public void UnknownStoreThrowsAndLeavesTheLocalRows()
        {
            Write("S1/Barcode.json", "[{\"Id\":\"B1\"}]");
            new BarcodeReplication().Replicate("S1", true);

            // S9 has no folder, so File.ReadAllText throws DirectoryNotFoundException. ThrowsAny
            // accepts it as a subtype of IOException.
            Assert.ThrowsAny<IOException>(() => new BarcodeReplication().Replicate("S9", true));

            // The rows and the LastKey from the S1 run are still in place after the failed run.
            Assert.Equal(new[] { "B1=" }, Rows<ReplBarcode>(r => r.ItemId));
            Assert.Equal("1", Status(TableName.Barcode).LastKey);
        }
    }
}
