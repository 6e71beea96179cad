/*
 * Builds one top-level menu entry from the child nodes of an XML element. The "Name" child sets
 * the key, and each child of "SubMenu" becomes a ToolDescription, with debug-only tools dropped.
 * After the loop, the key is looked up in LocalizedToolDataProvider to fill the display name,
 * tooltip and icon URI, so the name must be read before that lookup. ToString returns the
 * localized name for display.
 */
using QualaTix;

using System;
using System.Collections.Generic;
using System.Windows.Markup;
using System.Xml;

namespace PCSuiteControls.Menus
{
    public class MainMenuItem
    {
        public string Name { get; }
        public string NameLocal { get; }
        public Uri IconSvgUri { get; }
        public string Tooltip { get; }

        public override string ToString()
        {
            return NameLocal;
        }

        public List<ToolDescription> MenuTools { get; } = new List<ToolDescription>();

        public MainMenuItem(XmlNodeList xnList)
        {
            // Nodes other than Name and SubMenu are ignored, and a repeated Name node overwrites
            // the earlier one.
            foreach (XmlNode xn in xnList)
            {
                switch (xn.Name)
                {
                    case "Name": Name = xn.InnerText; continue;
                    case "SubMenu":
                        {
                            foreach (XmlNode subItem in xn.ChildNodes)
                            {
                                ToolDescription item = new ToolDescription(subItem.ChildNodes);
                                if (!item.IsDebugOnly)
                                {
                                    MenuTools.Add(item);
                                }
                            }
                        }
                        continue;
                }
            }
            LocalizedToolData localData = LocalizedToolDataProvider.GetToolData(Name);
            NameLocal = localData.Name;
            Tooltip = localData.Tooltip;
            IconSvgUri = localData.IconSvgUri;
        }
    }
}
