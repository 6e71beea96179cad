/*
 * What a firmware file says about itself. The file is text; its lines that start with ";FwInfo:"
 * hold "key=value" pairs: ProductType (a product name), FwVersion, MaxContCl, MaxPeakCl (mA),
 * NumOfAxes, FullScaleMa, Variant, SpecialFeatures (names separated by '|') and Identity (one
 * line of identity text each). A readme of the same name with the extension .txt is shown beside
 * it. The version file given with it holds "Version: <version>".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using SyvaZo.Services;
using SyvaZo.Shared;

namespace SyvaZo.Extensions
{
    public class SyvaZoFwInfo
    {
        internal const string InfoPrefix = ";FwInfo:";

        public enum Targets
        {
            DontApply,
            CPU1,
            CPU1_M3,
            CPU2,
        }

        public bool DataValid { get; }
        public string FileName { get; }
        public string ProductTypeStr { get; } = "";
        public int ProductType { get; } = -1;
        public string FwVersion { get; } = "";
        public int MaxContCl { get; }
        public int MaxPeakCl { get; }
        public int NumOfAxes { get; }
        public int FullScaleMa { get; }
        public int Variant { get; }
        public List<string> SpecialFeatures { get; } = new List<string>();
        public List<string> FwIdentityText { get; } = new List<string>();
        public string ReadmeText { get; }

        public SyvaZoFwInfo(string fwFile, ConnectionData cd)
        {
            FileName = fwFile;
            try
            {
                var info = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var line in File.ReadLines(fwFile).Where(l => l.StartsWith(InfoPrefix, StringComparison.Ordinal)))
                {
                    string kv = line.Substring(InfoPrefix.Length).Trim();
                    int eq = kv.IndexOf('=');
                    if (eq <= 0)
                        continue;
                    string key = kv.Substring(0, eq).Trim(), val = kv.Substring(eq + 1).Trim();
                    if (key.Equals("Identity", StringComparison.OrdinalIgnoreCase))
                        FwIdentityText.Add(val);
                    else
                        info[key] = val;
                }
                int Int(string k) => info.TryGetValue(k, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : 0;
                ProductTypeStr = info.TryGetValue("ProductType", out var pt) ? pt : "";
                ProductType = ProductTypeStr.NameToId();
                FwVersion = info.TryGetValue("FwVersion", out var fv) ? SyvaZoVersionFromString(fv) : "";
                MaxContCl = Int("MaxContCl");
                MaxPeakCl = Int("MaxPeakCl");
                NumOfAxes = Int("NumOfAxes");
                FullScaleMa = Int("FullScaleMa");
                Variant = Int("Variant");
                if (info.TryGetValue("SpecialFeatures", out var sf))
                    SpecialFeatures.AddRange(sf.Split('|', StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()));
                DataValid = ProductType != -1 && FwVersion.Length > 0;
                string readme = Path.ChangeExtension(fwFile, ".txt");
                ReadmeText = File.Exists(readme) ? File.ReadAllText(readme) : null;
            }
            catch (IOException)
            {
                DataValid = false;
            }
        }

        public string GetSpecialFeaturesStr(char separator) => string.Join(separator.ToString(), SpecialFeatures);

        /// <summary>"v2.10" and " 2.10 " both give "2.10".</summary>
        public static string SyvaZoVersionFromString(string version) => (version ?? "").Trim().TrimStart('v', 'V').Trim();

        /// <summary>
        /// Throws when the firmware file can't be used for the connection: no valid information,
        /// another product than the connection's, or a version file that is missing or names
        /// another version.
        /// </summary>
        public void ValidateFwFiles(ConnectionData cd, string verFile)
        {
            if (!DataValid)
                throw new Exception($"Invalid firmware file: {FileName}");
            if (cd != null && cd.ControllerType != -1 && cd.ControllerType != ProductType)
                throw new Exception($"The firmware is for {ProductTypeStr}, not for {cd.ControllerType.IdToName()}");
            if (string.IsNullOrEmpty(verFile) || !File.Exists(verFile))
                throw new Exception($"Version file is missing: {verFile}");
            string ver = File.ReadLines(verFile).Where(l => l.StartsWith("Version:", StringComparison.OrdinalIgnoreCase))
                .Select(l => SyvaZoVersionFromString(l.Substring("Version:".Length))).FirstOrDefault();
            if (ver != FwVersion)
                throw new Exception($"The version file names version {ver ?? "none"}, the firmware file {FwVersion}");
        }

        /// <summary>
        /// Throws when the connected controller's currents differ from the firmware's.
        /// </summary>
        public void VerifyCurrents(CommAPI api, ConnectionData cd)
        {
            var id = api.IdentityContainer;
            if (!api.IsConnected)
                throw new Exception($"Not connected to {cd?.Name}");
            if (id.MaxContCurrent != MaxContCl || id.MaxPeakCurrent != MaxPeakCl)
                throw new Exception($"Controller currents {id.MaxContCurrent}/{id.MaxPeakCurrent} mA differ from the firmware's {MaxContCl}/{MaxPeakCl} mA");
        }
    }
}
