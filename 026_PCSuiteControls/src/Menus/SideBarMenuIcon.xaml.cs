/*
 * An icon button for a side-bar menu that shows an SVG image. It turns a left-click or a
 * context-menu choice into one of five events, each carrying the icon's ToolDescription. Before
 * raising an event, every handler copies this icon's Index into that description, so a listener
 * learns both the tool and its position. Hosts call SetIconUri to show or hide the icon and
 * SetContextMenu to choose the favourite or recent commands. IconToolDescription must be assigned
 * before any subscribed event can fire.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PCSuiteControls.Menus
{
    /// <summary>
    /// Interaction logic for SideBarMenuIcon.xaml
    /// </summary>
    public partial class SideBarMenuIcon : UserControl
    {
        public event SubMenuItemEvent NewPageSelected;
        public event SubMenuItemEvent OnSideBarItemPin;
        public event SubMenuItemEvent OnSideBarItemUnpin;
        public event SubMenuItemEvent OnSideBarItemMoveUp;
        public event SubMenuItemEvent OnSideBarItemMoveDown;
        public ToolDescription IconToolDescription { get; set; }
        public string IconName { get; set; }
        public int Index { get; set; }

        public SideBarMenuIcon()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds a fresh ContextMenu on each call, replacing the previous one. With isPinToFav
        /// true the menu offers pinning and removal from recent, otherwise unpinning; both removal
        /// entries raise OnSideBarItemUnpin. Move Up and Move Down follow a separator in either
        /// case.
        /// </summary>
        public void SetContextMenu(bool isPinToFav)
        {
            MenuItem menuItem = new MenuItem();
            BRD_Icon.ContextMenu = new ContextMenu();
            if (isPinToFav)
            {
                menuItem.Header = "Pin to Favorite";
                menuItem.Click += SideBarItemPinToFav;
                BRD_Icon.ContextMenu.Items.Add(menuItem);
                menuItem = new MenuItem() { Header = "Remove from Recent" };
                menuItem.Click += SideBarItemUnpin;
                BRD_Icon.ContextMenu.Items.Add(menuItem);
            }
            else
            {
                menuItem.Header = "Unpin from Favorite";
                menuItem.Click += SideBarItemUnpin;
                BRD_Icon.ContextMenu.Items.Add(menuItem);
            }
            BRD_Icon.ContextMenu.Items.Add(new Separator());
            menuItem = new MenuItem() { Header = "Move Up" };
            menuItem.Click += SideBarItemMoveUp;
            BRD_Icon.ContextMenu.Items.Add(menuItem);
            menuItem = new MenuItem() { Header = "Move Down" };
            menuItem.Click += SideBarItemMoveDown;
            BRD_Icon.ContextMenu.Items.Add(menuItem);
        }
        public void SetIconUri(Uri uri)
        {
            SVG_Box.Source = uri;
            // A null uri collapses the border, hiding the whole icon.
            BRD_Icon.Visibility = uri == null ? Visibility.Collapsed : Visibility.Visible;
        }
        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Wired to the whole control in the markup; nothing happens when no listener is
            // attached.
            if (NewPageSelected != null)
            {
                IconToolDescription.Index = Index;
                NewPageSelected(sender, new MenuItemDescriptionEventArgs(IconToolDescription));
            }
        }
        private void SideBarItemPinToFav(object sender, RoutedEventArgs e)
        {
            if (OnSideBarItemPin != null)
            {
                // In this and the other menu handlers, sender is the clicked MenuItem rather than
                // this control.
                IconToolDescription.Index = Index;
                OnSideBarItemPin(sender, new MenuItemDescriptionEventArgs(IconToolDescription));
            }
        }
        private void SideBarItemUnpin(object sender, RoutedEventArgs e)
        {
            if (OnSideBarItemUnpin != null)
            {
                IconToolDescription.Index = Index;
                OnSideBarItemUnpin(sender, new MenuItemDescriptionEventArgs(IconToolDescription));
            }
        }
        private void SideBarItemMoveUp(object sender, RoutedEventArgs e)
        {
            if (OnSideBarItemMoveUp != null)
            {
                IconToolDescription.Index = Index;
                OnSideBarItemMoveUp(sender, new MenuItemDescriptionEventArgs(IconToolDescription));
            }
        }
        private void SideBarItemMoveDown(object sender, RoutedEventArgs e)
        {
            if (OnSideBarItemMoveDown != null)
            {
                IconToolDescription.Index = Index;
                OnSideBarItemMoveDown(sender, new MenuItemDescriptionEventArgs(IconToolDescription));
            }
        }
    }
}
