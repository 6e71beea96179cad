/*
 * Builds a horizontal main menu from an XML file: each top-level entry with tools becomes a
 * MainMenuIcon in UGRID_MainMenu plus a hidden SubMenu on CANVAS_Main at that icon's horizontal
 * offset. Hovering an icon shows its submenu after the icon's delay, and leaving hides it, unless
 * an icon was clicked. A click sets _MainMenuIconClicked, which freezes hover behaviour until
 * MouseClickedOutOfMenu clears it and hides the submenus. Submenu clicks and pin requests are
 * re-raised as NewPageSelectedEvent and PinItemToFavoritesEvent, with the submenu icon as sender.
 */
using GeneralServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using SyvaZo.Services;

namespace PCSuiteControls.Menus
{
    public delegate void SubMenuItemEvent(object sender, MenuItemDescriptionEventArgs e);
    public delegate void PositionEvent(object sender, PositionEventArgs e);

    /// <summary>
    /// Interaction logic for MainMenu.xaml
    /// </summary>
    public partial class MainMenu : UserControl
    {
        public List<MainMenuItem> MenuItems { get; } = new List<MainMenuItem>();

        /// <summary>
        /// Total width in WPF units, shared equally by the top-level items when offsetting their
        /// submenus.
        /// </summary>
        public const double MenuWidth = 772;

        /// <summary>
        /// True after an icon click; while it is set, the hover and leave handlers leave submenu
        /// visibility as it is.
        /// </summary>
        private bool _MainMenuIconClicked;

        public event SubMenuItemEvent PinItemToFavoritesEvent;
        public event SubMenuItemEvent NewPageSelectedEvent;

        public MainMenu()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clears MenuItems and reads each child of the node GetFirstChild returns into a
        /// MainMenuItem. It keeps only items with at least one tool, then builds the icons. Any
        /// failure, including a missing root, is rethrown as a plain Exception that carries only
        /// the inner message.
        /// </summary>
        public void ReadMainMenuIconsItemsFromFile(string xmlFilePath)
        {
            MenuItems.Clear();
            try
            {
                var domProcessor = new XmlHandler(xmlFilePath);
                var root = domProcessor.GetFirstChild();
                if (root == null)
                {
                    throw new Exception($"Invalid Menu Items file: {xmlFilePath}");
                }

                foreach (var node in root.ChildNodes)
                {
                    var itemDesc = new MainMenuItem(((System.Xml.XmlNode)node).ChildNodes);
                    if (itemDesc.MenuTools.Count > 0)
                    {
                        MenuItems.Add(itemDesc);
                    }
                }

                InitMainItemIcons();
            }
            catch (Exception ex)
            {
                throw new Exception($"Main Menu Initiation: Problem reading Menu Items Data XML. Ex: {ex.Message}");
            }
        }

        public void MouseClickedOutOfMenu()
        {
            _MainMenuIconClicked = false;
            // Icons without a submenu are skipped, so only existing submenus are hidden.
            var submenus = UGRID_MainMenu.Children.Cast<MainMenuIcon>().Where(icon => icon.SubMenu != null);
            foreach (var subMenu in submenus)
            {
                subMenu.SubMenu.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        public void UpdateItemsVisibility(int nAxes, bool isMaster, bool isEC)
        {
            foreach (MainMenuIcon micon in UGRID_MainMenu.Children)
            {
                micon.SubMenu.UpdateItemsVisibility(nAxes, isMaster, isEC);
            }
        }

        private void InitMainItemIcons()
        {
            int left = 0;
            // Integer share of MenuWidth. For example, 4 items give 193 units each and offsets 0,
            // 193, 386 and 579; 3 items give 257 after truncation. With no items the loop never
            // runs.
            int width = (int)(MenuWidth / MenuItems.Count);
            foreach (var item in MenuItems)
			{
                var subMenu = InitSubMenu(item.MenuTools, left);
                CANVAS_Main.Children.Add(subMenu);
                var mainMenuIcon = new MainMenuIcon(item, subMenu);
                mainMenuIcon.MainMenuIconMouseLeftButtonUpEvent += MainMenuMouseLeftButtonUpEventHandler;
                mainMenuIcon.MainMenuIconMouseEnterEvent += MainMenuMouseEnterEventHandler;
                mainMenuIcon.MainMenuIconMouseLeaveEvent += MainMenuMouseLeaveEventHandler;
                UGRID_MainMenu.Children.Add(mainMenuIcon);
                left += width;
            }
        }

        private SubMenu InitSubMenu(List<ToolDescription> menuTools, int left)
        {
            // No tools means no submenu; clicking the icon then shows the under-development dialog
            // instead.
            if (menuTools == null || menuTools.Count == 0)
            {
                return null;
            }

            var subMenu = new SubMenu(menuTools);
            Canvas.SetLeft(subMenu, left);
            Canvas.SetTop(subMenu, 0);
            // The lambdas read the events when they fire, so handlers attached to MainMenu later
            // are still reached; the sender stays the SubMenuIcon.
            subMenu.SubMenuItemPinToFavoritEvent += (sender, e) => PinItemToFavoritesEvent?.Invoke(sender, e);
            subMenu.SubMenuItemClickedEvent += (sender, e) => NewPageSelectedEvent?.Invoke(sender, e);
            subMenu.MouseLeavEvent += SubMenuMouseLeaveEventHandler;
            return subMenu;
        }

        private void MainMenuMouseLeftButtonUpEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            var icon = sender as MainMenuIcon;
            if (icon == null)
            {
                return;
            }

            if (icon.SubMenu == null)
            {
                ModalDialogHandler.Instance.Show(icon.NameLocal, "This tool is under development", EDialogTheme.ERROR, "", "");
                return;
            }

            // Clicking makes the open state sticky; submenus already shown stay visible until
            // MouseClickedOutOfMenu.
            _MainMenuIconClicked = true;
            icon.SubMenu.Visibility = System.Windows.Visibility.Visible;
        }

        private void MainMenuMouseEnterEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            // While a click holds a submenu open, hovering does not open others.
            if (_MainMenuIconClicked)
            {
                return;
            }

            var icon = sender as MainMenuIcon;
            if (icon?.SubMenu == null)
            {
                return;
            }

            icon.SubMenu.Visibility = System.Windows.Visibility.Visible;
        }

        private void MainMenuMouseLeaveEventHandler(object sender, PositionEventArgs e)
        {
            if (_MainMenuIconClicked)
            {
                return;
            }

            var icon = sender as MainMenuIcon;
            if (icon?.SubMenu == null)
            {
                return;
            }

            // Leaving within the icon's width at less than 5 units from its top (for example X=10,
            // Y=2, or any negative Y) keeps the visible submenu open, so the submenu's own leave
            // handler decides when to hide it.
            if (icon.SubMenu.Visibility == System.Windows.Visibility.Visible)
            {
                if ((e.X < icon.ActualWidth) && (e.Y < 5)) { return; }
            }
            icon.SubMenu.Visibility = System.Windows.Visibility.Hidden;
        }

        private void SubMenuMouseLeaveEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            var subMenu = sender as SubMenu;
            // A submenu opened by a click stays visible when the pointer leaves it.
            if (subMenu == null || _MainMenuIconClicked)
            {
                return;
            }
            subMenu.Visibility = System.Windows.Visibility.Hidden;
        }
    }
}
