/*
 * Parses and formats the numbers shown in the suite's text boxes and labels. Display strings use
 * the invariant culture with ',' as the thousands separator, so "1,234" and "1234" both read as
 * 1234. Also maps axis indices to letters (0 is 'A') and reinterprets the raw bits of controller
 * words as floating-point values.
 */
using System;
using System.Globalization;

namespace PCSuiteCommons
{
    public static class NumbersHelper
    {
        private static readonly CultureInfo _Inv = CultureInfo.InvariantCulture;

        private static string CleanDisplay(string text) => text?.Replace(",", "").Trim();

        public static bool TryParseDisplayInt(this string text, out int value) =>
            int.TryParse(CleanDisplay(text), NumberStyles.AllowLeadingSign, _Inv, out value);

        public static bool TryParseDisplayLong(this string text, out long value) =>
            long.TryParse(CleanDisplay(text), NumberStyles.AllowLeadingSign, _Inv, out value);

        public static bool TryParseDisplayDouble(this string text, out double value) =>
            double.TryParse(CleanDisplay(text), NumberStyles.Float, _Inv, out value);

        public static string ToDisplayIntStr(this int value) => value.ToString("#,0", _Inv);

        public static string ToDisplayLongStr(this long value) => value.ToString("#,0", _Inv);

        /// <summary>
        /// Format with thousands separators and exactly decPlaces decimals, e.g. 2 gives "#,0.00".
        /// </summary>
        public static string GetDoubleFormat(int decPlaces) =>
            decPlaces > 0 ? "#,0." + new string('0', decPlaces) : "#,0";

        public static string ToDisplayDoubleStr(double value, string format) => value.ToString(format, _Inv);

        /// <summary>
        /// Six significant digits, no thousands separators, so the text also reads as a C literal.
        /// </summary>
        public static string ToHumanDisplay(this double value) => ToHuman(value, 6, false);

        public static string ToHumanDisplay_3(this double value) => ToHuman(value, 3, true);

        public static string ToHumanDisplay_4(this double value) => ToHuman(value, 4, true);

        public static string ToHumanDisplay_4_NC(this double value) => ToHuman(value, 4, false);

        public static string ToHumanDisplay_5(this double value) => ToHuman(value, 5, true);

        /// <summary>
        /// Rounds to the given number of significant digits and drops trailing zeros; magnitudes
        /// from 1e9 up or below 1e-4 switch to exponent notation.
        /// </summary>
        private static string ToHuman(double value, int digits, bool thousands)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                return value.ToString(_Inv);

            double abs = Math.Abs(value);
            if (abs != 0.0d && (abs >= 1e9 || abs < 1e-4))
                return value.ToString("0." + new string('#', digits - 1) + "E+0", _Inv);

            // Digits before the first significant one count too, so 0.125 at 3 digits keeps 3 decimals.
            int intDigits = abs == 0.0d ? digits : (int)Math.Floor(Math.Log10(abs)) + 1;
            int decimals = Math.Max(0, digits - intDigits);
            string format = (thousands ? "#,0" : "0") + (decimals > 0 ? "." + new string('#', decimals) : "");
            string res = value.ToString(format, _Inv);
            return res == "-0" ? "0" : res;
        }

        public static char ToAxis(int axisIdx) => (char)('A' + axisIdx);

        public static string ToAxisStr(int axisIdx) => ToAxis(axisIdx).ToString();

        public static int ToAxisIdx(char axis) => char.ToUpperInvariant(axis) - 'A';

        public static int ToAxisIdx(string axis) => ToAxisIdx(axis[0]);

        /// <summary>
        /// Reads the 32 bits of an int as an IEEE single, as the controller sends floats.
        /// </summary>
        public static float IntToFloat(int bits) => BitConverter.Int32BitsToSingle(bits);

        public static double LongToDouble(long bits) => BitConverter.Int64BitsToDouble(bits);
    }
}
