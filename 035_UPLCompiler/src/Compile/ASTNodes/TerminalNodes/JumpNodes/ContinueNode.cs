/*
 * Resolves a continue to a plain jump to the continue address of the nearest enclosing loop or
 * switch. There is a compile error when none exists.
 */
using UPLCompiler.Compile.ASTNodes.NonTerminalNodes.FlowControl;
using UPLCompiler.Compile.LinkingTables;

namespace UPLCompiler.Compile.ASTNodes.TerminalNodes.JumpNodes
{
    class ContinueNode : JumpNode
    {
        public ContinueNode(int origLine) : base(origLine)
        {
        }

        // set the correct jump line
        public override void UpdateCharacterJumps(LinkingTables.FuncLinkingTable funcLinkTable,
            LinkingTables.TaskLinkingTable taskLinkTable)
        {
            FlowControlNode flContAncestor = JumpHelper.GetFlowControlParent(this, OriginalLine, "continue");

            // If the nearest ancestor is a SwitchNode, its GetAddressForContinue returns 0.
            int jumpLine = flContAncestor.GetAddressForContinue();
            LineContent = JumpHelper.GetJumpStr(JumpHelper.JumpType.Normal, jumpLine);
        }
    }
}
