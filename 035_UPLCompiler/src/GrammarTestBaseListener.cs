using Antlr4.Runtime.Misc;
using IErrorNode = Antlr4.Runtime.Tree.IErrorNode;
using ITerminalNode = Antlr4.Runtime.Tree.ITerminalNode;
using ParserRuleContext = Antlr4.Runtime.ParserRuleContext;

namespace UPLCompiler {
using Antlr4.Runtime.Tree;

/// <summary>
/// This class provides an empty implementation of <see cref="IGrammarTestListener"/>,
/// which can be extended to create a listener which only needs to handle a subset
/// of the available methods.
/// </summary>
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public class GrammarTestBaseListener : IGrammarTestListener {
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.parens"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterParens([NotNull] GrammarTestParser.ParensContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.parens"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitParens([NotNull] GrammarTestParser.ParensContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.compare"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCompare([NotNull] GrammarTestParser.CompareContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.compare"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCompare([NotNull] GrammarTestParser.CompareContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.mod"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMod([NotNull] GrammarTestParser.ModContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.mod"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMod([NotNull] GrammarTestParser.ModContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.log"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLog([NotNull] GrammarTestParser.LogContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.log"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLog([NotNull] GrammarTestParser.LogContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.cos"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCos([NotNull] GrammarTestParser.CosContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.cos"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCos([NotNull] GrammarTestParser.CosContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.log10"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLog10([NotNull] GrammarTestParser.Log10Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.log10"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLog10([NotNull] GrammarTestParser.Log10Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.compareNot"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCompareNot([NotNull] GrammarTestParser.CompareNotContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.compareNot"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCompareNot([NotNull] GrammarTestParser.CompareNotContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.bin"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBin([NotNull] GrammarTestParser.BinContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.bin"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBin([NotNull] GrammarTestParser.BinContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.bitWiseOr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBitWiseOr([NotNull] GrammarTestParser.BitWiseOrContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.bitWiseOr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBitWiseOr([NotNull] GrammarTestParser.BitWiseOrContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.addressOf"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAddressOf([NotNull] GrammarTestParser.AddressOfContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.addressOf"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAddressOf([NotNull] GrammarTestParser.AddressOfContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.atan"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAtan([NotNull] GrammarTestParser.AtanContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.atan"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAtan([NotNull] GrammarTestParser.AtanContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.mulDiv"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMulDiv([NotNull] GrammarTestParser.MulDivContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.mulDiv"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMulDiv([NotNull] GrammarTestParser.MulDivContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.cotan"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCotan([NotNull] GrammarTestParser.CotanContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.cotan"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCotan([NotNull] GrammarTestParser.CotanContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.shiftLeft"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterShiftLeft([NotNull] GrammarTestParser.ShiftLeftContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.shiftLeft"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitShiftLeft([NotNull] GrammarTestParser.ShiftLeftContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.sqrt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSqrt([NotNull] GrammarTestParser.SqrtContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.sqrt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSqrt([NotNull] GrammarTestParser.SqrtContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.lessThan"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLessThan([NotNull] GrammarTestParser.LessThanContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.lessThan"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLessThan([NotNull] GrammarTestParser.LessThanContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.sin"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSin([NotNull] GrammarTestParser.SinContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.sin"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSin([NotNull] GrammarTestParser.SinContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.lessEqualThan"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLessEqualThan([NotNull] GrammarTestParser.LessEqualThanContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.lessEqualThan"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLessEqualThan([NotNull] GrammarTestParser.LessEqualThanContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.hex"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterHex([NotNull] GrammarTestParser.HexContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.hex"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitHex([NotNull] GrammarTestParser.HexContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.power"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPower([NotNull] GrammarTestParser.PowerContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.power"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPower([NotNull] GrammarTestParser.PowerContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.exp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExp([NotNull] GrammarTestParser.ExpContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.exp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExp([NotNull] GrammarTestParser.ExpContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.atan2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAtan2([NotNull] GrammarTestParser.Atan2Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.atan2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAtan2([NotNull] GrammarTestParser.Atan2Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.greaterThan"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterGreaterThan([NotNull] GrammarTestParser.GreaterThanContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.greaterThan"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitGreaterThan([NotNull] GrammarTestParser.GreaterThanContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.funcAsExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFuncAsExpr([NotNull] GrammarTestParser.FuncAsExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.funcAsExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFuncAsExpr([NotNull] GrammarTestParser.FuncAsExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.tan"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTan([NotNull] GrammarTestParser.TanContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.tan"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTan([NotNull] GrammarTestParser.TanContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.arr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterArr([NotNull] GrammarTestParser.ArrContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.arr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitArr([NotNull] GrammarTestParser.ArrContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.pointer"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPointer([NotNull] GrammarTestParser.PointerContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.pointer"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPointer([NotNull] GrammarTestParser.PointerContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.logicalNot"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLogicalNot([NotNull] GrammarTestParser.LogicalNotContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.logicalNot"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLogicalNot([NotNull] GrammarTestParser.LogicalNotContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.bitWiseAnd"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBitWiseAnd([NotNull] GrammarTestParser.BitWiseAndContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.bitWiseAnd"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBitWiseAnd([NotNull] GrammarTestParser.BitWiseAndContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.var"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVar([NotNull] GrammarTestParser.VarContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.var"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVar([NotNull] GrammarTestParser.VarContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.bitWiseNot"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBitWiseNot([NotNull] GrammarTestParser.BitWiseNotContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.bitWiseNot"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBitWiseNot([NotNull] GrammarTestParser.BitWiseNotContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.logicalAnd"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLogicalAnd([NotNull] GrammarTestParser.LogicalAndContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.logicalAnd"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLogicalAnd([NotNull] GrammarTestParser.LogicalAndContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.addSub"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAddSub([NotNull] GrammarTestParser.AddSubContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.addSub"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAddSub([NotNull] GrammarTestParser.AddSubContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.acos"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAcos([NotNull] GrammarTestParser.AcosContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.acos"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAcos([NotNull] GrammarTestParser.AcosContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.int"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterInt([NotNull] GrammarTestParser.IntContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.int"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitInt([NotNull] GrammarTestParser.IntContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.bitWiseXor"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBitWiseXor([NotNull] GrammarTestParser.BitWiseXorContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.bitWiseXor"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBitWiseXor([NotNull] GrammarTestParser.BitWiseXorContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.shiftRight"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterShiftRight([NotNull] GrammarTestParser.ShiftRightContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.shiftRight"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitShiftRight([NotNull] GrammarTestParser.ShiftRightContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.abs"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAbs([NotNull] GrammarTestParser.AbsContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.abs"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAbs([NotNull] GrammarTestParser.AbsContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.greaterEqualThan"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterGreaterEqualThan([NotNull] GrammarTestParser.GreaterEqualThanContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.greaterEqualThan"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitGreaterEqualThan([NotNull] GrammarTestParser.GreaterEqualThanContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.negate"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterNegate([NotNull] GrammarTestParser.NegateContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.negate"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitNegate([NotNull] GrammarTestParser.NegateContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.asin"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAsin([NotNull] GrammarTestParser.AsinContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.asin"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAsin([NotNull] GrammarTestParser.AsinContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.logicalOr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLogicalOr([NotNull] GrammarTestParser.LogicalOrContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.logicalOr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLogicalOr([NotNull] GrammarTestParser.LogicalOrContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.arrInd"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterArrInd([NotNull] GrammarTestParser.ArrIndContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.arrInd"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitArrInd([NotNull] GrammarTestParser.ArrIndContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.program"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterProgram([NotNull] GrammarTestParser.ProgramContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.program"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitProgram([NotNull] GrammarTestParser.ProgramContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.statementSeq"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterStatementSeq([NotNull] GrammarTestParser.StatementSeqContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.statementSeq"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitStatementSeq([NotNull] GrammarTestParser.StatementSeqContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.statement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterStatement([NotNull] GrammarTestParser.StatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.statement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitStatement([NotNull] GrammarTestParser.StatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.forInitS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterForInitS([NotNull] GrammarTestParser.ForInitSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.forInitS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitForInitS([NotNull] GrammarTestParser.ForInitSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.forLoopS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterForLoopS([NotNull] GrammarTestParser.ForLoopSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.forLoopS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitForLoopS([NotNull] GrammarTestParser.ForLoopSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.forS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterForS([NotNull] GrammarTestParser.ForSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.forS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitForS([NotNull] GrammarTestParser.ForSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.whileS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterWhileS([NotNull] GrammarTestParser.WhileSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.whileS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitWhileS([NotNull] GrammarTestParser.WhileSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.continueS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterContinueS([NotNull] GrammarTestParser.ContinueSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.continueS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitContinueS([NotNull] GrammarTestParser.ContinueSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.breakS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBreakS([NotNull] GrammarTestParser.BreakSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.breakS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBreakS([NotNull] GrammarTestParser.BreakSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.ifElseS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIfElseS([NotNull] GrammarTestParser.IfElseSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.ifElseS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIfElseS([NotNull] GrammarTestParser.IfElseSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.switchCaseS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSwitchCaseS([NotNull] GrammarTestParser.SwitchCaseSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.switchCaseS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSwitchCaseS([NotNull] GrammarTestParser.SwitchCaseSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.simpleAssignS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSimpleAssignS([NotNull] GrammarTestParser.SimpleAssignSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.simpleAssignS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSimpleAssignS([NotNull] GrammarTestParser.SimpleAssignSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.assignS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAssignS([NotNull] GrammarTestParser.AssignSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.assignS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAssignS([NotNull] GrammarTestParser.AssignSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.incrementS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIncrementS([NotNull] GrammarTestParser.IncrementSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.incrementS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIncrementS([NotNull] GrammarTestParser.IncrementSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.decrementS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDecrementS([NotNull] GrammarTestParser.DecrementSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.decrementS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDecrementS([NotNull] GrammarTestParser.DecrementSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.selfMathS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSelfMathS([NotNull] GrammarTestParser.SelfMathSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.selfMathS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSelfMathS([NotNull] GrammarTestParser.SelfMathSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.ptrAssignS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPtrAssignS([NotNull] GrammarTestParser.PtrAssignSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.ptrAssignS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPtrAssignS([NotNull] GrammarTestParser.PtrAssignSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.simpleAssignID"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSimpleAssignID([NotNull] GrammarTestParser.SimpleAssignIDContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.simpleAssignID"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSimpleAssignID([NotNull] GrammarTestParser.SimpleAssignIDContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.assignID"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAssignID([NotNull] GrammarTestParser.AssignIDContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.assignID"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAssignID([NotNull] GrammarTestParser.AssignIDContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.incrementID"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIncrementID([NotNull] GrammarTestParser.IncrementIDContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.incrementID"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIncrementID([NotNull] GrammarTestParser.IncrementIDContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.decrementID"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDecrementID([NotNull] GrammarTestParser.DecrementIDContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.decrementID"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDecrementID([NotNull] GrammarTestParser.DecrementIDContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.selfMathID"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSelfMathID([NotNull] GrammarTestParser.SelfMathIDContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.selfMathID"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSelfMathID([NotNull] GrammarTestParser.SelfMathIDContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.ptrAssignID"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPtrAssignID([NotNull] GrammarTestParser.PtrAssignIDContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.ptrAssignID"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPtrAssignID([NotNull] GrammarTestParser.PtrAssignIDContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.ptrAssignExprS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPtrAssignExprS([NotNull] GrammarTestParser.PtrAssignExprSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.ptrAssignExprS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPtrAssignExprS([NotNull] GrammarTestParser.PtrAssignExprSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>simpleInt</c>
	/// labeled alternative in <see cref="GrammarTestParser.int"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSimpleInt([NotNull] GrammarTestParser.SimpleIntContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>simpleInt</c>
	/// labeled alternative in <see cref="GrammarTestParser.int"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSimpleInt([NotNull] GrammarTestParser.SimpleIntContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.variable"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVariable([NotNull] GrammarTestParser.VariableContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.variable"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVariable([NotNull] GrammarTestParser.VariableContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.array"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterArray([NotNull] GrammarTestParser.ArrayContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.array"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitArray([NotNull] GrammarTestParser.ArrayContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.mnemonic"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMnemonic([NotNull] GrammarTestParser.MnemonicContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.mnemonic"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMnemonic([NotNull] GrammarTestParser.MnemonicContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.commandS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCommandS([NotNull] GrammarTestParser.CommandSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.commandS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCommandS([NotNull] GrammarTestParser.CommandSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.commandID"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCommandID([NotNull] GrammarTestParser.CommandIDContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.commandID"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCommandID([NotNull] GrammarTestParser.CommandIDContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.arrayIndirect"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterArrayIndirect([NotNull] GrammarTestParser.ArrayIndirectContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.arrayIndirect"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitArrayIndirect([NotNull] GrammarTestParser.ArrayIndirectContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.araryInitRange"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAraryInitRange([NotNull] GrammarTestParser.AraryInitRangeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.araryInitRange"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAraryInitRange([NotNull] GrammarTestParser.AraryInitRangeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.arrayInitItem"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterArrayInitItem([NotNull] GrammarTestParser.ArrayInitItemContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.arrayInitItem"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitArrayInitItem([NotNull] GrammarTestParser.ArrayInitItemContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.arrayInitList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterArrayInitList([NotNull] GrammarTestParser.ArrayInitListContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.arrayInitList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitArrayInitList([NotNull] GrammarTestParser.ArrayInitListContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.arrayInitListAll"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterArrayInitListAll([NotNull] GrammarTestParser.ArrayInitListAllContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.arrayInitListAll"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitArrayInitListAll([NotNull] GrammarTestParser.ArrayInitListAllContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.funcCall"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFuncCall([NotNull] GrammarTestParser.FuncCallContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.funcCall"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFuncCall([NotNull] GrammarTestParser.FuncCallContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.faMnemonic"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFaMnemonic([NotNull] GrammarTestParser.FaMnemonicContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.faMnemonic"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFaMnemonic([NotNull] GrammarTestParser.FaMnemonicContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.faArrInd"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFaArrInd([NotNull] GrammarTestParser.FaArrIndContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.faArrInd"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFaArrInd([NotNull] GrammarTestParser.FaArrIndContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.mnemArr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMnemArr([NotNull] GrammarTestParser.MnemArrContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.mnemArr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMnemArr([NotNull] GrammarTestParser.MnemArrContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.funcAssign"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFuncAssign([NotNull] GrammarTestParser.FuncAssignContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.funcAssign"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFuncAssign([NotNull] GrammarTestParser.FuncAssignContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GrammarTestParser.expr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExpr([NotNull] GrammarTestParser.ExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GrammarTestParser.expr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExpr([NotNull] GrammarTestParser.ExprContext context) { }

	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void EnterEveryRule([NotNull] ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void ExitEveryRule([NotNull] ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void VisitTerminal([NotNull] ITerminalNode node) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void VisitErrorNode([NotNull] IErrorNode node) { }
}
} // namespace UPLCompiler
