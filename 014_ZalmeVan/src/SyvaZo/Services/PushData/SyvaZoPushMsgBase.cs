/*
 * Messages the controller pushes on its own ("@#PUSH:" followed by the bytes below). The first byte
 * is the kind; 'U' is the user program's printf output:
 *   missed (2 bytes), free bytes in the message queue (2), free descriptor slots (1), count (1),
 *   then per message: thread (1), seconds (4), ticks (4), length (1), text
 * with numbers most significant byte first.
 */
using System.Collections.Generic;
using System.Text;

namespace SyvaZo.Services.PushData
{
    public abstract class SyvaZoPushMsgBase
    {
        internal const byte KindUserProgram = (byte)'U';

        /// <summary>The message, or null when the bytes are no message this library knows.</summary>
        internal static SyvaZoPushMsgBase Parse(byte[] b)
        {
            if (b.Length > 0 && b[0] == KindUserProgram)
                return SyvaZoPushMsgUP.Parse(b);
            return null;
        }
    }

    public class SyvaZoPushMsgUP : SyvaZoPushMsgBase
    {
        public class PrintfMessage
        {
            public int Thread { get; internal set; }
            public uint TimeSec { get; internal set; }
            public uint TimeTick { get; internal set; }
            public string Message { get; internal set; }
        }

        public int Missed { get; private set; }
        public ushort FreeBytesMsgQueue { get; private set; }
        public byte FreeDescSlots { get; private set; }
        public List<PrintfMessage> Messages { get; } = new List<PrintfMessage>();

        internal static new SyvaZoPushMsgUP Parse(byte[] b)
        {
            int pos = 1;
            int Read(int n)
            {
                if (pos + n > b.Length)
                    throw new System.FormatException("Truncated push message");
                int v = 0;
                for (int i = 0; i < n; i++) v = (v << 8) | b[pos++];
                return v;
            }
            try
            {
                var m = new SyvaZoPushMsgUP { Missed = Read(2), FreeBytesMsgQueue = (ushort)Read(2), FreeDescSlots = (byte)Read(1) };
                int count = Read(1);
                for (int i = 0; i < count; i++)
                {
                    var pm = new PrintfMessage { Thread = Read(1), TimeSec = (uint)Read(4), TimeTick = (uint)Read(4) };
                    int len = Read(1);
                    if (pos + len > b.Length)
                        return null;
                    pm.Message = Encoding.Latin1.GetString(b, pos, len);
                    pos += len;
                    m.Messages.Add(pm);
                }
                return m;
            }
            catch (System.FormatException)
            {
                return null;
            }
        }
    }
}
