/*
 * Holds the shared constants and small conversions the relay uses: message prefixes that tag each
 * client request with its kind, reply markers and error codes, the local socket address and port,
 * and helpers that swap byte order or reinterpret number bits. Every combined prefix is built by
 * concatenating CommCANPrefix with a short tag, so changing that one constant changes all derived
 * prefixes. RxTxHelper chains the byte-reversal extension methods onto BitConverter reads to turn
 * controller reply bytes into numbers. BuildCCC and ParseCCC pack and unpack a parameter code,
 * axis index and array index in one int.
 */
using System;
using System.Net;

namespace SyvaZo.InternalServices
{
    internal static class CommCommons
    {
#region CommMessageParsers
        /// <summary>
        /// Same character as ReplyEnd[0], which RxTxHelper compares reply bytes against.
        /// </summary>
        internal const char RS232ReplyEndChar = '>';
        internal const char CR_Char = '\r';

        internal const string ReplyEnd = ">\r";
        /// <summary>
        /// Evaluates to "#@#"; a const may refer to CommCANPrefix even though it is declared below.
        /// </summary>
        internal const string CommMsgSprtr = "#" + CommCANPrefix;
        
        internal const string CommCANPrefix = "@#";
        internal const string ASCIIP = "EA:";
        internal const string InternalAACSP = "IA:";
        internal const string BulkP = "BM:";
        internal const string BulkIgnoreP = "BMI:";
        internal const string SBulkP = "SBC:";
        internal const string SBulkBP = "SBCB:";
        internal const string BulkCncP = "BMC:";
        internal const string BulkCncBP = "BMCB:";
        /// <summary>
        /// Each combined prefix is the base marker plus a tag, for example ASCIIPrefix is "@#EA:"
        /// and BulkPrefix is "@#BM:".
        /// </summary>
        internal const string ASCIIPrefix = CommCANPrefix + ASCIIP;
        internal const string InternalPrefix = CommCANPrefix + InternalAACSP;
        internal const string BulkPrefix = CommCANPrefix + BulkP;
        internal const string BulkIgnorePrefix = CommCANPrefix + BulkIgnoreP;
        internal const string SpecialBulkPrefix = CommCANPrefix + SBulkP;
        internal const string SpecialBulkBPrefix = CommCANPrefix + SBulkBP;
        internal const string BulkCNCPrefix = CommCANPrefix + BulkCncP;
        internal const string BulkCNCBPrefix = CommCANPrefix + BulkCncBP;

        internal const string ContPrefix = CommCANPrefix + "CT:";
        internal const string FirmwarePrefix = CommCANPrefix + "FW:";
        internal const string UserProgramPrefix = CommCANPrefix + "UP:";
        internal const string UserProgramBinPrefix = CommCANPrefix + "BUP:";
        internal const string PushMessagePrefix = CommCANPrefix + "PUSH:";

        internal const string OpenEndedStr = "OpenEnded";
        internal const string IsSingleChannelUser = "IsSingleChannelUser";
        internal const string StartExclusiveComms = "StartExclusiveComms";
        internal const string StopExclusiveComms = "StopExclusiveComms";

        internal const string NonSingleErr = "Other SyvaZo user(s) are connected to the Controller.\nOperation is not possible.\nPlease disconnect/close other SyvaZo users and retry.";

        internal const string CommFatalErr = "!@#FATAL: "; // our own design: ! is not used in existing commands
        internal const string BootPrefix = "BOOT";
        internal const string ErrPrefix = "ERR";
        internal const string ReplyOK = "OK";
        internal const string PasswordCmd = "PASSWORD:";// like BOOT
#endregion CommMessageParsers

        internal const string DocsAppFolder = "PCSuite";
        internal const string AACSPrcName = "SyvaZoServer";
        internal const string AACSNetConsolePrcName = "SyvaZoServerNetConsole";
        internal const string AACSNetAvaloniaPrcName = "SyvaZoServerNetAvalonia";
        /// <summary>
        /// Decides by Environment.OSVersion.Platform, so every platform value other than Win32NT,
        /// including Unix and MacOSX, gets 1024.
        /// </summary>
        internal static int GetOS_SpecificSocketPort()
        {
            // Unix's and Linux's lowest number for private port usage is 1024
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return 1024;
            }
            return 399;// Windows - private user defined
        }

        /// <summary>
        /// Reverses the eight bytes unconditionally, whatever the host byte order, so applying it
        /// twice gives back the original value; 0x0102030405060708 becomes 0x0807060504030201.
        /// </summary>
        internal static long ReverseBytesInt64(this long value)
        {
            byte[] longBytes = BitConverter.GetBytes(value);
            var tempBytes = new byte[longBytes.Length];
            for (int i = 0; i < longBytes.Length; i++)
            {
                tempBytes[i] = longBytes[longBytes.Length - i - 1];
            }
            return BitConverter.ToInt64(tempBytes, 0);
        }
        /// <summary>
        /// Same reversal for four bytes: 0x0000012C (300) becomes 0x2C010000.
        /// </summary>
        internal static int ReverseBytesInt32(this int value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            var tempBytes = new byte[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                tempBytes[i] = bytes[bytes.Length - i - 1];
            }
            return BitConverter.ToInt32(tempBytes, 0);
        }
        internal static short ReverseBytesInt16(this Int16 value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            var tempBytes = new byte[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                tempBytes[i] = bytes[bytes.Length - i - 1];
            }
            return BitConverter.ToInt16(tempBytes, 0);
        }

