using System.Collections.Generic;
using UPLCompiler.Compile.LinkingTables;

namespace UPLCompiler.Compile.ASTNodes
{
    // Definition of AST node base on Abstract class. 
    // All nodes have these methods. 
    abstract class ASTnode
    {
        // All nodes have to have these methods, but each one is a little different 
        // - each node has different Print method, so they have to be implemented in the derived class

        public abstract void PrintNode(List<string> result);

        public List<ASTnode> Sons { get; protected set; }

        public ASTnode Parent { get; protected set; }

        public void AddSons(List<ASTnode> sons)
        {
            Sons = sons;
            foreach (ASTnode son in sons)
            {
                son.Parent = this;
            }
        }

        // number of characters in this node and all of his sons
        public int NumCharactersInNode { get; protected set; }

        public abstract int UpdateNumberOfCharacterInNode();

        public int UpdateLineCharacterNumberingOuter(Dictionary<int, int> lowLevelCharToHighLevelLine)
        {
            return UpdateLineCharacterNumbering(0, lowLevelCharToHighLevelLine);
        }

        public abstract int UpdateLineCharacterNumbering(int lastCharacterNumber,
            Dictionary<int, int> lowLevelCharToHighLevelLine);

        public abstract void UpdateCharacterJumps(FuncLinkingTable funcLinkTable, TaskLinkingTable taskLinkTable);
        public abstract void UpdateFunctionsAndTasksFirstLines(FuncLinkingTable funcLinkTable, TaskLinkingTable taskLinkTable);
    }
}
