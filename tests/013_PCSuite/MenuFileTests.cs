using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Runtime.CompilerServices;
using System.Xml;
using PCSuiteControls.Menus;
using SyvaZo.Services;
using Xunit;

namespace Tests.MainProgram
{
    /// <summary>
    /// The menu file that ships with the main program, read the way MainMenu reads it: every group
    /// and tool has a name in the tool table, names are unique, and each page class exists.
    /// </summary>
    [Collection("menu file")]
    public class MenuFileTests
    {
        internal static string RepoFile(string relative, [CallerFilePath] string here = "") =>
            Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", relative));

        private static List<MainMenuItem> ReadMenu()
        {
            // WPF registers the pack: scheme of the menu icons when it loads; it doesn't load here.
            if (!System.UriParser.IsKnownScheme("pack"))
            {
                System.UriParser.Register(new System.GenericUriParser(System.GenericUriParserOptions.GenericAuthority), "pack", -1);
            }
            QualaTix.LocalizedToolDataProvider.SetLocaleFromReg();
            XmlNode root = new XmlHandler(RepoFile("013_PCSuite/PCSuiteData/MenuItemsData.xml")).GetFirstChild();
            return root.ChildNodes.Cast<XmlNode>().Select(n => new MainMenuItem(n.ChildNodes)).ToList();
        }

        [Fact]
        public void ShippedMenu_NamesEveryToolOnce_AndEachPageClassExists()
        {
            List<MainMenuItem> menu = ReadMenu();
            List<ToolDescription> tools = menu.SelectMany(m => m.MenuTools).ToList();

            Assert.Equal(10, menu.Count);
            Assert.Equal(tools.Count, tools.Select(t => t.Name).Distinct().Count());
            Assert.All(tools, t => Assert.NotNull(t.NameLocal));
            Assert.Contains(tools, t => t.Name == "Point to Point" && t.IsInitialFav);

            // The pages derive from WPF types, which this test run doesn't load, so each class is
            // looked up in its assembly's metadata (PCSuite when the entry names no assembly).
            Assembly pcSuite = typeof(PCSuite.HelperClasses.AxisComboBoxM).Assembly;
            foreach (ToolDescription t in tools.Where(t => t.PageClass != "NA"))
            {
                Assembly asm = string.IsNullOrEmpty(t.PageAssembly) ? pcSuite : Assembly.Load(t.PageAssembly);
                Assert.True(TypeNames(asm).Contains(t.PageClass), t.Name + " -> " + t.PageClass);
            }
        }

        private static HashSet<string> TypeNames(Assembly asm)
        {
            using var pe = new PEReader(File.OpenRead(asm.Location));
            MetadataReader md = pe.GetMetadataReader();
            return md.TypeDefinitions.Select(h => md.GetTypeDefinition(h))
                .Select(d => md.GetString(d.Namespace) + "." + md.GetString(d.Name)).ToHashSet();
        }

        [Fact]
        public void FlaggedTools_AreHiddenOnSingleAxisOrNonEtherCAT()
        {
            List<ToolDescription> tools = ReadMenu().SelectMany(m => m.MenuTools).ToList();

            Assert.True(tools.Single(t => t.Name == "Multiple Motion").IsItemHidden(1, false, false));
            Assert.False(tools.Single(t => t.Name == "Multiple Motion").IsItemHidden(2, false, false));
            Assert.True(tools.Single(t => t.Name == "EtherCAT Monitoring").IsItemHidden(2, false, false));
            Assert.False(tools.Single(t => t.Name == "Point to Point").IsItemHidden(1, false, false));
        }
    }
}
