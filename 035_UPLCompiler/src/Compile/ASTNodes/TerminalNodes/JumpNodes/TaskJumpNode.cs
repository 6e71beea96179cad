/*
 * Emits a plain jump to the offset of a numbered task's first low-level line, read from the task
 * linking table. An unknown task number raises a compile error with the jump's source line. The
 * base jump-line length is kept.
 */
using UPLCompiler.Compile.LinkingTables;

namespace UPLCompiler.Compile.ASTNodes.TerminalNodes.JumpNodes
{
    class TaskJumpNode : JumpNode
    {
        readonly int _TaskNumber;
        public TaskJumpNode(int origLine, int taskNumber) : base(origLine)
        {
            _TaskNumber = taskNumber;
        }

        public override void UpdateCharacterJumps(FuncLinkingTable funcLinkTable, TaskLinkingTable taskLinkTable)
        {
            if (!taskLinkTable.FirsLowLevelLineOfTask.ContainsKey(_TaskNumber))
            {
                throw new CompilerException(OriginalLine, string.Format("unresolved Task (#{0}) call", _TaskNumber));
            }

            LineContent = JumpHelper.GetJumpStr(JumpHelper.JumpType.Normal,
                taskLinkTable.FirsLowLevelLineOfTask[_TaskNumber].LineCharacterNumber);
        }
    }
}
