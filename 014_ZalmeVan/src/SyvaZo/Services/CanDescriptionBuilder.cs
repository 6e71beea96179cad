/*
 * Turns parameter text such as "BVel[2]" into the controller's CAN description (CAN code, axis
 * index and array index packed in one int by CommCommons.BuildCCC) and back, and encodes a command
 * into the binary form that Ethernet and CAN channels carry. The binary form is
 *   bytes 0-3   the CAN description, most significant byte first: alone, it reads the parameter
 *               or runs the command
 *   bytes 4-    for a write, or a command that takes a parameter (flag W): the value, most
 *               significant byte first, 4 bytes for int, float and a command's parameter (so a
 *               write fits one CAN frame), 8 for long and double (floating values as their IEEE
 *               bits)
 * which is what RxTxHelper.ConvertSyvaZoMsgToTx reads back from "text,b1-b2-...,len".
 * Errors use the service codes the server uses for the same faults (CommCommons 4015-4019).
 */
using System;
using System.Globalization;
using System.Text;
using SyvaZo.InternalServices;

namespace SyvaZo.Services
{
    public class CanDescriptionBuilder
    {
        /// <summary>
        /// "{axis}{mnemonic}[{index}]" for a CAN description; "" when the code is unknown.
        /// </summary>
        public static string GetParameterFromCanDescription(int canDescription, ControllerMessagesContainer messages)
        {
            CommCommons.ParseCCC(canDescription, out int canCode, out int axisIdx, out int arrayIndex);
            if (messages == null || !messages.CanCodeToData.TryGetValue(canCode, out var data))
                return "";
            return SyvaZoAxisHelper.ToAxisStr(axisIdx) + data.Mnemonic + (arrayIndex > 0 ? $"[{arrayIndex}]" : "");
        }

        public static void ParseCanDescription(int canDescription, out int canCode, out string axis, out int arrayIndex)
        {
            CommCommons.ParseCCC(canDescription, out canCode, out int axisIdx, out arrayIndex);
            axis = SyvaZoAxisHelper.ToAxisStr(axisIdx);
        }

        public static int GetCanDescription(string axis, int canCode, bool isArray, int arrayIndex) =>
            CommCommons.BuildCCC((byte)SyvaZoAxisHelper.ToAxisIdx(axis), canCode, isArray && arrayIndex > 0 ? (ushort?)arrayIndex : null);

        /// <summary>
        /// The CAN description of a parameter written as "{axis}{mnemonic}[{index}]". Throws when
        /// the mnemonic is unknown, the axis is beyond numOfAxes or the index is out of range.
        /// </summary>
        public static int GetCanDescriptionFromParameter(string parameter, int numOfAxes, ControllerMessagesContainer messages)
        {
            short err = Resolve(parameter, numOfAxes, messages, out var data, out int axisIdx, out int index, out _);
            if (err != 0)
                throw new Exception($"{CommCommons.ErrPrefix} {err}");
            return CommCommons.BuildCCC((byte)axisIdx, data.CANCode, index > 0 ? (ushort?)index : null);
        }

        public static int GetCanDescriptionFromParameterIDE(string parameter, CommAPI api, ControllerMessagesContainer messages) =>
            GetCanDescriptionFromParameter(parameter, api.NumberOfAxes, messages);

        /// <summary>
        /// Encodes a command in the binary form; throws "ERR n" when it cannot be encoded.
        /// </summary>
        public static short GetCanMessageFromMessage(string message, int numOfAxes, ControllerMessagesContainer messages, out byte[] msg, out int len)
        {
            short err = Encode(message, numOfAxes, messages, out msg);
            len = msg?.Length ?? 0;
            if (err != 0)
                throw new Exception($"{CommCommons.ErrPrefix} {err}");
            return 0;
        }

        /// <summary>
        /// Encodes a command in the binary form; returns 0, or the error code when it cannot be
        /// encoded.
        /// </summary>
        public static short GetCanMessageFromMessageIDE(string message, CommAPI api, ControllerMessagesContainer messages, out byte[] msg, out int len)
        {
            short err = Encode(message, api.NumberOfAxes, messages, out msg);
            len = msg?.Length ?? 0;
            return err;
        }

        /// <summary>
        /// The text form the server's channels read for a binary command: "text,b1-b2-...,len".
        /// </summary>
        internal static string ToTxString(string text, byte[] msg)
        {
            var sb = new StringBuilder(text.Replace(',', ' ').Replace(CommCommons.CR_Char, ' ').Trim()).Append(',');
            for (int i = 0; i < msg.Length; i++)
                sb.Append(i == 0 ? "" : "-").Append(msg[i].ToString(CultureInfo.InvariantCulture));
            return sb.Append(',').Append(msg.Length.ToString(CultureInfo.InvariantCulture)).ToString();
        }

