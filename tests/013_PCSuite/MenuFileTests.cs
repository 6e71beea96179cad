using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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

            Assembly pcSuite = typeof(PCSuite.HelperClasses.AxisComboBoxM).Assembly;
            foreach (ToolDescription t in tools.Where(t => t.PageClass != "NA"))
            {
                System.Type type = string.IsNullOrEmpty(t.PageAssembly)
                    ? pcSuite.GetType(t.PageClass)
                    : System.Type.GetType(t.PageClass + "," + t.PageAssembly);
                Assert.True(type != null, t.Name + " -> " + t.PageClass);
            }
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
