// Stand-in for the back-office replication service's client library: the replicated records and
// the responses that carry them.
using System;
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    /// <summary>
    /// What every replication response carries besides its records.
    /// </summary>
    public abstract class ReplResponse
    {
        public string LastKey { get; set; }
        public string MaxKey { get; set; }
        public int RecordsRemaining { get; set; }
    }

    /// <summary>A barcode.</summary>
    public class ReplBarcode
    {
        public string Id { get; set; }
        public string ItemId { get; set; }
        public string Description { get; set; }
    }

    /// <summary>A batch of barcodes.</summary>
    public class ReplBarcodeResponse : ReplResponse
    {
        public List<ReplBarcode> Barcodes { get; set; }
    }

    /// <summary>A barcode mask.</summary>
    public class ReplBarcodeMask
    {
        public string Id { get; set; }
        public string Mask { get; set; }
        public string Description { get; set; }
    }

    /// <summary>A batch of barcode masks.</summary>
    public class ReplBarcodeMaskResponse : ReplResponse
    {
        public List<ReplBarcodeMask> BarcodeMasks { get; set; }
    }

    /// <summary>A segment of a barcode mask.</summary>
    public class ReplBarcodeMaskSegment
    {
        public string Id { get; set; }
        public string MaskId { get; set; }
        public int Length { get; set; }
    }

    /// <summary>A batch of barcode mask segments.</summary>
    public class ReplBarcodeMaskSegmentResponse : ReplResponse
    {
        public List<ReplBarcodeMaskSegment> BarcodeMaskSegments { get; set; }
    }

    /// <summary>A currency.</summary>
    public class ReplCurrency
    {
        public string Id { get; set; }
        public string Symbol { get; set; }
        public string Description { get; set; }
    }

    /// <summary>A batch of currencies.</summary>
    public class ReplCurrencyResponse : ReplResponse
    {
        public List<ReplCurrency> Currencies { get; set; }
    }

    /// <summary>A currency's exchange rate from a starting date.</summary>
    public class ReplCurrencyExchRate
    {
        public string Id { get; set; }
        public string CurrencyCode { get; set; }
        public DateTime StartingDate { get; set; }
        public decimal ExchangeRate { get; set; }
    }

    /// <summary>A batch of currency exchange rates.</summary>
    public class ReplCurrencyExchRateResponse : ReplResponse
    {
        public List<ReplCurrencyExchRate> CurrencyExchRates { get; set; }
    }

    /// <summary>A discount on an item.</summary>
    public class ReplDiscount
    {
        public string Id { get; set; }
        public string ItemId { get; set; }
        public decimal DiscountValue { get; set; }
    }

    /// <summary>A batch of discounts.</summary>
    public class ReplDiscountResponse : ReplResponse
    {
        public List<ReplDiscount> Discounts { get; set; }
    }

    /// <summary>A value of an item's variant.</summary>
    public class ReplExtendedVariantValue
    {
        public string Id { get; set; }
        public string ItemId { get; set; }
        public string Value { get; set; }
    }

    /// <summary>A batch of extended variant values.</summary>
    public class ReplExtendedVariantValuesResponse : ReplResponse
    {
        public List<ReplExtendedVariantValue> ExtendedVariantValue { get; set; }
    }

    /// <summary>A hierarchy.</summary>
    public class ReplHierarchy
    {
        public string Id { get; set; }
        public string Description { get; set; }
    }

    /// <summary>A batch of hierarchies.</summary>
    public class ReplHierarchyResponse : ReplResponse
    {
        public List<ReplHierarchy> Hierarchies { get; set; }
    }

    /// <summary>A node of a hierarchy.</summary>
    public class ReplHierarchyNode
    {
        public string Id { get; set; }
        public string HierarchyCode { get; set; }
        public string ParentNode { get; set; }
        public string Description { get; set; }
    }

    /// <summary>A batch of hierarchy nodes.</summary>
    public class ReplHierarchyNodeResponse : ReplResponse
    {
        public List<ReplHierarchyNode> Nodes { get; set; }
    }

    /// <summary>A leaf of a hierarchy node.</summary>
    public class ReplHierarchyLeaf
    {
        public string Id { get; set; }
        public string NodeId { get; set; }
        public string Description { get; set; }
    }

    /// <summary>A batch of hierarchy leaves.</summary>
    public class ReplHierarchyLeafResponse : ReplResponse
    {
        public List<ReplHierarchyLeaf> Leafs { get; set; }
    }
}
