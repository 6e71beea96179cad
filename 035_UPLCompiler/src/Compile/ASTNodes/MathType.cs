/*
 * Maps each math, bitwise, logical, pointer, cast and rounding operation to an opcode per number
 * type and renders the chosen one as an "AMath[n]" instruction line. Each shared static instance
 * holds up to four opcodes, one for each NumberType, and a null slot means the operation does not
 * exist for that type. GetMath picks the slot that matches the operand type and throws a
 * CompilerException with the source line when the slot is empty. LossyCast is a separate flag, set
 * to true only on the cast instances built with it.
 */
using QualaTix;
using System;
using Antlr4.Runtime;

namespace UPLCompiler.Compile.ASTNodes
{
    internal class MathType
    {
        /// <summary>
        /// Used only to name the operation in the unsupported-type error message.
        /// </summary>
        private readonly string _MName;
        /// <summary>
        /// Opcode used when the operand is long; null makes GetMath throw for long.
        /// </summary>
        private readonly int? _MLong;
        private readonly int? _MFloat;
        private readonly int? _MLongLong;
        private readonly int? _MDouble;

        /// <summary>
        /// True only for CastLtoF, CastFtoL, CastFtoLL, CastLLtoL, CastLLtoF, CastDtoL, CastDtoLL
        /// and CastDtoF, and false for every other instance.
        /// </summary>
        public bool LossyCast { get; }

        public MathType(string name, int? mLong, int? mFloat, int? mLongLong, int? mDouble, bool lossyCast = false)
        {
            _MName = name;
            _MLong = mLong;
            _MFloat = mFloat;
            _MLongLong = mLongLong;
            _MDouble = mDouble;
            LossyCast = lossyCast;
        }

        /// <summary>
        /// Selects the opcode for the given type, for example Add with Float reads 32 and returns
        /// "AMath[32]". Sin with Long finds a null slot and throws, and the error names "Sin" and
        /// "long" and uses the context's start line.
        /// </summary>
        public string GetMath(NumberType type, ParserRuleContext context)
        {
            int op;
            switch (type)
            {
                case NumberType.Long:
                    if(!_MLong.HasValue)
                    {
                        throw new CompilerException(context.start.Line, Local.Format(Local.FunctionNotSupportedError, _MName, "long"));
                    }
                    op = _MLong.Value;
                    break;
                case NumberType.Float:
                    if (!_MFloat.HasValue)
                    {
                        throw new CompilerException(context.start.Line, Local.Format(Local.FunctionNotSupportedError, _MName, "float"));
                    }
                    op = _MFloat.Value;
                    break;
                case NumberType.LongLong:
                    if (!_MLongLong.HasValue)
                    {
                        throw new CompilerException(context.start.Line, Local.Format(Local.FunctionNotSupportedError, _MName, "longlong"));
                    }
                    op = _MLongLong.Value;
                    break;
                case NumberType.Double:
                    if (!_MDouble.HasValue)
                    {
                        throw new CompilerException(context.start.Line, Local.Format(Local.FunctionNotSupportedError, _MName, "double"));
                    }
                    op = _MDouble.Value;
                    break;
                // Reached only for a NumberType value outside the four declared members.
                default:
                    throw new CompilerException(context.start.Line, NumberTypes.InvalidNumType(type));
            }

            return $"AMath[{op}]";
        }

