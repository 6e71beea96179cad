/*
 * Fetches the controller error log through an ErrorLogReader and shows it as text, with a status
 * LED coloured by how many entries there are and how recent the latest error is. A read starts
 * from the Refresh button, from a System.Timers.Timer at the interval chosen in the combo box, or
 * after a clear command finishes. A lock plus the _IsInProcess flag lets only one read run at a
 * time, and the window is disabled until the reader raises its ready or error event. Timer
 * callbacks run on a thread-pool thread, so every UI change goes through Dispatcher.Invoke.
 * Closing only hides the window unless ForceClose has marked a real close.
 */
using System;
using System.Windows.Media;
using System.Windows;
using System.ComponentModel;
using GeneralServices;
using GeneralServices.Interfaces;
using GeneralComms;
using PCSuiteCommons;

namespace PCSuite.FloatingTools
{
    /// <summary>
    /// Interaction logic for FloatingErrLog.xaml
    /// </summary>
    public partial class FloatingErrLog : Window, IFloatingWindow
    {
        #region Ctor,Init

        public const string WindowStr = "FloatingErrorLog";
        public string WindowTitle { get { return WindowStr; } }
        public bool NotForSingleAxis { get { return false; } }

        public FloatingErrLog()
        {
            InitializeComponent();

            _ErrorLogReader.ErrorLogReadyEvent += ErrorLogReady;
            _ErrorLogReader.ErrorEvent += ErrorLogErrorEvent;

            // When the clear command ends, the log is read again so the display shows the cleared
            // state; a failure paints the LED red and shows a message instead of the log.
            _ClearLog_SOM.ServiceEndedEvent += (s, e /*SyvaZoEventArgs*/) => Refresh();
            _ClearLog_SOM.ErrorEvent += (s, e /*SimpleEvent_EventArgs*/) => { SetLogColor(true); SetLogText("Failed clearing log"); };
            // Elapsed fires on a thread-pool thread, which is why Refresh and the setters it
            // reaches marshal to the Dispatcher.
            _AutoRefreshTimer.Elapsed += (s, e /*ElapsedEventArgs*/) => { Refresh(); };

            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingErrorLog_IsOnTop", false);
            // Index 0 means manual refresh; the selection handler maps 1 to 10 s, 2 to 30 s and
            // anything higher to 60 s.
            CBOX_AutoRefresh.SelectedIndex = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("FloatingErrorLog_AutoRefreshIdx", 0);

            Loaded += (s, e) =>
            {
                WindowPositionHelper.RestoreWindowPosition(this, WindowTitle, this.GetVisualChild(0));
            };
        }

        #endregion span

        #region PUBLIC - Connect/Disconnect

        private bool _IsConnected = false;        
        /// <summary>
        /// The title is updated on every call, but a hidden window asked to connect only if visible
        /// returns before storing the axis. Only the first connect triggers an initial read; later
        /// calls just update Axis.
        /// </summary>
        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            Title = "Floating Window - Error Log" + connectionName;
            if (connectOnlyIfVisible && Visibility != Visibility.Visible) { return; }
            Axis = axis;
            if (_IsConnected) { return; }
            _IsConnected = true;
            Refresh();
        }
        public string Axis { get; set; }
        #endregion span

        #region PUBLIC - FORCE close due to app closing, also note that general Closing event is set to this same function

        /// <summary>
        /// _RealClose must be set before Close() so the Closing handler lets the close through
        /// instead of hiding. The timer is stopped and disposed first so no Elapsed callback runs
        /// against a closed window.
        /// </summary>
        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData("FloatingErrorLog_IsOnTop", (CHECKB_OnTop.IsChecked == true) + "");

