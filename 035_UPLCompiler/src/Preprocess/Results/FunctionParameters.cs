/*
 * Holds a function's signature as input, output and local argument names, plus its event number,
 * allocation number and body lines. ReplaceFunctionArgsAndReturns rewrites each body line in
 * place. It turns a Return line into an AReturn instruction and each parameter name into an
 * indexed AProgArgThis slot. ParamToArg records the slot each name received. GetDeclarationString
 * renders the signature as readable text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Antlr4.Runtime;
using UPLCompiler.Preprocess.ProjectHierarchy;

namespace UPLCompiler.Preprocess.Results
{
    public class FunctionParameters
    {
        private static readonly char[] _ArgSeparators = { ',', ' ' };
        /// <summary>
        /// Matches a whole line reading Return, optionally prefixed by one letter a to h, ignoring
        /// case.
        /// </summary>
        private static readonly Regex _ReturnRegex = new Regex("^([a-h]?)Return$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        public string Name { get; }
        public string FileName { get; }
        public string[] InArgs { get; }
        public string[] OutArgs { get; }
        public string[] LocalArgs { get; }
        public int EventNum { get; }
        public int AllocNum { get; set; }
        internal List<FileLine> FuncLines { get; } = new List<FileLine>();
        internal Dictionary<string, string> ParamToArg { get; } = new Dictionary<string, string>();

        /// <param name="inArgs">    [0, 1, ...] or w/ AALibVersion flag: [alibVer, 0, 1, ...]
        /// <param name="outArgs">   [...,0, 1]
        /// <param name="localArgs">[.., 1, 0]
        public FunctionParameters(string funcName, string fileName, string[] inArgs, string[] outArgs, string[] localArgs, int eventNum = 0, int allocNum = -1)
        {
            Name = funcName;
            FileName = fileName;
            InArgs = inArgs;
            OutArgs = outArgs;
            LocalArgs = localArgs;
            EventNum = eventNum;
            AllocNum = allocNum;
        }
        public string GetDeclarationString()
        {
            // Each list is joined with ", " and the trailing commas and spaces are trimmed, so in
            // and out become "in, out".
            var inStr = InArgs.Aggregate("", (current, inArg) => current + inArg + ", ").TrimEnd(_ArgSeparators);
            var outStr = OutArgs.Aggregate("", (current, outArg) => current + outArg + ", ").TrimEnd(_ArgSeparators);
            // The " = " separator appears only when there are outputs, as in "function: r = F(a)".
            if (OutArgs.Length > 0)
                outStr += " = ";
            var retStr = $"function: {outStr}{Name}({inStr})";
            if (LocalArgs.Length > 0)
                retStr += "\nLocal arguments: " + LocalArgs.Aggregate("", (current, outArg) => current + outArg + ", ").TrimEnd(_ArgSeparators);
            return retStr;
        }

        internal void ReplaceFunctionArgsAndReturns()
        {
            foreach (var fileLine in FuncLines)
            {
                // With 2 outputs, 1 input and 1 local, a return line becomes AReturn[3], 2.
                if (_ReturnRegex.Matches(fileLine.LineText).Count == 1)
                    fileLine.LineText = $"AReturn[{OutArgs.Length + 1}], {InArgs.Length + LocalArgs.Length}";
                else
                {
                    // Slots count down from the total, with outputs, then inputs, then locals
                    // replaced in that order. With 2 outputs, 1 input and 1 local the total is 4.
                    // The outputs map to slots 2 and 1, the input to 3 and the local to 4.
                    int totalArgIndex = LocalArgs.Length + InArgs.Length + OutArgs.Length;
                    for (var i = 0; i < OutArgs.Length; i++)
                        ReplaceAndAdd(fileLine, OutArgs[i], $"AProgArgThis[{totalArgIndex - LocalArgs.Length - InArgs.Length - i}]");

                    for (var i = 0; i < InArgs.Length; i++)
                        ReplaceAndAdd(fileLine, InArgs[i], $"AProgArgThis[{totalArgIndex - LocalArgs.Length - i}]");

                    for (var i = 0; i < LocalArgs.Length; i++)
                        ReplaceAndAdd(fileLine, LocalArgs[i], $"AProgArgThis[{totalArgIndex - i}]");
                }
            }
        }

        private void ReplaceAndAdd(FileLine bodyLine, string param, string arg)
        {
            bodyLine.ReplaceAllInLine(param, arg);
            // So we know return what actual params are!
            if (!ParamToArg.ContainsKey(param))
                ParamToArg.Add(param, arg);
        }
    }
}
