/*
 * Turns preprocessor and compiler output into an ASCII listing and a binary image, each with its
 * own generated header. The constructor's order matters. DebugInfo is built first so FixGoToJumps
 * can resolve goto labels to ASCII carets, and Body is copied only after those jumps are
 * rewritten. The ASCII header is built while Debug.BinaryToAsciiCaret is still empty, so its
 * offsets are ASCII carets. Only then does BuildBinaryLowLevelCode fill that map, rewrite jump
 * addresses to binary offsets and build the binary header. WriteLowLevelFiles writes both forms to
 * disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using UPLCompiler.Compile.ASTNodes;
using UPLCompiler.Preprocess;
using UPLCompiler.Preprocess.Results;

namespace UPLCompiler
{
    public class CompilationResult
    {
        /// <summary>
        /// Placeholder tokens are written into the header and then replaced in place. The five
        /// words are six characters long, the same as a six-digit Consts.F number. The
        /// nine-character CHKSUM line has the same length as "% " plus six digits plus '\r'. So no
        /// replacement shifts an offset that was measured earlier.
        /// </summary>
        private const string CHKSUM = "% CHKSUM\r";
        private const string INFORM = "INFORM";
        private const string TSKFUN = "TSKFUN";
        private const string GLVARS = "GLVARS";
        private const string CODBGN = "CODBGN";
        private const string CODEND = "CODEND";

        public List<WarningData> Warnings { get; }

        public string BinHeader { get; private set; }
        public string BinBody { get; private set; }

        /// <summary>
        /// Checksum of the binary header, set only when BuildHeader runs with isBinary true.
        /// </summary>
        public int BinChecksum { get; private set; }

        /// <summary>
        /// Binary checksum with the date line's bytes subtracted, so identical content gives the
        /// same value on different days (modulo 65536).
        /// </summary>
        public int BinChecksumNoD { get; private set; }
        /// <summary>
        /// Length of the binary header plus body; it does not count the FileVersion and
        /// FirmwareVersion lines that WriteLowLevelFiles writes before them.
        /// </summary>
        public int BinOutputSize { get; private set; }

        /// <summary>
        /// ASCII header; its task and function offsets are ASCII carets because it is built before
        /// the binary caret map is filled.
        /// </summary>
        public string Header { get; }

        public List<string> Body { get; }

        public DebugInfo Debug { get; }
        public List<string> Informations { get; }

        public List<DefinevarData> Definevars { get; }
        public List<DefineData> Defines { get; }

        public List<TaskInfo> Tasks { get; }
        public List<TaskInfo> Functions { get; }
        public List<GotoLabel> GoToLabels { get; }

        internal CompilationResult(Preprocessor preprocessor, Compile.CompilerOutput compileRes, string cupFileName, string cupbFileName)
        {
            // Must come first: FixGoToJumps and BuildHeader look up carets through Debug.
            Debug = new DebugInfo(preprocessor, compileRes.LowLevelCharToHighLevelLine);

            // Rewrites compileRes.LowLevelCode in place, so Body below copies the already-fixed
            // lines.
            FixGoToJumps(compileRes, preprocessor);

            Body = new List<string>(compileRes.LowLevelCode);
            Informations = new List<string>(preprocessor.InformationEntries);
            Warnings = preprocessor.Warnings;

            Definevars = preprocessor.GetDefinevars();
            Defines = preprocessor.GetDefines();

            var tasksAndFuncs = preprocessor.GetTasksAndFuncs();
            // Splits the combined list by IsTask, keeping the preprocessor's order inside each
            // list.
            Tasks = tasksAndFuncs.Where(d => d.IsTask).ToList();
            Functions = tasksAndFuncs.Where(d => !d.IsTask).ToList();

            GoToLabels = preprocessor.GotoLabels;

            // Built before BuildBinaryLowLevelCode, so GetLowLevelCaretByHighLevelLine still
            // returns ASCII carets here.
            Header = BuildHeader(cupFileName, false);

            BuildBinaryLowLevelCode(cupbFileName);
        }

        /// <summary>
        /// Strips a trailing index, turning "speed[2]" into "speed", and finds the definevar with
        /// exactly that name. It then passes the full target to that definevar. Returns "" when no
        /// definevar matches. A '[' at position 0 is not treated as an index, so the whole string
        /// is searched.
        /// </summary>
        public string CheckDefinevarTarget(string target, string pupFule)
        {
            int index = target.IndexOf('[');
            string targetName = index > 0 ? target.Substring(0, index) : target;

            var definevarData = Definevars.Find(d => d.Name == targetName);
            if (definevarData is null)
                return "";

            return definevarData.FindTarget(target, pupFule);
        }

        /// <summary>
        /// Concatenates each definevar's C header text in list order; returns "" when there are
        /// none.
        /// </summary>
        public string GetDefinevarsC_Header()
        {
            var sb = new StringBuilder();
            foreach (var defVar in Definevars)
                defVar.AppendC_Header(sb);
            return sb.ToString();
        }

        /// <summary>
        /// Returns the first function from the given file (compared case-insensitively) whose
        /// FuncLines contain the line. A line equal to the last entry of FuncLines does not match.
        /// Returns null when no function matches.
        /// </summary>
        public TaskInfo GetFuncByFileAndLine(string file, int line)
        {
            return Functions.FirstOrDefault(d => d.FromFile.Equals(file, StringComparison.InvariantCultureIgnoreCase)
                                                    && d.FuncLines.Contains(line)
                                                    && d.FuncLines.Last() != line);
        }

        public void WriteLowLevelFiles(string cupFile, string cupBinFile, string fwVersion)
        {
            using (var sw = new StreamWriter(cupFile))
                sw.Write(Header + GetBody());


            // .pup2bin file

            string version = "FileVersion:1.0.0\n";
            // The parameter is reused to hold the full "FirmwareVersion:" line.
            fwVersion = "FirmwareVersion:" + fwVersion + "\n";

            using (var fs = File.Open(cupBinFile, FileMode.Create))
            {
                string pup2binHeader = version + fwVersion + BinHeader;
                using (var bw = new BinaryWriter(fs))
                {
                    // Each char is cast to byte, which keeps its low eight bits. The binary body's
                    // chars were built from byte values, so they come back unchanged.
                    bw.Write(pup2binHeader.Select(t => (byte)t).ToArray());
                    bw.Write(BinBody.Select(t => (byte)t).ToArray());
                }
            }
        }

        #region Private       

        /// <summary>
        /// Ends every line with '\r', which is the +1 per line that BuildBinaryLowLevelCode counts
        /// for ASCII carets.
        /// </summary>
        private string GetBody()
        {
            var sb = new StringBuilder();
            foreach (string line in Body)
                sb.Append(line).Append('\r');
            return sb.ToString();
        }

        /// <summary>
        /// Finds placeholder lines made of "AJump[0]", one separator character and a goto counter.
        /// Each one is replaced with a normal jump to the caret of the matching label's target
        /// line. The binary map is still empty at this point, so that caret is an ASCII offset. For
        /// example, "AJump[0] 7", with label 7 targeting a line at caret 240, becomes the jump
        /// string for 240.
        /// </summary>
        private void FixGoToJumps(Compile.CompilerOutput compileRes, Preprocessor preprocessor)
        {
            for (int idx = 0; idx < compileRes.LowLevelCode.Count; idx++)
            {
                if (compileRes.LowLevelCode[idx].StartsWith("AJump[0]"))
                {
                    // Removes the prefix plus one separator character and trims, leaving only the
                    // counter digits for int.Parse.
                    string counterS = compileRes.LowLevelCode[idx].Remove(0, "AJump[0]".Length + 1).Trim();
                    int counter = int.Parse(counterS);

                    var gotoLabel = preprocessor.GotoLabels.Find(d => d.Counter == counter);
                    int caret = Debug.GetLowLevelCaretByHighLevelLine(gotoLabel.FileName, gotoLabel.JumpTargetLine.LineNumber);
                    compileRes.LowLevelCode[idx] = JumpHelper.GetJumpStr(JumpHelper.JumpType.Normal, caret);
                }
            }
        }

        /// <summary>
        /// Converts the ASCII listing to binary in three passes. The first pass records jump
        /// targets, and the second maps ASCII carets to binary carets while retargeting jumps. The
        /// third pass emits each line as a length byte followed by its message bytes.
        /// </summary>
        private void BuildBinaryLowLevelCode(string cupbFileName)
        {
            // Maps a Body line index to the ASCII caret its jump points at.
            var lineIdxToJumpAddress = new Dictionary<int, int>();
            var verbatimBodyList = new List<string>(Body);

            //
            // Save all "AJump"s of the original verbatim body,
            for (int idx = 0; idx < verbatimBodyList.Count; idx++)
            {
                string verbatimLine = verbatimBodyList[idx];
                if (verbatimLine.Contains(Consts.AJump))
                {
                    // The text after the first comma is parsed as the jump's ASCII target caret.
                    int colonIdx = verbatimLine.IndexOf(',');
                    string jumpAdrStr = verbatimLine.Substring(colonIdx + 1).Trim();
                    lineIdxToJumpAddress.Add(idx, int.Parse(jumpAdrStr));
                }
            }


            //
            // replace any appearance of such jumps with the line number
            //
            int verbatimCaret = 0;
            int binaryCaret = 0;
            // Walks the lines while tracking where each line starts in both forms; a jump whose
            // target equals the current ASCII start is retargeted to the current binary start.
            for (int idx = 0; idx < verbatimBodyList.Count; idx++)
            {
                string verbatimLine = verbatimBodyList[idx];
                var canMsg = UplRunner.GetCanMsgFromMnemonic(verbatimLine);


                // Records each line start, so DebugInfo can translate between binary program
                // pointers and ASCII carets.
                Debug.BinaryToAsciiCaret.Add(binaryCaret, verbatimCaret);

                ReplaceAddressIfNeed(verbatimBodyList, verbatimCaret, binaryCaret, lineIdxToJumpAddress);

                // ASCII advances by the text plus '\r' and binary advances by the message plus its
                // length byte. For example, a 10-char line with an 8-byte message moves the carets
                // from 0/0 to 11/9.
                verbatimCaret += verbatimLine.Length + 1;
                binaryCaret += canMsg.Len + 1;
            }
            // After the loop the carets point just past the last line; this call retargets jumps
            // aimed at the end of the code.
            ReplaceAddressIfNeed(verbatimBodyList, verbatimCaret, binaryCaret, lineIdxToJumpAddress);

            //
            // Build the binary output
            //
            var binaryBody = new StringBuilder();
            foreach (string verbatimLine in verbatimBodyList)
            {
                var canMsg = UplRunner.GetCanMsgFromMnemonic(verbatimLine);
                // Length prefix, matching the +1 added to binaryCaret for each line in the second
                // pass.
                binaryBody.Append((char)canMsg.Len);
                for (int i = 0; i < canMsg.Len; i++)
                    binaryBody.Append((char)canMsg.Msg[i]);
            }

            // BinBody must be set before BuildHeader, because the binary header measures it for
            // CODEND and the checksum.
            BinBody = binaryBody.ToString();
            BinHeader = BuildHeader(cupbFileName, true);
            BinOutputSize = BinHeader.Length + BinBody.Length;
        }

        /// <summary>
        /// Rewrites every recorded jump whose ASCII target equals verbatimCaret. It keeps the text
        /// through the first comma and appends a space and binaryCaret as six digits. For example,
        /// "X, 000240" with binaryCaret 200 becomes "X, 000200".
        /// </summary>
        private static void ReplaceAddressIfNeed(List<string> verbatimLines, int verbatimCaret, int binaryCaret,
                                                 Dictionary<int, int> lineIdxToJumpAddress)
        {
            var verbatimLineIndices = lineIdxToJumpAddress.Where(d => d.Value == verbatimCaret).Select(d => d.Key).ToList();
            if (verbatimLineIndices.Count <= 0)
                return;

            foreach (int idx in verbatimLineIndices)
            {
                string verbatimLine = verbatimLines[idx];
                int colonIdx = verbatimLine.IndexOf(',');

                verbatimLines[idx] = verbatimLine.Substring(0, colonIdx + 1) + " " + binaryCaret.ToString(Consts.F);
            }
        }

        /// <summary>
        /// Builds the header for either form; isBinary selects which body is counted in CODEND and
        /// the checksum, and whether the binary checksums are stored.
        /// </summary>
        private string BuildHeader(string cupFileName, bool isBinary)
        {
            var sb = new StringBuilder();

            sb.Append(CHKSUM);

            // Uses the local date, so the header and checksum change from day to day;
            // BinChecksumNoD removes this line's bytes.
            string dateLine = $"% {DateTime.Now:dd-MM-yy}\r";
            sb.Append(dateLine);

            sb.Append("% " + cupFileName + "\r");


            // Informations
            sb.Append("% INFORM\r");


            // Tasks&Functions
            sb.Append("% TSKFUN\r");


            // Global vars
            sb.Append("% GLVARS\r");

            sb.Append("% CODBGN\r");
            sb.Append("% CODEND\r");

            //
            // replace placeholders and build the header
            //

            // print informations
            sb.Replace(INFORM, (Informations.Count > 0 ? sb.Length : 0).ToString(Consts.F));
            // INFORM was replaced by the offset where these lines begin, or by 0 when there are
            // none. That offset is sb.Length taken before the same-length replacement.
            foreach (string info in Informations)
                sb.Append(info + "\r");


            // print tasks & funcs
            var tasksPos = (Debug.FinalTasksTable.EntryList.Count > 0 || Debug.FinalFuncsTable.EntryList.Count > 0)
                             ? sb.Length
                             : 0;
            // TSKFUN becomes the offset where the first task or function entry begins, or 0 when
            // both tables are empty.
            sb.Replace(TSKFUN, tasksPos.ToString(Consts.F));
            // AllocNum is printed with three digits and the name is padded to 30 with '$'. For
            // example, AllocNum 3, caret 120 and name "run" give "T003@000120N:run" followed by 27
            // '$'.
            foreach (var task in Debug.FinalTasksTable.EntryList)
            {
                int llCaret = Debug.GetLowLevelCaretByHighLevelLine(task.FileName, task.OriginalLineNum);
                sb.Append($"{'T'}{task.AllocNum:000}{'@'}{llCaret.ToString(Consts.F)}{"N:"}" +
                            $"{task.DefName.PadRight(Consts.MaxTaskFuncLen, '$')}\r");
            }
            // Function entries have the same layout plus "E#" and a three-digit event number
            // before the name.
            foreach (var function in Debug.FinalFuncsTable.EntryList)
            {
                int llCaret = Debug.GetLowLevelCaretByHighLevelLine(function.FileName, function.OriginalLineNum);
                sb.Append($"{'F'}{function.AllocNum:000}{'@'}{llCaret.ToString(Consts.F)}{"E#"}{function.EventNum:000}{"N:"}" +
                            $"{function.DefName.PadRight(Consts.MaxTaskFuncLen, '$')}\r");
            }


            // print globals
            int globVarsPos = 0;
            // Global definevars are listed only when the runner supports them; otherwise GLVARS
            // stays at offset 0.
            if (UplRunner.GlobalVarsSupported)
            {
                var globalVars = Definevars.Where(d => d.IsGlobal).ToList();
                globVarsPos = globalVars.Count > 0 ? sb.Length : 0;
                foreach (var defv in globalVars)
                    defv.AppendUP_Header(sb);
            }
            sb.Replace(GLVARS, globVarsPos.ToString(Consts.F));


            // print codbgn
            sb.Replace(CODBGN, sb.Length.ToString(Consts.F));


            // print codend
            string bodyBlock = isBinary ? BinBody : GetBody();
            // CODBGN got the header length, and CODEND adds the body length, both measured in the
            // form being built.
            sb.Replace(CODEND, (sb.Length + bodyBlock.Length).ToString(Consts.F));

            //
            // calc checksum
            //
            ushort chksum = 0;

            //      header without the checksum itself
            for (int i = CHKSUM.Length; i < sb.Length; i++)
                chksum += (byte)sb[i];

            //      the body
            foreach (char ch in bodyBlock)
                chksum += (byte)ch;


            // The checksum is the sum of every header byte after the CHKSUM line plus every body
            // byte, held in a ushort so it wraps modulo 65536 in an unchecked context. Its
            // nine-character replacement keeps all offsets valid.
            sb.Replace(CHKSUM, "% " + chksum.ToString(Consts.F) + "\r");

            if (isBinary)
            {
                BinChecksum = chksum;

                // Subtracting the date line's bytes gives the same checksum the header would have
                // without that line.
                BinChecksumNoD = chksum;
                foreach (char ch in dateLine)
                    BinChecksumNoD -= (byte)ch;
            }

            return sb.ToString();
        }
        #endregion
    }
}
