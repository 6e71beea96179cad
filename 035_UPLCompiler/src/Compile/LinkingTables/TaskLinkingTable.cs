/*
 * Maps each task's allocation number to the first AST terminal node that came from the task's
 * opening line, using the preprocessor's final task table.
 */
using System.Collections.Generic;
using UPLCompiler.Compile.ASTNodes.TerminalNodes;
using UPLCompiler.Preprocess.Results;
using UPLCompiler.Preprocess.Tables.FinalTable;

namespace UPLCompiler.Compile.LinkingTables
{
    class TaskLinkingTable
    {
        private readonly FinalLinkingTable _Tlt;
        public Dictionary<int, TermNode> FirsLowLevelLineOfTask { get; } = new Dictionary<int, TermNode>();

        public TaskLinkingTable(FinalLinkingTable finalTasksTable) => _Tlt = finalTasksTable;

        public void AddIfFirst(TermNode tn)
        {
            // The value is the task's AllocNum rather than a line, and -1 means this line starts
            // no task.
            int lineNumber = IsFirstLineOfTask(tn.OriginalLine);
            // Keeps only the earliest node per task, and duplicates from the same line are
            // skipped.
            if (lineNumber != -1 && !FirsLowLevelLineOfTask.ContainsKey(lineNumber))
                FirsLowLevelLineOfTask.Add(lineNumber, tn);
        }

        public int IsFirstLineOfTask(int lineNumber)
        {
            // The scan is linear. An entry with LineNumInMerged 9 matches OriginalLine 10, because
            // of the +1 offset.
            foreach (var entry in _Tlt.EntryList)
                if (entry.LineNumInMerged + 1 == lineNumber)
                    return entry.AllocNum;
            return -1;
        }
    }
}
