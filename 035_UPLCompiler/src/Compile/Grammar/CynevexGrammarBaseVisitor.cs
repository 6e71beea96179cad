namespace UPLCompiler.Compile.Grammar{
using Antlr4.Runtime.Misc;
using IErrorNode = Antlr4.Runtime.Tree.IErrorNode;
using ITerminalNode = Antlr4.Runtime.Tree.ITerminalNode;
using IToken = Antlr4.Runtime.IToken;
using ParserRuleContext = Antlr4.Runtime.ParserRuleContext;

/// <summary>
/// This class provides an empty implementation of <see cref="ICynevexGrammarVisitor{Result}"/>,
/// which can be extended to create a visitor which only needs to handle a subset
/// of the available methods.
/// </summary>
/// <typeparam name="Result">
/// The return type of the visit operation. Use <see cref="object"/> for
/// operations with no return type.
/// </typeparam>
[System.Diagnostics.CodeAnalysis.SuppressMessage("NDepend", "ND1000:MethodTooComplex", Justification = "Generated code")]
[System.Diagnostics.CodeAnalysis.SuppressMessage("NDepend", "ND1206:TypeCouldBeSealed", Justification = "Generated code")]
[System.Diagnostics.CodeAnalysis.SuppressMessage("NDepend", "ND1200:AvoidTooManyMethods", Justification = "Generated code")]
[System.Diagnostics.CodeAnalysis.SuppressMessage("NDepend", "ND1001:MethodsShouldNotBeLongerThan", Justification = "Generated code")]
[System.Diagnostics.CodeAnalysis.SuppressMessage("NDepend", "ND1502:AvoidNestingMethodCallsTooDeep", Justification = "Generated code")]
[System.Diagnostics.CodeAnalysis.SuppressMessage("NDepend", "ND1207:AvoidDefiningTooManyNamespaces", Justification = "Generated code")]
[System.Diagnostics.CodeAnalysis.SuppressMessage("NDepend", "ND1501:AvoidCodeDuplicatedInSiblingMethods", Justification = "Generated code")]
[System.Diagnostics.CodeAnalysis.SuppressMessage("NDepend", "ND1701:IdentifiersShouldNotBeTooLong", Justification = "Generated code")]
[System.Diagnostics.CodeAnalysis.SuppressMessage("NDepend", "ND2501:TypeComesFromTooManyNamespaces", Justification = "Generated code")]
[System.Diagnostics.CodeAnalysis.SuppressMessage("NDepend", "ND2504:AvoidTypeCastToConcreteClass", Justification = "Generated code")]
[System.Diagnostics.CodeAnalysis.SuppressMessage("NDepend", "ND1400:AvoidCommentHidingCode", Justification = "Generated code")]
[System.Diagnostics.CodeAnalysis.SuppressMessage("NDepend", "ND2703:AvoidRedundantCommentDocumentingCode", Justification = "Generated code")]
[System.Diagnostics.CodeAnalysis.SuppressMessage("NDepend", "ND1700:IdentifiersShouldRespectNamingDefinition", Justification = "Generated code")]
[System.Diagnostics.CodeAnalysis.SuppressMessage("NDepend", "ND1603:AvoidLargeFiles", Justification = "Generated code")]
[System.Diagnostics.CodeAnalysis.SuppressMessage("NDepend", "ND1602:AvoidLargeClasses", Justification = "Generated code")]
[System.Diagnostics.CodeAnalysis.SuppressMessage("NDepend", "ND1504:CodeDuplicatedInSiblingMethods", Justification = "Generated code")]
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public class CynevexGrammarBaseVisitor<Result> : Antlr4.Runtime.Tree.AbstractParseTreeVisitor<Result>, ICynevexGrammarVisitor<Result> {
	/// <summary>
	/// Visit a parse tree produced by the <c>Parens</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitParens([NotNull] CynevexGrammarParser.ParensContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>CastToL</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitCastToL([NotNull] CynevexGrammarParser.CastToLContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>CastToF</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitCastToF([NotNull] CynevexGrammarParser.CastToFContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>CastToLL</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitCastToLL([NotNull] CynevexGrammarParser.CastToLLContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>CastToD</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitCastToD([NotNull] CynevexGrammarParser.CastToDContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>Sin</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitSin([NotNull] CynevexGrammarParser.SinContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>Asin</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitAsin([NotNull] CynevexGrammarParser.AsinContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>Cos</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitCos([NotNull] CynevexGrammarParser.CosContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>Acos</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitAcos([NotNull] CynevexGrammarParser.AcosContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>Tan</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitTan([NotNull] CynevexGrammarParser.TanContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>Cotan</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitCotan([NotNull] CynevexGrammarParser.CotanContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>Atan</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitAtan([NotNull] CynevexGrammarParser.AtanContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>Atan2</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitAtan2([NotNull] CynevexGrammarParser.Atan2Context context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>Abs</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitAbs([NotNull] CynevexGrammarParser.AbsContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>Sqrt</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitSqrt([NotNull] CynevexGrammarParser.SqrtContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>Exp</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitExp([NotNull] CynevexGrammarParser.ExpContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>Log</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitLog([NotNull] CynevexGrammarParser.LogContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>Log10</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitLog10([NotNull] CynevexGrammarParser.Log10Context context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>Power</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitPower([NotNull] CynevexGrammarParser.PowerContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>Round</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitRound([NotNull] CynevexGrammarParser.RoundContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>Floor</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitFloor([NotNull] CynevexGrammarParser.FloorContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>Ceil</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitCeil([NotNull] CynevexGrammarParser.CeilContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>AddressOf</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitAddressOf([NotNull] CynevexGrammarParser.AddressOfContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>Pointer</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitPointer([NotNull] CynevexGrammarParser.PointerContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>PointerExpr</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitPointerExpr([NotNull] CynevexGrammarParser.PointerExprContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>BadType</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitBadType([NotNull] CynevexGrammarParser.BadTypeContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>Negate</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitNegate([NotNull] CynevexGrammarParser.NegateContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>BitInv</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitBitInv([NotNull] CynevexGrammarParser.BitInvContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>LogicNot</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitLogicNot([NotNull] CynevexGrammarParser.LogicNotContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>MulDivMod</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitMulDivMod([NotNull] CynevexGrammarParser.MulDivModContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>AddSub</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitAddSub([NotNull] CynevexGrammarParser.AddSubContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>BitShift</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitBitShift([NotNull] CynevexGrammarParser.BitShiftContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>Relational</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitRelational([NotNull] CynevexGrammarParser.RelationalContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>Equality</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitEquality([NotNull] CynevexGrammarParser.EqualityContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>BitAnd</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitBitAnd([NotNull] CynevexGrammarParser.BitAndContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>BitXor</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitBitXor([NotNull] CynevexGrammarParser.BitXorContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>BitOr</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitBitOr([NotNull] CynevexGrammarParser.BitOrContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>LogicAnd</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitLogicAnd([NotNull] CynevexGrammarParser.LogicAndContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>LogicOr</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitLogicOr([NotNull] CynevexGrammarParser.LogicOrContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>Num</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitNum([NotNull] CynevexGrammarParser.NumContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>Hex</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitHex([NotNull] CynevexGrammarParser.HexContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>Bin</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitBin([NotNull] CynevexGrammarParser.BinContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>Var</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitVar([NotNull] CynevexGrammarParser.VarContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>Arr</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitArr([NotNull] CynevexGrammarParser.ArrContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>ArrInd</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitArrInd([NotNull] CynevexGrammarParser.ArrIndContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>FuncAsExpr</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cexpr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitFuncAsExpr([NotNull] CynevexGrammarParser.FuncAsExprContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.program"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitProgram([NotNull] CynevexGrammarParser.ProgramContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.statementSeq"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitStatementSeq([NotNull] CynevexGrammarParser.StatementSeqContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.statement"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitStatement([NotNull] CynevexGrammarParser.StatementContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.forInitS"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitForInitS([NotNull] CynevexGrammarParser.ForInitSContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.forLoopS"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitForLoopS([NotNull] CynevexGrammarParser.ForLoopSContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.forS"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitForS([NotNull] CynevexGrammarParser.ForSContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.whileS"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitWhileS([NotNull] CynevexGrammarParser.WhileSContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.continueS"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitContinueS([NotNull] CynevexGrammarParser.ContinueSContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.breakS"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitBreakS([NotNull] CynevexGrammarParser.BreakSContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.ifElseS"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitIfElseS([NotNull] CynevexGrammarParser.IfElseSContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.caseVal"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitCaseVal([NotNull] CynevexGrammarParser.CaseValContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.switchCaseS"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitSwitchCaseS([NotNull] CynevexGrammarParser.SwitchCaseSContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>AssignS</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cvarRecord"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitAssignS([NotNull] CynevexGrammarParser.AssignSContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>IncrementS</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cvarRecord"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitIncrementS([NotNull] CynevexGrammarParser.IncrementSContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>DecrementS</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cvarRecord"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitDecrementS([NotNull] CynevexGrammarParser.DecrementSContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>SelfMathS</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cvarRecord"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitSelfMathS([NotNull] CynevexGrammarParser.SelfMathSContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>AssignID</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cvarRecord"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitAssignID([NotNull] CynevexGrammarParser.AssignIDContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>IncrementID</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cvarRecord"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitIncrementID([NotNull] CynevexGrammarParser.IncrementIDContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>DecrementID</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cvarRecord"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitDecrementID([NotNull] CynevexGrammarParser.DecrementIDContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>SelfMathID</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cvarRecord"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitSelfMathID([NotNull] CynevexGrammarParser.SelfMathIDContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>PtrAssignS</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cvarRecord"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitPtrAssignS([NotNull] CynevexGrammarParser.PtrAssignSContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>PtrAssignExprS</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cvarRecord"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitPtrAssignExprS([NotNull] CynevexGrammarParser.PtrAssignExprSContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>PtrAssignID</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cvarRecord"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitPtrAssignID([NotNull] CynevexGrammarParser.PtrAssignIDContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.variable"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitVariable([NotNull] CynevexGrammarParser.VariableContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.array"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitArray([NotNull] CynevexGrammarParser.ArrayContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.mnemonic"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitMnemonic([NotNull] CynevexGrammarParser.MnemonicContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.commandS"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitCommandS([NotNull] CynevexGrammarParser.CommandSContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.commandID"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitCommandID([NotNull] CynevexGrammarParser.CommandIDContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>ArrayIndirect</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cvarIndexedImpl"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitArrayIndirect([NotNull] CynevexGrammarParser.ArrayIndirectContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.printfS"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitPrintfS([NotNull] CynevexGrammarParser.PrintfSContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.araryInitRange"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitAraryInitRange([NotNull] CynevexGrammarParser.AraryInitRangeContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.arrayInitItem"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitArrayInitItem([NotNull] CynevexGrammarParser.ArrayInitItemContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.arrayInitList"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitArrayInitList([NotNull] CynevexGrammarParser.ArrayInitListContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.arrayInitListAll"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitArrayInitListAll([NotNull] CynevexGrammarParser.ArrayInitListAllContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.funcCall"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitFuncCall([NotNull] CynevexGrammarParser.FuncCallContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.faMnemonic"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitFaMnemonic([NotNull] CynevexGrammarParser.FaMnemonicContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.faArrInd"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitFaArrInd([NotNull] CynevexGrammarParser.FaArrIndContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.mnemArr"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitMnemArr([NotNull] CynevexGrammarParser.MnemArrContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.funcAssign"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitFuncAssign([NotNull] CynevexGrammarParser.FuncAssignContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by <see cref="CynevexGrammarParser.numeric"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitNumeric([NotNull] CynevexGrammarParser.NumericContext context) { return VisitChildren(context); }

	/// <summary>
	/// Visit a parse tree produced by the <c>Expr</c>
	/// labeled alternative in <see cref="CynevexGrammarParser.cond"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/>
	/// on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <returns>The visitor result.</returns>
	public virtual Result VisitExpr([NotNull] CynevexGrammarParser.ExprContext context) { return VisitChildren(context); }
}
} // namespace UPLCompiler.Compile.Grammar
