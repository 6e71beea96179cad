/*
 * Data model for the application notes manifest, read by Newtonsoft.Json through the JsonProperty
 * names. It holds a version stamp and base URL, then keyed window entries, each with a folder and
 * file lists for EN and CH.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace GeneralServices.ApplicationNotes
{
    public class ApplicationNotesManifest
    {
        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("generated")]
        public string Generated { get; set; }

        [JsonProperty("baseUrl")]
        public string BaseUrl { get; set; }

        /// <summary>
        /// Newtonsoft.Json leaves this null when the manifest has no windows object, so it must be
        /// checked before indexing.
        /// </summary>
        [JsonProperty("windows")]
        public Dictionary<string, WindowData> Windows { get; set; }
    }

    public class WindowData
    {
        [JsonProperty("folder")]
        public string Folder { get; set; }

        [JsonProperty("files")]
        public LanguageFiles Files { get; set; }
    }

    public class LanguageFiles
    {
        [JsonProperty("EN")]
        public List<ApplicationNoteFile> EN { get; set; }

        [JsonProperty("CH")]
        public List<ApplicationNoteFile> CH { get; set; }
    }

    public class ApplicationNoteFile
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("size")]
        public long Size { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("modified")]
        public string Modified { get; set; }

        // Display name without extension and prefix
        public string DisplayName
        {
            get
            {
                // Null or empty names are returned unchanged. The .pdf extension is removed
                // case-insensitively and dashes become spaces, so Setup-Guide.pdf shows as Setup
                // Guide.
                if (string.IsNullOrEmpty(Name)) return Name;
                string name = Name;
                if (name.EndsWith(".pdf", System.StringComparison.OrdinalIgnoreCase))
                    name = name.Substring(0, name.Length - 4);
                // Strip common prefixes
                if (name.StartsWith("Cynevex-AN-", System.StringComparison.OrdinalIgnoreCase))
                    name = name.Substring(9);
                else if (name.StartsWith("Cynevex-", System.StringComparison.OrdinalIgnoreCase))
                    name = name.Substring(6);
                name = name.Replace("-", " ");
                return name;
            }
        }

        // Formatted file size
        public string DisplaySize
        {
            get
            {
                // Steps are 1024 and sizes show one decimal in the current culture: 1023 shows
                // 1023 B, 1536 shows 1.5 KB, and 5242880 shows 5.0 MB.
                if (Size < 1024) return $"{Size} B";
                if (Size < 1024 * 1024) return $"{Size / 1024.0:F1} KB";
                return $"{Size / (1024.0 * 1024.0):F1} MB";
            }
        }
    }
}
