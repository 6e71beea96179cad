using System;



using System.Linq;






using Antlr4.Runtime;

using Antlr4.Runtime.Misc;

using Antlr4.Runtime.Tree;

using IToken = Antlr4.Runtime.IToken;



using AA_DataSource.Definition;

using UPLCompiler.Comms;

using UPLCompiler.Compile;

using UPLCompiler.Compile.AA;

using UPLCompiler.MemTable;

using UPLCompiler.MemTable.AA;

using UPLCompiler.UPLIBs.AA;

using UPLCompiler.UPLIBs.Module;

using UPLCompiler.UPLIBs.Types;

using UPLCompiler.UPLUtils;

namespace UPLCompiler.Compile.Grammar
{
    // Generated from ./UPLCompiler/Compile/Grammar/Cynevex.g4 by ANTLR 4.6.6
    using System;



    using System.Linq;






    using Antlr4.Runtime;

    using Antlr4.Runtime.Misc;

    using Antlr4.Runtime.Tree;

    using IToken = Antlr4.Runtime.IToken;



    using AA_DataSource.Definition;

    using UPLCompiler.Comms;

    using UPLCompiler.Compile;

    using UPLCompiler.Compile.AA;

    using UPLCompiler.MemTable;

    using UPLCompiler.MemTable.AA;

    using UPLCompiler.UPLIBs.AA;

    using UPLCompiler.UPLIBs.Module;

    using UPLCompiler.UPLIBs.Types;

    using UPLCompiler.UPLUtils;

