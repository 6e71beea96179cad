/*
 * Shared regex helpers that check the numbered identifiers in a formula: _In, _Out and _Param
 * suffixes. ExtractAndSortMatches turns matches into a sorted list of distinct numbers,
 * ValidateSequence checks that this list runs 1, 2, 3… without gaps and within a maximum, and
 * ContainsInAssignment rejects writes to inputs. Each check returns an empty string on success or
 * a message, so callers can stop at the first message that isn't empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using QualaTix;

namespace DrawControl;

public static class ExpressionAnalysisHelper
{
    #region Analyzer Helper methods

    public static readonly string InputStr = "In";
    public static readonly string ParamStr = "Param";
    public static readonly string OutputStr = "Out";
    public static readonly string MemoryStr = "Memory";

    /// <summary>
    /// Group 1 captures the digits after the prefix, which ExtractAndSortMatches parses.
    /// </summary>
    public static readonly string InputPattern = $@"_{InputStr}(\d+)";
    public static readonly string OutputPattern = $@"_{OutputStr}(\d+)";
    public static readonly string ParamPattern = $@"_{ParamStr}(\d+)";

    #endregion
    
    /// <summary>
    /// Extracts the and sort matches.
    /// </summary>
    /// <param name="text">The text.</param>
    /// <param name="pattern">The pattern.</param>
    /// <returns></returns>
    public static List<int> ExtractAndSortMatches(string text, string pattern)
    {
        // For "_In3*_In1+_In3" this gives [1, 3]. int.Parse throws OverflowException when the
        // digits exceed the int range.
        return Regex.Matches(text, pattern)
            .Cast<Match>()           // Convert MatchCollection to IEnumerable<Match>
            .Select(m => int.Parse(m.Groups[1].Value)) // Extract numeric part and convert to int
            .Distinct()              // Remove duplicates
            .OrderBy(n => n)         // Sort numerically in ascending order
            .ToList();
    }

    /// <summary>
    /// Counts the distinct matches.
    /// </summary>
    /// <param name="text">The text.</param>
    /// <param name="pattern">The pattern.</param>
    /// <returns></returns>
    public static int CountDistinctMatches(string text, string pattern)
    {
        // Compares whole matched strings, so "_In1" and "_In01" count as two even though both give
        // the number 1.
        return Regex.Matches(text, pattern)
            .Cast<Match>()           // Convert MatchCollection to IEnumerable<Match>
            .Select(m => m.Value)    // Select the entire matched string
            .Distinct()              // Remove duplicates
            .Count();                // Count the number of distinct values
    }

    /// <summary>
    /// Validates the sequence.
    /// </summary>
    /// <param name="numbers">The numbers.</param>
    /// <param name="identifierType">Type of the identifier.</param>
    /// <param name="max">The maximum.</param>
    /// <returns></returns>
    public static string ValidateSequence(List<int> numbers, string identifierType, int max)
    {
        // The list must equal 1..n. For [1, 3], i = 1 expects 2 and reports the gap at 3. For an
        // empty list the method returns success.
        for (int i = 0; i < numbers.Count; i++)
        {
            if (numbers[i] != i + 1)
                return Local.Format(Local.ExpressionAnalyzer_MissingOrOutOfSequence, identifierType, i + 1,
                    identifierType, numbers[i]);
            // Reached only after numbers[i] == i + 1, so this fails once the list is longer than
            // max. For example, max 10 fails at the eleventh entry.
            if (numbers[i] > max)
                return Local.Format(Local.ExpressionAnalyzer_ExceedsMaxValue, identifierType, numbers[i]);
        }

        return string.Empty;
    }

    /// <summary>
    /// In the _In(n) = formulate is not allowed
    /// </summary>
    /// <param name="expression">The expression.</param>
    /// <returns></returns>
    public static string ContainsInAssignment(string expression)
    {
        // Null, empty or whitespace input counts as valid.
        if (string.IsNullOrWhiteSpace(expression))
            return string.Empty;

        // The \b before the underscore requires the start of the text or a non-word character
        // before _In.
        const string pattern = @"\b_In\d+\s*=(?!=)"; // Matches '_In' followed by digits and a single '='
        bool result = Regex.IsMatch(expression, pattern);
    
        return result ? "Assignment to input-designated variable '_In<number>' is not allowed." : string.Empty;
    }
}
