/*
 * A floating window hosting a PIV_Handler's tuning views: the main tuning tool, position filters,
 * velocity filters and scheduling, chosen with tab buttons and shown in CC_PIV. Connect and
 * Disconnect are guarded by _IsConnected, and FloatingAxis drives the axis controls and calls
 * SetAxisToControls when the axis changes. The window is disabled while a handler operation runs
 * and re-enabled by the handler's events (download or upload ended, error, apply ended), always
 * through EnableThis on the dispatcher. Losing focus shows a "Click to activate" overlay, and
 * activation triggers RefreshAll. Enter applies all and Escape refreshes all; a user close hides
 * the window, while ForceClose really closes it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using SyvaZo;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteControls;
using Visibility = System.Windows.Visibility;

namespace PCSuite.FloatingTools
{
    public partial class FloatingPIV : Window, IFloatingWindow
    {
        public const string WindowStr = "FloatingPIV";
        /// <summary>
        /// Single-instance window, so the title and settings keys carry no index.
        /// </summary>
        public string WindowTitle { get { return WindowStr; } }
        public bool NotForSingleAxis { get { return false; } }
        public Action<string> OnApplied { get; set; }

        private string _Axis;
        public string Axis
        {
            get { return _Axis; }
            set
            {
                _Axis = value;
                _FloatingAxis.PCSuiteAxisChanged(value);
            }
        }

        private readonly TuningLib.PIV.PIV_Handler _PIV_Handler = new TuningLib.PIV.PIV_Handler(TuningLib.PIV.MainToolType.Types.MainTool);
        private readonly string _TuningStr;
        private bool _IsConnected;
        private bool _RealClose;
        private readonly FloatingAxis _FloatingAxis;

        public FloatingPIV()
        {
            InitializeComponent();
            EnableThis(false);
            _FloatingAxis = new FloatingAxis(TB_AxisLetter, LBL_Axis, CBOX_Axis, SetAxisToControls);
            // This string is both the first tab label and a possible saved FloatingPIV_SubTool
            // value, which is why TAB_PIV_Clicked compares against it.
            _TuningStr = TuningLib.PIV.MainToolType.ToolNameByType(TuningLib.PIV.MainToolType.Types.MainTool) + " Tuning";
            CTRL_Disabled.DisabledText = _TuningStr + "\nClick to activate";

            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingPIV_IsOnTop", false);
            // The handler's own apply/cancel buttons are hidden; applying goes through ApplyAll
            // from the button or the Enter key.
            _PIV_Handler.Command.ApplyCancelButtonsVisibility = Visibility.Collapsed;

            _PIV_Handler.DownloadEndedEvent += OnDownloadEndedEvent;
            _PIV_Handler.UploadEndedEvent += (s, e) => EnableThis(true);
            _PIV_Handler.ErrorEvent += (s, e) => EnableThis(true);
            _PIV_Handler.ApplyCommandStarted += () => EnableThis(false);
            _PIV_Handler.ApplyCommandEnded += () => EnableThis(true);

            TAB_PIV.AddButton(_TuningStr);
            TAB_PIV.AddButton("Pos Filters");
            TAB_PIV.AddButton("Vel Filters");
            TAB_PIV.AddButton("Scheduling");
            TAB_PIV.ButtonClickedEvent += TAB_PIV_Clicked;
            // Reopens the tab saved by TAB_PIV_Clicked, defaulting to the main tuning tab.
            TAB_PIV.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("FloatingPIV_SubTool", _TuningStr));

            Loaded += (s, e) => WindowPositionHelper.RestoreWindowPosition(this, WindowTitle, GetVisualChild(0));
            // Deactivation shows the overlay and disables the window; only EnableThis(true) hides
            // the overlay again.
            Deactivated += (s, e) =>
            {
                CTRL_Disabled.Visibility = Visibility.Visible;
                SP_CTRL.Visibility = Visibility.Hidden;
                EnableThis(false);
            };
        }

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            Title = "Floating Window - Control Parameters" + connectionName;

            // The title is still updated when connecting is skipped for a window that is not
            // visible.
            if (connectOnlyIfVisible && Visibility != Visibility.Visible)
                return;

            // Repeated calls do nothing until Disconnect clears the flag.
            if (_IsConnected)
                return;

            // The window remains disabled until a handler event calls EnableThis(true).
            EnableThis(false);
            _FloatingAxis.Connect(axis);
            _PIV_Handler.Connect(axis);

            _IsConnected = true;
        }

        public void Disconnect()
        {
            if (!_IsConnected)
                return;

            _FloatingAxis.Clear();
            _PIV_Handler.Disconnect();

            _IsConnected = false;
            EnableThis(false);
        }

        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData("FloatingPIV_IsOnTop", (CHECKB_OnTop.IsChecked == true).ToString());
            _RealClose = true;
            Close();
        }

        /// <summary>
        /// Callback from FloatingAxis when the axis selection changes; the window is disabled while
        /// the handler switches axis.
        /// </summary>
        private void SetAxisToControls(string axis)
        {
            EnableThis(false);
            _PIV_Handler.Axis = axis;
        }

        private void FloatingMotionsWindow_OnClosing(object sender, CancelEventArgs e)
        {
            if (_RealClose)
                return;

            e.Cancel = true;
            Hide();
        }

        /// <summary>
        /// Keys are ignored while disconnected, so Enter or Escape never reach the handler without
        /// a connection.
        /// </summary>
        private void FloatingMotionsWindow_OnPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (_IsConnected && e.Key == System.Windows.Input.Key.Return)
                ApplyAll();
            else if (_IsConnected && e.Key == System.Windows.Input.Key.Escape)
                RefreshAll();
        }

        /// <summary>
        /// Each activation while connected calls RefreshAll, which disables the window until a
        /// handler event re-enables it.
        /// </summary>
        private void FloatingMotionsWindow_OnActivated(object sender, EventArgs e)
        {
            if (_IsConnected)
                RefreshAll();
        }

        private void BTN_RefreshAll_OnClick(object sender, RoutedEventArgs e)
        {
            RefreshAll();
        }

        private void BTN_ApplyAll_OnClick(object sender, RoutedEventArgs e)
        {
            ApplyAll();
        }

        private void TAB_PIV_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            // An unknown message leaves the content unchanged but is still saved as the sub-tool.
            if (e.Message == _TuningStr)
                CC_PIV.Content = _PIV_Handler.MainTool;
            else if (e.Message == "Pos Filters")
                CC_PIV.Content = _PIV_Handler.PosFilters;
            else if (e.Message == "Vel Filters")
                CC_PIV.Content = _PIV_Handler.VelFilters;
            else if (e.Message == "Scheduling")
                CC_PIV.Content = _PIV_Handler.Scheduling;

            CC_PIV.Focus();
            SettingsHandler.Instance.SetSettingsData("FloatingPIV_SubTool", e.Message);
        }

        private void ApplyAll()
        {
            EnableThis(false);
            _PIV_Handler.ApplyAll();
        }

        private void RefreshAll()
        {
            EnableThis(false);
            _PIV_Handler.RefreshAll();
        }

        private void OnDownloadEndedEvent(object o, SimpleEvent_EventArgs simpleEventEventArgs)
        {
            // OnApplied receives the axis shown by FloatingAxis and runs on the dispatcher thread.
            if (OnApplied != null)
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => { OnApplied(_FloatingAxis.WindowAxis); }));

            EnableThis(true);
        }

        private void EnableThis(bool isEnabled)
        {
            // Runs through Dispatcher.Invoke because handler events may call it from any thread;
            // disabling only clears IsEnabled and leaves the overlay state as it was.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                IsEnabled = isEnabled;
                if (isEnabled)
                {
                    CTRL_Disabled.Visibility = Visibility.Hidden;
                    SP_CTRL.Visibility = Visibility.Visible;
                    CC_PIV.Focus();
                }
            }));
        }
    }
}
