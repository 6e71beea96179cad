/*
 * Turns one typed terminal line into the controller messages it stands for, and formats each reply
 * for display. The constructor picks the kind of line (empty, Ethernet-only special, math, a
 * prefix ending in '*', a '*' or alias axis group, or an array index list) and normalizes any
 * assignment. The caller then alternates GetNextMessage and FormatReplyStr, because formatting
 * reads the cursors that the last GetNextMessage advanced. A math line over parameters first
 * yields queries. After the last reply, FormatMathReply builds the resolved line as a nested
 * TerminalMessage, and both methods delegate to it from then on.
 */
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TerminalControls
{
    internal class TerminalMessage
    {
        private static readonly MnemonicHelper _MH = new MnemonicHelper();
        private static readonly CanDescriptionBuilder _CCCB = new CanDescriptionBuilder();

        private readonly string _Mnemonic;

        /// <summary>
        /// Stays empty for empty lines, special lines and lines that expand over axes.
        /// </summary>
        private readonly string _SingleAxis = "";
        /// <summary>
        /// Keeps its leading '=' or ',' and is appended to each message sent. It stays empty for
        /// queries.
        /// </summary>
        private readonly string _Assignment = "";
        private readonly List<char> _Axes;
        private readonly List<int> _Arrays;
        private readonly List<string> _MultiMsg;

        /// <summary>
        /// The cursors start at -1 so the first increment in GetNextMessage reaches 0.
        /// FormatReplyStr reads them as the element whose reply is being formatted.
        /// </summary>
        private int _AxisIdx = -1;
        private int _ArrayIdx = -1;
        private int _MultiMsgIdx = -1;
        /// <summary>
        /// Lets a plain single line be sent once. After that, GetNextMessage returns null.
        /// </summary>
        private bool _SingleHandled;

        /// <summary>
        /// Set when a '*' or alias axis is used with a mnemonic that is not axis-related. The line
        /// is then sent once on axis A, and replies get an "A: " prefix.
        /// </summary>
        internal bool ForceOnlyA { get; }

        /// <summary>
        /// Set from the parameter data for =DEFAULT, =MIN or =MAX, or from a constant math
        /// assignment. Otherwise it is null.
        /// </summary>
        internal double? ReplacedValue { get; private set; }

        internal bool IsMultiArray => _Arrays != null;
        internal bool IsMultiAxes => _Axes != null;
        internal bool IsMultiMsg => _MultiMsg != null;

        /// <summary>
        /// Math lines count as multi, so they skip the single-message path.
        /// </summary>
        internal bool IsMultiAny => IsMultiArray || IsMultiAxes || IsMultiMsg || IsMath;

        internal string SingleAxis => _SingleAxis;
        internal string Mnemonic => _Mnemonic;
        internal List<int> ArrayIndices => _Arrays;

        // Math (MathExpressionEvaluator): an expression around an array range, an index given by
        // an expression over a parameter, and math over parameters that are queried first.
        internal string MultiArrayMathExpression { get; private set; }
        /// <summary>
        /// The parameter whose reply fixes a dynamic array index. It is null unless the index
        /// expression needed a controller value.
        /// </summary>
        internal string PendingExpressionQuery { get; private set; }
        /// <summary>
        /// The expression that is waiting for values: either the index expression or the math over
        /// parameters.
        /// </summary>
        internal string PendingQueryMathExpression { get; private set; }
        internal IReadOnlyList<string> PendingMathParameters => _PendingMathParameters;
        /// <summary>
        /// False while the list is null and after SetResolvedMathParameters empties it.
        /// </summary>
        internal bool HasPendingMathParameters => _PendingMathParameters?.Count > 0;

        private List<string> _PendingMathParameters;
        private List<string> _MathQueries;
        private string _MultiArrayMathOperand;
        private string _MathTarget;
        /// <summary>
        /// Holds the replies to math queries, keyed by query text and ignoring case.
        /// </summary>
        private readonly Dictionary<string, double> _MathValues = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
        private int _MathQueryIdx = -1;
        private double? _MathResult;
        /// <summary>
        /// Once set, GetNextMessage and FormatReplyStr hand everything to this line.
        /// </summary>
        private TerminalMessage _Resolved;
        /// <summary>
        /// Kept so the resolved line can be built with the same parameter data.
        /// </summary>
        private readonly ParamAboutData _Pad;

        private bool IsMath => _MathQueries != null;

        public TerminalMessage(string message, ParamAboutData pad)
        {
            // The channel decides what an empty line becomes.
            ChannelType ct = CommAPIWrapper.Instance.CurrentConnectionData.CommChannelType;

            if (message.Length == 0)
            {
                // On RS-232 or CAN an empty line is sent as "ADoNothing". On other channels an
                // empty string is sent. In both cases there is no axis or assignment, and the
                // constructor returns before the parameter data is stored.
                if (ct == ChannelType.RS_232 || ct == ChannelType.CAN)
                    message = "ADoNothing";

                _Mnemonic = message;
                return;
            }

            // A single character has no mnemonic after its axis letter.
            if (message.Length < 2)
                throw new ArgumentException("PC Suite: Mnemonic '" + message + "' is too short");

            // A special Ethernet-only line is sent as typed, without splitting off an axis or
            // assignment.
            if (SyvaZoMessage.IsSpecialEthernetOnly(message))
            {
                _Mnemonic = message;
                return;
            }

            _Pad = pad;
            // InitMath may rewrite the line, for example "AMN=2*3" to "AMN=6", and parsing then
            // continues. A true result means the line waits for parameter queries, and nothing
            // below applies.
            if (InitMath(ref message))
                return;

            if (message.EndsWith("*"))
            {
                // For example, "AXYZ*" gives axis "A" and prefix "XYZ". A line is rejected if it
                // starts with '*', has fewer than five characters, or is what the error text calls
                // an array or an assignment.
                if (message.Length < 5 || message[0] == '*' || _MH.IndexOfMnemonicEnd(message) > 0)
                    throw new ArgumentException("PC Suite: 'Multi-complete' message must be: Single Axis + at least 3 chars, not an array, and not an assignment");

                _MultiMsg = new List<string>();
                _SingleAxis = message[0].ToString().ToUpper();
                string myMessage = message.Substring(1).TrimEnd('*');
                List<string> allMnemonics = CommAPIWrapper.MessagesContainer.AllMnemonics;
                for (int i = 0; i < allMnemonics.Count; i++)
                {
                    string mn = allMnemonics[i];
                    // The length check keeps Substring in range, and matching ignores case.
                    if (mn.Length >= myMessage.Length && string.Equals(mn.Substring(0, myMessage.Length), myMessage, StringComparison.InvariantCultureIgnoreCase))
                    {
                        MessageData md = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(mn);
                        // An array mnemonic adds one entry per index from 1 to MaxArrayIndex. With
                        // MaxArrayIndex 3 that gives MN[1], MN[2] and MN[3].
                        if (md.IsArray)
                        {
                            for (int idx = 1; idx <= md.MaxArrayIndex; idx++)
                                _MultiMsg.Add(string.Format("{0}[{1}]", mn, idx));
                        }
                        else
                        {
                            _MultiMsg.Add(mn);
                        }
                    }
                }

                if (_MultiMsg.Count == 0)
                    throw new ArgumentException("PC Suite: 'Multi-complete' characters don't match any controller keyword");

                return;
            }

            if (message[0] == '*')
            {
                // With '*' as axis, an axis-related mnemonic goes to every axis from 0 to
                // NumberOfAxes-1 through NumbersHelper.ToAxis, and any other mnemonic goes once to
                // A. IsAxisRelated throws for a mnemonic the controller lacks.
                if (IsAxisRelated(message))
                {
                    _Axes = new List<char>();
                    for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
                        _Axes.Add(NumbersHelper.ToAxis(i));
                }
                else
                {
                    _SingleAxis = "A";
                    ForceOnlyA = true;
                }
            }
            else
            {
                // The upper-cased first character is looked up among the alias axis groups. A
                // matching group works like '*' but with its own axes. With no match, the first
                // character is used as the axis exactly as typed.
                AliasAxis aa = ShortcutsListHandler.Instance.AxesGroups.FirstOrDefault(d => d.CustomAxis == char.ToUpper(message[0]));
                if (aa != null)
                {
                    if (IsAxisRelated(message))
                        _Axes = aa.Axes;
                    else
                    {
                        _SingleAxis = "A";
                        ForceOnlyA = true;
                    }
                }
                else
                    _SingleAxis = message.Substring(0, 1);
            }

            // The assignment runs from the first '=' to the end. Without '=', a trailing ",value"
            // counts only if its comma lies after the first ']'. So "AX[1,2]" has no assignment,
            // while "AMN,5" gives ",5", because IndexOf returns -1 when there is no ']'.
            int assignIdx = message.IndexOf('=');
            if (assignIdx > 0)
                _Assignment = message.Substring(assignIdx);
            else
            {
                assignIdx = message.LastIndexOf(',');
                if (assignIdx > 0)
                {
                    int lsb = message.IndexOf(']');
                    if (assignIdx > lsb)
                        _Assignment = message.Substring(assignIdx);
                }
            }

            // Drops the axis character.
            _Mnemonic = message.Substring(1);

            if (!string.IsNullOrEmpty(_Assignment))
            {
                // The assignment text is cut out of the mnemonic, so "MN=5" leaves "MN".
                _Mnemonic = _Mnemonic.Replace(_Assignment, "");
                // "&name" becomes a CAN description code through CommAPIWrapper, and the ",&" form
                // is also sent with '='.
                if (_Assignment.StartsWith("=&") || _Assignment.StartsWith(",&"))
                {
                    int udbCode = CommAPIWrapper.GetCanDescriptionFromParameter(_Assignment.Substring(2));
                    _Assignment = string.Format("={0}", udbCode);
                }
                else if (_Assignment.StartsWith("=0x", StringComparison.InvariantCultureIgnoreCase)) // HEX
                {
                    // Convert.ToInt32 with base 16 accepts the "0x" prefix, so only '=' is cut:
                    // "=0x1F" becomes "=31".
                    int val = Convert.ToInt32(_Assignment.Substring(1), 16);
                    _Assignment = string.Format("={0}", val);
                }
                else if (_Assignment.StartsWith("=0b", StringComparison.InvariantCultureIgnoreCase)) // BIN
                {
                    // Base 2 takes no prefix, so all of "=0b" is cut: "=0b101" becomes "=5".
                    int val = Convert.ToInt32(_Assignment.Substring(3), 2);
                    _Assignment = string.Format("={0}", val);
                }
                else
                {
                    // DEFAULT, MIN and MAX are matched ignoring case. Without parameter data or
                    // without that value, the text is sent unchanged.
                    if (string.Equals(_Assignment, "=DEFAULT", StringComparison.InvariantCultureIgnoreCase))
                        ReplacedValue = pad?.Default;

                    if (string.Equals(_Assignment, "=MIN", StringComparison.InvariantCultureIgnoreCase))
                        ReplacedValue = pad?.Min;

                    if (string.Equals(_Assignment, "=MAX", StringComparison.InvariantCultureIgnoreCase))
                        ReplacedValue = pad?.Max;

                    if (ReplacedValue != null)
                        _Assignment = string.Format("={0}", ReplacedValue);
                }
            }

            // Only lines that TerminalHelperMethods.IsGetAllArrayItems accepts expand over array
            // indices. Other lines remain single messages or axis expansions.
            if (!TerminalHelperMethods.IsGetAllArrayItems(message))
                return;

            _Mnemonic = _MH.RemoveArrayIndex(_Mnemonic);

            // The controller's table is keyed by upper-case mnemonic.
            if (!CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey(_Mnemonic.ToUpper()))
                throw new ArgumentException("PC Suite: Mnemonic '" + _Mnemonic + "' is not supported by the connected controller");

            string arrayRepresentation = TerminalHelperMethods.GetIndexOutOfMessage(message);

            // A '*' in the index means every index from 1 to MaxArrayIndex, and MaxArrayIndex 0
            // marks a non-array. Any other index text is parsed into a list by
            // TerminalHelperMethods.
            if (arrayRepresentation.Contains("*"))
            {
                MessageData md = CommAPIWrapper.MessagesContainer.MnemonicToData[_Mnemonic.ToUpper()];
                if (md.MaxArrayIndex == 0)
                    throw new ArgumentException("PC Suite: Mnemonic '" + _Mnemonic + "' is not an array");

                _Arrays = new List<int>();
                for (int i = 1; i <= md.MaxArrayIndex; i++)
                    _Arrays.Add(i);
            }
            else
                _Arrays = TerminalHelperMethods.GetListOfIndexesOutOfString(arrayRepresentation);
        }

        /// <summary>
        /// Returns the next message to send, or null when the line is done. displayPrefix carries
        /// an axis label to show before that axis's first array element.
        /// </summary>
        public string GetNextMessage(out string displayPrefix)
        {
            displayPrefix = "";

            // After math resolution, the nested line supplies all further messages.
            if (_Resolved != null)
                return _Resolved.GetNextMessage(out displayPrefix);

            // The parameters that the math needs are queried first, one per call.
            if (IsMath)
            {
                // Once past the last query this returns null. After an error, FormatMathReply
                // moves the index to the end so the queries stop.
                _MathQueryIdx++;
                return _MathQueryIdx < _MathQueries.Count ? _MathQueries[_MathQueryIdx] : null;
            }

            if (_SingleHandled)
                return null;

            // A plain line is axis + mnemonic + assignment, for example "A" + "MN" + "=5".
            if (!IsMultiAny)
            {
                _SingleHandled = true;
                return _SingleAxis + _Mnemonic + _Assignment;
            }

            if (IsMultiMsg)
            {
                _MultiMsgIdx++;
                if (_MultiMsgIdx >= _MultiMsg.Count)
                    return null;

                // Each expanded mnemonic is sent on the one typed axis.
                return _SingleAxis + _MultiMsg[_MultiMsgIdx];
            }

            if (!IsMultiAxes && IsMultiArray)
            {
                _ArrayIdx++;
                if (_ArrayIdx >= _Arrays.Count)
                    return null;

                // The assignment is repeated on each element, so indices {1, 2} with "=5" send
                // "AMN[1]=5" and then "AMN[2]=5".
                return string.Format("{0}{1}[{2}]{3}", _SingleAxis, _Mnemonic, _Arrays[_ArrayIdx], _Assignment);
            }

            if (IsMultiAxes && !IsMultiArray)
            {
                _AxisIdx++;
                if (_AxisIdx >= _Axes.Count)
                    return null;

                return string.Format("{0}{1}{2}", _Axes[_AxisIdx], _Mnemonic, _Assignment);
            }

            // Switch Axes Outer and Arrays inner
            _ArrayIdx++;
            // Trace with axes {A, B} and indices {1, 2}: AMN[1] with prefix "A: ", then AMN[2],
            // BMN[1] with prefix "B: ", BMN[2], and then null. The axis cursor moves here only on
            // the very first call, because each later wrap sets the array cursor back to 0 after
            // this check.
            if (_ArrayIdx == 0)
                _AxisIdx++;

            if (_ArrayIdx == _Arrays.Count)
            {
                _AxisIdx++;
                if (_AxisIdx == _Axes.Count)
                    return null;

                _ArrayIdx = 0;
            }

            char axis = _Axes[_AxisIdx];
            if (_ArrayIdx == 0)
                displayPrefix = string.Format("{0}: ", axis);

            return string.Format("{0}{1}[{2}]{3}", axis, _Mnemonic, _Arrays[_ArrayIdx], _Assignment);
        }

        /// <summary>
        /// Formats the reply to the message that GetNextMessage returned last, reading the same
        /// cursors, so it must run before the next GetNextMessage.
        /// </summary>
        public string FormatReplyStr(string reply, bool useSepLine)
        {
            string sepLine = useSepLine ? TerminalControl.SepLineStr : "";

            if (_Resolved != null)
                return _Resolved.FormatReplyStr(reply, useSepLine);

            if (IsMath)
                return FormatMathReply(reply, sepLine);

            // Each element's reply is shown through the line's math.
            double? mathReply = ApplyMultiArrayMath(reply);
            if (mathReply != null)
                reply = MathExpressionEvaluator.FormatResult(mathReply.Value);

            // A plain query's numeric reply, read with invariant culture, becomes ANS. "A: " marks
            // a line forced onto axis A.
            if (!IsMultiAny)
            {
                // A query's reply becomes ANS for the next math line.
                if (double.TryParse(reply, NumberStyles.Float, CultureInfo.InvariantCulture, out double answer))
                    MathExpressionEvaluator.SetLastAnswer(answer);
                return (ForceOnlyA ? "A: " : "") + reply + ">\r\n" + sepLine;
            }

            // Each expanded mnemonic is echoed with its axis above its reply, and each reply gets
            // the separator.
            if (IsMultiMsg)
                return _SingleAxis + _MultiMsg[_MultiMsgIdx] + "\n" + reply + ">\r\n" + sepLine;

            string endStr;
            if (IsMultiAxes && !IsMultiArray)
            {
                // The separator follows only the last axis's reply.
                endStr = _AxisIdx == _Axes.Count - 1 ? sepLine ?? "": "";
                return string.Format("{0}: {1}{2}{3}{4}", _Axes[_AxisIdx], reply, ">", "\r\n", endStr);
            }

            if (IsMultiArray && !IsMultiAxes)
            {
                // An assignment over array elements hides each element's reply and shows one "OK>"
                // after the last element.
                if (!string.IsNullOrEmpty(_Assignment))
                {
                    if (_ArrayIdx != _Arrays.Count - 1)
                        return "";

                    return (ForceOnlyA ? "A: " : "") + "OK>" + "\r\n" + sepLine;
                }

                // The query replies of one line share a row. Indices {1, 2} replying 10 and 20
                // show "1: 10>; 2: 20>" followed by a line break. "A: " starts the row when the
                // line is forced onto A.
                endStr = _ArrayIdx == _Arrays.Count - 1 ? "\r\n" + sepLine : "; ";

                return string.Format("{0}{1}: {2}{3}{4}", _ArrayIdx == 0 && ForceOnlyA ? "A: " : "", _Arrays[_ArrayIdx], reply, ">", endStr);
            }

            // With axes, arrays and an assignment, "OK>" follows each axis's last element, and the
            // separator follows the last axis.
            if (!string.IsNullOrEmpty(_Assignment))
            {
                string ret = _ArrayIdx == _Arrays.Count - 1 ? "OK>" + "\r\n" : "";
                if (_AxisIdx == _Axes.Count - 1 && _ArrayIdx == _Arrays.Count - 1)
                    ret += sepLine;

                return ret;
            }

            // With axes and arrays as a query, each axis gets one row. The row's label comes from
            // GetNextMessage's displayPrefix, and the separator follows the last axis's row.
            endStr = _ArrayIdx == _Arrays.Count - 1 ? "\r\n" : "; ";
            if (_AxisIdx == _Axes.Count - 1 && _ArrayIdx == _Arrays.Count - 1)
                endStr += sepLine;

            return string.Format("{0}: {1}{2}{3}", _Arrays[_ArrayIdx], reply, ">", endStr);
        }

        /// <summary>
        /// Looks up the message's upper-case mnemonic and throws when the controller does not
        /// support it.
        /// </summary>
        private static bool IsAxisRelated(string message)
        {
            string mnemonic = _MH.GetUpperMnemonic(message);
            if (!CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey(mnemonic))
                throw new ArgumentException("PC Suite: Mnemonic '" + message + "' is not supported by the connected controller");

            return CommAPIWrapper.MessagesContainer.MnemonicToData[mnemonic].IsAxisRelated;
        }
    
        #region Math

        /// <summary>
        /// A line of math alone (numbers, constants, ANS, functions, no parameter) is worked out
        /// here; its result becomes ANS.
        /// </summary>
        internal static bool TryEvaluatePureMath(string expression, out double? result, out string formattedResult)
        {
            result = null;
            formattedResult = null;
            // Returns false when the line is not pure math or evaluation fails, and ANS is then
            // left as it was.
            if (!IsPureMathExpression(expression) || !TryEvaluate(expression, out double value))
                return false;

            MathExpressionEvaluator.SetLastAnswer(value);
            result = value;
            formattedResult = MathExpressionEvaluator.FormatResult(value);
            return true;
        }

        internal static bool IsPureMathExpression(string expression)
        {
            // A line with an assigning '=' is never pure math.
            if (string.IsNullOrWhiteSpace(expression) || IndexOfAssignment(expression) > 0)
                return false;
            try
            {
                // Math-like means operators or a function call, a leading digit, or a lone
                // function or constant. The line must also read no parameter and be numeric
                // throughout. An ArgumentException from the evaluator counts as not pure.
                bool isMathLike = HasMath(expression) || char.IsDigit(expression[0]) || MathExpressionEvaluator.IsMathFunctionOrConstant(expression);
                return isMathLike && !MathExpressionEvaluator.ContainsParameterReference(expression) && MathExpressionEvaluator.IsPureNumericExpression(expression);
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Math that needs no controller value is worked out at once and the line goes on with the
        /// result. Math over parameters returns true: the parameters are queried first, and the
        /// line is resolved from their replies. Lines with '*' as axis or ending with '*' are not
        /// math.
        /// </summary>
        private bool InitMath(ref string message)
        {
            if (message.StartsWith("*") || message.EndsWith("*"))
                return false;

            // The line is split only at the assigning '=', so comparisons such as "==" stay inside
            // the expression.
            int eq = IndexOfAssignment(message);
            string target = eq > 0 ? message.Substring(0, eq) : message;
            string value = eq > 0 ? message.Substring(eq + 1) : null;

            // An index given by an expression, e.g. "AX[2*3]" or "AX[ANum+1]"
            if (!TerminalHelperMethods.IsGetAllArrayItems(target) && MathExpressionEvaluator.ContainsDynamicIndex(target))
            {
                string indexExpr = MathExpressionEvaluator.ExtractDynamicIndexExpression(target);
                // An index that evaluates now is rounded and written into the line, so "AX[2*3]"
                // becomes "AX[6]". Otherwise the first parameter found in it is queried, the whole
                // line is kept as the target, and ResolveExpression finishes it.
                if (!TryEvaluate(indexExpr, out double index))
                {
                    PendingQueryMathExpression = indexExpr;
                    PendingExpressionQuery = FindParameters(indexExpr).FirstOrDefault()
                        ?? throw new ArgumentException("PC Suite: Invalid index expression '" + indexExpr + "'");
                    _MathTarget = message;
                    _MathQueries = new List<string> { PendingExpressionQuery };
                    return true;
                }
                target = MathExpressionEvaluator.ReplaceDynamicIndex(target, FormatValue(Math.Round(index)));
                // The rebuilt line keeps its original assigned value.
                message = value == null ? target : target + "=" + value;
            }

            if (value != null)
            {
                // "=&name" is a CAN description, not math.
                if (value.StartsWith("&") || !HasMath(value))
                    return false;
                // A finite constant result replaces the value, so "AMN=2*3" becomes "AMN=6" with
                // ReplacedValue 6. A non-finite result goes on to the parameter path, which throws
                // if no parameter is found.
                if (TryEvaluate(value, out double result) && double.IsFinite(result))
                {
                    ReplacedValue = result;
                    message = target + "=" + FormatValue(result);
                    return false;
                }
                // The target keeps its '=' so the result can be appended later, as in "AMN=" +
                // "12".
                _MathTarget = target + "=";
                PendingQueryMathExpression = value;
            }
            else
            {
                // A line with no assignment and no math is parsed as usual.
                if (!HasMath(message))
                    return false;

                // An array range right after the one parameter, e.g. "AX[1-3]*2": each element is
                // queried and the math is applied to each reply.
                string param = FindParameters(message).FirstOrDefault();
                // The operand runs from the first parameter immediately followed by '[' up to the
                // next ']'.
                int at = param == null ? -1 : message.IndexOf(param + "[", StringComparison.OrdinalIgnoreCase);
                int close = at < 0 ? -1 : message.IndexOf(']', at);
                string operand = close < 0 ? null : message.Substring(at, close - at + 1);
                // The range form applies only if no other parameter is left once the operand is
                // replaced by 0. The line then continues as a plain array query of the operand,
                // and ApplyMultiArrayMath applies the math to each reply.
                if (operand != null && TerminalHelperMethods.IsGetAllArrayItems(operand) && FindParameters(Substitute(message, operand, "0")).Count == 0)
                {
                    MultiArrayMathExpression = message;
                    _MultiArrayMathOperand = operand;
                    message = operand;
                    return false;
                }
                // Otherwise the whole line is math over parameters with no target, so its result
                // is shown rather than sent.
                PendingQueryMathExpression = message;
            }

            // Each distinct parameter becomes one query, in the order found. If none is found, the
            // expression is invalid.
            _PendingMathParameters = FindParameters(PendingQueryMathExpression);
            if (_PendingMathParameters.Count == 0)
                throw new ArgumentException("PC Suite: Invalid math expression '" + PendingQueryMathExpression + "'");
            _MathQueries = new List<string>(_PendingMathParameters);
            return true;
        }

        /// <summary>
        /// Puts the queried value into the index expression and gives the line with that index.
        /// </summary>
        internal bool ResolveExpression(string queriedValue, out string resolvedMessage)
        {
            resolvedMessage = null;
            // Fails when no index query is pending, the reply is not a number, or the substituted
            // expression does not evaluate. For example, "AX[ANum+1]" with ANum replying 4
            // evaluates "(4)+1" and gives "AX[5]".
            if (PendingExpressionQuery == null ||
                !double.TryParse(queriedValue, NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ||
                !TryEvaluate(Substitute(PendingQueryMathExpression, PendingExpressionQuery, FormatValue(value)), out double index))
                return false;

            resolvedMessage = MathExpressionEvaluator.ReplaceDynamicIndex(_MathTarget, FormatValue(Math.Round(index)));
            return true;
        }

        /// <summary>
        /// The line's math over one array element's reply; null when the line has no such math or
        /// the reply is no number.
        /// </summary>
        internal double? ApplyMultiArrayMath(string replyValue)
        {
            // With expression "AX[1-3]*2" and operand "AX[1-3]", a reply of 7 gives "(7)*2", which
            // is 14.
            if (MultiArrayMathExpression == null ||
                !double.TryParse(replyValue, NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ||
                !TryEvaluate(Substitute(MultiArrayMathExpression, _MultiArrayMathOperand, FormatValue(value)), out double result))
                return null;
            return result;
        }

        /// <summary>
        /// Works out the math with the parameters' values; the result becomes ANS.
        /// </summary>
        internal void SetResolvedMathParameters(Dictionary<string, double> resolvedParams)
        {
            string expression = PendingQueryMathExpression;
            // Longest names go first, so a shorter name such as "AX" cannot replace the text
            // inside a longer one such as "?AX".
            foreach (var param in _PendingMathParameters.OrderByDescending(d => d.Length))
            {
                if (resolvedParams.TryGetValue(param, out double value))
                    expression = Substitute(expression, param, FormatValue(value));
            }
            // Errors from Evaluate propagate to the caller, and FormatMathReply catches them.
            _MathResult = MathExpressionEvaluator.Evaluate(expression);
            MathExpressionEvaluator.SetLastAnswer(_MathResult.Value);
            // Emptying the list makes HasPendingMathParameters false.
            _PendingMathParameters = new List<string>();
        }

        /// <summary>
        /// Replies to the math's queries: nothing is shown until the last one, then the result, or
        /// the resolved line that is sent next. A reply that is no number stops the line.
        /// </summary>
        private string FormatMathReply(string reply, string sepLine)
        {
            string query = _MathQueries[_MathQueryIdx];
            string resolved;
            try
            {
                if (!double.TryParse(reply, NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
                    throw new ArgumentException($"'{query}' replied '{reply}', not a number");

                // An index query resolves on its single reply.
                if (PendingExpressionQuery != null)
                {
                    if (!ResolveExpression(reply, out resolved))
                        throw new ArgumentException("Invalid index expression '" + PendingQueryMathExpression + "'");
                }
                else
                {
                    _MathValues[query] = value;
                    // Values are collected, and nothing is shown until the last query has replied.
                    if (_MathQueryIdx < _MathQueries.Count - 1)
                        return "";

                    SetResolvedMathParameters(_MathValues);
                    // Math without a target prints its result.
                    if (_MathTarget == null)
                        return MathExpressionEvaluator.FormatResult(_MathResult.Value) + ">\r\n" + sepLine;
                    // A non-finite result cannot be sent as a value.
                    if (!double.IsFinite(_MathResult.Value))
                        throw new ArgumentException("The value is not finite");
                    resolved = _MathTarget + FormatValue(_MathResult.Value);
                }
                // The resolved line is parsed like typed text and can throw, for example on an
                // unknown mnemonic. The catch turns that into an error line.
                _Resolved = new TerminalMessage(resolved, _Pad);
            }
            catch (Exception ex)
            {
                // Moving the index to the end stops further queries. "PC Suite: " is removed from
                // the message and then added back once.
                _MathQueryIdx = _MathQueries.Count;
                return "PC Suite: " + ex.Message.Replace("PC Suite: ", "") + ">\r\n" + sepLine;
            }
            // The resolved line is echoed in parentheses before it is sent.
            return "(" + resolved + ")\r\n";
        }

        private static bool HasMath(string expression)
        {
            return MathExpressionEvaluator.ContainsMathOperators(expression) || MathExpressionEvaluator.ContainsFunctionCall(expression);
        }

        /// <summary>
        /// Turns an ArgumentException into false with a result of 0.
        /// </summary>
        private static bool TryEvaluate(string expression, out double result)
        {
            try
            {
                return MathExpressionEvaluator.TryEvaluate(expression, out result);
            }
            catch (ArgumentException)
            {
                result = 0;
                return false;
            }
        }

        /// <summary>
        /// The index of the assigning '=', not one of "==", "&lt;=", "&gt;=" or "!=".
        /// </summary>
        private static int IndexOfAssignment(string message)
        {
            // The loop starts at 1, so a leading '=' is never the assignment. "AX=5" gives 2. In
            // "AX==3" both '=' are skipped as parts of "==", giving -1, and in "AX<=3" the '<'
            // before the '=' rules it out.
            for (int i = 1; i < message.Length; i++)
            {
                if (message[i] == '=' && "=<>!".IndexOf(message[i - 1]) < 0 && (i + 1 >= message.Length || message[i + 1] != '='))
                    return i;
                if (message[i] == '=')
                    i++;
            }
            return -1;
        }

        /// <summary>
        /// The parameters that an expression reads, in order, each with its axis ('?' included).
        /// </summary>
        private static List<string> FindParameters(string expression)
        {
            var found = new List<string>();
            string rest = expression;
            string param;
            // At most 16 names are taken. Each found name is replaced by "(0)" in the working copy
            // so the next extraction finds the next one, and a '?' right before a name is kept
            // with it. Duplicates are dropped ignoring case, keeping the first.
            while (found.Count < 16 && (param = MathExpressionEvaluator.ExtractParameterReference(rest)) != null)
            {
                int at = rest.IndexOf(param, StringComparison.Ordinal);
                if (at > 0 && rest[at - 1] == '?')
                    param = "?" + param;
                found.Add(param);
                rest = Substitute(rest, param, "0");
            }
            return found.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>
        /// Replaces the whole name (not part of a longer one) by the value in brackets.
        /// </summary>
        private static string Substitute(string expression, string name, string value)
        {
            // A match needs no letter or digit before it and no letter, digit or '[' after it,
            // ignoring case. Replacing "AX" by 5 in "AX+AXY" gives "(5)+AXY", and "AX[2]" is left
            // alone.
            return System.Text.RegularExpressions.Regex.Replace(expression,
                @"(?<![A-Za-z0-9])" + System.Text.RegularExpressions.Regex.Escape(name) + @"(?![A-Za-z0-9\[])",
                "(" + value + ")", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }

        private static string FormatValue(double value)
        {
            // Whole numbers under 1e15 in size print without a decimal point, so 6.0 prints as
            // "6". Other values use the round-trip format, so 2.5 prints as "2.5", with '.' from
            // the invariant culture.
            return value == Math.Floor(value) && Math.Abs(value) < 1e15
                ? ((long)value).ToString(CultureInfo.InvariantCulture)
                : value.ToString("R", CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
