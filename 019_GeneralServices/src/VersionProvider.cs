/*
 * Reads the company name from PCSuiteData\client.cfg under the given base folder, and throws when
 * the file or that value is missing.
 */
using System;
using System.IO;

namespace GeneralServices
{
    public static class VersionProvider
    {
        public const string PCSuiteVersion = "17.0.0";
        private const string ClientCfgFile = "client.cfg";

        public static string CompanyStr { get; private set; }

        public static void Initialize(string basePath)
        {
            string filePath = Path.Combine(basePath, "PCSuiteData", ClientCfgFile);
            if (File.Exists(filePath))
            {
                foreach (string line in File.ReadAllLines(filePath))
                {
                    string trimmed = line.Trim();
                    if (trimmed.Length == 0 || trimmed[0] == '#') continue;
                    // Lines are split at the first '=', so values may contain '='. Blank lines,
                    // '#' lines and lines without '=' are skipped. The key match is
                    // case-sensitive, and a later companyName line wins.
                    int sep = trimmed.IndexOf('=');
                    if (sep < 0) continue;
                    string key = trimmed.Substring(0, sep).Trim();
                    string val = trimmed.Substring(sep + 1).Trim();
                    if (key == "companyName") CompanyStr = val;
                }
            }
            if (string.IsNullOrEmpty(CompanyStr))
                throw new InvalidOperationException(
                    "client.cfg not found or missing companyName at: " + filePath);
        }
    }
}
