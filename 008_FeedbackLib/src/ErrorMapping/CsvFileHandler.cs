/*
 * Writes and reads the error-mapping CSV: a header with version, MappingType and MapStartIndex,
 * then one "Encoder_n" section per encoder, whose key/value content Encoder writes and parses
 * itself, then a MapTable section. The table spans up to three encoder axes. Values keep the
 * firmware's linear order, index = z*plane + col*enc0Len + row, while the CSV prints each plane
 * with encoder 1 as rows and encoder 2 as columns, and separates planes with blank lines.
 * ReadFromFile reverses this layout, fills the encoders and UI fields, and returns the values in
 * linear order as one comma-separated string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Controls;

namespace FeedbackLib.ErrorMapping
{
    public static class CsvFileHandler
    {
        private const string Version = "1";
        private const string Key_MapStartIndex = "MapStartIndex";

        /// <summary>
        /// Removes trailing commas and spaces, e.g. "1,2,, " becomes "1,2", so rows padded with
        /// empty cells parse like unpadded ones. The same instance is returned when nothing was
        /// removed.
        /// </summary>
        private static string StripTrailingCommas(string line)
        {
            int end = line.Length;
            while (end > 0 && (line[end - 1] == ',' || line[end - 1] == ' '))
                end--;
            return end != line.Length ? line.Substring(0, end) : line;
        }

        public static void SaveToFile(string filePath, string mappingType, int mapStartIndex,
            List<Encoder> encoders, int numEncoders, TableCore tableCore)
        {
            int enc0Len = encoders[0].TableLength;
            // Absent encoders count as length 1, so the product and the loops still work; e.g. two
            // encoders of 10 and 5 give 50 values in one plane.
            int enc1Len = numEncoders >= 2 ? encoders[1].TableLength : 1;
            int enc2Len = numEncoders >= 3 ? encoders[2].TableLength : 1;
            int mapTableCount = enc0Len * enc1Len * enc2Len;

            // Takes the slice of the shared table that starts at mapStartIndex and covers the
            // whole map.
            List<TableValue> allValues = tableCore.GetValuesRange(mapStartIndex, mapTableCount);

            using (StreamWriter sw = new StreamWriter(filePath))
            {
                // Header
                sw.WriteLine("ErrorMapping," + Version);
                sw.WriteLine("MappingType," + mappingType);
                sw.WriteLine($"{Key_MapStartIndex},{mapStartIndex}");
                sw.WriteLine();

                // Encoder sections
                for (int i = 0; i < numEncoders; i++)
                {
                    sw.WriteLine($"Encoder_{i + 1}");
                    encoders[i].WriteEncoderDataCsv(sw);
                    sw.WriteLine();
                }

                // MapTable section
                sw.WriteLine("MapTable");

                // Example with enc0Len 3 and enc1Len 2: row 1, column 1 of plane 0 comes from
                // index 0*6 + 1*3 + 1 = 4, so adjacent CSV columns are enc0Len apart in the linear
                // list.
                int plane = enc0Len * enc1Len;
                for (int z = 0; z < enc2Len; z++)
                {
                    // The reader counts each blank line in the table as the start of the next
                    // plane.
                    if (z > 0)
                        sw.WriteLine();

                    for (int row = 0; row < enc0Len; row++)
                    {
                        for (int col = 0; col < enc1Len; col++)
                        {
                            if (col > 0)
                                sw.Write(',');
                            sw.Write(allValues[z * plane + col * enc0Len + row].Value);
                        }
                        sw.WriteLine();
                    }
                }
            }
        }

        /// <summary>
        /// Reads a CSV error map file. Populates encoders, mapTypeCbox, and startIndex directly.
        /// Returns the map values as a comma-separated string, or null on failure.
        /// </summary>
        public static string ReadFromFile(string filePath, List<Encoder> encoders, ComboBox mapTypeCbox, PCSuiteCommons.CustomControls.SmartIntTextBox startIndex)
        {
            // A missing or unreadable file throws here; only an empty file or a wrong header
            // returns null.
            string[] lines = File.ReadAllLines(filePath);
            if (lines.Length == 0)
                return null;

            // Parse line 0: "ErrorMapping,<version>"
            string[] header = StripTrailingCommas(lines[0]).Split(',');
            // Only the tag is checked; the version number is not compared.
            if (header.Length < 2 || header[0].Trim() != "ErrorMapping")
                return null;

            // Parse sections
            string mappingType = null;
            int mapStartIndex = 0;
            Dictionary<int, Dictionary<string, string>> encoderData = new Dictionary<int, Dictionary<string, string>>();
            List<string> mapTableLines = new List<string>();

            bool inMapTable = false;
            int currentEncoder = -1;
            Dictionary<string, string> currentSection = null;

            for (int i = 1; i < lines.Length; i++)
            {
                // Because the line is trimmed and stripped first, a table row of only empty cells
                // becomes empty and later counts as a plane separator.
                string line = StripTrailingCommas(lines[i].Trim());

                // Once MapTable is seen, every later line, blank or not, is kept as table data.
                if (inMapTable)
                {
                    // Preserve line (empty = plane separator)
                    mapTableLines.Add(line);
                    continue;
                }

                if (line == "MapTable")
                {
                    inMapTable = true;
                    continue;
                }

                // Empty line resets context but doesn't start a new section
                if (string.IsNullOrEmpty(line))
                {
                    // A blank line ends the current encoder section, so keys after it are read as
                    // top-level keys.
                    currentEncoder = -1;
                    currentSection = null;
                    continue;
                }

                // Section header?
                int encNum;
                // E.g. "Encoder_2" gives 2; a repeated number replaces the earlier section.
                if (line.StartsWith("Encoder_") && line.Length > "Encoder_".Length
                    && int.TryParse(line.Substring("Encoder_".Length), out encNum))
                {
                    currentEncoder = encNum;
                    currentSection = new Dictionary<string, string>();
                    encoderData[currentEncoder] = currentSection;
                    continue;
                }

                // Key,Value pair
                int commaIdx = line.IndexOf(',');
                if (commaIdx > 0)
                {
                    string key = line.Substring(0, commaIdx).Trim();
                    string val = line.Substring(commaIdx + 1).Trim();

                    // Encoder numbers of 0 or less fall through to the top-level keys; inside a
                    // section, a repeated key keeps its last value.
                    if (currentEncoder > 0 && currentSection != null)
                    {
                        currentSection[key] = val;
                    }
                    else
                    {
                        switch (key)
                        {
                            case "MappingType":
                                mappingType = val;
                                break;
                            case Key_MapStartIndex:
                                // A non-numeric start index throws and leaves this method.
                                mapStartIndex = int.Parse(val);
                                break;
                        }
                    }
                }
            }

            // Apply encoder data
            foreach (KeyValuePair<int, Dictionary<string, string>> kvp in encoderData)
            {
                // Encoder_1 maps to encoders[0]; sections numbered beyond the list are ignored.
                int idx = kvp.Key - 1;
                if (idx >= 0 && idx < encoders.Count)
                    encoders[idx].ReadEncoderDataCsv(kvp.Value);
            }

            // Set UI fields
            startIndex.Value = mapStartIndex;
            if (mappingType != null)
                XmlFileHandler.SetComboIndexByText(mapTypeCbox, mappingType);

            // Parse MapTable values (CSV = native firmware order)
            int enc0Len = encoders[0].TableLength;
            // The number of dimensions comes from how many Encoder sections the file had, which
            // matches the numEncoders sections SaveToFile wrote.
            int enc1Len = encoderData.Count >= 2 ? encoders[1].TableLength : 1;
            int enc2Len = encoderData.Count >= 3 ? encoders[2].TableLength : 1;
            int plane = enc0Len * enc1Len;
            int totalCount = plane * enc2Len;
            int[] values = new int[totalCount];

            int planeIdx = 0, rowIdx = 0;
            // Each non-blank line fills one row of the current plane. Columns beyond enc1Len are
            // ignored, and cells the file leaves out stay 0.
            foreach (string raw in mapTableLines)
            {
                string line = StripTrailingCommas(raw);
                if (string.IsNullOrWhiteSpace(line))
                {
                    planeIdx++;
                    rowIdx = 0;
                    continue;
                }

                string[] cols = line.Split(',');
                for (int c = 0; c < cols.Length && c < enc1Len; c++)
                    values[planeIdx * plane + c * enc0Len + rowIdx] = int.Parse(cols[c].Trim());
                rowIdx++;
            }

            // Joins the values in linear order, e.g. {1, 2, 3} becomes "1,2,3".
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < totalCount; i++)
            {
                if (i > 0) sb.Append(',');
                sb.Append(values[i]);
            }
            return sb.ToString();
        }
    }
}
