/*
 * Central table of per-type knowledge for the four numeric types Long, Float, LongLong and Double.
 * It maps each type to the controller command or directive names the code generator emits, turns
 * typed and untyped numeric literals into a type and a value text, and decides whether and how one
 * type is converted to another. The name-mapping methods all share one shape: a switch over the
 * type that throws a CompilerException with line -1 for any other enum value. Literal typing goes
 * through ResolveType. The cast path runs CastTo to pick a conversion, then checks it with
 * ValidateCastAllowed against the UplRunner implicit-cast flags, and only then builds a MathLine.
 * The only state touched is the lossy-cast counter on UplRunner.
 */
using System;
using SyvaZo.Services;
using QualaTix;
using UPLCompiler.Compile.ASTNodes;
using UPLCompiler.Compile.ASTNodes.TerminalNodes;
using UPLCompiler.Compile.Grammar;

namespace UPLCompiler
{
    internal static class NumberTypes
    {
        /// <summary>
        /// Short type tags used in source text. FuncArgTag writes them and ResolveType maps them
        /// back, so a tag written out by FuncArg.GetDeclarationString reads back as the same type.
        /// </summary>
        public const string L = "l";
        public const string F = "f";
        public const string LL = "ll";
        public const string D = "d";
        /// <summary>
        /// Colon that follows a type tag in source text, as in the "tag:name" form FuncArg parses;
        /// ResolveType trims trailing colons before it matches a tag.
        /// </summary>
        public const string S = ":";

        #region Constants

        /// <summary>
        /// Extension method giving the lowercase type keyword; ResolveNumeric and
        /// ValidateCastAllowed use it to name types in error messages.
        /// </summary>
        public static string Str(this NumberType type)
        {
            switch (type)
            {
                case NumberType.Double:
                    return "double";
                case NumberType.LongLong:
                    return "longlong";
                case NumberType.Float:
                    return "float";
                case NumberType.Long:
                    return "long";
                default:
                    throw new CompilerException(-1, InvalidNumType(type));
            }
        }

        /// <summary>
        /// Each of these mappings gives Long the base command name and the other types a suffixed
        /// one, e.g. ProgPushArg(Float) yields "ProgPushArgF". An enum value outside the four cases
        /// throws with line -1 because no source line is known at this point.
        /// </summary>
        public static string ProgPushArg(NumberType type)
        {
            switch (type)
            {
                case NumberType.Double:
                    return "ProgPushArgD";
                case NumberType.LongLong:
                    return "ProgPushArgLL";
                case NumberType.Float:
                    return "ProgPushArgF";
                case NumberType.Long:
                    return "ProgPushArg";
                default:
                    throw new CompilerException(-1, InvalidNumType(type));
            }
        }

        public static string ProgArgThis(NumberType type)
        {
            switch (type)
            {
                case NumberType.Double:
                    return "ProgArgThisD";
                case NumberType.LongLong:
                    return "ProgArgThisLL";
                case NumberType.Float:
                    return "ProgArgThisF";
                case NumberType.Long:
                    return "ProgArgThis";
                default:
                    throw new CompilerException(-1, InvalidNumType(type));
            }
        }

        public static string ProgArg(NumberType type)
        {
            switch (type)
            {
                case NumberType.Double:
                    return "ProgArgD";
                case NumberType.LongLong:
                    return "ProgArgLL";
                case NumberType.Float:
                    return "ProgArgF";
                case NumberType.Long:
                    return "ProgArg";
                default:
                    throw new CompilerException(-1, InvalidNumType(type));
            }
        }

        public static string PushConstant(NumberType type)
        {
            switch (type)
            {
                case NumberType.Double:
                    return "PushConstantD";
                case NumberType.LongLong:
                    return "PushConstantLL";
                case NumberType.Float:
                    return "PushConstantF";
                case NumberType.Long:
                    return "PushConstant";
                default:
                    throw new CompilerException(-1, InvalidNumType(type));
            }
        }

