/*
 * Converts trigger type codes to display names and back, using one table for both directions.
 */
using System;
using System.Collections.Generic;

namespace Charter.About
{
    public static class TriggerType
    {
        /// <summary>
        /// Codes 0 to 8 have named constants below, while 9 to 12 appear only as literals here.
        /// Keys and names are each unique, so the reverse lookup finds at most one match.
        /// </summary>
        private static readonly Dictionary<int, string> TypeToStr = new Dictionary<int, string>
        {
            { TT_None, "None" },
            { TT_GreaterThan, "Greater than" },
            { TT_EqualTo, "Equal to" },
            { TT_NotEqualTo, "Not equal to" },
            { TT_SmallerThan, "Smaller than" },
            { TT_RisingEdge, "Rising edge" },
            { TT_FallingEdge, "Falling edge" },
            { TT_ManuallyForced, "Manually forced" },
            { TT_UponChange, "Upon change" },
            { 9, "Inside range" },
            { 10, "Outside range" },
            { 11, "Into range" },
            { 12, "Out of range" }
        };

        /// <summary>
        /// An unlisted code, such as 13 or -1, returns "Unknown" instead of throwing.
        /// </summary>
        public static string GetTriggerTypeStr(int triggerType)
        {
            if (!TypeToStr.ContainsKey(triggerType))
                return "Unknown";

            return TypeToStr[triggerType];
        }

        /// <summary>
        /// Linear search with an exact, case-sensitive string comparison: "Rising edge" returns 5,
        /// but "rising edge" or "Unknown" throws.
        /// </summary>
        public static int GetTriggerType(string triggerType)
        {
            foreach (var kvp in TypeToStr)
            {
                if (kvp.Value == triggerType)
                    return kvp.Key;
            }

            throw new Exception("Unrecognized trigger type: " + triggerType);
        }

        public const int TT_None = 0;
        public const int TT_GreaterThan = 1;
        public const int TT_EqualTo = 2;
        public const int TT_NotEqualTo = 3;
        public const int TT_SmallerThan = 4;
        public const int TT_RisingEdge = 5;
        public const int TT_FallingEdge = 6;
        public const int TT_ManuallyForced = 7;
        public const int TT_UponChange = 8;
    }
}
