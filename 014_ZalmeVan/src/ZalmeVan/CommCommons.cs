/*
 * Holds the protocol text shared across the server. It includes the reply terminator, the OK and
 * error prefixes, the fatal-error marker that replies are tested against, the prefixes that tag
 * special messages in the stream, and the numeric error codes returned to clients. Helpers build
 * error and fatal replies with the proper ending. Extension methods convert between strings and
 * bytes at one character per byte, and pack decimal integers into 4-byte big-endian groups. The
 * static constructor reads the assembly version once for the OpenEnded reply.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;

namespace ZalmeVan
{
    internal static class CommCommons
    {
        public const char RS232ReplyEndChar = '>';

        public static readonly string RS232ReplyEndStr = RS232ReplyEndChar.ToString();

        public const char CR_Char = '\r';

        /// <summary>
        /// Every reply to a client ends with these two characters, and SocketMessageData strips
        /// this length from incoming requests.
        /// </summary>
        public const string ReplyEnd = ">\r";

        public const string ReplyOK = "OK";

        // Command specific prefixes for "messages" embedded in communication stream
        public const string CANSpecialPrefix   = "@#";
        public const string InternalPrefix     = CANSpecialPrefix + "IA:"; // used for GT2 to send buffers etc
        public const string ErrPrefix          = "ERR";
        /// <summary>
        /// SendReplyToClient tests replies against this with StartsWith, so any reply built by
        /// FatalErrorStr closes the channel.
        /// </summary>
        public const string CommFatalErr       = "!@#FATAL: ";

        // message types
        public const string ContinuousStr      = "@#CT:";
        public const string FirmwareStr        = "@#FW:";
        public const string UserProgramStr     = "@#UP:";
        public const string UserProgramBinStr  = "@#BUP:";
        public const string PushMessageStr     = "@#PUSH:";
        public const string EthernetASCII      = "@#EA:";
        public const string BulkMessage        = "@#BM:";
        public const string BulkMessageIgnore  = "@#BMI:"; // we must NOT write INT or TLem commands on bulk-messages (CAN)!!!
        public const string SpecialBulkStr     = "@#SBC:"; // chunking for the SPECIAL bulk communication
        public const string SpecialBulkBStr    = "@#SBCB:"; // chunking for the binary SPECIAL bulk communication
        public const string BulkMessageCNC     = "@#BMC:";
        public const string BulkMessageCNCB    = "@#BMCB:";



        // These messages are the responses sent to client app
        public const short CHANNEL_ALREADY_EXCLUSIVE    = 4007;
        public const short CHANNEL_NOT_EXCLUSIVE        = 4008;
        public const short INVALID_EXCLUSIVE_STOP       = 4009;
        public const short CHANNEL_IS_EXCLUSIVE         = 4010;

        public const short ETHERNET_SOCKET_ERROR        = 4011;

        public const short SIM_NO_PARAMS_FILE           = 4012;
        public const short SIM_INVALID_PARAM_VAL        = 4013;
        public const short SIM_INVALID_PARAM_LINE       = 4014;
        public const short SIM_UNRESOLVED_PARAM         = 4015;
        public const short SIM_INVALID_INDEX            = 4016;
        public const short SIM_PARAM_IS_COMMAND         = 4017;
        public const short SIM_INVALID_ASSIGN_VAL       = 4018;
        public const short SIM_UNRESOLVED_INPUT         = 4019;



        /// <summary>
        /// Joins the assembly version, or 0.0.0 if it could not be read, with the reply end; the
        /// channel handler sends this to answer an Open.
        /// </summary>
        public static string OpenEndedStr =>
            $"OpenEnded_{_AssemblyVersion}{ReplyEnd}";

        // Typical error messages:
        public static string ErrorString(string err)
        {
            return ErrPrefix + " " + err;
        }

        // Typical error message with the proper end:
        public static string ErrorReplyEnd(string err)
        {
            // For example, ErrorReplyEnd("4010") gives "ERR 4010>\r", the form sent to non-holders
            // during exclusive access.
            return ErrorString(err) + ReplyEnd;
        }

        public static string FatalErrorStr(string err)
        {
            return CommFatalErr + err + ReplyEnd;
        }

        private static readonly Version _AssemblyVersion;
        static CommCommons()
        {
            try
            {
                _AssemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
            }
            catch
            {
                _AssemblyVersion = new Version(0, 0, 0);
            }
        }

        /// <summary>
        /// Each string must parse as a decimal int, since int.Parse throws otherwise, and becomes
        /// four bytes with the most significant first whatever the machine's byte order. For
        /// example, "258" gives 00 00 01 02, and two strings give 8 bytes.
        /// </summary>
        public static byte[] GetBytesFrom32BitStringArray(this string[] str)
        {
            var answer = new byte[str.Length * 4];
            for (int i = 0; i < str.Length; ++i)
            {
                var myBytes = BitConverter.GetBytes(int.Parse(str[i]));
                // BitConverter follows machine order, so on little-endian hosts the bytes are
                // reversed to reach big-endian.
                if (BitConverter.IsLittleEndian)
                {
                    answer[i * 4]     = myBytes[3];
                    answer[i * 4 + 1] = myBytes[2];
                    answer[i * 4 + 2] = myBytes[1];
                    answer[i * 4 + 3] = myBytes[0];
                }
                else
                {
                    answer[i * 4]     = myBytes[0];
                    answer[i * 4 + 1] = myBytes[1];
                    answer[i * 4 + 2] = myBytes[2];
                    answer[i * 4 + 3] = myBytes[3];
                }
            }
            return answer;
        }

        public static byte[] GetBytes(this string str)
        {
            var ret = new byte[str.Length];
            // Keeps only the low 8 bits of each char, so characters above code 255 do not
            // round-trip; GetString reverses this for bytes.
            for (int i = 0; i < ret.Length; ++i) ret[i] = (byte)str[i];
            return ret;
        }

        public static string GetString(this byte[] bytes, int len = -1)
        {
            // A length of -1 means the whole array, and a larger length is clamped: len 10 on a
            // 4-byte array reads 4 bytes.
            len = len == -1 ? bytes.Length : Math.Min(len, bytes.Length);
            var sb = new StringBuilder(len);
            for (int i = 0; i < len; ++i)
                sb.Append((char)bytes[i]);

            return sb.ToString();
        }

        public static byte[] Combine(params byte[][] arrays)
        {
            // Allocates once for the total length, then copies each array in argument order.
            byte[] result = new byte[arrays.Sum(a => a.Length)];
            int offset = 0;
            foreach (byte[] array in arrays)
            {
                Buffer.BlockCopy(array, 0, result, offset, array.Length);
                offset += array.Length;
            }
            return result;
        }
    }
}
