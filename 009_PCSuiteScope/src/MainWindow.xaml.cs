/*
 * Hosts the scope view under a connection bar and runs the connection lifecycle. The bar's
 * connect, disconnect and terminal requests call Connect, Disconnect and OpenTerminal, and the
 * axis name is passed on to the scope and any terminal. Comms errors and reset progress arrive
 * through CommAPIWrapper events and are run on the UI thread through the Dispatcher. The terminal
 * window is created once and hidden rather than closed until the main window closes. Window
 * positions and connection settings are restored on load and saved on close.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;
using DataRecLib.Scope;
using GeneralServices;
using QualaTix;
using PCSuiteCommons;
using PCSuiteControls;
using PCSuiteControls.HistoryWindow;
using PCSuiteControls.UtilityWindow;
using TerminalControls;

namespace PCSuiteScope
{
    public partial class MainWindow : StyledWindow, IModalDlgOwnerWnd
    {
        private const string WindowKey = "PCSuiteScope";
        private const string TerminalWindowKey = "ScopeTerminalWindow";
        private const string AxisName = "A";

        /// <summary>
        /// Stays false until OnClosing runs. While it is false, TerminalClosing cancels the close
        /// and only hides the terminal, so it can be shown again.
        /// </summary>
        private bool _CloseTerminal;
        private readonly ScopeControl _Scope;
        private readonly ControlModel _model;
        /// <summary>
        /// Null until the first OpenTerminal call while connected, and reused after that.
        /// </summary>
        private TerminalWnd _TerminalWnd;

        public Thickness ModalDialogMargin
        {
            get { return WindowPositionHelper.MarginScope(WindowState); }
        }

        public MainWindow()
        {
            InitializeComponent();

            _ = ModalDialogHandler.Instance;
            _ = HistoryWindowHandler.Instance;
            WindowPositionHelper.SetProcessCultureEN(FrameworkElement.LanguageProperty);

            CommAPIWrapper.Instance.OnCommsError += OnCommsError;
            CommAPIWrapper.Instance.OnResetProgress += OnReset;

            Version version = Assembly.GetEntryAssembly().GetName().Version;
            string versionText = string.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build);
            Title = VersionProvider.CompanyStr + " " + ScopeControl.ToolStrL + " v." + versionText;

            Loaded += OnLoaded;
            Closing += OnClosing;

            _model = new ControlModel(WindowKey);
            CTRL_Connection.ConnectRequested += (s, e) => Connect();
            CTRL_Connection.DisconnectRequested += (s, e) => Disconnect();
            CTRL_Connection.TerminalRequested += (s, e) => OpenTerminal();

            _Scope = new ScopeControl(true);
            CC_Main.Content = _Scope;
            CTRL_Connection.SetConnectedState(false, null);
        }

        private void Connect()
        {
            try
            {
                // The server is started only if it isn't running, then checked again. If it still
                // isn't running, the exception goes to the catch below and is shown in the scope.
                if (!CommAPI.IsSyvaZoServerRunning)
                {
                    CommAPI.StartSyvaZoServer("");
                }
                if (!CommAPI.IsSyvaZoServerRunning)
                {
                    throw new ArgumentException(Local.Scope_Error_SyvaZoServerStart);
                }

                ConnectionData connectionData = CTRL_Connection.GetConnectionData();
                // The link is tested before the real Connect. Any result other than Success stops
                // here with the result in the message, so the bar and scope stay disconnected.
                ConnectResult result = CommAPIWrapper.Instance.TestConnection(connectionData, false);
                if (result != ConnectResult.Success)
                {
                    throw new ArgumentException(Local.Format(Local.Scope_Error_TestConnection, result));
                }

                result = CommAPIWrapper.Instance.Connect(connectionData, false);
                if (result != ConnectResult.Success)
                {
                    throw new ArgumentException(Local.Format(Local.Scope_Error_Connection, result));
                }

                // Reached only when both calls return Success. A terminal that already exists is
                // attached to the same axis as the scope.
                CTRL_Connection.SetConnectedState(true, null);
                _TerminalWnd?.Connect(AxisName);
                _Scope.Connect(AxisName);
            }
            catch (ArgumentException ex)
            {
                _Scope.OnError(ex.Message);
            }
        }

        private void Disconnect()
        {
            // Called from the bar, from OnCommsError and from OnClosing, so it runs whether or not
            // a link is open. UI state is reset before the comms link is dropped.
            CTRL_Connection.SetConnectedState(false, null);
            _TerminalWnd?.Disconnect();
            _Scope.Disconnect();
            CommAPIWrapper.Instance.Disconnect();
        }

        private void OnCommsError(string what)
        {
            // Invoke runs the handler on the window's thread and waits for it to finish before
            // returning to the caller.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                Disconnect();
                _Scope.OnError(what);
            }));
        }

        private void OnReset(bool inReset)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // Both windows stay disabled until an event arrives with inReset false.
                IsEnabled = !inReset;
                if (_TerminalWnd != null)
                {
                    _TerminalWnd.IsEnabled = !inReset;
                }
            }));
        }

        private void OpenTerminal()
        {
            // Does nothing while disconnected, so a terminal is only created against an open link.
            if (!CommAPIWrapper.Instance.IsConnected)
            {
                return;
            }

            if (_TerminalWnd == null)
            {
                _TerminalWnd = new TerminalWnd();
                // TerminalClosing cancels the close and hides the window. The position-saving
                // handler runs on every close attempt, including ones that end as a hide.
                _TerminalWnd.Closing += TerminalClosing;
                _TerminalWnd.Loaded += (s, _) =>
                    WindowPositionHelper.RestoreWindowPosition(_TerminalWnd, TerminalWindowKey, null);
                _TerminalWnd.Closing += (s, _) =>
                    WindowPositionHelper.SaveWindowPosition(_TerminalWnd, TerminalWindowKey);
                _TerminalWnd.Connect(AxisName);
            }

            _TerminalWnd.Show();
        }

        private void TerminalClosing(object sender, CancelEventArgs e)
        {
            if (!_CloseTerminal)
            {
                e.Cancel = true;
                _TerminalWnd.Hide();
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Application.Current.MainWindow = this;
            WindowPositionHelper.RestoreWindowPosition(this, WindowKey, null);
            CTRL_Connection.Init(_model);
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            // A non-empty reason from the scope cancels the close and is shown as an error, and
            // nothing is torn down.
            string reason = _Scope.IsCanClose();
            if (!string.IsNullOrEmpty(reason))
            {
                e.Cancel = true;
                _Scope.OnError(reason);
                return;
            }

            // Disconnects first, then lets the terminal really close. After that it saves the
            // position and settings, force-closes the history window and closes the comms server
            // last.
            Disconnect();
            _CloseTerminal = true;
            _TerminalWnd?.Close();
            WindowPositionHelper.SaveWindowPosition(this, WindowKey);
            CTRL_Connection.SaveSettings();
            HistoryWindowHandler.Instance.ForceClose();
            CommAPIWrapper.Instance.CloseSyvaZoServer(false);
        }
    }
}
