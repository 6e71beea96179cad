/*
 * Hosts a data logger control in a floating window and passes axis, connect and disconnect calls
 * to it. The window owns the logger's modal dialogs, and their margin depends on the window state.
 * A normal close always hides the window: it disconnects only when logging is off, and otherwise
 * shows an error dialog and leaves the logger running. ForceClose saves the position and the
 * stay-on-top setting before the window really closes.
 */
using System.ComponentModel;
using System.Windows;
using DataRecLib.DataLogger;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteCommons;
using PCSuiteControls;
using static QualaTix.Local;
using SettingsHandler = GeneralServices.SettingsHandler;

namespace PCSuite.FloatingTools
{
    /// <summary>
    /// Interaction logic for FloatingDataLogger.xaml
    /// </summary>
    public partial class FloatingDataLogger : StyledWindow, IFloatingWindow, IModalDlgOwnerWnd
    {
        public const string WindowStr = "FloatingDataLogger";

        private readonly LoggerControl _Logger;

        /// <summary>
        /// Margin for modal dialogs shown over this window, worked out from the current WindowState
        /// each time it is read.
        /// </summary>
        public Thickness ModalDialogMargin => WindowPositionHelper.MarginLogger(WindowState);

        public string WindowTitle => WindowStr;

        public bool NotForSingleAxis => false;

        public FloatingDataLogger()
        {
            InitializeComponent();

            _Logger = new(this);
            CC_Main.Content = _Logger;
            CHECKB_StayOnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingDataLogger_IsOnTop");
            Loaded += (s, e) => WindowPositionHelper.RestoreWindowPosition(this, WindowStr, null);
        }

        private string _Axis;
        public string Axis
        {
            get => _Axis;
            set
            {
                _Axis = value;
                _Logger.Axis = value;
            }
        }

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            Title = Format(DataLoggerTitle, connectionName);

            // Sets the field without going through the Axis setter. The logger receives the axis
            // through its Connect instead.
            _Axis = axis;
            _Logger.Connect(axis);
        }

        public string IsCanClose() => _Logger.IsCanClose();
        public void Disconnect() => _Logger.Disconnect();

        private bool _RealClose;
        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData("FloatingDataLogger_IsOnTop", CHECKB_StayOnTop.IsChecked.GetValueOrDefault().ToString());
            _RealClose = true;
            Close();
        }

        private void FloatingWindow_OnClosing(object sender, CancelEventArgs e)
        {
            // On ForceClose the logger is not disconnected here.
            if (_RealClose)
                return;

            // Both branches go on to cancel the close and hide the window.
            if (_Logger.LoggerOn)
                ModalDialogHandler.Instance.Force(LoggerControl.ToolStrL, FloatingAlgsStats_LoggingStillRunning, EDialogTheme.Error);
            else
                Disconnect();

            e.Cancel = true;
            Hide();
        }
    }
}
