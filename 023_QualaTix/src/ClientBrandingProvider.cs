/*
 * Locates per-language branding assets under a ClientBranding folder beside the given base path
 * and reads prefixed settings from its configuration file. Initialize must run first. It records
 * the branding folder only when both the folder and branding.cfg exist, sets Language, and writes
 * the missing-icon placeholder. The public resolvers all go through TryResolvePath, which tries
 * the active language folder and then the default-language folder. It returns null when branding
 * is inactive or no file matches. GetBrandingValues rereads the configuration file on each call.
 */
using System.IO;
using System;
using System.Collections.Generic;

namespace QualaTix {

    /// <summary>
    /// Lightweight resolver for client-specific branding assets (menu icons, wnd icons, colours).
    /// 
    /// Branding assets live under <c>PCSuiteData/ClientBranding/{lang}/...</c>.
    /// Callers should check <see cref="HasClientBranding"/> before doing heavy work; when false
    /// every resolver method returns null without any file I/O.
    /// </summary>
    public static class ClientBrandingProvider {

        // --- State ---

        static string _BrandingPath;

        const string BrandingFolder = "ClientBranding";
        const string BrandingFile = "branding.cfg";
        /// <summary>
        /// These are subfolders inside each language folder; images from TryGetImagePath sit
        /// directly in the language folder instead.
        /// </summary>
        const string MenuIconsDir = "MenuIcons";
        const string WndIconsDir = "WndIcons";
        const string AppIconsDir = "AppIcons";

        /// <summary>True when a ClientBranding folder exists on disk.</summary>
        public static bool HasClientBranding { get { return _BrandingPath != null; } }

        /// <summary>Active language code (defaults to DefaultLang on Initialize when branding is found).</summary>
        public static string Language { get; set; }

        /// <summary>
        /// File URI of a 40×40 red-X SVG that can serve as a fallback when a branding
        /// icon path cannot be resolved.
        /// </summary>
        public static Uri MissingIconUri { get; private set; }


        /// <summary>
        /// Read through LocalizedToolDataProvider on every access, so the fallback language is
        /// whatever that provider reports at call time.
        /// </summary>
        static string DefaultLang { get { return LocalizedToolDataProvider.DefaultLang; } }


        // --- Initialization ---

        public static void Initialize(string basePath) {
            var brandingPath = Path.Combine(basePath, "PCSuiteData", BrandingFolder);
            // Both the folder and branding.cfg are required; a folder without the file leaves
            // branding inactive, so every resolver returns null.
            if (Directory.Exists(brandingPath) && File.Exists(Path.Combine(brandingPath, BrandingFile))) {
                _BrandingPath = brandingPath;
                // A Language set before Initialize is kept; it is filled with DefaultLang only
                // when still null, and stays null when no branding is found.
                if (Language == null)
                    Language = DefaultLang;
            }

            // Runs whether or not branding was found, so MissingIconUri is set in either case.
            CreateMissingIconPlaceholder();
        }


        static void CreateMissingIconPlaceholder() {
            // The temp-folder file has a fixed name, so each call overwrites the same file.
            var path = Path.Combine(Path.GetTempPath(), "pcsuite_missing_icon.svg");
            File.WriteAllText(path, @"<svg xmlns=""http://www.w3.org/2000/svg"" viewBox=""0 0 40 40""><line x1=""8"" y1=""8"" x2=""32"" y2=""32"" stroke=""#CC0000"" stroke-width=""4""/><line x1=""32"" y1=""8"" x2=""8"" y2=""32"" stroke=""#CC0000"" stroke-width=""4""/></svg>");
            MissingIconUri = new Uri(path, UriKind.Absolute);
        }


        // --- Branding file parsing ---

