/*
 * Turns one drawing block's C templates into finished C text by running placeholder passes in a
 * fixed order. Each pass replaces directives, parameters, memories, inputs, outputs and controller
 * pointers, and records what the generated program needs in a shared DCCtoC_Result. AddDrawParams
 * must run for a block before its code is appended, because the _ParamN pass reads the registered
 * parameters back from that result. Blocks sort by gap, then offset, so that blocks sharing a
 * sample rate can be grouped into DCCtoC_BlockGap entries. DCCtoC_BlockMemories hands out 1-based
 * memory slots per scheme, and DCCtoC_BlockParam maps a parameter to its index in a flat
 * per-scheme array.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using SyvaZo.Services;
using DrawControl.Blocks;
using DrawControl.BlocksLibrary;
using QualaTix;

namespace DrawControl.Utilities
{
    #region DCCtoC_Block

    // ReSharper disable once InconsistentNaming
    internal class DCCtoC_Block : IComparable<DCCtoC_Block>
    {
        #region Regex (DCCtoC_Block) - Writeable

        // ReSharper disable InconsistentNaming
        #region Default clean block

        private static readonly Dictionary<string, Regex> _CustomDirectives = new Dictionary<string, Regex>
        {
            { SchemeD, Exact(SchemeD) },
            { GapD, Exact(GapD) },
            { OneDivGapD, Exact(OneDivGapD) },
            { OffsetD, Exact(OffsetD) },
            { SampleCounterD, Exact(SampleCounterD) },
            { SampleCounterActiveD, Exact(SampleCounterActiveD) },
            { TimeD, Exact(TimeD) },
            { TimeActiveD, Exact(TimeActiveD) },
            { BlockSampleTimeD, Exact(BlockSampleTimeD) },
            { BlockSampleFreqD, Exact(BlockSampleFreqD) }
        };

        #endregion

        /// <summary>
        /// Each pattern swaps the letter N for a digit capture, so "_MemoryN" matches "_Memory3"
        /// with group 1 = "3". Exact rejects "_Memory3x", and it also keeps "_Out1" from matching
        /// inside "_Out1_Prev", because the next character is an underscore.
        /// </summary>
        private static readonly Regex _ParamNIntValue_Regex = Exact(ParamNIntValue.Replace(WC_N, NumRegex));
        private static readonly Regex _AllocMemoryN_Regex = Exact(AllocMemoryN.Replace(WC_N, NumRegex));
        private static readonly Regex _MemoryN_Regex = Exact(MemoryN.Replace(WC_N,  NumRegex));
        private static readonly Regex _OutN_Regex = Exact(OutN.Replace(WC_N, NumRegex));
        private static readonly Regex _OutPrevN_Regex = Exact(OutPrevN.Replace(WC_N, NumRegex));
        private static readonly Regex _OutPrevPrevN_Regex = Exact(OutPrevPrevN.Replace(WC_N, NumRegex));
        private static readonly Regex _InN_Regex = Exact(InN.Replace(WC_N, NumRegex));
        /// <summary>
        /// Not wrapped by Exact; it captures the mnemonic between the quotes, e.g. "_CCC(\"ABC\")"
        /// gives group 1 = "ABC".
        /// </summary>
        private static readonly Regex _CCC_Regex = new Regex("_CCC\\(\"([^\"]+)\"\\)");
        
        /// <summary>
        /// Used with RemoveEmptyEntries, so CRLF pairs and blank template lines both vanish when
        /// code is split into lines.
        /// </summary>
        private static readonly char[] EOL = {'\r', '\n'};

        
        // ReSharper restore InconsistentNaming
        #endregion

        #region Public definitions (i.e. statuses)

        public enum CodeTypes
        {
            /// <summary>
            /// Selects which of the block's three templates AppendCode and NoCode work on.
            /// </summary>
            Idle,
            Run,
            StateUpdate
        }

        #endregion

        #region Construction

        // ReSharper disable once InconsistentNaming
        public DCCtoC_Block(StructureAndActionData data)
        {
            Data = data;
        }
        // ReSharper disable once InconsistentNaming
        public DCCtoC_Block(StructureAndActionData data, DCCtoC_Input input)
        {
            Data = data;
            // The second constructor seeds the input list with one connection; more can be added
            // through Inputs afterwards.
            Inputs.Add(input);
        }

        #endregion

        #region Private members

        /// <summary>
        /// Directive names, used both as keys of _CustomDirectives and as the literal words
        /// searched for in templates.
        /// </summary>
        private const string SchemeD = "_Scheme";
        private const string GapD = "_Gap";
        private const string OneDivGapD = "_OneDivGap";
        private const string OffsetD = "_Offset";
        private const string SampleCounterD = "_SampleCounter";
        private const string SampleCounterActiveD = "_SampleCounterActive";
        private const string TimeD = "_Time";
        private const string TimeActiveD = "_TimeActive";
        private const string BlockSampleTimeD = "_BlockSampleTime";
        private const string BlockSampleFreqD = "_BlockSampleFrequency";
        /// <summary>
        /// Capturing group; the parsed number is always read from Groups[1].
        /// </summary>
        private const string NumRegex = "(\\d+)";
        /// <summary>
        /// string.Replace swaps every uppercase N in a template, so each template constant must
        /// hold exactly one; "IntValue" is safe because its n is lowercase.
        /// </summary>
        public const string WC_N = "N";
        private const string ParamNIntValue = "_ParamNIntValue";
        public const string ParamN = "_ParamN";
        private const string AllocMemory = "_AllocateMemories";
        /// <summary>
        /// Used as a regex pattern, which is why the parentheses are escaped; it matches text such
        /// as "_AllocateMemories(4)".
        /// </summary>
        private const string AllocMemoryN = "_AllocateMemories\\(N\\)";
        private const string MemoryN = "_MemoryN";
        private const string OutN = "_OutN";
        private const string OutPrevN = "_OutN_Prev";
        private const string OutPrevPrevN = "_OutN_Prev_Prev";
        private const string InN = "_InN";
        /// <summary>
        /// Placeholders used to rebuild the exact literal that a regex matched, so plain
        /// string.Replace can swap it.
        /// </summary>
        private const string WC_M = "MNEMONIC";
        private const string CCC = "_CCC(\"" + WC_M + "\")";
        private const string WC_P = "INT";
        private const string PointerOfCCC = "_PointerOfCCC(" + WC_P + ")";
        
        #endregion

        #region Public properties

        // ReSharper disable once InconsistentNaming
        public StructureAndActionData Data { get; }
        public List<DCCtoC_Input> Inputs { get; } = new List<DCCtoC_Input>();
        public int ID => Data.AData.ID;
        public string Type => Data.SData.Type;
        public string Name => Data.SData.Name;
        /// <summary>
        /// A gap above 1 means the block runs only every Gap samples; dummy blocks never report
        /// one.
        /// </summary>
        public bool HasGapOffset => !IsDummy && Data.SData.ImpliedProperties.ActualGap > 1;
        public bool IsDummy => Data.AData.IsDummyBlock;
        public bool IsBiQuad => Data.SData.Type == "BiQuad";
        public bool IsToController => Data.SData.Type == "ToController";
        public bool IsSignals => Data.SData.Type == "ToSignals";

        /// <summary>
        /// State machine blocks use their custom code as both idle and run code, and never have
        /// state update code.
        /// </summary>
        private string CCodeIdle => Type == "StateMachine" ? ClearCCode : Data.AData.CCodeIdle;

        private string CCodeRun => Type == "StateMachine" ? ClearCCode : Data.AData.CCodeRun;

        private string CCodeStateUpdate => Type == "StateMachine" ? "" : Data.AData.CCodeStateUpdate;

        private string ClearCCode => Data.AData.CustomCode;

        /// <summary>
        /// Example: "Gain: \"K1\" (ID: 7) Gap = 4 Offset = 1"; the gap part is left out when
        /// HasGapOffset is false.
        /// </summary>
        public string Description => $"{Type}: \"{Name}\" (ID: {ID})" +
                                     (HasGapOffset ? $" Gap = {Data.SData.ImpliedProperties.ActualGap} Offset = {Data.SData.ImpliedProperties.ActualOffset}" : "");

        #endregion

        #region Public methods

        /// <summary>
        /// Sorts by gap first and offset second, so (2,1) &lt; (2,3) &lt; (4,0).
        /// </summary>
        public int CompareTo(DCCtoC_Block other)
        {
            return CompareTo(Data.SData.ImpliedProperties.ActualGap, Data.SData.ImpliedProperties.ActualOffset,
                other.Data.SData.ImpliedProperties.ActualGap, other.Data.SData.ImpliedProperties.ActualOffset);
        }
        /// <summary>
        /// Shared with DCCtoC_BlockGap so that blocks and gap groups order the same way.
        /// </summary>
        public static int CompareTo(long gap1, long offset1, long gap2, long offset2)
        {
            return gap1 != gap2 ? gap1.CompareTo(gap2) : offset1.CompareTo(offset2);
        }

        /// <summary>
        /// True when the chosen template is null or empty; AppendCode writes nothing for such a
        /// block.
        /// </summary>
        public bool NoCode(CodeTypes type)
        {
            switch (type)
            {
                case CodeTypes.Idle: return string.IsNullOrEmpty(CCodeIdle);
                case CodeTypes.Run: return string.IsNullOrEmpty(CCodeRun);
                case CodeTypes.StateUpdate: return string.IsNullOrEmpty(CCodeStateUpdate);
                // Reached only for a CodeTypes value outside the declared members.
                default: throw new Exception(Local.Format(Local.DCCtoC_Block_UnknownCodeType, type));
            }
        }

        public bool SameGapOffset(DCCtoC_Block other)
        {
            return Data.SData.ImpliedProperties.ActualGap == other.Data.SData.ImpliedProperties.ActualGap &&
                   Data.SData.ImpliedProperties.ActualOffset == other.Data.SData.ImpliedProperties.ActualOffset;
        }

        /// <summary>
        /// Dummy blocks count as resolved at once. Otherwise every input must report its dependency
        /// met against the already sorted blocks, and a block with no inputs returns true.
        /// </summary>
        public bool AllInputsResolved(List<DCCtoC_Block> sortedBlocks)
        {
            if (IsDummy)
            {
                return true;
            }

            foreach (var i in Inputs)
            {
                if (!i.DependencyResolved(sortedBlocks))
                {
                    return false;
                }
            }
            return true;
        }
        
        /// <summary>
        /// Registers every parameter with res under 1-based numbers, so that _ParamN can later find
        /// it. A BiQuad whose first value is 10 keeps its raw values; any other BiQuad has its
        /// values converted with the block's gap.
        /// </summary>
        public void AddDrawParams(int schemeIdx, DCCtoC_Result res)
        {
            if (IsDummy)
            {
                return;
            }

            // ReSharper disable once PossibleNullReferenceException
            var paramvals =IsBiQuad
                    ? (Data.AData.ParamsVals[0] == 10d
                        ? Data.AData.ParamsVals
                        : BiQuadHelper.CalculateZ_Params(Data.AData.ParamsVals, Data.SData.ImpliedProperties.ActualGap))
                    : Data.AData.ParamsData.Parameters.Select(p => p.Value).ToList();

            // i + 1 makes the first value parameter 1, matching the 1-based _ParamN placeholders.
            for (int i = 0; i < paramvals.Count; i++)
            {
                res.AddDrawParam(schemeIdx, this, i + 1, paramvals[i]);
            }
        }

        /// <summary>
        /// Returns false and appends nothing when the chosen template is empty.
        /// </summary>
        public bool AppendCode(CodeTypes type, bool handleMemAlloc, int schemeIdx, DCCtoC_Params p, DCCtoC_Result res, int nTabs, StringBuilder sb)
        {
            switch (type)
            {
                case CodeTypes.Idle: return AppendCode(schemeIdx, CCodeIdle, handleMemAlloc, p, res, nTabs, sb);
                case CodeTypes.Run: return AppendCode(schemeIdx, CCodeRun, handleMemAlloc, p, res, nTabs, sb);
                case CodeTypes.StateUpdate: return AppendCode(schemeIdx, CCodeStateUpdate, handleMemAlloc, p, res, nTabs, sb);
                default: throw new Exception($"Unknown code type '{type}'");
            }
        }
        /// <summary>
        /// Pass order matters. Smart-variable renaming runs inside the first clear-code pass, so
        /// names it produces are still seen by later passes. Memory allocation must be recorded
        /// before _MemoryN is checked against it.
        /// </summary>
        private bool AppendCode(int schemeIdx, string code, bool handleMemAlloc, DCCtoC_Params p, DCCtoC_Result res, int nTabs, StringBuilder sb)
        {
            if (string.IsNullOrEmpty(code))
            {
                return false;
            }
            
            // Every emitted block starts with a C comment line naming the block.
            sb.AppendLine(new string('\t', nTabs) + "// " + Description);

            // Specific Directives
            foreach (var pair in _CustomDirectives)
            {
                // Each directive pass also flags globals or defines in res when it changed
                // something.
                code = Replace_Directive(pair, schemeIdx, code, p, res);
            }

            // Clear code values
            code = Replace_ParamNIntValue(code);
            code = Replace_CCC(code, p);
            // Runs after _CCC so that a _CCC("X") inside _PointerOfCCC(...) has already become the
            // digits the pointer pattern needs.
            code = Replace_PointerOfCCC(code, p, res);

            // Draw Params
            code = Replace_ParamN(schemeIdx, code, p, res);

            // Draw Memories
            code = Replace_AllocMemory(schemeIdx, code, handleMemAlloc, p, res);
            code = Replace_MemoryN(schemeIdx, code, p, res);

            // Blocks Out/In
            code = Replace_OutN(schemeIdx, code, res);
            code = Replace_OutN_Prev(schemeIdx, code, res);
            code = Replace_OutN_Prev_Prev(schemeIdx, code, res);
            code = Replace_InN(schemeIdx, code, res);

            // State machine code gets its globals and function names swapped for the per-scheme
            // names, and every line is indented by nTabs.
            if (Type == "StateMachine")
            {
                var mapping = p.StateMachinesData.StateMachineNameMapping[schemeIdx];
                code = ReplaceSM_Globals(code, mapping.GlobalsNameToExtName);
                code = ReplaceSM_FunctionNames(code, mapping.FunctionNameToExtName);
                code = new string('\t', nTabs) + code.Replace("\n", ("\n" + new string('\t', nTabs)));
            }
            else
            {
                // Later lines get one tab fewer than nTabs, which assumes template lines carry
                // their own leading tab. With nTabs = 0 the tab count is -1, so the string
                // constructor throws.
                code = new string('\t', nTabs) + code.Replace("\n", ("\n" + new string('\t', nTabs - 1)));
            }

            sb.AppendLine(code);
            return true;
        }
        
        /// <summary>
        /// Matches "what" only as a whole identifier: "_Gap" matches in "x*_Gap;" but not in
        /// "_GapX" or "my_Gap". The argument is a regex pattern, not escaped.
        /// </summary>
        private static Regex Exact(string what)
        {
            return new Regex("(?<![a-zA-Z0-9_])"+what+"(?![a-zA-Z0-9_])");
        }
        /// <summary>
        /// Builds a new Regex on every call and replaces every whole-word occurrence.
        /// </summary>
        public static string ReplaceExact(string where, string what, string with)
        {
            return Exact(what).Replace(where, with);
        }

        /// <summary>
        /// Most cases compare the result with the input to see whether the directive occurred, and
        /// only then record a need in res.
        /// </summary>
        private string Replace_Directive(KeyValuePair<string, Regex> pair, int schemeIdx, string code, DCCtoC_Params p, DCCtoC_Result res)
        {
            switch (pair.Key)
            {
                case SchemeD:
                    return (pair.Value.Replace(code, DCCtoC_Defines.DEF_SCHEME(schemeIdx)));
                case GapD:
                    // "F1" turns gap 4 into "4.0", so the C code gets a floating literal.
                    return (pair.Value.Replace(code, Data.SData.ImpliedProperties.ActualGap.ToString("F1", CultureInfo.InvariantCulture)));
                case OneDivGapD:
                    // Gap 4 gives "0.25".
                    return (pair.Value.Replace(code, (1.0 / Data.SData.ImpliedProperties.ActualGap).ToString(CultureInfo.InvariantCulture)));
                case OffsetD:
                    return (pair.Value.Replace(code, Data.SData.ImpliedProperties.ActualOffset.ToString("F1", CultureInfo.InvariantCulture)));
                case SampleCounterD:
                    {
                        string val = pair.Value.Replace(code, "gldSampleCounter");
                        // The flag only ever turns on; a block without the directive leaves an
                        // earlier true in place.
                        res.NeedSampleCounter = res.NeedSampleCounter || val != code;
                        return val;
                    }
                case SampleCounterActiveD:
                    {
                        string val = pair.Value.Replace(code, "gldSampleCounterActive" + "[" + DCCtoC_Defines.DEF_SCHEME(schemeIdx) + "]");
                        // Scheme indexes are kept unique, so each scheme is listed once however
                        // many blocks use the directive.
                        if (val != code && !res.NeedSampleCounterActive.Contains(schemeIdx))
                        {
                            res.NeedSampleCounterActive.Add(schemeIdx);
                        }
                        return val;
                    }
                case TimeD:
                    {
                        string val = pair.Value.Replace(code, "gldTime");
                        res.NeedTime = res.NeedTime || val != code;
                        return val;
                    }
                case TimeActiveD:
                    {
                        string val = pair.Value.Replace(code, "gldTimeActive" + "[" + DCCtoC_Defines.DEF_SCHEME(schemeIdx) + "]");
                        if (val != code && !res.NeedTimeActive.Contains(schemeIdx))
                        {
                            res.NeedTimeActive.Add(schemeIdx);
                        }
                        return val;
                    }
                case BlockSampleTimeD:
                    {
                        // One define per gap, e.g. "_SampleTimeG4", shared by all blocks with that
                        // gap; only the first block to use it adds the value.
                        var dName = "_SampleTime" + "G" + Data.SData.ImpliedProperties.ActualGap;
                        string val = pair.Value.Replace(code, dName);
                        if (val != code && !res.CustomDefines.ContainsKey(dName))
                        {
                            // Gap times one sample period: with 1000 samples per second and gap 4
                            // the value is 0.004.
                            res.CustomDefines.Add(dName, (1.0 / p.SAMPLES_PER_SECOND) * Data.SData.ImpliedProperties.ActualGap);
                        }
                        return val;
                    }
                case BlockSampleFreqD:
                    {
                        var dName = "_SampleFrequency" + "G" + Data.SData.ImpliedProperties.ActualGap;
                        string val = pair.Value.Replace(code, dName);
                        if (val != code && !res.CustomDefines.ContainsKey(dName))
                        {
                            // The cast avoids integer division: 1000 / 4 gives 250.0.
                            res.CustomDefines.Add(dName, (double)p.SAMPLES_PER_SECOND / Data.SData.ImpliedProperties.ActualGap);
                        }
                        return val;
                    }
                default:
                    // Reached only if _CustomDirectives holds a key with no case here.
                    throw new Exception(Local.Format(Local.DCCtoC_Block_UnresolvedDirective, pair.Key));
            }
        }


        // ReSharper disable once InconsistentNaming
        private string Replace_ParamNIntValue(string code)
        {
            // Smart renaming runs first, so the _ParamNIntValue search and every later pass see
            // the renamed text.
            if (Data.AData.SupportSmartNaming)
            {
                code = Replace_SmartVariables(code);
            }

            // The match list is taken from the text before any replacement. Repeated placeholders
            // are all replaced on the first hit, so later duplicate matches change nothing.
            foreach (Match pMatch in _ParamNIntValue_Regex.Matches(code))
            {
                int n = TryGetVal(pMatch.Groups[1].Value, "Parameter");
                // ReSharper disable once InconsistentNaming
                var paramN = ParamNIntValue.Replace(WC_N, n.ToString());
                // n is 1-based. There is no upper bound here, so a number past the parameter count
                // fails on the list index.
                double pVal = Data.AData.ParamsData.Parameters[n - 1].Value;
                // The cast truncates toward zero: 3.9 becomes 3 and -2.7 becomes -2.
                int intPVal = (int)pVal;
                code = ReplaceExact(code, paramN, intPVal.ToString());
            }

            return code;
        }

        private string Replace_SmartVariables(string code)
        {
            // The block type's renamed variables are mapped back first, then this block's own
            // variable names are mapped to real names. The second mapping sees the output of the
            // first.
            var dic = BlocksDB.Instance.Blocks[Type].VarNewNameToOriginalName;
            foreach (var s in dic.Keys)
            {
                code = ReplaceExact(code, s, dic[s]);
            }

            dic = Data.AData.GetVariablesNamesToRealNames();
            foreach (var s in dic.Keys)
            {
                code = ReplaceExact(code, s, dic[s]);
            }

            return code;
        }


        /// <summary>
        /// Every whole-word global name is swapped for its per-scheme name; keys are applied one
        /// after another, so a replacement can be seen by a later key.
        /// </summary>
        public static string ReplaceSM_Globals(string code, Dictionary<string, string> globalNameToPrefixGlobalName)
        {
            foreach (var globalName in globalNameToPrefixGlobalName.Keys)
            {
                code = ReplaceExact(code, globalName, globalNameToPrefixGlobalName[globalName]);
            }

            return code;
        }
        public static string ReplaceSM_FunctionNames(string code, Dictionary<string, string> funcNameToPrefixFuncName)
        {
            foreach (var funcName in funcNameToPrefixFuncName.Keys)
            {
                code = ReplaceExact(code, funcName, funcNameToPrefixFuncName[funcName]);
            }

            return code;
        }

        #region "_ParamN(N)" (DrawParams)
        public static readonly Regex ParamN_Regex = Exact(ParamN.Replace(WC_N, NumRegex));
        // ReSharper disable once InconsistentNaming
        private string Replace_ParamN(int schemeIdx, string code, DCCtoC_Params p, DCCtoC_Result res)
        {
            foreach (Match pMatch in ParamN_Regex.Matches(code))
            {
                // Numbers above MAX_NUM_PARAM_PER_BLOCK throw, which keeps each block inside its
                // slice of the flat parameter array.
                int n = TryGetVal(pMatch.Groups[1].Value, "Parameter", p.MAX_NUM_PARAM_PER_BLOCK);
                // ReSharper disable once InconsistentNaming
                var paramN = ParamN.Replace(WC_N, n.ToString());
                // Throws or fails if AddDrawParams did not register this parameter earlier for the
                // same scheme.
                var paramNVal = res.GetDrawParam(schemeIdx, ID, n).GetC_ArrayVar(p.MAX_NUM_PARAM_PER_BLOCK);
                code = ReplaceExact(code, paramN, paramNVal);
            }
            return code;
        }
        #endregion

        #region "_AllocateMemories(N)" (DrawMemories)
        private static string AllocMemoryErr => Local.DCCtoC_Block_AllocMemoryErr;
        // ReSharper disable once InconsistentNaming
        private string Replace_AllocMemory(int schemeIdx, string code, bool handleMemAlloc, DCCtoC_Params p, DCCtoC_Result res)
        {
            // Allocation is only allowed at the very start of the template; finding it anywhere
            // else throws.
            if (!code.StartsWith(AllocMemory))
            {
                if (code.Contains(AllocMemory))
                {
                    throw new Exception(AllocMemoryErr);
                }
                return code;
            }

            var lines = code.Split(EOL, StringSplitOptions.RemoveEmptyEntries);
            StringBuilder sb = new StringBuilder();
            bool started = false;
            // Leading lines must all be allocation lines and are dropped whole, even if they hold
            // other text. Once a normal line appears, any further allocation line throws. Example:
            // "_AllocateMemories(3)\n\t_Memory1 = _In1;" registers 3 slots and leaves "_Memory1 =
            // _In1;".
            foreach (var l in lines)
            {
                var matches = _AllocMemoryN_Regex.Matches(l);
                if (matches.Count == 0)
                {
                    if (!started)
                    {
                        // The first kept line loses its leading tabs, because AppendCode prefixes
                        // the first line with nTabs itself.
                        sb.AppendLine(l.TrimStart('\t'));
                    } else
                    {
                        sb.AppendLine(l);
                    }
                    started = true;
                    continue;
                }

                if (started)
                {
                    throw new Exception(AllocMemoryErr);
                }

                if (handleMemAlloc)
                {
                    // ReSharper disable once InconsistentNaming
                    foreach (Match nMatch in matches)
                    {
                        // Each size is bounded by the per-scheme memory limit; one line may hold
                        // several allocations, and each is added.
                        int n = TryGetVal(nMatch.Groups[1].Value, "Memory range", p.MAX_NUM_MEMORY_PER_SCHEME);
                        res.AddMemoryAlloc(schemeIdx, ID, n, p.MAX_NUM_MEMORY_PER_SCHEME);
                    }
                }
            }
            // Removes the newline left after the last line.
            return sb.ToString().TrimEnd(EOL);
        }


        // ReSharper disable once InconsistentNaming
        private string Replace_MemoryN(int schemeIdx, string code, DCCtoC_Params p, DCCtoC_Result res)
        {
            foreach (Match nMatch in _MemoryN_Regex.Matches(code))
            {
                // No upper bound here; the limits are enforced when the memory is added.
                int n = TryGetVal(nMatch.Groups[1].Value, "Memory");

                // Registers the memory in res before its index is asked for, so the lookup below
                // can find it.
                res.AddMemory(schemeIdx, ID, n, p.MAX_NUM_MEMORY_PER_SCHEME);

                var memN = MemoryN.Replace(WC_N, n.ToString());
                int idx = res.IndexOfMemory(schemeIdx, ID, n);
                // Example: index 2 gives "gldDrawMemories[<scheme define>][2]"; the index is the
                // memory's 1-based position as held by res.
                var memNVal = $"{"gldDrawMemories"}[{DCCtoC_Defines.DEF_SCHEME(schemeIdx)}][{idx}]";

                code = ReplaceExact(code, memN, memNVal);
            }

            return code;
        }
        #endregion

        #region "_OutN, _OutN_Prev" (Blocks Output)
        // ReSharper disable once InconsistentNaming
        private string Replace_OutN(int schemeIdx, string code, DCCtoC_Result res)
        {
            foreach (Match oMatch in _OutN_Regex.Matches(code))
            {
                // Port numbers above the block's output port count throw.
                int n = TryGetVal(oMatch.Groups[1].Value, "Out for block of type " + Type, Data.SData.ActualOutputPortsNum);
                var outN = OutN.Replace(WC_N, n.ToString());
                var outNVal = Common.OutVar(schemeIdx, ID, n);

                // Only current outputs are recorded in res; the _Prev and _Prev_Prev passes reuse
                // the name without recording.
                res.AddOutAlloc(schemeIdx, outNVal);

                code = ReplaceExact(code, outN, outNVal);
            }
            return code;
        }

        // ReSharper disable once InconsistentNaming
        private string Replace_OutN_Prev(int schemeIdx, string code, DCCtoC_Result res)
        {
            foreach (Match oMatch in _OutPrevN_Regex.Matches(code))
            {
                int n = TryGetVal(oMatch.Groups[1].Value, "Out (Prev) for block of type " + Type, Data.SData.ActualOutputPortsNum);
                // ReSharper disable once InconsistentNaming
                var outN = OutPrevN.Replace(WC_N, n.ToString());
                // The previous-value name is the output variable plus "_Prev"; the third pass adds
                // "_Prev_Prev" the same way.
                var outNVal = Common.OutVar(schemeIdx, ID, n)+"_Prev";

                code = ReplaceExact(code, outN, outNVal);
            }
            return code;
        }

        // ReSharper disable once InconsistentNaming
        private string Replace_OutN_Prev_Prev(int schemeIdx, string code, DCCtoC_Result res)
        {
            foreach (Match oMatch in _OutPrevPrevN_Regex.Matches(code))
            {
                int n = TryGetVal(oMatch.Groups[1].Value, "Out (Prev_Prev) for block of type " + Type, Data.SData.ActualOutputPortsNum);
                // ReSharper disable once InconsistentNaming
                var outN = OutPrevPrevN.Replace(WC_N, n.ToString());
                var outNVal = Common.OutVar(schemeIdx, ID, n) + "_Prev_Prev";

                code = ReplaceExact(code, outN, outNVal);
            }
            return code;
        }

        // ReSharper disable once InconsistentNaming
        private string Replace_InN(int schemeIdx, string code, DCCtoC_Result res)
        {
            foreach (Match iMatch in _InN_Regex.Matches(code))
            {
                int n = TryGetVal(iMatch.Groups[1].Value, "In for block of type " + Type, Data.SData.ActualInputPortsNum);
                // Placeholders are 1-based while DestinationInputId is 0-based, so _In1 looks for
                // input 0.
                var input = Inputs.Find(d => d.DestinationInputId == n - 1);
                if (input == null)
                {
                    // An input placeholder with no connection to that port stops generation.
                    throw new Exception(Local.Format(Local.DCCtoC_Block_UnresolvedInput, n, ID));
                }

                // A zero input is replaced by the literal 0 and nothing is checked in res.
                var blockInNVal = "0";
                if (!input.IsZeroInput)
                {
                    // Origin output ids are 0-based and OutVar takes 1-based port numbers, hence
                    // the + 1.
                    blockInNVal = Common.OutVar(schemeIdx, input.OriginBlockID, input.OriginOutputId + 1);
                    res.ValidateInAlloc(schemeIdx, blockInNVal);
                }

                var inNKey = InN.Replace(WC_N, n.ToString());
                code = ReplaceExact(code, inNKey, blockInNVal);
            }
            return code;
        }
        #endregion

        #region "_CCC" (CAN Object, may expand to int)
        // ReSharper disable once InconsistentNaming
        internal static string Replace_CCC(string code, DCCtoC_Params p)
        {
            // The mnemonic is converted to an integer description and the exact literal text is
            // swapped with plain string.Replace, so every copy of the same _CCC call is replaced
            // at once.
            foreach (Match cMatch in _CCC_Regex.Matches(code))
            {
                var name = cMatch.Groups[1].Value;
                var cccVal = CCC.Replace(WC_M, name);
                int can = CanDescriptionBuilder.GetCanDescriptionFromParameter(name, 12, p.MsgsContainer);
                code = code.Replace(cccVal, can.ToString());
            }

            return code;
        }
        #endregion
       
        #region "_PointerOfCCC(CodeGenerationInfo.CanDescription)" 
        // ReSharper disable once InconsistentNaming
        private static readonly Regex _PointerOfCCC_Regex = new Regex("_PointerOfCCC\\(" + NumRegex + "\\)");
        // ReSharper disable once InconsistentNaming
        internal static string Replace_PointerOfCCC(string code, DCCtoC_Params p, DCCtoC_Result res)
        {
            // This is needed to comment the defines under this line
            var lines = code.Split(EOL, StringSplitOptions.RemoveEmptyEntries);
            // Works line by line so that each line using pointers can get a trailing comment
            // naming them; blank lines are dropped.
            StringBuilder sb = new StringBuilder();
            foreach (var l in lines)
            {
                sb.AppendLine(Replace_PointerOfCCC_InLine(l, p, res));
            }

            return sb.ToString().TrimEnd(EOL);
        }

        private static string Replace_PointerOfCCC_InLine(string code, DCCtoC_Params p, DCCtoC_Result res)
        {
            // Lines without a pointer placeholder pass through unchanged and get no comment.
            var matches = _PointerOfCCC_Regex.Matches(code);
            if (matches.Count == 0)
            {
                return code;
            }

            var comment = "\t//";
            foreach (Match cMatch in matches)
            {
                // ReSharper disable once InconsistentNaming
                int cccVal = TryGetVal(cMatch.Groups[1].Value, "Pointer", -1);
                CanDescriptionBuilder.ParseCanDescription(cccVal, out int can, out _, out _);
                // Only the CAN code part of the value is checked; an unknown code stops
                // generation.
                if (!p.MsgsContainer.CanCodeToData.ContainsKey(can))
                {
                    throw new Exception(Local.Format(Local.DCCtoC_Block_UnresolvedControllerParameter, can));
                }

                var messageData = p.MsgsContainer.CanCodeToData[can];

                // Registering the value first lets IndexOfCCC return its slot in gvpArray.
                res.AddCCCValue(cccVal);
                var cccKey = PointerOfCCC.Replace(WC_P, cccVal.ToString());
                // The C type follows the message flags in the order float, double, long long, int;
                // a message with none of them throws.
                string type =  messageData.IsFloat ? "float" : (messageData.IsDouble ? "long double" : (messageData.IsLong ? "long long" : (messageData.IsInt? "long" : throw new Exception(Local.DCCtoC_Block_UnknownPointerType))));
                // ReSharper disable once InconsistentNaming
                var cccVarT = $"({type} *) {"gvpArray"}[{res.IndexOfCCC(cccVal)}]";

                // Example: "a = *_PointerOfCCC(5);" becomes "a = *(float *) gvpArray[k];" with k
                // taken from res.
                code = code.Replace(cccKey, cccVarT);

                // Each pointer adds "Pointer to '...', ", so two pointers give "//Pointer to 'A',
                // Pointer to 'B'".
                comment += "Pointer to '" + CanDescriptionBuilder.GetParameterFromCanDescription(cccVal, p.MsgsContainer) + "', ";
            }

            // Trimming removes the last ", " before the comment is joined to the code line.
            return code + comment.TrimEnd(',', ' ');
        }
        #endregion

        #region Shared logic
        /// <summary>
        /// The value must parse and be at least 1, and it is bounded only when max is positive. "0"
        /// throws, "7" with max 5 throws, and "3" returns 3.
        /// </summary>
        public static int TryGetVal(string val, string what, int max = -1)
        {
            if (!int.TryParse(val, out int nVal) || nVal < 1)
            {
                throw new Exception(Local.Format(Local.DCCtoC_Block_InvalidAllocationValue, what, val));
            }

            if (max > 0 && nVal > max)
            {
                throw new Exception(Local.Format(Local.DCCtoC_Block_AllocationOutOfRange, what, nVal, max));
            }

            return nVal;
        }
        #endregion
        #endregion
    }
    #endregion
    #region DCCtoC_BlockGap
    /// <summary>
    /// Holds one sample-rate group within a scheme: its gap, its offset and the IDs of the blocks
    /// that run in it.
    /// </summary>
    internal class DCCtoC_BlockGap : IComparable<DCCtoC_BlockGap>
    {
        #region Construction

        public DCCtoC_BlockGap(int schemeIdx, DCCtoC_Block block)
        {
            // The gap is stored as int, so a larger value is rejected rather than truncated.
            if (block.Data.SData.ImpliedProperties.ActualGap > int.MaxValue)
            {
                throw new Exception(Local.Format(Local.DCCtoC_BlockGap_ActualGapExceedsMaxInt, block.ID));
            }
            SchemeIdx = schemeIdx;
            Gap = (int)block.Data.SData.ImpliedProperties.ActualGap;
            Offset = (int)block.Data.SData.ImpliedProperties.ActualOffset;
            BlockIDs.Add(block.ID);
        }

        #endregion

        #region Public properties

        public int SchemeIdx { get; }
        public int Gap { get; }
        public int Offset { get; }
        public List<int> BlockIDs { get; } = new List<int>();

        /// <summary>
        /// Names carry the gap and offset, e.g. "glDownSamplingFlagG4O1", so every group gets its
        /// own flag and counter.
        /// </summary>
        public string DownSamplingFlag => "glDownSamplingFlag" + Suffix;
        public string DownSamplingCounter => "glDownSamplingCounter" + Suffix;

        private string Suffix => $"G{Gap}O{Offset}";
        #endregion

        #region Public methods

        public int CompareTo(DCCtoC_BlockGap other)
        {
            return DCCtoC_Block.CompareTo(Gap, Offset, other.Gap, other.Offset);
        }

        /// <summary>
        /// Keeps IDs unique; repeated additions are ignored.
        /// </summary>
        public void AddBlockID(int blockId)
        {
            if (!BlockIDs.Contains(blockId))
            {
                BlockIDs.Add(blockId);
            }
        }

        /// <summary>
        /// Compares the int fields with long values, so a group can be matched directly against a
        /// block's gap and offset.
        /// </summary>
        public bool IsEqual(long gap, long offset)
        {
            return Gap == gap && Offset == offset;
        }
        #endregion
    }
    #endregion
    #region DCCtoC_BlockMemories
    /// <summary>
    /// Hands out memory slots for one scheme. A memory's 1-based position in Memories is the index
    /// used in the generated C array.
    /// </summary>
    internal class DCCtoC_BlockMemories
    {
        #region Public properties

        public List<DCCtoC_BlockMemory> Memories { get; } = new List<DCCtoC_BlockMemory>();
        #endregion

        #region Private members

        /// <summary>
        /// Block ID mapped to the total number of slots that block has allocated; blocks absent
        /// from the map have no allocation limit.
        /// </summary>
        private readonly Dictionary<int, int> _BlocksAllocs = new Dictionary<int, int>();
        #endregion

        #region Pulbic methods

        public void Add(int schemeIdx, int blockId, int memory, int maxMem, bool isAlloc)
        {
            // A block that allocated memories may not use a number beyond its allocation, e.g.
            // after allocating 2 it cannot use memory 3.
            if (_BlocksAllocs.ContainsKey(blockId) && memory > _BlocksAllocs[blockId])
            {
                throw new Exception(Local.Format(Local.DCCtoC_BlockMemories_MemoryAllocationOutOfRange, _BlocksAllocs[blockId], blockId));
            }

            // Allocations always append a slot, while plain uses append only if the block and
            // number are new, so repeated uses share one slot.
            if (isAlloc || Memories.Find(d => d.IsEqual(blockId, memory)) == null)
            {
                Memories.Add(new DCCtoC_BlockMemory(schemeIdx, blockId, memory));
            }

            // The count is checked after the add, so the scheme total may reach maxMem but not
            // exceed it.
            if (Memories.Count > maxMem)
            {
                throw new Exception(Local.Format(Local.DCCtoC_BlockMemories_ExceededAllowedMemories, schemeIdx.ToAxis(), maxMem));
            }
        }

        /// <summary>
        /// The total is raised before the loop so the range check in Add accepts the new numbers.
        /// Example: 2 slots then 3 more adds memory numbers 3, 4 and 5.
        /// </summary>
        public void AddAlloc(int schemeIdx, int blockId, int allocSize, int maxMem)
        {
            int currAlloc;
            if (_BlocksAllocs.ContainsKey(blockId))
            {
                currAlloc = _BlocksAllocs[blockId];
                _BlocksAllocs[blockId] += allocSize;
            }
            else
            {
                currAlloc = 0;
                _BlocksAllocs[blockId] = allocSize;
            }

            for (int i = 1; i <= allocSize; i++)
            {
                Add(schemeIdx, blockId, currAlloc + i, maxMem, true);
            }
        }


        // ReSharper disable once InconsistentNaming
        public int IndexOf(int schemeIdx, int blockId, int memoryNum)
        {
            // Uses the first matching entry, so a duplicate added by an allocation never gets its
            // own index.
            var match = Memories.Find(d => d.IsEqual(blockId, memoryNum));
            if (match == null)
            {
                throw new Exception(Local.Format(Local.DCCtoC_BlockMemories_MemoryNotFound, memoryNum, blockId, schemeIdx.ToAxis()));
            }

            var idx = Memories.IndexOf(match);
            // Returns a 1-based index: with [(7,1), (7,2), (9,1)], block 9 memory 1 gives 3.
            return idx + 1;
        }


        #endregion

    }
    #endregion
    #region DCCtoC_BlockMemory
    internal class DCCtoC_BlockMemory
    {
        #region Construction
        public DCCtoC_BlockMemory(int schemeId, int blockId, int memoryNum)
        {
            SchemeId = schemeId;
            BlockId = blockId;
            MemoryNum = memoryNum;
        }

        #endregion

        #region Public properties

        public int SchemeId { get; }
        public int BlockId { get; }
        public int MemoryNum { get; }
        #endregion

        #region Public methods

        /// <summary>
        /// The scheme is not compared; each DCCtoC_BlockMemories holds a single scheme's entries.
        /// </summary>
        public bool IsEqual(int blockId, int memoryNum)
        {
            return BlockId == blockId && MemoryNum == memoryNum;
        }
        #endregion

    }
    #endregion
    #region DCCtoC_BlockParam
    // ReSharper disable once InconsistentNaming
    internal class DCCtoC_BlockParam
    {
        #region Construction

        public DCCtoC_BlockParam(int schemeId, DCCtoC_Block block, int paramNum, double paramVal)
        {
            SchemeId = schemeId;
            _Block = block;
            ParamNum = paramNum;
            ParamVal = paramVal;
        }

        #endregion

        #region Private members

        private readonly DCCtoC_Block _Block;
        #endregion

        #region Public properties
        public int SchemeId { get; }
        public int ParamNum { get; }
        public double ParamVal { get; }
        public int BlockId => _Block.ID;
        public string Description => _Block.Description;
        #endregion

        #region Public methods

        /// <summary>
        /// Gives each block a slice of maxNP slots, e.g. block 3 with maxNP 10 and parameter 2
        /// gives 22. Slices stay apart only while ParamNum is at most maxNP.
        /// </summary>
        public int ParamIndex(int maxNP)
        {
            return (_Block.ID - 1) * maxNP + ParamNum;
        }

        /// <summary>
        /// Example: "gldDrawParams[&lt;scheme define&gt;][22]", the same slot that GetDrawParam
        /// assigns.
        /// </summary>
        public string GetC_ArrayVar(int maxNP)
        {
            return string.Format("{0}[{1}][{2}]", "gldDrawParams", DCCtoC_Defines.DEF_SCHEME(SchemeId), ParamIndex(maxNP));
        }

        
        /// <summary>
        /// Produces an assignment prefixed with the scheme's axis name, e.g.
        /// "...DrawParams[22]=1.0".
        /// </summary>
        public string GetDrawParam(int maxNP)
        {
            return $"{SchemeId.ToAxis()}{"DrawParams"}[{ParamIndex(maxNP)}]={ParamValStr()}";
        }

        public bool IsEqual(int blockId, int paramNum)
        {
            return BlockId == blockId && ParamNum == paramNum;
        }

        private string ParamValStr()
        {
            // Whole values keep a decimal point: 5 becomes "5.0", while 2.5 stays "2.5".
            return ParamVal % 1 == 0 ? ParamVal.ToString("0.0", CultureInfo.InvariantCulture) : ParamVal.ToString(CultureInfo.InvariantCulture);
        }
        #endregion

    }
    #endregion
    #region DCCtoC_Code
    // ReSharper disable once InconsistentNaming
    internal class DCCtoC_Code
    {
        #region Public properties

        /// <summary>
        /// Idle code is kept in two builders, one for blocks without a gap and one for blocks with
        /// a gap. Nothing here creates or fills them.
        /// </summary>
        public StringBuilder IdleCodeNoGap { get; set; }
        public StringBuilder IdleCodeWithGap { get; set; }
        public StringBuilder RunCode { get; set; }
        public StringBuilder StateUpdateCode { get; set; }
        #endregion
    }
    #endregion
}
