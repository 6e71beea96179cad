/*
 * Holds a list of SubMenuIcons, one per ToolDescription, and starts hidden until MainMenu shows
 * it. Icon clicks and pin requests become MenuItemDescriptionEventArgs carrying the icon's
 * description, with the icon kept as sender. Leaving the control raises MouseLeavEvent.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GeneralServices;

namespace PCSuiteControls.Menus
{
    /// <summary>
    /// Interaction logic for SubMenu.xaml
    /// </summary>
    public partial class SubMenu : UserControl
    {
        public event SubMenuItemEvent SubMenuItemClickedEvent;
        public event SimpleEvent MouseLeavEvent;
        public event SubMenuItemEvent SubMenuItemPinToFavoritEvent;

        public SubMenu(List<ToolDescription> menuTools)
        {
            InitializeComponent();
            // Hidden rather than Collapsed, so the control keeps its layout size while invisible.
            Visibility = Visibility.Hidden;

            foreach (var item in menuTools)
            {
                var icon = new SubMenuIcon(item, false);
                icon.SubMenuItemClickedEvent += SubMenuItemClickedEventHandler;
                icon.SubMenuItemPinEvent += SubMenuItemPinToFavoritEventHandler;
                SP_Main.Children.Add(icon);
            }
        }

        public void UpdateItemsVisibility(int nAxes, bool isMaster, bool isEC)
        {
            foreach (SubMenuIcon icon in SP_Main.Children)
            {
                // Collapsed frees the icon's space, so the remaining icons close up and a hidden
                // tool leaves no gap.
                icon.Visibility = icon.Description.IsItemHidden(nAxes, isMaster, isEC)
                    ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        private void SubMenuItemClickedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            // Events from senders that are not SubMenuIcons are dropped, since there is no
            // description to pass on.
            var icon = sender as SubMenuIcon;
            if (icon != null)
            {
                SubMenuItemClickedEvent?.Invoke(sender, new MenuItemDescriptionEventArgs(icon.Description));
            }
        }

        private void SubMenuItemPinToFavoritEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            var icon = sender as SubMenuIcon;
            if (icon != null)
            {
                SubMenuItemPinToFavoritEvent?.Invoke(sender, new MenuItemDescriptionEventArgs(icon.Description));
            }
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            MouseLeavEvent?.Invoke(this, new SimpleEvent_EventArgs());
        }
    }
}
