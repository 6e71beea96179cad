/*
 * Collects the constants and small helpers shared by the communication code: the loopback address
 * and a port that depends on the operating system, short message-type tags and their "@#"-prefixed
 * forms, reply terminators and fixed texts. The extension methods swap the byte order of 32- and
 * 16-bit integers. BuildCCC and ParseCCC pack an axis code, a code and an optional array index
 * into one int and split it again.
 */
using SyvaZo.Services;
using System;
using System.Net;
using System.Text;

namespace SyvaZo.InternalServices
{
    static class CommCommons
    {
        internal static IPAddress SocketIP { get; } = IPAddress.Loopback;

        internal const char RS232ReplyEndChar = '>';
        internal const char CR_Char = '\r';
        /// <summary>
        /// The empty string forces string concatenation; adding the two chars directly would add
        /// their numeric values and give an int instead of the two-character terminator "&gt;\r".
        /// </summary>
        internal static readonly string ReplyEnd = RS232ReplyEndChar + "" + CR_Char;
        internal const string CommMsgSprtr = "#@#";
        internal const string CommCANPrefix = "@#";

        //Communication message types
        internal const string ASCIIP = "EA:";
        internal const string InternalAACSP = "IA:";
        internal const string BulkP = "BM:";
        internal const string BulkIgnoreP = "BMI:";
        internal const string SBulkP = "SBC:";
        internal const string SBulkBP = "SBCB:";
        internal const string BulkCncP = "BMC:";
        internal const string BulkCncBP = "BMCB:";

        //*** With communication separator ***
        internal const string ASCIIPrefix = CommCANPrefix + ASCIIP;
        /// <summary>
        /// Each prefixed form is CommCANPrefix followed by its type tag, so InternalPrefix is
        /// "@#IA:" and BulkPrefix is "@#BM:".
        /// </summary>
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
        //*** Other strings ***
        internal static readonly char[] BulkTxSplit = new char[] { ';' };
        internal const string OpenEndedStr = "OpenEnded";
        internal const string IsSingleChannelUser = "IsSingleChannelUser";
        internal const string NonSingleErr = "Other SyvaZo user(s) are connected to the Controller.\nOperation is not possible.\nPlease disconnect/close other SyvaZo users and retry.";
        internal const string CommFatalErr = "!@#FATAL: ";
        internal const string BootPrefix = "BOOT";
        internal const string ErrPrefix = "ERR";
        internal const string DocsAppFolder = "PCSuite";
        internal const string User1Timeout = "User1Timeout";
        internal const string SyvaZoVersion = "6.6.5";
        internal const int MaxUdpPayloadLen = 120;

        /// <summary>
        /// Returns 399 on the Windows NT family and 1024 on every other platform, reading
        /// Environment.OSVersion on each call.
        /// </summary>
        internal static int GetOS_SpecificSocketPort()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                return 399;
            }

            return 1024;
        }

        internal enum SocketMessageType
        {
            Open,
            Close,
            Message,
            ShutDown,
            ShutDownForce
        }

        /// <summary>
        /// Reverses the bytes in memory order, so 0x01020304 becomes 0x04030201. This holds on any
        /// endianness, because GetBytes and ToInt32 use the same order, and calling it twice gives
        /// back the original value.
        /// </summary>
        internal static int ReverseBytesInt32(this int value)
        {
            byte[] intAsBytes = BitConverter.GetBytes(value);

            byte[] reversedBytes = new byte[intAsBytes.Length];
            for (int i = 0; i < intAsBytes.Length; ++i)
            {
                reversedBytes[i] = intAsBytes[intAsBytes.Length - (i + 1)];
            }

            return BitConverter.ToInt32(reversedBytes, 0);
        }

        /// <summary>
        /// Same reversal for two bytes: 0x0102 becomes 0x0201.
        /// </summary>
        internal static short ReverseBytesInt16(this short value)
        {
            byte[] intAsBytes = BitConverter.GetBytes(value);

            byte[] reversedBytes = new byte[intAsBytes.Length];
            for (int i = 0; i < intAsBytes.Length; ++i)
            {
                reversedBytes[i] = intAsBytes[intAsBytes.Length - (i + 1)];
            }

            return BitConverter.ToInt16(reversedBytes, 0);
        }

        /// <summary>
        /// Bits 0-9 hold canCode, bits 10-14 the axis code and bits 16-31 the array index, which
        /// stays zero when null. The parts are added, not masked, so ParseCCC only recovers them
        /// when canCode is below 1024 and axisCode below 32. Example: axisCode 2, canCode 5,
        /// arrayIndex 3 gives 5 + 2048 + 196608 = 198661.
        /// </summary>
        internal static int BuildCCC(byte axisCode, int canCode, ushort? arrayIndex)
        {
            int ccc = canCode;

            ccc += axisCode << 10;
            if (arrayIndex != null)
                ccc += arrayIndex.Value << 16;

            return ccc;
        }

        /// <summary>
        /// Inverse of BuildCCC. The shift comes before the cast to int, so an array index of 32768
        /// or more comes back unsigned.
        /// </summary>
        internal static void ParseCCC(int ccc, out int canCode, out int axisIdx, out int arrayIndex)
        {
            // For 198661 the masks give canCode 5, axis (2048 >> 10) = 2 and array index (196608
            // >> 16) = 3; bit 15 belongs to no field.
            canCode = ccc & 0b11_1111_1111;
            axisIdx = (ccc & 0b111_1100_0000_0000) >> 10;
            arrayIndex = (int)((ccc & 0b1111_1111_1111_1111_0000_0000_0000_0000) >> 16);
        }
    }
}
