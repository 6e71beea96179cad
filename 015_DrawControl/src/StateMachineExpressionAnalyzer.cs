/*
 * Validates and measures the code of a state-machine block. ValidateCode returns an error message,
 * or an empty string when the code passes, and AnalyzeCode returns how many distinct parameters
 * the code uses.
 */
using System;
using System.Linq;

namespace DrawControl
{
    public static class StateMachineExpressionAnalyzer
    {
        public static string ValidateCode(string code)
        {
            // Checks the parameter references found in the code against the block's parameter
            // limit; the first error is returned right away.
            string errMsg = ExpressionAnalysisHelper.ValidateSequence(ExpressionAnalysisHelper.ExtractAndSortMatches(code, ExpressionAnalysisHelper.ParamPattern), "Parameter", Utilities.Common.MaxBlockParams);
            if (!string.IsNullOrEmpty(errMsg)) return errMsg;
            // Extra check: state machine does not support memory variables.
            if (code.Contains("_Memory"))
            {
                return "State Machine blocks do not support Memory variables. Remove any occurrences of '_Memory' from the code.";
            }
            return "";
        }

        public static int AnalyzeCode(string code)
        {
            // Counts distinct matches, so a parameter used several times is counted once.
            return ExpressionAnalysisHelper.CountDistinctMatches(code, ExpressionAnalysisHelper.ParamPattern);
        }
    }
}
