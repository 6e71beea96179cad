/*
 * Holds the localized trigger type names and builds readable trigger conditions. A trigger's index
 * in TriggerTypes is the code that IsHideTrigVal and GetTriggerDescription switch on. Indexes 0, 7
 * and 8 need no comparison value, so IsHideTrigVal reports them as hidden. GetTriggerDescription
 * formats the parameter name, the operator and the value, and with special characters it uses
 * symbols for edges.
 */
using QualaTix;
using System.Collections.Generic;

namespace MotionLib.CNC.Segments
{

    public static class SegmentTriggerHelper
    {
        /// <summary>
        /// The order here defines the codes, so 1 is "greater than" and 8 is "upon change";
        /// inserting an entry would shift every later code.
        /// </summary>
        public static List<string> TriggerTypes { get; } = new List<string>()
        {
            Local.TriggerTypeNone,
            Local.TriggerTypeGreaterThan,
            Local.TriggerTypeEqualTo,
            Local.TriggerTypeNotEqualTo,
            Local.TriggerTypeSmallerThan,
            Local.TriggerTypeRisingEdge,
            Local.TriggerTypeFallingEdge,
            Local.TriggerTypeReserved,
            Local.TriggerTypeUponChange,
        };

        /// <summary>
        /// True for 0 (none), 7 (reserved) and 8 (upon change), none of which uses a value. Every
        /// other index shows the value box.
        /// </summary>
        public static bool IsHideTrigVal(int trigIdx)
        {
            if (trigIdx == 0 || trigIdx == 7) return true;
            return trigIdx == 8;
        }

        /// <summary>
        /// Example: param "IN1", idx 1 and val 5 give "IN1 &gt; 5". Index 8 ignores val and gives
        /// "IN1 changes".
        /// </summary>
        public static string GetTriggerDescription(string param, int idx, long val, bool useSpecialChars)
        {
            string triggerDescr;
            switch (idx)
            {
                case 0:
                case 7:
                    triggerDescr = "No wait";
                    break;
                case 1:
                    triggerDescr = string.Format("{0} > {1}", param, val);
                    break;
                case 2:
                    triggerDescr = string.Format("{0} == {1}", param, val);
                    break;
                case 3:
                    triggerDescr = string.Format("{0} != {1}", param, val);
                    break;
                case 4:
                    triggerDescr = string.Format("{0} < {1}", param, val);
                    break;
                case 5:
                    // With useSpecialChars, a single symbol character replaces the words, giving
                    // for example "IN1 <symbol> 5".
                    string longOpRise = useSpecialChars ? (char)0x25b2 + "" : "rises through";
                    triggerDescr = string.Format("{0} {1} {2}", param, longOpRise, val);
                    break;
                case 6:
                    string longOpFall = useSpecialChars ? (char)0x25bc + "" : "falls through";
                    triggerDescr = string.Format("{0} {1} {2}", param, longOpFall, val);
                    break;
                case 8:
                    triggerDescr = param + " changes";
                    break;
                // Any other index, negative ones included, yields the error text instead of
                // throwing.
                default:
                    triggerDescr = "invalid trigger!";
                    break;
            }

            return triggerDescr;
        }

    }
}
