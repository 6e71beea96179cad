/*
 * Checks values read from preprocessor lines against naming rules and controller limits, throwing
 * a UPLException with the source file and line on failure. Allocation sizes come from the text
 * between braces. That text is either an integer or a define name scoped to the same source file,
 * and the value must fall between 1 and a maximum the caller gives. Names are checked for length,
 * form, language keywords and controller reserved words. Event numbers and event types are checked
 * against controller maxima that are fetched once and then cached in static fields.
 */
using System.Text.RegularExpressions;
using SyvaZo;
using SyvaZo.Services;
using QualaTix;
using UPLCompiler.Preprocess.Results;
using UPLCompiler.Preprocess.Tables;

namespace UPLCompiler.Preprocess.ProjectHierarchy
{
    internal static class ValidationHelper
    {
        #region Constants

        /// <summary>
        /// Requires a leading letter and at least two characters in all, made of letters, digits or
        /// underscores; "x1" passes, while "1x" and "a" fail.
        /// </summary>
        private static readonly Regex _NameRx = new Regex(@"^(?<Name>[a-zA-Z]+\w+)$", RegexOptions.Compiled);

        #endregion Constants

        #region StaticAlloc

        /// <summary>
        /// Returns -1 when the line has no '{', meaning no allocation is given. Example: "buf{10}"
        /// with maxVal 100 gives 10. With throwOnNotLineEnd set, the '}' must be the last character
        /// of the line.
        /// </summary>
        public static int GetStaticAlloc(string line, int maxVal, string sourceFileName, int lineNumber, TableManager tableMgr, string err, bool throwOnNotLineEnd)
        {
            if (line.IndexOf('{') == -1)
                return -1;

            // Validate End of line
            var iClose = line.IndexOf('}');
            if (throwOnNotLineEnd && iClose != line.Length - 1)
                throw new UPLException(sourceFileName, lineNumber, err);

            // Parse value
            var iVal = GetIntCheckDefines(line, '{', '}', sourceFileName, lineNumber, tableMgr, err);
            // A non-positive value already throws inside GetIntCheckDefines, so in practice this
            // catches values above maxVal.
            if (iVal <= 0 || iVal > maxVal)
                throw new UPLException(sourceFileName, lineNumber, Local.Format(Local.AllowedAllocationRangeError, 1, maxVal));
            return iVal;
        }

        /// <summary>
        /// Uses the first open and the first close character, so a missing close (index -1) or a
        /// close before the open throws err. Example: "{SIZE}" with a define SIZE whose target is
        /// "16" in the same file gives 16. The target is parsed as an integer once and is not
        /// looked up again.
        /// </summary>
        public static int GetIntCheckDefines(string line, char open, char close, string sourceFileName, int lineNumber, TableManager tableMgr, string err)
        {
            var iOpen = line.IndexOf(open);
            var iClose = line.IndexOf(close);
            if (iClose <= iOpen)
                throw new UPLException(sourceFileName, lineNumber, err);
            var valStr = line.Substring(iOpen + 1, iClose - iOpen - 1).Trim();
            if (!int.TryParse(valStr, out var val))
            {
                var repl = GetDefineTarget(valStr, sourceFileName, tableMgr);
                if (repl == valStr)
                    throw new UPLException(sourceFileName, lineNumber, Local.Format(Local.UnresolvedAllocationParameterError, valStr));
                if (!int.TryParse(repl, out val))
                    throw new UPLException(sourceFileName, lineNumber, Local.Format(Local.InvalidAllocationParameterError, valStr, repl));
            }
            if (val <= 0)
                throw new UPLException(sourceFileName, lineNumber, Local.Format(Local.AllocationIndexValueError));
            return val;
        }

        #endregion StaticAlloc

        #region Defines

        /// <summary>
        /// Returns the name itself when no define with that name is scoped to the source file;
        /// callers detect a miss by comparing the result with the input.
        /// </summary>
        public static string GetDefineTarget(string defName, string sourceFileName, TableManager tableMgr)
        {
            return tableMgr.Defines.Find(d => d.Name == defName && d.ScopePupFile == sourceFileName)?.Target ?? defName;
        }

        /// <summary>
        /// Validate formatting of name for target, e.g. Define name
        /// </summary>
        /// <param name="name">target name</param>
        public static void ValidateDefineName(string name, PreprocEntity defType, string sourceFileName, int lineNumber, string type = "name")
        {
            // Defines and function arguments allow 30 characters and other entities 64. The checks
            // run in order: length, then form, then language keywords, then controller names. Only
            // a Define with AllowRedefinition set may reuse a controller name.
            var maxLen = defType == PreprocEntity.Define || defType == PreprocEntity.Function ? 30 : 64;
            if (name.Length < 2 || name.Length > maxLen)
                throw new UPLException(sourceFileName, lineNumber, Local.Format(Local.IllegalDefineNameLengthError, defType, type, 2, maxLen));
            if (!_NameRx.Match(name).Success)
                throw new UPLException(sourceFileName, lineNumber, Local.Format(Local.IllegalDefineNameFormatError, defType, type));
            if (KeywordInfo.FlowStartKeywordsHash.Contains(name) || KeywordInfo.FlowKeywordsHash.Contains(name) ||
                KeywordInfo.FuncKeywordsHash.Contains(name) || KeywordInfo.CastKeywordsHash.Contains(name) || 
                KeywordInfo.ProgEventKeywordsHash.Contains(name) || KeywordInfo.RemoteCANKeywordsHash.Contains(name))
                throw new UPLException(sourceFileName, lineNumber, Local.Format(Local.ReservedKeywordError, defType, type, name));
            if (!SyvaZoHelper.GetIsDefineNameLegal(name))
            {
                if (defType == PreprocEntity.Define && UplRunner.AllowRedefinition)
                    return;
                throw new UPLException(sourceFileName, lineNumber, Local.Format(Local.ReservedControllerKeywordError, defType, type, name));
            }
        }

        #endregion Defines

        #region Validation

        /// <summary>
        /// Zero means the controller maximum has not been read yet. Once set, the value is kept for
        /// the rest of the process because nothing here resets it.
        /// </summary>
        private static int _MaxProgEventEn = 0;
        private static int _MaxProgEventType = 0;

        /// <summary>
        /// Valid event numbers run from 1 to the controller's ProgEventEn maximum, or 1 to 5 when
        /// the lookup fails.
        /// </summary>
        public static void ValidateProgEventEn(int eventNum, string sourceFileName, int lineNumber)
        {
            // Check Valid
            if (_MaxProgEventEn == 0)
                _MaxProgEventEn = SyvaZoHelper.GetMaxArrayIndexSetDefaultOnFail("ProgEventEn", 5);
            if (eventNum < 1 || eventNum > _MaxProgEventEn)
                throw new UPLException(sourceFileName, lineNumber, Local.Format(Local.InvalidEventNumberError, 1, _MaxProgEventEn));
        }

        /// <summary>
        /// Same pattern as ValidateProgEventEn, using the ProgEventType maximum with the same
        /// default of 5.
        /// </summary>
        public static void ValidateProgEventType(int eventType, string sourceFileName, int lineNumber)
        {
            // Check Valid
            if (_MaxProgEventType == 0)
                _MaxProgEventType = SyvaZoHelper.GetMaxArrayIndexSetDefaultOnFail("ProgEventType", 5);
            if (eventType < 1 || eventType > _MaxProgEventType)
                throw new UPLException(sourceFileName, lineNumber, Local.Format(Local.InvalidEventTypeError, 1, _MaxProgEventType));
        }

        #endregion Validation
    }
}
