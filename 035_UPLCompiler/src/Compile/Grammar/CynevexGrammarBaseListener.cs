using System;
using Antlr4.Runtime.Misc;
using IErrorNode = Antlr4.Runtime.Tree.IErrorNode;
using ITerminalNode = Antlr4.Runtime.Tree.ITerminalNode;
using IToken = Antlr4.Runtime.IToken;
using ParserRuleContext = Antlr4.Runtime.ParserRuleContext;

namespace UPLCompiler.Compile.Grammar {
using System.CodeDom.Compiler;

/// <summary>
/// This class provides an empty implementation of <see cref="ICynevexGrammarListener"/>,
/// which can be extended to create a listener which only needs to handle a subset
/// of the available methods.
/// </summary>
[GeneratedCode("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public class CynevexGrammarBaseListener : ICynevexGrammarListener {
	/// <summary>
	/// Enter a parse tree produced by the <c>Parens</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.primaryExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterParens([NotNull] CynevexGrammarParser.ParensContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>Parens</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.primaryExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitParens([NotNull] CynevexGrammarParser.ParensContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>CastToL</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.castFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCastToL([NotNull] CynevexGrammarParser.CastToLContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>CastToL</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.castFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCastToL([NotNull] CynevexGrammarParser.CastToLContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>CastToF</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.castFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCastToF([NotNull] CynevexGrammarParser.CastToFContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>CastToF</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.castFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCastToF([NotNull] CynevexGrammarParser.CastToFContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>CastToLL</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.castFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCastToLL([NotNull] CynevexGrammarParser.CastToLLContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>CastToLL</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.castFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCastToLL([NotNull] CynevexGrammarParser.CastToLLContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>CastToD</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.castFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCastToD([NotNull] CynevexGrammarParser.CastToDContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>CastToD</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.castFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCastToD([NotNull] CynevexGrammarParser.CastToDContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>Sin</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSin([NotNull] CynevexGrammarParser.SinContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>Sin</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSin([NotNull] CynevexGrammarParser.SinContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>Asin</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAsin([NotNull] CynevexGrammarParser.AsinContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>Asin</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAsin([NotNull] CynevexGrammarParser.AsinContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>Cos</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCos([NotNull] CynevexGrammarParser.CosContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>Cos</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCos([NotNull] CynevexGrammarParser.CosContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>Acos</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAcos([NotNull] CynevexGrammarParser.AcosContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>Acos</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAcos([NotNull] CynevexGrammarParser.AcosContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>Tan</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTan([NotNull] CynevexGrammarParser.TanContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>Tan</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTan([NotNull] CynevexGrammarParser.TanContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>Cotan</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCotan([NotNull] CynevexGrammarParser.CotanContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>Cotan</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCotan([NotNull] CynevexGrammarParser.CotanContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>Atan</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAtan([NotNull] CynevexGrammarParser.AtanContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>Atan</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAtan([NotNull] CynevexGrammarParser.AtanContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>Atan2</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAtan2([NotNull] CynevexGrammarParser.Atan2Context context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>Atan2</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAtan2([NotNull] CynevexGrammarParser.Atan2Context context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>Abs</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAbs([NotNull] CynevexGrammarParser.AbsContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>Abs</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAbs([NotNull] CynevexGrammarParser.AbsContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>Sqrt</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSqrt([NotNull] CynevexGrammarParser.SqrtContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>Sqrt</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSqrt([NotNull] CynevexGrammarParser.SqrtContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>Exp</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExp([NotNull] CynevexGrammarParser.ExpContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>Exp</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExp([NotNull] CynevexGrammarParser.ExpContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>Log</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLog([NotNull] CynevexGrammarParser.LogContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>Log</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLog([NotNull] CynevexGrammarParser.LogContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>Log10</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLog10([NotNull] CynevexGrammarParser.Log10Context context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>Log10</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLog10([NotNull] CynevexGrammarParser.Log10Context context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>Power</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPower([NotNull] CynevexGrammarParser.PowerContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>Power</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPower([NotNull] CynevexGrammarParser.PowerContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>Round</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterRound([NotNull] CynevexGrammarParser.RoundContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>Round</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitRound([NotNull] CynevexGrammarParser.RoundContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>Floor</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFloor([NotNull] CynevexGrammarParser.FloorContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>Floor</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFloor([NotNull] CynevexGrammarParser.FloorContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>Ceil</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCeil([NotNull] CynevexGrammarParser.CeilContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>Ceil</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.mathFunc"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCeil([NotNull] CynevexGrammarParser.CeilContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>AddressOf</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.primaryExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAddressOf([NotNull] CynevexGrammarParser.AddressOfContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>AddressOf</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.primaryExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAddressOf([NotNull] CynevexGrammarParser.AddressOfContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>Pointer</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.primaryExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPointer([NotNull] CynevexGrammarParser.PointerContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>Pointer</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.primaryExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPointer([NotNull] CynevexGrammarParser.PointerContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>PointerExpr</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.primaryExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPointerExpr([NotNull] CynevexGrammarParser.PointerExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>PointerExpr</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.primaryExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPointerExpr([NotNull] CynevexGrammarParser.PointerExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>BadType</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.primaryExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBadType([NotNull] CynevexGrammarParser.BadTypeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>BadType</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.primaryExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBadType([NotNull] CynevexGrammarParser.BadTypeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>Negate</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.unaryExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterNegate([NotNull] CynevexGrammarParser.NegateContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>Negate</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.unaryExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitNegate([NotNull] CynevexGrammarParser.NegateContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>BitInv</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.unaryExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBitInv([NotNull] CynevexGrammarParser.BitInvContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>BitInv</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.unaryExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBitInv([NotNull] CynevexGrammarParser.BitInvContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>LogicNot</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.unaryExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLogicNot([NotNull] CynevexGrammarParser.LogicNotContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>LogicNot</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.unaryExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLogicNot([NotNull] CynevexGrammarParser.LogicNotContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>MulDivMod</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.multiplicativeExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMulDivMod([NotNull] CynevexGrammarParser.MulDivModContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>MulDivMod</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.multiplicativeExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMulDivMod([NotNull] CynevexGrammarParser.MulDivModContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>AddSub</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.additiveExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAddSub([NotNull] CynevexGrammarParser.AddSubContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>AddSub</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.additiveExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAddSub([NotNull] CynevexGrammarParser.AddSubContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>BitShift</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.shiftExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBitShift([NotNull] CynevexGrammarParser.BitShiftContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>BitShift</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.shiftExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBitShift([NotNull] CynevexGrammarParser.BitShiftContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>Relational</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.relationalExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterRelational([NotNull] CynevexGrammarParser.RelationalContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>Relational</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.relationalExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitRelational([NotNull] CynevexGrammarParser.RelationalContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>Equality</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.equalityExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterEquality([NotNull] CynevexGrammarParser.EqualityContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>Equality</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.equalityExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitEquality([NotNull] CynevexGrammarParser.EqualityContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>BitAnd</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.bitAndExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBitAnd([NotNull] CynevexGrammarParser.BitAndContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>BitAnd</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.bitAndExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBitAnd([NotNull] CynevexGrammarParser.BitAndContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>BitXor</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.bitXorExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBitXor([NotNull] CynevexGrammarParser.BitXorContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>BitXor</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.bitXorExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBitXor([NotNull] CynevexGrammarParser.BitXorContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>BitOr</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.bitOrExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBitOr([NotNull] CynevexGrammarParser.BitOrContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>BitOr</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.bitOrExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBitOr([NotNull] CynevexGrammarParser.BitOrContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>LogicAnd</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.logicAndExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLogicAnd([NotNull] CynevexGrammarParser.LogicAndContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>LogicAnd</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.logicAndExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLogicAnd([NotNull] CynevexGrammarParser.LogicAndContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>LogicOr</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.logicOrExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLogicOr([NotNull] CynevexGrammarParser.LogicOrContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>LogicOr</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.logicOrExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLogicOr([NotNull] CynevexGrammarParser.LogicOrContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>Num</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.numeric"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterNum([NotNull] CynevexGrammarParser.NumContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>Num</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.numeric"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitNum([NotNull] CynevexGrammarParser.NumContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>Hex</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.numeric"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterHex([NotNull] CynevexGrammarParser.HexContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>Hex</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.numeric"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitHex([NotNull] CynevexGrammarParser.HexContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>Bin</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.numeric"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBin([NotNull] CynevexGrammarParser.BinContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>Bin</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.numeric"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBin([NotNull] CynevexGrammarParser.BinContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>Var</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.variable"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVar([NotNull] CynevexGrammarParser.VarContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>Var</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.variable"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVar([NotNull] CynevexGrammarParser.VarContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>Arr</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.variable"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterArr([NotNull] CynevexGrammarParser.ArrContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>Arr</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.variable"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitArr([NotNull] CynevexGrammarParser.ArrContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>ArrInd</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.variable"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterArrInd([NotNull] CynevexGrammarParser.ArrIndContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>ArrInd</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.variable"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitArrInd([NotNull] CynevexGrammarParser.ArrIndContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>FuncAsExpr</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.funcAsExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFuncAsExpr([NotNull] CynevexGrammarParser.FuncAsExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>FuncAsExpr</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.funcAsExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFuncAsExpr([NotNull] CynevexGrammarParser.FuncAsExprContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.program"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterProgram([NotNull] CynevexGrammarParser.ProgramContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.program"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitProgram([NotNull] CynevexGrammarParser.ProgramContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.statementSeq"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterStatementSeq([NotNull] CynevexGrammarParser.StatementSeqContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.statementSeq"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitStatementSeq([NotNull] CynevexGrammarParser.StatementSeqContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.statement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterStatement([NotNull] CynevexGrammarParser.StatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.statement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitStatement([NotNull] CynevexGrammarParser.StatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.forInitS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterForInitS([NotNull] CynevexGrammarParser.ForInitSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.forInitS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitForInitS([NotNull] CynevexGrammarParser.ForInitSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.forLoopS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterForLoopS([NotNull] CynevexGrammarParser.ForLoopSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.forLoopS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitForLoopS([NotNull] CynevexGrammarParser.ForLoopSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.forS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterForS([NotNull] CynevexGrammarParser.ForSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.forS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitForS([NotNull] CynevexGrammarParser.ForSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.whileS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterWhileS([NotNull] CynevexGrammarParser.WhileSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.whileS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitWhileS([NotNull] CynevexGrammarParser.WhileSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.continueS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterContinueS([NotNull] CynevexGrammarParser.ContinueSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.continueS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitContinueS([NotNull] CynevexGrammarParser.ContinueSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.breakS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBreakS([NotNull] CynevexGrammarParser.BreakSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.breakS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBreakS([NotNull] CynevexGrammarParser.BreakSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.ifElseS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIfElseS([NotNull] CynevexGrammarParser.IfElseSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.ifElseS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIfElseS([NotNull] CynevexGrammarParser.IfElseSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.caseVal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCaseVal([NotNull] CynevexGrammarParser.CaseValContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.caseVal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCaseVal([NotNull] CynevexGrammarParser.CaseValContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.switchCaseS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSwitchCaseS([NotNull] CynevexGrammarParser.SwitchCaseSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.switchCaseS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSwitchCaseS([NotNull] CynevexGrammarParser.SwitchCaseSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.assignS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAssignS([NotNull] CynevexGrammarParser.AssignSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.assignS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAssignS([NotNull] CynevexGrammarParser.AssignSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.incrementS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIncrementS([NotNull] CynevexGrammarParser.IncrementSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.incrementS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIncrementS([NotNull] CynevexGrammarParser.IncrementSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.decrementS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDecrementS([NotNull] CynevexGrammarParser.DecrementSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.decrementS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDecrementS([NotNull] CynevexGrammarParser.DecrementSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.selfMathS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSelfMathS([NotNull] CynevexGrammarParser.SelfMathSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.selfMathS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSelfMathS([NotNull] CynevexGrammarParser.SelfMathSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.assignID"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAssignID([NotNull] CynevexGrammarParser.AssignIDContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.assignID"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAssignID([NotNull] CynevexGrammarParser.AssignIDContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.incrementID"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIncrementID([NotNull] CynevexGrammarParser.IncrementIDContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.incrementID"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIncrementID([NotNull] CynevexGrammarParser.IncrementIDContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.decrementID"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDecrementID([NotNull] CynevexGrammarParser.DecrementIDContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.decrementID"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDecrementID([NotNull] CynevexGrammarParser.DecrementIDContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.selfMathID"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSelfMathID([NotNull] CynevexGrammarParser.SelfMathIDContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.selfMathID"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSelfMathID([NotNull] CynevexGrammarParser.SelfMathIDContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.ptrAssignS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPtrAssignS([NotNull] CynevexGrammarParser.PtrAssignSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.ptrAssignS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPtrAssignS([NotNull] CynevexGrammarParser.PtrAssignSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.ptrAssignExprS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPtrAssignExprS([NotNull] CynevexGrammarParser.PtrAssignExprSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.ptrAssignExprS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPtrAssignExprS([NotNull] CynevexGrammarParser.PtrAssignExprSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.ptrAssignID"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPtrAssignID([NotNull] CynevexGrammarParser.PtrAssignIDContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.ptrAssignID"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPtrAssignID([NotNull] CynevexGrammarParser.PtrAssignIDContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.variable"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVariable([NotNull] CynevexGrammarParser.VariableContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.variable"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVariable([NotNull] CynevexGrammarParser.VariableContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.array"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterArray([NotNull] CynevexGrammarParser.ArrayContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.array"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitArray([NotNull] CynevexGrammarParser.ArrayContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.mnemonic"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMnemonic([NotNull] CynevexGrammarParser.MnemonicContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.mnemonic"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMnemonic([NotNull] CynevexGrammarParser.MnemonicContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.commandS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCommandS([NotNull] CynevexGrammarParser.CommandSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.commandS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCommandS([NotNull] CynevexGrammarParser.CommandSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.commandID"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCommandID([NotNull] CynevexGrammarParser.CommandIDContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.commandID"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCommandID([NotNull] CynevexGrammarParser.CommandIDContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.arrayIndirect"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterArrayIndirect([NotNull] CynevexGrammarParser.ArrayIndirectContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.arrayIndirect"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitArrayIndirect([NotNull] CynevexGrammarParser.ArrayIndirectContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.printfS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPrintfS([NotNull] CynevexGrammarParser.PrintfSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.printfS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPrintfS([NotNull] CynevexGrammarParser.PrintfSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.araryInitRange"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAraryInitRange([NotNull] CynevexGrammarParser.AraryInitRangeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.araryInitRange"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAraryInitRange([NotNull] CynevexGrammarParser.AraryInitRangeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.arrayInitItem"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterArrayInitItem([NotNull] CynevexGrammarParser.ArrayInitItemContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.arrayInitItem"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitArrayInitItem([NotNull] CynevexGrammarParser.ArrayInitItemContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.arrayInitList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterArrayInitList([NotNull] CynevexGrammarParser.ArrayInitListContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.arrayInitList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitArrayInitList([NotNull] CynevexGrammarParser.ArrayInitListContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.arrayInitListAll"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterArrayInitListAll([NotNull] CynevexGrammarParser.ArrayInitListAllContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.arrayInitListAll"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitArrayInitListAll([NotNull] CynevexGrammarParser.ArrayInitListAllContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.funcCall"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFuncCall([NotNull] CynevexGrammarParser.FuncCallContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.funcCall"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFuncCall([NotNull] CynevexGrammarParser.FuncCallContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.faMnemonic"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFaMnemonic([NotNull] CynevexGrammarParser.FaMnemonicContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.faMnemonic"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFaMnemonic([NotNull] CynevexGrammarParser.FaMnemonicContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.faArrInd"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFaArrInd([NotNull] CynevexGrammarParser.FaArrIndContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.faArrInd"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFaArrInd([NotNull] CynevexGrammarParser.FaArrIndContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.mnemArr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMnemArr([NotNull] CynevexGrammarParser.MnemArrContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.mnemArr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMnemArr([NotNull] CynevexGrammarParser.MnemArrContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.funcAssign"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFuncAssign([NotNull] CynevexGrammarParser.FuncAssignContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.funcAssign"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFuncAssign([NotNull] CynevexGrammarParser.FuncAssignContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.numeric"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterNumeric([NotNull] CynevexGrammarParser.NumericContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.numeric"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitNumeric([NotNull] CynevexGrammarParser.NumericContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="CynevexGrammarParser.expr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExpr([NotNull] CynevexGrammarParser.ExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="CynevexGrammarParser.expr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExpr([NotNull] CynevexGrammarParser.ExprContext context) { }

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
} // namespace UPLCompiler.Compile.Grammar
