/*
 * Runs a UPL project through a preprocessor and then a compiler, and exposes host-supplied
 * callbacks and flags as static state for that work to query. Compiler errors are turned into
 * UPLException with the file and line recovered from the preprocessor's merged line list. A
 * separate path reads only the directives and returns defines, definevars, tasks/functions and
 * goto labels. The host assigns the callbacks and flags before calling either entry point; the
 * Get*SetDefaultOnFail helpers call their lookup delegates without a null check.
 */
using System;
using System.Collections.Generic;
using UPLCompiler.Compile;
using UPLCompiler.Preprocess;

namespace UPLCompiler
{
    public static class UplRunner
    {
        /// <summary>
        /// Raw CAN message bytes paired with a length, returned by GetCanMsgFromMnemonic.
        /// </summary>
        public class MsgCAN
        {
            public byte[] Msg;
            public int Len;
        }

        // ------------------------------------------------------------------------------------------------

        public static Action<String> OnProgress { set; get; }

        /// <summary>
        /// Host-supplied lookups; a null from the nullable-returning ones means the mnemonic has no
        /// such value.
        /// </summary>
        public static Func<String, int> GetComplexCanDescription { get; set; }
        public static Func<string, MsgCAN> GetCanMsgFromMnemonic { get; set; }
        public static Func<string, int?> GetMinMnemonicValue { get; set; }
        public static Func<string, int?> GetMaxMnemonicValue { get; set; }
        public static Func<string, int?> GetMaxMnemonicArrayIndex { get; set; }
        public static Func<String, bool?> GetIsMnemonicReadOnly { get; set; }
        public static Func<String, bool?> GetIsMnemonicFunction { get; set; }
        public static Func<String, bool?> GetIsMnemonicFuncWithParam { get; set; }
        public static Func<String, bool> GetIsDefineNameLegal { get; set; }

        /// <summary>
        /// Global switches shared by every compilation in the process, since the class is static.
        /// </summary>
        public static bool AllowLowLevelControlKeywords { get; set; }
        public static bool WarnOnAllocatedDefinevarUse { get; set; }
        public static bool AllowRedefinition { get; set; }
        public static bool AllowIndirectArrayIndex { get; set; }
        public static bool GlobalVarsSupported { get; set; }
        public static int NumOfAxes { get; set; }

        // ------------------------------------------------------------------------------------------------

        public static CompilationResult PreprocessAndCompile(String projectPath,
                                                                 List<String> projectFiles,
                                                                 String cupFileName,
                                                                 String cupbFileName)
        {
            var preprocessor = new Preprocessor(projectPath, projectFiles);

            OnProgress?.Invoke("Start preprocessing...");

            // Preprocess runs before the compiler is built, because Compile reads the preprocessor
            // and MergedLineList is needed to map error lines.
            preprocessor.Preprocess();

            OnProgress?.Invoke("Preprocessing done");

            var compiler = new Compiler();
            try
            {
                var compileResult = compiler.Compile(preprocessor);

                return new CompilationResult(preprocessor, compileResult, cupFileName, cupbFileName);
            }
            catch (CompilerException ex)
            {
                // hack for better error description
                String description = ex.Description;
                // && binds tighter than ||, so a message needs both the "mismatched input" start
                // and the "<EOF>" end, or the "no viable alternative at input" start alone, to be
                // replaced.
                if (description.StartsWith("mismatched input") && description.EndsWith("<EOF>") ||
                    description.StartsWith("no viable alternative at input"))
                {
                    description = "Expression line must include an assignment of the expression result";
                }

                String sourceFile;
                Int32 lineNum;
                int arrIndex = ex.OriginalLine - 1;
                if (arrIndex < 0 || arrIndex >= preprocessor.MergedLineList.Count)
                {
                    lineNum = -1;
                    sourceFile = "UNKNOWN";
                    // The prefix marks the message when no source file or line can be recovered.
                    description = $"(unknown line) {description}";
                }
                else
                {
                    // Each merged line keeps its own source file name and line number, so the
                    // error points at the user's file, not the merged text.
                    var fileLine = preprocessor.MergedLineList[arrIndex];
                    sourceFile = fileLine.SourceFileName;
                    lineNum = fileLine.LineNumber;
                }

                // re-throw as UPLException
                throw new UPLException(sourceFile, lineNum, description);
            }
        }

        public static void PreprocessDirectivesOnly(
            String projectPath,
            List<String> projectFiles,

            out List<UPLCompiler.Preprocess.Results.DefinevarData> definevars,
            out List<UPLCompiler.Preprocess.Results.DefineData> defines,
            out List<UPLCompiler.Preprocess.Results.TaskInfo> tasksFuncs,
            out List<UPLCompiler.Preprocess.Results.GotoLabel> goToLabels)
        {
            definevars = new List<UPLCompiler.Preprocess.Results.DefinevarData>();
            defines = new List<UPLCompiler.Preprocess.Results.DefineData>();
            tasksFuncs = new List<UPLCompiler.Preprocess.Results.TaskInfo>();
            goToLabels = new List<UPLCompiler.Preprocess.Results.GotoLabel>();

            // Exceptions are swallowed: if the constructor throws, preprocessor stays null and all
            // four lists are returned empty; if ReadDirectives throws, whatever the preprocessor
            // holds is still copied out.
            Preprocessor preprocessor = null;
            try
            {
                preprocessor = new Preprocessor(projectPath, projectFiles);
                preprocessor.ReadDirectives();
            }
            catch
            {
                // do nothing
            }

            if (preprocessor == null) return;

            defines.AddRange(preprocessor.GetDefines());
            definevars.AddRange(preprocessor.GetDefinevars());
            tasksFuncs.AddRange(preprocessor.GetTasksAndFuncs());
            goToLabels.AddRange(preprocessor.GotoLabels);
        }

        // ------------------------------------------------------------------------------------------------

        internal static int MaxProgTaskValue
        {
            // Falls back to 30 when the host's lookup returns null for "ProgRun".
            get { return GetMaxValueSetDefaultOnFail("ProgRun", 30); }
        }

        internal static int MaxProgFuncCallVal
        {
            // Falls back to 20 when "ProgFuncCall" has no maximum.
            get { return GetMaxValueSetDefaultOnFail("ProgFuncCall", 20); }
        }

        internal static int GetMaxArrayIndexSetDefaultOnFail(string mnemonic, int defaultVal)
        {
            // Requires GetMaxMnemonicArrayIndex to be assigned; a null result yields defaultVal.
            var maxVal = GetMaxMnemonicArrayIndex(mnemonic);
            if (maxVal == null) return defaultVal;

            return maxVal.Value;
        }

        internal static int GetMaxValueSetDefaultOnFail(string mnemonic, int defaultVal)
        {
            // Requires GetMaxMnemonicValue to be assigned; for example, a null for "ProgRun" with
            // default 30 returns 30.
            var maxVal = GetMaxMnemonicValue(mnemonic);
            if (maxVal == null) return defaultVal;

            return maxVal.Value;
        }

        // ------------------------------------------------------------------------------------------------
    }
}
