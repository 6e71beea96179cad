/*
 * Walks an ANTLR parse tree of a user program and builds an AST of RegularLine, AssignNode,
 * StatementSequenceNode and flow-control nodes, whose line texts are stack-style instructions such
 * as push constant, push parameter, pop parameter and AMath/ACompare opcodes. Expressions become
 * RegularLine nodes whose sons are the operand subtrees, and assignments emit their right-hand
 * side before a pop into the target. Source names are first rewritten through the preprocessor's
 * definevar tables by CheckDefinevars, then turned into numeric codes and checked through
 * UplRunner by GetCanCode. The only mutable state is the switch slot counter, which keeps growing
 * across every switch visited by one instance. Every rejected construct raises CompilerException
 * carrying the source line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Antlr4.Runtime;
using UPLCompiler.Compile.ASTNodes;
using UPLCompiler.Compile.ASTNodes.NonTerminalNodes;
using UPLCompiler.Compile.ASTNodes.NonTerminalNodes.FlowControl;
using UPLCompiler.Compile.ASTNodes.TerminalNodes;
using UPLCompiler.Compile.ASTNodes.TerminalNodes.JumpNodes;
using UPLCompiler.Preprocess;
using UPLCompiler.Preprocess.Results;
using ProjectHierarchy = UPLCompiler.Preprocess.ProjectHierarchy;

namespace UPLCompiler.Compile.Grammar
{
    internal class GrammarTestVisitor : GrammarTestBaseVisitor<ASTnode>
    {
        #region Data

        /// <summary>
        /// Supplies function signatures (FuncParameters), the definevar tables (DefUserParam,
        /// DefGenData) and MergedLineList, which CheckDefinevars and CheckArrayInitList index by
        /// source line minus one.
        /// </summary>
        private readonly Preprocessor _Preprocessor;

        /// <summary>
        /// Prefix of a line that pops the top value into the parameter whose numeric code is
        /// appended, e.g. PopParamStr + 12 gives "APopParam, 12".
        /// </summary>
        public const string PopParamStr = "APopParam, ";
        /// <summary>
        /// Prefix of a line that pushes the current value of the parameter whose numeric code is
        /// appended; built only through GetPushParamThrowIfFunction inside this class.
        /// </summary>
        public const string PushParamStr = "APushParam, ";
        /// <summary>
        /// Prefix of a push-constant line; VisitAssignS also detects it on a right-hand side and
        /// parses the text after it back into an int, so the format "prefix + number" must stay
        /// intact.
        /// </summary>
        private const string PushConstStr = "APushConstant, ";

        // ReSharper disable once InconsistentNaming
        private const string APopParam = "APopParam";

        // ReSharper disable once InconsistentNaming
        private const string AProgPushArg = "AProgPushArg";

        // ReSharper disable once InconsistentNaming
        private int _ProgHeapIdx;

        // ReSharper disable once InconsistentNaming
        private int _ProgHeapMaxIdx;

        /// <summary>
        /// Message shared by the math visitors that reject their construct at compile time.
        /// </summary>
        private const string FuncNotImplemented = "Function not implemented yet";

        /// <summary>
        /// Opcode texts shared by the binary operators, increment/decrement and compound
        /// assignment, so every path emits identical text for the same operation.
        /// </summary>
        private const string MathAdd = "AMath[1]";
        private const string MathSub = "AMath[2]";
        private const string MathMul = "AMath[3]";
        private const string MathDiv = "AMath[4]";


        /// <summary>
        /// Compared case-insensitively with the resolved mnemonic in VisitAssignS; these targets
        /// can still be assigned a constant, because the constant path returns before this list is
        /// checked, while any other right-hand side throws.
        /// </summary>
        private static readonly List<string> _ConstOnlyFunctions = new List<string> {"WaitTime", "WaitStatus", "PushParam"};

        /// <summary>
        /// Common prefix for every array-init-list error message, so all of them read the same way.
        /// </summary>
        private const string Err = "Array assignment list: ";

        /// <summary>
        /// Raised when the number of init values doesn't match the number of index slots; a single
        /// value is the exception and is then reused for every slot.
        /// </summary>
        private const string AssErr = Err + "# indexes groups must match # assignment groups (or must be a single assignment value)";

        #endregion // Data


        #region Constructors

        /// <summary>
        /// The preprocessor must already hold its merged lines and definevar data, since the
        /// visitors read them while building nodes.
        /// </summary>
        public GrammarTestVisitor(Preprocessor preprocessor)
        {
            _Preprocessor = preprocessor;
        }

        #endregion // Constructors


        #region Visitors

        /// <summary>
        /// Statements are visited in source order and kept in that order; an empty sequence gives a
        /// node with no sons.
        /// </summary>
        public override ASTnode VisitStatementSeq(GrammarTestParser.StatementSeqContext context)
        {
            List<ASTnode> statements = new List<ASTnode>();
            foreach (GrammarTestParser.StatementContext statement in context.statement())
                statements.Add(Visit(statement));
            return new StatementSequenceNode(statements);
        }

        /// <summary>
        /// Parentheses add no node of their own; grouping is already carried by the shape of the
        /// parse tree.
        /// </summary>
        public override ASTnode VisitParens(GrammarTestParser.ParensContext context)
        {
            return Visit(context.expr());
        }

        /// <summary>
        /// Root of the AST: the whole statement sequence wrapped in a single ProgramNode.
        /// </summary>
        public override ASTnode VisitProgram(GrammarTestParser.ProgramContext context)
        {
            return new ProgramNode(Visit(context.statementSeq()));
        }


        #region Flow control statements
        /// <summary>
        /// The condition must visit to a RegularLine and the body to a StatementSequenceNode; the
        /// end token's line goes to the node together with the parts.
        /// </summary>
        public override ASTnode VisitWhileS(GrammarTestParser.WhileSContext context)
        {
            return new WhileNode((RegularLine)Visit(context.logic), (StatementSequenceNode)Visit(context.block), context.end.Line);
        }

        /// <summary>
        /// Init and loop parts must be assignment statements whose visit yields an AssignNode; the
        /// condition must be a RegularLine; the end token's line is passed along.
        /// </summary>
        public override ASTnode VisitForS(GrammarTestParser.ForSContext context)
        {
            return new ForNode((AssignNode)Visit(context.init), (RegularLine)Visit(context.logic), (AssignNode)Visit(context.loop),
                               (StatementSequenceNode)Visit(context.block), context.end.Line);
        }

        /// <summary>
        /// Only the line of the statement is recorded; the node holds nothing else.
        /// </summary>
        public override ASTnode VisitContinueS(GrammarTestParser.ContinueSContext context)
        {
            return new ContinueNode(context.start.Line);
        }

        /// <summary>
        /// Same as continue: the node carries only its start line.
        /// </summary>
        public override ASTnode VisitBreakS(GrammarTestParser.BreakSContext context)
        {
            return new BreakNode(context.start.Line);
        }

        /// <summary>
        /// Three shapes are built. One statement sequence means a plain if; no elseifblock label
        /// means if/else; otherwise expr(0) is the main condition and expr(i) pairs with
        /// statementSeq(i) for each i from 1. Example: if a / elseif b / elseif c / else gives
        /// three exprs, so the loop runs for i = 1 and 2, taking statementSeq(1) and
        /// statementSeq(2), while the labelled else block is visited separately.
        /// </summary>
        public override ASTnode VisitIfElseS(GrammarTestParser.IfElseSContext context)
        {
            RegularLine condition = (RegularLine)Visit(context.cond);
            // Only the if block exists, so no else node is passed.
            if (context.statementSeq().Length == 1)
                return new IfNode(condition, (StatementSequenceNode)Visit(context.ifblock));
            // Two sequences and no else-if label: the second sequence is the else block.
            if (context.elseifblock == null)
                return new IfNode(condition, (StatementSequenceNode)Visit(context.ifblock), (StatementSequenceNode)Visit(context.elseblock));

            List<RegularLine> elseIfConditions = new List<RegularLine>();
            List<StatementSequenceNode> elseifBlocks = new List<StatementSequenceNode>();

            // The count includes the main condition at index 0, which is why the loop starts at 1
            // and never reads the condition twice.
            int cntr = context.expr().Length;
            for (int i = 1; i < cntr; i++)
            {
                elseIfConditions.Add((RegularLine)Visit(context.expr(i)));
                elseifBlocks.Add((StatementSequenceNode)Visit(context.statementSeq(i)));
            }
            StatementSequenceNode ifBlock = (StatementSequenceNode)Visit(context.ifblock);
            // An else-if chain may end without an else, in which case null is passed.
            StatementSequenceNode elseBlock = context.elseblock != null ? (StatementSequenceNode)Visit(context.elseblock) : null;
            return new IfNode(condition, ifBlock, elseIfConditions, elseifBlocks, elseBlock);
        }

        /// <summary>
        /// Each switch takes its own slot in AProgHeap; the slot's code goes to SwitchNode along
        /// with the switch value, the case constants and the case bodies.
        /// </summary>
        public override ASTnode VisitSwitchCaseS(GrammarTestParser.SwitchCaseSContext context)
        {
            // Lazy load this, must happen after the preprocessor PProc
            if (_ProgHeapMaxIdx == 0)
                _ProgHeapMaxIdx = UplRunner.GetMaxArrayIndexSetDefaultOnFail("ProgHeap", 50);
            // Pre-increment numbers the slots from 1: with a limit of 50 the 50th switch gets slot
            // 50 and the 51st throws. The counter is never reset, so the limit covers every switch
            // this instance visits.
            if (++_ProgHeapIdx > _ProgHeapMaxIdx)
                throw new CompilerException(context.start.Line, $"up to {_ProgHeapMaxIdx} 'switch' statements allowed per user program");

            RegularLine switchVar = (RegularLine)Visit(context.toSwitch);
            // An operator expression yields a RegularLine with sons, so only a value with no sons,
            // such as a plain variable push or a constant, is accepted here.
            if (switchVar.Sons.Count > 0)
            {
                throw new CompilerException(context.start.Line,
                                            "a complex 'Switch' expression isn't allowed.\nConsider using an intermediary variable");
            }

            List<RegularLine> caseValues = new List<RegularLine>();
            List<StatementSequenceNode> caseStatements = new List<StatementSequenceNode>();
            // The default block is optional but, when present, must end with a break like every
            // case.
            StatementSequenceNode defaultStatement = context.defaultBlock != null ? (StatementSequenceNode)Visit(context.defaultBlock) : null;

            if (defaultStatement != null)
                VerifyBreak(defaultStatement.Sons, context.start.Line);

            // Cases are counted by their simpleInt values, and statementSeq(i) is taken as the
            // body of simpleInt(i).
            int cntr = context.simpleInt().Length;
            if (cntr == 0)
                throw new CompilerException(context.start.Line, "at least one 'case' is required");

            // Case values are compared as parsed integers, so the same number in two cases throws
            // even if written differently.
            HashSet<int> unique = new HashSet<int>();
            for (int i = 0; i < cntr; i++)
            {
                StatementSequenceNode statement = (StatementSequenceNode)Visit(context.statementSeq(i));
                VerifyBreak(statement.Sons, context.start.Line);

                int caseValue = GetSimpleInt(context.simpleInt(i));
                if (unique.Contains(caseValue))
                    throw new CompilerException(context.start.Line, $"duplicate 'case' value '{caseValue}'");
                unique.Add(caseValue);

                // Each case value is emitted as a push-constant line, so SwitchNode receives it in
                // the same form as any other constant.
                caseValues.Add(new RegularLine($"{PushConstStr}{caseValue}", context.start.Line));
                caseStatements.Add(statement);
            }

            // Neither the read-only nor the range check applies to this slot's code; only the code
            // itself is taken.
            var res = GetCanCode($"AProgHeap[{_ProgHeapIdx}]", context, false, false);

            return new SwitchNode(switchVar, caseValues, caseStatements, defaultStatement, res.CanCode, context.start.Line);
        }

        /// <summary>
        /// Only the last son is checked, so a break earlier in the block doesn't count, and an
        /// empty block also throws. The reported line is the switch's start line, not that of the
        /// case.
        /// </summary>
        private static void VerifyBreak(List<ASTnode> sons, int line)
        {
            if (sons.Count == 0 || !(sons[sons.Count - 1] is BreakNode))
                throw new CompilerException(line, "'case' is not closed with a 'break'");
        }
        #endregion // Flow control statements


        #region Math statements
        /// <summary>
        /// Two sons in source order, left operand then right operand, under the AMath[8] opcode.
        /// </summary>
        public override ASTnode VisitPower(GrammarTestParser.PowerContext context)
        {
            return new RegularLine("AMath[8]",
                                   new List<ASTnode> {Visit(context.expr(0)), Visit(context.expr(1))}, context.start.Line);
        }

        /// <summary>
        /// Single son under AMath[9]; the pattern matches the other one-operand math visitors.
        /// </summary>
        public override ASTnode VisitSqrt(GrammarTestParser.SqrtContext context)
        {
            return new RegularLine("AMath[9]",
                                   new List<ASTnode> {Visit(context.expr())}, context.start.Line);
        }

        public override ASTnode VisitSin(GrammarTestParser.SinContext context)
        {
            throw new CompilerException(context.start.Line, FuncNotImplemented);
        }

        public override ASTnode VisitCos(GrammarTestParser.CosContext context)
        {
            throw new CompilerException(context.start.Line, FuncNotImplemented);
        }

        public override ASTnode VisitTan(GrammarTestParser.TanContext context)
        {
            throw new CompilerException(context.start.Line, FuncNotImplemented);
        }

        public override ASTnode VisitCotan(GrammarTestParser.CotanContext context)
        {
            throw new CompilerException(context.start.Line, FuncNotImplemented);
        }

        public override ASTnode VisitAsin(GrammarTestParser.AsinContext context)
        {
            throw new CompilerException(context.start.Line, FuncNotImplemented);
        }

        public override ASTnode VisitAcos(GrammarTestParser.AcosContext context)
        {
            throw new CompilerException(context.start.Line, FuncNotImplemented);
        }

        public override ASTnode VisitAtan(GrammarTestParser.AtanContext context)
        {
            throw new CompilerException(context.start.Line, FuncNotImplemented);
        }

        /// <summary>
        /// Single-operand opcode; the argument subtree becomes the only son.
        /// </summary>
        public override ASTnode VisitAbs(GrammarTestParser.AbsContext context)
        {
            return new RegularLine("AMath[23]",
                                   new List<ASTnode> {Visit(context.expr())}, context.start.Line);
        }

        public override ASTnode VisitLog(GrammarTestParser.LogContext context)
        {
            throw new CompilerException(context.start.Line, FuncNotImplemented);
        }

        public override ASTnode VisitLog10(GrammarTestParser.Log10Context context)
        {
            throw new CompilerException(context.start.Line, FuncNotImplemented);
        }

        public override ASTnode VisitExp(GrammarTestParser.ExpContext context)
        {
            throw new CompilerException(context.start.Line, FuncNotImplemented);
        }

        public override ASTnode VisitAtan2(GrammarTestParser.Atan2Context context)
        {
            throw new CompilerException(context.start.Line, FuncNotImplemented);
        }
        #endregion // Math statements


        #region Compare statements
        /// <summary>
        /// All comparison visitors build the same two-son RegularLine, left then right, and differ
        /// only in the ACompare index.
        /// </summary>
        public override ASTnode VisitCompare(GrammarTestParser.CompareContext context)
        {
            return new RegularLine("ACompare[2]",
                                   new List<ASTnode> {Visit(context.expr(0)), Visit(context.expr(1))}, context.start.Line);
        }

        public override ASTnode VisitGreaterThan(GrammarTestParser.GreaterThanContext context)
        {
            return new RegularLine("ACompare[3]",
                                   new List<ASTnode> {Visit(context.expr(0)), Visit(context.expr(1))}, context.start.Line);
        }

        public override ASTnode VisitGreaterEqualThan(GrammarTestParser.GreaterEqualThanContext context)
        {
            return new RegularLine("ACompare[4]",
                                   new List<ASTnode> {Visit(context.expr(0)), Visit(context.expr(1))}, context.start.Line);
        }

        public override ASTnode VisitLessThan(GrammarTestParser.LessThanContext context)
        {
            return new RegularLine("ACompare[5]",
                                   new List<ASTnode> {Visit(context.expr(0)), Visit(context.expr(1))}, context.start.Line);
        }

        public override ASTnode VisitLessEqualThan(GrammarTestParser.LessEqualThanContext context)
        {
            return new RegularLine("ACompare[6]",
                                   new List<ASTnode> {Visit(context.expr(0)), Visit(context.expr(1))}, context.start.Line);
        }

        public override ASTnode VisitCompareNot(GrammarTestParser.CompareNotContext context)
        {
            return new RegularLine("ACompare[7]",
                                   new List<ASTnode> {Visit(context.expr(0)), Visit(context.expr(1))}, context.start.Line);
        }
        #endregion // Compare statements


        #region Arithmetic statements
        /// <summary>
        /// Any operator token other than PLUS selects MathSub, so the grammar must only route '+'
        /// and '-' here.
        /// </summary>
        public override ASTnode VisitAddSub(GrammarTestParser.AddSubContext context)
        {
            return new RegularLine(
                context.op.Type == GrammarTestLexer.PLUS ? MathAdd : MathSub,
            new List<ASTnode> {Visit(context.expr(0)), Visit(context.expr(1))}, context.start.Line);
        }

        /// <summary>
        /// Any operator token other than MUL selects MathDiv.
        /// </summary>
        public override ASTnode VisitMulDiv(GrammarTestParser.MulDivContext context)
        {
            return new RegularLine(
                                   context.op.Type == GrammarTestLexer.MUL ? MathMul : MathDiv,
                                   new List<ASTnode> {Visit(context.expr(0)), Visit(context.expr(1))}, context.start.Line);
        }

        /// <summary>
        /// One-son node: the negated expression is its only operand.
        /// </summary>
        public override ASTnode VisitNegate(GrammarTestParser.NegateContext context)
        {
            return new RegularLine("AMath[5]",
                                   new List<ASTnode> {Visit(context.expr())}, context.start.Line);
        }

        /// <summary>
        /// Two sons in source order under AMath[7].
        /// </summary>
        public override ASTnode VisitMod(GrammarTestParser.ModContext context)
        {
            return new RegularLine("AMath[7]",
                                   new List<ASTnode> {Visit(context.expr(0)), Visit(context.expr(1))}, context.start.Line);
        }
        #endregion // Arithmetic statements


        #region Bitwise statements
        /// <summary>
        /// Bitwise and logical visitors follow the same shape: one son for unary opcodes, two sons
        /// in source order for binary ones.
        /// </summary>
        public override ASTnode VisitBitWiseNot(GrammarTestParser.BitWiseNotContext context)
        {
            return new RegularLine("AMath[17]",
                                   new List<ASTnode> {Visit(context.expr())}, context.start.Line);
        }

        public override ASTnode VisitBitWiseAnd(GrammarTestParser.BitWiseAndContext context)
        {
            return new RegularLine("AMath[18]",
                                   new List<ASTnode> {Visit(context.expr(0)), Visit(context.expr(1))}, context.start.Line);
        }

        public override ASTnode VisitBitWiseOr(GrammarTestParser.BitWiseOrContext context)
        {
            return new RegularLine("AMath[19]",
                                   new List<ASTnode> {Visit(context.expr(0)), Visit(context.expr(1))}, context.start.Line);
        }

        public override ASTnode VisitBitWiseXor(GrammarTestParser.BitWiseXorContext context)
        {
            return new RegularLine("AMath[20]",
                                   new List<ASTnode> {Visit(context.expr(0)), Visit(context.expr(1))}, context.start.Line);
        }

        /// <summary>
        /// Unlike the other binary visitors, the right operand is placed as the first son and the
        /// left as the second; reordering changes which value the opcode gets first.
        /// </summary>
        public override ASTnode VisitShiftLeft(GrammarTestParser.ShiftLeftContext context)
        {
            return new RegularLine("AMath[21]",
                                   new List<ASTnode> {Visit(context.expr(1)), Visit(context.expr(0))}, context.start.Line);
        }

        /// <summary>
        /// Same reversed son order as the left shift.
        /// </summary>
        public override ASTnode VisitShiftRight(GrammarTestParser.ShiftRightContext context)
        {
            return new RegularLine("AMath[22]",
                                   new List<ASTnode> {Visit(context.expr(1)), Visit(context.expr(0))}, context.start.Line);
        }
        #endregion // Bitwise statements


        #region Logical statements
        /// <summary>
        /// Two sons in source order under AMath[28].
        /// </summary>
        public override ASTnode VisitLogicalAnd(GrammarTestParser.LogicalAndContext context)
        {
            return new RegularLine("AMath[28]",
                                   new List<ASTnode> {Visit(context.expr(0)), Visit(context.expr(1))}, context.start.Line);
        }

        public override ASTnode VisitLogicalOr(GrammarTestParser.LogicalOrContext context)
        {
            return new RegularLine("AMath[29]",
                                   new List<ASTnode> {Visit(context.expr(0)), Visit(context.expr(1))}, context.start.Line);
        }

        /// <summary>
        /// One son under AMath[30].
        /// </summary>
        public override ASTnode VisitLogicalNot(GrammarTestParser.LogicalNotContext context)
        {
            return new RegularLine("AMath[30]",
                                   new List<ASTnode> {Visit(context.expr())}, context.start.Line);
        }
        #endregion // Logical statements


        #region Pointer statements

        /// <summary>
        /// The named parameter's numeric code is pushed as a constant, so the expression's value is
        /// the code, not the parameter's content. Because the result starts with PushConstStr,
        /// VisitAssignS treats an address-of right-hand side as a constant.
        /// </summary>
        public override ASTnode VisitAddressOf(GrammarTestParser.AddressOfContext context)
        {
            var res = GetCanCode(GetMnemonicText(context.mnemonic()), context, false, false);
            return new RegularLine($"{PushConstStr}{res.CanCode}", context.start.Line);
        }

        /// <summary>
        /// One son: the expression whose value the AMath[31] opcode works on.
        /// </summary>
        public override ASTnode VisitPointer(GrammarTestParser.PointerContext context)
        {
            return new RegularLine("AMath[31]",
                                   new List<ASTnode> {Visit(context.expr())}, context.start.Line);
        }

        /// <summary>
        /// Emits the value first, then a push of the named pointer parameter's content, then a pop
        /// into the code of APopParam. Function keywords can't serve as the pointer because the
        /// push helper rejects them.
        /// </summary>
        public override ASTnode VisitPtrAssignS(GrammarTestParser.PtrAssignSContext context)
        {
            var res = GetCanCode(GetMnemonicText(context.mnemonic()), context, false, false);

            return new StatementSequenceNode(new List<ASTnode> {Visit(context.expr()),
                                                                new RegularLine(GetPushParamThrowIfFunction(res, context.start.Line), context.start.Line),
                                                                GetPopParamLine(context)});
        }

        /// <summary>
        /// The array visit yields its index expression plus a push of the element, so the order is
        /// value, pointer element, then the same APopParam pop.
        /// </summary>
        public override ASTnode VisitPtrAssignID(GrammarTestParser.PtrAssignIDContext context)
        {
            return new StatementSequenceNode(new List<ASTnode> {Visit(context.expr()), Visit(context.arrayIndirect()), GetPopParamLine(context)});
        }

        /// <summary>
        /// rho is emitted before lho, keeping the value-then-pointer order the other pointer
        /// assignments use.
        /// </summary>
        public override ASTnode VisitPtrAssignExprS(GrammarTestParser.PtrAssignExprSContext context)
        {
            return new StatementSequenceNode(new List<ASTnode> {Visit(context.rho), Visit(context.lho), GetPopParamLine(context)});
        }

        #endregion // Pointer statements


        #region Function call
        /// <summary>
        /// A call used as a statement has nothing to receive OUT values, so any declared OUT
        /// argument is an error.
        /// </summary>
        public override ASTnode VisitFuncCall(GrammarTestParser.FuncCallContext context)
        {
            FunctionParameters fp = GetFunctionParams(context);
            if (fp.OutArgs.Length > 0)
                throw new CompilerException(context.start.Line, $"All function OUT ({fp.OutArgs.Length}) arguments must be assigned");
            List<ASTnode> lines = GetFunctionLines(fp, context);

            // The call line carries the function's AllocNum and, as sons, the frame lines built by
            // GetFunctionLines.
            return new RegularLine($"AProgFuncCall, {fp.AllocNum}", lines, context.start.Line);
        }

        /// <summary>
        /// remoteCANinquire is handled only as an expression (see VisitFuncAsExpr), so the
        /// multi-target form rejects it outright.
        /// </summary>
        public override ASTnode VisitFuncAssign(GrammarTestParser.FuncAssignContext context)
        {
            if(context.func.name.Text == "remoteCANinquire")
                throw new CompilerException(context.start.Line, "remoteCANinquire has exactly 1 OUT parameter");

            FunctionParameters fp = GetFunctionParams(context.func);
            // Every OUT argument needs exactly one target: declared 2 OUT with targets a, b
            // passes; with only a it throws.
            if (fp.OutArgs.Length != context.mnemArr().Length)
                throw new CompilerException(context.start.Line, $"Function declared with {fp.OutArgs.Length} OUT arguments, but called with {context.mnemArr().Length}");

            List<ASTnode> funcLines = GetFunctionLines(fp, context.func);
            List<ASTnode> finalLines = new List<ASTnode> { new RegularLine($"AProgFuncCall, {fp.AllocNum}", funcLines, context.start.Line) };

            // Targets are emitted last to first: for targets a, b the pop into b follows the call
            // and the pop into a comes after it. This order must stay in step with the order OUT
            // slots are pushed in GetFunctionLines.
            for (int i = context.mnemArr().Length - 1; i >= 0; i--)
            {
                finalLines.Add(Visit(context.mnemArr(i)));
            }

            return new StatementSequenceNode(finalLines);
        }

        /// <summary>
        /// Pop into a named parameter; read-only isn't checked here, only the code is looked up.
        /// </summary>
        public override ASTnode VisitFaMnemonic(GrammarTestParser.FaMnemonicContext context)
        {
            var res = GetCanCode(GetMnemonicText(context.mnemonic()), context, false, false);
            return new RegularLine($"{PopParamStr}{res.CanCode}", context.start.Line);
        }

        /// <summary>
        /// The element target uses the array's [0] form with zero index allowed, and the index
        /// expression is emitted just before the pop into that code.
        /// </summary>
        public override ASTnode VisitFaArrInd(GrammarTestParser.FaArrIndContext context)
        {
            var res = GetCanCode(GetArrWithZeroIndex(context.arrayIndirect()), context, true, false, 0, true);
            return new StatementSequenceNode(new List<ASTnode>
                                             {
                                                 Visit(context.arrayIndirect().idxExpr),
                                                 new RegularLine($"{PopParamStr}{res.CanCode}", context.start.Line)
                                             });
        }

        /// <summary>
        /// Only a function with exactly one OUT argument can stand in an expression, since the
        /// expression needs a single value.
        /// </summary>
        public override ASTnode VisitFuncAsExpr(GrammarTestParser.FuncAsExprContext context)
        {
            var func = context.funcCall();
            if (func.name.Text == "remoteCANinquire")
                return HandleRemoteCANAssign(func);

            FunctionParameters fp = GetFunctionParams(func);
            if (fp.OutArgs.Length != 1)
                throw new CompilerException(context.start.Line, "Functions used within an expression must have exactly 1 OUT parameter");

            List<ASTnode> lines = GetFunctionLines(fp, func);

            return new RegularLine($"AProgFuncCall, {fp.AllocNum}", lines, context.start.Line);
        }
        #endregion // Function call


        #region Can Send/Receive
        /// <summary>
        /// The single IN value is popped into ARemoteCANCCC and followed by "ARemoteCANSend, 2";
        /// these two lines are the sons of a push of ARemoteCANVal, which becomes the expression's
        /// value.
        /// </summary>
        private ASTnode HandleRemoteCANAssign(GrammarTestParser.FuncCallContext context)
        {
            if (context.expr().Length != 1)
                throw new CompilerException(context.start.Line, "remoteCANinquire must have exactly 1 IN parameter");

            var res = GetCanCode("ARemoteCANCCC", context, false);
            List<ASTnode> lines = new List<ASTnode>
                                  {
                                      new RegularLine($"{PopParamStr}{res.CanCode}", new List<ASTnode> {Visit(context.expr()[0])}, context.start.Line),
                                      new RegularLine("ARemoteCANSend, 2", context.start.Line)
                                  };

            return new RegularLine(GetPushParamThrowIfFunction(GetCanCode("ARemoteCANVal", context, false),
                                                               context.start.Line),
                                   lines, context.start.Line);
        }
        #endregion // Can Send/Receive


        #region Function handling
        /// <summary>
        /// Looks up the signature by exact, case-sensitive name, taking the first match, and checks
        /// that the call supplies as many IN arguments as the declaration.
        /// </summary>
        private FunctionParameters GetFunctionParams(GrammarTestParser.FuncCallContext context)
        {
            string funcName = context.name.Text;
            FunctionParameters fp = _Preprocessor.FuncParameters.Find(d => d.Name == funcName);
            if (fp == null)
                throw new CompilerException(context.start.Line, "Unresolved function call: " + funcName);

            int inNum = context.expr().Length;
            if (inNum != fp.InArgs.Length)
                throw new CompilerException(context.start.Line, $"Function declared with {fp.InArgs.Length} IN arguments, but called with {inNum}");
            return fp;
        }

        /// <summary>
        /// Builds the call frame in a fixed order: one zero push per local, then each IN argument
        /// evaluated and popped into AProgPushArg's code, then one zero push per OUT argument.
        /// Example: 2 locals, 1 IN and 1 OUT give four lines: push 0, push 0, pop(arg0), push 0.
        /// </summary>
        private List<ASTnode> GetFunctionLines(FunctionParameters fp, GrammarTestParser.FuncCallContext context)
        {
            List<ASTnode> lines = new List<ASTnode>();
            for (int i = 0; i < fp.LocalArgs.Length; i++)
            {
                lines.Add(new RegularLine($"{AProgPushArg}, 0", context.start.Line));
            }

            // The AProgPushArg code is looked up once and reused for every IN argument.
            var cc = GetCanCode(AProgPushArg, context, false);
            for (int i = 0; i < fp.InArgs.Length; i++)
            {
                lines.Add(new RegularLine($"{PopParamStr}{cc.CanCode}", new List<ASTnode> {Visit(context.expr(i))}, context.start.Line));
            }

            for (int i = 0; i < fp.OutArgs.Length; i++)
            {
                lines.Add(new RegularLine($"{AProgPushArg}, 0", context.start.Line));
            }

            return lines;
        }
        #endregion // Function handling


        #region Assign, increment, decrement, selfMath
        /// <summary>
        /// Assigns a literal integer directly, without any push or pop: the emitted text is the
        /// mnemonic, the operator and the value.
        /// </summary>
        public override ASTnode VisitSimpleAssignS(GrammarTestParser.SimpleAssignSContext context)
        {
            string mnemonic = GetMnemonicText(context.mnemonic());
            int simpleInt = GetSimpleInt(context.simpleInt());

            // The test is against the text after definevar rewriting. This target skips the code
            // lookup and every check; its value is zero-padded to six digits with a space after
            // the operator, e.g. 42 becomes " 000042".
            if (mnemonic == "AJump[0]")
            {
                // ReSharper disable once StringLiteralTypo
                string simpleVal = simpleInt.ToString("000000");
                return new AssignNode(new List<ASTnode> {new RegularLine(mnemonic + context.op.Text + " " + simpleVal, context.start.Line)});
            }

            // Read-only and min/max are both checked against the literal, e.g. a value of 150
            // throws when the mnemonic's maximum is 100.
            var res = GetCanCode(mnemonic, context, true, true, simpleInt);
            ThrowIfFuncWithoutParameter(res.Mnemonic, context.start.Line);
            ThrowIfFuncParamOpMismatch(res.Mnemonic, context.op.Type, context.start.Line);
            return new AssignNode(new List<ASTnode> {new RegularLine($"{mnemonic}{context.op.Text}{simpleInt}", context.start.Line)});
        }

        /// <summary>
        /// The target is written in its [0] form and the index expression is emitted before the
        /// assignment line, so the index is evaluated first.
        /// </summary>
        public override ASTnode VisitSimpleAssignID(GrammarTestParser.SimpleAssignIDContext context)
        {
            int simpleInt = GetSimpleInt(context.simpleInt());
            string idx = GetArrWithZeroIndex(context.arrayIndirect());
            var res = GetCanCode(idx, context, true, true, simpleInt, true);
            ThrowIfFuncWithoutParameter(res.Mnemonic, context.start.Line);
            ThrowIfFuncParamOpMismatch(res.Mnemonic, context.op.Type, context.start.Line);

            return new AssignNode(new List<ASTnode> {Visit(context.arrayIndirect().idxExpr), new RegularLine($"{idx}{context.op.Text}{simpleInt}", context.start.Line)});
        }

        /// <summary>
        /// A right-hand side that visits to a single push-constant line collapses to a direct
        /// assignment like VisitSimpleAssignS. Example: "x = 5" visits to "APushConstant, 5", so
        /// "5" is parsed and range-checked and the line becomes x=5. Any other expression is
        /// emitted and then popped into the target.
        /// </summary>
        public override ASTnode VisitAssignS(GrammarTestParser.AssignSContext context)
        {
            string mnemonic = GetMnemonicText(context.mnemonic());
            ASTnode rho = Visit(context.expr());

            RegularLine line = rho as RegularLine;
            // Only a RegularLine is tested here; a StatementSequenceNode right-hand side, such as
            // an indirect array read, always takes the general path.
            if (line != null && line.LineContent.StartsWith(PushConstStr))
            {
                string val = line.LineContent.Replace(PushConstStr, "").Trim();
                var constRes = GetCanCode(mnemonic, context, true, true, int.Parse(val));
                ThrowIfFuncWithoutParameter(constRes.Mnemonic, context.start.Line);
                ThrowIfFuncParamOpMismatch(constRes.Mnemonic, context.op.Type, context.start.Line);
                return new AssignNode(new List<ASTnode> {new RegularLine(mnemonic + context.op.Text + val, context.start.Line)});
            }

            // No min/max check on this path, since the value is unknown at compile time.
            var res = GetCanCode(mnemonic, context, true);
            // The const-only check runs only for non-constant values, because constants already
            // returned above.
            if (_ConstOnlyFunctions.Any(d => d.Equals(res.Mnemonic, StringComparison.InvariantCultureIgnoreCase)))
                throw new CompilerException(context.start.Line, $"The parameter '{res.Mnemonic}' accepts only constants");

            ThrowIfFuncWithoutParameter(res.Mnemonic, context.start.Line);
            ThrowIfFuncParamOpMismatch(res.Mnemonic, context.op.Type, context.start.Line);
            return new AssignNode(new List<ASTnode> {rho, new RegularLine(PopParamStr + res.CanCode, context.start.Line)});
        }

        /// <summary>
        /// No range check; the value is emitted first, then the index expression, then the pop into
        /// the array's [0]-form code.
        /// </summary>
        public override ASTnode VisitAssignID(GrammarTestParser.AssignIDContext context)
        {
            GrammarTestParser.ArrayIndirectContext arrIn = context.arrayIndirect();
            var res = GetCanCode(GetArrWithZeroIndex(arrIn), context, true, false, 0, true);
            ThrowIfFuncWithoutParameter(res.Mnemonic, context.start.Line);
            ThrowIfFuncParamOpMismatch(res.Mnemonic, context.op.Type, context.start.Line);

            var arrPos = Visit(arrIn.idxExpr);
            var assVal = Visit(context.expr());
            return new AssignNode(new List<ASTnode> { assVal, arrPos, new RegularLine($"{PopParamStr}{res.CanCode}", context.start.Line) });
        }


        /// <summary>
        /// Increment is OneMathOperation with a pushed constant 1 and MathAdd; decrement is the
        /// same with MathSub.
        /// </summary>
        public override ASTnode VisitIncrementS(GrammarTestParser.IncrementSContext context)
        {
            return OneMathOperation(GetMnemonicText(context.mnemonic()), context, MathAdd, new RegularLine($"{PushConstStr}1", context.start.Line));
        }

        /// <summary>
        /// Element form: the element is read, 1 is added, and the result is stored back through
        /// OneMathOperationID.
        /// </summary>
        public override ASTnode VisitIncrementID(GrammarTestParser.IncrementIDContext context)
        {
            return OneMathOperationID(context.arrayIndirect(), new RegularLine($"{PushConstStr}1", context.start.Line), MathAdd);
        }

        public override ASTnode VisitDecrementS(GrammarTestParser.DecrementSContext context)
        {
            return OneMathOperation(GetMnemonicText(context.mnemonic()), context, MathSub, new RegularLine($"{PushConstStr}1", context.start.Line));
        }

        public override ASTnode VisitDecrementID(GrammarTestParser.DecrementIDContext context)
        {
            return OneMathOperationID(context.arrayIndirect(), new RegularLine($"{PushConstStr}1", context.start.Line), MathSub);
        }

        /// <summary>
        /// The operator token picks the opcode; the expression becomes the right operand of target
        /// op value, stored back into the target.
        /// </summary>
        public override ASTnode VisitSelfMathS(GrammarTestParser.SelfMathSContext context)
        {
            switch (context.op.Type)
            {
                case GrammarTestLexer.PLUS:
                    return OneMathOperation(GetMnemonicText(context.mnemonic()), context, MathAdd, Visit(context.expr()));
                case GrammarTestLexer.MINUS:
                    return OneMathOperation(GetMnemonicText(context.mnemonic()), context, MathSub, Visit(context.expr()));
                case GrammarTestLexer.MUL:
                    return OneMathOperation(GetMnemonicText(context.mnemonic()), context, MathMul, Visit(context.expr()));
                case GrammarTestLexer.DIV:
                    return OneMathOperation(GetMnemonicText(context.mnemonic()), context, MathDiv, Visit(context.expr()));
                default:
                    throw new CompilerException(context.start.Line, "Unrecognized operator: " + context.op.Text);
            }
        }

        /// <summary>
        /// The value is visited before the operator is checked, so an unknown operator is reported
        /// only after the expression was built.
        /// </summary>
        public override ASTnode VisitSelfMathID(GrammarTestParser.SelfMathIDContext context)
        {
            GrammarTestParser.ArrayIndirectContext arrIn = context.arrayIndirect();
            ASTnode val = Visit(context.expr());

            switch (context.op.Type)
            {
                case GrammarTestLexer.PLUS:
                    return OneMathOperationID(arrIn, val, MathAdd);
                case GrammarTestLexer.MINUS:
                    return OneMathOperationID(arrIn, val, MathSub);
                case GrammarTestLexer.MUL: 
                    return OneMathOperationID(arrIn, val, MathMul);
                case GrammarTestLexer.DIV:
                    return OneMathOperationID(arrIn, val, MathDiv);
                default:
                    throw new CompilerException(context.start.Line, "Unrecognized operator: " + context.op.Text);
            }
        }
        #endregion // Assign, increment, decrement, selfMath


        #region Primitives
        public override ASTnode VisitInt(GrammarTestParser.IntContext context)
        {
            try
            {
                // int.Parse failures, such as a literal beyond the int range like 3000000000, are
                // rethrown as CompilerException with the source line.
                int tmp = int.Parse(context.INT().GetText());
                return new RegularLine($"{PushConstStr}{tmp}", context.start.Line);
            }
            catch (Exception e)
            {
                throw new CompilerException(context.start.Line, e.Message);
            }
        }

        public override ASTnode VisitHex(GrammarTestParser.HexContext context)
        {
            try
            {
                // Base-16 conversion to a 32-bit int: token text above 7FFFFFFF wraps to a
                // negative value, e.g. FFFFFFFF gives -1, and anything unparsable becomes a
                // CompilerException.
                int tmp = Convert.ToInt32(context.HEX().GetText(), 16);
                return new RegularLine($"{PushConstStr}{tmp}", context.start.Line);
            }
            catch (Exception e)
            {
                throw new CompilerException(context.start.Line, e.Message);
            }
        }

        public override ASTnode VisitBin(GrammarTestParser.BinContext context)
        {
            try
            {
                // The first two characters of the token are dropped and the rest is parsed in base
                // 2, e.g. a remainder of "101" gives 5.
                int tmp = Convert.ToInt32(context.BIN().GetText().Substring(2), 2);
                return new RegularLine($"{PushConstStr}{tmp}", context.start.Line);
            }
            catch (Exception e)
            {
                throw new CompilerException(context.start.Line, e.Message);
            }
        }

        /// <summary>
        /// The text goes through definevar rewriting, then its code is pushed; no read-only check
        /// applies to reads, but function keywords throw.
        /// </summary>
        public override ASTnode VisitVariable(GrammarTestParser.VariableContext context)
        {
            var parameter = context.GetText();
            var res = GetCanCode(CheckDefinevars(parameter, context.start.Line), context, false);
            return new RegularLine(GetPushParamThrowIfFunction(res, context.start.Line), context.start.Line);
        }

        /// <summary>
        /// A keyword standing alone as a statement must be a function that takes no parameter; the
        /// raw text is emitted, and unlike other names it isn't passed through CheckDefinevars.
        /// </summary>
        public override ASTnode VisitCommandS(GrammarTestParser.CommandSContext context)
        {
            string parameter = context.GetText();
            var res = GetCanCode(parameter, context, false);
            ValidateCommand(res, context);
            return new RegularLine(parameter, context.start.Line);
        }


        /// <summary>
        /// The index expression comes first, then the [0]-form keyword text, following the pattern
        /// of the other indirect forms.
        /// </summary>
        public override ASTnode VisitCommandID(GrammarTestParser.CommandIDContext context)
        {
            GrammarTestParser.ArrayIndirectContext arrInd = context.arrayIndirect();
            string parameter = GetArrWithZeroIndex(arrInd);
            var res = GetCanCode(parameter, context,false, false, 0, true);
            ValidateCommand(res, context);

            return new StatementSequenceNode(
                new List<ASTnode>
                {
                    Visit(arrInd.idxExpr), new RegularLine(parameter, context.start.Line)
                });
        }

        /// <summary>
        /// Accepts only a function keyword without a parameter; a null answer from UplRunner counts
        /// as false and throws.
        /// </summary>
        private void ValidateCommand(CanRes res, ParserRuleContext context)
        {
            GetFuncCmdParams(res.Mnemonic, out var isFunc, out var isWithParam);
            if (!isFunc)
                throw new CompilerException(context.start.Line, "'" + res.Mnemonic + "' is not a 'Function' type keyword");
            if (isWithParam)
                throw new CompilerException(context.start.Line, "'" + res.Mnemonic + "' requires a function parameter");
        }

        /// <summary>
        /// The full text including any index is rewritten, so a definevar array element maps to its
        /// target element before the code lookup.
        /// </summary>
        public override ASTnode VisitArray(GrammarTestParser.ArrayContext context)
        {
            var parameter = context.GetText();
            var res = GetCanCode(CheckDefinevars(parameter, context.start.Line), context, false);
            return new RegularLine(GetPushParamThrowIfFunction(res, context.start.Line), context.start.Line);
        }

        /// <summary>
        /// Yields the index expression followed by a push of the array's [0]-form code, the pair
        /// used wherever an indirect element is read.
        /// </summary>
        public override ASTnode VisitArrayIndirect(GrammarTestParser.ArrayIndirectContext context)
        {
            var res = GetCanCode(GetArrWithZeroIndex(context), context, false, false, 0, true);
            return new StatementSequenceNode(
                new List<ASTnode>
                {
                    Visit(context.idxExpr), new RegularLine(GetPushParamThrowIfFunction(res, context.start.Line), context.start.Line)
                });
        }
        #endregion // Primitives


        #region Array init list
        /// <summary>
        /// Items are single indexes "n" or ranges "a-b"; each user index u goes to element offset +
        /// u, and values are consumed in order unless only one is given. Example: an allocation
        /// starting at 10 gives offset 9, so item "2-4" with three values writes elements 11, 12
        /// and 13.
        /// </summary>
        public override ASTnode VisitArrayInitList(GrammarTestParser.ArrayInitListContext context)
        {
            GetNameAndOffset(context.name.Text, context.start.Line, out string name, out int offset, out int maxIdx);

            var indexes = context.arrayInitItem();
            var exprs = context.expr();
            var assLines = new List<ASTnode>();
            var unique = new HashSet<int>();

            var initIdx = 0;
            for (int i = 0; i < indexes.Length; i++)
            {
                var tmpIdx = indexes[i].GetText();
                // Splitting on '-' yields one part for a single index and two for a range; more
                // parts throw.
                var splittedList = tmpIdx.Split('-');
                if (splittedList.Length == 1)
                {
                    var uniqueIdx = int.Parse(splittedList[0]);
                    var idx = offset + uniqueIdx;
                    AddArrayInitLine(assLines, name, idx, maxIdx, exprs, uniqueIdx, unique, ref initIdx, context);
                }
                else if (splittedList.Length == 2)
                {
                    var start = int.Parse(splittedList[0]);
                    var end = int.Parse(splittedList[1]);

                    // The start must be strictly below the end, so "3-3" throws and a single
                    // element must be written as "3".
                    if (start >= end)
                        throw new CompilerException(context.start.Line, Err + "invalid indexes group: " + tmpIdx);

                    for (int j = start; j <= end; j++)
                    {
                        AddArrayInitLine(assLines, name, offset + j, maxIdx, exprs, j, unique, ref initIdx, context);
                    }
                }
                // ReSharper disable once RedundantIfElseBlock
                else
                {
                    throw new CompilerException(context.start.Line, Err + "invalid indexes group: " + tmpIdx);
                }
            }

            // Catches leftover values: items "1-3" with 4 values use three, so initIdx 3 != 4
            // throws. Too few values throw earlier, inside AddArrayInitLine.
            if (exprs.Length != 1 && initIdx != exprs.Length)
                throw new CompilerException(context.start.Line, AssErr);

            return new StatementSequenceNode(assLines);
        }

        /// <summary>
        /// Writes every element from offset + 1 to maxIdx. Example: offset 9 and maxIdx 12 write
        /// elements 10, 11 and 12.
        /// </summary>
        public override ASTnode VisitArrayInitListAll(GrammarTestParser.ArrayInitListAllContext context)
        {
            GetNameAndOffset(context.name.Text, context.start.Line, out string name, out int offset, out int maxIdx);

            List<ASTnode> lines = new List<ASTnode>();

            // A literal integer is written straight into each element with no code lookup; any
            // other expression takes the push/pop path below.
            if (int.TryParse(context.expr().GetText(), out int val))
            {
                for (int i = 1; i <= maxIdx - offset; i++)
                {
                    lines.Add(new RegularLine($"{name}[{offset + i}]={val}", context.start.Line));
                }
            }
            else
            {
                // The expression is visited once and the same node is placed before each element's
                // pop, so it is emitted once per element.
                var rho = Visit(context.expr());
                for (int i = offset + 1; i <= maxIdx; i++)
                {
                    var item = GetCanCode(name + $"[{i}]", context, true);
                    lines.AddRange(new List<ASTnode>{rho, new RegularLine($"{PopParamStr}{item.CanCode}", context.start.Line)});
                }
            }

            return new StatementSequenceNode(lines);
        }


        /// <summary>
        /// Checks run in order: values left, index within maxIdx, duplicate user index, then user
        /// index zero. Duplicates are tracked by user index, so "2" followed by "1-3" throws on 2.
        /// </summary>
        private void AddArrayInitLine(List<ASTnode> lines, string name, int index, int maxIdx, GrammarTestParser.ExprContext[] inits, int uIdx, HashSet<int> unique, ref int initIdx, GrammarTestParser.ArrayInitListContext context)
        {
            if (initIdx >= inits.Length)
                throw new CompilerException(context.start.Line, AssErr);

            if (index > maxIdx)
                throw new CompilerException(context.start.Line, Err + "index exceeds allowed range");
            if (unique.Contains(uIdx))
                throw new CompilerException(context.start.Line, $"{Err}ambiguous array index: {uIdx}");
            if (uIdx == 0)
                throw new CompilerException(context.start.Line, Err + "Array index can not be 'zero'");

            var item = name + $"[{index}]";
            // A literal integer value gives a direct assignment line; otherwise the expression is
            // emitted and popped into the element, which must not be read-only.
            if (int.TryParse(inits[initIdx].GetText(), out int val))
            {
                lines.Add(new RegularLine($"{item}={val}", context.start.Line));
            }
            else
            {
                var rho = Visit(inits[initIdx]);
                var res = GetCanCode(item, context, true);
                lines.AddRange(new List<ASTnode>{rho, new RegularLine($"{PopParamStr}{res.CanCode}", context.start.Line)});
            }

            // The index is recorded only after its line was built, so a failure leaves it
            // unrecorded.
            unique.Add(uIdx);

            // If a single init value is provided, don't increment
            if (inits.Length != 1)
                initIdx++;
        }

        /// <summary>
        /// With a definevar allocation: offset = AllocStart - 1, name = BaseTarget, maxIdx =
        /// AllocEnd for arrays or -1 otherwise. Without one: the alias itself with offset 0 and a
        /// maxIdx from UplRunner, queried with the name minus its first character and defaulting to
        /// -1. A maxIdx below 1 means "not an array".
        /// </summary>
        private void GetNameAndOffset(string alias, int line, out string name, out int offset, out int maxIdx)
        {
            var defAlloc = CheckArrayInitList(alias, line);
            if(defAlloc != null && defAlloc.NumOfDims > 1)
                throw new CompilerException(line, Err + "isn't supported for multi-dimensional arrays");

            bool hasDefine = defAlloc != null;

            offset = hasDefine ? defAlloc.AllocStart - 1 : 0;
            name = hasDefine ? defAlloc.BaseTarget : alias;
            if (hasDefine)
                maxIdx = defAlloc.IsArray ? defAlloc.AllocEnd : -1;
            else
                maxIdx = UplRunner.GetMaxArrayIndexSetDefaultOnFail(name.Substring(1), -1);

            if (maxIdx < 1)
                throw new CompilerException(line, Err + $"{alias} is not an array");
        }
        #endregion // Array init list

        #endregion // Visitors


        #region Helper functions
        /// <summary>
        /// Mnemonic text always passes through definevar rewriting before any lookup.
        /// </summary>
        private string GetMnemonicText(GrammarTestParser.MnemonicContext context)
        {
            return CheckDefinevars(context.GetText(), context.start.Line);
        }

        /// <summary>
        /// User definevars are matched on the whole text first; an empty target falls through.
        /// General definevars are then matched on the part before '[', or on the whole text when
        /// there is no '[' or it is at position 0; such a match with no target throws. Unmatched
        /// text is returned unchanged.
        /// </summary>
        private string CheckDefinevars(string parameter, int lineNum)
        {
            // Source line numbers are 1-based while MergedLineList is 0-based; the line's
            // ScopePupFile chooses which definevar target applies.
            ProjectHierarchy.FileLine line = _Preprocessor.MergedLineList[lineNum - 1];
            DefinevarData defUserParam = _Preprocessor.DefUserParam.Find(d => d.Name == parameter);
            if (defUserParam != null)
            {
                string target = defUserParam.FindTarget(parameter, line.ScopePupFile);
                if (!string.IsNullOrEmpty(target))
                    return target;
            }

            int pos = parameter.IndexOf('[');
            string name = pos <= 0 ? parameter : parameter.Substring(0, pos);
            DefinevarData defGenParam = _Preprocessor.DefGenData.Find(d => d.Name == name);
            if (defGenParam != null)
            {
                string target = defGenParam.FindTarget(parameter, line.ScopePupFile);
                if (!string.IsNullOrEmpty(target))
                    return target;
                throw new CompilerException(lineNum, "Invalid #definevar array usage: Make sure the index is within range");
            }

            return parameter;
        }

        /// <summary>
        /// Returns the allocation of the named general definevar for the line's scope file, or null
        /// when the name isn't a definevar.
        /// </summary>
        private DefinevarAlloc CheckArrayInitList(string name, int lineNum)
        {
            ProjectHierarchy.FileLine line = _Preprocessor.MergedLineList[lineNum - 1];
            DefinevarData defGenParam = _Preprocessor.DefGenData.Find(d => d.Name == name);
            return defGenParam?.FindAlloc(line.ScopePupFile);
        }

        /// <summary>
        /// Concatenates the text of every child before parsing, e.g. children "-" and "5" give -5.
        /// </summary>
        private static int GetSimpleInt(GrammarTestParser.SimpleIntContext simpleInt)
        {
            string itemStr = "";
            foreach (var cont in simpleInt.children)
                itemStr += cont.GetText();

            return int.Parse(itemStr);
        }

        /// <summary>
        /// Pairs a parameter's numeric code with its bare mnemonic, i.e. the text without its first
        /// character and without any bracket suffix; the mnemonic is what the UplRunner keyword
        /// queries receive.
        /// </summary>
        private class CanRes
        {
            public CanRes(int canCode, string mnemonic)
            {
                CanCode = canCode;
                Mnemonic = mnemonic;
            }

            // ReSharper disable once UnusedAutoPropertyAccessor.Local
            public int CanCode { get; }
            public string Mnemonic { get; }
        }
        /// <summary>
        /// Resolves the code first and rethrows lookup errors with the source line. It then strips
        /// the first character and any bracket suffix, e.g. "AProgHeap[2]" gives "ProgHeap", and
        /// runs the read-only and min/max checks only when requested.
        /// </summary>
        private static CanRes GetCanCode(string parameter, ParserRuleContext context, bool throwIfReadonly,
                                         bool validateMinMax = false, int val = 0, bool allowZeroIndex = false)
        {
            int complex;
            try
            {
                complex = UplRunner.GetComplexCanDescription(parameter);
            }
            catch (Exception e)
            {
                throw new CompilerException(context.start.Line, e.Message);
            }

            // Sanity - no [0] usage
            string mnemonic = parameter.Substring(1);
            // A bracket at position 0 is left alone; otherwise a literal "[0]" anywhere in the
            // text is rejected unless the caller allows it, and the mnemonic is cut at the first
            // bracket.
            int bracketChar = mnemonic.IndexOf('[');
            if (bracketChar > 0)
            {
                if (!allowZeroIndex && mnemonic.Contains("[0]"))
                    throw new CompilerException(context.start.Line, "Explicit '0' array index usage is not allowed!");

                mnemonic = mnemonic.Remove(bracketChar);
            }

            CanRes res = new CanRes(complex, mnemonic);
            if (!throwIfReadonly && !validateMinMax)
                return res;

            if (throwIfReadonly)
            {
                // Function keywords pass even when read-only; a null answer for either query means
                // no throw.
                if (UplRunner.GetIsMnemonicReadOnly(mnemonic) == true && UplRunner.GetIsMnemonicFunction(mnemonic) == false)
                    throw new CompilerException(context.start.Line, "The parameter '" + mnemonic + "' is read-only");
            }

            if (validateMinMax)
            {
                // Each bound is checked only when UplRunner returns one, e.g. min 1 with val 0
                // throws, and a null min skips that side.
                var min = UplRunner.GetMinMnemonicValue(mnemonic);
                if (min != null && val < min)
                    throw new CompilerException(context.start.Line, $"The parameter '{mnemonic}' minimal value is {min}");

                var max = UplRunner.GetMaxMnemonicValue(mnemonic);
                if (max != null && val > max)
                    throw new CompilerException(context.start.Line, $"The parameter '{mnemonic}' maximal value is {max}");
            }
            return res;
        }

        /// <summary>
        /// Needs the connected controller's indirect-index support. Returns the array name with a
        /// [0] index; callers emit the index expression just before the line that uses this code
        /// and pass allowZeroIndex so GetCanCode accepts it.
        /// </summary>
        private static string GetArrWithZeroIndex(GrammarTestParser.ArrayIndirectContext arrInd)
        {
            if (!UplRunner.AllowIndirectArrayIndex)
                throw new CompilerException(arrInd.start.Line, "Connected controller doesn't support indirect array access. Minimal supporting FW is v.1.7.xxx");
            return arrInd.name.Text + "[0]";
        }

        /// <summary>
        /// Both answers are nullable; null is folded into false.
        /// </summary>
        private static void GetFuncCmdParams(string mnemonic, out bool isFunc, out bool isWithParam)
        {
            isFunc = UplRunner.GetIsMnemonicFunction(mnemonic) == true;
            isWithParam = UplRunner.GetIsMnemonicFuncWithParam(mnemonic) == true;
        }

        /// <summary>
        /// A function keyword may be assigned only when it takes a parameter; non-functions pass.
        /// </summary>
        private static void ThrowIfFuncWithoutParameter(string mnemonic, int line)
        {
            GetFuncCmdParams(mnemonic, out bool isFunc, out bool isWithParam);
            if (isFunc && !isWithParam)
                throw new CompilerException(line, "'" + mnemonic + "' does NOT require a function parameter");
        }

        /// <summary>
        /// Function keywords can't be read as values; otherwise returns the push-parameter text for
        /// the code.
        /// </summary>
        private static string GetPushParamThrowIfFunction(CanRes res, int line)
        {
            if (UplRunner.GetIsMnemonicFunction(res.Mnemonic) == true)
                throw new CompilerException(line, "Keyword of type 'Function' is not allowed as part of an expression");
            
            return $"{PushParamStr}{res.CanCode}";
        }

        /// <summary>
        /// Pop line into APopParam's code, used by every pointer assignment as its last step.
        /// </summary>
        private static RegularLine GetPopParamLine(ParserRuleContext context)
        {
            var res = GetCanCode(APopParam, context, false);
            return new RegularLine($"{PopParamStr}{res.CanCode}", context.start.Line);
        }

        /// <summary>
        /// Functions must use ',' and parameters must use '='; when UplRunner returns null, neither
        /// check applies.
        /// </summary>
        private static void ThrowIfFuncParamOpMismatch(string mnemonic, int opType, int line)
        {
            var funcRes = UplRunner.GetIsMnemonicFunction(mnemonic);
            if (funcRes == true && opType != GrammarTestLexer.COMMA)
                throw new CompilerException(line, "'" + mnemonic + "' is a 'Function', parameter is specified using ',' (comma)");
            if (funcRes == false && opType != GrammarTestLexer.EQ)
                throw new CompilerException(line, "'" + mnemonic + "' is a 'Parameter', value is assigned using '=' (eq.)");
        }
        #endregion // Helper functions


        #region Math functions
        /// <summary>
        /// Emits push target, right-hand side, opcode, pop into target. Example: x += 3 gives push
        /// x, push 3, AMath[1], pop x. The read-only check runs, and function targets are rejected
        /// by the push helper.
        /// </summary>
        private static ASTnode OneMathOperation(string parameter, ParserRuleContext context, string math, ASTnode rho)
        {
            var res = GetCanCode(parameter, context, true);

            return new AssignNode(new List<ASTnode>
                                  {
                                      new RegularLine(GetPushParamThrowIfFunction(res, context.start.Line), context.start.Line),
                                      rho,
                                      new RegularLine(math, context.start.Line),
                                      new RegularLine($"{PopParamStr}{res.CanCode}", context.start.Line)
                                  });
        }

        private ASTnode OneMathOperationID(GrammarTestParser.ArrayIndirectContext arrInd, ASTnode rho, string math)
        {
            // The target's [0]-form code is used for both the read and the write back.
            string arr = GetArrWithZeroIndex(arrInd);
            var res = GetCanCode(arr, arrInd, true, false, 0, true);

            // Check push val - don't leave it on stack
            GetPushParamThrowIfFunction(res, arrInd.start.Line);

            // The index expression is emitted twice, once inside Visit(arrInd) for the read and
            // again before the pop, so it is evaluated once per access.
            return new AssignNode(new List<ASTnode>
                                  {
                                      Visit(arrInd), rho,
                                      new RegularLine(math, arrInd.start.Line),
                                      Visit(arrInd.idxExpr),
                                      new RegularLine($"{PopParamStr}{res.CanCode}", arrInd.start.Line)
                                  });
        }
        #endregion // Math functions
    }
}
