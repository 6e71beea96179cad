/*
 * Reads a controller parameters file (see ParametersFileWriter): its "{parameter}={value}" lines,
 * with comments (';' or "//") and blank lines skipped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyvaZo;
using SyvaZo.Services;

namespace GeneralServices
{
    public class ParametersFileReader
    {
        /// <summary>
        /// The file's assignments. With replaceAxis the axis letter of each line becomes axis; a
        /// line written without an axis ("HomingDef[1]=3", as Homing's Save As writes) is kept as
        /// it is. Lines whose parameter (without axis and index) is in exclude are left out.
        /// </summary>
        public List<string> ReadAllParameters(string fileName, string axis, bool replaceAxis = false, IEnumerable<string> exclude = null)
        {
            var ex = new HashSet<string>((exclude ?? Enumerable.Empty<string>()).Select(e => e.ToLowerInvariant()));
            var ret = new List<string>();
            foreach (var p in ReadLines(fileName))
            {
                if (ex.Count > 0 && ex.Contains(Mnemonic(p).ToLowerInvariant()))
                    continue;
                ret.Add(replaceAxis && !string.IsNullOrEmpty(axis) && HasAxis(p) ? axis[0] + p.Substring(1) : p);
            }
            return ret;
        }

        /// <summary>
        /// The axis letter is followed by the mnemonic's capital ("ASpeed"); a mnemonic alone
        /// goes on in lower case ("HomingDef").
        /// </summary>
        private static bool HasAxis(string p) => char.IsUpper(p[1]);

        /// <summary>
        /// The file's assignments for the axes set in axes (by axis index).
        /// </summary>
        public List<string> ReadAllParameters(string fileName, string axis, bool[] axes, bool replaceAxis)
        {
            var ret = new List<string>();
            foreach (var p in ReadLines(fileName))
            {
                int idx = SyvaZoAxisHelper.ToAxisIdx(p[0]);
                if (axes != null && (idx < 0 || idx >= axes.Length || !axes[idx]))
                    continue;
                ret.Add(replaceAxis && !string.IsNullOrEmpty(axis) ? axis[0] + p.Substring(1) : p);
            }
            return ret;
        }

        /// <summary>
        /// Expands "?{mnemonic}[*]" into one entry per array index of the mnemonic on axis; a
        /// leading '?' keeps the entry only when the controller knows the mnemonic, and a parameter
        /// without axis gets axis.
        /// </summary>
        public List<string> ParseComplexParameter(string parameter, string axis)
        {
            var ret = new List<string>();
            string p = parameter.Trim();
            bool optional = p.StartsWith("?", StringComparison.Ordinal);
            if (optional)
                p = p.Substring(1);
            var mc = CommAPIWrapper.MessagesContainer;
            string name = p.Split('[', '=')[0];
            if (mc.GetDataFromMnemonic(name) != null && !string.IsNullOrEmpty(axis))
                p = axis[0] + p;
            else
                name = name.Length > 1 ? name.Substring(1) : name;
            var data = mc.GetDataFromMnemonic(name);
            if (optional && data == null)
                return ret;
            if (p.Contains("[*]"))
            {
                for (int i = 1; i <= (data?.MaxArrayIndex ?? 0); i++)
                    ret.Add(p.Replace("[*]", $"[{i}]"));
            }
            else
                ret.Add(p);
            return ret;
        }

        private static IEnumerable<string> ReadLines(string fileName)
        {
            foreach (var line in File.ReadAllLines(fileName))
            {
                string l = line.Trim();
                if (l.Length < 2 || l.StartsWith(ParametersFileWriter.CommentPrefix, StringComparison.Ordinal) || l.StartsWith("//", StringComparison.Ordinal))
                    continue;
                yield return l;
            }
        }

        private static string Mnemonic(string p)
        {
            string n = p.Split('[', '=')[0].Trim();
            return n.Length > 1 ? n.Substring(1) : n;
        }
    }
}
