using MelriVik.Omni.Domain.DataModel.Base.Replication;
using System.Collections.Generic;

namespace MelriVik.Mobile.POS.Core.Infrastructure.Data.SQLite.DataImport
{
    /// <summary>
    /// Writes one replicated table: a saved record replaces the stored one with the same Id.
    /// </summary>
    public abstract class ImportRepository<T>
    {
        public void Save(List<T> records)
        {
            DB.DB.Connection.InsertAll(records, "OR REPLACE");
        }

        public void DeleteAll()
        {
            DB.DB.Connection.DeleteAll<T>();
        }
    }

    /// <summary>Writes barcodes.</summary>
    public class BarcodeImportRepository : ImportRepository<ReplBarcode> { }

    /// <summary>Writes barcode masks.</summary>
    public class BarcodeMaskImportRepository : ImportRepository<ReplBarcodeMask> { }

    /// <summary>Writes barcode mask segments.</summary>
    public class BarcodeMaskSegmentImportRepository : ImportRepository<ReplBarcodeMaskSegment> { }

    /// <summary>Writes currencies.</summary>
    public class CurrencyImportRepository : ImportRepository<ReplCurrency> { }

    /// <summary>Writes currency exchange rates.</summary>
    public class CurrencyExchRateImportRepository : ImportRepository<ReplCurrencyExchRate> { }

    /// <summary>Writes discounts.</summary>
    public class DiscountsImportRepository : ImportRepository<ReplDiscount> { }

    /// <summary>Writes extended variant values.</summary>
    public class ExtendedVariantValueImportRepository : ImportRepository<ReplExtendedVariantValue> { }
}
