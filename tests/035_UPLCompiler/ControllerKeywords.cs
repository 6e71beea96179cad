/*
 * Gives the UPL compiler a fake controller vocabulary: Install points UplRunner's static callbacks
 * and switches at lookups over a fixed keyword table. Each keyword's id comes from its order in
 * the static constructor. That id feeds both the packed CAN code and the first byte of a low-level
 * message. One regular expression splits a line into axis letter, name, optional index and
 * optional value, and unknown names throw. SplitBinaryBody turns a compiled binary body back into
 * its length-prefixed messages so that tests can inspect them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UPLCompiler;

namespace Tests.UplCompiler
{
    /// <summary>
    /// The controller look-ups the compiler asks for, from a small keyword table, handed to UplRunner's
    /// callbacks. A keyword's complex CAN code is id &lt;&lt; 16 | axis &lt;&lt; 12 | index; a low-level line's
    /// CAN message is [id, axis, index] followed by its value as 4 bytes little-endian, if it has one.
    /// </summary>
    internal static class ControllerKeywords
    {
        /// <summary>
        /// The limits are nullable; null means no limit or index is given, and the lookups pass
        /// that null on to UplRunner.
        /// </summary>
        private class Keyword
        {
            public int Id;
            public bool IsCommand;
            public bool WithParam;
            public bool ReadOnly;
            public int? Min;
            public int? Max;
            public int? MaxIndex;
        }

        /// <summary>
        /// The comparison ignores case, so apos and APos find the same keyword.
        /// </summary>
        private static readonly Dictionary<string, Keyword> _Keywords = new Dictionary<string, Keyword>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Matches an axis letter A to H, then the name in letters, an optional decimal index in
        /// brackets, and an optional signed value after = or a comma; any other text fails the
        /// match.
        /// </summary>
        private static readonly Regex _LineRx = new Regex(@"^(?<axis>[A-H])(?<name>[A-Za-z]+)(\[(?<idx>\d+)\])?\s*([=,]\s*(?<val>-?\d+))?$");

        /// <summary>
        /// Ids follow the order of the Add calls starting at 1, so Pos is 1 and Jump is 21.
        /// Inserting or reordering a line renumbers every keyword after it.
        /// </summary>
        static ControllerKeywords()
        {
            Add("Pos");
            Add("Vel", min: 0, max: 100000);
            Add("Acc", min: 0, max: 100000);
            Add("Out", min: 0, max: 1, maxIndex: 8);
            Add("Identity", readOnly: true, maxIndex: 16);
            Add("GenData", maxIndex: 1000);
            Add("ProgArgThis", maxIndex: 20);
            Add("ProgHeap", maxIndex: 50);
            Add("ProgPriority", min: 1, max: 10, maxIndex: 8);
            Add("ProgRun", command: true, withParam: true, max: 30, maxIndex: 8);
            Add("ProgFuncCall", command: true, withParam: true, max: 20);
            Add("ProgPushArg", command: true, withParam: true);
            Add("Return", command: true, withParam: true, max: 10, maxIndex: 5);
            Add("ProgHaltThis", command: true);
            Add("Begin", command: true);
            Add("PushConstant", command: true, withParam: true);
            Add("PushParam", command: true, withParam: true);
            Add("PopParam", command: true, withParam: true);
            Add("Math", command: true, maxIndex: 40);
            Add("Compare", command: true, maxIndex: 10);
            Add("Jump", command: true, withParam: true, maxIndex: 9);
        }

        private static void Add(string name, bool command = false, bool withParam = false, bool readOnly = false,
                                int? min = null, int? max = null, int? maxIndex = null)
        {
            // The id is taken from the count before adding. A repeated name makes Dictionary.Add
            // throw, which fails the static constructor.
            _Keywords.Add(name, new Keyword
            {
                Id = _Keywords.Count + 1, IsCommand = command, WithParam = withParam, ReadOnly = readOnly,
                Min = min, Max = max, MaxIndex = maxIndex
            });
        }

        /// <summary>
        /// With the table above this is 21.
        /// </summary>
        public static int JumpId => _Keywords["Jump"].Id;

        /// <summary>
        /// Replaces UplRunner's static settings for the whole process, so every compilation after
        /// this call uses this table.
        /// </summary>
        public static void Install()
        {
            UplRunner.OnProgress = null;
            UplRunner.GetComplexCanDescription = GetComplexCanDescription;
            UplRunner.GetCanMsgFromMnemonic = GetCanMsgFromMnemonic;
            // Through Find, each lookup returns null for an unknown mnemonic.
            UplRunner.GetMinMnemonicValue = m => Find(m)?.Min;
            UplRunner.GetMaxMnemonicValue = m => Find(m)?.Max;
            UplRunner.GetMaxMnemonicArrayIndex = m => Find(m)?.MaxIndex;
            UplRunner.GetIsMnemonicReadOnly = m => Find(m)?.ReadOnly;
            UplRunner.GetIsMnemonicFunction = m => Find(m)?.IsCommand;
            UplRunner.GetIsMnemonicFuncWithParam = m => Find(m)?.WithParam;
            // A define name is refused if it is a keyword, or a keyword after any single leading
            // character: both Vel and AVel are refused, while a one-character name is checked only
            // as a whole.
            UplRunner.GetIsDefineNameLegal = name => Find(name) == null && (name.Length < 2 || Find(name.Substring(1)) == null);
            UplRunner.AllowLowLevelControlKeywords = false;
            UplRunner.WarnOnAllocatedDefinevarUse = false;
            UplRunner.AllowRedefinition = false;
            UplRunner.AllowIndirectArrayIndex = true;
            UplRunner.GlobalVarsSupported = true;
            UplRunner.NumOfAxes = 2;
        }

        private static Keyword Find(string mnemonic) => _Keywords.TryGetValue(mnemonic, out var k) ? k : null;

        /// <summary>
        /// Trims the text, then requires both a full match and a known name; a failure of either
        /// throws with the text in the message.
        /// </summary>
        private static Match Parse(string text)
        {
            var match = _LineRx.Match(text.Trim());
            if (!match.Success || Find(match.Groups["name"].Value) == null)
                throw new Exception("Unknown keyword: " + text);
            return match;
        }

        /// <summary>
        /// Example: BOut[3] has id 4 and axis 1, giving 4&lt;&lt;16 | 1&lt;&lt;12 | 3 = 262144 +
        /// 4096 + 3 = 266243. A missing index counts as 0.
        /// </summary>
        private static int GetComplexCanDescription(string parameter)
        {
            var match = Parse(parameter);
            int index = match.Groups["idx"].Success ? int.Parse(match.Groups["idx"].Value) : 0;
            return Find(match.Groups["name"].Value).Id << 16 | (match.Groups["axis"].Value[0] - 'A') << 12 | index;
        }

        /// <summary>
        /// Example: AVel=-5 gives id 2, axis 0 and index 0, then -5 as FB FF FF FF, a seven-byte
        /// message. A line without a value stays at three bytes.
        /// </summary>
        private static UplRunner.MsgCAN GetCanMsgFromMnemonic(string line)
        {
            var match = Parse(line);
            var msg = new List<byte>
            {
                (byte)Find(match.Groups["name"].Value).Id,
                (byte)(match.Groups["axis"].Value[0] - 'A'),
                (byte)(match.Groups["idx"].Success ? int.Parse(match.Groups["idx"].Value) : 0)
            };
            if (match.Groups["val"].Success)
                msg.AddRange(BitConverter.GetBytes(int.Parse(match.Groups["val"].Value)));
            return new UplRunner.MsgCAN { Msg = msg.ToArray(), Len = msg.Count };
        }

        /// <summary>
        /// Splits a binary body into its CAN messages (each one a length byte and that many bytes).
        /// </summary>
        public static List<byte[]> SplitBinaryBody(string binBody)
        {
            // Each character is cast to a byte that keeps its low eight bits, so the body carries
            // one byte per character.
            var bytes = binBody.Select(c => (byte)c).ToArray();
            var messages = new List<byte[]>();
            // Each step reads the length byte at i, then moves past it and its data: a body of 2,
            // x, y, 1, z yields [x, y] and [z].
            for (int i = 0; i < bytes.Length; i += bytes[i] + 1)
                messages.Add(bytes.Skip(i + 1).Take(bytes[i]).ToArray());
            return messages;
        }
    }
}
