/*
 * Builds a main menu item from a small menu XML. It checks which tools are read, their page class
 * and favourite flag, and when flagged tools are hidden. The flags are empty marker elements
 * inside each Tool, and IsItemHidden answers for a given set of arguments.
 */
using System;
using System.Linq;
using System.Xml;
using PCSuiteControls.Menus;
using QualaTix;
using Xunit;

namespace Tests.PCSuiteControlsTests
{
    /// <summary>
    /// Tests in the same xUnit collection do not run in parallel, so nothing sharing this
    /// collection runs alongside this test.
    /// </summary>
    [Collection("menu file")]
    public class MenuFileTests
    {
        private const string MenuXml =
            "<MenuItems>" +
            " <Item><Name>Configuration</Name><SubMenu>" +
            "  <Tool><Name>Motor</Name><PageClassName>PCSuite.Config_Motor</PageClassName><PageAssemblyName>PCSuite</PageAssemblyName><IsInitialFavorite/></Tool>" +
            "  <Tool><Name>Central-i Connections Management</Name><OnlyForMaster/><DisabledForSingleAxis/></Tool>" +
            "  <Tool><Name>Wizard</Name><IsDebugOnly/><IsInitialFavorite/></Tool>" +
            " </SubMenu></Item>" +
            "</MenuItems>";

        [Fact]
        public void MenuItemReadsItsToolsAndHidesWhatTheFileMarks()
        {
            // The icons are addressed by pack URIs, whose scheme WPF registers in the program.
            if (!UriParser.IsKnownScheme("pack"))
                UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
            LocalizedToolDataProvider.SetLocaleFromReg();
            var doc = new XmlDocument();
            doc.LoadXml(MenuXml);

            // The constructor gets the Name and SubMenu nodes of the first Item.
            var item = new MainMenuItem(doc.DocumentElement.FirstChild.ChildNodes);

            Assert.Equal("Configuration", item.Name);
            // The debug-only tool is left out.
            Assert.Equal(new[] { "Motor", "Central-i Connections Management" }, item.MenuTools.Select(t => t.Name));
            ToolDescription motor = item.MenuTools[0];
            Assert.Equal("PCSuite.Config_Motor", motor.PageClass);
            Assert.True(motor.IsInitialFav);
            Assert.False(motor.IsItemHidden(1, false, false));

            ToolDescription ci = item.MenuTools[1];
            // With OnlyForMaster and DisabledForSingleAxis set, this tool is hidden for the first
            // two argument sets and shown for the third. The motor tool, with neither flag, is
            // shown for (1, false, false).
            Assert.True(ci.IsItemHidden(4, false, true));
            Assert.True(ci.IsItemHidden(1, true, true));
            Assert.False(ci.IsItemHidden(4, true, false));
        }
    }
}
