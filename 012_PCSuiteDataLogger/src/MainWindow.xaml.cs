/*
 * The main window places a connection panel above a logger control and turns the panel's connect,
 * disconnect and terminal requests into calls on the communication layer. Connect makes sure the
 * server runs, tests the connection and then opens it; only after that does it enable logger setup
 * and attach the logger and any terminal. Communication errors and the start of a controller reset
 * arrive as events and end in a disconnect with a message. The terminal window is created once and
 * is hidden rather than closed, until closing the main window sets a flag that lets it go.
 */
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;
using DataRecLib.DataLogger;
using GeneralServices;
using QualaTix;
using PCSuiteCommons;
using PCSuiteControls;
using PCSuiteControls.HistoryWindow;
using PCSuiteControls.UtilityWindow;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using TerminalControls;

namespace PCSuiteDataLogger
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : StyledWindow, IModalDlgOwnerWnd
    {
        #region ModalDlgOwner Members

        /// <summary>
        /// The dialog margin follows the current WindowState, so it is read again on each access.
        /// </summary>
        public Thickness ModalDialogMargin => WindowPositionHelper.MarginLogger(WindowState);

        #endregion   ModalDlgOwner Members

        /// <summary>
        /// Stays false until the main window closes; while it is false, TerminalClosing turns every
        /// close of the terminal into a hide.
        /// </summary>
        bool _CloseTerminal;
        private readonly LoggerControl _Logger;
        private readonly ControlModel _model;
        TerminalWnd _TerminalWnd;

        public MainWindow()
        {
            this.InitializeComponent();

            // Reading and discarding these values forces both singletons to be created during
            // startup.
            _ = ModalDialogHandler.Instance;
            _ = HistoryWindowHandler.Instance;

            WindowPositionHelper.SetProcessCultureEN(LanguageProperty);

            CommAPIWrapper.Instance.OnCommsError += OnCommsEvent;
            CommAPIWrapper.Instance.OnResetProgress += OnReset;

            _Logger = new LoggerControl(this, true);
            CC_Main.Content = _Logger;

            Version ver = Assembly.GetEntryAssembly().GetName().Version;
            string verString = string.Format("{0}.{1}.{2}", ver.Major, ver.Minor, ver.Build);
            Title = $"{VersionProvider.CompanyStr} Data Logger v.{verString}";

            Loaded += OnLoaded;
            _model = new ControlModel("PCSuiteDataLogger");
            CTRL_Connection.ConnectRequested += (s, e) => Connect();
            CTRL_Connection.DisconnectRequested += (s, e) => Disconnect();
            CTRL_Connection.TerminalRequested += (s, e) => OpenTerminal();
             CTRL_Connection.SetConnectedState(false);
             // The server is started here, but Connect checks again and retries if it is not
             // running.
             CommAPI.StartSyvaZoServer();
        }

        private void Connect()
        {
            try
            {
                if (!CommAPI.IsSyvaZoServerRunning)
                {
                    CommAPI.StartSyvaZoServer();
                }

                // This second check fails with a message when starting the server did not work.
                if (!CommAPI.IsSyvaZoServerRunning)
                {
                    throw new ArgumentException(Local.DataLogger_Error_SyvaZoServerStart);
                }

                ConnectionData conn = CTRL_Connection.GetConnectionData();
                // Any result other than Success stops here, before a real connection is tried, and
                // the dialog shows the result code.
                ConnectResult testConnectCode = CommAPIWrapper.Instance.TestConnection(conn);
                if (testConnectCode != ConnectResult.Success)
                {
                    throw new ArgumentException(Local.Format(Local.DataLogger_Error_TestConnection, testConnectCode));
                }
                ConnectResult connectCode = CommAPIWrapper.Instance.Connect(conn);
                if (connectCode != ConnectResult.Success)
                {
                    throw new ArgumentException(Local.Format(Local.DataLogger_Error_Connection, connectCode));
                }

                // These steps run only after both the test and the connect succeed.
                _Logger.ConfigEnabled = true;
                CTRL_Connection.SetConnectedState(true);
                _TerminalWnd?.Connect("A");
                _Logger.Connect("A");
            }
            catch (ArgumentException ex)
            {
                // Only ArgumentException is caught here; other exceptions are not handled in this
                // method.
                ModalDialogHandler.Instance.Force(LoggerControl.ToolStrL, ex.Message);
            }
        }

        private void Disconnect()
        {
            // The terminal and the logger are detached before the connection itself is closed.
            _TerminalWnd?.Disconnect();
            _Logger.Disconnect();
            _Logger.ConfigEnabled = false;
            CTRL_Connection.SetConnectedState(false);
            CommAPIWrapper.Instance.Disconnect();
        }

        private void OnReset(bool isStartingReset)
        {
            // Only the start of a reset counts as an error; the call with false is ignored.
            if (isStartingReset)
            {
                OnCommsEvent(Local.DataLogger_Error_ControllerReset);
            }
        }

        private void OnCommsEvent(string what)
        {
            // Invoke blocks the raising thread until the UI thread has disconnected and shown the
            // message.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                Disconnect();
                ModalDialogHandler.Instance.Force(LoggerControl.ToolStrL, what);
            }));
        }

        private void OpenTerminal()
        {
            // Without an open connection, no terminal is created or shown.
            if (!CommAPIWrapper.Instance.IsConnected)
            {
                return;
            }
            // The window is built once and reused by later Show and Hide calls.
            if (_TerminalWnd == null)
            {
                _TerminalWnd = new TerminalWnd();
                _TerminalWnd.Closing += TerminalClosing;

                // Restore window position after creating the window
                _TerminalWnd.Loaded += (s, _) =>
                {
                    WindowPositionHelper.RestoreWindowPosition(_TerminalWnd, "LoggerTerminalWindow");
                };
                
                // Save window position before closing
                _TerminalWnd.Closing += (s, _) =>
                {
                    // Every Closing handler runs even after TerminalClosing cancels, so the
                    // position is also saved on each hide.
                    WindowPositionHelper.SaveWindowPosition(_TerminalWnd, "LoggerTerminalWindow");
                };
                
                _TerminalWnd.Connect("A");
            }
            _TerminalWnd.Show();
        }

        private void TerminalClosing(object sender, CancelEventArgs e)
        {
            // Cancelling keeps the instance alive for reuse.
            if (!_CloseTerminal)
            {
                e.Cancel = true;
                _TerminalWnd.Hide();
            }
        }

        private void FloatingWindow_OnClosing(object sender, CancelEventArgs e)
        {
            // While logging runs, the user must confirm; if Show returns false, the window stays
            // open.
            if (_Logger.LoggerOn &&
                !ModalDialogHandler.Instance.Show(LoggerControl.ToolStrL, Local.DataLogger_Warning_LoggingRunning, EDialogTheme.Neutral, Local.Close, Local.Cancel))
            {
                e.Cancel = true;
            }
            else
            {
                Disconnect();
                // Set before Close, so TerminalClosing lets the terminal really close.
                _CloseTerminal = true;
                _TerminalWnd?.Close();
                WindowPositionHelper.SaveWindowPosition(this, "PCSuiteDataLogger");
                CTRL_Connection.SaveSettings();
                HistoryWindowHandler.Instance.ForceClose();
                CommAPIWrapper.Instance.CloseSyvaZoServer(false);
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Set Application.Current.MainWindow to redirect modal dialogs to the main window
            Application.Current.MainWindow = this;

            WindowPositionHelper.RestoreWindowPosition(this, "PCSuiteDataLogger");
            // The panel gets its model only once the window has loaded.
            CTRL_Connection.Init(_model);
         }
   }
}
