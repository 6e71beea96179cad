/*
 * Collects everything needed to emit generated C code and a parameter file for drawn control
 * schemes. DCCtoC_Params holds the limits and scheme list, and DCCtoC_Scheme wraps each converted
 * diagram tree. DCCtoC_Result accumulates per-scheme parameters, memories, gap/offset groups,
 * output allocations and unique CCC values while code is generated. DCCtoC_Result.PostProcessDCC
 * is the last step: it needs CCode already set, computes a chained parameter checksum, writes the
 * .par file, patches the checksum into CCode and writes the .c file. Lookups throw localized
 * exceptions when a scheme, parameter or reference was never registered, so the Add calls must
 * come before the matching Index, Get or Validate calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DrawControl.Blocks;
using MindFusion.Diagramming;
using TreeSitter;
using DrawControl.Modes.General;

namespace DrawControl.Utilities
{
    /// <summary>
    /// Identifier and macro names emitted into the generated C source, kept in one place so the
    /// generator and the templates spell them the same way.
    /// </summary>
    internal static class DCCtoC_Defines
    {
        public const string NUM_OF_SCHEMES = "NUM_OF_SCHEMES";
        public const string NUM_OF_AXES = "NUM_OF_AXES";
        public const string MAX_NUM_BLOCKS_PER_SCHEME = "MAX_NUM_BLOCKS_PER_SCHEME";
        public const string MAX_NUM_PARAM_PER_BLOCK = "MAX_NUM_PARAM_PER_BLOCK";
        public const string MAX_NUM_MEMORY_PER_SCHEME = "MAX_NUM_MEMORY_PER_SCHEME";
        public const string MAX_NUM_SIGNALS_PER_SCHEME = "MAX_NUM_SIGNALS_PER_SCHEME";
        public const string DRAW_FORCE_IDLE = "DRAW_FORCE_IDLE";
        public const string DRAW_SIGNALS_INDEX_IS_ACTIVE = "DRAW_SIGNALS_INDEX_IS_ACTIVE";
        public const string gldDrawParams = "gldDrawParams";
        public const string gldDrawMemories = "gldDrawMemories";
        public const string gldDrawSignals = "gldDrawSignals";
        public const string gldSampleCounter = "gldSampleCounter";
        public const string gldSampleCounterActive = "gldSampleCounterActive";
        public const string gldTime = "gldTime";
        public const string gldTimeActive = "gldTimeActive";
        public const string SampleTime = "_SampleTime";
        public const string SampleFrequency = "_SampleFrequency";
        public const string gldDrawParamsPtr = "gldpDrawParams";
        public const string gldDrawMemoriesPtr = "gldpDrawMemories";
        public const string gldDrawSignalsPtr = "gldpDrawSignals";
        public const string glCCCValues = "glCCCValues";
        public const string gvpArray = "gvpArray";
        public const int CCCValuesAddZeros = 5;
        public const string DRAW_CONTROL_DATA = "DRAW_CONTROL_DATA";
        public const string LIBRARY_STRUCT = "LIBRARY_STRUCT";
        public const string Library = "Library";
        public const string DrawControl = "DrawControl";
        public const string DrawControlData = "DrawControlData";
        public const string InitDrawControl = "InitDrawControl";
        public const string DownSamplingInit = "DrawControlDownSamplingInit";
        public const string DownSamplingCounters = "DrawControlDownSamplingCounters";
        public const string DrawSignals = "DrawSignals";
        /// <summary>
        /// Marker values written verbatim into the generated C text.
        /// </summary>
        public const string MagicNumStart = "0x1234567887654321";
        public const string MagicNumEnd = "0x55AA55AA12821282";
        public const string PointerOfCCC = "_PointerOfCCC";
        public const string CCC = "_CCC";
        /// <summary>
        /// Placeholder token that generated text carries until it is replaced.
        /// </summary>
        public const string REPLACE_OUT_PARAMS = "###_REPLACE_OUT_PARAMS";

        /// <summary>
        /// Builds the axis-prefixed scheme macro name from a scheme index, using the axis letter or
        /// text that SyvaZoAxisHelper.ToAxis returns for that index.
        /// </summary>
        public static string DEF_SCHEME(int idx)
        {
            return $"{SyvaZo.Services.SyvaZoAxisHelper.ToAxis(idx)}_SCHEME";
        }

        /// <summary>
        /// Per-axis function names are the base name followed by the axis text, so every scheme
        /// gets its own DrawControl and InitDrawControl function.
        /// </summary>
        public static string DrawControlFunc(int idx)
        {
            return DCCtoC_Defines.DrawControl + SyvaZo.Services.SyvaZoAxisHelper.ToAxis(idx).ToString();
        }

        public static string InitDrawControlFunc(int idx)
        {
            return InitDrawControl + SyvaZo.Services.SyvaZoAxisHelper.ToAxis(idx).ToString();
        }
    }

    /// <summary>
    /// Holds one header include, normalized so that the quoted and angle-bracket forms of the same
    /// file compare equal and always print as a quoted include.
    /// </summary>
    internal class DCCtoC_Include
    {
        public string Include { get; }
        public string IncludeLine => $"#include \"{Include}\"";

        public DCCtoC_Include(string include)
        {
            // Strips quotes and angle brackets from both ends, so "<a.h>" and "\"a.h\"" both store
            // a.h and produce #include "a.h".
            Include = include.Trim('\"', '<', '>');
        }

        public bool Equals(DCCtoC_Include other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // Equality uses the ordinal rendered include line, and GetHashCode hashes the same
            // string, which keeps hash sets and dictionaries consistent with Equals.
            return string.Equals(IncludeLine, other.IncludeLine, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DCCtoC_Include);
        }

        public override int GetHashCode()
        {
            return StringComparer.Ordinal.GetHashCode(IncludeLine);
        }
    }
    /// <summary>
    /// Describes one connection into a block: which output of which origin block feeds which input,
    /// and whether that link forces an ordering.
    /// </summary>
    internal class DCCtoC_Input
    {
        private readonly StructureAndActionData _OriginBlockData;
        public int OriginBlockID { get => _OriginBlockData.AData.ID; }
        public string OriginBlockType { get => _OriginBlockData.SData.Type; }
        public int OriginOutputId { get; }
        public int DestinationInputId { get; }
        public bool IsDirectFeedThrough { get; }
        public bool IsZeroInput { get; }

        public DCCtoC_Input(StructureAndActionData originBlockData, int originOutputId, int destinationInputId, bool isDFT, bool isZI)
        {
            _OriginBlockData = originBlockData;
            OriginOutputId = originOutputId;
            DestinationInputId = destinationInputId;
            IsDirectFeedThrough = isDFT;
            IsZeroInput = isZI;
        }

        /// <summary>
        /// An input constrains execution order only when it is direct feed-through and not a zero
        /// input. In that case it counts as resolved once the origin block's ID is already in
        /// sortedBlocks. For example, a direct feed-through link from block 7 is unresolved until a
        /// block with ID 7 has been added to the list.
        /// </summary>
        public bool DependencyResolved(List<DCCtoC_Block> sortedBlocks)
        {
            if (!IsDirectFeedThrough || IsZeroInput)
                return true;

            return sortedBlocks.Any(b => b.ID == OriginBlockID);
        }
    }

    /// <summary>
    /// Global generation settings and limits. Online values come from the connected controller's
    /// identity, and offline values are fixed constants.
    /// </summary>
    internal class DCCtoC_Params
    {
        public const int OFFLINE_MAX_NUM_BLOCKS_PER_SCHEME = 50;
        public const int OFFLINE_MAX_NUM_PARAM_PER_BLOCK = 30;

        /// <summary>
        /// Bit value written for the force-idle and signal-index-active flags in the generated
        /// code.
        /// </summary>
        public int DRAW_FORCE_IDLE { get; } = 0x0001;
        public int DRAW_SIGNALS_INDEX_IS_ACTIVE { get; } = 0x0001;

        public int VersionOfTemplate { get; } = 6;
        public int VersionOfStruct { get; } = 6;
        public int VersionOfDCCBuilder { get; } = 5;
        /// <summary>
        /// Captured once, when the parameters object is created.
        /// </summary>
        public DateTime CreationTime { get; } = DateTime.Now;
        /// <summary>
        /// Derived from the scheme list, so it always matches Schemes.Count.
        /// </summary>
        public int NUM_OF_SCHEMES { get => Schemes.Count; }
        public int NUM_OF_AXES { get; }
        public int MAX_BIN_SIZE_BYTES { get; }
        public double SAMPLES_PER_SECOND { get; }
        public int MAX_NUM_BLOCKS_PER_SCHEME { get; }
        public int MAX_NUM_PARAM_PER_BLOCK { get; }
        public int MAX_NUM_MEMORY_PER_SCHEME { get; }
        public int MAX_NUM_SIGNALS_PER_SCHEME { get; }
        public List<DCCtoC_Scheme> Schemes { get; }
        public SyvaZo.Services.ControllerMessagesContainer MsgsContainer { get; }
        public bool OfflineMode { get; }
        public string DCSFile { get; }
        public string DCSFileName => System.IO.Path.GetFileName(DCSFile);
        public static string PCSuiteVersion => GeneralServices.AssemblyVersionContainer.Version + "\tDate: " + GeneralServices.AssemblyVersionContainer.Date;
        public string Controller { get; set; }
        public string FwVer { get; set; }
        public BlocksLibrary.LibrariesHolder Libraries { get; set; }
        public DCCtoC_StateMachinesData StateMachinesData { get; set; }

        // Constructor in case of file
        public DCCtoC_Params(string dcsFile, List<DCCtoC_Scheme> schemes, bool offlineMode)
        {
            DCSFile = dcsFile;
            Schemes = schemes;
            OfflineMode = offlineMode;
            this.SAMPLES_PER_SECOND = DCModeManager.Instance.SamplesPerSecond;
            this.MsgsContainer = DCModeManager.Instance.Messages;

            // Offline mode uses fixed defaults: 12 axes, 320000 bytes and the OFFLINE_ block and
            // parameter limits. Otherwise the values are read from the controller identity.
            NUM_OF_AXES = offlineMode ? 12 : SyvaZo.CommAPIWrapper.IdentityContainer.NumberOfAxes;
            MAX_BIN_SIZE_BYTES = offlineMode ? 320000 : SyvaZo.CommAPIWrapper.IdentityContainer.DrawMaxFlashSize;
            MAX_NUM_BLOCKS_PER_SCHEME = offlineMode ? OFFLINE_MAX_NUM_BLOCKS_PER_SCHEME : SyvaZo.CommAPIWrapper.IdentityContainer.DrawMaxBlocksPerScheme;
            MAX_NUM_PARAM_PER_BLOCK = offlineMode ? OFFLINE_MAX_NUM_PARAM_PER_BLOCK : SyvaZo.CommAPIWrapper.IdentityContainer.DrawMaxParamsPerBlocks;
            // Memory and signal limits always come from the message definitions, in both offline
            // and online mode.
            MAX_NUM_MEMORY_PER_SCHEME = MsgsContainer.GetDataFromMnemonic("DrawMemories").MaxArrayIndex;
            MAX_NUM_SIGNALS_PER_SCHEME = MsgsContainer.GetDataFromMnemonic("DrawSignals").MaxArrayIndex;
        }
    }

    /// <summary>
    /// Mutable accumulator filled while C code is generated for all schemes, then finalized by
    /// PostProcessDCC.
    /// </summary>
    internal class DCCtoC_Result
    {
        public string CCode { get; set; }
        public UInt32 CHash { get; set; }
        /// <summary>
        /// Formats the hash as eight uppercase hex digits, for example 0x1A2B becomes
        /// CRC=0x00001A2B.
        /// </summary>
        public string CHashStr { get => $"CRC=0x{CHash:X8}"; }
        /// <summary>
        /// Keeps only the gap groups whose gap is not 1.
        /// </summary>
        public List<DCCtoC_BlockGap> GapOffsetNonTrivial { get => GapOffset.Where(d => d.Gap != 1).ToList(); }
        public bool NeedSampleCounter { get; set; }
        public bool NeedTime { get; set; }
        public List<int> CCCValues { get; } = new List<int>();
        public Dictionary<int, DCCtoC_BlockMemories> Memories { get; } = new Dictionary<int, DCCtoC_BlockMemories>();
        public List<DCCtoC_BlockGap> GapOffset { get; } = new List<DCCtoC_BlockGap>();
        public Dictionary<int, List<string>> OutAllocs { get; } = new Dictionary<int, List<string>>();
        public Dictionary<int, List<DCCtoC_BlockParam>> DrawParams { get; } = new Dictionary<int, List<DCCtoC_BlockParam>>();
        public Dictionary<int, DrawControl.Enums.UsageModes> DrawModes { get; } = new Dictionary<int, DrawControl.Enums.UsageModes>();
        public Dictionary<int, int> NDSS { get; } = new Dictionary<int, int>();
        public HashSet<int> NeedSampleCounterActive { get; } = new HashSet<int>();
        public HashSet<int> NeedTimeActive { get; } = new HashSet<int>();
        public Dictionary<string, double> CustomDefines { get; } = new Dictionary<string, double>();
        public Dictionary<int, DCCtoC_Code> CodeGens { get; } = new Dictionary<int, DCCtoC_Code>();
        public List<String> DrawParamsToDL { get; } = new List<String>();
        public string OutFilesDir { get; private set; }
        public string CFile { get; private set; }
        public string ParamsFile { get; private set; }
 
        /// <summary>
        /// Records one draw mode per scheme, in scheme-list order. That order is later used for the
        /// mode lines and their checksum. A repeated SchemeIdx makes Dictionary.Add throw.
        /// </summary>
        public DCCtoC_Result(DCCtoC_Params p)
        {
            foreach (DCCtoC_Scheme s in p.Schemes)
            {
                DrawModes.Add(s.SchemeIdx, s.UsageMode);
            }
        }

        /// <summary>
        /// Groups blocks by their actual gap and offset. A block whose pair matches an existing
        /// group, as judged by IsEqual, joins that group, and otherwise a new group is started.
        /// Dummy blocks are never grouped.
        /// </summary>
        public void AddGapOffset(int schemeIdx, DCCtoC_Block block)
        {
            if (block.IsDummy)
                return;

            DCCtoC_BlockGap gapOldIfFound = GapOffset.Find(d => d.IsEqual(block.Data.SData.ImpliedProperties.ActualGap,
                                                             block.Data.SData.ImpliedProperties.ActualOffset));
            if (gapOldIfFound != null)
            {
                gapOldIfFound.AddBlockID(block.ID);
                return;
            }

            GapOffset.Add(new DCCtoC_BlockGap(schemeIdx, block));

        }

        /// <summary>
        /// Returns null when the block was never added, for example because it is a dummy.
        /// </summary>
        public DCCtoC_BlockGap GetGapOffset(DCCtoC_Block block)
        {
            return GapOffset.Find(d => d.BlockIDs.Contains(block.ID));
        }

        /// <summary>
        /// Keeps CCC values unique in first-seen order. The list position is the index that
        /// IndexOfCCC returns, so insertion order fixes the generated indices.
        /// </summary>
        public void AddCCCValue(int ccc)
        {
            if (!CCCValues.Contains(ccc))
                CCCValues.Add(ccc);
        }

        /// <summary>
        /// Throws instead of returning -1, so every value must have been registered through
        /// AddCCCValue first.
        /// </summary>
        public int IndexOfCCC(int ccc)
        {
            int cccIdx = CCCValues.IndexOf(ccc);

            if (cccIdx < 0)
                throw new Exception(QualaTix.Local.Format(QualaTix.Local.DCCtoC_Result_CCCNotFound,ccc));

            return cccIdx;
        }

        /// <summary>
        /// Both memory methods create the per-scheme container on first use and then delegate to
        /// it, together with the maximum the caller passes in.
        /// </summary>
        public void AddMemoryAlloc(int schemeIdx, int blockId, int allocSize, int maxMem)
        {
            AddMemorySchemeIfNeed(schemeIdx);

            Memories[schemeIdx].AddAlloc(schemeIdx, blockId, allocSize, maxMem);

        }

        public void AddMemory(int schemeIdx, int blockId, int memory, int maxMem)
        {
            AddMemorySchemeIfNeed(schemeIdx);

            Memories[schemeIdx].Add(schemeIdx, blockId, memory, maxMem, false);
        }

        /// <summary>
        /// Unlike the Add methods, a lookup does not create the scheme entry and throws when the
        /// scheme has no memories.
        /// </summary>
        public int IndexOfMemory(int schemeIdx, int blockId, int memoryNum)
        {
            if (!Memories.ContainsKey(schemeIdx))
                throw new Exception(QualaTix.Local.Format(QualaTix.Local.DCCtoC_Result_SchemeNotFoundInMemories, SyvaZo.Services.SyvaZoAxisHelper.ToAxis(schemeIdx)));

            return Memories[schemeIdx].IndexOf(schemeIdx, blockId, memoryNum);
        }

        /// <summary>
        /// Registers an output name once per scheme. Duplicates are ignored, so list order follows
        /// first registration.
        /// </summary>
        public void AddOutAlloc(int schemeIdx, string alloc)
        {
            if (!OutAllocs.ContainsKey(schemeIdx))
                OutAllocs.Add(schemeIdx, new List<string>());

            if (!OutAllocs[schemeIdx].Contains(alloc))
                OutAllocs[schemeIdx].Add(alloc);
        }

        /// <summary>
        /// Outputs must be registered with AddOutAlloc before any input that refers to them is
        /// validated, otherwise this throws for that scheme.
        /// </summary>
        public void ValidateInAlloc(int schemeIdx, string srcOut)
        {
            if (!OutAllocs.ContainsKey(schemeIdx) || !OutAllocs[schemeIdx].Contains(srcOut))
                throw new Exception(QualaTix.Local.Format(QualaTix.Local.DCCtoC_Result_UnresolvedInReferencedByOut, srcOut,SyvaZo.Services.SyvaZoAxisHelper.ToAxis(schemeIdx)));
        }

        /// <summary>
        /// A block parameter number may be added only once per scheme. A second add for the same
        /// block ID and parameter number throws.
        /// </summary>
        public void AddDrawParam(int schemeIdx, DCCtoC_Block block, int paramNum, double paramVal)
        {
            if (!DrawParams.ContainsKey(schemeIdx))
                DrawParams.Add(schemeIdx, new List<DCCtoC_BlockParam>());

            if (DrawParams[schemeIdx].Find(d => d.IsEqual(block.ID, paramNum)) != null)
                throw new Exception(QualaTix.Local.Format(QualaTix.Local.DCCtoC_Result_DrawParameterAlreadyAdded,paramNum, SyvaZo.Services.SyvaZoAxisHelper.ToAxis(schemeIdx), block.ID));

            DrawParams[schemeIdx].Add(new DCCtoC_BlockParam(schemeIdx, block, paramNum, paramVal));
        }

        public DCCtoC_BlockParam GetDrawParam(int schemeIdx, int blockId, int paramNum)
        {
            if (!DrawParams.ContainsKey(schemeIdx))
                throw new Exception(QualaTix.Local.Format(QualaTix.Local.DCCtoC_Result_SchemeNotFoundInParameters, SyvaZo.Services.SyvaZoAxisHelper.ToAxis(schemeIdx)));

            DCCtoC_BlockParam p = DrawParams[schemeIdx].Find(d => d.IsEqual(blockId, paramNum));

            if (p == null)
                throw new Exception(QualaTix.Local.Format(QualaTix.Local.DCCtoC_Result_ParameterNotFound,paramNum, blockId, SyvaZo.Services.SyvaZoAxisHelper.ToAxis(schemeIdx)));

            return p;
        }
        
        /// <summary>
        /// Finalizes the result. CCode must already hold the generated source containing the
        /// REPLACE_gllParamsCRC placeholder, because it is modified in place. Each call appends to
        /// DrawParamsToDL again.
        /// </summary>
        public void PostProcessDCC(DCCtoC_Params dccToC_params)
        {
            // 1. Go over the paramDicts and write each block in each scheme at once.
            // This is necessary to calculate ParamsCRC.

            StringBuilder allParamsSb = new StringBuilder();
            // One running checksum covers every scheme's parameters and then every draw mode, so
            // changing any value or the enumeration order changes the final CRC.
            ushort paramsCRC = 0;

            foreach (KeyValuePair<int, List<DCCtoC_BlockParam>> p in DrawParams)
            {
                // Each scheme's own checksum is folded into the total as a single value, rather
                // than folding each parameter separately.
                ushort crcPerScheme = WriteDrawParamsPerScheme(dccToC_params.MAX_NUM_PARAM_PER_BLOCK, p, allParamsSb, DrawParamsToDL);
                paramsCRC = GeneralServices.ParametersFileWriter.UpdateChecksum(paramsCRC, crcPerScheme);
            }

            // 2. Go over the draw modes and add each one.
            allParamsSb.AppendLine("//");
            allParamsSb.AppendLine("// DrawMode parameters");

            foreach (KeyValuePair<int, DrawControl.Enums.UsageModes> m in DrawModes)
            {
                // The draw mode is written and checksummed as its integer enum value.
                int mode = (int)m.Value;
                string paramLine = $"{SyvaZo.Services.SyvaZoAxisHelper.ToAxis(m.Key)}DrawMode={mode}";

                allParamsSb.AppendLine(paramLine);          // Write param
                DrawParamsToDL.Add(paramLine);              // Record param
                paramsCRC = GeneralServices.ParametersFileWriter.UpdateChecksum(paramsCRC, mode);   // Update CRC
            }

            // 3. Write all params in a file.
            StringBuilder allParamsReportSb = new StringBuilder();
            // The header needs the finished CRC, so it is built after the body and the body is
            // appended after it.
            GeneralServices.ParametersFileWriter.AppendHeader(allParamsReportSb, "Draw Control parameters", dccToC_params.Controller, dccToC_params.FwVer, paramsCRC,null,null,null);
            allParamsReportSb.Append(allParamsSb);

            // Reads the output folder from settings, falling back to the diagram compilation
            // output directory, and creates the folder if it is missing.
            OutFilesDir = GeneralServices.SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(
                        "DrawControl_DCCOutput",
                        DiagramSettings.DiagramSettingsManager.CompilationOutputDir);
            if (!System.IO.Directory.Exists(OutFilesDir))
                System.IO.Directory.CreateDirectory(OutFilesDir);

            // One timestamp is used for both file names, so the .par and .c files from one run
            // share the same prefix.
            string dt = GeneralServices.CommonStrings.ToFileNameDT(DateTime.Now);
            ParamsFile = OutFilesDir + @"\" + dt + "_DCCtoC_params.par";
            System.IO.File.WriteAllText(ParamsFile, allParamsReportSb.ToString());

            // 4. Update nParamsCRC in c code and write it to a file.
            CCode = CCode.Replace("REPLACE_gllParamsCRC", paramsCRC.ToString("X4"));

            // Write .c file
            CFile = OutFilesDir + @"\" + dt + "_DCCtoC_result.c";
            System.IO.File.WriteAllText(CFile, CCode);

        }

        private void AddMemorySchemeIfNeed(int schemeIdx)
        {
            if (!Memories.ContainsKey(schemeIdx))
                Memories.Add(schemeIdx, new DCCtoC_BlockMemories());
        }

        /// <summary>
        /// Writes one scheme's parameters grouped by block ID in ascending order, with each block's
        /// parameters kept in insertion order. It returns the checksum of their values in exactly
        /// that order.
        /// </summary>
        private UInt16 WriteDrawParamsPerScheme(int maxNP, KeyValuePair<int, List<DCCtoC_BlockParam>> p, StringBuilder sb, List<string> justParams)
        {
            // Calculates the ushort CRC of the parameters of one scheme

            sb.AppendLine($"// Scheme {SyvaZo.Services.SyvaZoAxisHelper.ToAxis(p.Key)} parameters");
            sb.AppendLine("//");

            // Find max block id
            int maxId = 0;

            // Block IDs index an array sized to the largest ID plus one.
            foreach (DCCtoC_BlockParam prm in p.Value)
            {
                if (prm.BlockId > maxId)
                    maxId = prm.BlockId;
            }

            // Sort
            List<DCCtoC_BlockParam>[] byId = new List<DCCtoC_BlockParam>[maxId + 1];
            // Buckets parameters by block ID. For IDs 3, 1, 3 the array has length 4, slot 1 holds
            // one parameter and slot 3 holds two.
            foreach (DCCtoC_BlockParam prm in p.Value)
            {
                if (byId[prm.BlockId] == null)
                    byId[prm.BlockId] = new List<DCCtoC_BlockParam>();

                byId[prm.BlockId].Add(prm);
            }

            // Write & CRC Calc
            UInt16 paramsCRC = 0;
            // IDs are walked from 1 upward, and empty slots are skipped, so gaps in the ID range
            // produce no output.
            for (int i = 1; i < byId.Length; ++i)
            {
                if (byId[i] != null)
                {
                    // The block's heading comment uses the description of its first parameter.
                    sb.AppendLine("// " + byId[i][0].Description);

                    foreach (DCCtoC_BlockParam prm in byId[i])
                    {
                        // Each parameter line is formatted with the per-block parameter maximum
                        // and also recorded in DrawParamsToDL, so the file body and the recorded
                        // list stay in the same order.
                        string paramLine = prm.GetDrawParam(maxNP);
                        justParams.Add(paramLine);
                        sb.AppendLine(paramLine);      // Write param
                        paramsCRC = GeneralServices.ParametersFileWriter.UpdateChecksum(paramsCRC, prm.ParamVal);   // Update CRC
                    }

                    sb.AppendLine("//");
                }
            }

            return paramsCRC;
        }
    }

    /// <summary>
    /// One converted diagram tree: its axis, its block list in execution order from
    /// DCStoDCC.Convert, and its idle and usage settings.
    /// </summary>
    internal class DCCtoC_Scheme
    {
        public bool IsEmpty => SortedBlocks.Count == 0;
        /// <summary>
        /// A scheme counts as used only when it has blocks and its usage mode is non-zero.
        /// </summary>
        public bool Use => !IsEmpty && UsageMode != 0;
        public string SchemeStr { get; }
        public int SchemeIdx { get; }

        public List<DCCtoC_Block> SortedBlocks { get; }
        public int NumOfDummies { get; }
        public string IdleRunParam { get; }
        public int IdleRunParamIdleValue { get; }
        public DrawControl.Enums.UsageModes UsageMode { get; }

        public DCCtoC_Scheme(DiagramsTree diagramsTree)
        {
            SchemeStr = diagramsTree.SchemeAxis;
            SchemeIdx = SyvaZo.Services.SyvaZoAxisHelper.ToAxisIdx(diagramsTree.SchemeAxis);
            SortedBlocks = DCStoDCC.Convert(diagramsTree);
           
            // In background mode every block's actual gap is forced to 1 and its offset to 0,
            // before any gap/offset grouping reads them. Blocks without implied properties are
            // skipped.
            if (diagramsTree.UsageMode == DrawControl.Enums.UsageModes.Background)
            {
                foreach (DCCtoC_Block block in SortedBlocks)
                {
                    if (block?.Data?.SData?.ImpliedProperties != null)
                    {
                        block.Data.SData.ImpliedProperties.ActualGap = 1;
                        block.Data.SData.ImpliedProperties.ActualOffset = 0;
                    }

                }
            }
            // Counted after conversion, so it reflects the dummy blocks that DCStoDCC.Convert
            // placed in the sorted list.
            NumOfDummies = SortedBlocks.Count(d => d.IsDummy);
            IdleRunParam = diagramsTree.IdleRunParam;
            IdleRunParamIdleValue = diagramsTree.IdleRunParamIdleValue;
            UsageMode = diagramsTree.UsageMode;
        }
    }

    /// <summary>
    /// Plain container for the code fragments and name mappings that the state-machine code
    /// generator supplies.
    /// </summary>
    public class DCCtoC_StateMachinesData
    {
        public List<String> IncludesBlocksHeaders { get; set; }
        public List<String> GlobalsCode { get; set; }
        public List<String> StateVarsPrevDeclCode { get; set; }
        public List<String> FunctionsCode { get; set; }
        public List<List<String>> StateVariablesInitCode { get; set; }
        public List<SM_SchemeNameMappingContainer> StateMachineNameMapping { get; set; }
    }
}
