using MelriVik.Mobile.POS.Core.Infrastructure.Data.SQLite.DataImport;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using SQLite;

namespace MelriVik.Mobile.POS.Core.Infrastructure.Data.SQLite.DB
{
    /// <summary>
    /// The app's local SQLite database, shared by every repository.
    /// </summary>
    public static class DB
    {
        private const string DefaultDatabasePath = "pos.db3";

        internal static SQLiteConnection Connection { get; private set; }

        /// <summary>
        /// Opens the database at the given path, or keeps the open one when the path is empty, and
        /// creates the tables that are missing. Replicated records are keyed by their Id.
        /// </summary>
        public static void CreateTables(string databasePath)
        {
            if (databasePath != "" || Connection == null)
            {
                Connection?.Dispose();
                Connection = new SQLiteConnection(databasePath == "" ? DefaultDatabasePath : databasePath);
            }

            Connection.CreateTables(CreateFlags.ImplicitPK, typeof(ReplBarcode), typeof(ReplBarcodeMask), typeof(ReplBarcodeMaskSegment),
                typeof(ReplCurrency), typeof(ReplCurrencyExchRate), typeof(ReplDiscount), typeof(ReplExtendedVariantValue),
                typeof(ReplHierarchy), typeof(ReplHierarchyNode), typeof(ReplHierarchyLeaf), typeof(ReplicationStatus));
        }
    }
}
