/*
 * Keeps the name -> address database of a compiled scheme file. After a build, CreateDBFile looks
 * up every output variable of every scheme in the linker MAP lines ("0x20001000  ldAB3Out1") and
 * writes the found addresses next to the scheme file, "motor.adcs" -> "motor.adcsdb". ReadDBFile
 * loads that file back; the watch windows and the output statuses read addresses from it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using DrawControl.Blocks;
using DrawControl.Blocks.Ports.Blocks;
using DrawControl.Interfaces;
using SyvaZo.Services;

namespace DrawControl.Utilities
{
    public class DBFileData
    {
        /// <summary>
        /// One entry per scheme, indexed by the scheme's axis index.
        /// </summary>
        public SchemeDBFileData[] SchemesDBFileData { get; } = Enumerable.Range(0, DBFileMngr.NumOfSchemes).Select(_ => new SchemeDBFileData()).ToArray();

        /// <summary>
        /// Null when the scheme does not hold the variable.
        /// </summary>
        public string GetAddress(string schemeAxis, string varName)
        {
            var names = SchemesDBFileData[SyvaZoAxisHelper.ToAxisIdx(schemeAxis)].NameToAddress;
            return varName != null && names.TryGetValue(varName, out string address) ? address : null;
        }
    }

    public static class DBFileMngr
    {
        public const int NumOfSchemes = 12;
        private const string XmlRootTag = "DrawControlDB";
        private const string XmlSchemeTag = "Scheme";
        private const string XmlVarTag = "Var";

        /// <summary>
        /// Writes dcsFile + "db" with the MAP address of each variable in outAllocs (scheme index
        /// -> variable names). Variables the MAP does not hold are left out.
        /// </summary>
        internal static void CreateDBFile(string dcsFile, string[] mapLines, Dictionary<int, List<string>> outAllocs)
        {
            var symbols = new Dictionary<string, string>();
            foreach (string line in mapLines)
            {
                var parts = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 2 && parts[0].StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                    symbols[parts[1]] = parts[0];
            }

            var doc = new XmlDocument();
            var root = doc.CreateElement(XmlRootTag);
            doc.AppendChild(root);
            foreach (var scheme in outAllocs.OrderBy(s => s.Key))
            {
                var schemeEl = doc.CreateElement(XmlSchemeTag);
                schemeEl.SetAttribute("Idx", scheme.Key.ToString());
                foreach (string name in scheme.Value.Where(symbols.ContainsKey))
                {
                    var varEl = doc.CreateElement(XmlVarTag);
                    varEl.SetAttribute("Name", name);
                    varEl.SetAttribute("Address", symbols[name]);
                    schemeEl.AppendChild(varEl);
                }
                root.AppendChild(schemeEl);
            }
            doc.Save(dcsFile + "db");
        }

        /// <summary>
        /// Null when the file is missing or cannot be read.
        /// </summary>
        public static DBFileData ReadDBFile(string path)
        {
            try
            {
                if (!File.Exists(path))
                    return null;

                var doc = new XmlDocument();
                doc.Load(path);
                var data = new DBFileData();
                foreach (XmlElement schemeEl in doc.DocumentElement.SelectNodes(XmlSchemeTag))
                {
                    var names = data.SchemesDBFileData[int.Parse(schemeEl.GetAttribute("Idx"))].NameToAddress;
                    foreach (XmlElement varEl in schemeEl.SelectNodes(XmlVarTag))
                        names[varEl.GetAttribute("Name")] = varEl.GetAttribute("Address");
                }
                return data;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// For each block, the outputs whose variable has an address, keyed by block ID. The
        /// variable names are 1-based per output; OutputIdx is the 0-based index of the output.
        /// </summary>
        public static Dictionary<int, List<OutputStatus>> GetSchemeNBOutputStatuses(Dictionary<NormalBlock, List<string>> blockToVarNames, string schemeAxis)
        {
            var res = new Dictionary<int, List<OutputStatus>>();
            if (DCControl.DBFileData == null)
                return res;

            int schemeIdx = SyvaZoAxisHelper.ToAxisIdx(schemeAxis);
            foreach (var pair in blockToVarNames)
            {
                for (int i = 0; i < pair.Value.Count; i++)
                {
                    string address = DCControl.DBFileData.GetAddress(schemeAxis, pair.Value[i]);
                    if (address == null)
                        continue;

                    if (!res.ContainsKey(pair.Key.AData.ID))
                        res.Add(pair.Key.AData.ID, new List<OutputStatus>());
                    res[pair.Key.AData.ID].Add(new OutputStatus { Name = pair.Value[i], Address = address, SchemeIdx = schemeIdx, OutputIdx = i });
                }
            }
            return res;
        }

        /// <summary>
        /// The port blocks whose connected variable has an address, each with its status.
        /// </summary>
        public static Dictionary<BasePortBlock, OutputStatus> GetSchemePortsOutputStatuses(Dictionary<BasePortBlock, Tuple<string, IHierarchical>> portBlockToVarNames, string schemeAxis)
        {
            var res = new Dictionary<BasePortBlock, OutputStatus>();
            if (DCControl.DBFileData == null)
                return res;

            int schemeIdx = SyvaZoAxisHelper.ToAxisIdx(schemeAxis);
            foreach (var pair in portBlockToVarNames)
            {
                string address = DCControl.DBFileData.GetAddress(schemeAxis, pair.Value.Item1);
                if (address == null)
                    continue;

                res.Add(pair.Key, new OutputStatus { Name = pair.Value.Item1, Address = address, SchemeIdx = schemeIdx, IsPortBlock = true, PortBlock = pair.Key, ParentH = pair.Value.Item2 });
            }
            return res;
        }
    }
}
