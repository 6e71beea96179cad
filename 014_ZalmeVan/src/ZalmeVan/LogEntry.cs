/*
 * Records one communication event with its time, source, destination and, for transmissions, the
 * timeout, and formats it as a single log line.
 */
using System;

namespace ZalmeVan
{
    public class LogEntry
    {
        public static int MaxMsgLen { get; set; } = 1000;

        public LogTypes Type { get; }
        public DateTime Time { get; }
        public string Message { get; }
        public string From { get; }
        public string To { get; }
        public int Timeout { get; }
        public int Index { get; set; }

        /// <summary>
        /// Messages longer than MaxMsgLen are cut. With the default 1000, a 1500-character message
        /// keeps its first 1000 characters plus a note that 500 were trimmed, and -1 turns trimming
        /// off.
        /// </summary>
        public string MessageStr => $"{Type}: {(MaxMsgLen == -1 || Message.Length <= MaxMsgLen ? Message : $"{Message.Substring(0, MaxMsgLen)}\r\n...TRIMMED {Message.Length - MaxMsgLen} characters...")}";
        public string FromStr => "From: " + From;
        public string ToStr => "To: " + To;

        /// <summary>
        /// Only Tx entries print a timeout.
        /// </summary>
        public string TimeoutStr => Type != LogTypes.Tx ? "" : $"TO: {Timeout} ms";

        public LogEntry(LogTypes type, string message, string from, string to, int timeout)
        {
            Type    = type;
            Time    = DateTime.Now;
            Message = message;
            From    = from;
            To      = to;
            Timeout = timeout;
        }

        public override string ToString()
        {
            return $"{Time:HH:mm:ss.fff} {Index} {MessageStr}, {FromStr}, {ToStr} {TimeoutStr}";
        }
    }
}
