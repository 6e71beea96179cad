/*
 * Walks an ANTLR parse tree of a controller script and turns each rule into an ASTnode, checking
 * types and structure as it goes and throwing CompilerException with the source line on any
 * violation. Expressions are typed through CastRL, so operators, comparisons, assignments, pointer
 * accesses, function arguments and printf arguments can compare NumberType values and insert cast
 * MathLines where mixed types are allowed. Script names go through the Preprocessor (user
 * parameters, definevars, function signatures, printf strings) and are then mapped to CAN codes by
 * CanRes.GetCanCode. Indirect array accesses are always addressed through element [0] of the named
 * array plus a separately pushed index expression. The only state carried between visits is the
 * switch counter, which hands each switch its own AProgHeap element and is never reset for the
 * life of the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Antlr4.Runtime;
using SyvaZo.Shared;
using GeneralServices;
using UPLCompiler.Compile.ASTNodes;
using UPLCompiler.Compile.ASTNodes.NonTerminalNodes;
using UPLCompiler.Compile.ASTNodes.NonTerminalNodes.FlowControl;
using UPLCompiler.Compile.ASTNodes.TerminalNodes;
using UPLCompiler.Compile.ASTNodes.TerminalNodes.JumpNodes;
using UPLCompiler.Preprocess;
using UPLCompiler.Preprocess.Results;
using Local = QualaTix.Local;

namespace UPLCompiler.Compile.Grammar {
	/// <summary>
	/// Each Visit override returns the node for its rule, and parent rules call Visit on their
	/// children, so type errors surface at the deepest failing child first.
	/// </summary>
	internal class CynevexGrammarVisitor : CynevexGrammarBaseVisitor<ASTnode> {
		#region private members
		/// <summary>
		/// Supplies the merged source lines, definevar and user-parameter lookups, function
		/// signatures and printf string registration; set once by the constructor and only read
		/// afterwards.
		/// </summary>
		private readonly Preprocessor _Preprocessor;

		/// <summary>
		/// Number of switch statements seen so far; pre-incremented, so the first switch gets
		/// AProgHeap[1], the second AProgHeap[2], and so on.
		/// </summary>
		private int _ProgHeapIdx;
		/// <summary>
		/// Zero means the limit has not been loaded yet; the first switch loads it and falls back
		/// to 50 when the lookup fails.
		/// </summary>
		private int _ProgHeapMaxIdx;

		/// <summary>
		/// Resolved parameter text together with the element type of a pointer definevar; Type
		/// stays null when the name is not a pointer.
		/// </summary>
		private class PtrObj {
			public string Parameter { get; set; }
			public NumberType? Type { get; set; }
		}

		/// <summary>
		/// Result of validating an indirect array access: the "[0]" element name, the visited index
		/// expression and the CAN lookup result for that element.
		/// </summary>
		private class IndObj {
			public string ZeroIdxArr { get; set; }
			public ASTnode IndExpr { get; set; }
			public CanRes Res { get; set; }
		}
		#endregion
		#region constructor
		/// <summary>
		/// The preprocessor must already have run, because every name resolution and function
		/// lookup reads its results.
		/// </summary>
		public CynevexGrammarVisitor(Preprocessor preprocessor) => _Preprocessor = preprocessor;
		#endregion
		#region program and statements
		/// <summary>
		/// Visit a parse tree produced by <see cref="CynevexGrammarParser.program"/>.
		/// </summary>
		/// <param name="context">The parse tree context.</param>
		/// <return>Top level ASTnode.</return>
		public override ASTnode VisitProgram(CynevexGrammarParser.ProgramContext context) => new ProgramNode(Visit(context.statementSeq()));

		/// <summary>
		/// Visit a parse tree produced by <see cref="CynevexGrammarParser.statementSeq"/>.
		/// </summary>
		/// <param name="context">The parse tree context.</param>
		/// <return>A combined sequence of all statements.</return>
		public override ASTnode VisitStatementSeq(CynevexGrammarParser.StatementSeqContext context) {
			// Statements are visited in source order, so the sequence keeps the script order; an
			// empty block yields a sequence with no sons.
			var seq = new List<ASTnode>();
			foreach (var st in context.statement())
				seq.Add(Visit(st));
			return new StatementSequenceNode(seq);
		}

		/// <summary>
		/// Expression in parentheses.
		/// Visit a parse tree produced by <see cref="CynevexGrammarParser.parens"/>.
		/// </summary>
		/// <param name="context">The parse tree context.</param>
		/// <return>ASTnode representing the subexpression.</return>
		public override ASTnode VisitParens(CynevexGrammarParser.ParensContext context) => Visit(context.expr());
		#endregion
		#region flow control statements
		/// <summary>
		/// Visit a parse tree produced by the 'whileS'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <param name="context">The parse tree context.</param>
		/// <return>HexLoop representing the while statement.</return>
		public override ASTnode VisitWhileS(CynevexGrammarParser.WhileSContext context) => new WhileNode(
				(RegularLine)Visit(context.logic),
				(StatementSequenceNode)Visit(context.block),
				context.end.Line
			);

		/// <summary>
		/// Visit a parse tree produced by the 'forS'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <param name="context">The parse tree context.</param>
		/// <return>HexLoop representing the for statement.</return>
		public override ASTnode VisitForS(CynevexGrammarParser.ForSContext context) => new ForNode(
				(AssignNode)Visit(context.init),
				(RegularLine)Visit(context.logic),
				(AssignNode)Visit(context.loop),
				(StatementSequenceNode)Visit(context.block),
				context.end.Line
			);

		/// <summary>
		/// Visit a parse tree produced by the 'continueS'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <param name="context">The parse tree context.</param>
		/// <return>HexContinue that represents a continue statement.</return>
		public override ASTnode VisitContinueS(CynevexGrammarParser.ContinueSContext context) => new ContinueNode(context.start.Line);

		/// <summary>
		/// Visit a parse tree produced by the 'breakS'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <param name="context">The parse tree context.</param>
		/// <return>HexBreak that represents a break statement.</return>
		public override ASTnode VisitBreakS(CynevexGrammarParser.BreakSContext context) => new BreakNode(context.start.Line);

		/// <summary>
		/// Visit a parse tree produced by the 'ifElseS'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>HexIf that represents an if statement.</returns>
		public override ASTnode VisitIfElseS(CynevexGrammarParser.IfElseSContext context) {
			// The condition is used as a RegularLine directly, with no type check, unlike
			// comparison operands.
			var condition = (RegularLine)Visit(context.cond);
			// A single statement sequence means a plain if with no else or elseif parts.
			if (context.statementSeq().Length == 1)
				return new IfNode(condition, (StatementSequenceNode)Visit(context.ifblock));

			// Two or more sequences but no elseif block can only be if/else, so the else sequence
			// is taken by its label.
			if (context.elseifblock == null)
				return new IfNode(condition, (StatementSequenceNode)Visit(context.ifblock), (StatementSequenceNode)Visit(context.elseblock));

			// if(logic) { stmtSeq } elseif(logic) { stmtSeq } elseif(logic) { stmtSeq } else { stmtSeq }
			var elseifConditions = new List<RegularLine>();
			// The elseif conditions and their bodies are kept in two parallel lists, one entry per
			// elseif, in source order.
			var elseifSequences = new List<StatementSequenceNode>();
			// expr(0) is the main condition and statementSeq(0) the if block, so index i from 1
			// pairs each elseif condition with its own body; for if/elseif/elseif/else there are 3
			// conditions and 4 sequences, i takes 1 and 2, and sequence 3 is the else block.
			var count = context.expr().Length;
			// The loop never reaches the else block, because the last sequence has no condition of
			// its own.
			for (var i = 1; i < count; ++i) {
				elseifConditions.Add((RegularLine)Visit(context.expr(i)));
				elseifSequences.Add((StatementSequenceNode)Visit(context.statementSeq(i)));
			}
			// The if block is visited after the elseif parts, so errors inside elseif parts are
			// reported first.
			var ifBlock = (StatementSequenceNode)Visit(context.ifblock);
			// When elseif parts are present the else block is optional, and a missing one is
			// passed on as null.
			var elseBlock = context.elseblock != null ? (StatementSequenceNode)Visit(context.elseblock) : null;

			return new IfNode(condition, ifBlock, elseifConditions, elseifSequences, elseBlock);
		}

		/// <summary>
		/// Visit a parse tree produced by the 'switchCaseS'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>HexSwitch that represents a switch statement.</returns>
		public override ASTnode VisitSwitchCaseS(CynevexGrammarParser.SwitchCaseSContext context) {
			#region initialize
			// The limit is loaded lazily, so scripts without a switch never trigger the lookup.
			if (_ProgHeapMaxIdx == 0) _ProgHeapMaxIdx = SyvaZoHelper.GetMaxArrayIndexSetDefaultOnFail("ProgHeap", 50);
			// The counter grows before the check, so with a limit of 50 the 51st switch in the
			// program is the one that fails.
			if (++_ProgHeapIdx > _ProgHeapMaxIdx)
				throw new CompilerException(context.start.Line, Local.Format(Local.SwitchStatementsLimitError, _ProgHeapMaxIdx, "switch"));

			// The switch value must be typed, because every case constant is compared against its
			// type below.
			var toSwitch = CastRL(Visit(context.toSwitch), context.start.Line);

			// Only a value with no sub-nodes is accepted, such as a plain variable push or a
			// constant; any computed expression such as a+1 is rejected here.
			if (toSwitch.Sons.Count > 0)
				throw new CompilerException(context.start.Line, Local.ComplexSwitchExpressionNotSupportedError);

			// cases and sequences grow in step, so index i in one always matches index i in the
			// other.
			var cases = new List<PushConstLine>();
			var sequences = new List<StatementSequenceNode>();
			// The default block is optional and is visited before the cases, so its errors are
			// reported first.
			var defaultBlock = context.defaultBlock != null ? (StatementSequenceNode)Visit(context.defaultBlock) : null;

			// A default block, when present, must end with break just like a case.
			if (defaultBlock != null)
				VerifyBreak(defaultBlock.Sons, context.start.Line);

			// A switch with no case values is rejected even if it has a default block.
			var caseVal = context.caseVal();
			if (caseVal.Length == 0)
				throw new CompilerException(context.start.Line, Local.Format(Local.AtLeastOneCaseRequiredError, "case"));

			// Duplicates are detected on the resolved string form of each case constant.
			var unique = new HashSet<string>();

			// The i-th statement sequence is taken as the body of the i-th case value.
			for (var i = 0; i < caseVal.Length; ++i) {
				// Each body is visited before its case value is checked, so errors inside a body
				// win over duplicate or type errors for that case.
				var statementSequence = (StatementSequenceNode)Visit(context.statementSeq(i));

				VerifyBreak(statementSequence.Sons, context.start.Line);
				// ResolveNumeric yields both the constant's type and its normalised text.
				NumberTypes.ResolveNumeric(caseVal[i].numeric(), out var caseValType, out var caseValStr);

				// Repeating a case value is a compile error rather than having the later case
				// ignored.
				if (unique.Contains(caseValStr))
					throw new CompilerException(context.start.Line, Local.Format(Local.DuplicateCaseValueError, "case", caseValStr));

				// No cast is applied to case constants: a long switch value with a float case
				// constant fails even when the numbers are equal.
				if (toSwitch.Type != caseValType)
					throw new CompilerException(context.start.Line, Local.Format(Local.SwitchConditionTypeMismatch, "case", "long", "float", "longlong", "double"));

				unique.Add(caseValStr);
				// Every case constant is given the line of the switch keyword, not its own line.
				cases.Add(new PushConstLine(caseValType, caseValStr, context.start.Line));
				sequences.Add(statementSequence);
			}

			// Each switch gets its own AProgHeap element, indexed by the counter above, and it is
			// handed to the SwitchNode.
			var prgHeap = CanRes.GetCanCode($@"AProgHeap[{_ProgHeapIdx}]", context);

			return new SwitchNode(toSwitch, cases, sequences, defaultBlock, prgHeap, context.start.Line);
			#endregion
		}

		/// <summary>
		/// Only the last direct son counts: a break nested inside an if at the end of a case does
		/// not satisfy it, and an empty body always fails.
		/// </summary>
		private static void VerifyBreak(List<ASTnode> sons, int line) {
			if (sons.Count == 0 || !(sons[sons.Count - 1] is BreakNode))
				throw new CompilerException(line, Local.Format(Local.CaseNotClosedWithBreakError, "case", "break"));
		}
		#endregion
		#region math operations
		/// <summary>
		/// Visit a parse tree produced by the 'power'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>MathLine that represents a power math function.</returns>
		public override ASTnode VisitPower(CynevexGrammarParser.PowerContext context) =>
			HandleTwoOperandMath(MathType.Power, context.expr(0), context.expr(1), context);

		/// <summary>
		/// Visit a parse tree produced by the 'sqrt'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>MathLine that represents a sqrt math function.</returns>
		public override ASTnode VisitSqrt(CynevexGrammarParser.SqrtContext context) => HandleOneOperandMath(MathType.Sqrt, context.expr(), context);

		/// <summary>
		/// Visit a parse tree produced by the 'sin'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>MathLine that represents a sin math function.</returns>
		public override ASTnode VisitSin(CynevexGrammarParser.SinContext context) => HandleOneOperandMath(MathType.Sin, context.expr(), context);

		/// <summary>
		/// Visit a parse tree produced by the 'cos'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>MathLine that represents a cos math function.</returns>
		public override ASTnode VisitCos(CynevexGrammarParser.CosContext context) => HandleOneOperandMath(MathType.Cos, context.expr(), context);

		/// <summary>
		/// Visit a parse tree produced by the 'tan'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>MathLine that represents a tan math function.</returns>
		public override ASTnode VisitTan(CynevexGrammarParser.TanContext context) => HandleOneOperandMath(MathType.Tan, context.expr(), context);

		/// <summary>
		/// Visit a parse tree produced by the 'cotan'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>MathLine that represents a cotan math function.</returns>
		public override ASTnode VisitCotan(CynevexGrammarParser.CotanContext context) => HandleOneOperandMath(MathType.Cotan, context.expr(), context);

		/// <summary>
		/// Visit a parse tree produced by the 'asin'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>MathLine that represents a asin math function.</returns>
		public override ASTnode VisitAsin(CynevexGrammarParser.AsinContext context) => HandleOneOperandMath(MathType.Asin, context.expr(), context);

		/// <summary>
		/// Visit a parse tree produced by the 'acos'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>MathLine that represents a acos math function.</returns>
		public override ASTnode VisitAcos(CynevexGrammarParser.AcosContext context) => HandleOneOperandMath(MathType.Acos, context.expr(), context);

		/// <summary>
		/// Visit a parse tree produced by the 'atan'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>MathLine that represents a atan math function.</returns>
		public override ASTnode VisitAtan(CynevexGrammarParser.AtanContext context) => HandleOneOperandMath(MathType.Atan, context.expr(), context);

		/// <summary>
		/// Visit a parse tree produced by the 'abs'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>MathLine that represents a abs math function.</returns>
		public override ASTnode VisitAbs(CynevexGrammarParser.AbsContext context) => HandleOneOperandMath(MathType.Abs, context.expr(), context);

		/// <summary>
		/// Visit a parse tree produced by the 'log'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>MathLine that represents a log math function.</returns>
		public override ASTnode VisitLog(CynevexGrammarParser.LogContext context) => HandleOneOperandMath(MathType.Log, context.expr(), context);

		/// <summary>
		/// Visit a parse tree produced by the 'log10'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>MathLine that represents a log10 math function.</returns>
		public override ASTnode VisitLog10(CynevexGrammarParser.Log10Context context) => HandleOneOperandMath(MathType.Log10, context.expr(), context);

		/// <summary>
		/// Visit a parse tree produced by the 'exp'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>MathLine that represents a exp math function.</returns>
		public override ASTnode VisitExp(CynevexGrammarParser.ExpContext context) => HandleOneOperandMath(MathType.Exp, context.expr(), context);

		/// <summary>
		/// Visit a parse tree produced by the 'atan2'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>MathLine that represents a atan2 math function.</returns>
		public override ASTnode VisitAtan2(CynevexGrammarParser.Atan2Context context) =>
			HandleTwoOperandMath(MathType.Atan2, context.expr(0), context.expr(1), context);

		/// <summary>
		/// Visit a parse tree produced by the 'relational'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>CompareLine that represents less, greater, less-equal or greater-equal operator</returns>
		public override ASTnode VisitRelational(CynevexGrammarParser.RelationalContext context) {
			// The operator token picks one of four comparison kinds; the operands are checked the
			// same way for all of them in Compare.
			CompareLine.Operation type;
			switch (context.op.Type) {
				case CynevexGrammarParser.LESS: type = CompareLine.Operation.Less; break;
				case CynevexGrammarParser.GREATER: type = CompareLine.Operation.Greater; break;
				case CynevexGrammarParser.LESSEQ: type = CompareLine.Operation.LessEqual; break;
				case CynevexGrammarParser.GREATEREQ: type = CompareLine.Operation.GreaterEqual; break;
				// Any token other than the four relational ones is reported as an unsupported
				// operator using its numeric token type.
				default: throw new CompilerException(context.start.Line, Local.Format(Local.UnsupportedOperatorType, context.op.Type));
			}
			// Both sides are passed in source order, so the left operand stays first in the
			// CompareLine sons.
			return Compare(type, context.expr(0), context.expr(1), context.start.Line);
		}

		/// <summary>
		/// Visit a parse tree produced by the 'equality'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>CompareLine that represents an equality operator.</returns>
		public override ASTnode VisitEquality(CynevexGrammarParser.EqualityContext context) {
			// Equality and inequality share the same operand checks as the relational operators.
			CompareLine.Operation type;
			switch (context.op.Type) {
				case CynevexGrammarParser.EQUAL: type = CompareLine.Operation.Equal; break;
				case CynevexGrammarParser.NOTEQUAL: type = CompareLine.Operation.NotEqual; break;
				// Any token other than equal or not-equal is reported with its numeric token type.
				default: throw new CompilerException(context.start.Line, Local.Format(Local.UnsupportedOperatorType, context.op.Type));
			}
			// The left operand stays first, as in the relational form.
			return Compare(type, context.expr(0), context.expr(1), context.start.Line);
		}

		/// <summary>
		/// Unlike arithmetic, comparisons never insert casts: a long compared with a float operand
		/// is a compile error, and the CompareLine takes the shared operand type.
		/// </summary>
		private ASTnode Compare(CompareLine.Operation type, CynevexGrammarParser.ExprContext left, CynevexGrammarParser.ExprContext right, int line) {
			// Operands are visited left then right, so errors in the left side are reported first.
			var expr1 = CastRL(Visit(left), line);
			var expr2 = CastRL(Visit(right), line);

			// The error text names both operand types so the script author can see which side
			// needs a cast.
			if (expr1.Type != expr2.Type)
				throw new CompilerException(line, Local.Format(Local.ComparisonTypeMismatchError, expr1.Type, expr2.Type));

			// The CompareLine keeps both operands as sons in source order.
			return new CompareLine(type, expr1.Type, new List<ASTnode> { expr1, expr2 }, line);
		}

		/// <summary>
		/// Visit a parse tree produced by the 'mulDivMod'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>MathLine that represents a multiply, divide or modulo operator.</returns>
		public override ASTnode VisitMulDivMod(CynevexGrammarParser.MulDivModContext context) {
			// All three operators go through the shared two-operand path, so they get the same
			// automatic casting as addition.
			MathType math;
			switch (context.op.Type) {
				case CynevexGrammarParser.MUL: math = MathType.Mul; break;
				case CynevexGrammarParser.DIV: math = MathType.Div; break;
				case CynevexGrammarParser.MOD: math = MathType.Mod; break;
				// Any other token is reported with its numeric token type.
				default: throw new CompilerException(context.start.Line, Local.Format(Local.UnsupportedOperatorType, context.op.Type));
			}

			// Operands keep source order, so the left operand is the first son.
			return HandleTwoOperandMath(math, context.expr(0), context.expr(1), context);
		}

		/// <summary>
		/// Visit a parse tree produced by the 'addSub'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>MathLine that represents a add or subtract operator.</returns>
		public override ASTnode VisitAddSub(CynevexGrammarParser.AddSubContext context) {
			// Addition and subtraction share the same casting rules as the other binary operators.
			MathType math;
			switch (context.op.Type) {
				case CynevexGrammarParser.ADD: math = MathType.Add; break;
				case CynevexGrammarParser.SUB: math = MathType.Sub; break;
				// Any other token is reported with its numeric token type.
				default: throw new CompilerException(context.start.Line, Local.Format(Local.UnsupportedOperatorType, context.op.Type));
			}

			// Operands keep source order here, unlike the shift operators below.
			return HandleTwoOperandMath(math, context.expr(0), context.expr(1), context);
		}

		/// <summary>
		/// Visit a parse tree produced by the 'bitShift'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>HexMath that represents a shift left or shift right operator.</returns>
		public override ASTnode VisitBitShift(CynevexGrammarParser.BitShiftContext context) {
			// Shift direction is decided by the token alone; the operand order is handled
			// differently below.
			MathType math;
			switch (context.op.Type) {
				case CynevexGrammarParser.SHIFTL: math = MathType.ShiftL; break;
				case CynevexGrammarParser.SHIFTR: math = MathType.ShiftR; break;
				// Any other token is reported with its numeric token type.
				default: throw new CompilerException(context.start.Line, Local.Format(Local.UnsupportedOperatorType, context.op.Type));
			}

			// The operands are passed reversed: the shift count expr(1) becomes the first operand
			// and the shifted value the second, so the count's node comes first and, when the
			// types differ, the casting rules treat the count as the left side.
			return HandleTwoOperandMath(math, context.expr(1), context.expr(0), context);
		}

		/// <summary>
		/// Visit a parse tree produced by the 'negate'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>MathLine that represents a negate operator.</returns>
		public override ASTnode VisitNegate(CynevexGrammarParser.NegateContext context) => HandleOneOperandMath(MathType.Negate, context.expr(), context);

		/// <summary>
		/// Visit a parse tree produced by the 'bitInv'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>MathLine that represents a bit inversion operator.</returns>
		public override ASTnode VisitBitInv(CynevexGrammarParser.BitInvContext context) => HandleOneOperandMath(MathType.BitInv, context.expr(), context);

		/// <summary>
		/// Visit a parse tree produced by the 'bitAnd'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>MathLine that represents a bit and operator.</returns>
		public override ASTnode VisitBitAnd(CynevexGrammarParser.BitAndContext context) =>
			HandleTwoOperandMath(MathType.BitAnd, context.expr(0), context.expr(1), context);

		/// <summary>
		/// Visit a parse tree produced by the 'bitOr'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>MathLine that represents a bit or operator.</returns>
		public override ASTnode VisitBitOr(CynevexGrammarParser.BitOrContext context) =>
			HandleTwoOperandMath(MathType.BitOr, context.expr(0), context.expr(1), context);

		/// <summary>
		/// Visit a parse tree produced by the 'bitXor'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>MathLine that represents a bit xor operator.</returns>
		public override ASTnode VisitBitXor(CynevexGrammarParser.BitXorContext context) =>
			HandleTwoOperandMath(MathType.BitXor, context.expr(0), context.expr(1), context);

		/// <summary>
		/// Visit a parse tree produced by the 'logicAnd'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>MathLine that represents a logic and operator.</returns>
		public override ASTnode VisitLogicAnd(CynevexGrammarParser.LogicAndContext context) =>
			HandleTwoOperandMath(MathType.LogicAnd, context.expr(0), context.expr(1), context);

		/// <summary>
		/// Visit a parse tree produced by the 'logicOr'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>MathLine that represents a logic or operator.</returns>
		public override ASTnode VisitLogicOr(CynevexGrammarParser.LogicOrContext context) =>
			HandleTwoOperandMath(MathType.LogicOr, context.expr(0), context.expr(1), context);

		/// <summary>
		/// Visit a parse tree produced by the 'logicNot'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>MathLine that represents a logic not operator.</returns>
		public override ASTnode VisitLogicNot(CynevexGrammarParser.LogicNotContext context) =>
			HandleOneOperandMath(MathType.LogicNot, context.expr(), context);
		#endregion
		#region pinters and addresses
		/// <summary>
		/// Visit a parse tree produced by the 'addressOf'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>PushConstAddressLine that represents variable address.</returns>
		public override ASTnode VisitAddressOf(CynevexGrammarParser.AddressOfContext context) {
			// The parameter is resolved through definevars first, and its CAN code is pushed as a
			// constant, so the value is the address rather than the parameter's contents.
			return new PushConstAddressLine(CanRes.GetCanCode(ResolveParameter(context.mnemonic()), context).CCCode, context.start.Line);
		}

		/// <summary>
		/// Visit a parse tree produced by the 'pointer'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>PushParamLine that represents push pointer line.</returns>
		public override ASTnode VisitPointer(CynevexGrammarParser.PointerContext context) {
			// The type may come from a pointer definevar declaration, from an explicit TYPE in the
			// source, or from both.
			var param = GetParameterAndType(context.mnemonic());
			// TYPE is optional in this rule, so the text is null when no explicit type is written.
			var type = context.TYPE()?.GetText();

			// With neither a declared pointer type nor an explicit type there is nothing to read
			// the element as, so it is an error.
			if (param.Type == null && type == null)
				throw new CompilerException(context.start.Line, PtrTypeRequired);

			// Stays null only until one of the two branches below sets it; every path that reaches
			// the MathLine has a value.
			NumberType? ptrType = null;
			if (type != null) {
				// The explicit type text must name one of the known number types.
				ptrType = NumberTypes.ResolveType(type);

				if (ptrType == null)
					throw new CompilerException(context.start.Line, Local.Format(Local.UnresolvedType, type));

				// When both sources exist they must agree; writing a float type on a declared long
				// pointer is rejected.
				if (param.Type != null) {
					if (param.Type.Value != ptrType.Value)
						throw new CompilerException(context.start.Line, Local.CynevexGrammarVisitor_PointerTypeRedefinition);
				}
			} else {
				// Without an explicit type the declared pointer type is used; the check above
				// ensures it is not null here.
				ptrType = param.Type;
			}

			// MathByType picks the math operation for the element type, and the resulting MathLine
			// is applied to the pushed parameter value.
			var math = NumberTypes.MathByType(ptrType.Value);
			// The parameter's own value is pushed; it is what the MathLine works on.
			var paramLine = new PushParamLine(CanRes.GetCanCode(param.Parameter, context), context.start.Line);

			return new MathLine(
				math.GetMath(ptrType.Value, context), ptrType.Value,
				new List<ASTnode> { paramLine }, context.start.Line);
		}

		/// <summary>
		/// Visit a parse tree produced by the 'PointerExpr'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="MathLine"/> that represents push pointer line.</returns>
		public override ASTnode VisitPointerExpr(CynevexGrammarParser.PointerExprContext context) {
			// The address comes from an arbitrary expression, which must evaluate to a long.
			var expr = Visit(context.expr());
			ThrowIfNotLong(expr, context);

			// The expression has no declared pointer type to fall back on, so the explicit type is
			// mandatory here.
			var ptrType = context.TYPE()?.GetText();
			if (ptrType == null)
				throw new CompilerException(context.start.Line, PtrTypeRequired);

			// A type text that does not resolve is reported with the text as written.
			var type = NumberTypes.ResolveType(ptrType);

			if (type == null)
				throw new CompilerException(context.start.Line, Local.Format(Local.UnresolvedType, ptrType));

			// The element type chooses the math used on the address, as in VisitPointer.
			var math = NumberTypes.MathByType(type.Value);

			return new MathLine(math.GetMath(type.Value, context), type.Value, new List<ASTnode> { expr }, context.start.Line);
		}

		/// <summary>
		/// Visit a parse tree produced by the 'ptrAssignS'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="AssignNode"/> that represents a pointer assign statement.</returns>
		public override ASTnode VisitPtrAssignS(CynevexGrammarParser.PtrAssignSContext context) {
			// The named parameter is pushed; its value serves as the address, and the right side
			// is what gets stored.
			var canRes = new PushParamLine(CanRes.GetCanCode(ResolveParameter(context.mnemonic()), context), context.start.Line);
			var right = Visit(context.expr());
			MathLine cast;

			// Without an explicit type, the target must be a pointer definevar so its declared
			// type can be used.
			if (context.ptrType == null) {
				var param = GetParameterAndType(context.mnemonic());
				// The null-conditional guards against a missing result; either a null result or a
				// non-pointer name ends in the same error.
				if (param?.Type == null)
					throw new CompilerException(context.start.Line, PtrTypeRequired);

				// The value's type is checked against the pointer element type, and a cast
				// MathLine is produced when the pair allows one.
				cast = ValidatePtrAssignGetCastIfNeedAndCan(right, param.Type.Value, context);
			} else
				cast = ValidatePtrAssignGetCastIfNeedAndCan(right, context.ptrType.Text, context);

			// The shared builder also checks that the address is a long.
			return PtrAssignNode(canRes, right, cast, context);
		}

		/// <summary>
		/// Visit a parse tree produced by the 'ptrAssignID'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="AssignNode"/> that represents a pointer assign statement.</returns>
		public override ASTnode VisitPtrAssignID(CynevexGrammarParser.PtrAssignIDContext context) {
			// An element of an indirect array has no declared pointer type, so the explicit type
			// is mandatory.
			if (context.ptrType == null)
				throw new CompilerException(context.start.Line, PtrTypeRequired);

			// The whole indirect access, index included, is visited to produce the address.
			var indArr = Visit(context.arrayIndirect());
			var right = Visit(context.expr());
			// The value is checked against the explicit type and a cast is added when one is
			// allowed.
			var cast = ValidatePtrAssignGetCastIfNeedAndCan(right, context.ptrType.Text, context);

			return PtrAssignNode(indArr, right, cast, context);
		}

		/// <summary>
		/// Visit a parse tree produced by the 'ptrAssignExprS'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="AssignNode"/> that represents a pointer assign statement.</returns>
		public override ASTnode VisitPtrAssignExprS(CynevexGrammarParser.PtrAssignExprSContext context) {
			// The address is a general expression here, so the explicit type is mandatory.
			if (context.ptrType == null)
				throw new CompilerException(context.start.Line, PtrTypeRequired);

			// The address side is visited before the value side, so errors in it are reported
			// first.
			var lho = Visit(context.lho);
			var rho = Visit(context.rho);
			// The value is checked against the explicit type and may get a cast.
			var cast = ValidatePtrAssignGetCastIfNeedAndCan(rho, context.ptrType.Text, context);

			return PtrAssignNode(lho, rho, cast, context);
		}

		/// <summary>
		/// Son order is the value first, then the optional cast, then the address, and the
		/// AssignNode is built with its first argument true.
		/// </summary>
		static ASTnode PtrAssignNode(ASTnode lho, ASTnode rho, MathLine cast, ParserRuleContext context) {
			// The check runs before any son is collected, so a non-long address fails before the
			// node is built.
			ThrowIfNotLong(lho, context);
			var sons = new List<ASTnode> { rho };
			if (cast != null) sons.Add(cast);
			sons.Add(lho);
			return new AssignNode(true, sons, context);
		}

		/// <summary>
		/// A property, so the localised message is formatted fresh each time it is used.
		/// </summary>
		static string PtrTypeRequired => Local.Format(Local.PointerTypeMustBeSpecified, "long", "float", "longlong", "double");

		/// <summary>
		/// Both pointer reads and pointer writes require addresses of type long; every other type
		/// is rejected.
		/// </summary>
		static void ThrowIfNotLong(ASTnode node, ParserRuleContext context) {
			var res = CastRL(node, context.start.Line);
			if (res.Type != NumberType.Long)
				throw new CompilerException(context.start.Line, Local.Format(Local.OnlyLongPointerAllowed, "long"));
		}

		/// <summary>
		/// Overload for an explicit type written as text: it resolves the text first and reports an
		/// unknown type with the text as written.
		/// </summary>
		static MathLine ValidatePtrAssignGetCastIfNeedAndCan(ASTnode node, string ptrTypeStr, ParserRuleContext context) {
			var ptrType = NumberTypes.ResolveType(ptrTypeStr);
			if (ptrType == null)
				throw new CompilerException(context.start.Line, Local.Format(Local.UnresolvedType, ptrTypeStr));

			return ValidatePtrAssignGetCastIfNeedAndCan(node, ptrType.Value, context);
		}

		/// <summary>
		/// Callers treat a null result as meaning no cast is needed; type pairs that cannot be
		/// combined end in an exception from NumberTypes.
		/// </summary>
		static MathLine ValidatePtrAssignGetCastIfNeedAndCan(ASTnode node, NumberType ptrType, ParserRuleContext context) =>
			NumberTypes.ValidateTypesGetCastIfNeedAndCan(CastRL(node, context.start.Line).Type, ptrType, context);
		#endregion
		#region functions call and assign
		/// <summary>
		/// Visit a parse tree produced by the 'funcCall'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>FunctionLine that represents the function.</returns>
		public override ASTnode VisitFuncCall(CynevexGrammarParser.FuncCallContext context) {
			// As a standalone statement a function may not have out arguments, because there would
			// be nowhere to put them.
			var fp = GetFunctionParams(context);
			if (fp.NumOfOutArgs > 0)
				throw new CompilerException(context.start.Line,
					Local.Format(Local.AllFunctionOutArgumentsMustBeAssignedError, fp.NumOfOutArgs));

			// The generated lines include local and out argument initialisation even though no out
			// arguments exist here.
			var lst = GetFunctionLines(fp, context);

			// The call statement is given the type long regardless of the function's signature.
			return new FunctionLine(fp.AllocNum, lst, context.start.Line, NumberType.Long);
		}

		/// <summary>
		/// Visit a parse tree produced by the 'funcAssign'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="AssignNode"/> that represents the function with out or mixed parameters.</returns>
		public override ASTnode VisitFuncAssign(CynevexGrammarParser.FuncAssignContext context) {
			// remoteCANinquire is only accepted in expression form, handled by
			// HandleRemoteCANAssign.
			if (context.func.name.Text == "remoteCANinquire")
				throw new CompilerException(context.start.Line, Local.Format(Local.RemoteCANInquireOutParameterError, "remoteCANinquire"));

			// The function call part is checked for name and in-argument count before the targets
			// are looked at.
			var fp = GetFunctionParams(context.func);
			var assignArgs = context.mnemArr();
			var countArgs = assignArgs.Length;

			// Every out argument must have exactly one target, so two out arguments with one
			// target is an error.
			if (fp.NumOfOutArgs != countArgs)
				throw new CompilerException(context.start.Line, Local.Format(Local.FunctionOutArgumentsMismatchError, fp.NumOfOutArgs, countArgs));

			// The out argument initialisation lines are the last entries of lst, which the loop
			// below relies on.
			var lst = GetFunctionLines(fp, context.func);
			// The FunctionLine is always the first son, ahead of every target.
			var sons = new List<ASTnode> { new FunctionLine(fp.AllocNum, lst, context.start.Line, NumberType.Long) };

			// Targets are walked from last to first and paired with lst from its end; with two out
			// arguments, i=0 pairs the second target with the second out line and i=1 pairs the
			// first target with the first out line, so targets join the sons in reverse order.
			for (var i = 0; i < countArgs; i++) {
				var node = Visit(assignArgs[countArgs - i - 1]);

				var line = lst[lst.Count - i - 1];
				// The out line's type is the type of the out argument it initialises.
				var rt = CastRL(line, context.start.Line).Type;

				var lt = CastRL(node, context.start.Line).Type;

				// No cast is applied to out arguments: a float out argument assigned to a long
				// variable is rejected, and the message names the matching out argument.
				if (rt != lt)
					throw new CompilerException(context.start.Line,
						Local.Format(Local.FunctionOutParameterTypeMismatchError, fp.Args.OUT[fp.Args.OUT.Count - i - 1].ArgName, NumberTypes.Str(rt), NumberTypes.Str(lt)));

				sons.Add(node);
			}

			// The AssignNode is built with false as its first argument, in contrast with pointer
			// assignments.
			return new AssignNode(false, sons, context);
		}

		/// <summary>
		/// Visit a parse tree produced by the 'faMnemonic'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>PopParamLine that represents the assign line.</returns>
		public override ASTnode VisitFaMnemonic(CynevexGrammarParser.FaMnemonicContext context) =>
			new PopParamLine(CanRes.GetCanCode(ResolveParameter(context.mnemonic()), context), context.start.Line);

		/// <summary>
		/// Visit a parse tree produced by the 'faArrInd'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>PopParamLine that represents the assign line.</returns>
		public override ASTnode VisitFaArrInd(CynevexGrammarParser.FaArrIndContext context) {
			// The readonly check is on, since the element is written; the index expression becomes
			// the only son of the pop.
			var obj = VisitAndValidateIndirectIndex(context.arrayIndirect(), true);
			return new PopParamLine(obj.Res, new List<ASTnode> { obj.IndExpr }, context.start.Line);
		}

		/// <summary>
		/// Visit a parse tree produced by the 'funcAsExpr'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns>FunctionLine that represents the function.</returns>
		public override ASTnode VisitFuncAsExpr(CynevexGrammarParser.FuncAsExprContext context) {
			// remoteCANinquire has its own expression form and skips the signature table entirely.
			var cfc = context.funcCall();
			if (cfc.name.Text == "remoteCANinquire")
				return HandleRemoteCANAssign(cfc);

			var fp = GetFunctionParams(cfc);
			// A function used as a value must have exactly one out argument; that argument
			// supplies the value.
			if (fp.NumOfOutArgs != 1)
				throw new CompilerException(context.start.Line, Local.FunctionMustHaveOneOutParameterError);

			var lst = GetFunctionLines(fp, cfc);

			// The expression takes the type of that single out argument, so it can take part in
			// typed math and comparisons.
			return new FunctionLine(fp.AllocNum, lst, context.start.Line, fp.Args.OUT[0].Type);
		}

		/// <summary>
		/// Builds a push of ARemoteCANVal whose sons first pop the single argument into
		/// ARemoteCANCCC and then assign the constant 2 to ARemoteCANSend, in that order.
		/// </summary>
		ASTnode HandleRemoteCANAssign(CynevexGrammarParser.FuncCallContext context) {
			// Exactly one argument is required; zero or two arguments are both rejected.
			if (context.expr().Length != 1)
				throw new CompilerException(context.start.Line, Local.Format(Local.RemoteCANInquireMustHaveOneInParameterError, "remoteCANinquire"));

			var assign = CanRes.GetCanCode("ARemoteCANCCC", context);

			var lines = new List<ASTnode>
			{
				new PopParamLine(assign, new List<ASTnode>{Visit(context.expr(0))}, context.start.Line),
				new SimpleAssignLine("ARemoteCANSend", ", ", 2.ToString(), NumberType.Long, context)
			};

			var res = CanRes.GetCanCode("ARemoteCANVal", context);
			return new PushParamLine(res, lines, context.start.Line);
		}

		/// <summary>
		/// Looks the name up by exact, case-sensitive match in the preprocessor's function list,
		/// taking the first match, and checks the in-argument count.
		/// </summary>
		FunctionParameters GetFunctionParams(CynevexGrammarParser.FuncCallContext context) {
			var name = context.name.Text;
			var fp = _Preprocessor.FuncParameters.Find(d => d.Name == name);

			// A name with no entry is reported as an unresolved call rather than a parse error.
			if (fp == null)
				throw new CompilerException(context.start.Line, Local.Format(Local.UnresolvedFunctionCallError, name));

			var inArgCount = context.expr().Length;

			// The count must match exactly; there are no optional or variadic arguments.
			if (inArgCount != fp.NumOfInArgs)
				throw new CompilerException(context.start.Line, Local.Format(
					Local.FunctionInArgumentsMismatchError, fp.NumOfInArgs, inArgCount
				));

			return fp;
		}

		/// <summary>
		/// Produces the call preamble in a fixed order: zero-initialised locals, then each in
		/// argument popped into its AProgPushArg slot, then zero-initialised out arguments last.
		/// </summary>
		List<ASTnode> GetFunctionLines(FunctionParameters fp, CynevexGrammarParser.FuncCallContext context) {
			var lst = new List<ASTnode>();

			// Locals are set to the zero value of their own type before any argument is evaluated.
			lst.AddRange(fp.Args.LOCAL.Select(inArg =>
				new SimpleAssignLine(inArg.AProgPushArg, ", ", NumberTypes.Zero(inArg.Type), inArg.Type, context)));

			// In arguments are visited left to right and matched to the signature by position.
			for (var i = 0; i < fp.NumOfInArgs; ++i) {
				var node = Visit(context.expr(i));
				var inArg = fp.Args.IN[i];
				var rt = CastRL(node, context.start.Line).Type;
				// Argument types must match exactly with no implicit casting, so passing a long
				// value to a float parameter is a compile error.
				if (rt != inArg.Type)
					throw new CompilerException(context.start.Line,
						Local.Format(Local.FunctionInParameterTypeMismatchError, inArg.ArgName, NumberTypes.Str(inArg.Type), NumberTypes.Str(rt)));

				var pinArg = CanRes.GetCanCode(inArg.AProgPushArg, context);
				// Each argument value becomes the son of the pop that stores it in its slot.
				lst.Add(new PopParamLine(pinArg, new List<ASTnode> { node }, context.start.Line));
			}

			// Out arguments are zeroed after the in arguments, so they are the final lines;
			// VisitFuncAssign pairs them with targets from the end of this list.
			lst.AddRange(fp.Args.OUT.Select(outArg =>
				new SimpleAssignLine(outArg.AProgPushArg, ", ", NumberTypes.Zero(outArg.Type), outArg.Type, context)));

			return lst;
		}
		#endregion
		#region type cast
		/// <summary>
		/// Visit a parse tree produced by the 'badType'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="AssignNode"/> that represents the static cast operator.</returns>
		public override ASTnode VisitBadType(CynevexGrammarParser.BadTypeContext context) {
			// The rule exists only to produce this message; it never returns a node.
			throw new CompilerException(context.start.Line, "\'type\' is supported only for numeric constants");
		}

		/// <summary>
		/// Visit a parse tree produced by the 'castToL'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="AssignNode"/> that represents the static cast double to long operator.</returns>
		public override ASTnode VisitCastToL(CynevexGrammarParser.CastToLContext context) => VisitCast(NumberType.Long, context.expr(), context);

		/// <summary>
		/// Visit a parse tree produced by the 'castToF'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="AssignNode"/> that represents the static cast long to float operator.</returns>
		public override ASTnode VisitCastToF(CynevexGrammarParser.CastToFContext context) => VisitCast(NumberType.Float, context.expr(), context);

		/// <summary>
		/// Visit a parse tree produced by the 'castToLL'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="AssignNode"/> that represents the static cast double to longlong operator.</returns>
		public override ASTnode VisitCastToLL(CynevexGrammarParser.CastToLLContext context) => VisitCast(NumberType.LongLong, context.expr(), context);

		/// <summary>
		/// Visit a parse tree produced by the 'castToD'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="AssignNode"/> that represents the static cast long to double operator.</returns>
		public override ASTnode VisitCastToD(CynevexGrammarParser.CastToDContext context) => VisitCast(NumberType.Double, context.expr(), context);

		/// <summary>
		/// Visit a parse tree produced by the 'castRound'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="AssignNode"/> that represents the round operator.</returns>
		public override ASTnode VisitRound(CynevexGrammarParser.RoundContext context) => HandleOneOperandMath(MathType.Round, context.expr(), context);

		/// <summary>
		/// Visit a parse tree produced by the 'castFloor'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="AssignNode"/> that represents the floor operator.</returns>
		public override ASTnode VisitFloor(CynevexGrammarParser.FloorContext context) => HandleOneOperandMath(MathType.Floor, context.expr(), context);

		/// <summary>
		/// Visit a parse tree produced by the 'castCeil'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="AssignNode"/> that represents the ceiling operator.</returns>
		public override ASTnode VisitCeil(CynevexGrammarParser.CeilContext context) => HandleOneOperandMath(MathType.Ceil, context.expr(), context);

		/// <summary>
		/// Shared by the four cast operators; the target type is fixed by the rule and the source
		/// type comes from the visited expression.
		/// </summary>
		ASTnode VisitCast(NumberType castTo, CynevexGrammarParser.ExprContext expr, ParserRuleContext context) {
			var node = Visit(expr);
			var rl = CastRL(node, context.start.Line);
			// CastTo takes the source type and the target type.
			var castType = NumberTypes.CastTo(rl.Type, castTo);

			// When CastTo yields no cast function the original node is returned unchanged, keeping
			// its own type.
			if (castType == null) {
				return node;
			}

			// The cast MathLine wraps the expression as its son and carries the target type; the
			// math is chosen from the source type.
			return new MathLine(castType.GetMath(rl.Type, context), castTo, new List<ASTnode> { node }, context.start.Line);
		}
		#endregion
		#region assign statements
		/// <summary>
		/// Visit a parse tree produced by the 'assignS'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="AssignNode"/> that represents the simple assign statement.</returns>
		public override ASTnode VisitAssignS(CynevexGrammarParser.AssignSContext context) {
			// Plain assignment to a named parameter, which may be a pointer definevar.
			var param = GetParameterAndType(context.mnemonic());
			var par = param.Parameter;
			// AJump[0] is recognised by exact text after definevar resolution and is handled as a
			// jump target below.
			var jump = par == "AJump[0]";
			// The lookup runs before the right side is visited, so an unknown or rejected target
			// is reported first.
			var res = CanRes.GetCanCode(par, context, true, false, 0D, jump);

			// The operator must fit the target: a parameter taking a function argument needs a
			// comma, an ordinary parameter needs an equals sign.
			ThrowIfFuncWithoutParameterOrOpMismatch(res.Mnemonic, context.op.Type, context.start.Line);

			var assign = Visit(context.expr());
			// A non-null result means the right side folds to a constant; t1 receives the
			// constant's type.
			var constVal = assign.TryGetConstValue(context, out var t1);

			if (constVal != null) {
				// The constant text is parsed as a double for the second lookup, whatever its
				// number type.
				var val = double.Parse(constVal);
				// Looked up again with the parsed value; the result is not used, so only an
				// exception thrown here matters.
				CanRes.GetCanCode(par, context, true, true, val, jump);

				// For a jump the value is truncated to int, converted to a jump address and
				// prefixed with a space.
				if (jump) {
					constVal = " " + Consts.JumpAddress((int)val);
				} else if (param.Type != null) {
					if (t1 != NumberType.Long)
						throw new CompilerException(
							context.start.Line, Local.Format(Local.CynevexGrammarVisitor_AddressMustBeLongType, "long"));

					// The constant is parsed as int to look up its CCC type.
					var ccc = SyvaZoHelper.GetTypeByCCC(int.Parse(constVal));
					if (ccc == null)
						throw new CompilerException(
							context.start.Line, Local.Format(Local.CynevexGrammarVisitor_UnresolvedCCCUsedAsPointer, constVal));

					// A pointer declared as float cannot be set to a CCC whose type is long, and
					// so on.
					if (ccc.Value != param.Type.Value)
						throw new CompilerException(
							context.start.Line, Local.Format(Local.CynevexGrammarVisitor_PointerTypeMismatch, param.Type.Value, ccc.Value, constVal));
				}

				// Constant assignments use the textual AssignNode form, carrying the operator text
				// and the constant's type.
				return new AssignNode(par, context.op.Text, constVal, t1, context, jump);
			}

			// A computed value stored into a pointer must be a long, because it becomes the
			// address.
			if (param.Type != null) {
				var rt = CastRL(assign, context.start.Line).Type;
				if (rt != NumberType.Long)
					throw new CompilerException(
								context.start.Line, Local.Format(Local.CynevexGrammarVisitor_AddressMustBeLongType, "long"));
			}

			// These mnemonics take constants only; names are compared with EqualsOIC, so matching
			// follows that helper.
			if (_ConstOnlyFunctions.Any(d => MnemonicHelper.EqualsOIC(d, res.Mnemonic)))
				throw new CompilerException(
					context.start.Line, Local.Format(Local.ParameterAcceptsOnlyConstantsError, res.Mnemonic));

			// The right-side node is both the only son and the node passed as the assigned value.
			return new AssignNode(res, new List<ASTnode> { assign }, assign, context);
		}

		/// <summary>
		/// Visit a parse tree produced by the 'assignID'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="AssignNode"/> that represents the simple assign statement.</returns>
		public override ASTnode VisitAssignID(CynevexGrammarParser.AssignIDContext context) {
			// The readonly check is on, because the element is written.
			var obj = VisitAndValidateIndirectIndex(context.arrayIndirect(), true);
			// Operator validation uses the mnemonic of the "[0]" element.
			ThrowIfFuncWithoutParameterOrOpMismatch(obj.Res.Mnemonic, context.op.Type, context.start.Line);

			#region evaluate
			var assign = Visit(context.expr());
			// Constant folding works as in VisitAssignS; type receives the constant's type.
			var constVal = assign.TryGetConstValue(context, out var type);

			if (constVal != null) {
				// The constant text is parsed as a double for the second lookup, whatever its
				// number type.
				var val = double.Parse(constVal);
				// The value is checked against the "[0]" element; the result of this lookup is not
				// used.
				CanRes.GetCanCode(obj.ZeroIdxArr, context, true, true, val, true);
				// The index expression is handed to the textual form so the element can still be
				// selected at run time.
				return new AssignNode(obj.ZeroIdxArr, context.op.Text, constVal, type, context, true, obj.IndExpr);
			}
			#endregion
			// The value is the first son and the index expression the second, so the value is
			// computed before the index.
			return new AssignNode(
				obj.Res,
				new List<ASTnode> { assign, obj.IndExpr },
				assign,
				context
			);
		}

		/// <summary>
		/// Visit a parse tree produced by the 'increment'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="AssignNode"/> that represents the post increment operator.</returns>
		public override ASTnode VisitIncrementS(CynevexGrammarParser.IncrementSContext context) => IncDec(context.mnemonic(), MathType.Add);

		/// <summary>
		/// Visit a parse tree produced by the 'decrement'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="AssignNode"/> that represents the post decrement operator.</returns>
		public override ASTnode VisitDecrementS(CynevexGrammarParser.DecrementSContext context) => IncDec(context.mnemonic(), MathType.Sub);

		/// <summary>
		/// Visit a parse tree produced by the 'selfMath'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="AssignNode"/> that represents the shorthand math operator assignment.</returns>
		public override ASTnode VisitSelfMathS(CynevexGrammarParser.SelfMathSContext context) {
			// Only +, -, * and / are accepted; any other compound operator is reported with its
			// source text.
			var math = GetMath(context.op.Type, context.start.Line, context.op.Text);
			// The readonly check is on, because the parameter is written back.
			var paramCanRes = CanRes.GetCanCode(ResolveParameter(context.mnemonic()), context, true);
			// The right side is visited after the target lookup, so target errors are reported
			// first.
			var paramNode = Visit(context.expr());
			var sons = new List<ASTnode> {
				new PushParamLine(paramCanRes, context.start.Line),
				paramNode
			};

			// The right side is converted to the target's type; with a long target and a float
			// right side the cast lands after the right side, so the math always runs in the
			// target type.
			var cast = NumberTypes.ValidateTypesGetCastIfNeedAndCan(paramNode, paramCanRes.Type, context);
			// A null result means no cast was needed and nothing is added.
			if (cast != null) sons.Add(cast);

			// The MathLine has no sons of its own; it works on the nodes placed before it in the
			// son list and carries the target type.
			sons.Add(new MathLine(
				math.GetMath(paramCanRes.Type, context), paramCanRes.Type, context.start.Line));

			// The MathLine, the last son, is the value stored.
			return new AssignNode(paramCanRes, sons, sons.Last(), context);
		}

		/// <summary>
		/// Visit a parse tree produced by the 'incrementID'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="AssignNode"/> that represents the post increment operator.</returns>
		public override ASTnode VisitIncrementID(CynevexGrammarParser.IncrementIDContext context) => IncDecID(context.arrayIndirect(), MathType.Add);

		/// <summary>
		/// Visit a parse tree produced by the 'decrementID'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="AssignNode"/> that represents the post decrement operator.</returns>
		public override ASTnode VisitDecrementID(CynevexGrammarParser.DecrementIDContext context) => IncDecID(context.arrayIndirect(), MathType.Sub);

		/// <summary>
		/// Visit a parse tree produced by the 'selfMathID'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="AssignNode"/> that represents the shorthand math operator assignment.</returns>
		public override ASTnode VisitSelfMathID(CynevexGrammarParser.SelfMathIDContext context) {
			// Uses the same operator set as VisitSelfMathS.
			var math = GetMath(context.op.Type, context.start.Line, context.op.Text);
			var arr = context.arrayIndirect();
			// The readonly check is on, because the element is written back.
			var obj = VisitAndValidateIndirectIndex(arr, true);
			var canRes = obj.Res;

			// The right side is visited once and added as the second son.
			var expr = Visit(context.expr());
			var sons = new List<ASTnode>
			{
				Visit(arr),
				expr
			};

			// The right side is converted to the element type when the pair allows it.
			var cast = NumberTypes.ValidateTypesGetCastIfNeedAndCan(expr, canRes.Type, context);
			if (cast != null) sons.Add(cast);

			var mathLine = new MathLine(math.GetMath(canRes.Type, context), canRes.Type, context.start.Line);
			sons.Add(mathLine);
			// The index expression comes after the MathLine, ready for the store.
			sons.Add(obj.IndExpr);

			return new AssignNode(canRes, sons, mathLine, context);
		}

		/// <summary>
		/// Maps compound-assignment tokens to math kinds; tokens other than the four supported ones
		/// are reported with their text.
		/// </summary>
		MathType GetMath(int tokenType, int line, string op) {
			switch (tokenType) {
				case CynevexGrammarParser.ADD: return MathType.Add;
				case CynevexGrammarParser.SUB: return MathType.Sub;
				case CynevexGrammarParser.MUL: return MathType.Mul;
				case CynevexGrammarParser.DIV: return MathType.Div;
				default: throw new CompilerException(line, Local.Format(Local.UnrecognizedOperatorError, op));
			}
		}
		#endregion
		#region literals, commands and variables
		/// <summary>
		/// Visit a parse tree produced by the 'hex'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="PushConstLine"/> that represents the hex value push.</returns>
		public override ASTnode VisitHex(CynevexGrammarParser.HexContext context) => ParseAndCreateRegularLine(context, @"0x", 16);

		/// <summary>
		/// Visit a parse tree produced by the 'binary'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="PushConstLine"/> that represents the binary value push.</returns>
		public override ASTnode VisitBin(CynevexGrammarParser.BinContext context) => ParseAndCreateRegularLine(context, @"0b", 2);

		/// <summary>
		/// Visit a parse tree produced by the 'num'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="PushConstLine"/> that represents the number value push.</returns>
		public override ASTnode VisitNum(CynevexGrammarParser.NumContext context) {
			// ResolveNumeric supplies both the number type and the normalised text of the literal.
			NumberTypes.ResolveNumeric(context.numeric(), out var type, out var val);
			return new PushConstLine(type, val, context.start.Line);
		}

		/// <summary>
		/// Strips the prefix and parses the rest in the given radix, so "0x1F" gives 31 and "0b101"
		/// gives 5; Convert.ToInt32 reads eight hex digits as a signed value, so "0xFFFFFFFF" gives
		/// -1.
		/// </summary>
		static ASTnode ParseAndCreateRegularLine(ParserRuleContext context, string prefix, int radix) {
			try {
				return new PushConstLine(
					Convert.ToInt32(context.GetText().Substring(prefix.Length), radix),
					context.start.Line
				);
			} catch (CompilerException ex) {
				// A CompilerException from inside is rethrown with this literal's line.
				throw new CompilerException(context.start.Line, ex.Description);
			} catch (Exception ex) {
				// Any other failure, such as an invalid digit or an overflow, becomes a compile
				// error carrying the framework message.
				throw new CompilerException(context.start.Line, ex.Message);
			}
		}

		/// <summary>
		/// Visit a parse tree produced by the 'variable'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="PushParamLine"/> that represents the push param value.</returns>
		public override ASTnode VisitVariable(CynevexGrammarParser.VariableContext context) {
			// The variable text goes through definevar resolution before the CAN lookup, so
			// aliases compile to their real parameter.
			var line = context.start.Line;
			var canRes = CanRes.GetCanCode(CheckDefinevars(context.GetText(), line, out var _), context);
			return new PushParamLine(canRes, line);
		}

		/// <summary>
		/// Visit a parse tree produced by the 'commandS'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="CommandLine"/> that represents the command call.</returns>
		public override ASTnode VisitCommandS(CynevexGrammarParser.CommandSContext context) {
			// The raw command text is both the displayed name and the CAN lookup key.
			var cmd = context.GetText();
			var cr = CanRes.GetCanCode(cmd, context);
			return new CommandLine(cmd, cr, context);
		}

		/// <summary>
		/// Visit a parse tree produced by the 'commandID'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="CommandLine"/> that represents the command call.</returns>
		public override ASTnode VisitCommandID(CynevexGrammarParser.CommandIDContext context) {
			// Unlike the assignment forms, this access does not request the readonly check.
			var obj = VisitAndValidateIndirectIndex(context.arrayIndirect(), false);
			return new CommandLine(obj.ZeroIdxArr, obj.Res, new List<ASTnode> { obj.IndExpr }, context);
		}

		/// <summary>
		/// Visit a parse tree produced by the <c>arrayIndirect</c>
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="PushParamLine"/> that represents the indirect array element access.</returns>
		public override ASTnode VisitArray(CynevexGrammarParser.ArrayContext context) {
			#region compile time index verification
			// A constant index must resolve to long, so A[1.5] is rejected at compile time.
			NumberTypes.ResolveNumeric(context.numeric(), out var type, out _);
			if (type != NumberType.Long)
				throw new CompilerException(context.start.Line,
					Local.Format(Local.ArrayIndexCannotBeFloatError, type));
			#endregion
			var line = context.start.Line;
			// The whole text, index included, is resolved through definevars before the CAN
			// lookup.
			var canRes = CanRes.GetCanCode(CheckDefinevars(context.GetText(), line, out var _), context);
			return new PushParamLine(canRes, line);
		}

		/// <summary>
		/// Visit a parse tree produced by the <c>arrayIndirect</c>
		/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
		/// </summary>
		/// <returns><see cref="PushParamLine"/> that represents the indirect array element access.</returns>
		public override ASTnode VisitArrayIndirect(CynevexGrammarParser.ArrayIndirectContext context) {
			// No readonly check is requested, because the element is only read.
			var obj = VisitAndValidateIndirectIndex(context);
			return new PushParamLine(obj.Res, new List<ASTnode> { obj.IndExpr }, context.start.Line);
		}
		#endregion
		#region misc. statements
		/// <summary>
		/// Visit a parse tree produced by the 'printfS'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="PrintfLine"/> that represents the printf macro instruction.</returns>
		public override ASTnode VisitPrintfS(CynevexGrammarParser.PrintfSContext context) {
			// All printf errors are reported at the line where the statement starts.
			int line = context.start.Line;

			// A Print function is required on the controller

			if (SyvaZoHelper.GetMessageData("Print") == null)
				throw new CompilerException(line, Local.Format(Local.Printf_NotSupportedByController, "printf"));
			
			// And an Ethernet connection

			var cd = SyvaZoHelper.API.CurrentConnectionData;
			// A missing connection counts the same as a non-Ethernet channel.
			if (cd == null || cd.CommChannelType != ChannelType.Eth) {
				var msg = Local.Format(Local.Printf_SupportedOnlyOverEthernet, "printf");
				throw new CompilerException(line, msg);
			}

			#region parse the format string and validate processor data length

			// The token text still has its enclosing quotes at this point.
			string text = context.format.Text;

			// Fewer than two characters cannot hold both quotes; an empty literal of length 2
			// passes and leaves an empty format string.
			if (text.Length < 2) {
				var msg = Local.Format(Local.Printf_EmptyFormatString, "printf");
				throw new CompilerException(line, msg);
			}

			// Remove the enclosing quotes

			text = text.Substring(1, text.Length - 2);

			int computedLength;
			// Collects the specifier letters in order and estimates the longest output the format
			// can produce.
			var specifiers = GetPrintfFormatSpecifiers(text, context, out computedLength);

			// The estimate must not exceed 512; for example "x=%l" counts 2 plain characters plus
			// 20 for %l, giving 22.
			if (computedLength > 512) {
				var msg = Local.Format(Local.Printf_EffectiveLengthExceedsMaximum, "printf", computedLength, 512);
				throw new CompilerException(line, msg);
			}

			// Number of arguments written after the format string.
			int specCount = context.expr().Length;

			// Count of format specifiers MUST be the same as count of arguments

			if (specifiers.Count != specCount) {
				// The message reports the specifier count and the argument count.
				var msg = Local.Format(Local.Printf_FormatSpecifiersMismatch, "printf", specifiers.Count, specCount);
				throw new CompilerException(line, msg);
			}
			#endregion
			#region compile args - MUST be in reversed order

			// Capacity is preset to the argument count.
			var printArgs = new List<ASTnode>(specCount);

			// Arguments are visited in source order before any type checks.
			for (int i = 0; i < specCount; i++)
				printArgs.Add(Visit(context.expr(i)));

			// Each argument must match its specifier's expected type, with two widening exceptions
			// handled below.
			for (int i = 0; i < specCount; i++) {
				char printfSpec = specifiers[i];
				// Letters outside the supported set were already rejected while scanning the
				// format string.
				var currentType = GetExpectedPrintfType(printfSpec, line);
				var currentArg = CastRL(printArgs[i], line);
				var matches = currentArg.Type == currentType;

				// %b and %x expect a long but also accept a longlong, and the letter is then
				// rewritten to %B or %X.
				if (!matches) {
					if (printfSpec == 'b' || printfSpec == 'x')
						if (currentArg.Type == NumberType.LongLong) {
							matches = true;
							specifiers[i] = char.ToUpper(printfSpec);
						}
				}

				// %e and %E expect a float but also accept a double, and the letter is then
				// rewritten to %g or %G.
				if (!matches) {
					if (printfSpec == 'e' || printfSpec == 'E')
						if (currentArg.Type == NumberType.Double) {
							matches = true;
							specifiers[i] = printfSpec == 'e' ? 'g' : 'G';
						}
				}

				if (!matches) {
					// The message gives the 1-based argument position, the argument's type, the
					// specifier and the expected type.
					var msg = Local.Format(Local.Printf_ArgumentTypeMismatch, "printf", i + 1, NumberTypes.Str(currentArg.Type), printfSpec, NumberTypes.Str(currentType));
					throw new CompilerException(line, msg);
				}
			}
			#endregion
			#region rewrite and replace specifiers in the string

			// Applies the adjusted letters, so the stored string differs from the source when a
			// widening took place.
			var plainText = RewriteFormatSpecifiers(text, specifiers);

			// Arguments are reversed only after checking, so specifier i still matched argument i;
			// the string index line is then appended last.
			printArgs.Reverse();

			// Send string index to the controller, implemented as Simple Assign node.

			int strIdx = _Preprocessor.RegisterPrintfString(plainText);
			// The registered index is written as a PRINTFSTR constant into APrint, after all
			// arguments.
			printArgs.Add(new SimpleAssignLine("APrint", ", ", $"PRINTFSTR#{strIdx}", NumberType.Long, context));

			#endregion
			return new PrintfLine(printArgs, line);
		}
		#endregion
		#region array init list
		/// <summary>
		/// Visit a parse tree produced by the 'arrayInitList'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="StatementSequenceNode"/> of array inits.</returns>
		public override ASTnode VisitArrayInitList(CynevexGrammarParser.ArrayInitListContext context) {
			// Resolves the alias to its real array, the offset of its allocation and the highest
			// index that may be written.
			GetNameAndOffset(context.name.Text, context.start.Line, out var name, out var offset, out var maxIdx);

			var items = context.arrayInitItem();
			var inits = context.expr();

			var lines = new List<ASTnode>();
			// Holds user-facing indexes, so listing 2 once alone and again inside a range is an
			// error.
			var unique = new HashSet<int>();
			// Position of the next initialiser; it advances only when there is more than one
			// initialiser.
			var initIdx = 0;

			// Each item is either a single index or a range; items are handled in source order and
			// take initialisers in that order.
			for (int i = 0; i < items.Length; i++) {
				var idx = items[i].INT();
				var range = items[i].araryInitRange();

				if (idx != null) {
					// Indexes in the list are 1-based user indexes; the offset turns them into
					// real element indexes.
					var uIdx = int.Parse(idx.GetText());
					var index = offset + uIdx;

					AddArrayInitLine(lines, name, index, maxIdx, inits, uIdx,
						unique, ref initIdx, context);
				} else if (range != null) {
					// Both range ends are inclusive, so 3..5 covers 3, 4 and 5.
					var start = int.Parse(range.rangeStart.Text);
					var end = int.Parse(range.rangeEnd.Text);

					// A range must ascend and hold at least two indexes, so 5..5 and 5..3 are both
					// rejected.
					if (start >= end)
						throw new CompilerException(
							context.start.Line, Local.Format(Local.InvalidIndexesGroupError, Err, items[i].GetText()));

					// Each index in the range takes its own initialiser, or the single shared one.
					for (int j = start; j <= end; j++)
						AddArrayInitLine(lines, name, offset + j, maxIdx, inits, j,
							unique, ref initIdx, context);
				} else
					throw new CompilerException(
						context.start.Line, Local.Format(Local.InvalidIndexesGroupError, Err, items[i].GetText()));
			}

			// With several initialisers all of them must be used: items 1 and 3..4 with
			// initialisers a, b, c give 1=a, 3=b, 4=c and initIdx ends at 3; a single initialiser
			// is shared by every index.
			if (inits.Length != 1)
				if (initIdx != inits.Length)
					throw new CompilerException(context.start.Line, AssErr);

			// The result is a sequence of independent assignments in item order.
			return new StatementSequenceNode(lines);
		}

		/// <summary>
		/// Visit a parse tree produced by the 'arrayInitListAll'
		/// labeled alternative in <see cref="CynevexGrammarParser.statement"/>.
		/// </summary>
		/// <returns><see cref="StatementSequenceNode"/> of array inits.</returns>
		public override ASTnode VisitArrayInitListAll(CynevexGrammarParser.ArrayInitListAllContext context) {
			// Fills every element of the array with one value, from user index 1 up to the last
			// allowed index.
			GetNameAndOffset(context.name.Text, context.start.Line, out var name, out var offset, out var maxIdx);
			var lines = new List<ASTnode>();
			var expr = Visit(context.expr());
			// A constant is written directly into each element; anything else is evaluated once
			// per element.
			var constVal = expr.TryGetConstValue(context, out var type);

			if (constVal != null) {
				// With offset 9 and maxIdx 12, i runs 1 to 3 and writes elements 10, 11 and 12.
				for (int i = 1; i <= maxIdx - offset; i++)
					lines.Add(new AssignNode($@"{name}[{offset + i}]", @"=", constVal, type, context));
			} else {
				// The same visited expression node is added once for each element, each followed
				// by a pop into that element.
				for (int i = offset + 1; i <= maxIdx; i++) {
					var canRes = CanRes.GetCanCode($@"{name}[{i}]", context, true);
					lines.AddRange(new List<ASTnode> {
					expr,
					new PopParamLine(canRes, context.start.Line)
				});
				}
			}

			// An array with a single allowed element still produces one assignment.
			return new StatementSequenceNode(lines);
		}

		/// <summary>
		/// Checks one index and emits its assignment; the order of checks decides which error wins
		/// when several apply.
		/// </summary>
		void AddArrayInitLine(List<ASTnode> lines, string name, int index, int maxIdx, CynevexGrammarParser.ExprContext[] inits,
				int uIdx, HashSet<int> unique, ref int initIdx, CynevexGrammarParser.ArrayInitListContext context) {
			// More indexes than initialisers is reported before any range or duplicate problem.
			if (initIdx >= inits.Length)
				throw new CompilerException(context.start.Line, AssErr);

			// The real index, offset included, must not pass the array's last allowed index.
			if (index > maxIdx)
				throw new CompilerException(context.start.Line, Local.Format(Local.IndexExceedsAllowedRangeError, Err));

			// Duplicates are checked on the user index as written.
			if (unique.Contains(uIdx))
				throw new CompilerException(context.start.Line, Local.Format(Local.AmbiguousArrayIndexError, Err, uIdx));

			// Index 0 is never allowed in an initialisation list.
			if (uIdx == 0)
				throw new CompilerException(context.start.Line, Local.Format(Local.ArrayIndexCannotBeZeroError, Err));

			// The element name uses the real index, offset included.
			var canName = $@"{name}[{index}]";
			var init = inits[initIdx];
			var valNode = Visit(init);
			// Constants are stored through the textual AssignNode form, anything else by
			// evaluating and popping.
			var constVal = valNode.TryGetConstValue(context, out var type);

			if (constVal != null) {
				lines.Add(new AssignNode(canName, @"=", constVal, type, context));
			} else {
				// The readonly check is on, because the element is written.
				var canRes = CanRes.GetCanCode(canName, context, true);
				lines.AddRange(new List<ASTnode> {
				valNode,
				new PopParamLine(canRes, context.start.Line)
			});
			}

			// The index is recorded only after all checks pass and its lines are added.
			unique.Add(uIdx);

			// A single initialiser keeps initIdx at 0, so every index reuses it.
			if (inits.Length != 1)
				++initIdx;
		}

		/// <summary>
		/// Shared message prefix for all initialisation list errors.
		/// </summary>
		static readonly string Err = Local.ArrayAssignmentListErrorPrefix;
		/// <summary>
		/// Shared message for a mismatch between indexes and initialisers.
		/// </summary>
		static readonly string AssErr = Local.ArrayAssignmentListIndexesGroupsMismatchError;

		/// <summary>
		/// For a definevar allocation, offset is AllocStart - 1; with AllocStart 5 and AllocEnd 8,
		/// user index 1 maps to element 5, user index 4 to element 8, and user index 5 to element
		/// 9, which fails the range check.
		/// </summary>
		void GetNameAndOffset(string alias, int line, out string name, out int offset, out int maxIdx) {
			var aar = CheckArrayInitList(alias, line);

			// Only one-dimensional definevar arrays can be initialised from a list.
			if (aar != null && aar.NumOfDims > 1)
				throw new CompilerException(line, Local.Format(Local.MultiDimensionalArrayNotSupportedError, Err));

			var test = aar != null;
			// Without a definevar the name is used directly with no offset, so user index 1 is
			// element 1.
			offset = test ? aar.AllocStart - 1 : 0;
			name = test ? aar.BaseTarget : alias;

			// A definevar that is not an array gets -1, which the check below rejects.
			if (test)
				maxIdx = aar.IsArray ? aar.AllocEnd : -1;
			else
				maxIdx = SyvaZoHelper.GetMaxArrayIndexSetDefaultOnFail(name.Substring(1), -1);

			// Any limit below 1 means the name cannot be an array.
			if (maxIdx < 1)
				throw new CompilerException(line, Local.Format(Local.NotAnArrayError, Err, alias));
		}
		#endregion
		#region private functions - math
		/// <summary>
		/// Unary operations never cast: the result takes the operand's type, and the math is chosen
		/// for that type.
		/// </summary>
		ASTnode HandleOneOperandMath(MathType math, CynevexGrammarParser.ExprContext expr, ParserRuleContext context) {
			var visitExpr = Visit(expr);
			var rl = CastRL(visitExpr, context.start.Line);
			return new MathLine(
				math.GetMath(rl.Type, context), rl.Type, new List<ASTnode> { visitExpr }, context.start.Line);
		}

		/// <summary>
		/// Builds a binary MathLine; when the operand types differ, one operand is converted to the
		/// other's type according to a fixed ranking.
		/// </summary>
		ASTnode HandleTwoOperandMath(MathType math, CynevexGrammarParser.ExprContext expr1, CynevexGrammarParser.ExprContext expr2, ParserRuleContext context) {

			var visitExpr1 = Visit(expr1);
			var visitExpr2 = Visit(expr2);

			var rl1 = CastRL(visitExpr1, context.start.Line);
			var rl2 = CastRL(visitExpr2, context.start.Line);

			var sons = new List<ASTnode> { visitExpr1 };

			// Equal types need no conversion, and the result keeps that type.
			if (rl1.Type == rl2.Type) {
				sons.Add(visitExpr2);
				return new MathLine(math.GetMath(rl1.Type, context), rl1.Type, sons, context.start.Line);
			}

			// CASTING

			// Try to cast straight away if we have a push constant
			// Updates the rl2 type so the method can return imediately after the cast checks

			var castFunc = NumberTypes.CastTo(rl2.Type, rl1.Type);
			// When the second operand is a literal and that conversion is not lossy, the literal
			// is simply retyped in place, with no cast node.
			if (rl2 is PushConstLine pushConst && castFunc?.LossyCast == false) {
				// Even a retyped literal must pass the allowed-cast check.
				NumberTypes.ValidateCastAllowed(castFunc, rl1.Type, rl2.Type, context.start.Line);
				pushConst.UpdateType(rl1.Type);
				sons.Add(visitExpr2);
				return new MathLine(math.GetMath(rl1.Type, context), rl1.Type, sons, context.start.Line);
			}

			// Ranking is double, then float, then longlong; the first operand is tested first at
			// each rank, and the operand with the higher-ranked type becomes the target.
			bool shouldCastSecondExpr;
			if (rl1.Type == NumberType.Double) {
				// The first operand is double, so the second is converted to double.
				castFunc = NumberTypes.CastTo(rl2.Type, rl1.Type); shouldCastSecondExpr = false;
			} else if (rl2.Type == NumberType.Double) {
				// The second operand is double, so the first is converted to double.
				castFunc = NumberTypes.CastTo(rl1.Type, rl2.Type); shouldCastSecondExpr = true;
			} else if (rl1.Type == NumberType.Float) {
				// The first operand is float and the second is neither double nor float.
				castFunc = NumberTypes.CastTo(rl2.Type, rl1.Type); shouldCastSecondExpr = false;
			} else if (rl2.Type == NumberType.Float) {
				// The second operand is float and the first is neither double nor float.
				castFunc = NumberTypes.CastTo(rl1.Type, rl2.Type); shouldCastSecondExpr = true;
			} else if (rl1.Type == NumberType.LongLong) {
				// The first operand is longlong and the second is of a lower rank.
				castFunc = NumberTypes.CastTo(rl2.Type, rl1.Type); shouldCastSecondExpr = false;
			} else if (rl2.Type == NumberType.LongLong) {
				// The second operand is longlong and the first is of a lower rank.
				castFunc = NumberTypes.CastTo(rl1.Type, rl2.Type); shouldCastSecondExpr = true;
			} else {
				// Reached when the types differ and neither is one of the three ranked types.
				throw new CompilerException(context.start.Line, Local.Format(Local.CynevexGrammarVisitor_UnresolvedCastTarget, NumberTypes.Str(rl1.Type), NumberTypes.Str(rl2.Type)));
			}

			// May still reject a pair whose conversion is not allowed.
			NumberTypes.ValidateCastAllowed(castFunc, rl1.Type, rl2.Type, context.start.Line);

			// When true, the cast goes right after the first operand and the result takes the
			// second operand's type: a long a plus a double b gives sons a, cast, b and a double
			// result.
			if (shouldCastSecondExpr) {
				sons.Add(new MathLine(castFunc.GetMath(rl1.Type, context), rl1.Type, context.start.Line));
				sons.Add(visitExpr2);
				return new MathLine(math.GetMath(rl2.Type, context), rl2.Type, sons, context.start.Line);
			} else {
				// Otherwise the cast follows the second operand and the result takes the first
				// operand's type.
				sons.Add(visitExpr2);
				sons.Add(new MathLine(castFunc.GetMath(rl2.Type, context), rl2.Type, context.start.Line));
				return new MathLine(math.GetMath(rl1.Type, context), rl1.Type, sons, context.start.Line);
			}
		}

		/// <summary>
		/// Parameters that only accept constant assignments; computed values are rejected in
		/// VisitAssignS.
		/// </summary>
		static readonly List<string> _ConstOnlyFunctions = new List<string> {
			"WaitTime", "WaitStatus", "PushParam"
		};
		#endregion
		#region private functions - inc dec
		/// <summary>
		/// Increments or decrements a named parameter by pushing it, pushing a step constant,
		/// applying the math and storing the result back.
		/// </summary>
		ASTnode IncDec(CynevexGrammarParser.MnemonicContext context, MathType math) {
			var param = GetParameterAndType(context);
			var can = param.Parameter;
			// The readonly check is on, because the value is written back.
			var canRes = CanRes.GetCanCode(can, context, true);

			// Pointer definevars step by the constant 65536; all other parameters step by their
			// type's unit value.
			var incDec = param.Type != null ?
					65536.ToString() :
					canRes.Type.Unit();

			// The MathLine has no sons; it works on the two pushes placed before it.
			var mathLine = new MathLine(
						math.GetMath(canRes.Type, context), canRes.Type, context.start.Line);

			return new AssignNode(canRes, new List<ASTnode> {
				new PushParamLine(canRes, context.start.Line),
				new PushConstLine(canRes.Type, incDec, context.start.Line),
				mathLine
			}, mathLine, context);
		}

		/// <summary>
		/// Same as IncDec for an indirect array element, but always steps by the unit of the
		/// element type.
		/// </summary>
		ASTnode IncDecID(CynevexGrammarParser.ArrayIndirectContext context, MathType math) {
			var obj = VisitAndValidateIndirectIndex(context, true);
			var canRes = obj.Res;
			var mathLine = new MathLine(math.GetMath(canRes.Type, context), canRes.Type, context.start.Line);

			// The context is visited again for the push, so the index expression appears both
			// inside the push and as the last son for the store.
			return new AssignNode(canRes, new List<ASTnode> {
				Visit(context),
				new PushConstLine(canRes.Type, canRes.Type.Unit(), context.start.Line),
				mathLine,
				obj.IndExpr
			}, mathLine, context);
		}
		#endregion
		#region private functions - printf
		/// <summary>
		/// Maps each specifier letter to the argument type it expects; %b and %x expect long and %e
		/// and %E expect float, before any widening.
		/// </summary>
		static NumberType GetExpectedPrintfType(char spec, int line) {
			switch (spec) {
				case 'l': return NumberType.Long;
				case 'f': return NumberType.Float;
				case 'd': return NumberType.Double;
				case 'L': return NumberType.LongLong;
				case 'b': return NumberType.Long;
				case 'x': return NumberType.Long;
				case 'e': return NumberType.Float;
				case 'E': return NumberType.Float;
			}
			// Reached only for letters that were not already rejected while scanning the format
			// string.
			throw new CompilerException(line, Local.Format(Local.Printf_UnsupportedFormatSpecifier, "Print", spec));
		}

		/// <summary>
		/// Copies the format string and replaces each specifier letter with its entry in
		/// specifiers, in order; it scans the same way as GetPrintfFormatSpecifiers so the count
		/// lines up.
		/// </summary>
		static string RewriteFormatSpecifiers(string text, List<char> specifiers) {
			var sb = new StringBuilder(text.Length);
			var count = 0;

			for (int i = 0; i < text.Length; i++)
				if (text[i] != '%') {
					sb.Append(text[i]);
				} else {
					// '%%' - escaped percent sign, MUST be copyed as is

					if (i + 1 < text.Length)
						if (text[i + 1] == '%') {
							// The escaped percent is written out unchanged and both characters are
							// consumed.
							sb.Append("%%");
							i++;
							continue;
						}

					// The original letter is dropped and its adjusted form from the list is
					// written instead.
					sb.Append('%');
					sb.Append(specifiers[count++]);
					i++;
				}

			return sb.ToString();
		}

		/// <summary>
		/// Scans the format string once, collecting specifier letters in order and counting plain
		/// characters as 1, %% as 1, %x as 18, %b as 66 and every other specifier as 20.
		/// </summary>
		List<char> GetPrintfFormatSpecifiers(string text, CynevexGrammarParser.PrintfSContext context, out int computedLength) {
			var result = new List<char>();
			int length = 0;

			for (int i = 0; i < text.Length; i++)
				if (text[i] != '%')
					length++;
				else {
					// A single % at the end has no letter to read.
					if (i + 1 >= text.Length)
						throw new CompilerException(context.start.Line,
							Local.Format(Local.Printf_FormatStringEndsWithPercent, "Print"));

					// Only the one character right after % is read as the specifier; flags, widths
					// and precisions are not accepted.
					char current = text[i + 1];

					// '%%' - escaped percent sign, skip it counting as one plain character

					if (current == '%') {
						length++;
						i++;
						continue;
					}

					// Unsupported letters are rejected here, before type checking.
					if (!SupportedPrintfSpecifiers.Contains(current))
						throw new CompilerException(context.start.Line,
							Local.Format(Local.Printf_UnsupportedFormatSpecifier, "Print", current));

					// Letters are kept in source order, so specifier i pairs with argument i.
					result.Add(current);

					// %x - max. 18 chars per arg
					// %b - max. 66 chars per arg
					// others - max. 20 chars per arg

					length += current == 'x' ? 18 : current == 'b' ? 64 + 2 : 20;
					i++;
				}

			computedLength = length;
			return result;
		}

		/// <summary>
		/// The eight specifier letters accepted in printf format strings.
		/// </summary>
		static readonly HashSet<char> SupportedPrintfSpecifiers =
			new HashSet<char> { 'l', 'd', 'f', 'L', 'b', 'x', 'e', 'E' };
		#endregion
		#region private functions - misc.
		/// <summary>
		/// Resolves script text to a real parameter: user parameters are tried first on the full
		/// text, then definevars on the name before any '['; when neither applies the text is
		/// returned as it stands.
		/// </summary>
		string CheckDefinevars(string parameter, int lineNum, out DefinevarData defVarData) {
			// lineNum is 1-based, while the merged line list is indexed from 0.
			var line = _Preprocessor.MergedLineList[lineNum - 1];

			// Check promoted parameters first

			defVarData = _Preprocessor.FindUserParam(parameter);

			// A user parameter with no target for this scope falls through to the definevar
			// lookup.
			if (defVarData != null) {
				var realParameter = defVarData.FindTarget(parameter, line.ScopePupFile);
				if (!string.IsNullOrEmpty(realParameter))
					return realParameter;
			}

			var firstIdx = parameter.IndexOf('[');
			// With no '[' IndexOf gives -1, and a '[' at position 0 also keeps the full text.
			var mnemonic = firstIdx <= 0 ? parameter : parameter.Substring(0, firstIdx);
			defVarData = _Preprocessor.FindDefinevar(mnemonic);
			if (defVarData != null) {
				var realParameter = defVarData.FindTarget(parameter, line.ScopePupFile);
				// A definevar found by name but with no target for this usage is an error rather
				// than a fall-through.
				if (string.IsNullOrEmpty(realParameter))
					throw new CompilerException(lineNum, Local.Format(Local.InvalidArrayUsageError, NumberTypes.DefineVar(defVarData.Type)));
				return realParameter;
			}

			// Neither a user parameter nor a definevar, so the text is used as a plain parameter
			// name.
			return parameter;
		}

		/// <summary>
		/// Enforces the operator rule: a mnemonic that takes a parameter must use a comma, any
		/// other must use '='.
		/// </summary>
		static void ThrowIfFuncWithoutParameterOrOpMismatch(string mnemonic, int opType, int line) {
			CommandLine.GetFuncCmdParams(mnemonic, out var hasParam, out var res);
			// A mnemonic can have a parameter entry while refusing an assigned value.
			if (hasParam && !res)
				throw new CompilerException(line, Local.Format(Local.FunctionDoesNotRequireParameterError, mnemonic));

			if (hasParam && opType != CynevexGrammarParser.COMMA)
				throw new CompilerException(line, Local.Format(Local.FunctionParameterCommaError, mnemonic));

			if (!hasParam && opType != CynevexGrammarParser.EQ)
				throw new CompilerException(line, Local.Format(Local.ParameterValueEqualsError, mnemonic));
		}

		/// <summary>
		/// Every typed use of a node passes through here, so an expression that cannot act as a
		/// RegularLine fails in one place.
		/// </summary>
		static RegularLine CastRL(ASTnode arg, int line) {
			return arg.CastToRegularLine(line);
		}

		/// <summary>
		/// Returns the definevar allocation valid in the scope of the given 1-based line, or null
		/// when the name is not a definevar.
		/// </summary>
		DefinevarAlloc CheckArrayInitList(string name, int line) {
			var defVarData = _Preprocessor.FindDefinevar(name);
			if (defVarData == null) return null;
			var line2 = _Preprocessor.MergedLineList[line - 1];
			return defVarData.FindAlloc(line2.ScopePupFile);
		}

		/// <summary>
		/// Definevar resolution of a mnemonic where only the resolved text is needed.
		/// </summary>
		string ResolveParameter(CynevexGrammarParser.MnemonicContext context) =>
			CheckDefinevars(context.GetText(), context.start.Line, out var _);

		/// <summary>
		/// Type is filled only when the definevar is marked as a pointer; otherwise it stays null
		/// even for a typed definevar.
		/// </summary>
		PtrObj GetParameterAndType(CynevexGrammarParser.MnemonicContext context) {
			var text = CheckDefinevars(context.GetText(), context.start.Line, out var defVarData);
			return new PtrObj {
				Parameter = text,
				Type = defVarData?.IsPointer == true ? defVarData.Type : (NumberType?)null
			};
		}

		/// <summary>
		/// Index expressions must be long; the access is always addressed through the "[0]" element
		/// of the array name as written, and the readonly check runs only when requested.
		/// </summary>
		IndObj VisitAndValidateIndirectIndex(CynevexGrammarParser.ArrayIndirectContext context, bool throwIfReadonly = false) {
			// The whole feature is refused when indirect indexing is turned off.
			if (!SyvaZoHelper.AllowIndirectArrayIndex)
				throw new CompilerException(
					context.start.Line, Local.IndirectArrayAccessNotSupportedError);

			// The index is visited before the array name is looked up, so index errors are
			// reported first.
			var idx = Visit(context.idxExpr);
			var type = CastRL(idx, context.start.Line).Type;

			#region compile time index verification
			// A float index such as A[i*0.5] is rejected at compile time.
			if (type != NumberType.Long)
				throw new CompilerException(context.start.Line,
					Local.Format(Local.ArrayIndexCannotBeFloatError, type));
			#endregion

			// The name is taken as written, not resolved through definevars, before "[0]" is
			// appended.
			var zIdxArr = context.name.Text + "[0]";
			// The true final argument matches the one VisitAssignS passes for AJump[0].
			var res = CanRes.GetCanCode(zIdxArr, context, throwIfReadonly, false, 0D, true);
			return new IndObj { ZeroIdxArr = zIdxArr, IndExpr = idx, Res = res };
		}
		#endregion
	}
}
