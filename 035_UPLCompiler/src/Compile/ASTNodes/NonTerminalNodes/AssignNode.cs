/*
 * Groups the given lines into one statement node and becomes their parent.
 */
using System.Collections.Generic;

namespace UPLCompiler.Compile.ASTNodes.NonTerminalNodes
{
    class AssignNode : StatementNode
    {
        public AssignNode(List<ASTnode> lineSons)
        {
            AddSons(lineSons);
        }
    }
}
