namespace UPLCompiler.Compile.Grammar {
using System;
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using DFA = Antlr4.Runtime.Dfa.DFA;

/// <summary>
/// This interface defines a complete generic visitor for a parse tree produced
/// by <see cref="CynevexGrammarParser"/>.
/// </summary>
/// <typeparam name="Result">The return type of the visit operation.</typeparam>
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public interface ICynevexGrammarVisitor<Result> : IParseTreeVisitor<Result> {
	/// <summary>
	/// Visit a parse tree produced by the <c>parens</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitParens([NotNull] CynevexGrammarParser.ParensContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>castToL</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitCastToL([NotNull] CynevexGrammarParser.CastToLContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>castToF</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitCastToF([NotNull] CynevexGrammarParser.CastToFContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>castToLL</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitCastToLL([NotNull] CynevexGrammarParser.CastToLLContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>castToD</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitCastToD([NotNull] CynevexGrammarParser.CastToDContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>sin</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSin([NotNull] CynevexGrammarParser.SinContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>asin</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAsin([NotNull] CynevexGrammarParser.AsinContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>cos</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitCos([NotNull] CynevexGrammarParser.CosContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>acos</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAcos([NotNull] CynevexGrammarParser.AcosContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>tan</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitTan([NotNull] CynevexGrammarParser.TanContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>cotan</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitCotan([NotNull] CynevexGrammarParser.CotanContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>atan</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAtan([NotNull] CynevexGrammarParser.AtanContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>atan2</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAtan2([NotNull] CynevexGrammarParser.Atan2Context context);
	/// <summary>
	/// Visit a parse tree produced by the <c>abs</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAbs([NotNull] CynevexGrammarParser.AbsContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>sqrt</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSqrt([NotNull] CynevexGrammarParser.SqrtContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>exp</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitExp([NotNull] CynevexGrammarParser.ExpContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>log</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitLog([NotNull] CynevexGrammarParser.LogContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>log10</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitLog10([NotNull] CynevexGrammarParser.Log10Context context);
	/// <summary>
	/// Visit a parse tree produced by the <c>power</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitPower([NotNull] CynevexGrammarParser.PowerContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>round</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitRound([NotNull] CynevexGrammarParser.RoundContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>floor</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFloor([NotNull] CynevexGrammarParser.FloorContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>ceil</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitCeil([NotNull] CynevexGrammarParser.CeilContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>addressOf</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAddressOf([NotNull] CynevexGrammarParser.AddressOfContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>pointer</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitPointer([NotNull] CynevexGrammarParser.PointerContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>pointerExpr</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitPointerExpr([NotNull] CynevexGrammarParser.PointerExprContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>badType</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitBadType([NotNull] CynevexGrammarParser.BadTypeContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>negate</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitNegate([NotNull] CynevexGrammarParser.NegateContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>bitInv</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitBitInv([NotNull] CynevexGrammarParser.BitInvContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>logicNot</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitLogicNot([NotNull] CynevexGrammarParser.LogicNotContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>mulDivMod</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitMulDivMod([NotNull] CynevexGrammarParser.MulDivModContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>addSub</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAddSub([NotNull] CynevexGrammarParser.AddSubContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>bitShift</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitBitShift([NotNull] CynevexGrammarParser.BitShiftContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>relational</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitRelational([NotNull] CynevexGrammarParser.RelationalContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>equality</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitEquality([NotNull] CynevexGrammarParser.EqualityContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>bitAnd</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitBitAnd([NotNull] CynevexGrammarParser.BitAndContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>bitXor</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitBitXor([NotNull] CynevexGrammarParser.BitXorContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>bitOr</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitBitOr([NotNull] CynevexGrammarParser.BitOrContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>logicAnd</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitLogicAnd([NotNull] CynevexGrammarParser.LogicAndContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>logicOr</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitLogicOr([NotNull] CynevexGrammarParser.LogicOrContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>num</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitNum([NotNull] CynevexGrammarParser.NumContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>hex</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitHex([NotNull] CynevexGrammarParser.HexContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>bin</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitBin([NotNull] CynevexGrammarParser.BinContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>var</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitVar([NotNull] CynevexGrammarParser.VarContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>arr</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitArr([NotNull] CynevexGrammarParser.ArrContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>arrInd</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitArrInd([NotNull] CynevexGrammarParser.ArrIndContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>funcAsExpr</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFuncAsExpr([NotNull] CynevexGrammarParser.FuncAsExprContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.program"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitProgram([NotNull] CynevexGrammarParser.ProgramContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.statementSeq"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitStatementSeq([NotNull] CynevexGrammarParser.StatementSeqContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.statement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitStatement([NotNull] CynevexGrammarParser.StatementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.forInitS"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitForInitS([NotNull] CynevexGrammarParser.ForInitSContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.forLoopS"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitForLoopS([NotNull] CynevexGrammarParser.ForLoopSContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.forS"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitForS([NotNull] CynevexGrammarParser.ForSContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.whileS"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitWhileS([NotNull] CynevexGrammarParser.WhileSContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.continueS"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitContinueS([NotNull] CynevexGrammarParser.ContinueSContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.breakS"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitBreakS([NotNull] CynevexGrammarParser.BreakSContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.ifElseS"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitIfElseS([NotNull] CynevexGrammarParser.IfElseSContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.caseVal"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitCaseVal([NotNull] CynevexGrammarParser.CaseValContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.switchCaseS"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSwitchCaseS([NotNull] CynevexGrammarParser.SwitchCaseSContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.assignS"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAssignS([NotNull] CynevexGrammarParser.AssignSContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.incrementS"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitIncrementS([NotNull] CynevexGrammarParser.IncrementSContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.decrementS"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitDecrementS([NotNull] CynevexGrammarParser.DecrementSContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.selfMathS"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSelfMathS([NotNull] CynevexGrammarParser.SelfMathSContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.assignID"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAssignID([NotNull] CynevexGrammarParser.AssignIDContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.incrementID"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitIncrementID([NotNull] CynevexGrammarParser.IncrementIDContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.decrementID"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitDecrementID([NotNull] CynevexGrammarParser.DecrementIDContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.selfMathID"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSelfMathID([NotNull] CynevexGrammarParser.SelfMathIDContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.ptrAssignS"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitPtrAssignS([NotNull] CynevexGrammarParser.PtrAssignSContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.ptrAssignExprS"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitPtrAssignExprS([NotNull] CynevexGrammarParser.PtrAssignExprSContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.ptrAssignID"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitPtrAssignID([NotNull] CynevexGrammarParser.PtrAssignIDContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.variable"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitVariable([NotNull] CynevexGrammarParser.VariableContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.array"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitArray([NotNull] CynevexGrammarParser.ArrayContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.mnemonic"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitMnemonic([NotNull] CynevexGrammarParser.MnemonicContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.commandS"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitCommandS([NotNull] CynevexGrammarParser.CommandSContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.commandID"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitCommandID([NotNull] CynevexGrammarParser.CommandIDContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.arrayIndirect"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitArrayIndirect([NotNull] CynevexGrammarParser.ArrayIndirectContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.printfS"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitPrintfS([NotNull] CynevexGrammarParser.PrintfSContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.araryInitRange"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAraryInitRange([NotNull] CynevexGrammarParser.AraryInitRangeContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.arrayInitItem"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitArrayInitItem([NotNull] CynevexGrammarParser.ArrayInitItemContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.arrayInitList"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitArrayInitList([NotNull] CynevexGrammarParser.ArrayInitListContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.arrayInitListAll"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitArrayInitListAll([NotNull] CynevexGrammarParser.ArrayInitListAllContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.funcCall"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFuncCall([NotNull] CynevexGrammarParser.FuncCallContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.faMnemonic"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFaMnemonic([NotNull] CynevexGrammarParser.FaMnemonicContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.faArrInd"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFaArrInd([NotNull] CynevexGrammarParser.FaArrIndContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.mnemArr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitMnemArr([NotNull] CynevexGrammarParser.MnemArrContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.funcAssign"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFuncAssign([NotNull] CynevexGrammarParser.FuncAssignContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.numeric"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitNumeric([NotNull] CynevexGrammarParser.NumericContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitExpr([NotNull] CynevexGrammarParser.ExprContext context);
}
} // namespace UPLCompiler.Compile.Grammar
