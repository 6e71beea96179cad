/*
 * Unit tests for the general services library: mnemonic splitting, the settings singleton and its
 * Settings.xml, the XML writer helper, the version provider's client.cfg check, xlsx table round
 * trips and alias-axis parsing. Temporary files and folders get GUID names under the temp path.
 * The settings tests write into the application's real settings file, so they run in their own
 * collection with parallelization disabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using GeneralServices;
using Xunit;

namespace Tests.GeneralServicesTests
{
    public class MnemonicHelperTests
    {
        [Fact]
        public void SplitsAxisPrefixedIndexedAssignment()
        {
            // "B" is the axis, "MotorOn" the mnemonic and 2 the index. GetMnemonic returns the
            // left-hand mnemonic even when the right side names another parameter.
            Assert.True(MnemonicHelper.SplitMessage("BMotorOn[2]=5", out var axis, out var mnemonic, out var index));
            Assert.Equal(("B", "MotorOn", 2), (axis, mnemonic, index));
            Assert.Equal("MotorOn", new MnemonicHelper().GetMnemonic("AMotorOn[1]=5"));
            Assert.Equal("MotorOn", new MnemonicHelper().GetMnemonic("AMotorOn=BUserParam[2]"));
            // RemoveArrayIndex keeps the axis letter.
            Assert.Equal("AMotorOn", "AMotorOn[3]".RemoveArrayIndex());
        }

        [Fact]
        public void RejectsEmptyOrZeroIndex()
        {
            // Indexes start at 1, so both an empty and a zero index fail the split.
            Assert.False(MnemonicHelper.SplitMessage("APosRef[]=1", out _, out _, out _));
            Assert.False(MnemonicHelper.SplitMessage("APosRef[0]=1", out _, out _, out _));
        }
    }

    /// <summary>
    /// DisableParallelization stops this collection from running alongside any other collection.
    /// </summary>
    [CollectionDefinition("settings file", DisableParallelization = true)]
    public class SettingsFileCollection { }

    /// <summary>Run alone: every SetSettingsData elsewhere rewrites the file these tests read.</summary>
    [Collection("settings file")]
    public class SettingsHandlerTests
    {
        [Fact]
        public void WritesSavesAndReadsBack()
        {
            var settings = SettingsHandler.Instance;
            settings.SetSettingsData("Tests_Int", "42");
            // Save writes the file that is read back below as a Setting element with a Key
            // attribute.
            settings.Save();

            Assert.Equal(42, settings.GetIntSettingsDataSetDefaultOnFail("Tests_Int", 7));
            var doc = new XmlDocument();
            doc.Load(settings.AppDataDir + "Settings.xml");
            Assert.Contains(doc.GetElementsByTagName("Setting").Cast<XmlNode>(),
                n => n.Attributes["Key"].Value == "Tests_Int" && n.InnerText == "42");
        }

        [Fact]
        public void FallsBackToDefaultOnMissingOrUnreadableEntry()
        {
            var settings = SettingsHandler.Instance;
            // A GUID key is never stored, so the default comes back.
            Assert.Equal(1.5, settings.GetDoubleSettingsDataSetDefaultOnFail("Tests_Missing_" + Guid.NewGuid(), 1.5));

            settings.SetSettingsData("Tests_Bad", "not a number");
            // The stored text is not a number, so the typed getter returns its default of 3.
            Assert.Equal(3, settings.GetIntSettingsDataSetDefaultOnFail("Tests_Bad", 3));
            // The default replaces the unreadable entry.
            Assert.Equal("3", settings.GetSettingsDataSetDefaultOnFail("Tests_Bad", "x"));
            // The bool getter cannot read the stored "3" and returns false.
            Assert.False(settings.GetBoolSettingsDataSetDefaultOnFail("Tests_Bad"));
        }
    }

    public class XmlTextWriterExtTests
    {
        [Fact]
        public void WrittenNodesReadBackByName()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            // Sections and nodes take an indent level. The node holding <, & and quotes is written
            // with the last argument true and must read back unchanged.
            var writer = new XmlTextWriterExt(file, "Root");
            writer.StartSection("Setup", 1);
            writer.WriteNode("Speed", "1000", 2, false);
            writer.WriteNode("Notes", "a < b & \"c\"", 2, true);
            writer.EndSection(1);
            writer.EndDocument();

            var doc = new XmlDocument();
            doc.Load(file);
            File.Delete(file);
            // Maps each child element's name to its inner text.
            var dict = XmlTextWriterExt.GetAllNamesToInnerTextDict(doc.SelectSingleNode("Root/Setup").ChildNodes);
            Assert.Equal(new Dictionary<string, string> { { "Speed", "1000" }, { "Notes", "a < b & \"c\"" } }, dict);
        }
    }

    public class VersionProviderTests
    {
        [Fact]
        public void RequiresCompanyNameAndReadsShippedClientCfg()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(dir, "PCSuiteData"));
            // The file contains no company name line, so Initialize throws.
            File.WriteAllText(Path.Combine(dir, "PCSuiteData", "client.cfg"), "# no name\nother=1\n");
            Assert.Throws<InvalidOperationException>(() => VersionProvider.Initialize(dir));
            Directory.Delete(dir, true);

            // The build output folder carries the shipped client.cfg, which supplies the company
            // name.
            VersionProvider.Initialize(AppContext.BaseDirectory);
            Assert.False(string.IsNullOrEmpty(VersionProvider.CompanyStr));
        }
    }

    public class OpenXmlHandlerTests
    {
        [Fact]
        public void TableWrittenToXlsxReadsBack()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            var table = new List<List<string>>
            {
                new List<string> { "Index", "EventTable", "EventTableSel" },
                new List<string> { "1", "1200", "0" },
            };
            OpenXmlHandler.WriteTable(file, table);
            var read = OpenXmlHandler.ReadTable(file);
            File.Delete(file);
            // Equality compares every row and every cell.
            Assert.Equal(table, read);
        }
    }

    public class AliasAxisTests
    {
        [Fact]
        public void ParsesGroupAndRejectsRepeatedAxis()
        {
            // Axes are split on commas, trimmed and uppercased in the order given, so "b" becomes
            // 'B'. A repeated axis throws, and so does the alias letter 'B' here.
            Assert.Equal(new List<char> { 'A', 'B', 'D' }, new AliasAxis('Q', "A, b,D").Axes);
            Assert.Throws<ArgumentException>(() => new AliasAxis('Q', "A,A"));
            Assert.Throws<ArgumentException>(() => new AliasAxis('B', "A"));
        }
    }
}
