/*
 * Lowers a for loop into flat sons: the init, then a forward jump over the step so the first pass
 * goes straight to the test, then the step and the condition. A jump-if-zero follows, skipping
 * past the body and the back jump. Next come the body and a backward jump to the step. Break lands
 * after the back jump, and continue lands on the step.
 */
using System.Collections.Generic;
using UPLCompiler.Compile.ASTNodes.TerminalNodes;
using UPLCompiler.Compile.ASTNodes.TerminalNodes.JumpNodes;

namespace UPLCompiler.Compile.ASTNodes.NonTerminalNodes.FlowControl
{
    class ForNode : FlowControlNode
    {
        public ForNode(AssignNode initialStatement, RegularLine condition, AssignNode loopStatement,
            StatementSequenceNode body, int endLine)
        {
            // Suppose this jump sits at offset 10 and the step is 8 characters. Its target is then
            // 10 + 8 + 17 = 35, where the condition's code starts.
            BlocksJumpNode firstIfJumpNode = new BlocksJumpNode(condition.OriginalLine, new List<ASTnode> { loopStatement }, true, JumpHelper.JumpType.Normal);
            BlocksJumpNode secendIfJumpNode = new BlocksJumpNode(condition.OriginalLine, new List<ASTnode> {body}, true, JumpHelper.JumpType.JumpIfZero);
            BlocksJumpNode jumpBackNode = new BlocksJumpNode(endLine, 
                new List<ASTnode> { loopStatement, condition, secendIfJumpNode, body }, false, JumpHelper.JumpType.Normal);
            
            // in case of "if false" jump out of loop as well
            secendIfJumpNode.BlocksToBeJumped.Add(jumpBackNode);
            List<ASTnode> lineSons = new List<ASTnode>
                {initialStatement, firstIfJumpNode, loopStatement, condition, secendIfJumpNode, body, jumpBackNode};
            AddSons(lineSons);
        }

        public override int GetAddressForBreak()
        {
            BlocksJumpNode jumpBackNode = (BlocksJumpNode)Sons[6];
            return jumpBackNode.LineCharacterNumber + jumpBackNode.NumOfCharsInLine;
        }

        public override int GetAddressForContinue()
        {
            BlocksJumpNode fjumpNode = (BlocksJumpNode)Sons[1];
            // This is the start of the step: the jump's offset plus its own size, since it has no
            // sons.
            return fjumpNode.LineCharacterNumber + fjumpNode.NumCharactersInNode;
        }
    }
}