        /// <summary>
        /// Reinterprets the IEEE 754 bits rather than converting the number: 1.0f gives 0x3F800000
        /// (1065353216), and IntToFloat turns that back into exactly 1.0f.
        /// </summary>
        internal static Int32 FloatToInt(this Single src)
        {
            return BitConverter.ToInt32(BitConverter.GetBytes(src),0);
        }

        internal static Single IntToFloat(this Int32 src)
        {
            return BitConverter.ToSingle(BitConverter.GetBytes(src), 0);
        }

        /// <summary>
        /// Bit reinterpretation for doubles, paired with LongToDouble, so no rounding takes place
        /// in either direction.
        /// </summary>
        internal static Int64 DoubleToLong(this Double src)
        {
            return BitConverter.ToInt64(BitConverter.GetBytes(src), 0);
        }

        internal static Double LongToDouble(this Int64 src)
        {
            return BitConverter.ToDouble(BitConverter.GetBytes(src), 0);
        }

        /// <summary>
        /// Puts canCode in bits 0-9, axisIdx from bit 10 and arrayIndex from bit 16 by addition, so
        /// canCode must stay below 1024 and axisIdx below 32 or they spill into the next field.
        /// Example: axisIdx 2, canCode 5, arrayIndex 3 gives 5 + 2048 + 196608 = 198661; a null
        /// arrayIndex leaves bits 16 upward zero.
        /// </summary>
        internal static int BuildCCC(byte axisIdx, int canCode, ushort? arrayIndex)
        {
            var CCC = canCode;
            CCC += (axisIdx << 10);
            if (arrayIndex.HasValue)
            {
                CCC += (arrayIndex.Value << 16);
            }
            return CCC;
        }

        /// <summary>
        /// Undoes BuildCCC by masking 0x3FF for the code and 0x7C00 for the five axis bits; 198661
        /// yields canCode 5, axisIdx 2, arrayIndex 3. Bit 15 is not read.
        /// </summary>
        internal static void ParseCCC(int ccc, out int canCode, out int axisIdx, out int arrayIndex)
        {
            canCode = ccc & 0x3FF;
            axisIdx = (ccc & 0x7C00) >> 10;
            arrayIndex = (int)((ccc & 0xFFFF0000) >> 16);
        }
        /// <summary>
        /// Loopback address, so this socket address can be reached only from the local machine.
        /// </summary>
        internal static IPAddress SocketIP { get; } = IPAddress.Loopback; //private local address
        #region ChannelInternals

        /// <summary>
        /// Separators for splitting a bulk request into commands and a bulk reply into answers;
        /// '&gt;' matches ReplyEnd[0].
        /// </summary>
        internal static readonly char[] BulkTxSplit = new char[] { ';' };
        internal static readonly char[] BulkRxSplit = new char[] { '>' };
        internal enum SocketMessageType
        {
            Open,
            Close,
            Message,
            ShutDown,
            ShutDownForce
        }
        #endregion ChannelInternals

        #region InputOutputs
        /// <summary>
        /// Service error codes run contiguously from 4000, and the simulation codes continue the
        /// same range from 4012.
        /// </summary>
        internal const short EMPTY_MESSAGE = 4000;
        internal const short BULK_MESSAGE_TOO_LONG = 4001;
        internal const short BULK_INVALID_RX_FORMAT = 4002;
        internal const short INVALID_MESSAGE_TYPE = 4003;
        internal const short MESSAGE_ETHERNET_ONLY = 4004;
        internal const short UNRESOLVED_ERROR_CODE = 4005;
        internal const short ASSIGNED_VALUE_OUT_OF_64BIT = 4006;
        internal const short CHANNEL_ALREADY_EXCLUSIVE = 4007;
        internal const short CHANNEL_NOT_EXCLUSIVE = 4008;
        internal const short INVALID_EXCLUSIVE_STOP = 4009;
        internal const short CHANNEL_IS_EXCLUSIVE = 4010;
        internal const short ETHERNET_SOCKET_ERROR = 4011;
        // SIMULATION ERROR CODES
        internal const short SIM_NO_PARAMS_FILE = 4012;
        internal const short SIM_INVALID_PARAM_VAL = 4013;
        internal const short SIM_INVALID_PARAM_LINE = 4014;
        internal const short SIM_UNRESOLVED_PARAM = 4015;
        internal const short SIM_INVALID_INDEX = 4016;
        internal const short SIM_PARAM_IS_COMMAND = 4017;
        internal const short SIM_INVALID_ASSIGN_VAL = 4018;
        internal const short SIM_UNRESOLVED_INPUT = 4019;
       #endregion InputOutputs
    }
}
