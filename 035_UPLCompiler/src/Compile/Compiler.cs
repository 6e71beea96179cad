/*
 * Compiles preprocessed source into low-level code. The preprocessor's plain lines are joined into
 * one text and lexed and parsed with the ANTLR-generated grammar. A visitor seeded with the
 * preprocessor then turns the parse tree into an AST. The AST goes through ordered passes that
 * fill the char-to-line map, size the nodes, record where functions and tasks begin and resolve
 * jumps. Finally it prints low-level code into the returned CompilerOutput.
 */
using System.Text;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using UPLCompiler.Compile.ASTNodes;
using UPLCompiler.Compile.Grammar;
using UPLCompiler.Preprocess;
using UPLCompiler.Preprocess.Results;
using UPLCompiler.Compile.LinkingTables;
using UPLCompiler.Compile.ASTNodes.TerminalNodes;

namespace UPLCompiler.Compile
{
    class Compiler // which the high-level compiling is done in
    {

        public CompilerOutput Compile(Preprocessor preprocessor)
        {
            UplRunner.OnProgress?.Invoke("Start compilation...");
            var sb = new StringBuilder();
            foreach (var line in preprocessor.PlainLines)
                sb.AppendLine(line);
            var stream = new AntlrInputStream(sb.ToString());
			var lexer = new GrammarTestLexer(stream);

            var lexerErrorListener = new LexerErrorListener();
			// The default listeners are removed, so a lexer error reaches only LexerErrorListener,
			// which throws and ends compilation.
			lexer.RemoveErrorListeners();
			lexer.AddErrorListener(lexerErrorListener);

            var tokens = new CommonTokenStream(lexer);
            var parser = new GrammarTestParser(tokens);
            var parserErrorListener = new ParserErrorListener();
            parser.RemoveErrorListeners();
            parser.AddErrorListener(parserErrorListener);

			var tree = parser.program();
            var visitor = new GrammarTestVisitor(preprocessor);
        	var myAST = (ASTnode)visitor.Visit(tree);

            var compilerOutput = new CompilerOutput();

            myAST.UpdateLineCharacterNumberingOuter(compilerOutput.LowLevelCharToHighLevelLine);
            myAST.UpdateNumberOfCharacterInNode();

            var funcTable = new FuncLinkingTable(preprocessor.FinalFuncsTable);
            var taskTable = new TaskLinkingTable(preprocessor.FinalTasksTable);
            
            // The first lines of functions and tasks are recorded before jumps are resolved,
            // because the jump pass reads the same two tables.
            myAST.UpdateFunctionsAndTasksFirstLines(funcTable, taskTable);
            myAST.UpdateCharacterJumps(funcTable, taskTable);
            myAST.PrintNode(compilerOutput.LowLevelCode);

            UplRunner.OnProgress?.Invoke("Compilation done");

            return compilerOutput;
        }

    }
}
