/*
 * Maps numeric product IDs to product names and back. Three tables share the same IDs:
 * ProductIdToName has the current names, ProductIdToNameSemiOld replaces "or" with "/", and
 * ProductIdToNameOld holds older names for five of the IDs. NameToId accepts a name from any
 * table, while IdToName returns only current names.
 */
using System;
using System.Collections.Generic;

namespace SyvaZo.Shared
{
    public static class ProductTypes
    {
        public const int AGM400_ID = 6;
        public const string AGM400 = "AGM400";

        public const int AGM800_ID = 10;
        public const string AGM800 = "AGM800";

        public const int AGD155_ID = 9;
        public const string AGD155 = "AGD155";

        public const int AGD200_AGC300_ID = 5;
        public const string AGD200_AGC300 = "AGD200orAGC300";

        public const int AGD301_AGC301_ID = 11;
        public const string AGD301_AGC301 = "AGD301orAGC301";

        public const int AGD155_EC_ID = 12;
        public const string AGD155_EC = "AGD155-EC";

        public const int AGD101_EC_ID = 13;
        public const string AGD101_EC = "AGD101-EC";

        public const int AGD156_EC_ID = 14;
        public const string AGD156_EC = "AGD156-EC";

        public const int DRV6_V3_ID = 8;
        public const string DRV6_V3 = "DRV6-V3";

        //NOTE: Aug 2020 - AGD200/AGD301 replace AGC300/AGC301 !NOT a mistake!

        //ADV! - Have to maintain compatibility with previous versions of AgilisLibV4

        internal static Dictionary<int, string> ProductIdToName { get; } = new Dictionary<int, string>
        {
            { AGD155_ID, AGD155 },
            { AGD155_EC_ID, AGD155_EC },
            { AGD156_EC_ID, AGD156_EC },
            { AGD101_EC_ID, AGD101_EC },
            { DRV6_V3_ID, DRV6_V3 },
            { AGD200_AGC300_ID, AGD200_AGC300 },
            { AGD301_AGC301_ID, AGD301_AGC301 },
            { AGM400_ID, AGM400 },
            { AGM800_ID, AGM800 }
        };

        /// <summary>
        /// Replace turns "AGD200orAGC300" into "AGD200/AGC300", so both spellings map to ID 5.
        /// </summary>
        internal static Dictionary<int, string> ProductIdToNameSemiOld { get; } = new Dictionary<int, string>
        {
            { AGD155_ID, AGD155 },
            { AGD200_AGC300_ID, AGD200_AGC300.Replace("or", "/") },
            { AGD301_AGC301_ID, AGD301_AGC301.Replace("or", "/")} ,
            { AGM400_ID, AGM400 },
            { AGM800_ID, AGM800 }
        };

        internal static Dictionary<int, string> ProductIdToNameOld { get; } = new Dictionary<int, string>
        {
            { AGD155_ID, "AG100-DRV50" },
            { AGD200_AGC300_ID, "AG300-CTL01" },
            { AGD301_AGC301_ID, "AG300-CTL02" },
            { AGM400_ID, "CiG1-MAS01" },
            { AGM800_ID, "CiG1-MAS02" }
        };

        /// <summary>
        /// Searches the tables in order with an exact, case-sensitive match and returns the first
        /// hit. For example, "AG300-CTL01" is found only in the third table and gives 5, while an
        /// unknown or null name gives -1.
        /// </summary>
        public static int NameToId(this string name)
        {
            foreach (var pair in ProductIdToName)
                if (pair.Value == name)
                    return pair.Key;

            foreach (var pair in ProductIdToNameSemiOld)
                if (pair.Value == name)
                    return pair.Key;

            foreach (var pair in ProductIdToNameOld)
                if (pair.Value == name)
                    return pair.Key;

            return -1;
        }

        /// <summary>
        /// An unknown ID produces text rather than an exception, e.g. 99 gives "NA (99)"; old and
        /// semi-old names are never returned.
        /// </summary>
        public static string IdToName(this int id)
        {
            if (!ProductIdToName.TryGetValue(id, out string name))
                return $"NA ({id})";

            return name;
        }
    }
}