        internal static short Encode(string message, int numOfAxes, ControllerMessagesContainer messages, out byte[] msg)
        {
            msg = null;
            short err = Resolve(message, numOfAxes, messages, out var data, out int axisIdx, out int index, out string value);
            if (err != 0)
                return err;

            int ccc = CommCommons.BuildCCC((byte)axisIdx, data.CANCode, index > 0 ? (ushort?)index : null);
            var bytes = new System.Collections.Generic.List<byte>();
            bytes.AddRange(BitConverter.GetBytes(ccc.ReverseBytesInt32()));
            if (value != null)
            {
                if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double v))
                    return CommCommons.SIM_INVALID_ASSIGN_VAL;
                if (data.IsInt || data.IsCommand)
                {
                    if (v < int.MinValue || v > int.MaxValue || v != Math.Floor(v))
                        return CommCommons.SIM_INVALID_ASSIGN_VAL;
                    bytes.AddRange(BitConverter.GetBytes(((int)v).ReverseBytesInt32()));
                }
                else if (data.IsLong)
                {
                    if (v != Math.Floor(v) || Math.Abs(v) > 9.2e18)
                        return CommCommons.ASSIGNED_VALUE_OUT_OF_64BIT;
                    bytes.AddRange(BitConverter.GetBytes(long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture).ReverseBytesInt64()));
                }
                else if (data.IsFloat)
                    bytes.AddRange(BitConverter.GetBytes(((float)v).FloatToInt().ReverseBytesInt32()));
                else
                    bytes.AddRange(BitConverter.GetBytes(v.DoubleToLong().ReverseBytesInt64()));
            }
            msg = bytes.ToArray();
            return 0;
        }

        /// <summary>
        /// Splits "{axis}{mnemonic}[{index}]={value}", or "...,{value}" as a W command takes it,
        /// and checks it against the database.
        /// </summary>
        private static short Resolve(string message, int numOfAxes, ControllerMessagesContainer messages, out MessageData data, out int axisIdx, out int index, out string value)
        {
            data = null; axisIdx = 0; index = 0; value = null;
            string text = (message ?? "").Trim().TrimEnd(CommCommons.CR_Char);
            int eq = text.IndexOfAny(new[] { '=', ',' });
            if (eq >= 0)
            {
                value = text.Substring(eq + 1).Trim();
                text = text.Substring(0, eq).Trim();
            }
            if (text.Length < 2 || !char.IsLetter(text[0]))
                return CommCommons.SIM_UNRESOLVED_INPUT;
            axisIdx = SyvaZoAxisHelper.ToAxisIdx(text[0]);
            if (axisIdx < 0 || axisIdx >= Math.Max(1, numOfAxes))
                return CommCommons.SIM_UNRESOLVED_INPUT;
            string name = text.Substring(1);
            int br = name.IndexOf('[');
            if (br >= 0)
            {
                if (!name.EndsWith("]", StringComparison.Ordinal) || !int.TryParse(name.Substring(br + 1, name.Length - br - 2), NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
                    return CommCommons.SIM_INVALID_INDEX;
                name = name.Substring(0, br);
            }
            data = messages?.GetDataFromMnemonic(name);
            if (data == null)
                return CommCommons.SIM_UNRESOLVED_PARAM;
            if (index < 0 || index > data.MaxArrayIndex || (data.IsArray && index == 0 && br >= 0))
                return CommCommons.SIM_INVALID_INDEX;
            if (value != null && data.IsCommand && !data.ParamWithFunc)
                return CommCommons.SIM_PARAM_IS_COMMAND;
            if (value != null && data.ReadOnly)
                return CommCommons.SIM_INVALID_ASSIGN_VAL;
            return 0;
        }
    }

    /// <summary>
    /// Lets the callers that hold a CanDescriptionBuilder instance call its static members.
    /// </summary>
    public static class CanDescriptionBuilderExtensions
    {
        public static string GetParameterFromCanDescription(this CanDescriptionBuilder b, int canDescription, ControllerMessagesContainer messages) => CanDescriptionBuilder.GetParameterFromCanDescription(canDescription, messages);
        public static void ParseCanDescription(this CanDescriptionBuilder b, int canDescription, out int canCode, out string axis, out int arrayIndex) => CanDescriptionBuilder.ParseCanDescription(canDescription, out canCode, out axis, out arrayIndex);
        public static int GetCanDescription(this CanDescriptionBuilder b, string axis, int canCode, bool isArray, int arrayIndex) => CanDescriptionBuilder.GetCanDescription(axis, canCode, isArray, arrayIndex);
        public static int GetCanDescriptionFromParameter(this CanDescriptionBuilder b, string parameter, int numOfAxes, ControllerMessagesContainer messages) => CanDescriptionBuilder.GetCanDescriptionFromParameter(parameter, numOfAxes, messages);
        public static int GetCanDescriptionFromParameterIDE(this CanDescriptionBuilder b, string parameter, CommAPI api, ControllerMessagesContainer messages) => CanDescriptionBuilder.GetCanDescriptionFromParameterIDE(parameter, api, messages);
        public static short GetCanMessageFromMessage(this CanDescriptionBuilder b, string message, int numOfAxes, ControllerMessagesContainer messages, out byte[] msg, out int len) => CanDescriptionBuilder.GetCanMessageFromMessage(message, numOfAxes, messages, out msg, out len);
        public static short GetCanMessageFromMessageIDE(this CanDescriptionBuilder b, string message, CommAPI api, ControllerMessagesContainer messages, out byte[] msg, out int len) => CanDescriptionBuilder.GetCanMessageFromMessageIDE(message, api, messages, out msg, out len);
    }
}
