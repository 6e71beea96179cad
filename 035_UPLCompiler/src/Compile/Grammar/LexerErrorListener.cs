/*
 * Turns a lexer syntax error into a CompilerException carrying the line and message, so lexing
 * stops at the first error.
 */
using Antlr4.Runtime;

namespace UPLCompiler.Compile.Grammar
{
    internal class LexerErrorListener : IAntlrErrorListener<int>
    {

        public void SyntaxError(IRecognizer recognizer, int offendingSymbol, int line,
            int charPositionInLine, string msg, RecognitionException e)
        {
	        throw new CompilerException(line, msg);
        }
	}
}
