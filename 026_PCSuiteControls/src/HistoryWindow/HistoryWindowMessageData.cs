/*
 * One entry of the notification history: when, from which tool (header), its kind, the error code
 * (empty when none) and the text, and whether the user has seen it.
 */
using System;

namespace PCSuiteControls.HistoryWindow
{
    public class HistoryWindowMessageData
    {
        public DateTime Time { get; }
        public string Header { get; }
        public MessageType Type { get; }
        public string Code { get; }
        public string Message { get; }
        public bool IsRead { get; set; }

        public HistoryWindowMessageData(DateTime time, string header, MessageType type, string code, string message)
        {
            Time = time;
            Header = header;
            Type = type;
            Code = code;
            Message = message;
        }
    }
}
