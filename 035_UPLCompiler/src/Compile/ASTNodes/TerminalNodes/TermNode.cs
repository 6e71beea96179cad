using System.Collections.Generic;
using UPLCompiler.Compile.LinkingTables;

namespace UPLCompiler.Compile.ASTNodes.TerminalNodes
{
    // Definition of AST terminal node. Includes general implementations for all terminal nodes
    abstract class TermNode : ASTnode
    {
        // the text that will be printed in the output file for this node
        public string LineContent { get; protected set; }

        // the original code line from which the node was created
        // important for error reporting
        public int OriginalLine { get; protected set; }

        // number of characters from start of file that this line begins in
        public int LineCharacterNumber { get; protected set; }

        // length of line
        public int NumOfCharsInLine { get; protected set; }

        // print all sons and their line content
        public override void PrintNode(List<string> result)
        {
            if (Sons != null)
            {
                foreach (ASTnode son in Sons)
                {
                    son.PrintNode(result);
                }
            }

            result.Add(LineContent);
        }

        public override void UpdateFunctionsAndTasksFirstLines(FuncLinkingTable funcLinkTable, TaskLinkingTable taskLinkTable)
        {
            if (Sons != null)
            {
                foreach (ASTnode son in Sons)
                {
                    son.UpdateFunctionsAndTasksFirstLines(funcLinkTable, taskLinkTable);
                }
            }

            funcLinkTable.AddIfFirst(this);
            taskLinkTable.AddIfFirst(this);
        }

        // set numbers to sons, update lowLevelCharToHighLevelLine
        public override int UpdateLineCharacterNumbering(int lastCharacterNumber,
            Dictionary<int, int> lowLevelCharToHighLevelLine)
        {
            int nextLineNum = lastCharacterNumber;
            if (Sons != null)
            {
                foreach (ASTnode son in Sons)
                {
                    nextLineNum = son.UpdateLineCharacterNumbering(nextLineNum, lowLevelCharToHighLevelLine);
                }
            }

            LineCharacterNumber = nextLineNum;
            lowLevelCharToHighLevelLine.Add(LineCharacterNumber, OriginalLine);

            return nextLineNum + NumOfCharsInLine;
        }

        public override int UpdateNumberOfCharacterInNode()
        {
            int numOfCharsInkids = 0;
            if (Sons != null)
            {
                foreach (ASTnode son in Sons)
                {
                    numOfCharsInkids += son.UpdateNumberOfCharacterInNode();
                }
            }

            NumCharactersInNode = numOfCharsInkids + NumOfCharsInLine;
            return NumCharactersInNode;
        }
    }
}
