/*
 * Maps each function's allocation number to the first AST terminal node produced from that
 * function's opening line, using the preprocessor's final function table for the lookup.
 */
using System.Collections.Generic;
using UPLCompiler.Compile.ASTNodes.TerminalNodes;
using UPLCompiler.Preprocess.Results;
using UPLCompiler.Preprocess.Tables.FinalTable;

namespace UPLCompiler.Compile.LinkingTables
{
    class FuncLinkingTable
    {
        private readonly FinalLinkingTable _Flt;
        public Dictionary<int, TermNode> FirsLowLevelLineOfFunction { get; } = new Dictionary<int, TermNode>();

        public FuncLinkingTable(FinalLinkingTable finalFuncsTable) => _Flt = finalFuncsTable;

        public void AddIfFirst(TermNode tn)
        {
            // Despite its name, lineNumber holds the function's AllocNum, or -1 when the node's
            // line opens no function.
            int lineNumber = IsFirstLineOfFunction(tn.OriginalLine);
            // Only the first node seen for a function is kept, and later nodes from the same line
            // are ignored.
            if (lineNumber != -1 && !FirsLowLevelLineOfFunction.ContainsKey(lineNumber))
                FirsLowLevelLineOfFunction.Add(lineNumber, tn);
        }

        public int IsFirstLineOfFunction(int lineNumber)
        {
            // OriginalLine is compared with LineNumInMerged plus one, so an entry with
            // LineNumInMerged 4 matches OriginalLine 5; the first matching entry wins.
            foreach (var entry in _Flt.EntryList)
                if (entry.LineNumInMerged+1 == lineNumber)
                    return entry.AllocNum;
            return -1;
        }
    }
}
