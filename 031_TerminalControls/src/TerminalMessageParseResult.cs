/*
 * Carries one parsed terminal message as plain values, either a pure math result or its axis,
 * mnemonic and index parts.
 */
using System.Collections.Generic;
namespace TerminalControls
{
/// <summary>Резултат от TerminalMessage.ParseMessage() — само с примитиви, без RALNONO типове.</summary>
public class TerminalMessageParseResult
{
    public bool Success { get; set; }
    public string ErrorMessage { get; set; }
    public string Axis { get; set; }
    public string Mnemonic { get; set; }
    public string MathExpression { get; set; }
    public List<int> ArrayIndices { get; set; }
    public bool IsMultiArray { get; set; }
    public bool IsPureMath { get; set; }
    /// <summary>
    /// Nullable because it is set only for pure math input; other parses leave it null.
    /// </summary>
    public double? PureMathResult { get; set; }
    public string PendingQuery { get; set; }
    public List<string> PendingMathParameters { get; set; }
}
}
