/*
 * Turns the error replies of the controller and the server ("ERR n", "BOOT ERR n",
 * "!@#FATAL: <ConnectResult>") into text. The codes it knows are the service codes the server and
 * this library use (CommCommons 4000-4019); any other code is shown by its number.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SyvaZo.InternalServices;
using SyvaZo.Shared;

namespace SyvaZo.Services
{
    public class ControllerErrorInterpreter
    {
        public static ControllerErrorInterpreter Instance { get; } = new ControllerErrorInterpreter();

        /// <summary>
        /// Motion status texts: [0] no motion, [1] in motion, and [i + 1] for each further bit i.
        /// </summary>
        public static string[] MotionStatTexts { get; } =
        {
            "No motion", "In motion", "Accelerating", "At constant velocity", "Decelerating", "Stopping", "Settling",
        };

        /// <summary>Returned for text that holds no error code.</summary>
        public const int NoErrorCode = -1;

        private static readonly Dictionary<int, string> _Texts = new Dictionary<int, string>
        {
            { CommCommons.EMPTY_MESSAGE, "Empty message" },
            { CommCommons.BULK_MESSAGE_TOO_LONG, "Bulk message is too long" },
            { CommCommons.BULK_INVALID_RX_FORMAT, "Invalid bulk reply format" },
            { CommCommons.INVALID_MESSAGE_TYPE, "Invalid message type" },
            { CommCommons.MESSAGE_ETHERNET_ONLY, "This message is supported over Ethernet only" },
            { CommCommons.UNRESOLVED_ERROR_CODE, "Unresolved error code" },
            { CommCommons.ASSIGNED_VALUE_OUT_OF_64BIT, "Assigned value is out of the 64 bit range" },
            { CommCommons.CHANNEL_ALREADY_EXCLUSIVE, "The channel is already in exclusive mode" },
            { CommCommons.CHANNEL_NOT_EXCLUSIVE, "The channel is not in exclusive mode" },
            { CommCommons.INVALID_EXCLUSIVE_STOP, "Exclusive mode can only be stopped by its holder" },
            { CommCommons.CHANNEL_IS_EXCLUSIVE, "Another user holds exclusive access to the controller" },
            { CommCommons.ETHERNET_SOCKET_ERROR, "Ethernet socket error" },
            { CommCommons.SIM_NO_PARAMS_FILE, "Simulator parameters file is missing" },
            { CommCommons.SIM_INVALID_PARAM_VAL, "Invalid parameter value" },
            { CommCommons.SIM_INVALID_PARAM_LINE, "Invalid parameter line" },
            { CommCommons.SIM_UNRESOLVED_PARAM, "Unresolved parameter" },
            { CommCommons.SIM_INVALID_INDEX, "Invalid array index" },
            { CommCommons.SIM_PARAM_IS_COMMAND, "The parameter is a command and takes no value" },
            { CommCommons.SIM_INVALID_ASSIGN_VAL, "Invalid assigned value" },
            { CommCommons.SIM_UNRESOLVED_INPUT, "Unresolved input" },
        };

        /// <summary>
        /// True for the codes that mean an assigned value was refused as out of range.
        /// </summary>
        public static bool IsAssignedValOutOfRange(int errCode) =>
            errCode == CommCommons.SIM_INVALID_ASSIGN_VAL || errCode == CommCommons.ASSIGNED_VALUE_OUT_OF_64BIT;

        public string GetErrorDescriptionByCode(int errCode) =>
            _Texts.TryGetValue(errCode, out var t) ? $"{t} (error {errCode})" : $"Error {errCode}";

        /// <summary>
        /// The code in "ERR n" or "BOOT ERR n"; NoErrorCode when there is none.
        /// </summary>
        public int GetErrorCodeFromErrorString(string err)
        {
            if (string.IsNullOrEmpty(err))
                return NoErrorCode;
            int i = err.IndexOf(CommCommons.ErrPrefix, StringComparison.Ordinal);
            if (i < 0)
                return NoErrorCode;
            string rest = err.Substring(i + CommCommons.ErrPrefix.Length).Trim().TrimEnd('>', CommCommons.CR_Char);
            int end = 0;
            while (end < rest.Length && (char.IsDigit(rest[end]) || (end == 0 && rest[end] == '-'))) end++;
            return int.TryParse(rest.Substring(0, end), NumberStyles.Integer, CultureInfo.InvariantCulture, out int code) ? code : NoErrorCode;
        }

        public string GetErrorDescriptionBySyvaZoEventArgs(SyvaZoEventArgs e)
        {
            if (e == null)
                return "";
            string r = e.MsgReceived ?? "";
            if (r.StartsWith(CommCommons.CommFatalErr, StringComparison.Ordinal))
            {
                string what = r.Substring(CommCommons.CommFatalErr.Length).TrimEnd('>', CommCommons.CR_Char);
                return Enum.TryParse(what, out ConnectResult cr) ? cr.Interpret() : what;
            }
            int code = GetErrorCodeFromErrorString(r);
            if (code == NoErrorCode)
                return string.IsNullOrEmpty(r) ? "No reply" : r;
            return GetErrorDescriptionByCode(code);
        }
    }
}
