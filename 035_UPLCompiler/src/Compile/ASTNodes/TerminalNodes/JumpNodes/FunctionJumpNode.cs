/*
 * Emits a call line to the offset of a numbered function's first low-level line, read from the
 * function linking table. It reserves the shorter call-line length instead of the jump length.
 */
using UPLCompiler.Compile.LinkingTables;

namespace UPLCompiler.Compile.ASTNodes.TerminalNodes.JumpNodes
{
    class FunctionJumpNode : JumpNode
    {
        readonly int _FunctionNumber;

        public FunctionJumpNode(int originalLine, int functionNumber) : base(originalLine)
        {
            _FunctionNumber = functionNumber;
            // This overrides the jump length the base constructor set, so offsets count "ACall,
            // 000000" plus its terminator.
            NumOfCharsInLine = JumpHelper.CallLineLen;
        }

        public override void UpdateCharacterJumps(FuncLinkingTable funcLinkTable, TaskLinkingTable taskLinkTable)
        {
            if (!funcLinkTable.FirsLowLevelLineOfFunction.ContainsKey(_FunctionNumber))
            {
                throw new CompilerException(OriginalLine, string.Format("unresolved Function (#{0}) call", _FunctionNumber));
            }

            LineContent = JumpHelper.GetCallStr(funcLinkTable.FirsLowLevelLineOfFunction[_FunctionNumber].LineCharacterNumber);
        }
    }
}
