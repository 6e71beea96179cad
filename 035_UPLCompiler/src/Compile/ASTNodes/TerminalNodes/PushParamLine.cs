/*
 * Emits "APushParam, <CCCode>" for a resolved CanRes and takes the line's type from it.
 */
using Antlr4.Runtime;
using QualaTix;
using System;
using System.Collections.Generic;

namespace UPLCompiler.Compile.ASTNodes.TerminalNodes
{
    internal class PushParamLine : RegularLine
    {
        private const string PushParamStr = "APushParam, ";
        public PushParamLine(CanRes res, int origLine) : base($"{PushParamStr}{res.CCCode}", origLine)
        {
            // Only the constructor without children rejects mnemonics that the helper reports as
            // functions. A null result is not equal to true, so it passes.
            if (SyvaZoHelper.GetIsMnemonicFunction(res.Mnemonic) == true) throw new CompilerException(origLine, Local.KeywordIsNotAllowedAsPartOfExpressionError);
            SetType(res.Type, origLine);
        }


        /// <summary>
        /// This constructor keeps the children and skips the function check.
        /// </summary>
        public PushParamLine(CanRes res, List<ASTnode> lineSons, int origLine) : base($"{PushParamStr}{res.CCCode}", lineSons, origLine)
        {
            SetType(res.Type, origLine);
        }

    }
}
