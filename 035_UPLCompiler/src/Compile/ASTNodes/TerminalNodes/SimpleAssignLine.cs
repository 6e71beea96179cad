/*
 * Emits an assignment whose text is parameter, operator and value joined with nothing added
 * between them. For example, "X", "=", "5" gives "X=5".
 */
using Antlr4.Runtime;

namespace UPLCompiler.Compile.ASTNodes.TerminalNodes
{
    /// <summary>
    /// For statements like: NumAdam = int(Range1), NumAdam = 0, NumAdam = Str, NumAdam = Count
    /// Shouldn't have any loads or pushes. But loading a variable will cause data from memory to be PUSHED to the stack.
    /// </summary>
    internal class SimpleAssignLine : RegularLine
    {
        public SimpleAssignLine(string parameter, string ass, string val, NumberType valType, ParserRuleContext context, bool allowZeroIndex = false) : base(parameter + ass + val, context.start.Line)
        {
            // The resolved code is discarded. The line text keeps the raw parameter name, and the
            // type comes from the value rather than the parameter.
            CanRes.GetCanCode(parameter, context, true, false, 0, allowZeroIndex);
            SetType(valType, context.start.Line);
        }
    }
}
