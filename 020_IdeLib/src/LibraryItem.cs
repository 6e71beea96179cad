/*
 * Represents one selectable entry in the library picker: a header file, optionally paired with a
 * script file, together with a display name, a description read from the file's leading comment
 * lines, and a dependency note. LibraryFiles uses the two-argument constructor for definition
 * headers and the three-argument one for header/script pairs. GetSelectedFiles yields the paths to
 * copy while the entry is checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace IdeLib
{
    public class LibraryItem
    {
        public string DisplayName { get; }
        public string PupFile { get; }
        public string PuhFile { get; }
        public string Description { get; }
        public string Dependencies { get; }
        /// <summary>
        /// Bound two-way to the entry's checkbox.
        /// </summary>
        public bool Selected { get; set; }

        internal LibraryItem(string puhFile, bool isUser)
        {
            PuhFile = puhFile;
            DisplayName = FormatDisplayName(puhFile, isUser);
            Description = ReadDescription(puhFile);
        }
        internal LibraryItem(string puhFile, string pupFile, bool isUser)
        {
            PuhFile = puhFile;
            PupFile = pupFile;
            DisplayName = FormatDisplayName(puhFile, isUser);
            // Pairs take their description from the script file, while single headers take it from
            // the header file.
            Description = ReadDescription(pupFile);

            switch (Path.GetFileNameWithoutExtension(puhFile))
            {
                case "uplUtility":
                    Dependencies = "Also select: 'GeneralConstants'";
                    break;
                case "uplMotions":
                    Dependencies = "Also select: 'GeneralConstants', 'Utility'";
                    break;
                default:
                    Dependencies = "No dependencies";
                    break;
            }
        }

        /// <summary>
        /// Returns an empty list while the entry is unchecked; otherwise it returns the script
        /// (when present) before the header.
        /// </summary>
        internal List<string> GetSelectedFiles()
        {
            var list = new List<string>();
            if (!Selected) {return list;}
            if (!string.IsNullOrEmpty(PupFile))
            {
                list.Add(PupFile);
            }
            list.Add(PuhFile);
            return list;
        }

        private static string FormatDisplayName(string puhFile, bool isUser)
        {
            // Always strips DefPrefix's length. Both prefixes are three characters long, so
            // 'uplMotions.puh2' shows as 'Motions'.
            return Path.GetFileNameWithoutExtension(puhFile).Remove(0, LibraryFiles.DefPrefix.Length) + (isUser ? " (user)" : "");
        }

        private static string ReadDescription(string puhFile)
        {
            try
            {
                // Collects the run of lines starting with '//' at the top of the file, stops at
                // the first other line, and removes the marker and surrounding whitespace. A file
                // without such lines gets a placeholder, and a read error becomes the description
                // text.
                string[] allLines = File.ReadAllLines(puhFile);

                var sb = new StringBuilder();
                foreach (var s in allLines)
                {
                    if (!s.StartsWith("//"))
                    {
                        break;
                    }
                    _ = sb.AppendLine(s.Remove(0, "//".Length).Trim());
                }
                return sb.Length == 0 ? "Missing description!" : sb.ToString();
            }
            catch (Exception e)
            {
                return "Error: " + e.Message;
            }
        }
    }
}
