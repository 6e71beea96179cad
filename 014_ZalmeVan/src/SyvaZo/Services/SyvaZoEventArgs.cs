/*
 * The outcome of one request: the text that was sent and the reply text, with the reply end
 * already removed. A reply that starts with "ERR", a boot-mode error or a fatal server reply is an
 * error; a reply that starts with "BOOT" comes from a controller in boot mode.
 */
using System;
using SyvaZo.InternalServices;

namespace SyvaZo.Services
{
    public class SyvaZoEventArgs : EventArgs
    {
        public string MsgReceived { get; }
        public string MsgSent { get; }

        public bool IsBoot => MsgReceived != null && MsgReceived.StartsWith(CommCommons.BootPrefix, StringComparison.Ordinal);

        public bool IsError
        {
            get
            {
                if (string.IsNullOrEmpty(MsgReceived))
                    return true;
                string r = IsBoot ? MsgReceived.Substring(CommCommons.BootPrefix.Length).TrimStart() : MsgReceived;
                return r.StartsWith(CommCommons.ErrPrefix, StringComparison.Ordinal) || r.StartsWith(CommCommons.CommFatalErr, StringComparison.Ordinal);
            }
        }

        public SyvaZoEventArgs(string msgReceived, string msgSent)
        {
            MsgReceived = msgReceived;
            MsgSent = msgSent;
        }

        public override string ToString() => $"{MsgSent} => {MsgReceived}";
    }
}
