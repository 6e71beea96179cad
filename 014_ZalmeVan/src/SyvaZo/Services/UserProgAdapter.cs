/*
 * The tasks and global variables of the user program that was downloaded last, read from the
 * program's header: task lines "T<nnn>@<caret>N:<name padded with $>" and global variable lines
 * "V<name padded with $>@<target padded with $>". A message that names a global variable is sent
 * with its target parameter in its place.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace SyvaZo.Services
{
    public class UserProgAdapter
    {
        private static readonly Regex _Task = new Regex(@"^T(\d+)@\d+N:(.*)$");
        private static readonly Regex _Var = new Regex(@"^V(.+?)\$*@(.+?)\$*$");

        public Dictionary<string, string> GlobalVars { get; } = new Dictionary<string, string>();
        /// <summary>The program's task names by task number.</summary>
        public Dictionary<int, string> TaskNames { get; } = new Dictionary<int, string>();

        public SyvaZoMessage AdaptUserProgMessage(SyvaZoMessage msg)
        {
            if (GlobalVars.Count == 0)
                return msg;
            string text = Regex.Replace(msg.Text, @"[A-Za-z_]\w*", m => GlobalVars.TryGetValue(m.Value, out var p) ? p : m.Value);
            return new SyvaZoMessage(msg.Callback, text, msg.Type, msg.TimeoutMs);
        }

        /// <summary>
        /// Takes the tasks and global variables from a program header ('\r'-separated lines).
        /// </summary>
        internal void Load(string header)
        {
            TaskNames.Clear();
            GlobalVars.Clear();
            foreach (var line in header.Split('\r'))
            {
                var t = _Task.Match(line);
                if (t.Success)
                {
                    TaskNames[int.Parse(t.Groups[1].Value, CultureInfo.InvariantCulture)] = t.Groups[2].Value.TrimEnd('$');
                    continue;
                }
                var v = _Var.Match(line);
                if (v.Success)
                {
                    string name = v.Groups[1].Value;
                    int br = name.IndexOf('[');
                    GlobalVars[br < 0 ? name : name.Substring(0, br)] = v.Groups[2].Value;
                }
            }
        }
    }
}