            _RealClose = true;
            _AutoRefreshTimer.Stop();
            _AutoRefreshTimer.Dispose();
            Close();
        }
        private bool _RealClose = false;
        #endregion span

        #region PUBLIC - Disconnect

        /// <summary>
        /// Only clears the flag; the timer keeps running, but Refresh returns early while
        /// disconnected.
        /// </summary>
        public void Disconnect()
        {
            if (!_IsConnected) { return; }
            _IsConnected = false;
        }
        #endregion span

        #region PRIVATE - Finalize

        private readonly ErrorLogReader _ErrorLogReader = new ErrorLogReader("\r\n");
        private readonly APISendWrapper _ClearLog_SOM = new APISendWrapper(true);
        private readonly System.Timers.Timer _AutoRefreshTimer = new System.Timers.Timer() { AutoReset = true };
        /// <summary>
        /// True from the start of a read until the reader reports ready or error, when
        /// SetInProcess(false) clears it.
        /// </summary>
        private bool _IsInProcess = false;
        private readonly object _RefreshLock = new object();

        #endregion

        #region PRIVATE - Window events

        private void BTN_Refresh_OnClick(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void BTN_Clear_OnClick(object sender, RoutedEventArgs e)
        {
            // The outcome comes back through the _ClearLog_SOM events wired in the constructor.
            _ClearLog_SOM.SendMessage("A", "ClearErr");
        }

        private void CBOX_AutoRefresh_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            SettingsHandler.Instance.SetSettingsData("FloatingErrorLog_AutoRefreshIdx", CBOX_AutoRefresh.SelectedIndex.ToString());
            _AutoRefreshTimer.Stop();
            if (CBOX_AutoRefresh.SelectedIndex == 0) { return; } //Manually
            Refresh();
            // Example: index 2 gives 1000 * 30 = 30000 ms. The timer is stopped before the new
            // interval is set, and an immediate read shows data without waiting a full period.
            _AutoRefreshTimer.Interval = 1000 * (CBOX_AutoRefresh.SelectedIndex == 1 ? 10 : CBOX_AutoRefresh.SelectedIndex == 2 ? 30 : 60);
            _AutoRefreshTimer.Start();
        }

        private void Refresh()
        {
            // Checking and setting the flag under the lock stops the timer thread and the UI
            // thread from both starting a read; a call made while a read is pending is dropped,
            // not queued.
            lock (_RefreshLock)
            {
                if (!_IsConnected || _IsInProcess) { return; }
                _IsInProcess = true;
            }
            SetInProcess(true);
            _ErrorLogReader.Start();
        }

        private void ErrorLogReady(object sender, SimpleEvent_EventArgs args)
        {
            SetInProcess(false);
            SetLogColor(false);
            SetLogText(args.Message + "\r\n");
        }

        private void ErrorLogErrorEvent(object sender, SimpleEvent_EventArgs args)
        {
            SetInProcess(false);
            SetLogColor(true);
            SetLogText("Controller Error Log failed: " + args.Message + "\r\n");
        }

        private void SetLogText(string text)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
            new Action(delegate
            {
                TBLOCK_Log.Text = text;
            }));
        }

        private void SetLogColor(bool isError)
        {
            SolidColorBrush clr;
            TimeSpan elapsed = DateTime.Now - _ErrorLogReader.LatestErrorTime;
            // Precedence: a failure is red and an empty log green; otherwise a latest error under
            // 1 minute old is red and under 5 minutes orange, and older logs are graded by count,
            // up to 5 yellow, 6 to 10 orange, more red. Example: 7 entries with the latest 3
            // minutes ago is orange by age; 3 entries with the latest 20 minutes ago is yellow.
            if (isError)
            {
                clr = Commons.CLR_RedDark;
            }
            else if (_ErrorLogReader.NumOfLogEntries == 0)
            {
                clr = Commons.CLR_GreenDark;
            }
            else if (elapsed.TotalMinutes < 1) //very fresh error - not necessarily the current situation
            {
                clr = Commons.CLR_RedDark;
            }
            else if (elapsed.TotalMinutes < 5) // fresh - not necessarily the current situation
            {
                clr = Commons.CLR_Orange;
            }
            else if (_ErrorLogReader.NumOfLogEntries <= 5)
            {
                clr = Commons.CLR_Yellow;
            }
            else if (_ErrorLogReader.NumOfLogEntries <= 10)
            {
                clr = Commons.CLR_Orange;
            }
            else
            {
                clr = Commons.CLR_RedDark;
            }

            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
            {
                BRDR_Led.Background = clr;
            }));
        }

        private void SetInProcess(bool isInProcess)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                        new Action(delegate
                        {
                            IsEnabled = !isInProcess;
                        }));
            // Dispatcher.Invoke is synchronous, so the window is re-enabled before the flag allows
            // another read.
            _IsInProcess = isInProcess;
        }

        /// <summary>
        /// Disconnects in either case, but cancels the close and hides the window unless ForceClose
        /// set _RealClose, so the same instance can be shown again.
        /// </summary>
        private void FloatingErrLogWindow_OnClosing(object sender, CancelEventArgs e)
        {
            if (_IsConnected) { Disconnect(); }
            if (_RealClose) { return; }  //Actual app close has been noted, close the window by hiding it
            e.Cancel = true;
            Hide();
        }

        #endregion

        /// <summary>
        /// Goes through Window.Close, so the Closing handler still hides the window unless
        /// ForceClose ran first.
        /// </summary>
        void IFloatingWindow.Close()
        {
            Close();
        }
    }
}
