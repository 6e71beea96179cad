/*
 * Turns a numeric math operation index into a readable description. The indexes are grouped by
 * operand type: 1 to 31 for long, 32 to 58 for float, 59 to 77 for long long and 78 to 99 for
 * double. Indexes 100 to 112 cover conversions between types plus the double rounding operations.
 * A lookup never fails, because an unknown index yields a placeholder text that contains the
 * number.
 */
using System.Collections.Generic;

namespace UPLCompiler.Compile.ASTNodes
{
    /// <summary>
    /// Holds no state beyond the fixed table, so TryGetDescription can be called without any setup.
    /// </summary>
    public static class MathIndexHelper
    {
        /// <summary>
        /// The table is built once, when the class is first used, and this code never changes it
        /// afterwards. The numbering has gaps, such as 6, 10 to 16 and 24 to 27, and those indexes
        /// have no entry. The groups are not laid out in the same order: Invert is 17 for long but
        /// 37 for float, so one type's index cannot be derived from another's by adding a fixed
        /// offset.
        /// </summary>
        private static readonly Dictionary<int, string> _IdxToDescription = new Dictionary<int, string>
        {
            { 1, "Addition (long)" },
            { 2, "Subtraction (long)" },
            { 3, "Multiplication (long)" },
            { 4, "Division (long)" },
            { 5, "Negation (long)" },
            { 7, "Modulo (long)" },
            { 8, "Power (long)" },
            { 9, "Square root (long)" },
            { 17, "Invert (long)" },
            { 18, "Bitwise AND (long)" },
            { 19, "Bitwise OR (long)" },
            { 20, "Bitwise XOR (long)" },
            { 21, "Shift left (long)" },
            { 22, "Shift right (long)" },
            { 23, "Absolute value (long)" },
            { 28, "Logical AND (long)" },
            { 29, "Logical OR (long)" },
            { 30, "Logical NOT (long)" },
            { 31, "Pointer to long" },

            { 32, "Addition (float)" },
            { 33, "Subtraction (float)" },
            { 34, "Multiplication (float)" },
            { 35, "Division (float)" },
            { 36, "Negation (float)" },
            { 37, "Invert (float)" },
            { 38, "Modulo (float)" },
            { 39, "Power (float)" },
            { 40, "Square root (float)" },
            { 41, "Sine (float)" },
            { 42, "Cosine (float)" },
            { 43, "Tangent (float)" },
            { 44, "Cotangent (float)" },
            { 45, "Arcsine (float)" },
            { 46, "Arccosine (float)" },
            { 47, "Arctangent (float)" },
            { 48, "Absolute value (float)" },
            { 49, "Natural logarithm (float)" },
            { 50, "Base-10 logarithm (float)" },
            { 51, "Exponential (float)" },
            { 52, "Arctangent2 (float)" },
            { 53, "Pointer to float" },
            { 54, "Cast long to float" },
            { 55, "Cast float to long" },
            { 56, "Round (float)" },
            { 57, "Floor (float)" },
            { 58, "Ceil (float)" },

            { 59, "Addition (long long)" },
            { 60, "Subtraction (long long)" },
            { 61, "Multiplication (long long)" },
            { 62, "Division (long long)" },
            { 63, "Negation (long long)" },
            { 64, "Modulo (long long)" },
            { 65, "Power (long long)" },
            { 66, "Square root (long long)" },
            { 67, "Invert (long long)" },
            { 68, "Bitwise AND (long long)" },
            { 69, "Bitwise OR (long long)" },
            { 70, "Bitwise XOR (long long)" },
            { 71, "Shift left (long long)" },
            { 72, "Shift right (long long)" },
            { 73, "Absolute value (long long)" },
            { 74, "Logical AND (long long)" },
            { 75, "Logical OR (long long)" },
            { 76, "Logical NOT (long long)" },
            { 77, "Pointer to long long" },

            { 78, "Addition (double)" },
            { 79, "Subtraction (double)" },
            { 80, "Multiplication (double)" },
            { 81, "Division (double)" },
            { 82, "Negation (double)" },
            { 83, "Invert (double)" },
            { 84, "Modulo (double)" },
            { 85, "Power (double)" },
            { 86, "Square root (double)" },
            { 87, "Sine (double)" },
            { 88, "Cosine (double)" },
            { 89, "Tangent (double)" },
            { 90, "Cotangent (double)" },
            { 91, "Arcsine (double)" },
            { 92, "Arccosine (double)" },
            { 93, "Arctangent (double)" },
            { 94, "Absolute value (double)" },
            { 95, "Natural logarithm (double)" },
            { 96, "Base-10 logarithm (double)" },
            { 97, "Exponential (double)" },
            { 98, "Arctangent2 (double)" },
            { 99, "Pointer to double" },

            { 100, "Cast long to double" },
            { 101, "Cast long to long long" },
            { 102, "Cast float to long long" },
            { 103, "Cast float to double" },
            { 104, "Cast long long to long" },
            { 105, "Cast long long to float" },
            { 106, "Cast long long to double" },
            { 107, "Cast double to long" },
            { 108, "Cast double to long long" },
            { 109, "Cast double to float" },
            { 110, "Round (double)" },
            { 111, "Floor (double)" },
            { 112, "Ceil (double)" }
        };

        /// <summary>
        /// Returns the description for idx. For an index missing from the table it returns text
        /// such as Unresolved ('6') for idx 6, so callers never need to check for null or catch an
        /// exception.
        /// </summary>
        public static string TryGetDescription(int idx)
        {
            // TryGetValue does a single lookup and reports a missing key instead of throwing as
            // the indexer would. Zero and negative indexes also take this branch, since the table
            // has no such keys.
            if (!_IdxToDescription.TryGetValue(idx, out var value))
                return string.Format($"Unresolved ('{idx}')");

            return value;
        }
    }
}
