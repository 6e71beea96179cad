/*
 * Comparison conditions and arithmetic or bitwise operations, each with None = 0 as the unset
 * value.
 */
namespace Charter.Analysis
{
    public enum Conditions
    {
        None = 0,
        GreaterThan,
        GreaterThanOrEqual,
        SmallerThan,
        SmallerThanOrEqual,
        Equal,
    }

    public enum Operations
    {
        None = 0,
        Add,
        Subtract,
        Multiply,
        Divide,
        BitwiseOR,
        BitwiseAND,
        BitwiseXOR,
    }
}
