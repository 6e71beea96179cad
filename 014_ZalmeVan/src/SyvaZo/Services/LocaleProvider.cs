/*
 * The library's own texts by key, from the '$' lines of the parameter database file
 * ("$key<TAB>text"). An unknown key is returned as it is.
 */
using System.Collections.Generic;

namespace SyvaZo.Services
{
    public class LocaleProvider
    {
        public static LocaleProvider Instance { get; } = new LocaleProvider();

        private Dictionary<string, string> _Texts;

        /// <summary>The UI language; the database holds one language.</summary>
        public string Locale { get; set; } = "en";

        public string Unresolved => GetString(nameof(Unresolved));

        public string GetString(string key)
        {
            _Texts ??= ParamInfo.ParametersInfoDB.ReadTexts();
            return key != null && _Texts.TryGetValue(key, out var t) ? t : key;
        }
    }
}
