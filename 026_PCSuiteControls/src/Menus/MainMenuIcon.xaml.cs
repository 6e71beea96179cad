/*
 * Shows one top-level menu icon and reports clicks, delayed hovers and leaves to MainMenu, which
 * owns the SubMenu passed in. Entering starts a 300 ms DispatcherTimer, and its tick stops the
 * timer and raises MainMenuIconMouseEnterEvent, so a quick pass over the icon opens nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PCSuiteControls;
using System.Windows.Threading;
using GeneralServices;


namespace PCSuiteControls.Menus
{
    /// <summary>
    /// Interaction logic for MainMenuIcon.xaml
    /// </summary>
    public partial class MainMenuIcon : UserControl
    {
        public event SimpleEvent MainMenuIconMouseLeftButtonUpEvent;
        public event SimpleEvent MainMenuIconMouseEnterEvent;
        public event PositionEvent MainMenuIconMouseLeaveEvent;

        public SubMenu SubMenu { get; }
        
        public string NameLocal { get; }

        private readonly DispatcherTimer _Timer = new DispatcherTimer();

        public MainMenuIcon(MainMenuItem mainMenuItem, SubMenu subMenu)
        {
            InitializeComponent();

            _Timer.Interval = TimeSpan.FromMilliseconds(300);
            _Timer.Tick += (sender, args) =>
            {
                // Stopping first makes the tick fire once per hover.
                _Timer.Stop();
                MainMenuIconMouseEnterEvent?.Invoke(this, new SimpleEvent_EventArgs());
            };

            SubMenu = subMenu;
            NameLocal = mainMenuItem.NameLocal;
            ToolTip = mainMenuItem.Tooltip;
            SVG_Box.Source = mainMenuItem.IconSvgUri;
        }

        private void BRD_Icon_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            MainMenuIconMouseLeftButtonUpEvent?.Invoke(this, new SimpleEvent_EventArgs());
        }

        private void BRD_Icon_MouseEnter(object sender, MouseEventArgs e)
        {
            _Timer.Start();
        }

        private void BRD_Icon_MouseLeave(object sender, MouseEventArgs e)
        {
            // Stopping the timer cancels a pending enter; the leave event itself is raised at
            // once, with the pointer position relative to this icon.
            _Timer.Stop();
            if (MainMenuIconMouseLeaveEvent != null)
            {
                var point = e.GetPosition(this);
                MainMenuIconMouseLeaveEvent(this, new PositionEventArgs(point.X ,point.Y));
            }
        }
    }
}
