/*
 * Formats a double as text whose precision depends on its magnitude, with more decimals for small
 * values, grouped integers below a million and scientific notation above that.
 */
using System;
using System.Globalization;

namespace DesignLib.CurveMatch
{
    static class DoubleExt
    {
        internal static string ToCostDisplay(this double val)
        {
            double absVal = Math.Abs(val);

            // Branches test the absolute value, so negatives get the same precision as positives.
            if (absVal < 0.1)
            {
                return val.ToString("F3");
            }
            else if (absVal < 1.0)
            {
                return val.ToString("F2");
            }
            else if (absVal < 10.0)
            {
                return val.ToString("F1");
            }
            else if (absVal < 1000000.0)
            {
                // For example, 1234.5 becomes "1,235", using invariant-culture grouping.
                return val.ToString("N0", CultureInfo.InvariantCulture);
            }
            else
            {
                // NaN fails every comparison above, so it also ends up here.
                return val.ToString("E0");
            }
        }
    }
}
