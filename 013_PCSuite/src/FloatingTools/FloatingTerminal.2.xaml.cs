/*
 * Hosts a terminal control and a button panel in a floating window, passing each button click to
 * the terminal, most of them for the terminal's current axis. Connect sets the title and axis and
 * enables the controls, and Disconnect disables the buttons again. While the communication layer
 * reports a reset in progress, the whole window is disabled. A user close only hides the window;
 * ForceClose saves its position and on-top setting, unsubscribes from reset events and then really
 * closes it.
 */
using System;
using System.ComponentModel;
using SyvaZo;
using GeneralServices;
using GeneralServices.Interfaces;

namespace PCSuite.FloatingTools
{
    /// <summary>
    /// Interaction logic for FloatingTerminal.xaml
    /// </summary>
    public partial class FloatingTerminal : IFloatingWindow
    {
        public const string WindowStr = "FloatingTerminal";
        public string WindowTitle => WindowStr;

        private string _Axis;
        private bool _RealClose;
        public bool NotForSingleAxis => false;

        public string Axis
        {
            get { return _Axis; }
            set
            {
                // Keeps the field, the terminal's axis and the visible letter in step, so each
                // assignment updates all three.
                _Axis = value;
                Terminal_Box.Axis = value;
                TB_AxisLetter.Text = value;
            }
        }

        public FloatingTerminal()
        {
            InitializeComponent();
            TERMINAL_Buttons.SaveToFlashPressedEvent += (sender, args) => Terminal_Box.SaveToFlashPressedEvent();
            TERMINAL_Buttons.LoadFromFlashPressedEvent += (sender, args) => Terminal_Box.LoadFromFlashPressedEvent();
            TERMINAL_Buttons.ResetPressedEvent += (sender, args) => Terminal_Box.ResetPressedEvent();
            TERMINAL_Buttons.ErrorLogEvent += (sender, args) => Terminal_Box.ReadErrorLog();
            // Terminal_Box.Axis is read at click time, so an axis set by a later Connect applies
            // to these handlers.
            TERMINAL_Buttons.BeginMotionEvent += (sender, args) => Terminal_Box.BeginMotionEvent(Terminal_Box.Axis);
            TERMINAL_Buttons.StopMotionEvent += (sender, args) => Terminal_Box.StopMotionEvent(Terminal_Box.Axis);
            TERMINAL_Buttons.StopRepetitiveEvent += (sender, args) => Terminal_Box.StopRepetitiveEvent(Terminal_Box.Axis);
            TERMINAL_Buttons.DisableDriveEvent += (sender, args) => Terminal_Box.DisableDriveEvent(Terminal_Box.Axis);
            TERMINAL_Buttons.EnableDriveEvent += (sender, args) => Terminal_Box.EnableDriveEvent(Terminal_Box.Axis);
            TERMINAL_Buttons.PerformAutoPhasing += (sender, args) => Terminal_Box.PerformAutoPhasing(Terminal_Box.Axis);
            // This subscription to the shared instance is removed only in ForceClose, so a hidden
            // window still reacts to resets.
            CommAPIWrapper.Instance.OnResetProgress += CommAPIWrapper_OnResetProgress;

            // Falls back to false if the setting cannot be read; ForceClose writes the current
            // state back.
            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingTerminal_IsOnTop", false);
            Loaded += (s, e) => WindowPositionHelper.RestoreWindowPosition(this, WindowStr, null);
            GotFocus += FloatingTerminal_GotFocus;
        }

        private void CommAPIWrapper_OnResetProgress(bool inReset)
        {
            // Dispatcher.Invoke runs the change on the window's thread, so the event may come from
            // another thread.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(() => { IsEnabled = !inReset; }));
        }

        private void FloatingTerminal_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            Terminal_Box.FocusTerminal();
        }

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            // set the window title to include the connection name
            Title = @"Floating Window - Terminal" + connectionName;
            // Re-enables the window in case a reset left it disabled.
            IsEnabled = true;

            // set the text of axis label to the axis postfix
            LBL_Axis.Content =  AxisHelper.AxisPostfix;
            
            // set the axis reference
            Axis = axis;
           
            // set the axis of the terminal to the current axis of the tool
            Terminal_Box.Connect(axis);

            TERMINAL_Buttons.IsEnabled = true;
        }

        public void Disconnect()
        {
            Terminal_Box.Disconnect();
            TERMINAL_Buttons.IsEnabled = false;
        }

        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData("FloatingTerminal_IsOnTop", (CHECKB_OnTop.IsChecked == true).ToString());
            // Must be set before Close, because the closing handler cancels the close while this
            // flag is false.
            _RealClose = true;
            CommAPIWrapper.Instance.OnResetProgress -= CommAPIWrapper_OnResetProgress;
            Close();
        }

        private void FloatingTerminalWindow_OnClosing(object sender, CancelEventArgs e)
        {
            // The help window is closed whether the window is then hidden or really closed.
            Terminal_Box.CloseHelpWnd();
            if (_RealClose)
                return;

            // Cancelling and hiding keeps this instance alive, so it can be shown and connected
            // again.
            e.Cancel = true;
            Hide();
        }


    }
}