        /// <summary>
        /// The constructor argument order is long, float, long long, double, so each row gives the
        /// opcode for each type in that order.
        /// </summary>
        public static MathType Add { get; } = new MathType("Add", 1, 32, 59, 78);
        public static MathType Sub { get; } = new MathType("Sub", 2, 33, 60, 79);
        public static MathType Mul { get; } = new MathType("Mul", 3, 34, 61, 80);
        public static MathType Div { get; } = new MathType("Div", 4, 35, 62, 81);
        public static MathType Negate { get; } = new MathType("Negate", 5, 36, 63, 82);
        public static MathType Mod { get; } = new MathType("Mod", 7, 38, 64, 84);
        public static MathType Power { get; } = new MathType("Power", 8, 39, 65, 85);
        public static MathType Sqrt { get; } = new MathType("Sqrt", 9, 40, 66, 86);
        /// <summary>
        /// Trigonometric, logarithmic and exponential entries fill only the float and double slots,
        /// so integer operands fail in GetMath.
        /// </summary>
        public static MathType Sin { get; } = new MathType("Sin", null, 41, null, 87);
        public static MathType Cos { get; } = new MathType("Cos", null, 42, null, 88);
        public static MathType Tan { get; } = new MathType("Tan", null, 43, null, 89);
        public static MathType Cotan { get; } = new MathType("Cotan", null, 44, null, 90);
        public static MathType Asin { get; } = new MathType("Asin", null, 45, null, 91);
        public static MathType Acos { get; } = new MathType("Acos", null, 46, null, 92);
        public static MathType Atan { get; } = new MathType("Atan", null, 47, null, 93);
        public static MathType BitInv { get; } = new MathType("Invert", 17, 37, 67, 83);
        /// <summary>
        /// Bitwise, shift and logic entries fill only the long and long long slots, so floating
        /// operands fail in GetMath.
        /// </summary>
        public static MathType BitAnd { get; } = new MathType("BitAnd", 18, null, 68, null);
        public static MathType BitOr { get; } = new MathType("BitOr", 19, null, 69, null);
        public static MathType BitXor { get; } = new MathType("BitXor", 20, null, 70, null);
        public static MathType ShiftL { get; } = new MathType("ShiftL", 21, null, 71, null);
        public static MathType ShiftR { get; } = new MathType("ShiftR", 22, null, 72, null);
        public static MathType Abs { get; } = new MathType("Abs", 23, 48, 73, 94);
        public static MathType Log { get; } = new MathType("Log", null, 49, null, 95);
        public static MathType Log10 { get; } = new MathType("Log10", null, 50, null, 96);
        public static MathType Exp { get; } = new MathType("Exp", null, 51, null, 97);
        public static MathType Atan2 { get; } = new MathType("Atan2", null, 52, null, 98);
        public static MathType LogicAnd { get; } = new MathType("LogicAnd", 28, null, 74, null);
        public static MathType LogicOr { get; } = new MathType("LogicOr", 29, null, 75, null);
        public static MathType LogicNot { get; } = new MathType("LogicNot", 30, null, 76, null);
        /// <summary>
        /// Each pointer entry fills exactly one slot, so it is valid only for the type that it
        /// names.
        /// </summary>
        public static MathType LPointer { get; } = new MathType("long ptr", 31, null, null, null);
        public static MathType FPointer { get; } = new MathType("float ptr", null, 53, null, null);
        public static MathType LLPointer { get; } = new MathType("long long ptr", null, null, 77, null);
        public static MathType DPointer { get; } = new MathType("double ptr", null, null, null, 99);
        /// <summary>
        /// Each cast fills only the slot of its source type, so GetMath must be called with the
        /// type being converted from. For example, CastFtoD with Float gives "AMath[103]".
        /// </summary>
        public static MathType CastLtoF { get; } = new MathType("CastLtoF", 54, null, null, null, true);
        public static MathType CastLtoD { get; } = new MathType("CastLtoD", 100, null, null, null);
        public static MathType CastLtoLL { get; } = new MathType("CastLtoLL", 101, null, null, null);
        public static MathType CastFtoL { get; } = new MathType("CastFtoL", null, 55, null, null, true);
        public static MathType CastFtoLL { get; } = new MathType("CastFtoLL", null, 102, null, null, true);
        public static MathType CastFtoD { get; } = new MathType("CastFtoD", null, 103, null, null);
        public static MathType CastLLtoL { get; } = new MathType("CastLLtoL", null, null, 104, null, true);
        public static MathType CastLLtoF { get; } = new MathType("CastLLtoF", null, null, 105, null, true);
        public static MathType CastLLtoD { get; } = new MathType("CastLLtoD", null, null, 106, null);
        public static MathType CastDtoL { get; } = new MathType("CastDtoL", null, null, null, 107, true);
        public static MathType CastDtoLL { get; } = new MathType("CastDtoLL", null, null, null, 108, true);
        public static MathType CastDtoF { get; } = new MathType("CastDtoF", null, null, null, 109, true);
        /// <summary>
        /// Rounding entries exist only for float and double.
        /// </summary>
        public static MathType Round { get; } = new MathType("Round", null, 56, null, 110);
        public static MathType Floor { get; } = new MathType("Floor", null, 57, null, 111);
        public static MathType Ceil { get; } = new MathType("Ceil", null, 58, null, 112);
    }
}
