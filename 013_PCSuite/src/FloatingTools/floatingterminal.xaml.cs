/*
 * Hosts a command terminal for one axis beside a button panel whose presses are forwarded to the
 * terminal. Motion, drive and auto-phasing commands go to the terminal's current axis. Connect
 * sets the title and axis and enables the buttons, while Disconnect disconnects the terminal and
 * disables them. The whole window is disabled while the controller reports a reset in progress.
 * Closing always closes the help window and saves the terminal history; the window is then hidden
 * unless ForceClose was called, which also saves its position and on-top state.
 */
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteCommons;
using System.ComponentModel;
using SyvaZo;
using QualaTix;
using System.Windows.Threading;

namespace PCSuite.FloatingTools
{
    /// <summary>
    /// Interaction logic for FloatingTerminal.xaml
    /// </summary>
    public partial class FloatingTerminal : StyledWindow, IFloatingWindow
    {
        public const string WindowStr = "FloatingTerminal";
        private string _Axis;
        private bool _RealClose;

        public string WindowTitle { get { return WindowStr; } }
        public bool NotForSingleAxis { get { return false; } }
        public string Axis
        {
            get { return _Axis; }
            // Keeps the terminal and the axis label in step with the window axis.
            set { _Axis = value; Terminal_Box.Axis = value; TB_AxisLetter.Text = value; }
        }

        public FloatingTerminal()
        {
            InitializeComponent();

            TERMINAL_Buttons.SaveToFlashPressedEvent += (sender, args) => { Terminal_Box.SaveToFlashPressedEvent(); };
            TERMINAL_Buttons.LoadFromFlashPressedEvent += (sender, args) => { Terminal_Box.LoadFromFlashPressedEvent(); };
            TERMINAL_Buttons.ResetPressedEvent += (sender, args) => { Terminal_Box.ResetPressedEvent(); };
            TERMINAL_Buttons.ErrorLogEvent += (sender, args) => { Terminal_Box.ReadErrorLog(); };
            // Terminal_Box.Axis is read at click time, so these commands follow any later change
            // of axis.
            TERMINAL_Buttons.BeginMotionEvent += (sender, args) => { Terminal_Box.BeginMotionEvent(Terminal_Box.Axis); };
            TERMINAL_Buttons.StopMotionEvent += (sender, args) => { Terminal_Box.StopMotionEvent(Terminal_Box.Axis); };
            TERMINAL_Buttons.StopRepetitiveEvent += (sender, args) => { Terminal_Box.StopRepetitiveEvent(Terminal_Box.Axis); };
            TERMINAL_Buttons.DisableDriveEvent += (sender, args) => { Terminal_Box.DisableDriveEvent(Terminal_Box.Axis); };
            TERMINAL_Buttons.EnableDriveEvent += (sender, args) => { Terminal_Box.EnableDriveEvent(Terminal_Box.Axis); };
            TERMINAL_Buttons.PerformAutoPhasing += (sender, args) => { Terminal_Box.PerformAutoPhasing(Terminal_Box.Axis); };
            // The window's controls are updated through Dispatcher.Invoke, and IsEnabled is the
            // inverse of the reset flag.
            CommAPIWrapper.Instance.OnResetProgress += OnResetProgress;

            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingTerminal_IsOnTop", false);
            // The saved position is restored once the window has loaded; ForceClose saves it.
            Loaded += (s, e) => { WindowPositionHelper.RestoreWindowPosition(this, WindowStr, null); };
            // Focus on the window is passed to the terminal input.
            GotFocus += (s, e) => { Terminal_Box.FocusTerminal(); };
        }

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            Title = Local.Format(Local.FloatingWindow_TerminalTitle, connectionName);
            // Re-enables the window in case it was left disabled, for example by a reset.
            IsEnabled = true;

            LBL_Axis.Content = AxisHelper.AxisPostfix;
            Axis = axis;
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
            SettingsHandler.Instance.SetSettingsData("FloatingTerminal_IsOnTop", CHECKB_OnTop.IsChecked.GetValueOrDefault().ToString());
            _RealClose = true;
            CommAPIWrapper.Instance.OnResetProgress -= OnResetProgress;
            Close();
        }

        private void OnResetProgress(bool inReset)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(() => { IsEnabled = !inReset; }));
        }

        private void FloatingTerminalWindow_OnClosing(object sender, CancelEventArgs e)
        {
            Terminal_Box.CloseHelpWnd();
            Terminal_Box.SaveAllHistory();
            if (_RealClose)
                return;
            e.Cancel = true;
            Hide();
        }

    }
}
