// Stand-in for the back-office replication service's client library: serves the records of JSON
// files under the folder that OMNI_REPLICATION_DATA names, in place of the service.
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace MelriVik.Omni.Infrastructure.Data.Omniservice.Pos.Replication
{
    /// <summary>
    /// Answers replication calls from the data folder: a record's key is its 1-based position in
    /// its file, and a missing file, such as an unknown store's, is refused.
    /// </summary>
    public class ReplicationRepository
    {
        public ReplBarcodeResponse ReplicateBarcodes(string storeId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            var response = new ReplBarcodeResponse();
            response.Barcodes = Read<ReplBarcode>(response, Path.Combine(storeId, "Barcode.json"), batchSize, lastKey, maxKey);
            return response;
        }

        public ReplBarcodeMaskResponse ReplInvBarcodeMasks(string storeId, string terminalId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            var response = new ReplBarcodeMaskResponse();
            response.BarcodeMasks = Read<ReplBarcodeMask>(response, Path.Combine(storeId, terminalId, "BarcodeMask.json"), batchSize, lastKey, maxKey);
            return response;
        }

        public ReplBarcodeMaskSegmentResponse ReplInvBarcodeMaskSegments(string storeId, string terminalId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            var response = new ReplBarcodeMaskSegmentResponse();
            response.BarcodeMaskSegments = Read<ReplBarcodeMaskSegment>(response, Path.Combine(storeId, terminalId, "BarcodeMaskSegment.json"), batchSize, lastKey, maxKey);
            return response;
        }

        public ReplCurrencyResponse ReplicateCurrency(int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            var response = new ReplCurrencyResponse();
            response.Currencies = Read<ReplCurrency>(response, "Currency.json", batchSize, lastKey, maxKey);
            return response;
        }

        public ReplCurrencyExchRateResponse ReplicateCurrencyExchRate(int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            var response = new ReplCurrencyExchRateResponse();
            response.CurrencyExchRates = Read<ReplCurrencyExchRate>(response, "CurrencyExchRate.json", batchSize, lastKey, maxKey);
            return response;
        }

        public ReplDiscountResponse ReplicateDiscounts(string storeId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            var response = new ReplDiscountResponse();
            response.Discounts = Read<ReplDiscount>(response, Path.Combine(storeId, "Discount.json"), batchSize, lastKey, maxKey);
            return response;
        }

        public ReplExtendedVariantValuesResponse ReplicateExtendedVariantValues(string storeId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            var response = new ReplExtendedVariantValuesResponse();
            response.ExtendedVariantValue = Read<ReplExtendedVariantValue>(response, Path.Combine(storeId, "ExtendedVariantValue.json"), batchSize, lastKey, maxKey);
            return response;
        }

        public ReplHierarchyResponse ReplicateHierarchy(string storeId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            var response = new ReplHierarchyResponse();
            response.Hierarchies = Read<ReplHierarchy>(response, Path.Combine(storeId, "Hierarchy.json"), batchSize, lastKey, maxKey);
            return response;
        }

        public ReplHierarchyNodeResponse ReplicateHierarchyNode(string storeId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            var response = new ReplHierarchyNodeResponse();
            response.Nodes = Read<ReplHierarchyNode>(response, Path.Combine(storeId, "HierarchyNode.json"), batchSize, lastKey, maxKey);
            return response;
        }

        public ReplHierarchyLeafResponse ReplicateHierarchyLeaf(string storeId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            var response = new ReplHierarchyLeafResponse();
            response.Leafs = Read<ReplHierarchyLeaf>(response, Path.Combine(storeId, "HierarchyLeaf.json"), batchSize, lastKey, maxKey);
            return response;
        }

        /// <summary>
        /// Returns at most batchSize records after lastKey and up to maxKey ("" for the file's
        /// last), and fills the response's keys and the count still remaining.
        /// </summary>
        private static List<T> Read<T>(ReplResponse response, string file, int batchSize, string lastKey, string maxKey)
        {
            string folder = Environment.GetEnvironmentVariable("OMNI_REPLICATION_DATA")
                ?? throw new InvalidOperationException("OMNI_REPLICATION_DATA does not name the data folder.");
            var all = JsonSerializer.Deserialize<List<T>>(File.ReadAllText(Path.Combine(folder, file)));

            int after = lastKey == "" ? 0 : int.Parse(lastKey);
            int max = maxKey == "" ? all.Count : int.Parse(maxKey);
            int end = Math.Min(max, all.Count);
            var records = all.Skip(after).Take(Math.Min(batchSize, end - after)).ToList();

            response.MaxKey = max.ToString();
            response.LastKey = records.Count > 0 ? (after + records.Count).ToString() : lastKey;
            response.RecordsRemaining = Math.Max(0, end - after - records.Count);
            return records;
        }
    }
}
