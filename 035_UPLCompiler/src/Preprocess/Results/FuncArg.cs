/*
 * Parses the argument part of a function declaration into typed arguments and checks it against
 * the controller's limits. FuncArgs cuts the line into three parts: the OUT text before '=', the
 * IN text inside the outer parentheses and the LOCAL text after "local:". It splits each part on
 * commas and builds one FuncArg per piece. Each FuncArg reads either the typed "tag:name" form or
 * the bare legacy name form, and validates the name. FuncArgs then enforces counts, unique names
 * and a single format across all arguments. A FuncArg later receives its slot index through
 * SetArgTarget before its query and target strings are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaZo;
using SyvaZo.nzrs;
using SyvaZo.Services;
using QualaTix;
using UPLCompiler.Preprocess.ProjectHierarchy;
using UPLCompiler.Preprocess.Tables;

namespace UPLCompiler.Preprocess.Results
{
    internal class FuncArg
    {
        #region Properties

        public string ArgName { get; }

        public NumberType Type { get; }

        /// <summary>
        /// Command name with an "A" prefix, e.g. "AProgPushArgF" for a Float argument.
        /// </summary>
        public string AProgPushArg => "A" + NumberTypes.ProgPushArg(Type);

        public string ProgArgThisTarget { get; private set; }

        public int ProgArgThisTargetIndex { get; private set; }

        public bool LegacyArg { get; }

        #endregion Properties

        /// <summary>
        /// "f:speed" gives a Float argument named speed, while a bare "count" gives a legacy Long
        /// argument; more than one colon throws the general function format error. The tag may be
        /// any text ResolveType accepts. An empty piece, such as one left by a trailing comma,
        /// becomes an empty name and fails the name length check.
        /// </summary>
        public FuncArg(string arg, string sourceFileName, int lineNumber, string who)
        {
            var fullArg = arg.Split(':');
            if (fullArg.Length == 2)
            {
                var argType = NumberTypes.ResolveType(fullArg[0]);
                if (argType == null)
                    throw new UPLException(sourceFileName, lineNumber, Local.Format(Local.UnresolvedType, fullArg[0]));
                Type = argType.Value;
                ArgName = fullArg[1];
                LegacyArg = false;
            }
            else if (fullArg.Length == 1)
            {
                ArgName = fullArg[0];
                Type = NumberType.Long;
                LegacyArg = true;
            }
            else
                throw new UPLException(sourceFileName, lineNumber, FuncArgs.FuncErr);
            // Names are checked as function entities, so they must be 2 to 30 characters long.
            ValidationHelper.ValidateDefineName(ArgName, PreprocEntity.Function, sourceFileName, lineNumber, who);
        }

        /// <summary>
        /// Example: a Float argument given index 3 gets "AProgArgThisF[3]"; the index is also kept
        /// for GetProgArgQuery.
        /// </summary>
        public void SetArgTarget(int index)
        {
            ProgArgThisTarget = "A" + NumberTypes.ProgArgThis(Type) + "[" + index + "]";
            ProgArgThisTargetIndex = index;
        }

        /// <summary>
        /// Example: a Double argument at index 3 queried for thread 2 gives "AProgArgD[2], 3.0",
        /// with the index written in the argument's own type through NumByType. Before SetArgTarget
        /// is called, the index is 0.
        /// </summary>
        public string GetProgArgQuery(int threadNum)
        {
            return "A" + NumberTypes.ProgArg(Type) + "[" + threadNum + "], " + NumberTypes.NumByType(ProgArgThisTargetIndex, Type);
        }

        /// <summary>
        /// Rebuilds the text the argument was declared with and drops the tag for legacy arguments,
        /// giving e.g. "f:speed" or "count".
        /// </summary>
        public string GetDeclarationString()
        {
            return (LegacyArg ? ArgName : NumberTypes.FuncArgTag(Type) + ":" + ArgName);
        }
    }

    internal class FuncArgs
    {
        #region Properties

        public List<FuncArg> IN { get; } = new List<FuncArg>();

        public List<FuncArg> OUT { get; } = new List<FuncArg>();

        public List<FuncArg> LOCAL { get; } = new List<FuncArg>();

        public bool HasArgs => IN.Count > 0 || OUT.Count > 0 || LOCAL.Count > 0;

        public bool HasLocal => LOCAL.Count > 0;

        /// <summary>
        /// Set only when at least one argument exists and every argument uses the bare legacy form.
        /// </summary>
        public bool LegacyArgs { get; }

        public static string FuncErr => Local.Format(Local.InvalidFunctionFormatError,
            "function:", KeywordInfo.FuncArgType, "Event#", "local:");

        #endregion Properties

        #region Constants

        /// <summary>
        /// These limits are read from the controller on every access, with the given defaults when
        /// the lookup fails. The OUT limit is one less than the Return array's maximum index, and
        /// IN and LOCAL together share MaxInArgs.
        /// </summary>
        private static int MaxInArgs => SyvaZoHelper.GetMaxIntValueSetDefaultOnFail("Return", 10);
        private static int MaxOutArgs => SyvaZoHelper.GetMaxArrayIndexSetDefaultOnFail("Return", 5) - 1;
        private static int MaxArgs => SyvaZoHelper.GetMaxArrayIndexSetDefaultOnFail("ProgArgThis", 20);

        public static readonly char[] ArgsSep = { ',' };

        #endregion Constants

        /// <summary>
        /// Example: "l:r = f(l:a, f:b) local: l:c" gives OUT [r], IN [a, b] and LOCAL [c], all in
        /// the typed format, so the Float argument b requires Float32 support. A missing '(', or a
        /// last ')' that comes before the first '(', throws the format error before any parsing.
        /// </summary>
        public FuncArgs(string line, string sourceFileName, int lineNumber)
        {
            var callOpen = line.IndexOf('(');
            var callClose = line.LastIndexOf(')');
            if (callOpen < 0 || callClose < callOpen)
                throw new UPLException(sourceFileName, lineNumber, FuncErr);

            // OUT
            int equalsIndex = line.IndexOf('=');
            if (equalsIndex >= 0)
            {
                var outArgs = line.Substring(0, equalsIndex).Trim();
                ParseArgs(outArgs, OUT, sourceFileName, lineNumber, "OUT argument");
                if (OUT.Count > MaxOutArgs)
                    throw new UPLException(sourceFileName, lineNumber, Local.Format(Local.MaxOutArgsAllowedError, MaxOutArgs));
            }

            // IN
            var inArgs = line.Substring(callOpen + 1, callClose - callOpen - 1).Trim();
            if (inArgs.Trim().Length > 0)
            {
                ParseArgs(inArgs, IN, sourceFileName, lineNumber, "IN argument");
                if (IN.Count > MaxInArgs)
                    throw new UPLException(sourceFileName, lineNumber, Local.Format(Local.MaxInArgsAllowedError, MaxInArgs));
            }

            // LOCAL
            int locIndex = line.IndexOf("local:", StringComparison.InvariantCulture);
            if (locIndex != -1)
            {
                var localArgs = line.Substring(locIndex + "local:".Length).Trim();
                ParseArgs(localArgs, LOCAL, sourceFileName, lineNumber, "local parameter");
                if (LOCAL.Count == 0)
                    throw new UPLException(sourceFileName, lineNumber, FuncErr);
            }

            // Validate
            if (IN.Count + LOCAL.Count > MaxInArgs)
                throw new UPLException(sourceFileName, lineNumber, Local.Format(Local.MaxInLocalArgsAllowedError, MaxInArgs));
            if (IN.Count + OUT.Count + LOCAL.Count > MaxArgs)
                throw new UPLException(sourceFileName, lineNumber, Local.Format(Local.MaxArgsAllowedError, MaxArgs));

            // Validate Arg Types & Identities
            if (!HasArgs)
                return;
            // Names must be unique across OUT, IN and LOCAL together, not only within one list.
            var allArgs = new List<FuncArg>(IN);
            allArgs.AddRange(OUT);
            allArgs.AddRange(LOCAL);
            foreach (var arg in allArgs)
                if (allArgs.Count(d => d.ArgName == arg.ArgName) > 1)
                    throw new UPLException(sourceFileName, lineNumber, Local.Format(Local.DuplicateFunctionArgumentNameError, arg.ArgName));
            // All-legacy lists are refused on controllers with Float32 or any 64-bit support
            // unless AllowLegacyFuncs is set. Typed lists are refused for any type the controller
            // lacks, and a mix of both forms is always an error.
            if (allArgs.All(d => d.LegacyArg)) // Legacy format
            {
                LegacyArgs = true;
                if ((SyvaZoHelper.Float32_Supported || SyvaZoHelper.Any64_bitSupported) && !UplRunner.AllowLegacyFuncs)
                    throw new UPLException(sourceFileName, lineNumber, Local.Format(Local.LegacyFunctionArgumentsNotAllowedError, "float", KeywordInfo.FuncArgType));
            }
            else if (allArgs.All(d => !d.LegacyArg)) // New format
            {
                if (!SyvaZoHelper.Float32_Supported && allArgs.Any(d => d.Type != NumberType.Long && d.Type != NumberType.LongLong))
                    throw new UPLException(sourceFileName, lineNumber, Local.Format(Local.FloatFunctionArgumentsNotSupportedError, "float"));
                if (!SyvaZoHelper.Any64_bitSupported)
                {
                    if (allArgs.Any(d => d.Type == NumberType.LongLong))
                        throw new UPLException(sourceFileName, lineNumber, Local.Format(Local.FloatFunctionArgumentsNotSupportedError, "longlong"));
                    if (allArgs.Any(d => d.Type == NumberType.Double))
                        throw new UPLException(sourceFileName, lineNumber, Local.Format(Local.FloatFunctionArgumentsNotSupportedError, "double"));
                }
            }
            else // Mixed format
                throw new UPLException(sourceFileName, lineNumber, Local.Format(Local.MixedFunctionArgumentsNotAllowedError));
        }

        /// <summary>
        /// Splits on commas and trims each piece. Split always yields at least one piece, so every
        /// call either adds an argument or throws.
        /// </summary>
        private void ParseArgs(string argsStr, List<FuncArg> argsList, string sourceFileName, int lineNumber, string who)
        {
            var args = argsStr.Split(ArgsSep).Select(d => d.Trim());
            foreach (var arg in args)
                argsList.Add(new FuncArg(arg, sourceFileName, lineNumber, who));
        }
    }
}
