/*
 * Builds a line that calls a controller command which takes no parameter, and checks the mnemonic
 * against SyvaZo message data when the line is built. The line text is the given command string,
 * and the CanRes is used only to validate the mnemonic.
 */
using SyvaZo;
using SyvaZo.Services;
using Antlr4.Runtime;
using QualaTix;
using System.Collections.Generic;

namespace UPLCompiler.Compile.ASTNodes.TerminalNodes
{
    /// <summary>
    /// Represents a line that invokes a command (a function with no operanad, result pushed to stack)
    /// </summary>
    internal class CommandLine : RegularLine
    {
        /// <summary>
        /// Constructor with parameters - for commands with parameter as children
        /// </summary>
        public CommandLine(string command, CanRes res, List<ASTnode> lineSons, ParserRuleContext context) : base(command, lineSons, context.start.Line)
        {
            // Throws unless the mnemonic is a command. A command that needs a parameter is also
            // rejected.
            GetFuncCmdParams(res.Mnemonic, out var isFunc, out var IsWithParam);
            if (!isFunc) throw new CompilerException(context.start.Line, Local.Format(Local.NotFunctionTypeError, res.Mnemonic));
            if (IsWithParam) throw new CompilerException(context.start.Line, Local.Format(Local.RequiresFunctionParameterError, res.Mnemonic));
        }

        /// <summary>
        /// Constructor without parameters - for commands with no parameters
        /// </summary>
        public CommandLine(string command, CanRes res, ParserRuleContext context) : this(command, res, new List<ASTnode>(), context) { }

        /// <summary>
        /// Reads the message data for the mnemonic. When no data is found, both outputs are false,
        /// so the constructor reports "not a function".
        /// </summary>
        public static void GetFuncCmdParams(string mnemonic, out bool isFunc, out bool isWithParam)
        {
            MessageData messageData = SyvaZoHelper.GetMessageData(mnemonic);
            isFunc = messageData?.IsCommand ?? false;
            // isWithParam is never true unless isFunc is true.
            isWithParam = isFunc && (messageData?.ParamWithFunc ?? false);
        }
    }
}
