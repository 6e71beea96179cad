/*
 * Lowers a switch into an assignment that evaluates toSwitch and emits an APopParam line for
 * progHeapCan. Each case then emits an APushParam of the same progHeapCan and the case value,
 * followed by ACompare[2]. A jump-if-zero over that case's block comes next, then the block
 * itself. The default block, if present, comes last. No jump is added after a block, so without a
 * break control goes on into the next case's comparison.
 */
using System.Collections.Generic;
using System.Linq;
using UPLCompiler.Compile.ASTNodes.TerminalNodes;
using UPLCompiler.Compile.ASTNodes.TerminalNodes.JumpNodes;

namespace UPLCompiler.Compile.ASTNodes.NonTerminalNodes.FlowControl
{
    class SwitchNode : FlowControlNode
    {
        readonly RegularLine _Start;

        public SwitchNode(RegularLine toSwitch, List<RegularLine> cases, List<StatementSequenceNode> blocks,
            StatementSequenceNode defaultBlock, int progHeapCan, int line)
        {
            _Start = toSwitch;

            List<ASTnode> lineSons = new List<ASTnode>();

            AssignNode assignment = new AssignNode(new List<ASTnode>
            {
                toSwitch,
                new RegularLine(string.Format("{0}{1}", "APopParam, ", progHeapCan), line)
            });
            lineSons.Add(assignment);

            for (int i = 0; i < cases.Count; i++)
            {
                RegularLine pushParamNode = new RegularLine(string.Format("{0}{1}", "APushParam, ", progHeapCan), new List<ASTnode>(), toSwitch.OriginalLine);
                RegularLine compareNode = new RegularLine("ACompare[2]", new List<ASTnode> {pushParamNode, cases[i]}, cases[i].OriginalLine);
                lineSons.Add(compareNode);
                BlocksJumpNode jumpIfNotCond = new BlocksJumpNode(toSwitch.OriginalLine, new List<ASTnode> {blocks[i]}, true, JumpHelper.JumpType.JumpIfZero);
                lineSons.Add(jumpIfNotCond);
                lineSons.Add(blocks[i]);
            }

            if (defaultBlock != null)
            {
                lineSons.Add(defaultBlock);
            }

            AddSons(lineSons);
        }

        public override int GetAddressForBreak()
        {
            // total lenght of switch
            int totalLength = Sons.Select(d => d.NumCharactersInNode).Sum();
            // The break target is toSwitch's own line offset plus the summed sizes of all sons,
            // for example 100 + 250 = 350. Sizes must already be updated.
            return _Start.LineCharacterNumber + totalLength;
        }

        public override int GetAddressForContinue()
        {
            // unused, continue does not support switch 
            return 0;
        }
    }
}
