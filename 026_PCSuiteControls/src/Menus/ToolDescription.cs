/*
 * Describes one menu tool, read from the child nodes of an XML element, plus a display name,
 * tooltip and icon looked up by its Name. Flag nodes are set by their presence alone, and their
 * text is not read. IsItemHidden decides visibility from the axis count and the master and
 * EtherCAT status, either passed in or read from the controller identity. Index is the mutable
 * slot position that SideBarMenu assigns and relies on.
 */
using QualaTix;
using SyvaZo;

using System;
using System.Xml;

namespace PCSuiteControls.Menus
{
    public class ToolDescription
    {
        /// <summary>
        /// Slot position in a sidebar; a negative value makes SideBarMenu.SetMenuItem pin the tool
        /// into the first free slot.
        /// </summary>
        public int Index { get; set; }
        public string Name { get; }
        public string NameLocal { get; }
        public string PageClass { get; }
        public string PageAssembly { get; }
        public Uri IconSvgUri { get; }
        public string Tooltip { get; }
        public bool IsDebugOnly { get; }

        private readonly bool _IsInitialFav;
        /// <summary>
        /// Debug-only tools never report themselves as initial favorites, even if the flag node was
        /// present.
        /// </summary>
        public bool IsInitialFav { get { return _IsInitialFav && !IsDebugOnly; } }
        public bool DisabledForSingleAxis { get; }

        public bool OnlyForMaster { get; }

        public bool OnlyForEC { get; }

        public ToolDescription(XmlNodeList xnList)
        {
            foreach (XmlNode xn in xnList)
            {
                switch (xn.Name)
                {
                    case "Name"           : Name = xn.InnerText;          continue;
                    case "PageClassName"  : PageClass = xn.InnerText;     continue;
                    case "PageAssemblyName": PageAssembly = xn.InnerText; continue;
                    case "IsDebugOnly"    : IsDebugOnly = true;           continue;
                    case "IsInitialFavorite": _IsInitialFav = true;       continue;
                    case "DisabledForSingleAxis": DisabledForSingleAxis = true; continue;
                    case "OnlyForMaster": OnlyForMaster = true; continue;
                    case "OnlyForEC": OnlyForEC = true; continue;
                }
            }
            LocalizedToolData localData = LocalizedToolDataProvider.GetToolData(Name);
            NameLocal = localData.Name;
            Tooltip = localData.Tooltip;
            IconSvgUri = localData.IconSvgUri;
        }

        /// <summary>
        /// Any single failing condition hides the tool; for example, DisabledForSingleAxis with
        /// nAxes 1 returns true whatever the master and EtherCAT values are.
        /// </summary>
        public bool IsItemHidden(int nAxes, bool isMaster, bool isEC)
        {
            if (DisabledForSingleAxis && nAxes == 1)
            {
                return true;
            }
            if(OnlyForMaster && !isMaster)
            {
                return true;
            }
            if (OnlyForEC && !isEC)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The same check against the connected controller.
        /// </summary>
        public bool IsItemHidden()
        {
            // The identity is read again on each call, so the result follows the controller's
            // current values.
            var identity = CommAPIWrapper.IdentityContainer;
            return IsItemHidden(identity.NumberOfAxes, identity.IsCiMaster, identity.IsEtherCAT);
        }

        public override string ToString()
        {
            // Returns the unlocalized key, unlike MainMenuItem, which returns its localized name.
            return Name;
        }
    }
}
