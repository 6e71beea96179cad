/*
 * Keeps the product ID numbers and names known to the library and converts between them. Each
 * product has an int ID constant and a name constant. Three internal dictionaries map IDs to names
 * under the current, older and oldest naming schemes. NameToId searches all three, newest first,
 * while IdToName reads only the current one. IsAGM800 and IsEtherCAT group IDs into families, and
 * ConnectionData calls them on its ControllerType.
 */
using System;
using System.Collections.Generic;

namespace SyvaZo.Shared
{
	/// <summary>
	/// Known product types, their IDs and names
	/// </summary>
	public static class ProductTypes
    {
        /// <summary>
        /// Used to indicate a single-axis AGM400 product.
        /// </summary>
        public const int AGM400_ID = 6;
        /// <summary>
        /// Used to indicate a single-axis AGM400 product.
        /// </summary>
        public const string AGM400 = "AGM400";

        /// <summary>
        /// Used to indicate a dual-axis AGM800 product.
        /// </summary>
        public const int AGM800_ID = 10;
        /// <summary>
        /// Used to indicate a dual-axis AGM800 product.
        /// </summary>
        public const string AGM800 = "AGM800";

        /// <summary>
        /// Used to indicate a stepper driver product, e.g. AGD155.
        /// </summary>
        public const int AGD155_ID = 9;
        /// <summary>
        /// Used to indicate a stepper driver product, e.g. AGD155.
        /// </summary>
        public const string AGD155 = "AGD155";

        /// <summary>
        /// Used to indicate an 'AGD200' or 'AGC300' product.
        /// </summary>
        public const int AGD200_AGC300_ID = 5;
        /// <summary>
        /// This is the original (version 2.xx) equivalent of:
        /// ProductTypes.AGD200 + "/" + ProductTypes.AGC300;
        ///
        /// Not to be used in version 3.xx!
        /// Use 'AGD200orAGC300' so to prevent inconsistencies when updating names.
        /// </summary>
        public const string AGD200_AGC300 = "AGD200orAGC300";

        /// <summary>
        /// Used to indicate an 'AGD301' or 'AGC301' product.
        /// </summary>
        public const int AGD301_AGC301_ID = 11;
        /// <summary>
        /// This is the original (version 2.xx) equivalent of:
        /// ProductTypes.AGD301 + "/" + ProductTypes.AGC301;
        ///
        /// Not to be used in version 3.xx!
        /// Use 'AGD301orAGC301' so to prevent inconsistencies when updating names.
        /// </summary>
        public const string AGD301_AGC301 = "AGD301orAGC301";


        /// <summary>
        /// Used to indicate an EtherCAT servo driver product, e.g. AGD155.
        /// </summary>
        public const int AGD155_EC_ID = 12;

        /// <summary>
        /// Used to indicate an EtherCAT servo driver product, e.g. AGD155.
        /// </summary>
        public const string AGD155_EC = "AGD155-EC";

        /// <summary>
        /// Used to indicate an EtherCAT servo driver product, e.g. AGD101.
        /// </summary>
        public const int AGD101_EC_ID = 13;
        /// <summary>
        /// Used to indicate an EtherCAT servo driver product, e.g. AGD101.
        /// </summary>
        public const string AGD101_EC = "AGD101-EC";

        /// <summary>
        /// Used to indicate an EtherCAT servo driver product, e.g. AGD156.
        /// </summary>
        public const int AGD156_EC_ID = 14;
        /// <summary>
        /// Used to indicate an EtherCAT servo driver product, e.g. AGD156.
        /// </summary>
        public const string AGD156_EC = "AGD156-EC";

        /// <summary>
        /// Used to indicate a "Pulse-Sync" product.
        /// </summary>
        public const int PULSE_SYNC_ID = 15;
        /// <summary>
        /// Used to indicate a "Pulse-Sync" product.
        /// </summary>
        public const string PULSE_SYNC = "Pulse-Sync";


        /// <summary>
        /// Used to indicate an Cynevex servo drive.
        /// Notice a specific name may not be provided.
        /// </summary>
        public const int DRV6_V3_ID = 8;
        /// <summary>
        /// Used to indicate an Cynevex servo drive.
        /// Notice a specific name may not be provided.
        /// </summary>
        public const string DRV6_V3 = "DRV6-V3";

