/*
 * Base for loop and switch nodes that supply the break and continue target addresses.
 */
namespace UPLCompiler.Compile.ASTNodes.NonTerminalNodes.FlowControl
{
    abstract class FlowControlNode : StatementNode
    {
        public abstract int GetAddressForBreak();

        public abstract int GetAddressForContinue();
    }
}
