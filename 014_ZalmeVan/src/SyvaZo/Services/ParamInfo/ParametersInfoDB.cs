/*
 * What the values, bits and indexes of parameters mean, from the '@' lines of the parameter
 * database file:
 *   @Mnemonic<TAB>index<TAB>val|bit|idx<TAB>key<TAB>short text<TAB>long text
 * (for idx the key is ignored: the line describes the index itself).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace SyvaZo.Services.ParamInfo
{
    /// <summary>
    /// Parameter descriptions are loaded from the embedded database on the first TryGetParamInfo
    /// call and held in the shared Instance. They are nested by upper-case mnemonic, then array
    /// index, then value or bit number. TryResolveValue builds on that lookup and falls back to a
    /// generated "unresolved" text. ReadLines is also what ReadTexts uses to give LocaleProvider
    /// its '$' lines.
    /// </summary>
    public class ParameterDescription
    {
        public string Short { get; }
        public string Desc { get; }

        public ParameterDescription(string shortText, string desc)
        {
            Short = shortText;
            Desc = desc;
        }

        public string Get(bool isShort = false) => isShort ? Short : Desc;
    }

    public class ParameterIndexInfo
    {
        public ParameterDescription IndexDesc { get; internal set; }
        public Dictionary<int, ParameterDescription> Values { get; } = new Dictionary<int, ParameterDescription>();
        public Dictionary<int, ParameterDescription> Bits { get; } = new Dictionary<int, ParameterDescription>();
    }

    public class ParameterInfo
    {
        public Dictionary<int, ParameterIndexInfo> Indexes { get; } = new Dictionary<int, ParameterIndexInfo>();
    }

    public class ParametersInfoDB
    {
        public static ParametersInfoDB Instance { get; } = new ParametersInfoDB();

        private Dictionary<string, ParameterInfo> _Infos;

        /// <summary>The UI language; the database holds one language.</summary>
        public string Locale { get; set; } = "en";

        /// <summary>The descriptions of a parameter, or null when it has none.</summary>
        public ParameterInfo TryGetParamInfo(string mnemonic)
        {
            // Load runs only while _Infos is null. If it throws, nothing is assigned, so the next
            // call runs it again and throws again.
            _Infos ??= Load();
            // Load stores upper-case keys, so the lookup ignores case: "pos" and "POS" find the
            // same entry.
            return mnemonic != null && _Infos.TryGetValue(mnemonic.ToUpperInvariant(), out var i) ? i : null;
        }

        /// <summary>
        /// Without an index, the value is looked up under index 0.
        /// </summary>
        public ParameterDescription TryResolveValue(string mnemonic, int value) => TryResolveValue(mnemonic, 0, value);

        /// <summary>
        /// The meaning of a value of one index of a parameter; an unknown value is described by
        /// its number.
        /// </summary>
        public ParameterDescription TryResolveValue(string mnemonic, int index, int value)
        {
            var info = TryGetParamInfo(mnemonic);
            if (info != null && info.Indexes.TryGetValue(index, out var ii) && ii.Values.TryGetValue(value, out var d))
                return d;
            // The fallback is built fresh on each call and has the same short and long text. For
            // example, value 5 gives "<Unresolved text>: 5", or "Unresolved: 5" when the database
            // has no $Unresolved line, because LocaleProvider returns an unknown key as it is.
            string t = $"{LocaleProvider.Instance.Unresolved}: {value}";
            return new ParameterDescription(t, t);
        }

        /// <summary>
        /// This is an iterator, so the resource is opened only when enumeration starts and disposed
        /// when it ends. A missing resource yields no lines, which leaves Load and ReadTexts empty.
        /// </summary>
        private static IEnumerable<string[]> ReadLines(char kind)
        {
            using Stream s = typeof(ParametersInfoDB).Assembly.GetManifestResourceStream(ControllerMessagesContainer.DatabaseResource);
            if (s == null)
                yield break;
            using var reader = new StreamReader(s);
            string line;
            while ((line = reader.ReadLine()) != null)
                if (line.Length > 1 && line[0] == kind)
                    yield return line.Substring(1).Split('\t');
        }

        internal static Dictionary<string, string> ReadTexts()
        {
            var ret = new Dictionary<string, string>();
            foreach (var f in ReadLines('$'))
                if (f.Length >= 2)
                    ret[f[0]] = f[1];
            return ret;
        }

        private static Dictionary<string, ParameterInfo> Load()
        {
            var ret = new Dictionary<string, ParameterInfo>();
            foreach (var f in ReadLines('@'))
            {
                // A short line throws, and so does an unparsable number below. Either aborts the
                // whole load, so no descriptions are returned.
                if (f.Length < 6)
                    throw new FormatException("Invalid parameter description: " + string.Join("\t", f));
                string key = f[0].ToUpperInvariant();
                if (!ret.TryGetValue(key, out var info))
                    ret[key] = info = new ParameterInfo();
                int index = int.Parse(f[1], CultureInfo.InvariantCulture);
                if (!info.Indexes.TryGetValue(index, out var ii))
                    info.Indexes[index] = ii = new ParameterIndexInfo();
                var d = new ParameterDescription(f[4], f[5]);
                // The kind match is case-sensitive. A repeated value or bit on the same index
                // overwrites the earlier description.
                switch (f[2])
                {
                    case "val": ii.Values[int.Parse(f[3], CultureInfo.InvariantCulture)] = d; break;
                    case "bit": ii.Bits[int.Parse(f[3], CultureInfo.InvariantCulture)] = d; break;
                    case "idx": ii.IndexDesc = d; break;
                    default: throw new FormatException("Invalid parameter description kind: " + f[2]);
                }
            }
            return ret;
        }
    }
}