        /// <summary>
        /// Indicates whether the specific driver ID
        /// belongs to a dual-axis AGM800 driver.
        /// </summary>
        public static bool IsAGM800(int type)
        {
            // Returns true for exactly three IDs: AGM400_ID (6), AGM800_ID (10) and PULSE_SYNC_ID
            // (15). Every other ID, including -1, falls through to false.
            switch (type)
            {
                case AGM400_ID:
                case AGM800_ID:
                case PULSE_SYNC_ID:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Indicates whether the specific driver ID
        /// belongs to an EtherCAT servo driver.
        /// </summary>
        public static bool IsEtherCAT(int type)
        {
            // True only for IDs 13, 12 and 14. The stepper AGD155_ID (9) is not part of this
            // group.
            return (type == AGD101_EC_ID) ||
                (type == AGD155_EC_ID) ||
                (type == AGD156_EC_ID);
        }

        /// <summary>
        /// Convert product name to the appropriate ID.
        /// Negative result is invalid.
        /// </summary>
        public static int NameToId(this string name)
        {
            // Searches the current names first, then the older and oldest tables, and returns the
            // first ID whose name is an exact, case-sensitive match. A name shared between tables
            // maps to the same ID in each, so the search order only decides which table answers.
            // For example, "AGD200/AGC300" misses the current table, which holds "AGD200orAGC300",
            // and is found in the older one, giving 5. "AG300-CTL02" is found only in the oldest
            // table, giving 11.
            foreach (var kvp in ProductIdToName_V3)
            {
                if (kvp.Value == name)
                    return kvp.Key;
            }

            foreach (var kvp in ProductIdToNameV_2)
            {
                if (kvp.Value == name)
                    return kvp.Key;
            }

            foreach (var kvp in ProductIdToNameV_1)
            {
                if (kvp.Value == name)
                    return kvp.Key;
            }

            // Reached for null, empty or unknown names, and for names with different casing such
            // as "agm400". The value -1 is also the ControllerType default in ConnectionData.
            return -1;
        }

        /// <summary>
        /// Returns the known product name matching
        /// the specific ID value. If unknown, returns the ID as string.
        /// </summary>
        public static string IdToName(this int id)
        {
            // Only the current table is read, so an ID always maps to its current name. For
            // example, 5 gives "AGD200orAGC300", never the older "AGD200/AGC300".
            if (ProductIdToName_V3.TryGetValue(id, out var name))
            {
                return name;
            }

            // An unknown ID comes back as text such as "NA (7)". Passing that text to NameToId
            // gives -1, not 7.
            return String.Format("NA ({0})", id);
        }

        /// <summary>
        /// For new projects.
        /// </summary>
        internal static Dictionary<int, string> ProductIdToName_V3 { get; }
            = new Dictionary<int, string>()
            {
                { AGD155_ID, AGD155 },
                { AGD155_EC_ID, AGD155_EC },
                { AGD156_EC_ID, AGD156_EC },
                { AGD101_EC_ID, AGD101_EC },
                { DRV6_V3_ID, DRV6_V3 },
                { AGD200_AGC300_ID, AGD200_AGC300 },
                { AGD301_AGC301_ID, AGD301_AGC301 },
                { AGM400_ID, AGM400 },
                { AGM800_ID, AGM800 },
                { PULSE_SYNC_ID, PULSE_SYNC }
            };

        /// <summary>
        /// For old projects.
        /// </summary>
        internal static Dictionary<int, string> ProductIdToNameV_2 { get; }
            = new Dictionary<int, string>()
            {
                { AGD155_ID, AGD155 },
                { AGD200_AGC300_ID, AGD200_AGC300.Replace("or","/") },
                { AGD301_AGC301_ID, AGD301_AGC301.Replace("or","/") },
                { AGM400_ID, AGM400 },
                { AGM800_ID, AGM800 }
            };

        /// <summary>
        /// For very old projects.
        /// </summary>
        internal static Dictionary<int, string> ProductIdToNameV_1 { get; }
            = new Dictionary<int, string>()
            {
                { AGD155_ID, "AG100-DRV50" },
                { AGD200_AGC300_ID, "AG300-CTL01" },
                { AGD301_AGC301_ID, "AG300-CTL02" },
                { AGM400_ID, "CiG1-MAS01" },
                { AGM800_ID, "CiG1-MAS02" }
            };
    }
}
