/*
 * Lowers if, if-else and if-elseif-else chains into flat sons with forward jumps only. IfNode is
 * not a FlowControlNode, so break and continue inside it pass through to the enclosing loop or
 * switch. A false condition skips the block and the jump after it. The end of a taken block jumps
 * over the rest of the chain.
 */
using System.Collections.Generic;
using UPLCompiler.Compile.ASTNodes.TerminalNodes;
using UPLCompiler.Compile.ASTNodes.TerminalNodes.JumpNodes;

namespace UPLCompiler.Compile.ASTNodes.NonTerminalNodes.FlowControl
{
    class IfNode : StatementNode
    {
        public IfNode(RegularLine condition, StatementSequenceNode ifBlock)
        {
            BlocksJumpNode jumpIfNotCond = new BlocksJumpNode(condition.OriginalLine, 
                new List<ASTnode> { ifBlock }, true, JumpHelper.JumpType.JumpIfZero);
            AddSons(new List<ASTnode> { condition, jumpIfNotCond, ifBlock });
        }

        public IfNode(RegularLine condition, StatementSequenceNode ifBlock, StatementSequenceNode elseBlock)
        {
            BlocksJumpNode jumpEndElse = new BlocksJumpNode(condition.OriginalLine, 
                new List<ASTnode> { elseBlock }, true, JumpHelper.JumpType.Normal);
            // Skipping both ifBlock and jumpEndElse makes a false condition land on the first line
            // of elseBlock.
            BlocksJumpNode jumpIfNotCond = new BlocksJumpNode(condition.OriginalLine,
                new List<ASTnode> { ifBlock, jumpEndElse }, true, JumpHelper.JumpType.JumpIfZero);
            AddSons(new List<ASTnode> { condition, jumpIfNotCond, ifBlock, jumpEndElse, elseBlock });
        }

        public IfNode(RegularLine condition, StatementSequenceNode ifBlock, List<RegularLine> elseifConditions, List<StatementSequenceNode> elseifBlocks,
                      StatementSequenceNode elseBlock)
        {
            // Each elseif pairs with the elseifBlocks entry at the same index, so elseifBlocks
            // needs at least as many entries. The rest of the chain is built recursively; with one
            // elseif plus else, the inner sons are its condition, jump, block, jumpEndElse and the
            // else block.
            if (elseifConditions.Count > 0)
            {
                IfNode lastIfNode = new IfNode(elseifConditions[0], elseifBlocks[0],
                    elseifConditions.GetRange(1, elseifConditions.Count - 1), elseifBlocks.GetRange(1, elseifBlocks.Count - 1), elseBlock);
                BlocksJumpNode jumpOutOfIfElseif = new BlocksJumpNode(condition.OriginalLine, 
                    lastIfNode.Sons, true, JumpHelper.JumpType.Normal);
                BlocksJumpNode jumpIfNotCond = new BlocksJumpNode(condition.OriginalLine, 
                    new List<ASTnode> { ifBlock, jumpOutOfIfElseif }, true, JumpHelper.JumpType.JumpIfZero);

                AddSons(new List<ASTnode> { condition, jumpIfNotCond, ifBlock, jumpOutOfIfElseif });
                Sons.AddRange(lastIfNode.Sons);
                // The appended sons still point to the discarded lastIfNode as parent. Calling
                // AddSons again re-parents them here, so ancestor walks for break and continue
                // reach past this node.
                AddSons(Sons);
            }
            else if (elseBlock != null)
            {
                // Only the temporary node's sons are kept, and AddSons re-parents them to this
                // node.
                IfNode nextIfNode = new IfNode(condition, ifBlock, elseBlock);
                AddSons(nextIfNode.Sons);
            }
            else
            {
                IfNode nextIfNode = new IfNode(condition, ifBlock);
                AddSons(nextIfNode.Sons);
            }


        }
    }
}
