/*
 * Event argument types for the menus: one carries an X/Y position, the other the ToolDescription
 * that a sidebar icon action refers to.
 */
using System;

namespace PCSuiteControls.Menus
{
    public class PositionEventArgs : EventArgs
    {
        public double X { get; set; }
        public double Y { get; set; }

        public PositionEventArgs(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
    public class MenuItemDescriptionEventArgs : EventArgs
    {
        protected ToolDescription _ToolDescription;

        public MenuItemDescriptionEventArgs(ToolDescription toolDescription)
        {
            _ToolDescription = toolDescription;
        }

        /// <summary>
        /// SideBarMenu handlers read this item's Index to find the slot to move or remove.
        /// </summary>
        public ToolDescription SubMenuItemDescription => _ToolDescription;
    }
}
