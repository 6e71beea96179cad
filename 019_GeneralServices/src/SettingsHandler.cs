/*
 * Keeps the user's settings as key/value strings in Settings.xml under AppDataDir. Every set is
 * written to the file at once; a value that is missing or does not parse is replaced by the
 * caller's default, which is stored in its place.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace GeneralServices
{
    public sealed class SettingsHandler
    {
        private const string FileName = "Settings.xml";
        private const string RootStr = "Settings";
        private const string ItemStr = "Setting";
        private const string KeyStr = "Key";

        private static readonly Lazy<SettingsHandler> _Lazy = new Lazy<SettingsHandler>(() => new SettingsHandler());
        public static SettingsHandler Instance => _Lazy.Value;

        private readonly Dictionary<string, string> _Settings = new Dictionary<string, string>();
        private readonly object _Lock = new object();

        /// <summary>
        /// Per-user folder for settings and default data files; ends with a separator.
        /// </summary>
        public string AppDataDir { get; }

        /// <summary>
        /// The user's documents folder for output files; ends with a separator.
        /// </summary>
        public string PCSuiteDir { get; }

        private string FilePath => AppDataDir + FileName;

        private SettingsHandler()
        {
            AppDataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PCSuite") + Path.DirectorySeparatorChar;
            PCSuiteDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "PCSuite") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(AppDataDir);
            Load();
        }

        /// <summary>
        /// An unreadable file starts an empty set; it is overwritten at the next save.
        /// </summary>
        private void Load()
        {
            if (!File.Exists(FilePath))
                return;
            try
            {
                var doc = new XmlDocument();
                doc.Load(FilePath);
                foreach (XmlNode node in doc.GetElementsByTagName(ItemStr))
                {
                    var key = node.Attributes?[KeyStr]?.Value;
                    if (key != null)
                        _Settings[key] = node.InnerText;
                }
            }
            catch (Exception)
            {
                _Settings.Clear();
            }
        }

        public void Save()
        {
            lock (_Lock)
            {
                var settings = new XmlWriterSettings { Indent = true, IndentChars = "\t" };
                using (var writer = XmlWriter.Create(FilePath, settings))
                {
                    writer.WriteStartElement(RootStr);
                    foreach (var kvp in _Settings)
                    {
                        writer.WriteStartElement(ItemStr);
                        writer.WriteAttributeString(KeyStr, kvp.Key);
                        writer.WriteString(kvp.Value);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            }
        }

        public void SetSettingsData(string key, string value)
        {
            lock (_Lock)
            {
                _Settings[key] = value ?? "";
                Save();
            }
        }

        private bool TryGet(string key, out string value)
        {
            lock (_Lock)
            {
                return _Settings.TryGetValue(key, out value);
            }
        }

        private T GetSetDefaultOnFail<T>(string key, T defaultValue, TryParse<T> parse, Func<T, string> toString)
        {
            if (TryGet(key, out var str) && parse(str, out var value))
                return value;
            SetSettingsData(key, toString(defaultValue));
            return defaultValue;
        }

        private delegate bool TryParse<T>(string s, out T value);

        public string GetSettingsDataSetDefaultOnFail(string key, string defaultValue = "")
        {
            return GetSetDefaultOnFail(key, defaultValue, (string s, out string v) => { v = s; return true; }, v => v);
        }

        public bool GetBoolSettingsDataSetDefaultOnFail(string key, bool defaultValue = false)
        {
            return GetSetDefaultOnFail(key, defaultValue, bool.TryParse, v => v.ToString());
        }

        public int GetIntSettingsDataSetDefaultOnFail(string key, int defaultValue = 0)
        {
            return GetSetDefaultOnFail(key, defaultValue,
                (string s, out int v) => int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v),
                v => v.ToString(CultureInfo.InvariantCulture));
        }

        public long GetLongSettingsDataSetDefaultOnFail(string key, long defaultValue = 0)
        {
            return GetSetDefaultOnFail(key, defaultValue,
                (string s, out long v) => long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v),
                v => v.ToString(CultureInfo.InvariantCulture));
        }

        public double GetDoubleSettingsDataSetDefaultOnFail(string key, double defaultValue = 0)
        {
            return GetSetDefaultOnFail(key, defaultValue,
                (string s, out double v) => double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v),
                v => v.ToString(CultureInfo.InvariantCulture));
        }

        public T GetEnumSettingsDataSetDefaultOnFail<T>(string key, T defaultValue) where T : struct, Enum
        {
            return GetSetDefaultOnFail(key, defaultValue,
                (string s, out T v) => Enum.TryParse(s, out v) && Enum.IsDefined(typeof(T), v), v => v.ToString());
        }

        /// <summary>
        /// The stored folder when it still exists; otherwise the user's documents folder, which is
        /// stored in its place.
        /// </summary>
        public string GetLastDirectorySetMyDocsOnFail(string key)
        {
            if (TryGet(key, out var dir) && Directory.Exists(dir))
                return dir;
            dir = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            SetSettingsData(key, dir);
            return dir;
        }

        /// <summary>
        /// Folder of the user program console's automatic logs, created when missing.
        /// </summary>
        public string GetUPConsoleOutputDir()
        {
            var dir = GetSettingsDataSetDefaultOnFail("FloatingUPConsole_OutputDirectory", PCSuiteDir + "UPConsoleOutput");
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// The auto-passwords are only what the user stored under these keys; empty when none is
        /// stored, so the password checks run as usual.
        /// </summary>
        public string TryGetAutoPassword() => TryGet("AutoPassword", out var p) ? p : "";
        public string TryGetFwAutoPassword() => TryGet("FW_AutoPassword", out var p) ? p : "";
        public string TryGetDrawAutoPassword() => TryGet("DrawControl_AutoPassword", out var p) ? p : "";

        /// <summary>
        /// Settings key of the status tools' update rate.
        /// </summary>
        public const string UpdateRate_StatusTools = "UpdateRate_StatusTools";
    }
}
