/*
 * A line of output text fixed at construction, so its jump update does nothing.
 */
using System.Collections.Generic;
using UPLCompiler.Compile.LinkingTables;

namespace UPLCompiler.Compile.ASTNodes.TerminalNodes
{
    class RegularLine : TermNode
    {
        public RegularLine(string lineContent, List<ASTnode> lineSons, int originalLine)
        {
            LineContent = lineContent;
            // The extra character counts the line terminator; for example, "ACompare[2]" (11
            // characters) occupies 12.
            NumOfCharsInLine = lineContent.Length + 1;
            OriginalLine = originalLine;
            // Sons are printed and numbered before this line, so their code comes before it in the
            // output.
            AddSons(lineSons);
        }
        public RegularLine(string lineContent, int origLine)
        {
            Sons = new List<ASTnode>();
            LineContent = lineContent;
            OriginalLine = origLine;
            NumOfCharsInLine = lineContent.Length + 1;
        }

        // no jumps, empty implementation of method
        public override void UpdateCharacterJumps(FuncLinkingTable funcLinkTable, TaskLinkingTable taskLinkTable)
        {
        }
    }
}
