/*
 * Builds small UPL projects in a temporary directory, runs them through UplRunner, and checks what
 * comes out. The first test compiles a demo program and its header, then checks the low-level
 * body, the parsed header, the .cup2 and .cupb2 files, the binary jump addresses and the debug
 * maps. The later tests each compile a few lines to check definevar allocation, define expansion,
 * keyword-like names, and errors reported with file and line. Each test gets its own directory
 * from the constructor, which Dispose deletes. The Carets helper turns line lengths into
 * line-start addresses, so jump targets can be compared by index instead of by hand-counted
 * numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UPLCompiler;
using UPLCompiler.Header;
using Xunit;

namespace Tests.UplCompiler
{
    [Collection("upl compiler")] // the compiler keeps its tables in statics: one compile at a time
    public class UplRunnerTests : IDisposable
    {
        /// <summary>
        /// Declaration order fixes the addresses the first test expects: table[4] takes four
        /// consecutive slots, so shared ends up right after res.
        /// </summary>
        private static readonly string[] Header =
        {
            "#define LIMIT 3",
            "#definevar counter",
            "#definevar table[4]",
            "#definevar idx",
            "#definevar res",
            "#globalvar shared",
        };

        /// <summary>
        /// Source lines are numbered by their 0-based position in this array, which is how Line()
        /// finds them for the debug-map checks. Twice is numbered 5, the lower bound of main's
        /// second range, and Blinker is 10, the lower bound of the first.
        /// </summary>
        private static readonly string[] Program =
        {
            "// Demo user program",
            "#include main.puh2",
            "#information Demo program",
            "main([10,30],[5,20],[800,1000])",
            "counter = 0",
            "label: Again",
            "table[2] = 7",
            "while (counter < LIMIT)",
            "    counter++",
            "end",
            "for (idx = 1; idx <= 4; idx++)",
            "    APos = APos + table[idx] * 2",
            "end",
            "if (APos > 100)",
            "    AVel = 1",
            "else if (APos == 5)",
            "    AVel = 2",
            "else",
            "    AVel = 3",
            "end",
            "switch (counter)",
            "    case 1",
            "        AAcc = 10",
            "        break",
            "    default",
            "        AAcc = 20",
            "        break",
            "end",
            "res = Twice(APos)",
            "if (res > 1000)",
            "    goto: Again",
            "end",
            "runtask(Blinker, 2, 3)",
            "endofmain",
            "task: Blinker",
            "AOut[1] = 1",
            "endoftask",
            "function: result = Twice(value)",
            "result = value * 2",
            "endoffunc",
        };

        /// <summary>
        /// Group 1 is a single-digit jump kind and group 2 a six-digit, zero-padded target address;
        /// the expected lines build the same form with the :000000 format.
        /// </summary>
        private static readonly Regex _JumpRx = new Regex(@"^AJump\[(\d)\], (\d{6})$");

        /// <summary>
        /// xUnit creates a new instance for every test, so each test writes its project and outputs
        /// into a directory of its own.
        /// </summary>
        private readonly string _Dir = Path.Combine(Path.GetTempPath(), "upl-" + Guid.NewGuid().ToString("N"));

        public UplRunnerTests()
        {
            Directory.CreateDirectory(_Dir);
            ControllerKeywords.Install();
        }

        /// <summary>
        /// Recursive, so it also removes the .cup2 and .cupb2 outputs the tests write next to the
        /// sources.
        /// </summary>
        public void Dispose() => Directory.Delete(_Dir, true);

        /// <summary>
        /// Returns full paths in argument order; callers put the .pup2 program first and the header
        /// it includes second.
        /// </summary>
        private List<string> WriteProject(params (string Name, string[] Lines)[] files)
        {
            var paths = new List<string>();
            foreach (var file in files)
            {
                var path = Path.Combine(_Dir, file.Name);
                File.WriteAllLines(path, file.Lines);
                paths.Add(path);
            }
            return paths;
        }

        /// <summary>
        /// Returns -1 if the text is absent, so the argument must match a Program entry exactly,
        /// including its indentation.
        /// </summary>
        private static int Line(string text) => Array.IndexOf(Program, text);

        /// <summary>
        /// Keeps the low 16 bits of the byte sum; bytes totalling 70000 give 70000 &amp; 0xFFFF =
        /// 4464.
        /// </summary>
        private static int Sum(IEnumerable<byte> bytes) => bytes.Sum(b => b) & 0xFFFF;

        /// <summary>ASCII address of each Body line, and of the end.</summary>
        private static List<int> Carets(IEnumerable<int> lengths)
        {
            // Each line counts one extra byte for its terminator: lengths 5 and 3 give [0, 6, 10],
            // one entry more than there are lines.
            var carets = new List<int> { 0 };
            foreach (int len in lengths)
                carets.Add(carets.Last() + len + 1);
            return carets;
        }

        [Fact]
        public void CompilesProgramToLowLevelCodeHeaderAndFiles()
        {
            var files = WriteProject(("main.pup2", Program), ("main.puh2", Header));
            var res = UplRunner.PreprocessAndCompile(_Dir, files, "demo.cup2", "demo.cupb2");
            var body = res.Body;
            var carets = Carets(body.Select(l => l.Length));
            // The expected push and pop lines embed whatever code UplRunner returns for each
            // mnemonic, so the test does not depend on the numbers themselves.
            int Code(string mnemonic) => UplRunner.GetComplexCanDescription(mnemonic);

            // definevars: counter 800, table 801-804, idx 805, res 806 (dynamic range 800..1000)
            Assert.Equal("AGenData[800]=0", body[0]);
            // table[2] resolves at compile time to 801 + 2 - 1 = 802.
            Assert.Equal("AGenData[802]=7", body[1]);

            // while: condition, jump-if-zero past the loop, body, jump back to the condition
            var whileLoop = new[]
            {
                $"APushParam, {Code("AGenData[800]")}", "APushConstant, 3", "ACompare[5]",
                $"AJump[8], {carets[11]:000000}",
                $"APushParam, {Code("AGenData[800]")}", "APushConstant, 1", "AMath[1]", $"APopParam, {Code("AGenData[800]")}",
                $"AJump[1], {carets[2]:000000}",
            };
            // The loop fills body[2..10], so carets[11] is the first line after it and carets[2]
            // is its condition.
            Assert.Equal(whileLoop, body.Skip(2).Take(whileLoop.Length));

            // table[idx] reads AGenData indirectly: the index expression 801 + idx - 1, then AGenData[0]
            Assert.Contains($"APushParam, {Code("AGenData[0]")}", body);

            // function call with one IN and one OUT argument, then the OUT value into res
            var call = new[]
            {
                $"APushParam, {Code("APos")}", $"APopParam, {Code("AProgPushArg")}", "AProgPushArg, 0", "AProgFuncCall, 5",
                $"APopParam, {Code("AGenData[806]")}",
            };
            // AProgFuncCall is the fourth element of the call sequence, so stepping back three
            // lines gives its start.
            int callAt = body.IndexOf("AProgFuncCall, 5") - 3;
            Assert.Equal(call, body.Skip(callAt).Take(call.Length));

            // goto: Again jumps to the first line of 'table[2] = 7'
            Assert.Contains($"AJump[1], {carets[1]:000000}", body);

            // runtask, end of main, the task, the function (arguments and return rewritten)
            int runAt = body.IndexOf("AProgRun[2],10");
            // AProgRun carries Blinker's task number, 10, and the runtask argument 2; the priority
            // argument 3 goes on the line before it.
            Assert.Equal("AProgPriority[2]=3", body[runAt - 1]);
            // runAt + 1 ends main, so runAt + 2 is Blinker's first line and runAt + 4 is Twice's
            // first line; these offsets feed blinkerAt, twiceAt and the binary checks.
            Assert.Equal(new[] { "AProgHaltThis", "AOut[1]=1", "AProgHaltThis" }, body.Skip(runAt + 1).Take(3));
            // The function is compiled last, so everything from runAt + 4 to the end is its body:
            // value becomes AProgArgThis[2] and result becomes AProgArgThis[1].
            Assert.Equal(new[]
            {
                $"APushParam, {Code("AProgArgThis[2]")}", "APushConstant, 2", "AMath[3]", $"APopParam, {Code("AProgArgThis[1]")}", "AReturn[2],1"
            }, body.Skip(runAt + 4));

            // every jump lands on a line start
            foreach (var jump in body.Select(l => _JumpRx.Match(l)).Where(m => m.Success))
                Assert.Contains(int.Parse(jump.Groups[2].Value), carets);

            // header: information, tasks (main #1, Blinker the first dynamic #10), the function, the global var
            int blinkerAt = carets[runAt + 2], twiceAt = carets[runAt + 4];
            var header = new HeaderParser(res.Header);
            Assert.Equal("demo.cup2", header.FileName);
            Assert.Equal(new[] { "Demo program" }, header.InfoLines);
            // The text header stores ASCII carets, while the binary header checked below stores
            // binary addresses.
            Assert.Equal(new[] { "1:main@0", "10:Blinker@" + blinkerAt }, header.Tasks.Select(t => $"{t.Number}:{t.Name}@{t.Address}"));
            Assert.Equal("5:Twice@" + twiceAt, header.Funcs.Select(t => $"{t.Number}:{t.Name}@{t.Address}").Single());
            Assert.Equal("shared : AGenData[807]", header.GlobalVars.Single().ToInfoString());

            // .cup2: header + body lines ended by '\r'; the checksum is the byte sum after its own line
            var cup = Path.Combine(_Dir, "demo.cup2");
            var cupb = Path.Combine(_Dir, "demo.cupb2");
            // The firmware version passed here turns up in the .cupb2 prefix checked below.
            res.WriteLowLevelFiles(cup, cupb, "1.2.3");
            var text = File.ReadAllText(cup);
            Assert.Equal(res.Header + string.Concat(body.Select(l => l + "\r")), text);
            // Both checksum checks skip the first nine characters of the header, so the checksum
            // never sums its own digits.
            Assert.Equal(header.CheckSum, Sum(Encoding.ASCII.GetBytes(text.Substring(9))));

            // .cupb2: versions, binary header, binary body; binary checksum likewise
            var bin = File.ReadAllBytes(cupb);
            var prefix = "FileVersion:1.0.0\nFirmwareVersion:1.2.3\n";
            // Maps each byte to a char one-to-one, so the comparison holds only while every
            // character is single-byte.
            Assert.Equal(prefix + res.BinHeader + res.BinBody, new string(bin.Select(b => (char)b).ToArray()));
            // BinOutputSize counts the binary header and body but not the version prefix.
            Assert.Equal(res.BinOutputSize, bin.Length - prefix.Length);
            Assert.Equal(res.BinChecksum, Sum((res.BinHeader.Substring(9) + res.BinBody).Select(c => (byte)c)));
            var binHeader = new HeaderParser(res.BinHeader);
            Assert.Equal(res.BinChecksum, binHeader.CheckSum);
            Assert.Equal(res.BinChecksumNoD, binHeader.GetChecksumNoDate());

            // binary body: one CAN message per line, jumps re-based to binary addresses
            var messages = ControllerKeywords.SplitBinaryBody(res.BinBody);
            // One message per body line, so index i names the same instruction in both forms.
            Assert.Equal(body.Count, messages.Count);
            // Binary addresses are expected to follow the same length-plus-one rule, using message
            // lengths instead of text lengths.
            var binCarets = Carets(messages.Select(m => m.Length));
            for (int i = 0; i < body.Count; i++)
            {
                var jump = _JumpRx.Match(body[i]);
                if (!jump.Success)
                    continue;
                Assert.Equal(ControllerKeywords.JumpId, messages[i][0]);
                // Turns the text target back into a line index and expects the Int32 at byte 3 of
                // the message to be that line's binary address.
                int target = carets.IndexOf(int.Parse(jump.Groups[2].Value));
                Assert.Equal(binCarets[target], BitConverter.ToInt32(messages[i], 3));
            }
            // Tasks[1] is Blinker, because main is listed first.
            Assert.Equal(binCarets[runAt + 2], binHeader.Tasks[1].Address);

            // debug maps: source line <-> binary address
            Assert.Equal(0, res.Debug.GetLowLevelCaretByHighLevelLine("main.pup2", Line("counter = 0")));
            // Upper-case "MAIN.pup2" still resolves, so file-name lookup ignores case.
            Assert.Equal(binCarets[runAt + 2], res.Debug.GetLowLevelCaretByHighLevelLine("MAIN.pup2", Line("AOut[1] = 1")));
            // body[7] sits in the middle of the counter++ instructions, yet the lookup still maps
            // it to that source line.
            var debugLine = res.Debug.GetHighLevelLineByProgPtr(binCarets[2 + 5]);
            Assert.Equal(("main.pup2", Line("    counter++")), (debugLine.FileName, debugLine.Line));
            // One byte past a line start is not the start of any instruction, so the lookup yields
            // null.
            Assert.Null(res.Debug.GetHighLevelLineByProgPtr(binCarets[1] + 1));
            Assert.Equal(binCarets[body.Count - 1], res.Debug.GetLastLowLevelCodeCaret());
        }

        [Fact]
        public void DirectivesOnlyListsWhatAutocompleteOffers()
        {
            var files = WriteProject(("main.pup2", Program), ("main.puh2", Header));
            // Only the directives are collected; the header's global var is listed after the
            // definevars, and the task and function numbers match the ones the compiler assigns.
            UplRunner.PreprocessDirectivesOnly(_Dir, files, out var definevars, out var defines, out var tasksFuncs, out var labels);
            Assert.Equal(new[] { "counter", "table", "idx", "res", "shared" }, definevars.Select(d => d.Name));
            Assert.Equal("LIMIT=3", defines.Select(d => d.Name + "=" + d.Target).Single());
            Assert.Equal(new[] { "T1 main", "T10 Blinker", "F5 Twice" }, tasksFuncs.Select(t => (t.IsTask ? "T" : "F") + t.Number + " " + t.Name));
            Assert.Equal("Again", labels.Single().Label);
        }

        [Fact]
        public void MultiDimDefinevarMapsRowMajorToGenData()
        {
            // With this flag set, writing straight to an AGenData address that a definevar owns
            // produces a warning instead of passing silently.
            UplRunner.WarnOnAllocatedDefinevarUse = true;
            var files = WriteProject(("a.pup2", new[]
            {
                "main([10,30],[5,20],[800,1000])",
                "#definevar pad",
                "#definevar mat[2][3]",
                "mat[2][1] = 5",
                "AGenData[806] = 1",
                "endofmain",
            }));
            var res = UplRunner.PreprocessAndCompile(_Dir, files, "a.cup2", "a.cupb2");
            // pad 800, mat[1][1..3] 801..803, mat[2][1..3] 804..806
            Assert.Equal(new[] { "AGenData[804]=5", "AGenData[806]=1", "AProgHaltThis" }, res.Body);
            // Each element gets its own C define, with the indices joined by underscores.
            Assert.Contains("#define mat_2_3 \"AGenData[806]\"\t//From file: a.pup2", res.GetDefinevarsC_Header());
            var warning = res.Warnings.Single();
            Assert.Equal(("mat[2][3]", "AGenData[806]", 4), (warning.DefName, warning.DefTarget, warning.LineNumber));
        }

        [Fact]
        public void ArrayUseWithASpaceBeforeTheBracketIndexesTheElement()
        {
            var files = WriteProject(("a.pup2", new[] { "main([10,30],[5,20],[800,1000])", "#definevar mat[2][3]", "mat [2][1] = 5", "endofmain" }));
            // With the space, the index is evaluated at run time on the stack instead of being
            // folded into a fixed address as in the test above.
            var res = UplRunner.PreprocessAndCompile(_Dir, files, "a.cup2", "a.cupb2");
            // AGenData[800 + (2 - 1) * 3 + 1 - 1], addressed through AGenData[0]
            Assert.Equal(new[]
            {
                "APushConstant, 800", "APushConstant, 2", "APushConstant, 1", "AMath[2]", "APushConstant, 3", "AMath[3]", "AMath[1]",
                "APushConstant, 1", "AMath[1]", "APushConstant, 1", "AMath[2]", "AGenData[0]=5", "AProgHaltThis"
            }, res.Body);
        }

        [Fact]
        public void NamesBeginningWithAFlowKeywordAreVariables()
        {
            // "endPos" and "formula" start with keywords but are still assigned as variables;
            // endPos, declared second, gets 801.
            var files = WriteProject(("a.pup2", new[] { "main([10,30],[5,20],[800,1000])", "#definevar formula", "#definevar endPos", "endPos = 2", "formula = 1", "endofmain" }));
            var res = UplRunner.PreprocessAndCompile(_Dir, files, "a.cup2", "a.cupb2");
            Assert.Equal(new[] { "AGenData[801]=2", "AGenData[800]=1", "AProgHaltThis" }, res.Body);
        }

        [Fact]
        public void ConsecutiveUsesOfAMultiLineDefineAreBothExpanded()
        {
            // The ';' inside the define produces two statements, and both back-to-back uses expand
            // in full.
            var files = WriteProject(("a.pup2", new[] { "main([10,30],[5,20],[800,1000])", "#define INIT APos = 1; AVel = 2", "INIT", "INIT", "endofmain" }));
            var res = UplRunner.PreprocessAndCompile(_Dir, files, "a.cup2", "a.cupb2");
            Assert.Equal(new[] { "APos=1", "AVel=2", "APos=1", "AVel=2", "AProgHaltThis" }, res.Body);
        }

        [Fact]
        public void HexConstantToAReadOnlyParameterIsRefused()
        {
            var files = WriteProject(("a.pup2", new[] { "main([10,30],[5,20],[800,1000])", "AIdentity[1] = 0x10", "endofmain" }));
            var ex = Assert.Throws<UPLException>(() => UplRunner.PreprocessAndCompile(_Dir, files, "a.cup2", "a.cupb2"));
            Assert.Equal(("a.pup2", 1, "The parameter 'Identity' is read-only"), (ex.FileName, ex.FileLine, ex.Description));
        }

        [Fact]
        public void EqualPreloadScopesCompareEqual()
        {
            Assert.True(new UPLCompiler.Preprocess.Results.DefinevarScope("APos", false).Equals(new UPLCompiler.Preprocess.Results.DefinevarScope("APos", false)));
        }

        [Theory]
        [InlineData("endofmain|task: Tone{12}|AOut[1] = 1|endoftask", 2, "Static task allocation (12) is within dynamic allocation range [10,30]")]
        [InlineData("endofmain|task: Twin|endoftask|function: Twin()|endoffunc", 4, "'Twin' already defined in a.pup2")]
        [InlineData("#definevar big{900}|endofmain", 1, "Static definevar allocation #900 is within dynamic allocation range [800,1000]")]
        [InlineData("#definevar small|#definevar many[1000]|endofmain", 2, "Dynamic definevar allocation space exceeded")]
        [InlineData("label: Here|APos = 1|label: Here|APos = 2|endofmain", 3, "'Here' already defined in a.pup2")]
        public void AllocationAndNameErrorsNameTheLine(string lines, int line, string message)
        {
            var files = WriteProject(("a.pup2", new[] { "main([10,30],[5,20],[800,1000])" }.Concat(lines.Split('|')).ToArray()));
            var ex = Assert.Throws<UPLException>(() => UplRunner.PreprocessAndCompile(_Dir, files, "a.cup2", "a.cupb2"));
            Assert.Equal(("a.pup2", line), (ex.FileName, ex.FileLine));
            // StartsWith, since the description may go on after the part being checked.
            Assert.StartsWith(message, ex.Description);
        }

        [Fact]
        public void SyntaxErrorNamesFileAndLine()
        {
            var files = WriteProject(("bad.pup2", new[]
            {
                "main([10,30],[5,20],[800,1000])",
                "APos = 1",
                "APos = (2 +",
                "endofmain",
            }));
            var ex = Assert.Throws<UPLException>(() => UplRunner.PreprocessAndCompile(_Dir, files, "bad.cup2", "bad.cupb2"));
            Assert.Equal("bad.pup2", ex.FileName);
            Assert.Equal(2, ex.FileLine);
        }
    }
}
