/*
 * Covers code generation and download preparation in the drawing tool. It tests hashing of
 * generated C text with C_Hash, reading a BIN file and its linker MAP into download lines with
 * ProcessParams, locale-independent numbers in DCCtoC output, the DB file that maps output
 * variables to addresses, and prototype generation from C definitions. Each file-based test writes
 * into the temporary folder under a unique name and deletes the file in a finally block. The
 * locale test also changes the current culture and restores it afterwards, but it leaves an
 * offline messages container set on the shared DCModeManager.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DrawControl.BlocksLibrary;
using DrawControl.Modes.General;
using DrawControl.Utilities;
using SyvaZo;
using SyvaZo.Services;
using Xunit;

namespace Tests.DrawControlTests
{
    public class CodeGenTests
    {
        /// <summary>
        /// Builds the same C text each time except for the date line. The date line and the CRC
        /// placeholder go through AppendLineNoHash, so Hash is expected to depend only on the
        /// declaration and the SchemeA section. Replace_gllCRC then writes that hash into the
        /// placeholder.
        /// </summary>
        private static C_Hash BuildCFile(string createdOn)
        {
            var cFile = new C_Hash();
            cFile.AppendLineNoHash("// Created on: " + createdOn);
            cFile.AppendLine("long double ldAB1Out1;");
            var section = new StringBuilder();
            section.AppendLine("void SchemeA(void)");
            section.AppendLine("{ ldAB1Out1 = 2 * ldAB2Out1; }");
            cFile.AppendStringBuilder(section);
            cFile.AppendLineNoHash("\t0xREPLACE_gllCRC,\\");
            cFile.Replace_gllCRC();
            return cFile;
        }

        [Fact]
        public void SameGeneratedCodeGivesSameHashWhateverTheUnhashedLines()
        {
            var first = BuildCFile("01/01/2024 10:00");
            var second = BuildCFile("02/02/2025 11:30");

            Assert.Equal(first.Hash, second.Hash);
            Assert.NotEqual(first.ToString(), second.ToString());
            // The placeholder carries the hash of the code text in eight hex digits.
            Assert.Contains("\t0x" + first.Hash.ToString("X8") + ",\\", first.ToString());
            Assert.DoesNotContain("REPLACE_gllCRC", first.ToString());

            var changed = new C_Hash();
            changed.AppendLine("long double ldAB1Out2;");
            // An empty C_Hash and one holding a line must hash differently, and the same line must
            // hash the same in two separate instances.
            Assert.NotEqual(new C_Hash { }.Hash, changed.Hash);
            var same = new C_Hash();
            same.AppendLine("long double ldAB1Out2;");
            Assert.Equal(changed.Hash, same.Hash);
        }

        private static byte[] BinFile(byte[] payload)
        {
            // Header layout read by ProcessBIN_File: the word at 152 points at an info block whose
            // word at +8 (times 4) points at the section table; that holds the execution address
            // at +16 and the payload offset (in words) at +20.
            var bin = new byte[256 + payload.Length];
            // Trace: the word at 152 is 160, and the word at 160 + 8 = 168 is 50, so the section
            // table is at 50 × 4 = 200. Offset 216 = 200 + 16 holds the execution address, and 220
            // = 200 + 20 holds 64, so the payload starts at 64 × 4 = 256.
            BitConverter.GetBytes(160).CopyTo(bin, 152);
            BitConverter.GetBytes(200 / 4).CopyTo(bin, 168);
            BitConverter.GetBytes(0x08004000).CopyTo(bin, 216);
            BitConverter.GetBytes(256 / 4).CopyTo(bin, 220);
            payload.CopyTo(bin, 256);
            return bin;
        }

        [Fact]
        public void HandPickedBinAndMapFilesGiveTheDownloadLines()
        {
            string bin = Path.Combine(Path.GetTempPath(), "draw_" + Guid.NewGuid() + ".bin");
            string map = Path.ChangeExtension(bin, ".map");
            try
            {
                File.WriteAllBytes(bin, BinFile(Encoding.ASCII.GetBytes("ABCDEFGHIJKLM")));
                // The .data section line comes first, so the reader must pick the symbol line by
                // the name DrawControlData and take 0x20000100 as StructAddress.
                File.WriteAllLines(map, new[] { " .data  0x20000000  0x200 main.o", "                0x20000100                DrawControlData" });
                var pp = new ProcessParams(bin, map);

                Assert.Equal(0x08004000, pp.DestExecAddress);
                Assert.Equal(0x20000100, pp.StructAddress);
                Assert.Equal(13, pp.BinDataLenBytes);
                // The 13 bytes become 8-byte lines: ABCDEFGH, then IJKLM padded with three zero
                // bytes, then a line of eight carriage returns that ends the download.
                Assert.Equal(new List<string> { "ABCDEFGH", "IJKLM\0\0\0", new string('\r', 8) }, pp.BinDlLines);
                // Hand-picked files carry no compile limits, so the download's size check passes them.
                pp.ValidateBIN_File();

                // A payload line equal to the terminator would end the download early.
                File.WriteAllBytes(bin, BinFile(Encoding.ASCII.GetBytes(new string('\r', 8))));
                Assert.ThrowsAny<Exception>(() => new ProcessParams(bin, map));
                // The MAP must name DrawControlData.
                File.WriteAllBytes(bin, BinFile(Encoding.ASCII.GetBytes("ABCDEFGH")));
                File.WriteAllLines(map, new[] { "                0x20000100                OtherData" });
                Assert.ThrowsAny<Exception>(() => new ProcessParams(bin, map));
            }
            finally
            {
                File.Delete(bin);
                File.Delete(map);
            }
        }

        [Fact]
        public void GeneratedDefinesKeepAPointDecimalUnderACommaLocale()
        {
            string db = Path.Combine(Path.GetTempPath(), "draw_" + Guid.NewGuid() + ".db");
            var culture = CultureInfo.CurrentCulture;
            try
            {
                using (var s = typeof(CommAPI).Assembly.GetManifestResourceStream("SyvaZo.Data.SyvaZoParams.db"))
                using (var f = File.Create(db))
                    s.CopyTo(f);
                var messages = new ControllerMessagesContainer();
                // The container is read from the parameters database embedded in the CommAPI
                // assembly, copied to a file first; an empty string means it loaded.
                Assert.Equal("", messages.InitContainerFromFile(db));
                DCModeManager.Instance.SetOfflineMessagesContainer(messages);
                // de-DE writes decimals with a comma, so a define formatted with the current
                // culture would show 0,01 instead of 0.01.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                // The scheme list is empty; only the defines in the resulting code are checked.
                var p = new DCCtoC_Params("draw.adcs", new List<DCCtoC_Scheme>(), true)
                {
                    Controller = "Offline", FwVer = "1.0", Libraries = new LibrariesHolder(),
                    StateMachinesData = new DCCtoC_StateMachinesData { IncludesBlocksHeaders = new List<string>() }
                };

                string code = DCCtoC.Convert(p).CCode;
                Assert.Contains("#define ONEDIV100\t\t\t\t\t0.01", code);
                Assert.DoesNotContain(code.Split('\n'), l => l.StartsWith("#define") && l.Contains(','));
            }
            finally
            {
                // CurrentCulture belongs to the thread, so restoring it keeps later tests on this
                // thread from running under de-DE.
                CultureInfo.CurrentCulture = culture;
                File.Delete(db);
            }
        }

        [Fact]
        public void DBFileGivesTheMapAddressOfEachOutputVariable()
        {
            string dcs = Path.Combine(Path.GetTempPath(), "draw_" + Guid.NewGuid() + ".adcs");
            try
            {
                string[] map = { " .bss  0x20000000  0x40 main.o", "                0x20000010                ldAB1Out1", "                0x20000018                ldBB2Out1", "0x20000100 DrawControlData" };
                var outAllocs = new Dictionary<int, List<string>> { [0] = new List<string> { "ldAB1Out1", "ldAB3Out1" }, [1] = new List<string> { "ldBB2Out1" } };
                // Dictionary key 0 is read back as scheme A and key 1 as scheme B. The addresses
                // come from the MAP lines that name each variable.
                DBFileMngr.CreateDBFile(dcs, map, outAllocs);

                // CreateDBFile writes next to the .adcs path with db appended to its name, which
                // is why the .adcsdb path is read here and deleted below.
                var db = DBFileMngr.ReadDBFile(dcs + "db");
                Assert.Equal("0x20000010", db.GetAddress("A", "ldAB1Out1"));
                Assert.Equal("0x20000018", db.GetAddress("B", "ldBB2Out1"));
                Assert.Null(db.GetAddress("A", "ldAB3Out1"));   // not in the MAP
                Assert.Null(db.GetAddress("A", "ldBB2Out1"));   // other scheme
                // A missing DB file gives null instead of an exception.
                Assert.Null(DBFileMngr.ReadDBFile(dcs + "missing"));
            }
            finally
            {
                File.Delete(dcs + "db");
            }
        }

        [Fact]
        public void PrototypesKeepEllipsisAndArraySize()
        {
            string code = CDeclNameExtractorTs.GetFunctionsWithGeneratedDeclarations(
                "int sum(int n, ...) { return n; }\nvoid g(double a[N], const char *name) { }");
            // Parameter names are dropped from each declaration, while the ellipsis and the array
            // size N are kept.
            Assert.Contains("int sum(int, ...);", code);
            Assert.Contains("void g(double [N], const char *);", code);
        }
    }
}
