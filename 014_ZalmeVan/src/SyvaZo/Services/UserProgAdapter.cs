/*
 * The global variables of the user program that was downloaded last, by name, with the
 * controller parameter each one is kept in; a message that names them is sent with the
 * parameters in their place.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SyvaZo.Services
{
    public class UserProgAdapter
    {
        public Dictionary<string, string> GlobalVars { get; } = new Dictionary<string, string>();

        public SyvaZoMessage AdaptUserProgMessage(SyvaZoMessage msg)
        {
            if (GlobalVars.Count == 0)
                return msg;
            string text = Regex.Replace(msg.Text, @"[A-Za-z_]\w*", m => GlobalVars.TryGetValue(m.Value, out var p) ? p : m.Value);
            return new SyvaZoMessage(msg.Callback, text, msg.Type, msg.TimeoutMs);
        }
    }
}
