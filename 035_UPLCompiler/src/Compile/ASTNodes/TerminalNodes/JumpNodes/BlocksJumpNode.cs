using System.Collections.Generic;
using UPLCompiler.Compile.LinkingTables;

namespace UPLCompiler.Compile.ASTNodes.TerminalNodes.JumpNodes
{
    class BlocksJumpNode : JumpNode
    {
        // list of node that when "jumped" over with the jump are added to the length
        public List<ASTnode> BlocksToBeJumped = null;
        readonly bool _IsForwardJump;
        readonly JumpHelper.JumpType _JumpType;

        // set the number of words in the node and nodes containing it
        public BlocksJumpNode(int origLine, List<ASTnode> blocksToBeJumped, bool isForwardJump,
            JumpHelper.JumpType jumpType) : base(origLine)
        {
            BlocksToBeJumped = blocksToBeJumped;
            _IsForwardJump = isForwardJump;
            _JumpType = jumpType;
        }

        // set the correct jump line
        public override void UpdateCharacterJumps(FuncLinkingTable funcLinkTable, TaskLinkingTable taskLinkTable)
        {
            // calc jump add-on to current line
            int tmp = LineCharacterNumber;
            foreach (ASTnode node in BlocksToBeJumped)
            {
                tmp += _IsForwardJump ? node.NumCharactersInNode : -node.NumCharactersInNode;
            }

            // update line content
            LineContent = _IsForwardJump
                ? JumpHelper.GetJumpStr(_JumpType, tmp + JumpHelper.JumpLineLen)
                : JumpHelper.GetJumpStr(JumpHelper.JumpType.Normal, tmp);
        }
    }
}
