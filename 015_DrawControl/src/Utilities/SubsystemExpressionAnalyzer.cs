/*
 * Checks and measures the indexed input, output and parameter references in a subsystem
 * expression, handing all pattern matching to ExpressionAnalysisHelper. ValidateExpression returns
 * an error message, or null or empty when the expression passes. AnalyzeCode only counts
 * references and checks nothing.
 */
using System.Collections.Generic;
using System.Linq;
using DrawControl.Services;
using QualaTix;

namespace DrawControl.Utilities
{
    public static class SubsystemExpressionAnalyzer
    {
        /// <summary>
        /// Inputs and outputs are capped at ten each, while parameters use the shared
        /// Common.MaxBlockParams limit.
        /// </summary>
        private const int MaxAllowedInputs = 10;
        private const int MaxAllowedOutputs = 10;

        public static string ValidateExpression(string expression)
        {
            // The checks run in a fixed order and the first non-empty message is returned. An 'in'
            // assignment error therefore hides any index error, and input errors hide output and
            // parameter errors.
            string result;

            // Validate no 'in' presence in assignment expressions.
            result = ExpressionAnalysisHelper.ContainsInAssignment(expression);
            if (!string.IsNullOrEmpty(result))
                return result;

            // Extract and sort the indices from each expression that contains matches.
            List<int> inputValues = ExpressionAnalysisHelper.ExtractAndSortMatches(expression, ExpressionAnalysisHelper.InputPattern);
            List<int> outputValues = ExpressionAnalysisHelper.ExtractAndSortMatches(expression, ExpressionAnalysisHelper.OutputPattern);
            List<int> paramValues = ExpressionAnalysisHelper.ExtractAndSortMatches(expression, ExpressionAnalysisHelper.ParamPattern);

            // Validate each group of indices: ensure no more than allowed distinct values and that the sequence is contiguous.
            result = ExpressionAnalysisHelper.ValidateSequence(inputValues, "Input", MaxAllowedInputs);
            if (!string.IsNullOrEmpty(result))
                return result;

            result = ExpressionAnalysisHelper.ValidateSequence(outputValues, "Output", MaxAllowedOutputs);
            if (!string.IsNullOrEmpty(result))
                return result;

            result = ExpressionAnalysisHelper.ValidateSequence(paramValues, "Parameter", Utilities.Common.MaxBlockParams);

            return result;
        }

        /// <summary>
        /// Returns the helper's distinct match count for each of the three patterns, with no limit
        /// or order check.
        /// </summary>
        public static (int NumInputs, int NumOutputs, int NumDistinctParams) AnalyzeCode(string text)
        {
            int inputs = ExpressionAnalysisHelper.CountDistinctMatches(text, ExpressionAnalysisHelper.InputPattern);
            int outputs = ExpressionAnalysisHelper.CountDistinctMatches(text, ExpressionAnalysisHelper.OutputPattern);
            int parameters = ExpressionAnalysisHelper.CountDistinctMatches(text, ExpressionAnalysisHelper.ParamPattern);

            return (inputs, outputs, parameters);
        }
    }
}
