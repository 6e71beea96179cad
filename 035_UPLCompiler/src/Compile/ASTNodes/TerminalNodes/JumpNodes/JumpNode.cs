using UPLCompiler.Compile.LinkingTables;

namespace UPLCompiler.Compile.ASTNodes.TerminalNodes.JumpNodes
{
    // General jump node action same as terminal node, so we inherit from it
    abstract class JumpNode : TermNode
    {
        protected JumpNode(int originalLine)
        {
            OriginalLine = originalLine;
            NumOfCharsInLine = JumpHelper.JumpLineLen;
        }
    }
}
