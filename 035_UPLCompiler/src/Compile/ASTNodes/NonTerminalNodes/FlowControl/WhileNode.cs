/*
 * Lowers a while loop into four sons: the condition, a jump-if-zero past the body and back jump,
 * the body, and a backward jump to the start of the condition's code.
 */
using System.Collections.Generic;
using UPLCompiler.Compile.ASTNodes.TerminalNodes;
using UPLCompiler.Compile.ASTNodes.TerminalNodes.JumpNodes;

namespace UPLCompiler.Compile.ASTNodes.NonTerminalNodes.FlowControl
{
    class WhileNode : FlowControlNode
    {
        public WhileNode(RegularLine condition, StatementSequenceNode body, int endLine)
        {
            BlocksJumpNode jumpForward = new BlocksJumpNode(condition.OriginalLine, new List<ASTnode> {body}, true, JumpHelper.JumpType.JumpIfZero);
            BlocksJumpNode jumpBack = new BlocksJumpNode(endLine, new List<ASTnode> {condition, jumpForward, body}, false, JumpHelper.JumpType.Normal);
            // in case of "if false" jump out of loop as well
            jumpForward.BlocksToBeJumped.Add(jumpBack);
            AddSons(new List<ASTnode> {condition, jumpForward, body, jumpBack});
        }

        public override int GetAddressForBreak()
        {
            // This address is the first character after the back jump.
            return ((BlocksJumpNode)Sons[3]).LineCharacterNumber + ((BlocksJumpNode)Sons[3]).NumOfCharsInLine;
        }

        public override int GetAddressForContinue()
        {
            // This is the start of the condition's code: the jump-if-zero's offset minus the
            // condition subtree's size, for example 60 - 20 = 40.
            return ((BlocksJumpNode)Sons[1]).LineCharacterNumber - ((RegularLine)Sons[0]).NumCharactersInNode;
        }
    }
}
