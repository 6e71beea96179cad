/*
 * Emits "APopParam, <CCCode>" from a resolved CanRes and takes the line's number type from that
 * CanRes. It can also be built with children.
 */
using Antlr4.Runtime;
using System;
using System.Collections.Generic;

namespace UPLCompiler.Compile.ASTNodes.TerminalNodes
{
    internal class PopParamLine : RegularLine
    {
        /// <summary>
        /// The bare mnemonic, looked up through CanRes. PopParamStr is the line prefix placed
        /// before the resolved code.
        /// </summary>
        private const string APopParam = "APopParam";
        private const string PopParamStr = "APopParam, ";

        public PopParamLine(CanRes res, int origLine) : base($"{PopParamStr}{res.CCCode}", origLine)
        {
            SetType(res.Type, origLine);
        }

        public PopParamLine(CanRes res, List<ASTnode> lineSons, int origLine) : base($"{PopParamStr}{res.CCCode}", lineSons, origLine)
        {
            SetType(res.Type, origLine);
        }

        /// <summary>
        /// <para>Gets the given expr (as antlr context) and returns a tree branch</para>
        /// <para><i> Extracts the branch from the ast creation so it can be used per need </i></para>
        /// </summary>
        public static PopParamLine GetPopParamIntoPopParamLine(ParserRuleContext context)
        {
            // Resolves the APopParam mnemonic itself through CanRes.GetCanCode and builds a line
            // with no children on the context's start line.
            return new PopParamLine(CanRes.GetCanCode(APopParam, context), context.start.Line);
        }
    }
}