        /// <summary>
        /// Directive prefix for a variable declaration; the Long form ends in a space instead of a
        /// colon and type suffix.
        /// </summary>
        public static string DefineVar(NumberType type)
        {
            switch (type)
            {
                case NumberType.Double:
                    return "#definevar:d";
                case NumberType.LongLong:
                    return "#definevar:l";
                case NumberType.Float:
                    return "#definevar:f";
                case NumberType.Long:
                    return "#definevar ";
                default:
                    throw new CompilerException(-1, InvalidNumType(type));
            }
        }

        public static string GlobalVar(NumberType type)
        {
            switch (type)
            {
                case NumberType.Double:
                    return "#globalvar:d";
                case NumberType.LongLong:
                    return "#globalvar:l";
                case NumberType.Float:
                    return "#globalvar:f";
                case NumberType.Long:
                    return "#globalvar ";
                default:
                    throw new CompilerException(-1, InvalidNumType(type));
            }
        }

        public static string GenData(NumberType type)
        {
            switch (type)
            {
                case NumberType.Double:
                    return "GenDataD";
                case NumberType.LongLong:
                    return "GenDataLL";
                case NumberType.Float:
                    return "GenDataF";
                case NumberType.Long:
                    return "GenData";
                default:
                    throw new CompilerException(-1, InvalidNumType(type));
            }
        }

        public static string UserParam(NumberType type)
        {
            switch (type)
            {
                case NumberType.Double:
                    return "UserParamD";
                case NumberType.LongLong:
                    return "UserParamLL";
                case NumberType.Float:
                    return "UserParamF";
                case NumberType.Long:
                    return "UserParam";
                default:
                    throw new CompilerException(-1, InvalidNumType(type));
            }
        }

        /// <summary>
        /// Inverse of the tag switch in ResolveType, used when a typed function argument is written
        /// back out as "tag:name".
        /// </summary>
        public static string FuncArgTag(NumberType type)
        {
            switch (type)
            {
                case NumberType.Double:
                    return NumberTypes.D;
                case NumberType.LongLong:
                    return NumberTypes.LL;
                case NumberType.Float:
                    return NumberTypes.F;
                case NumberType.Long:
                    return NumberTypes.L;
                default:
                    throw new CompilerException(-1, InvalidNumType(type));
            }
        }

        public static MathType MathByType(NumberType type)
        {
            switch (type)
            {
                case NumberType.Double:
                    return MathType.DPointer;
                case NumberType.LongLong:
                    return MathType.LLPointer;
                case NumberType.Float:
                    return MathType.FPointer;
                case NumberType.Long:
                    return MathType.LPointer;
                default:
                    throw new CompilerException(-1, InvalidNumType(type));
            }
        }

        /// <summary>
        /// Builds only the message text, e.g. "invalid NumberType=5" for an undefined enum value;
        /// callers wrap it in a CompilerException.
        /// </summary>
        public static string InvalidNumType(NumberType type)
        {
            return "invalid " + "NumberType" + "=" + type;
        }

        #endregion Constants

        #region Helpers

        /// <summary>
        /// True for the two types that take 64 bits, LongLong and Double.
        /// </summary>
        public static bool Is64_bit(NumberType type)
        {
            return type == NumberType.LongLong || type == NumberType.Double;
        }

        /// <summary>
        /// Literal text for one in the given type: "1.0" for Float and Double and "1" for the
        /// integer types, which fits the decimal-point rule that ResolveNumeric enforces.
        /// </summary>
        public static string Unit(NumberType type)
        {
            return NumByType(1, type);
        }

        public static string Zero(NumberType type)
        {
            return NumByType(0, type);
        }

        /// <summary>
        /// Reads the type from controller message metadata by checking the flags in the order int,
        /// float, long, double and taking the first one set. A null argument yields Long, and data
        /// with none of the flags set throws with its mnemonic and parameter type.
        /// </summary>
        public static NumberType MsgDataType(MessageData d)
        {
            if (d != null)
                if (d.IsInt)
                    return NumberType.Long;
                else if (d.IsFloat)
                    return NumberType.Float;
                else if (d.IsLong)
                    return NumberType.LongLong;
                else if (d.IsDouble)
                    return NumberType.Double;
                else
                    throw new CompilerException(-1, Local.Format(Local.NumberTypes_UnresolvedParamType, d.Mnemonic, d.ParamType));
            return NumberType.Long;
        }

        #endregion Helpers

        #region Resolution

