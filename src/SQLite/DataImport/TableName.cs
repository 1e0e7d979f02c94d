namespace MelriVik.Mobile.POS.Core.Infrastructure.Data.SQLite.DataImport
{
    /// <summary>
    /// The replicated tables; each name is the key of its progress in ReplicationStatus.
    /// </summary>
    public enum TableName
    {
        Barcode,
        BarcodeMask,
        BarcodeMaskSegment,
        Currency,
        CurrencyExchRate,
        Discounts,
        ExtendedVariantValue,
        Hierarchy,
        HierarchyNode,
        HierarchyNodeLeaf
    }
}
