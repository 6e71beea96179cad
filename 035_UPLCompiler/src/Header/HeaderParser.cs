/*
 * Reads a header produced by HeaderBuilder back into its fields. The text is split on carriage
 * returns. The first seven lines carry the checksum, the date, the file name and the start offsets
 * of the information, task/function, global-variable and code sections, each after a two-character
 * prefix. Those offsets are then used to cut each section out of the raw header and parse its
 * lines. Any exception is caught and leaves an error object instead: CheckSum is -1, the message
 * is in Date and FileName, and every list is empty.
 */
namespace UPLCompiler.Header
{
    using System;
    using System.Collections.Generic;

    public class HeaderParser
    {
        private static readonly char[] _CarriageReturn = { '\r' };

        internal const char AddressChar = '@';

        internal const char NamePadChar = '$';
        
        public int CheckSum { get; }

        public string Date { get; }

        public string FileName { get; }

        public List<string> InfoLines { get; } = new List<string>();

        public List<TaskFunc> Tasks { get; } = new List<TaskFunc>();

        public List<TaskFunc> Funcs { get; } = new List<TaskFunc>();

        public List<GlobalVar> GlobalVars { get; } = new List<GlobalVar>();

        public HeaderParser(string header)
        {
            try
            {
                if (string.IsNullOrEmpty(header))
                {
                    throw new Exception($"Empty ProgInfo message!");
                }
                var args = header.Split(_CarriageReturn, StringSplitOptions.RemoveEmptyEntries);
                if (args.Length < 7)
                {
                    throw new Exception($"Wrong ProgInfo message format: {header}");
                }

                CheckSum = GetInt(args[0].Substring(2));
                Date = args[1].Substring(2);
                FileName = args[2].Substring(2);
                var infPos = GetInt(args[3].Substring(2));
                var tasPos = GetInt(args[4].Substring(2));
                var gloPos = GetInt(args[5].Substring(2));
                // Section ends are inclusive, so code begin minus 2 as the last kept index leaves
                // out the header's final carriage return.
                var finishPos = GetInt(args[6].Substring(2)) - 2;

                if (infPos != 0)
                {
                    // A section ends one character before the next non-empty section starts. For
                    // example, information at 120 and tasks at 180 give endAt 179 and a
                    // 60-character slice.
                    var endAt = (tasPos == 0 && gloPos == 0) ? finishPos : tasPos == 0 ? gloPos - 1 : tasPos - 1;
                    var data = header.Substring(infPos, endAt - infPos + 1);
                    InfoLines.AddRange(data.Split(_CarriageReturn, StringSplitOptions.RemoveEmptyEntries));
                }

                if (tasPos != 0)
                {
                    var endAt = gloPos == 0 ? finishPos : gloPos - 1;
                    var data = header.Substring(tasPos, endAt - tasPos + 1);
                    var tasks = data.Split(_CarriageReturn, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var t in tasks)
                    {
                        // The first letter of each line decides whether it goes to Tasks or Funcs.
                        var tf = new TaskFunc(t);
                        if (tf.IsTask)
                        {
                            Tasks.Add(tf);
                        }
                        else
                        {
                            Funcs.Add(tf);
                        }
                    }
                }

                if (gloPos != 0)
                {
                    var data = header.Substring(gloPos, finishPos - gloPos + 1);
                    var glb = data.Split(_CarriageReturn, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var g in glb)
                    {
                        GlobalVars.Add(new GlobalVar(g));
                    }
                }
            }
            catch (Exception e)
            {
                CheckSum = -1;
                Date = "Error: " + e.Message;
                FileName = "Error: " + e.Message;
                InfoLines.Clear();
                Tasks.Clear();
                Funcs.Clear();
                GlobalVars.Clear();
            }
        }

        /// <summary>
        /// Takes the bytes of the rebuilt date line out of the checksum, matching the
        /// checksumNoDate value HeaderBuilder computes.
        /// </summary>
        public int GetChecksumNoDate()
        {
            var res = CheckSum;
            var sn = "% " + Date + '\r';
            foreach (var c in sn)
            {
                res -= (byte)c;
            }

            return res;
        }

        /// <summary>
        /// Throws on any non-numeric text; inside the constructor this ends in the error state.
        /// </summary>
        internal static int GetInt(string line)
        {
            if (!int.TryParse(line ,out var res))
            {
                throw new Exception("Failed parsing ProgInfo line: " + line);
            }

            return res;
        }
    }
}
