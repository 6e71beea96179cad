/*
 * Resolves a break to a plain jump to the break address of the nearest enclosing loop or switch.
 * It fails with the break's source line when there is none.
 */
using UPLCompiler.Compile.ASTNodes.NonTerminalNodes.FlowControl;

namespace UPLCompiler.Compile.ASTNodes.TerminalNodes.JumpNodes
{
    class BreakNode : JumpNode
    {
        public BreakNode(int origLine) : base(origLine)
        {
        }

        // set the correct jump line
        public override void UpdateCharacterJumps(LinkingTables.FuncLinkingTable funcLinkTable,
            LinkingTables.TaskLinkingTable taskLinkTable)
        {
            FlowControlNode flContAncestor = JumpHelper.GetFlowControlParent(this, OriginalLine, "break");

            // Offsets and sizes must already be numbered, since the address is read from them.
            int jumpLine = flContAncestor.GetAddressForBreak();
            LineContent = JumpHelper.GetJumpStr(JumpHelper.JumpType.Normal, jumpLine);
        }
    }
}
