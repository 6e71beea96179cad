/*
 * Emits a push of a constant as the prefix "A<PushConstant(type)>, " followed by the value text.
 * The prefix can later be swapped when the constant's type changes, or stripped to get the value
 * text back.
 */
namespace UPLCompiler.Compile.ASTNodes.TerminalNodes
{
    /// <summary>
    /// Represents a line in the attribute grammar file the pushes a constant value to the stack
    /// </summary>
    internal class PushConstLine : RegularLine
    {
        /// <summary>
        /// Creates a line based on tag defined in place number 
        /// </summary>
        /// <param name="constant">The value to push</param>
        public PushConstLine(int constant, int origLine) : base(PushConstStr(NumberType.Long) + constant, origLine)
        {
            // The integer constructor always produces a Long push.
            SetType(NumberType.Long, origLine);
        }

        /// <summary>
        /// Creates a line based on tag defined in place number 
        /// </summary>
        public PushConstLine(NumberType type, string constant, int origLine) 
            : base(PushConstStr(type) + constant, origLine)
        {
            SetType(type, origLine);
        }

        /// <summary>
        /// Finds the prefix using the current Type before SetType changes it, so the old prefix can
        /// be found and replaced. Calling SetType first would leave the old prefix in the line. The
        /// value text is kept as it is.
        /// </summary>
        public void UpdateType(NumberType type)
        {
            string lineContent = LineContent.Replace(PushConstStr(Type), PushConstStr(type));
            UpdateLineContent(lineContent);
            SetType(type, OriginalLine);
        }

        /// <summary>
        /// Strips the prefix for the current type and returns the trimmed value text. MathLine uses
        /// this to build a negated literal.
        /// </summary>
        public string GetAssignment()
        {
            return LineContent.Replace(PushConstStr(Type), "").Trim();
        }

        private static string PushConstStr(NumberType type)
        {
            return $"A{NumberTypes.PushConstant(type)}, ";
        }
    }

    /// <summary>
    /// Emits the same Long push of ccc as the base class, but its own type lets callers tell an
    /// address push apart with a type check.
    /// </summary>
    internal class PushConstAddressLine : PushConstLine
    {
        public PushConstAddressLine(int ccc, int origLine) : base(ccc, origLine) { }
    }
}
