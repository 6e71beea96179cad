/*
 * One submenu tool button: it shows the tool's icon and tooltip. It raises SubMenuItemClickedEvent
 * on left button down and SubMenuItemPinEvent from the pin handler, both with itself as sender.
 */
using System.Windows;
using System.Windows.Input;
using GeneralServices;

namespace PCSuiteControls.Menus
{
    /// <summary>
    /// Interaction logic for SubMenuIcon.xaml
    /// </summary>
    public partial class SubMenuIcon
    {
        public event SimpleEvent SubMenuItemClickedEvent;
        public event SimpleEvent SubMenuItemPinEvent;

        public ToolDescription Description { get; }

        public SubMenuIcon(ToolDescription description, bool isTopIcon)
        {
            InitializeComponent();

            if (isTopIcon) //The top icon has a different color
            {
                // A null style makes the border fall back to the default style for its type.
                BRD_Main.Style = null;
                SVG_Box.Margin = new Thickness(0, 0, 0, 0); //Slightly increased size
            }

            Description = description;
            ToolTip = description.Tooltip;
            SVG_Box.Source = description.IconSvgUri;
        }

        private void SubMenuItemPin(object sender, RoutedEventArgs e)
        {
            SubMenuItemPinEvent?.Invoke(this, new SimpleEvent_EventArgs());
        }

        /// <summary>
        /// Fires on press, not on release as the main menu icons do.
        /// </summary>
        private void BRD_Icon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SubMenuItemClickedEvent?.Invoke(this, new SimpleEvent_EventArgs());
        }
    }
}
