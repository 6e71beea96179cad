using System.Collections.Generic;

namespace UPLCompiler.Compile.ASTNodes.NonTerminalNodes
{
    // General action for ProgramNode is same as NonterminalNode,  so it is not overridden
    class ProgramNode : NonTermNode
    {
        public ProgramNode(ASTnode statementSequence)
        {
            AddSons(new List<ASTnode> { statementSequence });
        }
    }
}
