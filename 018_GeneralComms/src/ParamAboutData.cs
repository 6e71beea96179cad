/*
 * Holds the min, max and default of one parameter together with how they were obtained, and
 * formats them as a description text. One constructor parses a ParamAbout reply; the other takes a
 * known state and copies the limits from the MessageData itself. GetDescription rewrites the Min,
 * Max and Default lines of the MessageData's own text with these values, or with a "dynamic (...)"
 * note when the limits depend on a remote unit. It then appends any bit and value meanings for
 * each index.
 */
using SyvaZo.Services;
using ParamInfo = SyvaZo.Services.ParamInfo;
using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace GeneralComms
{
    public class ParamAboutData
    {
        /// <summary>
        /// RemoteConnected, RemoteDisconnected and NotMaster come from the reply's state code.
        /// BadReply and BadReplyFormat come from failed replies, and the remaining states are set
        /// by the caller without a query.
        /// </summary>
        public enum QueryState { RemoteConnected, RemoteDisconnected, NotDynamic, NotSupported, NotMaster, InvalidMnemonic, BadReply, BadReplyFormat }

        public QueryState State { get; }

        public MessageData MsgData { get; }
        public int Min { get; }
        public int Max { get; }
        public int Default { get; }

        /// <summary>
        /// True when a dynamic parameter, or a missing MessageData, has no usable limits because
        /// the query was unsupported or the remote unit is disconnected. GetDescription then prints
        /// the dynamic note instead of numbers.
        /// </summary>
        public bool UnknownDynPtr => (MsgData?.IsDynamicPtr ?? true) && (State == QueryState.NotSupported ||
                                                                         State == QueryState.RemoteDisconnected);

        public ParamAboutData(MessageData data, SyvaZoEventArgs args)
        {
            MsgData = data;
            if (args.IsError)
            {
                State = QueryState.BadReply;
                return;
            }

            try
            {
                // Only the text before the first ';' is used, split on ','. It is read as state,
                // min, max, default: "1,0,100,50;..." gives RemoteConnected with Min 0, Max 100
                // and Default 50.
                var parts = args.MsgReceived.Split(';');
                parts = parts[0].Split(',');
                int queryState = int.Parse(parts[0]);
                switch(queryState)
                {
                    case 0:
                        State  = QueryState.NotMaster;
                        break;
                    case 1:
                        State  = QueryState.RemoteConnected;
                        break;
                    case 2:
                        State  = QueryState.RemoteDisconnected;
                        break;
                    default: 
                        // An unknown state code is thrown only to reach the catch and become
                        // BadReplyFormat. Missing fields or non-integer text end up there too.
                        throw new Exception();
                }
                // Limits are parsed for every accepted state, NotMaster included. If parsing fails
                // part-way, as with "2,5", Min keeps 5 while State becomes BadReplyFormat.
                Min = int.Parse(parts[1]);
                Max = int.Parse(parts[2]);
                Default = int.Parse(parts[3]);
            }
            catch
            {
                State = QueryState.BadReplyFormat;
            }
        }

        /// <summary>
        /// Used when no query was made; the limits come from the parameter's static definition. A
        /// null data leaves Min, Max and Default at 0.
        /// </summary>
        public ParamAboutData(MessageData data, QueryState state)
        {
            State = state;
            MsgData = data;
            if (data == null)
                return;
            Min = data.MinValue;
            Max = data.MaxValue;
            Default = data.DefaultValue;
        }

        public string GetDescription()
        {
            // Error states return a single line instead of the full description.
            if (MsgData == null || State == QueryState.InvalidMnemonic)
                return "Invalid mnemonic";
            if (State == QueryState.BadReply)
                return "Failed querying ParamAbout";
            if (State == QueryState.BadReplyFormat)
                return "Failed parsing ParamAbout reply";

            // Each line of the parameter's own text is copied through unchanged, except the three
            // limit lines, which are rebuilt from this object's values.
            var arr = MsgData.ToString().Split('\n');
            StringBuilder sb = new StringBuilder();
            var dynamicStr =
                $"dynamic ({(State == QueryState.NotSupported ? "depends on remote unit" : State == QueryState.RemoteDisconnected ? "remote unit disconnected"  : State.ToString())})";
            foreach (var str in arr)
            {
                if (str.StartsWith("Min value:"))
                {
                    // "N0" with the invariant culture groups thousands with commas and drops
                    // decimals, so 12345 prints as "12,345".
                    sb.Append("Min value:\t\t").Append(UnknownDynPtr ? dynamicStr : Min.ToString("N0", CultureInfo.InvariantCulture)).Append("\r\n");
                }
                else if (str.StartsWith("Max value:"))
                {
                    sb.Append("Max value:\t\t").Append(UnknownDynPtr ? dynamicStr : Max.ToString("N0", CultureInfo.InvariantCulture)).Append("\r\n");
                }
                else if (str.StartsWith("Default value:"))
                {
                    sb.Append("Default value:\t\t").Append(UnknownDynPtr ? dynamicStr : Default.ToString("N0", CultureInfo.InvariantCulture)).Append("\r\n");
                }
                else
                {
                    sb.Append(str).Append('\n');
                }
            }

            // handle 'Indexes'
            if (MsgData.ExtendedInfo != null && MsgData.ExtendedInfo.Indexes.Count > 0)
            {
                var indexes = MsgData.ExtendedInfo.Indexes.Keys.ToList();
                // An index table whose only key is 0 is printed flat, with no "Index" header or
                // tab indent. Any other set of keys lists each index under its own header, with
                // its bits and values indented by one tab.
                if (indexes.Count == 1 && indexes[0] == 0)
                {
                    // single master block
                    AppendParameterBitsInfo(MsgData.ExtendedInfo.Indexes[indexes[0]], sb, "");
                    AppendParameterValuesInfo(MsgData.ExtendedInfo.Indexes[indexes[0]], sb, "");
                }
                else
                {
                    // list all indexes
                    foreach (var index in MsgData.ExtendedInfo.Indexes)
                    {
                        sb.Append("\r\nIndex ").Append(index.Key).Append(": ").Append(index.Value.IndexDesc.Get(false));
                        AppendParameterBitsInfo(index.Value, sb, "\t");
                        AppendParameterValuesInfo(index.Value, sb, "\t");
                    }
                }
            }

            return sb.ToString();
        }

        private static void AppendParameterBitsInfo(ParamInfo.ParameterIndexInfo pi, StringBuilder sb, string tab)
        {
            if (pi.Bits == null)
                return;
            foreach (var bitInfo in pi.Bits)
            {
                // One line per bit, such as "BIT_3: " followed by that bit's text, indented by
                // tab.
                sb.Append("\r\n" + tab).Append("BIT_").Append(bitInfo.Key).Append(": ").Append(bitInfo.Value.Get(false));
            }
        }

        private static void AppendParameterValuesInfo(ParamInfo.ParameterIndexInfo pi, StringBuilder sb, string tab)
        {
            if (pi.Values == null)
                return;
            foreach (var valInfo in pi.Values)
            {
                sb.Append("\r\n" + tab).Append("Value = ").Append(valInfo.Key).Append(": ").Append(valInfo.Value.Get(false));
            }
        }
    }
}
