namespace UPLCompiler.Compile.ASTNodes.NonTerminalNodes
{
    // all non-termini nodes that are statements are inherited by this class
    // basically all nodes of flow control and assignments
    abstract class StatementNode : NonTermNode
    {
    }
}
