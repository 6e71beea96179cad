/*
 * Opens a library file as UTF-8 and reads its sections in a fixed order into a new LibraryData:
 * the header block, the C includes, the dummy global variables section (skipped), then the block
 * definitions. One StreamReader and one lineNum counter pass through every section reader. Each
 * section therefore starts where the previous one stopped, and errors report positions within the
 * file.
 */
using DrawControl.Blocks;
using QualaTix;
using System;
using System.IO;
using System.Text;

namespace DrawControl.BlocksLibrary
{
    public class BlocksLibraryReader
    {
        /// <summary>
        /// Public so the header reader can find the bounds of its comment block with the same
        /// markers.
        /// </summary>
        public const string SectionStartMarker                          = "/*";
        public const string SectionEndMarker                            = "*/";
        /// <summary>
        /// The content of the section bounded by these markers is discarded while reading.
        /// </summary>
        private const string GlobalVariablesDefinitionsStartMarker      = "// Dummy Global Variables";
        private const string GlobalVariablesDefinitionsEndMarker        = "// End of Dummy Global Variables";

        public static LibraryData ReadBlocksLibraryFile(string filePath, bool isUserDefined)
        {
            int lineNum = 1; // Initialize at zero, *Before* the incrementation at the first line
            var library = new LibraryData();

            using (var reader = new StreamReader(filePath, Encoding.UTF8))
            {
                // 1.Read the Header Section
                library.LibraryHeader.ReadFromBlocksLibrary(reader, ref lineNum);

                // 2. Read the Header Includes Section
                library.LibraryHeader.ReadIncludes(reader, ref lineNum);

                // 3. Skip the Global Variables Definitions Section
                SkipSectionAfterHeader(reader, GlobalVariablesDefinitionsStartMarker, GlobalVariablesDefinitionsEndMarker, ref lineNum);

                // 4. Read Blocks Definitions
                library.BlocksDefinitions.ReadFromBlocksLibrary(reader, ref lineNum, Path.GetFileName(filePath), isUserDefined);

                reader.Close();
            }

            return library;
        }


        /// <summary>
        /// An absent section is allowed when only blank lines remain before end of file; any other
        /// text before the start marker throws. Lines inside the section are discarded without
        /// inspection.
        /// </summary>
        private static void SkipSectionAfterHeader(StreamReader reader, string startMarker, string endMarker, ref int lineNum)
        {
            // Move through the stream until reaching the start of the section
            string? line;
            while ((line = reader.ReadLine()?.Trim()) != startMarker) // Will exit function if line == null (END OF FILE)
            {
                lineNum++;
                if (!string.IsNullOrWhiteSpace(line))
                {
                    throw new InvalidDataException(Local.Format(Local.BlocksLibraryHeader_InvalidLibraryFileFormatWithMarker, startMarker, lineNum - 1));
                }
                if (line == null)
                {
                    return;
                }
            }
            // Counts the start marker line, which the loop above read but did not count on exit.
            lineNum++; // Skip the start marker line

            // Skip lines within the section until reaching the end marker
            while ((line = reader.ReadLine()?.Trim()) != endMarker)
            {
                if (line == null)
                {
                    throw new InvalidDataException(Local.Format(Local.BlocksLibraryHeader_InvalidLibraryFileFormatTerminated, startMarker, endMarker));
                }
                lineNum++;
            }
            lineNum++; // Skip the end marker line
        }
    }
}
