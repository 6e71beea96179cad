using System;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;

namespace UPLCompiler
{
    /// <summary>
    /// This interface defines a complete generic visitor for a parse tree produced
    /// by <see cref="GrammarTestParser"/>.
    /// </summary>
    /// <typeparam name="Result">The return type of the visit operation.</typeparam>
    [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
    [System.CLSCompliant(false)]
    public interface IGrammarTestVisitor<Result> : IParseTreeVisitor<Result> {
        /// <summary>
        /// Visit a parse tree produced by the <c>parens</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitParens([NotNull] GrammarTestParser.ParensContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>compare</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCompare([NotNull] GrammarTestParser.CompareContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>mod</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitMod([NotNull] GrammarTestParser.ModContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>log</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitLog([NotNull] GrammarTestParser.LogContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>cos</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCos([NotNull] GrammarTestParser.CosContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>log10</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitLog10([NotNull] GrammarTestParser.Log10Context context);
        /// <summary>
        /// Visit a parse tree produced by the <c>compareNot</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCompareNot([NotNull] GrammarTestParser.CompareNotContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>bin</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitBin([NotNull] GrammarTestParser.BinContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>bitWiseOr</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitBitWiseOr([NotNull] GrammarTestParser.BitWiseOrContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>addressOf</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitAddressOf([NotNull] GrammarTestParser.AddressOfContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>atan</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitAtan([NotNull] GrammarTestParser.AtanContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>mulDiv</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitMulDiv([NotNull] GrammarTestParser.MulDivContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>cotan</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCotan([NotNull] GrammarTestParser.CotanContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>shiftLeft</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitShiftLeft([NotNull] GrammarTestParser.ShiftLeftContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>sqrt</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitSqrt([NotNull] GrammarTestParser.SqrtContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>lessThan</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitLessThan([NotNull] GrammarTestParser.LessThanContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>sin</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitSin([NotNull] GrammarTestParser.SinContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>lessEqualThan</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitLessEqualThan([NotNull] GrammarTestParser.LessEqualThanContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>hex</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitHex([NotNull] GrammarTestParser.HexContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>power</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitPower([NotNull] GrammarTestParser.PowerContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>exp</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitExp([NotNull] GrammarTestParser.ExpContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>atan2</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitAtan2([NotNull] GrammarTestParser.Atan2Context context);
        /// <summary>
        /// Visit a parse tree produced by the <c>greaterThan</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitGreaterThan([NotNull] GrammarTestParser.GreaterThanContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>funcAsExpr</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitFuncAsExpr([NotNull] GrammarTestParser.FuncAsExprContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>tan</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitTan([NotNull] GrammarTestParser.TanContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>arr</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitArr([NotNull] GrammarTestParser.ArrContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>pointer</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitPointer([NotNull] GrammarTestParser.PointerContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>logicalNot</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitLogicalNot([NotNull] GrammarTestParser.LogicalNotContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>bitWiseAnd</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitBitWiseAnd([NotNull] GrammarTestParser.BitWiseAndContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>var</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVar([NotNull] GrammarTestParser.VarContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>bitWiseNot</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitBitWiseNot([NotNull] GrammarTestParser.BitWiseNotContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>logicalAnd</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitLogicalAnd([NotNull] GrammarTestParser.LogicalAndContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>addSub</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitAddSub([NotNull] GrammarTestParser.AddSubContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>acos</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitAcos([NotNull] GrammarTestParser.AcosContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>int</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitInt([NotNull] GrammarTestParser.IntContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>bitWiseXor</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitBitWiseXor([NotNull] GrammarTestParser.BitWiseXorContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>shiftRight</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitShiftRight([NotNull] GrammarTestParser.ShiftRightContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>abs</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitAbs([NotNull] GrammarTestParser.AbsContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>greaterEqualThan</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitGreaterEqualThan([NotNull] GrammarTestParser.GreaterEqualThanContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>negate</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitNegate([NotNull] GrammarTestParser.NegateContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>asin</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitAsin([NotNull] GrammarTestParser.AsinContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>logicalOr</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitLogicalOr([NotNull] GrammarTestParser.LogicalOrContext context);
        /// <summary>
        /// Visit a parse tree produced by the <c>arrInd</c>
        /// labeled alternative in <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitArrInd([NotNull] GrammarTestParser.ArrIndContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.program"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitProgram([NotNull] GrammarTestParser.ProgramContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.statementSeq"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitStatementSeq([NotNull] GrammarTestParser.StatementSeqContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.statement"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitStatement([NotNull] GrammarTestParser.StatementContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.forInitS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitForInitS([NotNull] GrammarTestParser.ForInitSContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.forLoopS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitForLoopS([NotNull] GrammarTestParser.ForLoopSContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.forS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitForS([NotNull] GrammarTestParser.ForSContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.whileS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitWhileS([NotNull] GrammarTestParser.WhileSContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.continueS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitContinueS([NotNull] GrammarTestParser.ContinueSContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.breakS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitBreakS([NotNull] GrammarTestParser.BreakSContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.ifElseS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIfElseS([NotNull] GrammarTestParser.IfElseSContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.switchCaseS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitSwitchCaseS([NotNull] GrammarTestParser.SwitchCaseSContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.simpleAssignS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitSimpleAssignS([NotNull] GrammarTestParser.SimpleAssignSContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.assignS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitAssignS([NotNull] GrammarTestParser.AssignSContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.incrementS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIncrementS([NotNull] GrammarTestParser.IncrementSContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.decrementS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitDecrementS([NotNull] GrammarTestParser.DecrementSContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.selfMathS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitSelfMathS([NotNull] GrammarTestParser.SelfMathSContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.ptrAssignS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitPtrAssignS([NotNull] GrammarTestParser.PtrAssignSContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.simpleAssignID"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitSimpleAssignID([NotNull] GrammarTestParser.SimpleAssignIDContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.assignID"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitAssignID([NotNull] GrammarTestParser.AssignIDContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.incrementID"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIncrementID([NotNull] GrammarTestParser.IncrementIDContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.decrementID"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitDecrementID([NotNull] GrammarTestParser.DecrementIDContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.selfMathID"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitSelfMathID([NotNull] GrammarTestParser.SelfMathIDContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.ptrAssignID"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitPtrAssignID([NotNull] GrammarTestParser.PtrAssignIDContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.ptrAssignExprS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitPtrAssignExprS([NotNull] GrammarTestParser.PtrAssignExprSContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.simpleInt"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitSimpleInt([NotNull] GrammarTestParser.SimpleIntContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.variable"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVariable([NotNull] GrammarTestParser.VariableContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.array"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitArray([NotNull] GrammarTestParser.ArrayContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.mnemonic"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitMnemonic([NotNull] GrammarTestParser.MnemonicContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.commandS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCommandS([NotNull] GrammarTestParser.CommandSContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.commandID"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCommandID([NotNull] GrammarTestParser.CommandIDContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.arrayIndirect"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitArrayIndirect([NotNull] GrammarTestParser.ArrayIndirectContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.araryInitRange"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitAraryInitRange([NotNull] GrammarTestParser.AraryInitRangeContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.arrayInitItem"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitArrayInitItem([NotNull] GrammarTestParser.ArrayInitItemContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.arrayInitList"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitArrayInitList([NotNull] GrammarTestParser.ArrayInitListContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.arrayInitListAll"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitArrayInitListAll([NotNull] GrammarTestParser.ArrayInitListAllContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.funcCall"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitFuncCall([NotNull] GrammarTestParser.FuncCallContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.faMnemonic"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitFaMnemonic([NotNull] GrammarTestParser.FaMnemonicContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.faArrInd"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitFaArrInd([NotNull] GrammarTestParser.FaArrIndContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.mnemArr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitMnemArr([NotNull] GrammarTestParser.MnemArrContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.funcAssign"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitFuncAssign([NotNull] GrammarTestParser.FuncAssignContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GrammarTestParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitExpr([NotNull] GrammarTestParser.ExprContext context);
    }
}
