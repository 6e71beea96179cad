/*
 * The CNC group's settings as the controller messages that CncView hands to the CNC page, built
 * from plain values: each member axis's encoder factors (sent through that member), the continuity
 * mode and the position filter values (sent through the active axis). Apply All sends them all,
 * in that order, before the group's Clear; a Begin with unchanged settings sends only the
 * position filter.
 */
using System.Collections.Generic;
using System.Linq;

namespace MotionLib.CNC
{
    internal static class CncMessages
    {
        internal const string EncFactNu = "EncFactNu";
        internal const string EncFactDn = "EncFactDn";
        internal const string EndSegMod = "EndSegMod";

        /// <summary>
        /// Group A and "EndSegMod" give "CNCAEndSegMod".
        /// </summary>
        internal static string GroupMnemonic(char group, string name) => $"CNC{group}{name}";

        /// <summary>
        /// Encoder factors go only for members and only when the controller has them; the
        /// continuity mode only when it is given (the controller shows it).
        /// </summary>
        internal static List<string> GetApplyAllMessages(string axis, char group, IEnumerable<(char Axis, int EncFactNu, int EncFactDn)> members,
            bool encFactsSupported, int? endSegMod, IEnumerable<KeyValuePair<string, int>> posFilt)
        {
            var messages = new List<string>();
            if (encFactsSupported)
            {
                foreach (var member in members)
                {
                    messages.Add($"{member.Axis}{GroupMnemonic(group, EncFactNu)}={member.EncFactNu}");
                    messages.Add($"{member.Axis}{GroupMnemonic(group, EncFactDn)}={member.EncFactDn}");
                }
            }

            if (endSegMod.HasValue)
                messages.Add($"{axis}{GroupMnemonic(group, EndSegMod)}={endSegMod.Value}");

            messages.AddRange(GetPosFiltMessages(axis, posFilt));
            return messages;
        }

        /// <summary>
        /// One assignment per filter value, in the filter's order, e.g. "ACNCAPosFOn=1".
        /// </summary>
        internal static List<string> GetPosFiltMessages(string axis, IEnumerable<KeyValuePair<string, int>> posFilt)
        {
            return posFilt.Select(p => $"{axis}{p.Key}={p.Value}").ToList();
        }
    }
}
