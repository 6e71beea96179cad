using System.Collections.Generic;
using UPLCompiler.Preprocess.ProjectHierarchy;

namespace UPLCompiler.Preprocess.Tables.FinalTable
{
    /// <summary>
    /// The tasks or functions of a table, each with the index of its first line in the merged line list.
    /// A rewrite that turns one source line into several (runtask, a multi-line #define) keeps the file
    /// name and line number, so the first merged line of that file and number starts the body.
    /// </summary>
    class FinalLinkingTable
    {
        public List<FinalLinkingTableEntry> EntryList { get; } = new List<FinalLinkingTableEntry>();

        public FinalLinkingTable(TasksFuncsTable table, List<FileLine> mergedLines)
        {
            foreach (var entry in table.Entries)
            {
                int lineNumInMerged = mergedLines.FindIndex(d => d.SourceFileName == entry.FileName && d.LineNumber == entry.LineNumber);
                EntryList.Add(new FinalLinkingTableEntry(lineNumInMerged, entry));
            }
        }
    }

    class FinalLinkingTableEntry
    {
        public int LineNumInMerged { get; }
        public int AllocNum { get; }
        public string DefName { get; }
        public int EventNum { get; }
        public string FileName { get; }
        public int OriginalLineNum { get; }

        public FinalLinkingTableEntry(int lineNumInMerged, TaskFuncEntry entry)
        {
            LineNumInMerged = lineNumInMerged;
            AllocNum = entry.AllocatedPlace;
            DefName = entry.Name;
            EventNum = entry.EventNum;
            FileName = entry.FileName;
            OriginalLineNum = entry.LineNumber;
        }
    }
}