        /// <summary>
        /// Float and Double literals get a ".0" suffix so they carry the decimal point their types
        /// require, e.g. NumByType(3, Double) gives "3.0" and NumByType(3, LongLong) gives "3".
        /// </summary>
        public static string NumByType(int num, NumberType type)
        {
            switch (type)
            {
                case NumberType.Float:
                case NumberType.Double:
                    return num + ".0";
                default:
                    return num.ToString();
            }
        }

        /// <summary>
        /// Accepts either a controller message mnemonic or one of the short tags. Trailing colons
        /// are trimmed first, so "f:" and "f" both give Float. When SyvaZoHelper returns message
        /// data for the text, that data's type is used ahead of the tag table. Any text that
        /// matches neither gives null, which callers turn into an UnresolvedType error.
        /// </summary>
        public static NumberType? ResolveType(string type)
        {
            type = type.TrimEnd(':');
            var md = SyvaZoHelper.GetMessageData(type);
            if (md != null)
                return MsgDataType(md);
            switch (type)
            {
                case NumberTypes.L:
                    return NumberType.Long;
                case NumberTypes.F:
                    return NumberType.Float;
                case NumberTypes.LL:
                    return NumberType.LongLong;
                case NumberTypes.D:
                    return NumberType.Double;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Turns a numeric grammar node into a type and the literal text, with a leading minus when
        /// the SUB token is present. A decimal point marks the value as floating. With no TYPE
        /// token, "2.5" becomes Float and "7" becomes Long. With an explicit type the point must
        /// agree: a Long or LongLong tag on "2.5" and a Float or Double tag on "7" both throw at
        /// the literal's line.
        /// </summary>
        public static void ResolveNumeric(CynevexGrammarParser.NumericContext numeric, out NumberType type, out string valStr)
        {
            var type_tn = numeric.TYPE();
            var num_tn = (numeric.INT() ?? numeric.FLOAT());
            var sub_tn = numeric.SUB();
            valStr = (sub_tn != null ? "-" : "") + num_tn.GetText();
            bool isFloat = valStr.Contains(".");
            if (type_tn != null)
            {
                // Explicit type decl
                var typeStr = type_tn.GetText();
                var nType = ResolveType(typeStr);
                if (nType == null)
                    throw new CompilerException(numeric.start.Line, Local.Format(Local.UnresolvedType, typeStr));
                type = nType.Value;
                if (isFloat && (type == NumberType.Long || type == NumberType.LongLong))
                    throw new CompilerException(numeric.start.Line, Local.Format(Local.NumberTypes_InvalidDecimalPointInConstant, type.Str(), valStr));
                if (!isFloat && (type == NumberType.Float || type == NumberType.Double))
                    throw new CompilerException(numeric.start.Line, Local.Format(Local.NumberTypes_InvalidConstantDecimalPointRequired, type.Str(), valStr));
            }
            else
            {
                // Implicit type decl
                type = (isFloat ? NumberType.Float : NumberType.Long);
            }

            // Range check after typing: Float values must fit a float and Long values must fit an
            // int. An untyped 3000000000 therefore resolves to Long and then throws as out of
            // range. LongLong and Double get no bound here beyond what double.Parse accepts.
            double val = double.Parse(valStr);
            if (type == NumberType.Float && (val < float.MinValue || val > float.MaxValue) || type == NumberType.Long && (val < int.MinValue || val > int.MaxValue))
                throw new CompilerException(numeric.start.Line, Local.Format(Local.ValueOutOfRangeError, val));
        }

        #endregion Resolution

        #region Validation

        /// <summary>
        /// Overload for an AST node. The node is first turned into a regular line. When that line
        /// is a pushed constant and the needed cast is not lossy, the constant is retyped in place
        /// and null is returned, so no runtime conversion is emitted. In every other case,
        /// including a lossy cast on a constant, the type-only overload decides.
        /// </summary>
        public static MathLine ValidateTypesGetCastIfNeedAndCan(ASTnode castFromRL, NumberType castTo, Antlr4.Runtime.ParserRuleContext context)
        {
            var literalRL = castFromRL.CastToRegularLine(context.Start.Line);
            var cast = literalRL.Type.CastTo(castTo);
            if (cast?.LossyCast == false && literalRL is PushConstLine) // Post-cast literal
            {
                var literalPCL = (PushConstLine)literalRL;
                // Validation still runs before the retyping, so with implicit casts disabled even
                // a lossless literal conversion is rejected.
                ValidateCastAllowed(cast, literalRL.Type, castTo, context.start.Line);
                literalPCL.UpdateType(castTo);
                return null;
            }

            return ValidateTypesGetCastIfNeedAndCan(literalRL.Type, castTo, context);
        }

        /// <summary>
        /// Returns a MathLine that performs the conversion at the context's line, or null when both
        /// types are equal and no cast is needed; the cast is checked against the implicit-cast
        /// settings before the line is built.
        /// </summary>
        public static MathLine ValidateTypesGetCastIfNeedAndCan(NumberType castFrom, NumberType castTo, Antlr4.Runtime.ParserRuleContext context)
        {
            var cast = castFrom.CastTo(castTo);
            if (cast != null)
            {
                ValidateCastAllowed(cast, castFrom, castTo, context.start.Line);
                return new MathLine(cast.GetMath(castFrom, context), castTo, context.start.Line);
            }
            return null;
        }

        /// <summary>
        /// Applies the UplRunner settings in order. NoImpCast rejects every implicit cast,
        /// AllowImpCast rejects only lossy ones, and AllowImpCastLossy lets lossy casts through
        /// while counting them in NumOfLossyCasts. With none of these set, the cast passes and is
        /// not counted.
        /// </summary>
        public static void ValidateCastAllowed(MathType cast, NumberType castFrom, NumberType castTo, int line)
        {
            if (UplRunner.NoImpCast)
                throw new CompilerException(line, Local.NumberTypes_ImplicitCastingNotAllowed + "\n" + KeywordInfo.CastOrTypeErr);
            if (UplRunner.AllowImpCast && cast.LossyCast)
                throw new CompilerException(line, Local.Format(Local.NumberTypes_LossyImplicitCastNotAllowed, castFrom.Str(), castTo.Str()) + "\n" + KeywordInfo.CastOrTypeErr);
            if (UplRunner.AllowImpCastLossy && cast.LossyCast)
                UplRunner.NumOfLossyCasts++;
        }

        /// <summary>
        /// Extension method returning the MathType that converts castFrom into castTo, or null when
        /// the types are the same. Every pair of distinct types among the four has its own entry,
        /// e.g. Float to Double gives CastFtoD.
        /// </summary>
        public static MathType CastTo(this NumberType castFrom, NumberType castTo)
        {
            if (castFrom == castTo)
                return null; // No cast required
            switch (castFrom)
            {
                case NumberType.Long:
                    switch (castTo)
                    {
                        case NumberType.Float:
                            return MathType.CastLtoF;
                        case NumberType.LongLong:
                            return MathType.CastLtoLL;
                        case NumberType.Double:
                            return MathType.CastLtoD;
                        default:
                            throw new CompilerException(-1, InvalidNumType(castFrom));
                    }
                case NumberType.Float:
                    switch (castTo)
                    {
                        case NumberType.Long:
                            return MathType.CastFtoL;
                        case NumberType.LongLong:
                            return MathType.CastFtoLL;
                        case NumberType.Double:
                            return MathType.CastFtoD;
                        default:
                            throw new CompilerException(-1, InvalidNumType(castFrom));
                    }
                case NumberType.LongLong:
                    switch (castTo)
                    {
                        case NumberType.Long:
                            return MathType.CastLLtoL;
                        case NumberType.Float:
                            return MathType.CastLLtoF;
                        case NumberType.Double:
                            return MathType.CastLLtoD;
                        default:
                            throw new CompilerException(-1, InvalidNumType(castFrom));
                    }
                case NumberType.Double:
                    switch (castTo)
                    {
                        case NumberType.Long:
                            return MathType.CastDtoL;
                        case NumberType.Float:
                            return MathType.CastDtoF;
                        case NumberType.LongLong:
                            return MathType.CastDtoLL;
                        default:
                            throw new CompilerException(-1, InvalidNumType(castFrom));
                    }
                default:
                    throw new CompilerException(-1, InvalidNumType(castFrom));
            }
        }

        #endregion Validation
    }
}
