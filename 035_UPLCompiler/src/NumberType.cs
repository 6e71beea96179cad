/*
 * Numeric types that choose math opcodes, constant pushes and compare offsets.
 */
namespace UPLCompiler
{
    internal enum NumberType
    {
        Long,
        Float,
        LongLong,
        Double
    }
}
