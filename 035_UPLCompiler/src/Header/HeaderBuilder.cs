/*
 * Writes the text header that comes before the compiled body. Fixed placeholder lines go first.
 * The information, task/function and global-variable sections are then appended, and each
 * placeholder word is replaced by the offset where its section starts, or 0 when the section is
 * empty. The code begin and code end offsets follow. Last, a 16-bit sum of the header bytes after
 * the checksum line plus the body bytes replaces the checksum placeholder.
 */
namespace UPLCompiler.Header
{
    using System;
    using System.Linq;
    using System.Text;

    using UPLCompiler.Preprocess.Results;

    using Utils;

    internal static class HeaderBuilder
    {
        private const string CHKSUM = "% CHKSUM\r";

        private const string INFORM = "INFORM";

        private const string TSKFUN = "TSKFUN";

        private const string GLVARS = "GLVARS";

        private const string CODBGN = "CODBGN";

        private const string CODEND = "CODEND";

        public static string BuildHeader(string cupFileName, CompilationResult res, bool globalVarsSupported, 
            bool isBinary, out int checksum, out int checksumNoDate)
        {
            var sb = new StringBuilder();
            sb.Append(CHKSUM); // Checksum placeholder
            // The date line is kept in a variable because its bytes are later taken out of the sum
            // to give checksumNoDate.
            var date = $"% {DateTime.Now:dd-MM-yy}\r";
            sb.Append(date); // Date
            sb.Append("% " + cupFileName + "\r"); // Name of source file
            sb.Append("% " + INFORM + "\r"); // Placeholder for Information
            sb.Append("% " + TSKFUN + "\r"); // Placeholder for Tasks and Functions
            sb.Append("% " + GLVARS + "\r"); // Placeholder for Global Variables
            sb.Append("% " + CODBGN + "\r"); // Placeholder for Code Begin
            sb.Append("% " + CODEND + "\r"); // Placeholder for Code End

            // The offset is the builder length just before the first information line is appended,
            // measured while the placeholder words are still in place.
            sb.Replace(INFORM, res.Informations.Count > 0 ? sb.Length.ToString(Consts.F) : 0.ToString(Consts.F));
            foreach (var info in res.Informations)
            {
                sb.Append(info + '\r');
            }

            var t = res.Debug.FinalTasksTable.EntryList.Count > 0 || res.Debug.FinalFuncsTable.EntryList.Count > 0 ? sb.Length : 0;
            sb.Replace(TSKFUN, t.ToString(Consts.F));

            foreach (var task in res.Debug.FinalTasksTable.EntryList)
            {
                var caret = res.Debug.GetLowLevelCaretByHighLevelLine(task.FileName, task.OriginalLineNum);
                // A task line is 'T', a three-digit slot, '@', the low-level position of the
                // task's source line, 'N:', then the name padded with '$' to 30 characters.
                // TaskFunc reads this layout back.
                sb.Append($"{TaskFunc.TC}{task.AllocNum:000}{HeaderParser.AddressChar}{caret.ToString(Consts.F)}{TaskFunc.NameStart}{task.DefName.PadRight(30, HeaderParser.NamePadChar)}"
                          + '\r');
            }
            foreach (var f in res.Debug.FinalFuncsTable.EntryList)
            {
                var caret = res.Debug.GetLowLevelCaretByHighLevelLine(f.FileName, f.OriginalLineNum);
                // Function lines add 'E#' and a three-digit event number before the name.
                sb.Append($"{TaskFunc.FC}{f.AllocNum:000}{HeaderParser.AddressChar}{caret.ToString(Consts.F)}{TaskFunc.EventStart}{f.EventNum:000}{TaskFunc.NameStart}{f.DefName.PadRight(30, HeaderParser.NamePadChar)}"
                          + '\r');
            }

            var v = 0;
            if (globalVarsSupported)
            {
                var globals = res.DefineVars.Where(d => d.IsGlobal).ToList();
                v = globals.Count > 0 ? sb.Length : 0;
                foreach (var g in globals)
                {
                    sb.Append($"{GlobalVar.VC}{g.Name.PadRight(64, HeaderParser.NamePadChar)}{HeaderParser.AddressChar}{g.Scopes[0].TargetParam.PadRight(24, HeaderParser.NamePadChar)}" + '\r');
                }
            }

            sb.Replace(GLVARS, v.ToString(Consts.F));
            sb.Replace(CODBGN, sb.Length.ToString(Consts.F));

            var body = isBinary ? res.BinBody : res.GetBody();

            sb.Replace(CODEND, (sb.Length + body.Length).ToString(Consts.F));

            ushort chk = 0;
            // The sum starts after the checksum placeholder, so that line stays out of it. The
            // byte cast keeps the low 8 bits of each character, and the ushort wraps past 65535.
            for (var i = CHKSUM.Length; i < sb.Length; i++)
            {
                chk += (byte)sb[i];
            }

            foreach (var ch in body)
            {
                chk += (byte)ch;
            }

            sb.Replace(CHKSUM, "% " + chk.ToString(Consts.F) + '\r');

            checksum = chk;

            // This is int arithmetic, so the result can go negative: a sum of 100 with date bytes
            // totalling 600 gives -500.
            checksumNoDate = chk;
            foreach (var e in date)
            {
                checksumNoDate -= (byte)e;
            }

            return sb.ToString();
        }
    }
}
