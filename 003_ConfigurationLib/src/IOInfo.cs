/*
 * Data classes describing the I/O pins of a product, shaped for JSON through Newtonsoft
 * attributes. Each IOInfo is one pin with its connector and description, or a reason why it is not
 * available. ProductIOsInfo groups pins by kind in int-keyed dictionaries, and HwInfo nests those
 * product records two levels deep.
 */
using Newtonsoft.Json;
using StatusesLib;
using System;
using System.Collections.Generic;
using GeneralServices;

namespace ConfigurationLib
{
    public class IOInfo
    {
        public string Name { get; set; }
        public string Indicator { get; set; }
        public string PinNumber { get; set; }
        public string Description { get; set; }
        public string WhyNA { get; set; }

        /// <summary>
        /// Derived from WhyNA and excluded from JSON, so unavailability is stored only as a
        /// non-empty WhyNA text.
        /// </summary>
        [JsonIgnore]
        public bool IsNA => !String.IsNullOrEmpty(WhyNA);

        public string GetLabel()
        {
            // Example: Indicator "J1" and PinNumber "3" give "J1 | pin 3"; a pin that is not
            // available gets a fixed label instead.
            return IsNA ? "Not Available" : Indicator + " | pin " + PinNumber;
        }

        public string GetTooltip()
        {
            return IsNA ? WhyNA : "Connector: " + Indicator + " (" + Name + ")" + "\n" + "Pin: " + PinNumber + "\n" + "Description: " + Description;
        }
    }

    public class ProductIOsInfo
    {
        public int ID { get; set; }

        public int Variant { get; set; }

        public Dictionary<int, IOInfo> DInputs { get; set; }
        public Dictionary<int, IOInfo> DOutputs { get; set; }
        public Dictionary<int, IOInfo> AInputs { get; set; }
        public Dictionary<int, IOInfo> AOutputs { get; set; }
        public Dictionary<int, IOInfo> BiDirect { get; set; }

        public string GetName(bool isMaster)
        {
            // Non-master IDs are looked up directly. Master IDs are split into type and subtype,
            // and "Unknown" comes back when either key is missing from TypeToSubTypes.
            if (!isMaster)
                return ProductsContainer.Instance.GetNameByID(ID);

            CiCommons.GetTypeSubType(ID, out var type, out var subType);

            if (CiCommons.TypeToSubTypes.ContainsKey(type))
            {
                var dic = CiCommons.TypeToSubTypes[type];
                if (dic.ContainsKey(subType))
                    return dic[subType];
            }
            return "Unknown";
        }
    }

    internal class HwInfo //subtype/variant->ProductIOsInfo
    {
        public Dictionary<int, Dictionary<int, ProductIOsInfo>> Products { get; set; } = new Dictionary<int, Dictionary<int, ProductIOsInfo>>();
    }
}
