/*
 * Axis letters and indexes: axis 0 is 'A', 1 is 'B' and so on.
 */
namespace SyvaZo.Services
{
    public static class SyvaZoAxisHelper
    {
        public static char ToAxis(this int axisIdx) => (char)('A' + axisIdx);
        public static string ToAxisStr(this int axisIdx) => ToAxis(axisIdx).ToString();
        /// <summary>-1 for a null or empty axis.</summary>
        public static int ToAxisIdx(this string axis) => string.IsNullOrEmpty(axis) ? -1 : ToAxisIdx(axis[0]);
        public static int ToAxisIdx(this char axis) => char.ToUpperInvariant(axis) - 'A';
        public static char ToAxisChar(this string axis) => char.ToUpperInvariant(axis[0]);
    }
}