    /// <summary>
    /// This interface defines a complete listener for a parse tree produced by
    /// <see cref="CynevexGrammarParser"/>.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
    [System.CLSCompliant(false)]
    public interface ICynevexGrammarListener : IParseTreeListener
    {
        /// <summary>
        /// Enter a parse tree produced by the <c>parens</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterParens([NotNull] CynevexGrammarParser.ParensContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>parens</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitParens([NotNull] CynevexGrammarParser.ParensContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>castToL</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterCastToL([NotNull] CynevexGrammarParser.CastToLContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>castToL</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitCastToL([NotNull] CynevexGrammarParser.CastToLContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>castToF</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterCastToF([NotNull] CynevexGrammarParser.CastToFContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>castToF</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitCastToF([NotNull] CynevexGrammarParser.CastToFContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>castToLL</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterCastToLL([NotNull] CynevexGrammarParser.CastToLLContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>castToLL</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitCastToLL([NotNull] CynevexGrammarParser.CastToLLContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>castToD</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterCastToD([NotNull] CynevexGrammarParser.CastToDContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>castToD</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitCastToD([NotNull] CynevexGrammarParser.CastToDContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>sin</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterSin([NotNull] CynevexGrammarParser.SinContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>sin</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitSin([NotNull] CynevexGrammarParser.SinContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>asin</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterAsin([NotNull] CynevexGrammarParser.AsinContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>asin</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitAsin([NotNull] CynevexGrammarParser.AsinContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>cos</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterCos([NotNull] CynevexGrammarParser.CosContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>cos</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitCos([NotNull] CynevexGrammarParser.CosContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>acos</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterAcos([NotNull] CynevexGrammarParser.AcosContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>acos</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitAcos([NotNull] CynevexGrammarParser.AcosContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>tan</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterTan([NotNull] CynevexGrammarParser.TanContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>tan</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitTan([NotNull] CynevexGrammarParser.TanContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>cotan</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterCotan([NotNull] CynevexGrammarParser.CotanContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>cotan</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitCotan([NotNull] CynevexGrammarParser.CotanContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>atan</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterAtan([NotNull] CynevexGrammarParser.AtanContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>atan</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitAtan([NotNull] CynevexGrammarParser.AtanContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>atan2</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterAtan2([NotNull] CynevexGrammarParser.Atan2Context context);
        /// <summary>
        /// Exit a parse tree produced by the <c>atan2</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitAtan2([NotNull] CynevexGrammarParser.Atan2Context context);
        /// <summary>
        /// Enter a parse tree produced by the <c>abs</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterAbs([NotNull] CynevexGrammarParser.AbsContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>abs</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitAbs([NotNull] CynevexGrammarParser.AbsContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>sqrt</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterSqrt([NotNull] CynevexGrammarParser.SqrtContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>sqrt</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitSqrt([NotNull] CynevexGrammarParser.SqrtContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>exp</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterExp([NotNull] CynevexGrammarParser.ExpContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>exp</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitExp([NotNull] CynevexGrammarParser.ExpContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>log</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterLog([NotNull] CynevexGrammarParser.LogContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>log</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitLog([NotNull] CynevexGrammarParser.LogContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>log10</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterLog10([NotNull] CynevexGrammarParser.Log10Context context);
        /// <summary>
        /// Exit a parse tree produced by the <c>log10</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitLog10([NotNull] CynevexGrammarParser.Log10Context context);
        /// <summary>
        /// Enter a parse tree produced by the <c>power</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterPower([NotNull] CynevexGrammarParser.PowerContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>power</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitPower([NotNull] CynevexGrammarParser.PowerContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>round</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterRound([NotNull] CynevexGrammarParser.RoundContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>round</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitRound([NotNull] CynevexGrammarParser.RoundContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>floor</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterFloor([NotNull] CynevexGrammarParser.FloorContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>floor</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitFloor([NotNull] CynevexGrammarParser.FloorContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>ceil</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterCeil([NotNull] CynevexGrammarParser.CeilContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>ceil</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitCeil([NotNull] CynevexGrammarParser.CeilContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>addressOf</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterAddressOf([NotNull] CynevexGrammarParser.AddressOfContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>addressOf</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitAddressOf([NotNull] CynevexGrammarParser.AddressOfContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>pointer</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterPointer([NotNull] CynevexGrammarParser.PointerContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>pointer</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitPointer([NotNull] CynevexGrammarParser.PointerContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>pointerExpr</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterPointerExpr([NotNull] CynevexGrammarParser.PointerExprContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>pointerExpr</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitPointerExpr([NotNull] CynevexGrammarParser.PointerExprContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>badType</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterBadType([NotNull] CynevexGrammarParser.BadTypeContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>badType</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitBadType([NotNull] CynevexGrammarParser.BadTypeContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>negate</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterNegate([NotNull] CynevexGrammarParser.NegateContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>negate</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitNegate([NotNull] CynevexGrammarParser.NegateContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>bitInv</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterBitInv([NotNull] CynevexGrammarParser.BitInvContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>bitInv</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitBitInv([NotNull] CynevexGrammarParser.BitInvContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>logicNot</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterLogicNot([NotNull] CynevexGrammarParser.LogicNotContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>logicNot</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitLogicNot([NotNull] CynevexGrammarParser.LogicNotContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>mulDivMod</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterMulDivMod([NotNull] CynevexGrammarParser.MulDivModContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>mulDivMod</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitMulDivMod([NotNull] CynevexGrammarParser.MulDivModContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>addSub</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterAddSub([NotNull] CynevexGrammarParser.AddSubContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>addSub</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitAddSub([NotNull] CynevexGrammarParser.AddSubContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>bitShift</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterBitShift([NotNull] CynevexGrammarParser.BitShiftContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>bitShift</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitBitShift([NotNull] CynevexGrammarParser.BitShiftContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>relational</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterRelational([NotNull] CynevexGrammarParser.RelationalContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>relational</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitRelational([NotNull] CynevexGrammarParser.RelationalContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>equality</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterEquality([NotNull] CynevexGrammarParser.EqualityContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>equality</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitEquality([NotNull] CynevexGrammarParser.EqualityContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>bitAnd</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterBitAnd([NotNull] CynevexGrammarParser.BitAndContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>bitAnd</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitBitAnd([NotNull] CynevexGrammarParser.BitAndContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>bitXor</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterBitXor([NotNull] CynevexGrammarParser.BitXorContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>bitXor</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitBitXor([NotNull] CynevexGrammarParser.BitXorContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>bitOr</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterBitOr([NotNull] CynevexGrammarParser.BitOrContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>bitOr</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitBitOr([NotNull] CynevexGrammarParser.BitOrContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>logicAnd</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterLogicAnd([NotNull] CynevexGrammarParser.LogicAndContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>logicAnd</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitLogicAnd([NotNull] CynevexGrammarParser.LogicAndContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>logicOr</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterLogicOr([NotNull] CynevexGrammarParser.LogicOrContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>logicOr</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitLogicOr([NotNull] CynevexGrammarParser.LogicOrContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>num</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.numeric"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterNum([NotNull] CynevexGrammarParser.NumContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>num</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.numeric"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitNum([NotNull] CynevexGrammarParser.NumContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>hex</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.numeric"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterHex([NotNull] CynevexGrammarParser.HexContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>hex</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.numeric"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitHex([NotNull] CynevexGrammarParser.HexContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>bin</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.numeric"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterBin([NotNull] CynevexGrammarParser.BinContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>bin</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.numeric"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitBin([NotNull] CynevexGrammarParser.BinContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>var</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.numeric"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterVar([NotNull] CynevexGrammarParser.VarContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>var</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.numeric"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitVar([NotNull] CynevexGrammarParser.VarContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>arr</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.numeric"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterArr([NotNull] CynevexGrammarParser.ArrContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>arr</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.numeric"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitArr([NotNull] CynevexGrammarParser.ArrContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>arrInd</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.numeric"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterArrInd([NotNull] CynevexGrammarParser.ArrIndContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>arrInd</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.numeric"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitArrInd([NotNull] CynevexGrammarParser.ArrIndContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>funcAsExpr</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.numeric"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterFuncAsExpr([NotNull] CynevexGrammarParser.FuncAsExprContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>funcAsExpr</c>
        /// labeled alternative in <see cref="CynevexGrammarParser.numeric"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitFuncAsExpr([NotNull] CynevexGrammarParser.FuncAsExprContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.program"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterProgram([NotNull] CynevexGrammarParser.ProgramContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.program"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitProgram([NotNull] CynevexGrammarParser.ProgramContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.statementSeq"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterStatementSeq([NotNull] CynevexGrammarParser.StatementSeqContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.statementSeq"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitStatementSeq([NotNull] CynevexGrammarParser.StatementSeqContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.statement"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterStatement([NotNull] CynevexGrammarParser.StatementContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.statement"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitStatement([NotNull] CynevexGrammarParser.StatementContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.forInitS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterForInitS([NotNull] CynevexGrammarParser.ForInitSContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.forInitS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitForInitS([NotNull] CynevexGrammarParser.ForInitSContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.forLoopS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterForLoopS([NotNull] CynevexGrammarParser.ForLoopSContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.forLoopS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitForLoopS([NotNull] CynevexGrammarParser.ForLoopSContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.forS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterForS([NotNull] CynevexGrammarParser.ForSContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.forS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitForS([NotNull] CynevexGrammarParser.ForSContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.whileS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterWhileS([NotNull] CynevexGrammarParser.WhileSContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.whileS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitWhileS([NotNull] CynevexGrammarParser.WhileSContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.continueS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterContinueS([NotNull] CynevexGrammarParser.ContinueSContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.continueS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitContinueS([NotNull] CynevexGrammarParser.ContinueSContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.breakS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterBreakS([NotNull] CynevexGrammarParser.BreakSContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.breakS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitBreakS([NotNull] CynevexGrammarParser.BreakSContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.ifElseS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterIfElseS([NotNull] CynevexGrammarParser.IfElseSContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.ifElseS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitIfElseS([NotNull] CynevexGrammarParser.IfElseSContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.caseVal"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterCaseVal([NotNull] CynevexGrammarParser.CaseValContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.caseVal"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitCaseVal([NotNull] CynevexGrammarParser.CaseValContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.switchCaseS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterSwitchCaseS([NotNull] CynevexGrammarParser.SwitchCaseSContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.switchCaseS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitSwitchCaseS([NotNull] CynevexGrammarParser.SwitchCaseSContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.assignS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterAssignS([NotNull] CynevexGrammarParser.AssignSContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.assignS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitAssignS([NotNull] CynevexGrammarParser.AssignSContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.incrementS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterIncrementS([NotNull] CynevexGrammarParser.IncrementSContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.incrementS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitIncrementS([NotNull] CynevexGrammarParser.IncrementSContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.decrementS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterDecrementS([NotNull] CynevexGrammarParser.DecrementSContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.decrementS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitDecrementS([NotNull] CynevexGrammarParser.DecrementSContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.selfMathS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterSelfMathS([NotNull] CynevexGrammarParser.SelfMathSContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.selfMathS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitSelfMathS([NotNull] CynevexGrammarParser.SelfMathSContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.assignID"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterAssignID([NotNull] CynevexGrammarParser.AssignIDContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.assignID"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitAssignID([NotNull] CynevexGrammarParser.AssignIDContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.incrementID"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterIncrementID([NotNull] CynevexGrammarParser.IncrementIDContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.incrementID"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitIncrementID([NotNull] CynevexGrammarParser.IncrementIDContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.decrementID"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterDecrementID([NotNull] CynevexGrammarParser.DecrementIDContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.decrementID"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitDecrementID([NotNull] CynevexGrammarParser.DecrementIDContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.selfMathID"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterSelfMathID([NotNull] CynevexGrammarParser.SelfMathIDContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.selfMathID"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitSelfMathID([NotNull] CynevexGrammarParser.SelfMathIDContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.ptrAssignS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterPtrAssignS([NotNull] CynevexGrammarParser.PtrAssignSContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.ptrAssignS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitPtrAssignS([NotNull] CynevexGrammarParser.PtrAssignSContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.ptrAssignExprS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterPtrAssignExprS([NotNull] CynevexGrammarParser.PtrAssignExprSContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.ptrAssignExprS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitPtrAssignExprS([NotNull] CynevexGrammarParser.PtrAssignExprSContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.ptrAssignID"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterPtrAssignID([NotNull] CynevexGrammarParser.PtrAssignIDContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.ptrAssignID"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitPtrAssignID([NotNull] CynevexGrammarParser.PtrAssignIDContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.variable"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterVariable([NotNull] CynevexGrammarParser.VariableContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.variable"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitVariable([NotNull] CynevexGrammarParser.VariableContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.array"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterArray([NotNull] CynevexGrammarParser.ArrayContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.array"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitArray([NotNull] CynevexGrammarParser.ArrayContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.mnemonic"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterMnemonic([NotNull] CynevexGrammarParser.MnemonicContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.mnemonic"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitMnemonic([NotNull] CynevexGrammarParser.MnemonicContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.commandS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterCommandS([NotNull] CynevexGrammarParser.CommandSContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.commandS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitCommandS([NotNull] CynevexGrammarParser.CommandSContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.commandID"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterCommandID([NotNull] CynevexGrammarParser.CommandIDContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.commandID"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitCommandID([NotNull] CynevexGrammarParser.CommandIDContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.arrayIndirect"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterArrayIndirect([NotNull] CynevexGrammarParser.ArrayIndirectContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.arrayIndirect"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitArrayIndirect([NotNull] CynevexGrammarParser.ArrayIndirectContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.printfS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterPrintfS([NotNull] CynevexGrammarParser.PrintfSContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.printfS"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitPrintfS([NotNull] CynevexGrammarParser.PrintfSContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.araryInitRange"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterAraryInitRange([NotNull] CynevexGrammarParser.AraryInitRangeContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.araryInitRange"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitAraryInitRange([NotNull] CynevexGrammarParser.AraryInitRangeContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.arrayInitItem"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterArrayInitItem([NotNull] CynevexGrammarParser.ArrayInitItemContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.arrayInitItem"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitArrayInitItem([NotNull] CynevexGrammarParser.ArrayInitItemContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.arrayInitList"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterArrayInitList([NotNull] CynevexGrammarParser.ArrayInitListContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.arrayInitList"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitArrayInitList([NotNull] CynevexGrammarParser.ArrayInitListContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.arrayInitListAll"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterArrayInitListAll([NotNull] CynevexGrammarParser.ArrayInitListAllContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.arrayInitListAll"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitArrayInitListAll([NotNull] CynevexGrammarParser.ArrayInitListAllContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.funcCall"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterFuncCall([NotNull] CynevexGrammarParser.FuncCallContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.funcCall"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitFuncCall([NotNull] CynevexGrammarParser.FuncCallContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.faMnemonic"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterFaMnemonic([NotNull] CynevexGrammarParser.FaMnemonicContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.faMnemonic"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitFaMnemonic([NotNull] CynevexGrammarParser.FaMnemonicContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.faArrInd"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterFaArrInd([NotNull] CynevexGrammarParser.FaArrIndContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.faArrInd"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitFaArrInd([NotNull] CynevexGrammarParser.FaArrIndContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.mnemArr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterMnemArr([NotNull] CynevexGrammarParser.MnemArrContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.mnemArr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitMnemArr([NotNull] CynevexGrammarParser.MnemArrContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.funcAssign"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterFuncAssign([NotNull] CynevexGrammarParser.FuncAssignContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.funcAssign"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitFuncAssign([NotNull] CynevexGrammarParser.FuncAssignContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.numeric"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterNumeric([NotNull] CynevexGrammarParser.NumericContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.numeric"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitNumeric([NotNull] CynevexGrammarParser.NumericContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="CynevexGrammarParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterExpr([NotNull] CynevexGrammarParser.ExprContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="CynevexGrammarParser.expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitExpr([NotNull] CynevexGrammarParser.ExprContext context);
    }
}
