/*
 * Links low-level carets to high-level source lines in both directions. It also holds the
 * binary-to-ASCII caret map, which CompilationResult fills after building the binary body. While
 * that map is empty, lookups work in ASCII carets; once it is filled, they convert through it.
 * File names are stored lowercased, and each lookup lowercases its argument to match.
 */
using System.Collections.Generic;
using System.Linq;

using UPLCompiler.Preprocess;
using UPLCompiler.Preprocess.ProjectHierarchy;
using UPLCompiler.Preprocess.Tables;
using UPLCompiler.Preprocess.Tables.FinalTable;

namespace UPLCompiler
{
    public class DebugInfo
    {
        /// <summary>
        /// File name, then high-level line, then the first low-level caret recorded for that line.
        /// </summary>
        internal Dictionary<string, Dictionary<int, int>> FileNameToLineToLowLevelCaret { get; } = new Dictionary<string, Dictionary<int, int>>();
        internal Dictionary<int, DebugLine> LowLevelCaretToLineData { get; } = new Dictionary<int, DebugLine>();
        internal FinalLinkingTable FinalTasksTable { get; }
        internal FinalLinkingTable FinalFuncsTable { get; }
        /// <summary>
        /// Binary line start to ASCII line start; it stays empty until BuildBinaryLowLevelCode
        /// runs.
        /// </summary>
        public Dictionary<int, int> BinaryToAsciiCaret { get; } = new Dictionary<int, int>();
        private int LastLowLevelCodeCaret { get; }

        internal DebugInfo(Preprocessor preprocessor, Dictionary<int, int> lowLevelCharToHighLevelLine)
        {
            FinalTasksTable = preprocessor.FinalTasksTable;
            FinalFuncsTable = preprocessor.FinalFuncsTable;

            foreach (KeyValuePair<int, int> kvp in lowLevelCharToHighLevelLine)
            {
                // The dictionary value is a 1-based line number, hence the -1 to index the merged
                // line list.
                FileLine lineData = preprocessor.MergedLineList[kvp.Value - 1];
                AddDebugEntry(kvp.Key, lineData);

                LastLowLevelCodeCaret = kvp.Key;
            }
        }

        public DebugLine GetHighLevelLineByProgPtr(int progPtr)
        {
            try
            {
                // A progPtr missing from the map throws, and the catch turns that into null.
                int llCaret = BinaryToAsciiCaret.Count <= 0
                              ? progPtr
                              : BinaryToAsciiCaret[progPtr];
                return LowLevelCaretToLineData[llCaret];
            }
            catch
            {
                return null;
            }
        }

        public int GetLowLevelCaretByHighLevelLine(string fileName, int highLevelLine)
        {
            try
            {
                // The reverse lookup takes the first binary caret whose ASCII value matches; a
                // missing file, line or caret yields -1.
                int llCaret = FileNameToLineToLowLevelCaret[fileName.ToLower()][highLevelLine];
                return BinaryToAsciiCaret.Count <= 0
                       ? llCaret
                       : BinaryToAsciiCaret.First(d => d.Value == llCaret).Key;
            }
            catch
            {
                return -1;
            }
        }

        public int GetLastLowLevelCodeCaret()
        {
            try
            {
                if (BinaryToAsciiCaret.Count <= 0)
                    return LastLowLevelCodeCaret;
                var item = BinaryToAsciiCaret.First(d => d.Value == LastLowLevelCodeCaret);
                return item.Key;
            }
            catch
            {
                // Fallback when no binary caret maps to the last ASCII caret.
                return 99999999;
            }
        }

        private void AddDebugEntry(int lowLevelCaret, FileLine lineData)
        {
            string fileName = lineData.SourceFileName.ToLower();
            int highLevelLine = lineData.LineNumber;

            // level 1 (lower)
            if (!FileNameToLineToLowLevelCaret.ContainsKey(fileName))
                FileNameToLineToLowLevelCaret.Add(fileName, new Dictionary<int, int>());
            var lines2CharCaretDict = FileNameToLineToLowLevelCaret[fileName];
            // level 2 (higher)
            if (!lines2CharCaretDict.ContainsKey(highLevelLine))
                lines2CharCaretDict.Add(highLevelLine, lowLevelCaret);

            // Add throws if the same caret appears twice.
            LowLevelCaretToLineData.Add(lowLevelCaret, new DebugLine(highLevelLine, fileName));
        }

        public class DebugLine
        {
            public int Line { get; }
            public string FileName { get; }
            public DebugLine(int line, string fileName)
            {
                Line = line;
                FileName = fileName;
            }
        }
    }
}
