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
    /// <summary>
    /// Expands one typed command into the controller messages it stands for, and formats each reply
    /// for display. GetNextMessage and FormatReplyStr share the cursor indexes, so each reply has
    /// to be formatted before the next message is fetched.
    /// </summary>
    internal class TerminalMessage
    {
        private static readonly MnemonicHelper _MH = new MnemonicHelper();
        private static readonly CanDescriptionBuilder _CCCB = new CanDescriptionBuilder();

        private readonly string _Mnemonic;

        private readonly string _SingleAxis = "";
        private readonly string _Assignment = "";
        private readonly List<char> _Axes;
        private readonly List<int> _Arrays;
        private readonly List<string> _MultiMsg;

        private int _AxisIdx = -1;
        private int _ArrayIdx = -1;
        private int _MultiMsgIdx = -1;
        private bool _SingleHandled;

        internal bool ForceOnlyA { get; }

        internal double? ReplacedValue { get; private set; }

        internal bool IsMultiArray => _Arrays != null;
        internal bool IsMultiAxes => _Axes != null;
        internal bool IsMultiMsg => _MultiMsg != null;

        internal bool IsMultiAny => IsMultiArray || IsMultiAxes || IsMultiMsg || IsMath;

        internal string SingleAxis => _SingleAxis;
        internal string Mnemonic => _Mnemonic;
        internal List<int> ArrayIndices => _Arrays;

        // Math (MathExpressionEvaluator): an expression around an array range, an index given by
        // an expression over a parameter, and math over parameters that are queried first.
        internal string MultiArrayMathExpression { get; private set; }
        internal string PendingExpressionQuery { get; private set; }
        internal string PendingQueryMathExpression { get; private set; }
        internal IReadOnlyList<string> PendingMathParameters => _PendingMathParameters;
        internal bool HasPendingMathParameters => _PendingMathParameters?.Count > 0;

        private List<string> _PendingMathParameters;
        private List<string> _MathQueries;
        private string _MultiArrayMathOperand;
        private string _MathTarget;
        private readonly Dictionary<string, double> _MathValues = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
        private int _MathQueryIdx = -1;
        private double? _MathResult;
        private TerminalMessage _Resolved;
        private readonly ParamAboutData _Pad;

        private bool IsMath => _MathQueries != null;

        public TerminalMessage(string message, ParamAboutData pad)
        {
            ChannelType ct = CommAPIWrapper.Instance.CurrentConnectionData.CommChannelType;

            if (message.Length == 0)
            {
                // On these channel types an empty line is still sent as a real message rather than
                // as an empty mnemonic.
                if (ct == ChannelType.STANDARD_RS232 || ct == ChannelType.ECAN)
                    message = "ADoNothing";

                _Mnemonic = message;
                return;
            }

            if (message.Length < 2)
                throw new ArgumentException("PC Suite: Mnemonic '" + message + "' is too short");

            if (SyvaZoMessage.IsSpecialEthernetOnly(message))
            {
                _Mnemonic = message;
                return;
            }

            _Pad = pad;
            if (InitMath(ref message))
                return;

            if (message.EndsWith("*"))
            {
                // The first character is the axis. Length 5 leaves at least three characters
                // before the "*" to match on. A non-zero mnemonic end means an index or assignment
                // was given.
                if (message.Length < 5 || message[0] == '*' || _MH.IndexOfMnemonicEnd(message) > 0)
                    throw new ArgumentException("PC Suite: 'Multi-complete' message must be: Single Axis + at least 3 chars, not an array, and not an assignment");

                _MultiMsg = new List<string>();
                _SingleAxis = message[0].ToString().ToUpper();
                string myMessage = message.Substring(1).TrimEnd('*');
                List<string> allMnemonics = CommAPIWrapper.MessagesContainer.AllMnemonics;
                for (int i = 0; i < allMnemonics.Count; i++)
                {
                    string mn = allMnemonics[i];
                    if (mn.Length >= myMessage.Length && string.Equals(mn.Substring(0, myMessage.Length), myMessage, StringComparison.InvariantCultureIgnoreCase))
                    {
                        MessageData md = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(mn);
                        if (md.IsArray)
                        {
                            // Array entries expand into every index, starting at 1. For example, a
                            // maximum index of 3 gives [1], [2] and [3].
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
                // "*" means all axes, but only for axis-related mnemonics. Any other mnemonic is
                // sent once on axis A and labelled "A: " in the reply.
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
                // A first character that matches a custom axis group expands into that group's
                // axes. Otherwise the first character is taken as the axis itself.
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

            int assignIdx = message.IndexOf('=');
            if (assignIdx > 0)
                _Assignment = message.Substring(assignIdx);
            else
            {
                // With no "=", a trailing ",value" counts as an assignment, but only when the
                // comma comes after the index bracket. This keeps a comma inside [..] from being
                // read as a value. With no "]", IndexOf returns -1, so any comma qualifies.
                assignIdx = message.LastIndexOf(',');
                if (assignIdx > 0)
                {
                    int lsb = message.IndexOf(']');
                    if (assignIdx > lsb)
                        _Assignment = message.Substring(assignIdx);
                }
            }

            _Mnemonic = message.Substring(1);

            if (!string.IsNullOrEmpty(_Assignment))
            {
                // The assignment text is removed from the mnemonic, so messages can append the
                // index before it, as in "AXY[2]=5".
                _Mnemonic = _Mnemonic.Replace(_Assignment, "");
                if (_Assignment.StartsWith("=&") || _Assignment.StartsWith(",&"))
                {
                    // "&name" is sent as its numeric CAN description code, always written with "="
                    // even when typed with ",".
                    int udbCode = CommAPIWrapper.GetCanDescriptionFromParameter(_Assignment.Substring(2));
                    _Assignment = string.Format("={0}", udbCode);
                }
                else if (_Assignment.StartsWith("=0x", StringComparison.InvariantCultureIgnoreCase)) // HEX
                {
                    int val = Convert.ToInt32(_Assignment.Substring(1), 16);
                    _Assignment = string.Format("={0}", val);
                }
                else if (_Assignment.StartsWith("=0b", StringComparison.InvariantCultureIgnoreCase)) // BIN
                {
                    // Substring(3) drops "=0b". The hex branch keeps "0x" because Convert.ToInt32
                    // with base 16 accepts that prefix.
                    int val = Convert.ToInt32(_Assignment.Substring(3), 2);
                    _Assignment = string.Format("={0}", val);
                }
                else
                {
                    if (string.Equals(_Assignment, "=DEFAULT", StringComparison.InvariantCultureIgnoreCase))
                        ReplacedValue = pad?.Default;

                    if (string.Equals(_Assignment, "=MIN", StringComparison.InvariantCultureIgnoreCase))
                        ReplacedValue = pad?.Min;

                    if (string.Equals(_Assignment, "=MAX", StringComparison.InvariantCultureIgnoreCase))
                        ReplacedValue = pad?.Max;

                    // If pad is null, or the text is not DEFAULT, MIN or MAX, the assignment is
                    // sent unchanged.
                    if (ReplacedValue != null)
                        _Assignment = string.Format("={0}", ReplacedValue);
                }
            }

            if (!TerminalHelperMethods.IsGetAllArrayItems(message))
                return;

            _Mnemonic = _MH.RemoveArrayIndex(_Mnemonic);

            if (!CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey(_Mnemonic.ToUpper()))
                throw new ArgumentException("PC Suite: Mnemonic '" + _Mnemonic + "' is not supported by the connected controller");

            string arrayRepresentation = TerminalHelperMethods.GetIndexOutOfMessage(message);

            // "[*]" covers the whole array, indexes 1 through MaxArrayIndex.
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
        /// Returns one expanded message per call and null once all of them are used up. Callers
        /// loop until null.
        /// </summary>
        public string GetNextMessage(out string displayPrefix)
        {
            displayPrefix = "";

            if (_SingleHandled)
                return null;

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

                return _SingleAxis + _MultiMsg[_MultiMsgIdx];
            }

            if (!IsMultiAxes && IsMultiArray)
            {
                _ArrayIdx++;
                if (_ArrayIdx >= _Arrays.Count)
                    return null;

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

        public string FormatReplyStr(string reply, bool useSepLine)
        {
            string sepLine = useSepLine ? TerminalControl.SepLineStr : "";

            if (!IsMultiAny)
                return (ForceOnlyA ? "A: " : "") + reply + ">\r\n" + sepLine;

            if (IsMultiMsg)
                return _SingleAxis + _MultiMsg[_MultiMsgIdx] + "\n" + reply + ">\r\n" + sepLine;

            string endStr;
            if (IsMultiAxes && !IsMultiArray)
            {
                endStr = _AxisIdx == _Axes.Count - 1 ? sepLine ?? "": "";
                return string.Format("{0}: {1}{2}{3}{4}", _Axes[_AxisIdx], reply, ">", "\r\n", endStr);
            }

            if (IsMultiArray && !IsMultiAxes)
            {
                if (!string.IsNullOrEmpty(_Assignment))
                {
                    // When assigning over an array, only the last index's reply is shown, as a
                    // single "OK>". The other replies return empty text.
                    if (_ArrayIdx != _Arrays.Count - 1)
                        return "";

                    return (ForceOnlyA ? "A: " : "") + "OK>" + "\r\n" + sepLine;
                }

                // Read replies for an array share one line, separated by "; ". The separator line
                // follows only after the last index. For example: "1: 5>; 2: 7>".
                endStr = _ArrayIdx == _Arrays.Count - 1 ? "\r\n" + sepLine : "; ";

                return string.Format("{0}{1}: {2}{3}{4}", _ArrayIdx == 0 && ForceOnlyA ? "A: " : "", _Arrays[_ArrayIdx], reply, ">", endStr);
            }

            if (!string.IsNullOrEmpty(_Assignment))
            {
                string ret = _ArrayIdx == _Arrays.Count - 1 ? "OK>" + "\r\n" : "";
                if (_AxisIdx == _Axes.Count - 1 && _ArrayIdx == _Arrays.Count - 1)
                    ret += sepLine;

                return ret;
            }

            endStr = _ArrayIdx == _Arrays.Count - 1 ? "\r\n" : "; ";
            // The separator line is added only after the last index of the last axis.
            if (_AxisIdx == _Axes.Count - 1 && _ArrayIdx == _Arrays.Count - 1)
                endStr += sepLine;

            return string.Format("{0}: {1}{2}{3}", _Arrays[_ArrayIdx], reply, ">", endStr);
        }

        /// <summary>
        /// Throws for a mnemonic the connected controller does not know. This check runs before any
        /// assignment is parsed.
        /// </summary>
        private static bool IsAxisRelated(string message)
        {
            string mnemonic = _MH.GetUpperMnemonic(message);
            if (!CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey(mnemonic))
                throw new ArgumentException("PC Suite: Mnemonic '" + message + "' is not supported by the connected controller");

            return CommAPIWrapper.MessagesContainer.MnemonicToData[mnemonic].IsAxisRelated;
        }
    }
}
