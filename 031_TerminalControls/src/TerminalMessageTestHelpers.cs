using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using PCSuiteCommons;
using GeneralServices;
namespace TerminalControls
{
/// <summary>Публичен SDK клас за парсване на terminal съобщения без RALNONO библиотеки.</summary>
public static class TerminalMessageTestHelper
{
    /// <summary>Помощен метод за тестване на математическа евалуация.</summary>
    public static bool TryEvaluatePureMath(string expression, out double? result, out string formattedResult)
    {
        return TerminalMessage.TryEvaluatePureMath(expression, out result, out formattedResult);
    }
    public static TerminalMessageParseResult ParseMessage(string message)
    {
        TerminalMessageParseResult res = new TerminalMessageParseResult();
        // Pure Math Eligibility Check
        double? mathResult;
        string formattedMath;
        if (TerminalMessage.TryEvaluatePureMath(message, out mathResult, out formattedMath))
        {
            res.Success = true;
            res.IsPureMath = true;
            res.PureMathResult = mathResult;
            return res;
        }
        try
        {
            var tm = new TerminalMessage(message, null);
            
            res.Success = true;
            res.Axis = tm.SingleAxis;
            res.Mnemonic = tm.Mnemonic;
            res.MathExpression = tm.MultiArrayMathExpression;
            res.IsMultiArray = tm.IsMultiArray;
            res.ArrayIndices = tm.ArrayIndices;
            res.PendingQuery = tm.PendingExpressionQuery;
            res.PendingMathParameters = tm.PendingMathParameters?.ToList();
        }
        catch (Exception ex)
        {
            res.Success = false;
            res.ErrorMessage = ex.Message;
        }
        return res;
    }

    public static bool TestMnemonicExtraction(string message, string expectedMnemonic, out string actualMnemonic, out string error)
    {
        actualMnemonic = null;
        error = null;
        try
        {
            var tm = new TerminalMessage(message, null);
            actualMnemonic = tm.Mnemonic;
            return string.Equals(actualMnemonic?.RemoveArrayIndex(), expectedMnemonic?.RemoveArrayIndex(), StringComparison.OrdinalIgnoreCase);
        }
        catch (Exception ex)
        {
            error = ex.Message;
            return false;
        }
    }

    public static bool IsPureMathExpression(string expression)
    {
        return TerminalMessage.IsPureMathExpression(expression);
    }

    public static TerminalMessageTestWrapper CreateTestWrapper(string message)
    {
        return new TerminalMessageTestWrapper(message);
    }
}
/// <summary>Публичен клас за тестване без RALNONO зависимости.</summary>
public class TerminalMessageTestWrapper
{
    private readonly TerminalMessage _tm;

    internal TerminalMessageTestWrapper(string message)
    {
        _tm = new TerminalMessage(message, null);
    }

    public string Axis => _tm.SingleAxis;
    public string Mnemonic => _tm.Mnemonic;
    public List<int> ArrayIndices => _tm.ArrayIndices;
    public bool IsMultiArray => _tm.IsMultiArray;
    public string MathExpression => _tm.MultiArrayMathExpression;
    public string PendingExpressionQuery => _tm.PendingExpressionQuery;
    public string PendingQueryMathExpression => _tm.PendingQueryMathExpression;
    public double? ReplacedValue => _tm.ReplacedValue;

    // ======================== MATH PARAMETERISATION TEST HOOKS ========================
    public IReadOnlyList<string> PendingMathParameters => _tm.PendingMathParameters;
    public bool HasPendingMathParameters => _tm.HasPendingMathParameters;
    public bool ResolveExpression(string queriedValue, out string resolvedMessage) => _tm.ResolveExpression(queriedValue, out resolvedMessage);
    public double? ApplyMultiArrayMath(string replyValue) => _tm.ApplyMultiArrayMath(replyValue);
    public void SetResolvedMathParameters(Dictionary<string, double> resolvedParams) => _tm.SetResolvedMathParameters(resolvedParams);
}
}
