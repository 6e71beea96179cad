/*
 * Describes a goto label: its name, its file, its counter and the line it jumps to. JumpToReplace
 * holds the jump instruction text with the counter zero-padded to six digits, so counter 42 gives
 * AJump[0], 000042.
 */
using Antlr4.Runtime;
using UPLCompiler.Preprocess.ProjectHierarchy;

namespace UPLCompiler.Preprocess.Results
{
    public class GotoLabel
    {
        public string Label { get; }
        public string Tooltip => $"goto '{Label}', line {JumpTargetLine.LineNumber}";
        internal string FileName { get; }
        internal int Counter { get; }
        internal FileLine JumpTargetLine { get; }
        internal string JumpToReplace { get; }

        internal GotoLabel(string label, string fileName, FileLine jumpTargetLine, int counter)
        {
            Label = label;
            FileName = fileName;
            Counter = counter;
            JumpTargetLine = jumpTargetLine;
            JumpToReplace = $"AJump[0], {counter:000000}";
        }
    }
}
