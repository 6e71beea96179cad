using System.Collections.Generic;
using UPLCompiler.Compile.LinkingTables;

namespace UPLCompiler.Compile.ASTNodes.NonTerminalNodes
{
    // General class for non-terminal nodes in AST. 
    // Non-terminal nodes have sons and action 
    // so this class define them, based on ASTnode
    abstract class NonTermNode : ASTnode
    {
        public override void UpdateCharacterJumps(FuncLinkingTable funcLinkTable, TaskLinkingTable taskLinkTable)
        {
            foreach (ASTnode son in Sons)
            {
                son.UpdateCharacterJumps(funcLinkTable, taskLinkTable);
            }
        }

        // default action is performing for each son node
        // overide this class for a different actions
        public override void PrintNode(List<string> result)
        {
            foreach (ASTnode son in Sons)
            {
                son.PrintNode(result);
            }
        }

        public override void UpdateFunctionsAndTasksFirstLines(FuncLinkingTable funcLinkTable, TaskLinkingTable taskLinkTable)
        {
            foreach (ASTnode son in Sons)
            {
                son.UpdateFunctionsAndTasksFirstLines(funcLinkTable, taskLinkTable);
            }
        }

        // default action is performing for each son node
        // overide this class for a different actions
        public override int UpdateNumberOfCharacterInNode()
        {
            int totalChars = 0;
            foreach (ASTnode son in Sons)
            {
                totalChars += son.UpdateNumberOfCharacterInNode();
            }

            NumCharactersInNode = totalChars;
            return totalChars;
        }

        // default action is performing for each son node
        // overide this class for a different actions
        public override int UpdateLineCharacterNumbering(int lastCharacterNumber,
            Dictionary<int, int> lowLevelCharToHighLevelLine)
        {
            int nextLineNum = lastCharacterNumber;
            foreach (ASTnode son in Sons)
            {
                nextLineNum = son.UpdateLineCharacterNumbering(nextLineNum, lowLevelCharToHighLevelLine);
            }

            return nextLineNum;
        }
    }
}
