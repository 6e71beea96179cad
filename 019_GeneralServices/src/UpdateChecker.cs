/*
 * Checks a release manifest fetched over HTTP for a newer version for one client, and can open the
 * download link. CheckAsync downloads the text, and ParseAndCompare finds the client's version and
 * url by plain text search rather than a JSON parser. IsNewer then decides. A null result means no
 * update or any failure.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;

namespace GeneralServices
{
    public static class UpdateChecker
    {
        private const string ManifestUrl =
            "https://releases.example/pc-toolsets/latest.json";

        /// <summary>
        /// One client is shared by all checks; a request longer than 5 seconds fails, and
        /// CheckAsync turns that failure into null.
        /// </summary>
        private static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        public class UpdateInfo
        {
            public string NewVersion  { get; set; }
            public string DownloadUrl { get; set; }
        }

        public static async Task<UpdateInfo> CheckAsync(string currentVersion, string clientName)
        {
            try
            {
                // Parsing continues off the caller's context. The bare catch turns null arguments,
                // network errors and timeouts into a null result.
                return ParseAndCompare(await _http.GetStringAsync(ManifestUrl).ConfigureAwait(false),
                                       currentVersion, clientName);
            }
            catch { return null; }
        }

        private static UpdateInfo ParseAndCompare(string json, string currentVersion, string clientName)
        {
            // The client name is lowercased and quoted, so its manifest key must be lowercase. The
            // version and url searches begin at that match and take the next occurrences, which
            // may lie past the client's block if that block lacks them.
            string block = "\"" + clientName.ToLowerInvariant() + "\"";
            int blockStart = json.IndexOf(block, StringComparison.Ordinal);
            if (blockStart < 0) return null;

            string versionKey = "\"version\"";
            int versionKeyIdx = json.IndexOf(versionKey, blockStart, StringComparison.Ordinal);
            if (versionKeyIdx < 0) return null;
            string newVersion = ExtractJsonStringValue(json, versionKeyIdx + versionKey.Length);
            if (newVersion == null) return null;

            string urlKey = "\"url\"";
            int urlKeyIdx = json.IndexOf(urlKey, blockStart, StringComparison.Ordinal);
            if (urlKeyIdx < 0) return null;
            string downloadUrl = ExtractJsonStringValue(json, urlKeyIdx + urlKey.Length);
            if (downloadUrl == null) return null;

            return IsNewer(newVersion, currentVersion)
                ? new UpdateInfo { NewVersion = newVersion, DownloadUrl = downloadUrl }
                : null;
        }

        // Scans forward from offset for the next colon, then returns the next
        // quoted string value. Returns null if the pattern is not found.
        private static string ExtractJsonStringValue(string json, int offset)
        {
            int colon = json.IndexOf(':', offset);
            if (colon < 0) return null;

            int openQuote = json.IndexOf('"', colon + 1);
            if (openQuote < 0) return null;

            int closeQuote = json.IndexOf('"', openQuote + 1);
            if (closeQuote < 0) return null;

            return json.Substring(openQuote + 1, closeQuote - openQuote - 1);
        }

        // Compares dotted version strings numerically component by component.
        private static bool IsNewer(string remoteVersion, string currentVersion)
        {
            var remote  = remoteVersion.Split('.');
            var current = currentVersion.Split('.');
            int len = Math.Max(remote.Length, current.Length);
            for (int i = 0; i < len; i++)
            {
                // Missing or non-numeric parts count as 0. For example, 17.1 against 17.0.0 ties
                // at 17, then 1 beats 0, so it is newer; 17.0 against 17.0.0 ties throughout and
                // is not newer.
                int r = i < remote.Length  && int.TryParse(remote[i],  out int rv) ? rv : 0;
                int c = i < current.Length && int.TryParse(current[i], out int cv) ? cv : 0;
                if (r > c) return true;
                if (r < c) return false;
            }
            return false;
        }

        public static void OpenDownloadUrl(string url)
        {
            // Shell execution opens the address in its default handler; a failure to start it is
            // ignored.
            try { Process.Start(new ProcessStartInfo(url) { UseShellExecute = true }); }
            catch { }
        }
    }
}
