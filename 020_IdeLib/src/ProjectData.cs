/*
 * Holds one project's settings and session state. Name, path and directory are fixed at
 * construction, while the open files, active file, zoom, language and autocomplete flags and the
 * watch ID lists are filled in and read back by callers.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace IdeLib
{
    public class ProjectData
    {
        public string Name { get; }
        public string FilePath { get; }
        public string Directory { get; }
        /// <summary>
        /// Not initialised, so it is null until a caller assigns it; TextZoom likewise starts at 0.
        /// </summary>
        public List<string> OpenFiles { get; set; }
        public string ActiveFile { get; set; }
        public List<FileData> FilesList { get; } = new List<FileData>();
        public int TextZoom { get; set; }

        public bool AllowRedefinition { get; set; }
        public bool AllowLowLevel { get; set; }

        public bool AutocompleteEnabled { get; set; } = true;
        public bool ExtendedAutocompleteInfo { get; set; } = true;
        public bool WarnOnAllocatedDefinevarUse { get; set; } = true; //use of uninitialized defined variables

        public List<List<string>> UserWatchIDs { get; } = new List<List<string>>();

        public ProjectData(String name, String filePath)
        {
            this.Name = name;
            this.FilePath = filePath;
            // Derived once from filePath, so C:\work\demo.prj gives C:\work; it cannot drift
            // because FilePath is read-only.
            Directory = System.IO.Path.GetDirectoryName(filePath);
        }
    }
}
