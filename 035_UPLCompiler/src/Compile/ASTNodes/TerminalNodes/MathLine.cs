/*
 * Emits a math instruction, with or without operand children, and types the line with the given
 * number type. It can also recognise a negation of a single constant, so that the negation can be
 * folded into a literal.
 */
using Antlr4.Runtime;
using System.Collections.Generic;

namespace UPLCompiler.Compile.ASTNodes.TerminalNodes
{
    /// <summary>
    /// Represents a line in the attribute grammar file that performs an operation to be saved onto the stack
    /// The result of this line is PUSHED to the stack and not stored!
    /// </summary>
    internal class MathLine : RegularLine
    {
        /// <summary>
        /// Constructor for pure math 
        /// </summary>
        public MathLine(string mathStr, NumberType type, int origLine) : base(mathStr, origLine)
        {
            SetType(type, origLine);
        }

        /// <summary>
        /// Constructor for math with parameters
        /// </summary>
        public MathLine(string mathStr, NumberType type, List<ASTnode> lineSons, int origLine) : base(mathStr, lineSons, origLine)
        {
            SetType(type, origLine);
        }

        /// <summary>
        /// Returns the constant text with a minus sign when this line holds the Negate opcode for
        /// its own type and has exactly one child, which must be a PushConstLine. For example, a
        /// Long "AMath[5]" over a push of 7 gives "-7". In every other case it returns null.
        /// </summary>
        public string TryGetNegatedValue(ParserRuleContext context)
        {
            if (!LineContent.Contains(MathType.Negate.GetMath(Type, context)) || Sons.Count != 1)
            {
                return null;
            }

            // A negation of any other expression cannot be folded, so it returns null.
            if (!(Sons[0] is PushConstLine lineWithVal))
            {
                return null;
            }

            return "-" + lineWithVal.GetAssignment();
        }
    }
}
