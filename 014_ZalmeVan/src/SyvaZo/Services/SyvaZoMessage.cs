/*
 * One request to the controller: its text, the callback that gets the reply when it is sent
 * through CommAPI.Send, how it is carried (MessageType) and its timeout.
 */
using System;
using System.Linq;

namespace SyvaZo.Services
{
    public enum MessageType
    {
        Regular,
        /// <summary>Sent ahead of the queued messages.</summary>
        Immediate,
        /// <summary>';'-separated commands sent as one bulk request; the reply is not waited for per command.</summary>
        BulkNoWait,
        /// <summary>Raw binary line (for example a user program or draw scheme line).</summary>
        Binary,
    }

    public class SyvaZoMessage
    {
        /// <summary>
        /// Axes of a remote unit start with 'P' and are only reached through their master.
        /// </summary>
        private const char PAxis = 'P';
        /// <summary>
        /// Requests that only an Ethernet link can carry (the server answers ERR 4004 otherwise).
        /// </summary>
        private static readonly string[] _EthernetOnly = { "@#CT:", "@#SBC:", "@#SBCB:", "@#BMC:", "@#BMCB:" };

        public string Text { get; private set; }
        public EventHandler<SyvaZoEventArgs> Callback { get; }
        public MessageType Type { get; }
        public int TimeoutMs { get; private set; } = Shared.TimeoutMs.Default;

        public SyvaZoMessage(string text) : this(null, text) { }

        public SyvaZoMessage(EventHandler<SyvaZoEventArgs> callback, string text) : this(callback, text, MessageType.Regular, Shared.TimeoutMs.Default) { }

        public SyvaZoMessage(EventHandler<SyvaZoEventArgs> callback, string text, MessageType type, int timeoutMs)
        {
            Callback = callback;
            Text = text ?? "";
            Type = type;
            TimeoutMs = timeoutMs;
        }

        public void SetTimeoutMs(int timeoutMs) => TimeoutMs = timeoutMs;

        internal void SetText(string text) => Text = text;

        public static bool StartsWithPAxis(string text) => !string.IsNullOrWhiteSpace(text) && char.ToUpperInvariant(text.TrimStart()[0]) == PAxis;

        public static bool IsSpecialEthernetOnly(string text) => text != null && _EthernetOnly.Any(p => text.StartsWith(p, StringComparison.Ordinal));

        public override string ToString() => Text;
    }
}
