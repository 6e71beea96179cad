/*
 * Turns an ANTLR syntax error into a CompilerException carrying its line and message, which stops
 * the parse at the first error.
 */
using Antlr4.Runtime;

namespace UPLCompiler.Compile.Grammar
{
    class ParserErrorListener : BaseErrorListener
    {
        public override void SyntaxError(IRecognizer recognizer,
            IToken offendingSymbol, int line, int charPositionInLine, string msg, RecognitionException e)
        {
            throw new CompilerException(line, msg);
        }
    }
}
