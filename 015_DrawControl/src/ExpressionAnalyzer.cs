/*
 * Checks a formula block's text so that its inputs, outputs and parameters are numbered 1..n
 * without gaps and within their limits, and counts how many distinct ones it uses.
 * ValidateExpression runs the input, output and parameter checks in that order and returns the
 * first message; an empty string means all three passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DrawControl.Utilities;
using QualaTix;

namespace DrawControl;

public static class ExpressionAnalyzer
{
    #region Methods

    /// <summary>
    /// Upper bounds for the highest input and output number. Parameters use Common.MaxBlockParams
    /// instead.
    /// </summary>
    private const int MaxAllowedInputs = 10;
    private const int MaxAllowedOutputs = 10;
    
    public static string ValidateExpression(string expression)
    {
        var inputs = ExtractAndSortMatches(expression, @"_In(\d+)");
        var outputs = ExtractAndSortMatches(expression, @"_Out(\d+)");
        var parameters = ExtractAndSortMatches(expression, @"_Param(\d+)");

        // Inputs are checked first, so an expression with errors in both inputs and outputs
        // reports only the input error.
        string result = ValidateSequence(inputs, "Input", MaxAllowedInputs);
        if (!string.IsNullOrEmpty(result))
            return result;
        result = ValidateSequence(outputs, "Output", MaxAllowedOutputs);
        if (!string.IsNullOrEmpty(result))
            return result;
        return ValidateSequence(parameters, "Parameter", Common.MaxBlockParams);
    }

    public static (int inputs, int outputs, int parameters) AnalyzeCode(string text)
    {
        // Counts distinct matched strings without checking their numbering. "_In1 + _In1 + _In3"
        // gives 2 inputs.
        var inputs = Regex.Matches(text, @"_In(\d+)").Cast<Match>().Select(m => m.Value).Distinct().ToList();
        var outputs = Regex.Matches(text, @"_Out(\d+)").Cast<Match>().Select(m => m.Value).Distinct().ToList();
        var parameters = Regex.Matches(text, @"_Param(\d+)").Cast<Match>().Select(m => m.Value).Distinct().ToList();

        return (inputs.Count, outputs.Count, parameters.Count);
    }

    private static List<int> ExtractAndSortMatches(string text, string pattern)
    {

        List<int> distinctSortedNumbers =
            Regex.Matches(text, pattern)
                .Cast<Match>()           // Convert MatchCollection to IEnumerable<Match>
                .Select(m => int.Parse(m.Groups[1].Value)) // Extract numeric part and convert to int
                .Distinct()              // Remove duplicates
                .OrderBy(n => n)         // Sort numerically in ascending order
                .ToList();

        distinctSortedNumbers.Sort();

        return distinctSortedNumbers;
    }
    
    /// <summary>
    /// Validates the sequence.
    /// </summary>
    /// <param name="numbers">The numbers.</param>
    /// <param name="identifierType">Type of the identifier.</param>
    /// <param name="max">The maximum.</param>
    /// <returns></returns>
    private static string ValidateSequence(List<int> numbers, string identifierType, int max)
    {
        for (int i = 0; i < numbers.Count; i++)
        {
            // Example: _Param1 and _Param2 pass. _Param2 alone fails at i = 0 because 1 is
            // expected.
            if (numbers[i] != i + 1)
                return Local.Format(Local.ExpressionAnalyzer_MissingOrOutOfSequence, identifierType, i + 1, identifierType, numbers[i]);
            if (numbers[i] > max)
                return Local.Format(Local.ExpressionAnalyzer_ExceedsMaxValue, identifierType, numbers[i]);
        }

        return "";
    }
    #endregion
}