        /// <summary>
        /// Reads branding.cfg and returns all key/value pairs whose key starts with
        /// <paramref name="keyPrefix"/>, case-insensitively. The full key is used as the
        /// dictionary key.
        /// Returns an empty dictionary when branding is inactive.
        /// </summary>
        public static Dictionary<string, string> GetBrandingValues(string keyPrefix) {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (_BrandingPath == null)
                return result;

            var cfgPath = Path.Combine(_BrandingPath, BrandingFile);
            if (!File.Exists(cfgPath))
                return result;

            // Lines are trimmed, and blank lines, lines starting with '#' and lines without '='
            // are skipped. The split is at the first '=', so values may contain further '='
            // characters.
            foreach (var rawLine in File.ReadAllLines(cfgPath)) {
                var line = rawLine.Trim();
                if (line.Length == 0 || line[0] == '#') continue;

                var sep = line.IndexOf('=');
                if (sep < 0) continue;

                var key = line.Substring(0, sep).Trim();
                // Example: with prefix "color." the line "Color.Menu = #FFF" yields key
                // "Color.Menu" and value "#FFF"; an empty prefix matches every key. A repeated key
                // keeps the value from its last line.
                if (key.StartsWith(keyPrefix, StringComparison.OrdinalIgnoreCase)) {
                    result[key] = line.Substring(sep + 1).Trim();
                }
            }

            return result;
        }


        // --- Asset resolvers ---

        /// <summary>
        /// Returns a <see cref="Uri"/> for a branded menu icon SVG, or null when absent.
        /// Falls back to default-language folder when not found in <see cref="Language"/>.
        /// </summary>
        /// <param name="iconName">Icon name without extension, e.g. "Flash_plugin".</param>
        public static Uri TryGetMenuIconUri(string iconName) {
            return TryResolveFile(MenuIconsDir, iconName + ".svg");
        }

        /// <summary>
        /// Returns a <see cref="Uri"/> for a branded window icon PNG, or null when absent.
        /// Falls back to default-language folder when not found in <see cref="Language"/>.
        /// </summary>
        /// <param name="iconName">Icon name without extension, e.g. "de_DE_win7".</param>
        public static Uri TryGetWndIconUri(string iconName) {
            return TryResolveFile(WndIconsDir, iconName + ".png");
        }

        /// <summary>
        /// Returns the absolute path to a branded application icon (.ico) from AppIcons/,
        /// or null when absent. Falls back to default-language folder when needed.
        /// </summary>
        public static string TryGetAppIconPath(string iconFileName) {
            return TryResolvePath(AppIconsDir, iconFileName);
        }

        /// <summary>
        /// Returns the absolute path of a branded graphics file from the language root
        /// (e.g. SplashScreen.png, default.png), or null when absent. No subfolder.
        /// </summary>
        public static string TryGetImagePath(string imageFileName) {
            return TryResolvePath(null, imageFileName);
        }


        // --- Private helpers ---

        static Uri TryResolveFile(string subDir, string fileName) {
            var path = TryResolvePath(subDir, fileName);
            return path == null ? null : new Uri(path, UriKind.Absolute);
        }


        static string TryResolvePath(string subDir, string fileName) {
            if (_BrandingPath == null || Language == null)
                return null;

            // Example: Language "fr_FR", subDir "MenuIcons" and fileName "Flash_plugin.svg" give
            // {branding}/fr_FR/MenuIcons/Flash_plugin.svg. If that file is absent, the same
            // relative path under the default-language folder is tried.
            var primary = BuildPath(Language, subDir, fileName);
            if (File.Exists(primary)) return primary;

            // The case-insensitive check avoids probing the same folder twice when the active
            // language already is the default.
            if (!string.Equals(Language, DefaultLang, StringComparison.OrdinalIgnoreCase)) {
                var fallback = BuildPath(DefaultLang, subDir, fileName);
                if (File.Exists(fallback)) return fallback;
            }

            return null;
        }


        static string BuildPath(string language, string subDir, string fileName) {
            // A null subDir, passed only by TryGetImagePath, drops the subfolder segment from the
            // path.
            return subDir == null
                ? Path.Combine(_BrandingPath, language, fileName)
                : Path.Combine(_BrandingPath, language, subDir, fileName);
        }
    }
}
