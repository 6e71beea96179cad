/*
 * Emits "ACompare[n]", where n is the comparison code plus a fixed offset for the operand type.
 * For example, GreaterEqual (4) on Float (offset 8) gives "ACompare[12]".
 */
using System.Collections.Generic;

namespace UPLCompiler.Compile.ASTNodes.TerminalNodes
{
    /// <summary>
    /// Represents a line in the attribute grammar file that in the "if" statement where a comparison  is to be made.
    /// The result of this line is PUSHED to the stack and not stored!
    /// </summary>
    internal class CompareLine : RegularLine
    {
        /// <summary>
        /// Constructor for comparison calculations. This is a constructor that should receive an expression-node representing the value to be pushed
        /// </summary>
        public CompareLine(Operation compareType, NumberType type, List<ASTnode> lineSons, int origLine)
            : base($"ACompare[{(int) compareType + Offset(type)}]", lineSons, origLine)
        {
            // The comparison result is always typed Long, whatever type the operands had.
            SetType(NumberType.Long, origLine);
        }

        /// <summary>
        /// Long and any unlisted value add 0, so each type uses its own block of 8 codes.
        /// </summary>
        private static int Offset(NumberType type)
        {
            switch (type)
            {
                case NumberType.Double: return 24;
                case NumberType.LongLong: return 16;
                case NumberType.Float: return 8;
                default: return 0;
            }
        }

        /// <summary>
        /// All codes lie between 2 and 7, so they stay inside one 8-wide block and never reach the
        /// next type's range.
        /// </summary>
        public enum Operation : int
        {
            Equal = 2,
            Greater = 3,
            GreaterEqual = 4,
            Less = 5,
            LessEqual = 6,
            NotEqual = 7
        }
    }
}
