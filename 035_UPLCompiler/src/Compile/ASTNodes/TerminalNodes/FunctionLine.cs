/*
 * Emits "AProgFuncCall, <allocNum>" after its argument children, and types the line with the given
 * number type.
 */
using System.Collections.Generic;

namespace UPLCompiler.Compile.ASTNodes.TerminalNodes
{
    /// <summary>
    /// For the tree structure and the compile itself
    /// Represents a line that calls a function - the result of this call is pushed to the stack!
    /// </summary>
    internal class FunctionLine: RegularLine
    {
        public FunctionLine(int allocNum, List<ASTnode> lineSons, int origLine, NumberType type) :
            base($"AProgFuncCall, {allocNum}", lineSons, origLine)
        {
            SetType(type, origLine);
        }
    }
}
