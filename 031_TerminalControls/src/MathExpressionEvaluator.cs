/*
 * Evaluates a terminal line to a double by rewriting the text in stages. It checks literals, turns
 * ** and % into POW and MOD calls, converts hex and binary literals to decimal, replaces known
 * function calls with their results and substitutes ANS and named constants. Bitwise, logical and
 * some comparison operators are then reduced by splitting at the loosest operator, and the
 * remaining arithmetic goes to DataTable.Compute. Separate text tests sort a line into plain math,
 * a bare parameter name, math around a parameter, or a bracketed index, and helpers pull out or
 * replace those parts. Stages pass invariant-culture strings, marker words carry NaN and
 * infinities, and two static fields hold ANS.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GeneralServices;

namespace TerminalControls
{
    /// <summary>
    /// Evaluates mathematical expressions for the terminal.
    /// All calculations performed in 64-bit double-precision floating point.
    /// Supports standard math functions, constants, and operators.
    /// Example: aspeed/1000, ROUND(agenrpm/8000), SQRT(PI*2), 2^8, 0xFF | 0x0F
    /// Type "MATH?" for full help.
    /// </summary>
    public static class MathExpressionEvaluator
    {
        /// <summary>
        /// Shared by every caller in the process. SetLastAnswer writes it, SubstituteConstants
        /// reads it wherever ANS appears, and GetMathHelpText prints it. It starts at 0, so before
        /// any answer is stored ANS evaluates to 0.
        /// </summary>
        private static double _lastAnswer = 0;
        /// <summary>
        /// Kept apart from _lastAnswer because 0 is also a legitimate stored result, and only this
        /// flag tells the help text whether an answer exists. Once SetLastAnswer has set it,
        /// nothing in this class clears it again.
        /// </summary>
        private static bool _hasLastAnswer = false;

        // Named constants (case-insensitive)
        private static readonly Dictionary<string, double> MathConstants =
            new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase)
            {
                { "PI", Math.PI },
                { "E", Math.E },
                { "TAU", 2 * Math.PI },
                { "SQRT2", Math.Sqrt(2) },
                { "SQRT3", Math.Sqrt(3) },
                { "PHI", (1 + Math.Sqrt(5)) / 2 },
                { "DEG2RAD", Math.PI / 180.0 },
                { "RAD2DEG", 180.0 / Math.PI },
                { "DEGTORAD", Math.PI / 180.0 },
                { "RADTODEG", 180.0 / Math.PI },
            };
        
        // Maps function names to (minArgs, maxArgs, implementation) tuple
        private static readonly Dictionary<string, (int minArgs, int maxArgs, Func<double[], double> impl)> MathFunctionsWithArgCount = 
            new Dictionary<string, (int, int, Func<double[], double>)>(StringComparer.OrdinalIgnoreCase)
            {
                // Basic math
                { "SQRT", (1, 1, args => Math.Sqrt(args[0])) },
                { "ABS", (1, 1, args => Math.Abs(args[0])) },
                { "POW", (2, 2, args => Math.Pow(args[0], args[1])) },
                
                // Trigonometric (radians)
                { "SIN", (1, 1, args => Math.Sin(args[0])) },
                { "COS", (1, 1, args => Math.Cos(args[0])) },
                { "TAN", (1, 1, args => Math.Tan(args[0])) },
                { "ASIN", (1, 1, args => Math.Asin(args[0])) },
                { "ACOS", (1, 1, args => Math.Acos(args[0])) },
                { "ATAN", (1, 1, args => Math.Atan(args[0])) },
                { "ATAN2", (2, 2, args => Math.Atan2(args[0], args[1])) },
                
                // Trigonometric (degrees)
                { "SIND", (1, 1, args => Math.Sin(args[0] * Math.PI / 180.0)) },
                { "COSD", (1, 1, args => Math.Cos(args[0] * Math.PI / 180.0)) },
                { "TAND", (1, 1, args => Math.Tan(args[0] * Math.PI / 180.0)) },
                { "ASIND", (1, 1, args => Math.Asin(args[0]) * 180.0 / Math.PI) },
                { "ACOSD", (1, 1, args => Math.Acos(args[0]) * 180.0 / Math.PI) },
                { "ATAND", (1, 1, args => Math.Atan(args[0]) * 180.0 / Math.PI) },
                { "ATAN2D", (2, 2, args => Math.Atan2(args[0], args[1]) * 180.0 / Math.PI) },
                
                // Hyperbolic
                { "SINH", (1, 1, args => Math.Sinh(args[0])) },
                { "COSH", (1, 1, args => Math.Cosh(args[0])) },
                { "TANH", (1, 1, args => Math.Tanh(args[0])) },
                
                // Degree/Radian conversion
                { "DEG2RAD", (1, 1, args => args[0] * Math.PI / 180.0) },
                { "RAD2DEG", (1, 1, args => args[0] * 180.0 / Math.PI) },
                { "DEGTORAD", (1, 1, args => args[0] * Math.PI / 180.0) }, // Alias
                { "RADTODEG", (1, 1, args => args[0] * 180.0 / Math.PI) }, // Alias
                
                // Logarithmic
                { "LOG", (1, 2, args => args.Length > 1 ? Math.Log(args[0], args[1]) : Math.Log(args[0])) }, // LOG(x) or LOG(x, base)
                { "LOG10", (1, 1, args => Math.Log10(args[0])) }, // Base-10 log
                { "LOG2", (1, 1, args => Math.Log(args[0], 2)) }, // Base-2 log
                { "LN", (1, 1, args => Math.Log(args[0])) }, // Natural log
                { "EXP", (1, 1, args => Math.Exp(args[0])) }, // e^x
                
                // Min/Max
                { "MIN", (1, int.MaxValue, args => args.Min()) }, // Variable args: MIN(a), MIN(a,b), MIN(a,b,c,...)
                { "MAX", (1, int.MaxValue, args => args.Max()) },
                
                // Rounding
                { "ROUND", (1, 2, args => args.Length > 1 ? Math.Round(args[0], (int)args[1]) : Math.Round(args[0])) },
                { "FLOOR", (1, 1, args => Math.Floor(args[0])) },
                { "CEIL", (1, 1, args => Math.Ceiling(args[0])) },
                { "CEILING", (1, 1, args => Math.Ceiling(args[0])) }, // Alias for CEIL
                { "TRUNCATE", (1, 1, args => Math.Truncate(args[0])) },
                { "TRUNC", (1, 1, args => Math.Truncate(args[0])) }, // Alias
                
                // Other
                { "SIGN", (1, 1, args => Math.Sign(args[0])) },
                { "MOD", (2, 2, args => args[1] == 0 ? double.NaN : args[0] % args[1]) }, // MOD(a,b) = a % b
            };
        
        // Function name to implementation (filled from MathFunctionsWithArgCount)
        private static readonly Dictionary<string, Func<double[], double>> MathFunctions = 
            new Dictionary<string, Func<double[], double>>(StringComparer.OrdinalIgnoreCase);
        
        // Function name to description for help
        private static readonly Dictionary<string, string> FunctionDescriptions = 
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "SQRT", "SQRT(x) - Square root" },
                { "ABS", "ABS(x) - Absolute value" },
                { "POW", "POW(base, exp) - Power: base^exp" },
                { "SIN", "SIN(x) - Sine (radians)" },
                { "COS", "COS(x) - Cosine (radians)" },
                { "TAN", "TAN(x) - Tangent (radians)" },
                { "ASIN", "ASIN(x) - Arc sine -> radians" },
                { "ACOS", "ACOS(x) - Arc cosine -> radians" },
                { "ATAN", "ATAN(x) - Arc tangent -> radians" },
                { "ATAN2", "ATAN2(y, x) - Arc tangent of y/x -> radians" },
                { "SIND", "SIND(deg) - Sine (degrees)" },
                { "COSD", "COSD(deg) - Cosine (degrees)" },
                { "TAND", "TAND(deg) - Tangent (degrees)" },
                { "ASIND", "ASIND(x) - Arc sine -> degrees" },
                { "ACOSD", "ACOSD(x) - Arc cosine -> degrees" },
                { "ATAND", "ATAND(x) - Arc tangent -> degrees" },
                { "ATAN2D", "ATAN2D(y, x) - Arc tangent of y/x -> degrees" },
                { "SINH", "SINH(x) - Hyperbolic sine" },
                { "COSH", "COSH(x) - Hyperbolic cosine" },
                { "TANH", "TANH(x) - Hyperbolic tangent" },
                { "DEG2RAD", "DEG2RAD(deg) - Degrees to radians" },
                { "RAD2DEG", "RAD2DEG(rad) - Radians to degrees" },
                { "DEGTORAD", "DEGTORAD(deg) - Degrees to radians (alias)" },
                { "RADTODEG", "RADTODEG(rad) - Radians to degrees (alias)" },
                { "LOG", "LOG(x) or LOG(x, base) - Logarithm" },
                { "LOG10", "LOG10(x) - Base-10 logarithm" },
                { "LOG2", "LOG2(x) - Base-2 logarithm" },
                { "LN", "LN(x) - Natural logarithm" },
                { "EXP", "EXP(x) - e^x" },
                { "MIN", "MIN(a, b, ...) - Minimum of values" },
                { "MAX", "MAX(a, b, ...) - Maximum of values" },
                { "ROUND", "ROUND(x) or ROUND(x, decimals) - Round" },
                { "FLOOR", "FLOOR(x) - Round down" },
                { "CEIL", "CEIL(x) - Round up" },
                { "CEILING", "CEILING(x) - Round up (alias)" },
                { "TRUNCATE", "TRUNCATE(x) - Truncate decimal part" },
                { "TRUNC", "TRUNC(x) - Truncate (alias)" },
                { "SIGN", "SIGN(x) - Sign: -1, 0, or 1" },
                { "MOD", "MOD(a, b) - Modulo: a % b" }
            };

        // Regex for expressions made only of numbers, hex/binary digits and operators
        private static readonly Regex PureNumericExpressionPattern = new Regex(
            @"^[\d\s\+\-\*/\(\)\.eExXaAbBcCdDfF\|&\^~!%<>=]+$",
            RegexOptions.Compiled);

        // Regex for parameter references (e.g., aspeed, agenrpm, temp[5])
        private static readonly Regex ParameterReferencePattern = new Regex(
            @"(?<param>[A-Za-z][A-Za-z0-9]*(?:\[\d+\])?)",
            RegexOptions.Compiled);

        /// <summary>
        /// Runs before any member is used, and by then every static field initializer has already
        /// run, including SimpleParameterNeedingQueryPattern declared further down. It copies each
        /// implementation into MathFunctions, so the two dictionaries hold exactly the same names
        /// and name tests such as ContainsFunctionCall agree with the arity table used by
        /// EvaluateFunctions.
        /// </summary>
        static MathExpressionEvaluator()
        {
            foreach (KeyValuePair<string, (int minArgs, int maxArgs, Func<double[], double> impl)> entry in MathFunctionsWithArgCount)
            {
                // Uses indexer assignment rather than Add, so a repeated key would overwrite
                // instead of throwing; the source dictionary cannot hold duplicate keys in any
                // case.
                MathFunctions[entry.Key] = entry.Value.impl;
            }
        }

        /// <summary>
        /// Checks if the input contains math operators outside of brackets.
        /// Used to distinguish "param/1000" (math with param) from "param[1/A]" (query).
        /// </summary>
        public static bool ContainsMathOperators(string input)
        {
            // Makes one left-to-right pass and returns true at the first operator found outside
            // square brackets, so 'param[1/A]' gives false while 'param/1000' gives true.
            // Parentheses are consumed by their own branches, but the characters between them are
            // still examined, so 'f(1+2)' counts. Null, empty and whitespace-only input never
            // count.
            if (string.IsNullOrWhiteSpace(input))
                return false;

            // Track bracket depth - operators inside brackets are query index expressions
            int bracketDepth = 0;
            int parenDepth = 0;

            for (int i = 0; i < input.Length; i++)
            {
                char c = input[i];

                // The bracket and parenthesis characters take the first four branches, so they are
                // never tested as operators themselves. An unmatched ']' drives bracketDepth
                // negative, and after that no further character is examined as an operator.
                if (c == '[') bracketDepth++;
                else if (c == ']') bracketDepth--;
                else if (c == '(') parenDepth++;
                else if (c == ')') parenDepth--;
                else if (bracketDepth == 0)
                {
                    // Only check for operators outside brackets
                    // Single char operators
                    if (c == '+' || c == '*' || c == '/' || c == '^' || c == '|' || c == '&' || c == '%')
                        return true;

                    // Check for '-' but NOT as part of a number like -123 at the start
                    // or in a pattern like -0)&0x... (low byte mask with negative)
                    // Only count '-' as an operator if preceded by a letter, digit without space, or closing paren
                    if (c == '-' && i > 0)
                    {
                        // A minus counts only when the character right before it is a letter,
                        // digit, ')' or ']'. So 'a-1' and '(x)-2' give true, a leading '-5' is
                        // passed over by the i > 0 test, and in '5 - 3' the minus is not counted
                        // here because a space precedes it.
                        char prev = input[i - 1];
                        // If preceded by a letter, digit, or closing paren/bracket, it's an operator
                        if (char.IsLetterOrDigit(prev) || prev == ')' || prev == ']')
                            return true;
                    }

                    // Check for << or >> before single '<' or '>' to avoid treating them as comparison operators
                    // This is critical for WRITE commands like: <<32|0xI + 0xIJ + 0xK(6+I)<<8 + 0xJ
                    if (c == '<' && i < input.Length - 1 && input[i + 1] == '<')
                        return true;  // Shift left operator
                    // Together with the standalone tests below, any '<' or '>' outside brackets
                    // returns true. A doubled one counts as a shift, and a single one counts as a
                    // comparison, including the first character of '<=' or '>='.
                    if (c == '>' && i < input.Length - 1 && input[i + 1] == '>')
                        return true;  // Shift right operator

                    // Also check for standalone < or > that are NOT part of << or >>
                    // If we get past the << and >> checks above, we're on a standalone < or >
                    // Check: is the next char NOT '<' (i.e., not start of <<)
                    if (c == '<' && (i >= input.Length - 1 || input[i + 1] != '<'))
                        return true;  // Standalone < operator
                    if (c == '>' && (i >= input.Length - 1 || input[i + 1] != '>'))
                        return true;  // Standalone > operator

                    // Two-char operators (check if not the start of <<, >>, <=, >=, ==, !=)
                    if (c == '=' && i < input.Length - 1 && input[i + 1] == '=')
                        return true;  // Equality operator
                    // '!' returns true whether or not '=' follows, so both '!=' and a logical NOT
                    // such as '!0' count. A single '=' never counts here; only '==' does.
                    if (c == '!' && i < input.Length - 1 && input[i + 1] == '=')
                        return true;  // Not equal operator
                    if (c == '!' && (i >= input.Length - 1 || input[i + 1] != '='))
                        return true;  // Logical NOT operator
                    
                    // '~' counts anywhere outside brackets, including the first position, so '~5'
                    // is treated as math even though it has no binary operator.
                    if (c == '~')
                        return true;  // Bitwise NOT operator
                }
                // If inside brackets (bracketDepth > 0), ignore operators - they're query index expressions
            }

            // Reached only when every character outside brackets was an operand, a space, a
            // parenthesis or an uncounted minus, as in 'aspeed', 'temp[1+2]' or '-12'.
            return false;
        }

        /// <summary>
        /// Checks if the expression contains function calls (identifier followed by parentheses).
        /// Example: rpm(1) or SUM(agendata[1-10])
        /// </summary>
        public static bool ContainsFunctionCall(string expression)
        {
            // Looks for an identifier that is a key of the function table and is followed, after
            // optional whitespace, by '('. Identifiers not in the table never count, so a
            // parameter or an unknown name followed by parentheses gives false, while 'SQRT(2)'
            // gives true. The dictionary comparer makes the lookup case-insensitive.
            if (string.IsNullOrWhiteSpace(expression))
                return false;

            for (int i = 0; i < expression.Length; i++)
            {
                if (char.IsLetter(expression[i]))
                {
                    int start = i;
                    // Consumes the whole letter-and-digit run, so 'LOG10(' is tested as 'LOG10'
                    // and not as 'LOG'. The outer for loop then advances i once more, past the
                    // character where the scan stopped.
                    while (i < expression.Length && char.IsLetterOrDigit(expression[i]))
                        i++;
                    string identifier = expression.Substring(start, i - start);
                    
                    // Skip whitespace
                    while (i < expression.Length && char.IsWhiteSpace(expression[i]))
                        i++;
                    
                    // Check if followed by open paren
                    if (i < expression.Length && expression[i] == '(')
                    {
                        // It's a function call!
                        // But check if it's a known math function (not just any identifier with parens)
                        if (MathFunctions.ContainsKey(identifier))
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Checks if the expression is a simple numeric expression without any parameter references.
        /// Example: "aspeed/1000" returns FALSE (parameter reference present)
        /// Example: "123.456" returns TRUE (pure numeric)
        /// </summary>
        public static bool IsPureNumericExpression(string expression)
        {
            // Runs the same function and constant substitution as Evaluate before testing, so
            // 'SQRT(4)*PI' reduces to digits and passes, while any name left over fails the
            // pattern. Hex and binary literals are not converted; instead the pattern admits the
            // letters a to f, x and e anywhere, so '0xFF|0b1' passes as written. An
            // ArgumentException from EvaluateFunctions, such as a wrong argument count or a
            // parameter inside a function argument, reaches the caller instead of producing false.
            if (string.IsNullOrWhiteSpace(expression))
                return false;
            
            // First evaluate function calls
            string expanded = EvaluateFunctions(expression);
            // Substitute constants (PI, E, ANS)
            expanded = SubstituteConstants(expanded);
            
            // Check if the expanded expression contains only numeric operators and digits
            return PureNumericExpressionPattern.IsMatch(expanded.Trim());
        }

        /// <summary>
        /// Checks if the expression contains any parameter references that need parameter query.
        /// Parameter references include: single letters (x, y, z), multi-letter params (aspeed, agenrpm),
        /// or indexed params (temp[5], speed[1]).
        /// But NOT numeric literals, operators, or math function names.
        /// A math expression like sin(ANGLE[2]) contains "ANGLE" which is a parameter reference.
        /// </summary>
        public static bool ContainsParameterReference(string expression)
        {
            // Returns false for any input without an operator or a known function call, so a bare
            // 'aspeed' is left to IsSimpleParameterReference. Otherwise it tests each
            // identifier-like run found by ParameterReferencePattern. The first run that is not
            // ANS, a constant, a function name, the body of a 0x or 0b literal, or a digit-only
            // exponent makes the result true.
            if (string.IsNullOrWhiteSpace(expression))
                return false;

            // First check if it has math operators or is a function expression
            bool hasOperators = ContainsMathOperators(expression) || ContainsFunctionCall(expression);
            if (!hasOperators)
                return false;

            // Check for parameter reference patterns
            // A parameter reference is a letter followed by letters/digits, optionally with [N] index
            // Pattern: letter followed by letters/digits OR single letter (but not hex like x005A)
            MatchCollection matches = ParameterReferencePattern.Matches(expression);

            foreach (Match match in matches)
            {
                // The match includes a numeric index when one is present, as in 'temp[5]'. An
                // index holding anything else is not captured, so 'temp[N]' yields 'temp' and then
                // 'N' as separate matches.
                string matchValue = match.Groups["param"].Value;

                // Skip if it's a known constant or math function
                // E.g., "PI", "E", "ANS", "sin", "sind", "sinh", etc.
                if (MathConstants.ContainsKey(matchValue) ||
                    MathFunctions.ContainsKey(matchValue) ||
                    matchValue.Equals("ANS", StringComparison.OrdinalIgnoreCase))
                {
                    // A lone 'e' or 'E', as in '1e+5', matches the constant E and is skipped here,
                    // before the exponent test below is reached.
                    continue;
                }

                // Also skip hex number patterns (0x followed by hex digits)
                int matchIndex = match.Index;
                // The regex starts a match at the first letter, so '0x1F' yields 'x1F', one
                // character after the '0'. A run that begins with x or X, follows a '0' and has
                // only hex digits after the x is the body of a hex literal. In '0x1F+speed' that
                // first match is skipped and 'speed' makes the result true. A bare '0x' is not
                // skipped, because its rest is empty.
                if (matchIndex > 0)
                {
                    char prevChar = expression[matchIndex - 1];
                    // If preceded by 0 and matchValue starts with x/X followed by hex digits
                    if ((matchValue[0] == 'x' || matchValue[0] == 'X') &&
                        prevChar == '0')
                    {
                        // Check rest of matchValue are hex digits
                        string rest = matchValue.Substring(1);
                        bool isHex = rest.Length > 0;
                        foreach (char c in rest)
                        {
                            if (!((c >= '0' && c <= '9') || (c >= 'A' && c <= 'F') || (c >= 'a' && c <= 'f')))
                            {
                                isHex = false;
                                break;
                            }
                        }
                        if (isHex)
                            continue; // It's a hex number (0x00, etc.), not a parameter
                    }
                }

                // Also skip binary number patterns (0b followed by binary digits)
                if (matchIndex > 0)
                {
                    // Binary literals work the same way: '0b1010' yields the match 'b1010', whose
                    // tail is only 0s and 1s, so it is skipped. 'b12' after a 0 is not skipped,
                    // because '2' is outside the binary digits, and it falls through as a
                    // parameter.
                    char prevChar = expression[matchIndex - 1];
                    // If preceded by 0 and matchValue starts with b/B followed by binary digits
                    if ((matchValue[0] == 'b' || matchValue[0] == 'B') &&
                        prevChar == '0')
                    {
                        // Check rest of matchValue are binary digits (0 or 1)
                        string rest = matchValue.Substring(1);
                        bool isBinary = rest.Length > 0;
                        foreach (char c in rest)
                        {
                            if (c != '0' && c != '1')
                            {
                                isBinary = false;
                                break;
                            }
                        }
                        if (isBinary)
                            continue; // It's a binary number (0b00, etc.), not a parameter
                    }
                }

                // Also skip scientific notation patterns (e.g., 1E001 where E001 is exponent)
                // If a number (digit) is followed by E followed by digits, E is the exponent, not a parameter
                if (matchIndex > 0)
                {
                    // In '1E5*x' the match 'E5' follows a digit and has only digits after the E,
                    // so it is read as an exponent and skipped, and 'x' then makes the result
                    // true. A signed exponent such as '1E+5' produces a lone 'E', which was
                    // already skipped as a constant above.
                    char prevChar = expression[matchIndex - 1];
                    // If it starts with E/e and is preceded by a digit, and followed by all digits, it's exponent
                    if ((matchValue[0] == 'e' || matchValue[0] == 'E') && 
                        char.IsDigit(prevChar))
                    {
                        // Check rest of matchValue are all digits (exponent value)
                        string rest = matchValue.Substring(1);
                        bool isExponent = rest.Length > 0;
                        foreach (char c in rest)
                        {
                            if (!char.IsDigit(c))
                            {
                                isExponent = false;
                                break;
                            }
                        }
                        if (isExponent)
                            continue; // It's an exponent (1E001), not a parameter
                    }
                }
                
                // This is a parameter reference
                return true;
            }

            // No match survived the filters: every name was ANS, a constant, a function or part of
            // a number. Examples are 'SQRT(2)*PI' and '0xFF&0x0F'.
            return false;
        }

        /// <summary>
        /// Checks if a string looks like a parameter reference (contains letters).
        /// Parameters start with a letter and contain letters/digits.
        /// Examples: "aspeed" → true, "agenrpm" → true, "5" → false, "2-3" → false, "0xFF" → false
        /// </summary>
        private static bool LooksLikeParameterReference(string expression)
        {
            // ParseFunctionArguments calls this after substitution to decide whether an argument
            // it cannot parse should be rejected as needing a device value. The walk keeps two
            // context flags and stops at the first letter not explained by a 0x or 0b prefix, a
            // hex letter after that prefix, or an E after a digit. Even then the answer is true
            // only if the text contains '[' or starts with a letter.
            if (string.IsNullOrWhiteSpace(expression))
                return false;

            string trimmed = expression.Trim();

            // Check if it's a known constant or math function
            if (MathConstants.ContainsKey(trimmed) || MathFunctions.ContainsKey(trimmed))
                return false;

            // ANS is an internal constant, not a parameter
            if (trimmed.Equals("ANS", StringComparison.OrdinalIgnoreCase))
                return false;

            // A parameter reference must contain at least one letter that is NOT part of a hex number.
            // Parameters can START with a letter or could be pure letters like "aspeed", "agenrpm", etc.
            // But digits/operators adjacent to letters indicate something else.

            bool hasLetter = false;
            bool isHexContext = false; // Track if we're in a hex number context (after 0x)
            bool isScientificContext = false; // Track if we're in scientific notation (after digit e.g., 1E001)

            // Traces: '1E3' sets the scientific flag at '1', skips the 'E' and finds no other
            // letter, so the result is false. 'aspeed' meets 'a' with no context, so it is true.
            // '2*speed' finds 's', but the text starts with a digit and has no bracket, so it is
            // false; such an argument later fails the character check in
            // EvaluateNumericExpression.
            for (int i = 0; i < trimmed.Length; i++)
            {
                char c = trimmed[i];

                // Check for 0x prefix - hex number
                if (c == '0' && i + 1 < trimmed.Length)
                {
                    char nextC = trimmed[i + 1];
                    // On a '0' followed by x, X, b or B the hex flag is set and the loop moves to
                    // the prefix letter. A 'b' lies in the hex-letter set and is passed over. An
                    // 'x' does not, so for '0xFF' it sets hasLetter, and the pure literal is
                    // rejected only by the final test because it starts with '0'.
                    if (nextC == 'x' || nextC == 'X' || nextC == 'b' || nextC == 'B')
                    {
                        // This looks like a hex or binary number prefix, not a parameter
                        isHexContext = true;
                        continue;
                    }
                }

                // Check for scientific notation: digit followed by E/e followed by exponent value
                // e.g., 1E001 means 1 × 10^1, where E001 is the exponent, not a parameter
                if ((c == 'e' || c == 'E') && isScientificContext)
                {
                    // This could be scientific notation, not a parameter (e.g., 1E001)
                    continue;
                }

                // Track if we're in hex or scientific context
                if (char.IsDigit(c))
                {
                    // A digit opens the scientific context, so an E directly after it is passed
                    // over, and it closes the hex context.
                    isScientificContext = true;
                    isHexContext = false;
                }
                // If we encounter a letter that's not in a hex/scientific context, it's likely a parameter
                else if (char.IsLetter(c))
                {
                    // Allow A-F letters in hex context (continuation of hex number)
                    if (isHexContext && "abcdefABCDEF".Contains(c))
                        continue;
                    
                    // Anything else is a letter that needs to be a parameter
                    hasLetter = true;
                    break;
                }
                else
                {
                    // Not a letter or digit - reset context flags
                    isScientificContext = false;
                    // Any other character, such as an operator, ends both contexts, so the 'e' in
                    // '1+e' is treated as a letter again.
                    isHexContext = false;
                }
            }

            // Parameter references must have at least one letter and look like identifiers
            // This excludes: pure numbers, pure hex (0xFF), pure operators
            if (hasLetter)
            {
                // Additional check: contains brackets or starts with letter
                if (trimmed.Contains("[") || char.IsLetter(trimmed[0]))
                    return true;
            }

            // Pure numbers, operator strings, hex literals and mixed expressions that start with a
            // digit all end here as false.
            return false;
        }
        
        /// <summary>
        /// Checks if an expression is ONLY a parameter reference (no math operators).
        /// Examples: "aspeed" → true, "BAT[2]" → false (indexed)
        /// Examples: "aspeed*2" → false, "sin(radians)" → false
        /// </summary>
        public static bool IsSimpleParameterReference(string expression)
        {
            // True only for a lone identifier such as 'aspeed' or 'DATE'. It must have no operator
            // according to ContainsMathOperators, must not be ANS, a constant or a function name,
            // must have no '[' after its first character, and must match ^[A-Za-z][A-Za-z0-9]*$
            // once trimmed. Surrounding spaces are ignored because of the trim.
            if (string.IsNullOrWhiteSpace(expression))
                return false;

            // Must NOT contain math operators
            if (ContainsMathOperators(expression))
                return false;

            string trimmed = expression.Trim();
            
            // NOT a constant or math function
            if (MathConstants.ContainsKey(trimmed) || MathFunctions.ContainsKey(trimmed))
                return false;

            // NOT ANS
            if (trimmed.Equals("ANS", StringComparison.OrdinalIgnoreCase))
                return false;

            // Handle dynamic index like BAT[3], temp[N] - extract base name for query test
            if (trimmed.IndexOf('[') > 0)
            {
                // Every bracketed form returns false; the branches only record why. A numeric
                // index is a static element, a name inside the brackets is left to dynamic index
                // resolution, and ranges, lists and '*' belong to array access. An unmatched '['
                // also gives false, through the null content.
                string bracketContent = ExtractOutermostBracketContent(trimmed);
                if (string.IsNullOrEmpty(bracketContent))
                    return false;

                // If it's a simple number, NOT a dynamic index
                if (int.TryParse(bracketContent, out _))
                    return false;

                // If bracket content starts with a letter, it's a dynamic index expression (needs query)
                if (char.IsLetter(bracketContent[0]))
                    return false; // Will be handled by dynamic index resolution

                // For patterns like [1-3], [*], or [1,3] - these are regular array access
                // Not simple parameter queries
                return false;
            }

            // Must be a simple identifier that needs parameter query (alphanumeric, e.g., travelint, DATE, TIME)
            // This will be like "aspeed", "agenrpm", etc.
            return SimpleParameterNeedingQueryPattern.IsMatch(trimmed);
        }

        // Regex for simple parameter names that need query (alphanumeric identifiers, e.g., travelint, DATE, AGENSTATUS)
        private static readonly Regex SimpleParameterNeedingQueryPattern = new Regex(
            @"^[A-Za-z][A-Za-z0-9]*$",
            RegexOptions.Compiled);

        /// <summary>
        /// Checks if a message contains a dynamic index like [temp1], [aspeed[2]], or a matching bracket pair.
        /// Returns true for:
        /// - Index expressions like [temp1], [aspeed[2]] - contain letters/nested brackets
        /// - Any matching [ ] pair with content that isn't purely numeric ranges/lists
        /// Returns false for:
        /// - Pure negative numbers like -3, -1 (edge case for array indexes)
        /// - Standard ranges like [1-3] or lists like [1,3,5] (handled by existing array logic)
        /// - Plain numbers like [1], [123] (static indexes)
        /// - Brackets without matching close bracket
        /// </summary>
        public static bool ContainsDynamicIndex(string message)
        {
            // Only the first bracket pair is classified, as returned by
            // ExtractOutermostBracketContent, so 'a[1]+b[x]' returns false because of the '1'.
            // Traces: 'aspeed[temp[1]]' gives 'temp[1]', which starts with a letter, so true.
            // 'x[1-3]' and 'x[1,3]' are numeric ranges and lists, so false. 'x[-3]' parses as an
            // int, so false. 'x[2*3]' has an operator, so true. 'x[*]' is the wildcard, so false.
            if (string.IsNullOrWhiteSpace(message))
                return false;

            string innerContent = ExtractOutermostBracketContent(message);
            if (string.IsNullOrEmpty(innerContent))
                return false;

            if (innerContent == "*")
                return false; // Wildcard, not dynamic index
            
            // Check if inner content is a pure number (possibly negative, possibly with ranges/lists)
            // e.g., "1", "-3", "1-3", "1,2,3"
            bool isPureNumeric = true;
            // The loop below accepts digits, spaces, commas and a '-' after the first character. A
            // leading '-' that did not already parse as an int, as in '-1-3', marks the content as
            // not purely numeric. Such content goes on to the operator checks and, through the
            // digit-minus test, returns true.
            bool hasRange = false;
            bool hasList = false;
            
            // Check for single pure number (including negative)
            if (int.TryParse(innerContent, out _))
                return false; // Pure number like -3 or 1 is NOT a dynamic index
            
            // Check for range (must be pure numbers)
            for (int k = 0; k < innerContent.Length; k++)
            {
                char c = innerContent[k];
                if (!char.IsDigit(c) && c != ' ')
                {
                    if (c == '-')
                    {
                        if (k == 0)
                        {
                            isPureNumeric = false;
                            break;
                        }
                        hasRange = true;
                    }
                    else if (c == ',')
                    {
                        hasList = true;
                    }
                    else
                    {
                        isPureNumeric = false;
                        break;
                    }
                }
            }
            
            // If it's a standard range or list, NOT dynamic index
            if (isPureNumeric && (hasRange || hasList))
                return false;

            // Check for operators or expression indicators
            bool hasOperators = innerContent.Contains("+") || innerContent.Contains("*") ||
                innerContent.Contains("/") || innerContent.Contains("(");

            // Check for minus between digits (could be subtraction or part of range)
            for (int k = 1; k < innerContent.Length; k++)
            {
                // Any '-' right after a digit counts as an operator here. Content that reaches
                // this point is not a plain range or list, so this catches forms such as '-1-3' or
                // '1-a'.
                if (innerContent[k] == '-' && char.IsDigit(innerContent[k - 1]) && char.IsDigit(innerContent[k - 1]))
                {
                    hasOperators = true;
                    break;
                }
            }

            // If it has math operators or contains a letter, it's a dynamic index
            if (hasOperators)
                return true;

            // Check if starts with a letter - parameter reference (may include nested brackets like aspeed[2])
            if (innerContent.Length > 0 && char.IsLetter(innerContent[0]))
            {
                // First get the base name (handles nested brackets like aspeed[2])
                string baseName = ExtractIdentifier(innerContent);

                // ANS and every other leading name give the same answer. Content starting with a
                // letter is always a dynamic index, whether it is a plain name like 'temp1' or an
                // indexed one like 'aspeed[2]'.
                if (baseName.Equals("ANS", System.StringComparison.OrdinalIgnoreCase))
                    return true; // ANS is a valid dynamic index parameter

                // Contains letter - it's a dynamic index reference (parameter name or parameter with nested index)
                return true;
            }

            // Content that starts with neither a letter nor a digit-led range and holds no
            // operator ends here, for example '.5' or ' 1 2'.
            return false;
        }

        /// <summary>
        /// Extracts the identifier from the beginning of a string, stopping at non-alphanumeric characters.
        /// Brackets are kept, so "aspeed[2]" is returned whole.
        /// </summary>
        private static string ExtractIdentifier(string input)
        {
            // Reads letters, digits and square brackets from the start and stops at anything else.
            // So 'aspeed[2]+1' gives 'aspeed[2]' and '+1' gives an empty string. Bracket balance
            // is not checked, and null or empty input is returned as it is.
            if (string.IsNullOrEmpty(input))
                return input;

            int i = 0;
            // Stop at first char that is NOT (letter, digit, or bracket)
            while (i < input.Length && 
                   (char.IsLetterOrDigit(input[i]) || input[i] == '[' || input[i] == ']'))
            {
                i++;
            }
            return input.Substring(0, i);
        }

        /// <summary>
        /// Extracts the full content between the OUTERMOST brackets in a message, supporting nesting.
        /// Example: "[temp[1]]" → "temp[1]" (not "temp[1")
        /// Example: "BAT[2]" → "2"
        /// Returns null if no opening bracket or no matching closing bracket is found.
        /// </summary>
        public static string ExtractDynamicIndexExpression(string message)
        {
            // Public entry to ExtractOutermostBracketContent. Callers use it to pull out the index
            // expression that must be resolved before ReplaceDynamicIndex puts the value back.
            return ExtractOutermostBracketContent(message);
        }

        /// <summary>
        /// Starts at the first '[' and counts depth until it returns to zero, so only that first
        /// pair is considered. 'a[1]b[2]' gives '1', '[temp[1]]' gives 'temp[1]' and 'a[]' gives an
        /// empty string. 'a[[1]' gives null because depth never returns to zero, and blank input or
        /// input with no '[' also gives null.
        /// </summary>
        private static string ExtractOutermostBracketContent(string message)
        {
            if (string.IsNullOrWhiteSpace(message))
                return null;

            int startIndex = message.IndexOf('[');
            if (startIndex < 0)
                return null;

            int depth = 0;
            int closeIndex = -1;

            for (int i = startIndex; i < message.Length; i++)
            {
                if (message[i] == '[')
                {
                    depth++;
                }
                else if (message[i] == ']')
                {
                    depth--;
                    if (depth == 0)
                    {
                        closeIndex = i;
                        break;
                    }
                }
            }

            if (closeIndex < 0)
                return null;

            // The Substring arguments exclude both brackets: for 'BAT[2]', startIndex 3 and
            // closeIndex 5 give Substring(4, 1), which is '2'.
            return message.Substring(startIndex + 1, closeIndex - startIndex - 1);
        }

        /// <summary>
        /// Replaces the outermost dynamic index expression [...] in the message with the resolved value.
        /// Example: ReplaceDynamicIndex("aspeed[temp[1]]", "2") → "aspeed[2]"
        /// Unmatched brackets leave the message unchanged.
        /// </summary>
        public static string ReplaceDynamicIndex(string message, string resolvedValue)
        {
            // Finds the first bracket pair with the same depth walk as
            // ExtractOutermostBracketContent, so the two always agree on which index is replaced.
            // Blank input, a message with no '[' or an unmatched '[' returns the message
            // unchanged. A null resolvedValue concatenates as an empty string.
            if (string.IsNullOrWhiteSpace(message))
                return message;

            int startIndex = message.IndexOf('[');
            if (startIndex < 0)
                return message;

            int depth = 0;
            int closeIndex = -1;

            for (int i = startIndex; i < message.Length; i++)
            {
                if (message[i] == '[')
                {
                    depth++;
                }
                else if (message[i] == ']')
                {
                    depth--;
                    if (depth == 0)
                    {
                        closeIndex = i;
                        break;
                    }
                }
            }

            if (closeIndex < 0)
                return message;

            // Keeps the opening bracket and everything from the closing one onward. For
            // 'aspeed[temp[1]]', startIndex 6 and closeIndex 14 give 'aspeed[' + '2' + ']'.
            return message.Substring(0, startIndex + 1) + resolvedValue + message.Substring(closeIndex);
        }

        /// <summary>
        /// Extracts the parameter reference from an expression that contains one.
        /// Examples: "aspeed" → "aspeed", "speed*2+10" → "speed", "agensoc[2]+1" → "agensoc[2]"
        /// </summary>
        public static string ExtractParameterReference(string expression)
        {
            // Walks the same matches with the same skip rules as ContainsParameterReference, but
            // returns the first surviving match, index included, or null if none survives. Unlike
            // that method it requires no operator, so a bare 'aspeed' is returned as it is. The
            // constant and function test is made on the name without its index.
            if (string.IsNullOrWhiteSpace(expression))
                return null;

            MatchCollection matches = ParameterReferencePattern.Matches(expression);

            foreach (Match match in matches)
            {
                // Only the lookup uses the base name. The returned value keeps the index, so the
                // caller can query 'agensoc[2]' as a whole.
                string matchValue = match.Groups["param"].Value;
                // Array index stripped for the constant/function check (e.g., "x5A[9]" -> "x5A")
                string baseParameter = MnemonicHelper.RemoveArrayIndex(matchValue);

                // Skip if it's a known constant or math function
                if (MathConstants.ContainsKey(baseParameter) ||
                    MathFunctions.ContainsKey(baseParameter) ||
                    baseParameter.Equals("ANS", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // Check for hex patterns
                int matchIndex = match.Index;
                if (matchIndex > 0)
                {
                    char prevChar = expression[matchIndex - 1];
                    if ((matchValue[0] == 'x' || matchValue[0] == 'X') && prevChar == '0')
                    {
                        string rest = matchValue.Substring(1);
                        bool isHex = rest.Length > 0;
                        foreach (char c in rest)
                        {
                            if (!((c >= '0' && c <= '9') || (c >= 'A' && c <= 'F') || (c >= 'a' && c <= 'f')))
                            {
                                isHex = false;
                                break;
                            }
                        }
                        if (isHex) continue;
                    }
                }

                // Check for binary patterns
                if (matchIndex > 0)
                {
                    char prevChar = expression[matchIndex - 1];
                    if ((matchValue[0] == 'b' || matchValue[0] == 'B') && prevChar == '0')
                    {
                        string rest = matchValue.Substring(1);
                        bool isBinary = rest.Length > 0;
                        foreach (char c in rest)
                        {
                            if (c != '0' && c != '1')
                            {
                                isBinary = false;
                                break;
                            }
                        }
                        if (isBinary) continue;
                    }
                }

                // Check for scientific notation pattern (e.g., 1E001 where E001 is exponent)
                if (matchIndex > 0)
                {
                    char prevChar = expression[matchIndex - 1];
                    if ((matchValue[0] == 'e' || matchValue[0] == 'E') && char.IsDigit(prevChar))
                    {
                        string rest = matchValue.Substring(1);
                        bool isExponent = rest.Length > 0;
                        foreach (char c in rest)
                        {
                            if (!char.IsDigit(c))
                            {
                                isExponent = false;
                                break;
                            }
                        }
                        if (isExponent) continue;
                    }
                }

                // This is our parameter (as matched, including any index)
                return matchValue;
            }

            return null;
        }

        /// <summary>
        /// Substitutes a parameter value in the expression, preserving indexes.
        /// Example: SubstituteParameterValue("x5A[9-13]*30", "x5A", "2") → "2[9-13]*30"
        /// </summary>
        public static string SubstituteParameterValue(string expression, string parameter, string value)
        {
            // Replaces every occurrence of parameter as a whole name, matched case-insensitively as
            // literal text after Regex.Escape, so letters inside other names and function names
            // stay and an index after the name stays in place. A blank expression or parameter
            // returns the expression unchanged.
            if (string.IsNullOrWhiteSpace(expression) || string.IsNullOrWhiteSpace(parameter))
                return expression;

            // Use regex to replace the parameter (plus its index if present) with the value
            string pattern = @"(?<![A-Za-z0-9])" + Regex.Escape(parameter) + @"(?![A-Za-z0-9])";
            return Regex.Replace(expression, pattern, value, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Sets the ANS (last answer) constant for internal math operations.
        /// ANS is stored internally and embedded directly into math expressions.
        /// It is never written to the SMT or sent to the device.
        /// </summary>
        /// <param name="value">The result value to store.</param>
        public static void SetLastAnswer(double value)
        {
            // Nothing inside this class calls this setter, so Evaluate itself never updates ANS;
            // callers store a result here after they have it.
            _lastAnswer = value;
            _hasLastAnswer = true;
        }

        /// <summary>
        /// Gets the internally stored ANS value for embedding in math expression evaluation.
        /// </summary>
        /// <returns>The last answer value.</returns>
        public static double GetLastAnswer()
        {
            // Returns 0 until SetLastAnswer has run; HasLastAnswer tells that state apart from a
            // stored 0.
            return _lastAnswer;
        }
        
        /// <summary>
        /// Checks if ANS has been set (i.e., if it's not the initial null/0 state).
        /// </summary>
        public static bool HasLastAnswer
        {
            get { return _hasLastAnswer; }
        }
        
        /// <summary>
        /// Replaces ANS, then each named constant, with its invariant-culture value, using word
        /// boundaries so that names inside longer words survive. 'PIE' and the E in '1E5' are
        /// untouched, while '2*E' becomes 2 times Math.E. ANS is replaced first, so its digits are
        /// already in place when E is searched for. An E inside a stored value such as '1E-20' has
        /// a digit before it and is not matched.
        /// </summary>
        public static string SubstituteConstants(string expression)
        {
            if (string.IsNullOrWhiteSpace(expression))
                return expression;

            string expr = expression;

            // Substitute ANS first (before other constants)
            string ansPattern = @"\bANS\b";
            if (Regex.IsMatch(expr, ansPattern, RegexOptions.IgnoreCase))
            {
                // ANS used before any answer was stored becomes 0 rather than causing a failure.
                double ansValue = _hasLastAnswer ? _lastAnswer : 0;
                expr = Regex.Replace(expr, ansPattern, ansValue.ToString(System.Globalization.CultureInfo.InvariantCulture), RegexOptions.IgnoreCase);
            }

            // Pre-process: substitute constants case-insensitively
            // Must use regex to avoid substituting substrings
            foreach (KeyValuePair<string, double> constant in MathConstants)
            {
                // Constant names contain only letters and digits, so they go into the pattern
                // without escaping. Each constant costs one regex pass over the whole string.
                string pattern = @"\b" + constant.Key + @"\b";
                expr = Regex.Replace(expr, pattern, constant.Value.ToString(System.Globalization.CultureInfo.InvariantCulture), RegexOptions.IgnoreCase);
            }

            return expr;
        }

        /// <summary>
        /// Helper: Find matching close paren for an open paren at given index
        /// </summary>
        private static int FindMatchingParen(string expression, int openParenIndex)
        {
            // Counts depth from the given '(' and returns the index where depth first returns to
            // zero, or -1 if the string ends first; EvaluateFunctions skips a call whose
            // parenthesis never closes. For 'SQRT(POW(3,2))' with the '(' at 4, it returns 13.
            int depth = 0;
            for (int i = openParenIndex; i < expression.Length; i++)
            {
                if (expression[i] == '(') depth++;
                else if (expression[i] == ')')
                {
                    depth--;
                    if (depth == 0) return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Evaluates function calls in expression (e.g., sind(90), sqrt(4))
        /// </summary>
        public static string EvaluateFunctions(string expression)
        {
            // Each pass scans left to right for the first known function name followed by a '('
            // that closes. It evaluates the arguments recursively through ParseFunctionArguments,
            // splices the result over the whole call, and restarts the scan. The outermost call is
            // therefore replaced first, with nested calls resolved inside its arguments, so
            // 'SQRT(POW(3,2)+16)' becomes '5' in one pass. Unknown names followed by '(' are left
            // unchanged.
            if (string.IsNullOrWhiteSpace(expression))
                return expression;

            string expr = expression;
            // Caps the number of replacements per call at 100; any calls beyond that stay in the
            // returned text unevaluated.
            int maxIterations = 100; // Prevent infinite loops
            int iteration = 0;

            while (iteration++ < maxIterations)
            {
                bool foundFunction = false;

                // Look for function name followed by open paren: identifier(
                for (int i = 0; i < expr.Length && !foundFunction; i++)
                {
                    if (char.IsLetter(expr[i]))
                    {
                        // Extract potential function name (letters/digits)
                        int nameStart = i;
                        while (i < expr.Length && char.IsLetterOrDigit(expr[i]))
                            i++;

                        string name = expr.Substring(nameStart, i - nameStart);

                        // Skip whitespace between function name and (
                        while (i < expr.Length && char.IsWhiteSpace(expr[i]))
                            i++;

                        // Check for open paren
                        if (i >= expr.Length || expr[i] != '(')
                            continue;

                        // Found function call with potential zero-arg: name(
                        if (!MathFunctionsWithArgCount.TryGetValue(name, out var funcDef))
                            continue;

                        // Find matching close paren
                        int openParenIdx = i;
                        int closeParenIdx = FindMatchingParen(expr, openParenIdx);

                        // An unclosed call is skipped and scanning continues after its name, so
                        // 'SQRT(4' is returned unchanged.
                        if (closeParenIdx < 0)
                            continue;

                        // Extract arguments (all tokens inside parens)
                        string argsStr = expr.Substring(openParenIdx + 1, closeParenIdx - openParenIdx - 1);

                        // Argument-count errors and every ArgumentException from argument
                        // evaluation reach the caller. This includes ArgumentOutOfRangeException
                        // from ROUND with a decimals count outside the range Math.Round accepts.
                        // Any other exception leaves the call in place and scanning continues past
                        // it.
                        try
                        {
                            // Evaluate arguments
                            double[] args = ParseFunctionArguments(argsStr);

                            // Validate argument count
                            if (args.Length < funcDef.minArgs)
                            {
                                // Not enough arguments - throw error
                                throw new ArgumentException($"Function {name.ToUpper()} requires at least {funcDef.minArgs} argument(s), got {args.Length}");
                            }
                            // MIN and MAX declare int.MaxValue as their maximum, so only the
                            // minimum test can fail for them. 'POW(1,2,3)' fails here with
                            // 'accepts at most 2 argument(s), got 3', and 'SQRT()' fails above
                            // with 'got 0'.
                            if (args.Length > funcDef.maxArgs)
                            {
                                // Too many arguments - throw error
                                throw new ArgumentException($"Function {name.ToUpper()} accepts at most {funcDef.maxArgs} argument(s), got {args.Length}");
                            }

                            // Call function
                            double result = funcDef.impl(args);

                            // Replace function call with result,
                            // using special markers for NaN/infinity to preserve them through string operations
                            string resultStr;
                            // The result goes back into the text, and the invariant ToString of
                            // NaN or an infinity is a word that PureNumericExpressionPattern
                            // rejects, so marker words are written instead. 'MOD(5,0)' becomes
                            // '__NAN__' and 'LOG(0)' becomes '__NEGINF__'; Evaluate and
                            // ParseFunctionArguments look for these markers.
                            if (double.IsNaN(result))
                                resultStr = "__NAN__";
                            else if (double.IsPositiveInfinity(result))
                                resultStr = "__POSINF__";
                            else if (double.IsNegativeInfinity(result))
                                resultStr = "__NEGINF__";
                            else
                                resultStr = result.ToString(System.Globalization.CultureInfo.InvariantCulture);

                            // Splicing starts at nameStart, so the name, the parentheses and the
                            // arguments are all replaced: '2*SIND(90)+1' becomes '2*1+1'.
                            expr = expr.Substring(0, nameStart) + resultStr + expr.Substring(closeParenIdx + 1);
                            // Setting the flag ends the for loop, so the next pass rescans the
                            // changed string from the start and no index computed on the old
                            // string is reused.
                            foundFunction = true;
                        }
                        catch (ArgumentException)
                        {
                            throw; // Rethrow argument errors
                        }
                        catch
                        {
                            // Function evaluation failed, continue scanning
                        }
                    }
                }

                // A pass that replaced nothing means no evaluable call remains.
                if (!foundFunction)
                    break; // No more functions to evaluate
            }

            return expr;
        }

        /// <summary>
        /// Parses function arguments, handling both nested commas and operators.
        /// </summary>
        private static double[] ParseFunctionArguments(string argsStr)
        {
            // Splits at commas outside nested parentheses and turns each argument into a double.
            // Each argument first has constants substituted and functions evaluated. Marker words
            // then become NaN or infinities, plain numbers are parsed, and names that look like
            // parameters are rejected. Anything else goes through EvaluateBitwiseOperations when
            // needed and then EvaluateNumericExpression. Empty input gives an empty array, and
            // empty pieces are dropped, so 'MAX(1,,2)' sees two arguments.
            if (string.IsNullOrWhiteSpace(argsStr))
                return new double[0];

            var args = new List<double>();
            int depth = 0;
            int start = 0;

            for (int i = 0; i <= argsStr.Length; i++)
            {
                char c = i < argsStr.Length ? argsStr[i] : ',';

                if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (c == ',' || i == argsStr.Length)
                {
                    if (depth == 0)
                    {
                        string arg = argsStr.Substring(start, i - start).Trim();
                        if (!string.IsNullOrEmpty(arg))
                        {
                            // Recursively evaluate argument (supports nested functions and operations)
                            string evaled = EvaluateFunctions(SubstituteConstants(arg));
                            
                            // Check for NaN/infinity markers first
                            if (evaled.Contains("__NAN__"))
                            {
                                // The marker checks use Contains, so an argument with a marker
                                // anywhere becomes that special value outright. For example,
                                // 'LOG(0)*0' becomes negative infinity, and MAX(1, LOG(0)*0) then
                                // returns 1.
                                args.Add(double.NaN);
                            }
                            else if (evaled.Contains("__POSINF__"))
                            {
                                args.Add(double.PositiveInfinity);
                            }
                            else if (evaled.Contains("__NEGINF__"))
                            {
                                args.Add(double.NegativeInfinity);
                            }
                            else if (double.TryParse(evaled, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double num))
                            {
                                // Simple numeric value
                                args.Add(num);
                            }
                            else
                            {
                                // Could be a parameter reference that needs controller query
                                // Check if it looks like a parameter reference (has letters/identifiers)
                                if (LooksLikeParameterReference(evaled))
                                {
                                    // Parameter references must be resolved by the caller
                                    throw new ArgumentException($"Function argument contains parameter reference '{arg}' that requires controller query. Use the function wrapper syntax instead.");
                                }
                                
                                // It's a math expression - evaluate it with operators (but handle bitwise ops first)
                                string toEval = evaled;
                                // EARLY bitwise resolution - handle operators within function arguments
                                if (toEval.Contains("^") || toEval.Contains("|") || toEval.Contains("&") || 
                                    toEval.Contains("<<") || toEval.Contains(">>") || 
                                    toEval.Contains("~") || toEval.Contains("!"))
                                {
                                    // An argument such as '240|15', which is what '0xF0|0x0F'
                                    // looks like after Evaluate's hex stage, is reduced here to
                                    // '255'. This way only arithmetic and comparisons reach
                                    // EvaluateNumericExpression.
                                    toEval = EvaluateBitwiseOperations(toEval);
                                }
                                args.Add(EvaluateNumericExpression(toEval));
                            }
                        }
                        // The next argument starts after this comma, whether or not the argument
                        // that just ended was empty.
                        start = i + 1;
                    }
                }
            }

            return args.ToArray();
        }

        /// <summary>
        /// Evaluates a numeric expression with proper precedence: * and / before - and +
        /// Throws exception if expression is invalid
        /// Parenthesized comparisons are converted to IIF(condition, 1, 0) expressions
        /// </summary>
        private static double EvaluateNumericExpression(string expression)
        {
            if (string.IsNullOrWhiteSpace(expression))
                throw new ArgumentException("Expression cannot be empty");

            expression = expression.Replace(" ", "");

            // Check for invalid characters
            if (!PureNumericExpressionPattern.IsMatch(expression))
                throw new ArgumentException($"Invalid characters in expression: {expression}");

            // Convert == to = and != to <> for DataTable expression syntax
            expression = expression.Replace("==", "=");
            expression = expression.Replace("!=", "<>");

            // Convert comparison operators to IIF expressions for consistency
            // This is SAFE because &&, ||, <<, >>, |, &, ^ are already resolved before this code runs
            // Only <, >, <=, >=, = remain, which are actual comparisons
            expression = ConvertComparisonsToIIF(expression);

            try
            {
                // Use DataTable to compute math expression (like CellTable does)
                DataTable dt = new DataTable();
                // A new DataTable is created for every call, and Compute with a null filter
                // evaluates the expression without reference to any rows.
                var result = dt.Compute(expression, null);
                
                // Convert bool to double (for comparison results)
                if (result is bool)
                {
                    bool boolResult = (bool)result;
                    return boolResult ? 1.0 : 0.0;
                }
                
                // Numeric results of whatever type DataTable produced are converted to double
                // here.
                return Convert.ToDouble(result);
            }
            catch (OverflowException)
            {
                // Integer overflow (from unchecked arithmetic) - saturate to min/max
                // Infinity is handled by DataTable directly (1/0 doesn't throw)
                if (expression.TrimStart().StartsWith("-"))
                    return double.NegativeInfinity;
                // The sign of the saturated value depends only on whether the text starts with
                // '-': such text gives negative infinity and anything else gives positive. A
                // DivideByZeroException always gives positive infinity. Every other failure is
                // rethrown as ArgumentException, so callers that rethrow argument errors pass it
                // on.
                return double.PositiveInfinity;
            }
            catch (DivideByZeroException)
            {
                // Some cases still throw (e.g., 1/0 might not, but 5 DIV 0 throws)
                return double.PositiveInfinity; // Saturate to max value
            }
            catch (Exception ex)
            {
                // All other errors should throw
                throw new ArgumentException($"Failed to evaluate expression '{expression}': {ex.Message}");
            }
        }

        /// <summary>
        /// Converts number comparison operators to IIF() expressions for consistency.
        /// This is SAFE because bitwise and boolean operators are resolved before calling this.
        /// Comparison results return 1 for true, 0 for false.
        /// </summary>
        private static string ConvertComparisonsToIIF(string expression)
        {
            // Rewrites only a parenthesized group with no nested parentheses that contains a
            // comparison and stands at the start or end of the text or next to + - * /. '(5>3)*10'
            // becomes 'IIF(5>3,1,0)*10' and evaluates to 10, and '2*(1<2)' becomes
            // '2*IIF(1<2,1,0)'. A comparison outside such a group, like '5>3' alone, stays as it
            // is; DataTable returns a boolean, which the caller maps to 1 or 0.
            if (string.IsNullOrWhiteSpace(expression))
                return expression;

            // Use regex to find parenthesized expressions containing comparison operators
            // Pattern matches: (...) where the content has <, >, <=, >=, = and is surrounded by operators or at string boundaries
            // This avoids converting comparisons that are already in IIF or other function context
            var regex = new System.Text.RegularExpressions.Regex(
                @"(?<=[+\-*/]|^)\(([^()]*(?:<=|>=|<>|[<>=])[^()]*)\)(?=[+\-*/]|$)"
            );

            // Replace each matching parenthesized comparison expression
            return regex.Replace(expression, m => {
                string inner = m.Groups[1].Value;
                return $"IIF({inner},1,0)";
            });
        }

        /// <summary>
        /// Converts ** (double star) to POW() function calls: a**b → POW(a,b)
        /// Processes left-to-right for nested cases. ** is Python-style exponentiation.
        /// </summary>
        private static string ConvertDoubleStarOperator(string expression)
        {
            // Each pass rewrites the rightmost '**' into a POW call and restarts, which makes **
            // right-associative. '2**3**2' becomes '2**POW(3,2)' and then 'POW(2,POW(3,2))', which
            // is 512. A leading minus stays outside the call, so '-2**2' becomes '-POW(2,2)'. The
            // loop ends when no '**' remains or an operand cannot be extracted, leaving the rest
            // as written.
            if (string.IsNullOrWhiteSpace(expression))
                return expression;

            // Normalize whitespace around ** operator (e.g., "2 ** -8" → "2**-8")
            expression = System.Text.RegularExpressions.Regex.Replace(
                expression,
                @"\s*\*\s*\*\s*",  // Match ** with optional spaces/tabs around
                "**");

            if (!expression.Contains("**"))
                return expression;

            string result = expression;
            int maxIterations = 100;
            int iteration = 0;

            while (iteration++ < maxIterations)
            {
                // Find the LAST ** operator (rightmost)
                int doubleStarPos = -1;
                for (int i = result.Length - 2; i >= 0; i--)
                {
                    if (result[i] == '*' && result[i + 1] == '*')
                    {
                        // Check if this is ** or part of something weird like ***
                        if ((i <= 0 || result[i - 1] != '*'))
                        {
                            doubleStarPos = i;
                            break;
                        }
                    }
                }

                // A '**' at position 0 has no left operand and one at the very end has no right
                // operand, so either one stops the conversion.
                if (doubleStarPos <= 0 || doubleStarPos >= result.Length - 2)
                    break;

                // Extract operands
                string leftOp = ExtractLeftOperand(result, doubleStarPos);
                if (string.IsNullOrEmpty(leftOp)) break;

                // The second '*' is passed as the operator position, because ExtractRightOperand
                // starts reading one character after it.
                string rightOp = ExtractRightOperand(result, doubleStarPos + 1);
                if (string.IsNullOrEmpty(rightOp)) break;

                // Build POW() call: left POW(left, right) right
                int leftStart = doubleStarPos - leftOp.Length;
                // For '(1+1)**10', leftOp '(1+1)' starts at 0 and rightEnd is 5 + 2 + 2 = 9, so
                // the whole string becomes 'POW((1+1),10)'.
                int rightEnd = doubleStarPos + 2 + rightOp.Length;

                result = result.Substring(0, leftStart) +
                        "POW(" + leftOp + "," + rightOp + ")" +
                        result.Substring(rightEnd);
            }

            return result;
        }

        /// <summary>
        /// Converts ^ (caret) to POW() function calls: a^b → POW(a,b)
        /// Processes left-to-right for nested cases. Only used for power operator, not XOR.
        /// </summary>
        [Obsolete("Use ConvertDoubleStarOperator instead. ^ is now always XOR.")]
        private static string ConvertPowerOperator(string expression)
        {
            // Works like ConvertDoubleStarOperator for the one-character '^' and passes the caret
            // itself to ExtractRightOperand. The rightmost caret is rewritten on each pass, so
            // '2^3^2' becomes 'POW(2,POW(3,2))'.
            if (string.IsNullOrWhiteSpace(expression) || !expression.Contains("^"))
                return expression;

            string result = expression;
            int maxIterations = 100;
            int iteration = 0;

            while (iteration++ < maxIterations && result.Contains("^"))
            {
                // Find the LAST ^ operator (rightmost, processed left-to-right via loop iteration)
                int powerPos = result.LastIndexOf('^');
                if (powerPos <= 0 || powerPos >= result.Length - 1)
                    break;

                // Extract operands
                string leftOp = ExtractLeftOperand(result, powerPos);
                if (string.IsNullOrEmpty(leftOp)) break;

                string rightOp = ExtractRightOperand(result, powerPos);
                if (string.IsNullOrEmpty(rightOp)) break;

                // Build POW() call: left POW(left, right) right
                int leftStart = powerPos - leftOp.Length;
                int rightEnd = powerPos + 1 + rightOp.Length;

                result = result.Substring(0, leftStart) +
                        "POW(" + leftOp + "," + rightOp + ")" +
                        result.Substring(rightEnd);
            }

            return result;
        }

        /// <summary>
        /// Converts % (percent/modulo) operator to MOD() function calls: a%b → MOD(a,b)
        /// </summary>
        private static string ConvertModuloOperator(string expression)
        {
            // Each pass rewrites the leftmost '%' outside parentheses and brackets into a MOD
            // call, so '%' is left-associative. '10%4%3' becomes 'MOD(10,4)%3' and then
            // 'MOD(MOD(10,4),3)', which is 2. A '%' inside parentheses is never rewritten and
            // stays in the text for the later stages. A '%' without a usable operand stops the
            // rewriting.
            if (string.IsNullOrWhiteSpace(expression) || !expression.Contains("%"))
                return expression;

            string result = expression;
            int maxIterations = 100;
            int iteration = 0;

            while (iteration++ < maxIterations)
            {
                // Find the first % operator at level 0
                int percentPos = -1;
                int depth = 0;

                for (int i = 0; i < result.Length; i++)
                {
                    char c = result[i];
                    if (c == '(' || c == '[') depth++;
                    else if (c == ')' || c == ']') depth--;
                    else if (c == '%' && depth == 0)
                    {
                        percentPos = i;
                        break;
                    }
                }

                if (percentPos < 0)
                    break;

                // Extract operands
                string leftOp = ExtractLeftOperand(result, percentPos);
                if (string.IsNullOrEmpty(leftOp)) break;

                string rightOp = ExtractRightOperand(result, percentPos);
                if (string.IsNullOrEmpty(rightOp)) break;

                // Build MOD() call: left MOD(left, right) right
                int leftStart = percentPos - leftOp.Length;
                // A product or quotient before the '%' is its left operand, so '10*3%4' is
                // 'MOD(10*3,4)', which is 2, and '10*-3%4' is 'MOD(10*-3,4)', which is -2.
                int opPos;
                string prevOp;
                while ((opPos = leftStart - (leftStart > 1 && result[leftStart - 1] == '-' ? 2 : 1)) > 0 &&
                       (result[opPos] == '*' || result[opPos] == '/') &&
                       !string.IsNullOrEmpty(prevOp = ExtractLeftOperand(result, opPos)))
                {
                    leftStart = opPos - prevOp.Length;
                    leftOp = result.Substring(leftStart, percentPos - leftStart);
                }
                // For '7%3', percentPos 1 gives leftStart 0 and rightEnd 1 + 1 + 1 = 3, so the
                // whole text becomes 'MOD(7,3)'.
                int rightEnd = percentPos + 1 + rightOp.Length;

                result = result.Substring(0, leftStart) +
                        "MOD(" + leftOp + "," + rightOp + ")" +
                        result.Substring(rightEnd);
            }

            return result;
        }

        /// <summary>
        /// Extracts the operand before an operator position (handles parentheses).
        /// </summary>
        private static string ExtractLeftOperand(string expression, int operatorPos)
        {
            // Walks backward from the operator, past spaces. A ')' takes the whole parenthesized
            // group plus any name directly before it, so 'sind(90)**2' yields 'sind(90)'.
            // Otherwise a run of letters, digits and dots is taken, so '0x10%3' yields '0x10' and
            // '1.5**2' yields '1.5'. Anything else gives null, and the caller stops rewriting.
            if (operatorPos <= 0) return null;

            int endPos = operatorPos - 1;
            while (endPos >= 0 && char.IsWhiteSpace(expression[endPos]))
                endPos--;

            if (endPos < 0) return null;

            int startPos;
            if (expression[endPos] == ')')
            {
                // Find matching opening paren
                int depth = 1;
                startPos = endPos - 1;
                while (startPos >= 0 && depth > 0)
                {
                    if (expression[startPos] == ')') depth++;
                    else if (expression[startPos] == '(') depth--;
                    if (depth > 0) startPos--;
                }
                // Unbalanced parentheses before the operator give null rather than a partial
                // operand.
                if (depth != 0) return null;

                // Extend back to start of identifier
                int idStart = startPos - 1;
                while (idStart >= 0 && char.IsLetterOrDigit(expression[idStart]))
                    idStart--;
                idStart++;

                if (idStart < startPos)
                    startPos = idStart;
            }
            else if (char.IsLetterOrDigit(expression[endPos]) || expression[endPos] == '.')
            {
                startPos = endPos;
                while (startPos > 0 && (char.IsLetterOrDigit(expression[startPos - 1]) || expression[startPos - 1] == '.'))
                    startPos--;
            }
            else
                return null;

            return expression.Substring(startPos, endPos - startPos + 1);
        }

        /// <summary>
        /// Extracts the operand after an operator position (handles parentheses and negative signs).
        /// </summary>
        private static string ExtractRightOperand(string expression, int operatorPos)
        {
            // Reads forward from the character after operatorPos, skipping spaces and one optional
            // minus that is kept on the result, so '**-8' gives '-8'. A start of '(' or a letter
            // reads a name and then, if a '(' follows, the balanced group, so 'POW(3,2)' and
            // '(1+1)' come back whole; a bare name like 'PI' is read alone. A start of a digit or
            // '.' reads a 0x hex run, a 0b binary run, or a decimal with dots and an exponent.
            if (operatorPos >= expression.Length - 1) return null;

            int startPos = operatorPos + 1;
            while (startPos < expression.Length && char.IsWhiteSpace(expression[startPos]))
                startPos++;

            if (startPos >= expression.Length) return null;

            // Handle negative sign for right operand (e.g., **-8, **-6)
            bool hasNegative = expression[startPos] == '-';
            if (hasNegative)
            {
                startPos++; // Skip the '-'
                while (startPos < expression.Length && char.IsWhiteSpace(expression[startPos]))
                    startPos++;
                if (startPos >= expression.Length) return null;
            }

            int endPos;
            if (expression[startPos] == '(' || char.IsLetter(expression[startPos]))
            {
                endPos = startPos;
                while (endPos < expression.Length && char.IsLetterOrDigit(expression[endPos]))
                    endPos++;

                while (endPos < expression.Length && char.IsWhiteSpace(expression[endPos]))
                    endPos++;

                // The loop above moves only past letters and digits, so for an operand starting
                // with '(' endPos still sits on that parenthesis and this branch takes the whole
                // group.
                if (endPos < expression.Length && expression[endPos] == '(')
                {
                    int depth = 1;
                    endPos++;
                    while (endPos < expression.Length && depth > 0)
                    {
                        if (expression[endPos] == '(') depth++;
                        else if (expression[endPos] == ')') depth--;
                        endPos++;
                    }
                    if (depth != 0) return null;
                    // The loop leaves endPos one past the closing parenthesis; stepping back makes
                    // the inclusive Substring below end on it.
                    endPos--;
                }
                else if (char.IsLetter(expression[startPos]))
                {
                    endPos = startPos;
                    while (endPos < expression.Length && char.IsLetterOrDigit(expression[endPos]))
                        endPos++;
                    endPos--;
                }
                else
                    return null;
            }
            else if (char.IsDigit(expression[startPos]) || expression[startPos] == '.')
            {
                endPos = startPos;
                
                // Check for hex number prefix (0x or 0X)
                bool isHex = false;
                bool isBinary = false;
                // Only a '0' followed by x or b opens a literal prefix. The binary scan stops at
                // the first character other than 0 or 1, so '0b12' is read as '0b1'.
                if (expression[startPos] == '0' && endPos < expression.Length - 1)
                {
                    char nextChar = expression[endPos + 1];
                    if (nextChar == 'x' || nextChar == 'X')
                    {
                        isHex = true;
                        endPos++; // Skip the 'x'
                    }
                    else if (nextChar == 'b' || nextChar == 'B')
                    {
                        isBinary = true;
                        endPos++; // Skip the 'b'
                    }
                }
                
                if (isHex)
                {
                    // Parse hex digits (0-9, A-F, a-f)
                    while (endPos < expression.Length - 1 && IsHexDigit(expression[endPos + 1]))
                        endPos++;
                }
                else if (isBinary)
                {
                    // Parse binary digits (0 or 1)
                    while (endPos < expression.Length - 1 && (expression[endPos + 1] == '0' || expression[endPos + 1] == '1'))
                        endPos++;
                }
                else
                {
                    // Parse decimal digits
                    while (endPos < expression.Length - 1 && (char.IsDigit(expression[endPos + 1]) || expression[endPos + 1] == '.' || expression[endPos + 1] == 'e' || expression[endPos + 1] == 'E' || ((expression[endPos] == 'e' || expression[endPos] == 'E') && (expression[endPos + 1] == '+' || expression[endPos + 1] == '-'))))
                        endPos++;
                }
            }
            else
                return null;

            // The decimal scan accepts digits, dots, e or E, and a sign directly after an e, so
            // '1.5e-3*2' yields '1.5e-3'. A hex run stops at the first non-hex character, so
            // '0xFFg' yields '0xFF'.
            string result = expression.Substring(startPos, endPos - startPos + 1);
            return hasNegative ? "-" + result : result;
        }

        /// <summary>
        /// Checks if a character is a valid hexadecimal digit (0-9, A-F, a-f).
        /// </summary>
        private static bool IsHexDigit(char c)
        {
            return char.IsDigit(c) || (c >= 'A' && c <= 'F') || (c >= 'a' && c <= 'f');
        }

        /// <summary>
        /// Converts hex numbers (0x format) to decimal.
        /// Examples: 0xFF → 255, 0x0B → 11, 0x1B → 27
        /// </summary>
        private static string ConvertHexNumbers(string expression)
        {
            // Each 0x literal becomes the decimal text of Convert.ToInt64 in base 16, so
            // '0xFF&0x0F' becomes '255&15'. The lookbehind skips a 0 that continues a number, as
            // in '10x5' or '1.0x2'. Sixteen digits with the top bit set come out negative, so
            // '0xFFFFFFFFFFFFFFFF' becomes '-1'. Too many digits throw inside the callback, and
            // that literal is left unchanged.
            if (string.IsNullOrWhiteSpace(expression) || expression.IndexOf("0x", StringComparison.OrdinalIgnoreCase) < 0)
                return expression;

            // Use regex to find and replace 0x + hex digits
            var regex = new System.Text.RegularExpressions.Regex(@"(?<![0-9.])0[xX]([0-9A-Fa-f]+)", System.Text.RegularExpressions.RegexOptions.Compiled);
            
            return regex.Replace(expression, match =>
            {
                string hexDigits = match.Groups[1].Value;
                try
                {
                    long value = Convert.ToInt64(hexDigits, 16);
                    return value.ToString();
                }
                catch
                {
                    return match.Value; // Return unchanged on error
                }
            });
        }

        /// <summary>
        /// Converts binary numbers (0b format) to decimal.
        /// Examples: 0b1010 → 10, 0b0101 → 5, 0b11111111 → 255
        /// </summary>
        private static string ConvertBinaryNumbers(string expression)
        {
            // Uses the same scheme in base 2: '0b1010' becomes '10' and '0b11111111' becomes
            // '255', and a 0 that follows a digit or dot is not taken as a prefix. Evaluate
            // converts hex first, so the b in '0x0b1' is consumed as a hex digit (the literal
            // becomes 177) and never reaches this method. A run too long for Convert.ToInt64 is
            // left unchanged.
            if (string.IsNullOrWhiteSpace(expression) || expression.IndexOf("0b", StringComparison.OrdinalIgnoreCase) < 0)
                return expression;

            // Use regex to find and replace 0b + binary digits
            var regex = new System.Text.RegularExpressions.Regex(@"(?<![0-9.])0[bB]([01]+)", System.Text.RegularExpressions.RegexOptions.Compiled);
            
            return regex.Replace(expression, match =>
            {
                string binaryDigits = match.Groups[1].Value;
                try
                {
                    long value = Convert.ToInt64(binaryDigits, 2);
                    return value.ToString();
                }
                catch
                {
                    return match.Value; // Return unchanged on error
                }
            });
        }

        /// <summary>
        /// Finds the operator at level 0 (not inside any bracket/paren).
        /// Searches from right to left so it returns the rightmost operator, which when resolved from right-to-left master logic, correctly lets the right operand be complete.
        /// </summary>
        private static int FindOperatorAtLevel0(string expression, string op, bool fromEnd = true)
        {
            // Scans from the right and returns the last start index of op where the parenthesis
            // count is zero, or -1 if there is none. For a one-character '|' or '&', a
            // neighbouring copy of the same character disqualifies the position, and a '<' or '>'
            // followed by a copy is skipped. EvaluateBitwiseOperations uses this for '==', '!=',
            // '<=', '>=', '<<' and '>>'; for '1<<2<<3' it returns 4, the rightmost shift.
            int parenLevel = 0;
            int opLength = op.Length;

            if (fromEnd)
            {
                for (int i = expression.Length - opLength; i >= 0; i--)
                {
                    if ((i + opLength) < expression.Length)
                    {
                        char charAfter = expression[i + opLength];
                        if (charAfter == ')') parenLevel++;
                        else if (charAfter == '(') parenLevel--;
                    }

                    char c = expression[i];
                    if (c == ')') parenLevel++;
                    else if (c == '(') parenLevel--;

                    if (parenLevel == 0)
                    {
                        if (expression.Substring(i, opLength) == op)
                        {
                            // Check for reserved operators
                            if (opLength == 1)
                            {
                                if (op == "|" && i > 0 && expression[i - 1] == '|') continue;
                                if (op == "|" && i < expression.Length - 1 && expression[i + 1] == '|') continue;
                                if (op == "&" && i > 0 && expression[i - 1] == '&') continue;
                                if (op == "&" && i < expression.Length - 1 && expression[i + 1] == '&') continue;
                                if (op == "<" && i < expression.Length - 1 && expression[i + 1] == '<') continue;
                                if (op == ">" && i < expression.Length - 1 && expression[i + 1] == '>') continue;
                            }
                            return i;
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Special search for <, > to avoid <<, >>, <=, >=
        /// </summary>
        private static int FindComparisonOperatorAtLevel0(string expression, char op)
        {
            // Returns the rightmost single '<' or '>' outside parentheses that is not half of '<<'
            // or '>>' and is not followed by '='. Any other op gives -1. For '1<<2<3' it skips the
            // shift and returns 4.
            if (op != '<' && op != '>')
                return -1;

            int parenLevel = 0;

            for (int i = expression.Length - 1; i >= 0; i--)
            {
                char c = expression[i];
                if (c == ')') parenLevel++;
                else if (c == '(') parenLevel--;

                if (parenLevel == 0 && c == op)
                {
                    bool isReserved = false;
                    bool isEquals = false;

                    if (op == '<')
                    {
                        if ((i < expression.Length - 1) && expression[i + 1] == '<') isReserved = true;
                        if ((i > 0) && expression[i - 1] == '<') isReserved = true;
                        if ((i < expression.Length - 1) && expression[i + 1] == '=') isEquals = true;
                    }
                    else
                    {
                        if ((i < expression.Length - 1) && expression[i + 1] == '>') isReserved = true;
                        if ((i > 0) && expression[i - 1] == '>') isReserved = true;
                        if ((i < expression.Length - 1) && expression[i + 1] == '=') isEquals = true;
                    }

                    if (!isReserved && !isEquals)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }
        
        /// <summary>
        /// Attempts to parse a string as a long value.
        /// </summary>
        private static bool TryParseAsLong(string value, out long result)
        {
            // Integer text parses directly. Anything double.TryParse accepts in the invariant
            // culture is truncated toward zero, so '3.9' gives 3, '-3.9' gives -3 and '1E3' gives
            // 1000. Bitwise and shift operators therefore work on the whole part of a fractional
            // operand: '7.9|0' gives 7.
            result = 0;
            if (string.IsNullOrWhiteSpace(value))
                return false;
            if (long.TryParse(value, out result))
                return true;
            if (double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d))
            {
                result = (long)Math.Truncate(d);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Evaluates an operand expression, supporting:
        /// - Plain numbers (returns as-is if parseable)
        /// - Expressions with operators (+, -, *, /) that need evaluation
        /// - Recursive bitwise operations
        /// </summary>
        private static string EvaluateOperandExpression(string expr)
        {
            // Reduces one side of a split operator to text. Bitwise reduction runs first; if the
            // result is not yet a number, arithmetic runs through EvaluateNumericExpression and
            // the result is written in the invariant culture. For '7+1' as the left side of '<<2'
            // this returns '8'. On failure it returns the partly reduced text, which the caller's
            // TryParse rejects, so that operator is passed over.
            if (string.IsNullOrWhiteSpace(expr))
                return expr;

            // First try bitwise operations (which may contain numeric sub-expressions)
            string bitwiseResult = EvaluateBitwiseOperations(expr);
            
            // If it's now a plain number, return it
            if (double.TryParse(bitwiseResult, System.Globalization.NumberStyles.Float, 
                System.Globalization.CultureInfo.InvariantCulture, out double num))
            {
                return bitwiseResult;
            }

            // Otherwise, try to evaluate as a numeric expression (handles +, -, *, /)
            try
            {
                double result = EvaluateNumericExpression(bitwiseResult);
                return result.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                // If evaluation fails after bitwise resolution, return bitwise result
                return bitwiseResult;
            }
        }

        /// <summary>
        /// Resolves unary NOT operators (! and ~) up front.
        /// A NOT that follows an operator, comma or open paren is evaluated together with its operand
        /// (a number, identifier or parenthesized group) and replaced by the result.
        /// Leading NOT operators at the start of the expression are resolved the same way.
        /// Examples: "7-!0" → "7-1", "~0&0xFF" → "-1&0xFF"
        /// </summary>
        private static string PreProcessUnaryNotOperators(string expression)
        {
            // Resolves '!' and '~' used as prefixes before the binary operators are split. A NOT
            // counts as a prefix when it starts the text or follows one of the listed characters.
            // Its operand is a parenthesized group or a run of letters, digits and dots, and
            // chained NOTs such as '!~' are taken together. Each replacement restarts the scan, up
            // to 50 times.
            if (string.IsNullOrWhiteSpace(expression))
                return expression;

            // A NOT after a digit, letter or ')' is not in this set and is left alone, which keeps
            // the '!' of '5!=3' for the inequality search.
            char[] precedingOperators = { '+', '-', '*', '/', '(', '|', '&', '^', '<', '>', ',', '=' };
            string result = expression;
            int maxIterations = 50;

            while (maxIterations-- > 0)
            {
                bool changed = false;

                for (int i = 1; i < result.Length; i++)
                {
                    if ((result[i] == '!' || result[i] == '~') && precedingOperators.Contains(result[i - 1]))
                    {
                        int start = i;
                        int end = i + 1;

                        // Skip chained unary operators (e.g., !~x)
                        while (end < result.Length && (result[end] == '!' || result[end] == '~'))
                            end++;

                        // A NOT at the very end has no operand, so end stays at i + 1 and the
                        // check below skips it.
                        if (end < result.Length)
                        {
                            if (result[end] == '(')
                            {
                                // Operand is a parenthesized group
                                int depth = 1;
                                end++;
                                while (end < result.Length && depth > 0)
                                {
                                    if (result[end] == '(') depth++;
                                    else if (result[end] == ')') depth--;
                                    end++;
                                }
                            }
                            else
                            {
                                // Operand is a number or identifier
                                while (end < result.Length && (char.IsLetterOrDigit(result[end]) || result[end] == '.'))
                                    end++;
                            }
                        }

                        if (end > i + 1)
                        {
                            string unaryExpr = result.Substring(start, end - start);
                            string evaluated = EvaluateUnaryNotExpression(unaryExpr);
                            // EvaluateUnaryNotExpression returns its input unchanged when the
                            // operand does not reduce to a number, for example a name. That NOT
                            // then stays in place and the scan moves on.
                            if (evaluated != null && evaluated != unaryExpr)
                            {
                                result = result.Substring(0, start) + evaluated + result.Substring(end);
                                changed = true;
                                // Breaking out after one replacement means no position from the
                                // string before the splice is used again.
                                break;
                            }
                        }
                    }
                }

                if (!changed)
                    break;
            }

            // Resolve unary operators at the start of the expression
            while (result.Length > 0 && (result[0] == '!' || result[0] == '~'))
            {
                // The loop above starts at 1, so a NOT at position 0 is handled here. Traces: in
                // '~0&0xFF', '~0' becomes '-1', leaving '-1&0xFF'; '~~5' reduces to '5'.
                int end = 1;
                while (end < result.Length && (result[end] == '!' || result[end] == '~'))
                    end++;

                if (end < result.Length)
                {
                    if (result[end] == '(')
                    {
                        int depth = 1;
                        end++;
                        while (end < result.Length && depth > 0)
                        {
                            if (result[end] == '(') depth++;
                            else if (result[end] == ')') depth--;
                            end++;
                        }
                    }
                    else
                    {
                        while (end < result.Length && (char.IsLetterOrDigit(result[end]) || result[end] == '.'))
                            end++;
                    }
                }

                // A NOT followed directly by an operator, as in '!+3', or a NOT standing alone has
                // no operand and stops the loop.
                if (end <= 1)
                    break;

                string unaryExpr = result.Substring(0, end);
                string remainder = result.Substring(end);
                string evaluated = EvaluateUnaryNotExpression(unaryExpr);
                // An operand that cannot be reduced, such as a name, stops the loop with the NOT
                // still in place.
                if (evaluated == null || evaluated == unaryExpr)
                    break;

                result = evaluated + remainder;
            }

            return result;
        }

        /// <summary>
        /// Handles unary NOT operators: ! (logical NOT, 1 if operand is 0, else 0) and ~ (bitwise NOT).
        /// Returns the expression unchanged if the operand cannot be resolved to a number.
        /// </summary>
        private static string EvaluateUnaryNotExpression(string expr)
        {
            // '!' gives '1' for a zero operand and '0' for anything else, comparing as a double,
            // so '!0.5' is '0'. '~' truncates its operand to a long first and returns the
            // complement, so '~5' is '-6' and '~2.7' is '-3'. Nested prefixes are resolved
            // innermost first by recursion. If the operand does not reduce to a number, the input
            // is returned unchanged, which callers treat as no progress.
            if (string.IsNullOrWhiteSpace(expr))
                return expr;

            if (expr.StartsWith("!"))
            {
                string rest = expr.Substring(1);

                // Allow nested unary operators
                if (rest.StartsWith("!") || rest.StartsWith("~"))
                {
                    rest = EvaluateUnaryNotExpression(rest);
                }

                if (double.TryParse(EvaluateOperandExpression(rest), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double val))
                {
                    return (val != 0) ? "0" : "1";
                }
            }
            else if (expr.StartsWith("~"))
            {
                string rest = expr.Substring(1);
                
                // For bitwise NOT, allow nested unary operators
                if (rest.StartsWith("!") || rest.StartsWith("~"))
                {
                    rest = EvaluateUnaryNotExpression(rest);
                }

                if (TryParseAsLong(EvaluateOperandExpression(rest), out long num))
                {
                    return (~num).ToString();
                }
            }
            
            return expr;
        }

        /// <summary>
        /// Master function that handles bitwise operations in correct order.
        /// Processes outer parentheses first (to be transparent to operator resolution).
        /// NOTE: Parentheses should have ALREADY been evaluated by recursive function-based calls,
        /// so this mainly handles any remaining operators at current level.
        /// </summary>
        private static string EvaluateBitwiseOperations(string expression)
        {
            if (string.IsNullOrWhiteSpace(expression))
                return expression;

            // Spaces are stripped once here, so '1 << 8' and '1<<8' follow the same path.
            string expr = expression.Replace(" ", "");
            
            // Preprocess unary NOT operators for proper parsing
            expr = PreProcessUnaryNotOperators(expr);

            // Check if this is a fully-parenthesized expression (entire expr = (contents))
            if (expr.StartsWith("(") && expr.EndsWith(")"))
            {
                // Find the matching close paren for the first open paren
                int depth = 0;
                // The wrapper test walks the whole string. '(1|2)' reaches depth 0 only at its
                // last character and is unwrapped, while '(1)|(2)' reaches depth 0 at index 2 and
                // is not.
                bool fullyWrapped = true;
                
                for (int i = 0; i < expr.Length; i++)
                {
                    if (expr[i] == '(') depth++;
                    else if (expr[i] == ')') depth--;
                    
                    // If depth reaches 0 before the last char, it's not fully wrapped
                    if (depth == 0 && i < expr.Length - 1)
                    {
                        fullyWrapped = false;
                        break;
                    }
                }
                
                // If fully wrapped in parentheses, unwrap and recursively evaluate
                if (fullyWrapped)
                {
                    // Returning the inner result directly means an outer pair of parentheses never
                    // hides the operators inside it.
                    return EvaluateBitwiseOperations(expr.Substring(1, expr.Length - 2));
                }
            }

            // Resolve parenthesized expressions with operators (e.g., (0xI + 0xJ))
            if (expr.Contains("(") && expr.Contains(")"))
            {
                // Each pass takes the first ')' and the nearest '(' before it, which is always an
                // innermost group, reduces its content, and splices the number back.
                // '((1|2)<<1)&15' becomes '(3<<1)&15', then '6&15', and the operator search below
                // gives 6.
                int maxIterations = 50;
                while (maxIterations-- > 0)
                {
                    // Find closing paren, then trace back to matching open paren
                    int closePos = expr.IndexOf(')');
                    if (closePos < 0) break;
                    
                    int openPos = expr.LastIndexOf('(', closePos);
                    if (openPos < 0) break;
                    
                    string parenContent = expr.Substring(openPos + 1, closePos - openPos - 1);
                    
                    string resolved = null;
                    
                    // If the paren content has bitwise shift operators, recursively resolve them
                    if (parenContent.Contains("<<") || parenContent.Contains(">>") ||
                        parenContent.Contains("|") || parenContent.Contains("&") || parenContent.Contains("^") ||
                        parenContent.StartsWith("~") || parenContent.StartsWith("!"))
                    {
                        resolved = EvaluateBitwiseOperations(parenContent);
                    }
                    else
                    {
                        // No bitwise operators, resolve as arithmetic. This handles expressions like (64/1000*10).
                        try
                        {
                            // A group without bitwise operators is reduced as arithmetic, so
                            // '(7+1)' becomes '8'.
                            double doubleResult = EvaluateNumericExpression(parenContent);
                            // Check if result is a whole number
                            if (Math.Abs(doubleResult - Math.Round(doubleResult)) < 1e-10)
                            {
                                // Whole number - save as integer without decimal point
                                long longResult = (long)Math.Round(doubleResult);
                                // Results within 1e-10 of a whole number are written as integers,
                                // so later TryParseAsLong calls and shift counts read them
                                // exactly. A fractional group such as '(0.5+0.25)' stays '0.75'.
                                resolved = longResult.ToString();
                            }
                            else
                            {
                                // Fractional number
                                resolved = doubleResult.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            }
                        }
                        catch
                        {
                            // Fallback to bitwise eval if arithmetic fails
                            resolved = EvaluateBitwiseOperations(parenContent);
                        }
                    }

                    // A group that does not reduce to a number ends the pass loop. That group and
                    // any later ones stay in the text for the operator searches below.
                    if (resolved == null || (!long.TryParse(resolved, out long longVal) && 
                        !double.TryParse(resolved, System.Globalization.NumberStyles.Float, 
                            System.Globalization.CultureInfo.InvariantCulture, out double dblVal)))
                    {
                        break; // Can't resolve this paren, stop trying
                    }

                    // Replace (content) with resolved value
                    expr = expr.Substring(0, openPos) + resolved + expr.Substring(closePos + 1);
                }
            }

            // Quick check: if no bitwise operators exist, return as-is
            if (!expr.Contains("|") && !expr.Contains("&") && !expr.Contains("^") && 
                !expr.Contains("<<") && !expr.Contains(">>") && !expr.Contains("~") && !expr.Contains("!"))
            {
                // With none of these characters left, the text is returned as it is: '3+4' stays
                // for EvaluateNumericExpression. Comparisons without any of these characters, such
                // as '5<=3', also return here and are evaluated by DataTable.
                return expr;
            }

            // Process operators in reverse left-to-right (priority order)
            // Right-to-left processing ensures outer (rightmost) operators are processed last,
            // so operands contain fully-evaluated sub-expressions from earlier iterations
            try
            {
                // 7. Logical OR (||) - lowest precedence
                if (expr.Contains("||"))
                {
                    // Operators are tried from lowest to highest precedence, and the text is split
                    // at the rightmost occurrence, with each side reduced recursively. Splitting
                    // at the loosest operator first leaves the tighter ones to the recursion. So
                    // '1|2&3' splits at '|' into '1' and '2&3', giving 1|2 = 3, and splitting at
                    // the rightmost occurrence makes chains left-associative. If either side fails
                    // to reduce to a number, that operator is skipped and the next level is tried.
                    int pos = expr.LastIndexOf("||");
                    if (pos > 0 && pos < expr.Length - 2)
                    {
                        string leftRaw = expr.Substring(0, pos);
                        string rightRaw = expr.Substring(pos + 2);
                        string left = EvaluateOperandExpression(leftRaw);
                        string right = EvaluateOperandExpression(rightRaw);
                        
                        if (double.TryParse(left, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double leftDouble) &&
                            double.TryParse(right, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double rightDouble))
                        {
                            // Logical results are 1 or 0, and any nonzero operand counts as true,
                            // so '2||0' gives 1.
                            return (leftDouble != 0 || rightDouble != 0) ? "1" : "0";
                        }
                    }
                }
                
                // 6. Logical AND (&&)
                if (expr.Contains("&&"))
                {
                    int pos = expr.LastIndexOf("&&");
                    if (pos > 0 && pos < expr.Length - 2)
                    {
                        string leftRaw = expr.Substring(0, pos);
                        string rightRaw = expr.Substring(pos + 2);
                        string left = EvaluateOperandExpression(leftRaw);
                        string right = EvaluateOperandExpression(rightRaw);
                        
                        if (double.TryParse(left, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double leftDouble) &&
                            double.TryParse(right, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double rightDouble))
                        {
                            return (leftDouble != 0 && rightDouble != 0) ? "1" : "0";
                        }
                    }
                }

                // 5. OR (|) - Rightmost for right-to-left processing
                int orPos = -1;
                for (int i = expr.Length - 1; i >= 0; i--)
                {
                    // A '|' next to another '|' belongs to '||' and is skipped here.
                    if (expr[i] == '|' && !(i > 0 && expr[i - 1] == '|') && !(i < expr.Length - 1 && expr[i + 1] == '|'))
                    {
                        orPos = i;
                        break;
                    }
                }
                // A '|' at position 0 or at the end lacks an operand on one side and is passed
                // over.
                if (orPos > 0 && orPos < expr.Length - 1)
                {
                    string leftRaw = expr.Substring(0, orPos);
                    string rightRaw = expr.Substring(orPos + 1);
                    string left = EvaluateOperandExpression(leftRaw);
                    string right = EvaluateOperandExpression(rightRaw);

                    if (TryParseAsLong(left, out long leftNum) && TryParseAsLong(right, out long rightNum))
                    {
                        // Only apply bitwise OR for integer values
                        long result = leftNum | rightNum;
                        return result.ToString();
                    }
                }

                // 4. XOR (^)
                if (expr.Contains("^"))
                {
                    // '^' is always XOR here, never power: '2^8' gives 10, and '255^15' (from
                    // '0xFF^0x0F') gives 240. It has no doubled form, so LastIndexOf is enough.
                    int pos = expr.LastIndexOf('^');
                    if (pos > 0 && pos < expr.Length - 1)
                    {
                        string leftRaw = expr.Substring(0, pos);
                        string rightRaw = expr.Substring(pos + 1);
                        string left = EvaluateOperandExpression(leftRaw);
                        string right = EvaluateOperandExpression(rightRaw);

                        if (TryParseAsLong(left, out long leftNum) && TryParseAsLong(right, out long rightNum))
                        {
                            // Only apply bitwise XOR for integer values
                            long result = leftNum ^ rightNum;
                            return result.ToString();
                        }
                    }
                }

                // 3. AND (&) - Rightmost for right-to-left processing
                int andPos = -1;
                for (int i = expr.Length - 1; i >= 0; i--)
                {
                    // AND binds tighter than XOR and OR because it is tried after them. '6^3&1'
                    // splits at '^' into 6 and '3&1' = 1, giving 7.
                    if (expr[i] == '&' && !(i > 0 && expr[i - 1] == '&') && !(i < expr.Length - 1 && expr[i + 1] == '&'))
                    {
                        andPos = i;
                        break;
                    }
                }
                if (andPos > 0 && andPos < expr.Length - 1)
                {
                    string leftRaw = expr.Substring(0, andPos);
                    string rightRaw = expr.Substring(andPos + 1);
                    string left = EvaluateOperandExpression(leftRaw);
                    string right = EvaluateOperandExpression(rightRaw);

                    if (TryParseAsLong(left, out long leftNum) && TryParseAsLong(right, out long rightNum))
                    {
                        // Only apply bitwise AND for integer values
                        long result = leftNum & rightNum;
                        return result.ToString();
                    }
                }
                
                // 3b. Equality comparison (==)
                int eqPos = FindOperatorAtLevel0(expr, "==");
                // Comparisons are tried after the bitwise operators, so they bind tighter:
                // '1&2==2' splits at '&' into 1 and '2==2' = 1, giving 1. A difference below 1e-10
                // counts as equal, and '!=' below uses the same tolerance the other way round.
                if (eqPos > 0 && eqPos < expr.Length - 2)
                {
                    string leftRaw = expr.Substring(0, eqPos);
                    string rightRaw = expr.Substring(eqPos + 2);
                    string left = EvaluateOperandExpression(leftRaw);
                    string right = EvaluateOperandExpression(rightRaw);

                    if (double.TryParse(left, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double leftDouble) &&
                        double.TryParse(right, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double rightDouble))
                    {
                        return (Math.Abs(leftDouble - rightDouble) < 1e-10) ? "1" : "0";
                    }
                }

                // 3c. NOT EQUAL comparison (!=)
                int neqPos = FindOperatorAtLevel0(expr, "!=");
                if (neqPos > 0 && neqPos < expr.Length - 2)
                {
                    string leftRaw = expr.Substring(0, neqPos);
                    string rightRaw = expr.Substring(neqPos + 2);
                    string left = EvaluateOperandExpression(leftRaw);
                    string right = EvaluateOperandExpression(rightRaw);

                    if (double.TryParse(left, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double leftDouble) &&
                        double.TryParse(right, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double rightDouble))
                    {
                        return (Math.Abs(leftDouble - rightDouble) >= 1e-10) ? "1" : "0";
                    }
                }

                // 3d. Less than or equal (<=)
                int leqPos = FindOperatorAtLevel0(expr, "<=");
                if (leqPos > 0 && leqPos < expr.Length - 2)
                {
                    string leftRaw = expr.Substring(0, leqPos);
                    string rightRaw = expr.Substring(leqPos + 2);
                    string left = EvaluateOperandExpression(leftRaw);
                    string right = EvaluateOperandExpression(rightRaw);

                    if (double.TryParse(left, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double leftDouble) &&
                        double.TryParse(right, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double rightDouble))
                    {
                        return (leftDouble <= rightDouble) ? "1" : "0";
                    }
                }

                // 3e. Greater than or equal (>=)
                int geqPos = FindOperatorAtLevel0(expr, ">=");
                if (geqPos > 0 && geqPos < expr.Length - 2)
                {
                    string leftRaw = expr.Substring(0, geqPos);
                    string rightRaw = expr.Substring(geqPos + 2);
                    string left = EvaluateOperandExpression(leftRaw);
                    string right = EvaluateOperandExpression(rightRaw);

                    if (double.TryParse(left, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double leftDouble) &&
                        double.TryParse(right, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double rightDouble))
                    {
                        return (leftDouble >= rightDouble) ? "1" : "0";
                    }
                }

                // 3f. Less than (<)
                int ltPos = FindComparisonOperatorAtLevel0(expr, '<');
                // Single '<' and '>' are located with FindComparisonOperatorAtLevel0, so neither
                // half of a shift nor the first character of '<=' or '>=' is taken.
                if (ltPos > 0 && ltPos < expr.Length - 1)
                {
                    string leftRaw = expr.Substring(0, ltPos);
                    string rightRaw = expr.Substring(ltPos + 1);
                    string left = EvaluateOperandExpression(leftRaw);
                    string right = EvaluateOperandExpression(rightRaw);

                    if (double.TryParse(left, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double leftDouble) &&
                        double.TryParse(right, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double rightDouble))
                    {
                        return (leftDouble < rightDouble) ? "1" : "0";
                    }
                }

                // 3g. Greater than (>)
                int gtPos = FindComparisonOperatorAtLevel0(expr, '>');
                if (gtPos > 0 && gtPos < expr.Length - 1)
                {
                    string leftRaw = expr.Substring(0, gtPos);
                    string rightRaw = expr.Substring(gtPos + 1);
                    string left = EvaluateOperandExpression(leftRaw);
                    string right = EvaluateOperandExpression(rightRaw);

                    if (double.TryParse(left, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double leftDouble) &&
                        double.TryParse(right, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double rightDouble))
                    {
                        return (leftDouble > rightDouble) ? "1" : "0";
                    }
                }
                
                // 2. Left shift (<<)
                int shlPos = FindOperatorAtLevel0(expr, "<<");
                // Shifts bind tightest of the binary operators handled here: '1<<8|1' splits at
                // '|' first and gives 256|1 = 257. The count is cast to int, and C# uses only its
                // low six bits for a long, so '1<<64' gives 1 and '1<<65' gives 2.
                if (shlPos > 0 && shlPos < expr.Length - 2)
                {
                    string leftRaw = expr.Substring(0, shlPos);
                    string rightRaw = expr.Substring(shlPos + 2);
                    string left = EvaluateOperandExpression(leftRaw);
                    string right = EvaluateOperandExpression(rightRaw);

                    if (TryParseAsLong(left, out long leftNum) && TryParseAsLong(right, out long rightNum))
                    {
                        long result = leftNum << (int)rightNum;
                        return result.ToString();
                    }
                }

                // Right shift (>>)
                int shrPos = FindOperatorAtLevel0(expr, ">>");
                if (shrPos > 0 && shrPos < expr.Length - 2)
                {
                    string leftRaw = expr.Substring(0, shrPos);
                    string rightRaw = expr.Substring(shrPos + 2);
                    string left = EvaluateOperandExpression(leftRaw);
                    string right = EvaluateOperandExpression(rightRaw);

                    if (TryParseAsLong(left, out long leftNum) && TryParseAsLong(right, out long rightNum))
                    {
                        // '>>' on a long keeps the sign, so '-16>>2' gives -4.
                        long result = leftNum >> (int)rightNum;
                        return result.ToString();
                    }
                }

                // 1. Unary NOT (~)
                if (expr.StartsWith("~"))
                {
                    // Prefix NOTs normally disappear in PreProcessUnaryNotOperators. These two
                    // branches cover a NOT that is still at the front: '~' works on the truncated
                    // long and '!' on the double.
                    string operand = expr.Substring(1);
                    if (TryParseAsLong(EvaluateOperandExpression(operand), out long num))
                    {
                        long result = ~num;
                        return result.ToString();
                    }
                }

                // 1b. Unary Logical NOT (!)
                if (expr.StartsWith("!"))
                {
                    string operand = expr.Substring(1);
                    if (double.TryParse(EvaluateOperandExpression(operand), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double val))
                    {
                        return (val == 0) ? "1" : "0";
                    }
                }
            }
            catch
            {
                // If parsing fails, return expression unchanged
            }

            // No known operator pattern, return as-is
            return expr;
        }
        
        /// <summary>
        /// Runs first in Evaluate, on the raw text, so malformed literals are reported before any
        /// rewriting changes them. It throws ArgumentException, which TryEvaluate rethrows, in four
        /// cases: the first 0b literal holds a digit other than 0 or 1; the first 0x literal holds
        /// a letter outside A to F; a letter directly follows ')', as in '(1+2)PI'; or a digit is
        /// followed by letters and '(' with no operator, as in '5SQRT(4)'.
        /// </summary>
        private static void ValidateExpression(string expression)
        {
            // Regex for unclosed binary literals (0b followed by digits)
            System.Text.RegularExpressions.Regex binaryPattern = new System.Text.RegularExpressions.Regex(@"(?<![0-9A-Za-z])0[bB]([0-9]+)", 
                System.Text.RegularExpressions.RegexOptions.Compiled);
            System.Text.RegularExpressions.Match binaryMatch = binaryPattern.Match(expression);
            if (binaryMatch.Success)
            {
                // Check if the binary number contains invalid characters
                string digits = binaryMatch.Groups[1].Value;
                foreach (char c in digits)
                {
                    if (c != '0' && c != '1')
                    {
                        throw new ArgumentException($"Invalid binary literal: 0b{digits}. Binary numbers can only contain 0 and 1.");
                    }
                }
            }

            // Regex for unclosed hex literals (0x followed by any hex-like chars OR invalid letters G-Z)
            // Match 0x followed by multiple characters (to catch both G-Z and hex combinations)
            System.Text.RegularExpressions.Regex hexPattern = new System.Text.RegularExpressions.Regex(@"0[xX]([0-9A-Za-z]+)", 
                System.Text.RegularExpressions.RegexOptions.Compiled);
            System.Text.RegularExpressions.Match hexMatch = hexPattern.Match(expression);
            if (hexMatch.Success)
            {
                // Check if the hex number contains invalid characters
                string digits = hexMatch.Groups[1].Value;
                foreach (char c in digits)
                {
                    if (!((c >= '0' && c <= '9') || (c >= 'A' && c <= 'F') || (c >= 'a' && c <= 'f')))
                    {
                        throw new ArgumentException($"Invalid hexadecimal literal: 0x{digits}. Hex numbers can only contain 0-9 and A-F.");
                    }
                }
            }

            // Regex for implicit multiplication with unbalanced parenthesis (e.g., "5(5-3)" without * operator)
            // This catches potential mathematical errors where the user forgot to add a * operator
            System.Text.RegularExpressions.Regex implicitMultPattern = new System.Text.RegularExpressions.Regex(@"\)[A-Za-z]", 
                System.Text.RegularExpressions.RegexOptions.Compiled);
            // Implicit multiplication such as '(2)x' is rejected here, while ')(' and ')2' are
            // left to the later stages.
            if (implicitMultPattern.IsMatch(expression))
            {
                throw new ArgumentException("Invalid expression: missing operator between expressions.");
            }

            // Regex for missing operator between number and paren expression (e.g., "0x08(~D79C+032)")
            // Match patterns like number followed immediately by a function/paren without operator
            // But exclude valid exponent notation (e.g., 1E+3, 2E-5, 123E3)
            System.Text.RegularExpressions.Regex missingOpPattern = new System.Text.RegularExpressions.Regex(@"(?<![A-Za-z])\d[A-Za-z]+\(", 
                System.Text.RegularExpressions.RegexOptions.Compiled);
            System.Text.RegularExpressions.Match missingOpMatch = missingOpPattern.Match(expression);
            // The lookbehind excludes a match preceded by a letter, so the '2D(' inside
            // 'ATAN2D(1,1)' is not flagged. A match containing a 0x or 0b prefix, as in '0xAB(',
            // is let through here.
            if (missingOpMatch.Success)
            {
                // Check if this is valid exponent notation (e.g., 1E+3, 2E-5, 123E+3)
                string matchedText = missingOpMatch.Value;
                // If it matches exponent pattern like "1E+", "2E-", "123E+", don't throw error
                if (!System.Text.RegularExpressions.Regex.IsMatch(matchedText, @"\d[eE][+-]?\d") &&
                    !System.Text.RegularExpressions.Regex.IsMatch(matchedText, @"0[xXbB]"))
                {
                    throw new ArgumentException("Invalid expression: missing operator between number and function.");
                }
            }
        }
        
        /// <summary>
        /// Evaluates a mathematical expression with support for constants (PI, E) and functions.
        /// Example: Evaluate("2*PI") → 6.28318... or Evaluate("sin(PI/2)") → 1.0
        /// </summary>
        public static double Evaluate(string expression)
        {
            // The order of stages matters. Validation sees the raw text, and ** and % become POW
            // and MOD before hex conversion, so operands like '0x10%3' are cut out whole.
            // Functions run before constants, so 'DEG2RAD(30)' is a call while a bare 'DEG2RAD'
            // becomes the constant. Trace: '2**8+0x0F' becomes 'POW(2,8)+0x0F', then
            // 'POW(2,8)+15', then '256+15', and finally 271.
            if (string.IsNullOrWhiteSpace(expression))
                throw new ArgumentException("Expression cannot be empty");

            // Validate expression for unclosed literals before processing
            ValidateExpression(expression);

            // PRE-PROCESS: Convert operators before DataTable sees them
            // ** → POW(), % → MOD(), hex/binary → decimal
            expression = ConvertDoubleStarOperator(expression);  // Python-style power: a**b → POW(a,b)
            expression = ConvertModuloOperator(expression);
            expression = ConvertHexNumbers(expression);
            expression = ConvertBinaryNumbers(expression);

            // EVALUATE: Functions first, then constants and operators
            expression = EvaluateFunctions(expression);
            expression = SubstituteConstants(expression);
            
            // Check for NaN/infinity markers from function results and return directly
            if (expression.Contains("__NAN__"))
            {
                // Markers are checked NaN first, then positive and then negative infinity, and any
                // marker decides the whole result. 'SQRT(-1)*0' is NaN, and 'LOG(0)+EXP(1000)'
                // holds both infinity markers and returns positive infinity.
                return double.NaN;
            }
            if (expression.Contains("__POSINF__"))
            {
                return double.PositiveInfinity;
            }
            if (expression.Contains("__NEGINF__"))
            {
                return double.NegativeInfinity;
            }
            
            // Apply bitwise operations ONLY if expression contains them
            // This preserves numeric strings like "512" when no bitwise operators are present
            if (expression.Contains("^") || expression.Contains("|") || expression.Contains("&") || 
                expression.Contains("<<") || expression.Contains(">>") ||
                expression.Contains("~") || expression.Contains("!"))
            {
                // A single '<' and '==' are not in this list, so '5<3' or '5==5' skip bitwise
                // reduction and are compared by DataTable; '!=' is caught through its '!'.
                expression = EvaluateBitwiseOperations(expression);
            }
            // By this point the bitwise stage has replaced every operator it could reduce with its
            // numeric result.
            return EvaluateNumericExpression(expression);
        }

        /// <summary>
        /// Safe version of Evaluate that returns false if evaluation fails.
        /// Argument errors are still thrown.
        /// </summary>
        public static bool TryEvaluate(string expression, out double result)
        {
            // Only failures that are not ArgumentException give false. Validation errors,
            // argument-count errors and errors wrapped by EvaluateNumericExpression all arrive as
            // ArgumentException, so they still throw from here.
            result = 0;
            try
            {
                result = Evaluate(expression);
                return true;
            }
            catch (ArgumentException)
            {
                // Argument errors should be rethrown
                throw;
            }
            catch(Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Evaluates a mathematical expression and returns a MathResult with saturation indicators.
        /// Handles overflow/underflow by saturating to MaxValue/MinValue with status flags.
        /// </summary>
        public static MathResult EvaluateWithResult(string expression)
        {
            // Catches every exception, including the ArgumentException that TryEvaluate lets
            // through, and reports it as a MathResult with Value 0 and the exception message. A
            // successful value is wrapped by MathResult.FromValue. Infinities additionally get the
            // overflow or underflow flag, IsSaturated and a message; NaN gets only a message.
            try
            {
                double value = Evaluate(expression);
                MathResult result = MathResult.FromValue(value);

                // Check for saturation (infinity from overflow)
                if (double.IsPositiveInfinity(value))
                {
                    result.IsOverflow = true;
                    result.IsSaturated = true;
                    result.ErrorMessage = "Result is positive infinity (overflow)";
                }
                else if (double.IsNegativeInfinity(value))
                {
                    result.IsUnderflow = true;
                    result.IsSaturated = true;
                    result.ErrorMessage = "Result is negative infinity (underflow)";
                }
                else if (double.IsNaN(value))
                {
                    result.ErrorMessage = "Result is undefined (NaN)";
                }

                return result;
            }
            catch (Exception ex)
            {
                // Return a result with error info
                return new MathResult
                {
                    Value = 0,
                    ErrorMessage = ex.Message
                };
            }
        }

        /// <summary>
        /// Safe version of EvaluateWithResult that returns false if evaluation completely fails.
        /// Returns a valid MathResult (possibly with error or saturation) in the out parameter.
        /// </summary>
        public static bool TryEvaluateWithResult(string expression, out MathResult result)
        {
            // EvaluateWithResult already catches its own exceptions. The result here is true when
            // no message was set, or when a message accompanies a value that MathResult reports
            // through IsInfinity or IsNaN.
            try
            {
                result = EvaluateWithResult(expression);
                // Return true unless we have a catastrophic failure (no value at all)
                return string.IsNullOrEmpty(result.ErrorMessage) || result.IsInfinity || result.IsNaN;
            }
            catch
            {
                result = new MathResult { Value = 0, ErrorMessage = "Evaluation failed" };
                return false;
            }
        }

        /// <summary>
        /// Formats a raw double result for display, handling infinity and saturation appropriately.
        /// PositiveInfinity → display as integer max OR as float max with saturation note
        /// NegativeInfinity → display as integer min OR as float min with saturation note
        /// NaN → "NaN (undefined)"
        /// </summary>
        public static string FormatResult(double value, bool isFloatingPoint = true)
        {
            // Handle NaN
            if (double.IsNaN(value))
            {
                // Turns a value into display text. Infinities print as the limit of the chosen
                // type followed by '(saturated)'. In integer mode other values are clamped the
                // same way or rounded with Math.Round's default to-even rule, so 2.5 shows 2 and
                // 3.5 shows 4. In floating mode, noise below 1e-12 is rounded away, whole numbers
                // print without a decimal point, and other values use G15.
                return "NaN (undefined)";
            }

            // Handle PositiveInfinity
            if (double.IsPositiveInfinity(value))
            {
                // Use float max OR integer max with saturation indicator
                if (!isFloatingPoint)
                {
                    // Integer infinity → integer max with saturation note
                    return $"{long.MaxValue} (saturated)"; // Shows it's at the max limit
                }
                else
                {
                    // Floating-point infinity → float max with saturation note
                    return $"{double.MaxValue.ToString("G15")} (saturated)";
                }
            }

            // Handle NegativeInfinity
            if (double.IsNegativeInfinity(value))
            {
                // Use float min OR integer min with saturation indicator
                if (!isFloatingPoint)
                {
                    // Integer infinity → integer min with saturation note
                    return $"{long.MinValue} (saturated)"; // Shows it's at the min limit
                }
                else
                {
                    // Floating-point infinity → float min with saturation note
                    return $"{double.MinValue.ToString("G15")} (saturated)";
                }
            }

            // Handle integer types - round to nearest
            if (!isFloatingPoint)
            {
                // Saturate integer values
                if (value > long.MaxValue) return $"{long.MaxValue} (saturated)";
                if (value < long.MinValue) return $"{long.MinValue} (saturated)";
                // Rounding happens before the cast, so 7.6 shows 8 rather than the 7 a plain cast
                // would give.
                return ((long)Math.Round(value)).ToString();
            }

            // For floating-point, handle precision rounding aggressively (e.g. 628.00000000000011)
            // Using 12 digits of precision to ensure we don't display rounding artifacts
            double cleaned = Math.Round(value, 12);
            // Trace: 628.00000000000011 rounds at 12 decimals to 628, and the difference is below
            // 1e-12, so the value becomes 628 and prints as '628'. 0.30000000000000004 becomes 0.3
            // and prints through G15 as '0.3'. After this, any magnitude below 1e-12, such as
            // 5e-13, prints as '0'.
            if (Math.Abs(value - cleaned) < 1e-12)
            {
                value = cleaned;
            }

            // Check for effectively zero
            if (Math.Abs(value) < 1e-12)
                return "0";

            // Check if value is a whole number
            double rounded = Math.Round(value);
            // Whole numbers within the long range print through a long cast, so 1e15 shows
            // '1000000000000000' rather than G15's '1E+15'; beyond that range G15 is used.
            if (Math.Abs(value - rounded) < 1e-12)
            {
                // Return as integer if it's a whole number
                if (rounded > long.MaxValue || rounded < long.MinValue)
                    return value.ToString("G15", System.Globalization.CultureInfo.InvariantCulture);
                return ((long)rounded).ToString();
            }

            // Return as float - use G15 for precision display
            return value.ToString("G15", System.Globalization.CultureInfo.InvariantCulture);
        }
        
        /// <summary>
        /// Gets all available constants and their values for display.
        /// </summary>
        public static IReadOnlyDictionary<string, double> GetAvailableConstants()
        {
            // Returns the same dictionary instance that SubstituteConstants uses, typed as
            // read-only. ANS is not in it, since ANS is substituted separately.
            return MathConstants;
        }
        
        /// <summary>
        /// Gets all available functions for display.
        /// </summary>
        public static IEnumerable<string> GetAvailableFunctions()
        {
            // The names come from MathFunctions, so aliases such as CEILING and TRUNC appear as
            // separate entries, and the key collection is a live view of the dictionary.
            return MathFunctions.Keys;
        }

        /// <summary>
        /// Checks if an identifier is a math function, a constant or ANS.
        /// </summary>
        public static bool IsMathFunctionOrConstant(string identifier)
        {
            // Applies the same name test that ContainsParameterReference and
            // ExtractParameterReference make inline: ANS in any case, or any key of either table.
            // Blank input gives false.
            if (string.IsNullOrWhiteSpace(identifier))
                return false;

            if (identifier.Equals("ANS", StringComparison.OrdinalIgnoreCase))
                return true;

            return MathConstants.ContainsKey(identifier) || MathFunctions.ContainsKey(identifier);
        }

        /// <summary>
        /// Gets the help text for the MATH? command.
        /// </summary>
        public static string GetMathHelpText()
        {
            // Builds a fixed-width box with a StringBuilder, starting with blank lines. Most rows
            // are literal text; only the ANS row, the constant rows and the function rows are
            // computed. The literal examples are not evaluated here, so a change to operator
            // behaviour has to be copied into these strings by hand.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("\n");
            sb.AppendLine("+----------------------------------------------------------------+");
            sb.AppendLine("|              TERMINAL MATH EXPRESSION HELP                     |");
            sb.AppendLine("+----------------------------------------------------------------+");
            sb.AppendLine("| All calculations use 64-bit double-precision floating point   |");
            sb.AppendLine("+----------------------------------------------------------------+");
            
            sb.AppendLine("| OPERATORS                                                      |");
            sb.AppendLine("+----------------------------------------------------------------+");
            sb.AppendLine("| Arithmetic: + - * / %                 (% is modulo)            |");
            sb.AppendLine("| Power:      ** or POW(x,y)            Example: 2**8 = 256      |");
            sb.AppendLine("| Bitwise:    ^ (XOR), | (OR), & (AND)                           |");
            sb.AppendLine("| Shift:      << (left), >> (right)     Example: 1<<8 = 256      |");
            sb.AppendLine("| NOT:        ~ (bitwise), ! (logical)  ~0xFF = -256, !0 = 1     |");
            sb.AppendLine("| Grouping:   ( )                                                |");
            sb.AppendLine("+----------------------------------------------------------------+");
            
            sb.AppendLine("| NUMBER FORMATS                                                  |");
            sb.AppendLine("+----------------------------------------------------------------+");
            sb.AppendLine("| Decimal:    123, 3.14, 1.5e3 (scientific)                      |");
            sb.AppendLine("| Hex:        0xFF, 0xABCD                                        |");
            sb.AppendLine("| Binary:     0b1010, 0b11111111                                  |");
            sb.AppendLine("+----------------------------------------------------------------+");
            sb.AppendLine("| IMPORTANT: ^ is ALWAYS XOR, not power!                         |");
            sb.AppendLine("|   2^8 = 10 (XOR)     2**8 = 256 (power)                        |");
            sb.AppendLine("|   Use ** or POW() for exponentiation.                          |");
            sb.AppendLine("+----------------------------------------------------------------+");
            sb.AppendLine("| Usage: Can be used in queries, assignments, or standalone      |");
            sb.AppendLine("| Examples: aspeed/1000, 2**8, sind(90)**2, SQRT(2)*PI           |");
            sb.AppendLine("+----------------------------------------------------------------+");
            
            sb.AppendLine("| ANS - Last Answer                                              |");
            sb.AppendLine("+----------------------------------------------------------------+");
            sb.AppendLine("| ANS holds the result of the last math expression or query.    |");
            sb.AppendLine("| Use ANS in subsequent expressions to reference the last result.|");
            sb.AppendLine("| Examples: aspeed (query) -> ANS*2, 2**8 -> ANS+100            |");
            // ANS is shown with G15, left-aligned in 47 characters to keep the right border in
            // place. The no-answer row is shown until SetLastAnswer has run once.
            if (_hasLastAnswer)
                sb.AppendLine($"| Current ANS = {_lastAnswer,-47:G15}|");
            else
                sb.AppendLine("| Current ANS = (no previous result)                            |");
            sb.AppendLine("+----------------------------------------------------------------+");
            
            sb.AppendLine("| CONSTANTS (case-insensitive)                                   |");
            sb.AppendLine("+----------------------------------------------------------------+");
            // Constant rows repeat the formulas from MathConstants rather than reading the
            // dictionary, and format each value with G10 in a 20-character column.
            sb.AppendLine($"| {"PI",-10} = {Math.PI,-20:G10}                    |");
            sb.AppendLine($"| {"E",-10} = {Math.E,-20:G10}                    |");
            sb.AppendLine($"| {"TAU",-10} = {2 * Math.PI,-20:G10}                    |");
            sb.AppendLine($"| {"SQRT2",-10} = {Math.Sqrt(2),-20:G10}                    |");
            sb.AppendLine($"| {"SQRT3",-10} = {Math.Sqrt(3),-20:G10}                    |");
            sb.AppendLine($"| {"PHI",-10} = {(1 + Math.Sqrt(5)) / 2,-20:G10}                    |");
            sb.AppendLine("+----------------------------------------------------------------+");
            
            sb.AppendLine("| ANGLE CONVERSION (constant OR function)                        |");
            sb.AppendLine("+----------------------------------------------------------------+");
            sb.AppendLine($"| {"DEG2RAD",-10} = {Math.PI / 180.0,-20:G10}                    |");
            sb.AppendLine("|   As constant: sin(30*DEG2RAD) or 45*DEG2RAD                   |");
            sb.AppendLine("|   As function: sin(DEG2RAD(30)) or DEG2RAD(45)                 |");
            sb.AppendLine($"| {"RAD2DEG",-10} = {180.0 / Math.PI,-20:G10}                    |");
            sb.AppendLine("|   As constant: PI*RAD2DEG or 1.5708*RAD2DEG                    |");
            sb.AppendLine("|   As function: RAD2DEG(PI) or RAD2DEG(1.5708)                  |");
            sb.AppendLine("+----------------------------------------------------------------+");
            
            sb.AppendLine("| FUNCTIONS (case-insensitive)                                   |");
            sb.AppendLine("+----------------------------------------------------------------+");
            
            // Organize functions by category
            var categories = new[]
            {
                ("Basic Math", new[] { "SQRT", "ABS", "POW", "SIGN", "MOD" }),
                ("Trigonometric (radians)", new[] { "SIN", "COS", "TAN", "ASIN", "ACOS", "ATAN", "ATAN2" }),
                ("Trigonometric (degrees)", new[] { "SIND", "COSD", "TAND", "ASIND", "ACOSD", "ATAND", "ATAN2D" }),
                ("Hyperbolic", new[] { "SINH", "COSH", "TANH" }),
                ("Logarithmic", new[] { "LOG", "LOG10", "LOG2", "LN", "EXP" }),
                ("Comparison", new[] { "MIN", "MAX" }),
                ("Rounding", new[] { "ROUND", "FLOOR", "CEIL", "TRUNC" })
            };
            
            // Each row is padded to 65 characters before the closing bar, and PadRight never
            // truncates, so a longer description pushes the bar out. Names missing from
            // FunctionDescriptions are skipped by TryGetValue. Aliases such as CEILING, and the
            // angle conversion functions, are not in these category lists.
            foreach (var (category, funcs) in categories)
            {
                sb.AppendLine($"| --- {category} ---".PadRight(65) + "|");
                foreach (string func in funcs)
                {
                    if (FunctionDescriptions.TryGetValue(func, out string desc))
                    {
                        string line = $"|   {desc}";
                        sb.AppendLine(line.PadRight(65) + "|");
                    }
                }
            }
            sb.AppendLine("+----------------------------------------------------------------+");
            
            sb.AppendLine("| POWER OPERATOR: Use ** or POW() for exponentiation             |");
            sb.AppendLine("|   2**8 = 256, sind(90)**2 = 1, (1+1)**10 = 1024                |");
            sb.AppendLine("|   POW(2,8) = 256, POW(1+1,10) = 1024                           |");
            sb.AppendLine("+----------------------------------------------------------------+");
            
            sb.AppendLine("| BITWISE OPERATORS                                              |");
            sb.AppendLine("+----------------------------------------------------------------+");
            sb.AppendLine("| XOR: 0xFF^0x0F = 240, 0b1010^0b0011 = 9                        |");
            sb.AppendLine("| OR:  0xF0|0x0F = 255, 0b1000|0b0001 = 9                        |");
            sb.AppendLine("| AND: 0xFF&0x0F = 15,  0b1111&0b0101 = 5                        |");
            sb.AppendLine("| NOT: ~0xFF&0xFFFF = 65280, !0 = 1, !5 = 0                      |");
            sb.AppendLine("| SHIFT: 1<<8 = 256, 256>>4 = 16, (7+1)<<2 = 32                  |");
            sb.AppendLine("+----------------------------------------------------------------+");
            
            sb.AppendLine("| COMPARISON OPERATORS                                           |");
            sb.AppendLine("+----------------------------------------------------------------+");
            sb.AppendLine("| <  Less than            5<3 = 0, 3<5 = 1                       |");
            sb.AppendLine("| >  Greater than         5>3 = 1, 3>5 = 0                       |");
            sb.AppendLine("| <= Less or equal        5<=5 = 1, 6<=5 = 0                     |");
            sb.AppendLine("| >= Greater or equal     5>=5 = 1, 4>=5 = 0                     |");
            sb.AppendLine("| == Equal                5==5 = 1, 5==3 = 0                     |");
            sb.AppendLine("| != Not equal            5!=3 = 1, 5!=5 = 0                     |");
            sb.AppendLine("| Results: 1 = true, 0 = false. Can be used in arithmetic:      |");
            sb.AppendLine("|   (5>3)*10 = 10, (3>5)*10 = 0, (agendata[1]>0)+1               |");
            sb.AppendLine("+----------------------------------------------------------------+");
            
            sb.AppendLine("| AGGREGATE FUNCTIONS WITH ARRAYS                                |");
            sb.AppendLine("+----------------------------------------------------------------+");
            sb.AppendLine("| MIN, MAX, AVG, SUM can aggregate parameter array ranges:       |");
            sb.AppendLine("|   MIN(agendata[1-10]) - minimum of agendata[1] to [10]         |");
            sb.AppendLine("|   MAX(agendata[*])    - maximum of all agendata elements       |");
            sb.AppendLine("|   AVG(agendata[1-5])  - average of agendata[1] to [5]          |");
            sb.AppendLine("|   SUM(agendata[1,3,5])- sum of agendata[1], [3], [5]           |");
            sb.AppendLine("| Note: These query the controller for each array element.       |");
            sb.AppendLine("+----------------------------------------------------------------+");
            
            sb.AppendLine("| OVERFLOW HANDLING: Large values are saturated with indicator   |");
            sb.AppendLine("|   2**64 -> 9223372036854775807 (saturated)                     |");
            sb.AppendLine("+----------------------------------------------------------------+");
            
            sb.AppendLine("| Type MATH, MATH? or HELP MATH to show this help                |");
            sb.AppendLine("+----------------------------------------------------------------+");
            
            return sb.ToString();
        }
    }
}
