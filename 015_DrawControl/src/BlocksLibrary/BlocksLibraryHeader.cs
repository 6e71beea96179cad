/*
 * Parses the header comment block at the top of a blocks library file, then the C include and
 * global sections after it, and fills one header object. Every method reads from the same
 * StreamReader and advances the caller's lineNum by ref. They must therefore be called in file
 * order: ReadFromBlocksLibrary first, then ReadIncludes, then ReadGlobals where that section is
 * present. Each scan allows blank lines before its marker but throws InvalidDataException on any
 * other text. The line number reported is lineNum - 1, taken after the counter was bumped for the
 * offending line.
 */
using QualaTix;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace DrawControl.BlocksLibrary
{
    public class BlocksLibraryHeader
    {
        /// <summary>
        /// Markers are compared with trimmed lines, so leading and trailing whitespace is allowed,
        /// but case and inner spacing must match exactly.
        /// </summary>
        private const string LibraryFileHeaderMarker   = "**** Library File Header ****";
        private const string LibraryFormatVersionMarker = "** Library Format Version **";
        private const string LibraryVersionMarker       = "** Library Version **";
        private const string OwnerMarker                = "** Owner **";
        private const string LastModifiedDateMarker     = "** Last Modified Date **";
        /// <summary>
        /// Only lines between these two markers are searched for #include directives; everything
        /// else inside them is ignored.
        /// </summary>
        private const string CLibraryHeaderFilesStartMarker = "// C Library Header Files";
        private const string CLibraryHeaderFilesEndMarker   = "// End of C Library Header Files";
        /// <summary>
        /// Every non-empty line between these two markers is kept verbatim as a global.
        /// </summary>
        private const string CLibraryGlobalsStartMarker     = "// Global variables for DCC";
        private const string CLibraryGlobalsEndMarker       = "// End of global variables for DCC";

        /// <summary>
        /// Taken from the path of the stream being read, not from anything written inside the file.
        /// </summary>
        public string FileName { get; set; }
        public string FormatVersion { get; set; }
        public string Version { get; set; }
        public string Owner { get; set; }
        /// <summary>
        /// Parsed with a date-only pattern, so the time part is always midnight.
        /// </summary>
        public DateTime LastModifiedDate { get; set; }
        /// <summary>
        /// Each entry keeps its delimiters, for example "util.h" with quotes or &lt;math.h&gt; with
        /// angle brackets.
        /// </summary>
        public List<string> Includes { get; set; } = [];
        public List<string> Globals { get; set; } = [];

        /// <summary>
        /// Each helper searches forward for its own marker and allows only blank lines before it.
        /// If the fields appear in a different order, the search meets a non-blank line and throws.
        /// The steps below must therefore follow the layout of the header block.
        /// </summary>
        public void ReadFromBlocksLibrary(StreamReader reader, ref int lineNum)
        {
            // Read the file name from the StreamReader
            ReadFileName(reader);
            // Validate the opening header marker
            ValidateOpeningHeader(reader, ref lineNum);

            // Read FormatVersion
            ReadFormatVersion(reader, ref lineNum);

            // Read Version
            ReadVersion(reader, ref lineNum);

            // Read Owner
            Owner = ReadHeaderValue(reader, OwnerMarker, ref lineNum);

            // Read LastModifiedDate and validate its format
            LastModifiedDate = ReadLastModifiedDate(reader, ref lineNum);

            // Validate the closing header marker
            ValidateClosingHeader(reader, ref lineNum);
        }

        /// <summary>
        /// The cast requires a reader built on a FileStream; a reader over any other stream type
        /// throws InvalidCastException.
        /// </summary>
        private void ReadFileName(StreamReader reader)
        {
            // Extract the file name from the StreamReader's BaseStream
            var fileStream = (FileStream)reader.BaseStream;
            var fullPath = fileStream.Name;
            FileName = Path.GetFileName(fullPath);
        }

        private void ValidateOpeningHeader(StreamReader reader, ref int lineNum)
        {
            // Skip to the opening of the comment block and validate the header marker
            string? line;
            while ((line = reader.ReadLine()?.Trim()) != BlocksLibraryReader.SectionStartMarker)
            {
                lineNum++;
                if (line == null || !string.IsNullOrWhiteSpace(line))
                {
                    // Throw an exception if there are any non-whitespace characters before the comment block opening, or if the file ends first
                    throw new InvalidDataException(Local.Format(Local.BlocksLibraryHeader_InvalidLibraryFileFormat, BlocksLibraryReader.SectionStartMarker, lineNum - 1));
                }
            }
            lineNum++; // Skip the opening of the comment block
            line = reader.ReadLine()?.Trim(); // Read the next line for validation
            lineNum++;
            if (line != LibraryFileHeaderMarker)
            {
                throw new InvalidDataException(Local.Format(Local.BlocksLibraryHeader_InvalidLibraryFileFormat, LibraryFileHeaderMarker, lineNum - 1));
            }
        }

        private void ReadFormatVersion(StreamReader reader, ref int lineNum)
        {
            // Read the FormatVersion and validate its format
            FormatVersion = ReadHeaderValue(reader, LibraryFormatVersionMarker, ref lineNum);
            // For example "1.2" passes, while "1", "1.2.3", "a.2" and "-1.2" are rejected before
            // any Version object is built.
            if (FormatVersion == null || !IsValidVersionFormat(FormatVersion))
            {
                throw new InvalidDataException(Local.Format(Local.BlocksLibraryHeader_InvalidFormatForLibraryFormatVersion, lineNum - 1));
            }

            // Validate if FormatVersion matches the specified value
            var actualFormatVersion = new Version(FormatVersion);
            // Both parts are parsed as integers, so "1.005" and "1.5" both give major 1 and minor
            // 5 and compare equal.
            if (actualFormatVersion != Models.BlocksExplorerM.FileFormatVersion)
            {
                // D3 pads the minor part to three digits for the message, so major 1 with minor 5
                // is shown as "1.005".
                var expected = $"{Models.BlocksExplorerM.FileFormatVersion.Major}.{Models.BlocksExplorerM.FileFormatVersion.Minor:D3}";
                var found = $"{actualFormatVersion.Major}.{actualFormatVersion.Minor:D3}";
                throw new InvalidDataException(
                    Local.Format(Local.BlocksLibraryHeader_FormatVersionNotValid, found, expected));
            }
        }

        private void ReadVersion(StreamReader reader, ref int lineNum)
        {
            // Read the Version and validate its format
            Version = ReadHeaderValue(reader, LibraryVersionMarker, ref lineNum);
            if (Version == null || !IsValidVersionFormat(Version))
            {
                throw new InvalidDataException(Local.Format(Local.BlocksLibraryHeader_InvalidFormatForLibraryVersion, lineNum - 1));
            }
        }

        private string? ReadHeaderValue(StreamReader reader, string marker, ref int lineNum)
        {
            // Skip to the marker line and return the next line as the value
            string? line;
            // Blank lines are allowed between the previous value and the marker. The value is the
            // line right after the marker, trimmed, or null if the file ends there.
            while ((line = reader.ReadLine()?.Trim()) != marker)
            {
                lineNum++;
                if (line == null || !string.IsNullOrWhiteSpace(line))
                {
                    throw new InvalidDataException(Local.Format(Local.BlocksLibraryHeader_InvalidLibraryFileFormat, marker, lineNum - 1));
                }
            }
            // Counts the marker line and the value line in one step.
            lineNum += 2; // Skip the marker line and read the next line
            return reader.ReadLine()?.Trim();
        }

        private DateTime ReadLastModifiedDate(StreamReader reader, ref int lineNum)
        {
            // Skip to the LastModifiedDate marker line and read the next line
            string? line;
            while ((line = reader.ReadLine()?.Trim()) != LastModifiedDateMarker)
            {
                lineNum++;
                if (line == null || !string.IsNullOrWhiteSpace(line))
                {
                    throw new InvalidDataException(Local.Format(Local.BlocksLibraryHeader_InvalidLibraryFileFormat, LastModifiedDateMarker, lineNum - 1));
                }
            }
            lineNum++;
            line = reader.ReadLine()?.Trim(); // Read the date line
            // Parsing is exact and culture-invariant: two-digit day, two-digit month, four-digit
            // year, with slashes between. A day without its leading zero fails. A month-first date
            // whose first two parts are both 12 or less is silently read as day-first.
            lineNum++;

            // Parse the date using DateTime.TryParseExact
            if (DateTime.TryParseExact(line, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
            {
                return date;
            }
            else
            {
                throw new InvalidDataException(Local.Format(Local.BlocksLibraryHeader_InvalidDateFormat, lineNum - 1));
            }
        }

        /// <summary>
        /// Requires exactly two dot-separated parts, each a non-negative integer.
        /// </summary>
        private bool IsValidVersionFormat(string version)
        {
            var versionParts = version.Split('.');
            if (versionParts.Length != 2)
            {
                return false;
            }
            foreach (var part in versionParts)
            {
                if (!int.TryParse(part, out int numPart) || numPart < 0)
                {
                    return false;
                }
            }
            return true;
        }

        private void ValidateClosingHeader(StreamReader reader, ref int lineNum)
        {
            // Skip all lines until the closing comment block marker is found
            string? line;
            while ((line = reader.ReadLine()?.Trim()) != BlocksLibraryReader.SectionEndMarker && line != null)
            {
                lineNum++;
            }
            lineNum++; // Skip the closing comment block marker
        }
        public void ReadIncludes(StreamReader reader, ref int lineNum)
        {
            // Move through the stream until reaching the start of the include section
            string? line;
            // Same scan rule as the header fields: blank lines are skipped, and the first
            // non-blank line must be the start marker.
            while ((line = reader.ReadLine()?.Trim()) != CLibraryHeaderFilesStartMarker)
            {
                lineNum++;

                // If the line is not empty and does not match the start marker, throw an exception
                if (!string.IsNullOrWhiteSpace(line))
                {
                    throw new InvalidDataException(Local.Format(Local.BlocksLibraryHeader_InvalidLibraryFileFormat, CLibraryHeaderFilesStartMarker, lineNum - 1));
                }

                // If we have reached the end of the stream without finding the start marker
                if (line == null)
                {
                    // IsNullOrWhiteSpace(null) is true, so end of file passes the check above and
                    // reaches here. A missing include section is allowed and leaves Includes
                    // unchanged.
                    return;
                }
            }

            // Skip the start marker line
            lineNum++;

            // Read the lines within the section until the end marker is found
            while ((line = reader.ReadLine()?.Trim()) != CLibraryHeaderFilesEndMarker)
            {
                // The stream ended before the end marker
                if (line == null)
                {
                    // Once the start marker is found, the end marker is mandatory; running out of
                    // file throws with both markers named.
                    throw new InvalidDataException(Local.Format(Local.BlocksLibraryHeader_InvalidLibraryFileFormatTerminated, CLibraryHeaderFilesStartMarker, CLibraryHeaderFilesEndMarker));
                }

                // Increment line number for each line read
                lineNum++;

                // Process the line if it's not null or empty
                if (!string.IsNullOrEmpty(line))
                {
                    // Use a regular expression to extract the file name from the #include directives
                    var match = Regex.Match(line, @"#include\s+([""<][^""]+[>""])");
                    // Group 1 keeps the delimiters, so #include "util.h" adds "util.h" with its
                    // quotes. Lines with no match, such as other comments, are dropped.
                    if (match.Success)
                    {
                        string fileName = match.Groups[1].Value;
                        Includes.Add(fileName);
                    }
                }
            }

            // Skip the end marker line
            lineNum++;
        }
        /// <summary>
        /// Uses the same scan rules as ReadIncludes, but any non-empty trimmed line inside the
        /// section is kept, comment lines included.
        /// </summary>
        public void ReadGlobals(StreamReader reader, ref int lineNum)
        {
            // Move through the stream until reaching the start of the global section
            string? line;
            while ((line = reader.ReadLine()?.Trim()) != CLibraryGlobalsStartMarker)
            {
                lineNum++;

                // If the line is not empty and does not match the start marker, throw an exception
                if (!string.IsNullOrWhiteSpace(line))
                {
                    throw new InvalidDataException(Local.Format(Local.BlocksLibraryHeader_InvalidLibraryFileFormat, CLibraryGlobalsStartMarker, lineNum - 1));
                }

                // If we have reached the end of the stream without finding the start marker
                if (line == null)
                {
                    // A missing globals section is allowed at end of file and leaves Globals
                    // unchanged.
                    return;
                }
            }

            // Skip the start marker line
            lineNum++;

            // Read the lines within the section until the end marker is found
            while ((line = reader.ReadLine()?.Trim()) != CLibraryGlobalsEndMarker)
            {
                // The stream ended before the end marker
                if (line == null)
                {
                    throw new InvalidDataException(Local.Format(Local.BlocksLibraryHeader_InvalidLibraryFileFormatTerminated, CLibraryGlobalsStartMarker, CLibraryGlobalsEndMarker));
                }

                // Increment line number for each line read
                lineNum++;

                // Process the line if it's not null or empty
                if (!string.IsNullOrEmpty(line))
                {
                    // Lines are stored as read, in file order, with no parsing.
                    Globals.Add(line);
                }
            }

            // Skip the end marker line
            lineNum++;
        }
    }
}
