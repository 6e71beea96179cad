/*
 * MathResult pairs a double with flags that record how it was produced, and renders it as text.
 * The static factories build instances: FromValue derives the infinity and NaN flags from the
 * value, while Overflow and Underflow mark a range error and supply a message. FormatForType turns
 * Value into text for a chosen numeric type, saturating out-of-range values to that type's bounds.
 * ToString shows the error message when any error flag is set, and otherwise the double-precision
 * formatting.
 */
using System;
using System.Globalization;

namespace TerminalControls
{
    /// <summary>
    /// Represents the result of a mathematical calculation with error state information
    /// </summary>
    public class MathResult
    {
        /// <summary>
        /// The numeric result value (may be saturated to max/min)
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// True if the result exceeded the maximum value and was clamped
        /// </summary>
        public bool IsOverflow { get; set; }

        /// <summary>
        /// True if the result was smaller than the minimum and was clamped
        /// </summary>
        public bool IsUnderflow { get; set; }

        /// <summary>
        /// True if the result is infinity (e.g., division by zero)
        /// </summary>
        public bool IsInfinity { get; set; }

        /// <summary>
        /// True if the operation was undefined (e.g., 0/0)
        /// </summary>
        public bool IsNaN { get; set; }

        /// <summary>
        /// True if the result has been saturated to a bound
        /// </summary>
        public bool IsSaturated { get; set; }

        /// <summary>
        /// Error message describing what went wrong (if any)
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// True if any error condition occurred
        /// </summary>
        public bool HasError => IsOverflow || IsUnderflow || IsInfinity || IsNaN;

        /// <summary>
        /// Create a result from a value, flagging infinity and NaN
        /// </summary>
        public static MathResult FromValue(double value)
        {
            // Only infinity and NaN are detected here, and ErrorMessage stays null. So an infinite
            // result reports an error but ToString prints the fallback "Error".
            return new MathResult
            {
                Value = value,
                IsInfinity = double.IsInfinity(value),
                IsNaN = double.IsNaN(value)
            };
        }

        /// <summary>
        /// Create an overflow result (clamped to max)
        /// </summary>
        public static MathResult Overflow(double value, string context = null)
        {
            // Value is stored exactly as passed, without clamping, so the caller must supply the
            // bound. A null context gets the default message.
            return new MathResult
            {
                Value = value,
                IsOverflow = true,
                IsSaturated = true,
                ErrorMessage = context ?? "Value exceeds maximum range"
            };
        }

        /// <summary>
        /// Create an underflow result (clamped to min)
        /// </summary>
        public static MathResult Underflow(double value, string context = null)
        {
            // As with Overflow, the caller supplies the bound. HasError is true because
            // IsUnderflow is set, not because IsSaturated is.
            return new MathResult
            {
                Value = value,
                IsUnderflow = true,
                IsSaturated = true,
                ErrorMessage = context ?? "Value below minimum range"
            };
        }

        /// <summary>
        /// Format the result for display based on result type
        /// </summary>
        public string FormatForType(NumericTargetType targetType)
        {
            // NaN is checked before any type branch because every comparison with NaN is false.
            // Without this check, NaN would slip past the range tests below.
            if (IsNaN)
                return "NaN (undefined)";
            
            if (targetType == NumericTargetType.Int32)
            {
                // Positive infinity also compares above int.MaxValue and saturates here. For
                // example, 3e9 yields "2147483647 (saturated)".
                if (Value > int.MaxValue)
                    return $"{int.MaxValue} (saturated)";
                if (Value < int.MinValue)
                    return $"{int.MinValue} (saturated)";
                // Math.Round defaults to rounding halves to even, so 2.5 becomes 2 and 3.5 becomes
                // 4.
                return ((int)Math.Round(Value)).ToString();
            }
            
            if (targetType == NumericTargetType.Int64)
            {
                // Infinities compare beyond both long bounds, so they saturate in this branch too.
                if (Value >= long.MaxValue)
                    return $"{long.MaxValue} (saturated)";
                if (Value < long.MinValue)
                    return $"{long.MinValue} (saturated)";
                return ((long)Math.Round(Value)).ToString();
            }
            
            if (targetType == NumericTargetType.Float)
            {
                // The range test alone would also catch infinity. For example, 1e39 exceeds
                // float.MaxValue, which is about 3.4e38, so it saturates.
                if (double.IsPositiveInfinity(Value) || Value > float.MaxValue)
                    return $"{float.MaxValue:G7} (saturated)";
                if (double.IsNegativeInfinity(Value) || Value < float.MinValue)
                    return $"{float.MinValue:G7} (saturated)";
                // The cast rounds to the nearest single-precision value, and G7 keeps up to seven
                // significant digits. For example, 0.1 prints as "0.1".
                return ((float)Value).ToString("G7", CultureInfo.InvariantCulture);
            }
            
            // Default: Double
            if (double.IsPositiveInfinity(Value))
                return $"{double.MaxValue:G15} (saturated)";
            if (double.IsNegativeInfinity(Value))
                return $"{double.MinValue:G15} (saturated)";
            // Every target not matched above, including Auto, ends here. G15 gives 15 significant
            // digits, so 1.0/3 prints as "0.333333333333333".
            return Value.ToString("G15", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Override ToString for easy debugging
        /// </summary>
        public override string ToString()
        {
            // IsSaturated alone does not count as an error. However, both Overflow and Underflow
            // set an error flag, so their messages appear here.
            if (HasError)
                return ErrorMessage ?? "Error";
            return FormatForType(NumericTargetType.Auto);
        }
    }
}
