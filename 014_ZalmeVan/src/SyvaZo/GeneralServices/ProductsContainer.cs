/*
 * Product names and IDs (ProductTypes holds them) and the texts that name a connection.
 */
using System.Collections.Generic;
using System.Linq;
using SyvaZo.Services;
using SyvaZo.Shared;

namespace GeneralServices
{
    public class ProductsContainer
    {
        public static ProductsContainer Instance { get; } = new ProductsContainer();

        public static bool AGD155orEC(int productType) => productType == ProductTypes.AGD155_ID || ProductTypes.IsEtherCAT(productType);

        public static bool IsPulseSync(int productType) => productType == ProductTypes.PULSE_SYNC_ID;

        /// <summary>The product's current name; "Unknown" for an id that names no product (callers skip such connections).</summary>
        public string GetNameByID(int id) => ProductTypes.ProductIdToName_V3.TryGetValue(id, out var name) ? name : "Unknown";

        public int GetIDByName(string name) => name.NameToId();

        public List<string> GetSortedProductNames() => ProductTypes.ProductIdToName_V3.Values.OrderBy(n => n).ToList();

        /// <summary>Customer 0 is the standard product; others are shown by number.</summary>
        public string GetCustomerNameByID(int customerCode) => customerCode <= 0 ? "Standard" : $"Customer {customerCode}";

        public string GetVariantName(int productType, int subType, int variant) =>
            $"{GetNameByID(productType)}{(subType > 0 ? "-" + subType : "")}{(variant > 0 ? "-" + variant : "")}";

        /// <summary>The products a connection can name.</summary>
        public List<string> GetConnectionsStrings() => GetSortedProductNames();

        public string ConnectionDataToListString(ConnectionData data) => data == null ? "" : $"{GetNameByID(data.ControllerType)} ({data.GetChannelTypeStr()})";

        public string ConnectionDataToComboString(ConnectionData data) => data == null ? "" : $"{data.Name}: {ConnectionDataToListString(data)}";
    }
}
