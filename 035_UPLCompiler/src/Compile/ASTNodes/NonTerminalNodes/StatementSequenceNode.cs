using System.Collections.Generic;

namespace UPLCompiler.Compile.ASTNodes.NonTerminalNodes
{
    // General action for statement is same as NonterminalNode, so it is not overridden
    class StatementSequenceNode : NonTermNode
    {

        public StatementSequenceNode(List<ASTnode> statements)
        {
            AddSons(statements);
        }
    }
}
