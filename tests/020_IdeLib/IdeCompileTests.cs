/*
 * Tests the IDE library's compile path without its WPF control. Each test instance makes a
 * temporary folder, and the first instance loads the parameter database embedded in the client
 * library into a static container. Every instance then points UplRunner's static compiler
 * callbacks at look-ups on that container. CompileTemplate writes the minimal template's header
 * and program files, optionally adds a line before endofmain and tasks after it, and compiles
 * them. The tests check the text and binary bodies, the C header, the checksum without date, and
 * private code-cleaner passes reached by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using IdeLib;
using SyvaZo;
using SyvaZo.InternalServices;
using SyvaZo.Services;
using UPLCompiler;
using UPLCompiler.Header;
using Xunit;

namespace Tests.IdeLib
{
    /// <summary>
    /// The IDE's compile, C header and compare jobs on a project made from its default template.
    /// IdeControl is a WPF control and can't load here, so the compiler callbacks below are IdeControl's
    /// look-ups as it wires them, against the client library's parameter database (the offline container).
    /// </summary>
    [Collection("upl compiler")] // the compiler keeps its tables in statics: one compile at a time
    public class IdeCompileTests : IDisposable
    {
        /// <summary>
        /// Filled by the first constructor and reused by every later instance and every callback.
        /// </summary>
        private static ControllerMessagesContainer _Messages;
        /// <summary>
        /// Supplies NumberOfAxes and is passed to the CAN description builders.
        /// </summary>
        private static readonly CommAPI _Api = new CommAPI();
        /// <summary>
        /// A fresh folder per test, since xUnit builds a new instance for each one.
        /// </summary>
        private readonly string _Dir = Path.Combine(Path.GetTempPath(), "ide-" + Guid.NewGuid().ToString("N"));

        public IdeCompileTests()
        {
            Directory.CreateDirectory(_Dir);
            if (_Messages == null)
            {
                var db = Path.Combine(_Dir, "params.db");
                // The database is an embedded resource, so it is copied to a file because
                // InitContainerFromFile takes a path.
                using (var s = typeof(CommAPI).Assembly.GetManifestResourceStream("SyvaZo.Data.SyvaZoParams.db"))
                using (var f = File.Create(db))
                    s.CopyTo(f);
                var messages = new ControllerMessagesContainer();
                Assert.Equal("", messages.InitContainerFromFile(db));
                _Messages = messages;
            }
            // Set on every construction so each test starts from the same static compiler
            // configuration.
            WireIdeCallbacks();
        }

        public void Dispose()
        {
            // GenerateC_Header joins its path with "\\", which off Windows names a file beside the folder.
            File.Delete(_Dir + "\\" + "demo_DefineVars.h");
            Directory.Delete(_Dir, true);
        }

        private static void WireIdeCallbacks()
        {
            // Upper-casing the key makes look-ups case-insensitive. An unknown mnemonic gives
            // null, which the callbacks pass on as no answer.
            MessageData Data(string p) => _Messages.MnemonicToData.TryGetValue(p.ToUpper(), out var d) ? d : null;
            UplRunner.OnProgress = null;
            UplRunner.GetComplexCanDescription = p => CanDescriptionBuilder.GetCanDescriptionFromParameterIDE(p, _Api, _Messages);
            UplRunner.GetCanMsgFromMnemonic = p =>
            {
                CanDescriptionBuilder.GetCanMessageFromMessageIDE(p, _Api, _Messages, out byte[] msg, out int len);
                return new UplRunner.MsgCAN { Msg = msg, Len = len };
            };
            // Minimum and maximum are withheld for dynamic pointers, and a maximum index for
            // non-arrays.
            UplRunner.GetMinMnemonicValue = p => Data(p) == null || Data(p).IsDynamicPtr ? null : Data(p).MinValue;
            UplRunner.GetMaxMnemonicValue = p => Data(p) == null || Data(p).IsDynamicPtr ? null : Data(p).MaxValue;
            UplRunner.GetMaxMnemonicArrayIndex = p => Data(p) == null || !Data(p).IsArray ? null : Data(p).MaxArrayIndex;
            UplRunner.GetIsMnemonicReadOnly = p => Data(p)?.ReadOnly;
            UplRunner.GetIsMnemonicFunction = p => Data(p)?.IsCommand;
            // A function takes a parameter only if it is a command flagged ParamWithFunc.
            UplRunner.GetIsMnemonicFuncWithParam = p => Data(p) == null ? null : Data(p).ParamWithFunc && Data(p).IsCommand;
            // A define name is illegal when it equals a mnemonic, or when it is an axis letter
            // plus a mnemonic. For "bvel", if "vel" is a mnemonic, axisIdx is 1, which is in
            // range, so the name is rejected. A first character before 'a' gives a negative index
            // and passes.
            UplRunner.GetIsDefineNameLegal = name =>
            {
                name = name.ToLower();
                if (_Messages.AllMnemonicsHashLow.Contains(name))
                    return false;
                int axisIdx = name[0] - 'a';
                return axisIdx < 0 || axisIdx > _Api.NumberOfAxes || !_Messages.AllMnemonicsHashLow.Contains(name.Substring(1));
            };
            UplRunner.WarnOnAllocatedDefinevarUse = true;
            UplRunner.AllowRedefinition = false;
            UplRunner.AllowLowLevelControlKeywords = false;
            UplRunner.AllowIndirectArrayIndex = true;
            UplRunner.GlobalVarsSupported = false;
            UplRunner.NumOfAxes = _Api.NumberOfAxes;
        }

        /// <summary>A new project's files as CreateProjectItem writes them, with an optional extra main line and tasks after main.</summary>
        private CompilationResult CompileTemplate(string extraLine = null, string tasks = "")
        {
            var puh = Path.Combine(_Dir, "demo.puh2");
            var pup = Path.Combine(_Dir, "demo.pup2");
            // Both files come from the minimal template with their real paths, as a new project's
            // would.
            File.WriteAllText(puh, ProjectFileHandler.GetDefaultPuhFileText(puh, CreateProjectItem.Templates.Minimal));
            var pupText = ProjectFileHandler.GetDefaultPupFileText(puh, pup, CreateProjectItem.Templates.Minimal);
            if (extraLine != null)
                pupText = pupText.Replace("endofmain", extraLine + "\r\nendofmain");
            File.WriteAllText(pup, pupText + tasks);
            // Writes no output files itself. WriteLowLevelFiles does that later from the result.
            return UplRunner.PreprocessAndCompile(_Dir, new List<string> { pup, puh }, "demo.cup2", "demo.cupb2");
        }

        [Fact]
        public void TemplateProgramCompilesToEncodedBinaryAndWritesItsFiles()
        {
            // The loop, the label with its goto, and the task produce four jumps in the body and
            // two tasks in the binary header.
            var res = CompileTemplate("#definevar Count\r\nlabel: Again\r\nfor (Count = 0; Count < 3; Count++)\r\n    MyExampleVar1 = MyExampleVar1 + MY_EXAMPLE1\r\nend\r\n" +
                                      "runtask(Blinker, 2, 3)\r\ngoto: Again", "\r\ntask: Blinker\r\nAOutPort[1] = 1\r\nendoftask");
            Assert.Equal("demo.cup2", new HeaderParser(res.Header).FileName);
            Assert.Equal(new[] { "main", "Blinker" }, new HeaderParser(res.BinHeader).Tasks.Select(t => t.Name));
            Assert.Equal("MY_EXAMPLE1", res.Defines.Single().Name);

            // every body line has its CAN message in the binary body, and each jump lands on the start of the line it names
            var messages = Tests.UplCompiler.ControllerKeywords.SplitBinaryBody(res.BinBody);
            Assert.Equal(res.Body.Count, messages.Count);
            Assert.All(messages, m => Assert.NotEmpty(m));
            int Caret(IEnumerable<int> lengths, int line) => lengths.Take(line).Sum(l => l + 1);
            var jumps = res.Body.Select((l, i) => (l, i)).Where(x => x.l.StartsWith("AJump")).ToList();
            Assert.Equal(4, jumps.Count);
            foreach (var (line, i) in jumps)
            {
                // A jump's second comma field is a text offset. target is the one line that starts
                // there, and Single fails if no line or several lines do.
                int target = Enumerable.Range(0, res.Body.Count + 1).Single(t => Caret(res.Body.Select(l => l.Length), t) == int.Parse(line.Split(',')[1]));
                // Bytes 4..7 of the jump message hold the binary offset, byte-reversed. It must
                // equal where the same target line starts among the binary messages.
                Assert.Equal(Caret(messages.Select(m => m.Length), target), BitConverter.ToInt32(messages[i], 4).ReverseBytesInt32());
            }

            var cup = Path.Combine(_Dir, "demo.cup2");
            var cupb = Path.Combine(_Dir, "demo.cupb2");
            // The .cup2 file begins with the text header, and the binary file holds more than the
            // body alone.
            res.WriteLowLevelFiles(cup, cupb, "1.0.0");
            Assert.StartsWith(res.Header, File.ReadAllText(cup));
            Assert.True(new FileInfo(cupb).Length > res.BinBody.Length);

            // the program-event and remote-CAN statements, which ProjectFile turns into controller assignments and commands
            res = CompileTemplate("configprogevent(1, APos, 2, 1000, 255)\r\nenableprogevent(1)\r\ndisableprogevent(1)\r\n" +
                                  "enableprogeventglobal()\r\ndisableprogeventglobal()\r\nremoteCANassign(&AVel, 20)\r\n" +
                                  "AAbsTrgt = remoteCANinquire(&AVel)\r\nremoteCANcommand(&ABegin)");
            // These statements must also give one non-empty binary message per body line, and at
            // least one ARemoteCANSend line.
            messages = Tests.UplCompiler.ControllerKeywords.SplitBinaryBody(res.BinBody);
            Assert.Equal(res.Body.Count, messages.Count);
            Assert.All(messages, m => Assert.NotEmpty(m));
            Assert.Contains(res.Body, l => l.StartsWith("ARemoteCANSend"));
        }

        [Fact]
        public void GenerateC_HeaderWritesDefinevarsDefinesAndTasks()
        {
            var res = CompileTemplate();
            // Returns "" on success.
            Assert.Equal("", ProjectFileHandler.GenerateC_Header(_Dir, "demo", res));

            var text = File.ReadAllText(_Dir + "\\" + "demo_DefineVars.h");
            Assert.StartsWith("#pragma once", text);
            Assert.Contains(res.GetDefinevarsC_Header(), text);
            Assert.Contains("MyExampleVar1", text);
            // Defines are written as string literals, and tasks are numbered with main as 1.
            Assert.Contains("#define MY_EXAMPLE1 \"10000\"", text);
            Assert.Contains("#define main 1", text);
        }

        [Fact]
        public void GenerateC_HeaderReportsAnUnwritableFolder()
        {
            var res = CompileTemplate();
            // A folder that does not exist gives a non-empty message instead of an exception.
            Assert.NotEqual("", ProjectFileHandler.GenerateC_Header(Path.Combine(_Dir, "missing", "dir"), "demo", res));
        }

        [Fact]
        public void CleanerKeepsPipeOperatorsLiteralsAndBlockCommentsWhole()
        {
            // CleanCode first reads FileData, whose statics need WinForms, so its operator pass is run directly.
            var cleaner = Activator.CreateInstance(typeof(ProjectFileHandler).Assembly.GetType("IdeLib.CodeCleaner"));
            var addSpaces = cleaner.GetType().GetMethod("AddSpacesToOperators", BindingFlags.NonPublic | BindingFlags.Instance);
            // Compound and two-character operators stay whole with spaces around them, and the
            // result ends with a trailing space.
            Assert.Equal("AOutPort[1] |= 4 ", addSpaces.Invoke(cleaner, new object[] { "AOutPort[1]|=4" }));
            Assert.Equal("if(AIn[1] || AIn[2]) ", addSpaces.Invoke(cleaner, new object[] { "if(AIn[1]||AIn[2])" }));
            // string literals and a trailing block comment are kept as written
            Assert.Equal("AOut[1] = 1 /* set  the-out */", addSpaces.Invoke(cleaner, new object[] { "AOut[1]=1 /* set  the-out */" }));
            Assert.Equal("printf(\"pos=%l  a-b\", APos) ", addSpaces.Invoke(cleaner, new object[] { "printf(\"pos=%l  a-b\",APos)" }));
        }

        [Fact]
        public void CleanerTakesNamesBeginningWithAKeywordForNames()
        {
            var cleanerType = typeof(ProjectFileHandler).Assembly.GetType("IdeLib.CodeCleaner");
            // The static keyword matchers match whole words only: "formula" and "endPos" give "",
            // while "for (...)" and "end" match.
            string Indent(string line) => (string)cleanerType.GetMethod("GetMatchingIndentKeyword").Invoke(null, new object[] { line });
            string End(string line) => (string)cleanerType.GetMethod("GetMatchingEndKeyword").Invoke(null, new object[] { line });
            Assert.Equal("", Indent("formula = 1"));
            Assert.Equal("for", Indent("for (i = 0; i < 3; i++)"));
            Assert.Equal("", End("endPos = 3"));
            Assert.Equal("end", End("end"));

            // the keyword pass sees the compact line: a case label gets its space back, a statement does not
            var cleaner = Activator.CreateInstance(cleanerType);
            var addSpace = cleanerType.GetMethod("AddSpaceBeforeConditionIfNeeded", BindingFlags.NonPublic | BindingFlags.Instance);
            // The space after "case" comes back before a number but not inside a name such as
            // caseCount.
            Assert.Equal("case 1 ", addSpace.Invoke(cleaner, new object[] { "case1 " }));
            Assert.Equal("caseCount = 1 ", addSpace.Invoke(cleaner, new object[] { "caseCount = 1 " }));
        }

        [Fact]
        public void CompareMatchesTheControllersProgInfoOnlyForTheSameProgram()
        {
            // The binary header is the ProgInfo the controller would report. Its checksum without
            // date must match this build and differ for a program with one extra line.
            var compiled = CompileTemplate();
            // What the controller reports for the program downloaded from this build, and from another one.
            var sameProgInfo = compiled.BinHeader;
            var otherProgInfo = CompileTemplate("AAbsTrgt = 5").BinHeader;

            Assert.Equal(compiled.BinChecksumNoD, new HeaderParser(sameProgInfo).GetChecksumNoDate());
            Assert.NotEqual(compiled.BinChecksumNoD, new HeaderParser(otherProgInfo).GetChecksumNoDate());
        }
    }
}
