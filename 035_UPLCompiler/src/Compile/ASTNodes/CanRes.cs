/*
 * Resolves a script parameter name to a bus code and its message data, then optionally rejects
 * writes to read-only parameters and values outside the parameter's limits. Every failure is
 * reported as a CompilerException carrying the source line of the rule being compiled.
 */
using SyvaZo.Services;
using Antlr4.Runtime;

namespace UPLCompiler.Compile.ASTNodes
{
    class CanRes
    {
        public int CCCode { get; }
        public string Mnemonic { get; }
        public NumberType Type { get; }

        public CanRes(int ccCode, MessageData data)
        {
            CCCode = ccCode;
            Mnemonic = data.Mnemonic;
            Type = NumberTypes.MsgDataType(data);
        }

        public static CanRes GetCanCode(
            string parameter,
            Antlr4.Runtime.ParserRuleContext context,
            bool throwIfReadonly,
            bool validateMinMax = false,
            double val = 0,
            bool allowZeroIndex = false)
        {
            int ccCode;
            try
            {
                // Any failure in this lookup is rethrown with the line where the rule starts, so
                // callers only have to handle CompilerException. The code is taken from the full
                // parameter, with its index still attached.
                ccCode = SyvaZoHelper.GetComplexCanDescription(parameter);
            }
            catch (System.Exception ex)
            {
                throw new CompilerException(context.start.Line, ex.Message);
            }

            // Strip the leading '$'
            var mnemonic = parameter.Substring(1);
            
            // NOTE: This is a hack to get rid of the index
            var bra = mnemonic.IndexOf('[');
            // For "$AB[2]", the mnemonic becomes "AB[2]", bra is 2, and only "AB" is used to look
            // up the message data. A literal "[0]" index is rejected unless allowZeroIndex is set.
            if (bra > 0) {
                if (!allowZeroIndex && mnemonic.Contains("[0]")) 
                    throw new CompilerException(context.start.Line, QualaTix.Local.ZeroIndexNotAllowedError);
                mnemonic = mnemonic.Remove(bra);
            }

            var data = SyvaZoHelper.GetMessageData(mnemonic);
            var result = new CanRes(ccCode, data);
            // When neither check is requested, the result is returned without looking at ReadOnly
            // or the limits.
            if (!throwIfReadonly && !validateMinMax)
                return result;

            // Commands pass even when they are flagged read-only.
            if (throwIfReadonly && data.ReadOnly && !data.IsCommand)
                throw new CompilerException(context.start.Line, QualaTix.Local.Format(QualaTix.Local.ReadOnlyParameterError, mnemonic));

            if (validateMinMax)
            {
                // Both bounds are inclusive, so a val equal to MinValue or MaxValue passes.
                if (val < data.MinValue)
                    throw new CompilerException(context.start.Line, QualaTix.Local.Format(QualaTix.Local.MinValueError, mnemonic, data.MinValueStr));

                if (val > data.MaxValue)
                    throw new CompilerException(context.start.Line, QualaTix.Local.Format(QualaTix.Local.MaxValueError, mnemonic, data.MaxValueStr));
            }

            return result;
        }
    }
}
